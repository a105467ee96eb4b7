/*
 * The licence validator as the host sees it: checks, the licence display, current method and
 * licence.
 */
namespace ObdaRa.Shared.License.Authorization.Contract
{
	internal interface IAuthValidator
	{
		bool PerformCheck(bool idle);
		bool ShowLicense();
		AuthMethod CurrentAuthMethod { get; }
		IAuthLicenseInfo LicenseInfo { get; }
	}
}
