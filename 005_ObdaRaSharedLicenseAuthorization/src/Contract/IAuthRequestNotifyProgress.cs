/*
 * Receives a running request's progress: each step's status by index, and a nullable percentage.
 */
using ObdaRa.Shared.License.Authorization.Data;

namespace ObdaRa.Shared.License.Authorization.Contract
{
	internal interface IAuthRequestNotifyProgress
	{
		void SetProgressStep(int stepIndex, ProgressStepStatus status);
		void NotifyProgress(int? percentage);
	}
}
