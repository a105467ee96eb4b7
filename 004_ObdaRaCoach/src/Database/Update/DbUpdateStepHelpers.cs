/*
 * Builds the SQL text shared by the update steps. The symcoll insert is run through
 * DbUpdateStep.ExecuteSQL as plain text, so every value is written as a literal: strings in single
 * quotes with inner quotes doubled, a null string as NULL, numbers in invariant form and the flag
 * as 0 or 1. The import flag and the other columns are left to their defaults.
 */
using System.Globalization;
using System.Text;

namespace ObdaRa.Coach.Database.Update
{
	public static class DbUpdateStepHelpers
	{
		/// <summary>
		/// Example: (4, "DefV2", null, 1, "SymColl_DefV2.zip", true) gives
		/// INSERT INTO symcoll (id_symcoll, code_symcoll, sport, location_symcoll, filename, active)
		/// VALUES (4, 'DefV2', NULL, 1, 'SymColl_DefV2.zip', 1).
		/// </summary>
		public static string GenerateInsertSymCollCommand(int idSymColl, string codeSymColl,
			string sport, int location, string fileName, bool active)
		{
			StringBuilder sql = new StringBuilder();
			sql.Append("INSERT INTO symcoll (id_symcoll, code_symcoll, sport, location_symcoll, filename, active) VALUES (");
			sql.Append(idSymColl.ToString(CultureInfo.InvariantCulture)).Append(", ");
			sql.Append(SqlString(codeSymColl)).Append(", ");
			sql.Append(SqlString(sport)).Append(", ");
			sql.Append(location.ToString(CultureInfo.InvariantCulture)).Append(", ");
			sql.Append(SqlString(fileName)).Append(", ");
			sql.Append(active ? "1" : "0");
			sql.Append(")");
			return sql.ToString();
		}

		private static string SqlString(string value)
		{
			if (value == null)
			{
				return "NULL";
			}
			return "'" + value.Replace("'", "''") + "'";
		}
	}
}
