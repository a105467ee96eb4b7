/*
 * Design-time services for a provider view model shown on its own: the design environment, the
 * design message, file dialog and selector services, and a mediator of its own.
 */
using ObdaRa.Shared.License.Authorization.Contract;
using ObdaRa.Shared.License.Authorization.Frontend.Common;
using ObdaRa.Shared.License.Authorization.Frontend.Contract;

namespace ObdaRa.Shared.License.Authorization.Frontend.Design
{
    internal class AuthViewModelServicesDesign : IAuthViewModelServices
    {
        public AuthViewModelServicesDesign()
        {
            AuthEnv = AuthEnvDesign.Default;
            MessageService = new AuthMessageServiceDesign();
            WaitService = WaitCursorService.Instance;
            FileDialogService = new FileDialogServiceDesign();
            Mediator = new Mediator<AuthMediatorMessage>();
            ProviderSelector = new AuthProviderSelectorDesign();
        }

        public IAuthEnv AuthEnv { get; private set; }
        public IAuthMessageService MessageService { get; private set; }
        public IWaitService WaitService { get; private set; }
        public IFileDialogService FileDialogService { get; private set; }
        public IMediator<AuthMediatorMessage> Mediator { get; private set; }
        public IAuthProviderSelector ProviderSelector { get; private set; }
    }
}
