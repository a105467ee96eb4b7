/*
 * Decides which document nodes pass by node type, both in memory and as query conditions. The
 * constructor fixes the type list once. FilterDocNode tests nodes against that list, and
 * FilterQuery hands a copy of it to a private query class that turns the exercise and template
 * types into type_doc conditions for SQL or XPath. DocNodeType.Doc in the list switches off all
 * type conditions, since it covers every document.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace ObdaRa.Coach.Doc
{
    /// <summary>
    /// Filter class to select document nodes matching one (or more) types of documents.
    /// </summary>
    public class DocFilterNodeType : DocFilter
    {
        /// <summary>
        /// Types that pass. After construction it may hold DocExtern even when the caller did not
        /// pass it.
        /// </summary>
        private List<DocNodeType> m_nodeTypes;
        /// <summary>
        /// True when DocNodeType.Doc was requested, which makes every document node pass whatever
        /// its specific type.
        /// </summary>
        private bool allDocs;

        /// <summary>
        /// Creates a DocFilterNodeType for selecting document nodes matching one
        /// of several document node types.
        /// </summary>
        /// <remarks>
        /// If DocNodeType.Doc is in the list of document nodes, then there's no need to
        /// include more specific document node types in the filter, since they're all
        /// DocNodeType.Doc type nodes.  If DocNodeType.DocExercise is in the list of
        /// document node types, then DocNodeType.DocExtern must also be included in the
        /// list.  An instance of DocFilterNodeType does the necessary checks in the constructor
        /// to make sure that requirement is met.
        /// </remarks>
        /// <param name="nodeTypes">List of one or more document node types.</param>
        public DocFilterNodeType(params DocNodeType[] nodeTypes)
        {
            // Passing no types gives an empty list, so FilterDocNode lets no node through.
            m_nodeTypes = new List<DocNodeType>(nodeTypes);
            allDocs = m_nodeTypes.Contains(DocNodeType.Doc);
            if (!allDocs)
            {
                if (m_nodeTypes.Contains(DocNodeType.DocExercise))
                {
                    if (!m_nodeTypes.Contains(DocNodeType.DocExtern))
                        m_nodeTypes.Add(DocNodeType.DocExtern);
                }
            }
        }

        /// <summary>
        /// With allDocs set, any document node passes; otherwise, and for non-document nodes, the
        /// node's own type must be in the list exactly.
        /// </summary>
        public override bool FilterDocNode(DocNode node)
        {
            if (allDocs && node.IsDoc)
                return true;
            return m_nodeTypes.Contains(node.NodeType);
        }

        /// <summary>
        /// Answers false only when the list holds an exercise or exercise-template type and not
        /// Doc; every other list answers true.
        /// </summary>
        public override bool CanFilterAfterRecent()
        {
            if (allDocs)
                return true;
            if (m_nodeTypes.Contains(DocNodeType.DocExercise) ||
                m_nodeTypes.Contains(DocNodeType.DocExerciseTemplate))
            {
                return false;
            }
            return true;
        }

        public override DocFilterQuery FilterQuery()
        {
            // ToArray passes a copy, so the query object does not see later changes to
            // m_nodeTypes.
            return new DocFilterQueryNodeType(m_nodeTypes.ToArray());
        }

        private class DocFilterQueryNodeType : DocFilterQuery
        {
            private DocNodeType[] m_nodeTypes;

            public DocFilterQueryNodeType(DocNodeType[] nodeTypes)
            {
                m_nodeTypes = nodeTypes;
            }

            protected override void OnInitSql(string tabName)
            {
                // If type_doc IS NULL or type_doc = 0, then it's a DocNodeType.DocExercise node.
                // If type_doc = 1, then it's a DocNodeType.DocExerciseTemplate node.

                // Check if allDocs.
                foreach (DocNodeType nodeType in m_nodeTypes)
                {
                    // Any Doc entry means every document passes, so no type_doc condition is
                    // added.
                    if (nodeType == DocNodeType.Doc)
                        return;
                }

                // Create a list of "type_doc" values that should pass this filter.
                ArrayList alTypeDocValues = new ArrayList(m_nodeTypes.Length);
                string strStart = string.Empty;
                foreach (DocNodeType nodeType in m_nodeTypes)
                {
                    // Exercises are stored with either a null type_doc or 0, so the NULL test
                    // becomes a prefix of the IN clause.
                    if (nodeType == DocNodeType.DocExercise)
                    {
                        strStart = tabName + ".type_doc IS NULL OR ";
                        alTypeDocValues.Add(0);
                    }
                    else if (nodeType == DocNodeType.DocExerciseTemplate)
                    {
                        alTypeDocValues.Add(1);
                    }
                }
                // Example: DocExercise, DocExtern and DocExerciseTemplate on table t give
                // "t.type_doc IS NULL OR t.type_doc IN (0,1)". DocExtern adds nothing, and a list
                // with only DocExtern adds no condition.
                if (alTypeDocValues.Count > 0)
                {
                    StringBuilder sbWhere = new StringBuilder(strStart);
                    sbWhere.Append(tabName).Append(".type_doc IN ");
                    // The first value opens the parenthesis and each later one is preceded by a
                    // comma.
                    char cFirst = '(';
                    foreach (int nType in alTypeDocValues)
                    {
                        sbWhere.Append(cFirst).Append(nType);
                        cFirst = ',';
                    }
                    sbWhere.Append(')');
                    Where.Add(sbWhere.ToString());
                }
            }

            protected override void OnInitXPath()
            {
                // If type_doc is missing or type_doc = 0, then it's a DocNodeType.DocExercise node.
                // If type_doc = 1, then it's a DocNodeType.DocExerciseTemplate node.

                // Check if allDocs.
                foreach (DocNodeType nodeType in m_nodeTypes)
                {
                    if (nodeType == DocNodeType.Doc)
                        return;
                }

                StringBuilder sbWhere = new StringBuilder();
                foreach (DocNodeType nodeType in m_nodeTypes)
                {
                    if (nodeType == DocNodeType.DocExercise)
                    {
                        // Alternatives are joined with or in a single Where entry, for example
                        // "not(@type_doc) or @type_doc = '0' or @type_doc = '1'" for exercises and
                        // templates.
                        if (sbWhere.Length > 0)
                            sbWhere.Append(" or ");
                        sbWhere.Append("not(@type_doc) or @type_doc = '0'");
                    }
                    else if (nodeType == DocNodeType.DocExerciseTemplate)
                    {
                        if (sbWhere.Length > 0)
                            sbWhere.Append(" or ");
                        sbWhere.Append("@type_doc = '1'");
                    }
                }
                if (sbWhere.Length > 0)
                {
                    Where.Add(sbWhere.ToString());
                }
            }
        }
    }
}
