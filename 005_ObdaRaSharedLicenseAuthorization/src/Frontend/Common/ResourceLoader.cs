using System;
using System.Linq;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows.Resources;
using System.Windows;
using System.Reflection;

namespace ObdaRa.Shared.License.Authorization.Frontend.Common
{
	/// <summary>
	/// Class to load resources from current executing assembly
	/// </summary>
	static class ResourceLoader
	{
		#region Handling

		private static String GetExecutingAssemblyName()
		{
			string executingAssemblyName = Assembly.GetExecutingAssembly().FullName;
			return executingAssemblyName.Substring(0, executingAssemblyName.IndexOf(','));
		}

		/// <summary>
		/// This method tries to load resource, which could only be loaded from the 
		/// current assembly within a WPF designer tool, hence we must use the following
		/// trick:
		/// - If the AuthMgr is used directly into the assembly, the relativeUri is used
		///   directly, to load the resource.
		/// - If the AuthMgr is extens an assembly, or is sharedassembly, we have to 
		///   adress it, with its name, so that we can load the resource.
		/// </summary>
		public static Stream GetStream(String relativeUri, String assemblyName)
		{
			StreamResourceInfo resource = Application.GetResourceStream(new Uri(assemblyName + ";component/" + relativeUri, UriKind.Relative));
			if (resource == null)
			{
				resource = Application.GetResourceStream(new Uri(relativeUri, UriKind.Relative));
			}
			if (resource != null)
			{
				return resource.Stream;
			}

			return null;
		}

		public static Stream GetStream(String relativeUri)
		{
			return ResourceLoader.GetStream(relativeUri, GetExecutingAssemblyName());
		}

		public static BitmapImage GetBitmap(String relativeUri, String assemblyName)
		{
			Stream stream = ResourceLoader.GetStream(relativeUri, assemblyName);
			if (stream != null)
			{
				using (stream)
				{
					BitmapImage tmpBmp = new BitmapImage();
					tmpBmp.BeginInit();
					tmpBmp.CacheOption = BitmapCacheOption.OnLoad;
					tmpBmp.StreamSource = stream;
					tmpBmp.EndInit();

					return tmpBmp;
				}
			}

			return null;
		}

		public static BitmapImage GetBitmap(String relativeUri)
		{
			return GetBitmap(relativeUri, GetExecutingAssemblyName());
		}

		#endregion
	}
}
