/*
 * Extends the Windows Forms tree view with three cooperating features. Lazy depth-first
 * enumerators walk the whole tree and pass each node through a condition object that decides both
 * whether the node is yielded and whether its children are visited; wrappers can then map each
 * yielded node to its tag or to caller-supplied info. Check changes are propagated down to
 * children and up to parents from the after-check handler, guarded by a flag so the propagation's
 * own check changes do not recurse. Dragging a node goes through hit-testing, validation events,
 * drop feedback drawn by native tree-view messages, and a timer that scrolls and expands while the
 * pointer hovers.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;

namespace ObdaRa.Shared.Controls
{
	/// <summary>
	/// An extended version of the System.Windows.Forms.TreeView control. 
	/// </summary>
	internal class TreeViewExt : TreeView
	{
		/// <summary>
		/// Releases the drag timer, which is created on the first drag and owned by this control;
		/// it is disposed only on the explicit disposing path.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing && dragDropTimer != null)
			{
				dragDropTimer.Dispose();
				dragDropTimer = null;
			}
		}

		#region TreeView Node Enumeration

		/// <summary>
		/// Lets callers steer the depth-first walk: EnumNode decides whether a visited node is
		/// yielded, and EnumChildren decides whether the walk descends into its children. A node
		/// that is not yielded can still have its children visited.
		/// </summary>
		public interface IEnumNodesCondition
		{
			bool EnumNode(TreeNode node);
			bool EnumChildren(TreeNode node);
		}

		/// <summary>
		/// Yields every checked node at any depth and always descends.
		/// </summary>
		private class EnumNodesConditionCheckedNodes : IEnumNodesCondition
		{
			#region IEnumNodesCondition Members

			public bool EnumNode(TreeNode node)
			{
				return node.Checked;
			}

			public bool EnumChildren(TreeNode node)
			{
				return true;
			}

			#endregion
		}
		private static readonly EnumNodesConditionCheckedNodes condEnumCheckedNodes = new EnumNodesConditionCheckedNodes();

		/// <summary>
		/// Yields checked nodes but does not descend below a checked node, so only the highest
		/// checked node of each checked subtree is returned; unchecked nodes are still descended,
		/// so checked nodes deeper under them are found.
		/// </summary>
		private class EnumNodesConditionCheckedTopNodes : IEnumNodesCondition
		{
			#region IEnumNodesCondition Members

			public bool EnumNode(TreeNode node)
			{
				return node.Checked;
			}

			public bool EnumChildren(TreeNode node)
			{
				return !node.Checked;
			}

			#endregion
		}
		private static readonly EnumNodesConditionCheckedTopNodes condEnumCheckedTopNodes = new EnumNodesConditionCheckedTopNodes();

		/// <summary>
		/// Yields checked nodes that have no children, and descends everywhere so leaves under
		/// unchecked parents are also found.
		/// </summary>
		private class EnumNodesConditionCheckedLeafNodes : IEnumNodesCondition
		{
			#region IEnumNodesCondition Members

			public bool EnumNode(TreeNode node)
			{
				return node.Checked && node.FirstNode == null;
			}

			public bool EnumChildren(TreeNode node)
			{
				return true;
			}

			#endregion
		}
		private static readonly EnumNodesConditionCheckedLeafNodes condEnumCheckedLeafNodes = new EnumNodesConditionCheckedLeafNodes();

		/// <summary>
		/// Enumerable over a node collection and all its descendants in pre-order; the condition is
		/// handed to every nested enumerator so filtering applies at each depth.
		/// </summary>
		private class EnumerableNodes : IEnumerable
		{
			private TreeNodeCollection nodes;
			private IEnumNodesCondition cond;

			public EnumerableNodes(TreeNodeCollection nodes, IEnumNodesCondition cond)
			{
				this.nodes = nodes;
				this.cond = cond;
			}

			#region IEnumerable Members

			public IEnumerator GetEnumerator()
			{
				return new EnumeratorNodes(nodes.GetEnumerator(), cond);
			}

			#endregion
		}

		/// <summary>
		/// Pre-order walk built as a small state machine: NextChild advances the sibling
		/// enumerator, Descend builds a nested enumerator over the current node's children, and
		/// NextDescendant drains that nested enumerator before returning to siblings. For a root A
		/// with children B and C, where B has child D, the order is A, B, D, C.
		/// </summary>
		private class EnumeratorNodes : IEnumerator
		{
			protected enum State { NextChild, Descend, NextDescendant }

			private IEnumerator enumChildren;
			private IEnumerator enumDeep;
			private TreeNode currentNode;
			private IEnumNodesCondition cond;
			private State state;

			public EnumeratorNodes(IEnumerator enumChildren, IEnumNodesCondition cond)
			{
				this.enumChildren = enumChildren;
				this.cond = cond;
				this.state = State.NextChild;
			}

			#region IEnumerator Members

			public void Reset()
			{
				enumChildren.Reset();
				enumDeep = null;
				currentNode = null;
				state = State.NextChild;
			}

			public object Current
			{
				get
				{
					return currentNode;
				}
			}

			protected TreeNode CurrentNode
			{
				get
				{
					return currentNode;
				}
			}

			/// <summary>
			/// Skips nodes the condition rejects. When EnumChildren refuses a freshly reached node,
			/// the pending Descend state is cancelled so the next step moves to its sibling instead
			/// of its children. Without a condition every node is yielded.
			/// </summary>
			public virtual bool MoveNext()
			{
				while (NextNode())
				{
					if (cond == null)
						return true;
					if (!cond.EnumChildren(currentNode) && state == State.Descend)
						state = State.NextChild;
					if (cond.EnumNode(currentNode))
						return true;
				}
				return false;
			}

			/// <summary>
			/// Advances one pre-order step without consulting the condition and leaves currentNode
			/// on the reached node; returns false only when this level's siblings and all their
			/// descendants are exhausted.
			/// </summary>
			private bool NextNode()
			{
				if (state == State.Descend)
				{
					// The nested enumerator receives the same condition, so pruning by
					// EnumChildren also happens inside it for deeper nodes.
					IEnumerator enumChildren = currentNode.Nodes.GetEnumerator();
					enumDeep = new EnumeratorNodes(enumChildren, cond);
					state = State.NextDescendant;
				}

				if (state == State.NextDescendant)
				{
					if (enumDeep.MoveNext())
					{
						currentNode = (TreeNode)enumDeep.Current;
						return true;
					}
					// Descendants are exhausted, so control falls through to the next sibling
					// within the same call.
					state = State.NextChild;
				}

				if (!enumChildren.MoveNext())
					return false;

				currentNode = (TreeNode)enumChildren.Current;
				state = State.Descend;

				return true;
			}
			#endregion
		}

		/// <summary>
		/// Maps each node from an inner enumeration to its Tag; null tags are yielded as they are,
		/// unlike the info wrapper, which skips nulls.
		/// </summary>
		private class EnumerableNodeTag : IEnumerable
		{
			private IEnumerable enumNodes;

			public EnumerableNodeTag(IEnumerable enumNodes)
			{
				this.enumNodes = enumNodes;
			}

			#region IEnumerable Members

			public IEnumerator GetEnumerator()
			{
				return new EnumeratorNodeTag(enumNodes.GetEnumerator());
			}

			#endregion
		}

		private class EnumeratorNodeTag : IEnumerator
		{
			private IEnumerator enumNodes;

			public EnumeratorNodeTag(IEnumerator enumNodes)
			{
				this.enumNodes = enumNodes;
			}

			#region IEnumerator Members

			public void Reset()
			{
				enumNodes.Reset();
			}

			public object Current
			{
				get
				{
					// The inner enumeration must yield TreeNode objects, otherwise this cast
					// throws.
					return ((TreeNode)enumNodes.Current).Tag;
				}
			}

			public bool MoveNext()
			{
				return enumNodes.MoveNext();
			}

			#endregion
		}

		/// <summary>
		/// Callback that maps a node to a caller-defined object; a null result makes the info
		/// enumerator skip that node.
		/// </summary>
		public interface IEnumNodeInfo
		{
			object GetEnumeratedNodeInfo(TreeNode node);
		}

		private class EnumerableNodeInfo : IEnumerable
		{
			private IEnumerable enumNodes;
			private IEnumNodeInfo enumNodeInfo;

			public EnumerableNodeInfo(IEnumerable enumNodes, IEnumNodeInfo enumNodeInfo)
			{
				this.enumNodes = enumNodes;
				this.enumNodeInfo = enumNodeInfo;
			}

			#region IEnumerable Members

			public IEnumerator GetEnumerator()
			{
				return new EnumeratorNodeInfo(enumNodes.GetEnumerator(), enumNodeInfo);
			}

			#endregion
		}

		private class EnumeratorNodeInfo : IEnumerator
		{
			private IEnumerator enumNodes;
			private IEnumNodeInfo enumNodeInfo;

			public EnumeratorNodeInfo(IEnumerator enumNodes, IEnumNodeInfo enumNodeInfo)
			{
				this.enumNodes = enumNodes;
				this.enumNodeInfo = enumNodeInfo;
			}

			#region IEnumerator Members

			public void Reset()
			{
				enumNodes.Reset();
			}

			public object Current
			{
				get
				{
					return enumNodeInfo.GetEnumeratedNodeInfo((TreeNode)enumNodes.Current);
				}
			}

			/// <summary>
			/// Keeps advancing until the callback returns non-null. Current calls the callback
			/// again for the same node, so it runs at least twice per yielded node and has to give
			/// the same answer both times.
			/// </summary>
			public bool MoveNext()
			{
				while (enumNodes.MoveNext())
				{
					if (enumNodeInfo.GetEnumeratedNodeInfo((TreeNode)enumNodes.Current) != null)
						return true;
				}
				return false;	// reached the end of enumeration
			}

			#endregion
		}

		/// <summary>
		/// Every node at every depth in pre-order, unfiltered; hidden from the designer's property
		/// grid.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public IEnumerable AllNodes
		{
			get
			{
				return new EnumerableNodes(Nodes, null);
			}
		}

		[System.ComponentModel.Browsable(false)]
		public IEnumerable AllCheckedNodes
		{
			get
			{
				return new EnumerableNodes(Nodes, condEnumCheckedNodes);
			}
		}

		[System.ComponentModel.Browsable(false)]
		public IEnumerable AllCheckedTopNodes
		{
			get
			{
				return new EnumerableNodes(Nodes, condEnumCheckedTopNodes);
			}
		}

		[System.ComponentModel.Browsable(false)]
		public IEnumerable AllCheckedLeafNodes
		{
			get
			{
				return new EnumerableNodes(Nodes, condEnumCheckedLeafNodes);
			}
		}

		/// <summary>
		/// When children follow their parent's check state, the top checked nodes already imply
		/// their checked descendants, so only those are returned; otherwise every checked node is
		/// needed.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public IEnumerable MinimumCheckedNodes
		{
			get
			{
				if (!AutoCheckChildren)
					return AllCheckedNodes;
				else
					return AllCheckedTopNodes;
			}
		}

		public IEnumerable GetAllNodes(IEnumNodesCondition cond)
		{
			return new EnumerableNodes(Nodes, cond);
		}

		/// <summary>
		/// A null node means the whole tree. The given node itself is not included, only its
		/// descendants.
		/// </summary>
		public IEnumerable GetAllChildNodes(TreeNode node)
		{
			return new EnumerableNodes(node != null ? node.Nodes : Nodes, null);
		}

		public IEnumerable GetEnumNodeTag(IEnumerable enumNodes)
		{
			return new EnumerableNodeTag(enumNodes);
		}

		/// <summary>
		/// With no callback the input is returned unchanged, so the nodes themselves are
		/// enumerated.
		/// </summary>
		public IEnumerable GetEnumNodeInfo(IEnumerable enumNodes, IEnumNodeInfo enumNodeInfo)
		{
			if (enumNodeInfo == null)
				return enumNodes;
			return new EnumerableNodeInfo(enumNodes, enumNodeInfo);
		}

		#endregion
		#region Node Search

		/// <summary>
		/// Tests the selected node first with a reference comparison as a quick path, then walks
		/// all nodes in pre-order using Equals on the tag, so the first match in tree order wins.
		/// Returns null for a null tag or when nothing matches.
		/// </summary>
		public TreeNode FindTaggedNode(object tag)
		{
			if (tag == null)
				return null;

			// First checks whether currently selected node is tagged.
			// Then validates all nodes for the tag:
			TreeNode selectedNode = SelectedNode;
			if (selectedNode != null && selectedNode.Tag == tag)
				return selectedNode;

			foreach (TreeNode node in AllNodes)
				if (tag.Equals(node.Tag))
					return node;

			return null;
		}

		/// <summary>
		/// Walks the path one segment at a time, splitting on PathSeparator and matching each
		/// segment against node Text at the current level; the first node with equal text is taken.
		/// For "a\b" with separator "\", "a" is looked up among root nodes, then "b" among a's
		/// children. When a segment is not found, acceptPrefix returns the deepest node matched so
		/// far (null if the first segment fails); otherwise null.
		/// </summary>
		public TreeNode FindNodeByPath(string nodePath, bool acceptPrefix)
		{
			if (nodePath == null || nodePath.Length == 0)
				return null;
			string pathSeparator = PathSeparator;
			if (pathSeparator == null || pathSeparator.Length == 0)
				return null;

			TreeNodeCollection nodes = Nodes;
			TreeNode accPathNode = null;
			int begin = 0;
			while (nodes.Count > 0)
			{
				string nodeText;
				// Setting begin to -1 marks the last segment; otherwise begin jumps past the
				// separator, which may be longer than one character.
				int end = nodePath.IndexOf(pathSeparator, begin);
				if (end < 0)
				{
					nodeText = nodePath.Substring(begin);
					begin = -1;
				}
				else
				{
					nodeText = nodePath.Substring(begin, end - begin);
					begin = end + pathSeparator.Length;
				}

				TreeNode foundNode = null;
				foreach (TreeNode node in nodes)
				{
					if (node.Text == nodeText)
					{
						foundNode = node;
						break;
					}
				}
				if (foundNode == null)
				{
					if (!acceptPrefix)
						return null;
					else
						return accPathNode;
				}

				if (begin < 0)
					return foundNode;

				accPathNode = foundNode;
				nodes = foundNode.Nodes;
			}
			return null;
		}

		/// <summary>
		/// Walks up the parent chain starting from the child's parent, so a node is never its own
		/// descendant; null for either argument gives false.
		/// </summary>
		public static bool IsDescendant(TreeNode childNode, TreeNode parentNode)
		{
			if (childNode == null || parentNode == null)
				return false;
			while ((childNode = childNode.Parent) != null)
			{
				if (childNode == parentNode)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Same as IsDescendant, but also true when both arguments are the same non-null node.
		/// </summary>
		public static bool IsDescendantOrSelf(TreeNode childNode, TreeNode parentNode)
		{
			if (parentNode == null)
				return false;
			return (childNode != null && childNode == parentNode) ? true : IsDescendant(childNode, parentNode);
		}

		#endregion
		#region Auto-Check

		/// <summary>
		/// Set while propagation runs, because each Checked assignment it makes raises after-check
		/// again; the flag stops those events from starting nested propagation.
		/// </summary>
		private bool suspendCheck;
		/// <summary>
		/// Children follow their parent's check state unless this is turned off.
		/// </summary>
		private bool autoCheckChildren = true;
		private bool autoCheckParent;

		[System.ComponentModel.DefaultValue(true)]
		public bool AutoCheckChildren
		{
			get
			{
				return autoCheckChildren;
			}
			set
			{
				autoCheckChildren = value;
			}
		}

		[System.ComponentModel.DefaultValue(false)]
		public bool AutoCheckParent
		{
			get
			{
				return autoCheckParent;
			}
			set
			{
				autoCheckParent = value;
			}
		}

		/// <summary>
		/// Does nothing when check boxes are hidden.
		/// </summary>
		public void UncheckAllNodes()
		{
			if (CheckBoxes)
			{
				// With child auto-check on, unchecking a top node clears its whole subtree, so
				// visiting only the top checked nodes is enough.
				IEnumerable checkedNodes = autoCheckChildren ? AllCheckedTopNodes : AllCheckedNodes;
				// need to go recursively top-down this way because unchecking node
				//  will silently delete any checked child nodes in loop iteration
				foreach (TreeNode node in checkedNodes)
				{
					node.Checked = false;
				}
			}
		}

		protected override void OnAfterCheck(TreeViewEventArgs e)
		{
			base.OnAfterCheck(e);

			// handle check auto-update

			if (!suspendCheck && (autoCheckChildren || AutoCheckParent))
			{
				suspendCheck = true;
				try
				{
					if (autoCheckChildren)
						AutoCheckChildNodes(e.Node.Nodes, e.Node.Checked);
					AutoCheckParentNodes(e.Node);
				}
				finally
				{
					suspendCheck = false;
				}
			}
		}

		/// <summary>
		/// Recursively gives every descendant the same state; each assignment raises after-check,
		/// which the suspend flag ignores.
		/// </summary>
		private void AutoCheckChildNodes(TreeNodeCollection nodes, bool check)
		{
			foreach (TreeNode node in nodes)
			{
				node.Checked = check;
				AutoCheckChildNodes(node.Nodes, check);
			}
		}

		/// <summary>
		/// Two modes. With AutoCheckParent, checking a node checks each ancestor in turn, while
		/// unchecking leaves ancestors alone. Otherwise a parent is checked exactly when all its
		/// children are checked, recomputed up to the root: unchecking one of three checked
		/// siblings unchecks the parent and, by the same rule, every ancestor above it.
		/// </summary>
		private void AutoCheckParentNodes(TreeNode node)
		{
			TreeNode parentNode = node.Parent;
			if (parentNode == null)
				return;

			if (autoCheckParent)
			{
				if (node.Checked)
				{
					parentNode.Checked = true;
					AutoCheckParentNodes(parentNode);
				}
			}
			else
			{
				// Starts true only when there are children; the loop clears it at the first
				// unchecked child.
				bool check = parentNode.Nodes.Count > 0;
				foreach (TreeNode node1 in parentNode.Nodes)
					if (!node1.Checked)
					{
						check = false;
						break;
					}
				parentNode.Checked = check;
				AutoCheckParentNodes(parentNode);
			}
		}

		#endregion
		#region Drag & Drop

		/// <summary>
		/// Effects offered when a drag starts; None disables dragging from this control.
		/// </summary>
		private DragDropEffects allowDragDrop;
		/// <summary>
		/// Chooses between inserting among siblings, shown with an insertion mark, and dropping
		/// onto a node as its child, shown with the drop highlight.
		/// </summary>
		private bool dragDropSorted;

		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DefaultValue(DragDropEffects.None)]
		[System.ComponentModel.Category("Behavior")]
		public DragDropEffects AllowDragDrop
		{
			get
			{
				return allowDragDrop;
			}
			set
			{
				allowDragDrop = value;
			}
		}

		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DefaultValue(false)]
		[System.ComponentModel.Category("Behavior")]
		public bool DragDropSorted
		{
			get
			{
				return dragDropSorted;
			}
			set
			{
				dragDropSorted = value;
			}
		}

		/// <summary>
		/// Starts a drag only when AllowDragDrop permits it and no BeforeDragNode handler cancels.
		/// DoDragDrop blocks until the drag ends, so the finally block runs after a drop or cancel,
		/// stopping the timer and clearing any feedback left by drag-over.
		/// </summary>
		protected override void OnItemDrag(ItemDragEventArgs e)
		{
			base.OnItemDrag(e);

			if (allowDragDrop != DragDropEffects.None)
			{
				TreeNode node = (TreeNode)e.Item;
				if (CanDragNode(node))
				{
					SelectedNode = node;

					// Created once and reused by later drags; drag-over events enable it.
					if (dragDropTimer == null)
					{
						dragDropTimer = new System.Windows.Forms.Timer();
						dragDropTimer.Interval = dragDropTimerIntervalExpand;
						dragDropTimer.Tick += new EventHandler(DragDropTimerTick);
					}
					
					try
					{
						DoDragDrop(e.Item, allowDragDrop);
					}
					finally
					{
						dragDropTimer.Enabled = false;
						ShowDropTarget(null, DropTargetPos.None);
					}
				}
			}
		}

		protected override void OnDragOver(DragEventArgs drgevent)
		{
			base.OnDragOver(drgevent);

			HandleDragDrop(drgevent, false);
		}

		protected override void OnDragDrop(DragEventArgs drgevent)
		{
			base.OnDragDrop(drgevent);

			HandleDragDrop(drgevent, true);
		}

		/// <summary>
		/// Shared by drag-over and drop so both compute the same target and effect. Drag-over only
		/// updates feedback and the reported effect, while drop evaluates again and performs the
		/// move. Data that carries no TreeNode results in no effect.
		/// </summary>
		private void HandleDragDrop(DragEventArgs drgevent, bool performDrop)
		{
			// Code controls drag&drop during different stages via these variables: 
			//  effects, dropTarget, dropParentNode
			//
			// During performDrop these hold sensible values
			// If no drop operation is allowed by events logic, dropParentNode holds
			//  the parent node of the potential dropTarget and may or may not hold
			//  a sensible value, but kept for potential events' reference.

			DragDropEffects effects = DragDropEffects.None;
			TreeNode dragNode = (TreeNode)drgevent.Data.GetData(typeof(TreeNode));

			TreeNode dropTarget = null;
			TreeNode dropParentNode = null;
			DropTargetPos dropTargetPos = DropTargetPos.None;
			if (dragNode != null)
			{
				Point point = PointToClient(new Point(drgevent.X, drgevent.Y));
				dropTargetPos = GetDropTarget(dragNode, point, out dropTarget);
				if (dropTargetPos != DropTargetPos.None)
				{
					dropParentNode = GetDropParent(dropTarget, dropTargetPos);

					// The subclass and the DropNodeValidating event decide which effects the
					// target parent accepts; the result is then narrowed to what the drag source
					// allows, keeping only Copy and Move.
					effects = CanDropNodeOn(dragNode, dropParentNode);

					effects &= drgevent.AllowedEffect & (DragDropEffects.Copy | DragDropEffects.Move);
					// When both remain, the Ctrl key picks Copy: a source allowing Move and Copy
					// with a handler returning both gives Move unless Ctrl is held.
					if ((effects & (DragDropEffects.Copy | DragDropEffects.Move)) == (DragDropEffects.Copy | DragDropEffects.Move))
					{
						// on Ctrl key we copy, otherwise we move
						if ((drgevent.KeyState & 8) == 8)		// ctrl-key pressed
							effects = DragDropEffects.Copy;
						else
							effects = DragDropEffects.Move;
					}
				}
			}

			if (performDrop)
			{
				// Copy skips the same-position check; any other effect is treated as a move and
				// carried out only if it would change the node's position.
				switch (effects)
				{
					case DragDropEffects.None:
						return;
					case DragDropEffects.Copy:
						break;
					default:
						if (!IsDifferentDropPos(dragNode, dropTarget, dropTargetPos))
							return;
						break;
				}
				// Returns null when a DropNodeVerifying handler cancels, leaving the tree
				// untouched.
				dragNode = DropNodeOn(dragNode, dropTarget, dropTargetPos, effects);
				if (dragNode != null)
				{
					// The new parent is expanded so the dropped node is visible before it is
					// selected.
					if (dropParentNode != null)
						dropParentNode.Expand();
					SelectedNode = dragNode;
				}
			}
			else
			{
				// The target is marked only when some effect is allowed. Enabling the timer lets
				// hovering near an edge scroll the tree, or resting over a collapsed node expand
				// it.
				ShowDropTarget(effects != DragDropEffects.None ? dropTarget : null, dropTargetPos);

				if (dragDropTimer != null)
					dragDropTimer.Enabled = true;

				drgevent.Effect = effects;
			}
		}

		/// <summary>
		/// In sorted mode the upper half of the hovered row means insert before it. In the lower
		/// half, if the dragged node may become a child of the hovered node, it goes before that
		/// node's first child; otherwise after the hovered node. With a 16-pixel row starting at
		/// Y=32, pointer Y up to 40 gives Before. In unsorted mode the hovered node always becomes
		/// the parent.
		/// </summary>
		private DropTargetPos GetDropTarget(TreeNode dragNode, Point point, out TreeNode dropNode)
		{
			dropNode = null;
			TreeNode node = GetNodeAt(point);
			if (node == null)
				return DropTargetPos.None;

			if (dragDropSorted)
			{
				Rectangle rc = node.Bounds;
				if (point.Y <= rc.Y + rc.Height / 2)
				{
					dropNode = node;
					return DropTargetPos.Before;
				}

				if (CanDropNodeOn(dragNode, node) != DragDropEffects.None)
				{
					dropNode = node.FirstNode;
					if (dropNode == null)
					{
						dropNode = node;
						return DropTargetPos.Child;
					}
					return DropTargetPos.Before;
				}

				// otherwise drop node after node
				dropNode = node;
				return DropTargetPos.After;
			}

			dropNode = node;
			return DropTargetPos.Child;
		}

		/// <summary>
		/// Child drops go into the target itself; Before and After go into the target's parent,
		/// which is null at root level and then stands for the tree's own Nodes.
		/// </summary>
		private TreeNode GetDropParent(TreeNode dropNode, DropTargetPos pos)
		{
			if (pos == DropTargetPos.None || dropNode == null)
				return null;
			return (pos == DropTargetPos.Child) ? dropNode : dropNode.Parent;
		}

		/// <summary>
		/// -1 means append. Before keeps the target's index and After adds one: a target at index 2
		/// gives 2 for Before and 3 for After.
		/// </summary>
		private int GetDropIndex(TreeNode dropNode, DropTargetPos pos)
		{
			if (pos == DropTargetPos.Child)
				return -1;
			int dropIndex = dropNode.Index;
			if (pos == DropTargetPos.After)
				dropIndex++;
			return dropIndex;			
		}

		private bool IsDifferentDropPos(TreeNode dragNode, TreeNode dropNode, DropTargetPos pos)
		{
			// Sometimes the drag node may be inserted to the the parent node 
			// at the position where the drag node was anyway.
			// Let's keep the behavior consistent and rather return no drop,
			// otherwise the drag&drop handling is confusing

			// Check for the same parent, return true if parents differ
			TreeNode dropParent = GetDropParent(dropNode, pos);
			if (dropParent != dragNode.Parent)
				return true;

			// Dropping on the current parent node would not change anything
			if (pos == DropTargetPos.Child)
				return false;
			
			// Drag node may not be dropped on itself
			if (dragNode == dropNode)
				return false;

			// Check the same position: If we want to drop drag node before/after the node
			// after the drag node - the drag node would be actually dropped to the 
			// same position it is.
			if (pos == DropTargetPos.After)
			{
				if (dropNode == dragNode.PrevNode)
					return false;
			}
			else
			{
				if (dropNode == dragNode.NextNode)
					return false;
			}

			// difference is ok and will cause the node to be dropped differently than it is now
			return true;
		}

		/// <summary>
		/// Remembers what the native control currently shows, so repeated drag-over events with the
		/// same target skip the native call and auto-expand can restore it.
		/// </summary>
		private TreeNode highlightedDropTargetNode;
		private DropTargetPos highlightedDropTargetPos;

		/// <summary>
		/// Win32 SendMessage, used to send tree-view messages directly to the native control.
		/// </summary>
		[DllImport("user32.dll")]
		static extern uint SendMessage(IntPtr hWnd, uint msg, uint wParam, uint lParam);

		const uint TV_FIRST = 0x1100;
		const uint TVM_SELECTITEM = TV_FIRST + 11;
		const uint TVM_SETINSERTMARK = TV_FIRST + 26;	

		const uint TVGN_DROPHILITE = 8;

		/// <summary>
		/// In sorted mode sets the native insertion mark before or after the item (wParam 1 means
		/// after); otherwise gives the item the drop-highlight state. A zero item handle clears the
		/// mark or highlight.
		/// </summary>
		private void ShowDropTarget(TreeNode dropNode, DropTargetPos pos)
		{
			if (highlightedDropTargetNode == dropNode && highlightedDropTargetPos == pos)
				return;

			int dropNodeHandle = (dropNode != null && pos != DropTargetPos.None)
				? dropNode.Handle.ToInt32() : 0;

			if (dragDropSorted)
			{
				uint dropAfter = (pos == DropTargetPos.After) ? (uint)1 : (uint)0;
				SendMessage(this.Handle, TVM_SETINSERTMARK, dropAfter, (uint)dropNodeHandle);
			}
			else
			{
				SendMessage(this.Handle, TVM_SELECTITEM, TVGN_DROPHILITE, (uint)dropNodeHandle);
			}

			highlightedDropTargetNode = dropNode;
			highlightedDropTargetPos = pos;
		}

		private enum DropTargetPos { None, Child, Before, After }

		/// <summary>
		/// One timer serves two roles: a slow tick that expands the hovered node and a fast tick
		/// that keeps scrolling while the pointer is near an edge.
		/// </summary>
		private System.Windows.Forms.Timer dragDropTimer;

		private const int dragDropTimerIntervalExpand = 1000;	// 1 second
		private const int dragDropTimerIntervalScroll = 100;	// 0.1 second

		/// <summary>
		/// While the pointer stays within the scroll margin, each tick scrolls one line and
		/// switches to the fast interval. Once it leaves, the next tick tries to expand the node
		/// under it, then stops the timer and restores the slow interval; the next drag-over
		/// enables it again.
		/// </summary>
		private void DragDropTimerTick(object sender, EventArgs e)
		{
			if (DragDropAutoScroll())
			{
				dragDropTimer.Interval = dragDropTimerIntervalScroll;
				return;
			}

			// No longer scrolling - expand the node under the pointer and revert timer interval
			DragDropAutoExpand();
			dragDropTimer.Enabled = false;
			dragDropTimer.Interval = dragDropTimerIntervalExpand;
		}

		/// <summary>
		/// Distance in pixels from the top or bottom client edge within which the pointer triggers
		/// scrolling.
		/// </summary>
		private const int dragDropScrollMargin = 10;

		const uint WM_VSCROLL = 0x115;
		const uint SB_LINEUP = 0;
		const uint SB_LINEDOWN = 1;

		// Scroll tree (up/down) when mouse pointer near tree's top/bottom margin  
		private bool DragDropAutoScroll()
		{
			if (!Scrollable)
				return false;

			// Uses the live cursor position because timer ticks carry no pointer data. With a
			// 200-pixel client height, Y of 10 or less scrolls up one line and Y of 190 or more
			// scrolls down one line.
			Point pointer = PointToClient(Cursor.Position);
			if (pointer.Y <= dragDropScrollMargin)
			{
				SendMessage(this.Handle, WM_VSCROLL, SB_LINEUP, 0);
				return true;
			}
			else if (pointer.Y >= this.ClientSize.Height - dragDropScrollMargin)
			{
				SendMessage(this.Handle, WM_VSCROLL, SB_LINEDOWN, 0);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Expands only a collapsed node that has children. Clearing the mark and then applying it
		/// again makes ShowDropTarget send the native message once more, which its equality check
		/// would otherwise skip.
		/// </summary>
		private bool DragDropAutoExpand()
		{
			TreeNode dropNode = GetNodeAt(PointToClient(Cursor.Position));
			if (dropNode == null || dropNode.FirstNode == null || dropNode.IsExpanded)
				return false;

			TreeNode dropTarget = highlightedDropTargetNode;
			DropTargetPos dropTargetPos = highlightedDropTargetPos;
			if (dropTarget != null)
				ShowDropTarget(null, DropTargetPos.None);

			dropNode.Expand();
			
			if (dropTarget != null)
				ShowDropTarget(dropTarget, dropTargetPos);
			return true;
		}

		/// <summary>
		/// A right-click selects the node under the pointer before the base handler runs, so
		/// mouse-down handlers see that node as selected.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// select right clicked node
			if (e.Button == MouseButtons.Right)
			{
				TreeNode node = GetNodeAt(e.X, e.Y);
				if (node != null)
				{
					SelectedNode = node;
				}
			}

			// original implementation calls OnMouseDown event handler
			base.OnMouseDown(e);
		}

		#endregion
		#region Node Drag&Drop Handling Interface

		/// <summary>
		/// Raised before a drag starts; setting Cancel prevents the drag.
		/// </summary>
		[System.ComponentModel.Category("Ext Drag Drop")]
		public event TreeViewCancelEventHandler BeforeDragNode;

		protected virtual bool CanDragNode(TreeNode node)
		{
			if (BeforeDragNode != null)
			{
				TreeViewCancelEventArgs e = new TreeViewCancelEventArgs(node, false,
					System.Windows.Forms.TreeViewAction.ByMouse);
				this.BeforeDragNode(this, e);
				if (e.Cancel)
					return false;
			}
			return true;
		}

		[System.ComponentModel.Category("Ext Drag Drop")]
		public event TreeViewExtDropNodeValidatingEventHandler DropNodeValidating;

		/// <summary>
		/// Rejects dropping a node into itself or its own subtree, which would make it its own
		/// ancestor; otherwise offers Move and lets the validating event change it. A null parent
		/// at root level is never a descendant, so root drops go straight to validation.
		/// </summary>
		protected virtual DragDropEffects CanDropNodeOn(TreeNode dragNode, TreeNode parentNode)
		{
			if (IsDescendantOrSelf(parentNode, dragNode))
				return DragDropEffects.None;
			DragDropEffects allowedEffects = DragDropEffects.Move;
			return DropNodeValidate(dragNode, parentNode, allowedEffects);
		}

		/// <summary>
		/// Handlers receive the proposed effects and may overwrite them; with no handler the input
		/// is returned unchanged.
		/// </summary>
		protected DragDropEffects DropNodeValidate(TreeNode dragNode, TreeNode parentNode, DragDropEffects effects)
		{
			if (DropNodeValidating != null)
			{
				TreeViewExtDropNodeValidatingEventArgs dropEventArgs =
					new TreeViewExtDropNodeValidatingEventArgs(dragNode, parentNode, effects);

				DropNodeValidating(this, dropEventArgs);

				effects = dropEventArgs.Effects;
			}
			return effects;
		}

		/// <summary>
		/// Order matters: verify, remove, compute the index, then insert. The same node instance is
		/// returned at its new place.
		/// </summary>
		private TreeNode DropNodeOn(TreeNode dragNode, TreeNode dropNode, DropTargetPos pos, DragDropEffects effect)
		{
			TreeNode parentNode = GetDropParent(dropNode, pos);
			if (!DropNodeVerify(dragNode, parentNode))
				return null;

			DropRemoveDragNode(dragNode);

			// Computed after removal, so the target's index already reflects the gap left by a
			// dragged sibling that preceded it: moving index 0 after index 2 removes it, the
			// target becomes index 1, and insertion happens at 2.
			int dropIndex = GetDropIndex(dropNode, pos);
			DropInsertDragNode(dragNode, parentNode, dropIndex);

			return dragNode;
		}

		[System.ComponentModel.Category("Ext Drag Drop")]
		public event TreeViewExtDropNodeVerifyEventHandler DropNodeVerifying;

		/// <summary>
		/// Setting Cancel in a DropNodeVerifying handler aborts the drop before anything is
		/// removed.
		/// </summary>
		protected virtual bool DropNodeVerify(TreeNode dragNode, TreeNode parentNode)
		{
			if (DropNodeVerifying != null)
			{
				TreeViewExtDropNodeVerifyEventArgs e = new TreeViewExtDropNodeVerifyEventArgs(
					dragNode, parentNode);
				DropNodeVerifying(this, e);
				if (e.Cancel)
					return false;
			}
			return true;
		}

		[System.ComponentModel.Category("Ext Drag Drop")]
		public event TreeViewEventHandler DropRemovingDragNode;

		/// <summary>
		/// The removing event is raised while the node is still in its old place, so handlers can
		/// read its old parent and index.
		/// </summary>
		protected virtual void DropRemoveDragNode(TreeNode dragNode)
		{
			if (DropRemovingDragNode != null)
			{
				TreeViewEventArgs e = new TreeViewEventArgs(dragNode, 
					System.Windows.Forms.TreeViewAction.ByMouse);
				DropRemovingDragNode(this, e);
			}
			dragNode.Remove();
		}

		[System.ComponentModel.Category("Ext Drag Drop")]
		public event TreeViewEventHandler DropInsertedNode;

		protected virtual void DropInsertDragNode(TreeNode dragNode, TreeNode parentNode, int index)
		{
			// Default implementation of the virtual method. It inserts node where
			// it was requested, or appends it when no position is given.
			TreeNodeCollection nodes = (parentNode == null) ? Nodes : parentNode.Nodes;
			if (index < 0)
				nodes.Add(dragNode);
			else
				nodes.Insert(index, dragNode);

			// The inserted event fires after the node is in place, so handlers see its new parent
			// and index.
			if (DropInsertedNode != null)
			{
				TreeViewEventArgs e = new TreeViewEventArgs(dragNode,
					System.Windows.Forms.TreeViewAction.ByMouse);
				DropInsertedNode(this, e);
			}
		}
		#endregion
	}
}
