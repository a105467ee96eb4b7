/*
 * A user-created folder backed by a row in the data source's folder table, where an id of 0 means
 * the folder has not been saved yet. OnInit loads the documents filed under a saved folder. OnSave
 * writes the folder as an insert, an update or a copy. CopyTo, MoveTo and OnDelete build on this
 * by recursing over the children or by saving after relinking. Renaming, saving and deleting all
 * depend on IsEditable.
 */
using System;
using System.Data;
using System.Collections.Generic;

using ObdaRa.Shared.Tools;

namespace ObdaRa.Coach.Doc
{
	[Serializable]
	public class DocNodeFolderUser : DocNodeParentFolder
	{
		private int m_id;

		public DocNodeFolderUser(string name)
		{
			SetName(name);
		}

		public DocNodeFolderUser(int id, string name)
		{
			m_id = id;
			SetName(name);
		}

		#region DocNodeFolder Overrides

		protected override bool OnInit()
		{
			if (!base.OnInit())
				return false;

			// An unsaved folder has no stored documents to read.
			if (m_id == 0)
				return true;

			IDocDS docDS = GetDS();
			if (docDS == null)
				return false;

			// Splice in the child documents.
			DocFilter filter = new DocFilterFolder(this);
			DataSet dsChildDocs = docDS.ReadDocs(filter);
			AppendChildDocuments(dsChildDocs);

			return true;
		}
		
		#endregion

		#region DocNode Overrides

		public override int ID
		{
			get
			{
				return m_id;
			}
		}
		
		public override bool CanRename()
		{
			return IsEditable();
		}

		public override bool CanSave()
		{
			return IsEditable();
		}

		protected override DocNode OnSave(IDocDS docDSTarget, IDocEnv docEnv, DocNode parent, DocNode.SaveScope scope, DocNode.SaveFlags flags)
		{
			// Save the designated parent to the datasource.
			DocNode parentSave = SaveParent(docDSTarget, docEnv, parent, scope, flags);

			// Find a suitable duplicate name within the parent.
			DocNodeParentFolder parentFolder = null;
			DocNode node = null;
			string folderName = this.Name;
			if ((flags & DocNode.SaveFlags.SaveCopy) != 0)
			{
				parentFolder = parentSave as DocNodeParentFolder;
				if (parentFolder == null)
				{
					// When the saved parent is not a parent folder, the tree's folder contents are
					// used instead, but only if they belong to the target source.
					DocNodeParentFolder dsFolderContents = DocTree.Tree.FolderContents as DocNodeParentFolder;
					if (dsFolderContents != null && dsFolderContents.GetDS() == docDSTarget)
						parentFolder = dsFolderContents;
				}

				if (parentFolder != null)
				{
					DocNode nodeDupFolder = parentFolder.FindFolderByName(this.Name);
					if (nodeDupFolder != null)
					{
						// Copying a folder beside itself gives the copy a new unique name. Any
						// other folder with the same name is returned unsaved, so CopyTo merges
						// the children into it.
						if (nodeDupFolder == this)
						{
							NameMgr.CheckDupName(ref folderName, false, parentFolder.ChildFolders, true);
						}
						else
						{
							return nodeDupFolder;
						}
					}
				}
			}

			// Construct the folder save dataset.
			using (DataSet ds = new DataSet())
			{
				DocSchema.ReadXmlSchema(ds);

				DataTable table = ds.Tables["folder"];
				DataRow row = table.NewRow();

				int idFolder;
				// A copy always gets id 0, so its row is inserted as a new folder.
				if ((flags & DocNode.SaveFlags.SaveCopy) != 0)
					idFolder = 0;
				else
					idFolder = m_id;

				row["id_folder"] = idFolder;
				table.Rows.Add(row);

				// Accepting changes on an existing folder's row before the name is set leaves the
				// row Modified rather than Added, so SaveFolder treats it as an update. For
				// example, folder 12 saved normally updates row 12, while a copy of it is an Added
				// row with id 0.
				if (m_id != 0 && ((flags & DocNode.SaveFlags.SaveCopy) == 0))
				{
					table.AcceptChanges();
				}

				row["name_folder"] = folderName;

				int idParent = 0;
				if (parentSave != null)
					idParent = parentSave.ID;

				// A parent id of 0 means top level and is stored as a database null.
				if (idParent == 0)
					row["parent_folder"] = DBNull.Value;
				else
					row["parent_folder"] = idParent;

				// Save the folder changes.
				docDSTarget.SaveFolder(ds);

				// For a normal save, the id from an insert is read back from the row, after which
				// the folder counts as saved; a copy instead gets a new node carrying the copy's
				// id.
				if ((flags & DocNode.SaveFlags.SaveCopy) == 0)
				{
					// Save the assigned id of the folder.
					if (m_id == 0)
						m_id = Convert.ToInt32(row["id_folder"]);

					// Return the current node.
					node = this;
				}
				else
				{
					// Create and append a new node for the saved copy and return it.
					int idNew = Convert.ToInt32(row["id_folder"]);
					node = new DocNodeFolderUser(idNew, folderName);
					if (parentFolder != null)
						parentFolder.AppendChild(node);
				}
			} // end: using (DataSet ds = new DataSet())

			return node;
		}

		public override bool CanDelete()
		{
			return IsEditable();
		}

		public override bool GetDeletePrompt(out string message)
		{
			int countFolders = 0, countDocs = 0;

			if (this.HasChildren)
			{
				// Every descendant must be deletable; one that is not cancels the delete and
				// returns a message explaining why.
				foreach (DocNode node in this.Descendants)
				{
					if (!node.CanDelete())
					{
						message = ResMgr.GetString("Messages_DocNode_CantDeleteFolder");
						return false;
					}

					if (node.IsFolder)
						++countFolders;
					else if (node.IsDoc)
						++countDocs;
				}
			}

			// For example, 2 documents and 1 subfolder produce the count message with Name, 2 and
			// 1, while an empty folder produces the empty-folder message.
			if (countFolders > 0 || countDocs > 0)
				message = ResMgr.GetString("Messages_DocNode_PromptDeleteFolderCount", Name, countDocs, countFolders);
			else
				message = ResMgr.GetString("Messages_DocNode_PromptDeleteEmptyFolder", Name);

			return true;
		}

		public override void OnDelete()
		{
			// Delete the contents of this folders.
			foreach (DocNode node in this.Children)
			{
				if (node.CanDelete())
					node.OnDelete();
			}

			// Delete this node.
			if (m_id != 0)
			{
				// The row is added and accepted before Delete so that it ends in the Deleted state
				// and SaveFolder removes it. Deleting a row still in the Added state would only
				// discard it.
				using (DataSet ds = new DataSet())
				{
					DocSchema.ReadXmlSchema(ds);

					DataTable table = ds.Tables["folder"];
					DataRow row = table.NewRow();

					row["id_folder"] = m_id;
					table.Rows.Add(row);
					table.AcceptChanges();
					row.Delete();

					IDocDS docDS = GetDS();
					docDS.SaveFolder(ds);
				}
			}
		}

		public override bool CanMoveTo(DocNode parent)
		{
			// A folder cannot move onto itself, into the parent it already has, into a node for
			// which IsDescendantNode holds, or when it is external.
			return (parent is DocNodeParentFolder) && parent != this && (parent != Parent) && !IsDescendantNode(parent) && (!IsExtern);
		}

		public override bool CanCopyTo(DocNode parent)
		{
			return (parent is DocNodeParentFolder) && !(parent == this) && !IsDescendantNode(parent);
		}

		public override bool GetOverwritePrompt(DocNode parent, out string prompt)
		{
			prompt = string.Empty;

			DocNode nodeDup = parent.FindFolderByName(this.Name);
			// Only a different folder with the same name and with children blocks the overwrite;
			// an empty one is deleted by MoveTo.
			if (nodeDup != null && nodeDup != this && nodeDup.HasChildren)
			{
				prompt = ResMgr.GetString("Messages_DocNode_CantOverwriteFolder", parent.Name, this.Name);
				return false;
			}

			return true;
		}

		public override void MoveTo(DocNode parent)
		{
			// Remove the duplicate node within the destination folder.
			DocNode nodeDup = parent.FindFolderByName(this.Name);
			if (nodeDup != null)
			{
				if (nodeDup.HasChildren)
					throw new System.NotSupportedException(ResMgr.GetString("Message.DocNode.CantOverwriteFolder", parent.Name, this.Name));

				nodeDup.Delete();
			}

			// Save runs after the node is relinked, so the save sees the new parent.
			this.Remove();
			((DocNodeParentFolder)parent).AppendChild(this);
			this.Save();
		}

		public override void CopyTo(DocNode parent)
		{
			DocNode nodeSave = OnSave(parent.GetDS(), null, parent, SaveScope.Node, SaveFlags.SaveCopy);
			// Children are copied into whatever folder OnSave returned: either the new copy or an
			// existing folder with the same name in the target.
			if (nodeSave != this)
			{
				foreach (DocNode node in this.Children)
				{
					if (node.CanCopyTo(nodeSave))
						node.CopyTo(nodeSave);
				}
			}
		}
		#endregion
	}
}
