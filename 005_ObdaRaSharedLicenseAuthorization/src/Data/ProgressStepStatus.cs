/*
 * State of one progress step as SetProgressStep receives it.
 */
namespace ObdaRa.Shared.License.Authorization.Data
{
	internal enum ProgressStepStatus
	{
		Initialized,
		Active,
		Succeeded,
		Failed
	}
}
