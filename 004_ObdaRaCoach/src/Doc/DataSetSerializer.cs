/*
 * Writes a document's item graph into the graphitem rows of a dataset and reads it back. Serialize
 * walks items breadth-first through a queue. Each item's serializer may call ScheduleSerialize for
 * the items it references, which enqueues each item once and returns its ID. Rows not marked
 * serialized in a pass are deleted afterwards, and FinishSerialize clears the Modified flag of
 * every item reached. Deserialize rebuilds items row by row and resolves cross-references with an
 * ObjectManager.
 */
using System;
using System.Collections;
using System.Data;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace ObdaRa.Coach.Doc
{
    public class DataSetSerializer : IDocItemSerializeQueue
    {
        private IDocDSSerialize m_docDS;
        private DataSet m_ds;
        private DataRow m_rowDoc;
        private bool m_savingAs;

        private Queue m_queueSerialize;
        /// <summary>
        /// Maps each item to its ID for the current Serialize pass, and also keeps items from being
        /// queued twice.
        /// </summary>
        private Hashtable m_itemIds;

        public DataSetSerializer(IDocDSSerialize docDS, DataSet ds)
        {
            m_docDS = docDS;
            m_ds = ds;
        }

        public IDocItem Deserialize(StreamingContext context)
        {
            string tableGraphItem = "graphitem";

            DataTable tableGraphItems = m_ds.Tables[tableGraphItem];

            IDocItem itemRoot = null;
            ObjectManager fixupManager = new ObjectManager(null, context);
            foreach (DataRow rowGraphItem in tableGraphItems.Rows)
            {
                DocItemSerializer serialize = DocSchema.CreateSerializer(rowGraphItem);
                serialize.InitDeserialize(m_docDS, fixupManager);
                IDocItem item = serialize.DeserializeItem(rowGraphItem);
                // The item from the first row in table order becomes the root.
                if (itemRoot == null)
                    itemRoot = item;
            }

            IDocItem doc = null;
            // Fixups run only after every row is read, so references to items from later rows can
            // be resolved. An empty table returns null.
            if (itemRoot != null)
            {
                fixupManager.DoFixups();
                fixupManager.RaiseDeserializationEvent();
                doc = itemRoot.GetSerializationRoot();
            }

            return doc;
        }

        public void Serialize(StreamingContext context, IDocItem item, bool saveAs)
        {
            m_itemIds = new Hashtable();
            m_queueSerialize = new Queue();

            m_savingAs = saveAs;
            // Requires a document table with at least one row; that first row is handed to every
            // item serializer.
            m_rowDoc = m_ds.Tables["document"].Rows[0];

            DataTable tableGraphItems = m_ds.Tables["graphitem"];
            DataColumn colSerialized = tableGraphItems.Columns["serialized"];
            // All rows start unmarked, so any row not marked during this pass counts as no longer
            // in the document.
            foreach (DataRow rowGraphItemX in tableGraphItems.Rows)
            {
                rowGraphItemX[colSerialized] = false;
            }

            ScheduleSerialize(item);

            // Serializers can enqueue more items while this loop runs, so it continues until no
            // referenced item is left.
            while (m_queueSerialize.Count > 0)
            {
                IDocItem serializeItem = (IDocItem)m_queueSerialize.Dequeue();
                int nItemID = GetItemID(serializeItem);

                DocItemSerializer serialize = DocSchema.CreateSerializer(serializeItem);
                serialize.InitSerialize(context, saveAs, m_docDS, this);
                serialize.SerializeItem(m_rowDoc, serializeItem, nItemID);
            }

            foreach (DataRow rowGraphItemX in tableGraphItems.Select())
            {
                if (rowGraphItemX[colSerialized] == DBNull.Value ||
                    !(bool)rowGraphItemX[colSerialized])
                {
                    // Delete items that are no longer in the document.
                    rowGraphItemX.Delete();
                }
            }
        }

        /// <summary>
        /// Call this function after the entire doc has been serialized,
        /// serialization has not aborted, and the data has successfully
        /// been transferred back to the databse.
        /// Mark all the serialized DocItems as serialized, even though they're not.
        /// </summary>
        public void FinishSerialize()
        {
            foreach (DictionaryEntry dictent in m_itemIds)
            {
                IDocItem item = (IDocItem)dictent.Key;
                int nItemID = (int)dictent.Value;
                item.Modified = false;
            }
        }

        private int GetItemID(IDocItem item)
        {
            if (m_itemIds.Contains(item))
                return (int)m_itemIds[item];
            m_itemIds[item] = item.DocItemID;
            return item.DocItemID;
        }

        /// <summary>
        /// Valid only during Serialize, which creates the queue and the map. A null item yields
        /// DBNull for a reference column, and a known item returns its cached ID without being
        /// queued again.
        /// </summary>
        public object ScheduleSerialize(IDocItem item)
        {
            if (item == null)
                return DBNull.Value;
            if (m_itemIds.Contains(item))
                return (int)m_itemIds[item];
            m_queueSerialize.Enqueue(item);
            return GetItemID(item);
        }
    }
}
