/*
 * Design-time message service whose ShowMessage and ShowError do nothing; the view model's
 * parameterless constructor uses it.
 */
using System;
using System.Windows;

using ObdaRa.Shared.License.Authorization.Contract;
using ObdaRa.Shared.License.Authorization.Data;

namespace ObdaRa.Shared.License.Authorization.Frontend.Design
{
  internal class AuthMessageServiceDesign : IAuthMessageService
  {
    public void ShowMessage(string message)
    {}

    public void ShowError(Exception exception, string additionalMessage)
    {}
  }
}
