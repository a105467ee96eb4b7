/*
 * Maps graphic items to a graphitem row, an optional detail row per type, category rows,
 * colour-substitution rows and animation rows. Reading copies row columns into a SerializationInfo
 * under lowercase names. It also collects category ids into an int array and rebuilds a
 * ColorSubstitution and an AnimationItem. The parent is taken from the ObjectManager, or set up
 * through a delayed fixup. Writing finds or creates the graphitem row and marks it serialized.
 * When the item is modified, the child rows are deleted and rebuilt from the item's serialization
 * entries. The parent and child items are handed to the serialize queue.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using ObdaRa.Coach.Utils;
using ObdaRa.Coach.Animation;

namespace ObdaRa.Coach.Doc
{
	public class GraphItemSerializer : DocItemSerializer
	{
		//== Construction/Destruction =====================================
		public GraphItemSerializer()
		{
		}
		//== Deserialization GetObjectData ================================
		protected override void OnAddSerializationInfo(SerializationInfo sinfo,
			DataRow rowItem, DataRow rowDetail, DataRow[] rowsCat,
			DataRow[] rowsColorSubst, DataRow[] rowsAniSeq)
		{
			AddSerializationInfoColumn(sinfo, rowItem, "id_item");
			AddSerializationInfoParent(sinfo, rowItem);
			AddSerializationInfoColumn(sinfo, rowItem, "zorder");
			AddSerializationInfoColumn(sinfo, rowItem, "showlabel");

			// Without a detail table only the four graphitem values and the collections below are
			// added.
			if (rowDetail != null)
			{
				foreach (DataColumn col in rowDetail.Table.Columns)
				{
					// Ignore FillXml source column
					if (col.ColumnMapping == MappingType.Hidden)
					{
						continue;
					}

					// The entry name is the lowercased column name, so a column "ZOrder" is added
					// as "zorder".
					string colname = col.ColumnName.ToLower();

					// Ignore the foreign keys that are already handled
					if (colname == "id_doc".ToLower() ||
						colname == "id_item".ToLower())
					{
						continue;
					}

					AddSerializationInfoColumn(sinfo, rowDetail, colname);
				}
			}

			// Add categories
			int[] idcats = null;
			// With no category rows a null array is stored, not an empty one; colour substitution
			// and animation below do the same.
			if ((rowsCat != null) && (rowsCat.Length > 0))
			{
				idcats = new int[rowsCat.Length];
				for (int i = 0; i < rowsCat.Length; ++i)
				{
					int idcat = Convert.ToInt32(rowsCat[i]["id_cat"]);
					idcats[i] = idcat;
				}
			}
			sinfo.AddValue("list_cat", idcats);

			// Add ColorSubstitution
			ColorSubstitution colorsubst = null;
			if ((rowsColorSubst != null) && (rowsColorSubst.Length > 0))
			{
				colorsubst = new ColorSubstitution();
				foreach (DataRow row in rowsColorSubst)
				{
					ColorReplaceType crt = (ColorReplaceType)(Convert.ToInt32(row["replace_type"]));
					ColorMap cmap = new ColorMap();
					// Colours are stored as ARGB integers; the write path turns them back with
					// ToArgb, so a colour survives a round trip.
					cmap.OldColor = Color.FromArgb(Convert.ToInt32(row["old_color"]));
					cmap.NewColor = Color.FromArgb(Convert.ToInt32(row["new_color"]));
					colorsubst.AddReplacement(cmap, crt);
				}
			}
			sinfo.AddValue("color_subst", colorsubst);

			// Add AnimationItem
			AnimationItem ani = null;
			if ((rowsAniSeq != null) && (rowsAniSeq.Length > 0))
			{
				// The whole row set goes to AnimationItem, which builds its own sequence from it.
				ani = new AnimationItem(rowsAniSeq);
			}
			sinfo.AddValue("aniseq", ani);
		}
		protected void AddSerializationInfoParent(SerializationInfo sinfo, DataRow rowItem)
		{
			object item = null;
			string fieldname = "parent_item";
			// A null or zero parent_item means no parent, and the entry is added as null.
			if (rowItem.IsNull(fieldname) == false)
			{
				int idParentItem = Convert.ToInt32(rowItem[fieldname]);
				if (idParentItem != 0)
				{
					int idDoc = Convert.ToInt32(rowItem["id_doc"]);
					long key = MakeObjectKey(idDoc, idParentItem);

					// may be null if not deserialized yet
					item = ObjMan.GetObject(key);

					// The parent is not registered yet. The ObjectManager is asked to set this
					// item's "parent_item" member once an object with the parent's key is
					// registered. Meanwhile the entry holds null.
					if (item == null)
					{
						// register delayed fixup
						int idItem = Convert.ToInt32(rowItem["id_item"]);
						long itemkey = MakeObjectKey(idDoc, idItem);
						ObjMan.RecordDelayedFixup(itemkey, fieldname, key);
					}
				}
			}
			sinfo.AddValue(fieldname, item);
		}

		protected void AddSerializationInfoColumn(SerializationInfo sinfo,
			DataRow row, string colname)
		{
			object objvar = null;
			// DBNull columns are added as null so the item never receives DBNull.
			if (row.IsNull(colname) == false)
			{
				objvar = row[colname];
			}
			sinfo.AddValue(colname, objvar);
		}

		//== Serialization GetObjectData =================================
		protected override void OnWriteSerializationInfo(SerializationInfo sinfo,
			DataRow rowDoc, Type typeItem, int idItem, bool modified)
		{
			// Looks up the row by both keys. Example: idDoc 3 and idItem 7 give the filter "id_doc
			// = 3 AND id_item = 7".
			DataTable tableItem = FillChildTableForSaving(rowDoc, "graphitem");

			int idDoc = Convert.ToInt32(rowDoc["id_doc"]);
			string exp = String.Format("{0} = {1} AND {2} = {3}",
				"id_doc", idDoc, "id_item", idItem);
			DataRow[] items = tableItem.Select(exp);
			DataRow rowItem = null;
			// A new row has no stored values yet, so modified is forced true and every entry gets
			// written.
			if (items.Length == 0)
			{
				rowItem = tableItem.NewRow();
				rowItem["id_item"] = idItem;
				rowItem["type_item"] = DocSchema.GetItemTypeCode(typeItem);
				rowItem.SetParentRow(rowDoc);
				tableItem.Rows.Add(rowItem);
				modified = true;
			}
			else
			{
				rowItem = items[0];
			}

			// Set on every write, modified or not.
			rowItem["serialized"] = true;

			DataTable tableDetail = null;
			DataRow rowDetail = null;
			string tabname = DocSchema.GetItemTableName(typeItem);
			if (tabname != String.Empty)
			{
				tableDetail = FillChildTableForSaving(rowItem, tabname);
				// Only an existing item can already own a detail row; a new item always gets a
				// fresh one.
				if (items.Length > 0)
				{
					DataRelation relation = GetChildTableRelation(tableItem,tableDetail);
					DataRow[] rows = rowItem.GetChildRows(relation);
					if (rows.Length > 0)
					{
						rowDetail = rows[0];
					}
				}
				if (rowDetail == null)
				{
					rowDetail = tableDetail.NewRow();
					rowDetail.SetParentRow(rowItem);
					tableDetail.Rows.Add(rowDetail);
				}
			}

			DataTable tableCat = FillChildTableForSaving(rowItem, "graphitem_cat");
			DataRelation relationCat = GetChildTableRelation(tableItem, tableCat);
			DataRow[] rowsCat = rowItem.GetChildRows(relationCat);
			// Child rows are rebuilt from scratch when modified; the old ones are marked deleted
			// first, so stale categories do not remain. Unmodified items keep their rows
			// untouched.
			if (modified == true)
			{
				foreach (DataRow row in rowsCat)
				{
					row.Delete();
				}
			}

			DataTable tableColorSubst = null;
			string tabnameColorSubst = DocSchema.GetItemColorSubstTableName(typeItem);
			if (tabnameColorSubst != null)
			{
				tableColorSubst = FillChildTableForSaving(rowItem, tabnameColorSubst);
				DataRelation relation = GetChildTableRelation(tableItem, tableColorSubst);
				DataRow[] rows = rowItem.GetChildRows(relation);
				if (modified == true)
				{
					foreach (DataRow row in rows)
					{
						row.Delete();
					}
				}
			}

			// Get Animation Sequences xxxAniSeqS if it exists
			DataTable tableAniSeq = null;
			string tabnameAniSeq = DocSchema.GetItemAniSeqTableName(typeItem);
			if (tabnameAniSeq != null)
			{
				tableAniSeq = FillChildTableForSaving(rowItem, tabnameAniSeq);
				DataRelation relation = GetChildTableRelation(tableItem, tableAniSeq);
				DataRow[] rows = rowItem.GetChildRows(relation);
				if (modified == true)
				{
					foreach (DataRow row in rows)
					{
						row.Delete();
					}
				}
			}

			WriteSerializationValues(sinfo, rowItem, rowDetail, tableCat, tableColorSubst, tableAniSeq, modified);
		}

		private void WriteSerializationValues(SerializationInfo sinfo, DataRow rowItem, DataRow rowDetail,
			DataTable tableCat, DataTable tableColorSubst, DataTable tableAniSeq, bool modified)
		{
			SerializationInfoEnumerator sie = sinfo.GetEnumerator();
			while (sie.MoveNext())
			{
				SerializationEntry entry = sie.Current;
				// Entries are dispatched by name; anything not named below is a plain column
				// value.
				switch (entry.Name)
				{
					case "parent_item":
						if (modified == false)
						{
							break;
						}
						// The parent column receives what ScheduleSerialize returns for the parent
						// item, and the parent is queued for writing too.
						rowItem[entry.Name] = SerializeQueue.ScheduleSerialize((IDocItem)entry.Value);
						break;
					case "children":
						// Children are queued even when this item is unmodified, so changed
						// descendants of an unchanged item still get written.
						IEnumerable children = (IEnumerable)entry.Value;
						if (children == null)
						{
							break;
						}
						foreach (IDocItem o in children)
						{
							SerializeQueue.ScheduleSerialize(o);
						}
						break;
					case "list_cat":
						if (modified == false)
						{
							break;
						}
						IEnumerable cats = (IEnumerable)entry.Value;
						if (cats == null)
						{
							break;
						}
						// One row per category id, in the item's order; the old rows were deleted
						// above when modified.
						foreach (int idcat in cats)
						{
							DataRow rowCat = tableCat.NewRow();
							rowCat.SetParentRow(rowItem);
							rowCat["id_cat"] = idcat;
							tableCat.Rows.Add(rowCat);
						}
						break;
					case "color_subst":
						if (modified == false)
						{
							break;
						}
						// A type with no colour-substitution table drops this entry even if the
						// item has substitutions.
						if (tableColorSubst == null)
						{
							break;
						}
						ColorSubstitution colorsubst = (ColorSubstitution)entry.Value;
						if (colorsubst == null)
						{
							break;
						}
						int count = colorsubst.Count;
						for (int i = 0; i < count; ++i)
						{
							ColorReplaceType crt = colorsubst.GetReplaceType(i);
							ColorMap cmap = colorsubst.GetColorMap(i);

							DataRow row = tableColorSubst.NewRow();
							row.SetParentRow(rowItem);
							// Rows are numbered from 1 in list order, so three replacements get
							// ids 1, 2 and 3.
							row["id_colorsubst"] = i + 1;
							row["replace_type"] = (int)crt;
							row["old_color"] = cmap.OldColor.ToArgb();
							row["new_color"] = cmap.NewColor.ToArgb();
							tableColorSubst.Rows.Add(row);
						}
						break;
					case "aniseq":
						if (modified == false)
						{
							break;
						}
						if (tableAniSeq == null)
						{
							break;
						}
						AnimationItem ani = (AnimationItem)entry.Value;
						if (ani == null)
						{
							break;
						}
						// AnimationItem writes its own rows under rowItem.
						ani.FillDataTable(tableAniSeq, rowItem);
						break;

					// Key columns are never overwritten: id_item is set on creation and id_doc
					// comes through the parent row.
					case "id_doc":
						break;
					case "id_item":
						break;

					default:
						if (modified == true)
						{
							// The graphitem row wins when both tables have the column; entries
							// matching neither table are dropped.
							if (WriteSerializationEntry(rowItem, entry) == false)
							{
								WriteSerializationEntry(rowDetail, entry);
							}
						}
						break;
				}
			}
		}
		private bool WriteSerializationEntry(DataRow row, SerializationEntry entry)
		{
			// False tells the caller to try the next row; rowDetail is null for types without a
			// detail table.
			if (row == null)
			{
				return false;
			}
			if (row.Table.Columns.Contains(entry.Name) == false)
			{
				return false;
			}
			object val = null;
			if (entry.Value != null)
			{
				if (entry.Value is Color)
				{
					// Colours go in as ARGB integers, matching Color.FromArgb on the read side.
					val = ((Color)entry.Value).ToArgb();
				}
				else
				{
					val = entry.Value;
				}
			}
			row[entry.Name] = val;
			return true;
		}
	}
}
