/*
 * Provides licensing by activation code: a code bound to this computer's hardware code, obtained
 * online for a product key or entered by hand. The code lives in the public storage; each check
 * decodes it for this product and version, matches the hardware and turns its end date into an
 * expiry status. The same decoding serves the updater, which stores a new code or withdraws the
 * stored one. Codes meant for a licence server are refused here.
 */
using System;
using ObdaRa.Shared.License.Authorization.Activation;
using ObdaRa.Shared.License.Authorization.Contract;
using ObdaRa.Shared.License.Authorization.Data;

namespace ObdaRa.Shared.License.Authorization.Providers
{
	internal class AuthProviderActivation : AuthProviderBase, IAuthLicenseUpdater
	{
		/// <summary>
		/// Describes an activated licence; a borrowed ticket counts as preliminary.
		/// </summary>
		private class ActivationLicenseInfo : IAuthLicenseInfo
		{
			private readonly ActivationCode activationCode;

			public ActivationLicenseInfo(ActivationCode activationCode)
			{ this.activationCode = activationCode; }

			bool IAuthLicenseInfo.IsLicenseAvailable
			{ get { return true; } }

			bool IAuthLicenseInfo.IsPreliminaryLicense
			{ get { return activationCode.IsTicket; } }

			AuthSerialNumber IAuthLicenseInfo.SerialNumber
			{ get { return activationCode.GetSerialNumber(); } }

			uint IAuthLicenseInfo.Payload
			{ get { return activationCode.Payload; } }

			DateTime? IAuthLicenseInfo.EndDate
			{ get { return activationCode.EndDate; } }
		}

		private IAuthLicenseInfo licenseInfo;

		public override AuthMethod Method
		{
			get { return AuthMethod.Activation; }
		}

		protected override bool CheckAvailableLicense()
		{
			return !string.IsNullOrEmpty(Env.PublicStorage.ActivationCode);
		}

		/// <summary>
		/// LicenseInfo is cleared first and set again only for a succeeded result, so a failed
		/// check grants no payload.
		/// </summary>
		protected override AuthResult CheckValidLicense(bool claimLicense)
		{
			licenseInfo = null;

			string code = Env.PublicStorage.ActivationCode;
			if (string.IsNullOrEmpty(code))
				return new AuthResult(AuthResultCode.NoLicense);

			ActivationCode activationCode = DecodeActivationCode(code);
			activationCode.MatchHardware();

			ExpiryStatus status = Env.ExpiryManager.GetExpiryStatus(activationCode.EndDate);

			// if advised, advance last-in time
			if (claimLicense)
				UpdateExpiryTimes(status);

			AuthResult result = new AuthResult(status);
			if (result.Succeeded)
				licenseInfo = new ActivationLicenseInfo(activationCode);

			return result;
		}

		public override IAuthLicenseInfo LicenseInfo
		{
			get { return licenseInfo ?? EmptyLicenseInfo.Instance; }
		}

		public override IAuthLicenseUpdater LicenseUpdater
		{
			get { return this; }
		}

		/// <summary>
		/// Text that is no code at all is reported like a code that does not verify.
		/// </summary>
		private ActivationCode DecodeActivationCode(string code)
		{
			ActivationCode activationCode = new ActivationCode(Env.Product.IdProduct, Env.Product.VerLic);
			try
			{
				activationCode.Init(code.Trim());
			}
			catch (FormatException)
			{
				throw new AuthException(AuthResultDetail.InvalidActivationCode);
			}

			if (activationCode.IsServerCode)
				throw new AuthException(AuthResultDetail.InvalidActivationCode);

			return activationCode;
		}

		#region IAuthLicenseUpdater

		public IAuthLicenseInfo EvaluateUpdateCode(string code, AuthUpdateCodeFlags flags)
		{
			if (string.IsNullOrEmpty(code))
				throw new AuthException(AuthResultDetail.InvalidActivationCode);

			ActivationCode activationCode = DecodeActivationCode(code);
			activationCode.MatchHardware();
			return new ActivationLicenseInfo(activationCode);
		}

		public void UpdateLicense(string code, AuthUpdateCodeFlags flags)
		{
			if (string.IsNullOrEmpty(code))
				throw new AuthException(AuthResultDetail.InvalidActivationCode);

			ActivationCode activationCode = DecodeActivationCode(code);
			activationCode.MatchHardware();

			Env.PublicStorage.ActivationCode = ActivationCode.FormatCode(ActivationCode.NormalizeCode(code.Trim()));
			Env.PublicStorage.IsPreliminaryActivation = activationCode.IsTicket;
		}

		/// <summary>
		/// The product key stays, so the licence can be activated again.
		/// </summary>
		public void WithdrawLicense()
		{
			Env.PublicStorage.ActivationCode = null;
			Env.PublicStorage.IsPreliminaryActivation = false;
			if (Env.PublicStorage.LastMethod == AuthMethod.Activation)
				Env.PublicStorage.LastMethod = AuthMethod.None;
			licenseInfo = null;
		}

		#endregion
	}
}
