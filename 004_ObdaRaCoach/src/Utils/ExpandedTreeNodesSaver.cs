/*
 * Nodes are matched by FullPath only, so state comes back for any node whose text path is the same
 * at Dispose time, even if it is a new node.
 */
using System;
using System.Collections;
using System.Windows.Forms;


namespace ObdaRa.Coach.Utils
{
	/// <summary>
	/// Saves the open/closed state of all nodes in a treeview and the path
	/// of the selected node. Dispose restores the saved states and selection.
	/// 
	/// After Dispose is called the object is no longer usefull.
	/// </summary>
	public class ExpandedTreeNodesSaver : IDisposable
	{
		private Hashtable m_expandedLibs = null;
		private TreeView m_treeview;
		private string selectedNodePath;

		private void SaveExpandedTreeviewStates(TreeNodeCollection nodes)
		{
			foreach (TreeNode t in nodes)
			{
				// When two nodes share the same full path, the later node's state is kept.
				m_expandedLibs[t.FullPath] = t.IsExpanded;
				SaveExpandedTreeviewStates(t.Nodes);
			}
		}

		private void RestoreExpandedTreeviewStates(TreeNodeCollection nodes)
		{
			foreach (TreeNode t in nodes)
			{
				// Children are restored before their parent. Nodes whose path was not recorded
				// keep their current state.
				RestoreExpandedTreeviewStates(t.Nodes);

				string fullname = t.FullPath;
				if (m_expandedLibs.ContainsKey(fullname))
				{
					bool expand = (bool)m_expandedLibs[fullname];
					if (expand)
					{
						t.Expand();
					}
					else
					{
						t.Collapse();
					}
				}

				if (selectedNodePath != null && t.FullPath == selectedNodePath)
				{
					t.TreeView.SelectedNode = t;
				}
			}
		}

		public ExpandedTreeNodesSaver(TreeView treeview)
		{
			m_treeview = treeview;
			selectedNodePath = null;
			if (treeview.SelectedNode != null)
			{
				selectedNodePath = treeview.SelectedNode.FullPath;
			}
			m_expandedLibs = new Hashtable();
			SaveExpandedTreeviewStates(m_treeview.Nodes);
		}

	#region IDisposable Members

		public void Dispose()
		{
			// The null check makes a second Dispose do nothing.
			if (m_expandedLibs != null)
			{
				RestoreExpandedTreeviewStates(m_treeview.Nodes);
				m_expandedLibs = null;
			}
		}

		#endregion
	}
}
