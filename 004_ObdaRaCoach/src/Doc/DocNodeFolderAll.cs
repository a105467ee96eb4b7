/*
 * Presents every document of the data source as children of one folder. OnInit reads all documents
 * once and files them into the shared folder contents, after which the user folders in that
 * contents tree are marked filled. OnGetChildren then lists the document descendants of that
 * contents tree rather than nodes of its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ObdaRa.Coach.Doc
{
	[Serializable]
	public class DocNodeFolderAll : DocNodeFolder
	{
		#region DocNodeFolder Overrides

		protected override bool OnInit()
		{
			if (!base.OnInit())
				return false;

			IDocDS ds = GetDS();
			if (ds == null)
				return false;

			DocNodeFolderContents folderContents = GetFolderContents();
			System.Data.DataSet dsDocs = ds.ReadDocs(DocFilter.FilterAll);
			folderContents.FileDocuments(dsDocs);
			folderContents.Filled = true;

			// Mark all user mode folders as filled since they are all filled above.
			DocFilter filterFolderUser = new DocFilterNodeType(new DocNodeType[] { DocNodeType.FolderUser });
			foreach (DocNodeFolderUser nodeFolderUser in folderContents.GetDescendants(filterFolderUser))
				nodeFolderUser.Filled = true;

			return true;
		}
		
		#endregion
		
		/// <summary>
		/// True once initialization has run, since OnInit is what loads the documents.
		/// </summary>
		public bool Filled
		{
			get
			{
				return IsInitialized();
			}
		}

		#region DocNode Overrides

		protected override System.Collections.IEnumerable OnGetChildren(DocFilter filter)
		{
			DocNode folderContents = GetFolderContents();
			if (folderContents == null)
				return base.OnGetChildren(filter);

			DocFilter filterDoc = new DocFilterNodeType(new DocNodeType[] { DocNodeType.Doc });
			// Both the caller's filter and the Doc node type must match, so folders in the
			// contents tree never appear here.
			DocFilter filterDocNode = new DocFilterCombine(new DocFilter[] { filter, filterDoc });
			return folderContents.GetDescendants(filterDocNode);
		}

		#endregion
	}
}
