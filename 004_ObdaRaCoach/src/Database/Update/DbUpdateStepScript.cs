/*
 * Runs the update script whose name is built from DbVersion through ExecuteResScript; version 12,
 * for example, gives v12.sql.
 */
using System.Data.Common;
using System.Security.Cryptography;

namespace ObdaRa.Coach.Database.Update
{
	/// <summary>
	/// Update Database Middle Step from an
	/// SQL script file contained in the assembly
	/// manifest.
	/// </summary>
	public class DbUpdateStepScript : DbUpdateStep
	{
		public DbUpdateStepScript(int version)
			: base(version)
		{
		}

		protected override void OnPerformUpdate()
		{
			string scriptName = string.Format("v{0:D}.sql", DbVersion);
			ExecuteResScript(scriptName);
		}
	}
}
