/*
 * Holds one provider per licence method, each initialised with the environment. Providers lists
 * those of the methods the host registered, in that order, and ends with the no-licence provider,
 * so the licence window has an entry for "no licence" as well; that provider never reports itself
 * available, so the validator's search passes over it. A method without a provider (Ini) is left
 * out.
 */
using System.Collections.Generic;
using ObdaRa.Shared.License.Authorization.Config;
using ObdaRa.Shared.License.Authorization.Contract;

namespace ObdaRa.Shared.License.Authorization.Providers
{
	internal class AuthProviderRepository : IAuthProviderRepository
	{
		private readonly AuthProviderConfig config;
		private readonly Dictionary<AuthMethod, AuthProviderBase> providers = new Dictionary<AuthMethod, AuthProviderBase>();
		private readonly AuthProviderBase noLicenseProvider;

		public AuthProviderRepository(IAuthEnv env, AuthProviderConfig config)
		{
			this.config = config;

			AddProvider(env, new AuthProviderActivation());
			AddProvider(env, new AuthProviderDongle());
			AddProvider(env, new AuthProviderTrial());

			noLicenseProvider = new AuthProviderNoLicense();
			noLicenseProvider.Init(env);
		}

		private void AddProvider(IAuthEnv env, AuthProviderBase provider)
		{
			provider.Init(env);
			providers.Add(provider.Method, provider);
		}

		public IEnumerable<IAuthProvider> Providers
		{
			get
			{
				foreach (AuthMethod method in config.AuthMethods)
				{
					AuthProviderBase provider;
					if (providers.TryGetValue(method, out provider))
						yield return provider;
				}
				yield return noLicenseProvider;
			}
		}

		public IAuthProvider NoLicenseProvider
		{
			get { return noLicenseProvider; }
		}

		/// <summary>
		/// A method that is not registered gets the no-licence provider.
		/// </summary>
		public IAuthProvider GetProvider(AuthMethod method)
		{
			foreach (AuthMethod registered in config.AuthMethods)
			{
				AuthProviderBase provider;
				if (registered == method && providers.TryGetValue(method, out provider))
					return provider;
			}
			return noLicenseProvider;
		}
	}
}
