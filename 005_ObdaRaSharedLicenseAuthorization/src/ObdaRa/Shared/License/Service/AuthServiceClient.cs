/*
 * Client for the license service. Each of the four operations validates the request, and then
 * SendRequest serialises it to XML for the chosen method, encrypts it with a shared password,
 * posts it as a single form field, and decrypts and parses the reply. Validation also fills in a
 * missing app version and language on the request object itself, so the caller's instance changes.
 * Ticket operations additionally require a user name.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Xml.Linq;

namespace ObdaRa.Shared.License.Service
{
	public static class AuthServiceClient
	{
		const string cryptPassword = "CRYPT_PASSWORD_PLACEHOLDER";
		const string postParameterForData = "REST-Data";

		static string authServiceAddress = ObdaRa.Shared.License.Authorization.Properties.Settings.Default.AuthServiceAddress;
		public static String AuthServiceAddress { get { return authServiceAddress; } set { authServiceAddress = value; } }

		public static AuthServiceResponse CheckLicense(AuthServiceRequest request)
		{
			CheckInput(request);

			return SendRequest(AuthServiceRequestMethod.CheckLicense, request);
		}

		public static AuthServiceResponse ReturnLicense(AuthServiceRequest request)
		{
			CheckInput(request);

			return SendRequest(AuthServiceRequestMethod.ReturnLicense, request);
		}

		public static AuthServiceResponse GetTicket(AuthServiceRequest request)
		{
			CheckInputForTicket(request);

			return SendRequest(AuthServiceRequestMethod.GetTicket, request);
		}

		public static AuthServiceResponse ReturnTicket(AuthServiceRequest request)
		{
			CheckInputForTicket(request);

			return SendRequest(AuthServiceRequestMethod.ReturnTicket, request);
		}

		static void CheckInput(AuthServiceRequest request)
		{
			// Parameter Check
			if (request == null)
			{
				throw new ArgumentNullException("request");
			}
			if (string.IsNullOrWhiteSpace(request.ProductKey))
			{
				throw new ArgumentNullException("ProductKey");
			}
			// A dongle number of zero means no dongle, and then a hardware code is required; any
			// non-zero number makes the hardware code optional.
			if (request.DongleNumber == 0 && string.IsNullOrWhiteSpace(request.HardwareCode))
			{
				throw new ArgumentNullException("HardwareCode");
			}

			if (request.AppVersion == null)
			{
				request.AppVersion = GetAppVersion();
			}
            // Language defaults to the current UI culture name, for example de-DE.
            if (string.IsNullOrWhiteSpace(request.Language))
            {
                request.Language = CultureInfo.CurrentUICulture.Name;
            }
		}

		static void CheckInputForTicket(AuthServiceRequest request)
		{
			CheckInput(request);
			
			if (string.IsNullOrWhiteSpace(request.UserName))
			{
				throw new ArgumentNullException("UserName");
			}
		}

		static Version GetAppVersion()
		{
			// GetEntryAssembly can return null, for example when called from unmanaged code; this
			// library's own assembly version is used then.
			var assembly = Assembly.GetEntryAssembly() ?? typeof(AuthServiceClient).Assembly;
			return assembly.GetName().Version;
		}

		static AuthServiceResponse SendRequest(AuthServiceRequestMethod method, AuthServiceRequest request)
		{
			var authDoc = request.AsXml(method);

			var sb = new StringBuilder();
			using (var wt = new StringWriter(sb))
			{
				authDoc.Save(wt);
			}

			// The server must decrypt with the same password and key derivation, and must reply
			// encrypted the same way, or Decrypt below fails.
			string encRequest = EncDecHelper.Encrypt(sb.ToString(), cryptPassword);

			var data = new NameValueCollection();
			data.Add(postParameterForData, encRequest);

			var wc = new WebClient();
			// Network and HTTP errors surface as WebException; nothing in this class catches them.
			byte[] bytes = wc.UploadValues(AuthServiceAddress, "POST", data);

			string encResult = Encoding.UTF8.GetString(bytes);

			string text = EncDecHelper.Decrypt(encResult, cryptPassword);
			var xmlResponse = XDocument.Parse(text);

			var response = new AuthServiceResponse(xmlResponse);
			return response;
		}
	}
}
