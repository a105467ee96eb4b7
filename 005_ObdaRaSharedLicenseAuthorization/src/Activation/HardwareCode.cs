namespace ObdaRa.Shared.License.Authorization.Activation
{
    using System;
    using System.Text;

    using ObdaRa.Shared.License.Authorization.Cryptography;
    using ObdaRa.Shared.License.Authorization.Data;

    /// <summary>
    /// The 6-byte code that binds an activation to a computer: two bytes per hardware part, each
    /// the low 16 bits of a CRC-32 over the part's identifier. As text it is 12 hexadecimal digits
    /// in groups of four. A code matches this computer when at least two of its three parts match
    /// one of the identifiers found here, so one replaced part does not void an activation.
    /// </summary>
    internal class HardwareCode
    {
        #region [iVars]
        private const int codeLength = 6;
        private const int partCodeLength = 2;
        private const int minMatchingParts = 2;

        private static readonly HardwareInfoProv hardwareInfo = new HardwareInfoProvCache(new HardwareInfoProvWmi());

        private readonly byte[] code = new byte[codeLength];
        #endregion

        #region [Public] {Methods}
        public void Init(string hwCode)
        {
            if (string.IsNullOrEmpty(hwCode))
                throw new AuthException(AuthResultDetail.InvalidHardwareCode);

            byte[] data;
            try
            {
                data = new CryptData(hwCode.Replace("-", null).Trim(), CryptDataFormat.Hex).Data;
            }
            catch (FormatException)
            {
                throw new AuthException(AuthResultDetail.InvalidHardwareCode);
            }
            this.Init(data);
        }

        public void Init(byte[] hwCode)
        {
            if (hwCode == null || hwCode.Length != codeLength)
                throw new AuthException(AuthResultDetail.InvalidHardwareCode);

            Array.Copy(hwCode, this.code, codeLength);
        }

        /// <summary>
        /// Builds the code of this computer; a part that cannot be read counts as zero, and a
        /// computer of which no part can be read has no code.
        /// </summary>
        public void InitLocal()
        {
            bool anyPart = false;
            foreach (HardwarePart part in Enum.GetValues(typeof(HardwarePart)))
            {
                HardwareInfoList values = hardwareInfo.GetHardwareInfo(part);
                ushort partCode = (values.Count > 0) ? GetPartCode(values[0]) : (ushort)0;
                anyPart |= (values.Count > 0);
                SetPartCode(part, partCode);
            }

            if (!anyPart)
                throw new AuthException(AuthResultDetail.InvalidHardwareCode);
        }

        public void Clear()
        {
            Array.Clear(this.code, 0, codeLength);
        }

        public void CopyCodeTo(byte[] data, int offset)
        {
            Array.Copy(this.code, 0, data, offset, codeLength);
        }

        public void MatchHardware()
        {
            if (this.IsEmpty)
                throw new AuthException(AuthResultDetail.InvalidHardwareCode);

            int matchingParts = 0;
            foreach (HardwarePart part in Enum.GetValues(typeof(HardwarePart)))
            {
                ushort partCode = GetPartCode(part);
                foreach (string value in hardwareInfo.GetHardwareInfo(part))
                {
                    if (GetPartCode(value) == partCode)
                    {
                        matchingParts++;
                        break;
                    }
                }
            }

            if (matchingParts < minMatchingParts)
                throw new AuthException(AuthResultDetail.HardwareCodeMismatch);
        }

        public override string ToString()
        {
            string hex = new CryptData(this.code).Format(CryptDataFormat.Hex);
            StringBuilder result = new StringBuilder(hex.Length + 2);
            for (int i = 0; i < hex.Length; i++)
            {
                if (i > 0 && (i % 4) == 0)
                    result.Append('-');
                result.Append(hex[i]);
            }
            return result.ToString();
        }
        #endregion

        #region [Private] {Methods}
        private bool IsEmpty
        {
            get { return Array.TrueForAll(this.code, b => b == 0); }
        }

        private ushort GetPartCode(HardwarePart part)
        {
            return BitConverter.ToUInt16(this.code, (int)part * partCodeLength);
        }

        private void SetPartCode(HardwarePart part, ushort partCode)
        {
            int offset = (int)part * partCodeLength;
            this.code[offset] = (byte)(partCode & 0xFF);
            this.code[offset + 1] = (byte)(partCode >> 8);
        }

        private static ushort GetPartCode(string value)
        {
            byte[] data = Encoding.UTF8.GetBytes(value.Trim().ToUpperInvariant());
            return (ushort)(CRC.CRC32(data, 0) & 0xFFFF);
        }
        #endregion
    }
}
