/*
 * Lets through only the first count nodes it is asked about, counting every call.
 */
using System;

namespace ObdaRa.Coach.Doc
{
    [Serializable]
    public class DocFilterLimit : DocFilter
    {
        private int m_count;
        private int m_passCount;

        public DocFilterLimit(int count)
        {
            m_count = count;
            m_passCount = 0;
        }

        public override bool FilterDocNode(DocNode node)
        {
            // Example with count 3: calls one to three pass, and later calls fail until
            // ResetFilter zeroes the counter.
            return ++m_passCount <= m_count;
        }

        public override void ResetFilter()
        {
            m_passCount = 0;
        }

        public override bool CanFilterAfterRecent()
        {
            return true;
        }
    }
}
