namespace ObdaRa.Shared.License.Authorization.Cryptography
{
	internal enum CryptDataFormat
	{
		/// <summary>Two hexadecimal digits per byte.</summary>
		Hex,
		/// <summary>Five bits per character from an alphabet without 0, 1, I and O.</summary>
		Base32
	}
}
