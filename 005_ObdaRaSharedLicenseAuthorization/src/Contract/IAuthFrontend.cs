using System;
using ObdaRa.Shared.License.Authorization.Data;

namespace ObdaRa.Shared.License.Authorization.Contract
{
	/// <summary>
	/// The user interface of the validator. ShowLicenseDialog gets the provider that was checked
	/// and its result, which is null when the dialog has to check by itself.
	/// </summary>
	internal interface IAuthFrontend
	{
		AuthResponse ShowLicenseDialog(IAuthProvider provider, AuthResult result);
		void ShowError(Exception exception, string message);
	}
}
