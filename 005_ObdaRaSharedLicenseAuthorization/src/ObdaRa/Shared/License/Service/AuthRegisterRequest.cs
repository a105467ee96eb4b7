/*
 * The registration form sent to the registration server, one POST field per entry. Empty entries
 * are sent as empty fields.
 */
using System.Collections.Specialized;

namespace ObdaRa.Shared.License.Service
{
	public class AuthRegisterRequest
	{
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string Company { get; set; }
		public string Department { get; set; }
		public string City { get; set; }
		public string Country { get; set; }
		public string EMail { get; set; }
		public string Notes { get; set; }
		/// <summary>
		/// Sent as decimal text, so an unset value still goes out as "0", not as an empty field.
		/// </summary>
		public ushort IdProduct { get; set; }
		public string Language { get; set; }

		/// <summary>
		/// Each entry is added with Add, which appends to any value already under that key, so
		/// calling it twice or on a filled collection gives keys two values joined by commas.
		/// </summary>
		public void CollectPostData(NameValueCollection data)
		{
			data.Add("firstname", FirstName ?? string.Empty);
			data.Add("lastname", LastName ?? string.Empty);
			data.Add("company", Company ?? string.Empty);
			data.Add("department", Department ?? string.Empty);
			data.Add("city", City ?? string.Empty);
			data.Add("country", Country ?? string.Empty);
			data.Add("email", EMail ?? string.Empty);
			data.Add("notes", Notes ?? string.Empty);
			data.Add("product", IdProduct.ToString());
			data.Add("language", Language ?? string.Empty);
		}
	}
}
