/*
 * Static helpers for WinForms controls: modifier-key tests, tree view navigation and value
 * setters. The tree helpers scroll during a drag, remove a node while keeping a selection, select
 * a node by Tag, and find a node by a separator-joined text path. The Set* helpers do nothing for
 * a null control, and most assign only when the value differs. The SetModified overloads blank or
 * reset a control's value, and most also paint its background dark gray.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

using ObdaRa.Coach.Controls;

namespace ObdaRa.Coach.Utils
{
	public static class UIHelpers
	{
		/// <summary>
		/// Masks the flag out of a combined Keys value, so Keys.Shift | Keys.A gives true.
		/// </summary>
		public static bool HasShiftKeyModifier(this Keys modifiers)
		{
			return (modifiers & Keys.Shift) > 0;
		}

		public static bool HasControlKeyModifier(this Keys modifiers)
		{
			return (modifiers & Keys.Control) > 0;
		}

		public static bool HasAltKeyModifier(this Keys modifiers)
		{
			return (modifiers & Keys.Alt) > 0;
		}

		/// <summary>
		/// The point is in screen coordinates, and y is its distance from the bottom edge. In the
		/// lower half the next visible node is scrolled into view, and in the upper half the
		/// previous one. For example, with height 200, client y 180 gives y 20, which picks the
		/// next node. A point exactly at half height picks neither.
		/// </summary>
		public static void TreeView_DragOver_EnsureVisiblity(TreeView treeView, Point point)
		{
		    Point hitPointClient = treeView.PointToClient(point);
		    int y = treeView.Height - hitPointClient.Y;
		    if (y < treeView.Height / 2 &&
		        y > 0)
		    {
				TreeNode hoverNode = treeView.GetNodeAt(hitPointClient.X, hitPointClient.Y);
				if (hoverNode != null && hoverNode.NextVisibleNode != null)
				{
					hoverNode.NextVisibleNode.EnsureVisible();
				}
		    }
		    if (y > treeView.Height / 2 &&
		        y < treeView.Height)
		    {
				TreeNode hoverNode = treeView.GetNodeAt(hitPointClient.X, hitPointClient.Y);
				if (hoverNode != null && hoverNode.PrevVisibleNode != null)
				{
					hoverNode.PrevVisibleNode.EnsureVisible();
				}
		    }
		}

        public static void ListViewAdjustHeaderWidth(ListView lview)
        {
            foreach (ColumnHeader colHead in lview.Columns)
            {
                // A width of -2 makes WinForms size each column to its header text, and the last
                // column to fill the remaining width.
                colHead.Width = -2;
            }
        }

		public static void TreeViewRemoveNode(TreeNode node)
		{
			if (node == null)
			{
				return;
			}
			TreeView tv = node.TreeView;
			if (tv == null)
			{
				return;
			}
			TreeNodeCollection nodes;
			TreeNode parent = node.Parent;
			if (parent != null)
			{
				nodes = parent.Nodes;
			}
			else
			{
				nodes = tv.Nodes;
			}
			// The selection and index are captured before removal, because the node no longer
			// belongs to the collection afterwards.
			bool removingSelectedNode = (node == tv.SelectedNode);
			int index = node.Index;
			nodes.Remove(node);

			// set the new selected node to the previous index
			if (removingSelectedNode)
			{
				// The selection moves to the sibling now at the removed index, or to the new last
				// sibling if the last one was removed. For example, removing index 2 of 3 selects
				// index 1. If no siblings remain, no selection is set here.
				if (index >= nodes.Count)
				{
					index--;
				}
				if (index >= 0 && index < nodes.Count)
				{
					tv.SelectedNode = nodes[index];
				}
			}
		}

        public static void TreeViewSetSelectedItem(TreeView treeview, object tagToFind)
        {
            if (treeview == null)
            {
                return;
            }
            if (treeview.Nodes == null)
            {
                return;
            }
            TreeViewSetSelectedItem(treeview, treeview.Nodes, tagToFind);
        }
        /// <summary>
        /// Depth-first walk that compares Tag by reference. A match stops the loop only at its own
        /// level, and outer levels keep walking, so the last node assigned in walk order stays
        /// selected.
        /// </summary>
        private static void TreeViewSetSelectedItem(TreeView treeview, TreeNodeCollection nodes, object tagToFind)
        {
            if (treeview == null) { return; }
            if (nodes == null) { return; }

            TreeNode node;
            foreach (object childNode in nodes)
            {
                node = childNode as TreeNode;
                if (node != null && node.Tag == tagToFind)
                {
                    treeview.SelectedNode = node;
                    break;
                }
                else if (node.Nodes != null && nodes.Count > 0)
                {
                    TreeViewSetSelectedItem(treeview, node.Nodes, tagToFind);
                }
            }
        }

        /// <summary>
        /// Each segment up to the next PathSeparator must equal a child's Text exactly at the
        /// current level. For example, "A\B\X" with nodes A&gt;B gives B when acceptPrefix is true
        /// and null otherwise. That happens either because X is missing or because B has no
        /// children.
        /// </summary>
        public static TreeNode TreeViewFindNodeByPath(TreeView treeView, string nodePath, bool acceptPrefix)
        {
            if (nodePath == null || nodePath.Length == 0)
            {
                return null;
            }
            string pathSeparator = treeView.PathSeparator;
            if (pathSeparator == null || pathSeparator.Length == 0)
            {
                return null;
            }
            TreeNodeCollection originalNodes = treeView.Nodes;
            TreeNode lastFoundNode = null;
            int searchIndex = 0;
            TreeNodeCollection nodes = originalNodes;
            while (nodes.Count > 0)
            {
                string find;
                int nextSearchIndex = nodePath.IndexOf(pathSeparator, searchIndex);
                if (nextSearchIndex < 0)
                {
                    find = nodePath.Substring(searchIndex);
                    // -1 marks the final segment, so a match on it returns that node directly.
                    searchIndex = -1;
                }
                else
                {
                    find = nodePath.Substring(searchIndex, nextSearchIndex - searchIndex);
                    searchIndex = nextSearchIndex + pathSeparator.Length;
                }
                TreeNode childFound = null;
                foreach(TreeNode child in nodes)
                {
                    if (child.Text == find)
                    {
                        childFound = child;
                        break;
                    }
                }
                if (childFound == null)
                {
                    return (acceptPrefix ? lastFoundNode : null);
                }
                else if (searchIndex < 0)
                {
                    return childFound;
                }
                lastFoundNode = childFound;
                nodes = childFound.Nodes;
            }
            return (acceptPrefix ? lastFoundNode : null);
        }

        public static void SetChecked(CheckBox control, bool check)
        {
            if (control == null)
            {
                return;
            }
            if (control.Checked != check)
            {
                control.Checked = check;
            }
        }

        public static void SetText(Control control, string text)
        {
            if (control == null)
            {
                return;
            }
            if (control.Text != text)
            {
                control.Text = text;
            }
        }

        public static void SetEnabled(Control control, bool enabled)
        {
            if (control == null)
            {
                return;
            }
            if (control.Enabled != enabled)
            {
                control.Enabled = enabled;
            }
        }

        public static void SetVisible(Control control, bool visible)
        {
            if (control == null)
            {
                return;
            }
            // Visible is assigned unconditionally, unlike the other setters.
            control.Visible = visible;
        }

		public static void SetSelectedIndex(ComboBox control, int index)
		{
			if (control == null)
			{
				return;
			}
			if (control.SelectedIndex != index)
			{
				control.SelectedIndex = index;
			}
		}

        public static void SetSelectedItem(ComboBox control, object index)
		{
			if (control == null)
			{
				return;
			}
			// The != here compares SelectedItem by reference, not by Equals.
			if (control.SelectedItem != index)
			{
				control.SelectedItem = index;
			}
		}

		private static void SetModifiedBackgroundColor(Control control)
		{
			Color color = ModifiedColor;
			control.BackColor = color;
		}

		private static Color ModifyColor(Color color)
		{
			return Color.FromArgb(System.Math.Min(color.R+10, 255), color.G, color.B);
        }

        private static Color ModifiedColor
        {
            get 
            {
                return Color.DarkGray;
            }
        }

		public static void SetModified(this TextBox control)
		{
			control.Text = "";
			SetModifiedBackgroundColor(control);
		}

		public static void SetModified(this Button control)
		{
			SetModifiedBackgroundColor(control);
		}

		public static void SetModified(ColorButton control)
		{
			control.Color = ModifiedColor;
		}

		public static void SetModified(Label control )
		{
			control.Text = "";
		}

		public static void SetModified( ComboBox control )
		{
			control.SelectedIndex = -1;
			SetModifiedBackgroundColor(control);
		}

        public static void SetModified(CheckBox control)
        {
            control.CheckState = CheckState.Indeterminate;
            SetModifiedBackgroundColor(control);
        }

		public static void SetModified(NumericUpDown control)
		{
			// Clamps zero into Minimum..Maximum so the assignment stays in range. For example, a
			// range of 5..10 gives 5.
			control.Value = Math.Max(control.Minimum, Math.Min(control.Maximum, 0m));
			SetModifiedBackgroundColor(control);
		}

		public static void SetModified(AngleChooserControl control)
		{
			control.Angle = 0;
			SetModifiedBackgroundColor(control);
		}

		public static void SetModified(Control control)
		{
			SetModifiedBackgroundColor(control);
		}

		/// <summary>
		/// Minimum and Maximum are set before Value, because NumericUpDown rejects a Value outside
		/// its current range.
		/// </summary>
		public static void SetNumericUpDown(NumericUpDown control,
			int min, int max, int current)
		{
			if (control == null)
			{
				return;
			}
			control.Minimum = min;
			control.Maximum = max;
			control.Value = current;
		}
	}
}
