using System;
using System.Threading;
using System.Threading.Tasks;
using ObdaRa.Shared.License.Service;

namespace ObdaRa.Shared.License.Authorization.Contract
{
	/// <summary>
	/// Runs the calls to the licence and registration servers off the calling thread. Each call is
	/// one progress step (index 0) reported to the given callback on the calling thread's
	/// synchronization context.
	/// </summary>
	internal interface IAuthCommunicationService
	{
		Task<AuthServiceResponse> SendServiceRequest(AuthServiceRequestMethod method, AuthServiceRequest request, CancellationToken cancellationToken, IAuthRequestNotifyProgress notifyProgress);
		Task<AuthRegisterResponse> Register(AuthRegisterRequest request, CancellationToken cancellationToken, IAuthRequestNotifyProgress notifyProgress);
		Task<AuthRegisterResponse> CheckConfirmation(Guid registrationToken, CancellationToken cancellationToken, IAuthRequestNotifyProgress notifyProgress);
	}
}
