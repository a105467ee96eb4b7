/*
 * Design-time communication service: no server is reached at design time, so every call throws
 * NotSupportedException.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ObdaRa.Shared.License.Authorization.Contract;
using ObdaRa.Shared.License.Service;

namespace ObdaRa.Shared.License.Authorization.Frontend.Design
{
    /// <summary>
    /// Stands in for the communication service in design mode; the cancellation token and progress
    /// sink are never read, so no progress step is reported and nothing waits on the token.
    /// </summary>
    internal class AuthCommunicationServiceDesign : IAuthCommunicationService
    {
        /// <summary>
        /// The exception is thrown by the call itself, not stored in a returned task, so it
        /// surfaces before any await, and a try around the call or its await catches it either way.
        /// </summary>
        public Task<AuthServiceResponse> SendServiceRequest(AuthServiceRequestMethod method, AuthServiceRequest request, CancellationToken cancellationToken, IAuthRequestNotifyProgress notifyProgress)
        { throw new NotSupportedException(); }

        public Task<AuthRegisterResponse> Register(AuthRegisterRequest request, CancellationToken cancellationToken, IAuthRequestNotifyProgress notifyProgress)
        { throw new NotSupportedException(); }

        public Task<AuthRegisterResponse> CheckConfirmation(Guid registrationToken, CancellationToken cancellationToken, IAuthRequestNotifyProgress notifyProgress)
        { throw new NotSupportedException(); }
    }
}
