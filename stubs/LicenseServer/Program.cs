/*
 * Stand-in for the licence vendor's servers on this machine: an HTTP server on 127.0.0.1 (by
 * default http://127.0.0.1:8747/lic/, the address 005's settings point at) that refuses every
 * request in the form the 005 clients read:
 * - AuthService.php (activation, return, tickets): an encrypted AuthServiceResponse with status
 *   Refused and no activation code;
 * - demo/register_demo_contact.php: HTTP 403 with "FENSALIX-Error: Mail-Error" (the address is
 *   not accepted);
 * - demo/check_demo_contact.php: HTTP 403 with "FENSALIX-Error: No Key" (unknown registration);
 * - anything else, such as the manual activation page: HTTP 404.
 * Usage: LicenseServer [prefix]; under Mono: mono LicenseServer.exe. Ctrl+C ends it.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using ObdaRa.Shared.License.Service;

namespace LicenseServer
{
	static class Program
	{
		const string defaultPrefix = "http://127.0.0.1:8747/lic/";

		// The password of the service envelope; it must equal the one of AuthServiceClient.
		const string cryptPassword = "CRYPT_PASSWORD_PLACEHOLDER";

		const string refusal =
			"<AuthServiceResponse Status=\"Refused\"><Message>This licence server is a stand-in and refuses every request.</Message></AuthServiceResponse>";

		static void Main(string[] args)
		{
			string prefix = (args.Length > 0) ? args[0] : defaultPrefix;

			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(prefix);
			listener.Start();
			Console.WriteLine("Licence server stand-in on {0}: every request is refused.", prefix);

			for (;;)
			{
				HttpListenerContext context = listener.GetContext();
				try
				{
					Handle(context);
				}
				catch (Exception ex)
				{
					Console.Error.WriteLine(ex.Message);
				}
			}
		}

		static void Handle(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
				reader.ReadToEnd();

			string path = request.Url.AbsolutePath;
			Console.WriteLine("{0} {1}: refused", request.HttpMethod, path);

			HttpListenerResponse response = context.Response;
			if (path.EndsWith("/AuthService.php", StringComparison.OrdinalIgnoreCase))
			{
				Reply(response, 200, EncDecHelper.Encrypt(refusal, cryptPassword));
			}
			else if (path.EndsWith("/register_demo_contact.php", StringComparison.OrdinalIgnoreCase))
			{
				response.Headers.Add("FENSALIX-Error", "Mail-Error");
				Reply(response, 403, "Refused");
			}
			else if (path.EndsWith("/check_demo_contact.php", StringComparison.OrdinalIgnoreCase))
			{
				response.Headers.Add("FENSALIX-Error", "No Key");
				Reply(response, 403, "Refused");
			}
			else
			{
				Reply(response, 404, "Refused");
			}
		}

		static void Reply(HttpListenerResponse response, int statusCode, string body)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			response.StatusCode = statusCode;
			response.ContentType = "text/plain; charset=utf-8";
			response.ContentLength64 = bytes.Length;
			response.OutputStream.Write(bytes, 0, bytes.Length);
			response.Close();
		}
	}
}
