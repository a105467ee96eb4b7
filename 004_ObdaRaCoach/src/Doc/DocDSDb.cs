/*
 * Stores coaching documents, folders and categories in the application database and reads them
 * back. Folder and category reads turn the query rows into flat XML, then rebuild them as trees
 * nested by parent id. Document reads return a DataSet holding the document rows and any animation
 * rows. Document contents are loaded one child table at a time, only when that table is still
 * empty, and then handed to a DataSetSerializer. Saves give a new row the table's current maximum
 * key plus one. They then write in one transaction on AppDatabase.Db: deletes go child tables
 * first, inserts and updates go parent tables first. The DataSet's changes are accepted on success
 * or rejected on failure.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Xml;
using System.Collections;
using System.Text;

using ObdaRa.Shared.DBToolKits.OleDb;
using ObdaRa.Coach.Database;
using ObdaRa.Shared.Tools;

namespace ObdaRa.Coach.Doc
{
/// <summary>
/// Holds no state of its own: each call builds its own SqlQuery or takes commands from
/// AppDatabase.Db.
/// </summary>
[Serializable]
public class DocDSDb : IDocDS, IDocDSSerialize
{
	public DocDSDb()
	{
	}
	public string DSName
	{
		get { return "DB"; }
	}

	/// <summary>
	/// Root folders are rows with no parent_folder, and each is nested with its subfolders.
	/// Example: rows 1 (no parent), 2 (parent 1) and 3 (parent 9, which does not exist) give folder
	/// 1 holding folder 2, with folder 3 placed at the root by the second pass.
	/// </summary>
	public System.Xml.XmlNode ReadFolders()
	{
		SqlQuery query = new SqlQuery();

		query.Execute("SELECT id_folder, parent_folder, name_folder FROM folder ORDER BY parent_folder, name_folder");
		DataSet ds = query.GetDataSet();
		DataTable dt = ds.Tables[0];
		ds.DataSetName = "folders";
		dt.TableName = "folder";
		// Attribute mapping makes GetXml write each column as an attribute, which the @ paths in
		// the XPath queries need; a null column gets no attribute at all, and not(@parent_folder)
		// relies on that.
		dt.Columns[0].ColumnMapping = MappingType.Attribute;
		dt.Columns[1].ColumnMapping = MappingType.Attribute;
		dt.Columns[2].ColumnMapping = MappingType.Attribute;

		XmlDocument srcDoc = new XmlDocument();
		srcDoc.LoadXml(ds.GetXml());

        XmlDocument doc = new XmlDocument();
        System.Xml.XmlElement xmlRoot = doc.CreateElement("folders");
        doc.AppendChild(xmlRoot);

        foreach (XmlNode srcNode in srcDoc.SelectNodes("/folders/folder[not(@parent_folder)]"))
        {
            AddFolder(
                (XmlElement)srcNode, xmlRoot, srcDoc, doc, true);
        }

        // This shallow pass adds every row the first pass did not reach, such as rows whose parent
        // is missing, directly under the root.
        foreach (XmlNode srcNode in srcDoc.SelectNodes("/folders/folder"))
        {
            AddFolder((XmlElement)srcNode, xmlRoot, srcDoc, doc, false);
        }

		return doc.DocumentElement;
	}

	/// <summary>
	/// The target is searched with // for the id, so each folder element is created once no matter
	/// how many passes reach it. An empty name is left off rather than written as an empty
	/// attribute.
	/// </summary>
	private void AddFolder(XmlElement xmlFolder, XmlElement xmlParentFolder, XmlDocument xmlSrcDoc, XmlDocument xmlTargetDoc, bool deep)
	{
		string id = xmlFolder.GetAttribute("id_folder");
		XmlElement xmlThisFolder = xmlTargetDoc.SelectSingleNode(
			string.Format("//folder[@id_folder='{0}']", id)) as XmlElement;
		if (xmlThisFolder == null)
		{
			xmlThisFolder = xmlTargetDoc.CreateElement("folder");
			xmlThisFolder.SetAttribute("id_folder", id);
			string name = xmlFolder.GetAttribute("name_folder");
			if (name.Length > 0) xmlThisFolder.SetAttribute("name_folder", name);
			xmlParentFolder.AppendChild(xmlThisFolder);
		}
		if (deep)
		{
			foreach (XmlElement child in xmlSrcDoc.SelectNodes(
				string.Format("/folders/folder[@parent_folder='{0}']", id)))
			{
				AddFolder(child, xmlThisFolder, xmlSrcDoc, xmlTargetDoc, deep);
			}
		}
	}

	/// <summary>
	/// Uses the same two-pass nesting as ReadFolders. The copied element keeps every column except
	/// parent_cat, because its position in the tree already shows the parent.
	/// </summary>
	public System.Xml.XmlNode ReadCategories()
	{
		SqlQuery query = new SqlQuery();

		query.Execute("SELECT id_cat, parent_cat, code_cat, fixed, name_cat FROM category ORDER BY parent_cat, name_cat");
		DataSet ds = query.GetDataSet();
		DataTable dt = ds.Tables[0];
		ds.DataSetName = "categories";
		dt.TableName = "category";
		foreach (DataColumn c in dt.Columns)
			c.ColumnMapping = MappingType.Attribute;

		XmlDocument srcDoc = new XmlDocument();
		srcDoc.LoadXml(ds.GetXml());

		XmlDocument doc = new XmlDocument();
		System.Xml.XmlElement xmlRoot = doc.CreateElement("categories");
		doc.AppendChild(xmlRoot);

		foreach (XmlNode srcNode in srcDoc.SelectNodes("/categories/category[not(@parent_cat)]"))
		{
			AddCategory((XmlElement)srcNode, xmlRoot, srcDoc, doc, true);
		}

		foreach (XmlNode srcNode in srcDoc.SelectNodes("/categories/category"))
		{
			AddCategory((XmlElement)srcNode, xmlRoot, srcDoc, doc, false);
		}

		return doc.DocumentElement;
	}

	private void AddCategory(XmlElement xmlCat, XmlElement xmlParentCat, XmlDocument xmlSrcDoc, XmlDocument xmlTargetDoc, bool deep)
	{
		string id = xmlCat.GetAttribute("id_cat");
		XmlElement xmlThisCat = xmlTargetDoc.SelectSingleNode(
			string.Format("//category[@id_cat='{0}']", id)) as XmlElement;
		if (xmlThisCat == null)
		{
			xmlThisCat = xmlTargetDoc.CreateElement("category");
			foreach (XmlAttribute attr in xmlCat.Attributes)
			{
				if (attr.Name != "parent_cat") xmlThisCat.SetAttribute(attr.Name, attr.Value);
			}
			xmlParentCat.AppendChild(xmlThisCat);
		}
		if (deep)
		{
			foreach (XmlElement child in xmlSrcDoc.SelectNodes(
				string.Format("/categories/category[@parent_cat='{0}']", id)))
			{
				AddCategory(child, xmlThisCat, xmlSrcDoc, xmlTargetDoc, deep);
			}
		}
	}

	/// <summary>
	/// Returns the id_cat values linked to the document as an int array, or null rather than an
	/// empty array when there are none. The row count returned by Execute sizes the array.
	/// </summary>
	public ICollection ReadDocCategories(int idDoc)
	{
		SqlQuery query = new SqlQuery();
		int rowCount = query.Execute(string.Format(
			"SELECT id_cat FROM doc_cat WHERE id_doc={0:D}", idDoc));
		if (rowCount == 0) return null;
		int[] cats = new int[rowCount];
		for (int i = 0; i < rowCount; i++)
		{
			cats[i] = Convert.ToInt32(query[i,0]);
		}
		return cats;
	}

	/// <summary>
	/// The filter appends its own conditions to the SQL, using the alias d. Each document row is
	/// then checked for an animation row. The animation table is added to the DataSet only if at
	/// least one document has animation, and only the first animation row of each document is
	/// imported.
	/// </summary>
	public System.Data.DataSet ReadDocs(DocFilter filter)
	{
		StringBuilder sql = new StringBuilder(
			@"SELECT d.id_doc, d.id_folder, d.guid_doc, d.name_doc, d.type_doc, d.cdate, d.mdate, d.adate, d.note_doc, d.author,
				  d.paper_width, d.paper_height, d.margin_left, d.margin_top, d.margin_right, d.margin_bottom, d.landscape
				  FROM document d");

		SqlQuery query = new SqlQuery();
		DocFilterQuery filterQuery = filter.FilterQuery();
		filterQuery.GenerateSql(query, "d", ref sql);

		query.Execute(sql.ToString());
		DataSet ds = query.GetDataSet();
		ds.Tables[0].TableName = "document";

		foreach (DataRow rowDoc in ds.Tables[0].Rows)
		{
			query.SetParam("id_doc", rowDoc["id_doc"]);
			if (query.Execute("SELECT id_doc, vp_left, vp_top, vp_width, vp_height, fps, lastframe, scale FROM animation WHERE id_doc = :id_doc") > 0)
			{
				if (!ds.Tables.Contains("animation"))
				{
					// Clone copies the result's columns without its rows, so ImportRow can then
					// add the row to a table owned by this DataSet.
					DataTable dt = query.GetDataSet().Tables[0].Clone();
					dt.TableName = "animation";
					ds.Tables.Add(dt);
				}
				ds.Tables["animation"].ImportRow(query.GetDataSet().Tables[0].Rows[0]);
			}
		}
		return ds;
	}

	/// <summary>
	/// Expects the document row at Rows[0] and an existing graphitem table in the DataSet.
	/// Deserialization runs in a Persistence context that carries a DocEnvLoadDb, with this object
	/// and the DataSet passed to the serializer.
	/// </summary>
	public IDocItem ReadDocContents(DataSet ds)
	{
		DataTable dt = ds.Tables["document"];
		FillDocItemChildTable(dt.Rows[0], "graphitem", false);
		DocEnvLoadDb env = new DocEnvLoadDb();
		DataSetSerializer ser = new DataSetSerializer(this, ds);
		System.Runtime.Serialization.StreamingContext ctx = new System.Runtime.Serialization.StreamingContext(System.Runtime.Serialization.StreamingContextStates.Persistence, env);
		return ser.Deserialize(ctx);
	}

	DataTable IDocDSSerialize.FillDocItemChildTable(DataRow rowParent, string tabnameChild)
	{
		return FillDocItemChildTable(rowParent, tabnameChild, false);
	}

	/// <summary>
	/// The child table must already exist in the DataSet's schema. It is queried by the parent
	/// row's id_doc only while it has no rows, so calling this again neither reloads nor duplicates
	/// rows. Fill adds the rows into the existing table of that name, so dt sees them afterwards.
	/// The recursive case passes the first row to each related table, since every loaded row
	/// carries the same id_doc.
	/// </summary>
	private DataTable FillDocItemChildTable(DataRow rowParent, string tabnameChild, bool recursive)
	{
		DataSet ds = rowParent.Table.DataSet;
		DataTable dt = ds.Tables[tabnameChild];
		if (dt.Rows.Count == 0)
		{
			StringBuilder sql = new StringBuilder("SELECT * FROM ");
			sql.Append(tabnameChild);
			sql.Append(" WHERE id_doc=?");
			DbCommand command = AppDatabase.Db.CreateCommand();
			command.CommandText = sql.ToString();
			AppDatabase.CreateAndAppendParam(command, "id_doc", rowParent["id_doc"]);
			DbDataAdapter adapter = AppDatabase.Db.CreateDataAdapter();
			adapter.SelectCommand = command;
			adapter.Fill(ds, tabnameChild);
		}
		if (recursive && dt.Rows.Count > 0)
		{
			foreach (DataRelation relation in dt.ChildRelations)
			{
				FillDocItemChildTable(dt.Rows[0], relation.ChildTable.TableName, true);
			}
		}
		return dt;
	}

	public bool CanSave(int id)
	{
		return true;
	}

	/// <summary>
	/// PrepareSaveDataRow returns null only for a deleted row that never had a key, and then
	/// nothing is written.
	/// </summary>
	public void SaveFolder(DataSet ds)
	{
		if (PrepareSaveDataRow(ds, "folder", "id_folder") != null)
			SaveDataSet(ds, "folder");
	}

	public void SaveCategory(DataSet ds)
	{
		DataRow rowCategory = PrepareSaveDataRow(ds, "category", "id_cat");
		if (rowCategory != null)
		{
			// Before a category row is deleted, its link rows in graphitem_cat and doc_cat are
			// removed by SaveDataSet, inside the same transaction as the category delete.
			SaveDataSet(ds, "category");
		}
	}

	/// <summary>
	/// Replaces the document's whole category set inside one transaction: all of its rows are
	/// deleted and one row is inserted per id. A null or empty list leaves the document with no
	/// categories. Every item must be an int, or the foreach cast throws, the transaction is rolled
	/// back and the exception is rethrown.
	/// </summary>
	public void SaveDocCategories(int idDoc, ICollection catList)
	{
		SqlQuery query = new SqlQuery();
		query.BeginTransaction();
		try
		{
			query.SetParam("id_doc", idDoc);
			query.Execute("DELETE FROM doc_cat WHERE id_doc=:id_doc");
			if (catList != null && catList.Count > 0)
			{
				bool command = false;
				foreach (int id in catList)
				{
					query.SetParam("id_cat", id);
					// Only the first insert passes SQL text; later ids reuse that statement with
					// the new id_cat value.
					if (command) query.ExecuteAgain();
					else
					{
						query.Execute("INSERT INTO doc_cat (id_doc, id_cat) VALUES (:id_doc, :id_cat)");
						command = true;
					}
				}
			}
			query.Commit();
		}
		catch
		{
			query.Rollback();
			throw;
		}
	}

	/// <summary>
	/// Looks only at the first row of the table. A key that is null or 0 marks a new row, which
	/// gets the next key. Example: if the table's highest key is 41, the row is given 42. A deleted
	/// row with no key returns null because it was never stored.
	/// </summary>
	private DataRow PrepareSaveDataRow(DataSet ds, string tableName, string keyField)
	{
		DataTable dataTable = ds.Tables[tableName];
		DataRow dataRow = dataTable.Rows[0];
		DataColumn keyColumn = dataTable.Columns[keyField];
		DataRowVersion version = dataRow.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Current;
		int keyValue = 0;
		if (!dataRow.IsNull(keyColumn, version))
			keyValue = Convert.ToInt32(dataRow[keyColumn, version]);
		if (keyValue == 0)
		{
			if (dataRow.RowState == DataRowState.Deleted)
				return null;
			keyValue = CalcNextKey(tableName, keyField);
			dataRow[keyColumn] = keyValue;
		}
		return dataRow;
	}

	/// <summary>
	/// A document with no key gets the next id_doc and is always serialized with saveAs true. A
	/// deleted document takes the separate delete path and returns. For an existing document that
	/// has an item tree, the stored graphitem rows and their related tables are loaded first, so
	/// the serializer works on the stored rows. FinishSerialize runs only after SaveDataSet has
	/// committed; if that save throws, it is skipped.
	/// </summary>
	public void SaveDoc(DataSet ds, IDocItem docItem, IDocEnv docEnv, IDocTransferable transItem, bool saveAs)
	{
		DataTable dataTable = ds.Tables["document"];
		DataRow dataRow = dataTable.Rows[0];
		DataColumn keyColum = dataTable.Columns["id_doc"];
		int keyValue = 0;
		bool deleteIt = (dataRow.RowState == DataRowState.Deleted);
		DataRowVersion version = deleteIt ? DataRowVersion.Original : DataRowVersion.Current; 
		if (!dataRow.IsNull(keyColum, version))
			keyValue = Convert.ToInt32(dataRow[keyColum, version]);
		if (keyValue == 0)
		{
			if (deleteIt)
				return;
			keyValue = CalcNextKey("document", "id_doc");
			dataRow[keyColum] = keyValue;
			saveAs = true;
		}
		else if (docItem != null && (!deleteIt))
		{
			FillDocItemChildTable(dataRow, "graphitem", true);
		}
		if (deleteIt)
		{
			DeleteDataSetDocument(ds);
			return;
		}
		DataSetSerializer ser = null;
		if (docItem != null)
		{
			System.Runtime.Serialization.StreamingContext ctx = new System.Runtime.Serialization.StreamingContext(System.Runtime.Serialization.StreamingContextStates.Persistence, docEnv);
			ser = new DataSetSerializer(this, ds);
			ser.Serialize(ctx, docItem, saveAs);
		}
		SaveDataSet(ds, "document");
		if (ser != null)
			ser.FinishSerialize();
	}

	/// <summary>
	/// MAX over an empty table gives NULL, which comes back as DBNull, so the first key is 1;
	/// otherwise, for example, a MAX of 17 gives 18.
	/// </summary>
	private int CalcNextKey(string table, string keyField)
	{
		SqlQuery query = new SqlQuery();
		int nextId = 0;
		object obj = query.ExecuteScalar("SELECT MAX(" + keyField + ") FROM " + table);
		if (obj != DBNull.Value && obj != null)
			nextId = Convert.ToInt32(obj);
		return nextId + 1;
	}

	/// <summary>
	/// Counts the graphitem rows already in the DataSet, including rows added but not yet saved, so
	/// items created one after another get distinct keys.
	/// </summary>
	int IDocDSSerialize.CalcNextDocItemKey(DataRow rowDoc)
	{
		DataTable dataTable = FillDocItemChildTable(rowDoc, "graphitem", false);
		DataColumn keyCol = dataTable.Columns["id_item"];
		int maxKey = 0;
		foreach (DataRow row in dataTable.Rows)
		{
			DataRowVersion version = row.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Current;
			int k = Convert.ToInt32(row[keyCol, version]);
			if (k > maxKey)
				maxKey = k;
		}
		return maxKey + 1;
	}

	/// <summary>
	/// Deletes are written before inserts and updates. GetChanges returns copies that hold only the
	/// changed rows but keep the relations, so the recursive writers can walk child tables. A
	/// failure rolls the transaction back and RejectChanges returns the DataSet to its last
	/// accepted state. Success commits and clears the row states.
	/// </summary>
	private void SaveDataSet(DataSet ds, string tableName)
	{
		DbConnection connection = (DbConnection)AppDatabase.Db;
		DbTransaction transact = connection.BeginTransaction();
		try
		{
			DataSet dsChgDeleted = ds.GetChanges(DataRowState.Deleted);
			if (dsChgDeleted != null)
			{
				DataTable table = dsChgDeleted.Tables[tableName];
				if (tableName == "category")
					DeleteCategoryLinks(transact, table);
				SaveDataTableDelete(transact, table);
			}
			DataSet dsChgAddedModified = ds.GetChanges(DataRowState.Added | DataRowState.Modified);
			if (dsChgAddedModified != null)
			{
				DataTable table = dsChgAddedModified.Tables[tableName];
				SaveDataTableWrite(transact, table);
			}
		}
		catch
		{
			transact.Rollback();
			ds.RejectChanges();
			throw;
		}
		transact.Commit();
		ds.AcceptChanges();
	}

	/// <summary>
	/// Removes the graphitem_cat and doc_cat link rows of each deleted category row. The second
	/// delete reuses the same command and its id_cat parameter with only the text changed.
	/// </summary>
	private void DeleteCategoryLinks(DbTransaction transact, DataTable table)
	{
		foreach (DataRow row in table.Rows)
		{
			// A deleted row has no Current version, so the key is read from Original.
			int id = Convert.ToInt32(row["id_cat",DataRowVersion.Original]);
			DbCommand command = transact.Connection.CreateCommand(); command.Transaction = transact;
			command.CommandText = "DELETE FROM graphitem_cat WHERE id_cat=?";
			AppDatabase.CreateAndAppendParam(command, "id_cat", id);
			command.ExecuteNonQuery();
			command.CommandText = "DELETE FROM doc_cat WHERE id_cat=?";
			command.ExecuteNonQuery();
		}
	}

	/// <summary>
	/// Each deleted document with an id_doc has its rows removed from every table reached through
	/// cascading relations, deepest tables first, and then the document row itself.
	/// </summary>
	private void DeleteDataSetDocument(DataSet ds)
	{
		DbConnection connection = (DbConnection)AppDatabase.Db;
		DbTransaction transact = connection.BeginTransaction();
		try
		{
			DataSet dsChgDeleted = ds.GetChanges(DataRowState.Deleted);
			if (dsChgDeleted != null)
			{
				DataTable table = dsChgDeleted.Tables["document"];
				DataColumn col = table.Columns["id_doc"];
				foreach (DataRow row in table.Rows)
				{
					if (!row.IsNull(col, DataRowVersion.Original))
					{
						int idDoc = Convert.ToInt32(row[col,DataRowVersion.Original]);
						DeleteDocumentTable(transact, table, idDoc);
					}
				}
			}
		}
		catch
		{
			transact.Rollback();
			ds.RejectChanges();
			throw;
		}
		transact.Commit();
		ds.AcceptChanges();
	}

	/// <summary>
	/// The parent table is written before its child tables, so a child row never refers to a parent
	/// that is not stored yet.
	/// </summary>
	private void SaveDataTableWrite(DbTransaction transact, DataTable table)
	{
		if (table.Rows.Count > 0)
			WriteDataTable(transact, table);
		foreach (DataRelation rel in table.ChildRelations)
			SaveDataTableWrite(transact, rel.ChildTable);
	}

	/// <summary>
	/// Child tables are deleted before their parent, the reverse of the write order.
	/// </summary>
	private void SaveDataTableDelete(DbTransaction transact, DataTable table)
	{
		foreach (DataRelation rel in table.ChildRelations)
			SaveDataTableDelete(transact, rel.ChildTable);
		if (table.Rows.Count > 0)
			DeleteDataTable(transact, table);
	}

	/// <summary>
	/// Commands are built once, on the first row that needs them, and their parameters are rebuilt
	/// for every row. The ? placeholders are positional, so parameters must be added in the same
	/// column order the SQL builders use. An update that affects more than one row throws a
	/// SerializationException, which makes SaveDataSet roll back.
	/// </summary>
	private void WriteDataTable(DbTransaction transact, DataTable table)
	{
		DbCommand commandInsert = null;
		DbCommand commandUpdate = null;
		Hashtable keyColumns = null;
		DataColumn[] primaryKeyColumns = table.PrimaryKey;
		foreach (DataRow row in table.Rows)
		{
			if ((row.RowState & DataRowState.Added) != 0)
			{
				if (commandInsert == null)
				{
					commandInsert = transact.Connection.CreateCommand();
					commandInsert.Transaction = transact;
					commandInsert.CommandText = BuildInsertCommand(table);
				}
				commandInsert.Parameters.Clear();
				foreach (DataColumn col in table.Columns)
				{
					if (col.ColumnMapping != System.Data.MappingType.Hidden)
					{
						FixParamType(AppDatabase.CreateAndAppendParam(commandInsert, col.ColumnName, row[col]));
					}
				}
				commandInsert.ExecuteNonQuery();
			}
			else if ((row.RowState & DataRowState.Modified) != 0)
			{
				if (commandUpdate == null)
				{
					commandUpdate = transact.Connection.CreateCommand();
					commandUpdate.Transaction = transact;
					commandUpdate.CommandText = BuildUpdateCommand(table);
				}
				commandUpdate.Parameters.Clear();
				if (keyColumns == null)
				{
					keyColumns = new Hashtable(primaryKeyColumns.Length);
					foreach (DataColumn col in primaryKeyColumns)
						keyColumns[col] = true;
				}
				foreach (DataColumn col in table.Columns)
				{
					if (col.ColumnMapping != System.Data.MappingType.Hidden
						&& !keyColumns.ContainsKey(col))
					{
						FixParamType(AppDatabase.CreateAndAppendParam(commandUpdate, col.ColumnName, row[col]));
					}
				}
				// Key values go last because BuildKeyWhereClause places them after all the SET
				// columns.
				foreach (DataColumn col in primaryKeyColumns)
				{
					AppDatabase.CreateAndAppendParam(commandUpdate, col.ColumnName, row[col]);
				}
				int rowAffected = commandUpdate.ExecuteNonQuery();
				if (rowAffected > 1)
				{
					string text = ResMgr.GetString("Messages_Serialization_UpdateMultipleAffectedRows");
					throw new System.Runtime.Serialization.SerializationException(text);
				}
			}
		}
	}

	private void DeleteDataTable(DbTransaction transact, DataTable table)
	{
		DbCommand command = transact.Connection.CreateCommand(); command.Transaction = transact;
		command.CommandText = BuildDeleteCommand(table);
		foreach (DataRow row in table.Rows)
		{
			command.Parameters.Clear();
			foreach (DataColumn col in table.PrimaryKey)
			{
				// Key values come from the Original version, because a deleted row has no Current
				// version.
				object val = row[col,DataRowVersion.Original];
				AppDatabase.CreateAndAppendParam(command, col.ColumnName, val);
			}
			int rowAffected = command.ExecuteNonQuery();
			if (rowAffected > 1)
			{
				string text = ResMgr.GetString("Messages_Serialization_DeleteMultipleAffectedRows");
				throw new System.Runtime.Serialization.SerializationException(text);
			}
		}
	}

	/// <summary>
	/// Follows only relations whose delete rule is Cascade, and deletes each table by id_doc, so
	/// every table in that chain needs an id_doc column.
	/// </summary>
	private void DeleteDocumentTable(DbTransaction transact, DataTable table, int idDoc)
	{
		foreach (DataRelation rel in table.ChildRelations)
		{
			if (rel.ChildKeyConstraint.DeleteRule == System.Data.Rule.Cascade)
			{
				DeleteDocumentTable(transact, rel.ChildTable, idDoc);
			}
		}
		DbCommand command = transact.Connection.CreateCommand(); command.Transaction = transact;
		command.CommandText = BuildDeleteDocCommand(table);
		AppDatabase.CreateAndAppendParam(command, "id_doc", idDoc);
		command.ExecuteNonQuery();
	}

	/// <summary>
	/// Hidden columns are left out. Example: table folder with columns id_folder, parent_folder and
	/// name_folder gives INSERT INTO folder (id_folder,parent_folder,name_folder) VALUES (?,?,?).
	/// </summary>
	private string BuildInsertCommand(DataTable table)
	{
		StringBuilder sql = new StringBuilder("INSERT INTO ");
		sql.Append(table.TableName);
		sql.Append(" (");
		StringBuilder values = new StringBuilder(") VALUES (");
		string sep = string.Empty;
		foreach (DataColumn col in table.Columns)
		{
			if (col.ColumnMapping != System.Data.MappingType.Hidden)
			{
				sql.Append(sep); values.Append(sep); sep = ",";
				sql.Append(col.ColumnName);
				values.Append("?");
			}
		}
		values.Append(")");
		sql.Append(values.ToString());
		return sql.ToString();
	}

	/// <summary>
	/// Key columns are left out of SET. Example: folder keyed on id_folder gives UPDATE folder SET
	/// parent_folder=?,name_folder=? WHERE id_folder=?.
	/// </summary>
	private string BuildUpdateCommand(DataTable table)
	{
		StringBuilder sql = new StringBuilder("UPDATE ");
		sql.Append(table.TableName);
		sql.Append(" SET ");
		string sep = string.Empty;
		DataColumn[] keyColumns = table.PrimaryKey;
		Hashtable keyCols = new Hashtable(keyColumns.Length);
		foreach (DataColumn col in keyColumns)
			keyCols[col] = true;
		foreach (DataColumn col in table.Columns)
		{
			if (col.ColumnMapping != System.Data.MappingType.Hidden && !keyCols.ContainsKey(col))
			{
				sql.Append(sep); sep = ",";
				sql.Append(col.ColumnName);
				sql.Append("=?");
			}
		}
		sql.Append(BuildKeyWhereClause(table));
		return sql.ToString();
	}

	private string BuildDeleteCommand(DataTable table)
	{
		StringBuilder sql = new StringBuilder("DELETE FROM ");
		sql.Append(table.TableName);
		sql.Append(BuildKeyWhereClause(table));
		return sql.ToString();
	}

	private string BuildDeleteDocCommand(DataTable table)
	{
		StringBuilder sql = new StringBuilder("DELETE FROM ");
		sql.Append(table.TableName);
		sql.Append(" WHERE id_doc=?");
		return sql.ToString();
	}

	/// <summary>
	/// Example: key columns a and b give " WHERE a=? AND b=?", with a leading space so the clause
	/// can be appended directly.
	/// </summary>
	private string BuildKeyWhereClause(DataTable table)
	{
		StringBuilder sql = new StringBuilder(" WHERE ");
		string sep = string.Empty;
		foreach (DataColumn col in table.PrimaryKey)
		{
			sql.Append(sep); sep = " AND ";
			sql.Append(col.ColumnName);
			sql.Append("=?");
		}
		return sql.ToString();
	}

	/// <summary>
	/// Only OleDb parameters typed DBTimeStamp are changed: their value is replaced by its string
	/// form. Other parameters pass through untouched.
	/// </summary>
	private void FixParamType(DbParameter param)
	{
		if ((param is System.Data.OleDb.OleDbParameter) &&
			(((System.Data.OleDb.OleDbParameter)param).OleDbType == System.Data.OleDb.OleDbType.DBTimeStamp))
		{
			param.Value = param.Value.ToString();
		};
	}
}
}
