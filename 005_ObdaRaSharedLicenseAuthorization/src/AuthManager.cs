/*
 * Public entry point that ties a product to a licensing environment and application context,
 * forwarding queries, settings and checks to them. Default is a shared instance with no product
 * until Create is called. The constructor with product arguments builds a read-only environment
 * instead and never takes control of the application. Create replaces any earlier environment,
 * installs the automatic check and lets failed checks close the application. Queries fall back to
 * neutral values while nothing is created, whereas setters and actions throw
 * InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using ObdaRa.Shared.License.Authorization.Config;
using ObdaRa.Shared.License.Authorization.Context;
using ObdaRa.Shared.License.Authorization.Contract;
using ObdaRa.Shared.License.Authorization.Data;
using ObdaRa.Shared.License.Authorization.Management;

namespace ObdaRa.Shared.License.Authorization {
    public class AuthManager {
        private static AuthManager defaultInstance;
        /// <summary>
        /// Set only by Create; failed checks close the application only when it is true.
        /// </summary>
        private bool isControllingApp;
        private AuthEnv? env;
        private AuthAppContext? appContext;
        private readonly AuthNotifier notifier;

        static AuthManager() {
            defaultInstance = new AuthManager();
        }

        public static AuthManager Default {
            get { return defaultInstance; }
        }

        private AuthManager() {
            notifier = new AuthNotifier();
        }

        public AuthManager(ushort idProduct, byte verLic, Guid guidProduct) : this() {
            CommonCreate(new AuthProduct(idProduct, verLic, guidProduct), isReadOnly: true);
        }

        public void Create(ushort idProduct, byte verLic, Guid guidProduct) {
            // Close removes the previous context's auto check before the new one is installed.
            Close();
            CommonCreate(new AuthProduct(idProduct, verLic, guidProduct), isReadOnly: false);
            isControllingApp = true;
            appContext!.InstallAutoCheck(env!.Validator);
        }

        private void CommonCreate(AuthProduct product, bool isReadOnly) {
            var appContext = AuthAppContext.Create();
            var env = new AuthEnv(product, appContext, notifier, isReadOnly);
            // Links the product's app info and the notifier to the new context before both are
            // stored in fields.
            product.SetAppInfo(appContext);
            appContext.SetNotifier(notifier);
            this.env = env;
            this.appContext = appContext;
        }

        public bool IsCreated {
            get { return env != null; }
        }

        private void VerifyCreated() {
            if (!this.IsCreated) {
                throw new InvalidOperationException();
            }
        }

        private void Close() {
            // Does nothing to the context when none exists, so Create may call it on a fresh
            // instance.
            if (appContext != null) {
                appContext.UninstallAutoCheck();
                appContext = null;
            }
            env = null;
            isControllingApp = false;
        }

        public void SetAppName(string appName) {
            VerifyCreated();
            env!.Product.AppInfoConfig.SetAppName(appName);
        }

        public void SetProfileName(string profileName) {
            VerifyCreated();
            env!.Product.AppInfoConfig.SetProfileName(profileName);
        }
        
        public void SetAuthMethods(params AuthMethod[] methods) {
            VerifyCreated();
            env!.ProviderConfig.RegisterAuthMethods(methods);
        }

        public AuthMethod CurrentAuthMethod {
            get {
                if (!IsCreated) {
                    return AuthMethod.None;
                }
                return env!.Validator.CurrentAuthMethod;
            }
        }

        public int TrialDays {
            set {
                VerifyCreated();
                // Negative day counts are refused; zero is accepted.
                if (value < 0) {
                    throw new ArgumentOutOfRangeException(nameof(TrialDays));
                }
                env!.Config.TrialDays = value;
            }
        }

        public int ExtendedTrialDays {
            set {
                VerifyCreated();
                if (value < 0) {
                    throw new ArgumentOutOfRangeException(nameof(ExtendedTrialDays));
                }
                env!.Config.ExtendedTrialDays = value;
            }
        }

        public uint TrialPayload {
            set {
                VerifyCreated();
                env!.Config.TrialPayload = value;
            }
        }

        public Func<uint, IEnumerable<string>> InterpretPayloadFeatures {
            get {
                if (IsCreated) {
                    return env!.Config.InterpretPayloadFeatures;
                } else {
                    return AuthConfig.EmptyPayloadFeatureInterpreter;
                }
            }
            set {
                VerifyCreated();
                env!.Config.InterpretPayloadFeatures = value;
            }
        }

        public void ResetExpiryStatus() {
            VerifyCreated();
            env!.ExpiryManager.ResetExpiryStatus();
        }

        public void ResetExtendedTrialRegistration() {
            VerifyCreated();
            // Clears the extended-trial registration by passing null and resets the stored token
            // to Guid.Empty.
            env!.ExpiryManager.RegisterExtendedTrial(null);
            env.PublicStorage.RegistrationToken = Guid.Empty;
        }

        /// <summary>
        /// Clears the stored activation code, product key and last method.
        /// </summary>
        public void ResetActivation() {
            VerifyCreated();
            env!.PublicStorage.ActivationCode = null;
            env.PublicStorage.ProductKey = null;
            env.PublicStorage.LastMethod = AuthMethod.None;
        }

        public string SerialNumber {
            get {
                if (!IsCreated) {
                    return string.Empty;
                }
                return env!.Validator.LicenseInfo.SerialNumber.ToString();
            }
        }

        public uint Payload {
            get {
                if (!IsCreated) {
                    return 0U;
                }
                return env!.Validator.LicenseInfo.Payload;
            }
        }

        public DateTime? EndDate {
            get {
                if (!IsCreated) {
                    return null;
                }
                return env!.Validator.LicenseInfo.EndDate;
            }
        }

        /// <summary>
        /// When nothing is created the check passes. Otherwise a failed check closes the
        /// application only if this instance controls it, and false is returned either way.
        /// </summary>
        public bool Check() {
            if (!IsCreated) {
                return true;
            }
            bool succeeded = env!.Validator.PerformCheck(false);
            if (!succeeded) {
                CloseApplication();
                return false;
            }
            return true;
        }

        private void CloseApplication() {
            if (this.isControllingApp) {
                appContext!.CloseApplication();
            }
        }

        /// <summary>
        /// Unlike Check, this throws when nothing is created; failure is handled the same way.
        /// </summary>
        public bool ShowLicense() {
            VerifyCreated();
            var appName = env!.Product.AppInfo.AppName;
            var succeeded = env.Validator.ShowLicense();
            if (!succeeded) {
                CloseApplication();
                return false;
            }
            return true;
        }

        /// <summary>
        /// The notifier is made once in the private constructor and passed to each new environment,
        /// so handlers added here stay attached across repeated Create calls.
        /// </summary>
        public event Action<AuthMethod> CurrentAuthMethodChanged {
            add { notifier.CurrentAuthMethodChanged += value; }
            remove { notifier.CurrentAuthMethodChanged -= value; }
        }

        public event Action<uint> PayloadChanged {
            add { notifier.PayloadChanged += value; }
            remove { notifier.PayloadChanged -= value; }
        }

        public event Action ClosingApplication {
            add { notifier.ClosingApplication += value; }
            remove { notifier.ClosingApplication -= value; }
        }
    }
}
