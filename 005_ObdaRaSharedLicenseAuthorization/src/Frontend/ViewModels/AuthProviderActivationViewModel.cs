/*
 * Provides the activation screen. Online, the product key (with the hardware code of this
 * computer) goes to the licence server, which answers with an activation code for this computer,
 * or with a ticket, a licence borrowed for a limited time, for the named user; the code is stored
 * and checked. By hand, the screen shows the request data and a link to the activation page, can
 * save them to a file, and takes the activation code the vendor sends, typed or loaded from a file.
 * An activated licence can be returned to the server (a ticket as a ticket), which withdraws it
 * here. The pages are online, progress, error, manual and activated; a successful check shows the
 * activated page.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using ObdaRa.Shared.License.Authorization.Activation;
using ObdaRa.Shared.License.Authorization.Contract;
using ObdaRa.Shared.License.Authorization.Data;
using ObdaRa.Shared.License.Authorization.Frontend.Common;
using ObdaRa.Shared.License.Authorization.Frontend.Contract;
using ObdaRa.Shared.License.Authorization.Frontend.Resources;
using ObdaRa.Shared.License.Service;

namespace ObdaRa.Shared.License.Authorization.Frontend.ViewModels
{
    internal class AuthProviderActivationViewModel : AuthProviderViewModel
    {
        /// <summary>
        /// SetPage makes exactly one of the five Is...Page properties true for each value, so the
        /// view shows one page at a time.
        /// </summary>
        private enum ActivationPage
        {
            Online,
            Progress,
            Error,
            Manual,
            Activated
        }

        #region Page Properties

        /// <summary>
        /// Read-only dependency properties: only this class holds the keys, so views can bind to
        /// these values but cannot set them.
        /// </summary>
        public static readonly DependencyProperty IsOnlinePageProperty;
        private static readonly DependencyPropertyKey IsOnlinePagePropertyKey = DependencyProperty.RegisterReadOnly(
            "IsOnlinePage", typeof(bool), typeof(AuthProviderActivationViewModel), new PropertyMetadata(false));

        public static readonly DependencyProperty IsProgressPageProperty;
        private static readonly DependencyPropertyKey IsProgressPagePropertyKey = DependencyProperty.RegisterReadOnly(
            "IsProgressPage", typeof(bool), typeof(AuthProviderActivationViewModel), new PropertyMetadata(false));

        public static readonly DependencyProperty IsErrorPageProperty;
        private static readonly DependencyPropertyKey IsErrorPagePropertyKey = DependencyProperty.RegisterReadOnly(
            "IsErrorPage", typeof(bool), typeof(AuthProviderActivationViewModel), new PropertyMetadata(false));

        public static readonly DependencyProperty IsManualPageProperty;
        private static readonly DependencyPropertyKey IsManualPagePropertyKey = DependencyProperty.RegisterReadOnly(
            "IsManualPage", typeof(bool), typeof(AuthProviderActivationViewModel), new PropertyMetadata(false));

        public static readonly DependencyProperty IsActivatedPageProperty;
        private static readonly DependencyPropertyKey IsActivatedPagePropertyKey = DependencyProperty.RegisterReadOnly(
            "IsActivatedPage", typeof(bool), typeof(AuthProviderActivationViewModel), new PropertyMetadata(false));

        #endregion

        #region Other Properties

        public static readonly DependencyProperty IsProductKeyEditingProperty;
        private static readonly DependencyPropertyKey IsProductKeyEditingPropertyKey = DependencyProperty.RegisterReadOnly(
            "IsProductKeyEditing", typeof(bool), typeof(AuthProviderActivationViewModel), new PropertyMetadata(false));

        public static readonly DependencyProperty IsTicketProperty;
        private static readonly DependencyPropertyKey IsTicketPropertyKey = DependencyProperty.RegisterReadOnly(
            "IsTicket", typeof(bool), typeof(AuthProviderActivationViewModel), new PropertyMetadata(false));

        public static readonly DependencyProperty ErrorMessageProperty;
        private static readonly DependencyPropertyKey ErrorMessagePropertyKey = DependencyProperty.RegisterReadOnly(
            "ErrorMessage", typeof(string), typeof(AuthProviderActivationViewModel), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty RequestSummaryProperty;
        private static readonly DependencyPropertyKey RequestSummaryPropertyKey = DependencyProperty.RegisterReadOnly(
            "RequestSummary", typeof(string), typeof(AuthProviderActivationViewModel), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty ManualActivationUriProperty;
        private static readonly DependencyPropertyKey ManualActivationUriPropertyKey = DependencyProperty.RegisterReadOnly(
            "ManualActivationUri", typeof(Uri), typeof(AuthProviderActivationViewModel), new PropertyMetadata(null));

        /// <summary>
        /// Read-write, so a code loaded from a file appears in the text box bound to it.
        /// </summary>
        public static readonly DependencyProperty ActivationCodeInputProperty = DependencyProperty.Register(
            "ActivationCodeInput", typeof(string), typeof(AuthProviderActivationViewModel), new PropertyMetadata(string.Empty));

        #endregion

        /// <summary>
        /// The public fields cannot be filled in their own initialisers because each is declared
        /// above its key, and static initialisers run in declaration order; this constructor runs
        /// after all of them, when every key exists.
        /// </summary>
        static AuthProviderActivationViewModel()
        {
            IsOnlinePageProperty = IsOnlinePagePropertyKey.DependencyProperty;
            IsProgressPageProperty = IsProgressPagePropertyKey.DependencyProperty;
            IsErrorPageProperty = IsErrorPagePropertyKey.DependencyProperty;
            IsManualPageProperty = IsManualPagePropertyKey.DependencyProperty;
            IsActivatedPageProperty = IsActivatedPagePropertyKey.DependencyProperty;
            IsProductKeyEditingProperty = IsProductKeyEditingPropertyKey.DependencyProperty;
            IsTicketProperty = IsTicketPropertyKey.DependencyProperty;
            ErrorMessageProperty = ErrorMessagePropertyKey.DependencyProperty;
            RequestSummaryProperty = RequestSummaryPropertyKey.DependencyProperty;
            ManualActivationUriProperty = ManualActivationUriPropertyKey.DependencyProperty;
        }

        /// <summary>
        /// Sets up the provider's name and image, loads the stored product key and wires every
        /// command to its handler before showing the online page.
        /// </summary>
        public AuthProviderActivationViewModel(IAuthViewModelServices services, IAuthProvider provider)
            : base(services, provider)
        {
            this.SetProviderImage(@"Activation48.png");
            this.ProviderName = AuthProviderResources.MethodNameActivation;
            this.ProviderToolTip = AuthProviderResources.ToolTipMethodActivation;

            // The progress view model serves both as the progress page's data and as the progress
            // sink passed to the communication service.
            this.Progress = new RequestProgressViewModel(services.Mediator);
            this.ProductKey = this.AuthEnv.PublicStorage.ProductKey;
            // With no stored key, a null or empty value, the key is editable at once; otherwise it
            // stays obscured until EnterProductKeyCommand.
            this.IsProductKeyEditing = string.IsNullOrEmpty(this.ProductKey);

            this.ActivateOnlineCommand = new DelegateCommand(() => this.RequestActivationCode(AuthServiceRequestMethod.CheckLicense));
            // Both online commands share one handler and differ only in the request method sent to
            // the server.
            this.GetTicketCommand = new DelegateCommand(() => this.RequestActivationCode(AuthServiceRequestMethod.GetTicket));
            this.ReturnLicenseCommand = new DelegateCommand(this.ReturnLicense);
            // Turns editing on; only a successful online request turns it off again.
            this.EnterProductKeyCommand = new DelegateCommand(() => this.IsProductKeyEditing = true);
            this.ShowManualCommand = new DelegateCommand(this.ShowManual);
            this.ShowOnlineCommand = new DelegateCommand(() => this.SetPage(ActivationPage.Online));
            this.SaveRequestCommand = new DelegateCommand(this.SaveRequest);
            this.LoadActivationCodeCommand = new DelegateCommand(this.LoadActivationCode);
            this.EnterActivationCodeCommand = new DelegateCommand(this.EnterActivationCode);
            this.BrowseLinkCommand = new DelegateCommand<string>(this.VisitUrl);

            this.SetPage(ActivationPage.Online);
        }

        #region Properties

        /// <summary>
        /// Plain properties bound from the view without change notification.
        /// </summary>
        public string ProductKey { get; set; }

        /// <summary>
        /// Required for GetTicket and for returning a ticket; it is sent as typed, without
        /// trimming.
        /// </summary>
        public string UserName { get; set; }

        public string ActivationCodeInput
        {
            get { return (string)GetValue(ActivationCodeInputProperty); }
            set { SetValue(ActivationCodeInputProperty, value); }
        }

        public RequestProgressViewModel Progress { get; private set; }

        public bool IsOnlinePage
        {
            get { return (bool)GetValue(IsOnlinePageProperty); }
            private set { SetValue(IsOnlinePagePropertyKey, value); }
        }

        public bool IsProgressPage
        {
            get { return (bool)GetValue(IsProgressPageProperty); }
            private set { SetValue(IsProgressPagePropertyKey, value); }
        }

        public bool IsErrorPage
        {
            get { return (bool)GetValue(IsErrorPageProperty); }
            private set { SetValue(IsErrorPagePropertyKey, value); }
        }

        public bool IsManualPage
        {
            get { return (bool)GetValue(IsManualPageProperty); }
            private set { SetValue(IsManualPagePropertyKey, value); }
        }

        public bool IsActivatedPage
        {
            get { return (bool)GetValue(IsActivatedPageProperty); }
            private set { SetValue(IsActivatedPagePropertyKey, value); }
        }

        /// <summary>
        /// False while a stored product key is shown obscured.
        /// </summary>
        public bool IsProductKeyEditing
        {
            get { return (bool)GetValue(IsProductKeyEditingProperty); }
            private set { SetValue(IsProductKeyEditingPropertyKey, value); }
        }

        /// <summary>
        /// Taken from storage on every licence check, so it reflects the stored activation, not the
        /// last request.
        /// </summary>
        public bool IsTicket
        {
            get { return (bool)GetValue(IsTicketProperty); }
            private set { SetValue(IsTicketPropertyKey, value); }
        }

        public string ErrorMessage
        {
            get { return (string)GetValue(ErrorMessageProperty); }
            private set { SetValue(ErrorMessagePropertyKey, value); }
        }

        public string RequestSummary
        {
            get { return (string)GetValue(RequestSummaryProperty); }
            private set { SetValue(RequestSummaryPropertyKey, value); }
        }

        /// <summary>
        /// Null until ShowManual first runs.
        /// </summary>
        public Uri ManualActivationUri
        {
            get { return (Uri)GetValue(ManualActivationUriProperty); }
            private set { SetValue(ManualActivationUriPropertyKey, value); }
        }

        public ICommand ActivateOnlineCommand { get; private set; }

        public ICommand GetTicketCommand { get; private set; }

        public ICommand ReturnLicenseCommand { get; private set; }

        public ICommand EnterProductKeyCommand { get; private set; }

        public ICommand ShowManualCommand { get; private set; }

        public ICommand ShowOnlineCommand { get; private set; }

        public ICommand SaveRequestCommand { get; private set; }

        public ICommand LoadActivationCodeCommand { get; private set; }

        public ICommand EnterActivationCodeCommand { get; private set; }

        public ICommand BrowseLinkCommand { get; private set; }

        #endregion

        #region License Result

        /// <summary>
        /// An OK result gives the activation text and NoLicense the not-activated text with the
        /// application name; any other code uses the base text.
        /// </summary>
        protected override string FormatResultMessage(AuthResult result)
        {
            switch (result.Code)
            {
                case AuthResultCode.OK:
                    return this.FormatHasActivationMessage(result);

                case AuthResultCode.NoLicense:
                    return string.Format(AuthProviderActivationResources.MsgFmtNotActivated, this.AppName);
            }

            return base.FormatResultMessage(result);
        }

        /// <summary>
        /// A working licence shows the activated page; a licence that no longer works sends the
        /// activated page back to the online page.
        /// </summary>
        protected override void OnCheckedLicense(AuthResult result)
        {
            base.OnCheckedLicense(result);

            // Read after every check, so the ticket state follows a new activation or a returned
            // licence.
            this.IsTicket = this.AuthEnv.PublicStorage.IsPreliminaryActivation;
            if (result.Succeeded)
            {
                this.SetPage(ActivationPage.Activated);
            }
            else if (this.IsActivatedPage)
            {
                // A failed check on any page other than the activated one leaves the page alone,
                // so for example the manual or error page stays open.
                this.SetPage(ActivationPage.Online);
            }
        }

        /// <summary>
        /// Same as for a dongle update: the registered licence becomes the current one and is
        /// shown, but only when the new check succeeded.
        /// </summary>
        private void CheckAndRegisterLicense(string message)
        {
            // The check runs before the success flag is read, so IsLicenseResultSucceeded reflects
            // the licence just stored.
            this.CheckLicense();

            if (this.IsLicenseResultSucceeded)
            {
                this.NotifyRegisteredLicense(message);
                this.ShowLicenseInfo();
            }
        }

        #endregion

        #region Pages

        private void SetPage(ActivationPage page)
        {
            // Each page flag compares with the requested page; for Manual, only IsManualPage
            // becomes true and the other four become false.
            this.IsOnlinePage = (page == ActivationPage.Online);
            this.IsProgressPage = (page == ActivationPage.Progress);
            this.IsErrorPage = (page == ActivationPage.Error);
            this.IsManualPage = (page == ActivationPage.Manual);
            this.IsActivatedPage = (page == ActivationPage.Activated);
        }

        private void ShowErrorPage(string message)
        {
            // The message is set before the page switch, so the error page never shows an earlier
            // message.
            this.ErrorMessage = message;
            this.SetPage(ActivationPage.Error);
        }

        #endregion

        #region Online

        /// <summary>
        /// Throws when no part of this computer's hardware can be read.
        /// </summary>
        private static string GetHardwareCode()
        {
            // A fresh code is read on each call; callers catch its failure and show it on the
            // error page.
            HardwareCode hardwareCode = new HardwareCode();
            hardwareCode.InitLocal();
            return hardwareCode.ToString();
        }

        private string EnteredProductKey
        {
            // Null becomes empty and surrounding blanks are removed; "  ABC-123 " gives "ABC-123",
            // and a key of only blanks gives length 0.
            get { return (this.ProductKey ?? string.Empty).Trim(); }
        }

        /// <summary>
        /// Sends the request as the progress page's one step. A refusal or a failure shows the
        /// error page and gives null.
        /// </summary>
        private async Task<AuthServiceResponse> SendRequest(AuthServiceRequestMethod method, string productKey)
        {
            // Built outside the try; UserName may be null for a plain activation.
            AuthServiceRequest request = new AuthServiceRequest
            {
                ProductKey = productKey,
                UserName = this.UserName,
                AppVersion = this.AuthEnv.Product.AppInfo.AppVersion,
            };

            try
            {
                // The hardware code is read before switching pages, so a failure here goes
                // straight to the error page without showing the progress page.
                request.HardwareCode = GetHardwareCode();

                this.SetPage(ActivationPage.Progress);
                // Start gives the token that the service receives, so cancelling from the progress
                // page reaches the request.
                CancellationToken cancellationToken = this.Progress.Start(AuthProviderActivationResources.MsgProgressRequest, AuthProviderActivationResources.MsgProgressStepRequest);
                AuthServiceResponse response;
                try
                {
                    response = await this.AuthEnv.CommunicationService.SendServiceRequest(method, request, cancellationToken, this.Progress);
                }
                finally
                {
                    // Stops progress whether the request returned or threw.
                    this.Progress.Stop();
                }

                // A refusal with an empty message falls back to the generic refused text; on
                // success the progress page stays until the caller switches pages.
                if (!response.Succeeded)
                {
                    this.ShowErrorPage(string.IsNullOrEmpty(response.Message) ? AuthProviderActivationResources.MsgRequestRefused : response.Message);
                    return null;
                }
                return response;
            }
            catch (Exception ex)
            {
                // Any exception from the hardware code or the service ends on the error page, with
                // text built from the exception and the request-failed message.
                this.ShowErrorPage(AuthMessageHelpers.GetErrorMessage(ex, AuthProviderActivationResources.MsgRequestFailed));
                return null;
            }
        }

        /// <summary>
        /// Activation (CheckLicense) or borrowing a ticket (GetTicket, which also needs the user
        /// name). The product key is stored once the received code has been stored.
        /// </summary>
        private async void RequestActivationCode(AuthServiceRequestMethod method)
        {
            // Read once, so the same trimmed key is sent to the server and later stored.
            string productKey = this.EnteredProductKey;
            if (productKey.Length == 0)
            {
                this.MessageService.ShowMessage(AuthProviderActivationResources.MsgProductKeyMissing);
                return;
            }
            // Only borrowing a ticket needs a user name; a name of only blanks counts as missing.
            if (method == AuthServiceRequestMethod.GetTicket && string.IsNullOrWhiteSpace(this.UserName))
            {
                this.MessageService.ShowMessage(AuthProviderActivationResources.MsgUserNameMissing);
                return;
            }

            AuthServiceResponse response = await this.SendRequest(method, productKey);
            // Null means SendRequest has already shown the error page.
            if (response == null)
            {
                return;
            }

            try
            {
                // The received code is stored as an online update; if this throws, the catch shows
                // the error page and nothing below runs.
                this.Provider.LicenseUpdater.UpdateLicense(response.ActivationCode, AuthUpdateCodeFlags.None);
                // The key is saved only after the code was stored, so a failed update keeps the
                // earlier stored key.
                this.AuthEnv.PublicStorage.ProductKey = productKey;
                this.IsProductKeyEditing = false;
                // Leaves the progress page; the check that follows switches to the activated page
                // if it succeeds.
                this.SetPage(ActivationPage.Online);

                this.CheckAndRegisterLicense(string.Format(AuthProviderActivationResources.MsgFmtActivated, this.AppName));
            }
            catch (Exception ex)
            {
                this.ShowErrorPage(AuthMessageHelpers.GetErrorMessage(ex, AuthProviderActivationResources.MsgActivationError));
            }
        }

        /// <summary>
        /// Returns the stored licence with the stored product key; a ticket also needs the user
        /// name. Once the server took it back, the licence is withdrawn here and checked again.
        /// </summary>
        private async void ReturnLicense()
        {
            // Taken from storage, not from IsTicket, so it matches the licence actually being
            // returned.
            bool isTicket = this.AuthEnv.PublicStorage.IsPreliminaryActivation;
            if (isTicket && string.IsNullOrWhiteSpace(this.UserName))
            {
                this.MessageService.ShowMessage(AuthProviderActivationResources.MsgUserNameMissing);
                return;
            }

            // A ticket goes back as a ticket; any other activation as a licence.
            AuthServiceRequestMethod method = isTicket ? AuthServiceRequestMethod.ReturnTicket : AuthServiceRequestMethod.ReturnLicense;
            // Uses the stored product key, so an edited key in the text box has no effect on the
            // return.
            AuthServiceResponse response = await this.SendRequest(method, this.AuthEnv.PublicStorage.ProductKey);
            if (response == null)
            {
                return;
            }

            try
            {
                // The licence is withdrawn here only after the server confirmed the return; a
                // refusal leaves it in place.
                this.Provider.LicenseUpdater.WithdrawLicense();
                this.SetPage(ActivationPage.Online);
                // Checked again so the result and the ticket flag reflect that no activation
                // remains.
                this.CheckLicense();
                this.SetStatusMessage(AuthProviderActivationResources.MsgLicenseReturned, AuthProviderStatusImage.Info);
            }
            catch (Exception ex)
            {
                // No extra text is added, so the message comes from the exception alone.
                this.ShowErrorPage(AuthMessageHelpers.GetErrorMessage(ex, null));
            }
        }

        #endregion

        #region Manual

        /// <summary>
        /// The link carries the same data as the summary, so the vendor's page can be opened on
        /// any computer.
        /// </summary>
        private void ShowManual()
        {
            // A hardware code that cannot be read ends on the error page before any summary or
            // link is built.
            string hardwareCode;
            try
            {
                hardwareCode = GetHardwareCode();
            }
            catch (Exception ex)
            {
                this.ShowErrorPage(AuthMessageHelpers.GetErrorMessage(ex, AuthProviderActivationResources.MsgActivationError));
                return;
            }

            // Unlike the online path, an empty key is not refused here; the summary and link then
            // carry an empty key.
            string productKey = this.EnteredProductKey;
            this.RequestSummary = string.Format(AuthProviderActivationResources.MsgFmtRequestSummary,
                this.AppName, this.AppVersion, productKey, hardwareCode);

            // The product id goes in as it is, while the other values are escaped; a version "2.1
            // beta" becomes "2.1%20beta".
            string query = string.Format("?product={0}&version={1}&productkey={2}&hardwarecode={3}",
                this.AuthEnv.Product.IdProduct,
                Uri.EscapeDataString(this.AppVersion),
                Uri.EscapeDataString(productKey),
                Uri.EscapeDataString(hardwareCode));
            // The query is appended directly to the configured address, so that address must end
            // where a query can begin.
            this.ManualActivationUri = new Uri(Properties.Settings.Default.ManualActivationAddress + query);

            this.SetPage(ActivationPage.Manual);
        }

        private void SaveRequest()
        {
            try
            {
                // The dialog suggests a default request file name.
                string fileName = this.FileDialogService.SaveFile(AuthProviderActivationResources.FileFilterText, AuthProviderActivationResources.FileNameRequest);
                // Null means the user cancelled, and nothing is written.
                if (fileName != null)
                {
                    // Writes the summary, then the full link, each followed by a line break.
                    File.WriteAllText(fileName, this.RequestSummary + Environment.NewLine + this.ManualActivationUri.AbsoluteUri + Environment.NewLine);
                }
            }
            catch (Exception ex)
            {
                this.MessageService.ShowError(ex, null);
            }
        }

        private void LoadActivationCode()
        {
            try
            {
                // No default file name is suggested.
                string[] fileNames = this.FileDialogService.OpenFiles(AuthProviderActivationResources.FileFilterText);
                // A cancelled dialog gives no file; when several files are chosen, only the first
                // is read.
                if (fileNames.Length > 0)
                {
                    // The whole file, trimmed, goes into the text box; it is not checked until
                    // EnterActivationCode.
                    this.ActivationCodeInput = File.ReadAllText(fileNames[0]).Trim();
                }
            }
            catch (Exception ex)
            {
                this.MessageService.ShowError(ex, null);
            }
        }

        /// <summary>
        /// The code is evaluated before it is stored, so a code that does not verify leaves the
        /// stored licence alone. A product key typed in is kept with it.
        /// </summary>
        private void EnterActivationCode()
        {
            try
            {
                // The code is used exactly as typed or loaded, without trimming.
                string code = this.ActivationCodeInput;
                IAuthLicenseUpdater licenseUpdater = this.Provider.LicenseUpdater;
                // The offline evaluation throws for a code that does not verify, so UpdateLicense
                // is never reached and the typed code stays in the box for correction.
                licenseUpdater.EvaluateUpdateCode(code, AuthUpdateCodeFlags.Offline);
                licenseUpdater.UpdateLicense(code, AuthUpdateCodeFlags.Offline);

                // An empty entry keeps the key already in storage rather than overwriting it.
                if (this.EnteredProductKey.Length > 0)
                {
                    this.AuthEnv.PublicStorage.ProductKey = this.EnteredProductKey;
                }
                // Cleared only after the code was stored, so a failed attempt keeps the input.
                this.ActivationCodeInput = string.Empty;
                this.SetPage(ActivationPage.Online);

                // The check after storing switches to the activated page and reports the new
                // licence only if it succeeds.
                this.CheckAndRegisterLicense(string.Format(AuthProviderActivationResources.MsgFmtActivated, this.AppName));
            }
            catch (Exception ex)
            {
                // Errors here appear in a message box rather than on the error page, and the
                // current page stays open.
                this.MessageService.ShowError(ex, AuthProviderActivationResources.MsgActivationError);
            }
        }

        #endregion
    }
}
