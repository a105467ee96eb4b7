/*
 * Edits the category tree of the document database. The tree shows CategoryTree.DbTree below its
 * root, each TreeNode's Tag holding its Category. New adds a category below the selected one,
 * Delete takes the selected one out, a label edit renames it, the code box changes its code and a
 * drag moves it below another category. Fixed categories can get children but cannot be renamed,
 * changed, moved or deleted. All edits change the in-memory tree only; OK saves it, deletions
 * first, and Cancel reads it again from the database, dropping the edits.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ObdaRa.Coach.Utils;
using ObdaRa.Shared.Tools;
using ObdaRa.Shared.Tools.ErrorHandling;

namespace ObdaRa.Coach.Doc
{
	public class FormCategoryTree : Form
	{
		private CategoryTree catTree;
		/// <summary>
		/// True while the tree holds edits that are not saved.
		/// </summary>
		private bool modified = false;
		/// <summary>
		/// Set once a save completes.
		/// </summary>
		private bool savedChanges = false;
		/// <summary>
		/// Raised while the code box is filled by code, so its handler does not take the text.
		/// </summary>
		private int lockNotify = 0;

		private System.Windows.Forms.TreeView treeViewCat;
		private System.Windows.Forms.Button buttonNew;
		private System.Windows.Forms.Button buttonDelete;
		private System.Windows.Forms.Label labelCode;
		private System.Windows.Forms.TextBox textBoxCode;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		public FormCategoryTree()
		{
			//
			// Required for Windows Form Designer support
			//
			this.InitializeComponent();

			this.catTree = CategoryTree.DbTree;
		}

		/// <summary>
		/// True if the category tree was saved, so lists of categories must be read again.
		/// </summary>
		public bool WasSaved
		{
			get { return savedChanges; }
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.treeViewCat = new System.Windows.Forms.TreeView();
			this.buttonNew = new System.Windows.Forms.Button();
			this.buttonDelete = new System.Windows.Forms.Button();
			this.labelCode = new System.Windows.Forms.Label();
			this.textBoxCode = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// treeViewCat
			// 
			this.treeViewCat.AllowDrop = true;
			this.treeViewCat.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.treeViewCat.HideSelection = false;
			this.treeViewCat.LabelEdit = true;
			this.treeViewCat.Location = new System.Drawing.Point(12, 12);
			this.treeViewCat.Name = "treeViewCat";
			this.treeViewCat.Size = new System.Drawing.Size(300, 304);
			this.treeViewCat.TabIndex = 0;
			this.treeViewCat.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeViewCat_BeforeLabelEdit);
			this.treeViewCat.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeViewCat_AfterLabelEdit);
			this.treeViewCat.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewCat_AfterSelect);
			this.treeViewCat.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeViewCat_ItemDrag);
			this.treeViewCat.DragOver += new System.Windows.Forms.DragEventHandler(this.treeViewCat_DragOver);
			this.treeViewCat.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeViewCat_DragDrop);
			// 
			// buttonNew
			// 
			this.buttonNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonNew.Location = new System.Drawing.Point(324, 12);
			this.buttonNew.Name = "buttonNew";
			this.buttonNew.Size = new System.Drawing.Size(84, 23);
			this.buttonNew.TabIndex = 1;
			this.buttonNew.Text = "New";
			this.buttonNew.Click += new System.EventHandler(this.buttonNew_Click);
			// 
			// buttonDelete
			// 
			this.buttonDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonDelete.Location = new System.Drawing.Point(324, 41);
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.Size = new System.Drawing.Size(84, 23);
			this.buttonDelete.TabIndex = 2;
			this.buttonDelete.Text = "Delete";
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			// 
			// labelCode
			// 
			this.labelCode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.labelCode.AutoSize = true;
			this.labelCode.Location = new System.Drawing.Point(12, 330);
			this.labelCode.Name = "labelCode";
			this.labelCode.TabIndex = 3;
			this.labelCode.Text = "Code:";
			// 
			// textBoxCode
			// 
			this.textBoxCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxCode.Location = new System.Drawing.Point(60, 327);
			this.textBoxCode.Name = "textBoxCode";
			this.textBoxCode.Size = new System.Drawing.Size(252, 20);
			this.textBoxCode.TabIndex = 4;
			this.textBoxCode.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxCode_Validating);
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.Location = new System.Drawing.Point(236, 361);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(84, 23);
			this.buttonOK.TabIndex = 5;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.CausesValidation = false;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(324, 361);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(84, 23);
			this.buttonCancel.TabIndex = 6;
			this.buttonCancel.Text = "Cancel";
			// 
			// FormCategoryTree
			// 
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(420, 396);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.textBoxCode);
			this.Controls.Add(this.labelCode);
			this.Controls.Add(this.buttonDelete);
			this.Controls.Add(this.buttonNew);
			this.Controls.Add(this.treeViewCat);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(320, 260);
			this.Name = "FormCategoryTree";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Categories";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			this.FillCategoryTree();
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			// Edits that were not saved are dropped by reading the tree again, so the shared
			// tree matches the database.
			if (this.modified)
			{
				try
				{
					this.catTree.Reload();
				}
				catch (Exception ex)
				{
					ErrorHandler.ReportError(ex);
				}
			}
			base.OnFormClosed(e);
		}

		private void FillCategoryTree()
		{
			using (BusyClass busy = new BusyClass())
			{
				treeViewCat.BeginUpdate();
				try
				{
					catTree.Load();

					treeViewCat.Nodes.Clear();
					Category root = catTree.Root;
					TreeNode rootNode = MakeTreeNode(root);
					treeViewCat.Nodes.Add(rootNode);
					AddChildNodes(rootNode.Nodes, root);
					treeViewCat.ExpandAll();
					treeViewCat.SelectedNode = rootNode;
				}
				catch (Exception ex)
				{
					ErrorHandler.ReportError(ex);
				}
				finally
				{
					treeViewCat.EndUpdate();
				}
			}
			this.UpdateSelection();
		}

		private void AddChildNodes(TreeNodeCollection nodes, Category parentCat)
		{
			foreach (Category cat in parentCat.Children)
			{
				TreeNode node = MakeTreeNode(cat);
				nodes.Add(node);
				AddChildNodes(node.Nodes, cat);
			}
		}

		private TreeNode MakeTreeNode(Category cat)
		{
			return new TreeNode(cat.Name) { Tag = cat };
		}

		private Category SelectedCategory
		{
			get
			{
				TreeNode node = treeViewCat.SelectedNode;
				return (node != null) ? node.Tag as Category : null;
			}
		}

		/// <summary>
		/// A category can be edited unless it is the root or a fixed one.
		/// </summary>
		private static bool CanEdit(Category cat)
		{
			return cat != null && !cat.IsRoot && !cat.IsFixed;
		}

		private void UpdateSelection()
		{
			Category cat = this.SelectedCategory;
			bool canEdit = CanEdit(cat);

			buttonNew.Enabled = (cat != null);
			buttonDelete.Enabled = canEdit;
			textBoxCode.Enabled = canEdit;

			lockNotify++;
			textBoxCode.Text = (cat != null && !cat.IsRoot) ? cat.Code : string.Empty;
			lockNotify--;
		}

		private void SetModified()
		{
			this.modified = true;
		}

		#region Event handlers

		private void treeViewCat_AfterSelect(object sender, TreeViewEventArgs e)
		{
			this.UpdateSelection();
		}

		private void buttonNew_Click(object sender, EventArgs e)
		{
			TreeNode parentNode = treeViewCat.SelectedNode;
			if (parentNode == null)
			{
				return;
			}

			// InitNew gives the category a name and a code that its new siblings do not have yet.
			Category cat = new Category();
			cat.InitNew((Category)parentNode.Tag);

			TreeNode node = MakeTreeNode(cat);
			parentNode.Nodes.Add(node);
			parentNode.Expand();
			treeViewCat.SelectedNode = node;
			this.SetModified();

			node.BeginEdit();
		}

		private void buttonDelete_Click(object sender, EventArgs e)
		{
			TreeNode node = treeViewCat.SelectedNode;
			if (node == null || !CanEdit((Category)node.Tag))
			{
				return;
			}

			// The category and its children are deleted from the database on OK.
			if (catTree.DeleteCategory((Category)node.Tag))
			{
				node.Remove();
				this.SetModified();
			}
			this.UpdateSelection();
		}

		private void treeViewCat_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			if (!CanEdit(e.Node.Tag as Category))
			{
				e.CancelEdit = true;
			}
		}

		private void treeViewCat_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			// e.Label is null when the text was not changed.
			if (e.Label == null)
			{
				return;
			}

			Category cat = (Category)e.Node.Tag;
			string name = e.Label.Trim();
			if (name.Length == 0)
			{
				e.CancelEdit = true;
				return;
			}

			string oldName = cat.Name;
			cat.Name = name;
			if (!cat.CheckUniqueName())
			{
				cat.Name = oldName;
				e.CancelEdit = true;
				MsgBox.Show(ResMgr.GetString("Messages_DocNode_NameAlreadyExists", name));
				return;
			}

			// A trimmed name replaces the label after the edit has ended.
			if (name != e.Label)
			{
				e.CancelEdit = true;
				e.Node.Text = name;
			}
			this.SetModified();
		}

		private void textBoxCode_Validating(object sender, CancelEventArgs e)
		{
			if (lockNotify > 0)
			{
				return;
			}

			Category cat = this.SelectedCategory;
			if (!CanEdit(cat))
			{
				return;
			}

			string code = textBoxCode.Text.Trim();
			if (code == cat.Code)
			{
				return;
			}

			string oldCode = cat.Code;
			cat.Code = code;
			if (code.Length == 0 || !cat.CheckUniqueCode())
			{
				cat.Code = oldCode;
				e.Cancel = true;
				if (code.Length > 0)
				{
					MsgBox.Show(ResMgr.GetString("Messages_DocNode_NameAlreadyExists", code));
				}
				return;
			}
			this.SetModified();
		}

		private void treeViewCat_ItemDrag(object sender, ItemDragEventArgs e)
		{
			TreeNode node = e.Item as TreeNode;
			if (node != null && CanEdit(node.Tag as Category))
			{
				treeViewCat.DoDragDrop(node, DragDropEffects.Move);
			}
		}

		/// <summary>
		/// Returns the node the dragged node may be moved below, or null.
		/// </summary>
		private TreeNode GetDropTarget(DragEventArgs e, out TreeNode dragNode)
		{
			dragNode = e.Data.GetData(typeof(TreeNode)) as TreeNode;
			if (dragNode == null || dragNode.TreeView != treeViewCat)
			{
				return null;
			}

			Point pt = treeViewCat.PointToClient(new Point(e.X, e.Y));
			TreeNode target = treeViewCat.GetNodeAt(pt);
			if (target == null || target == dragNode || target == dragNode.Parent)
			{
				return null;
			}

			// A category cannot move below itself or one of its own children.
			for (TreeNode parent = target.Parent; parent != null; parent = parent.Parent)
			{
				if (parent == dragNode)
				{
					return null;
				}
			}
			return target;
		}

		private void treeViewCat_DragOver(object sender, DragEventArgs e)
		{
			TreeNode dragNode;
			e.Effect = (GetDropTarget(e, out dragNode) != null) ? DragDropEffects.Move : DragDropEffects.None;
		}

		private void treeViewCat_DragDrop(object sender, DragEventArgs e)
		{
			TreeNode dragNode;
			TreeNode target = GetDropTarget(e, out dragNode);
			if (target == null)
			{
				return;
			}

			Category cat = (Category)dragNode.Tag;
			Category parentCat = (Category)target.Tag;
			string name = cat.Name;
			string code = cat.Code;
			if (!cat.UpdateParent(parentCat))
			{
				return;
			}

			// Name and code must stay unique among the new siblings; otherwise the move is undone.
			if (!cat.CheckUniqueName() || !cat.CheckUniqueCode())
			{
				cat.UpdateParent((Category)dragNode.Parent.Tag);
				MsgBox.Show(ResMgr.GetString("Messages_DocNode_NameAlreadyExists", cat.CheckUniqueName() ? code : name));
				return;
			}

			dragNode.Remove();
			target.Nodes.Add(dragNode);
			target.Expand();
			treeViewCat.SelectedNode = dragNode;
			this.SetModified();
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			if (this.modified)
			{
				try
				{
					using (new BusyClass())
					{
						catTree.Save();
					}
					this.modified = false;
					this.savedChanges = true;
				}
				catch (Exception ex)
				{
					// The dialog stays open, so the edits can be saved again or dropped.
					ErrorHandler.ReportError(ex);
					return;
				}
			}
			this.DialogResult = DialogResult.OK;
		}

		#endregion
	}
}
