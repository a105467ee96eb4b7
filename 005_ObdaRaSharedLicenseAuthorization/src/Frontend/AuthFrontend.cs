/*
 * The WPF frontend of the validator: the licence dialog is a LicenseWindow showing an
 * AuthLicenseViewModel for the checked provider and result, owned as the app context decides, and
 * its view model's response is the answer. Errors go to a message box.
 */
using System;

using ObdaRa.Shared.License.Authorization.Contract;
using ObdaRa.Shared.License.Authorization.Data;
using ObdaRa.Shared.License.Authorization.Frontend.Services;
using ObdaRa.Shared.License.Authorization.Frontend.ViewModels;

namespace ObdaRa.Shared.License.Authorization.Frontend
{
  internal class AuthFrontend : IAuthFrontend
  {
    private readonly IAuthEnv authEnv;
    private readonly AuthMessageService messageService;

    public AuthFrontend(IAuthEnv authEnv)
    {
      this.authEnv = authEnv;
      this.messageService = new AuthMessageService(authEnv);
    }

    public AuthResponse ShowLicenseDialog(IAuthProvider provider, AuthResult result)
    {
      AuthLicenseViewModel viewModel = new AuthLicenseViewModel(authEnv, messageService, provider.Method, result);
      LicenseWindow window = new LicenseWindow();
      window.DataContext = viewModel;
      authEnv.AppState.SetOwnerWindow(window);

      messageService.Owner = window;
      try
      {
        window.ShowDialog();
      }
      finally
      {
        messageService.Owner = null;
      }

      return viewModel.Response;
    }

    public void ShowError(Exception exception, string message)
    {
      messageService.ShowError(exception, message);
    }
  }
}
