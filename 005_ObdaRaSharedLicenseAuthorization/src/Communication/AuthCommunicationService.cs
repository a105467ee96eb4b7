/*
 * Each public method wraps a blocking licence or registration client call in a lambda and hands it
 * to Run, which drives one progress step around it on a thread-pool task. The returned task
 * carries the client's result, or the exception the client threw.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ObdaRa.Shared.License.Authorization.Contract;
using ObdaRa.Shared.License.Authorization.Data;
using ObdaRa.Shared.License.Service;

namespace ObdaRa.Shared.License.Authorization.Communication {
    /// <summary>
    /// Runs each server call as progress step 0 on a worker thread. The dispatcher is created on
    /// the calling thread, so progress reaches the caller's synchronization context. A step lasts
    /// at least a second, so the user can follow it; cancelling takes effect between the call and
    /// the end of the step.
    /// </summary>
    internal class AuthCommunicationService : IAuthCommunicationService {
        /// <summary>
        /// In milliseconds; only a successful call waits this long, while a failed step is reported
        /// as soon as the call throws.
        /// </summary>
        private const int minimumStepDuration = 1000;

        public Task<AuthServiceResponse> SendServiceRequest(AuthServiceRequestMethod method, AuthServiceRequest request, CancellationToken cancellationToken, IAuthRequestNotifyProgress notifyProgress) {
            return Run(() => SendServiceRequest(method, request), cancellationToken, notifyProgress);
        }

        public Task<AuthRegisterResponse> Register(AuthRegisterRequest request, CancellationToken cancellationToken, IAuthRequestNotifyProgress notifyProgress) {
            return Run(() => AuthRegisterClient.Register(request), cancellationToken, notifyProgress);
        }

        public Task<AuthRegisterResponse> CheckConfirmation(Guid registrationToken, CancellationToken cancellationToken, IAuthRequestNotifyProgress notifyProgress) {
            return Run(() => AuthRegisterClient.CheckConfirmation(registrationToken), cancellationToken, notifyProgress);
        }

        /// <summary>
        /// Any method value other than the three named here is sent as a licence check.
        /// </summary>
        private static AuthServiceResponse SendServiceRequest(AuthServiceRequestMethod method, AuthServiceRequest request) {
            switch (method) {
                case AuthServiceRequestMethod.ReturnLicense:
                    return AuthServiceClient.ReturnLicense(request);
                case AuthServiceRequestMethod.GetTicket:
                    return AuthServiceClient.GetTicket(request);
                case AuthServiceRequestMethod.ReturnTicket:
                    return AuthServiceClient.ReturnTicket(request);
                default:
                    return AuthServiceClient.CheckLicense(request);
            }
        }

        /// <summary>
        /// Because the token also goes to Task.Run, a token cancelled before the task starts leaves
        /// the task cancelled without the call running or any progress being reported.
        /// </summary>
        private static Task<T> Run<T>(Func<T> call, CancellationToken cancellationToken, IAuthRequestNotifyProgress notifyProgress) {
            var dispatcher = new AuthProgressDispatcher(cancellationToken, notifyProgress);
            return Task.Run(() => {
                dispatcher.StartProgressStep(0);
                T result;
                try {
                    result = call();
                }
                catch (Exception ex) when (!(ex is OperationCanceledException)) {
                    dispatcher.StopProgressStep(0, ProgressStepStatus.Failed);
                    throw;
                }
                // A call that took 300 ms makes the step wait about another 700 ms before
                // Succeeded is reported.
                dispatcher.EnsureProgressStepDuration(minimumStepDuration);
                dispatcher.StopProgressStep(0, ProgressStepStatus.Succeeded);
                return result;
            }, cancellationToken);
        }
    }
}
