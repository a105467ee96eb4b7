/*
 * Provides the trial screen: the trial's state as text (not started with the trial days, days
 * remaining, expired, or a clock set back), links to activation and to the online shop, and the
 * registration for the extended trial when the host offers extended days. A confirmed
 * registration checks the trial again, which then counts the extended days.
 */
using ObdaRa.Shared.License.Authorization.Contract;
using ObdaRa.Shared.License.Authorization.Data;
using ObdaRa.Shared.License.Authorization.Frontend.Contract;
using ObdaRa.Shared.License.Authorization.Frontend.Resources;

namespace ObdaRa.Shared.License.Authorization.Frontend.ViewModels
{
    internal class AuthProviderTrialViewModel : AuthProviderViewModel
    {
        public AuthProviderTrialViewModel(IAuthViewModelServices services, IAuthProvider provider)
            : base(services, provider)
        {
            this.SetProviderImage(@"Trial48.png");
            this.ProviderName = AuthProviderResources.MethodNameTrial;
            this.ProviderToolTip = AuthProviderResources.ToolTipMethodTrial;

            this.IsExtendedTrialOffered = this.AuthEnv.Config.ExtendedTrialDays > 0;
            this.Registration = new RegistrationViewModel(services, this.CheckLicense);
        }

        public bool IsExtendedTrialOffered { get; private set; }

        public RegistrationViewModel Registration { get; private set; }

        /// <summary>
        /// The trial is offered while no other license holds: a working activation or dongle hides
        /// it, and so do zero trial days.
        /// </summary>
        protected override bool OnCalculateIsAvailable(AuthMethod currentMethod, AuthResult currentResult)
        {
            if (this.AuthEnv.Config.TrialDays <= 0)
            {
                return false;
            }

            return currentMethod == AuthMethod.Trial || currentMethod == AuthMethod.None || currentResult == null || !currentResult.Succeeded;
        }

        protected override string FormatResultMessage(AuthResult result)
        {
            IExpiryManager expiryManager = this.AuthEnv.ExpiryManager;
            switch (result.ExpiryStatus)
            {
                case ExpiryStatus.Init:
                    return string.Format(AuthProviderTrialResources.MsgFmtTrialInit, expiryManager.GetTrialDaysLeft());

                case ExpiryStatus.Proceed:
                case ExpiryStatus.Expiring:
                    return string.Format(AuthProviderTrialResources.MsgFmtTrialProceed, expiryManager.GetTrialDaysLeft());

                case ExpiryStatus.Expired:
                    return string.Format(AuthProviderTrialResources.MsgFmtTrialExpired, this.AppName);

                case ExpiryStatus.CorruptedSysDate:
                    return string.Format(AuthProviderTrialResources.MsgFmtTrialCorruptedSysDate, this.AppName);
            }

            return base.FormatResultMessage(result);
        }
    }
}
