/*
 * Carries a license authorization failure as a result code plus a finer detail, with a message
 * built from them unless the caller supplies a non-empty one. Every constructor sets both fields:
 * an omitted code becomes Failed and an omitted detail becomes Unknown. The message text comes
 * from AuthMessageHelpers and is chosen in the base-constructor call, before any field is
 * assigned.
 */
using System;

namespace ObdaRa.Shared.License.Authorization.Data
{
	class AuthException : ApplicationException
	{
		readonly AuthResultCode resultCode;
		readonly AuthResultDetail resultDetail;

		public AuthException()
			: base(MessageFromCode(AuthResultCode.Failed))
		{
			resultCode = AuthResultCode.Failed;
			resultDetail = AuthResultDetail.Unknown;
		}

		public AuthException(AuthResultCode code)
			: base(MessageFromCode(code))
		{
			resultCode = code;
			resultDetail = AuthResultDetail.Unknown;
		}

		public AuthException(AuthResultDetail detail)
			: base(MessageFromDetail(detail))
		{
			resultCode = AuthResultCode.Failed;
			resultDetail = detail;
		}

		public AuthException(AuthResultCode code, AuthResultDetail detail)
			: base(MessageFromCodeAndDetail(code, detail))
		{
			resultCode = code;
			resultDetail = detail;
		}

		/// <summary>
		/// A null or empty message falls back to the text for Failed, so this constructor never
		/// yields a blank message.
		/// </summary>
		public AuthException(string message)
			: base(MessageFromCode(AuthResultCode.Failed, message))
		{
			resultCode = AuthResultCode.Failed;
			resultDetail = AuthResultDetail.Unknown;
		}

		public AuthException(AuthResultCode code, string message)
			: base(MessageFromCode(code, message))
		{
			resultCode = code;
			resultDetail = AuthResultDetail.Unknown;
		}

		public AuthException(AuthResultCode code, AuthResultDetail detail, string message)
			: base(MessageFromCodeAndDetail(code, detail, message))
		{
			resultCode = code;
			resultDetail = detail;
		}

		/// <summary>
		/// The inner exception is kept for the cause chain, but the message still comes only from
		/// the code and not from the inner exception's text.
		/// </summary>
		public AuthException(AuthResultCode code, Exception innerException)
			: base(MessageFromCode(code), innerException)
		{
			resultCode = code;
			resultDetail = AuthResultDetail.Unknown;
		}

		public AuthException(AuthResultCode code, AuthResultDetail detail, Exception innerException)
			: base(MessageFromCodeAndDetail(code, detail), innerException)
		{
			resultCode = code;
			resultDetail = detail;
		}

		static string MessageFromCode(AuthResultCode code)
		{
			return AuthMessageHelpers.MessageFromCode(code);
		}

		/// <summary>
		/// A detail given alone is worded under Failed, which matches the code that the detail-only
		/// constructor stores.
		/// </summary>
		static string MessageFromDetail(AuthResultDetail detail)
		{
			return AuthMessageHelpers.MessageFromCodeAndDetail(AuthResultCode.Failed, detail);
		}

		static string MessageFromCodeAndDetail(AuthResultCode code, AuthResultDetail detail)
		{
			return AuthMessageHelpers.MessageFromCodeAndDetail(code, detail);
		}

		/// <summary>
		/// Caller text wins when it has at least one character; whitespace counts as text here,
		/// because only null and empty fall back.
		/// </summary>
		static string MessageFromCode(AuthResultCode code, string message)
		{
			if (!string.IsNullOrEmpty(message))
			{
				return message;
			}

			return AuthMessageHelpers.MessageFromCode(code);
		}

		static string MessageFromCodeAndDetail(AuthResultCode code, AuthResultDetail detail, string message)
		{
			if (!string.IsNullOrEmpty(message))
			{
				return message;
			}

			return AuthMessageHelpers.MessageFromCodeAndDetail(code, detail);
		}

		public AuthResultCode ResultCode { get { return resultCode; } }
		public AuthResultDetail ResultDetail { get { return resultDetail; } }
	}
}
