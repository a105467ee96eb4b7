namespace ObdaRa.Shared.License.Authorization.Frontend.Contract
{
    /// <summary>
    /// CheckLicense and RegisteredLicense carry NotifyLicenseMessageParams, RequestRunning a bool
    /// (a server request starts or ends), Closing a bool (the window closes with OK).
    /// </summary>
    internal enum AuthMediatorMessage
    {
        CheckLicense,
        RegisteredLicense,
        RequestRunning,
        Closing
    }
}
