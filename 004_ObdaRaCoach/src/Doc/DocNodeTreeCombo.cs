/*
 * Fills a tree combo with the filtered document tree and maps between tree nodes and DocNode
 * objects through each node's Tag. Assigning Tree or Filter only marks the content stale; the next
 * drop-down rebuilds it, and Fill keeps the current DocNode selected across the rebuild when that
 * node is still present. Below the top level, children are inserted folders first and then by
 * name, and each node gets an icon chosen from its node type. PrepareDeleteNode clears the
 * selection when it lies in the subtree of a node about to be removed.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace ObdaRa.Coach.Doc
{
	/// <summary>
	/// Summary description for DocNodeTreeCombo.
	/// </summary>
	class DocNodeTreeCombo : ObdaRa.Shared.Controls.ComboBoxTree
	{
		private DocTree			docTree;
		private DocFilter		filter;
		/// <summary>
		/// True until the first Fill, and again after any Tree or Filter assignment;
		/// OnBeforeDropDown checks it.
		/// </summary>
		private bool			mustFill;

		private System.Windows.Forms.ImageList imageList;
		private System.ComponentModel.IContainer components;

		public DocNodeTreeCombo()
		{
			docTree = DocTree.Tree;
			filter = DocFilter.FilterAll;
			mustFill  = true;

			InitializeComponent();
			InitializeControl();
		}
		//----------------------------------------------------------------------------
		private void InitializeComponent()
		{
			#region Windows Form Designer generated code
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocNodeTreeCombo));
			this.imageList	= new System.Windows.Forms.ImageList(components);
			this.SuspendLayout();
			//  
			// imageList
			//  
			this.imageList.ImageStream			= ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor	= System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName(0, "");
			this.imageList.Images.SetKeyName(1, "");
			this.imageList.Images.SetKeyName(2, "");
			this.imageList.Images.SetKeyName(3, "");
			this.imageList.Images.SetKeyName(4, "");
			this.imageList.Images.SetKeyName(5, "");
			this.imageList.Images.SetKeyName(6, "");
			this.imageList.Images.SetKeyName(7, "");
			this.imageList.Images.SetKeyName(8, "");
			this.imageList.Images.SetKeyName(9, "");
			// 
			// DocNodeTreeCombo
			// 
			this.Name = "DocNodeTreeCombo";
			SettingNameDropDownSize = "DocNodeTreeDropDownSize";
			this.ResumeLayout(false);
			#endregion
		}
		//----------------------------------------------------------------------------
		private void InitializeControl()
		{
			TreeViewImageList = imageList;
		}
		//----------------------------------------------------------------------------
		#region Properties
		//----------------------------------------------------------------------------
		public DocTree Tree
		{
			set 
			{ 
				// Null falls back to the shared default; every assignment, even of the same tree,
				// forces a refill.
				docTree = (value != null) ? value : DocTree.Tree; 
				mustFill = true; 
			}		
		}
		//----------------------------------------------------------------------------	
		public DocFilter Filter
		{
			set 
			{ 
				filter = (value != null) ? value : DocFilter.FilterAll; 
				mustFill = true; 
			}		
		}
		//----------------------------------------------------------------------------
		protected override void OnBeforeDropDown ()
		{
			base.OnBeforeDropDown ();

			if (mustFill)
				Fill();
		}
		//----------------------------------------------------------------------------
		public void Fill()
		{
			// Passes the current selection so it survives the rebuild.
			Fill(SelectedDocNode);
		}
		//----------------------------------------------------------------------------
		public void Fill(DocNode nodeSel)
		{
			// get tree nodes collection
			TreeNodeCollection nodes = TreeView.Nodes;

			// fill the tree
			nodes.Clear();
			// Top-level children keep the order GetChildren returns, and only deeper levels go
			// through SortedInsertNode. The first top-level node is expanded afterwards.
			AddChildNodes(nodes, docTree.Root, false);

			// expand root 
			if (nodes.Count > 0)
				nodes[0].Expand();

			// select requested node ; note: if not found, none will be selected
			SelectedDocNode = nodeSel;

			// If nodeSel is null or was filtered out, the combo ends with no selection.
			mustFill = false;
		}
		//----------------------------------------------------------------------------
		private void	AddChildNodes(TreeNodeCollection nodes, DocNode parent, bool sorted)
		{
			// cycle children
			foreach (DocNode child in parent.GetChildren(filter))
			{
				// add child node
				TreeNode childNode = MakeTreeNode(child);
				if (sorted)
					SortedInsertNode(nodes, childNode);
				else
					nodes.Add(childNode);

				// go to next level, adding children of children
				AddChildNodes(childNode.Nodes, child, true);
			}
		}
		//----------------------------------------------------------------------------
		private TreeNode	MakeTreeNode(DocNode docNode)
		{
			// setup icon
			int iconIndex;
			// Types not listed fall back to icon 0.
			switch (docNode.NodeType)
			{
				case DocNodeType.FolderUser				: iconIndex = 0; break;
				case DocNodeType.FolderContents			: iconIndex = 2; break;
				case DocNodeType.FolderRecent				: iconIndex = 3; break;
				case DocNodeType.FolderAll					: iconIndex = 4; break;
				case DocNodeType.FolderSearch				: iconIndex = 5; break;
				case DocNodeType.FolderActionSearch		: iconIndex = 6; break;
				case DocNodeType.DocExercise				: iconIndex = 7; break;
				case DocNodeType.DocExerciseTemplate	: iconIndex = 8; break;
				case DocNodeType.FolderExtDS				: iconIndex = 9; break;
				default												: iconIndex = 0; break;
					}
			// Icon 0 uses image 1 as its selected image; every other type uses the same image in
			// both states.
			int selIconIndex = (iconIndex != 0) ? iconIndex : 1;

			// create node
			return new TreeNode(docNode.Name, iconIndex, selIconIndex) { Tag = docNode };
		}
		//----------------------------------------------------------------------------
		private void SortedInsertNode(TreeNodeCollection nodes, TreeNode node)
		{
			// get info
			DocNode	nodeDN = node.Tag as DocNode;
			bool nodeIsDoc = nodeDN != null && nodeDN.IsDoc;
			string nodeText = node.Text;

			// compare
			int nodeCnt = nodes.Count;
			int i;
			// Keeps folders before documents and each group in string.Compare order, assuming the
			// collection is already in that order. Inserting document "B" into [folder "Z", doc
			// "A", doc "C"], it passes the folder and "A", stops at "C" and lands at index 2. A
			// folder stops at the first document or at the first folder with a greater name.
			for (i = 0; i < nodeCnt; ++i)
			{
				TreeNode refNode = nodes[i];

				// get info node of refnode
				DocNode	refDN = refNode.Tag as DocNode;
				bool refNodeIsDoc = refDN != null && refDN.IsDoc;

				// compare name of objects
				if (string.Compare(nodeText, refNode.Text) < 0)
				{
					// if different type (folder/doc), ok
					if (!nodeIsDoc)
						break;

					// if same type (doc), ok
					if (refNodeIsDoc)
						break;
				}
				else
				{
					// if different type (folder/doc), ok
					if (!nodeIsDoc && refNodeIsDoc)
						break;
				}

				// go to next node
			}

			// insert node at position found
			nodes.Insert(i, node);
		}
		//----------------------------------------------------------------------------
		public DocNode	SelectedDocNode	
		{
			get 
			{
				DocNode docNode = null;
				
				TreeNode treeNode = SelectedNode;
				if (treeNode != null)
					docNode = treeNode.Tag as DocNode;

				return docNode;
			}
			set
			{
				TreeNode treeNodeSel = null;

				if (value != null)
				{
					// Linear search over every node, matching the Tag by reference; the node found
					// is also expanded.
					foreach (TreeNode treeNode in TreeView.AllNodes)
					{
						if (treeNode.Tag == value)
						{
							treeNodeSel = treeNode;
							break;
						}
					}
				}

				SelectedNode = treeNodeSel;

				if (treeNodeSel != null)
					treeNodeSel.Expand();
			}
		}
		//----------------------------------------------------------------------------
		public	void		PrepareDeleteNode(DocNode node)
		{
			// if current item, deselect 
			if (SelectedDocNode == node)
				SelectedDocNode = null;

			// recursive loop on each child
			foreach (DocNode child in node.Children)
				PrepareDeleteNode(child);
		}
		//----------------------------------------------------------------------------
		#endregion
	}
}
