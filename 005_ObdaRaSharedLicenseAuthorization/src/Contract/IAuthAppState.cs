using System.Windows;

namespace ObdaRa.Shared.License.Authorization.Contract
{
	/// <summary>
	/// The host application's side of a licence window: which window owns it.
	/// </summary>
	internal interface IAuthAppState
	{
		void SetOwnerWindow(Window window);
	}
}
