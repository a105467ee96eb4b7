/*
 * The product as the licence dialog's header shows it: name, version (three parts) and icon,
 * read once from the app info.
 */
using System;
using System.Windows.Media;
using ObdaRa.Shared.License.Authorization.Contract;

namespace ObdaRa.Shared.License.Authorization.Frontend.ViewModels
{
    internal class ProductInfoViewModel
    {
        public ProductInfoViewModel(IAuthAppInfo appInfo)
        {
            this.AppName = appInfo.AppName;
            Version version = appInfo.AppVersion;
            this.AppVersion = (version != null) ? version.ToString(3) : string.Empty;
            this.AppIcon = appInfo.AppIcon;
        }

        public string AppName { get; private set; }

        public string AppVersion { get; private set; }

        public ImageSource AppIcon { get; private set; }
    }
}
