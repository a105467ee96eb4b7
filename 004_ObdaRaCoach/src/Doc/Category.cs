/*
 * Holds a tree of document categories in memory, builds it from nested category XML elements and
 * writes it to the data store one row at a time. LoadTree turns the receiving object into the root
 * and attaches children depth-first. Every attach goes through AppendChild, which sets the parent
 * and looks up a localized display name. Edits mark a category modified. SaveTo walks the tree
 * parent-first, so a new parent has its store id before its children write parent_cat. DeleteFrom
 * walks children-first and sets ids back to zero.
 */
using System;
using System.Collections;
using System.Data;
using System.Xml;

using ObdaRa.Coach.Doc;
using ObdaRa.Coach.Frame;
using ObdaRa.Shared.Tools;

namespace ObdaRa.Coach.Doc
{
	public class Category
	{
		public Category()
		{
		}

		/// <summary>
		/// Reads the attributes of one category element. XmlConvert throws if id_cat or fixed is
		/// missing or is not a valid XML integer or boolean, while a missing code_cat or name_cat
		/// gives an empty string.
		/// </summary>
		public Category(XmlElement xmlEltCat)
		{
			this.idCat = XmlConvert.ToInt32(xmlEltCat.GetAttribute("id_cat"));
			this.code = xmlEltCat.GetAttribute("code_cat");
			this.isFixed = XmlConvert.ToBoolean(xmlEltCat.GetAttribute("fixed"));
			this.name = xmlEltCat.GetAttribute("name_cat");
		}

		/// <summary>
		/// Copies only the code, the fixed flag and the name. The copy keeps id 0 and has no parent
		/// or children, so once attached it counts as unsaved and SaveTo inserts it as a new row.
		/// </summary>
		public Category(Category catSrc) // copy constructor
		{
			this.code = catSrc.code;
			this.isFixed = catSrc.isFixed;
			this.name = catSrc.name;
		}

		/// <summary>
		/// The duplicate checks run against the parent's existing children before this category is
		/// appended, so it is never compared with itself. idCat is left as it is (0 for a fresh
		/// object), so the new category reports IsModified and is inserted on the next save.
		/// </summary>
		public void InitNew(Category parent)
		{
			this.isFixed = false;
			this.name = ResMgr.GetString("UI_Category_NewName");
			this.code = ResMgr.GetString("UI_Category_NewCode");
			NameMgr.CheckDupName(ref this.name, false, parent.EnumerateChildNames(null), true);
			NameMgr.CheckDupName(ref this.code, false, parent.EnumerateChildCodes(null), true);

			parent.AppendChild(this);
		}

		/// <summary>
		/// Discards any previous children and identity, then rebuilds the subtree under this object
		/// from the category child elements.
		/// </summary>
		public void LoadTree(XmlNode xmlNodeCat)
		{
			this.InitRoot();
			this.AppendChildCategories(xmlNodeCat);
		}

		private void InitRoot()
		{
			this.parent = null;
			this.children = null;
			this.idCat = 0;
			this.code = "root";
			this.name = ResMgr.GetString("UI_Category_Root");
			this.isFixed = true;
			this.modified = false;
		}

		/// <summary>
		/// Each child is attached before its own children are read, so the parent chain is complete
		/// when SetParent looks up resource names for the deeper levels.
		/// </summary>
		private void AppendChildCategories(XmlNode xmlNodeCat)
		{
			Category cat;
			XmlNodeList childCats = xmlNodeCat.SelectNodes("category");
			foreach (XmlElement child in childCats)
			{
				cat = new Category(child);
				this.AppendChild(cat);
				cat.AppendChildCategories(child);
			}
		}

		public void AppendChild(Category cat)
		{
			if (this.children == null)
			{
				this.children = new ArrayList();
			}
			this.children.Add(cat);
			cat.SetParent(this);
		}

		private void SetParent(Category parent)
		{
			// The parent must be set before InitResName, because the resource key is built by
			// walking up through it.
			this.parent = parent;
			this.InitResName();
		}

		/// <summary>
		/// Returns false and changes nothing when the target is null, is the current parent, or
		/// lies inside this category's own subtree (itself included), since that would form a
		/// cycle. Otherwise it needs a current parent. It moves the category and marks it modified,
		/// so SaveTo writes the new parent_cat.
		/// </summary>
		public bool UpdateParent(Category parent)
		{
			if (parent == null)
			{
				return false;
			}
			if (parent == this.parent)
			{
				return false;
			}
			if (this.IsDescendant(parent))
			{
				return false;
			}
			this.parent.RemoveChild(this);
			parent.AppendChild(this);
			this.modified = true;

			return true;
		}

		/// <summary>
		/// True when cat is this category or lies anywhere below it, found by depth-first search.
		/// </summary>
		private bool IsDescendant(Category cat)
		{
			if (cat == this)
			{
				return true;
			}
			if (this.children != null)
			{
				foreach (Category child in this.children)
				{
					if (child.IsDescendant(cat))
					{
						return true;
					}
				}
			}
			return false;
		}

		public void RemoveChild(Category cat)
		{
			// Leaves an empty list rather than null, which is why HasChildren also checks Count.
			this.children.Remove(cat);
			cat.parent = null;
		}

		public bool HasChildren
		{
			get { return this.children != null && this.children.Count > 0; }
		}

		public IEnumerable Children
		{
			get
			{
				if (this.children != null)
				{
					return this.children;
				}
				// One shared empty array serves every childless category, so callers can iterate
				// without a null check.
				if (emptyCategoryList == null)
				{
					emptyCategoryList = new Category[0];
				}
				return emptyCategoryList;
			}
		}

		/// <summary>
		/// Pre-order search. The root has id 0, and so do unsaved categories, so a search from the
		/// root for 0 returns the root.
		/// </summary>
		public Category FindCategoryById(int idCat)
		{
			if (this.idCat == idCat)
			{
				return this;
			}
			foreach (Category child in this.Children)
			{
				Category cat = child.FindCategoryById(idCat);
				if (cat != null)
				{
					return cat;
				}
			}
			return null;
		}

		public Category Parent
		{
			get { return this.parent; }
		}

		public int Id
		{
			get { return this.idCat; }
		}

		public string Name
		{
			get
			{
				// Prefers the localized resource name found for fixed categories. The setter
				// changes only the stored name, which is what SaveTo writes.
				if (this.nameRes != null && this.nameRes.Length > 0)
				{
					return this.nameRes;
				}
				return this.name;
			}
			set
			{
				string val = value;
				if (val == null)
				{
					val = string.Empty;
				}
				if (this.name != val)
				{
					this.name = val;
					this.modified = true;
				}
			}
		}

		public string Code
		{
			get { return this.code; }
			set
			{
				string val = value;
				if (val == null)
				{
					val = string.Empty;
				}
				if (this.code != val)
				{
					this.code = val;
					this.modified = true;
				}
			}
		}

		public bool IsFixed
		{
			get { return this.isFixed; }
		}

		public bool IsRoot
		{
			get { return this.parent == null; }
		}

		private void InitResName()
		{
			if (this.nameRes != null) // has been initialized yet?
			{
				return;
			}
			// Setting the value to empty before the lookup makes the lookup run once, even when no
			// resource is found.
			this.nameRes = string.Empty;
			string code = this.GetResNameCode();
			if (code.Length > 0)
			{
				string resKeyCat = "Def_Category_" + code;
				this.nameRes = ResMgr.FindString(resKeyCat);
			}
		}

		/// <summary>
		/// Builds the resource key suffix from the chain of fixed ancestors, upper-casing the first
		/// letter of each code. A non-fixed category or the root yields empty, which restarts the
		/// chain. Example: root &gt; fixed "team" &gt; fixed "drill" gives "Team", then
		/// "Team_Drill", so the key is Def_Category_Team_Drill. If "team" were not fixed, "drill"
		/// alone would give "Drill".
		/// </summary>
		private string GetResNameCode()
		{
			if (!this.isFixed || this.parent == null)
			{
				return string.Empty;
			}

			string codeParent = this.parent.GetResNameCode();
			if (this.code.Length > 0)
			{
				// convert 1st letter to upper case
				string codeThis = Char.ToUpper(this.code[0]) + this.code.Substring(1);

				if (codeParent.Length > 0)
				{
					codeParent += '_';
					codeParent += codeThis;
				}
				else
				{
					codeParent = codeThis;
				}
			}
			return codeParent;
		}

		private enum EnumChildProp { Name, Code };

		/// <summary>
		/// A lazy sequence of the Name or Code of a category's children, with one category
		/// optionally left out. It is used for duplicate checks against siblings.
		/// </summary>
		private class EnumerableChildProp : IEnumerable
		{
			private Category parentCat;
			private Category skipCat;
			private EnumChildProp prop;

			public EnumerableChildProp(Category parentCat, Category skipCat, EnumChildProp prop)
			{
				this.parentCat = parentCat;
				this.skipCat = skipCat;
				this.prop = prop;
			}

			public IEnumerator GetEnumerator()
			{
				return new EnumeratorChildProp(parentCat, skipCat, prop);
			}
		}

		private class EnumeratorChildProp : IEnumerator
		{
			private IEnumerator enumChildren;
			private EnumChildProp prop;
			private Category skipCat;

			public EnumeratorChildProp(Category parentCat, Category skipCat, EnumChildProp prop)
			{
				this.enumChildren = parentCat.Children.GetEnumerator();
				this.skipCat = skipCat;
				this.prop = prop;
			}
			public void Reset()
			{
				enumChildren.Reset();
			}
			public object Current
			{
				get
				{
					Category cat = (Category)enumChildren.Current;
					switch (prop)
					{
						case EnumChildProp.Code:
							return cat.Code;
						case EnumChildProp.Name:
							return cat.Name;
						default:
							return null;
					}
				}
			}
			public bool MoveNext()
			{
				// The excluded category is skipped by reference, so a different sibling with an
				// equal name or code is still returned.
				if (this.skipCat == null)
				{
					return enumChildren.MoveNext();
				}

				while (enumChildren.MoveNext())
				{
					Category cat = (Category)enumChildren.Current;
					if (cat != this.skipCat)
					{
						return true;
					}
				}
				return false;
			}
		}

		private Category parent;
		private ArrayList children;
		private int idCat;
		private string code = String.Empty;
		private string name = String.Empty;
		private string nameRes;
		private bool isFixed;
		private bool modified;
		private static Category[] emptyCategoryList;

		private IEnumerable EnumerateChildNames(Category skipCat)
		{
			return new EnumerableChildProp(this, skipCat, EnumChildProp.Name);
		}
		private IEnumerable EnumerateChildCodes(Category skipCat)
		{
			return new EnumerableChildProp(this, skipCat, EnumChildProp.Code);
		}

		/// <summary>
		/// The root is never saved. Any other category needs saving when it was edited or when it
		/// has no store id yet.
		/// </summary>
		public bool IsModified
		{
			get
			{
				if (this.parent == null) // root category
				{
					return false;
				}
				return this.modified || this.idCat == 0; // newly created
			}
		}

		/// <summary>
		/// Reuses tableCat as a one-row buffer for each category. For a stored category the row is
		/// accepted right after its id is set, so the later field assignments leave it Modified and
		/// the save updates it. A new category's row stays Added and is inserted. Recursion is
		/// parent-first, so a parent's new id is known before its children fill parent_cat.
		/// </summary>
		public void SaveTo(IDocDS ds, DataTable tableCat)
		{
			if (this.IsModified)
			{
				if (tableCat.Rows.Count > 0)
				{
					tableCat.Rows.Clear();
				}
				DataRow row = tableCat.NewRow();
				row["id_cat"] = this.idCat;
				tableCat.Rows.Add(row);
				if (this.idCat != 0)
				{
					row.AcceptChanges();
				}

				int idCatParent = 0;
				if (this.parent != null)
				{
					idCatParent = this.parent.Id;
				}
				// A zero parent id (the root) leaves parent_cat unset, and empty code and name are
				// likewise left unset below.
				if (idCatParent != 0)
				{
					row["parent_cat"] = idCatParent;
				}
				if (this.code.Length > 0)
				{
					row["code_cat"] = this.code;
				}
				row["fixed"] = this.isFixed;
				if (this.name.Length > 0)
				{
					row["name_cat"] = this.name;
				}
				ds.SaveCategory(tableCat.DataSet);

				// For a newly inserted category, reads back the id that the save placed in the
				// row.
				if (this.idCat == 0)
				{
					this.idCat = Convert.ToInt32(row["id_cat"]);
				}
				this.modified = false;
			}

			if (this.children != null)
			{
				foreach (Category child in this.children)
				{
					child.SaveTo(ds, tableCat);
				}
			}
		}

		/// <summary>
		/// Children go first, so their rows are deleted before the parent's row. Each row is added,
		/// accepted to Unchanged and then marked Deleted, so the save deletes by id_cat. Categories
		/// with id 0 were never stored and only recurse. The in-memory tree is left unchanged.
		/// </summary>
		public void DeleteFrom(IDocDS ds, DataTable tableCat)
		{
			if (this.children != null)
			{
				foreach (Category child in this.children)
				{
					child.DeleteFrom(ds, tableCat);
				}
			}

			if (this.idCat != 0)
			{
				if (tableCat.Rows.Count > 0)
				{
					tableCat.Rows.Clear();
				}
				DataRow row = tableCat.NewRow();
				row["id_cat"] = this.idCat;
				tableCat.Rows.Add(row);
				tableCat.AcceptChanges();
				row.Delete();
				ds.SaveCategory(tableCat.DataSet);

				AppData.DocMgr.OnDeletedCategory(this.idCat);

				this.idCat = 0;
			}
		}

		/// <summary>
		/// A true result from CheckDupName is taken as a clash with a sibling's name. This category
		/// itself is excluded from the siblings being checked.
		/// </summary>
		public bool CheckUniqueName()
		{
			if (this.parent == null)
			{
				return true;
			}

			string name = this.Name;
			if (NameMgr.CheckDupName(ref name, false, this.parent.EnumerateChildNames(this), false))
			{
				return false;
			}
			return true;
		}

		public bool CheckUniqueCode()
		{
			if (this.parent == null)
			{
				return true;
			}

			string code = this.Code;
			if (NameMgr.CheckDupName(ref code, false, this.parent.EnumerateChildCodes(this), false))
			{
				return false;
			}
			return true;
		}
	}
}
