/*
 * Supplies the host application's name, version and icon to the licensing screens, and hooks the
 * periodic license re-check into whichever UI framework is running. Create picks the WPF variant
 * when a WPF Application object exists and the Windows Forms variant otherwise. Name, version and
 * icon are read from the entry assembly on first access and kept in fields. InstallAutoCheck
 * stores a validator and lets the subclass hook UI events that call PerformAutoCheck. A failed
 * check runs CloseApplication, which tells the notifier, if one is set, before the subclass exits
 * the app.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ObdaRa.Shared.License.Authorization.Contract;
using ObdaRa.Shared.License.Authorization.Management;

namespace ObdaRa.Shared.License.Authorization.Context
{
	internal abstract class AuthAppContext : IAuthAppInfo, IAuthAppState
	{
		/// <summary>
		/// Application.Current is non-null only when a WPF Application object has been created, so
		/// a Forms-only host gets the Forms variant.
		/// </summary>
		public static AuthAppContext Create()
		{
			if (Application.Current != null)
				return new AuthAppContextWPF();
			else
				return new AuthAppContextForms();
		}

		#region SET NOTIFIER
		private AuthNotifier notifier;

		public void SetNotifier(AuthNotifier notifier)
		{
			this.notifier = notifier;
		}
		#endregion

		#region GET APP INFORMATION
		private string appName;
		string IAuthAppInfo.AppName
		{
			get
			{
				// Only null triggers a reload, so an empty name from GetAppName is cached as well.
				if (appName == null)
				{
					appName = GetAppName();
				}
				return appName;
			}
		}

		private string GetAppName()
		{
			// get application product name
			Assembly asm = Assembly.GetEntryAssembly();
			if (asm == null)
				return string.Empty;

			object[] attributes = asm.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
			// The product name is preferred; an empty or missing product attribute falls back to
			// the assembly's simple name.
			if (attributes != null && attributes.Length > 0)
			{
				string productName = ((AssemblyProductAttribute)attributes[0]).Product;
				if (!string.IsNullOrEmpty(productName))
					return productName;
			}

			return asm.GetName().Name;
		}

		private System.Version appVersion;
		System.Version IAuthAppInfo.AppVersion
		{
			get
			{
				// GetAppVersion returns null when there is no entry assembly, so in that case the
				// lookup is repeated on every access.
				if (appVersion == null)
				{
					appVersion = GetAppVersion();
				}
				return appVersion;
			}
		}

		private System.Version GetAppVersion()
		{
			// get application version
			Assembly asm = Assembly.GetEntryAssembly();
			if (asm == null)
				return null;

			return asm.GetName().Version;
		}

		private ImageSource appIcon;
		ImageSource IAuthAppInfo.AppIcon
		{
			get
			{
				if (appIcon == null)
				{
					appIcon = GetAppIcon();
				}
				return appIcon;
			}
		}

		private ImageSource GetAppIcon()
		{
			ImageSource image = null;

			Assembly asm = Assembly.GetEntryAssembly();
			if (asm == null)
				return null;

			string exeFilePath = asm.Location;
			if (string.IsNullOrEmpty(exeFilePath))
				return null;

			// The 48-pixel system image list is tried first, and the 32-pixel associated icon is
			// the fallback when that yields nothing.
			image = ExtractAppIcon48(exeFilePath);
			if (image == null)
				image = ExtractAppIcon32(exeFilePath);

			return image;
		}

		private ImageSource ExtractAppIcon48(string exeFilePath)
		{
			using (Tools.Imaging.SysImageList imageList = new Tools.Imaging.SysImageList(Tools.Imaging.SysImageListSize.extraLargeIcons))
			{
				IntPtr hIcon = IntPtr.Zero;
				// Any failure falls through to return null, which makes GetAppIcon try the
				// 32-pixel path. The icon handle is destroyed in finally whether or not the bitmap
				// was built.
				try
				{
					int iconIndex = imageList.IconIndex(exeFilePath);
					hIcon = imageList.IconHandle(iconIndex);
					if (hIcon != IntPtr.Zero)
						return System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(hIcon, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
				}
				catch { }
				finally
				{
					if (hIcon != IntPtr.Zero)
						Tools.Imaging.SysImageList.DestroyIcon(hIcon);
				}
			}

			return null;
		}

		private ImageSource ExtractAppIcon32(string exeFilePath)
		{
			System.Drawing.Icon icon = null;

			try
			{
				// The Icon is disposed in finally on every path, including the one that returns
				// the bitmap.
				icon = System.Drawing.Icon.ExtractAssociatedIcon(exeFilePath);
				if (icon == null)
					return null;

				return System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
			}
			catch { }
			finally
			{
				if (icon != null)
					icon.Dispose();
			}

			return null;
		}

		protected abstract void SetOwnerWindow(Window window);

		void IAuthAppState.SetOwnerWindow(Window window)
		{
			SetOwnerWindow(window);
		}
		#endregion

		#region CLOSE APPLICATION
		public void CloseApplication()
		{
			// The notifier is told before the subclass exits the application, so listeners still
			// run while the app is open.
			if (notifier != null)
				notifier.NotifyClosingApplication();
			OnCloseApplication();
		}

		protected abstract void OnCloseApplication();
		#endregion

		#region INSTALL/UNINSTALL AUTO-CHECK
		private IAuthValidator validator = null;

		public void InstallAutoCheck(IAuthValidator validator)
		{
			this.validator = validator;
			OnInstallAutoCheck();
		}

		public void UninstallAutoCheck()
		{
			// The subclass is only called when a validator was installed, so repeated uninstall
			// calls do nothing.
			if (validator != null)
			{
				validator = null;
				OnUninstallAutoCheck();
			}
		}

		protected void PerformAutoCheck()
		{
			// The application is closed only when the check returns false; with no validator
			// installed nothing happens.
			if (validator != null && !validator.PerformCheck(true))
				CloseApplication();
		}

		protected abstract void OnInstallAutoCheck();
		protected abstract void OnUninstallAutoCheck();
		#endregion
	}
}
