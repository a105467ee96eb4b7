/*
 * Design-time expiry: a running trial with 12 days left, end dates that are running, and nothing
 * ever recorded.
 */
using System;
using ObdaRa.Shared.License.Authorization.Contract;
using ObdaRa.Shared.License.Authorization.Data;

namespace ObdaRa.Shared.License.Authorization.Frontend.Design
{
    internal class ExpiryManagerDesign : IExpiryManager
    {
        public ExpiryStatus GetTrialStatus()
        { return ExpiryStatus.Proceed; }

        public int GetTrialDaysLeft()
        { return 12; }

        public ExpiryStatus GetExpiryStatus(DateTime? endDate)
        { return (endDate == null) ? ExpiryStatus.None : ExpiryStatus.Proceed; }

        public void UpdateTimes()
        { }

        public bool IsExtendedTrialRegistered()
        { return false; }

        public void RegisterExtendedTrial(DateTime? confirmationDate)
        { }

        public void ResetExpiryStatus()
        { }
    }
}
