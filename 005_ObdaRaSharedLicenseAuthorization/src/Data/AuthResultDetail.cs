/*
 * Further reason for a check result beside AuthResultCode; Unknown, the default 0, gives none.
 */
namespace ObdaRa.Shared.License.Authorization.Data
{
	internal enum AuthResultDetail
	{
		Unknown = 0,
		ProductMismatch,
		VerLicMismatch,
		HardwareCodeMismatch,
		InvalidActivationCode,
		InvalidHardwareCode,
		DongleNotFound,
		ProductMissingOnDongle,
		DongleFull,
		InvalidDongleCode,
		UpdateDongleFailure
	}
}
