/*
 * Runs SQL on one reused DbCommand, with named ":name" parameters. SetParam stores values. Execute
 * and ExecuteScalar rewrite the text, turning each known ":name" outside quotes into "?" and
 * adding a provider parameter in the same order. ExecuteCmd opens the connection if needed. It
 * runs a SELECT through a data adapter into m_dataSet and m_dataTable, and any other statement as
 * a non-query. Afterwards it closes the connection again unless a transaction still holds it. The
 * field accessors read only the last SELECT result. Connection and provider come from the
 * constructor, or from the static defaults, which must be set before construction.
 */
using System;
using System.Data.SqlClient;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Text;


namespace ObdaRa.Shared.DBToolKits.OleDb
{
  /// <summary>
  /// This class makes it easy to send commands to a database and retrieve
  /// the results. It simplifies usage of SELECT, INSERT, UPDATE
  /// and DELETE commands, and permits CREATE, ALTER, DROP, etc...
  /// Database access is deferred until it needs to be done.
  /// It is designed like an automaton...
  /// The 1st execution can either open or reuse the DB connection then execute the command.
  /// The 2nd or subsequent execution reuse the opening connection and execute the command.
  /// Methods to fetch columns are for SELECT queries only
  /// </summary>
  public class SqlQuery
  {
    /// <summary> Parameter of SQL query
    /// </summary>
    private class Parameter
    {
      /// <summary>
      /// Stored without the leading colon, and matched case-sensitively by FindParam.
      /// </summary>
      public string Name;
      public object Value;

      public Parameter(string name, object val)
      {
        Name = name;
        Value = val;
      }

      /// <summary>
      /// GetParamName relies on this returning the name.
      /// </summary>
      public override string ToString()
      {
        return Name;
      }
    }

    #region D E F A U L T S  D B
    //==============================================================
    // DB 
    /// <summary> Provider factory used to create commands and adapters.
    /// </summary>
    private DbProviderFactory m_provider = null;
    /// <summary> Default provider factory. It is used when no provider factory has been chosen.
    /// </summary>
    private static DbProviderFactory m_providerDefault = null;
    /// <summary> Defines the default provider factory for all subsequent SqlQuery objects
    /// </summary>
    public static DbProviderFactory DefaultProvider
    {
      // Only instances constructed afterwards pick this up; the constructor copies it.
      set
      {
        // Affecte connection by default
        m_providerDefault = value;
      }
    }

    //=======================================================
    // DB connextion
    /// <summary> Connection used by this query.
    /// </summary>
    private DbConnection m_cnx = null;
    /// <summary> Default connection. It is used when no connection connection has been chosen.
    /// </summary>
    private static DbConnection m_cnxDefault = null;
    /// <summary> Defines the default connection for all subsequent SqlQuery objects
    /// </summary>
    public static DbConnection DefaultCnx
    {
      // Shared by every instance built after it is set, so they all use one connection object.
      set
      {
        // Affecte connection by default
        m_cnxDefault = value;
      }
    }

    //==============================================================
    // Transaction
    /// <summary> Transaction in progress, null if there is none
    /// </summary>
    private DbTransaction m_transaction = null;

    //======================================================
    // Param du a DB
    /// <summary> Indicates that connection has to be closed in DB ?
    /// </summary>
    private bool m_mustCloseCnx = false;
    /// <summary> Defines the number of rows to be read (0 reads all rows)
    /// </summary>
    private int m_maxRows = 0;
    /// <summary> Array of parameters to SQL query
    /// </summary>
    private ArrayList m_parameters;

    #endregion

    #region D B  O B J E C T S
    //==============================================================
    // REQUEST TO EXECUTE
    /// <summary> Command database,where request is placed
    /// </summary>
    private DbCommand m_cmd = null;

    #endregion

    #region R E S U L T  O F  E X E C U T I O N

    //==============================================================
    // DATA List of rows and columns read in DB using SELECT
    /// <summary> Table of data; all the lines
    /// </summary>
    private DataTable m_dataTable = null;
    /// <summary> Table of columns impacted by last request
    /// </summary>
    private DataTable m_schemaTable = null;
    /// <summary> Ensemble de donnees associe a la table courante
    /// </summary>
    private DataSet m_dataSet = null;

    /// <summary>
    /// Constructor : does not DB access
    /// </summary>
    public SqlQuery()
    {
      // Connection and provider factory by default
      m_cnx = m_cnxDefault;
      // A later change to the defaults does not affect this instance.
      m_provider = m_providerDefault;
    }
    /// <summary>
    /// Constructeur avec connection a la DB
    /// </summary>
    /// <param name="cnx"></param>
    public SqlQuery(DbConnection cnx, DbProviderFactory prov)
    {
      m_cnx = cnx;
      m_provider = prov;
    }

    /// <summary>
    /// Reset the state of the object, read tables are released,
    /// transactions abandoned, connexion closes
    /// </summary>
    public void Close()
    {
      // Close query
      CloseTable();

      // Reset all objects
      if (m_cmd != null)
      {
        // Order matters: results go first, then the command and parameters, then any open
        // transaction is rolled back, and only then is the connection closed.
        m_cmd.Dispose();
        m_cmd = null;
      }
      // SetParam creates a new list the next time it is called.
      m_parameters = null;

      // Rollback pending transactions
      Rollback();

      // force fermeture connection
      CloseConnection();
    }

    /// <summary> Places the upper limit number of rows to be read
    /// </summary>
    public int MaxRows
    {
      set
      {
        // Passed as the maxRecords of the adapter Fill, so 0 reads every row and 10 keeps at most
        // ten.
        m_maxRows = value;
      }
    }
    #endregion

    #region E X E C U T I O N  O F  Q U E R Y
    /// <summary> Executes a request sendt to DB. Connection will be established.
    /// Schema is not filled.
    /// </summary>
    /// <param name="sql">SQL query to be sent to DB</param> 
    /// <returns>Number of read rows</returns> 
    /// <exception cref="System.Data.OleDb.OleDbException">Throws exception when SQL is an attempt to generate
    /// a schema or to manipulate collections of objects in the database</exception>
    public int Execute(string sql)
    {
      // The schema table is not filled, and m_schemaTable is reset to null on a SELECT.
      return Execute(sql, false);
    }
    /// <summary> Executes a request sendt to DB. Connection will be established.
    /// </summary>
    /// <param name="sql">SQL query to be sent to DB</param>
    /// <param name="fillSchema">Indicates that the schema of returned table has to be created</param>
    /// <returns>Number of read rows</returns> 
    /// <exception cref="System.Data.OleDb.OleDbException">Throws exception when SQL is an attempt to generate
    /// a schema or to manipulate collections of objects in the database</exception>
    public int Execute(string sql, bool fillSchema)
    {
      if (m_cmd == null)
      {
        // The command is created once and reused; ParseParams clears its parameters each time, so
        // earlier bindings do not pile up.
        m_cmd = m_provider.CreateCommand();
      }

      // Replace ':param' by parameter
      m_cmd.CommandText = ParseParams(sql, m_cmd.Parameters);

      // Execute request
      return ExecuteCmd(fillSchema);
    }
    /// <summary>
    /// Executes again the last request since parameters may have change meantime.
    /// Connection is established is connection is not <b>Open</b>.
    /// Refer to help of Execute();
    /// </summary>
    /// <returns>Number of read rows. -1 if the query doesn't return a result set</returns>
    /// <exception cref="System.Data.OleDb.OleDbException">Throws exception when SQL is an attempt to generate
    /// a schema or to manipulate collections of objects in the database</exception>
    public int ExecuteAgain()
    {
      if (m_cmd == null)
      {
        // Needs a prior Execute or ExecuteScalar. It reuses the rewritten text and the bound
        // parameters and only refreshes their values, so a parameter added since then is not
        // bound. It always runs through ExecuteCmd, so after ExecuteScalar it returns a row count
        // rather than a scalar.
        throw new InvalidOperationException();
      }

      // Update parameters in command with new values
      ReFillParameters(m_cmd.Parameters);

      // Executes request
      return ExecuteCmd(false);
    }
    /// <summary> Executes a request and returns the first column of the first row in the resultset
    /// returned by the query. Data tables are ignored. All the other columns or rows are ignored
    /// Connection will be establish
    /// </summary>
    /// <param name="sql">SQL  request to be executed by DB</param>
    /// <returns>first column of the first row for a SELECT, otherwise number of rows affected by the request</returns> 
    public object ExecuteScalar(string sql)
    {
      // Nouvel objet commande
      if (m_cmd == null)
      {
        // Same rewrite as Execute, so parameters bound for an earlier statement are replaced.
        m_cmd = m_provider.CreateCommand();
      }

      // Replaces ':param' by 'param
      m_cmd.CommandText = ParseParams(sql, m_cmd.Parameters);

      return ExecuteCmdScalar();
    }
    #endregion

    #region P A R A M E T E R S
    /// <summary> Stores a new parameter or an existing.
    /// If var is null and type is string, the string is affected to DBNull.Value var
    /// The string built must contain parameters, i.e. ':name'
    /// </summary>
    /// <param name="name">Name of parameter</param>
    /// <param name="val">Value of parameter</param>
    public void SetParam(string name, object val)
    {
      // An empty string is stored as DBNull just like null, so the two cannot be told apart in the
      // database.
      if ((val == null) || ((val is string) && ((val as string) == string.Empty)))
      {
        val = DBNull.Value;
      }

      // Removing first keeps one entry per name; replacing a value moves the entry to the end of
      // the list.
      RemoveParam(name);

      if (m_parameters == null)
      {
        m_parameters = new ArrayList();
      }
      m_parameters.Add(new Parameter(name, val));
    }
    /// <summary> Returns value of variable with specified name
    /// </summary>
    /// <param name="name">Name of parameter</param>
    /// <returns>Value of parameter with name = name</returns>
    public object GetParam(string name)
    {
      // An unknown name gives index -1 and so null. Stored values are never null because SetParam
      // turns null into DBNull, so null here means the parameter is absent.
      return GetParam(FindParam(name));
    }
    /// <summary> Returns value of variable with specified index
    /// </summary>
    /// <param name="index">Index of parameter</param>
    /// <returns>Value of the parameter</returns>
    public object GetParam(int index)
    {
      // Out-of-range indexes and an empty list give null rather than an exception.
      if ((m_parameters == null)
        || (index < 0)
        || (index >= m_parameters.Count))
      {
        return null;
      }
      return ((Parameter)(m_parameters[index])).Value;
    }

    /// <summary> Returns the name of the parameter with the specified index
    /// </summary>
    /// <param name="index">Index of the parameter</param>
    /// <returns>Name of the parameter, empty string if index is out of bounds</returns>
    public string GetParamName(int index)
    {
      // Test du numero du parametre
      if ((m_parameters == null)
        || (index < 0)
        || (index >= m_parameters.Count))
      {
        return "";
      }

      // Recupere valeur et nom du parametre demande
      return m_parameters[index].ToString();
    }
    /// <summary> Returns the number of parameters
    /// </summary>
    /// <returns>number if parameters</returns>
    public int GetParamCount()
    {
      if (m_parameters == null)
      {
        return 0;
      }
      return m_parameters.Count;
    }
    /// <summary> Removes a parameter if exists
    /// </summary>
    /// <param name="name">Name of the deleted parameter</param>
    /// <returns>Value of the deleted parameter. Null if parameter doesn<apos>t exist</returns>
    public object RemoveParam(string name)
    {
      // Search is exact and case-sensitive, so "Id" and "id" are different parameters.
      int index = FindParam(name);

      // Parameter is note stored ?
      if (index < 0)
      {
        return null;
      }

      // Return its value and detroys it
      Parameter p = (Parameter)m_parameters[index];
      m_parameters.RemoveAt(index);
      return p.Value;
    }
    /// <summary> Removes all parameters
    /// </summary>
    public void ClearParams()
    {
      if (m_parameters != null)
      {
        m_parameters.Clear();
      }
    }

    #endregion

    #region F I E L D S
    /// <summary> Returns value of a row in the table line
    /// Access fields of the first resultset (DataTable)
    /// </summary>
    public object this[int row, int col]
    {
      // Reads from the last SELECT result; there is no result before a SELECT or after a non-query
      // or scalar call.
      get
      {
        return GetField(row, col);
      }
    }
    /// <summary> Returns value of a row in the table line
    /// Access fields of the first resultset (DataTable)
    /// </summary>
    public object this[int row, string colName]
    {
      get
      {
        return GetField(row, colName);
      }
    }
    /// <summary> 
    /// Returns the value of the field, specified by its column, in the row
    /// </summary>
    /// <param name="row">Row of the table</param>
    /// <param name="col">Column of the table</param>
    /// <returns>Value of the col field</returns>
    public object GetField(int row, int col)
    {
      // Row and column are zero-based indexes into the last result table; an index outside it
      // throws from DataTable.
      return m_dataTable.Rows[row][col];
    }
    /// <summary> 
    /// Returns the value of the field, specified by its name, in the row
    /// </summary>
    /// <param name="row">Row of the table</param>
    /// <param name="colName">Col name of the table</param>
    /// <returns>Value of the colName field</returns>
    public object GetField(int row, string colName)
    {
      return m_dataTable.Rows[row][colName];
    }
    /// <summary> Returns the resultset (DataTable) fron the last SELECT.
    /// User owns the object and should not instanciate Schema, Tableau. May generate a connection
    /// </summary>
    public System.Data.DataTable GetTable()
    {
      // Returns the object held here, not a copy. The next execution or Close disposes it and
      // replaces it.
      return m_dataTable;
    }
    public System.Data.DataSet GetDataSet()
    {
      // Holds the single table named "DataTable" filled by the last SELECT.
      return m_dataSet;
    }
    /// <summary> Returns the number of columns (DataColumns) for the current resulset
    /// </summary>
    public int GetColumnCount()
    {
      // Zero rather than an exception when no SELECT result exists.
      if (m_dataTable == null)
      {
        return 0;
      }
      return m_dataTable.Columns.Count;
    }
    /// <summary> Returns the resulset (DataColumn) for the specified index column
    /// </summary>
    public System.Data.DataColumn GetColumn(int col)
    {
      return m_dataTable.Columns[col];
    }
    /// <summary> Return the resulset (DataColumn) for the specifies column name
    /// </summary>
    public System.Data.DataColumn GetColumn(string colName)
    {
      return m_dataTable.Columns[colName];
    }
    /// <summary> Return the column's name of the specified index column
    /// </summary>
    public string GetColumnName(int col)
    {
      return m_dataTable.Columns[col].ColumnName;
    }
    /// <summary> Returns the number of rows (DataRow) in the resulset
    /// </summary>
    public int GetRowCount()
    {
      // Zero when there is no current result, for example after an INSERT.
      if (m_dataTable == null)
      {
        return 0;
      }
      return m_dataTable.Rows.Count;
    }
    /// <summary> Returns the resulset of a specified row (DataRow)
    /// </summary>
    public DataRow GetRow(int row)
    {
      return m_dataTable.Rows[row];
    }
    #endregion

    #region T R A N S A C T I O N S
    /// <summary> Defines the level of isolation of the transaction.
    /// By default, takes the defaut level of DB, which generaly goes to a low level of isolation :
    ///			- when 2 writings occurs on one line, data are last recordes,
    ///			- uncommited reads, no repetible read are possible
    ///	Try to use level of isolation as ReadCommited when possible
    /// </summary>
    private static System.Data.IsolationLevel m_isolationLevelDefault = System.Data.IsolationLevel.Unspecified;
    /// <summary>
    /// Read at each BeginTransaction, so a change affects later transactions of every instance.
    /// </summary>
    public static System.Data.IsolationLevel DefaultIsolationLevel
    {
      set
      {
        m_isolationLevelDefault = value;
      }
    }

    /// <summary> Begins a new transaction. Establishes a new connection is connection is not <b>Open</b>.
    /// Refer to help to DBConnection.TransactionBegin()
    /// </summary> 
    /// <exception cref="System.InvalidOperationException">Throws InvalidOperationException when connection is not <b>Open</b></exception> 
    public void BeginTransaction()
    {
      // Transactions do not nest; a second BeginTransaction before Commit or Rollback throws.
      if (IsInTransaction())
      {
        throw new InvalidOperationException();
      }

      // A connection opened here is marked for closing. CloseConnection then skips it while
      // m_transaction is set, so it stays open across executions until Commit or Rollback.
      DbConnection cnx = OpenConnection();
      // Unspecified uses the provider's parameterless overload and so the database default level.
      if (m_isolationLevelDefault == IsolationLevel.Unspecified)
      {
        m_transaction = cnx.BeginTransaction();
      }
      else
      {
        m_transaction = cnx.BeginTransaction(m_isolationLevelDefault);
      }
    }
    /// <summary> Checks if data are in a transaction
    /// </summary>
    public bool IsInTransaction()
    {
      return !(m_transaction == null);
    }
    /// <summary> Validates the transaction in progress (no change if there is no transaction
    /// in progress).
    /// Refer to help to DBConnection.TransactionCommit()
    /// </summary> 
    public void Commit()
    {
      if (m_transaction == null)
      {
        return;
      }

      // An exception from Commit is passed on to the caller. The transaction reference is cleared
      // and the connection is closed either way.
      try
      {
        m_transaction.Commit();
        m_transaction = null;
        CloseConnection();
      }
      catch (Exception)
      {
        m_transaction = null;
        CloseConnection();
        throw;
      }
    }

    /// <summary> Cancels the current transaction (no change if thre is no transaction in progress)
    /// Refer to help to DBConnection.TransactionRollback()
    /// </summary>
    public void Rollback()
    {
      if (m_transaction == null)
      {
        return;
      }

      try
      {
        // Close also calls this, so a pending transaction never outlives the object's Close.
        m_transaction.Rollback();
        m_transaction = null;
        CloseConnection();
      }
      catch (Exception)
      {
        // Ignore there attempts to rollback...
        m_transaction = null;
      }
    }
    #endregion

    #region C O N N E C T I O N
    /// <summary> Opens a connection (if necessary) and returns it
    /// </summary>
    /// <returns>The opened connection</returns>
    /// <exception cref="System.InvalidOperationException">No connection has been affected</exception>
    private DbConnection OpenConnection()
    {
      // With no constructor connection and no DefaultCnx, every execution throws
      // InvalidOperationException.
      if (m_cnx == null)
      {
        throw new InvalidOperationException();
      }

      // Only a connection opened here is marked for closing; one the caller passed in already open
      // stays open after execution.
      if (m_cnx.State == ConnectionState.Closed)
      {
        m_cnx.Open();
        m_mustCloseCnx = true;
      }
      else if (m_cnx.State == ConnectionState.Broken)
      {
        // It seems that when a connection is broken,
        // closing it and reopening it fixes the issue
        m_cnx.Close();
        m_cnx.Open();
      }

      return m_cnx;
    }
    /// <summary> Closes the connection
    /// </summary>
    private void CloseConnection()
    {
      // While a transaction is active the connection stays open even if this object opened it.
      if (m_mustCloseCnx == true && m_transaction == null)
      {
        m_cnx.Close();
        m_mustCloseCnx = false;
      }
    }
    /// <summary> Releases the last table and the information schema collection
    /// </summary>
    private void CloseTable()
    {
      // Close queries
      if (m_dataTable != null)
      {
        m_dataTable.Dispose();
        m_dataTable = null;
      }

      if (m_schemaTable != null)
      {
        m_schemaTable.Dispose();
        m_schemaTable = null;
      }

      if (m_dataSet != null)
      {
        m_dataSet.Dispose();
        m_dataSet = null;
      }
    }
    #endregion

    #region M E T H O D E S

    // Determines the type of request :  "Execute" or "ExecuteQuery "
    private bool ParseSqlType(string sql)
    {
      // True only for text starting with SELECT, in any case, followed by whitespace. "select *
      // from t" is true; "SELECT*FROM t", " SELECT x" with a leading space, and "WITH x AS (...)
      // SELECT ..." are false and run as non-queries.
      int len = "SELECT".Length;
      if (sql.Length <= len)
      {
        return false;
      }
      if (sql.Substring(0, len).ToUpper() != "SELECT")
      {
        return false;
      }
      if (char.IsWhiteSpace(sql[len]) == false)
      {
        return false;
      }
      return true;
    }

    /// <summary> Execute an SQL query on the DB
    /// </summary>
    private int ExecuteCmd(bool fillSchema)
    {
      // Tests the already rewritten text; the rewrite does not touch the SELECT keyword.
      bool executeQuery = ParseSqlType(m_cmd.CommandText);

      // Open the connection establishes connection is no opened and if  transaction is running
      m_cmd.Connection = OpenConnection();
      // Null when no transaction is active, which runs the command outside any transaction.
      m_cmd.Transaction = m_transaction;

      try
      {
        // ExecutePrepared
        if (executeQuery == true)
        {
          // Execute query with result
          return ExecuteQuery(fillSchema);
        }

        // Execute request without connection (DELETE, INSERT, UPDATE, CREATE,...)
        CloseTable();
        return m_cmd.ExecuteNonQuery();
      }
      finally
      {
        // Runs even when the command throws, so a connection opened for this single call is not
        // left open.
        CloseConnection();
      }
    }

    /// <summary> Execute an SQL query on the DB
    /// </summary>
    private object ExecuteCmdScalar()
    {
      bool isQuery = ParseSqlType(m_cmd.CommandText);

      // Open the connection establishes connection is no opened and if  transaction is running
      m_cmd.Connection = OpenConnection();
      m_cmd.Transaction = m_transaction;

      try
      {
        // The previous result is discarded on both paths, so field accessors have nothing to read
        // after a scalar call.
        CloseTable();
        if (isQuery == true)
        {
          return m_cmd.ExecuteScalar();
        }

        // For statements other than SELECT the affected-row count is returned boxed as the object.
        return m_cmd.ExecuteNonQuery();
      }
      finally
      {
        CloseConnection();
      }
    }

    /// <summary> To execute an SELECT SQL query
    /// </summary>
    private int ExecuteQuery(bool fillSchema)
    {
      // Create a adapter to read new resultset
      DbDataAdapter adapter = m_provider.CreateDataAdapter();
      // The adapter runs m_cmd with the connection and transaction ExecuteCmd has just set.
      adapter.SelectCommand = m_cmd;

      // New set..
      m_dataSet = new DataSet();

      // Fill schema only if requested
      if (fillSchema == true)
      {
        // Fill the schema with SQL : provide now the maximal lenghth of the String. By default parameters are  nvarchar(size)
        // that is what we want, otherwize we should use DBtype's method with size options... 
        // See DbParameter.Size or DBCommand.Parameters[name].Size
        if (m_schemaTable != null)
        {
          m_schemaTable.Dispose();
        }
        m_schemaTable = new DataTable();
        // Column metadata from the data source goes into m_schemaTable, separate from the data
        // table.
        adapter.FillSchema(m_schemaTable, SchemaType.Source);
      }
      else
      {
        // Delete schema table to avoid confusion with fields and columns (ex C++)
        m_schemaTable = null;
      }

      // Fill dataset with new arrays
      adapter.Fill(m_dataSet, 0, m_maxRows, "DataTable");
      // Fill starts at record 0 and keeps at most m_maxRows, where 0 means all. Tables[0] is the
      // table named "DataTable". Example: MaxRows 10 on a 50-row result returns 10.
      m_dataTable = m_dataSet.Tables[0];

      // Return the number of rows in table
      // This hold because the mode defaut for MissingSchemaAction : Add is in use...=> Auto fills schema
      return m_dataTable.Rows.Count;
    }
    /// <summary></summary>
    /// <param name="sql">Ex : "SELECT * FROM TABLE WHERE ID = ':Id' AND SERVICE= ':Name' "</param>
    /// <returns>Ex : "SELECT * FROM TABLE WHERE ID = ? AND SERVICE= ? "</returns>
    private string ParseParams(string sql, DbParameterCollection sqlParams)
    {
      // The command's parameters are rebuilt to match the "?" placeholders in order, so stale ones
      // must go first.
      sqlParams.Clear();

      // Creates a buffer with the size of sql. Changing values in SQL means that its size doesn't change
      StringBuilder sb = new StringBuilder(sql.Length);

      // quote holds the open quote character, or '\0' outside quotes; prev lets a
      // backslash-escaped quote stay inside the string.
      char prev = '\0';
      char quote = '\0';
      for (int i = 0; i < sql.Length; ++i)
      {
        bool replaced = false;
        char c = sql[i];
        // Inside quotes nothing is replaced. Example: "ID = :Id AND N = 'a:b'" with Id stored
        // becomes "ID = ? AND N = 'a:b'".
        if (quote != '\0')
        {
          if (prev != '\\' && c == quote)
          {
            quote = '\0';
          }
        }
        else if (c == '\'' || c == '"')
        {
          quote = c;
        }
        else if (c == ':')
        {
          // Browse the parameter name
          int j = i + 1;
          for (; j < sql.Length; ++j)
          {
            char c2 = sql[j];
            // A name is the run of letters, digits and underscores after the colon; ":Id," yields
            // "Id".
            if (c2 != '_' && char.IsLetterOrDigit(c2) == false)
            {
              break;
            }
          }

          // Looks like a  parameter, found it?
          if (j > i + 1)
          {
            string param = sql.Substring(i + 1, j - i - 1);
            int index = FindParam(param);
            if (index >= 0)
            {
              replaced = true;

              // Add it to the command parameters
              Parameter p = (Parameter)m_parameters[index];
              // One provider parameter is added per occurrence, so a name used twice binds two
              // positional parameters with the same value.
              DbParameter sqlParam = m_cmd.CreateParameter();
              sqlParam.ParameterName = param;
              sqlParam.Value = p.Value;
              FixParamType(sqlParam);
              sqlParams.Add(sqlParam);

              // Add parameter and characteristic to sql statement
              sb.Append('?');

              // add characteristics
              i = j - 1;
            }
          }
        }

        // Copy the character if it doesn't correspond to a parameter
        if (replaced == false)
        {
          sb.Append(c);
        }

        prev = c;
      }

      // Returns the sql statement
      return sb.ToString();
    }

    private void ReFillParameters(DbParameterCollection parameters)
    {
      foreach (DbParameter param in parameters)
      {
        // Matches through the ParameterName set in ParseParams. A command parameter whose name
        // was since removed keeps its old value.
        int index = FindParam(param.ParameterName);
        if (index >= 0)
        {
          Parameter p = (Parameter)(m_parameters[index]);
          param.Value = p.Value;
          FixParamType(param);
        }
      }

    }

    private void FixParamType(DbParameter param)
    {
      // GROS HACK TEMPORAIRE POUR CONTOURNER LE PROBLEME DE
      // OleDb.OleDbException (0x80004005): Errors occurred. 
      // Extended error information is available in the Errors collection. 
      // Extfeens info : [0]: OLE DB or ODBC error: Requested conversion is 
      // not supported.  Failed to convert parameter value to a compatible 
      //  index or type.. 
      if (param is OleDbParameter &&
        (param as OleDbParameter).OleDbType == OleDbType.DBTimeStamp)
      {
        param.Value = param.Value.ToString();
      }
    }

    /// <summary> Finds the parameter index from the parameter name
    /// </summary>
    private int FindParam(string nameParam)
    {
      // Empty array?
      if (m_parameters == null)
      {
        return -1;
      }

      // Search the param in array
      for (int i = 0; i < m_parameters.Count; ++i)
      {
        // Returns the first exact, case-sensitive match.
        if (((Parameter)m_parameters[i]).Name == nameParam)
        {
          return i;
        }
      }

      return -1;
    }
    #endregion

  }
}
