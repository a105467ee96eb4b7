/*
 * Builds a list of CultureInfo objects for the user interface languages. The assembly's neutral
 * resources language comes first, followed by each subdirectory next to the executable that holds
 * "<exe name>.resources.dll". Subdirectory names are used as culture names, and names that
 * CultureInfo rejects are dropped by the empty catch in AddLanguage. Languages returns the list
 * built by the last FindLanguages call.
 */
using System.IO;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace ObdaRa.Coach.Frame
{
	public class LanguageSelector
	{
		private ArrayList m_languages;

		public LanguageSelector()
		{
			m_languages = new ArrayList();
		}

		public IEnumerable FindLanguages()
		{
			// Every call rebuilds the list from scratch.
			m_languages.Clear();

			// The language in which Coach has been built
			object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(NeutralResourcesLanguageAttribute), false);
			if (attributes.Length > 0)
				AddLanguage(((NeutralResourcesLanguageAttribute)attributes[0]).CultureName);

			string pathName = Application.ExecutablePath;
			string resName = Path.GetFileNameWithoutExtension(pathName);
			resName += ".resources.dll";
			string dirName = Path.GetDirectoryName(pathName);
			foreach (string pathSubdir in Directory.GetDirectories(dirName))
			{
				// GetDirectories returns full paths, so Combine yields pathSubdir unchanged.
				string resPath = Path.Combine(dirName, pathSubdir);
				if (File.Exists(Path.Combine(resPath, resName)))
					AddLanguage(Path.GetFileName(pathSubdir));
			}

			return m_languages;
		}

		private void AddLanguage(string langName)
		{
			try
			{
				CultureInfo cultureInfo = new CultureInfo(langName);
				m_languages.Add(cultureInfo);
			}
			catch { }
		}

		public IEnumerable Languages
		{
			get
			{
				return m_languages;
			}
		}
	}
}
