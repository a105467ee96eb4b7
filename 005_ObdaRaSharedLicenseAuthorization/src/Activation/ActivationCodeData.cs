/*
 * Holds a 20-byte activation code and reads and writes its fields in two layouts, chosen by
 * codeVersion. The older layout keeps a 32-bit checksum in bytes 0 to 3 and masks bytes 4 to 19
 * with it. The newer layout keeps an 8-bit checksum in byte 1 and masks bytes 2 to 19 with it.
 * Parse unmasks and verifies received bytes in place, trying the older layout first, and leaves
 * them unmasked so the getters can read them. To build a code, start from the empty constructor
 * and set CodeVersion first, since every offset depends on it; set CodeType before EndDate, fill
 * the fields, then call StampCRC last.
 */
using System;
using ObdaRa.Shared.License.Authorization.Cryptography;
using ObdaRa.Shared.License.Authorization.Data;

namespace ObdaRa.Shared.License.Authorization.Activation {
    internal class ActivationCodeData {
        private const int codeLength = 20;
        private readonly byte[] data;
        /// <summary>
        /// Holds the enum's zero value until Parse verifies a layout or the CodeVersion setter
        /// runs; IsNewVersion, and so every field offset, follows it.
        /// </summary>
        private ActivationCodeVersion codeVersion;

        public ActivationCodeData() {
            this.data = new byte[codeLength];
        }

        /// <summary>
        /// Keeps the caller's array reference without copying, so verification unmasks that same
        /// array in place.
        /// </summary>
        private ActivationCodeData(byte[] data) {
            this.data = data;
        }

        /// <summary>
        /// Rejects null or any length other than 20 before touching the bytes; a failed check
        /// throws rather than returning null.
        /// </summary>
        public static ActivationCodeData Parse(byte[] data) {
            if (data == null || data.Length != codeLength) {
                throw new AuthException(AuthResultDetail.InvalidActivationCode);
            }

            var codeData = new ActivationCodeData(data);
            bool verified = codeData.Verify();
            if (!verified) {
                throw new AuthException(AuthResultDetail.InvalidActivationCode);
            }

            return codeData;
        }

        private bool Verify() {
            // Each check restores the bytes when it fails, so the newer check sees the input
            // exactly as received.
            var verifyOld = this.VerifyDataOld();
            if (verifyOld) {
                return true;
            }
            var verifyNew = this.VerifyDataNew();
            return verifyNew;
        }

        private bool VerifyDataOld() {
            // XOR with the stored sum is its own inverse, and bytes 0 to 3 holding the sum are not
            // masked, so this call unmasks and the one further down restores.
            this.XorCRCOld();
            if (this.CheckCRCOld()) {
                byte verLicAuth = (byte) (this.data[4] & 0x0F);
                byte codeType = (byte) ((this.data[4] & 0xF0) >> 4);
                // Byte 4 must carry 1 in both nibbles, low for the version and high for the type.
                if (verLicAuth == 1 && codeType == 1) {
                    this.codeVersion = ActivationCodeVersion.Old;
                    return true;
                }
            }
            this.XorCRCOld();
            return false;
        }

        private bool VerifyDataNew() {
            // Byte 1 holds the sum and lies outside the masked range 2 to 19, so the second call
            // below undoes this one.
            this.XorCRCNew();
            if (this.CheckCRCNew()) {
                byte codeFormat = (byte) (this.data[0] & 0x0F);
                byte codeType = (byte) ((this.data[0] & 0xF0) >> 4);
                // The low nibble of byte 0 must be 2, and the high nibble, the code type, may be
                // any nonzero value.
                if (codeFormat == 2 && codeType != 0) {
                    this.codeVersion = ActivationCodeVersion.New;
                    return true;
                }
            }
            this.XorCRCNew();
            return false;
        }

        /// <summary>
        /// The product id must match exactly, while the code's license version only has to be at
        /// least the requested one: a code with VerLic 3 accepts verLic 2 or 3 and throws
        /// VerLicMismatch for 4.
        /// </summary>
        public void MatchProduct(ushort idProduct, byte verLic) {
            if (idProduct != this.Product) {
                throw new AuthException(AuthResultDetail.ProductMismatch);
            }
            if (verLic > this.VerLic) {
                throw new AuthException(AuthResultDetail.VerLicMismatch);
            }
        }

        /// <summary>
        /// The sum is computed on the plain bytes and stored before masking, because Verify unmasks
        /// first and then recomputes. Call this only after every field is set, since later setters
        /// would write plain values into a masked buffer.
        /// </summary>
        public void StampCRC() {
            if (this.codeVersion >= ActivationCodeVersion.New) {
                this.CalcCRCNew();
                this.XorCRCNew();
            } else {
                this.CalcCRCOld();
                this.XorCRCOld();
            }
        }

        private void XorCRCOld() {
            var sum = this.CRC32SumOld;
            // Outer index 1 to 4 walks the four-byte groups at 4, 8, 12 and 16, and each group is
            // XORed with the sum's bytes, low byte first.
            for (uint index = 1; index <= 4; ++index) {
                uint sumAux = sum;
                for (uint i = 0; i < 4; ++i) {
                    this.data[(int)((index << 2) + i)] ^= (byte)(sumAux & (uint)0xFF);
                    sumAux >>= 8;
                }
            }
        }

        private void XorCRCNew() {
            var check = this.CRC8SumNew;
            // Every byte from 2 to 19 is XORed with the same one-byte sum.
            for (int index = 2; index < codeLength; ++index) {
                this.data[index] ^= check;
            }
        }
                
        private bool CheckCRCOld() {
            return this.CRC32SumOld == this.CalcCRCSumOld();
        }

        private bool CheckCRCNew() {
            return this.CRC8SumNew == this.CalcCRCSumNew();
        }

        private void CalcCRCOld() {
            this.CRC32SumOld = this.CalcCRCSumOld();
        }

        private void CalcCRCNew() {
            this.CRC8SumNew = this.CalcCRCSumNew();
        }

        private uint CalcCRCSumOld() {
            // Passes offset 4, the first byte after the stored sum in bytes 0 to 3.
            return CRC.CRC32(this.data, 4);
        }

        private byte CalcCRCSumNew() {
            // Passes offset 2, the first byte after the stored sum in byte 1.
            return CRC.CRC8(this.data, 2);
        }

        public byte[] Data {
            get { return this.data; }
        }

        /// <summary>
        /// Writes the low byte first, as SetData32 also does.
        /// </summary>
        private void SetData16(int offset, ushort value) {
            this.data![offset] = (byte) (value & 0xFF);
            this.data[offset + 1] = (byte) ((value >> 8) & 0xFF);
        }

        private void SetData32(int offset, uint value) {
            this.data[offset] = (byte) (value & 0xFF);
            this.data[offset + 1] = (byte) ((value >> 8) & 0xFF);
            this.data[offset + 2] = (byte) ((value >> 16) & 0xFF);
            this.data[offset + 3] = (byte) ((value >> 24) & 0xFF);
        }

        private uint CRC32SumOld {
            get {
                return BitConverter.ToUInt32(this.data, 0);
            }
            set {
                this.SetData32(0, value);
            }
        }

        private byte CRC8SumNew {
            get {
                return this.data[1];
            }
            set {
                this.data[1] = value;
            }
        }

        public ActivationCodeVersion CodeVersion {
            get {
                return this.codeVersion;
            }
            set {
                this.codeVersion = value;
                // codeVersion is assigned before the offset is chosen, so the version nibble lands
                // in byte 0 for the newer layout and in byte 4 for the older. Only the low nibble
                // is replaced, which keeps the code type.
                var offset = this.IsNewVersion ? 0 : 4;
                this.data[offset] &= 0xF0;
                this.data[offset] |= (byte) (0x0F & (byte) this.codeVersion);
            }
        }

        private bool IsNewVersion {
            get {
                return this.codeVersion >= ActivationCodeVersion.New;
            }
        }

        public ActivationCodeType CodeType {
            get {
                var offset = this.IsNewVersion ? 0 : 4;
                // The code type is the high nibble of the same header byte that holds the version.
                byte b = (byte) ((this.data[offset] & 0xF0) >> 4);
                return (ActivationCodeType) b;
            }
            set {
                var offset = this.IsNewVersion ? 0 : 4;
                this.data[offset] &= 0x0F;
                this.data[offset] |= (byte) ((0x0F & (byte) value) << 4);
            }
        }

        /// <summary>
        /// Newer layout: product at 2-3, license version at 4, serial at 5-6, hardware code at
        /// 7-12, payload at 13-16, end date at 17-18. Older layout: product at 5-6, license version
        /// at 7, hardware code at 8-13, payload at 14-17, end date at 18-19.
        /// </summary>
        private ushort Product {
            get {
                var offset = this.IsNewVersion ? 2 : 5;
                return BitConverter.ToUInt16(this.data, offset);
            }
        }

        public byte VerLic {
            get {
                var offset = this.IsNewVersion ? 4 : 7;
                return this.data[offset];
            }
        }

        public void SetProduct(ushort idProduct, byte verLic) {
            if (this.IsNewVersion) {
                this.SetData16(2, idProduct);
                this.data[4] = verLic;
            } else {
                this.SetData16(5, idProduct);
                this.data[7] = verLic;
            }
        }

        public byte SernoRange {
            get {
                // Stored as value minus one in the high nibble of byte 7, so it reads 1 to 16 in
                // the newer layout and always 0 in the older one.
                return this.IsNewVersion ? (byte) ((this.data[7] >> 4) + 1) : (byte) 0;
            }
            set {
                if (this.IsNewVersion) {
                    // Both 0 and 1 store 0 and read back as 1. Only 1 to 16 survive a round trip,
                    // because the shifted value is cut to one byte.
                    var valueAux = value > 0 ? value - 1 : 0;
                    this.data[7] = (byte) ((this.data[7] & 0x0F) | (valueAux << 4));
                }
            }
        }

        public ushort Serno {
            get {
                // The older layout has no serial field, so the getter reads 0 and the setter does
                // nothing.
                return this.IsNewVersion ? BitConverter.ToUInt16(this.data, 5) : (ushort) 0;
            }
            set {
                if (this.IsNewVersion) {
                    this.SetData16(5, value);
                }
            }
        }

        public uint Payload {
            get {
                var offset = this.IsNewVersion ? 13 : 14;
                return BitConverter.ToUInt32(this.data, offset);
            }
            set {
                var offset = this.IsNewVersion ? 13 : 14;
                this.SetData32(offset, value);
            }
        }

        public DateTime? EndDate {
            get {
                var offset = this.IsNewVersion ? 17 : 18;
                ushort dt = BitConverter.ToUInt16(this.data, offset);
                // Only the low 13 bits hold the day count, and 0 means no end date.
                dt &= 0x1FFF;
                if (dt == 0) {
                    return null;
                }
                var dtu = AuthDateConverter.ConvertDays(dt)!.Value;
                DateTime dtuu;
                // Ticket codes in the newer layout add an 11-bit minute of day, with its low 3
                // bits in the top 3 bits of byte 18 and its upper 8 bits in byte 19; the result is
                // marked UTC, while other codes are marked local time.
                if (this.IsNewVersion && this.CodeType == ActivationCodeType.Ticket) {
                    int extraMinutes = (this.data[19] << 3) | ((this.data[18] & 0xE0) >> 5);
                    if (extraMinutes > 0) {
                        dtu = dtu.AddMinutes(extraMinutes);
                    }
                    dtuu = DateTime.SpecifyKind(dtu, DateTimeKind.Utc);
                }
                else {
                    dtuu = DateTime.SpecifyKind(dtu, DateTimeKind.Local);
                }
                return dtuu;
            }
            set {
                var dt = AuthDateConverter.ConvertDateTime(value);
                byte extraDataByte = 0;
                if (this.IsNewVersion && this.CodeType == ActivationCodeType.Ticket) {
                    if (dt != 0) {
                        // Example: 10:30 gives 630 minutes; 630 & 7 = 6 goes into bits 13 to 15 of
                        // the date word, and 630 >> 3 = 78 goes into byte 19.
                        var extraMinutes = (int) Math.Round(value!.Value.TimeOfDay.TotalMinutes);
                        dt |= (ushort) ((extraMinutes & 0x0007) << 13);
                        extraDataByte = (byte) ((extraMinutes & 0x07F8) >> 3);
                    }
                    // Byte 19 is rewritten even when there is no date, which clears any earlier
                    // minutes.
                    this.data[19] = extraDataByte;
                }
                var offset = this.IsNewVersion ? 17 : 18;
                this.SetData16(offset, dt);
            }
        }

        public byte[] HardwareCode {
            get {
                var offset = this.IsNewVersion ? 7 : 8;
                // Returns a copy, so changing it does not alter the code.
                var hwc = new byte[6];
                Array.Copy(this.data, offset, hwc, 0, 6);
                return hwc;
            }
        }

        public void SetHardwareCode(HardwareCode hwCode) {
            var offset = this.IsNewVersion ? 7 : 8;
            hwCode.CopyCodeTo(this.data, offset);
        }

    }
}
