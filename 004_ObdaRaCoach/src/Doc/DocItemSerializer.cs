/*
 * Base for moving document items between objects and database rows. To read, call InitDeserialize,
 * then DeserializeItem for each item row. It creates the item, loads its one detail row and its
 * category, colour-substitution and animation rows, and has the subclass pack them into a
 * SerializationInfo. The item is then registered with the ObjectManager under a key made of
 * document and item id. To write, call InitSerialize, then SerializeItem. It gets the item's data
 * through ISerializable and has the subclass write rows. saveAs makes every item count as modified
 * and takes child tables straight from the dataset.
 */
using System;
using System.Data;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using ObdaRa.Shared.Tools;

namespace ObdaRa.Coach.Doc
{
	public abstract class DocItemSerializer
	{
		//== Data members =================================================
		private static FormatterConverter m_converter = new FormatterConverter();

		/// <summary>
		/// Set by both Init methods; it is the source of child tables when loading.
		/// </summary>
		private IDocDSSerialize m_docDS = null;
		/// <summary>
		/// Only set by InitDeserialize, so ObjMan is null during serialization.
		/// </summary>
		private ObjectManager m_objman = null;

		/// <summary>
		/// Only set by InitSerialize; the subclass uses it to schedule related items for writing.
		/// </summary>
		private IDocItemSerializeQueue m_queue = null;
		private StreamingContext m_context;
		private bool m_saveAs = false;

		protected abstract void OnAddSerializationInfo(SerializationInfo sinfo, DataRow rowItem, DataRow rowDetail, DataRow[] rowsCat, DataRow[] rowsColorSubst, DataRow[] rowsAniSeq);
		protected abstract void OnWriteSerializationInfo(SerializationInfo sinfo, DataRow rowDoc, Type typeItem, int idItem, bool modified);

		//== Construction/Destruction =====================================
		protected DocItemSerializer()
		{
		}

		//== Public methods ===============================================
		public void InitDeserialize(IDocDSSerialize docDS, ObjectManager objman)
		{
			m_docDS = docDS;
			m_objman = objman;
		}
		public void InitSerialize(StreamingContext context,
			bool saveAs, IDocDSSerialize docDS, IDocItemSerializeQueue queue)
		{
			m_context = context;
			m_saveAs = saveAs;

			m_docDS = docDS;
			m_queue = queue;
		}

		//== Deserialization GetObjectData ===============================
		public IDocItem DeserializeItem(DataRow rowItem)
		{
			IDocItem item = DocSchema.CreateItem(rowItem);
			// These two ids form the ObjectManager key below and appear in the missing-detail
			// message.
			int idDoc = Convert.ToInt32(rowItem["id_doc"]);
			int idItem = Convert.ToInt32(rowItem["id_item"]);

			SerializationInfo sinfo = new SerializationInfo(item.GetType(), m_converter);

			DataTable tableItem = rowItem.Table;
			DataRow rowDetail = null;
			DataTable tableDetail = null;
			string tabname = DocSchema.GetItemTableName(rowItem);
			// An empty table name means the item type has no detail table, and rowDetail stays
			// null.
			if (tabname.Length > 0)
			{
				// 1:1 relation, only 1 child row
				DataSet dataset = tableItem.DataSet;
				tableDetail = m_docDS.FillDocItemChildTable(rowItem, tabname);
				DataRelation relation = GetChildTableRelation(tableItem, tableDetail);
				DataRow[] rows = rowItem.GetChildRows(relation);
				// The detail relation is 1:1, so zero rows or several rows for this item both
				// raise a SerializationException.
				if (rows.Length != 1)
				{
					string msg = ResMgr.GetString("Messages_Serialization_MissingItemDetailData", tabname, idDoc, idItem);
					throw new SerializationException(msg);
				}
				rowDetail = rows[0];
			}

			// Categories are loaded for every item type; the subclass gets an empty array when
			// there are none.
			DataTable tableCat = m_docDS.FillDocItemChildTable(rowItem, "graphitem_cat");
			DataRelation relCat = GetChildTableRelation(tableItem, tableCat);
			DataRow[] rowsCat = rowItem.GetChildRows(relCat);

			DataRow[] rowsColorSubst = null;
			string tabnameColorSubst = DocSchema.GetItemColorSubstTableName(item.GetType());
			// A null table name means this type keeps no colour substitutions, and the subclass
			// gets a null array.
			if (tabnameColorSubst != null)
			{
				DataTable tableColorSubst = m_docDS.FillDocItemChildTable(rowItem, tabnameColorSubst);
				DataRelation relColorSubst = GetChildTableRelation(tableItem, tableColorSubst);
				rowsColorSubst = rowItem.GetChildRows(relColorSubst);
			}

			// Get Animation Sequences xxxAniSeqS if it exists
			DataRow[] rowsAniSeq = null;
			string tabnameAniSeq = DocSchema.GetItemAniSeqTableName(item.GetType());
			if (tabnameAniSeq != null)
			{
				DataTable tableAniSeq = m_docDS.FillDocItemChildTable(rowItem, tabnameAniSeq);
				DataRelation relAniSeq = GetChildTableRelation(tableItem, tableAniSeq);
				rowsAniSeq = rowItem.GetChildRows(relAniSeq);
			}

			OnAddSerializationInfo(sinfo, rowItem, rowDetail, rowsCat, rowsColorSubst, rowsAniSeq);
			long key = MakeObjectKey(idDoc, idItem);
			// Registering with the SerializationInfo lets the ObjectManager complete the object
			// from that info when fixups run, and makes it findable by key for parent links.
			m_objman.RegisterObject(item, key, sinfo);

			return item;
		}

		//== Serialization GetObjectData ===============================
		public void SerializeItem(DataRow rowDoc, IDocItem item, int idItem)
		{
			Type typeItem = item.GetType();
			SerializationInfo sinfo = new SerializationInfo(typeItem, m_converter);
			ISerializable si = (ISerializable)item;
			si.GetObjectData(sinfo, m_context);

			// saveAs forces a full write even for unchanged items, since the target rows may not
			// yet hold their data.
			OnWriteSerializationInfo(sinfo, rowDoc, typeItem, idItem, m_saveAs || item.Modified);
		}

		//== Protected methods ============================================
		protected ObjectManager ObjMan
		{
			get { return m_objman; }
		}
		/// <summary>
		/// The document id fills the high 32 bits and the item id the low 32. The uint casts stop a
		/// negative id from sign-extending over the other half. Example: idDoc 2, idItem 5 gives
		/// 0x0000000200000005, which is 8589934597.
		/// </summary>
		protected long MakeObjectKey(int idDoc, int idItem)
		{
			return ((long)((uint)idDoc) << 32) | ((uint)idItem);
		}
		protected IDocItemSerializeQueue SerializeQueue
		{
			get { return m_queue; }
		}

		/// <summary>
		/// Returns the first relation whose parent is tableParent, or null if the child table has
		/// none.
		/// </summary>
		protected DataRelation GetChildTableRelation(DataTable tableParent, DataTable tableChild)
		{
			foreach (DataRelation rel in tableChild.ParentRelations)
			{
				if (rel.ParentTable == tableParent)
				{
					return rel;
				}
			}
			return null;
		}

		protected DataTable FillChildTableForSaving(DataRow rowParent, string tabnameChild)
		{
			// With saveAs the child table already in the dataset is used as it is, without loading
			// existing rows through m_docDS.
			if (m_saveAs == true)
			{
				return rowParent.Table.DataSet.Tables[tabnameChild];
			}
			else
			{
				return m_docDS.FillDocItemChildTable(rowParent, tabnameChild);
			}
		}
	}
}
