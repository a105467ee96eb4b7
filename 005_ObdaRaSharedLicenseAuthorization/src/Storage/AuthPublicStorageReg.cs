/*
 * Keeps a product's license values in the current user's registry under Software, the company key,
 * the product's profile name and License. When built as volatile it keeps them in an in-memory
 * dictionary instead. In volatile mode writes never touch the registry, and a read that misses the
 * dictionary falls back to the registry and caches what it found. Registry reads swallow errors
 * and return a default. Clearing IsPreliminaryActivation or RegistrationToken deletes the value
 * instead of storing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using ObdaRa.Shared.License.Authorization.Contract;
using ObdaRa.Shared.License.Authorization.Data;

namespace ObdaRa.Shared.License.Authorization.Storage
{
	/// <summary>
	/// Class used to manage public (visible from other products) authentication data in registry
	/// </summary>
	internal class AuthPublicStorageReg : IAuthPublicStorage
	{
		#region Definations

		private const string companyKeyName = "fensalix software gmbh";
		private const string licenseKeyName = "License";

		private const String valueNameLastMethod = "LastMethod";

		private const string valueNameProductKey = "ProductKey";
		private const string valueNameActivationCode = "ActivationCode";
		private const string valueNameIsPreliminaryActivation = "IsPreliminaryActivation";

		private const string valueNameRegistrationToken = "RegistrationToken";

		#endregion

		#region Member

		private readonly AuthProduct product;
		private readonly String regStoragePath;

		private readonly Dictionary<String, Object> volatileStorage;

		#endregion
		#region Construction

		public AuthPublicStorageReg(AuthProduct product, bool isVolatile)
		{
			this.product = product;

			// Built once from the profile name; profile X gives companyKeyName\X\License under
			// Software.
			regStoragePath = GetRegistryStoragePath();

			if (isVolatile)
			{
				volatileStorage = new Dictionary<String, Object>();
			}
		}

		#endregion

		#region Properties

		public AuthMethod LastMethod 
		{
			get { return GetValue<AuthMethod>(valueNameLastMethod, AuthMethod.None); }
			set { SetValue(valueNameLastMethod, value); }
		}

		public string ProductKey
		{
			get { return GetValue<string>(valueNameProductKey); }
			set { SetValue(valueNameProductKey, value); }
		}

		public string ActivationCode
		{
			get { return GetValue<string>(valueNameActivationCode); }
			set { SetValue(valueNameActivationCode, value); }
		}

		public bool IsPreliminaryActivation
		{
			get { return GetValue<bool>(valueNameIsPreliminaryActivation); }
			// Clearing deletes the value rather than writing 0, so an absent value reads back as
			// false.
			set { if (value) SetValue(valueNameIsPreliminaryActivation, true); else SetValue(valueNameIsPreliminaryActivation, null); }
		}

		public Guid RegistrationToken
		{
			// Missing or unparsable text leaves result at Guid.Empty.
			get { string stringValue = GetValue<String>(valueNameRegistrationToken); Guid result; Guid.TryParse(stringValue, out result); return result; }
			// Stored in the braced "B" form; Guid.Empty deletes the value.
			set { string stringValue = null; if (value != Guid.Empty) { stringValue = value.ToString("B"); } SetValue(valueNameRegistrationToken, stringValue); }
		}

		#endregion

		#region Registry General

		private String GetRegistryStoragePath()
		{
			String profileName = product.AppInfoConfig.ProfileName;
			return String.Format("{0}\\{1}\\{2}", companyKeyName, profileName, licenseKeyName);
		}

		/// <summary>
		/// Writable mode creates the path if it is missing, while read mode returns null when the
		/// path is absent. The Software parent is always disposed, and the returned key belongs to
		/// the caller.
		/// </summary>
		private RegistryKey OpenRegKey(bool writable)
		{
			RegistryKey key = null, returnKey = null;
			try
			{
				key = Registry.CurrentUser.OpenSubKey("Software", writable);
				if (key != null)
				{
					if (writable) returnKey = key.CreateSubKey(regStoragePath); else returnKey = key.OpenSubKey(regStoragePath);
				}
			}
			finally
			{
				if (key != null) key.Dispose();
			}

			return returnKey;
		}

		#endregion
		#region Registry Values

		private T GetValue<T>(String valueName)
		{
			return this.GetValue<T>(valueName, default(T));
		}

		private T GetValue<T>(String valueName, T defaultValue)
		{
			object result;

			// A cached null still counts as a hit and yields the default without a registry read.
			if (volatileStorage != null && volatileStorage.TryGetValue(valueName, out result))
			{
				return ConvertValue(result, defaultValue);
			}

			RegistryKey key = null;
			try
			{
				key = OpenRegKey(false);
				if (key != null)
				{
					result = key.GetValue(valueName);
					// Caches the raw value, null included, so later reads in volatile mode skip
					// the registry; nothing is cached when the key is missing.
					this.StoreVolatile(valueName, result);

					return ConvertValue(result, defaultValue);
				}
			}
			catch
			{ }
			finally
			{
				if (key != null) key.Dispose();
			}

			return defaultValue;
		}

		private T ConvertValue<T>(object value, T defaultValue)
		{
			if (value == null)
			{
				return defaultValue;
			}

			// Accepts the strings "1" and "0" as bools; other strings go on to Convert.ChangeType.
			if (typeof (T) == typeof (bool) && value is string)
			{
				string boolStr = value.ToString();
				if (boolStr == "1")
				{
					value = true;
				}
				else if (boolStr == "0")
				{
					value = false;
				}
			}

			T tResult;
			// Enum values read as strings are parsed by name; an unknown name falls back to the
			// default.
			if (typeof (T).IsEnum && value is string)
			{
				try
				{
					tResult = (T) Enum.Parse(typeof (T), value.ToString());
				}
				catch
				{
					tResult = defaultValue;
				}
			}
			else
			{
				return (T) Convert.ChangeType(value, typeof (T));
			}

			return tResult;
		}

		/// <summary>
		/// In volatile mode only the dictionary changes. Otherwise null deletes the value, without
		/// error if it is absent, and any registry failure is ignored.
		/// </summary>
		private void SetValue(String valueName, Object value)
		{
			if (StoreVolatile(valueName, value))
			{
				return;
			}

			RegistryKey key = null;
			try
			{
				key = this.OpenRegKey(true);
				if (key != null)
				{
					if (value != null)
					{
						key.SetValue(valueName, this.FormatValue(value));						
					}
					else
					{
						key.DeleteValue(valueName, false);
					}
				}
			}
			catch
			{ }
			finally
			{
				if (key != null) key.Dispose();
			}
		}

		private object FormatValue(object value)
		{
			// Bools become int 1 or 0, which the registry stores as a DWORD and ChangeType turns
			// back into a bool.
			if (value is bool)
			{
				return ((bool)value) ? 1 : 0;
			}

			return value;
		}

		#endregion
		#region Volatile

		private bool StoreVolatile(String valueName, Object value)
		{
			if (volatileStorage != null)
			{
				volatileStorage[valueName] = value;
				return true;
			}

			return false;
		}

		#endregion
	}
}
