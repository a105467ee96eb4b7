/*
 * Finds coachASSIST.chm next to the executable, preferring a subfolder named after the two-letter
 * code of the UI language. The path is resolved once, lazily and under a lock, and all instances
 * share it through static fields. If only the fallback path is left, the first keyword lookup
 * outside design mode warns once when the file is missing; ShowHelpIndex checks and warns on every
 * call. Keywords that name an .htm page without a folder are placed under WordDocuments.
 */
using System;
using System.Text;
using System.Windows.Forms;
using ObdaRa.Shared.Tools;
using System.Windows;
using IO = System.IO;
using System.Globalization;
using System.IO;

namespace ObdaRa.Coach.Frame
{
	public class CoachHelpProvider : HelpProvider
	{
		static string helpFile;
		static bool mustPromptIfFileNotFound;

		public CoachHelpProvider()
			: base() 
		{

		}

		static CoachHelpProvider()
		{
		}

		private static void InitHelpFile()
		{
			lock (typeof(CoachHelpProvider))
			{
				if (helpFile == null)
				{
					helpFile = FindHelpFile();
				}
			}
		}

		private static string FindHelpFile()
		{
            string path = IO.Path.GetDirectoryName(Application.ExecutablePath);
            string path2 = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;

            // For a German UI this is <exe folder>\de\coachASSIST.chm.
            string path3 = IO.Path.Combine(IO.Path.Combine(path, path2), "coachASSIST.chm");
			if (File.Exists(path3))
			{
				return path3;
			}
			path3 = IO.Path.Combine(path, "coachASSIST.chm");
			// The fallback is returned even if it does not exist either; the flag arms the
			// one-time warning.
			mustPromptIfFileNotFound = true;
			return path3;
		}

		private static bool InitHelpFileWithPrompt()
		{
			InitHelpFile();
			return ShowPromptIfHelpFileNotFound();
		}

		private static void FirstTimePromptIfHelpFileNotFound()
		{
			if (mustPromptIfFileNotFound)
			{
				mustPromptIfFileNotFound = false;
				ShowPromptIfHelpFileNotFound();
			}
		}

		private static bool ShowPromptIfHelpFileNotFound()
		{
			if (helpFile == null)
			{
				return false;
			}
			if (File.Exists(helpFile))
			{
				return true;
			}
			MsgBox.Show(ResMgr.GetString("Messages_Help_HelpFileNotFound", new object[] { helpFile }));
			return false;
		}

		public static void ShowHelpIndex()
		{
			if (InitHelpFileWithPrompt())
			{
				Help.ShowHelpIndex(AppData.MainForm, helpFile);
			}
		}

		public override string HelpNamespace
		{
			get
			{
				InitHelpFile();
				return helpFile;
			}
			set
			{
				// The assigned value is ignored; the base always receives the resolved help file.
				InitHelpFile();
				base.HelpNamespace = helpFile;
			}
		}

		public override void SetHelpKeyword(Control ctl, string keyword)
		{
			// IndexOf must be greater than 0, so "intro.htm" becomes "WordDocuments\intro.htm",
			// while "sub\intro.htm" and a keyword beginning with ".htm" stay unchanged.
			if (((keyword != null) && (keyword.ToLower().IndexOf(".htm") > 0)) && (keyword.IndexOf('\\') < 0))
			{
				keyword = @"WordDocuments\" + keyword;
			}
			base.SetHelpKeyword(ctl, keyword);
		}

		public override string GetHelpKeyword(Control ctl)
		{
			if (!base.DesignMode)
			{
				FirstTimePromptIfHelpFileNotFound();
			}
			return base.GetHelpKeyword(ctl);
		}
	}
}
