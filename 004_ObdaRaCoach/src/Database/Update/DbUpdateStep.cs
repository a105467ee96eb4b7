/*
 * Base class for one upgrade step tied to a target version number. PerformUpdate keeps the
 * connection and a query object, runs the subclass's work, then writes the version and the current
 * time into sysinfo. ExecuteSQL and ExecuteResScript rely on the query that PerformUpdate creates.
 * The script reader splits an embedded script into single statements itself.
 */
using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.Data.Common;
using System.Collections.Generic;

using ObdaRa.Shared.DBToolKits.OleDb;

namespace ObdaRa.Coach.Database.Update
{
    public abstract class DbUpdateStep
    {
        private DbConnection cnx;
        private int dbVersion;
        private SqlQuery query;

        protected DbUpdateStep(int version)
        {
            dbVersion = version;
        }

        public void PerformUpdate(DbConnection cnx, DbProviderFactory provider)
        {
            this.cnx = cnx;
            query = new SqlQuery(this.cnx, provider);

            // The version is written only after the step's own work returns without throwing, so a
            // failed step leaves the old version recorded.
            OnPerformUpdate();
            WriteDbVersion();

            this.cnx = null;
        }

        protected abstract void OnPerformUpdate();

        protected SqlQuery Query
        {
            get { return query; }
        }

        protected void ExecuteSQL(string sql)
        {
            query.Execute(sql);
        }

        protected void ExecuteResScript(string scriptName)
        {
            // The runtime type's namespace is used, so DbUpdateStepV4 with v4.sql looks up
            // ObdaRa.Coach.Database.Update.SQL.v4.sql in the assembly that holds this base
            // class.
            string resName = GetType().Namespace + @".SQL." + scriptName;

            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resName))
            {
                if (stream == null)
                    throw new ApplicationException(@"Resource not found: " + resName);

                using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                {
                    // MySQL doesn't accept a trailing semicolon, so we have to split on semicolon on our own...
                    StringBuilder sb = new StringBuilder();
                    string line;
                    // Text still buffered when the stream ends, with no semicolon, blank line or
                    // comment line after it, is executed after the loop.
                    while ((line = reader.ReadLine()) != null)
                    {
                        // remove comments and empty lines
                        string trimmedLine = line.Trim();

                        bool finishStatement = false;
                        // A blank line or a line starting with -- ends the statement in progress,
                        // so a comment line inside a statement splits that statement in two.
                        if (trimmedLine.Length == 0 || trimmedLine.StartsWith("--"))
                            finishStatement = true;
                        else if (trimmedLine.EndsWith(";"))
                        {
                            // remove semicolon (but only the last one because of the trigger...)
                            trimmedLine = line.TrimEnd(new char[0]);
                            // The untrimmed line loses only its trailing whitespace and then its
                            // trailing semicolons, so its leading indentation is kept.
                            trimmedLine = trimmedLine.TrimEnd(';');

                            // append, if not empty
                            if (trimmedLine.Length > 0)
                            {
                                if (sb.Length > 0)
                                    sb.Append(Environment.NewLine);

                                sb.Append(trimmedLine);
                            }

                            finishStatement = true;
                        }
                        else
                        {
                            if (sb.Length > 0)
                                sb.Append(Environment.NewLine);

                            // Lines without a closing semicolon are kept as read. Example: "CREATE
                            // TABLE t (", "  id INT", ");" runs as one three-line statement ending
                            // in ")".
                            sb.Append(line);
                        }

                        if (finishStatement)
                        {
                            string sql = sb.ToString().TrimStart();
                            if (sql.Length > 0)
                                ExecuteSQL(sql);

                            sb.Remove(0, sb.Length);
                        }
                    }

                    string lastSql = sb.ToString().TrimStart();
                    if (lastSql.Length > 0)
                        ExecuteSQL(lastSql);
                }
            }
        }

        protected int DbVersion
        {
            get { return dbVersion; }
        }

        private void WriteDbVersion()
        {
            // Row 1 of sysinfo receives the version number and row 3 the local time of this
            // update.
            query.SetParam("ver", dbVersion);
            query.Execute("UPDATE sysinfo SET val_int_sys=:ver WHERE id_sys=1");

            query.SetParam("dat", DateTime.Now);
            query.Execute("UPDATE sysinfo SET val_dat_sys=:dat WHERE id_sys=3");
        }
    }
}
