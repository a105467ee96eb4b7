/*
 * Design-time providers: the real providers, joined to the design environment on first use (the
 * repository is built while AuthEnvDesign.Default is still being created).
 */
using System.Collections.Generic;
using System.Linq;
using ObdaRa.Shared.License.Authorization.Contract;
using ObdaRa.Shared.License.Authorization.Providers;

namespace ObdaRa.Shared.License.Authorization.Frontend.Design
{
    internal class AuthProviderRepositoryDesign : IAuthProviderRepository
    {
        /// <summary>
        /// The array order sets the order of Providers and decides which provider GetProvider finds
        /// first if two report the same method.
        /// </summary>
        private readonly AuthProviderBase[] providers = { new AuthProviderTrial(), new AuthProviderActivation(), new AuthProviderDongle() };
        private readonly AuthProviderBase noLicenseProvider = new AuthProviderNoLicense();
        /// <summary>
        /// Set before the Init calls, so a call back into this repository while a provider
        /// initialises returns early instead of starting initialisation again.
        /// </summary>
        private bool isInitialized;

        private void EnsureInitialized()
        {
            if (isInitialized)
                return;

            isInitialized = true;
            foreach (AuthProviderBase provider in providers)
                provider.Init(AuthEnvDesign.Default);
            noLicenseProvider.Init(AuthEnvDesign.Default);
        }

        public IEnumerable<IAuthProvider> Providers
        {
            get
            {
                EnsureInitialized();
                // The no-licence provider always comes last, after the three array providers.
                return providers.Concat(new[] { noLicenseProvider });
            }
        }

        public IAuthProvider NoLicenseProvider
        {
            get
            {
                EnsureInitialized();
                return noLicenseProvider;
            }
        }

        public IAuthProvider GetProvider(AuthMethod method)
        {
            EnsureInitialized();
            // A method that none of the three array providers reports falls back to the no-licence
            // provider, so the result is never null.
            return providers.FirstOrDefault(p => p.Method == method) ?? noLicenseProvider;
        }
    }
}
