/*
 * Serves as the base for folder nodes. A static table lists the built-in folder types whose
 * display names come from resources, and the constructor looks up the node's own type to set that
 * name. IsExtern is passed down the tree: a folder reports what its parent reports and falls back
 * to the base value at the top.
 */
using System;
using ObdaRa.Shared.Tools;

namespace ObdaRa.Coach.Doc
{
	/// <summary>
	/// Summary description for DocNodeFolder.
	/// </summary>
	[Serializable]
	public class DocNodeFolder : DocNode
	{
		private static System.Collections.Hashtable m_mapResName;

		static DocNodeFolder()
		{
			m_mapResName = new System.Collections.Hashtable(11);

			RegisterNameRes(DocNodeType.FolderContents);
			RegisterNameRes(DocNodeType.FolderRecent);
			RegisterNameRes(DocNodeType.FolderAll);
			RegisterNameRes(DocNodeType.FolderFavorites);
			RegisterNameRes(DocNodeType.FolderExternal);
			RegisterNameRes(DocNodeType.FolderSearch);
			RegisterNameRes(DocNodeType.FolderActionSearch);
			RegisterNameRes(DocNodeType.FolderRecycle);
		}
		private static void RegisterNameRes(DocNodeType type)
		{
			m_mapResName[type] = type.ToString();
		}

 		public DocNodeFolder()
		{
			// NodeType comes from the base type map unless OnGetNodeType is overridden, so a
			// derived type missing from that map makes this constructor throw.
			DocNodeType	nodeType = NodeType;
			if (m_mapResName.ContainsKey(nodeType))
			{
				SetNameRes((string)m_mapResName[nodeType]);
			}
		}

		/// <summary>
		/// Identifies this node as a folder.
		/// </summary>
		public override bool IsFolder
		{
			get	{ return true; }
		}

		public override bool IsExtern
		{
			get
			{
				if (Parent == null)
				{
					return base.IsExtern;
				}
				else
				{
					return Parent.IsExtern;
				}
			}
		}
	}
}
