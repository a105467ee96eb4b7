/*
 * WPF variant of the app context. It parents license windows to the application's main window,
 * exits through Application.Shutdown, and runs the license check whenever the application is
 * activated and whenever its dispatcher runs idle.
 */
using System;
using System.Windows;
using System.Windows.Interop;

namespace ObdaRa.Shared.License.Authorization.Context
{
	internal class AuthAppContextWPF : AuthAppContext
	{

		#region IMPLEMENT AUTHAPPCONTEXT
		protected override void SetOwnerWindow(Window window)
		{
			// A window cannot own itself, and only a window that has been shown can be an owner;
			// otherwise the window is shown without an owner.
			Window mainWindow = Application.Current.MainWindow;
			if (mainWindow != null && mainWindow != window && mainWindow.IsLoaded)
				window.Owner = mainWindow;
		}

		protected override void OnCloseApplication()
		{
			Application.Current.Shutdown();
		}

		#region AUTO-CHECK
		protected override void OnInstallAutoCheck()
		{
			applicationAutoCheck = Application.Current;
			applicationAutoCheck.Activated += Application_Activated;
			ComponentDispatcher.ThreadIdle += ComponentDispatcher_ThreadIdle;
		}

		protected override void OnUninstallAutoCheck()
		{
			if (applicationAutoCheck != null)
			{
				applicationAutoCheck.Activated -= Application_Activated;
				applicationAutoCheck = null;
			}

			ComponentDispatcher.ThreadIdle -= ComponentDispatcher_ThreadIdle;
		}

		private void Application_Activated(object sender, EventArgs e)
		{
			PerformAutoCheck();
		}

		private void ComponentDispatcher_ThreadIdle(object sender, EventArgs e)
		{
			PerformAutoCheck();
		}

		private Application applicationAutoCheck = null;
		#endregion
		#endregion

	}
}
