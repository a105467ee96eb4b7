/*
 * Design-time selector that always reports Trial as the current method, answers true to every Can
 * check and does nothing when asked to select.
 */
using ObdaRa.Shared.License.Authorization.Frontend.Contract;

namespace ObdaRa.Shared.License.Authorization.Frontend.Design
{
	/// <summary>
	/// Class server as helper during design time. 
	/// </summary>
	class AuthProviderSelectorDesign : IAuthProviderSelector
	{
		#region IAuthProviderSelector Members

		public AuthMethod CurrentAuthMethod { get { return AuthMethod.Trial; } }

		public void SelectAuthMethod(AuthMethod method)
		{

		}

		public bool CanSelectAuthMethod(AuthMethod method)
		{
			return true;
		}

		public void SelectCurrentLicense()
		{

		}

		public bool CanSelectCurrentLicense()
		{
			return true;
		}

		#endregion
	}
}
