using System.Collections.Generic;

namespace ObdaRa.Shared.License.Authorization.Config {
    /// <summary>
    /// The licence methods the host offers, in checking order. A licence the user holds is
    /// preferred to the trial, so activation and dongle come first.
    /// </summary>
    internal class AuthProviderConfig {
        private AuthMethod[] authMethods = { AuthMethod.Activation, AuthMethod.Dongle, AuthMethod.Trial };

        public void RegisterAuthMethods(AuthMethod[] methods) {
            authMethods = (AuthMethod[])methods.Clone();
        }

        public IEnumerable<AuthMethod> AuthMethods {
            get { return authMethods; }
        }
    }
}
