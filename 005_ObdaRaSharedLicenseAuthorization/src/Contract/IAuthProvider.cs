using ObdaRa.Shared.License.Authorization.Data;

namespace ObdaRa.Shared.License.Authorization.Contract
{
	/// <summary>
	/// One way of holding a licence. CheckAvailable tells whether the method applies at all,
	/// CheckValid validates it (claiming it when asked, which advances the expiry times), and
	/// ConfirmLicense records a licence the user accepted.
	/// </summary>
	internal interface IAuthProvider
	{
		AuthMethod Method { get; }
		bool MustCheckPeriodic { get; }
		bool CheckAvailable();
		AuthResult CheckValid(bool claimLicense);
		void ConfirmLicense(ref AuthResult result);
		IAuthLicenseInfo LicenseInfo { get; }
		IAuthLicenseUpdater LicenseUpdater { get; }
	}
}
