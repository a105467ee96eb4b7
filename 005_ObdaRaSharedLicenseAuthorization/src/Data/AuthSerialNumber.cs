/*
 * Immutable serial number made of product id, version, app range, dongle serial and app serial,
 * where an app serial of 0 marks it as empty. Empty numbers print as an empty string. They compare
 * equal to each other whatever their other fields hold, and all hash to 0 to match.
 */
namespace ObdaRa.Shared.License.Authorization.Data {
    internal class AuthSerialNumber {
        private static AuthSerialNumber emptySerialNumber;
        private readonly ushort idProduct;
        private readonly byte verAuth;
        private readonly byte sernoAppRange;
        private readonly ushort sernoDongle;
        private readonly ushort sernoApp;

        static AuthSerialNumber() {
            emptySerialNumber = new AuthSerialNumber();
        }

        public AuthSerialNumber() {
        }

        public AuthSerialNumber(ushort idProduct, byte verAuth, byte sernoAppRange, ushort sernoDongle, ushort sernoApp) {
            this.idProduct = idProduct;
            this.verAuth = verAuth;
            this.sernoAppRange = sernoAppRange;
            this.sernoDongle = sernoDongle;
            this.sernoApp = sernoApp;
        }

        public ushort IdProduct {
            get { return this.idProduct; }
        }

        public byte VerAuth {
            get { return this.verAuth; }
        }

        public byte SernoAppRange {
            get { return this.sernoAppRange; }
        }

        public ushort SernoDongle {
            get { return this.sernoDongle; }
        }

        public ushort SernoApp {
            get { return this.sernoApp; }
        }

        public bool IsEmpty {
            get { return this.sernoApp == 0; }
        }

        public static AuthSerialNumber Empty => emptySerialNumber;

        public override string ToString() {
            if (this.IsEmpty) {
                return string.Empty;
            }
            // Example: fields 12, 3, 1, 45 and 678 give "00012-03-01-00045-00678".
            return string.Format("{0:D5}-{1:D2}-{2:D2}-{3:D5}-{4:D5}",
                this.idProduct, this.verAuth, this.sernoAppRange, this.sernoDongle, this.sernoApp);
        }

        public override bool Equals(object? obj) {
            if (!(obj is AuthSerialNumber)) {
                return false;
            }
            var sn2 = (AuthSerialNumber)obj;
            if (this.IsEmpty && sn2.IsEmpty) {
                return true;
            }
            return
                this.idProduct == sn2.idProduct &&
                this.verAuth == sn2.verAuth &&
                this.sernoAppRange == sn2.sernoAppRange &&
                this.sernoDongle == sn2.sernoDongle &&
                this.sernoApp == sn2.sernoApp;
        }

        public override int GetHashCode() {
            if (this.IsEmpty) {
                return 0;
            }
            // Shifts bind tighter than ^, so idProduct fills bits 16 to 31, sernoAppRange starts
            // at bit 24 and verAuth at bit 28 before the two serials are XORed in.
            return
                ((int)this.idProduct) << 16 ^
                this.verAuth << 28 ^
                this.sernoAppRange << 24 ^
                this.sernoDongle ^
                this.sernoApp;
        }
    }
}
