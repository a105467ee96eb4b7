/*
 * Lets a background authorization request honor cancellation and report progress to an optional
 * listener on the thread that created the dispatcher. Each report first checks the cancellation
 * token, then posts without waiting through the SynchronizationContext captured in the
 * constructor. StartProgressStep records a start time that EnsureProgressStepDuration later uses
 * to keep a step visible for a minimum time.
 */
using System;
using System.Threading;
using ObdaRa.Shared.License.Authorization.Contract;
using ObdaRa.Shared.License.Authorization.Data;

namespace ObdaRa.Shared.License.Authorization.Communication {
    internal class AuthProgressDispatcher {
        private readonly CancellationToken cancellationToken;
        private readonly SynchronizationContext? syncContext;
        private readonly SendOrPostCallback postSetProgressStep;
        private readonly SendOrPostCallback postNotifyProgress;
        private readonly IAuthRequestNotifyProgress? notifyProgressCallback;
        private int tickCountProgressStepStart;

        public AuthProgressDispatcher(CancellationToken cancellationToken, IAuthRequestNotifyProgress? notifyProgress) {
            this.cancellationToken = cancellationToken;
            if (notifyProgress != null) {
                this.notifyProgressCallback = notifyProgress;
                // Captured from the constructing thread; when that thread has none, no reports are
                // posted, but cancellation still works.
                this.syncContext = SynchronizationContext.Current;
                this.postSetProgressStep = new SendOrPostCallback(PostSetProgressStep);
                this.postNotifyProgress = new SendOrPostCallback(PostNotifyProgress);
            }
        }

        public void CheckCancel() {
            cancellationToken.ThrowIfCancellationRequested();
        }

        public void StartProgressStep(int stepIndex) {
            tickCountProgressStepStart = Environment.TickCount;
            CheckCancel();
            if (syncContext != null) {
                syncContext.Post(postSetProgressStep, Tuple.Create(stepIndex, ProgressStepStatus.Active));
            }
        }

        public void StopProgressStep(int stepIndex, ProgressStepStatus status) {
            CheckCancel();
            if (syncContext != null) {
                syncContext.Post(postSetProgressStep, Tuple.Create(stepIndex, status));
            }
        }

        public void NotifyProgress(int? percentage) {
            CheckCancel();
            if (syncContext != null) {
                syncContext.Post(postNotifyProgress, percentage);
            }
        }

        /// <summary>
        /// Runs on the captured context, with the state being the tuple of step index and status
        /// posted above.
        /// </summary>
        private void PostSetProgressStep(object state) {
            var state2 = (Tuple<int, ProgressStepStatus>)state;
            this.notifyProgressCallback!.SetProgressStep(state2.Item1, state2.Item2);
        }

        private void PostNotifyProgress(object? state) {
            var percent = (int?)state;
            notifyProgressCallback!.NotifyProgress(percent);
        }

        public void EnsureProgressStepDuration(int duration) {
            // Without a listener there is nothing to show, so no delay is added.
            if (notifyProgressCallback == null) {
                return;
            }

            for (; ; ) {
                this.CheckCancel();
                // Example: a step started 200 ms ago with a duration of 1200 leaves 1000 ms, slept
                // as 500 and 500 with a cancellation check before each.
                int progressStepDuration = Environment.TickCount - this.tickCountProgressStepStart;
                int remainingTime = duration - progressStepDuration;
                if (remainingTime <= 0) {
                    break;
                }
                remainingTime = Math.Min(500, remainingTime);
                Thread.Sleep(remainingTime);
            }
        }
    }
}
