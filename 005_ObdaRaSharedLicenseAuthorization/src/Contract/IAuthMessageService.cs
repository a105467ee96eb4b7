/*
 * Shows plain messages to the user, and errors with an added message text.
 */
using System;

namespace ObdaRa.Shared.License.Authorization.Contract
{
	internal interface IAuthMessageService
	{
		void ShowMessage(string message);
		void ShowError(Exception exception, string additionalMessage);
	}
}
