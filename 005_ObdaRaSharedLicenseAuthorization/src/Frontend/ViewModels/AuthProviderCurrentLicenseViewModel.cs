/*
 * View model for the current-license entry among the auth providers: it shows whichever provider
 * holds the license, with an image, a name and method flags taken from that provider. It listens
 * on the mediator for CheckLicense and RegisteredLicense. A registration swaps in the registering
 * provider and its result, while check results from other view models are copied only when they
 * use the same method. Each completed license check raises CurrentLicenseChanged. It claims no
 * method as its own and is unavailable in trial mode or when no license exists.
 */
using System;
using System.Windows;
using ObdaRa.Shared.License.Authorization.Data;
using ObdaRa.Shared.License.Authorization.Contract;
using ObdaRa.Shared.License.Authorization.Frontend.Contract;

namespace ObdaRa.Shared.License.Authorization.Frontend.ViewModels
{
	internal class AuthProviderCurrentLicenseViewModel : AuthProviderViewModel, IMediatorSink<AuthMediatorMessage>
	{
		#region Definations

		/// <summary>Dependency property backing key for <see cref="IsActivationMethod"/>.</summary>
		public static readonly DependencyProperty IsActivationMethodProperty;
		/// <summary>
		/// Read-only registration: the private key lets only this class set the value, while the
		/// public property assigned in the static constructor serves bindings and GetValue.
		/// </summary>
		private static readonly DependencyPropertyKey IsActivationMethodPropertyKey = DependencyProperty.RegisterReadOnly(
			"IsActivationMethod", typeof (bool), typeof (AuthProviderCurrentLicenseViewModel), new PropertyMetadata(false));

		/// <summary>Dependency property backing key for <see cref="IsDongleMethod"/>.</summary>
		public static readonly DependencyProperty IsDongleMethodProperty;
		private static readonly DependencyPropertyKey IsDongleMethodPropertyKey = DependencyProperty.RegisterReadOnly(
			"IsDongleMethod", typeof (bool), typeof (AuthProviderCurrentLicenseViewModel), new PropertyMetadata(false));

		#endregion

		#region Construction

		/// <summary>
		/// Runs after the field initializers above, so both keys already exist when their
		/// DependencyProperty is read.
		/// </summary>
		static AuthProviderCurrentLicenseViewModel()
		{
			//Register the Backing Properties...
			IsActivationMethodProperty = IsActivationMethodPropertyKey.DependencyProperty;
			IsDongleMethodProperty = IsDongleMethodPropertyKey.DependencyProperty;
		}

		public AuthProviderCurrentLicenseViewModel() : base(AuthMethod.Activation)
		{
			this.CommonConstruct();
		}

		public AuthProviderCurrentLicenseViewModel(IAuthViewModelServices services, IAuthProvider provider)
			: base(services, provider, 0)
		{
			this.CommonConstruct();
		}

		/// <summary>
		/// Both constructors share this: the display is set up from the provider first, then the
		/// view model subscribes to the two license messages handled in OnNotify.
		/// </summary>
		private void CommonConstruct()
		{
			this.InitProvider();			

			this.Mediator.Subscribe(AuthMediatorMessage.CheckLicense, this);
			this.Mediator.Subscribe(AuthMediatorMessage.RegisteredLicense, this);
		}

		#endregion

		#region Handling

		private void InitProvider()
		{
			SetProviderImage(GetProviderImageName());
			ProviderName = Resources.AuthProviderResources.MethodNameCurrentLicense;
			ProviderToolTip = Resources.AuthProviderResources.ToolTipMethodCurrentLicense;

			AuthMethod method = ProviderMethod;
			IsActivationMethod = (method == AuthMethod.Activation);
			IsDongleMethod = (method == AuthMethod.Dongle);
		}

		private string GetProviderImageName()
		{
			switch (Provider.Method)
			{
				case AuthMethod.Activation: return "LicenseActivation48.png";
				case AuthMethod.Dongle: return "LicenseDongle48.png";
			}

			return "License48.png";
		}

		/// <summary>
		/// Any provider swap, such as the one in HandleRegisteredLicense, refreshes the image, name
		/// and method flags.
		/// </summary>
		protected override void OnChangedProvider()
		{
			base.OnChangedProvider();

			InitProvider();
		}

		/// <summary>
		/// A null result counts as available; only Trial mode or a NoLicense result makes the entry
		/// unavailable.
		/// </summary>
		protected override bool OnCalculateIsAvailable(AuthMethod currentMethod, AuthResult currentResult)
		{
			if (currentMethod == AuthMethod.Trial)
			{
				return false;
			}
			if (currentResult != null && currentResult.Code == AuthResultCode.NoLicense)
			{
				return false;
			}

			return true;
		}

		public override bool IsMethodProvider(AuthMethod method)
		{
			return false;
		}

		#endregion

		#region Properties

		/// <summary>ViewModel Property: IsActivationMethod</summary>
		public bool IsActivationMethod { get { return (bool)GetValue(IsActivationMethodProperty); } private set { SetValue(IsActivationMethodPropertyKey, value); } }

		/// <summary>ViewModel Property: IsDongleMethod</summary>
		public bool IsDongleMethod { get { return (bool)GetValue(IsDongleMethodProperty); } private set { SetValue(IsDongleMethodPropertyKey, value); } }

		#endregion

		#region Methods

		/// <summary>
		/// Successful Activation and Dongle results get a method-specific text; failures and other
		/// methods use the base format.
		/// </summary>
		protected override string FormatResultMessage(AuthResult result)
		{
			if (result.Succeeded)
			{
				AuthMethod method = ProviderMethod;
				switch (method)
				{
					case AuthMethod.Activation:
						return this.FormatHasActivationMessage(result);

					case AuthMethod.Dongle:
						return this.FormatHasDongleMessage(result);
				}
			}

			return base.FormatResultMessage(result);
		}

		#endregion

		#region Handing Messages

		/// <summary>
		/// Ignores its own broadcasts and copies a result only when the sender's method matches the
		/// one shown here.
		/// </summary>
		private void HandleCheckLicenseMessage(NotifyLicenseMessageParams licenseParam)
		{
			if (licenseParam.Sender != this && ProviderMethod == licenseParam.Sender.ProviderMethod)
			{
				this.UpdateCheckLicenseResult(licenseParam.Result);
			}
		}

		/// <summary>
		/// Adopts the sender as the displayed provider before taking its result, so message
		/// formatting and flags follow the new method.
		/// </summary>
		private void HandleRegisteredLicense(NotifyLicenseMessageParams licenseParam)
		{
			this.ChangeProvider(licenseParam.Sender);
			this.UpdateCheckLicenseResult(licenseParam.Result);
			this.SetStatusMessage(licenseParam.Message, AuthProviderStatusImage.Success);
		}

		#endregion

		#region Events

		/// <summary>
		/// This event is fired, when the current license state has changed.
		/// </summary>
		public event Action CurrentLicenseChanged;

		#endregion

		#region Event Handling

		protected override void OnCheckedLicense(AuthResult result)
		{
			base.OnCheckedLicense(result);

			this.NotifyCurrentLicenseChanged();
		}

		#endregion

		#region Mediator Notifications

		/// <summary>
		/// Copying the delegate to a local keeps a handler removed between the null check and the
		/// call from causing a null invocation.
		/// </summary>
		private void NotifyCurrentLicenseChanged()
		{
			Action handler = CurrentLicenseChanged;
			if (handler != null)
			{
				handler();
			}
		}

		#endregion

		#region IMediatorSink

		bool IMediatorSink<AuthMediatorMessage>.OnNotify(AuthMediatorMessage message, object param)
		{
			switch (message)
			{
				case AuthMediatorMessage.CheckLicense:
					this.HandleCheckLicenseMessage((NotifyLicenseMessageParams) param);
					break;

				case AuthMediatorMessage.RegisteredLicense:
					this.HandleRegisteredLicense((NotifyLicenseMessageParams) param);
					break;
			}

			// Returns false for every message, whether handled or not.
			return false;
		}

		#endregion
	}
}
