/*
 * Bundles a product's numeric id, license version and GUID with an app info configuration, which
 * AuthManager links to the application context.
 */
using System;
using ObdaRa.Shared.License.Authorization.Contract;

namespace ObdaRa.Shared.License.Authorization.Data {
    internal class AuthProduct {
        private readonly ushort idProduct;
        private readonly byte verLic;
        private readonly Guid guidProduct;
        private readonly AuthAppInfoConfig appInfoConfig;

        public AuthProduct(ushort idProduct, byte verLic, Guid guidProduct) {
            this.idProduct = idProduct;
            this.verLic = verLic;
            this.guidProduct = guidProduct;
            this.appInfoConfig = new AuthAppInfoConfig();
        }

        public ushort IdProduct {
            get { return this.idProduct; }
        }

        public byte VerLic {
            get { return this.verLic; }
        }

        public string GuidKey {
            // The "B" format gives the GUID in braces with hyphens.
            get { return this.guidProduct.ToString("B"); }
        }

        public void SetAppInfo(IAuthAppInfo appInfo) {
            this.appInfoConfig.SetAppInfo(appInfo);
        }

        public AuthAppInfoConfig AppInfoConfig {
            get { return appInfoConfig; }
        }

        /// <summary>
        /// Exposes the same configuration object through the read-only interface.
        /// </summary>
        public IAuthAppInfo AppInfo {
            get { return appInfoConfig; }
        }
    }
}
