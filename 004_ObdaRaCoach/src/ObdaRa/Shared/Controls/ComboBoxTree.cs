/*
 * Hosts a TreeViewExt as the drop-down of a custom combo box. It paints the selected node, or the
 * checked nodes, into the closed box, and it decides when a click in the tree closes the drop-down
 * and commits the choice. The tree is created lazily through the TreeView property, which also
 * hooks its mouse, select and check events once. While the list is open, the node selected before
 * opening is kept in selectedNodeBeforeDropDown and reported as SelectedNode; OnFinishSelection
 * then restores or keeps the tree's selection and clears that snapshot. Close requests pass
 * CanCloseUpTree, which raises BeforeCloseUpTree, and then run from a short timer;
 * AfterCloseUpTree is raised from OnAfterCloseUp.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Text;

namespace ObdaRa.Shared.Controls
{
	/// <summary>
	/// Summary description for ComboBoxTree.
	/// </summary>
	class ComboBoxTree : ComboBoxCustomDropDown
	{
		/// <summary>
		/// Floor for the drop-down height, in pixels, applied only when some top-level node has
		/// children; GetPreferredDropDownWidth returns the width constant in that same case and 0
		/// otherwise.
		/// </summary>
		private const int defMinDropDownWidth	= 300;
		private const int defMinDropDownHeight	= 300;

		private TreeViewExt treeView;
		/// <summary>
		/// Set once the tree's MouseUp, AfterSelect and AfterCheck handlers are attached, so
		/// repeated InitTreeView calls do not subscribe them twice.
		/// </summary>
		private bool initTreeEvents;
		/// <summary>
		/// Holds an image list assigned before the tree exists; InitTreeView copies it onto the
		/// tree when it creates the tree.
		/// </summary>
		private System.Windows.Forms.ImageList treeViewImageList;
		private System.Windows.Forms.Timer timerCloseUp;
		/// <summary>
		/// Whether the pending timed close commits the selection. CloseUpTree writes it and each
		/// tick resets it to false, so a second request before the tick overwrites the first.
		/// </summary>
		private bool closeUpSelect;
		/// <summary>
		/// Node that was selected when the drop-down opened, or null when nothing was selected or
		/// the drop-down is not open; while set, SelectedNode and TreeViewMouseUp use it instead of
		/// the tree's live selection.
		/// </summary>
		private System.Windows.Forms.TreeNode selectedNodeBeforeDropDown;
		private bool allowSelectLeavesOnly;
		private System.Windows.Forms.TreeViewCancelEventHandler beforeCloseUpTree;
		private System.Windows.Forms.TreeViewEventHandler afterCloseUpTree;

		public ComboBoxTree()
		{
			InitializeComponent();
		}

		#region Component Designer generated code
		//----------------------------------------------------------------------------
		/// <summary> 
		/// Required method for Designer support 
		/// </summary>
		private void InitializeComponent() 
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ComboBoxTree));
			this.AccessibleDescription = ((string)(resources.GetObject("$this.AccessibleDescription")));
			this.AccessibleName = ((string)(resources.GetObject("$this.AccessibleName")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			LabelTextClose = resources.GetString("$this.LabelTextClose");
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "ComboBoxTree";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
		}
		#endregion
		//----------------------------------------------------------------------------
		private void InitTreeView()
		{
			// Lazy creation: the first read of TreeView builds the tree with the stored image
			// list.
			if (treeView == null)
			{
				treeView = new TreeViewExt();
				treeView.BorderStyle = System.Windows.Forms.BorderStyle.None;
				treeView.ShowLines = true;
				treeView.ShowPlusMinus = true;
				treeView.ImageList = treeViewImageList;
			}

			if (!initTreeEvents)
			{
				treeView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TreeViewMouseUp);
				treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TreeViewAfterSelect);
				treeView.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.TreeViewAfterCheck);
				initTreeEvents = true;
			}
		}
		//----------------------------------------------------------------------------
		protected override Control GetDropDownCtrl()
		{
			return TreeView;
		}
		//----------------------------------------------------------------------------
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			if (disposing)
			{
				if (timerCloseUp != null)
					timerCloseUp.Dispose();
			}
		}
		//----------------------------------------------------------------------------
		#region Properties
		//----------------------------------------------------------------------------
		[Category("Appearance"), DefaultValue(null), Browsable(true)]
		public ImageList TreeViewImageList
		{
			// Forwards to the tree once it exists; before that, the value is kept in
			// treeViewImageList.
			get
			{
				if (treeView != null)
					return treeView.ImageList;
				else
					return treeViewImageList;
			}
			set
			{
				if (treeView != null)
					treeView.ImageList = value;
				else
					treeViewImageList = value;
			}
		}
		//----------------------------------------------------------------------------
		protected override	int GetPreferredDropDownHeight()
		{
			if (treeView == null)
				return 0;

			// The height is the number of visible rows (every node whose ancestors are all
			// expanded) times the row height, plus half a row, plus 16 pixels. With ItemHeight 16
			// and five visible rows: 5*16 + 8 = 88, plus 16 gives 104, which is raised to 300 if
			// any top-level node has children.
			int height = treeView.ItemHeight;
			int preferredHeight = CalcExpandedTreeNodeCount(treeView.Nodes) * height + height / 2;
			if (preferredHeight > 0)
				preferredHeight += 16;

			if (HasExpandableNodes() && preferredHeight < defMinDropDownHeight)
				preferredHeight = defMinDropDownHeight;

			return preferredHeight;
		}
		//----------------------------------------------------------------------------
		protected override int GetPreferredDropDownWidth()
		{
			if (HasExpandableNodes())
				return defMinDropDownWidth;
			return 0;
		}
		//----------------------------------------------------------------------------
		private int CalcExpandedTreeNodeCount(TreeNodeCollection treeNodes)
		{
			// Counts each node in the collection and recurses only into expanded nodes, so a
			// collapsed subtree adds just its own row.
			int cnt = 0;

			foreach(TreeNode node in treeNodes)
			{
				++cnt;
				if (node.IsExpanded)
					cnt += CalcExpandedTreeNodeCount(node.Nodes);
			}

			return cnt;
		}
		//----------------------------------------------------------------------------
		private bool HasExpandableNodes()
		{
			// Only the top level is inspected: when no root has children the tree is treated as a
			// flat list and keeps its natural size.
			foreach(TreeNode node in treeView.Nodes)
			{
				if (node.Nodes.Count > 0)
					return true;
			}

			return false;
		}
		//----------------------------------------------------------------------------
		public override string Text 
		{
			get
			{
				// Text is derived from the selection, so while the drop-down is open it reports
				// the node selected before opening.
				TreeNode selectedNode = SelectedNode;
				if (selectedNode != null)
					return GetNodeText(selectedNode);
				return string.Empty;
			}
			set
			{
				// Selects the first node, in depth-first order, whose GetNodeText equals the
				// value; a null, empty or unmatched string clears the selection.
				SelectedNode = FindNodeFromText(value);
			}
		}
		//----------------------------------------------------------------------------
		protected virtual string GetNodeText(TreeNode node)
		{
			// Overridable so a subclass can show and match a different string; Text,
			// FindNodeFromText and painting all go through it.
			return node.Text;
		}
		//----------------------------------------------------------------------------
		public TreeViewExt TreeView
		{
			get
			{
				// Reading this property creates the tree; code paths that must not create it test
				// the treeView field instead.
				InitTreeView();
				return treeView;
			}
			set
			{
				if (treeView != value)
					initTreeEvents = false;
				treeView = value;
			}
		}
		//----------------------------------------------------------------------------
		[Browsable(false), DefaultValue(null)]
		public TreeNode SelectedNode
		{
			get
			{
				// During a drop-down the pre-open snapshot wins, so the closed box keeps showing
				// the old choice until OnFinishSelection commits or restores it.
				if (treeView == null)
					return null;

				if (selectedNodeBeforeDropDown != null)
					return selectedNodeBeforeDropDown;

				return treeView.SelectedNode;
			}
			set
			{
				// Repaints only on an actual change; with no tree yet the assignment is dropped.
				if (treeView != null && treeView.SelectedNode != value)
				{	
					treeView.SelectedNode = value;
					InvalidateControl();
				}
			}
		}
		//----------------------------------------------------------------------------
		private TreeNode FindNodeFromText(string text)
		{
			if (treeView == null || text == null || text.Length == 0)
				return null;
			return FindNodeFromText(text, treeView.Nodes);
		}
		//----------------------------------------------------------------------------
		private TreeNode FindNodeFromText(string text, TreeNodeCollection nodes)
		{
			// Pre-order search: a node is compared before its children, and the first match in
			// tree order is returned.
			foreach(TreeNode node in nodes)
			{
				if (text == GetNodeText(node))
					return node;

				TreeNode foundNode = FindNodeFromText(text, node.Nodes);
				if (foundNode != null)
					return foundNode;
			}
			return null;
		}
		//----------------------------------------------------------------------------
		public void Clear()
		{
			if (treeView != null && treeView.Nodes.Count > 0)
			{
				treeView.Nodes.Clear();
				InvalidateControl();
			}
		}
		//----------------------------------------------------------------------------
		public override void PaintItem(Graphics g, Rectangle rect)
		{
			if (treeView == null)
				return;

			bool paintedText = false;

			// With checkboxes the box shows the checked nodes rather than the selection; if
			// nothing gets painted either way, the cue banner is drawn.
			if (treeView.CheckBoxes)
				paintedText = PaintCheckedItems(g, rect);
			else
			{
				TreeNode selectedNode = SelectedNode;
				if (selectedNode != null)
				{	
					PaintItemNode(g, rect, selectedNode);
					paintedText = true;
				}
			}

			// default
			if (!paintedText)
				PaintCueBanner(g, rect);
		}
		//----------------------------------------------------------------------------
		private void PaintItemNode(Graphics g, Rectangle rect, TreeNode node)
		{
			if (treeView.ImageList != null)
			{
				// Prefers the selected-state image and falls back to the normal image when the
				// selected one is unset (negative).
				int imgIndex = node.SelectedImageIndex;
				if (imgIndex < 0)
					imgIndex = node.ImageIndex;
				PaintItemImage(g, ref rect, imgIndex);
			}

			PaintItemText(g, rect, GetNodeText(node));
		}
		//----------------------------------------------------------------------------
		protected void PaintItemImage(Graphics g, ref Rectangle rect, int imgIndex)
		{
			// Draws a square image with side rect.Height - 1, inset by one pixel, then moves rect
			// past it plus a 2-pixel gap; a negative index draws nothing but still shifts by 2.
			// With rect at X 0 and height 20, the image is 19x19 at X 1 and rect.X becomes 21.
			if (rect.Width <= 0)
				return;

			int width = 0;

			if (imgIndex >= 0)
			{
				width = rect.Height - 1;
				Rectangle rectImg = new Rectangle(rect.X + 1, rect.Y + 1, width, width);

				Region clip = null;
				// When rect is narrower than the square, the image is clipped to rect and the
				// previous clip region is restored afterwards.
				if (width > rect.Width)
				{
					clip = g.Clip;
					g.SetClip(rect);
				}

				g.DrawImage(treeView.ImageList.Images[imgIndex], rectImg);
				if (clip != null)
				{
					g.Clip = clip;
					clip.Dispose();
				}
			}

			width += 2;
			rect.X += width;
			rect.Width -= width;
		}
		//----------------------------------------------------------------------------
		private bool PaintCheckedItems(Graphics g, Rectangle rect)
		{
			bool painted = false;

			// Walks the checked nodes once, grouping runs of consecutive nodes that share an
			// image: each change of image flushes the text gathered so far, then draws the new
			// image. For A and B with image 3 followed by C with image 5, it paints image 3, "A,
			// B, ", image 5, "C". Painting stops as soon as rect has no width left.
			System.Collections.IEnumerator e = GetPaintedCheckedItems().GetEnumerator();
			if (e.MoveNext())
			{
				int prevImgIndex = -1;
				StringBuilder checkedItems = new StringBuilder();
				bool hasImgList = treeView.ImageList != null;
				
				while (true)
				{
					TreeNode node = (TreeNode)e.Current;
					// Reads one step ahead so the loop knows whether a separator is needed after
					// this node.
					bool moveNext = e.MoveNext();

					// Without an image list the nodes are simply joined with commas.
					if (hasImgList)
					{
						int imgIndex = node.SelectedImageIndex;
						if (imgIndex < 0)
							imgIndex = node.ImageIndex;

						if (imgIndex != prevImgIndex)
						{
							// flush previous items
							if (checkedItems.Length > 0)
							{
								PaintCheckedItemText(g, ref rect, checkedItems.ToString());
								checkedItems.Length = 0;

								if (rect.Width <= 0)
									break;
							}

							// paint image
							PaintItemImage(g, ref rect, imgIndex);
							prevImgIndex = imgIndex;

							if (rect.Width <= 0)
								break;
						}
					}

					checkedItems.Append(GetNodeText(node));
					if (!moveNext)
						break;
					checkedItems.Append(", ");
				}

				// flush remaining items
				if (checkedItems.Length > 0)
					PaintCheckedItemText(g, ref rect, checkedItems.ToString());
				// Reports painted even when the width ran out partway, so the cue banner is not
				// drawn over partial text.
				painted = true;
			}

			return painted;
		}
		//----------------------------------------------------------------------------
		protected void PaintCheckedItemText(Graphics g, ref Rectangle rect, string text)
		{
			if (rect.Width <= 0)
				return;
		
			PaintItemText(g, rect, text);

			// Moves rect right by the measured text width, capped at what remains, so the next
			// image or text starts where this one ended and rect.Width never goes below 0.
			int width = (int)(g.MeasureString(text, this.Font).Width);
			if (width > rect.Width)
				width = rect.Width;
			rect.Width -= width;
			rect.X += width;
		}
		//----------------------------------------------------------------------------
		protected virtual System.Collections.IEnumerable GetPaintedCheckedItems()
		{
			// Overridable source of the nodes painted when checkboxes are on.
			return treeView.MinimumCheckedNodes;
		}
		//----------------------------------------------------------------------------
		[Category("Behavior"), DefaultValue(false), Browsable(true)]
		public bool AllowSelectLeavesOnly
		{
			get
			{
				// Applied only when checkboxes are off: CanCloseUpTree then refuses to commit a
				// node that has child nodes.
				return allowSelectLeavesOnly;
			}
			set
			{
				allowSelectLeavesOnly = value;
			}
		}
		//----------------------------------------------------------------------------
		#endregion
		//----------------------------------------------------------------------------
		#region Events
		//----------------------------------------------------------------------------
		[Category("Behavior"), Browsable(true)]
		public event System.Windows.Forms.TreeViewCancelEventHandler BeforeCloseUpTree
		{
			add => beforeCloseUpTree += value; remove => beforeCloseUpTree -= value;
		}
		//----------------------------------------------------------------------------
		[Category("Behavior"), Browsable(true)]
		public event System.Windows.Forms.TreeViewEventHandler AfterCloseUpTree
		{
			add => afterCloseUpTree += value; remove => afterCloseUpTree -= value;
		}
		//----------------------------------------------------------------------------
		private void TreeViewMouseUp(object sender, MouseEventArgs e)
		{
			// Only a left click on the reference node counts. That node is the one selected before
			// opening if there was one, otherwise the tree's current selection.
			if (e.Button == MouseButtons.Left && !treeView.CheckBoxes)
			{
				bool isSelectedNodeBeforeDropDown = selectedNodeBeforeDropDown != null;
				TreeNode node = isSelectedNodeBeforeDropDown ? selectedNodeBeforeDropDown : treeView.SelectedNode;
				if (node != null)
				{	
					if (PtInTreeNode(node, e.X, e.Y))
					{
						// A click on the pre-open node closes without committing. With no pre-open
						// node the click commits the current selection, and if that is refused
						// (leaves-only or a cancelled BeforeCloseUpTree) the drop-down closes
						// without committing instead.
						bool select = !isSelectedNodeBeforeDropDown;
						if (!CloseUpTree(select, node, TreeViewAction.ByMouse))
						{
							if (select)
								CloseUpTree(false, node, TreeViewAction.ByMouse);
						}
					}
				}
			}
		}
		//----------------------------------------------------------------------------
		private bool PtInTreeNode(TreeNode node, int x, int y)
		{
			// check vertical range
			Rectangle rect = node.Bounds;
			// node.Bounds covers only the label. The vertical test uses it, and the horizontal
			// test widens to the client area only when full-row select is on and lines are hidden.
			if (y < rect.Y || y >= rect.Y + rect.Height)
				return false;

			// check horizontal range
			TreeView tree = node.TreeView;
			if (tree.FullRowSelect && !tree.ShowLines)
				rect = tree.ClientRectangle;
			return x >= rect.X && x < rect.X + rect.Width;
		}
		//----------------------------------------------------------------------------
		private void TreeViewAfterSelect(object sender, TreeViewEventArgs e)
		{
			// Only a mouse selection closes the list; keyboard moves just repaint the box.
			if (e.Action == TreeViewAction.ByMouse)
				CloseUpTree(true, e.Node, e.Action);
			InvalidateControl();
		}
		//----------------------------------------------------------------------------
		private bool CloseUpTree(bool select, TreeNode node, TreeViewAction action)
		{
			// A rejected request returns false and leaves any pending close untouched.
			if (!CanCloseUpTree(select, node, action))
				return false;

			// The close is deferred to a 50 ms timer created on first use, so CloseUp runs after
			// the current tree event handler has returned rather than from inside it.
			if (timerCloseUp == null)
			{
				timerCloseUp = new System.Windows.Forms.Timer();
				timerCloseUp.Interval = 50;
				timerCloseUp.Tick += new System.EventHandler(TimerCloseUpTick);
			}

			closeUpSelect = select;
			timerCloseUp.Enabled = true;

			return true;
		}
		//----------------------------------------------------------------------------
		protected override bool CanDropDownClose(bool select)
		{
			// A close requested by the base control is checked against the tree's live selection
			// with an unknown action, so the mouse-only rule for checkbox trees does not apply to
			// it.
			return CanCloseUpTree(select, treeView.SelectedNode, TreeViewAction.Unknown);
		}
		//----------------------------------------------------------------------------
		private bool CanCloseUpTree(bool select, TreeNode node, TreeViewAction action)
		{
			// With no node, only a non-committing close is allowed.
			if (node == null)
				return !select;

			if (treeView.CheckBoxes)
			{
				// Mouse actions on a checkbox tree never close it, so ticking several boxes keeps
				// the list open.
				if (action == TreeViewAction.ByMouse)
					return false;
			}
			else 
			{
				if (select && allowSelectLeavesOnly && node.GetNodeCount(false) > 0)
					return false;
			}

			// BeforeCloseUpTree is raised only for a committing close, and its Cancel flag vetoes
			// the close.
			if (!select)
				return true;

			TreeViewCancelEventArgs eArgs = new TreeViewCancelEventArgs(node, false, action);
			OnBeforeCloseUpTree(eArgs);
			return !eArgs.Cancel;
		}
		//----------------------------------------------------------------------------
		protected virtual void OnBeforeCloseUpTree(TreeViewCancelEventArgs e)	
		{
			beforeCloseUpTree?.Invoke(this, e);
		}
		//----------------------------------------------------------------------------
		private void TimerCloseUpTick(object sender, EventArgs e)
		{
			// Stopped first so the timer fires once per request.
			timerCloseUp.Enabled = false;
			CloseUp(closeUpSelect);
			closeUpSelect = false;
		}
		//----------------------------------------------------------------------------
		protected override void OnAfterCloseUp(bool committed)
		{
			base.OnAfterCloseUp (committed);

			// Raised after the base close-up with the resulting SelectedNode, which may be null,
			// and an unknown action however the close was triggered.
			TreeViewEventArgs eArgs = new TreeViewEventArgs(SelectedNode, TreeViewAction.Unknown);
			OnAfterCloseUpTree(eArgs);
		}
		//----------------------------------------------------------------------------
		protected virtual void OnAfterCloseUpTree(TreeViewEventArgs e)	
		{
			afterCloseUpTree?.Invoke(this, e);
		}
		//----------------------------------------------------------------------------
		protected override void OnBeforeDropDown()
		{
			base.OnBeforeDropDown ();
			// Snapshot taken after the base call; SelectedNode returns it until OnFinishSelection
			// runs.
			selectedNodeBeforeDropDown = treeView.SelectedNode;
		}
		//----------------------------------------------------------------------------
		protected override void OnFinishSelection(bool commit)
		{
			// On cancel the tree's selection is put back to the snapshot, which undoes any node
			// picked while the list was open; on commit the tree keeps its current node. Clearing
			// the snapshot afterwards makes SelectedNode follow the tree again.
			if (!commit)
				treeView.SelectedNode = selectedNodeBeforeDropDown;

			selectedNodeBeforeDropDown = null;
		}
		//----------------------------------------------------------------------------
		private void TreeViewAfterCheck(object sender, TreeViewEventArgs e)
		{
			// Checking a box changes the painted text, so the closed box is repainted.
			InvalidateControl();
		}
		//----------------------------------------------------------------------------
		#endregion
	}
}
