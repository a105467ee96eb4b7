/*
 * Keeps the times that decide expiry, under HKCU\Software\<company>\<product guid>: when the
 * product was first used (the trial starts then), when it was last used, and when the extended
 * trial registration was confirmed. Times are UTC ticks. A clock that reads more than an hour
 * before the last use is taken as set back, which gives CorruptedSysDate. A volatile manager
 * reads the registry once per value and keeps its changes in memory.
 */
namespace ObdaRa.Shared.License.Authorization.Management
{
    using Microsoft.Win32;
    using ObdaRa.Shared.License.Authorization.Contract;
    using ObdaRa.Shared.License.Authorization.Data;
    using System;
    using System.Collections.Generic;

    internal class ExpiryManager : IExpiryManager
    {
        private const string companyKeyName = "fensalix software gmbh";
        private const string valueNameFirstIn = "FirstIn";
        private const string valueNameLastIn = "LastIn";
        private const string valueNameExtendedTrial = "ExtendedTrial";

        /// <summary>
        /// An end date this close makes a licence Expiring.
        /// </summary>
        private const int expiringDays = 14;
        private static readonly TimeSpan clockTolerance = TimeSpan.FromHours(1);

        private readonly IAuthConfig config;
        private readonly string regStoragePath;
        private readonly Func<DateTime> utcNow;
        private readonly Dictionary<string, DateTime?> volatileStorage;

        public ExpiryManager(string guidKey, IAuthConfig config, bool isVolatile)
            : this(guidKey, config, isVolatile, () => DateTime.UtcNow)
        { }

        /// <summary>
        /// utcNow supplies the current time, so the rules can be followed with any clock.
        /// </summary>
        public ExpiryManager(string guidKey, IAuthConfig config, bool isVolatile, Func<DateTime> utcNow)
        {
            this.config = config;
            this.regStoragePath = String.Format("{0}\\{1}", companyKeyName, guidKey);
            this.utcNow = utcNow;

            if (isVolatile)
                volatileStorage = new Dictionary<string, DateTime?>();
        }

        #region IExpiryManager

        /// <summary>
        /// Init until the product was first used, then Proceed for the trial days (plus the
        /// extended days once registered), then Expired.
        /// </summary>
        public ExpiryStatus GetTrialStatus()
        {
            if (IsSysDateCorrupted())
                return ExpiryStatus.CorruptedSysDate;

            DateTime? firstIn = GetTime(valueNameFirstIn);
            if (firstIn == null)
                return ExpiryStatus.Init;

            if (utcNow() >= GetTrialEnd(firstIn.Value))
                return ExpiryStatus.Expired;

            return ExpiryStatus.Proceed;
        }

        /// <summary>
        /// Whole days, rounded up; all trial days before the first use, 0 once expired.
        /// </summary>
        public int GetTrialDaysLeft()
        {
            DateTime? firstIn = GetTime(valueNameFirstIn);
            if (firstIn == null)
                return TrialDays;

            double daysLeft = (GetTrialEnd(firstIn.Value) - utcNow()).TotalDays;
            return (daysLeft > 0) ? (int)Math.Ceiling(daysLeft) : 0;
        }

        /// <summary>
        /// No end date gives None. A date without time of day is valid through that day; a date
        /// that is not UTC is local time.
        /// </summary>
        public ExpiryStatus GetExpiryStatus(DateTime? endDate)
        {
            if (endDate == null)
                return ExpiryStatus.None;

            if (IsSysDateCorrupted())
                return ExpiryStatus.CorruptedSysDate;

            DateTime end = endDate.Value;
            if (end.Kind != DateTimeKind.Utc)
            {
                if (end.TimeOfDay == TimeSpan.Zero)
                    end = end.AddDays(1);
                end = end.ToUniversalTime();
            }

            DateTime now = utcNow();
            if (now >= end)
                return ExpiryStatus.Expired;

            if ((end - now).TotalDays <= expiringDays)
                return ExpiryStatus.Expiring;

            return ExpiryStatus.Proceed;
        }

        /// <summary>
        /// Records a use now: the first one starts the trial, and the last-use time only moves
        /// forward.
        /// </summary>
        public void UpdateTimes()
        {
            DateTime now = utcNow();

            if (GetTime(valueNameFirstIn) == null)
                SetTime(valueNameFirstIn, now);

            DateTime? lastIn = GetTime(valueNameLastIn);
            if (lastIn == null || now > lastIn.Value)
                SetTime(valueNameLastIn, now);
        }

        public bool IsExtendedTrialRegistered()
        {
            return GetTime(valueNameExtendedTrial) != null;
        }

        /// <summary>
        /// Null withdraws the registration.
        /// </summary>
        public void RegisterExtendedTrial(DateTime? confirmationDate)
        {
            SetTime(valueNameExtendedTrial, confirmationDate);
        }

        /// <summary>
        /// Forgets the last-use time, which lifts CorruptedSysDate; the trial start stays.
        /// </summary>
        public void ResetExpiryStatus()
        {
            SetTime(valueNameLastIn, null);
        }

        #endregion

        #region Rules

        private int TrialDays
        {
            get { return config.TrialDays + (IsExtendedTrialRegistered() ? config.ExtendedTrialDays : 0); }
        }

        private DateTime GetTrialEnd(DateTime firstIn)
        {
            return firstIn.AddDays(TrialDays);
        }

        private bool IsSysDateCorrupted()
        {
            DateTime? lastIn = GetTime(valueNameLastIn);
            return lastIn != null && utcNow() < lastIn.Value - clockTolerance;
        }

        #endregion

        #region Registry

        private DateTime? GetTime(string valueName)
        {
            DateTime? result;
            if (volatileStorage != null && volatileStorage.TryGetValue(valueName, out result))
                return result;

            result = null;
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\" + regStoragePath, false))
                {
                    object value = (key != null) ? key.GetValue(valueName) : null;
                    if (value is long)
                        result = new DateTime((long)value, DateTimeKind.Utc);
                }
            }
            catch
            { }

            if (volatileStorage != null)
                volatileStorage[valueName] = result;

            return result;
        }

        private void SetTime(string valueName, DateTime? value)
        {
            if (volatileStorage != null)
            {
                volatileStorage[valueName] = value;
                return;
            }

            // Unlike reading, a failed write is not swallowed: a trial whose start cannot be
            // recorded must not go on as a fresh one.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\" + regStoragePath))
            {
                if (value != null)
                    key.SetValue(valueName, value.Value.ToUniversalTime().Ticks, RegistryValueKind.QWord);
                else
                    key.DeleteValue(valueName, false);
            }
        }

        #endregion
    }
}
