/*
 * One document of a document tree. A node read from a store is built from its row of the document
 * table (and its animation row, if the data set has one); a new node gets a type and a name and
 * an id of 0 until it is saved. The node keeps every header value of its row, so a save writes the
 * whole row again. The item tree and the category ids are read from the store on first use and
 * kept until the document is closed. A save builds a data set on the document schema whose row
 * starts from the stored state, so the store sees an insert for a new document and an update
 * otherwise; a copy writes a new node, or the document of the same name in the target folder, in
 * the target store.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text;

using ObdaRa.Shared.Tools;
using ObdaRa.Coach.Animation;
using ObdaRa.Coach.Options;

namespace ObdaRa.Coach.Doc
{
	/// <summary>
	/// A document node.
	/// </summary>
	[Serializable]
	public class DocNodeDoc : DocNode
	{
		/// <summary>Key of the document in its store (id_doc); 0 until it is saved.</summary>
		private int m_id;
		/// <summary>
		/// The type given to a new node. Invalid for a node read from a store, whose type comes
		/// from its store and its type_doc.
		/// </summary>
		private DocNodeType m_nodeType = DocNodeType.Invalid;
		private DocType m_docType = DocType.Coach;
		private string m_guid;
		/// <summary>Dates are boxed DateTime values, or null when the row has none.</summary>
		private object m_creationTime;
		private object m_lastWriteTime;
		private object m_lastAccessTime;
		private string m_author;
		private string m_note;
		/// <summary>Page settings: a Size, Margins and a bool, each null when not stored.</summary>
		private object m_paperSize;
		private object m_margins;
		private object m_landscape;
		private AnimationData m_animation;
		private CategoryList m_categories;
		private bool m_categoriesRead;
		private bool m_categoriesModified;
		/// <summary>The item tree, read on first use; Document.Close drops it.</summary>
		[NonSerialized]
		private IDocItem m_contents;
		/// <summary>The folder id and whether an animation row exists, as the store has them.</summary>
		private int m_idFolderStored;
		private bool m_animationStored;

		/// <summary>
		/// Builds the node from a row of a document table; columns the table lacks stay unset.
		/// </summary>
		public DocNodeDoc(DataRow rowDoc)
		{
			m_id = Convert.ToInt32(rowDoc["id_doc"]);
			SetName(GetRowString(rowDoc, "name_doc"));
			m_guid = GetRowString(rowDoc, "guid_doc");

			object typeDoc = GetRowValue(rowDoc, "type_doc");
			if (typeDoc != null && Convert.ToInt32(typeDoc) == (int)DocType.Template)
			{
				m_docType = DocType.Template;
			}

			m_creationTime = GetRowDateTime(rowDoc, "cdate");
			m_lastWriteTime = GetRowDateTime(rowDoc, "mdate");
			m_lastAccessTime = GetRowDateTime(rowDoc, "adate");
			m_note = GetRowString(rowDoc, "note_doc");
			m_author = GetRowString(rowDoc, "author");

			object width = GetRowValue(rowDoc, "paper_width");
			object height = GetRowValue(rowDoc, "paper_height");
			if (width != null && height != null)
			{
				m_paperSize = new Size(Convert.ToInt32(width), Convert.ToInt32(height));
			}
			object left = GetRowValue(rowDoc, "margin_left");
			object top = GetRowValue(rowDoc, "margin_top");
			object right = GetRowValue(rowDoc, "margin_right");
			object bottom = GetRowValue(rowDoc, "margin_bottom");
			if (left != null && top != null && right != null && bottom != null)
			{
				m_margins = new Margins(Convert.ToInt32(left), Convert.ToInt32(right), Convert.ToInt32(top), Convert.ToInt32(bottom));
			}
			object landscape = GetRowValue(rowDoc, "landscape");
			if (landscape != null)
			{
				m_landscape = Convert.ToBoolean(landscape);
			}

			object idFolder = GetRowValue(rowDoc, "id_folder");
			if (idFolder != null)
			{
				m_idFolderStored = Convert.ToInt32(idFolder);
			}

			// The animation row of this document, if the data set read one.
			DataSet ds = rowDoc.Table.DataSet;
			if (ds != null && ds.Tables.Contains(DocSchema.AnimationTableName))
			{
				foreach (DataRow rowAni in ds.Tables[DocSchema.AnimationTableName].Rows)
				{
					if (rowAni.RowState != DataRowState.Deleted && Convert.ToInt32(rowAni["id_doc"]) == m_id)
					{
						m_animation = new AnimationData(rowAni);
						m_animationStored = true;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Creates a new, unsaved document of the given type. The author is the default author of
		/// the options.
		/// </summary>
		public DocNodeDoc(DocNodeType nodeType, string name)
		{
			switch (nodeType)
			{
				case DocNodeType.DocExerciseTemplate:
					m_docType = DocType.Template;
					m_nodeType = nodeType;
					break;
				case DocNodeType.DocExtern:
					m_nodeType = nodeType;
					break;
				default:
					m_nodeType = DocNodeType.DocExercise;
					break;
			}
			SetName(name);
			m_author = CoachOpt.Author;
			// A new document has no stored categories to read.
			m_categoriesRead = true;
		}

		#region Row helpers

		private static object GetRowValue(DataRow row, string column)
		{
			if (!row.Table.Columns.Contains(column) || row.IsNull(column))
			{
				return null;
			}
			return row[column];
		}

		private static string GetRowString(DataRow row, string column)
		{
			object val = GetRowValue(row, column);
			return (val != null) ? val.ToString() : null;
		}

		private static object GetRowDateTime(DataRow row, string column)
		{
			object val = GetRowValue(row, column);
			return (val != null) ? (object)Convert.ToDateTime(val) : null;
		}

		private static object ToDbValue(object val)
		{
			return (val != null) ? val : DBNull.Value;
		}

		#endregion

		#region DocNode Overrides

		public override bool IsDoc
		{
			get { return true; }
		}

		public override int ID
		{
			get { return m_id; }
		}

		/// <summary>
		/// Only documents of a plugin store are external.
		/// </summary>
		public override bool IsExtern
		{
			get { return NodeType == DocNodeType.DocExtern; }
		}

		protected override DocNodeType OnGetNodeType()
		{
			if (m_nodeType != DocNodeType.Invalid)
			{
				return m_nodeType;
			}
			if (GetDS() is DocDSPlugin)
			{
				return DocNodeType.DocExtern;
			}
			return (m_docType == DocType.Template) ? DocNodeType.DocExerciseTemplate : DocNodeType.DocExercise;
		}

		protected override object OnGetInfo(DocNodeInfo info)
		{
			switch (info)
			{
				case DocNodeInfo.Author:
					return m_author;
				case DocNodeInfo.Note:
					return m_note;
				case DocNodeInfo.Categories:
					return GetCategories();
				case DocNodeInfo.CreationTime:
					return m_creationTime;
				case DocNodeInfo.LastWriteTime:
					return m_lastWriteTime;
				case DocNodeInfo.LastAccessTime:
					return m_lastAccessTime;
				case DocNodeInfo.GUID:
					return m_guid;
				case DocNodeInfo.DocID:
					return (m_id != 0) ? (object)m_id : null;
				case DocNodeInfo.DocFolderName:
					return (Parent != null) ? Parent.Name : null;
				case DocNodeInfo.DocFolderPath:
					return GetFolderPath();
				case DocNodeInfo.DocContents:
					return GetDocContents();
				case DocNodeInfo.DocAnimationData:
					return m_animation;
				case DocNodeInfo.DocPagePaperSize:
					return m_paperSize;
				case DocNodeInfo.DocPageMargins:
					return m_margins;
				case DocNodeInfo.DocPageLandscape:
					return m_landscape;
				case DocNodeInfo.PreviewImage:
					{
						DocDSPlugin docDSPlugin = GetDS() as DocDSPlugin;
						return (docDSPlugin != null && m_id != 0) ? docDSPlugin.GetLocalPreview(m_id) : null;
					}
			}
			return base.OnGetInfo(info);
		}

		protected override void OnSetInfo(DocNodeInfo info, object val)
		{
			switch (info)
			{
				case DocNodeInfo.Author:
					m_author = (val != null) ? val.ToString() : null;
					break;
				case DocNodeInfo.Note:
					m_note = (val != null) ? val.ToString() : null;
					break;
				case DocNodeInfo.Categories:
					m_categories = (val == null || val is CategoryList) ? (CategoryList)val : new CategoryList((ICollection)val);
					m_categoriesRead = true;
					m_categoriesModified = true;
					break;
				case DocNodeInfo.CreationTime:
					m_creationTime = val;
					break;
				case DocNodeInfo.ModificationTime:
				case DocNodeInfo.LastWriteTime:
					m_lastWriteTime = val;
					break;
				case DocNodeInfo.LastAccessTime:
					m_lastAccessTime = val;
					break;
				case DocNodeInfo.GUID:
					m_guid = (val != null) ? val.ToString() : null;
					break;
				case DocNodeInfo.DocContents:
					m_contents = (IDocItem)val;
					break;
				case DocNodeInfo.DocAnimationData:
					m_animation = (AnimationData)val;
					break;
				case DocNodeInfo.DocPagePaperSize:
					m_paperSize = val;
					break;
				case DocNodeInfo.DocPageMargins:
					m_margins = val;
					break;
				case DocNodeInfo.DocPageLandscape:
					m_landscape = val;
					break;
				default:
					base.OnSetInfo(info, val);
					break;
			}
		}

		/// <summary>
		/// Names of the user folders above the document, from the top, joined by the directory
		/// separator; empty for a document at the top level.
		/// </summary>
		private string GetFolderPath()
		{
			StringBuilder sb = new StringBuilder();
			for (DocNode folder = Parent; folder != null && folder.NodeType == DocNodeType.FolderUser; folder = folder.Parent)
			{
				if (sb.Length > 0)
				{
					sb.Insert(0, Path.DirectorySeparatorChar);
				}
				sb.Insert(0, folder.Name);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Reads the item tree from the store on first use. External documents are opened by
		/// their plugin instead, so they only have the item tree a save has put here.
		/// </summary>
		public override IDocItem GetDocContents()
		{
			if (m_contents == null && m_id != 0 && NodeType != DocNodeType.DocExtern)
			{
				IDocDS docDS = GetDS();
				if (docDS != null)
				{
					m_contents = docDS.ReadDocContents(InitDocDS());
				}
			}
			return m_contents;
		}

		public override CategoryList GetCategories()
		{
			if (!m_categoriesRead)
			{
				m_categoriesRead = true;
				IDocDS docDS = GetDS();
				if (docDS != null && m_id != 0)
				{
					ICollection cats = docDS.ReadDocCategories(m_id);
					if (cats != null)
					{
						m_categories = new CategoryList(cats);
					}
				}
			}
			return m_categories;
		}

		public override void OnDeletedCategory(int idCat)
		{
			// The store has already dropped the links of the category; only the cached list
			// is left to mend.
			if (m_categories != null && m_categories.Contains(idCat))
			{
				m_categories.Remove(idCat);
			}
		}

		/// <summary>
		/// Writes the current time as the last access of a stored document. Exchange files keep
		/// no access time, so documents read from one are left alone.
		/// </summary>
		public override bool SetLastAccess()
		{
			IDocDS docDS = GetDS();
			if (m_id == 0 || docDS == null || docDS is DocDSXml)
			{
				return false;
			}

			DateTime now = DateTime.Now;
			using (DataSet ds = new DataSet())
			{
				// This schema holds only the key and adate, so the update touches nothing else.
				DocSchema.ReadXmlSchemaDocLastAccessDate(ds);
				DataTable table = ds.Tables[DocSchema.DocumentTableName];
				DataRow row = table.NewRow();
				row["id_doc"] = m_id;
				table.Rows.Add(row);
				table.AcceptChanges();
				row["adate"] = now;
				docDS.SaveDoc(ds, null, null, null, false);
			}
			m_lastAccessTime = now;

			DocTree tree = GetTree();
			if (tree != null)
			{
				tree.ResetFolderRecent();
			}
			return true;
		}

		public override bool CanRename()
		{
			return IsEditable();
		}

		public override bool CanSave()
		{
			return IsEditable();
		}

		public override bool CanDelete()
		{
			return IsEditable();
		}

		public override bool GetDeletePrompt(out string message)
		{
			message = ResMgr.GetString("Messages_DocNode_PromptDeleteDoc", Name);
			return true;
		}

		public override void OnDelete()
		{
			if (m_id != 0)
			{
				IDocDS docDS = GetDS();
				using (DataSet ds = InitDocDS())
				{
					ds.Tables[DocSchema.DocumentTableName].Rows[0].Delete();
					docDS.SaveDoc(ds, null, null, this, false);
				}
				m_id = 0;
			}

			DocTree tree = GetTree();
			if (tree != null)
			{
				tree.RemoveDocFromSearchResult(this);
				tree.ResetFolderRecent();
			}
		}

		/// <summary>
		/// A document moves only between folders of its own store.
		/// </summary>
		public override bool CanMoveTo(DocNode parent)
		{
			return (parent is DocNodeParentFolder) && parent != Parent && parent.GetDS() == GetDS() && CanSave();
		}

		public override bool CanCopyTo(DocNode parent)
		{
			return (parent is DocNodeParentFolder) && parent.CanCreateDoc();
		}

		/// <summary>
		/// Asks before a document of the same type and name in the target folder is replaced. A
		/// copy into its own folder gets a new name instead, so it needs no question.
		/// </summary>
		public override bool GetOverwritePrompt(DocNode parent, out string prompt)
		{
			prompt = string.Empty;
			DocNode nodeDup = parent.FindDocByName(GetCopyType(parent.GetDS()), Name);
			if (nodeDup != null && nodeDup != this)
			{
				prompt = ResMgr.GetString("Messages_DocNode_PromptOverwriteDoc", parent.Name, Name);
			}
			return true;
		}

		/// <summary>
		/// The type of a copy in the target store: external in a plugin store, and an external
		/// document copied elsewhere becomes an exercise.
		/// </summary>
		private DocNodeType GetCopyType(IDocDS docDSTarget)
		{
			DocNodeType copyType = NodeType;
			if (docDSTarget is DocDSPlugin)
			{
				copyType = DocNodeType.DocExtern;
			}
			else if (copyType == DocNodeType.DocExtern)
			{
				copyType = DocNodeType.DocExercise;
			}
			return copyType;
		}

		public override void MoveTo(DocNode parent)
		{
			// Replace the document of the same name within the destination folder.
			DocNode nodeDup = parent.FindDocByName(NodeType, Name);
			if (nodeDup != null && nodeDup != this)
			{
				nodeDup.Delete();
			}

			// Save runs after the node is relinked, so the save sees the new parent.
			this.Remove();
			((DocNodeParentFolder)parent).AppendChild(this);
			this.Save(SaveScope.Node);
		}

		public override void CopyTo(DocNode parent)
		{
			OnSave(parent.GetDS(), null, parent, SaveScope.Node | SaveScope.Contents | SaveScope.Categories, SaveFlags.SaveCopy);
		}

		protected override DocNode OnSave(IDocDS docDSTarget, IDocEnv docEnv, DocNode parent, SaveScope scope, SaveFlags flags)
		{
			// Save the designated parent to the datasource.
			DocNode parentSave = SaveParent(docDSTarget, docEnv, parent, scope, flags);

			// The contents come from the store of this node, also for a copy into another store. A
			// plugin store keeps them only in its item's file, which is read and imported as the
			// importer does.
			IDocItem docItem = null;
			if ((scope & SaveScope.Contents) != 0)
			{
				docItem = GetDocContents();
				DocDSPlugin docDSPlugin = GetDS() as DocDSPlugin;
				if (docItem == null && docDSPlugin != null && m_id != 0)
				{
					using (DocTransfer transfer = docDSPlugin.ReadDocTransfer(m_id))
					{
						if (transfer != null && transfer.ImportDoc(transfer.GetDocument()))
						{
							docItem = transfer.GetDocument().GetDocContents();
						}
					}
				}
			}

			if ((flags & SaveFlags.SaveCopy) == 0)
			{
				SaveNode(docDSTarget, docEnv, parentSave, scope, docItem, false);
				return this;
			}

			// A copy goes into the saved parent folder, or into the contents folder of the tree
			// when that belongs to the target store.
			DocNodeParentFolder parentFolder = parentSave as DocNodeParentFolder;
			if (parentFolder == null)
			{
				DocNodeParentFolder dsFolderContents = DocTree.Tree.FolderContents as DocNodeParentFolder;
				if (dsFolderContents != null && dsFolderContents.GetDS() == docDSTarget)
				{
					parentFolder = dsFolderContents;
				}
			}

			DocNodeType copyType = GetCopyType(docDSTarget);

			// A copy beside itself gets a new name; another document of the same name is replaced
			// by the copy.
			string name = Name;
			DocNodeDoc nodeCopy = null;
			if (parentFolder != null)
			{
				DocNode nodeDup = parentFolder.FindDocByName(copyType, name);
				if (nodeDup == this)
				{
					NameMgr.CheckDupName(ref name, false, parentFolder.ChildDocuments, true);
				}
				else
				{
					nodeCopy = nodeDup as DocNodeDoc;
				}
			}
			if (nodeCopy == null)
			{
				nodeCopy = new DocNodeDoc(copyType, name);
				if (parentFolder != null)
				{
					parentFolder.AppendChild(nodeCopy);
				}
			}

			nodeCopy.CopyHeaderInfo(this);
			// A plugin store exports and draws the copy node itself, so the copy holds the contents.
			if (docDSTarget is DocDSPlugin)
			{
				nodeCopy.m_contents = docItem;
			}
			// All items are written, since the rows of the target may hold other data.
			nodeCopy.SaveNode(docDSTarget, docEnv, parentFolder, scope | SaveScope.Categories, docItem, true);
			return nodeCopy;
		}

		#endregion

		#region Saving

		/// <summary>
		/// Writes the node to docDS into the folder parentSave: the document row (and animation
		/// row), the item tree when docItem is given, and the categories when they were changed or
		/// the scope asks for them. Category ids and the references of the items go through
		/// docEnv.
		/// </summary>
		private void SaveNode(IDocDS docDS, IDocEnv docEnv, DocNode parentSave, SaveScope scope, IDocItem docItem, bool saveAs)
		{
			bool isNew = (m_id == 0);
			if (docItem != null || isNew)
			{
				// Sets the creation time as well when there is none.
				SetInfo(DocNodeInfo.ModificationTime, DateTime.Now);
			}
			// Documents of a plugin store have no GUID.
			if (string.IsNullOrEmpty(m_guid) && !(docDS is DocDSPlugin))
			{
				m_guid = Guid.NewGuid().ToString("B").ToUpper();
			}

			int idFolder = (parentSave != null) ? parentSave.ID : 0;
			using (DataSet ds = InitDocDS(idFolder))
			{
				docDS.SaveDoc(ds, docItem, docEnv, this, saveAs);

				// A new document has its key now; a plugin store may also give a moved one a new
				// key.
				m_id = Convert.ToInt32(ds.Tables[DocSchema.DocumentTableName].Rows[0]["id_doc"]);
			}
			m_idFolderStored = idFolder;
			m_animationStored = (m_animation != null);

			if (m_categoriesModified || (scope & SaveScope.Categories) != 0)
			{
				CategoryList cats = GetCategories();
				if (cats != null && docEnv != null)
				{
					cats = cats.TranslateCategories(docEnv);
				}
				docDS.SaveDocCategories(m_id, cats);
				m_categoriesModified = false;
			}
		}

		/// <summary>
		/// Gives a data set on the document schema that holds the row of this document (and its
		/// animation row) for reading the contents from the store, or for a store that reads
		/// external documents itself.
		/// </summary>
		public DataSet InitDocDS()
		{
			return InitDocDS((Parent != null) ? Parent.ID : m_idFolderStored);
		}

		/// <summary>
		/// The rows start from what the store holds, so a stored document gives an updated row and
		/// a new one an added row; an animation row that is no longer needed is deleted.
		/// </summary>
		private DataSet InitDocDS(int idFolder)
		{
			DataSet ds = new DataSet();
			DocSchema.ReadXmlSchema(ds);

			DataTable tableDoc = ds.Tables[DocSchema.DocumentTableName];
			DataRow rowDoc = tableDoc.NewRow();
			rowDoc["id_doc"] = m_id;
			if (m_idFolderStored != 0)
			{
				rowDoc["id_folder"] = m_idFolderStored;
			}
			tableDoc.Rows.Add(rowDoc);

			DataTable tableAni = ds.Tables[DocSchema.AnimationTableName];
			DataRow rowAni = null;
			if (m_id != 0 && m_animationStored)
			{
				rowAni = tableAni.NewRow();
				rowAni["id_doc"] = m_id;
				tableAni.Rows.Add(rowAni);
			}

			if (m_id != 0)
			{
				ds.AcceptChanges();
			}

			rowDoc["id_folder"] = (idFolder != 0) ? (object)idFolder : DBNull.Value;
			rowDoc["guid_doc"] = ToDbValue(m_guid);
			rowDoc["name_doc"] = Name;
			rowDoc["type_doc"] = (int)((NodeType == DocNodeType.DocExerciseTemplate) ? DocType.Template : DocType.Coach);
			rowDoc["cdate"] = ToDbValue(m_creationTime);
			rowDoc["mdate"] = ToDbValue(m_lastWriteTime);
			rowDoc["adate"] = ToDbValue(m_lastAccessTime);
			rowDoc["note_doc"] = ToDbValue(m_note);
			rowDoc["author"] = ToDbValue(m_author);
			if (m_paperSize is Size)
			{
				Size paperSize = (Size)m_paperSize;
				rowDoc["paper_width"] = paperSize.Width;
				rowDoc["paper_height"] = paperSize.Height;
			}
			if (m_margins is Margins)
			{
				Margins margins = (Margins)m_margins;
				rowDoc["margin_left"] = margins.Left;
				rowDoc["margin_top"] = margins.Top;
				rowDoc["margin_right"] = margins.Right;
				rowDoc["margin_bottom"] = margins.Bottom;
			}
			rowDoc["landscape"] = ToDbValue(m_landscape);

			if (m_animation != null)
			{
				if (rowAni == null)
				{
					rowAni = tableAni.NewRow();
					rowAni["id_doc"] = m_id;
					tableAni.Rows.Add(rowAni);
				}
				m_animation.FillRow(rowAni);
			}
			else if (rowAni != null)
			{
				rowAni.Delete();
			}
			return ds;
		}

		#endregion
	}
}
