/*
 * Encrypts and decrypts text and bytes with Rijndael, using a key and IV derived from a password
 * and the class-wide salt. The string methods chain their steps: UTF-16 bytes, then encryption,
 * then Base64, then URI escaping so the text survives inside a form field. Decrypt(string) undoes
 * those steps in reverse order. The Simple variants only encode, as Base64 of UTF-8, and apply no
 * cipher.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ObdaRa.Shared.License.Service
{
	public static class EncDecHelper
	{
		static byte[] salt = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

		#region Encrypt

		/// <summary>
		/// Rijndael.Create defaults to 128-bit blocks, CBC mode and PKCS7 padding, so the output is
		/// the input rounded up to the next multiple of 16: 20 bytes give 32, and 16 bytes also
		/// give 32 because a full padding block is added.
		/// </summary>
		public static byte[] Encrypt(byte[] clearData, byte[] Key, byte[] IV)
		{
			MemoryStream ms = new MemoryStream();

			Rijndael alg = Rijndael.Create();
			alg.Key = Key;
			alg.IV = IV;
			CryptoStream cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write);
			cs.Write(clearData, 0, clearData.Length);
			// Closing flushes the final padded block; reading the memory stream before this would
			// miss it.
			cs.Close();
			byte[] encryptedData = ms.ToArray();
			return encryptedData;
		}

		public static string Encrypt(string clearText, string password)
		{
			byte[] clearBytes = Encoding.Unicode.GetBytes(clearText);
			byte[] encrypted = Encrypt(clearBytes, password);
			return Uri.EscapeDataString(Convert.ToBase64String(encrypted));
		}

		public static byte[] Encrypt(byte[] clearData, string password)
		{
			PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, salt);
			// The key takes the first 32 derived bytes and the IV the next 16; this order must
			// match the one in Decrypt.
			return Encrypt(clearData, pdb.GetBytes(32), pdb.GetBytes(16));
		}

		public static string EncryptSimple(string clearText, string password)
		{
			byte[] clearBytes = Encoding.UTF8.GetBytes(clearText);
			return Uri.EscapeDataString(Convert.ToBase64String(clearBytes));
		}

		public static void WriteEncrypted(Stream output, Stream input, string password)
		{
			// The input must be seekable, because it is rewound and sized through Length.
			input.Position = 0;
			byte[] bytesIn = new byte[input.Length];
			input.Read(bytesIn, 0, (int)input.Length);
			byte[] encrypted = Encrypt(bytesIn, password);
			output.Write(encrypted, 0, encrypted.Length);
		}

		#endregion

		#region Decrypt

		public static byte[] Decrypt(byte[] cipherData, byte[] Key, byte[] IV)
		{
			MemoryStream cryptedStream = new MemoryStream();
			Rijndael alg = Rijndael.Create();
			alg.Key = Key;
			alg.IV = IV;
			CryptoStream cs = new CryptoStream(cryptedStream, alg.CreateDecryptor(), CryptoStreamMode.Write);

			cs.Write(cipherData, 0, cipherData.Length);
			// Closing processes the last block and strips the padding, so the plaintext is
			// complete only after this call.
			cs.Close();
			byte[] decryptedData = cryptedStream.ToArray();
			return decryptedData;
		}

		public static string Decrypt(string cipherText, string password)
		{
			cipherText = Uri.UnescapeDataString(cipherText);
			byte[] cipherBytes = Convert.FromBase64String(cipherText);
			byte[] bytes = Decrypt(cipherBytes, password);
			return Encoding.Unicode.GetString(bytes);
		}

		public static byte[] Decrypt(byte[] cipherData, string password)
		{
			PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, salt);
			return Decrypt(cipherData, pdb.GetBytes(32), pdb.GetBytes(16));
		}

		public static string DecryptSimple(string cipherText, string password)
		{
			byte[] cipherBytes = Convert.FromBase64String(cipherText);
			return Encoding.UTF8.GetString(cipherBytes);
		}

		#endregion
	}
}
