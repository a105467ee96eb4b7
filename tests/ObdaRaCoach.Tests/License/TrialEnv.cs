using System;
using ObdaRa.Shared.License.Authorization;
using ObdaRa.Shared.License.Authorization.Config;
using ObdaRa.Shared.License.Authorization.Contract;
using ObdaRa.Shared.License.Authorization.Data;
using ObdaRa.Shared.License.Authorization.Management;
using ObdaRa.Shared.License.Authorization.Providers;

namespace ObdaRa.Coach.Tests.License
{
    /// <summary>
    /// The licence environment as AuthEnv joins it, from the parts that run without WPF: the host's
    /// config with the program's trial days, a volatile expiry manager on a test clock, the provider
    /// repository with the default methods, and the public storage in memory. Product stays null,
    /// because building one needs WPF.
    /// </summary>
    internal class TrialEnv : IAuthEnv
    {
        public static readonly DateTime Start = new DateTime(2025, 3, 1, 12, 0, 0, DateTimeKind.Utc);

        public DateTime Now = Start;

        public TrialEnv(int trialDays = 10, int extendedTrialDays = 20)
        {
            Config = new AuthConfig { TrialDays = trialDays, ExtendedTrialDays = extendedTrialDays };
            ExpiryManager = new ExpiryManager(Guid.NewGuid().ToString("B"), Config, true, () => Now);
            PublicStorage = new MemoryStorage();
            ProviderRepository = new AuthProviderRepository(this, new AuthProviderConfig());
        }

        public IAuthProvider Trial { get { return ProviderRepository.GetProvider(AuthMethod.Trial); } }

        public AuthProduct Product { get { return null; } }
        public IAuthAppState AppState { get { return null; } }
        public IAuthConfig Config { get; private set; }
        public IExpiryManager ExpiryManager { get; private set; }
        public IAuthPublicStorage PublicStorage { get; private set; }
        public IAuthProviderRepository ProviderRepository { get; private set; }
        public IAuthCommunicationService CommunicationService { get { return null; } }

        class MemoryStorage : IAuthPublicStorage
        {
            public AuthMethod LastMethod { get; set; }
            public string ProductKey { get; set; }
            public string ActivationCode { get; set; }
            public bool IsPreliminaryActivation { get; set; }
            public Guid RegistrationToken { get; set; }
        }
    }
}
