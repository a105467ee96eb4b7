/*
 * Decides which document nodes a library listing or search shows. A DocFilter can narrow a node
 * sequence lazily in memory through FilterDocNode, and it supplies a DocFilterQuery for the
 * database side. DocFilterSearch holds a search profile of name, author, note, type, folder,
 * categories and animation. Through its nested query class it turns each filled criterion into a
 * SQL WHERE condition, while its in-memory test keeps every document node.
 */
namespace ObdaRa.Coach.Doc
{
	using System;
	using System.Text;
	using System.Collections;
	using System.Collections.Generic;

	using ObdaRa.Coach.Frame;
	using ObdaRa.Coach.Options;
	using ObdaRa.Coach.Utils;
	
	//---------------------------------------------------------------------
	[SerializableAttribute]
	public abstract class DocFilter
	{
		/// <summary>
		/// Created on the first read of FilterAll and then shared by every caller.
		/// </summary>
		private static DocFilterAll m_filterAll;

		//---------------------------------------------------------------------
		public static DocFilter FilterAll
		{
			get
			{
				if (m_filterAll == null)
					m_filterAll = new DocFilterAll();
				return m_filterAll;
			}
		}

		//---------------------------------------------------------------------
		public abstract bool FilterDocNode(DocNode node);

		//---------------------------------------------------------------------
		private class FilterEnumerator : System.Collections.IEnumerator
		{
			/// <summary>
			/// Wraps the source enumerator; Current is passed through unchanged, so it is valid
			/// only after MoveNext has returned true.
			/// </summary>
			private System.Collections.IEnumerator m_nodeList;
			private DocFilter m_filter;

			public FilterEnumerator(System.Collections.IEnumerator nodeList, DocFilter filter)
			{
				m_nodeList = nodeList;
				m_filter = filter;
			}

			#region IEnumerator Members

			public void Reset()
			{
				m_nodeList.Reset();
			}

			public object Current
			{
				get
				{
					return m_nodeList.Current;
				}
			}

			public bool MoveNext()
			{
				// Skips nodes until one passes FilterDocNode; every element must be a DocNode or
				// the cast throws. For nodes A, B and C where only C passes, the first call
				// consumes A and B and returns true on C.
				while (m_nodeList.MoveNext())
				{
					if (m_filter.FilterDocNode((DocNode)m_nodeList.Current))
						return true;
				}
				return false;
			}

			#endregion
		}

		//---------------------------------------------------------------------
		private class FilterEnumerable : System.Collections.IEnumerable
		{
			private System.Collections.IEnumerable m_nodeList;
			private DocFilter m_filter;

			public FilterEnumerable(System.Collections.IEnumerable nodeList, DocFilter filter)
			{
				m_nodeList = nodeList;
				m_filter = filter;
			}

			#region IEnumerable Members

			public IEnumerator GetEnumerator()
			{
				// Each enumeration gets a fresh wrapper, so the filter runs while iterating, not
				// when FilterDocNodes is called.
				return new FilterEnumerator(m_nodeList.GetEnumerator(), m_filter);
			}

			#endregion
		}

		//---------------------------------------------------------------------
		public IEnumerable FilterDocNodes(IEnumerable nodeList)
		{
			// ResetFilter runs before the new sequence is built, so subclasses can clear state
			// left from an earlier pass.
			ResetFilter();
			return OnFilterDocNodes(nodeList);
		}
		//---------------------------------------------------------------------
		public virtual void ResetFilter()
		{
		}
		//---------------------------------------------------------------------
		protected virtual IEnumerable OnFilterDocNodes(IEnumerable nodeList)
		{
			return new FilterEnumerable(nodeList, this);
		}

		//---------------------------------------------------------------------
		public virtual bool CanFilterAfterRecent()
		{
			return false;
		}

		//---------------------------------------------------------------------
		public virtual DocFilterQuery FilterQuery()
		{
			// The default query selects everything; DocFilterSearch replaces it with its search
			// conditions.
			return DocFilterQuery.FilterAll;
		}
	}

	//---------------------------------------------------------------------
	public class DocFilterSearch : DocFilter
	{
		//---------------------------------------------------------------------
		private String docName;
		/// <summary>
		/// Doc is the default and adds no type condition; only DocExercise and DocExerciseTemplate
		/// restrict the query.
		/// </summary>
		private DocNodeType docType;
		private DocNode folder;
		private String author;
		private String note;
		private CategoryList catList;
		private bool catInGraphItems;
		/// <summary>
		/// Null leaves animation out of the search; true or false require or exclude animation
		/// data.
		/// </summary>
		private bool? hasAni;

		//---------------------------------------------------------------------
		public DocFilterSearch()
		{
			docName = String.Empty;
			docType = DocNodeType.Doc;
			folder = null;
			author = String.Empty;
			note = String.Empty;
			catList = null;
			catInGraphItems = false;
			hasAni = null;
		}
		//---------------------------------------------------------------------
		//---------------------------------------------------------------------
		public bool IsEmpty
		{
			get
			{
				// True when no criterion narrows the search; a null, contents or all folder counts
				// as empty because none of them adds a folder condition.
				return (docType == DocNodeType.Doc &&
					docName.Length == 0 && author.Length == 0 && note.Length == 0 &&
					! hasAni.HasValue &&
					(catList == null || catList.Count == 0) &&
					(folder == null || folder.NodeType == DocNodeType.FolderContents || folder.NodeType == DocNodeType.FolderAll));
			}
		}

		//---------------------------------------------------------------------
		public string DocName
		{
			get
			{
				return docName;
			}
			set
			{
				// Null is stored as an empty string, so the Length checks in IsEmpty and OnInitSql
				// never meet null; Author and Note do the same.
				docName = (value != null) ? value : String.Empty;
			}
		}
		//---------------------------------------------------------------------
		public DocNodeType DocType
		{
			get
			{
				return docType;
			}
			set
			{
				docType = value;
			}
		}
		//---------------------------------------------------------------------
		public DocNode Folder
		{
			get
			{
				// Reading Folder replaces null with the contents folder, which IsEmpty still
				// treats as empty.
				if (folder == null)
				{
					folder = DocTree.Tree.FolderContents;
				}
				return folder;
			}
			set
			{
				if (value == null)
					folder = DocTree.Tree.FolderContents;
				else
					folder = value;
			}
		}
		//---------------------------------------------------------------------
		public string Author
		{
			get
			{
				return author;
			}
			set
			{
				author = (value != null) ? value : String.Empty;
			}
		}
		//---------------------------------------------------------------------
		public string Note
		{
			get
			{
				return note;
			}
			set
			{
				note = (value != null) ? value : String.Empty;
			}
		}
		//---------------------------------------------------------------------
		public CategoryList Categories
		{
			get
			{
				return catList;
			}
			set
			{
				catList = value;
			}
		}
		//---------------------------------------------------------------------
		public bool CatInGraphItems
		{
			get
			{
				return catInGraphItems;
			}
			set
			{
				catInGraphItems = value;
			}
		}
		//---------------------------------------------------------------------
		public bool? HasAnimation
		{
			get
			{
				return hasAni;
			}
			set
			{
				hasAni = value;
			}
		}

		//---------------------------------------------------------------------
		public override bool FilterDocNode(DocNode node)
		{
			// Every document node passes this test; the search criteria act only through the SQL
			// that FilterQuery builds.
			return node.IsDoc;
		}

		//---------------------------------------------------------------------
		public override DocFilterQuery FilterQuery()
		{
			// The query keeps a reference to this profile and reads it when its SQL is built, so
			// later edits to the profile still take effect.
			return new DocFilterQuerySearch(this);
		}

		//---------------------------------------------------------------------
		private class DocFilterQuerySearch : DocFilterQuery
		{
			private DocFilterSearch searchProfile;

			public DocFilterQuerySearch(DocFilterSearch searchProfile)
			{
				this.searchProfile = searchProfile;
			}

			//---------------------------------------------------------------------
			protected override void OnInitXPath()
			{
				base.OnInitXPath();
			}

			//---------------------------------------------------------------------
			//---------------------------------------------------------------------
			protected override void OnInitSql(string tabName)
			{
				string name = searchProfile.DocName;
				if (name.Length != 0)
				{
					// Text criteria are bound as named parameters rather than written into the SQL
					// text.
					Where.Add(tabName + ".name_doc LIKE :name_doc");
					Parameters.Add("name_doc", FixSearchPattern(name));
				}

				name = searchProfile.Author;
				if (name.Length != 0)
				{
					Where.Add(tabName + ".author LIKE :author");
					Parameters.Add("author", FixSearchPattern(name));
				}

				name = searchProfile.Note;
				if (name.Length != 0)
				{
					Where.Add(tabName + ".note_doc LIKE :note_doc");
					Parameters.Add("note_doc", FixSearchPattern(name));
				}

				DocNodeType docType = searchProfile.DocType;
				if (docType == DocNodeType.DocExercise)
				{
					// Exercises match a null or 0 type_doc and templates match 1.
					Where.Add(tabName + ".type_doc IS NULL OR " + tabName + ".type_doc=0");
				}
				else if (docType == DocNodeType.DocExerciseTemplate)
				{
					Where.Add(tabName + ".type_doc=1");
				}

				DocNode folder = searchProfile.Folder;
				if (folder != null && folder.NodeType == DocNodeType.FolderUser)
				{
					// Lists the folder and all its descendants, e.g. folder 7 with subfolders 9
					// and 12 gives "id_folder IN (7,9,12)"; only user folders restrict the search.
					System.Text.StringBuilder sb = new System.Text.StringBuilder(tabName + ".id_folder IN (");
					sb.Append(folder.ID);
					foreach (DocNode d in folder.DescendantFolders)
						sb.Append(',').Append(d.ID);
					sb.Append(')');
					Where.Add(sb.ToString());
				}

				CategoryList catList = searchProfile.Categories;
				if (catList != null)
				{
					// Adds one condition per category, checking the document's own categories and,
					// when CatInGraphItems is set, its items' categories joined with OR; IDs are
					// formatted into the SQL as integers.
					foreach (int idCat in catList)
					{
						string whereCat = String.Format(
							"EXISTS (SELECT dc.id_cat FROM doc_cat dc WHERE dc.id_doc={0}.id_doc AND dc.id_cat={1:D})",
							tabName, idCat);
						if (searchProfile.CatInGraphItems)
						{
							whereCat += String.Format(
								" OR EXISTS (SELECT gc.id_cat FROM graphitem_cat gc WHERE gc.id_doc={0}.id_doc AND gc.id_cat={1:D})",
								tabName, idCat);
						}
						Where.Add(whereCat);
					}
				}

				bool? hasAni = searchProfile.HasAnimation;
				if (hasAni.HasValue)
				{
					// True yields EXISTS and false yields NOT EXISTS on the animation table for
					// the document.
					string whereAni = hasAni.Value ? String.Empty : "NOT ";
					whereAni += String.Format("EXISTS (SELECT a.id_doc FROM animation a WHERE a.id_doc={0}.id_doc)",
						tabName);
					Where.Add(whereAni);
				}
			}

			//---------------------------------------------------------------------
			private string FixSearchPattern(string text)
			{
				// Turns * into % and wraps the text in %, e.g. "pass*drill" becomes
				// "%pass%drill%", so it matches anywhere in the column.
				return text.Replace('*', '%').Insert(0, "%") + "%";
			}
		}
	}

	//---------------------------------------------------------------------
}
