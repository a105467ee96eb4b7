/*
 * The licence service's answer, read from
 * <AuthServiceResponse Status="Success|Refused"><ActivationCode/><Message/></AuthServiceResponse>.
 * A success of CheckLicense or GetTicket carries the activation code; a refusal carries the
 * server's message for the user. A missing or unknown status counts as a refusal.
 */
using System;
using System.Xml.Linq;

namespace ObdaRa.Shared.License.Service
{
	public class AuthServiceResponse
	{
		public AuthServiceResponse(XDocument xml)
		{
			XElement root = xml.Root;
			AuthServiceResponseStatus status;
			if (root != null && root.Name == "AuthServiceResponse" && Enum.TryParse((string)root.Attribute("Status"), out status))
				Status = status;
			else
				Status = AuthServiceResponseStatus.Refused;

			if (root != null)
			{
				ActivationCode = (string)root.Element("ActivationCode");
				Message = (string)root.Element("Message");
			}
		}

		public AuthServiceResponseStatus Status { get; private set; }
		public string ActivationCode { get; private set; }
		public string Message { get; private set; }

		public bool Succeeded { get { return Status == AuthServiceResponseStatus.Success; } }
	}
}
