/*
 * Maps the drawn item types of a document to the codes and tables used to store them. A static
 * registry, filled once when the class is first used, links each ItemTypeCode to a table name, an
 * item class and a serializer class. It keeps two lookups, one keyed by code and one by class.
 * Loading reads a row's type code to create an uninitialised item and its serializer; saving goes
 * from an item's class to its code and tables. The schema readers load embedded XSD resources into
 * a DataSet.
 */
namespace ObdaRa.Coach.Doc
{
	using System;
	using System.Data;
	using System.Runtime.Serialization;
	using System.Reflection;
	using System.Collections;

	using ObdaRa.Shared.Tools;
	using ObdaRa.Coach.Graph;

	//---------------------------------------------------------------------
	public sealed class DocSchema
	{
		//---------------------------------------------------------------------
		// This enum is used in file, don't make any change after releasing
		public enum ItemTypeCode
		{
			/// <summary>
			/// These numbers are written to files, so existing values must keep their meaning and
			/// any new type needs an unused number.
			/// </summary>
			Root = 0,
			Frame = 1,
			Circle = 2,
			Group = 10,
			Picture = 20,
			Symbol = 21,
			RichText = 30,
			Label = 31,
			AutoText = 32,
			Line = 40,
			LinkInt = 50,
			LinkExt = 51,
			Video = 60,
		}
		//---------------------------------------------------------------------
		public const string DocumentTableName = "document";

		public const string AnimationTableName = "animation";

		public const string MainItemTableName = "graphitem";

		/// <summary>
		/// Link tables between categories and documents or single items; the search filter queries
		/// both.
		/// </summary>
		public const string DocCatTableName = "doc_cat";
		public const string ItemCatTableName = "graphitem_cat";
	
		//---------------------------------------------------------------------
		public const string SerializedColumnName = "serialized";

		public const string DocIdColumnName = "id_doc";
		public const string ItemIdColumnName = "id_item";
		public const string ItemParentColumnName = "parent_item";
		public const string ItemTypeCodeColumnName = "type_item";
		public const string ItemZOrderColumnName = "zorder";
		public const string ItemShowLabelColumnName = "showlabel";

		public const string ItemIdCatName = "id_cat";
	
		/// <summary>
		/// Table name for GraphItemSymbol's Color Substitution
		/// </summary>
		public const string ItemColorSubstTableName = "graphitem_colorsubst";
		/// <summary>
		/// Table name for Animation Sequence
		/// </summary>
		public const string ItemAnimationSequenceTableName = "animation_sequence";
		/// <summary>
		/// Used by ItemColorSubstTableName and ItemAnimationSequenceTableName
		/// </summary>
		public const string ColorSubstIdName = "id_colorsubst";
		/// <summary>
		/// Used by ItemColorSubstTableName only
		/// </summary>
		public const string ColorSubstReplaceTypeName = "replace_type";
		/// <summary>
		/// Used by ItemColorSubstTableName only
		/// </summary>
		public const string ColorSubstOldColorName = "old_color";
		/// <summary>
		/// Used by ItemColorSubstTableName only
		/// </summary>
		public const string ColorSubstNewColorName = "new_color";

		//---------------------------------------------------------------------
		private class ItemInfo
		{
			/// <summary>
			/// Fixed description of one registered item type; all four values are set in the
			/// constructor and never change.
			/// </summary>
			private string m_tableName;
			private Type m_type;
			private ItemTypeCode m_typeCode;
			private Type m_typeSerializer;

			public ItemInfo(string tableName, ItemTypeCode typeCode, Type type, Type typeSerializer)
			{
				m_tableName = tableName;
				m_typeCode = typeCode;
				m_type = type;
				m_typeSerializer = typeSerializer;
			}

			public string TableName
			{
				get
				{
					return m_tableName;
				}
			}

			public ItemTypeCode ItemTypeCode
			{
				get
				{
					return m_typeCode;
				}
			}

			public Type Type
			{
				get
				{
					return m_type;
				}
			}

			public Type TypeSerializer
			{
				get
				{
					return m_typeSerializer;
				}
			}

			public string ColorSubstTableName
			{ 
				// Only symbols have a color-substitution table; every other type returns null,
				// which callers must handle.
				get 
				{
					// Currently only GraphItemSymbol has table DocSchema.ItemColorSubstTableName
					if (m_typeCode == ItemTypeCode.Symbol)
					{
						return ItemColorSubstTableName;
					}
					return null;
				} 
			}

			public string AniSeqTableName
			{
				get
				{
					// Every item type uses the same animation sequence table.
					return ItemAnimationSequenceTableName;
				}
			}
		}
		//---------------------------------------------------------------------
		private static Hashtable m_assocTypeCode2Info;
		/// <summary>
		/// Keyed by item class, for turning items into rows.
		/// </summary>
		private static Hashtable m_assocType2Info;

		//---------------------------------------------------------------------
		private DocSchema()
		{
		}

		//---------------------------------------------------------------------
		static DocSchema()
		{
			// The static constructor fills both lookups before any static member runs, so no
			// lookup sees an empty registry.
			RegisterItems();
		}

		//---------------------------------------------------------------------
		private static void RegisterItems()
		{
			// The enum count only sizes the tables; not every defined code is registered.
			int count = Enum.GetValues(typeof(ItemTypeCode)).Length;

			m_assocTypeCode2Info = new Hashtable(count);
			m_assocType2Info = new Hashtable(count);

			// The root has an empty table name. LinkInt and AutoText have codes but no entry here,
			// so rows or items of those kinds are rejected by GetItemInfo.
			RegisterItem("", ItemTypeCode.Root, typeof(GraphItemRoot), typeof(GraphItemSerializer));
			RegisterItem("graphitemframe", ItemTypeCode.Frame, typeof(GraphItemFrame), typeof(GraphItemSerializer));
			RegisterItem("graphitemcircle", ItemTypeCode.Circle, typeof(GraphItemCircle), typeof(GraphItemSerializer));
			RegisterItem("graphitemgroup", ItemTypeCode.Group, typeof(GraphItemGroup), typeof(GraphItemSerializer));
			RegisterItem("graphitempicture", ItemTypeCode.Picture, typeof(GraphItemPicture), typeof(GraphItemSerializer));
			RegisterItem("graphitemsymbol", ItemTypeCode.Symbol, typeof(GraphItemSymbol), typeof(GraphItemSerializer));
			RegisterItem("graphitemline", ItemTypeCode.Line, typeof(GraphItemLine), typeof(GraphItemSerializer));
			RegisterItem("graphitemrichtext", ItemTypeCode.RichText, typeof(GraphItemRichText), typeof(GraphItemSerializer));
			RegisterItem("graphitemlabel", ItemTypeCode.Label, typeof(GraphItemLabel), typeof(GraphItemSerializer));
			RegisterItem("graphitemlinkext", ItemTypeCode.LinkExt, typeof(GraphItemLinkExt), typeof(GraphItemSerializer));
			RegisterItem("graphitemvideo", ItemTypeCode.Video, typeof(GraphItemVideo), typeof(GraphItemSerializer));
		}

		//---------------------------------------------------------------------
		private static void RegisterItem(string tableName, ItemTypeCode typeCode, Type type, Type typeSerializer)
		{
			ItemInfo info = new ItemInfo(tableName, typeCode, type, typeSerializer);
			// Indexer assignment replaces an earlier entry for the same code or class instead of
			// throwing.
			m_assocTypeCode2Info[typeCode] = info;   
			m_assocType2Info[type] = info;
		}

		//---------------------------------------------------------------------
		private static ItemInfo GetItemInfo(DataRow row)
		{
			// A row with type_item 21 passes both checks and resolves to the Symbol entry. Code 50
			// is defined but unregistered and 99 is undefined; both throw a SerializationException
			// naming the document id, item id and code.
			int ic = Convert.ToInt32(row[ItemTypeCodeColumnName]);

			if (!Enum.IsDefined(typeof(ItemTypeCode), ic) || !m_assocTypeCode2Info.ContainsKey((ItemTypeCode)ic))
			{
				string message = ResMgr.GetString("Messages_Serialization_UnknownItemType",
					row[DocIdColumnName], row[ItemIdColumnName], ic);
				throw new SerializationException(message);
			}

			return (ItemInfo) m_assocTypeCode2Info[(ItemTypeCode)ic];
		}

		//---------------------------------------------------------------------
		private static ItemInfo GetItemInfo(Type typeItem)
		{
			// Lookup is by exact runtime class, so a subclass of a registered item class is not
			// found and throws.
			if (!m_assocType2Info.ContainsKey(typeItem))
			{
				string message = ResMgr.GetString("Messages_Serialization_UnknownType",
					typeItem.ToString());
				throw new SerializationException(message);
			}

			return (ItemInfo)m_assocType2Info[typeItem];
		}

		//---------------------------------------------------------------------
		public static DocItemSerializer CreateSerializer(DataRow row)
		{
			Type typeSerializer = GetItemInfo(row).TypeSerializer;
			// Activator needs a public parameterless constructor on the serializer class.
			return (DocItemSerializer)Activator.CreateInstance(typeSerializer);
		}

		//---------------------------------------------------------------------
		public static DocItemSerializer CreateSerializer(IDocItem item)
		{
			Type typeSerializer = GetItemInfo(item.GetType()).TypeSerializer;
			return (DocItemSerializer)Activator.CreateInstance(typeSerializer);
		}

		//---------------------------------------------------------------------
		public static IDocItem CreateItem(DataRow row)
		{
			Type t = GetItemInfo(row).Type;
			// No constructor or field initialiser runs, so every field stays at its default until
			// the serializer fills it from the row.
			return (IDocItem)FormatterServices.GetUninitializedObject(t);
		}

		//---------------------------------------------------------------------
		public static IDocItem CreateEmptyRootItem()
		{
			return new GraphItemRoot();
		}

		//---------------------------------------------------------------------
		public static void ReadXmlSchema(DataSet ds)
		{
			// The schema comes from a resource embedded beside this class; each DataSet should
			// receive it only once, since adding the serialized column a second time throws.
			using (System.IO.Stream stream =
					   Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof(DocSchema), "CoachSchema.xsd"))
			{
				ds.ReadXmlSchema(stream);
				DataColumn c = ds.Tables[MainItemTableName].Columns.Add(SerializedColumnName, typeof(bool));
				// Hidden mapping keeps this column, which is not in the XSD, out of XML written
				// from the DataSet.
				c.ColumnMapping = MappingType.Hidden;
			}
		}
        
        //---------------------------------------------------------------------
		public static void ReadXmlSchemaDocLastAccessDate(DataSet ds)
		{
			using (System.IO.Stream stream =
					   Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof(DocSchema), "CoachSchemaDocLastAccessDate.xsd"))
			{
				ds.ReadXmlSchema(stream);
            }
		}
        //---------------------------------------------------------------------
		public static void ReadXmlSchemaCategory(DataSet ds)
		{
			using (System.IO.Stream stream =
					   Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof(DocSchema), "CoachSchemaCategory.xsd"))
			{
				ds.ReadXmlSchema(stream);
			}
		}
		//---------------------------------------------------------------------
		public static string GetItemTableName(DataRow row)
		{
			// Throws for unknown or unregistered codes like GetItemInfo; a root row yields an
			// empty name.
			return GetItemInfo(row).TableName;
		}

		//---------------------------------------------------------------------
		public static string GetItemTableName(Type typeItem)
		{
			return GetItemInfo(typeItem).TableName;
		}

		//---------------------------------------------------------------------
		public static ItemTypeCode GetItemTypeCode(Type typeItem)
		{
			return GetItemInfo(typeItem).ItemTypeCode;
		}

		//---------------------------------------------------------------------
		public static string GetItemColorSubstTableName(Type typeItem)
		{
			return GetItemInfo(typeItem).ColorSubstTableName;
		}

		//---------------------------------------------------------------------
		public static string GetItemAniSeqTableName(Type typeItem)
		{
			return GetItemInfo(typeItem).AniSeqTableName;
		}
		//---------------------------------------------------------------------
	}
}
