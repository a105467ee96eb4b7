namespace ObdaRa.Shared.License.Authorization.Frontend.Contract
{
    using System;

    /// <summary>
    /// Shows that the user has to wait until the returned object is disposed.
    /// </summary>
    internal interface IWaitService
    {
        IDisposable Wait();
    }
}
