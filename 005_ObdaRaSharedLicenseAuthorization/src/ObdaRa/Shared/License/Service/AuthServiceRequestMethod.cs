/*
 * The four licence service requests; AsXml sends the member name as the Method attribute.
 */
namespace ObdaRa.Shared.License.Service
{
	public enum AuthServiceRequestMethod
	{
		CheckLicense,
		ReturnLicense,
		GetTicket,
		ReturnTicket
	}
}
