/*
 * Keeps the most recently accessed documents. ResetFilter must run before OnFilterDocNodes,
 * because it creates the list that OnFilterDocNodes fills, sorts by LastAccessTime newest first
 * and trims to the count. For database queries the same selection becomes an ordering by
 * modification and creation date with a row limit.
 */
using System;
using System.Collections;
using ObdaRa.Coach;

namespace ObdaRa.Coach.Doc
{
    /// <summary>
    /// This filter must be in the last position of a filter list in a DocContext or 
    /// a DocContextCatalog.
    /// </summary>
    [Serializable]
    public class DocFilterRecent : DocFilter
    {
        /// <summary>
        /// Zero selects nothing and a negative value keeps every document; the parameterless
        /// constructor uses 50.
        /// </summary>
        private int m_count;
        private ArrayList m_listRecent;

        public DocFilterRecent()
        {
            m_count = 50;
        }

        public DocFilterRecent(int count)
        {
            m_count = count;
        }

        /// <summary>
        /// The per-node check only admits documents; selection by recency happens in
        /// OnFilterDocNodes.
        /// </summary>
        public override bool FilterDocNode(DocNode node)
        {
            return node.IsDoc;
        }

        public override void ResetFilter()
        {
            if (m_listRecent == null)
                m_listRecent = new ArrayList();
            else
                m_listRecent.Clear();
        }

        protected override IEnumerable OnFilterDocNodes(IEnumerable nodeList)
        {
            // With a count of zero nothing is added, so the returned list is the one left empty by
            // ResetFilter.
            if (m_count != 0)
            {
                foreach (DocNode node in nodeList)
                {
                    if (node.IsDoc)
                        m_listRecent.Add(node);
                }
                if (m_listRecent.Count > 0)
                {
                    m_listRecent.Sort(new CompareDescendingDate());
                    if (m_count > 0)
                    {
                        // Trims from the end after sorting: with 70 documents and a count of 50,
                        // indexes 69 down to 50 are removed.
                        for (int i = m_listRecent.Count - 1; i >= m_count; i--)
                            m_listRecent.RemoveAt(i);
                    }
                }
            }
            return m_listRecent;
        }

        public override DocFilterQuery FilterQuery()
        {
            return new DocFilterQueryRecent(m_count);
        }

        private class CompareDescendingDate : IComparer
        {
            #region IComparer Members

            public int Compare(Object x, Object y)
            {
                DocNode nodeX = x as DocNode;
                DocNode nodeY = y as DocNode;
                if (nodeX == nodeY)
                    return 0;
                // Nulls sort after all nodes, and y's date is compared to x's so later access
                // times come first.
                if (nodeX == null)
                    return 1;
                if (nodeY == null)
                    return -1;

                DateTime ndtX = nodeX.GetInfoDateTime(DocNodeInfo.LastAccessTime);
                return nodeY.GetInfoDateTime(DocNodeInfo.LastAccessTime).CompareTo(ndtX);
            }

            #endregion
        }

        private class DocFilterQueryRecent : DocFilterQuery
        {
            private int m_count;

            public DocFilterQueryRecent(int count)
            {
                m_count = count;
            }

            protected override void OnInitSql(string tabName)
            {
                if (m_count == 0)
                {
                    // This condition is always false, so the query returns no rows for a count of
                    // zero.
                    Where.Add("0 = 1");
                    return;
                }

                OrderBy.Add("mdate_doc DESC");
                OrderBy.Add("cdate_doc DESC");

                if (m_count > 0)
                {
                    SetMaxRows(m_count);
                }
            }

            protected override void OnInitXPath()
            {
            }
        }
    }
}
