using ObdaRa.Shared.License.Authorization.Data;

namespace ObdaRa.Shared.License.Authorization.Contract
{
	/// <summary>
	/// Changes the licence a provider holds. EvaluateUpdateCode only decodes and verifies a code,
	/// UpdateLicense also stores it, WithdrawLicense gives the licence up.
	/// </summary>
	internal interface IAuthLicenseUpdater
	{
		IAuthLicenseInfo EvaluateUpdateCode(string code, AuthUpdateCodeFlags flags);
		void UpdateLicense(string code, AuthUpdateCodeFlags flags);
		void WithdrawLicense();
	}
}
