/*
 * Holds a folder's children in a list that derived folders fill, usually during OnInit, through
 * the Append methods. Folders come from a nested XML tree and documents come from rows of the
 * 'document' table. Filled is the same initialized bit that Init sets, so once a folder is filled,
 * FileChildDocument adds nothing more to it. Appending a document looks for an existing child with
 * the same non-zero id only when the list already has entries, so filing the same row twice
 * returns the existing node. Creating a folder saves it at once.
 */
using System;
using System.Xml;
using System.Data;
using System.Collections;
using ObdaRa.Shared.Tools;

namespace ObdaRa.Coach.Doc
{
	/// <summary>
	/// Summary description for DocNodeParentFolder.
	/// </summary>
	[Serializable]
	public class DocNodeParentFolder : DocNodeFolder
	{
		/// <summary>The collection of children.</summary>
		protected ArrayList	m_children;

		/// <summary>
		/// Setting this to false lets the next Init call OnInit again; setting it to true stops
		/// Init from calling OnInit.
		/// </summary>
		public bool Filled
		{
			get	{ return IsInitialized(); }
			set	{ SetInitialized(value); }
		}
		/// <summary>
		/// Identifies itself as a parent folder.
		/// </summary>
		public override bool IsParentFolder
		{
			get	{ return true; }
		}

		// **********************************************
		#region | Init/Load methods.                       |
		// Descendant classes use AppendChild* methods to |
		// fill this folder. Normally, a descendant class |
		// implements OnInit to fill the folder.          |
		// **********************************************
		/// <summary>
		/// Appends a child node to this folder.
		/// </summary>
		/// <param name="node"></param>
		public void AppendChild(DocNode node)
		{
			// The list is created lazily, so a folder with nothing appended keeps m_children null
			// and OnGetChildren falls back to the empty base enumeration.
			if (m_children == null)
			{
				m_children = new ArrayList();
			}
			m_children.Add(node);
			SetChild(node);
		}
		/// <summary>
		/// Appends the child folders for the given folder node.
		/// </summary>
		/// <param name="xmlParentFolder"></param>
		protected void AppendChildFolders(XmlNode xmlParentFolder)
		{
			foreach (XmlElement xmlFolder in xmlParentFolder.SelectNodes("folder"))
			{
				DocNodeFolderUser	folder = AppendFolder(xmlFolder);

				// Recursion is depth-first: each folder element is appended here, then its own
				// nested folder elements are appended under the new folder.
				folder.AppendChildFolders(xmlFolder);
			}
		}
		/// <summary>
		/// Appends a single user folder described by the given XML element.
		/// </summary>
		/// <param name="xmlFolder"></param>
		private DocNodeFolderUser AppendFolder(XmlElement xmlFolder)
		{
			// XmlConvert.ToInt32 throws if id_folder is missing or is not an integer, while a
			// missing name_folder gives an empty string.
			int		idFolder = System.Xml.XmlConvert.ToInt32(xmlFolder.GetAttribute("id_folder"));
			string	nameFolder = xmlFolder.GetAttribute("name_folder");

			DocNodeFolderUser	folder = new DocNodeFolderUser(idFolder, nameFolder);
			AppendChild(folder);
			return folder;
		}
		/// <summary>
		/// Appends the documents from the dataset to this folder.
		/// </summary>
		/// <param name="dsDocs"></param>
		protected void AppendChildDocuments(DataSet dsDocs)
		{
			foreach (DataRow rowDoc in dsDocs.Tables["document"].Rows)
			{
				AppendChildDocument(rowDoc, false);
			}
		}
		/// <summary>
		/// Places a document in its proper folder, but only if the folder hasn't already been loaded.
		/// </summary>
		/// <param name="rowDoc">The document row.</param>
		public void FileChildDocument(DataRow rowDoc)
		{
			// If this folder already has been initialized, then don't re-init it by filing this
			// document.
			if (IsInitialized())
			{
				return;
			}

			// Only a folder that already has children can hold a duplicate, so the id scan is
			// skipped when the list is empty.
			bool	checkIfPresent = (m_children != null) ? m_children.Count > 0 : false;

			AppendChildDocument(rowDoc, checkIfPresent);
		}
		/// <summary>
		/// Adds a child document to the node, or returns the existing child
		/// document with the same id.
		/// </summary>
		/// <param name="rowDoc">The child document node.</param>
		/// <returns>Returns the appended document node.</returns>
		public DocNodeDoc AppendChildDocument(DataRow rowDoc)
		{
			bool	checkIfPresent = (m_children != null) ? m_children.Count > 0 : false;

			return AppendChildDocument(rowDoc, checkIfPresent);
		}
		private DocNodeDoc AppendChildDocument(DataRow rowDoc, bool checkIfPresent)
		{
			if (checkIfPresent)
			{
				int	idDoc = System.Convert.ToInt32(rowDoc["id_doc"]);
				// An id of zero skips the duplicate check, so two rows with id 0 produce two
				// separate children.
				if (idDoc != 0)
				{
					// Check for an existing node with the
					// same id.
					foreach (DocNode node in m_children)
					{
						if ((node is DocNodeDoc) && (node.ID == idDoc))
						{
							return (DocNodeDoc)node;
						}
					}
				}
			}

			DocNodeDoc	nodeNew = new DocNodeDoc(rowDoc);
			AppendChild(nodeNew);
			return nodeNew;
		}

		#endregion

		protected override IEnumerable OnGetChildren(DocFilter filter)
		{
			if (m_children == null)
			{
				return base.OnGetChildren(filter);
			}

			return filter.FilterDocNodes(m_children);
		}
		/// <summary>
		/// Finds the child folder with the specified id, returning null
		/// if not found.
		/// </summary>
		/// <param name="id">The folder id.</param>
		/// <returns>Returns the specified folder or null.</returns>
		protected DocNodeParentFolder	FindFolderById(int id)
		{
			if (ID == id)
			{
				return this;
			}

			// ChildFolders does not call Init, so only folders that are already loaded are
			// searched. This folder is checked first, and the first depth-first match is returned.
			foreach (DocNodeParentFolder subfolder in this.ChildFolders)
			{
				DocNodeParentFolder nodeFound = subfolder.FindFolderById(id);
				if (nodeFound != null)
				{
					return nodeFound;
				}
			}
			return null;
		}

		// ***********************
		// Document Methods
		// ***********************
		// Doc Create/{Add}/Delete methods.
		/// <inheritdoc/>
		public override void RemoveChild(DocNode node)
		{
			base.RemoveChild (node);
			if(m_children != null)
			{
				m_children.Remove(node);
			}
		}

		// Document Node Methods
		/// <inheritdoc/>
		public override bool CanCreateDoc()
		{
			// Creation is allowed only when a data source exists and reports that it can save this
			// node's id.
			return IsEditable();
		}
		/// <inheritdoc/>
		public override DocNode CreateDoc(DocNodeType nodeType, string name)
		{
			// The new document is only added to the list; unlike CreateFolder, nothing is saved
			// here.
			DocNode	nodeNew = new DocNodeDoc(nodeType, name);

			AppendChild(nodeNew);

			return nodeNew;
		}

		// **************************
		// Method: CanCreateFolder
		// Description: Called by the UI to check if we the node can create
		// a folder.
		// **************************
		public override bool CanCreateFolder()
		{
			return IsEditable();
		}
		/// <summary>
		/// Creates a new folder.
		/// </summary>
		public override DocNode CreateFolder()
		{
			// The resource name is renumbered against the existing child folders so that the new
			// folder does not clash with them.
			string	newName = ResMgr.GetString("UI_DocNode_NewFolder");

			// Get a unique name.
			NameMgr.CheckDupName(ref newName, false, ChildFolders, true);

			DocNodeFolderUser	nodeNew = new DocNodeFolderUser(newName);
			// The folder is appended before Save so that it already has this folder as its parent,
			// which GetDS walks up through to reach the data source.
			AppendChild(nodeNew);

			// Save the new folder.
			nodeNew.Save();

			// Done!
			return nodeNew;
		}
	}
}
