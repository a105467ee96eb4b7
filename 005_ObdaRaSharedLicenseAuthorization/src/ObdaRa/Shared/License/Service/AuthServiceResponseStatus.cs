/*
 * Names parsed from the Status attribute; renaming one changes what the parsing accepts.
 */
namespace ObdaRa.Shared.License.Service
{
	public enum AuthServiceResponseStatus
	{
		Success,
		Refused
	}
}
