/*
 * Wraps a licence provider's availability and validity checks so that non-fatal exceptions become
 * a false or failed result, while fatal ones still propagate. Init must be called first, because
 * Env, ConfirmLicense and UpdateExpiryTimes all read the stored environment.
 */
using System;
using System.Windows.Forms;
using ObdaRa.Shared.License.Authorization.Contract;
using ObdaRa.Shared.License.Authorization.Data;
using ObdaRa.Shared.License.Authorization.Utils;

namespace ObdaRa.Shared.License.Authorization.Providers
{
	internal abstract class AuthProviderBase : IAuthProvider
	{
		private IAuthEnv env;

		public abstract AuthMethod Method
		{ get; }

		protected abstract bool CheckAvailableLicense();
		protected abstract AuthResult CheckValidLicense(bool claimLicense);

		public void Init(IAuthEnv env)
		{
			this.env = env;
		}

		protected IAuthEnv Env
		{ get { return env; } }

		public virtual bool MustCheckPeriodic
		{
			get { return false; }
		}

		public bool CheckAvailable()
		{
			try
			{ return CheckAvailableLicense(); }
			catch (Exception x)
			{
				// Fatal exceptions are rethrown; any other makes the method fall through and
				// report the licence as unavailable.
				if (ExceptionHelpers.IsFatalException(x))
					throw;
			}
			return false;
		}

		public AuthResult CheckValid(bool claimLicense)
		{
			try
			{ return CheckValidLicense(claimLicense); }
			catch (Exception x)
			{
				if (ExceptionHelpers.IsFatalException(x))
					throw;
				// The exception travels inside the failed result instead of escaping to the
				// caller.
				return new AuthResult(x);
			}
		}

		public virtual void ConfirmLicense(ref AuthResult result)
		{
			env.PublicStorage.LastMethod = Method;
		}

		public virtual IAuthLicenseInfo LicenseInfo
		{
			get { return EmptyLicenseInfo.Instance; }
		}

		public virtual IAuthLicenseUpdater LicenseUpdater
		{
			get { return null; }
		}

		/// <summary>
		/// Other statuses, such as Init, leave the expiry times unchanged.
		/// </summary>
		protected void UpdateExpiryTimes(ExpiryStatus status)
		{
			if (status == ExpiryStatus.Proceed || status == ExpiryStatus.Expiring || status == ExpiryStatus.Expired)
				Env.ExpiryManager.UpdateTimes();
		}
	}
}
