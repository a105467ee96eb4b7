/*
 * Serves the program's own texts and embedded objects from one string table, ResMgr.resx beside
 * this file, in the current UI culture with the usual fallback through satellite assemblies to the
 * neutral (English) table. GetString formats a text only when it is given arguments, so texts that
 * the caller formats itself keep their braces. It is used before the main window exists and while
 * errors are reported, so no lookup throws: for a missing key GetString gives the key itself,
 * FindString gives "", GetObject gives null. GetObject hands out stream entries, such as the web
 * player test page "AnimationPlayerTestPage.htm", as a Stream.
 */
using System;
using System.Resources;

namespace ObdaRa.Shared.Tools
{
	public static class ResMgr
	{
		private static ResourceManager resourceManager;

		private static ResourceManager Manager
		{
			get
			{
				if (resourceManager == null)
					resourceManager = new ResourceManager(typeof(ResMgr));
				return resourceManager;
			}
		}

		public static string GetString(string key)
		{
			string text = Lookup(key);
			return (text != null) ? text : key;
		}

		public static string GetString(string key, params object[] args)
		{
			string text = GetString(key);
			if (text == null || args == null || args.Length == 0)
				return text;
			try
			{
				return String.Format(text, args);
			}
			catch (FormatException)
			{
				return text;
			}
		}

		public static string FindString(string key)
		{
			string text = Lookup(key);
			return (text != null) ? text : String.Empty;
		}

		public static object GetObject(string key)
		{
			if (key == null)
				return null;
			try
			{
				return Manager.GetObject(key);
			}
			catch (Exception)
			{
				return null;
			}
		}

		private static string Lookup(string key)
		{
			if (key == null)
				return null;
			try
			{
				return Manager.GetString(key);
			}
			catch (Exception)
			{
				// No table for the culture, or the entry is not a string.
				return null;
			}
		}
	}
}
