/*
 * Fills the contents folder on its first Init from the data source. The whole folder tree is read
 * as XML and attached, then only documents with no folder id are loaded at the top level.
 * Documents read later are sent to their folder by id through FileDocuments, and go to this folder
 * when no folder matches.
 */
using System;
using System.Xml;
using System.Data;
using System.Collections;

namespace ObdaRa.Coach.Doc
{
	/// <summary>
	/// Summary description for DocNodeFolderContents.
	/// </summary>
	[Serializable]
	public class DocNodeFolderContents : DocNodeParentFolder
	{
		// Inherited from DocNode
		protected override bool OnInit()
		{
			if (!base.OnInit())
			{
				return false;
			}

			IDocDS	docDS = GetDS();
			if (docDS == null)
			{
				// Returning false leaves the node uninitialized, so a later Init tries again.
				return false;
			}

			// Always init folders.
			XmlNode	xmlTree = docDS.ReadFolders();
			AppendChildFolders(xmlTree);

			// Get the docs with no folder id for the initial load.
			DocFilter	filter = new DocFilterFolder(null);

			DataSet		dsDocs = docDS.ReadDocs(filter);
			AppendChildDocuments(dsDocs);

			return true;
		}
		/// <summary>
		/// Adds all the documents to their proper folder nodes.
		/// </summary>
		public void FileDocuments(DataSet dsDocs)
		{
			FileDocuments(dsDocs, null);
		}
		public void FileDocuments(DataSet dsDocs, ArrayList listNodes)
		{
			// Make sure its initialized, then add the document
			Init();

			DataTable	table = dsDocs.Tables["document"];
			int			idxFolderId = table.Columns.IndexOf("id_folder");

			foreach (DataRow row in table.Rows)
			{
				// A null folder id becomes 0, and this folder's ID is the base value 0, so such
				// rows land here.
				int					idFolder = 0;

				if(!row.IsNull(idxFolderId))
				{
					idFolder = System.Convert.ToInt32(row[idxFolderId]);
				}

				DocNodeParentFolder	folder = FindFolderById(idFolder);
				if (folder == null)
				{
					folder = this;
				}

				// Without a list, a folder that is already filled is skipped. With a list, each
				// row is appended or matched even in a filled folder, and the resulting node is
				// collected for the caller.
				if (listNodes == null)
				{
					folder.FileChildDocument(row);
				}
				else
				{
					listNodes.Add(folder.AppendChildDocument(row));
				}
			}
		}
	}
}
