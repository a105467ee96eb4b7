/*
 * Shows the licence messages and errors in message boxes captioned with the application name,
 * owned by the licence window while one is open.
 */
using System;
using System.Windows;

using ObdaRa.Shared.License.Authorization.Contract;
using ObdaRa.Shared.License.Authorization.Data;

namespace ObdaRa.Shared.License.Authorization.Frontend.Services
{
  internal class AuthMessageService : IAuthMessageService
  {
    private readonly IAuthEnv authEnv;

    public AuthMessageService(IAuthEnv authEnv)
    {
      this.authEnv = authEnv;
    }

    public Window Owner { get; set; }

    public void ShowMessage(string message)
    {
      Show(message, MessageBoxImage.Information);
    }

    public void ShowError(Exception exception, string additionalMessage)
    {
      Show(AuthMessageHelpers.GetErrorMessage(exception, additionalMessage), MessageBoxImage.Error);
    }

    private void Show(string message, MessageBoxImage image)
    {
      string caption = authEnv.Product.AppInfo.AppName;
      if (Owner != null)
        MessageBox.Show(Owner, message, caption, MessageBoxButton.OK, image);
      else
        MessageBox.Show(message, caption, MessageBoxButton.OK, image);
    }
  }
}
