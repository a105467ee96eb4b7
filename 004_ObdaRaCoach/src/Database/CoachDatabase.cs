/*
 * Holds the open connection to a document database file and the provider factory it came from. A
 * file ending in .s3db is opened through the SQLite provider, any other file through Jet OLE DB,
 * as DbUpdater does. Before the connection is opened the file is checked and, if it has an older
 * version, upgraded by DbUpdater; a missing file is reported and not created. The connection stays
 * open until another file is opened. Opening another file keeps the current one when the new one
 * cannot be opened.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Windows.Forms;

using ObdaRa.Coach.Database.Update;
using ObdaRa.Coach.Options;
using ObdaRa.Shared.Tools;
using ObdaRa.Shared.Tools.ErrorHandling;

namespace ObdaRa.Coach.Database
{
	public class CoachDatabase
	{
		private DbProviderFactory provider;
		private DbConnection cnx;

		internal CoachDatabase()
		{
		}

		/// <summary>
		/// Opens the database file of the options. Returns false, after telling the user, when the
		/// file is missing, is no database of this program, cannot be upgraded or cannot be opened.
		/// </summary>
		public bool Open()
		{
			return OpenFile(CoachOpt.DbFile);
		}

		/// <summary>
		/// Lets the user pick a database file and opens it. On success the file becomes the
		/// database of the options; otherwise the current database stays open.
		/// </summary>
		public bool OpenPrompt()
		{
			string fileName = CoachOpt.DbFile;
			if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
			{
				fileName = CoachOpt.DbFileDef;
			}

			using (OpenFileDialog dlg = new OpenFileDialog())
			{
				dlg.Filter = "*.s3db|*.s3db|*.mdb|*.mdb|" + ResMgr.GetString("UI_Filter_All");
				dlg.CheckFileExists = true;
				if (!string.IsNullOrEmpty(fileName))
				{
					dlg.InitialDirectory = Path.GetDirectoryName(fileName);
					dlg.FileName = Path.GetFileName(fileName);
				}
				if (dlg.ShowDialog(Form.ActiveForm) != DialogResult.OK)
				{
					return false;
				}
				fileName = dlg.FileName;
			}

			if (!OpenFile(fileName))
			{
				return false;
			}
			CoachOpt.DbFile = fileName;
			return true;
		}

		/// <summary>
		/// True while a connection is open.
		/// </summary>
		public bool IsOpen()
		{
			return (cnx != null) && (cnx.State == ConnectionState.Open);
		}

		/// <summary>
		/// A command on the open connection.
		/// </summary>
		public DbCommand CreateCommand()
		{
			DbCommand command = provider.CreateCommand();
			command.Connection = cnx;
			return command;
		}

		public DbDataAdapter CreateDataAdapter()
		{
			return provider.CreateDataAdapter();
		}

		public static implicit operator DbConnection(CoachDatabase db)
		{
			return db.cnx;
		}

		public static implicit operator DbProviderFactory(CoachDatabase db)
		{
			return db.provider;
		}

		/// <summary>
		/// Checks and upgrades the file, then opens it and makes it the current database; the
		/// connection of the previous one is closed only then.
		/// </summary>
		private bool OpenFile(string fileName)
		{
			try
			{
				if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
				{
					MsgBox.Show(ResMgr.GetString("Messages_Db_UpdateWrongDatabase", fileName), MessageBoxIcon.Warning);
					return false;
				}

				// DbUpdater works on its own connection and closes it again.
				DbUpdater updater = new DbUpdater(fileName);
				if (!updater.CheckUpdate())
				{
					return false;
				}

				DbProviderFactory newProvider;
				DbConnectionStringBuilder cnxString;
				if (fileName.ToLower().EndsWith(".s3db"))
				{
					newProvider = DbProviderFactories.GetFactory("System.Data.SQLite");
					cnxString = newProvider.CreateConnectionStringBuilder();
				}
				else
				{
					newProvider = DbProviderFactories.GetFactory("System.Data.OleDb");
					cnxString = newProvider.CreateConnectionStringBuilder();
					cnxString["Provider"] = "Microsoft.Jet.OLEDB.4.0";
				}
				cnxString["Data Source"] = fileName;

				DbConnection newCnx = newProvider.CreateConnection();
				newCnx.ConnectionString = cnxString.ConnectionString;
				newCnx.Open();

				if (cnx != null)
				{
					cnx.Close();
				}
				provider = newProvider;
				cnx = newCnx;
				return true;
			}
			catch (Exception ex)
			{
				ErrorHandler.ReportError(ex);
				return false;
			}
		}
	}
}
