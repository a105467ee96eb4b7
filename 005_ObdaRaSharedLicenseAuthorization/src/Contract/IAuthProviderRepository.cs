using System.Collections.Generic;

namespace ObdaRa.Shared.License.Authorization.Contract
{
	internal interface IAuthProviderRepository
	{
		/// <summary>
		/// The offered providers in checking order.
		/// </summary>
		IEnumerable<IAuthProvider> Providers { get; }

		IAuthProvider NoLicenseProvider { get; }

		IAuthProvider GetProvider(AuthMethod method);
	}
}
