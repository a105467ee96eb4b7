/*
 * Maps small legacy app ids from dongles to product ids through a fixed table.
 */
namespace ObdaRa.Shared.License.Authorization.Dongles {
    internal static class DongleLegacyHelpers {
        private static ushort[] dongleTranslateAppToProduct;

        static DongleLegacyHelpers() {
            dongleTranslateAppToProduct = [0, 500, 120, 511, 510, 400, 530];
        }

        public static ushort TranslateIdApp(ushort idApp) {
            // Ids from 7 up lie beyond the table and pass through unchanged; ids 0 to 6 are looked
            // up.
            if (idApp >= dongleTranslateAppToProduct.Length) {
                return idApp;
            }
            return dongleTranslateAppToProduct[idApp];
        }
    }
}
