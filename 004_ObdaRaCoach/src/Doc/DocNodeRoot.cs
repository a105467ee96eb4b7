/*
 * Acts as the top node of a document tree. The constructor names it and calls Init, whose OnInit
 * adds the built-in contents, recent, all and search folders plus one external-source folder for
 * each file-source plugin. Each folder is attached with SetChild, so walks up through Parent end
 * here. Lookups by folder type or by plugin name search this fixed list and initialize the folder
 * they return, so callers get a filled folder on first use. The data source for the whole tree
 * comes from the owning tree rather than from a parent.
 */
using System.Collections;
using ObdaRa.Coach.Plugins;
using System.Collections.Generic;

namespace ObdaRa.Coach.Doc
{
	/// <summary>
	/// Summary description for DocNodeRoot.
	/// </summary>
	[System.Serializable]
	public class DocNodeRoot : DocNode
	{
		/// <summary>Get/set the m_tree value.</summary>
		/// <value>The document tree that this node belongs to.</value>
		public DocTree Tree
		{
			get	{ return m_tree; }
		}
		/// <summary>
		/// The document tree this root represents.
		/// </summary>
		private DocTree			m_tree;
		/// <summary>The collection of folders.</summary>
		private List<DocNodeFolder>	m_folders = new List<DocNodeFolder>();

		public DocNodeRoot(DocTree tree)
		{
			m_tree = tree;
			SetName("Root");

			// Init runs OnInit only once, and m_folders is already created by its field
			// initializer before this body runs, so CreateFolder can add to it.
			Init();
		}
		protected override bool OnInit()
		{
			base.OnInit();

			// Create built-in folders.
			CreateFolder(new DocNodeFolderContents());
			CreateFolder(new DocNodeFolderRecent());
			CreateFolder(new DocNodeFolderAll());
			CreateFolder(new DocNodeFolderSearch());

			// Find out which plugins provide a FileSource
			// for the database.
			foreach (ICAFileSourcePlugin fsp in PluginManager.FileSourcePlugins)
			{
				CreateFolder(new DocNodeFolderExtDS(new DocDSPlugin(fsp)));
			}
			return true;
		}
		/// <summary>
		/// Creates a child folder.
		/// </summary>
		private void CreateFolder(DocNodeFolder folder)
		{
			m_folders.Add(folder);
			SetChild(folder);
		}
		/// <summary>
		/// Gets the folder of the specified type.
		/// </summary>
		public DocNodeFolder GetFolder(DocNodeType type)
		{
			DocNodeFolder folder = m_folders.Find(delegate(DocNodeFolder f) { return f.NodeType == type; });
			if (folder != null)
			{
				folder.Init();
			}
			return folder;
		}
		public DocNodeFolderExtDS GetFolderForPlugin(string pluginName)
		{
			// A plugin folder must match both the external-source type and the exact,
			// case-sensitive display name; otherwise null is returned.
			DocNodeFolderExtDS folder = m_folders.Find(delegate(DocNodeFolder f) { return (f.NodeType == DocNodeType.FolderExtDS && f.Name == pluginName); }) as DocNodeFolderExtDS;
			if (folder != null)
			{
				folder.Init();
			}
			return folder;
		}
		/// <summary>
		/// Enumerates the immediate child folders.
		/// </summary>
		protected override IEnumerable OnGetChildren(DocFilter filter)
		{
			if (m_folders == null)
			{
				return base.OnGetChildren(filter);
			}

			return filter.FilterDocNodes(m_folders);
		}
		/// <summary>
		/// Gets the document source which is basically the source of the
		/// children.
		/// </summary>
		/// <returns></returns>
		public override IDocDS GetDS()
		{
			// This replaces the base walk up through parents, which would return null here because
			// the root has no parent.
			return m_tree.GetDS();
		}
	}
}
