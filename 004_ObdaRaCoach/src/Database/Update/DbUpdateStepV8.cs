/*
 * Upgrade step that passes 8 to its base step and inserts one golf symbol collection row into the
 * symcoll table. The new row's id is one above the current highest id_symcoll. The command text is
 * built by a shared helper and then run through ExecuteSQL.
 */
using System;
using System.Windows.Forms;

using C1.C1Zip;



using ObdaRa.Coach.Properties;
using ObdaRa.Shared.Tools;

namespace ObdaRa.Coach.Database.Update
{
	/// <summary>
	/// Adds the golf symbol collection
	/// </summary>
	public class DbUpdateStepV8 : DbUpdateStep
	{
		/// <summary>
		/// DbUpdateStepV8 Constructor
		/// </summary>
		public DbUpdateStepV8()
			: base(8)
		{
		}

		/// <summary>
		/// OnPerformUpdate
		/// </summary>
		protected override void OnPerformUpdate()
		{
			// Stays 0 when the table has no rows, so the first inserted id is 1.
			int idSymCollMax = 0;

			string sqlMaxId = "SELECT MAX(id_symcoll) FROM symcoll";

			object MaxValue = Query.ExecuteScalar(sqlMaxId);
			// MAX over an empty table yields SQL NULL, which arrives as DBNull.Value, so both null
			// and DBNull leave the default of 0 in place.
			if (MaxValue != null && MaxValue != DBNull.Value)
			{
				// For example, a stored maximum of 7 gives 7 here, and the pre-increment in the
				// insert call below then uses 8.
				idSymCollMax = Convert.ToInt32(MaxValue);
			}

			//Do Insert
			InsertSymColl(++idSymCollMax, "DefV2_Sport_Golf", "Golf", 1, @"SymColl_DefV2_Golf.zip", false);
		}

		/// <summary>
		/// Hands every value unchanged to DbUpdateStepHelpers to build the INSERT text, then
		/// executes that text as a single statement.
		/// </summary>
		private void InsertSymColl(int idSymColl, string codeSymColl, string sport, int location, string fileName, bool active)
		{
			string insertSymCollCommand = DbUpdateStepHelpers.GenerateInsertSymCollCommand(idSymColl, codeSymColl, sport, location, fileName, active);
			ExecuteSQL(insertSymCollCommand);
		}

	}
}
