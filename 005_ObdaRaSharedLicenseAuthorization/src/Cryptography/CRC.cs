namespace ObdaRa.Shared.License.Authorization.Cryptography
{
	/// <summary>
	/// Check sums over a byte array from an offset to its end: CRC-32 (IEEE 802.3, reflected) and
	/// CRC-8 (polynomial 0x07).
	/// </summary>
	internal static class CRC
	{
		private static readonly uint[] crc32Table = CreateCrc32Table();

		private static uint[] CreateCrc32Table()
		{
			uint[] table = new uint[256];
			for (uint i = 0; i < 256; i++)
			{
				uint value = i;
				for (int bit = 0; bit < 8; bit++)
					value = ((value & 1) != 0) ? (value >> 1) ^ 0xEDB88320u : (value >> 1);
				table[i] = value;
			}
			return table;
		}

		public static uint CRC32(byte[] data, int offset)
		{
			uint crc = 0xFFFFFFFFu;
			for (int i = offset; i < data.Length; i++)
				crc = crc32Table[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
			return crc ^ 0xFFFFFFFFu;
		}

		public static byte CRC8(byte[] data, int offset)
		{
			byte crc = 0;
			for (int i = offset; i < data.Length; i++)
			{
				crc ^= data[i];
				for (int bit = 0; bit < 8; bit++)
					crc = ((crc & 0x80) != 0) ? (byte)((crc << 1) ^ 0x07) : (byte)(crc << 1);
			}
			return crc;
		}
	}
}
