/*
 * Shows a tooltip for the tree node under the mouse. Each mouse move finds the node at the cursor.
 * The tooltip is rebuilt only when that node differs from the last one, using text from
 * GetToolTipForNode. The base version returns empty text, so a tooltip appears only when a
 * subclass overrides it.
 */
using System.Windows.Forms;

namespace ObdaRa.Coach.Controls
{
	public class TreeViewNodeHoverWithToolTip : TreeViewNodeHover
	{
		private TreeNode oldHoverTreeNode;

		private ToolTip toolTipTreeView = new ToolTip();

		public TreeViewNodeHoverWithToolTip()
		{
			toolTipTreeView.AutomaticDelay = 1000;
			MouseMove += new MouseEventHandler(OnActionMouseMove);
		}

		private void OnActionMouseMove(object sender, MouseEventArgs e)
		{
			TreeNode action = GetNodeAt(e.X, e.Y);

			if (action != null)
			{
				if (action != this.oldHoverTreeNode)
				{
					toolTipTreeView.RemoveAll();
					this.oldHoverTreeNode = action;
					string toolTip = GetToolTipForNode(action);

					// Empty text leaves the tooltip cleared, so such nodes show nothing.
					if (toolTip.Length > 0)
						toolTipTreeView.SetToolTip(this, toolTip);
				}
			} else
			{
				this.oldHoverTreeNode = null;
				toolTipTreeView.RemoveAll();
			}
		}

		protected virtual string GetToolTipForNode(TreeNode tn)
		{
			return string.Empty;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				toolTipTreeView.Dispose();
			base.Dispose(disposing);
		}
	}
}
