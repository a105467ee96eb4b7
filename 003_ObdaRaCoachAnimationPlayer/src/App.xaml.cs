/*
 * Sets up the Silverlight application. On startup MainPage becomes the root visual. When no
 * debugger is attached, unhandled exceptions are reported as a browser script error.
 */
using System;
using System.Diagnostics;
using System.Windows;

namespace ObdaRa.Coach.Animation.Player
{
    public partial class App : Application
    {

        public App()
        {
            this.Startup+=new StartupEventHandler(Application_Startup);
            this.Exit += new EventHandler(Application_Exit);
            this.UnhandledException += new EventHandler<ApplicationUnhandledExceptionEventArgs>(Application_UnhandledException);
            InitializeComponent();
        }

		private void Application_Startup(object sender, StartupEventArgs e)
		{
			this.RootVisual = new MainPage();
		}

		private void Application_Exit(object sender, EventArgs e)
		{
		}

		private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
		{
			// If the app is running outside of the debugger then report the exception using
			// the browser's exception mechanism. On IE this will disply it a yellow alert 
			// icon in the status bar and Firefox will display a script error.
			if (!Debugger.IsAttached)
			{
				// Marking the exception handled keeps the application running; the report is made
				// later through the dispatcher.
				e.Handled = true;
				Deployment.Current.Dispatcher.BeginInvoke(delegate { ReportErrorToDOM(e); });
			}
		}
		private void ReportErrorToDOM(ApplicationUnhandledExceptionEventArgs e)
		{
			try
			{
				string errorMsg = e.ExceptionObject.Message + e.ExceptionObject.StackTrace;
				// Double quotes become single quotes and CRLF becomes \n so that the message stays
				// inside the quoted JavaScript string that Eval builds.
				errorMsg = errorMsg.Replace('"', '\'').Replace("\r\n", @"\n");

				System.Windows.Browser.HtmlPage.Window.Eval("throw new Error(\"Unhandled Error in Silverlight Application " + errorMsg + "\");");
			}
			catch (Exception)
			{
			}
		}
	}
}
