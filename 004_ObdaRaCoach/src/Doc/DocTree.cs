/*
 * Keeps one shared document tree, created by the static constructor and reached through Tree. Load
 * builds the data source and then the root node on first use. The folder properties, recent reset
 * and search-result removal all go through that root, so they find nothing until Load has run.
 * Free clears both, so the next Load rebuilds them.
 */
#region using Directives

using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Diagnostics;


#endregion

namespace ObdaRa.Coach.Doc
{
	[Serializable()]
	public class DocTree
	{
		public DocTree()
		{
		}

		static DocTree()
		{
			m_tree = new DocTree();
		}

		//***************
        public DocNode Load()
        {
            // A rebuild happens if either one is null, and it replaces the root even when only the
            // data source was missing.
            if (m_root == null || m_ds == null) {
                GetDS();
                m_root = new DocNodeRoot( this );
            }
            return m_root;
        }
        public void Free() 
        {
            m_ds = null;
            m_root = null;
        }
		public static DocTree Tree
		{
			get
			{
				return m_tree;
			}
		}
		//****************************************************

        public IDocDS GetDS()
        {
            // Creates the database-backed source once and returns the same one on later calls
            // until Free clears it.
            if (m_ds == null) {
                m_ds = new DocDSDb();
            }

            return m_ds;
        }

        public DocNode Root 
        {
            get {
                return m_root;
            }
        }
        public DocNode FolderContents {
            get {
                return GetRootFolder(DocNodeType.FolderContents);
            }
        }
        public DocNode FolderRecent {
            get {
                return GetRootFolder(DocNodeType.FolderRecent);
            }
        }
        public DocNode FolderAll {
            get {
                return GetRootFolder(DocNodeType.FolderAll);
            }
        }
        public DocNode FolderSearch {
            get {
                return GetRootFolder(DocNodeType.FolderSearch);
            }
        }
        DocNodeFolder GetRootFolder(DocNodeType type) 
        {
            // Before Load, or after Free, all four folder properties return null.
            if (m_root == null)
                return null;
            return m_root.GetFolder(type);
        }
        public DocNodeFolderExtDS GetFolderForPlugin(string pluginName)
        {
            // Unlike the folder properties, this has no null check on m_root, so Load must have
            // run first.
            return m_root.GetFolderForPlugin(pluginName);
        }
        public void ResetFolderRecent()
        {
          // The as-cast gives null if the folder is missing or is of another type, and then
          // nothing is reset.
          DocNodeFolderRecent df = this.FolderRecent as DocNodeFolderRecent;
          if(df != null){
              df.Reset();
          }
        }
        public void RemoveDocFromSearchResult(DocNode node)
        {
          DocNodeFolderSearch df = this.FolderSearch as DocNodeFolderSearch;
          if(df != null){
              df.RemoveDocFromResult(node);
          }
        }

        
        public DocNode FindMRUNode(string mruId)
        {
            try
            {
                if (string.IsNullOrEmpty(mruId))
                {
                    return null;
                }
                // Expects "Type#id". For example, "FolderAll#42" gives FolderAll and 42. Another
                // token count returns null. A bad type name, a bad number or a null Root throws,
                // and the catch returns null.
                var tokens = mruId.Split('#');
                if(tokens.Length == 2)
                {
                    var type = (DocNodeType)Enum.Parse(typeof(DocNodeType), tokens[0]);
                    var id = int.Parse(tokens[1]);
                    var node = this.Root.FindDescendantNodeById(type, id);
                    if (node != null)
                        return node;
                }
            }
            catch
            {
            }
            return null;
            
        }

        public void OnDeletedCategory(int idCat) {
          if(m_root != null){
            m_root.OnDeletedCategory(idCat);
          }
        }

		/// <summary>
		/// Calls to this are removed unless DEBUG is defined. The dump covers the whole tree.
		/// </summary>
		[Conditional("DEBUG")]
		public void Dump()
		{
			if(m_root != null)
			{
				m_root.Dump(true);
            }
		}
        //*******************
        private static DocTree m_tree;

        private DocNodeRoot m_root;

        /// <summary>
        /// This is not serialized, so a deserialized tree has a null source and its next Load
        /// rebuilds the source and the root.
        /// </summary>
        [NonSerialized()]
        private IDocDS m_ds;
	}
}
