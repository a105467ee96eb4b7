using System;
using System.Windows.Media;
using ObdaRa.Shared.License.Authorization.Contract;

namespace ObdaRa.Shared.License.Authorization.Data {
    /// <summary>
    /// The product's name, version and icon as the licence screens show them. Values the host set
    /// win over those of the app context handed to SetAppInfo. The profile name chooses the
    /// registry profile and falls back to the application name.
    /// </summary>
    internal class AuthAppInfoConfig : IAuthAppInfo {
        private IAuthAppInfo? appInfo;
        private string? appName;
        private string? profileName;
        private Version? appVersion;
        private ImageSource? appIcon;

        public void SetAppInfo(IAuthAppInfo appInfo) {
            this.appInfo = appInfo;
        }

        public void SetAppName(string appName) {
            this.appName = appName;
        }

        public void SetProfileName(string profileName) {
            this.profileName = profileName;
        }

        public void SetAppVersion(Version appVersion) {
            this.appVersion = appVersion;
        }

        public void SetAppIcon(ImageSource appIcon) {
            this.appIcon = appIcon;
        }

        public string AppName {
            get {
                if (!string.IsNullOrEmpty(appName)) {
                    return appName;
                }
                return (appInfo != null) ? appInfo.AppName : string.Empty;
            }
        }

        public Version? AppVersion {
            get {
                if (appVersion != null) {
                    return appVersion;
                }
                return (appInfo != null) ? appInfo.AppVersion : null;
            }
        }

        public ImageSource? AppIcon {
            get {
                if (appIcon != null) {
                    return appIcon;
                }
                return (appInfo != null) ? appInfo.AppIcon : null;
            }
        }

        public string ProfileName {
            get {
                if (!string.IsNullOrEmpty(profileName)) {
                    return profileName;
                }
                return AppName;
            }
        }
    }
}
