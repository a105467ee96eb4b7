/*
 * Provides trial licensing: the trial is offered only when the configured trial days exceed zero,
 * and its status comes from the expiry manager. A successful check caches trial licence details,
 * which LicenseInfo returns until a later check fails.
 */
using System;
using ObdaRa.Shared.License.Authorization.Contract;
using ObdaRa.Shared.License.Authorization.Data;

namespace ObdaRa.Shared.License.Authorization.Providers
{
	internal class AuthProviderTrial : AuthProviderBase
	{
		/// <summary>
		/// Describes a trial licence. It is always available and preliminary, has an empty serial
		/// number and no end date, and carries the configured payload.
		/// </summary>
		private class TrialLicenseInfo : IAuthLicenseInfo
		{
			private readonly uint payload;

			public TrialLicenseInfo(uint payload)
			{ this.payload = payload; }

			bool IAuthLicenseInfo.IsLicenseAvailable
			{ get { return true; } }

			bool IAuthLicenseInfo.IsPreliminaryLicense
			{ get { return true; } }

			AuthSerialNumber IAuthLicenseInfo.SerialNumber
			{ get { return AuthSerialNumber.Empty; } }

			uint IAuthLicenseInfo.Payload
			{ get { return payload; } }

			DateTime? IAuthLicenseInfo.EndDate
			{ get { return null; } }
		}

		private IAuthLicenseInfo licenseInfo;

		public override AuthMethod Method
		{
			get { return AuthMethod.Trial; }
		}

		protected override bool CheckAvailableLicense()
		{
			// For example, TrialDays of 0 makes the trial unavailable, while 30 makes it
			// available.
			return Env.Config.TrialDays > 0;
		}

		protected override AuthResult CheckValidLicense(bool claimLicense)
		{
			ExpiryStatus status = Env.ExpiryManager.GetTrialStatus();

			// Expiry times are recorded only when the caller claims the licence; a plain check
			// leaves them untouched.
			if (claimLicense)
				UpdateExpiryTimes(status);

			AuthResult result = new AuthResult(status);

			UpdateLicenseInfo(result.Succeeded);

			return result;
		}

		public override void ConfirmLicense(ref AuthResult result)
		{
			base.ConfirmLicense(ref result);

			// Confirming an Init status records the expiry times and turns the caller's result
			// into Proceed, which the caller sees through the ref parameter.
			if (result.ExpiryStatus == ExpiryStatus.Init)
			{
				Env.ExpiryManager.UpdateTimes();
				result = new AuthResult(ExpiryStatus.Proceed);
			}
		}

		private void UpdateLicenseInfo(bool available)
		{
			if (available)
				licenseInfo = new TrialLicenseInfo(Env.Config.TrialPayload);
			else
				licenseInfo = null;
		}

		public override IAuthLicenseInfo LicenseInfo
		{
			get { return licenseInfo ?? EmptyLicenseInfo.Instance; }
		}
	}
}
