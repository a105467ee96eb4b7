/*
 * Checks the trial rules and the end-date statuses by moving the Now field of a TrialEnv, which
 * the expiry manager reads as its clock. Each test builds its own environment with a fresh storage
 * key name, so tests share no trial state. The last test builds ExpiryManager directly, once with
 * the read-only flag off so that it writes its trial start. Its finally block then deletes the
 * registry keys of both managers, and the parent key as well if nothing else is left in it.
 */
using System;
using Microsoft.Win32;
using ObdaRa.Shared.License.Authorization;
using ObdaRa.Shared.License.Authorization.Config;
using ObdaRa.Shared.License.Authorization.Data;
using ObdaRa.Shared.License.Authorization.Management;
using Xunit;

namespace ObdaRa.Coach.Tests.License
{
    // The trial rules (10 days, 20 more once registered, as FormMain sets them) and the end-date
    // statuses of a licence, on a test clock.
    public class TrialTests
    {
        [Fact]
        public void TrialStartsRunsForItsDaysAndThenExpires()
        {
            // Defaults: 10 trial days and 20 extended days.
            TrialEnv env = new TrialEnv();

            AuthResult result = env.Trial.CheckValid(true);
            Assert.Equal(ExpiryStatus.Init, result.ExpiryStatus);
            // ConfirmLicense turns Init into Proceed and records Trial as the last method used.
            env.Trial.ConfirmLicense(ref result);
            Assert.Equal(ExpiryStatus.Proceed, result.ExpiryStatus);
            Assert.Equal(AuthMethod.Trial, env.PublicStorage.LastMethod);

            // One minute before day 10 the trial still runs, and at exactly day 10 it has expired,
            // so the end is Start plus TrialDays, exclusive.
            env.Now = TrialEnv.Start.AddDays(10).AddMinutes(-1);
            Assert.Equal(ExpiryStatus.Proceed, env.Trial.CheckValid(true).ExpiryStatus);
            Assert.True(env.Trial.LicenseInfo.IsLicenseAvailable);

            env.Now = TrialEnv.Start.AddDays(10);
            Assert.Equal(AuthResultCode.Expired, env.Trial.CheckValid(true).Code);
            Assert.False(env.Trial.LicenseInfo.IsLicenseAvailable);

            // With zero trial days the trial method is not available at all.
            Assert.False(new TrialEnv(trialDays: 0).Trial.CheckAvailable());
        }

        [Fact]
        public void ExtendedTrialDaysCountOnlyOnceRegistered()
        {
            TrialEnv env = new TrialEnv();
            // UpdateTimes records the trial start at Start.
            env.ExpiryManager.UpdateTimes();
            env.Now = TrialEnv.Start.AddDays(15);
            Assert.Equal(ExpiryStatus.Expired, env.ExpiryManager.GetTrialStatus());

            // The extended days add to the trial days counted from Start: 10 + 20 = 30, so at day
            // 15 there are 15 days left, and day 30 is expired.
            env.ExpiryManager.RegisterExtendedTrial(env.Now);
            Assert.Equal(ExpiryStatus.Proceed, env.ExpiryManager.GetTrialStatus());
            Assert.Equal(15, env.ExpiryManager.GetTrialDaysLeft());

            env.Now = TrialEnv.Start.AddDays(30);
            Assert.Equal(ExpiryStatus.Expired, env.ExpiryManager.GetTrialStatus());
        }

        [Fact]
        public void ClockSetBackBehindTheLastUseIsCorruptedSysDate()
        {
            TrialEnv env = new TrialEnv();
            AuthResult result = env.Trial.CheckValid(true);
            env.Trial.ConfirmLicense(ref result);
            env.Now = TrialEnv.Start.AddDays(5);
            // This check records day 5 as the last use.
            env.Trial.CheckValid(true);

            // A clock set back by 30 minutes is still tolerated.
            env.Now = TrialEnv.Start.AddDays(5).AddMinutes(-30);
            Assert.Equal(ExpiryStatus.Proceed, env.Trial.CheckValid(true).ExpiryStatus);

            env.Now = TrialEnv.Start.AddDays(5).AddHours(-2);
            // Two hours back is refused. The state sticks: even an end date a year ahead reports
            // CorruptedSysDate.
            Assert.Equal(AuthResultCode.CorruptedSysDate, env.Trial.CheckValid(true).Code);
            Assert.Equal(ExpiryStatus.CorruptedSysDate, env.ExpiryManager.GetExpiryStatus(TrialEnv.Start.AddYears(1)));

            // Only ResetExpiryStatus clears it; afterwards the trial runs again even though the
            // clock is still set back.
            env.ExpiryManager.ResetExpiryStatus();
            Assert.Equal(ExpiryStatus.Proceed, env.ExpiryManager.GetTrialStatus());
        }

        [Fact]
        public void EndDateGivesExpiringThenExpired()
        {
            TrialEnv env = new TrialEnv();
            // Method group, so each line below reads as status(end date).
            Func<DateTime?, ExpiryStatus> status = env.ExpiryManager.GetExpiryStatus;

            // No end date at all gives None.
            Assert.Equal(ExpiryStatus.None, status(null));
            Assert.Equal(ExpiryStatus.Proceed, status(TrialEnv.Start.AddDays(15)));
            // An end date 14 days ahead is Expiring, one 15 days ahead is Proceed, so the warning
            // window begins between the two.
            Assert.Equal(ExpiryStatus.Expiring, status(TrialEnv.Start.AddDays(14)));
            // Expiring still counts as success.
            Assert.True(new AuthResult(ExpiryStatus.Expiring).Succeeded);
            // A date without time of day is valid through that (local) day.
            Assert.Equal(ExpiryStatus.Expiring, status(TrialEnv.Start.ToLocalTime().Date));
            // An end date equal to now is already Expired.
            Assert.Equal(ExpiryStatus.Expired, status(TrialEnv.Start));
            Assert.Equal(AuthResultCode.Expired, new AuthResult(ExpiryStatus.Expired).Code);
        }

        [Fact]
        public void TrialStartIsKeptForTheNextStartButNotByAReadOnlyCheck()
        {
            // Fresh key names keep runs from seeing each other's trial start.
            string kept = Guid.NewGuid().ToString("B"), readOnly = Guid.NewGuid().ToString("B");
            AuthConfig config = new AuthConfig { TrialDays = 10 };
            Func<DateTime> clock = () => TrialEnv.Start;
            try
            {
                // Flag false writes the start time; flag true keeps it in memory only.
                new ExpiryManager(kept, config, false, clock).UpdateTimes();
                new ExpiryManager(readOnly, config, true, clock).UpdateTimes();

                Assert.Equal(ExpiryStatus.Proceed, new ExpiryManager(kept, config, false, clock).GetTrialStatus());
                // A new manager on the read-only key finds no start, so the trial is Init again.
                Assert.Equal(ExpiryStatus.Init, new ExpiryManager(readOnly, config, false, clock).GetTrialStatus());
            }
            finally
            {
                // Both test keys are deleted; passing false means a key that was never written
                // raises no error. The parent key is removed only if it is left empty.
                const string companyKey = @"Software\fensalix software gmbh";
                using (RegistryKey company = Registry.CurrentUser.OpenSubKey(companyKey, true))
                    if (company != null)
                        foreach (string key in new[] { kept, readOnly })
                            company.DeleteSubKeyTree(key, false);
                using (RegistryKey company = Registry.CurrentUser.OpenSubKey(companyKey))
                    if (company != null && company.SubKeyCount == 0 && company.ValueCount == 0)
                        Registry.CurrentUser.DeleteSubKey(companyKey, false);
            }
        }
    }
}
