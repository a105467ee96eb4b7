namespace ObdaRa.Shared.License.Authorization.Dongles
{
    /// <summary>
    /// Kind of dongle as the native library reports it; None means not reported.
    /// </summary>
    internal enum DongleType
    {
        None = 0
    }
}
