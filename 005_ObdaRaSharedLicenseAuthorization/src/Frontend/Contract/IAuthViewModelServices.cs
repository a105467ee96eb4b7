namespace ObdaRa.Shared.License.Authorization.Frontend.Contract
{
    using ObdaRa.Shared.License.Authorization.Contract;

    /// <summary>
    /// What the licence dialog hands to each of its provider view models.
    /// </summary>
    internal interface IAuthViewModelServices
    {
        IAuthEnv AuthEnv { get; }
        IAuthMessageService MessageService { get; }
        IWaitService WaitService { get; }
        IFileDialogService FileDialogService { get; }
        IMediator<AuthMediatorMessage> Mediator { get; }
        IAuthProviderSelector ProviderSelector { get; }
    }
}
