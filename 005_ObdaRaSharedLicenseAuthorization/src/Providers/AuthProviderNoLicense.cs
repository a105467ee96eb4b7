/*
 * Stands for "no licence": it is never available by itself and every check ends in NoLicense. The
 * validator falls back to it when no other provider is available.
 */
using ObdaRa.Shared.License.Authorization.Data;

namespace ObdaRa.Shared.License.Authorization.Providers
{
	internal class AuthProviderNoLicense : AuthProviderBase
	{
		public override AuthMethod Method
		{
			get { return AuthMethod.None; }
		}

		protected override bool CheckAvailableLicense()
		{
			return false;
		}

		protected override AuthResult CheckValidLicense(bool claimLicense)
		{
			return AuthResult.NoLicense;
		}
	}
}
