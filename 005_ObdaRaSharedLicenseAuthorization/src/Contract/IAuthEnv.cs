using ObdaRa.Shared.License.Authorization.Data;

namespace ObdaRa.Shared.License.Authorization.Contract
{
	/// <summary>
	/// Everything a provider or a licence screen needs to know about the product and its licence
	/// environment.
	/// </summary>
	internal interface IAuthEnv
	{
		AuthProduct Product { get; }
		IAuthAppState AppState { get; }
		IAuthConfig Config { get; }
		IExpiryManager ExpiryManager { get; }
		IAuthPublicStorage PublicStorage { get; }
		IAuthProviderRepository ProviderRepository { get; }
		IAuthCommunicationService CommunicationService { get; }
	}
}
