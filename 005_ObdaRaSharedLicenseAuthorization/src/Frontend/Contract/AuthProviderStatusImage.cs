namespace ObdaRa.Shared.License.Authorization.Frontend.Contract
{
    /// <summary>
    /// Each name but None is an image "Frontend/Images/{Name}16.png".
    /// </summary>
    internal enum AuthProviderStatusImage
    {
        None,
        Success,
        Info,
        Warning,
        Error
    }
}
