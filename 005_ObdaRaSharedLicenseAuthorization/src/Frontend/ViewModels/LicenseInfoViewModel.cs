/*
 * Presents one license's details as read-only dependency properties for binding. Update copies
 * availability from the license info, formats the serial number and the end date, and asks the
 * config to turn the payload into feature names. Assigning PayloadFeatures fires a callback that
 * sets HasPayloadFeatures. The parameterless constructor fills the view model from design classes.
 * The public property identifiers are filled in the static constructor from keys that static field
 * initializers have already created.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using ObdaRa.Shared.License.Authorization.Contract;
using ObdaRa.Shared.License.Authorization.Frontend.Design;
using ObdaRa.Shared.License.Authorization.Frontend.Resources;

namespace ObdaRa.Shared.License.Authorization.Frontend.ViewModels
{
	internal class LicenseInfoViewModel : ViewModelBase
	{

		#region CONSTRUCT INSTANCE
		static LicenseInfoViewModel()
		{
			// Static field initializers run before the static constructor body, so every key
			// exists when its public identifier is copied here.
			IsLicenseAvailableProperty = IsLicenseAvailablePropertyKey.DependencyProperty;
			IsPreliminaryLicenseProperty = IsPreliminaryLicensePropertyKey.DependencyProperty;
			SerialNumberProperty = SerialNumberPropertyKey.DependencyProperty;
			FormattedEndDateProperty = FormattedEndDatePropertyKey.DependencyProperty;
			FormattedShortEndDateProperty = FormattedShortEndDatePropertyKey.DependencyProperty;
			PayloadFeaturesProperty = PayloadFeaturesPropertyKey.DependencyProperty;
			HasPayloadFeaturesProperty = HasPayloadFeaturesPropertyKey.DependencyProperty;
		}

		public LicenseInfoViewModel()
			: this(new AuthConfigDesign(), new AuthLicenseInfoDesign())
		{ }

		public LicenseInfoViewModel(IAuthConfig config, IAuthLicenseInfo licenseInfo)
		{
			// authConfig must be set before Update, which uses it to interpret the payload.
			authConfig = config;
			Update(licenseInfo);
		}

		public void Update(IAuthLicenseInfo licenseInfo)
		{
			IsLicenseAvailable = licenseInfo.IsLicenseAvailable;
			// A license that is not available is never shown as preliminary.
			IsPreliminaryLicense = licenseInfo.IsLicenseAvailable && licenseInfo.IsPreliminaryLicense;
			// An empty serial string is shown as the localized "none" text.
			SerialNumber = FormatSerialNumber(licenseInfo.SerialNumber.ToString());
			// SetEndDate reads IsLicenseAvailable, so it must come after that property is
			// assigned.
			SetEndDate(licenseInfo.EndDate);
			PayloadFeatures = authConfig.InterpretPayloadFeatures(licenseInfo.Payload);
		}
		
		private readonly IAuthConfig authConfig;

		#endregion

		#region IS LICENSE AVAILABLE
		public bool IsLicenseAvailable
		{
			get { return (bool)GetValue(IsLicenseAvailableProperty); }
			private set { SetValue(IsLicenseAvailablePropertyKey, value); }
		}

		public static readonly DependencyProperty IsLicenseAvailableProperty;
		private static readonly DependencyPropertyKey IsLicenseAvailablePropertyKey =
			DependencyProperty.RegisterReadOnly("IsLicenseAvailable", typeof(bool), typeof(LicenseInfoViewModel),
				new PropertyMetadata(false));
		#endregion

		#region IS PRELIMINARY LICENSE
		public bool IsPreliminaryLicense
		{
			get { return (bool)GetValue(IsPreliminaryLicenseProperty); }
			private set { SetValue(IsPreliminaryLicensePropertyKey, value); }
		}

		public static readonly DependencyProperty IsPreliminaryLicenseProperty;
		private static readonly DependencyPropertyKey IsPreliminaryLicensePropertyKey =
			DependencyProperty.RegisterReadOnly("IsPreliminaryLicense", typeof(bool), typeof(LicenseInfoViewModel),
				new PropertyMetadata(false));
		#endregion

		#region SERIAL NUMBER
		public string SerialNumber
		{
			get { return (string)GetValue(SerialNumberProperty); }
			private set { SetValue(SerialNumberPropertyKey, value); }
		}

		private string FormatSerialNumber(string serialNumber)
		{
			return string.IsNullOrEmpty(serialNumber) ? LicenseInfoControlResources.SerialNumberNone : serialNumber;
		}

		public static readonly DependencyProperty SerialNumberProperty;
		private static readonly DependencyPropertyKey SerialNumberPropertyKey =
			DependencyProperty.RegisterReadOnly("SerialNumber", typeof(string), typeof(LicenseInfoViewModel),
				new PropertyMetadata(string.Empty));
		#endregion

		#region END DATE
		public DateTime? EndDate { get; private set; }

		public string FormattedEndDate
		{
			get { return (string)GetValue(FormattedEndDateProperty); }
			private set { SetValue(FormattedEndDatePropertyKey, value); }
		}

		public string FormattedShortEndDate
		{
			get { return (string)GetValue(FormattedShortEndDateProperty); }
			private set { SetValue(FormattedShortEndDatePropertyKey, value); }
		}

		private void SetEndDate(DateTime? endDate)
		{
			EndDate = endDate;
			bool isLicenseAvailable = IsLicenseAvailable;
			// The long form uses the long date pattern or the full date-time pattern; the short
			// form uses the short date or general pattern.
			FormattedEndDate = FormatEndDate(endDate, isLicenseAvailable, "D", "F");
			FormattedShortEndDate = FormatEndDate(endDate, isLicenseAvailable, "d", "G");
		}

		private string FormatEndDate(DateTime? endDate, bool isLicenseAvailable, string datePattern, string dateTimePattern)
		{
			// A missing end date shows the "unlimited" label for an available license and an empty
			// string otherwise.
			if (endDate == null)
				return	isLicenseAvailable
							? LicenseInfoControlResources.LabelNoEndDate
							: string.Empty;

			DateTime myEndDate = endDate.Value;
			string pattern = datePattern;
			// An end date at exactly midnight is shown as a date only, unconverted. Any time of
			// day switches to the date-time pattern after ToLocalTime, which treats a value of
			// unspecified kind as UTC.
			if (myEndDate.TimeOfDay != TimeSpan.Zero)
			{
				myEndDate = myEndDate.ToLocalTime();
				pattern = dateTimePattern;
			}
			return myEndDate.ToString(pattern);
		}

		public static readonly DependencyProperty FormattedEndDateProperty;
		private static readonly DependencyPropertyKey FormattedEndDatePropertyKey =
			DependencyProperty.RegisterReadOnly("FormattedEndDate", typeof(string), typeof(LicenseInfoViewModel),
				new PropertyMetadata(string.Empty));

		public static readonly DependencyProperty FormattedShortEndDateProperty;
		private static readonly DependencyPropertyKey FormattedShortEndDatePropertyKey =
			DependencyProperty.RegisterReadOnly("FormattedShortEndDate", typeof(string), typeof(LicenseInfoViewModel),
				new PropertyMetadata(string.Empty));
		#endregion

		#region PAYLOAD FEATURES
		public IEnumerable<string> PayloadFeatures
		{
			get { return (IEnumerable<string>)GetValue(PayloadFeaturesProperty); }
			private set { SetValue(PayloadFeaturesPropertyKey, value); }
		}

		public bool HasPayloadFeatures
		{
			get { return (bool)GetValue(HasPayloadFeaturesProperty); }
			private set { SetValue(HasPayloadFeaturesPropertyKey, value); }
		}

		public static readonly DependencyProperty PayloadFeaturesProperty;
		private static readonly DependencyPropertyKey PayloadFeaturesPropertyKey =
			DependencyProperty.RegisterReadOnly("PayloadFeatures", typeof(IEnumerable<string>), typeof(LicenseInfoViewModel),
				new PropertyMetadata(OnPayloadFeaturesPropertyChanged));

		public static readonly DependencyProperty HasPayloadFeaturesProperty;
		private static readonly DependencyPropertyKey HasPayloadFeaturesPropertyKey =
			DependencyProperty.RegisterReadOnly("HasPayloadFeatures", typeof(bool), typeof(LicenseInfoViewModel),
				new PropertyMetadata(false));

		private static void OnPayloadFeaturesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LicenseInfoViewModel viewModel = (LicenseInfoViewModel)d;
			IEnumerable<string> payloadFeatures = e.NewValue as IEnumerable<string>;
			// MoveNext checks for a first element without reading the rest. Null or empty gives
			// false. WPF calls this only when the value changes, so assigning the same instance
			// again does not refresh the flag.
			viewModel.HasPayloadFeatures = (payloadFeatures != null) && payloadFeatures.GetEnumerator().MoveNext();
		}
		#endregion

	}
}
