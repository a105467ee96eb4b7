/*
 * Drives a license authorization dialog. The constructor builds one view model per provider from
 * the environment's repository, plus an extra entry for the current license. It seeds the starting
 * method's check result, hides unavailable entries through a sorted, filtered default collection
 * view, and selects the starting method. After that, selection changes, license check results and
 * request-running flags from the mediator all lead to UpdateOKCancel or SetRequestRunning. These
 * recompute the Cancel response and the read-only IsOKAvailable, IsCancelAvailable and
 * IsProviderListEnabled properties. The OK response is computed only when OK runs, while Response
 * after Cancel holds whatever UpdateCancelResponse last set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

using ObdaRa.Shared.License.Authorization.Contract;
using ObdaRa.Shared.License.Authorization.Data;
using ObdaRa.Shared.License.Authorization.Frontend.Common;
using ObdaRa.Shared.License.Authorization.Frontend.Contract;
using ObdaRa.Shared.License.Authorization.Frontend;
using ObdaRa.Shared.License.Authorization.Frontend.Design;

namespace ObdaRa.Shared.License.Authorization.Frontend.ViewModels
{
  /// <summary>
  /// Serves as its own service hub, provider selector and mediator sink, so provider view models
  /// created with this reach the environment, mediator and selection logic through it.
  /// </summary>
  internal class AuthLicenseViewModel : ViewModelBase, IAuthViewModelServices, IAuthProviderSelector, IMediatorSink<AuthMediatorMessage>
  {
    /// <summary>
    /// Static field initializers register the read-only keys before this body runs, so the public
    /// DependencyProperty fields can be taken from them here.
    /// </summary>
    static AuthLicenseViewModel()
    {
      IsOKAvailableProperty = IsOKAvailablePropertyKey.DependencyProperty;
      IsCancelAvailableProperty = IsCancelAvailablePropertyKey.DependencyProperty;
      IsProviderListEnabledProperty = IsProviderListEnabledPropertyKey.DependencyProperty;
    }

    /// <summary>
    /// Design-time constructor: a design environment, a message service that does nothing, the
    /// Trial method and a result with ExpiryStatus.Proceed.
    /// </summary>
    public AuthLicenseViewModel() : this(AuthEnvDesign.Default, new AuthMessageServiceDesign(), AuthMethod.Trial, new AuthResult(ExpiryStatus.Proceed))
    { }

    public AuthLicenseViewModel(IAuthEnv authEnv, IAuthMessageService messageService, AuthMethod method, AuthResult result)
    {
      this.authEnv = authEnv;
      this.messageService = messageService;
      this.waitService = WaitCursorService.Instance;
      this.fileDialogService = new FileDialogService();
      this.mediator = new Mediator<AuthMediatorMessage>();

      initialMethod = method;
      initialResult = result;

      // The steps below must keep their order. CreateProviders sets providers and
      // currentLicenseProvider, which every later step reads. Availability must be known before
      // selecting, because only available entries get selected. CurrentChanged is hooked only
      // after the first selection, so that selection does not call OnSelectedProvider.
      using (waitService.Wait())
      {
        ApplicationInfo = new ProductInfoViewModel(authEnv.Product.AppInfo);

        CreateProviders(method);
        InitProviderLicense(method, result);
        InitProvidersAvailability();
        SelectProviderMethodOrCurrent(method);

        InitCurrentProviderLicenseChanged();
        InitSelectedProviderNotification();
        CreateCommands();

        UpdateOKCancel();
        UpdateIsProviderListEnabled();

        // Subscribed last, after all state that OnNotify reads has been built.
        mediator.Subscribe(AuthMediatorMessage.CheckLicense, this);
        mediator.Subscribe(AuthMediatorMessage.RequestRunning, this);
      }
    }

    private void CreateCommands()
    {
      // Only OK has a can-execute check; it turns false while a request runs and is re-read after
      // CommandManager.InvalidateRequerySuggested.
      OKCommand = new DelegateCommand(OK, CanExecuteOK);
      CancelCommand = new DelegateCommand(Cancel);
    }

    /// <summary>
    /// A null result leaves every provider unchecked. Otherwise the provider for the starting
    /// method gets the result, and so does the current-license entry when it is a different object.
    /// </summary>
    private void InitProviderLicense(AuthMethod method, AuthResult result)
    {
      if (result == null)
        return;

      AuthProviderViewModel provider = FindProvider(method);
      if (provider != null)
        provider.UpdateCheckLicenseResult(result);

      if (currentLicenseProvider != null && currentLicenseProvider != provider)
        currentLicenseProvider.UpdateCheckLicenseResult(result);
    }

    /// <summary>
    /// When no starting result was given, the first result from a provider of the starting method
    /// becomes initialResult, and results from other providers are ignored until then. Once
    /// initialResult is known, every check result recomputes OK and Cancel.
    /// </summary>
    private void CheckLicense(NotifyLicenseMessageParams param)
    {
      if (initialResult == null)
      {
        AuthProviderViewModel sender = param.Sender;
        if (!sender.IsMethodProvider(initialMethod))
          return;

        initialResult = param.Result;
      }

      UpdateOKCancel();
    }

    #region IAuthViewModelServices

    IAuthEnv IAuthViewModelServices.AuthEnv
    {
      get { return authEnv; }
    }
    
    IAuthMessageService IAuthViewModelServices.MessageService
		{
			get { return messageService; }
		}

    IWaitService IAuthViewModelServices.WaitService
    {
      get { return waitService; }
    }

    IFileDialogService IAuthViewModelServices.FileDialogService
    {
      get { return fileDialogService; }
    }

    IMediator<AuthMediatorMessage> IAuthViewModelServices.Mediator
    {
      get { return mediator; }
    }

    IAuthProviderSelector IAuthViewModelServices.ProviderSelector
    {
      get { return this; }
    }

    #endregion

    #region IMediatorSink<AuthMediatorMessage>

    /// <summary>
    /// Always returns false. The casts assume that CheckLicense carries NotifyLicenseMessageParams
    /// and that RequestRunning carries a bool.
    /// </summary>
    bool IMediatorSink<AuthMediatorMessage>.OnNotify(AuthMediatorMessage message, object param)
    {
      switch (message)
      {
        case AuthMediatorMessage.CheckLicense:
          CheckLicense((NotifyLicenseMessageParams)param);
          break;

        case AuthMediatorMessage.RequestRunning:
          SetRequestRunning((bool)param);
          break;
      }
      return false;
    }

    #endregion

    #region Properties

    public ProductInfoViewModel ApplicationInfo { get; private set; }

    /// <summary>
    /// Read-only wrapper over providers; its default collection view holds the sorting, the
    /// filtering and the current selection.
    /// </summary>
    public ReadOnlyObservableCollection<AuthProviderViewModel> Providers { get; private set; }

    #endregion

    #region Providers

    private void CreateProviders(AuthMethod currentMethod)
    {
      providers = new ObservableCollection<AuthProviderViewModel>(CreateProviderViewModels(currentMethod));
      this.Providers = new ReadOnlyObservableCollection<AuthProviderViewModel>(providers);

      SetupProviderView();
      NotifyProvidersInitialized();
    }

    private void SetupProviderView()
    {
      SortDescription sortDescription = new SortDescription("SortPriority", ListSortDirection.Ascending);

      ICollectionView view = ProviderView;
      view.SortDescriptions.Add(sortDescription);

      // The filter hides unavailable providers, but a WPF view re-applies it only on Refresh, so
      // every availability update is followed by ProviderView.Refresh().
      view.Filter = p => ((AuthProviderViewModel)p).IsAvailable;
    }

    private ICollectionView ProviderView
    {
      get { return CollectionViewSource.GetDefaultView(Providers); }
    }

    /// <summary>
    /// Runs after the collection is filled, so InitProviders reaches every entry, including the
    /// current-license entry added last.
    /// </summary>
    private void NotifyProvidersInitialized()
    {
      foreach (AuthProviderViewModel provider in providers)
      {
        provider.InitProviders();
      }
    }

    private void InitProvidersAvailability()
    {
      UpdateProvidersAvailability();
      ProviderView.Refresh();
    }

    /// <summary>
    /// Runs when the current license changes. The selection is captured before availability
    /// changes. If the selected entry has become unavailable, its method is selected again, and the
    /// current-license entry is preferred when it is available with that method.
    /// </summary>
    private void RefreshProvidersAvailability()
    {
      AuthProviderViewModel selectedProvider = SelectedProvider;

      UpdateProvidersAvailability();
      if (selectedProvider != null && !selectedProvider.IsAvailable)
        SelectProviderMethodOrCurrent(selectedProvider.ProviderMethod);

      ProviderView.Refresh();
    }

    private void UpdateProvidersAvailability()
    {
      foreach (AuthProviderViewModel provider in providers)
      {
        provider.UpdateIsAvailable(currentLicenseProvider);
      }
    }

    #endregion

    #region CurrentLicenceProvider

    private void InitCurrentProviderLicenseChanged()
    {
      currentLicenseProvider.CurrentLicenseChanged += RefreshProvidersAvailability;
    }

    private AuthProviderViewModel FindProvider(AuthMethod method)
    {
      return providers.First(p => p.IsMethodProvider(method));
    }

    /// <summary>
    /// Example: for Dongle, an available current-license entry whose method is Dongle is selected.
    /// Otherwise the first Dongle provider is selected, but only if it is available. If nothing
    /// qualifies, the selection stays as it is.
    /// </summary>
    private void SelectProviderMethodOrCurrent(AuthMethod method)
    {
      AuthProviderViewModel viewModel;
      if (CanSelectCurrentLicenseProvider() && currentLicenseProvider.ProviderMethod == method)
      {
        viewModel = currentLicenseProvider;
      }
      else
      {
        viewModel = FindProvider(method);
      }

      if (viewModel != null && viewModel.IsAvailable)
        SelectProvider(viewModel);
    }

    /// <summary>
    /// Backs the public SelectAuthMethod; AuthMethod.None and an unavailable provider both select
    /// nothing and return null.
    /// </summary>
    private AuthProviderViewModel SelectProviderMethod(AuthMethod method)
    {
      if (method != AuthMethod.None)
      {
        AuthProviderViewModel viewModel = providers.FirstOrDefault(p => p.IsMethodProvider(method));
        if (viewModel != null && viewModel.IsAvailable)
        {
          SelectProvider(viewModel);
          return viewModel;
        }
      }
      return null;
    }

    /// <summary>
    /// Moving the view's current item raises CurrentChanged, which reaches SelectedProviderChanged;
    /// the requery lets command states follow the new selection.
    /// </summary>
    private void SelectProvider(AuthProviderViewModel viewModel)
    {
      ICollectionView view = CollectionViewSource.GetDefaultView(Providers);
      if (view != null)
        view.MoveCurrentTo(viewModel);

      CommandManager.InvalidateRequerySuggested();
    }

    private void SelectCurrentLicenseProvider()
    {
      if (CanSelectCurrentLicenseProvider())
        SelectProvider(currentLicenseProvider);
    }

    private bool CanSelectCurrentLicenseProvider()
    {
      return currentLicenseProvider != null && currentLicenseProvider.IsAvailable;
    }

    /// <summary>
    /// Null when the view has no current item, for example when every entry is filtered out.
    /// </summary>
    private AuthProviderViewModel SelectedProvider
    {
      get
      {
        ICollectionView view = CollectionViewSource.GetDefaultView(Providers);
        if (view != null)
        {
          AuthProviderViewModel viewModel = view.CurrentItem as AuthProviderViewModel;
          if (viewModel != null)
            return viewModel;
        }
        return null;
      }
    }

    private AuthMethod SelectedProviderMethod
    {
      get
      {
        AuthProviderViewModel provider = SelectedProvider;
        if (provider == null)
          return AuthMethod.None;

        return provider.ProviderMethod;
      }
    }

    /// <summary>
    /// Method of the current-license entry; initialMethod serves only while that entry does not
    /// exist yet.
    /// </summary>
    private AuthMethod CurrentProviderMethod
    {
      get
      {
        if (currentLicenseProvider != null)
          return currentLicenseProvider.ProviderMethod;

        return initialMethod;
      }
    }

    private void InitSelectedProviderNotification()
    {
      ICollectionView view = CollectionViewSource.GetDefaultView(Providers);
      if (view != null)
      {
        view.CurrentChanged += SelectedProviderChanged;
      }
    }

    /// <summary>
    /// lastSelectedProvider skips CurrentChanged events that leave the same entry selected, so
    /// OnSelectedProvider and the OK/Cancel update run once per real change.
    /// </summary>
    private void SelectedProviderChanged(object sender, EventArgs e)
    {
      AuthProviderViewModel provider = SelectedProvider;
      if (provider != null && provider != lastSelectedProvider)
      {
        lastSelectedProvider = provider;

        provider.OnSelectedProvider();
        UpdateOKCancel();
      }
    }

    #endregion

    #region IAuthProviderSelector

    public AuthMethod CurrentAuthMethod
    {
      get { return CurrentProviderMethod; }
    }

    public void SelectAuthMethod(AuthMethod method)
    {
      SelectProviderMethod(method);
    }

    /// <summary>
    /// Unlike SelectAuthMethod, this only checks whether an available provider exists for the
    /// method.
    /// </summary>
    public bool CanSelectAuthMethod(AuthMethod method)
    {
      return method != AuthMethod.None && providers.Any(p => p.IsMethodProvider(method) && p.IsAvailable);
    }

    void IAuthProviderSelector.SelectCurrentLicense()
    {
      SelectCurrentLicenseProvider();
    }

    bool IAuthProviderSelector.CanSelectCurrentLicense()
    {
      return CanSelectCurrentLicenseProvider();
    }

    #endregion

    #region CheckLicenseResult

    private AuthResult SelectedProviderResult
    {
      get
      {
        return GetProviderResult(SelectedProvider);
      }
    }

    private AuthResult CurrentProviderResult
    {
      get
      {
        return GetProviderResult(currentLicenseProvider);
      }
    }

    private AuthResult GetProviderResult(AuthProviderViewModel provider)
    {
      if (provider != null)
        return provider.CheckLicenseResult;
      return null;
    }

    /// <summary>
    /// A null result means the license has not been checked yet; the three tests below differ only
    /// in how they count that case.
    /// </summary>
    private bool IsResultFailed(AuthResult result)
    {
      return result != null && result.Failed;
    }

    private bool IsResultUnknownOrFailed(AuthResult result)
    {
      return result == null || result.Failed;
    }

    private bool IsResultUnknownOrSucceeded(AuthResult result)
    {
      return result == null || result.Succeeded;
    }

    #endregion

    #region AuthResponse

    public AuthResponse Response
    {
      get { return response; }
    }

    /// <summary>
    /// Worked cases: starting in Trial with a fresh Trial result and no extended trial registered
    /// gives Close. A current-license method other than initialMethod, such as Dongle after
    /// starting with Trial, gives a response for Dongle. With the same method, the response is OK
    /// when the initial and current results are both unknown or succeeded, and Close when either
    /// has failed.
    /// </summary>
    private void UpdateCancelResponse()
    {
      AuthMethod currentMethod = CurrentProviderMethod;

      if ((currentMethod == AuthMethod.Trial) && IsInitialTrialInit())
      {
        response = AuthResponse.Close;
        return;
      }

      if (currentMethod != AuthMethod.None)
      {
        if (currentMethod != initialMethod)
        {
          response = new AuthResponse(currentMethod);
          return;
        }
      }

      if (IsResultUnknownOrSucceeded(initialResult) && IsResultUnknownOrSucceeded(CurrentProviderResult))
      {
        response = AuthResponse.OK;
        return;
      }

      response = AuthResponse.Close;
    }

    /// <summary>
    /// Runs only when OK executes. A selected method other than initialMethod yields a response for
    /// that method. Otherwise the response names initialMethod, unless both the initial and the
    /// selected result exist and succeeded, which yields OK.
    /// </summary>
    private void SetOKResponse()
    {
      AuthMethod selectedMethod = SelectedProviderMethod;
      if (selectedMethod != AuthMethod.None)
      {
        if (selectedMethod != initialMethod)
        {
          response = new AuthResponse(selectedMethod);
          return;
        }
      }

      if (IsResultUnknownOrFailed(initialResult) || IsResultUnknownOrFailed(SelectedProviderResult))
      {
        response = new AuthResponse(initialMethod);
        return;
      }

      response = AuthResponse.OK;
    }

		/// <summary>
		/// True only when the dialog started in Trial with a succeeded result whose ExpiryStatus is
		/// Init, and the expiry manager reports no extended trial registered.
		/// </summary>
		private bool IsInitialTrialInit()
		{
			return initialMethod == AuthMethod.Trial
				&& initialResult != null
				&& initialResult.Succeeded
				&& initialResult.ExpiryStatus == ExpiryStatus.Init
				&& !authEnv.ExpiryManager.IsExtendedTrialRegistered();
		}

		#endregion

		#region OKCommand, CancelCommand

		public ICommand OKCommand { get; private set; }
    
    public ICommand CancelCommand { get; private set; }

    private void OK()
    {
      SetOKResponse();
      CloseWindow(true);
    }
    
    private bool CanExecuteOK()
    {
      return !isRequestRunning;
    }

    private void Cancel()
    {
      CloseWindow(false);
    }

  	/// <summary>
  	/// The base result is ignored; this returns false when the mediator's Closing notification,
  	/// which carries whether OK was chosen, returns true, and true otherwise.
  	/// </summary>
  	protected override bool OnClosingWindow(bool isOK)
  	{
			base.OnClosingWindow(isOK);

			if (mediator.Notify(AuthMediatorMessage.Closing, isOK))
			{
				return false;
			}
  		
			return true;
		}


		#endregion

		#region OK/Cancel availability

		public bool IsOKAvailable
    {
      get { return (bool)GetValue(IsOKAvailableProperty); }
      private set { SetValue(IsOKAvailablePropertyKey, value); }
    }

    /// <summary>
    /// The public field is filled from the key in the static constructor. Only this class holds the
    /// key and can set the value, which defaults to true; the same holds for the two properties
    /// below.
    /// </summary>
    public static readonly DependencyProperty IsOKAvailableProperty;
    private static readonly DependencyPropertyKey IsOKAvailablePropertyKey =
        DependencyProperty.RegisterReadOnly("IsOKAvailable", typeof(bool), typeof(AuthLicenseViewModel),
            new PropertyMetadata(true));

    public bool IsCancelAvailable
    {
      get { return (bool)GetValue(IsCancelAvailableProperty); }
      private set { SetValue(IsCancelAvailablePropertyKey, value); }
    }

    public static readonly DependencyProperty IsCancelAvailableProperty;
    private static readonly DependencyPropertyKey IsCancelAvailablePropertyKey =
        DependencyProperty.RegisterReadOnly("IsCancelAvailable", typeof(bool), typeof(AuthLicenseViewModel),
            new PropertyMetadata(true));

    public bool IsProviderListEnabled
    {
      get { return (bool)GetValue(IsProviderListEnabledProperty); }
      private set { SetValue(IsProviderListEnabledPropertyKey, value); }
    }

    public static readonly DependencyProperty IsProviderListEnabledProperty;
    private static readonly DependencyPropertyKey IsProviderListEnabledPropertyKey =
        DependencyProperty.RegisterReadOnly("IsProviderListEnabled", typeof(bool), typeof(AuthLicenseViewModel),
            new PropertyMetadata(true));

    private void UpdateIsProviderListEnabled()
    {
      IsProviderListEnabled = !isRequestRunning;
    }

    /// <summary>
    /// OK stays enabled except when the selected method equals initialMethod, its result has failed
    /// and the method is not Dongle. Example: started in Trial, Trial selected, failed result gives
    /// disabled; the same case with Dongle gives enabled.
    /// </summary>
    private void UpdateIsOKAvailable()
    {
      AuthMethod selectedMethod = SelectedProviderMethod;
      if (selectedMethod != initialMethod)
      {
        IsOKAvailable = true;
        return;
      }

      if (!IsResultFailed(SelectedProviderResult))
      {
        IsOKAvailable = true;
        return;
      }

			if (MustConfirmAuthMethod(selectedMethod))
			{
				IsOKAvailable = true;
				return;
			}

			IsOKAvailable = false;
		}

		private bool MustConfirmAuthMethod(AuthMethod method)
    {
			return method == AuthMethod.Dongle;
    }

    /// <summary>
    /// Compares with the current-license method, not with initialMethod. Cancel is enabled while a
    /// request runs, when the selection differs from the current license, in the fresh-trial case,
    /// or when the selected result failed.
    /// </summary>
    private void UpdateIsCancelAvailable()
    {
      if (isRequestRunning || (SelectedProviderMethod != CurrentProviderMethod))
      {
        IsCancelAvailable = true;
        return;
      }

      if (IsInitialTrialInit() || IsResultFailed(SelectedProviderResult))
      {
        IsCancelAvailable = true;
        return;
      }

      IsCancelAvailable = false;
    }

    /// <summary>
    /// Called after every real selection change and every accepted check result, so Response after
    /// Cancel reflects the last such call.
    /// </summary>
    private void UpdateOKCancel()
    {
      UpdateCancelResponse();
      UpdateIsOKAvailable();
      UpdateIsCancelAvailable();
    }

    /// <summary>
    /// IsOKAvailable is not recomputed here; OK is blocked through CanExecuteOK once the requery
    /// runs.
    /// </summary>
    private void SetRequestRunning(bool running)
    {
      isRequestRunning = running;
      UpdateIsCancelAvailable();
      UpdateIsProviderListEnabled();
      CommandManager.InvalidateRequerySuggested();
    }

    #endregion

    /// <summary>
    /// An iterator: its body runs only when enumerated, so currentLicenseProvider is set once the
    /// ObservableCollection in CreateProviders has read to the end. The current-license entry is
    /// always last. It wraps the last repository provider whose method matches currentMethod, or
    /// NoLicenseProvider when none does.
    /// </summary>
    private IEnumerable<AuthProviderViewModel> CreateProviderViewModels(AuthMethod currentMethod)
    {
      IAuthProvider current = null;
      foreach (IAuthProvider provider in authEnv.ProviderRepository.Providers)
      {
        if (provider.Method == currentMethod)
          current = provider;

        yield return AuthProviderViewModel.Create(this, provider);
      }

      currentLicenseProvider = new AuthProviderCurrentLicenseViewModel(this, (current != null) ? current : authEnv.ProviderRepository.NoLicenseProvider);
      yield return currentLicenseProvider;
    }

    #region Fields

    private readonly IAuthEnv authEnv;
    private readonly IAuthMessageService messageService;
    private readonly IWaitService waitService;
    private readonly IFileDialogService fileDialogService;
    private readonly Mediator<AuthMediatorMessage> mediator;
    private readonly AuthMethod initialMethod;
    /// <summary>
    /// Not readonly: CheckLicense fills it later when no result was given at construction.
    /// </summary>
    private AuthResult initialResult;
    private ObservableCollection<AuthProviderViewModel> providers;
    private AuthProviderCurrentLicenseViewModel currentLicenseProvider;
    private AuthProviderViewModel lastSelectedProvider;
    /// <summary>
    /// Written by UpdateCancelResponse on each update and by SetOKResponse when OK runs.
    /// </summary>
    private AuthResponse response;
    private bool isRequestRunning;

    #endregion
  }
}
