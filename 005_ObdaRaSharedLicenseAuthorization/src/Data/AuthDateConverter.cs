using System;

namespace ObdaRa.Shared.License.Authorization.Data
{
	/// <summary>
	/// Converts between dates and the 13-bit day numbers that activation codes and dongles carry.
	/// Day 0 stands for "no end date"; day 1 is the first day after the epoch, so 8191 days reach
	/// into 2042.
	/// </summary>
	internal static class AuthDateConverter
	{
		private const ushort maxDays = 0x1FFF;
		private static readonly DateTime epoch = new DateTime(2020, 1, 1);

		public static DateTime? ConvertDays(ushort days)
		{
			days &= maxDays;
			if (days == 0)
				return null;

			return epoch.AddDays(days);
		}

		/// <summary>
		/// Only the date part counts. A date on or before the epoch becomes day 1, a date beyond
		/// the range the last day, so a set end date never turns into "no end date".
		/// </summary>
		public static ushort ConvertDateTime(DateTime? date)
		{
			if (date == null)
				return 0;

			int days = (int)(date.Value.Date - epoch).TotalDays;
			if (days < 1)
				days = 1;
			else if (days > maxDays)
				days = maxDays;

			return (ushort)days;
		}
	}
}
