/*
 * Turns a dongle code string into a DongleInfo for one dongle serial number. Decode strips the
 * text down to 32 hex digits and decrypts it with a password built from the serial. It then
 * unmasks the 16 plain bytes with their last byte, checks a rotating checksum and fixed version
 * and binding fields, and only then copies the fields into the info object read through Info. A
 * failed Decode leaves Info as it was.
 */
using System;
using ObdaRa.Shared.License.Authorization.Cryptography;
using ObdaRa.Shared.License.Authorization.Data;

namespace ObdaRa.Shared.License.Authorization.Dongles
{
	class DongleCode
	{
		#region Memebers

		private readonly DongleInfo info;

		#endregion

		#region Construction

		public DongleCode()
		{
			this.info = new DongleInfo();
		}

		#endregion

		#region Handling

		public bool Decode(String code, UInt16 sernoDongle)
		{
			if (!this.NormalizeDongleCode(ref code))
			{
				return false;
			}
			if (sernoDongle == 0)
			{
				return false;
			}

			CryptData codeData = new CryptData(code, CryptDataFormat.Hex);

			CryptData pwdData = this.GetCodePassword(sernoDongle);

			Crypt decryptor = new Crypt();
			try
			{
				codeData = decryptor.Decrypt(pwdData, codeData);
			}
			catch
			{
				return false;
			}

			// Plain layout: 0 version, 1 binding type, 2-3 app serial, 4-5 product id, 6 license
			// version, 7-10 payload, 11-12 expiry in days, 13-14 license count, 15 verify byte.
			if (codeData.Data == null || codeData.Data.Length != 16)
			{
				return false;
			}

			byte verify = codeData.Data[15];

			// Byte 15 is both the XOR mask for bytes 0-14 and the expected checksum of the
			// unmasked bytes.
			for (int i = 0; i < 15; ++i)
			{
				codeData.Data[i] ^= verify;
			}

			byte csum = 0;
			for (int i = 0; i < 15; ++i)
			{
				// Rotates the sum left by three bits, then XORs in the next byte; for csum 0x81,
				// 0x81<<3 | 0x81>>5 is 0x40C, cut to the byte 0x0C.
				csum = (byte) ((byte) (csum << 3 | csum >> 5) ^ codeData.Data[i]);
			}
			if (csum != verify)
			{
				return false;
			}

			byte verCode = codeData.Data[0];
			if (verCode != 3)
			{
				return false;
			}

			// should always be 1
			byte verBindingType = codeData.Data[1];
			if (verBindingType != 1)
			{
				return false;
			}

			UInt16 sernoApp = BitConverter.ToUInt16(codeData.Data, 2);
			if (sernoApp == 0)
			{
				return false;
			}

			UInt16 idProduct = BitConverter.ToUInt16(codeData.Data, 4);
			idProduct = DongleLegacyHelpers.TranslateIdApp(idProduct);
			if (idProduct == 0)
			{
				return false;
			}

			this.info.SernoDongle = sernoDongle;
			this.info.SernoApp = sernoApp;
			this.info.IdProduct = idProduct;
			this.info.VerLic = codeData.Data[6];
			this.info.Payload = BitConverter.ToUInt32(codeData.Data, 7);
			UInt16 expDate = BitConverter.ToUInt16(codeData.Data, 11);
			this.info.EndDate = AuthDateConverter.ConvertDays(expDate);
			this.info.LicCount = BitConverter.ToUInt16(codeData.Data, 13);

			return true;
		}

		private bool NormalizeDongleCode(ref String code)
		{
			if (String.IsNullOrEmpty(code))
			{
				return false;
			}

			code = code.Trim();
			code = code.Replace("-", null);

			if (code.Length != 32)
			{
				return false;
			}

			return true;
		}

		private CryptData GetCodePassword(UInt16 serno)
		{
			byte[] baPassword = new byte[16] {0, 0, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00};
			// Bytes 0 and 1 carry the dongle serial, low byte first, so each dongle decrypts with
			// its own key.
			baPassword[0] = (Byte)(serno & 0xFF);
			baPassword[1] = (Byte)(serno >> 8);

			return new CryptData(baPassword);
		}

		#endregion

		#region Properties

		public DongleInfo Info
		{
			get { return this.info; }
		}

		#endregion
	}
}
