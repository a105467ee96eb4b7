/*
 * Registration with the vendor for the extended trial. The user fills in the form and registers;
 * the server answers with a token, kept in the public storage, and sends a confirmation mail.
 * Checking the confirmation with that token registers the extended trial with the expiry manager
 * and calls back the owner. The pages (prompt, progress, confirm, registered, error) follow what
 * is stored: a confirmed registration shows the registered page, a stored token the confirm page.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using ObdaRa.Shared.License.Authorization.Data;
using ObdaRa.Shared.License.Authorization.Frontend.Common;
using ObdaRa.Shared.License.Authorization.Frontend.Contract;
using ObdaRa.Shared.License.Authorization.Frontend.Resources;
using ObdaRa.Shared.License.Service;

namespace ObdaRa.Shared.License.Authorization.Frontend.ViewModels
{
    /// <summary>
    /// Drives the extended-trial registration pages from two stored values, the expiry manager's
    /// registration and the public storage's token. Register obtains the token and
    /// CheckConfirmation spends it. The error page keeps IsRegisterError so the user goes back to
    /// the step that failed.
    /// </summary>
    internal class RegistrationViewModel : ViewModelBase
    {
        /// <summary>
        /// Passed as the first format argument of the request error texts in FormatRequestError,
        /// ahead of the subject.
        /// </summary>
        private const string supportMailAddress = @"support@license-vendor.example";

        /// <summary>
        /// Only one page is visible at a time; SetPage turns the chosen value into the five Is…Page
        /// flags.
        /// </summary>
        private enum RegistrationPage
        {
            Prompt,
            Progress,
            Confirm,
            Registered,
            Error
        }

        #region Page Properties

        /// <summary>
        /// Each flag is a read-only dependency property: bindings read the public field, and only
        /// this class, which holds the private key, can set it.
        /// </summary>
        public static readonly DependencyProperty IsPromptPageProperty;
        private static readonly DependencyPropertyKey IsPromptPagePropertyKey = DependencyProperty.RegisterReadOnly(
            "IsPromptPage", typeof(bool), typeof(RegistrationViewModel), new PropertyMetadata(false));

        public static readonly DependencyProperty IsProgressPageProperty;
        private static readonly DependencyPropertyKey IsProgressPagePropertyKey = DependencyProperty.RegisterReadOnly(
            "IsProgressPage", typeof(bool), typeof(RegistrationViewModel), new PropertyMetadata(false));

        public static readonly DependencyProperty IsConfirmPageProperty;
        private static readonly DependencyPropertyKey IsConfirmPagePropertyKey = DependencyProperty.RegisterReadOnly(
            "IsConfirmPage", typeof(bool), typeof(RegistrationViewModel), new PropertyMetadata(false));

        public static readonly DependencyProperty IsRegisteredPageProperty;
        private static readonly DependencyPropertyKey IsRegisteredPagePropertyKey = DependencyProperty.RegisterReadOnly(
            "IsRegisteredPage", typeof(bool), typeof(RegistrationViewModel), new PropertyMetadata(false));

        public static readonly DependencyProperty IsErrorPageProperty;
        private static readonly DependencyPropertyKey IsErrorPagePropertyKey = DependencyProperty.RegisterReadOnly(
            "IsErrorPage", typeof(bool), typeof(RegistrationViewModel), new PropertyMetadata(false));

        #endregion

        #region Message Properties

        /// <summary>
        /// Holds either the text naming the address the confirmation mail went to, or the
        /// not-yet-confirmed text when the page is reached from a stored token.
        /// </summary>
        public static readonly DependencyProperty ConfirmMessageProperty;
        private static readonly DependencyPropertyKey ConfirmMessagePropertyKey = DependencyProperty.RegisterReadOnly(
            "ConfirmMessage", typeof(string), typeof(RegistrationViewModel), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty ErrorMessageProperty;
        private static readonly DependencyPropertyKey ErrorMessagePropertyKey = DependencyProperty.RegisterReadOnly(
            "ErrorMessage", typeof(string), typeof(RegistrationViewModel), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Tells which way back the error page offers: registering again, or checking the
        /// confirmation again.
        /// </summary>
        public static readonly DependencyProperty IsRegisterErrorProperty;
        private static readonly DependencyPropertyKey IsRegisterErrorPropertyKey = DependencyProperty.RegisterReadOnly(
            "IsRegisterError", typeof(bool), typeof(RegistrationViewModel), new PropertyMetadata(false));

        #endregion

        /// <summary>
        /// Static field initializers run before this body, so every key already exists when its
        /// public DependencyProperty field is filled from it.
        /// </summary>
        static RegistrationViewModel()
        {
            IsPromptPageProperty = IsPromptPagePropertyKey.DependencyProperty;
            IsProgressPageProperty = IsProgressPagePropertyKey.DependencyProperty;
            IsConfirmPageProperty = IsConfirmPagePropertyKey.DependencyProperty;
            IsRegisteredPageProperty = IsRegisteredPagePropertyKey.DependencyProperty;
            IsErrorPageProperty = IsErrorPagePropertyKey.DependencyProperty;
            ConfirmMessageProperty = ConfirmMessagePropertyKey.DependencyProperty;
            ErrorMessageProperty = ErrorMessagePropertyKey.DependencyProperty;
            IsRegisterErrorProperty = IsRegisterErrorPropertyKey.DependencyProperty;
        }

        private readonly IAuthViewModelServices services;
        /// <summary>
        /// Called only after a successful confirmation check, once the extended trial is stored.
        /// </summary>
        private readonly Action confirmed;

        /// <summary>
        /// confirmed runs after the extended trial has been registered.
        /// </summary>
        public RegistrationViewModel(IAuthViewModelServices services, Action confirmed)
        {
            this.services = services;
            this.confirmed = confirmed;
            // The progress view model subscribes to the mediator's Closing message itself, so
            // closing the dialog can cancel a running request of this registration.
            this.Progress = new RequestProgressViewModel(services.Mediator);

            string appName = services.AuthEnv.Product.AppInfo.AppName;
            this.Title = string.Format(RegistrationResources.MsgFmtRegister, appName);
            this.PromptText = string.Format(RegistrationResources.LabelFmtRegisterPrompt, appName);
            // With no extended days configured, a confirmed registration still shows the plain
            // registered message.
            this.RegisteredMessage = (services.AuthEnv.Config.ExtendedTrialDays > 0)
                ? RegistrationResources.MsgRegisteredExtendedTrial
                : RegistrationResources.MsgRegistered;

            this.RegisterCommand = new DelegateCommand(this.Register);
            this.CheckConfirmationCommand = new DelegateCommand(this.CheckConfirmation);
            // Going back to the prompt keeps everything typed before, because the form properties
            // are never cleared.
            this.RegisterAgainCommand = new DelegateCommand(() => this.SetPage(RegistrationPage.Prompt));
            // Returns to the confirm page with whatever ConfirmMessage it last showed.
            this.CheckConfirmationAgainCommand = new DelegateCommand(() => this.SetPage(RegistrationPage.Confirm));

            // Runs last, after the commands exist, so the first page shown already matches what
            // was stored by an earlier session.
            this.ShowStoredState();
        }

        #region Form

        /// <summary>
        /// Plain properties with no change notification; they are checked only when Register runs.
        /// </summary>
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Company { get; set; }
        public string Department { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string EMail { get; set; }
        public string Notes { get; set; }

        #endregion

        public string Title { get; private set; }

        public string PromptText { get; private set; }

        public string RegisteredMessage { get; private set; }

        public RequestProgressViewModel Progress { get; private set; }

        public bool IsPromptPage
        {
            get { return (bool)GetValue(IsPromptPageProperty); }
            private set { SetValue(IsPromptPagePropertyKey, value); }
        }

        public bool IsProgressPage
        {
            get { return (bool)GetValue(IsProgressPageProperty); }
            private set { SetValue(IsProgressPagePropertyKey, value); }
        }

        public bool IsConfirmPage
        {
            get { return (bool)GetValue(IsConfirmPageProperty); }
            private set { SetValue(IsConfirmPagePropertyKey, value); }
        }

        public bool IsRegisteredPage
        {
            get { return (bool)GetValue(IsRegisteredPageProperty); }
            private set { SetValue(IsRegisteredPagePropertyKey, value); }
        }

        public bool IsErrorPage
        {
            get { return (bool)GetValue(IsErrorPageProperty); }
            private set { SetValue(IsErrorPagePropertyKey, value); }
        }

        public string ConfirmMessage
        {
            get { return (string)GetValue(ConfirmMessageProperty); }
            private set { SetValue(ConfirmMessagePropertyKey, value); }
        }

        public string ErrorMessage
        {
            get { return (string)GetValue(ErrorMessageProperty); }
            private set { SetValue(ErrorMessagePropertyKey, value); }
        }

        public bool IsRegisterError
        {
            get { return (bool)GetValue(IsRegisterErrorProperty); }
            private set { SetValue(IsRegisterErrorPropertyKey, value); }
        }

        public ICommand RegisterCommand { get; private set; }

        public ICommand CheckConfirmationCommand { get; private set; }

        public ICommand RegisterAgainCommand { get; private set; }

        public ICommand CheckConfirmationAgainCommand { get; private set; }

        /// <summary>
        /// A confirmed registration wins over a leftover token, and with neither stored the prompt
        /// is shown.
        /// </summary>
        private void ShowStoredState()
        {
            if (this.services.AuthEnv.ExpiryManager.IsExtendedTrialRegistered())
            {
                this.SetPage(RegistrationPage.Registered);
            }
            else if (this.services.AuthEnv.PublicStorage.RegistrationToken != Guid.Empty)
            {
                // No fresh server answer exists here, so the page says the mail has not been
                // confirmed yet rather than naming an address.
                this.ConfirmMessage = RegistrationResources.MsgCheckConfirmationNotConfirmed;
                this.SetPage(RegistrationPage.Confirm);
            }
            else
            {
                this.SetPage(RegistrationPage.Prompt);
            }
        }

        private void SetPage(RegistrationPage page)
        {
            // Every flag is written on each call, so the page shown before is always switched off.
            this.IsPromptPage = (page == RegistrationPage.Prompt);
            this.IsProgressPage = (page == RegistrationPage.Progress);
            this.IsConfirmPage = (page == RegistrationPage.Confirm);
            this.IsRegisteredPage = (page == RegistrationPage.Registered);
            this.IsErrorPage = (page == RegistrationPage.Error);
        }

        private void ShowError(string message, bool isRegisterError)
        {
            // Message and flag are set before the page switches, so the error page never shows
            // with the previous error's text.
            this.ErrorMessage = message;
            this.IsRegisterError = isRegisterError;
            this.SetPage(RegistrationPage.Error);
        }

        /// <summary>
        /// First name, last name and e-mail address are required.
        /// </summary>
        private bool ValidateForm()
        {
            // This check runs first because it also guarantees EMail is not null before Trim is
            // called below.
            if (string.IsNullOrWhiteSpace(this.FirstName) || string.IsNullOrWhiteSpace(this.LastName) || string.IsNullOrWhiteSpace(this.EMail))
            {
                this.services.MessageService.ShowMessage(RegistrationResources.MsgRegisterValidateFieldsMissing);
                return false;
            }

            if (!Regex.IsMatch(this.EMail.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
            {
                this.services.MessageService.ShowMessage(RegistrationResources.MsgRegisterValidateInvalidEMailFormat);
                return false;
            }

            return true;
        }

        /// <summary>
        /// An async void command handler, so every failure of the call is caught here and turned
        /// into the error page rather than escaping.
        /// </summary>
        private async void Register()
        {
            if (!this.ValidateForm())
            {
                return;
            }

            // Names and address are sent trimmed, the optional fields as typed and possibly null;
            // Language is the UI culture name, for example "de-DE".
            AuthRegisterRequest request = new AuthRegisterRequest
            {
                FirstName = this.FirstName.Trim(),
                LastName = this.LastName.Trim(),
                Company = this.Company,
                Department = this.Department,
                City = this.City,
                Country = this.Country,
                EMail = this.EMail.Trim(),
                Notes = this.Notes,
                IdProduct = this.services.AuthEnv.Product.IdProduct,
                Language = CultureInfo.CurrentUICulture.Name,
            };

            // The progress page and Progress.Start come before the await, so the dialog is locked
            // before the request leaves.
            this.SetPage(RegistrationPage.Progress);
            CancellationToken cancellationToken = this.Progress.Start(RegistrationResources.MsgStatusRegisterProgress, RegistrationResources.MsgProgressRegister);
            try
            {
                // The progress view model is passed both as the source of the cancellation token
                // and as the sink for step and percentage updates.
                AuthRegisterResponse response = await this.services.AuthEnv.CommunicationService.Register(request, cancellationToken, this.Progress);
                switch (response.Status)
                {
                    case AuthRegisterResponseStatus.Success:
                        // Storing the token is what lets a later dialog open straight on the
                        // confirm page through ShowStoredState.
                        this.services.AuthEnv.PublicStorage.RegistrationToken = response.RegistrationToken;
                        this.ConfirmMessage = string.Format(RegistrationResources.MsgRegisterSuccess, request.EMail);
                        this.SetPage(RegistrationPage.Confirm);
                        break;

                    case AuthRegisterResponseStatus.AlreadyRegistered:
                        // Passing true makes the error page offer registering again.
                        this.ShowError(RegistrationResources.MsgRequestAlreadyRegistered, true);
                        break;

                    default:
                        // Any status other than Success and AlreadyRegistered shows the
                        // invalid-address text.
                        this.ShowError(RegistrationResources.MsgRequestInvalidEMailAddress, true);
                        break;
                }
            }
            catch (Exception ex)
            {
                // A cancelled or failed call lands here too, and the error offers registering
                // again.
                this.ShowError(this.FormatRequestError(RegistrationResources.MsgStatusRegisterError, ex), true);
            }
            finally
            {
                // Runs on every path, including early failures, so the dialog is always unlocked
                // again.
                this.Progress.Stop();
            }
        }

        private async void CheckConfirmation()
        {
            Guid registrationToken = this.services.AuthEnv.PublicStorage.RegistrationToken;
            // Without a token there is nothing to check, so the user is sent back toward
            // registering.
            if (registrationToken == Guid.Empty)
            {
                this.ShowError(RegistrationResources.MsgRequestInvalidRegistrationToken, true);
                return;
            }

            this.SetPage(RegistrationPage.Progress);
            CancellationToken cancellationToken = this.Progress.Start(RegistrationResources.MsgStatusCheckConfirmationProgress, RegistrationResources.MsgProgressCheckConfirmation);
            try
            {
                AuthRegisterResponse response = await this.services.AuthEnv.CommunicationService.CheckConfirmation(registrationToken, cancellationToken, this.Progress);
                switch (response.Status)
                {
                    case AuthRegisterResponseStatus.Success:
                        // The confirmation date is recorded before the callback, so the callback's
                        // license check already counts the extended days.
                        this.services.AuthEnv.ExpiryManager.RegisterExtendedTrial(response.ConfirmationDate);
                        this.SetPage(RegistrationPage.Registered);
                        this.confirmed();
                        break;

                    case AuthRegisterResponseStatus.InvalidRegistrationToken:
                        // The server rejected the token, so it is cleared; the next dialog then
                        // opens on the prompt, and the error offers registering again.
                        this.services.AuthEnv.PublicStorage.RegistrationToken = Guid.Empty;
                        this.ShowError(RegistrationResources.MsgRequestInvalidRegistrationToken, true);
                        break;

                    default:
                        // Anything else counts as not confirmed yet, and false makes the error
                        // page offer checking again.
                        this.ShowError(RegistrationResources.MsgCheckConfirmationNotConfirmed, false);
                        break;
                }
            }
            catch (Exception ex)
            {
                // A failed or cancelled check keeps the token and also offers checking again.
                this.ShowError(this.FormatRequestError(RegistrationResources.MsgStatusCheckConfirmationError, ex), false);
            }
            finally
            {
                this.Progress.Stop();
            }
        }

        /// <summary>
        /// The status text names the support address and a subject; the cause follows.
        /// </summary>
        private string FormatRequestError(string format, Exception ex)
        {
            // The subject is the application name followed by the register button's text, for
            // example "<AppName> Register".
            string subject = string.Format("{0} {1}", this.services.AuthEnv.Product.AppInfo.AppName, RegistrationResources.ButtonRegister);
            string message = string.Format(format, supportMailAddress, subject);
            // AuthMessageHelpers.GetErrorMessage receives the exception along with the formatted
            // status text.
            return AuthMessageHelpers.GetErrorMessage(ex, message);
        }
    }
}
