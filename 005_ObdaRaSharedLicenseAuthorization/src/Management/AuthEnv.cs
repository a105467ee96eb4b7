/*
 * Builds and holds the licence environment of one AuthManager: the host's configuration, the
 * expiry manager, the public storage, the providers, the communication service and the validator
 * with its WPF frontend. A read-only environment keeps every change in memory. The public storage
 * is created on first use, because its registry path depends on the profile name, which the host
 * may set only after Create and which falls back to the application name that the app context
 * supplies after this constructor.
 */
namespace ObdaRa.Shared.License.Authorization.Management
{
    using ObdaRa.Shared.License.Authorization.Communication;
    using ObdaRa.Shared.License.Authorization.Config;
    using ObdaRa.Shared.License.Authorization.Context;
    using ObdaRa.Shared.License.Authorization.Contract;
    using ObdaRa.Shared.License.Authorization.Data;
    using ObdaRa.Shared.License.Authorization.Frontend;
    using ObdaRa.Shared.License.Authorization.Providers;
    using ObdaRa.Shared.License.Authorization.Storage;

    internal class AuthEnv : IAuthEnv
    {
        private readonly bool isReadOnly;
        private IAuthPublicStorage publicStorage;

        public AuthEnv(AuthProduct product, AuthAppContext appContext, AuthNotifier notifier, bool isReadOnly)
        {
            this.isReadOnly = isReadOnly;

            Product = product;
            AppState = appContext;
            Config = new AuthConfig();
            ProviderConfig = new AuthProviderConfig();
            ExpiryManager = new ExpiryManager(product.GuidKey, Config, isReadOnly);
            ProviderRepository = new AuthProviderRepository(this, ProviderConfig);
            CommunicationService = new AuthCommunicationService();
            Validator = new AuthValidator(ProviderRepository, new AuthFrontend(this), notifier, isReadOnly);
        }

        public AuthProduct Product { get; private set; }

        public IAuthAppState AppState { get; private set; }

        public IAuthConfig Config { get; private set; }

        public AuthProviderConfig ProviderConfig { get; private set; }

        public IExpiryManager ExpiryManager { get; private set; }

        public IAuthPublicStorage PublicStorage
        {
            get
            {
                if (publicStorage == null)
                    publicStorage = new AuthPublicStorageReg(Product, isReadOnly);
                return publicStorage;
            }
        }

        public IAuthProviderRepository ProviderRepository { get; private set; }

        public IAuthCommunicationService CommunicationService { get; private set; }

        public IAuthValidator Validator { get; private set; }
    }
}
