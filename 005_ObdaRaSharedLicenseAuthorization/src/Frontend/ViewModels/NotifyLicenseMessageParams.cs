/*
 * Payload for a CheckLicense mediator message: the provider view model that checked, its
 * AuthResult and a message text, all fixed at construction.
 */
using ObdaRa.Shared.License.Authorization.Data;

namespace ObdaRa.Shared.License.Authorization.Frontend.ViewModels
{
  internal class NotifyLicenseMessageParams
  {
    public NotifyLicenseMessageParams(AuthProviderViewModel sender, AuthResult result, string message)
    {
      Sender = sender;
      Result = result;
      Message = message;
    }

    public AuthProviderViewModel Sender { get; private set; }

    public AuthResult Result { get; private set; }

    public string Message { get; private set; }
  }
}
