/*
 * Turns licence code text into bytes and back, in hexadecimal or base 32, so Crypt can work on the
 * bytes and the result can be typed in again. Text goes through the string constructor's parser
 * and bytes come out through Format. Any format other than Hex is handled as base 32. A
 * character's value is its position in the chosen alphabet.
 */
using System;
using System.Text;

namespace ObdaRa.Shared.License.Authorization.Cryptography
{
	/// <summary>
	/// A byte block that the codes are made of, read from and written as text. Text is read
	/// without regard to case; a character outside the format throws FormatException.
	/// </summary>
	internal class CryptData
	{
		private const string base32Alphabet = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
		private const string hexAlphabet = "0123456789ABCDEF";

		/// <summary>
		/// The byte constructor stores this array as given and Data returns it as is, so a change
		/// to that array shows in both.
		/// </summary>
		private readonly byte[] data;

		public CryptData(byte[] data)
		{
			this.data = data;
		}

		public CryptData(string text, CryptDataFormat format)
		{
			if (text == null)
				throw new ArgumentNullException("text");

			// Both alphabets hold only upper-case letters, so upper-casing first is what lets
			// lower-case input match in Digit.
			text = text.ToUpperInvariant();
			if (format == CryptDataFormat.Hex)
				this.data = ParseHex(text);
			else
				this.data = ParseBase32(text);
		}

		public byte[] Data
		{
			get { return data; }
		}

		public string Format(CryptDataFormat format)
		{
			if (format == CryptDataFormat.Hex)
				return FormatHex(data);
			else
				return FormatBase32(data);
		}

		private static byte[] ParseHex(string text)
		{
			// Checked before parsing, because the halving below would otherwise drop an odd last
			// digit without notice.
			if ((text.Length % 2) != 0)
				throw new FormatException("A hexadecimal code needs two digits per byte.");

			byte[] result = new byte[text.Length / 2];
			// The high nibble comes from the even character and the low one from the odd: "3F"
			// gives 3 << 4 | 15 = 63.
			for (int i = 0; i < result.Length; i++)
				result[i] = (byte)((Digit(hexAlphabet, text[2 * i]) << 4) | Digit(hexAlphabet, text[2 * i + 1]));

			return result;
		}

		private static string FormatHex(byte[] data)
		{
			StringBuilder result = new StringBuilder(data.Length * 2);
			foreach (byte b in data)
			{
				// Upper four bits first, so 0xA5 gives "A5".
				result.Append(hexAlphabet[b >> 4]);
				result.Append(hexAlphabet[b & 0x0F]);
			}
			return result.ToString();
		}

		/// <summary>
		/// Bits left over at the end that do not fill a byte are dropped, so 32 characters give
		/// 20 bytes.
		/// </summary>
		private static byte[] ParseBase32(string text)
		{
			// Five bits per character, rounded down: 8 characters give 40 bits and 5 bytes, and 2
			// characters give 1 byte with 2 bits left over.
			byte[] result = new byte[text.Length * 5 / 8];
			int buffer = 0;
			int bits = 0;
			int index = 0;
			foreach (char c in text)
			{
				// Bits enter from the right, and a byte is taken from the top eight of those still
				// pending.
				buffer = (buffer << 5) | Digit(base32Alphabet, c);
				bits += 5;
				if (bits >= 8)
				{
					bits -= 8;
					if (index < result.Length)
						result[index++] = (byte)(buffer >> bits);
					// Keeps only the bits not yet written out, so the buffer never holds more than
					// 12 bits.
					buffer &= (1 << bits) - 1;
				}
			}
			return result;
		}

		private static string FormatBase32(byte[] data)
		{
			// One character per five bits, rounded up: 1 byte needs 2 characters, 5 bytes need 8.
			StringBuilder result = new StringBuilder((data.Length * 8 + 4) / 5);
			int buffer = 0;
			int bits = 0;
			foreach (byte b in data)
			{
				buffer = (buffer << 8) | b;
				bits += 8;
				while (bits >= 5)
				{
					bits -= 5;
					result.Append(base32Alphabet[(buffer >> bits) & 0x1F]);
				}
				// Drops the bits already written out, so the buffer stays at most 12 bits however
				// long the input is.
				buffer &= (1 << bits) - 1;
			}
			// A remainder of fewer than five bits is padded with zero bits on the right. A single
			// 0xFF gives 31, then 7 << 2 = 28, that is "96", which ParseBase32 reads back as 255.
			if (bits > 0)
				result.Append(base32Alphabet[(buffer << (5 - bits)) & 0x1F]);

			return result.ToString();
		}

		private static int Digit(string alphabet, char c)
		{
			// The position in the alphabet is the digit's value.
			int digit = alphabet.IndexOf(c);
			if (digit < 0)
				throw new FormatException(string.Format("'{0}' is not a valid code character.", c));

			return digit;
		}
	}
}
