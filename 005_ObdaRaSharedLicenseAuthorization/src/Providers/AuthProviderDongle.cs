/*
 * Checks and updates a license kept in a product slot on a hardware dongle. The availability check
 * and the validity check share a one-shot cache, so a single dongle scan can serve both.
 * CheckValidLicense reads the license fields from the product's slot, rejects an older license
 * version and turns the end date into an expiry status. The info it reads stays in dongleAppInfo
 * and backs LicenseInfo. The update methods decode a code against the dongle serial number, verify
 * the product and version, and write the result into a slot.
 */
using System;
using ObdaRa.Shared.License.Authorization.Contract;
using ObdaRa.Shared.License.Authorization.Data;
using ObdaRa.Shared.License.Authorization.Dongles;

namespace ObdaRa.Shared.License.Authorization.Providers
{
	internal class AuthProviderDongle : AuthProviderBase, IAuthLicenseUpdater
	{

		#region IMPLEMENTATION

		#region AUTH METHOD
		public override AuthMethod Method
		{
			get { return AuthMethod.Dongle; }
		}
		#endregion

		#region CHECK AUTHORIZATION
		#region CHECK AVAILABLE LICENSE
		protected override bool CheckAvailableLicense()
		{
			// When the dongle was the last method used, this returns true without scanning, and
			// the cache stays empty, so CheckValidLicense scans again.
			if (Env.PublicStorage.LastMethod == AuthMethod.Dongle)
				return true;

			Dongle dongle;
			DongleAppSlot appSlot;
			dongleAppCache = FindDongleApp(out dongle, out appSlot);
			foundDongleCache = (dongle != null);
			return (dongleAppCache != null);
		}
		#endregion

		#region CHECK REGISTERED LICENSE
		private DongleApp dongleAppCache = null;
		private bool foundDongleCache = false;
		private DongleInfo dongleAppInfo = null;
		private DongleApp dongleApp = null;

		/// <summary>
		/// dongleAppInfo is cleared first, so after any failure LicenseInfo reports the empty
		/// license instead of stale data.
		/// </summary>
		protected override AuthResult CheckValidLicense(bool claimLicense)
		{
			bool foundDongle = false;
			dongleAppInfo = null;

			// The cached scan is used once and then cleared, so a later check always scans again.
			if (dongleAppCache != null)
			{
				dongleApp = dongleAppCache;
				foundDongle = foundDongleCache;
				dongleAppCache = null;
				foundDongleCache = false;
			}
			else
			{
				Dongle dongle;
				DongleAppSlot appSlot;
				dongleApp = FindDongleApp(out dongle, out appSlot);
				foundDongle = (dongle != null);
			}

			if (dongleApp == null)
				if (foundDongle)
					return new AuthResult(AuthResultCode.NoLicense, AuthResultDetail.ProductMissingOnDongle);
				else
					return new AuthResult(AuthResultCode.NoLicense, AuthResultDetail.DongleNotFound);

			const DongleInfoMask mask =
				DongleInfoMask.VerAuth | DongleInfoMask.SernoAppRange | DongleInfoMask.SernoApp | DongleInfoMask.SernoDongle
				| DongleInfoMask.IdProduct | DongleInfoMask.VerLic
				| DongleInfoMask.EndDate
				| DongleInfoMask.Payload;
			dongleAppInfo = dongleApp.RetrieveInfo(mask);

			// A dongle entry with no license version passes. Otherwise a lower version fails; for
			// example, a dongle version of 2 against a product version of 3 gives VerLicMismatch.
			if (dongleAppInfo.VerLic < Env.Product.VerLic && dongleAppInfo.VerLic.HasValue)
				return new AuthResult(AuthResultCode.NoLicense, AuthResultDetail.VerLicMismatch);

			ExpiryStatus expiryStatus = Env.ExpiryManager.GetExpiryStatus(dongleAppInfo.EndDate);

			// if advised, advance last-in time
			if (claimLicense)
				UpdateExpiryTimes(expiryStatus);

			return new AuthResult(expiryStatus);
		}

		public override bool MustCheckPeriodic
		{
			get { return true; }
		}
		#endregion
		#endregion

		#region HELPER METHODS
		/// <summary>
		/// Returns the first dongle's app for this product, with that dongle and slot. If no dongle
		/// holds the product, it returns null and keeps the first dongle with a free slot, and that
		/// slot; failing that, it keeps the first dongle seen. Trace with dongles A (full) and B
		/// (free slot): A sets dongle to A, then B finds a free slot and replaces it, giving B and
		/// B's slot.
		/// </summary>
		private DongleApp FindDongleApp(out Dongle dongle, out DongleAppSlot dongleAppSlot)
		{
			dongle = null;
			dongleAppSlot = null;
			ushort idProduct = Env.Product.IdProduct;
			foreach (Dongle entry in DongleServices.Instance.FindAllDongles())
			{
				DongleApp dongleApp = entry.FindApp(idProduct);
				if (dongleApp != null)
				{
					dongle = entry;
					dongleAppSlot = dongleApp.AppSlot;
					return dongleApp;
				}
				else if (dongleAppSlot == null)
				{
					dongleAppSlot = entry.FindFreeAppSlot(idProduct);
					if (dongleAppSlot != null)
						dongle = entry;
				}
				if (dongle == null)
					dongle = entry;
			}
			return null;
		}
		#endregion

		#region RETRIEVE LICENSE INFORMATION
		public override IAuthLicenseInfo LicenseInfo
		{
			get
			{
				return
					(dongleAppInfo != null)
						? (IAuthLicenseInfo)dongleAppInfo
						: EmptyLicenseInfo.Instance;
			}
		}
		#endregion

		#region UPDATE LICENSE
		public override IAuthLicenseUpdater LicenseUpdater
		{
			get { return this; }
		}
		#endregion
		#endregion

		#region IAUTHLICENSEUPDATER IMPLEMENTATION
		private void VerifyMatchingDongleCode(DongleCode dongleCode)
		{
			if (dongleCode.Info.IdProduct.Value != Env.Product.IdProduct)
				throw new AuthException(AuthResultDetail.ProductMismatch);
			if (dongleCode.Info.VerLic.Value < Env.Product.VerLic)
				throw new AuthException(AuthResultDetail.VerLicMismatch);
		}

		/// <summary>
		/// The serial from the last check is used when present; otherwise the first dongle found is
		/// queried for its serial. The decoded info is returned without writing anything.
		/// </summary>
		public IAuthLicenseInfo EvaluateUpdateCode(string code, AuthUpdateCodeFlags flags)
		{
			DongleInfo dongleInfo = dongleAppInfo;
			if (dongleInfo == null)
			{
				Dongle dongle;
				DongleAppSlot appSlot;
				FindDongleApp(out dongle, out appSlot);
				if (dongle == null)
					throw new AuthException(AuthResultDetail.DongleNotFound);
				dongleInfo = dongle.RetrieveInfo(0, DongleInfoMask.SernoDongle);
			}

			DongleCode dongleCode = new DongleCode();
			if (!dongleCode.Decode(code, dongleInfo.SernoDongle.Value))
				throw new AuthException(AuthResultDetail.InvalidDongleCode);

			VerifyMatchingDongleCode(dongleCode);
			return dongleCode.Info;
		}

		public void UpdateLicense(string code, AuthUpdateCodeFlags flags)
		{
			DongleAppSlot appSlot = (dongleApp != null) ? dongleApp.AppSlot : null;
			DongleInfo dongleInfo = dongleAppInfo;
			// The slot and serial from the last check are reused when both are present. Otherwise
			// the search supplies either the existing product slot or a free slot.
			if (appSlot == null || dongleInfo == null || dongleInfo.SernoDongle == null)
			{
				Dongle dongle;
				FindDongleApp(out dongle, out appSlot);
				if (dongle == null)
					throw new AuthException(AuthResultDetail.DongleNotFound);
				dongleInfo = dongle.RetrieveInfo(0, DongleInfoMask.SernoDongle);
			}

			DongleCode dongleCode = new DongleCode();
			if (!dongleCode.Decode(code, dongleInfo.SernoDongle.Value))
				throw new AuthException(AuthResultDetail.InvalidDongleCode);

			// Product and version are checked before the slot, so a mismatched code reports the
			// mismatch even when the dongle is full.
			VerifyMatchingDongleCode(dongleCode);
			if (appSlot == null)
			{
				throw new AuthException(AuthResultDetail.DongleFull);
			}

			appSlot.WriteInfo(dongleCode.Info);
		}

		public void WithdrawLicense()
		{
			throw new NotSupportedException();
		}
		#endregion

	}
}
