using System;
using System.Security.Cryptography;

namespace ObdaRa.Shared.License.Authorization.Cryptography
{
	/// <summary>
	/// Length-preserving cipher for the short licence codes. Each round XORs the block with a key
	/// stream drawn from the password, chains every byte into the next and reverses the block, so
	/// after the rounds each output byte depends on every input byte. Decrypt undoes the rounds in
	/// reverse order.
	/// </summary>
	internal class Crypt
	{
		private const int rounds = 4;

		public CryptData Encrypt(CryptData password, CryptData source)
		{
			byte[] data = (byte[])source.Data.Clone();
			int n = data.Length;

			for (int round = 0; round < rounds; round++)
			{
				byte[] key = GetKeyStream(password.Data, round, n + 1);
				byte previous = key[n];
				for (int i = 0; i < n; i++)
				{
					data[i] = (byte)((data[i] ^ key[i]) + previous);
					previous = data[i];
				}
				Array.Reverse(data);
			}

			return new CryptData(data);
		}

		public CryptData Decrypt(CryptData password, CryptData source)
		{
			byte[] data = (byte[])source.Data.Clone();
			int n = data.Length;

			for (int round = rounds - 1; round >= 0; round--)
			{
				Array.Reverse(data);
				byte[] key = GetKeyStream(password.Data, round, n + 1);
				byte previous = key[n];
				for (int i = 0; i < n; i++)
				{
					byte cipher = data[i];
					data[i] = (byte)((byte)(cipher - previous) ^ key[i]);
					previous = cipher;
				}
			}

			return new CryptData(data);
		}

		/// <summary>
		/// SHA-256 over password, round and block counter, as many blocks as needed.
		/// </summary>
		private static byte[] GetKeyStream(byte[] password, int round, int length)
		{
			byte[] result = new byte[length];
			byte[] input = new byte[password.Length + 2];
			Array.Copy(password, input, password.Length);
			input[password.Length] = (byte)round;

			using (SHA256 sha = SHA256.Create())
			{
				int offset = 0;
				for (byte counter = 0; offset < length; counter++)
				{
					input[password.Length + 1] = counter;
					byte[] block = sha.ComputeHash(input);
					int count = Math.Min(block.Length, length - offset);
					Array.Copy(block, 0, result, offset, count);
					offset += count;
				}
			}
			return result;
		}
	}
}
