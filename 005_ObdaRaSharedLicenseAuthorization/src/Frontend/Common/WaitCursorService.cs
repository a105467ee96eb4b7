namespace ObdaRa.Shared.License.Authorization.Frontend.Common
{
    using System;
    using System.Windows.Input;
    using ObdaRa.Shared.License.Authorization.Frontend.Contract;
    using ObdaRa.Shared.License.Authorization.Utils;

    /// <summary>
    /// Shows the wait cursor over the application; nested waits restore the cursor of the outer
    /// one.
    /// </summary>
    internal class WaitCursorService : IWaitService
    {
        private static readonly WaitCursorService instance = new WaitCursorService();

        private WaitCursorService()
        { }

        public static WaitCursorService Instance
        {
            get { return instance; }
        }

        public IDisposable Wait()
        {
            Cursor previousCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            return new Disposer(() => Mouse.OverrideCursor = previousCursor);
        }
    }
}
