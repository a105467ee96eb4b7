/*
 * Selects documents whose parent is a given folder node or, with no folder, documents directly
 * under the folder-contents root. The same choice is expressed as an id_folder condition for SQL
 * or XPath, where a missing folder or one with ID 0 means id_folder is absent.
 */
using System;

namespace ObdaRa.Coach.Doc
{
    /// <summary>
    /// Selects documents from a list that are in the specified folder.  If the folder
    /// is null, then the root folder is searched, which means return all documents
    /// that have no folder.
    /// </summary>
    [Serializable]
    public class DocFilterFolder : DocFilter
    {
        /// <summary>
        /// Null stands for the root level.
        /// </summary>
        private DocNode m_folder;

        public DocNode Folder
        {
            get { return m_folder; }
        }

        public DocFilterFolder()
        { }

        public DocFilterFolder(DocNode folder)
        {
            m_folder = folder;
        }

        public override bool FilterDocNode(DocNode node)
        {
            // Non-document nodes and nodes without a parent never pass.
            if (!node.IsDoc)
                return false;

            DocNode nodeParent = node.Parent;
            if (nodeParent == null)
                return false;

            if (m_folder == nodeParent)
                return true;

            // A null folder matches only when the parent is the FolderContents node, so only
            // documents at the root level pass.
            if (m_folder == null && nodeParent.NodeType == DocNodeType.FolderContents)
                return true;

            return false;
        }

        public override DocFilterQuery FilterQuery()
        {
            return new DocFilterQueryFolder(m_folder);
        }

        private class DocFilterQueryFolder : DocFilterQuery
        {
            private DocNode m_folder;

            public DocFilterQueryFolder(DocNode folder)
            {
                m_folder = folder;
            }

            protected override void OnInitSql(string tabName)
            {
                int nFolder = 0;
                if (m_folder != null)
                    nFolder = m_folder.ID;

                // A folder with ID 0 is treated like a null folder; otherwise the ID is bound as
                // the id_folder parameter rather than written into the text.
                if (nFolder == 0)
                    Where.Add(tabName + ".id_folder IS NULL");
                else
                {
                    Where.Add(tabName + ".id_folder = :id_folder");
                    Parameters["id_folder"] = nFolder;
                }
            }

            protected override void OnInitXPath()
            {
                int nFolder = 0;
                if (m_folder != null)
                    nFolder = m_folder.ID;
                // The ID is written into the XPath text as a quoted decimal string, for example
                // "@id_folder = '42'".
                if (nFolder == 0)
                    Where.Add("not(@id_folder)");
                else
                    Where.Add(String.Format("@id_folder = '{0:D}'", nFolder));
            }
        }
    }
}
