/*
 * Holds one license activation code for a fixed product id and license version, and converts
 * between the code's string form and its fields. Init(string) strips dashes, decrypts the Base32
 * text with a key derived from the product id, parses it with ActivationCodeData and checks the
 * product before copying the fields. Init, InitTicket and InitServer set the fields directly
 * instead. Encode goes the other way: it serializes the fields, stamps a CRC, encrypts and emits
 * Base32, and Code caches either that result or the string given to Init.
 */
namespace ObdaRa.Shared.License.Authorization.Activation
{
    using System;
    using System.Text;
    using System.Diagnostics.CodeAnalysis;

    using Auth = ObdaRa.Shared.License.Authorization;
    using ObdaRa.Shared.License.Authorization.Data;
    using ObdaRa.Shared.License.Authorization.Cryptography;

    internal class ActivationCode 
    {
        #region [iVars]
        private ActivationCodeVersion codeVersion;
        private ActivationCodeType codeType;

        /// <summary>
        /// Fixed at construction: idProduct feeds the encryption key and, with verLic, is passed to
        /// MatchProduct when a code string is decoded.
        /// </summary>
        private readonly ushort idProduct;
        private readonly byte verLic;

        /// <summary>
        /// Version carried by the current code: read from the decoded data by Init(string), copied
        /// from verLic by the field-based Init methods, and written by Encode.
        /// </summary>
        private byte verLicCode;
        private byte sernoRange;
        private ushort serno;
        private uint payload;
        private DateTime? endDate;
        private readonly HardwareCode hardwareCode;

        /// <summary>
        /// Cached string form: the caller's text after Init(string), with its dashes kept, or null
        /// after the field-based Init methods or Clear, so that Code re-encodes lazily.
        /// </summary>
        private string actCode;
        #endregion

        #region [Construction]
        public ActivationCode(ushort idProduct, byte verLic)
        {
            this.codeVersion = ActivationCodeVersion.Unknown;
            this.codeType = ActivationCodeType.Unknown;

            this.idProduct = idProduct;
            this.verLic = verLic;

            this.verLicCode = 0;
            this.sernoRange = 0;
            this.serno = 0;
            this.payload = 0;
            this.endDate = null;
            this.hardwareCode = new HardwareCode();
            this.actCode = null;
        }
        #endregion


        #region [Public] {Methods}
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void Init(string actCode)
        {
            // Null or empty input is rejected before decryption, whereas NormalizeCode returns
            // such input unchanged.
            if (string.IsNullOrEmpty(actCode))
                throw new AuthException(AuthResultDetail.InvalidActivationCode);

            string actCodeClean = actCode.Replace("-", null);
            Crypt crypt = new Crypt();

            CryptData src = new CryptData(actCodeClean, CryptDataFormat.Base32);
            CryptData dest = crypt.Decrypt(GetPassword(), src);
            byte[] data = dest.Data;

            // Fields are assigned only after decryption, parsing and the product match return, so
            // an exception from those steps leaves the previous values in place.
            ActivationCodeData deserializer = ActivationCodeData.Parse(data);
            deserializer.MatchProduct(this.idProduct, this.verLic);

            this.codeVersion = deserializer.CodeVersion;
            this.codeType = deserializer.CodeType;
            this.verLicCode = deserializer.VerLic;
            this.sernoRange = deserializer.SernoRange;
            this.serno = deserializer.Serno;
            this.payload = deserializer.Payload;
            this.endDate = deserializer.EndDate;
            this.hardwareCode.Init(deserializer.HardwareCode);

            // All is done. Store activation code
            this.actCode = actCode;
        }

        public void Init(byte sernoRange, ushort serno, string hwCode, uint payload, DateTime? endDate)
        {
            CommonInit(ActivationCodeType.Default, sernoRange, serno, hwCode, payload, endDate);
        }

        public void InitTicket(byte sernoRange, ushort serno, string hwCode, uint payload, DateTime? endDate)
        {
            CommonInit(ActivationCodeType.Ticket, sernoRange, serno, hwCode, payload, endDate);
        }

        public void InitServer(byte sernoRange, ushort serno, string hwCode, uint payload, DateTime? endDate)
        {
            CommonInit(ActivationCodeType.Server, sernoRange, serno, hwCode, payload, endDate);
        }

        private void CommonInit(ActivationCodeType codeType, byte sernoRange, ushort serno, string hwCode, uint payload, DateTime? endDate)
        {
            // The hardware code is set first, so if its Init throws, no other field has been
            // changed.
            this.hardwareCode.Init(hwCode);
            // Only a Default code with sernoRange 0 gets the Old version. For example, Init(0, 42,
            // ...) gives Old, while Init(3, 42, ...) or InitTicket(0, 42, ...) give New; Encode
            // omits the serial range and number for Old codes.
            this.codeVersion = (sernoRange == 0) && (codeType == ActivationCodeType.Default) ? ActivationCodeVersion.Old : ActivationCodeVersion.New;
            this.codeType = codeType;
            this.verLicCode = this.verLic;
            this.sernoRange = sernoRange;
            this.serno = serno;
            this.payload = payload;
            this.endDate = endDate;
            // Drops any cached string so that Code encodes the new fields on its next read.
            this.actCode = null;
        }

        public bool IsInitialized { get { return this.codeType != ActivationCodeType.Unknown; } }

        /// <summary>
        /// Resets the values and the hardware code but not codeType or codeVersion, so
        /// IsInitialized keeps its previous result.
        /// </summary>
        public void Clear()
        {
            this.verLicCode = 0;
            this.sernoRange = 0;
            this.serno = 0;
            this.payload = 0;
            this.endDate = null;
            this.hardwareCode.Clear();
            this.actCode = null;
        }

        private CryptData GetPassword()
        {
            byte[] password = new byte[] 
            {
                0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
            };

            // The first two key bytes carry the product id, low byte first: idProduct 0x1234 gives
            // 0x34 then 0x12, so Encode and Init(string) use a key tied to this product.
            password[0] = (byte)(idProduct & 0xFF);
            password[1] = (byte)((idProduct >> 8) & 0xFF);

            return new CryptData(password);
        }

        public string Encode()
        {
            // An uninitialized instance encodes to an empty string, which Code caches until an
            // Init call replaces it.
            if (!IsInitialized)
                return string.Empty;

            ActivationCodeData serializer = new ActivationCodeData();

            serializer.CodeVersion = this.codeVersion;
            serializer.CodeType = codeType;
            // Writes verLicCode, the version held by the code, rather than the verLic given to the
            // constructor.
            serializer.SetProduct(this.idProduct, this.verLicCode);
            serializer.SetHardwareCode(this.hardwareCode);

            if (this.codeVersion != ActivationCodeVersion.Old)
            {
                serializer.SernoRange = this.sernoRange;
                serializer.Serno = this.serno;
            }

            serializer.Payload = this.payload;
            serializer.EndDate = this.endDate;
            // Runs after every field is set and before Data is read.
            serializer.StampCRC();

            byte[] data = serializer.Data;

            Crypt crypt = new Crypt();

            return crypt.Encrypt(GetPassword(), new CryptData(data)).Format(CryptDataFormat.Base32);
        }

        /// <summary>
        /// With format true, the Base32 text is split by FormatCode into dash-separated groups of
        /// four.
        /// </summary>
        public string Encode(bool format)
        {
            string activationCode = this.Encode();
            if (format)
                activationCode = ActivationCode.FormatCode(activationCode);

            return activationCode;
        }

        /// <summary>
        /// Removes every dash; null or empty input is returned as is.
        /// </summary>
        public static string NormalizeCode(string code)
        {
            if (string.IsNullOrEmpty(code))
                return code;

            return code.Replace("-", null);
        }

        public static string FormatCode(string code)
        {
            if (string.IsNullOrEmpty(code))
                return code;

            // Text that already holds any dash is treated as formatted and returned unchanged.
            int idx = code.IndexOf('-');
            if (idx >= 0)
                return code;

            StringBuilder result = new StringBuilder(code.Length + 8);
            for (int i = 0; i < code.Length; i++)
            {
                // Inserts a dash before every fourth character after the first, so "ABCDEFGHIJ"
                // becomes "ABCD-EFGH-IJ".
                if (i > 0 && (i % 4) == 0)
                    result.Append('-');
                result.Append(code[i]);
            }
            return result.ToString();
        }
        #endregion

        #region [Public] {Properties}
        /// <summary>
        /// Returns the string given to Init(string) exactly as entered; otherwise encodes the
        /// current fields once and reuses that result until an Init method or Clear resets it.
        /// </summary>
        public string Code 
        { 
            get 
            {
                if (this.actCode == null)
                    this.actCode = this.Encode();
                return this.actCode;
            } 
        }

        public bool IsTicket { get { return this.codeType == ActivationCodeType.Ticket; } }
        public bool IsServerCode { get { return this.codeType == ActivationCodeType.Server; } }

        public byte SernoRange { get { return this.sernoRange; } }
        public ushort Serno { get { return this.serno; } }
        public uint Payload { get { return this.payload; } }
        public DateTime? EndDate { get { return this.endDate; } }
        #endregion

        #region [Data]
        public AuthSerialNumber GetSerialNumber()
        {
            // A zero serial number counts as none and yields AuthSerialNumber.Empty even for an
            // initialized code.
            if (!IsInitialized || (this.serno == 0))
                return AuthSerialNumber.Empty;

            return new AuthSerialNumber(this.idProduct, (byte)this.codeVersion, this.sernoRange, 0, this.serno);
        }
        #endregion

        #region [Hardware]
        /// <summary>
        /// Delegates to the hardware code loaded by the last Init call.
        /// </summary>
        public void MatchHardware()
        {
            this.hardwareCode.MatchHardware();
        }
        #endregion
    }
}
