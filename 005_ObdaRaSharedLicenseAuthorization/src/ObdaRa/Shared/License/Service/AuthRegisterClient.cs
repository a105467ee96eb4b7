/*
 * Talks to the registration web service through form-encoded POSTs. Register submits the request's
 * fields and receives a token, and CheckConfirmation later sends that token back to learn whether,
 * and when, the registration was confirmed. Recognised server errors arrive as a custom header on
 * a failed response and become error responses, while any other failure is rethrown. Both endpoint
 * addresses start from application settings and can be replaced through the static properties,
 * which changes them for every later call.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;

namespace ObdaRa.Shared.License.Service
{
	public static class AuthRegisterClient
	{
		static string authRegisterAddress = ObdaRa.Shared.License.Authorization.Properties.Settings.Default.AuthRegisterAddress;
		static string authCheckConfirmationAddress = ObdaRa.Shared.License.Authorization.Properties.Settings.Default.AuthCheckConfirmationAddress;

		public static string AuthRegisterAddress { get { return authRegisterAddress; } set { authRegisterAddress = value; } }
		public static string AuthCheckConfirmationAddress { get { return authCheckConfirmationAddress; } set { authCheckConfirmationAddress = value; } }

		/// <summary>
		/// The response body must be token text that Guid can parse; any other text throws
		/// FormatException.
		/// </summary>
		public static AuthRegisterResponse Register(AuthRegisterRequest request)
		{
			NameValueCollection data = new NameValueCollection();
			request.CollectPostData(data);

			WebClient wc = new WebClient();
			byte[] bytes = null;
			try
			{
				bytes = wc.UploadValues(AuthRegisterAddress, "POST", data);
			}
			catch (WebException ex)
			{
				// A failure with no response, such as no connection, has no header and falls
				// through to the rethrow.
				string fensalixError = ex.Response != null ? ex.Response.Headers[fensalixErrorHeader] : null;
				if (fensalixError != null)
				{
					// The mail check matches a prefix, while the duplicate check matches anywhere
					// in the header value; a header that matches neither is rethrown.
					if (fensalixError.StartsWith(fensalixErrorMailError))
					{
						return AuthRegisterResponse.CreateErrorResponse(AuthRegisterResponseStatus.InvalidMailAddress);
					}
					if (fensalixError.Contains(fensalixErrorAlreadyRegistered))
					{
						return AuthRegisterResponse.CreateErrorResponse(AuthRegisterResponseStatus.AlreadyRegistered);
					}
				}
				// A throw without an operand keeps the original stack trace.
				throw;
			}
			
			string sToken = Encoding.UTF8.GetString(bytes);
			Guid token = new Guid(sToken);

			var authResponse = AuthRegisterResponse.CreateRegisterResponse(token);
			return authResponse;
		}

		public static AuthRegisterResponse CheckConfirmation(Guid registrationToken)
		{
			NameValueCollection data = new NameValueCollection();
			// The D format writes 32 hex digits in hyphen-separated groups.
			data.Add("key", registrationToken.ToString("D"));

			WebClient wc = new WebClient();
			byte[] bytes = null;
			try
			{
				bytes = wc.UploadValues(AuthCheckConfirmationAddress, "POST", data);
			}
			catch (WebException ex)
			{
				string fensalixError = ex.Response != null ? ex.Response.Headers[fensalixErrorHeader] : null;
				if (fensalixError != null)
				{
					if (fensalixError.StartsWith(fensalixErrorInvalidKey))
					{
						return AuthRegisterResponse.CreateErrorResponse(AuthRegisterResponseStatus.InvalidRegistrationToken);
					}
				}
				throw;
			}

			string sTimestamp = Encoding.UTF8.GetString(bytes);
			// An empty body means the token is known but not yet confirmed.
			if (string.IsNullOrEmpty(sTimestamp))
			{
				return AuthRegisterResponse.CreateErrorResponse(AuthRegisterResponseStatus.RegistrationNotConfirmed);
			}
			// Any text that does not follow exactly this pattern throws FormatException.
			DateTime timestamp = DateTime.ParseExact(sTimestamp, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

			var authResponse = AuthRegisterResponse.CreateConfirmationResponse(timestamp);
			return authResponse;
		}

		const string fensalixErrorHeader = "FENSALIX-Error";
		const string fensalixErrorMailError = "Mail-Error";
		const string fensalixErrorAlreadyRegistered = "1062";
		const string fensalixErrorInvalidKey = "No Key";
	}
}
