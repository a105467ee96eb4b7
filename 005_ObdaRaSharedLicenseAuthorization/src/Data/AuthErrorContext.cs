/*
 * Names the operation, a licence check or showing the licence, an error belongs to.
 */
namespace ObdaRa.Shared.License.Authorization.Data
{
	internal enum AuthErrorContext
	{
		None,
		CheckLicense,
		ShowLicense
	}
}
