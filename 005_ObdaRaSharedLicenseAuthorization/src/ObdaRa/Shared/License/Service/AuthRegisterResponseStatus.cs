/*
 * Outcomes of a registration request; Success, listed first, is the default value.
 */
namespace ObdaRa.Shared.License.Service
{
	public enum AuthRegisterResponseStatus
	{
		Success,
		InvalidMailAddress,
		AlreadyRegistered,
		InvalidRegistrationToken,
		RegistrationNotConfirmed
	}
}
