/*
 * Compares the version number stored in a database file with the version this program expects, and
 * upgrades older files one step at a time. CheckUpdate opens the connection and classifies the
 * stored version. It warns and returns false for a file without a version or a newer one;
 * otherwise it shows FormDbUpdate, which receives this updater. The connection is closed in every
 * case. PerformUpdate first copies the file to a backup named after its old version, and copies
 * the backup back over the file if any step throws.
 */
using System;
using System.IO;
using System.Data.Common;

using ObdaRa.Shared.DBToolKits.OleDb;

namespace ObdaRa.Coach.Database.Update
{
	public class DbUpdater
	{
		private const int expectedVersion = 8;

		private string mdbFile;
		private string backupFile;
		private DbConnection cnx;
		private DbProviderFactory provider;
		private int currentVersion;
		private bool backupRestored;


		public DbUpdater(string mdbFile)
		{
			this.mdbFile = mdbFile;
		}

		/// <summary>
		/// Returns true when the versions already match or the update dialog closes with OK. The
		/// connection opened here stays open while the dialog is shown, which PerformUpdate needs
		/// because it works through cnx.
		/// </summary>
		public bool CheckUpdate()
		{
			Open();
			try
			{
				UpdateState state = GetUpdateState();
				if (state == UpdateState.CorrectVersion)
					return true;
				if (state == UpdateState.WrongDatabase)
				{
					ObdaRa.Shared.Tools.MsgBox.Show(
						ObdaRa.Shared.Tools.ResMgr.GetString("Messages_Db_UpdateWrongDatabase", mdbFile), 
						System.Windows.Forms.MessageBoxIcon.Warning);
					return false;
				}
				if (state == UpdateState.NoUpdatePossible)
				{
					ObdaRa.Shared.Tools.MsgBox.Show(
						ObdaRa.Shared.Tools.ResMgr.GetString("Messages_Db_UpdateWrongVersion", mdbFile, currentVersion, ExpectedVersion), 
						System.Windows.Forms.MessageBoxIcon.Warning);
					return false;
				}
				ObdaRa.Shared.Forms.CommonForms.AboutBox.HideSplashScreen();
				using (FormDbUpdate frm = new FormDbUpdate(this))
				{
					return (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK);
				}
			}
			finally
			{
				Close();
			}
		}

		private void Open()
		{
			// A .s3db extension, in any letter case, selects SQLite; every other file is opened as
			// a Jet database through OleDb.
			if (mdbFile.ToLower().EndsWith(".s3db"))
			{
				provider = DbProviderFactories.GetFactory("System.Data.SQLite");
				cnx = provider.CreateConnection();
				cnx.ConnectionString = string.Format(
					"Data Source={0};", mdbFile);
			}
			else
			{
				string sCnx = string.Format(
					"Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};", mdbFile);
				provider = DbProviderFactories.GetFactory("System.Data.OleDb");
				cnx = provider.CreateConnection();
				cnx.ConnectionString = sCnx;
			}
			cnx.Open();
		}

		private void Close()
		{
			if (cnx != null)
			{
				cnx.Close();
				cnx = null;
			}
		}

		private int ExpectedVersion
		{
			get { return expectedVersion; }
		}

		/// <summary>
		/// With 8 expected: 8 is correct; 0, meaning no SYSINFO table or no stored value, is the
		/// wrong database; 9 or more cannot be updated; anything else needs an update.
		/// </summary>
		private UpdateState GetUpdateState()
		{
			currentVersion = ReadVersion();
			if (currentVersion == ExpectedVersion)
				return UpdateState.CorrectVersion;
			if (currentVersion == 0)
				return UpdateState.WrongDatabase;
			if (currentVersion > ExpectedVersion)
				return UpdateState.NoUpdatePossible;
			return UpdateState.NeedsUpdate;
		}

		private int ReadVersion()
		{
			if (!TableExists("SYSINFO"))
				return 0;
			SqlQuery query = new SqlQuery(cnx, provider);
			object dbval = query.ExecuteScalar("SELECT val_int_sys FROM sysinfo WHERE id_sys=1");
			if (dbval == null || dbval == DBNull.Value)
				return 0;
			return Convert.ToInt32(dbval);
		}

		private bool TableExists(string tableName)
		{
			if (cnx is System.Data.OleDb.OleDbConnection)
			{
				System.Data.OleDb.OleDbConnection cnxOLEDB = (System.Data.OleDb.OleDbConnection)cnx;
				System.Data.DataTable dtTables = cnxOLEDB.GetOleDbSchemaTable(
					System.Data.OleDb.OleDbSchemaGuid.Tables, new object[] { null, null, tableName, "TABLE" }
				);
				return dtTables.Rows.Count > 0;
			}
			else
			{
				System.Data.DataTable dtTables = cnx.GetSchema("Tables", new string[] { "", "", tableName });
				return dtTables.Rows.Count > 0;
			}
		}

		public string BackupFileName
		{
			get
			{
				if (backupFile == null)
					backupFile = MakeBackupFileName(mdbFile);
				return backupFile;
			}
		}

		/// <summary>
		/// Example: coach.mdb at version 5 becomes coach_v5.mdb in the same folder. The name is
		/// cached on first use, so currentVersion must already be read by then.
		/// </summary>
		private string MakeBackupFileName(string mdbFileName)
		{
			string origName = Path.GetFileNameWithoutExtension(mdbFileName);
			string origVers = string.Format("_v{0:D}", currentVersion);
			string backupFileName = origName + origVers;
			backupFileName += Path.GetExtension(mdbFileName);
			backupFileName = Path.Combine(Path.GetDirectoryName(mdbFileName), backupFileName);
			return backupFileName;
		}

		private void MakeBackup()
		{
			backupRestored = false;
			// The connection is closed while the file is copied, and any earlier backup with the
			// same name is overwritten; it is reopened so the steps can run.
			cnx.Close();
			System.IO.File.Copy(this.mdbFile, this.BackupFileName, true);
			cnx.Open();
		}

		private void RestoreBackup()
		{
			cnx.Close();
			System.IO.File.Copy(this.BackupFileName, this.mdbFile, true);
			backupRestored = true;
		}

		public bool BackupRestored
		{ get { return backupRestored; } }

		public string MessageUpdateVersion
		{
			get
			{
				return ObdaRa.Shared.Tools.ResMgr.GetString("Messages_Db_UpdateVersion",
					mdbFile, currentVersion, ExpectedVersion);
			}
		}

		public string MessageUpdateNote
		{
			get
			{
				return ObdaRa.Shared.Tools.ResMgr.GetString("Messages_Db_UpdateNote");
			}
		}

		/// <summary>
		/// Runs every step from the version after the current one up to 8. Example: version 5 runs
		/// script steps 6 and 7, then DbUpdateStepV8. On failure the backup is restored,
		/// BackupRestored becomes true and the exception is rethrown.
		/// </summary>
		public void PerformUpdate()
		{
			MakeBackup();
			try
			{
				for (int u = currentVersion + 1; u <= ExpectedVersion; u++)
				{
					DbUpdateStep dbUpd = GetUpdateStep(u);
					dbUpd.PerformUpdate(cnx, provider);
				}
			}
			catch
			{
				RestoreBackup();
				throw;
			}
		}

		private DbUpdateStep GetUpdateStep(int updateVersion)
		{
			int v = updateVersion;
			switch (v)
			{
				case 4: return new DbUpdateStepV4();
				case 8: return new DbUpdateStepV8();
				default: return new DbUpdateStepScript(updateVersion);
			}
		}

		private enum UpdateState
		{ CorrectVersion, NeedsUpdate, NoUpdatePossible, WrongDatabase }
	}
}
