/*
 * Implements IAuthPublicStorage with fixed sample values held only in memory; nothing is read from
 * or saved anywhere else.
 */
using System;
using ObdaRa.Shared.License.Authorization.Contract;

namespace ObdaRa.Shared.License.Authorization.Frontend.Design {
    internal class AuthPublicStorageDesign : IAuthPublicStorage {
        
        public AuthPublicStorageDesign() {
            this.LastMethod = AuthMethod.None;
            this.ProductKey = "ABCD-EFGH-JKLM-NPQR-2345";
            this.ActivationCode = "D75Y-5PJ8-C6GT-3AHQ-PHEQ-7W2E-FBV2-MUVX";
            this.IsPreliminaryActivation = false;
        }

        public AuthMethod LastMethod { get; set; }

        public string? ProductKey { get; set; }

        public string? ActivationCode { get; set; }

        public bool IsPreliminaryActivation { get; set; }

        /// <summary>
        /// Never set here, so it stays Guid.Empty.
        /// </summary>
        public Guid RegistrationToken { get; set; }
    }
}
