/*
 * Translates between expiry states and authorization result codes through one two-entry table, so
 * both directions stay consistent. Unmatched input yields the target enum's zero value through
 * FirstOrDefault; for example, any code other than Expired or CorruptedSysDate maps to
 * ExpiryStatus 0.
 */
using System;
using System.Linq;

namespace ObdaRa.Shared.License.Authorization.Data
{
	static class AuthStatusHelpers
	{
		static readonly Tuple<ExpiryStatus, AuthResultCode>[] expiryResultMap = new[]
		{
			Tuple.Create(ExpiryStatus.Expired, AuthResultCode.Expired),
			Tuple.Create(ExpiryStatus.CorruptedSysDate, AuthResultCode.CorruptedSysDate),
		};

		public static AuthResultCode ResultCodeFromExpiryStatus(ExpiryStatus expiryStatus)
		{
			return expiryResultMap.
				Where(m => m.Item1 == expiryStatus).
				Select(m => m.Item2).
				FirstOrDefault();
		}

		public static ExpiryStatus ExpiryStatusFromResultCode(AuthResultCode resultCode)
		{
			return expiryResultMap.
				Where(m => m.Item2 == resultCode).
				Select(m => m.Item1).
				FirstOrDefault();
		}
	}
}
