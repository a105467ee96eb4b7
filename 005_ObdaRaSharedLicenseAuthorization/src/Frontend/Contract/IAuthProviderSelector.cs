namespace ObdaRa.Shared.License.Authorization.Frontend.Contract
{
    /// <summary>
    /// Selection of the licence dialog's entries. CurrentAuthMethod is the method of the current
    /// licence, not of the selected entry.
    /// </summary>
    internal interface IAuthProviderSelector
    {
        AuthMethod CurrentAuthMethod { get; }
        void SelectAuthMethod(AuthMethod method);
        bool CanSelectAuthMethod(AuthMethod method);
        void SelectCurrentLicense();
        bool CanSelectCurrentLicense();
    }
}
