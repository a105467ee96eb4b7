/*
 * Provides the dongle screen. On each selection it queues a license check, turns the dongle result
 * codes into messages, and offers either update-code entry or a refresh button depending on
 * whether a dongle was detected. Updating evaluates and applies the entered code offline, checks
 * again and, on success, announces the registered license and shows the current license info;
 * refresh does the same without applying a code.
 */
using System;
using System.Windows;
using System.Windows.Input;
using ObdaRa.Shared.License.Authorization.Contract;
using ObdaRa.Shared.License.Authorization.Data;
using ObdaRa.Shared.License.Authorization.Frontend.Common;
using ObdaRa.Shared.License.Authorization.Frontend.Contract;

namespace ObdaRa.Shared.License.Authorization.Frontend.ViewModels
{
    internal class AuthProviderDongleViewModel : AuthProviderViewModel
    {
        #region IsUpdateDongleAvailable Property

        public static readonly DependencyProperty IsUpdateDongleAvailableProperty;

        private static readonly DependencyPropertyKey IsUpdateDongleAvailablePropertyKey = DependencyProperty.RegisterReadOnly(
            "IsUpdateDongleAvailable",
            typeof(bool),
            typeof(AuthProviderDongleViewModel),
            new PropertyMetadata(false));

        #endregion

        #region IsRefreshDongleAvailable Property

        public static readonly DependencyProperty IsRefreshDongleAvailableProperty;

        private static readonly DependencyPropertyKey IsRefreshDongleAvailablePropertyKey = DependencyProperty.RegisterReadOnly(
            "IsRefreshDongleAvailable",
            typeof(bool),
            typeof(AuthProviderDongleViewModel),
            new PropertyMetadata(false));

        #endregion

        static AuthProviderDongleViewModel()
        {
            IsUpdateDongleAvailableProperty = IsUpdateDongleAvailablePropertyKey.DependencyProperty;
            IsRefreshDongleAvailableProperty = IsRefreshDongleAvailablePropertyKey.DependencyProperty;
        }

        /// <summary>
        /// Goes through the base constructor that takes only AuthMethod.Dongle, then shares the
        /// rest of the setup with the service-based constructor.
        /// </summary>
        public AuthProviderDongleViewModel()
            : base(AuthMethod.Dongle)
        {
            this.CommonConstruct();
        }

        public AuthProviderDongleViewModel(IAuthViewModelServices services, IAuthProvider provider)
            : base(services, provider)
        {
            this.CommonConstruct();
        }

        /// <summary>
        /// Both dongle commands have no CanExecute; their visibility is driven by
        /// IsUpdateDongleAvailable and IsRefreshDongleAvailable instead.
        /// </summary>
        private void CommonConstruct()
        {
            this.SetProviderImage(@"Dongle48.png");
            this.ProviderName = Resources.AuthProviderResources.MethodNameDongle;
            this.ProviderToolTip = Resources.AuthProviderResources.ToolTipMethodDongle;

            this.UpdateDongleCommand = new DelegateCommand(this.UpdateDongle);
            this.RefreshDongleCommand = new DelegateCommand(this.RefreshDongle);
        }

        /// <summary>
        /// Unlike the base OnLoaded, this runs CheckLicense on every selection, even when a result
        /// is already cached.
        /// </summary>
        public override void OnSelectedProvider()
        {
            base.OnSelectedProvider();

            // Die Anzeige des Breadcrumb-Status geschieht asynchron über einen Thread. Wegen der Interaktion des Dongle-Servers muss die Prüfung danach geschehen.
            // Somit wird verhindert, dass der Fortschritt gestört wird.
            Dispatcher.BeginInvoke(new Action(this.CheckLicense), System.Windows.Threading.DispatcherPriority.Loaded);
        }

        protected override string FormatResultMessage(AuthResult result)
        {
            // NoLicense with ProductMissingOnDongle or VerLicMismatch gets a specific text, any
            // other NoLicense detail gives "dongle not found", OK gives the found or expiring
            // text, and Failed or unknown codes fall back to the failure message.
            switch(result.Code)
            {
                case AuthResultCode.NoLicense:
                    if(result.Detail == AuthResultDetail.ProductMissingOnDongle)
                    {
                        return string.Format(Resources.AuthProviderDongleResources.MsgFmtProductMissingOnDongle, this.AppName);
                    }

                    if(result.Detail == AuthResultDetail.VerLicMismatch)
                    {
                        return string.Format(Resources.AuthProviderDongleResources.MsgFmtVerLicMismatch, this.AppName);
                    }

                    return Resources.AuthProviderDongleResources.MsgDongleNotFound;

                case AuthResultCode.OK:
                    return this.FormatHasDongleMessage(result);

                case AuthResultCode.Failed:
                default:
                    return base.FormatResultMessage(result);
            }
        }

        protected override void OnCheckedLicense(AuthResult result)
        {
            base.OnCheckedLicense(result);

            // Exactly one of the two flags is true: a failure with DongleNotFound offers refresh
            // only, while success or any other detail offers code entry only.
            this.IsUpdateDongleAvailable = result.Succeeded || result.Detail != AuthResultDetail.DongleNotFound;
            this.IsRefreshDongleAvailable = !this.IsUpdateDongleAvailable;

            // A working dongle while another method is current shows a hint through
            // SetStatusMessage, which keeps the license image; every other case clears the
            // transient message.
            if(result.Succeeded && this.ProviderSelector.CurrentAuthMethod != AuthMethod.Dongle)
            {
                this.SetStatusMessage(Resources.AuthProviderDongleResources.MsgUseDongle, AuthProviderStatusImage.Info);
            }
            else
            {
                this.ClearStatusMessage();
            }
        }

        public bool IsRefreshDongleAvailable
        {
            get { return (bool)GetValue(IsRefreshDongleAvailableProperty); }
            private set { SetValue(IsRefreshDongleAvailablePropertyKey, value); }
        }

        public bool IsUpdateDongleAvailable
        {
            get { return (bool)GetValue(IsUpdateDongleAvailableProperty); }
            private set { SetValue(IsUpdateDongleAvailablePropertyKey, value); }
        }

        /// <summary>
        /// Plain property bound from the view without change notification; it may be null or empty
        /// and is passed to the updater unchanged.
        /// </summary>
        public string DongleCode { get; set; }

        public ICommand RefreshDongleCommand
        {
            get;
            private set;
        }

        public ICommand UpdateDongleCommand
        {
            get;
            private set;
        }

        private void UpdateDongle()
        {
            // Everything, including the NotSupportedException when the provider has no updater and
            // any failure of the re-check, is reported with the update error message.
            try
            {
                IAuthLicenseUpdater licenseUpdater = this.Provider.LicenseUpdater;
                if(licenseUpdater == null)
                {
                    throw new NotSupportedException();
                }

                // The code is evaluated before it is applied, so an exception from the evaluation
                // stops the update before UpdateLicense runs.
                licenseUpdater.EvaluateUpdateCode(this.DongleCode, AuthUpdateCodeFlags.Offline);
                licenseUpdater.UpdateLicense(this.DongleCode, AuthUpdateCodeFlags.Offline);

                this.CheckAndRegisterLicense(Resources.AuthProviderDongleResources.MsgUpdateSuccess);
            }
            catch(Exception ex)
            {
                this.MessageService.ShowError(ex, Resources.AuthProviderDongleResources.MsgUpdateError);
            }
        }

        private void RefreshDongle()
        {
            this.CheckAndRegisterLicense(null);
        }

        /// <summary>
        /// Notification and the jump to the license info happen only when the new check succeeded;
        /// on failure, only the status set by UpdateCheckLicenseResult remains.
        /// </summary>
        private void CheckAndRegisterLicense(string message)
        {
            this.CheckLicense();

            if(this.IsLicenseResultSucceeded)
            {
                this.NotifyRegisteredLicense(message);
                this.ShowLicenseInfo();
            }
        }
    }
}
