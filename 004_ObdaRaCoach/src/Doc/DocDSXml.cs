/*
 * Holds a whole coach library as one in-memory XmlDocument and moves its data to and from
 * DataSets. The document is rooted at coach and has folders and documents sections, plus a
 * categories section once a category is saved. Reads select elements by XPath and turn each
 * element into a row of the table with the same name, filling parent keys from ancestor elements.
 * Saves go the other way, updating, inserting or removing one folder, category or document element
 * taken from the first row of the given table, with new keys set to the highest existing id plus
 * one. Changes stay in memory until SavePersist writes the document to disk, and Reload discards
 * them by reading the file again.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml;
using ObdaRa.Shared.Tools;

namespace ObdaRa.Coach.Doc
{
	/// <summary>
	/// XmlDocument based implementation of IDocDS.
	/// </summary>
	[Serializable]
	public class DocDSXml : IDocDS, IDocDSSerialize
	{
		/// <summary>
		/// The single document that every read and save works on; the constructors, Reload and
		/// InitEmpty replace it.
		/// </summary>
		private XmlDocument xmlDoc = null;
		/// <summary>
		/// Empty until a file is loaded or SavePersist succeeds; Reload treats an empty or missing
		/// path as a request for a new empty document.
		/// </summary>
		private string fileName = string.Empty;

		#region Class Interface

		//
		//	Structors
		//

		/// <summary>
		/// Returns an empty DocDSXml object. This is used for
		/// instance when creating a new document.
		/// </summary>
		public DocDSXml()
		{
			InitEmpty();
		}

		/// <summary>
		/// If the filename specifies an existing file, read it and
		/// initialize the object, otherwise create an empty
		/// object.
		/// </summary>
		/// <remarks>
		/// Open an existing document.
		/// </remarks>
		/// <param name="fileName">The file to load (.coach file).</param>
		public DocDSXml(string fileName)
		{
			if (fileName == null) fileName = string.Empty;
			this.fileName = fileName;
			// A missing file is not an error here: Reload builds an empty document but keeps the
			// name, so a later SavePersist() creates that file.
			Reload();
		}

		/// <summary>
		/// Create a Coach document based an a custom XmlDocument object.
		/// This document may be not be a complete Coach document
		/// as defined by the documentation.
		/// </summary>
		/// <param name="xmlDoc">An XmlDocument corresponding to a Coach document.</param>
		public DocDSXml(XmlDocument xmlDoc)
		{
			// fileName stays empty, so calling Reload on this object swaps the supplied document
			// for an empty one.
			this.xmlDoc = xmlDoc;
		}

		/// <summary>
		/// Reload the whole document.
		/// </summary>
		public void Reload()
		{
			if (fileName.Length == 0 || !File.Exists(fileName))
			{
				InitEmpty();
			}
			else
			{
				XmlDocument newDoc = new XmlDocument();
				// The file is loaded into a separate object first, so a load error leaves
				// xmlDoc holding the previous document.
				newDoc.Load(fileName);
				xmlDoc = newDoc;
			}
		}

		/// <summary>
		/// Create an empty document.
		/// </summary>
		private void InitEmpty()
		{
			// Builds the minimal skeleton: the declaration, a coach root with schema and product
			// version, and empty folders and documents sections. No categories section is made;
			// SaveCategory adds it when first needed.
			xmlDoc = new XmlDocument();
			XmlDeclaration xmlDecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
			xmlDoc.AppendChild(xmlDecl);
			XmlElement elt = xmlDoc.CreateElement("coach");
			elt.SetAttribute("schemaVersion", "1.0");
			elt.SetAttribute("productVersion", Application.ProductVersion);
			xmlDoc.AppendChild(elt);
			elt = xmlDoc.CreateElement("folders");
			xmlDoc.DocumentElement.AppendChild(elt);
			elt = xmlDoc.CreateElement("documents");
			xmlDoc.DocumentElement.AppendChild(elt);
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// If the document has been loaded from a file,
		/// returns the filename. Otherwise return an empty string.
		/// </summary>
		public string FileName
		{
			get {return fileName;}
		}

		public string DSName
		{
			get {return "Xml";}
		}

		#endregion
		
		#region Public Methods - Read Data

		//
		//	Read Folder
		//

		public XmlNode ReadFolders()
		{
			// Folders are required by the format, so their absence is reported as an invalid file
			// rather than treated as an empty list.
			XmlElement eltTop = (XmlElement)xmlDoc.SelectSingleNode("/coach/folders");
			if (eltTop == null)
			{
				throw new ApplicationException(ResMgr.GetString("Messages_DocDSXml_InvalidFileFormat", fileName));
			}
			return eltTop;
		}

		//
		//	Read Category
		//

		public XmlNode ReadCategories()
		{
			XmlElement eltTop = (XmlElement)xmlDoc.SelectSingleNode("/coach/categories");
			if (eltTop == null)
			{
				// Categories are optional: a fresh element is created but not attached, so callers
				// see no categories and the document is left unchanged.
				eltTop = xmlDoc.CreateElement("categories");
			}
			return eltTop;
		}

		public ICollection ReadDocCategories(int idDoc)
		{
			// Returns the id_cat of each doc_cat child of the matching document as an int array.
			// It returns null, not an empty array, when there are none or the document does not
			// exist.
			XmlNodeList nlist = xmlDoc.SelectNodes(String.Format("/coach/documents/document[@id_doc={0:D}]/doc_cat", idDoc));
			int nLen = nlist.Count;
			if (nLen == 0) return null;
			int [] idCats = new int[nLen];
			for (int i = 0; i < nLen; i++)
			{
				idCats[i] = XmlConvert.ToInt32(((XmlElement)nlist[i]).GetAttribute("id_cat"));
			}
			return idCats;
		}

		//
		//	Read Documents
		//

		public DataSet ReadDocs(DocFilter filter)
		{
			// The filter becomes XPath predicates on document elements. The same path plus
			// /animation then picks up the animation children of only those documents.
			DocFilterQuery dfq = filter.FilterQuery();
			string xpath = dfq.GenerateXPath("/coach/documents/document");
			DataSet ds = new DataSet();
			// The tables are built from the schema before reading, because ReadTableRow skips
			// elements that have no table of the same name.
			DocSchema.ReadXmlSchema(ds);
			ReadTableRows(ds, xmlDoc.SelectNodes(xpath));
			ReadTableRows(ds, xmlDoc.SelectNodes(xpath + "/animation"));
			return ds;
		}

		//
		//	Read Document Contents
		//

		public IDocItem ReadDocContents(DataSet ds)
		{
			DataTable tabDocument = ds.Tables["document"];
			// Only the first document row is expanded, and only its graphitem rows are loaded
			// here. The serializer is given this object, whose
			// IDocDSSerialize.FillDocItemChildTable loads further child tables on demand.
			FillDocItemChildTable(tabDocument.Rows[0], "graphitem", false);
			IDocEnv docEnv = new DocEnvExternal(fileName);
			DataSetSerializer module = new DataSetSerializer(this, ds);
			// The persistence context carries a DocEnvExternal for this file name as its
			// additional state.
			StreamingContext streamCtx = new StreamingContext(StreamingContextStates.Persistence, docEnv);
			return module.Deserialize(streamCtx);
		}

		#endregion

		#region DataSet fillup

		//
		//	DataSet fillup
		//

		DataTable IDocDSSerialize.FillDocItemChildTable(DataRow rowParent, string tabnameChild)
		{
			return FillDocItemChildTable(rowParent, tabnameChild, false);
		}

		/// <summary>
		/// Loads the rows of one child table for the parent row's document on first use. If the
		/// table already holds rows nothing is read, so repeated calls never duplicate rows but
		/// also never add rows for another document. The // in the XPath matches elements at any
		/// depth below the document. When recursive, it descends each child relation using only the
		/// first row of the child table.
		/// </summary>
		private DataTable FillDocItemChildTable(DataRow rowParent, string tabnameChild, bool recursive)
		{
			DataSet ds = rowParent.Table.DataSet;
			DataTable tabChild = ds.Tables[tabnameChild];
			if (tabChild.Rows.Count == 0)
			{
				int idDoc = Convert.ToInt32(rowParent["id_doc"]);
				string _xpath = string.Format("/coach/documents/document[@id_doc = '{0:D}']//{1}", idDoc, tabnameChild);
				ReadTableRows(ds, xmlDoc.SelectNodes(_xpath));
			}

			if (recursive && tabChild.Rows.Count > 0)
			{
				foreach (DataRelation rel in tabChild.ChildRelations)
				{
					FillDocItemChildTable(tabChild.Rows[0], rel.ChildTable.TableName, true);
				}
			}
			return tabChild;
		}

		private void ReadTableRows(DataSet ds, XmlNodeList list)
		{
			foreach (XmlElement elt in list)
			{
				ReadTableRow(ds, elt);
			}
		}

		private void ReadTableRow(DataSet ds, XmlElement elt)
		{
			// Elements are matched to tables by local name; an element with no such table is
			// skipped silently.
			string tabName = elt.LocalName;
			if (!ds.Tables.Contains(tabName)) return;
			DataTable tab = ds.Tables[tabName];
			DataRow row = tab.NewRow();
			XmlElement eltParent;
			// Nested elements usually carry no parent key, so id_doc comes from the nearest
			// document ancestor. The column loop below leaves that value alone when there is no
			// attribute or child element of that name.
			if (tab.Columns.Contains("id_doc") && !elt.HasAttribute("id_doc"))
			{
				eltParent = (XmlElement)elt.SelectSingleNode("ancestor::document");
				if (eltParent != null) row["id_doc"] = eltParent.GetAttribute("id_doc");
			}
			if (tab.Columns.Contains("id_item") && !elt.HasAttribute("id_item"))
			{
				// Likewise id_item is taken from the nearest graphitem ancestor, linking nested
				// rows to their item.
				eltParent = (XmlElement)elt.SelectSingleNode("ancestor::graphitem");
				if (eltParent != null) row["id_item"] = eltParent.GetAttribute("id_item");
			}
			foreach (DataColumn col in tab.Columns)
			{
				string strVal = string.Empty;
				string colName = col.ColumnName;
				// A column is read from an attribute first, otherwise from the text of a child
				// element named after the column.
				if (elt.HasAttribute(colName))
				{
					strVal = elt.GetAttribute(colName);
				}
				else
				{
					XmlElement eltCol = elt[colName];
					if (eltCol != null) strVal = eltCol.InnerText;
				}

				// Empty or absent values are skipped, leaving the column at the value NewRow gave
				// it.
				if (strVal.Length == 0) continue;
				// Typed values are parsed with XmlConvert, with dates read as local time, matching
				// ConvertXmlValue on the save side. Other types are assigned as strings and
				// converted by the column.
				if (col.DataType == typeof(DateTime))
				{
					row[col] = XmlConvert.ToDateTime(strVal, XmlDateTimeSerializationMode.Local);
				}
				else if (col.DataType == typeof(TimeSpan))
				{
					row[col] = XmlConvert.ToTimeSpan(strVal);
				}
				else if (col.DataType == typeof(float))
				{
					row[col] = XmlConvert.ToSingle(strVal);
				}
				else if (col.DataType == typeof(double))
				{
					row[col] = XmlConvert.ToDouble(strVal);
				}
				else if (col.DataType == typeof(decimal))
				{
					row[col] = XmlConvert.ToDecimal(strVal);
				}
				else
				{
					row[col] = strVal;
				}
			}
			tab.Rows.Add(row);
			// Accepting changes marks the loaded rows Unchanged, so later RowState checks such as
			// the Deleted test in the save methods only see the caller's edits.
			tab.AcceptChanges();
		}

		#endregion
	
		#region Save/Update Xml

		public bool CanSave(int id)
		{
			return true;
		}

		/// <summary>
		/// Saves only the first folder row. A deleted row is read through its Original version,
		/// because the current values of a deleted row cannot be accessed. Key 0 means a new
		/// folder: if one with the same name already sits under the same parent its id is reused,
		/// otherwise a new id is allocated, and either way the id is written back into the row. The
		/// element is then updated, removed, or created under its parent folder, or under the
		/// folders root when the parent is 0 or not found.
		/// </summary>
		public void SaveFolder(DataSet ds)
		{
			DataTable tabFolder = ds.Tables["folder"];
			DataRow rowFolder = tabFolder.Rows[0];
			DataColumn colKey = tabFolder.Columns["id_folder"];

			bool deleted = rowFolder.RowState == DataRowState.Deleted;
			DataRowVersion drv = deleted ? DataRowVersion.Original : DataRowVersion.Current;

			int keyId = 0;
			if (!rowFolder.IsNull(colKey, drv))
			{
				keyId = Convert.ToInt32(rowFolder[colKey, drv]);
			}

			int idParentFolder = 0;
			if (!deleted)
			{
				DataColumn colParentFolder = tabFolder.Columns["parent_folder"];
				if (!rowFolder.IsNull(colParentFolder))
				{
					idParentFolder = Convert.ToInt32(rowFolder[colParentFolder]);
				}
			}

			XmlElement eltFolder = null;
			if (keyId == 0)
			{
				if (deleted)
				{
					return;
				}
				DataColumn colFolderName = tabFolder.Columns["name_folder"];
				string folderName = string.Empty;
				if (!rowFolder.IsNull(colFolderName))
				{
					folderName = rowFolder[colFolderName].ToString();
				}

				// For the name O'Neil under parent 4 this builds
				// /coach/folders//folder[@name_folder="O'Neil" and parent::folder[@id_folder=4]].
				string xpath = string.Format("/coach/folders//folder[@name_folder={0} and ", XPathLiteral(folderName));
				if (idParentFolder != 0)
				{
					xpath += string.Format("parent::folder[@id_folder={0:D}]]", idParentFolder);
				}
				else
				{
					xpath += "not(parent::folder)]";
				}
				eltFolder = (XmlElement)xmlDoc.SelectSingleNode(xpath);
				if (eltFolder != null)
				{
					keyId = XmlConvert.ToInt32(eltFolder.GetAttribute("id_folder")); 
				}
				else
				{
					// Ids are drawn from folders at every depth, so nested folders share one key
					// space.
					keyId = CalcNextKey(xmlDoc, "/coach/folders//folder", "id_folder");
				}
				rowFolder[colKey] = keyId;
			}
			else
			{
				// If no element has this id, the code below inserts the row as a new folder that
				// keeps the same id.
				eltFolder = (XmlElement)xmlDoc.SelectSingleNode(string.Format("/coach/folders//folder[@id_folder='{0:D}']", keyId));
			}

			if (eltFolder != null)
			{
				if (deleted)
				{
					XmlNode parentNode = eltFolder.ParentNode;
					if (parentNode != null)
					{
						parentNode.RemoveChild(eltFolder);
					}
				}
				else
				{
					SetFolderAtt(eltFolder, rowFolder);
				}
			}
			else if (!deleted)
			{
				XmlElement eltParent = (XmlElement)xmlDoc.SelectSingleNode("/coach/folders");

				// we look for the correct parent folder in which to add the new folder.
				if (idParentFolder != 0)
				{
					// The leading // searches the whole document, not just below the folders root,
					// for the parent folder by id.
					XmlElement eltTmp = (XmlElement)eltParent.SelectSingleNode(string.Format("//folder[@id_folder = '{0:D}']", idParentFolder));
					if (eltTmp != null)
					{
						eltParent = eltTmp;
					}
				}

				eltFolder = xmlDoc.CreateElement("folder");
				SetFolderAtt(eltFolder, rowFolder);
				eltParent.AppendChild(eltFolder);
			}
		}

		/// <summary>
		/// Mirrors SaveFolder for the first category row. It matches new rows by code_cat under the
		/// same parent instead of by name, and writes id_cat, code_cat, fixed and name_cat.
		/// </summary>
		public void SaveCategory(DataSet ds)
		{
			DataTable tabCat = ds.Tables["category"];
			DataRow rowCat = tabCat.Rows[0];
			DataColumn colKey = tabCat.Columns["id_cat"];

			bool deleted = rowCat.RowState == DataRowState.Deleted;
			DataRowVersion drv = deleted ? DataRowVersion.Original : DataRowVersion.Current;

			int keyId = 0;
			if (!rowCat.IsNull(colKey, drv))
			{
				keyId = Convert.ToInt32(rowCat[colKey, drv]);
			}

			int idParentCat = 0;
			if (!deleted)
			{
				DataColumn colParentCat = tabCat.Columns["parent_cat"];
				if (!rowCat.IsNull(colParentCat))
				{
					idParentCat = Convert.ToInt32(rowCat[colParentCat]);
				}
			}

			XmlElement eltCat = null;
			if (keyId == 0)
			{
				if (deleted)
				{
					return;
				}
				DataColumn colCatCode = tabCat.Columns["code_cat"];
				string catCode = string.Empty;
				if (!rowCat.IsNull(colCatCode))
				{
					catCode = rowCat[colCatCode].ToString();
				}

				string xpath = string.Format("/coach/categories//category[@code_cat={0} and ", XPathLiteral(catCode));
				if (idParentCat != 0)
				{
					xpath += string.Format("parent::category[@id_cat={0:D}]]", idParentCat);
				}
				else
				{
					xpath += "not(parent::category)]";
				}
				eltCat = (XmlElement)xmlDoc.SelectSingleNode(xpath);
				if (eltCat != null)
				{
					keyId = XmlConvert.ToInt32(eltCat.GetAttribute("id_cat")); 
				}
				else
				{
					keyId = CalcNextKey(xmlDoc, "/coach/categories//category", "id_cat");
				}
				rowCat[colKey] = keyId;
			}
			else
			{
				eltCat = (XmlElement)xmlDoc.SelectSingleNode(string.Format("/coach/categories//category[@id_cat='{0:D}']", keyId));
			}

			if (eltCat != null)
			{
				if (deleted)
				{
					XmlNode parentNode = eltCat.ParentNode;
					if (parentNode != null)
					{
						parentNode.RemoveChild(eltCat);
					}
				}
				else
				{
					SetCategoryAtt(eltCat, rowCat);
				}
			}
			else if (!deleted)
			{
				// The categories section is created on the first insert, since new documents start
				// without one.
				XmlElement eltParent = (XmlElement)xmlDoc.DocumentElement.SelectSingleNode("categories");
				if (eltParent == null)
				{
					eltParent = xmlDoc.CreateElement("categories");
					xmlDoc.DocumentElement.AppendChild(eltParent);
				}

				// we look for the correct parent category in which to add the new cat.
				if (idParentCat != 0)
				{
					XmlElement eltTmp = (XmlElement)eltParent.SelectSingleNode(string.Format("//category[@id_cat = '{0:D}']", idParentCat));
					if (eltTmp != null)
					{
						eltParent = eltTmp;
					}
				}

				eltCat = xmlDoc.CreateElement("category");
				SetCategoryAtt(eltCat, rowCat);
				eltParent.AppendChild(eltCat);
			}
		}

		/// <summary>
		/// A null value removes the attribute rather than writing an empty one, so clearing a field
		/// in the row clears it in the file.
		/// </summary>
		private void SetRowAtt(XmlElement elt, DataRow row, string attName)
		{
			if (row.IsNull(attName))
			{
				elt.RemoveAttribute(attName);
			}
			else
			{
				elt.SetAttribute(attName, ConvertXmlValue(row, attName));
			}
		}

		private void SetFolderAtt(XmlElement eltFolder, DataRow rowFolder)
		{
			SetRowAtt(eltFolder, rowFolder, "id_folder");
			SetRowAtt(eltFolder, rowFolder, "name_folder");
		}

		private void SetCategoryAtt(XmlElement eltCat, DataRow rowCat)
		{
			SetRowAtt(eltCat, rowCat, "id_cat");
			SetRowAtt(eltCat, rowCat, "code_cat");
			SetRowAtt(eltCat, rowCat, "fixed");
			SetRowAtt(eltCat, rowCat, "name_cat");
		}

		/// <summary>
		/// Saves the first document row. A new document (key 0) gets the highest id_doc among the
		/// direct document children plus one; a deleted one just has its element removed. Otherwise
		/// docItem, when given, is passed with the data set to DataSetSerializer.Serialize, and the
		/// document element is rebuilt from scratch from the row and its child rows.
		/// </summary>
		public void SaveDoc(DataSet ds, IDocItem docItem, IDocEnv docEnv, IDocTransferable transItem, bool saveAs)
		{
			DataTable tabDoc = ds.Tables["document"];
			DataRow rowDoc = tabDoc.Rows[0];
			DataColumn colKey = tabDoc.Columns["id_doc"];

			int keyId = 0;
			bool deleted = rowDoc.RowState == DataRowState.Deleted;
			DataRowVersion drv = deleted ? DataRowVersion.Original : DataRowVersion.Current;
			if (!rowDoc.IsNull(colKey, drv))
			{
				keyId = Convert.ToInt32(rowDoc[colKey, drv]);
			}

			XmlElement eltDocs = (XmlElement)xmlDoc.SelectSingleNode("/coach/documents");

			XmlElement eltDoc = null;
			if (keyId == 0)
			{
				if (deleted)
				{
					return;
				}
				keyId = CalcNextKey(eltDocs, "document", "id_doc");
				rowDoc[colKey] = keyId;
			}
			else
			{
				eltDoc = (XmlElement)eltDocs.SelectSingleNode(string.Format("document[@id_doc='{0:D}']", keyId));
			}

			DataSetSerializer module = null;
			if (deleted)
			{
				if (eltDoc != null)
				{
					eltDocs.RemoveChild(eltDoc);
				}
			}
			else
			{
				if (docItem != null)
				{
					StreamingContext streamCtx = new StreamingContext(StreamingContextStates.Persistence, docEnv);
					module = new DataSetSerializer(this, ds);
					module.Serialize(streamCtx, docItem, true);
				}
				if (eltDoc != null)
				{
					// Replacing the element drops all its former children. Only what the data
					// set's rows and child relations hold is written back, and the element moves
					// to the end of the documents list.
					eltDocs.RemoveChild(eltDoc);
				}
				eltDoc = SaveDataRow(rowDoc, eltDocs);
			}
		}

		#endregion

		#region Miscellaneous Helpers

		//
		//	Miscellaneous Helpers
		//
		private int CalcNextKey(XmlNode node, string xpath, string keyAtt)
		{
			// Starts at 0, so with no keyed elements the first key is 1; with ids 1, 3 and 7 it
			// returns 8. Elements without the attribute are ignored, and gaps left by deletions
			// are not reused.
			int nextKey = 0;
			foreach (XmlElement elt in node.SelectNodes(xpath))
			{
				string strKey = elt.GetAttribute(keyAtt);
				if (strKey.Length != 0)
				{
					int actKey = XmlConvert.ToInt32(strKey);
					if (actKey > nextKey)
					{
						nextKey = actKey;
					}
				}
			}
			return nextKey + 1;
		}

		private static string XPathLiteral(string value)
		{
			// Picks a quote the value does not contain, since XPath 1.0 literals have no escape.
			// abc gives 'abc' and O'Neil gives "O'Neil". A value with both kinds, a'b"c, becomes
			// concat('a', "'", 'b"c').
			if (value.IndexOf('\'') < 0) return "'" + value + "'";
			if (value.IndexOf('"') < 0) return "\"" + value + "\"";
			return "concat('" + value.Replace("'", "', \"'\", '") + "')";
		}

		int IDocDSSerialize.CalcNextDocItemKey(DataRow rowDoc)
		{
			return 1;
		}

		private XmlElement SaveDataRow(DataRow row, XmlElement eltParent)
		{
			return SaveDataRow(row, eltParent, null);
		}

		/// <summary>
		/// Writes the row, then nests each child row of every child relation inside it, depth
		/// first. This is the shape that ReadTableRow's ancestor lookups read back.
		/// </summary>
		private XmlElement SaveDataRow(DataRow row, XmlElement eltParent, DataRelation parentRelation)
		{
			XmlElement elt = WriteDataRow(row, eltParent, parentRelation);
			DataTable tab = row.Table;
			foreach (DataRelation rel in tab.ChildRelations)
			{
				foreach (DataRow childRow in row.GetChildRows(rel))
				{
					SaveDataRow(childRow, elt, rel);
				}
			}
			return elt;
		}

		private XmlElement WriteDataRow(DataRow row, XmlElement eltParent, DataRelation parentRelation)
		{
			DataTable tab = row.Table;
			XmlElement elt = xmlDoc.CreateElement(tab.TableName);
			foreach (DataColumn col in tab.Columns)
			{
				// Hidden and null columns are never written, so they come back as defaults on
				// load.
				if (col.ColumnMapping == MappingType.Hidden
					|| row.IsNull(col))
				{
					continue;
				}

				string strVal = ConvertXmlValue(row, col);

				// check if this column is a key to the parent relation
				// if so no need to save it as it load back will be done via another relation path
				bool isKey = false;
				// On load these keys are restored from the ancestor document and graphitem
				// elements in ReadTableRow.
				if (parentRelation != null)
				{
					foreach (DataColumn pcol in parentRelation.ChildColumns)
					{
						if (pcol == col)
						{
							isKey = true;
							break;
						}
					}
				}

				if (!isKey)
				{
					if (col.ColumnMapping == MappingType.Attribute)
					{
						if (strVal.Length == 0) continue;
						elt.SetAttribute(col.ColumnName, strVal);
					}
					else if (col.ColumnMapping == MappingType.Element)
					{
						// Element columns always get a child element, even when the value text is
						// empty, whereas empty attribute columns are omitted.
						XmlElement eltCol = xmlDoc.CreateElement(col.ColumnName);
						elt.AppendChild(eltCol);
						if (strVal.Length == 0) continue;
						eltCol.InnerText = strVal;
					}
					else if (col.ColumnMapping == MappingType.SimpleContent)
					{
						if (strVal.Length != 0)
						{
							elt.InnerText = strVal;
						}
					}
				}
			}
			eltParent.AppendChild(elt);
			return elt;
		}

		/// <summary>
		/// Formats dates (local time), spans, floating and decimal numbers and booleans (true or
		/// false) with XmlConvert, so values round-trip through ReadTableRow. Other types use
		/// ToString, and a null value gives an empty string.
		/// </summary>
		private string ConvertXmlValue(DataRow row, DataColumn column)
		{
			string strVal = string.Empty;
			if (!row.IsNull(column))
			{
				if (column.DataType == typeof(DateTime))
				{
					strVal = XmlConvert.ToString((DateTime) row[column], XmlDateTimeSerializationMode.Local);
				}
				else if (column.DataType == typeof(TimeSpan))
				{
					strVal = XmlConvert.ToString((TimeSpan) row[column]);
				}
				else if (column.DataType == typeof(float))
				{
					strVal = XmlConvert.ToString((float) row[column]);
				}
				else if (column.DataType == typeof(double))
				{
					strVal = XmlConvert.ToString((double) row[column]);
				}
				else if (column.DataType == typeof(decimal))
				{
					strVal = XmlConvert.ToString((decimal) row[column]);
				}
				else if (column.DataType == typeof(bool))
				{
					strVal = XmlConvert.ToString((bool) row[column]);
				}
				else
				{
					strVal = row[column].ToString();
				}
			}
			return strVal;
		}

		private string ConvertXmlValue(DataRow row, string columnName)
		{
			return ConvertXmlValue(row, row.Table.Columns[columnName]);
		}

		/// <summary>
		/// Replaces the document's category links: all doc_cat children are removed, then one is
		/// added per id. A null or empty list leaves none, and an unknown idDoc changes nothing.
		/// </summary>
		public void SaveDocCategories(int idDoc, ICollection catList)
		{
			XmlElement eltDoc = (XmlElement)xmlDoc.SelectSingleNode(String.Format("/coach/documents/document[@id_doc={0:D}]", idDoc));
			if (eltDoc == null) return;
			foreach (XmlNode node in eltDoc.SelectNodes("doc_cat"))
			{
				eltDoc.RemoveChild(node);
			}
			if (catList == null || catList.Count == 0) return;
			foreach (int idCat in catList)
			{
				XmlElement elt = xmlDoc.CreateElement("doc_cat");
				elt.SetAttribute("id_cat", XmlConvert.ToString(idCat));
				eltDoc.AppendChild(elt);
			}
		}

	
		#endregion

		#region IDocSerialize Members

		/// <summary>
		/// A document that was never loaded or saved has an empty name, so this overload throws for
		/// it.
		/// </summary>
		public void SavePersist()
		{
			SavePersist(fileName);
		}

		/// <summary>
		/// The stored file name changes only after a successful save, so a failed Save keeps the
		/// old name.
		/// </summary>
		public void SavePersist(string fileName)
		{
			if (fileName == null || fileName.Length == 0)
			{
				throw new ArgumentNullException("fileName");
			}
			xmlDoc.Save(fileName);
			this.fileName = fileName;
		}

		/// <summary>
		/// Returns the live document itself. Changes made through it bypass the data set logic but
		/// are written by SavePersist.
		/// </summary>
		public XmlDocument SaveDocument
		{
			get { return xmlDoc; }
		}


		#endregion
	}
}
