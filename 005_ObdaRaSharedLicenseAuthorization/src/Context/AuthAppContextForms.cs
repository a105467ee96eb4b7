/*
 * Windows Forms variant of the app context. It parents license windows to the main form, exits
 * through Application.Exit, and runs the license check whenever the main form is activated and on
 * every Idle event.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using Application = System.Windows.Forms.Application;

namespace ObdaRa.Shared.License.Authorization.Context
{
	internal class AuthAppContextForms : AuthAppContext
	{

		#region IMPLEMENT AUTHAPPCONTEXT
		protected override void SetOwnerWindow(Window window)
		{
			Form form = MainForm;
			// When no form is open the owner is IntPtr.Zero, so the window is shown without an
			// owner.
			new WindowInteropHelper(window)
				{
					Owner = ((form != null) ? form.Handle : IntPtr.Zero),
				};
		}

		protected override void OnCloseApplication()
		{
			Application.Exit();
		}

		#region AUTO-CHECK
		protected override void OnInstallAutoCheck()
		{
			InstallWindowAutoCheck();
			// Idle is hooked even if no main form exists yet, so the activation handler can be
			// attached later.
			Application.Idle += Application_Idle;
		}

		private void InstallWindowAutoCheck()
		{
			formAutoCheck = MainForm;
			if (formAutoCheck != null)
				formAutoCheck.Activated += MainForm_Activated;
		}

		protected override void OnUninstallAutoCheck()
		{
			if (formAutoCheck != null)
			{
				formAutoCheck.Activated -= MainForm_Activated;
				formAutoCheck = null;
			}

			Application.Idle -= Application_Idle;
		}

		private void MainForm_Activated(object sender, EventArgs e)
		{
			PerformAutoCheck();
		}

		private void Application_Idle(object sender, EventArgs e)
		{
			// Until a main form exists, each Idle event tries to attach to one; after that, each
			// Idle event runs a check.
			if (formAutoCheck == null)
				InstallWindowAutoCheck();
			else
				PerformAutoCheck();
		}

		private Form formAutoCheck = null;
		#endregion
		#endregion

		#region IMPLEMENTATION
		/// <summary>
		/// With several open forms, the first one that is not TopMost wins. For example, with a
		/// TopMost splash form at index 0 and the main form at index 1, index 1 is returned. If all
		/// forms are TopMost, or only one is open, index 0 is returned.
		/// </summary>
		private Form MainForm
		{
			get
			{
				var openForms = Application.OpenForms;
				int n = openForms.Count;
				if (n > 0)
				{
					if (n > 1)
					{
						for (int i = 0; i < n; i++)
						{
							Form form = openForms[i];
							if (!form.TopMost)
								return form;
						}
					}
					return openForms[0];
				}
				return null;
			}
		}
		#endregion

	}
}
