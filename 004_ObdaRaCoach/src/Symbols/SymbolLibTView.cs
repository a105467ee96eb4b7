/*
 * Keeps a tree of sport nodes holding collection nodes, which hold library nodes, which hold
 * symbol nodes. Incoming collections are merged into it by name without duplicating entries that
 * already exist. Each node's Tag carries its model object, and check boxes mirror the IsActive
 * flags; the save and export builders read the tree back into those objects. Bulk adds run inside
 * LockImageList, selection follows the merge, and each sport node's check is recomputed from its
 * collections afterwards. The name and ID enumerators read the tree lazily for validation, and the
 * tooltip describes collections, libraries and symbols on hover.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using ObdaRa.Shared.Tools;
using ObdaRa.Shared.Tools.Collections;

using ObdaRa.Coach.Controls;
using ObdaRa.Coach.Sports;

namespace ObdaRa.Coach.Symbols
{
	public class SymbolLibTView : TreeViewNodeHoverWithToolTip
	{
		#region Nested Types
		private enum SelectBehavior
		{
			None,
			SelectFirstNewChild,
			SelectFirstNewChildOrSelf
		}
		/// <summary>
		/// Detaches the tree's ImageList while the object lives and reattaches it on Dispose. Locks
		/// nest through lockImageListCount: only the first lock detaches and only the last Dispose
		/// restores, so inner locks leave the list detached until the outer one ends. A second
		/// Dispose of the same instance does nothing.
		/// </summary>
		private class LockImageList : IDisposable
		{
			#region Variables
			private SymbolLibTView treeView;
			#endregion
			
			#region Construction
			public LockImageList(SymbolLibTView treeView)
			{
				this.treeView = treeView;
				if (this.treeView.lockImageListCount == 0)
				{
					this.treeView.lockedImageList = this.treeView.ImageList;
					this.treeView.ImageList = null;
				}
				++this.treeView.lockImageListCount;
			}
			#endregion

			#region IDisposable Members
			public void Dispose()
			{
				if (treeView != null)
				{
					if (--treeView.lockImageListCount == 0)
					{
						treeView.ImageList = treeView.lockedImageList;
						treeView.lockedImageList = null;
					}
					treeView = null;
				}
			}
			#endregion
		}
		#endregion

		#region Variables
		private int updateCount = 0;
		private ImageList lockedImageList = null;
		private int lockImageListCount = 0;
		#endregion

		#region Construction
		public SymbolLibTView()
		{
		}
		#endregion

		#region Image Handling
		/// <summary>
		/// While a lock holds the list detached, this still returns it, so symbol icons can be
		/// added during a bulk add.
		/// </summary>
		private ImageList GetImageList()
		{
			return lockedImageList != null ? lockedImageList : this.ImageList;
		}
		#endregion

		#region Add Sym Lib Colls, Entire i.e. Root
		/// <summary>
		/// Merges every editable collection of the pool, matching existing ones by file name,
		/// without changing the selection. Sport checks are recomputed for all root nodes only
		/// after the lock is released. Returns true if any collection, library or symbol node was
		/// created.
		/// </summary>
		public bool AddSymCollPool(SymCollPool pool)
		{
			bool someAdded = false;

			using (new LockImageList(this))
			{
				SymLibCollNode dummyNode;
				foreach (SymbolLibCollection symLibColl in pool.EditableSymLibColl)
				{
					if (AddSymbolLibCollectionCommon(symLibColl,
							MatchSymLibCollBehavior.MatchFileName, false, false, null, out dummyNode))
					{
						someAdded = true;
					}
				}
			}
			foreach (TreeNode ltn in this.Nodes)
			{
				//restoring node parameters
				UpdateCheckSportNode(ltn);
			}
			return someAdded;
		}
		#endregion

		#region Add Sym Lib Colls, Single
		/// <summary>
		/// Returns false without touching sport checks when no collection node was created and
		/// nothing was added beneath the match.
		/// </summary>
		public bool AddSymbolLibCollection(SymbolLibCollection symLibColl, bool selectDefault)
		{
			SymLibCollNode collNode;
			using(new LockImageList(this))
			{
				if (!AddSymbolLibCollectionCommon(symLibColl, MatchSymLibCollBehavior.MatchFileName,
						selectDefault, false, null, out collNode))
				{
					return false;
				}
			}
			UpdateCheckSportNode(collNode);
			return true;
		}

		/// <summary>
		/// Matches by name and protection instead of file name, checks a newly created collection
		/// node and selects its first new node. Entries that already exist go to alreadyExistList
		/// at whatever level matched: the collection itself, a library, or single symbols.
		/// </summary>
		public bool ImportSymbolLibCollection(SymbolLibCollection symLibColl,
			ArrayList alreadyExistList, out SymLibCollNode collNode)
		{
			using(new LockImageList(this))
			{
				if (!AddSymbolLibCollectionCommon(symLibColl, MatchSymLibCollBehavior.MatchNameAndProtection,
						true, true, alreadyExistList, out collNode))
				{
					return false;
				}
			}
			UpdateCheckSportNode(collNode);
			return true;
		}

		/// <summary>
		/// Merges the node's own Tag collection back into it, so only libraries and symbols present
		/// in the Tag but missing from the tree get new nodes.
		/// </summary>
		public bool ReloadSymbolLibCollection(SymLibCollNode collNode)
		{
			//preserving node's parameters
			using(new LockImageList(this))
			{
				if (!AddSymbolLibCollectionToNode(collNode, (SymbolLibCollection)collNode.Tag, null, false))
				{
					//if the same file
					return false;
				}
			}
			UpdateCheckSportNode(collNode);
			return true;
		}

		/// <summary>
		/// Moves the node under the sport now stored in its collection, creating that sport node if
		/// needed, and sorts it there. The old sport node stays in the tree even when left empty;
		/// both sport checks are recomputed.
		/// </summary>
		public bool ChangeSymbolLibCollectionSport(SymLibCollNode collNode)
		{
			SymbolLibCollection symLibColl = (SymbolLibCollection)collNode.Tag;
			SportTreeNode newSportNode = GetSportNode(symLibColl.Sport);
			if (newSportNode == collNode.Parent)
			{
				return false; //the same
			}
			TreeNode oldSportNode = collNode.Parent;
			//restoring node's sorted position
			collNode.Remove();
			SortedInsertSymLibCollNode(newSportNode, collNode);
			UpdateCheckSportNode(oldSportNode);
			UpdateCheckSportNode(newSportNode);
			newSportNode.Expand();
			this.SelectedNode = collNode;
			return true;
		}

		/// <summary>
		/// With only one collection under the sport, its position cannot change, so nothing is
		/// moved.
		/// </summary>
		public void ResortSymbolLibCollectionByName(SymLibCollNode collNode)
		{
			SportTreeNode sportNode = (SportTreeNode)collNode.Parent;
			if (sportNode.Nodes.Count == 1)
			{
				return; //nothing to do
			}
			//restoring node's sorted position
			collNode.Remove();
			SortedInsertSymLibCollNode(sportNode, collNode);
			this.SelectedNode = collNode;
		}

		/// <summary>
		/// Returns true when a collection node was created or any library or symbol node was added
		/// beneath the found or new node. When a match exists, the existing node and its Tag are
		/// kept, and the incoming libraries are merged into it.
		/// </summary>
		private bool AddSymbolLibCollectionCommon(SymbolLibCollection symLibColl,
			MatchSymLibCollBehavior matchBehavior, bool selectDefault, bool activateNewColl,
			ArrayList alreadyExistList, out SymLibCollNode collNode)
		{
			bool someAdded = false;

			//check if node already exists
			collNode = FindCollNode(symLibColl, matchBehavior);

			//if not create new node
			if (collNode != null)
			{
				if (alreadyExistList != null)
				{
					alreadyExistList.Add(symLibColl);
				}
			}
			else
			{
				collNode = new SymLibCollNode(symLibColl);
				if (activateNewColl)
				{
					collNode.Checked = true;
				}
				SportTreeNode stn = GetSportNode(symLibColl.Sport);
				SortedInsertSymLibCollNode(stn, collNode);
				someAdded = true;
			}

			//if added or does already exist add library subnodes
			if (AddSymbolLibCollectionToNode(collNode, symLibColl, alreadyExistList, selectDefault))
			{
				someAdded = true;
			}

			return someAdded;
		}

		/// <summary>
		/// Inserts before the first sibling whose Text sorts after the new one by String.Compare,
		/// or appends at the end. Example: siblings Alpha and Gamma with new Beta; Gamma is the
		/// first to sort after Beta, so Beta goes to index 1. Every child of a sport node must be a
		/// SymLibCollNode, because the loop casts each one.
		/// </summary>
		private void SortedInsertSymLibCollNode(SportTreeNode sportNode, SymLibCollNode collNode)
		{
			int insertIndex = sportNode.Nodes.Count;
			foreach (SymLibCollNode cn in sportNode.Nodes)
			{
				if (cn != collNode && String.Compare(collNode.Text, cn.Text) < 0)
				{
					insertIndex = cn.Index;
					break;
				}
			}
			sportNode.Nodes.Insert(insertIndex, collNode);
		}

		/// <summary>
		/// firstNewChild is shared across all libraries, so it ends as the earliest new node in
		/// library order: either a new symbol, or a newly created library that brought no symbols.
		/// With selectDefault set and nothing new, the collection node itself is chosen; the chosen
		/// node and its first child are expanded before selecting.
		/// </summary>
		private bool AddSymbolLibCollectionToNode(SymLibCollNode collNode, SymbolLibCollection symLibColl,
			ArrayList alreadyExistList, bool selectDefault)
		{
			bool anyAdded = false;

			//add all to tree view library by library, symbol by symbol
			TreeNode firstNewChild = null;
			foreach (SymbolLib symLib in symLibColl.SymLibs)
			{
				if (AddSymbolLib(collNode, symLib, alreadyExistList, ref firstNewChild, false))
				{
					anyAdded = true;
				}
			}
			if (selectDefault)
			{
				if (firstNewChild == null)
				{
					firstNewChild = collNode;
				}
				if (firstNewChild != null)
				{
					firstNewChild.Expand();
					if (firstNewChild.FirstNode != null)
					{
						firstNewChild.FirstNode.Expand();
					}
					this.SelectedNode = firstNewChild;
				}
			}

			return anyAdded;
		}

		/// <summary>
		/// Passing firstNewChildOrSelf as true makes the library node the candidate even if it
		/// already existed and gained nothing, so with selectDefault set something is always
		/// selected.
		/// </summary>
		public bool AddSymbolLib(SymLibCollNode collNode, SymbolLib symLib,
			ArrayList alreadyExistList, bool selectDefault)
		{
			TreeNode firstNewChild = null;
			bool anyAdded;
			using (new LockImageList(this))
			{
				anyAdded = AddSymbolLib(collNode, symLib, alreadyExistList,
					ref firstNewChild, true);
			}
			if (selectDefault && firstNewChild != null) { this.SelectedNode = firstNewChild; }
			return anyAdded;
		}

		/// <summary>
		/// Looks up an existing library by exact name. If one is found, only symbols whose names
		/// are absent from it get nodes, and the rest are reported to alreadyExistList. A newly
		/// created library node receives every symbol without a name check. firstNewChild is only
		/// set while still null, so a candidate from an earlier library is kept.
		/// </summary>
		private bool AddSymbolLib(SymLibCollNode collNode, SymbolLib symLib,
			ArrayList alreadyExistList, ref TreeNode firstNewChild, bool firstNewChildOrSelf)
		{
			bool anyAdded = false;

			bool addedSelf = false;
			SymbolLibNode libNode = null;

			SymbolLibNode oldLibNode = FindLibraryNode(collNode, symLib.Name);

			//check if node already exists
			if (oldLibNode != null)
			{
				libNode = oldLibNode;
				if (alreadyExistList != null)
				{
					alreadyExistList.Add(symLib);
				}
			}
			else
			{
				libNode = new SymbolLibNode(symLib);
				collNode.Nodes.Add(libNode);

				anyAdded = true;
				addedSelf = true;
			}

			//add all to tree view children symbols
			foreach (Symbol sym in symLib.Symbols)
			{
				if (oldLibNode == null || FindSymbolNode(oldLibNode, sym.Name) == null)
				{
					SymbolNode symNode = AddSymbol(libNode, sym);
					anyAdded = true;
					//select first not null node if any
					if (firstNewChild == null)
					{
						firstNewChild = symNode;
					}
				}
				else if (alreadyExistList != null)
				{
					alreadyExistList.Add(sym);
				}
			}

			//if non new, selecting this node?
			if (firstNewChild == null && (addedSelf || firstNewChildOrSelf))
			{
				firstNewChild = libNode;
			}

			return anyAdded;
		}

		private SymbolNode AddSymbol(SymbolLibNode libNode, Symbol sym)
		{
			SymbolNode symNode = GenerateSymbolTreeNode(sym);
			libNode.Nodes.Add(symNode);
			return symNode;
		}

		/// <summary>
		/// Rejects a symbol whose name already exists in the library node, comparing names exactly
		/// and case-sensitively.
		/// </summary>
		public bool AddNewSymbol(SymbolLibNode tNode, Symbol sym)
		{
			//Check if node already exists.
			if (FindSymbolNode(tNode, sym.Name) != null) { return false; }

			AddSymbol(tNode, sym);
			return true;
		}

		/// <summary>
		/// The node's check starts from the symbol's IsActive flag; BuildSaveSymbolLib later writes
		/// the check back.
		/// </summary>
		private SymbolNode GenerateSymbolTreeNode(Symbol sym)
		{
			SymbolNode symNode = new SymbolNode(sym);
			UpdateSymbolImage(sym, symNode);
            symNode.Checked = sym.IsActive;
			return symNode;
		}

		public void UpdateSymbolDescription(Symbol sym, SymbolNode symNode)
		{
			symNode.Tag = sym;
			symNode.Text = sym.Name;
		}

		/// <summary>
		/// Asks the symbol for an icon at the list's size and colour, appends it and points the
		/// node at the last index. Each call appends a new image rather than reusing one. A null
		/// icon puts the node on the fixed index 6.
		/// </summary>
		public void UpdateSymbolImage(Symbol sym, SymbolNode symNode)
		{
			ImageList imgList = GetImageList();
			int index = -1;
			Bitmap envImage = sym.GetIcon(imgList.ImageSize, imgList.TransparentColor);
			if (envImage != null)
			{
				imgList.Images.Add(envImage);
				index = imgList.Images.Count - 1;
			}
			else
			{
				index = 6;
			}
			symNode.ImageIndex = index;
			symNode.SelectedImageIndex = index;
		}
		#endregion

		#region Accessors
		private class EnumerableSymLibCollNodes : IEnumerable
		{
			#region Variables
			private IEnumerable enumChildren;
			#endregion

			#region Construction
			public EnumerableSymLibCollNodes(TreeNodeCollection nodes)
			{
				this.enumChildren = nodes;
			}
			#endregion

			#region IEnumerable Members
			public IEnumerator GetEnumerator()
			{
				return new EnumeratorSymLibCollNodes(enumChildren);
			}
			#endregion
		}

		/// <summary>
		/// Flattens two levels: walks the root sport nodes and yields each one's direct children,
		/// giving collection nodes in tree order. The loop keeps advancing past sport nodes without
		/// children until a child is found or the roots run out. Current is only valid after
		/// MoveNext has returned true.
		/// </summary>
		private class EnumeratorSymLibCollNodes : IEnumerator
		{
			#region Variables
			private IEnumerator enumSports;
			private IEnumerator enumColl;
			#endregion

			#region Construction
			public EnumeratorSymLibCollNodes(IEnumerable enumChildren)
			{
				this.enumSports = enumChildren.GetEnumerator();
				this.enumColl = null;
			}
			#endregion

			#region IEnumerator Members
			public void Reset()
			{
				enumSports.Reset();
				enumColl = null;
			}

			public object Current
			{
				get { return enumColl.Current; }
			}

			public bool MoveNext()
			{
				while (true)
				{
					if (enumColl != null)
					{
						if (enumColl.MoveNext())
						{
							return true;
						}
						enumColl = null;
					}
					if (!enumSports.MoveNext())
					{
						return false;
					}
					TreeNode tn = (TreeNode)enumSports.Current;
					enumColl = tn.Nodes.GetEnumerator();
				}
			}
			#endregion
		}

		public enum MatchSymLibCollBehavior
		{
			MatchFileName,
			MatchNameAndProtection
		}

		/// <summary>
		/// A new enumerable is built on each read, so every enumeration walks the tree as it is at
		/// that moment.
		/// </summary>
		private IEnumerable AllCollNodes
		{
			get
			{
				return new EnumerableSymLibCollNodes(this.Nodes);
			}
		}

		/// <summary>
		/// Creates a missing sport node. An empty sport always goes to index 0; any other goes
		/// before the first non-empty sport whose Text sorts after it, or else to the end. Example:
		/// roots are empty, Football and Tennis, and the new one is Hockey; the empty one is
		/// skipped, Tennis is the first after Hockey, so Hockey goes to index 2.
		/// </summary>
		private SportTreeNode GetSportNode(Sport sport)
		{
			SportTreeNode stn = FindSportNode(sport);
			if (stn == null)
			{
				stn = new SportTreeNode(sport);
				int pos = 0;
				if (!sport.IsEmpty)
				{
					pos = this.Nodes.Count;
					//looking for an appropriate place alphabetically
					//to keep irrelevant symbols at the end
					foreach (SportTreeNode rn in this.Nodes)
					{
						if (!((Sport)rn.Tag).IsEmpty && String.Compare(stn.Text, rn.Text) < 0)
						{
							pos = rn.Index;
							break;
						}
					}
				}
				this.Nodes.Insert(pos, stn);
			}
			return stn;
		}

		private SportTreeNode FindSportNode(Sport sport)
		{
			//check if node already exists
			foreach (SportTreeNode stn in Nodes)
			{
				if (sport.Equals(stn.Tag))
				{
					return stn;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the first collection node in tree order whose Tag matches; any behavior other
		/// than MatchFileName uses the code-or-name-and-protection comparison.
		/// </summary>
		private SymLibCollNode FindCollNode(SymbolLibCollection symLibColl, MatchSymLibCollBehavior matchBehavior)
		{
			foreach (SymLibCollNode cn in AllCollNodes)
			{
				SymbolLibCollection slc = (SymbolLibCollection)cn.Tag;
				switch (matchBehavior)
				{
					case MatchSymLibCollBehavior.MatchFileName:
						if (slc.MatchesFileName(symLibColl))
						{
							return cn;
						}
						break;
					default:
						if (slc.MatchesCodeOrNameAndProtection(symLibColl))
						{
							return cn;
						}
						break;
				}
			}
			return null;
		}

		/// <summary>
		/// Names match exactly and case-sensitively; the first of several equally named nodes wins.
		/// </summary>
		private SymbolLibNode FindLibraryNode(SymLibCollNode collNode, string libName)
		{
			foreach (SymbolLibNode ln in collNode.Nodes)
			{
				if (((SymbolLib)ln.Tag).Name == libName)
				{
					return ln;
				}
			}
			return null;
		}

		private SymbolNode FindSymbolNode(SymbolLibNode libNode, string symName)
		{
			foreach (SymbolNode sn in libNode.Nodes)
			{
				if (((Symbol)sn.Tag).Name == symName)
				{
					return sn;
				}
			}
			return null;
		}
		#endregion

		#region Used name enumerators for name validation
		/// <returns>IEnumerable enumerating existing file names of symbol library collections.</returns>
		public IEnumerable GetUsedSymLibColls()
		{
			// Yields each collection node's Tag, read lazily from the tree when enumerated.
			return new AdaptedEnumerable(AllCollNodes,
				new EnumerationAdapter(EnumerateTreeNodeTagAdapter));
		}

		public IEnumerable GetUsedSymLibCollsExcept(SymbolLibCollection symLibColl)
		{
			return new FilteredEnumerable(GetUsedSymLibColls(),
				new SkipSymLibCollFilter(symLibColl));
		}

		private class SkipSymLibCollFilter : IEnumerationFilter
		{
			private SymbolLibCollection symLibCollSkip;

			public SkipSymLibCollFilter(SymbolLibCollection symLibColl)
			{
				this.symLibCollSkip = symLibColl;
			}

			#region IEnumerationFilter Members

			/// <summary>
			/// Returns true only for SymbolLibCollection items whose file name does not match the
			/// skipped collection.
			/// </summary>
			public bool FilterEnumeratedItem(object item)
			{
				return item is SymbolLibCollection
					&& !((SymbolLibCollection)item).MatchesFileName(this.symLibCollSkip);
			}

			#endregion
		}

		private static object EnumerateTreeNodeTagAdapter(object treeNode)
		{
			return ((TreeNode)treeNode).Tag;
		}

		/// <returns>IEnumerable enumerating existing symbol library names in collection of symbol libraries.</returns>
		public IEnumerable GetUsedLibraryNames(SymLibCollNode collNode)
		{
			return new AdaptedEnumerable(collNode.Nodes,
				new EnumerationAdapter(EnumerateSymLibNameAdapter));
		}

		public IEnumerable GetUsedLibraryNamesExcept(SymLibCollNode collNode, string name)
		{
			return new FilteredEnumerable(GetUsedLibraryNames(collNode),
				new SkipNameFilter(name));
		}

		private static object EnumerateSymLibNameAdapter(object treeNode)
		{
			return ((SymbolLib)((TreeNode)treeNode).Tag).Name;
		}

		private class SkipNameFilter : IEnumerationFilter
		{
			private string skipName;

			public SkipNameFilter(string skipName)
			{
				this.skipName = skipName;
			}

			#region IEnumerationFilter Members

			/// <summary>
			/// Returns false only for items whose text equals the skipped name exactly.
			/// </summary>
			public bool FilterEnumeratedItem(object item)
			{
				return item.ToString() != this.skipName;
			}

			#endregion
		}

		/// <returns>IEnumerable enumerating existing symbol names in collection of symbols.</returns>
		public IEnumerable GetUsedSymbolNames(SymbolLibNode libNode)
		{
			return new AdaptedEnumerable(libNode.Nodes,
				new EnumerationAdapter(EnumerateSymbolNameAdapter));
		}

		public IEnumerable GetUsedSymbolNamesExcept(SymbolLibNode libNode, string name)
		{
			return new FilteredEnumerable(GetUsedSymbolNames(libNode),
				new SkipNameFilter(name));
		}

		private static object EnumerateSymbolNameAdapter(object treeNode)
		{
			return ((Symbol)((TreeNode)treeNode).Tag).Name;
		}

		/// <returns>IEnumerable enumerating existing symbol IDs for single library node.</returns>
		public IEnumerable GetSymbolIDs(SymbolLibNode libNode)
		{
			return new AdaptedEnumerable(libNode.Nodes,
				new EnumerationAdapter(EnumerateSymbolIDAdapter));
		}

		/// <returns>IEnumerable enumerating existing symbol IDs for whole collection node.</returns>
		public IEnumerable GetSymbolIDs(SymLibCollNode collNode)
		{
			// The set of libraries is fixed when this is called, while each library's symbols are
			// read lazily; libraries added afterwards are not included.
			ConcatEnumerable concat = new ConcatEnumerable();
			foreach (SymbolLibNode libNode in collNode.Nodes)
			{
				concat.Add(GetSymbolIDs(libNode));
			}
			return concat;
		}

		private static object EnumerateSymbolIDAdapter(object treeNode)
		{
			return ((Symbol)((TreeNode)treeNode).Tag).Id;
		}
		#endregion

		#region Selected Node
		/// <summary>
		/// Returns the selected sport node, or the sport above the collection that holds the
		/// selection, or null when nothing is selected.
		/// </summary>
		public SportTreeNode SelectedSportNode
		{
			get
			{
				//normally highlight should be in effect maybe with empty symbol
				TreeNode tn = this.SelectedNode;
				if (tn is SportTreeNode) { return (SportTreeNode)tn; }
				//there is no selected node when symbol coll present so return it's parent
				tn = this.SelectedSymLibCollNode;
				if (tn != null) { return (SportTreeNode)tn.Parent; }
				return null;
			}
		}

		/// <summary>
		/// Walks up one level from a library and two from a symbol; a selected sport node yields
		/// null.
		/// </summary>
		public SymLibCollNode SelectedSymLibCollNode
		{
			get
			{
				TreeNode tn = this.SelectedNode;
				if (tn == null) { return null; }
				if (tn is SymLibCollNode) { return (SymLibCollNode)tn; }
				if (tn is SymbolLibNode) { tn = tn.Parent; return (SymLibCollNode)tn; }
				if (tn is SymbolNode) { tn = tn.Parent; tn = tn.Parent; return (SymLibCollNode)tn; }
				return null;
			}
		}

		public SymbolLibNode SelectedSymbolLibNode
		{
			get
			{
				TreeNode tn = this.SelectedNode;
				if (tn == null) { return null; }
				if (tn is SymbolLibNode) { return (SymbolLibNode)tn; }
				if (tn is SymbolNode) { tn = tn.Parent; return (SymbolLibNode)tn; }
				return null;
			}
		}

		public SymbolNode SelectedSymbolNode
		{
			get
			{
				return this.SelectedNode as SymbolNode;
			}
		}

		/// <summary>
		/// Searches only the given library node, matching by name rather than by the symbol
		/// instance.
		/// </summary>
		public bool SelectSymbol(SymbolLibNode symLibNode, Symbol symbol)
		{
			SymbolNode symNode = FindSymbolNode(symLibNode, symbol.Name);
			if (symNode != null)
			{
				this.SelectedNode = symNode;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Finds the collection by file name, then the library and symbol by exact name, and
		/// selects the first match. When false is returned, the selection is unchanged.
		/// </summary>
		public bool SelectSymbol(SymbolLibCollection symLibColl, string symLibName, string symName)
		{
			foreach (TreeNode collNode in AllCollNodes)
			{
				if (collNode.Tag is SymbolLibCollection
						&& symLibColl.MatchesFileName((SymbolLibCollection)collNode.Tag))
				{
					foreach (TreeNode libNode in collNode.Nodes)
					{
						if ((libNode.Tag is SymbolLib)
								&& symLibName == ((SymbolLib)libNode.Tag).Name)
						{
							foreach (TreeNode symNode in libNode.Nodes)
							{
								if ((symNode.Tag is Symbol)
										&& symName == ((Symbol)symNode.Tag).Name)
								{
									this.SelectedNode = symNode;
									return true;
								}
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Descends through the first checked collection, its first checked library and that
		/// library's first checked symbol, returning the deepest checked node reached. Only the
		/// first checked collection is examined. Example: a checked collection whose libraries are
		/// all unchecked returns the collection node. With no checked collection, the first root
		/// node is returned, or null for an empty tree.
		/// </summary>
		public TreeNode FindDefaultSelNode()
		{
			TreeNode selectNN = null;

			foreach (TreeNode collNode in AllCollNodes)
			{
				if (collNode.Checked)
				{
					selectNN = collNode;
					foreach (TreeNode libNode in collNode.Nodes)
					{
						if (libNode.Checked)
						{
							selectNN = libNode;
							foreach (TreeNode symNode in libNode.Nodes)
							{
								if (symNode.Checked)
								{
									selectNN = symNode;
									break; //return node
								}
							}
							break; //or any active collection/library but without active symbols
						}
					}
					break; //or any active collection but without active libraries
				}
			}

			if (selectNN == null && this.Nodes.Count > 0)
			{
				selectNN = this.Nodes[0];
			}

			return selectNN;
		}

		/// <summary>
		/// Climbs to the root sport node and checks it exactly when at least one direct child
		/// collection is checked. The check is assigned only when it changes, inside EnterUpdate
		/// and LeaveUpdate, so IsUpdating is true during that assignment.
		/// </summary>
		public void UpdateCheckSportNode(TreeNode node)
		{
			while (node.Parent != null)
			{
				node = node.Parent;
			}
			bool check = false;
			foreach (TreeNode cn2 in node.Nodes)
			{
				if (cn2.Checked)
				{
					check = true;
					break;
				}
			}
			if (node.Checked != check)
			{
				EnterUpdate();
				node.Checked = check;
				LeaveUpdate();
			}
		}
		#endregion

		#region Build Export Symbol Collection
		/// <summary>
		/// Builds a new collection from the selected one and fills it by selection depth. A
		/// selected symbol gives one library holding a clone of that symbol, both marked active. A
		/// selected library gives its checked symbols. A selected collection gives its checked
		/// libraries, each with its checked symbols. Returns null when nothing, or only a sport
		/// node, is selected.
		/// </summary>
		public SymbolLibCollection BuildExportSymbolCollection()
		{
			SymLibCollNode collNode = SelectedSymLibCollNode;
			if (collNode == null) { return null; }
			SymbolLibCollection collSrc = (SymbolLibCollection)collNode.Tag;
			SymbolLibCollection collDes = new SymbolLibCollection(collSrc);

			SymbolLibNode libNode = SelectedSymbolLibNode;
			SymbolNode symNode = SelectedSymbolNode;
			if (symNode != null)
			{
				SymbolLib libDes = (SymbolLib)libNode.Tag;
				libDes = new SymbolLib(libDes);
                libDes.IsActive = true;
				Symbol symDes = (Symbol)symNode.Tag;
				symDes = (Symbol)symDes.Clone();
                symDes.IsActive = true;
				libDes.Add(symDes);
				collDes.Add(libDes);
				//to create if doesn't exist
				symDes.InitId(false);
			}
			else if (libNode != null)
			{
				SymbolLib libDes = BuildExportSymbolLib(libNode);
				collDes.Add(libDes);
				collDes.InitAllSymIds();
			}
			else //collNode
			{
				foreach (SymbolLibNode ln in collNode.Nodes)
				{
					if (ln.Checked)
					{
						SymbolLib libDes = BuildExportSymbolLib(ln);
						collDes.Add(libDes);
					}
				}
				collDes.InitAllSymIds();
			}

			return collDes;
		}
		#endregion

		#region SymPool Snap
		/// <summary>
		/// Writes the tree state back into each collection's Tag object and adds those same objects
		/// to a new pool in tree order.
		/// </summary>
		public SymCollPool BuildSaveSymCollPool()
		{
			SymCollPool pool = new SymCollPool();
			foreach (SymLibCollNode cn in AllCollNodes)
			{
				SymbolLibCollection coll = BuildSaveSymLibColl(cn);
				pool.AddSymLibColl(coll);
			}
			return pool;
		}

		/// <summary>
		/// Marks the collection modified if it already was, if its library count differs from the
		/// node count, if its active flag differs from the check, if any library reports a change,
		/// or if library order differs by reference. Example: the collection holds A, B while the
		/// nodes read B, A; counts and flags agree, but position 0 holds B, so it is rebuilt as B,
		/// A. A rebuild refills it in node order and reinitialises symbol IDs.
		/// </summary>
		private SymbolLibCollection BuildSaveSymLibColl(SymLibCollNode collNode)
		{
			SymbolLibCollection coll = (SymbolLibCollection)collNode.Tag;
			bool isModified = coll.IsModified || (collNode.Nodes.Count != coll.SymLibs.Count);
			if (coll.IsActive != collNode.Checked)
			{
				coll.IsActive = collNode.Checked;
				isModified = true;
			}
			ArrayList list = new ArrayList(collNode.Nodes.Count);
			foreach (SymbolLibNode ln in collNode.Nodes)
			{
				SymbolLib lib = BuildSaveSymbolLib(ln, ref isModified);
				list.Add(lib);
			}
			
			if (!isModified)
			{
				int num = list.Count;
				for (int i = 0; i < num; i++)
				{
					if (coll.SymLibs[i] != list[i])
					{
						isModified = true;
						break;
					}
				}
			}

			if (isModified)
			{
				coll.IsModified = true;
				coll.Clear();
				foreach (SymbolLib lib in list)
				{
					coll.Add(lib);
				}
				coll.InitAllSymIds();
			}

			return coll;
		}

		/// <summary>
		/// isModified is shared with the collection, so once it is true, from the collection or any
		/// earlier library, this library is also cleared and refilled from its nodes. Its own tests
		/// are a missing SymLibColl, a symbol count unlike the node count, an active flag unlike
		/// the check, a symbol without SymbolLib, or a different symbol order by reference.
		/// </summary>
		private SymbolLib BuildSaveSymbolLib(SymbolLibNode libNode, ref bool isModified)
		{
			SymbolLib lib = (SymbolLib)libNode.Tag;
			if (lib.SymLibColl == null || lib.Symbols.Count != libNode.Nodes.Count)
			{
				isModified = true;
			}
			if (lib.IsActive != libNode.Checked)
			{
				lib.IsActive = libNode.Checked;
				isModified = true;
			}
			ArrayList list = new ArrayList(libNode.Nodes.Count);

			foreach (SymbolNode sn in libNode.Nodes)
			{
				Symbol s = (Symbol)sn.Tag;
				if (s.SymbolLib == null)
				{
					isModified = true;
				}
				if (s.IsActive != sn.Checked)
				{
					s.IsActive = sn.Checked;
					isModified = true;
				}
				list.Add(s);
			}

			if (!isModified)
			{
				int num = list.Count;
				for (int i = 0; i < num; i++)
				{
					if (lib.Symbols[i] != list[i])
					{
						isModified = true;
						break;
					}
				}
			}

			if (isModified)
			{
				lib.Clear();
				foreach (Symbol s in list)
				{
					lib.Add(s);
				}
			}

			return lib;
		}

		/// <summary>
		/// The exported library is marked active and receives clones of only the checked symbols.
		/// </summary>
		private SymbolLib BuildExportSymbolLib(SymbolLibNode libNode)
		{
			SymbolLib libSrc = (SymbolLib)libNode.Tag;
			SymbolLib libDes = new SymbolLib(libSrc);
			libDes.IsActive = true;
			foreach (SymbolNode sn in libNode.Nodes)
			{
				if (sn.Checked)
				{
					Symbol symDes = (Symbol)sn.Tag;
					symDes = (Symbol)symDes.Clone();
					libDes.Add(symDes);
				}
			}

			return libDes;
		}
		#endregion

		#region Tooltips
		/// <summary>
		/// Only collection, library and symbol Tags produce text; any other node, such as a sport
		/// node, gets an empty string.
		/// </summary>
		protected override string GetToolTipForNode(TreeNode tn)
		{
			string text = string.Empty;
			if (tn != null)
			{
				SymbolLibCollection collTag = tn.Tag as SymbolLibCollection;
				if (collTag != null)
				{
					string strProt;
					//state: access -> edit -> none
					SymbolProtection prot = collTag.Protection;
					// When access is unlocked, the edit state follows. The unlocked suffix goes
					// after edit when edit is unlocked, or between access and edit when edit is
					// still locked. When access is locked, the edit state is not described.
					if (prot.IsProtectedFor(SymbolProtectionScope.Access))
					{
						strProt = ResMgr.GetString("UI_SymLib_InfoProtAccess");
						if (prot.CanAccess)
						{
							if (prot.IsProtectedFor(SymbolProtectionScope.Edit))
							{
								if (prot.CanEdit)
								{
									strProt += ", " + ResMgr.GetString("UI_SymLib_InfoProtEdit");
									strProt += ResMgr.GetString("UI_SymLib_InfoProtSuffixUnlocked");
								}
								else
								{
									strProt += ResMgr.GetString("UI_SymLib_InfoProtSuffixUnlocked");
									strProt += ", " + ResMgr.GetString("UI_SymLib_InfoProtEdit");
								}
							}
							else
							{
								strProt += ResMgr.GetString("UI_SymLib_InfoProtSuffixUnlocked");
							}
						}
					}
					else if (prot.IsProtectedFor(SymbolProtectionScope.Edit))
					{
						strProt = ResMgr.GetString("UI_SymLib_InfoProtEdit");
						if (prot.CanEdit)
						{
							strProt += ResMgr.GetString("UI_SymLib_InfoProtSuffixUnlocked");
						}
					}
					else
					{
						strProt = ResMgr.GetString("UI_SymLib_InfoProtNone");
					}

					// The arguments are name, file name, the import flag as yes or no text, the
					// protection text and the number of library nodes.
					text = ResMgr.GetString("UI_SymLib_HoverDescSymColl",
							collTag.Name, collTag.FileName, collTag.IsImport ? ResMgr.GetString("UI_BoolFlag_Yes") : ResMgr.GetString("UI_BoolFlag_No"),
							strProt, tn.Nodes.Count);
				}
				else
				{
					SymbolLib libTag = tn.Tag as SymbolLib;
					if (libTag != null)
					{
						text = ResMgr.GetString("UI_SymLib_HoverDescSymLib", libTag.Name, tn.Nodes.Count);
					}
					else
					{
						Symbol symTag = tn.Tag as Symbol;
						if (symTag != null)
						{
							text = ResMgr.GetString("UI_SymLib_HoverDescSymbol",
								symTag.Name, symTag.Description, symTag.File);
						}
					}
				}
			}
			return text;
		}
		#endregion

		#region IsUpdating managment
		/// <summary>
		/// Counts nested updates so only the outermost EnterUpdate calls BeginUpdate and the
		/// matching last LeaveUpdate calls EndUpdate; every EnterUpdate needs exactly one
		/// LeaveUpdate.
		/// </summary>
		public void EnterUpdate()
		{
			if (updateCount++ == 0)
			{
				BeginUpdate();
			}
		}

		public void LeaveUpdate()
		{
			if (--updateCount == 0)
			{
				EndUpdate();
				//some controls don't handle it
				if (this.Visible) { this.Invalidate(); }
			}
		}

		[System.ComponentModel.Browsable(false)]
		public bool IsUpdating
		{
			get { return updateCount > 0; }
		}
		#endregion
	}
}
