/*
 * The dialog's entry for "no licence": shown instead of the current-license entry when the
 * current license is the no-license provider and its check found no license, so the dialog can
 * start, and say why, when no method was available.
 */
using ObdaRa.Shared.License.Authorization.Contract;
using ObdaRa.Shared.License.Authorization.Data;
using ObdaRa.Shared.License.Authorization.Frontend.Contract;

namespace ObdaRa.Shared.License.Authorization.Frontend.ViewModels
{
    internal class AuthProviderNoLicenseViewModel : AuthProviderViewModel
    {
        public AuthProviderNoLicenseViewModel(IAuthViewModelServices services, IAuthProvider provider)
            : base(services, provider)
        {
            this.SetProviderImage(@"License48.png");
            this.ProviderName = Resources.AuthProviderResources.MethodNameCurrentLicense;
            this.ProviderToolTip = Resources.AuthProviderResources.ToolTipMethodCurrentLicense;
        }

        protected override bool OnCalculateIsAvailable(AuthMethod currentMethod, AuthResult currentResult)
        {
            return currentMethod == AuthMethod.None && currentResult != null && currentResult.Code == AuthResultCode.NoLicense;
        }
    }
}
