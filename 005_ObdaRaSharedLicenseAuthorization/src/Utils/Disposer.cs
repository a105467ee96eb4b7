/*
 * Runs the given action on the first Dispose only; clearing the field afterwards makes repeated
 * Dispose calls do nothing, and a null action is accepted and never run.
 */
using System;

namespace ObdaRa.Shared.License.Authorization.Utils
{
    internal class Disposer : IDisposable
    {
        private Action disposeAction;

        public Disposer(Action disposeAction)
        {
            this.disposeAction = disposeAction;
        }

        public void Dispose()
        {
            if (disposeAction != null)
            {
                disposeAction();
                disposeAction = null;
            }
        }
    }
}
