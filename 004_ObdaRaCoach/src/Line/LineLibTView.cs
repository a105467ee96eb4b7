/*
 * Builds and maintains a three-level tree of sport nodes, line library nodes and line nodes, where
 * each node's Tag holds the Sport, LineLib or Line it shows. Libraries enter through
 * AddLineLibColl, ImportLineLibColl or AddLineLib, and all three route through AddLineLibCommon:
 * it finds or creates the sport node, inserts the library in name order and adds only lines whose
 * names are not already present. Check marks on library and line nodes drive export, preview and
 * saving, and each sport node's own check follows its libraries through UpdateCheckSportNode.
 * EnterUpdate and LeaveUpdate share a counter so that painting suspension can be nested.
 */
using System;
using System.Windows.Forms;
using System.Collections;

using ObdaRa.Coach.Controls;
using ObdaRa.Shared.Tools;
using ObdaRa.Shared.Tools.Collections;
using ObdaRa.Coach.Options;
using ObdaRa.Coach.Sports;

namespace ObdaRa.Coach.Line {
	/// <summary>
	/// Tree view representation of available line libraries
	/// and lines.
	/// </summary>
	public class LineLibTView : TreeViewNodeHoverWithToolTip {
		#region Construction/Destruction

		public LineLibTView(){
		}

		#endregion

		#region Base class overrides & overridables

		/// <summary>
		/// Builds hover text from the node's Tag: a library node reports its name and child node
		/// count, and a line node reports its name, coordinate count and child count. Sport nodes
		/// and any other node get an empty string.
		/// </summary>
		protected override string GetToolTipForNode(TreeNode treeNode) {
			string result = string.Empty;

			if (treeNode is LineLibNode) {
				LineLib library = (LineLib) treeNode.Tag;
				result += ResMgr.GetString("UI_LineLib_HoverDescLineLib",
					library.Name, treeNode.Nodes.Count);
			} else if (treeNode is LineNode) {
				Line line = (Line) treeNode.Tag;
				result += ResMgr.GetString("UI_LineLib_HoverDescLine",
					line.Name, line.Coord.Count, line.Children.Count);
			}
			return result;
		}

		#endregion

		#region Loading

		/// <summary>
		/// Adds every editable library and leaves the selection alone. Unlike import, it refreshes
		/// the sport checks even when nothing new was added. Returns true if any library or line
		/// was new.
		/// </summary>
		public bool AddLineLibColl(LineLibColl lineLibColl) {
			bool isModified = false;

			TreeNode accessibleNode = null, allAccessibleNode = null;

			foreach (LineLib lineLib in lineLibColl.EditableLineLibs) {
				if (AddLineLibCommon(lineLib, null, ref accessibleNode, ref allAccessibleNode)) {
					isModified = true;
				}
			}
			
			UpdateCheckAllSportNodes();

			return isModified;
		}

		/// <summary>
		/// alreadyExistList collects the libraries and lines that matched existing ones by name.
		/// After the merge, the first newly created node is selected; if everything already
		/// existed, the node of the first library processed is selected instead. That node and its
		/// first child are expanded.
		/// </summary>
		public bool ImportLineLibColl(LineLibColl lineLibColl, ArrayList alreadyExistList) {
			bool isModified = false;

			TreeNode firstNewNode = null, firstLibNode = null;

			foreach (LineLib lineLib in lineLibColl.EditableLineLibs) {
				if (AddLineLibCommon(lineLib, alreadyExistList, ref firstNewNode, ref firstLibNode)) {
					isModified = true;
				}
			}

			if (isModified) {
				UpdateCheckAllSportNodes();
			}

			if (firstNewNode == null) {
				firstNewNode = firstLibNode;
			}
			if (firstNewNode != null) {
				firstNewNode.Expand();
				if (firstNewNode.FirstNode != null) {
					firstNewNode.FirstNode.Expand();
				}
				this.SelectedNode = firstNewNode;
			}

			return isModified;
		}

		/// <summary>
		/// Adds a single library without collecting duplicates. Only the sport branch that holds it
		/// gets its check refreshed. The library node is selected and expanded whether or not it
		/// was new.
		/// </summary>
		public bool AddLineLib(LineLib lineLib) {
			ArrayList alreadyExistList = null;

			TreeNode accessibleNode = null, allAccessibleNode = null;
			bool isModified = AddLineLibCommon(lineLib, alreadyExistList, ref accessibleNode, ref allAccessibleNode);

			if (allAccessibleNode != null) {
				UpdateCheckSportNode(allAccessibleNode);
				allAccessibleNode.Expand();
				if (allAccessibleNode.FirstNode != null) {
					allAccessibleNode.FirstNode.Expand();
				}
				this.SelectedNode = allAccessibleNode;
			}
			return isModified;
		}

		/// <summary>
		/// firstNewNode and firstLibNode are passed by ref so that, across several calls, they keep
		/// the first value ever set; callers must start them as null. A library is reused when one
		/// with the same sport and name exists. Example: importing library "Drills" with lines A
		/// and B into a tree that already holds Drills with A adds only B. Drills and A go into
		/// alreadyExistList, firstNewNode becomes B's node, and the call returns true.
		/// </summary>
		private bool AddLineLibCommon(LineLib lineLib, ArrayList alreadyExistList, ref TreeNode firstNewNode, ref TreeNode firstLibNode) {
			bool isModified = false;

			LineLibNode libNode = FindLibNode(lineLib);
			if (libNode != null) {
				if (alreadyExistList != null) alreadyExistList.Add(lineLib);
			} else {
				libNode = new LineLibNode(lineLib);
				SportTreeNode sportNode = GetSportNode(lineLib.Sport);
				SortedInsertLineLibNode(sportNode, libNode);
				isModified = true;
				if (firstNewNode == null) firstNewNode = libNode;
			}

			if (firstLibNode == null) {
				firstLibNode = libNode;
			}

			LineNode lineNode;
			foreach (Line line in lineLib.Lines) {
				if (AddLine(libNode, line, out lineNode)) {
					if (firstNewNode == null) firstNewNode = lineNode;
					isModified = true;
					continue;
				}
				if (alreadyExistList != null) alreadyExistList.Add(line);
			}

			return isModified;
		}

		/// <summary>
		/// Inserts before the first sibling whose text sorts after the new node, and appends at the
		/// end if there is none; the node itself is skipped in the comparison. Every child of the
		/// sport node is cast to LineLibNode, so sport nodes must hold only library nodes. Example:
		/// with siblings "Attack" and "Defence", inserting "Crossing" stops at Defence and goes to
		/// index 1.
		/// </summary>
		public void SortedInsertLineLibNode(SportTreeNode sportNode, LineLibNode libNode) {
			int index = sportNode.Nodes.Count;
			foreach (LineLibNode continueLibNode in sportNode.Nodes) {
				if (continueLibNode == libNode) continue;
				if (string.Compare(libNode.Text, continueLibNode.Text) < 0) {
					index = continueLibNode.Index;
					break;
				}
			}
			sportNode.Nodes.Insert(index, libNode);
		}

		/// <summary>
		/// Called after a library's Sport has changed. It moves the node under the sport node for
		/// the new value, creating that node if needed, re-sorts it there and refreshes the checks
		/// of both the old and the new sport. Returns false and changes nothing when the node
		/// already sits under the right sport.
		/// </summary>
		public bool ChangeLineLibSport(LineLibNode libNode) {
			LineLib lineLib = (LineLib) libNode.Tag;
			SportTreeNode sportTo = GetSportNode(lineLib.Sport);
			if (sportTo == libNode.Parent) return false;
			TreeNode oldSportNode = libNode.Parent;
			libNode.Remove();

			SortedInsertLineLibNode(sportTo, libNode);
			UpdateCheckSportNode(oldSportNode);
			UpdateCheckSportNode(sportTo);
			sportTo.Expand();
			this.SelectedNode = libNode;

			return true;
		}

		/// <summary>
		/// Re-sorts a library by removing and re-inserting it. A library that is alone in its sport
		/// has nowhere to move, so the method returns early and the selection stays unchanged.
		/// </summary>
		public void ResortLineLibByName(LineLibNode libNode) {
			SportTreeNode sport = (SportTreeNode) libNode.Parent;
			if (sport.Nodes.Count == 1) {
				return;
			}
			libNode.Remove();

			SortedInsertLineLibNode(sport, libNode);
			this.SelectedNode = libNode;
		}

		/// <summary>
		/// Selects the line node whether it was just added or is an existing line with the same
		/// name.
		/// </summary>
		public void AddLine(LineLibNode libNode, Line line) {
			LineNode lineNode;
			AddLine(libNode, line, out lineNode);
			this.SelectedNode = lineNode;
		}

		/// <summary>
		/// Within a library a line is identified by its name only. On a match the existing node
		/// comes back through lineNode, and false signals that nothing was added.
		/// </summary>
		private bool AddLine(LineLibNode libNode, Line line, out LineNode lineNode) {
			lineNode = FindLineNode(libNode, line);
			if (lineNode != null) {
				return false;
			}
			lineNode = new LineNode(line);
			libNode.Nodes.Add(lineNode);
			return true;
		}

		/// <summary>
		/// New nodes for the empty sport always go to index 0. Other sports are placed
		/// alphabetically, and the empty-sport node is skipped in the comparison. Example: with
		/// nodes [empty, "Football", "Tennis"], adding "Hockey" stops at Tennis and goes to index
		/// 2.
		/// </summary>
		private SportTreeNode GetSportNode(Sport sport) {
			SportTreeNode sportNode = FindSportNode(sport);
			if (sportNode == null) {
				sportNode = new SportTreeNode(sport);
				int index = 0;
				if (sport.IsEmpty == false) {
					index = this.Nodes.Count;
					foreach (SportTreeNode continueSportNode in this.Nodes) {
						if (((Sport) continueSportNode.Tag).IsEmpty) continue;
						if (string.Compare(sportNode.Text, continueSportNode.Text) < 0) {
							index = continueSportNode.Index;
							break;
						}
					}
				}
				this.Nodes.Insert(index, sportNode);
			}
			return sportNode;
		}

		#endregion

		#region Find nodes

		/// <summary>
		/// Matches each top-level Tag with Sport.Equals. The foreach casts every root node to
		/// SportTreeNode, so the root level must hold nothing else.
		/// </summary>
		private SportTreeNode FindSportNode(Sport sport) {
			foreach (SportTreeNode sportNode in this.Nodes) {
				if (sport.Equals(sportNode.Tag)) {
					return sportNode;
				}
			}
			return null;
		}

		/// <summary>
		/// A library is identified by its sport plus its name, and the search covers all sports.
		/// </summary>
		private LineLibNode FindLibNode(LineLib lineLib) {
			foreach (LineLibNode libNode in this.AllLineLibNodes) {
				LineLib tagLineLib = (LineLib) libNode.Tag;
				if (tagLineLib.Sport.Equals(lineLib.Sport)
					&& tagLineLib.Name == lineLib.Name) {
					return libNode;
				}
			}
			return null;
		}

		private LineNode FindLineNode(LineLibNode libNode, Line line) {
			foreach (LineNode lineNode in libNode.Nodes) {
				if (((Line) lineNode.Tag).Name == line.Name) {
					return lineNode;
				}
			}
			return null;
		}

		#endregion

		#region Used by other forms

		/// <summary>
		/// Flattens the second level of the tree: it yields every library node under every sport
		/// node, in tree order, without any lines. Each enumeration starts fresh from the live
		/// Nodes collection.
		/// </summary>
		private IEnumerable AllLineLibNodes {
			get {
				return new EnumerableLineLibNodes(this.Nodes);
			}
		}
		private class EnumerableLineLibNodes : IEnumerable {
			private IEnumerable enumChildren = null;
			public EnumerableLineLibNodes(TreeNodeCollection nodes) {
				this.enumChildren = nodes;
			}
			public IEnumerator GetEnumerator() {
				return new EnumeratorLineLibNodes(enumChildren);
			}
		}
		/// <summary>
		/// enumLib is null between sports, and Current is valid only after MoveNext has returned
		/// true.
		/// </summary>
		private class EnumeratorLineLibNodes : IEnumerator {
			private IEnumerator enumSports = null;
			private IEnumerator enumLib = null;
			public EnumeratorLineLibNodes(IEnumerable enumChildren) {
				this.enumSports = enumChildren.GetEnumerator();
				this.enumLib = null;
			}
			public void Reset() {
				this.enumSports.Reset();
				this.enumLib = null;
			}
			public object Current {
				get { return this.enumLib.Current; }
			}
			/// <summary>
			/// The loop skips sport nodes that have no libraries instead of ending the walk.
			/// Example: with sports S1 (empty) and S2 (holding L1), the first call opens S1's
			/// children, finds none, clears enumLib, advances to S2 and returns true with L1
			/// current.
			/// </summary>
			public bool MoveNext() {
				while (true) {
					if (this.enumLib != null) {
						if (this.enumLib.MoveNext()) {
							return true;
						}
						this.enumLib = null;
					}
					if (this.enumSports.MoveNext() == false) {
						return false;
					}
					TreeNode sport = (TreeNode) this.enumSports.Current;
					this.enumLib = sport.Nodes.GetEnumerator();
				}
			}
		}

		/// <summary>
		/// Yields the LineLib Tag of every library node instead of the nodes themselves.
		/// </summary>
		public IEnumerable GetUsedLineLibs() {
			return new AdaptedEnumerable(AllLineLibNodes,
				new EnumerationAdapter(EnumerateTreeNodeTagAdapter));
		}

		/// <summary>
		/// The filter accepts only LineLib items whose name differs from the skipped library's
		/// name. Sport is not compared, so a library with the same name under another sport is
		/// treated the same way.
		/// </summary>
		public IEnumerable GetUsedLineLibsExcept(LineLib lineLib) {
			return new FilteredEnumerable(GetUsedLineLibs(),
				new SkipLineLibFilter(lineLib));
		}

		private class SkipLineLibFilter: IEnumerationFilter {
			private LineLib lineLibSkip;
			public SkipLineLibFilter(LineLib lineLib) {
				this.lineLibSkip = lineLib;
			}
			public bool FilterEnumeratedItem(object item) {
				return (item is LineLib && ((LineLib) item).Name != lineLibSkip.Name);
			}
		}

		private static object EnumerateTreeNodeTagAdapter(object treeNode) {
			return ((TreeNode) treeNode).Tag;
		}

		/// <summary>
		/// Yields the library names, not the nodes, for one sport branch.
		/// </summary>
		public IEnumerable GetUsedLineLibNames(SportTreeNode sportNode) {
			return new AdaptedEnumerable(sportNode.Nodes,
				new EnumerationAdapter(EnumerateLineLibNameAdapter));
		}

		public IEnumerable GetUsedLineNames(LineLibNode libNode) {
			return new AdaptedEnumerable(libNode.Nodes,
				new EnumerationAdapter(EnumerateLineNameAdapter));
		}

		/// <summary>
		/// The filter compares item.ToString(), and for the string names yielded by
		/// GetUsedLineNames that is the name itself.
		/// </summary>
		public IEnumerable GetUsedLineNamesExcept(LineLibNode libNode, Line line) {
			return new FilteredEnumerable(GetUsedLineNames(libNode),
				new SkipNameFilter(line.Name));
		}

		private class SkipNameFilter: IEnumerationFilter {
			private string skipName;
			public SkipNameFilter(string skipName) {
				this.skipName = skipName;
			}
			public bool FilterEnumeratedItem(object item) {
				return item.ToString() != skipName;
			}
		}

		private static object EnumerateLineLibNameAdapter(object treeNode) {
			return ((LineLib) ((TreeNode) treeNode).Tag).Name;
		}

		private static object EnumerateLineNameAdapter(object treeNode) {
			return ((Line) ((TreeNode) treeNode).Tag).Name;
		}

		/// <summary>
		/// A selected library or line resolves to its sport through the library's parent. With
		/// nothing selected, the result is null.
		/// </summary>
		public SportTreeNode SelectedSportNode {
			get {
				TreeNode node = this.SelectedNode;
				if (node is SportTreeNode) {
					return (SportTreeNode) node;
				}
				node = this.SelectedLineLibNode;
				if (node != null) {
					return (SportTreeNode) node.Parent;
				}
				return null;
			}
		}

		/// <summary>
		/// A selected line maps to its parent library. A selected sport node, or no selection,
		/// gives null.
		/// </summary>
		public LineLibNode SelectedLineLibNode {
			get {
				TreeNode node = this.SelectedNode;
				if (node == null) return null;
				if (node is LineLibNode) {
					return (LineLibNode) node;
				}
				if (node is LineNode) {
					node = node.Parent;
					return (LineLibNode) node;
				}
				return null;
			}
		}

		public LineNode SelectedLineNode {
			get {
				return this.SelectedNode as LineNode;
			}
		}

		/// <summary>
		/// Finds the line by name within the given library. If no line matches, the selection is
		/// left unchanged.
		/// </summary>
		public bool SelectLine(LineLibNode libNode, Line line) {
			LineNode lineNode = FindLineNode(libNode, line);
			if (lineNode == null) return false;
			this.SelectedNode = lineNode;
			return true;
		}

		public bool SelectLine(LineLib lineLib, Line line) {
			LineLibNode libNode = FindLibNode(lineLib);
			if (libNode == null) return false;
			return SelectLine(libNode, line);
		}

		/// <summary>
		/// Picks the first checked library in tree order, narrowed to its first checked line if it
		/// has one; later libraries are never looked at. With no checked library, the result is the
		/// first top-level node, or null when the tree is empty.
		/// </summary>
		public TreeNode FindDefaultSelNode() {
			TreeNode node = null;
			foreach (TreeNode libNode in this.AllLineLibNodes) {
				if (libNode.Checked) {
					node = libNode;
					foreach (TreeNode lineNode in libNode.Nodes) {
						if (lineNode.Checked) {
							node = lineNode;
							break;
						}
					}
					break;
				}
			}

			if (node == null && this.Nodes.Count > 0) {
				node = this.Nodes[0];
			}
			return node;
		}

		private void UpdateCheckAllSportNodes() {
			foreach (TreeNode sportNode in this.Nodes) {
				UpdateCheckSportNode(sportNode);
			}
		}

		/// <summary>
		/// Sport::Check is updated depending on
		/// whether any line lib is checked.
		/// </summary>
		public void UpdateCheckSportNode(TreeNode node) {
			// Climbs to the root, so a sport, library or line node from a branch can be passed in.
			while (node.Parent != null) {
				node = node.Parent;
			}

			bool atLeast1Checked = false;
			foreach (TreeNode lineLibNode in node.Nodes) {
				if (lineLibNode.Checked) {
					atLeast1Checked = true;
					break;
				}
			}

			// Writes Checked only when the value differs, and does so inside EnterUpdate and
			// LeaveUpdate.
			if (node.Checked != atLeast1Checked) {
				this.EnterUpdate();
				node.Checked = atLeast1Checked;
				this.LeaveUpdate();
			}
		}

		#endregion

		#region Import/Export

		/// <summary>
		/// The export scope follows the selection. A selected line yields its library holding just
		/// that line, with both marked active. A selected library yields its checked lines, with
		/// the library marked active whatever its own check. A selected sport yields every checked
		/// library with its checked lines. Returns null when nothing is selected.
		/// </summary>
		public LineLibColl BuildExportLineLibColl() {
			SportTreeNode sportNode = SelectedSportNode;
			if (sportNode == null) return null;

			LineLibColl lineLibColl = new LineLibColl();

			LineLibNode selLibNode = SelectedLineLibNode;
			LineNode selLineNode = SelectedLineNode;

			if (selLineNode != null) {
				LineLib lineLibTmp = (LineLib) selLibNode.Tag;
				lineLibTmp = new LineLib(lineLibTmp);
				lineLibTmp.IsActive = true;

				Line lineTmp = (Line) selLineNode.Tag;
				lineTmp = (Line) lineTmp.Clone();
				lineTmp.IsActive = true;

				lineLibTmp.AddLine(lineTmp);

				lineLibColl.AddLineLib(lineLibTmp);
			} else if (selLibNode != null) {
				LineLib lineLibTmp = BuildLineLib(selLibNode);
				lineLibTmp.IsActive = true;
				lineLibColl.AddLineLib(lineLibTmp);
			} else {
				foreach (LineLibNode libNode in sportNode.Nodes) {
					if (!libNode.Checked) continue;
					LineLib lineLib = BuildLineLib(libNode);
					lineLibColl.AddLineLib(lineLib);
				}
			}
			return lineLibColl;
		}

		/// <summary>
		/// The new library's IsActive mirrors the node's check. Only checked lines are added, each
		/// one marked active.
		/// </summary>
		private LineLib BuildLineLib(LineLibNode libNode) {
			LineLib lineLibTmp = (LineLib) libNode.Tag;
			lineLibTmp = new LineLib(lineLibTmp);
			lineLibTmp.IsActive = libNode.Checked;
			foreach (LineNode lineNode in libNode.Nodes) {
				if (!lineNode.Checked) continue;
				Line lineTmp = (Line) lineNode.Tag;
				lineTmp = (Line) lineTmp.Clone();
				lineTmp.IsActive = true;
				lineLibTmp.AddLine(lineTmp);
			}
			return lineLibTmp;
		}

		/// <summary>
		/// Uses the selected library, or the parent library of a selected line, with the same
		/// checked-line filter as export.
		/// </summary>
		public LineLib BuildSelectedPreviewLineLib() {
			LineLibNode libNode = SelectedLineLibNode;
			if (libNode == null) return null;
			return BuildLineLib(libNode);
		}

		/// <summary>
		/// Writes the tree state back into the tagged objects themselves. It first empties the
		/// collection's editable libraries. Then, for each library in tree order, it sets IsActive
		/// from the check, clears the library and re-adds the lines in their current node order.
		/// Unlike export, unchecked items are kept and only marked inactive.
		/// </summary>
		public void SaveToLineLibColl(LineLibColl lineLibColl) {
			lineLibColl.ClearEditableLineLibs();

			foreach (LineLibNode libNode in this.AllLineLibNodes) {
				LineLib lineLib = (LineLib) libNode.Tag;
				lineLib.IsActive = libNode.Checked;
				lineLib.Clear();
				foreach (LineNode lineNode in libNode.Nodes) {
					Line line = (Line)lineNode.Tag;
					line.IsActive = lineNode.Checked;
					lineLib.AddLine(line);
				}
				lineLibColl.AddLineLib(lineLib);
			}
		}

		#endregion

		#region Update management

		/// <summary>
		/// Only the first EnterUpdate calls BeginUpdate, and only the matching last LeaveUpdate
		/// calls EndUpdate. Calls must pair up: after Enter, Enter, Leave the count is still 1 and
		/// painting stays suspended.
		/// </summary>
		public void EnterUpdate() {
			if (this.updateCount++ == 0) {
				this.BeginUpdate();
			}
		}

		public void LeaveUpdate() {
			if (--this.updateCount == 0) {
				this.EndUpdate();
				// Forces a repaint after the outermost LeaveUpdate, but only while the control is
				// visible.
				if (this.Visible) this.Invalidate();
			}
		}

		/// <summary>
		/// Browsable(false) keeps this runtime-only flag out of the designer's property grid.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public bool IsUpdating {
			get {
				return (this.updateCount > 0);
			}
		}

		private int updateCount = 0;

		#endregion
	}
}
