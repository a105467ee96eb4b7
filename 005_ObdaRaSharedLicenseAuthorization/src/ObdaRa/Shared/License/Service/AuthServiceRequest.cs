/*
 * A request to the licence service. AsXml writes it as
 * <AuthServiceRequest Method="..."><ProductKey/><HardwareCode/><DongleNumber/><UserName/>
 * <AppVersion/><Language/></AuthServiceRequest>; entries without a value are left out.
 */
using System;
using System.Xml.Linq;

namespace ObdaRa.Shared.License.Service
{
	public class AuthServiceRequest
	{
		public string ProductKey { get; set; }
		public string HardwareCode { get; set; }
		/// <summary>
		/// Zero means no dongle: AsXml then leaves the DongleNumber element out entirely.
		/// </summary>
		public ushort DongleNumber { get; set; }
		public string UserName { get; set; }
		public Version AppVersion { get; set; }
		public string Language { get; set; }

		/// <summary>
		/// Builds a new document from the current property values on every call; elements always
		/// appear in the order of the calls below, each only when it has text.
		/// </summary>
		public XDocument AsXml(AuthServiceRequestMethod method)
		{
			var root = new XElement("AuthServiceRequest", new XAttribute("Method", method.ToString()));
			AddElement(root, "ProductKey", ProductKey);
			AddElement(root, "HardwareCode", HardwareCode);
			if (DongleNumber != 0)
				AddElement(root, "DongleNumber", DongleNumber.ToString());
			AddElement(root, "UserName", UserName);
			// A null version becomes null text, which AddElement skips.
			AddElement(root, "AppVersion", (AppVersion != null) ? AppVersion.ToString() : null);
			AddElement(root, "Language", Language);

			return new XDocument(root);
		}

		/// <summary>
		/// Null and empty both add nothing, so no element is ever written with empty content.
		/// </summary>
		static void AddElement(XElement root, string name, string value)
		{
			if (!string.IsNullOrEmpty(value))
				root.Add(new XElement(name, value));
		}
	}
}
