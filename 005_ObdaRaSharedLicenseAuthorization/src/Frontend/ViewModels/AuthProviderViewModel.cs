/*
 * Provides the shared base for the per-method license screens. A factory picks a trial,
 * activation, dongle or fallback view model from the provider's method, and each instance wraps
 * one IAuthProvider together with the dialog services. When the view loads, one license check is
 * queued on the dispatcher. Its AuthResult is cached, turned into a license status message, a
 * status image and refreshed license info, and sent through the mediator so that other screens can
 * react. Status text has two layers: a transient StatusMessage set by subclasses, and a
 * LicenseStatusMessage derived from the last check; IsStatusVisible follows whichever layer is
 * non-empty. Commands open the online shop, switch the selected method and jump to the current
 * license through the provider selector.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using ObdaRa.Shared.License.Authorization.Contract;
using ObdaRa.Shared.License.Authorization.Data;
using ObdaRa.Shared.License.Authorization.Frontend.Common;
using ObdaRa.Shared.License.Authorization.Frontend.Contract;
using ObdaRa.Shared.License.Authorization.Frontend.Design;
using ObdaRa.Shared.License.Authorization.Frontend.Data;

namespace ObdaRa.Shared.License.Authorization.Frontend.ViewModels
{
    /// <summary>
    /// Subclasses customise behaviour only through the virtual hooks (OnInitProviders,
    /// OnChangedProvider, OnCheckedLicense, FormatResultMessage, GetResultStatusImage,
    /// OnCalculateIsAvailable), while this base keeps the check result and all status dependency
    /// properties.
    /// </summary>
    internal abstract class AuthProviderViewModel : ViewModelBase
    {
        private readonly IAuthViewModelServices services;

        /// <summary>
        /// Not readonly because ChangeProvider can swap it; SortPriority is not recomputed then,
        /// and LicenseInfo keeps the object built in the constructor and only picks up the new
        /// provider's data on the next UpdateCheckLicenseResult.
        /// </summary>
        private IAuthProvider provider;

        /// <summary>
        /// Null means no check has run yet: OnLoaded and InitCheckLicense rely on this to run the
        /// initial check only once, and IsLicenseResultNoLicense treats null like NoLicense.
        /// </summary>
        private AuthResult checkLicenseResult = null;

        /// <summary>
        /// Cached text and image of the last check, kept apart from the visible properties so
        /// ClearStatusMessage, SetStatusMessage and ShowLicenseStatusMessage can restore them after
        /// a transient message replaced what is shown.
        /// </summary>
        private string licenseStatusMessage;
        private ImageSource licenseStatusImage;

        /// <summary>
        /// Any method other than Trial, Activation or Dongle, for example None, falls back to the
        /// no-license view model instead of failing.
        /// </summary>
        public static AuthProviderViewModel Create(IAuthViewModelServices services, IAuthProvider provider)
        {
            switch(provider.Method)
            {
                case AuthMethod.Trial:      return new AuthProviderTrialViewModel(services, provider);
                case AuthMethod.Activation: return new AuthProviderActivationViewModel(services, provider);
                case AuthMethod.Dongle:     return new AuthProviderDongleViewModel(services, provider);
            }

            return new AuthProviderNoLicenseViewModel(services, provider);
        }

        #region IsStatusVisible Property

        /// <summary>
        /// Read-only dependency properties: the public fields are filled from the private keys in
        /// the static constructor, so bindings can read them but only this class can set values.
        /// </summary>
        public static readonly DependencyProperty IsStatusVisibleProperty;

        private static readonly DependencyPropertyKey IsStatusVisiblePropertyKey = DependencyProperty.RegisterReadOnly(
            "IsStatusVisible",
            typeof(bool),
            typeof(AuthProviderViewModel),
            new PropertyMetadata(false));
        #endregion

        #region StatusMessage Property

        public static readonly DependencyProperty StatusMessageProperty;

        /// <summary>
        /// Both message properties share one change callback so IsStatusVisible is recomputed
        /// whichever layer changes.
        /// </summary>
        private static readonly DependencyPropertyKey StatusMessagePropertyKey = DependencyProperty.RegisterReadOnly(
            "StatusMessage",
            typeof(string),
            typeof(AuthProviderViewModel),
            new PropertyMetadata(string.Empty, OnStatusMessagePropertyChanged));
        #endregion

        #region LicenseStatusMessage Property

        public static readonly DependencyProperty LicenseStatusMessageProperty;

        private static readonly DependencyPropertyKey LicenseStatusMessagePropertyKey = DependencyProperty.RegisterReadOnly(
            "LicenseStatusMessage",
            typeof(string),
            typeof(AuthProviderViewModel),
            new PropertyMetadata(string.Empty, OnStatusMessagePropertyChanged));
        #endregion        

        #region StatusImage Property

        public static readonly DependencyProperty StatusImageProperty;

        private static readonly DependencyPropertyKey StatusImagePropertyKey = DependencyProperty.RegisterReadOnly(
            "StatusImage",
            typeof(ImageSource),
            typeof(AuthProviderViewModel),
            new PropertyMetadata(null));
        #endregion

        #region Breadcrumbs Property

        public static readonly DependencyProperty BreadcrumbsProperty;

        private static readonly DependencyPropertyKey BreadcrumbsPropertyKey = DependencyProperty.RegisterReadOnly(
            "Breadcrumbs",
            typeof(IEnumerable<Breadcrumb>),
            typeof(AuthProviderViewModel),
            new PropertyMetadata(null));
        #endregion

        #region IsAvailable Property

        public static readonly DependencyProperty IsAvailableProperty;

        private static readonly DependencyPropertyKey IsAvailablePropertyKey = DependencyProperty.RegisterReadOnly(
            "IsAvailable",
            typeof(bool),
            typeof(AuthProviderViewModel),
            new PropertyMetadata(false));
        #endregion

        /// <summary>
        /// Static field initializers run in textual order before this body, so every key already
        /// exists when its DependencyProperty is read here.
        /// </summary>
        static AuthProviderViewModel()
        {
            IsStatusVisibleProperty = IsStatusVisiblePropertyKey.DependencyProperty;
            StatusMessageProperty = StatusMessagePropertyKey.DependencyProperty;
            LicenseStatusMessageProperty = LicenseStatusMessagePropertyKey.DependencyProperty;
            StatusImageProperty = StatusImagePropertyKey.DependencyProperty;
            BreadcrumbsProperty = BreadcrumbsPropertyKey.DependencyProperty;
            IsAvailableProperty = IsAvailablePropertyKey.DependencyProperty;
        }

        /// <summary>
        /// Uses AuthViewModelServicesDesign and the provider that AuthEnvDesign.Default returns for
        /// the method, with the method's numeric enum value as sort priority.
        /// </summary>
        protected AuthProviderViewModel(AuthMethod method)
            : this(new AuthViewModelServicesDesign(), AuthEnvDesign.Default.ProviderRepository.GetProvider(method), (int)method)
        { }

        protected AuthProviderViewModel(IAuthViewModelServices services, IAuthProvider provider)
            : this(services, provider, (int)provider.Method)
        { }

        /// <summary>
        /// LicenseInfo is built from the provider's license data at construction; it is only
        /// refreshed again by UpdateCheckLicenseResult.
        /// </summary>
        protected AuthProviderViewModel(IAuthViewModelServices services, IAuthProvider provider, int sortPriority)
        {
            this.services = services;
            this.provider = provider;
            this.SortPriority = sortPriority;
            this.LicenseInfo = new LicenseInfoViewModel(services.AuthEnv.Config, provider.LicenseInfo);
            this.InitCommands();
        }

        /// <summary>
        /// Public entry point that forwards to the virtual hook; the base hook does nothing.
        /// </summary>
        public void InitProviders()
        {
            this.OnInitProviders();
        }

        protected virtual void OnInitProviders()
        { }

        /// <summary>
        /// Compares providers by reference, so only a different instance triggers
        /// OnChangedProvider; the cached check result is not reset and still describes the previous
        /// provider until the next check.
        /// </summary>
        protected void ChangeProvider(AuthProviderViewModel providerViewModel)
        {
            IAuthProvider newProvider = providerViewModel.provider;
            if(this.provider != newProvider)
            {
                this.provider = newProvider;

                this.OnChangedProvider();
            }
        }

        /// <summary>
        /// Wird nach dem Ändern von _provider aufgerufen.
        /// </summary>
        protected virtual void OnChangedProvider()
        { }

        /// <summary>
        /// BeginInvoke at Loaded priority defers the check until the current load pass is done;
        /// InitCheckLicense tests for null again because another check may have stored a result in
        /// the meantime.
        /// </summary>
        protected override void OnLoaded()
        {
            base.OnLoaded();

            if(this.checkLicenseResult == null)
            {
                this.Dispatcher.BeginInvoke(new Action(this.InitCheckLicense), DispatcherPriority.Loaded);
            }
        }

        public virtual void OnSelectedProvider()
        { }

        protected IAuthEnv AuthEnv => this.services.AuthEnv;

        protected IAuthMessageService MessageService => this.services.MessageService;

        protected IWaitService WaitService => this.services.WaitService;

        protected IFileDialogService FileDialogService => this.services.FileDialogService;

        protected IMediator<AuthMediatorMessage> Mediator => this.services.Mediator;

        protected IAuthProvider Provider => this.provider;

        protected IAuthProviderSelector ProviderSelector => this.services.ProviderSelector;

        /// <summary>
        /// Availability depends on the currently selected provider's method and last result, not on
        /// this instance's own; that result may still be null, and the base rule always answers
        /// true.
        /// </summary>
        public void UpdateIsAvailable(AuthProviderViewModel currentProvider)
        {
            this.IsAvailable = this.OnCalculateIsAvailable(currentProvider.ProviderMethod, currentProvider.checkLicenseResult);
        }

        protected virtual bool OnCalculateIsAvailable(AuthMethod currentMethod, AuthResult currentResult)
        {
            return true;
        }

        public bool IsAvailable
        {
            get { return (bool)GetValue(IsAvailableProperty); }
            private set { SetValue(IsAvailablePropertyKey, value); }
        }

        /// <summary>
        /// Reads the product's application name from the environment each time, so formatted
        /// messages always use its current value.
        /// </summary>
        public string AppName => this.services.AuthEnv.Product.AppInfo.AppName;

        public string AppVersion 
        {
            get
            {
                Version version = this.services.AuthEnv.Product.AppInfo.AppVersion;

                return version != null ? version.ToString(3) : string.Empty;
            }
        }

        /// <summary>
        /// Virtual so a subclass can claim more than its own provider's method.
        /// </summary>
        public virtual bool IsMethodProvider(AuthMethod method)
        {
            return this.provider.Method == method;
        }

        public AuthMethod ProviderMethod => this.provider.Method;

        public int SortPriority { get; private set; }

        public string ProviderName { get; protected set; }

        public string ProviderToolTip { get; protected set; }

        public bool IsStatusVisible
        {
            get { return (bool)GetValue(IsStatusVisibleProperty); }
            private set { SetValue(IsStatusVisiblePropertyKey, value); }
        }

        /// <summary>
        /// For example, an empty StatusMessage with LicenseStatusMessage "Dongle found" gives true;
        /// both null or empty gives false.
        /// </summary>
        private void UpdateIsStatusVisible()
        {
            this.IsStatusVisible = !string.IsNullOrEmpty(this.StatusMessage) || !string.IsNullOrEmpty(this.LicenseStatusMessage);
        }

        public string StatusMessage
        {
            get { return (string)GetValue(StatusMessageProperty); }
            private set { SetValue(StatusMessagePropertyKey, value); }
        }

        public string LicenseStatusMessage
        {
            get { return (string)GetValue(LicenseStatusMessageProperty); }
            private set { SetValue(LicenseStatusMessagePropertyKey, value); }
        }

        private static void OnStatusMessagePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AuthProviderViewModel viewModel = (AuthProviderViewModel)d;

            viewModel.UpdateIsStatusVisible();
        }

        /// <summary>
        /// Keeps the image from the last check when there is one; the given default image only
        /// appears while no check has set an image yet.
        /// </summary>
        protected void SetStatusMessage(string message, AuthProviderStatusImage defaultImage)
        {
            this.StatusMessage = message;

            if(this.licenseStatusImage == null)
            {
                this.StatusImage = this.LoadStatusImage(defaultImage);
            }
            else
            {
                this.StatusImage = this.licenseStatusImage;
            }
        }

        /// <summary>
        /// Unlike SetStatusMessage, this blanks the license layer and always uses the given image;
        /// the cached licenseStatusMessage stays, so ShowLicenseStatusMessage can bring it back.
        /// </summary>
        protected void OverrideStatusMessage(string message, AuthProviderStatusImage image)
        {
            this.LicenseStatusMessage = string.Empty;
            this.StatusMessage = message;
            this.StatusImage = this.LoadStatusImage(image);
        }

        protected void ShowLicenseStatusMessage()
        {
            this.LicenseStatusMessage = this.licenseStatusMessage;
            this.StatusImage = this.licenseStatusImage;
        }

        /// <summary>
        /// Recomputes only the text and leaves the image alone; before the first check it does
        /// nothing.
        /// </summary>
        protected void UpdateLicenseStatusMessage()
        {
            if(this.checkLicenseResult != null)
            {
                this.licenseStatusMessage = this.FormatResultMessage(this.checkLicenseResult);
                this.LicenseStatusMessage = this.licenseStatusMessage;
            }
        }

        /// <summary>
        /// Restores the image from the last check, which is null if no check has run.
        /// </summary>
        protected void ClearStatusMessage()
        {
            this.StatusMessage = string.Empty;
            this.StatusImage = this.licenseStatusImage;
        }

        public ImageSource ProviderImage
        {
            get;
            protected set;
        }

        /// <summary>
        /// Names are resolved under Frontend/Images through ResourceLoader, e.g. "Dongle48.png"
        /// becomes "Frontend/Images/Dongle48.png".
        /// </summary>
        protected ImageSource LoadImage(string imageFileName)
        {
            return ResourceLoader.GetBitmap(string.Format(@"Frontend/Images/{0}", imageFileName));
        }

        protected void SetProviderImage(string imageFileName)
        {
            this.ProviderImage = this.LoadImage(imageFileName);
        }

        public ImageSource StatusImage
        {
            get { return (ImageSource)GetValue(StatusImageProperty); }
            private set { SetValue(StatusImagePropertyKey, value); }
        }

        /// <summary>
        /// The file name is the enum name plus "16.png", e.g. Warning gives "Warning16.png"; None
        /// yields null, which clears the image.
        /// </summary>
        private ImageSource LoadStatusImage(AuthProviderStatusImage statusImage)
        {
            ImageSource imageSource = null;

            if(statusImage != AuthProviderStatusImage.None)
            {
                string imageFileName = string.Format(@"{0}16.png", statusImage.ToString());
                imageSource = this.LoadImage(imageFileName);
            }

            return imageSource;
        }

        public LicenseInfoViewModel LicenseInfo
        {
            get;
            private set;
        }

        public IEnumerable<Breadcrumb> Breadcrumbs
        {
            get { return (IEnumerable<Breadcrumb>)GetValue(BreadcrumbsProperty); }
            private set { SetValue(BreadcrumbsPropertyKey, value); }
        }

        /// <summary>
        /// The params array is stored as the sequence itself; a call with no arguments yields an
        /// empty array rather than null.
        /// </summary>
        protected void SetBreadcrumbs(params Breadcrumb[] breadcrumbs)
        {
            this.Breadcrumbs = breadcrumbs;
        }

        /// <summary>
        /// The whole check and the notification run inside the wait scope, which the using block
        /// releases even when CheckValid throws; in that case no result is stored and nothing is
        /// sent.
        /// </summary>
        protected void CheckLicense()
        {
            AuthResult result;
            NotifyLicenseMessageParams eventParams;

            using(this.WaitService.Wait())
            {
                result = this.provider.CheckValid(false);

                this.UpdateCheckLicenseResult(result);

                eventParams = new NotifyLicenseMessageParams(this, result, null);

                this.Mediator.Notify(AuthMediatorMessage.CheckLicense, eventParams);
            }
        }

        /// <summary>
        /// Guards the deferred call from OnLoaded so a result stored after it was queued is not
        /// checked again.
        /// </summary>
        private void InitCheckLicense()
        {
            if(this.checkLicenseResult == null)
            {
                this.CheckLicense();
            }
        }

        /// <summary>
        /// Aktualisiert das Ergebnis der Prüfung und zeigt das Resultat im Provider an.
        /// </summary>
        public void UpdateCheckLicenseResult(AuthResult result)
        {
            // Public so a result obtained elsewhere can be applied without a new check; both
            // cached and visible text and image are overwritten, and the subclass hook runs last
            // so it sees the new result and can override the status.
            this.checkLicenseResult = result;

            this.licenseStatusMessage = this.FormatResultMessage(result);
            this.LicenseStatusMessage = this.licenseStatusMessage;

            this.licenseStatusImage = this.LoadStatusImage(this.GetResultStatusImage(result));
            this.StatusImage = this.licenseStatusImage;

            this.LicenseInfo.Update(this.provider.LicenseInfo);

            this.OnCheckedLicense(result);
        }

        /// <summary>
        /// Wird nach Prüfung der Lizenz aufgerufen (z. B. um provider-spezifische Oberflächenelemente anzupassen (Aktivierungs-Controls)).
        /// </summary>
        protected virtual void OnCheckedLicense(AuthResult result)
        { }

        /// <summary>
        /// Sends the cached result, which is null if no check has run, and the message may be null
        /// as well.
        /// </summary>
        protected void NotifyRegisteredLicense(string message)
        {
            NotifyLicenseMessageParams eventParams = new NotifyLicenseMessageParams(this, this.checkLicenseResult, message);

            this.Mediator.Notify(AuthMediatorMessage.RegisteredLicense, eventParams);
        }

        public AuthResult CheckLicenseResult => this.checkLicenseResult;

        protected bool IsLicenseResultOK => this.checkLicenseResult != null && this.checkLicenseResult.IsOK;

        protected bool IsLicenseResultSucceeded => this.checkLicenseResult != null && this.checkLicenseResult.Succeeded;

        protected bool IsLicenseResultNoLicense
        {
            // A missing result counts as NoLicense.
            get { return this.checkLicenseResult == null || this.checkLicenseResult.Code == AuthResultCode.NoLicense; }
        }

        /// <summary>
        /// When no check has run, a fresh CheckValid call answers, but its result is not cached or
        /// shown.
        /// </summary>
        protected bool CheckLicenseResultSucceeded()
        {
            if(this.checkLicenseResult != null)
            {
                return this.checkLicenseResult.Succeeded;
            }

            return this.provider.CheckValid(false).Succeeded;
        }

        /// <summary>
        /// Formatiert die angezeigte Meldung, wenn die Informationen über die Lizenz aktualisiert wird.
        /// </summary>
        protected virtual string FormatResultMessage(AuthResult result)
        {
            // A null failure message becomes an empty string, so the message properties and
            // IsStatusVisible treat it as no text.
            return result.GetFailureMessage() ?? string.Empty;
        }

        protected string FormatHasActivationMessage(AuthResult result)
        {
            // An expiring license takes precedence over the plain activated message and inserts
            // the application name and the short end date.
            if(result.IsExpiring)
            {
                return string.Format(Resources.AuthProviderActivationResources.MsgFmtExpiring, this.AppName, this.LicenseInfo.FormattedShortEndDate);
            }

            return string.Format(Resources.AuthProviderActivationResources.MsgFmtActivated, this.AppName);
        }

        protected string FormatHasDongleMessage(AuthResult result)
        {
            // Same precedence as the activation text: an expiring license shows its end date,
            // otherwise the dongle-found text.
            if(result.IsExpiring)
            {
                return string.Format(Resources.AuthProviderDongleResources.MsgFmtExpiring, this.AppName, this.LicenseInfo.FormattedShortEndDate);
            }

            return string.Format(Resources.AuthProviderDongleResources.MsgFmtDongleFound, this.AppName);

        }

        protected virtual AuthProviderStatusImage GetResultStatusImage(AuthResult result)
        {
            // Failure is checked before expiry, so a failed result shows Error even if it is also
            // marked as expiring.
            if(result.Failed)
            {
                return AuthProviderStatusImage.Error;
            }

            if(result.IsExpiring)
            {
                return AuthProviderStatusImage.Warning;
            }

            return AuthProviderStatusImage.Success;
        }

        #region Commands

        private void InitCommands()
        {
            // Only the select command's CanExecute depends on its parameter; the shop command is
            // always executable.
            this.VisitOnlineShopCommand = new DelegateCommand(this.VisitOnlineShop);
            this.SelectProviderCommand = new DelegateCommand<object>(this.ExecuteSelectProvider, this.CanExecuteSelectProvider);
            this.ShowLicenseInfoCommand = new DelegateCommand(this.ShowLicenseInfo, this.CanExecuteShowLicenseInfo);
        }

        #region VisitOnlineShopCommand

        public ICommand VisitOnlineShopCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Process.Start with a URL hands it to the system's default handler; any exception is
        /// shown as an error instead of propagating to the command.
        /// </summary>
        protected void VisitUrl(string url)
        {
            try
            {
                Process.Start(url);
            }
            catch(Exception ex)
            {
                this.MessageService.ShowError(ex, null);
            }
        }

        /// <summary>
        /// The query carries the UI language and the product id from the environment.
        /// </summary>
        private void VisitOnlineShop()
        {
            string uriFormat = @"http://www.shop.example/website/shop.php?language={0}&product={1}";

            var uri = string.Format(
                uriFormat,
                this.WebUriLanguage,
                this.AuthEnv.Product.IdProduct);

            this.VisitUrl(uri);
        }

        protected string WebUriLanguage
        {
            get
            {
                // Only German and English are passed on, e.g. a UI culture of fr-FR yields "fr",
                // which becomes "en".
                var language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                if(language != "de" && language != "en")
                    language = "en";

                return language;
            }
        }
        #endregion

        #region SelectProviderCommand

        public ICommand SelectProviderCommand
        {
            get;
            private set;
        }

        private void ExecuteSelectProvider(object parameter)
        {
            this.services.ProviderSelector.SelectAuthMethod(this.ParseAuthMethodParam(parameter));
        }

        private bool CanExecuteSelectProvider(object parameter)
        {
            return this.services.ProviderSelector.CanSelectAuthMethod(this.ParseAuthMethodParam(parameter));
        }

        /// <summary>
        /// Accepts an AuthMethod value or anything whose ToString parses as one, e.g. the string
        /// "Dongle" from XAML (case-sensitive); null or unparseable input becomes None.
        /// </summary>
        private AuthMethod ParseAuthMethodParam(object parameter)
        {
            if(parameter == null)
            {
                return AuthMethod.None;
            }

            if(parameter is AuthMethod)
            {
                return (AuthMethod)parameter;
            }

            AuthMethod t;

            if(Enum.TryParse(parameter.ToString(), out t))
            {
                return t;
            }

            return AuthMethod.None;
        }
        #endregion

        #region ShowLicenseInfoCommand

        public ICommand ShowLicenseInfoCommand
        {
            get;
            private set;
        }

        protected void ShowLicenseInfo()
        {
            // Navigation is delegated to the provider selector, which also decides through
            // CanSelectCurrentLicense whether the command is enabled.
            this.services.ProviderSelector.SelectCurrentLicense();
        }

        private bool CanExecuteShowLicenseInfo()
        {
            return this.services.ProviderSelector.CanSelectCurrentLicense();
        }
        #endregion
        #endregion
    }
}
