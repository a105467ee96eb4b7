/*
 * The application's document database. Db is the one CoachDatabase of the program: it is opened on
 * the file of the options (CoachOpt.DbFile) at start-up, or on a file the user picks, and serves
 * as the default connection and provider of SqlQuery. CreateAndAppendParam adds a positional
 * parameter to a command of that database.
 */
using System;
using System.Data.Common;

namespace ObdaRa.Coach.Database
{
	public static class AppDatabase
	{
		private static CoachDatabase db = new CoachDatabase();

		/// <summary>
		/// The database of the program; it converts to its connection and to its provider factory.
		/// </summary>
		public static CoachDatabase Db
		{
			get { return db; }
		}

		/// <summary>
		/// Creates a parameter with the name and value (null becomes DBNull), appends it to the
		/// command and returns it. The SQL uses positional ? markers, so the order of the calls is
		/// the order of the markers.
		/// </summary>
		public static DbParameter CreateAndAppendParam(DbCommand command, string name, object value)
		{
			DbParameter param = command.CreateParameter();
			param.ParameterName = name;
			param.Value = (value != null) ? value : DBNull.Value;
			command.Parameters.Add(param);
			return param;
		}
	}
}
