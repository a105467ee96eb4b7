/*
 * Shows the document library from a DocTree as a TreeView of folders, optionally with documents,
 * lets the user pick a folder and, in editable mode, add, rename, delete and drag-move user
 * folders and documents. Edits first change only the TreeView: each TreeNode's Tag holds its
 * DocNode, and a node counts as changed when its label or tree parent no longer matches that
 * DocNode, or when the DocNode has no parent yet. Deletions wait in a list until Save, which
 * validates the tree, runs the deletions, then applies renames and moves top-down. FillFolderTree
 * rebuilds everything from the DocTree and clears the modified state, so it serves both for
 * loading and for undo. Handlers check lockNotify so that changes made by code don't re-enter
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ObdaRa.Coach.Utils;
using ObdaRa.Shared.Controls;
using ObdaRa.Shared.Tools;
using ObdaRa.Shared.Tools.Collections;
using ObdaRa.Shared.Tools.ErrorHandling;

namespace ObdaRa.Coach.Doc
{
	public class FormFolderTree : Form
	{
		[Flags]
		public enum FormFlags
		{
			Editable		= 0x00000001,
			SelectFolder	= 0x00000002,
			ShowDocuments	= 0x00000004
		}

		/// <summary>
		/// Defaults to SelectFolder alone: read-only, no documents, and OK needs a selected folder.
		/// </summary>
		private FormFlags			formFlags = FormFolderTree.FormFlags.SelectFolder;
		private DocTree				docTree;
		/// <summary>
		/// Folder to select on the first fill; after OK it holds the folder of the chosen node,
		/// which SelectedFolder returns.
		/// </summary>
		private DocNode				selDocNode;
		/// <summary>
		/// A counter, so nested suppressions stack; while above zero, AfterSelect and the
		/// show-documents checkbox handler do nothing.
		/// </summary>
		private int					lockNotify = 0;
		/// <summary>
		/// Set once any Save completes and never cleared, so it stays true even if the dialog is
		/// later cancelled.
		/// </summary>
		private bool				savedChanges = false;
		/// <summary>
		/// True while the tree holds edits not yet written to the DocNodes; only SetModified
		/// changes it.
		/// </summary>
		private bool				modified = false;
		/// <summary>
		/// Created on the first delete; holds removed DocNodes that already had a parent, deleted
		/// for real only in Save.
		/// </summary>
		private ArrayList			deletedDocNodes = null;
		/// <summary>
		/// Node renamed last, waiting for timerDelay to resort it; only one is kept, so a second
		/// rename before the tick replaces it.
		/// </summary>
		private TreeNode			delayResortNode = null;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonDelete;
		private System.Windows.Forms.Button buttonSave;
		private System.Windows.Forms.Button buttonUndo;
		private ObdaRa.Shared.Controls.TreeViewExt treeViewFolder;
		private System.Windows.Forms.Button buttonNew;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.Windows.Forms.ImageList imageListTree;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.CheckBox checkBoxShowDoc;
		private System.Windows.Forms.Panel panelEditButtons;
		private System.Windows.Forms.Timer timerDelay;
		public FormFolderTree()
		{
			//
			// Required for Windows Form Designer support
			//
			this.InitializeComponent();

			this.docTree = DocTree.Tree;
		}

		public FormFolderTree(DocTree docTree, DocNode selDocNode, FormFlags formFlags)
		{
			//
			// Required for Windows Form Designer support
			//
			this.InitializeComponent();

			this.docTree = docTree;
			this.selDocNode = selDocNode;
			this.formFlags = formFlags;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormFolderTree));
			this.buttonNew = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.treeViewFolder = new ObdaRa.Shared.Controls.TreeViewExt();
			this.imageListTree = new System.Windows.Forms.ImageList(this.components);
			this.buttonDelete = new System.Windows.Forms.Button();
			this.buttonSave = new System.Windows.Forms.Button();
			this.buttonUndo = new System.Windows.Forms.Button();
			this.panelEditButtons = new System.Windows.Forms.Panel();
			this.checkBoxShowDoc = new System.Windows.Forms.CheckBox();
			this.timerDelay = new System.Windows.Forms.Timer(this.components);
			this.panelEditButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonNew
			// 
			this.buttonNew.AccessibleDescription = resources.GetString("buttonNew.AccessibleDescription");
			this.buttonNew.AccessibleName = resources.GetString("buttonNew.AccessibleName");
			this.buttonNew.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonNew.Anchor")));
			this.buttonNew.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonNew.BackgroundImage")));
			this.buttonNew.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonNew.Dock")));
			this.buttonNew.Enabled = ((bool)(resources.GetObject("buttonNew.Enabled")));
			this.buttonNew.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonNew.FlatStyle")));
			this.buttonNew.Font = ((System.Drawing.Font)(resources.GetObject("buttonNew.Font")));
			this.buttonNew.Image = ((System.Drawing.Image)(resources.GetObject("buttonNew.Image")));
			this.buttonNew.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonNew.ImageAlign")));
			this.buttonNew.ImageIndex = ((int)(resources.GetObject("buttonNew.ImageIndex")));
			this.buttonNew.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonNew.ImeMode")));
			this.buttonNew.Location = ((System.Drawing.Point)(resources.GetObject("buttonNew.Location")));
			this.buttonNew.Name = "buttonNew";
			this.buttonNew.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonNew.RightToLeft")));
			this.buttonNew.Size = ((System.Drawing.Size)(resources.GetObject("buttonNew.Size")));
			this.buttonNew.TabIndex = ((int)(resources.GetObject("buttonNew.TabIndex")));
			this.buttonNew.Text = resources.GetString("buttonNew.Text");
			this.buttonNew.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonNew.TextAlign")));
			this.buttonNew.Visible = ((bool)(resources.GetObject("buttonNew.Visible")));
			this.buttonNew.Click += new System.EventHandler(this.buttonNew_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.AccessibleDescription = resources.GetString("buttonCancel.AccessibleDescription");
			this.buttonCancel.AccessibleName = resources.GetString("buttonCancel.AccessibleName");
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonCancel.Anchor")));
			this.buttonCancel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonCancel.BackgroundImage")));
			this.buttonCancel.CausesValidation = false;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonCancel.Dock")));
			this.buttonCancel.Enabled = ((bool)(resources.GetObject("buttonCancel.Enabled")));
			this.buttonCancel.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonCancel.FlatStyle")));
			this.buttonCancel.Font = ((System.Drawing.Font)(resources.GetObject("buttonCancel.Font")));
			this.buttonCancel.Image = ((System.Drawing.Image)(resources.GetObject("buttonCancel.Image")));
			this.buttonCancel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonCancel.ImageAlign")));
			this.buttonCancel.ImageIndex = ((int)(resources.GetObject("buttonCancel.ImageIndex")));
			this.buttonCancel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonCancel.ImeMode")));
			this.buttonCancel.Location = ((System.Drawing.Point)(resources.GetObject("buttonCancel.Location")));
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonCancel.RightToLeft")));
			this.buttonCancel.Size = ((System.Drawing.Size)(resources.GetObject("buttonCancel.Size")));
			this.buttonCancel.TabIndex = ((int)(resources.GetObject("buttonCancel.TabIndex")));
			this.buttonCancel.Text = resources.GetString("buttonCancel.Text");
			this.buttonCancel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonCancel.TextAlign")));
			this.buttonCancel.Visible = ((bool)(resources.GetObject("buttonCancel.Visible")));
			// 
			// buttonOK
			// 
			this.buttonOK.AccessibleDescription = resources.GetString("buttonOK.AccessibleDescription");
			this.buttonOK.AccessibleName = resources.GetString("buttonOK.AccessibleName");
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonOK.Anchor")));
			this.buttonOK.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonOK.BackgroundImage")));
			this.buttonOK.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonOK.Dock")));
			this.buttonOK.Enabled = ((bool)(resources.GetObject("buttonOK.Enabled")));
			this.buttonOK.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonOK.FlatStyle")));
			this.buttonOK.Font = ((System.Drawing.Font)(resources.GetObject("buttonOK.Font")));
			this.buttonOK.Image = ((System.Drawing.Image)(resources.GetObject("buttonOK.Image")));
			this.buttonOK.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonOK.ImageAlign")));
			this.buttonOK.ImageIndex = ((int)(resources.GetObject("buttonOK.ImageIndex")));
			this.buttonOK.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonOK.ImeMode")));
			this.buttonOK.Location = ((System.Drawing.Point)(resources.GetObject("buttonOK.Location")));
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonOK.RightToLeft")));
			this.buttonOK.Size = ((System.Drawing.Size)(resources.GetObject("buttonOK.Size")));
			this.buttonOK.TabIndex = ((int)(resources.GetObject("buttonOK.TabIndex")));
			this.buttonOK.Text = resources.GetString("buttonOK.Text");
			this.buttonOK.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonOK.TextAlign")));
			this.buttonOK.Visible = ((bool)(resources.GetObject("buttonOK.Visible")));
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// treeViewFolder
			// 
			this.treeViewFolder.AccessibleDescription = resources.GetString("treeViewFolder.AccessibleDescription");
			this.treeViewFolder.AccessibleName = resources.GetString("treeViewFolder.AccessibleName");
			this.treeViewFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("treeViewFolder.Anchor")));
			this.treeViewFolder.AutoCheckChildren = true;
			this.treeViewFolder.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("treeViewFolder.BackgroundImage")));
			this.treeViewFolder.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("treeViewFolder.Dock")));
			this.treeViewFolder.Enabled = ((bool)(resources.GetObject("treeViewFolder.Enabled")));
			this.treeViewFolder.Font = ((System.Drawing.Font)(resources.GetObject("treeViewFolder.Font")));
			this.treeViewFolder.HideSelection = false;
			this.treeViewFolder.ImageIndex = ((int)(resources.GetObject("treeViewFolder.ImageIndex")));
			this.treeViewFolder.ImageList = this.imageListTree;
			this.treeViewFolder.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("treeViewFolder.ImeMode")));
			this.treeViewFolder.Indent = ((int)(resources.GetObject("treeViewFolder.Indent")));
			this.treeViewFolder.ItemHeight = ((int)(resources.GetObject("treeViewFolder.ItemHeight")));
			this.treeViewFolder.Location = ((System.Drawing.Point)(resources.GetObject("treeViewFolder.Location")));
			this.treeViewFolder.Name = "treeViewFolder";
			this.treeViewFolder.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("treeViewFolder.RightToLeft")));
			this.treeViewFolder.SelectedImageIndex = ((int)(resources.GetObject("treeViewFolder.SelectedImageIndex")));
			this.treeViewFolder.Size = ((System.Drawing.Size)(resources.GetObject("treeViewFolder.Size")));
			this.treeViewFolder.TabIndex = ((int)(resources.GetObject("treeViewFolder.TabIndex")));
			this.treeViewFolder.Text = resources.GetString("treeViewFolder.Text");
			this.treeViewFolder.Visible = ((bool)(resources.GetObject("treeViewFolder.Visible")));
			this.treeViewFolder.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeViewFolder_BeforeLabelEdit);
			this.treeViewFolder.DropInsertedNode += new System.Windows.Forms.TreeViewEventHandler(this.treeViewFolder_DropInsertedNode);
			this.treeViewFolder.DropNodeVerifying += new ObdaRa.Shared.Controls.TreeViewExtDropNodeVerifyEventHandler(this.treeViewFolder_DropNodeVerifying);
			this.treeViewFolder.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewFolder_AfterSelect);
			this.treeViewFolder.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeViewFolder_AfterLabelEdit);
			this.treeViewFolder.BeforeDragNode += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeViewFolder_BeforeDragNode);
			this.treeViewFolder.DropNodeValidating += new ObdaRa.Shared.Controls.TreeViewExtDropNodeValidatingEventHandler(this.treeViewFolder_DropNodeValidating);
			// 
			// imageListTree
			// 
			this.imageListTree.ImageSize = ((System.Drawing.Size)(resources.GetObject("imageListTree.ImageSize")));
			this.imageListTree.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTree.ImageStream")));
			this.imageListTree.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// buttonDelete
			// 
			this.buttonDelete.AccessibleDescription = resources.GetString("buttonDelete.AccessibleDescription");
			this.buttonDelete.AccessibleName = resources.GetString("buttonDelete.AccessibleName");
			this.buttonDelete.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonDelete.Anchor")));
			this.buttonDelete.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonDelete.BackgroundImage")));
			this.buttonDelete.CausesValidation = false;
			this.buttonDelete.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonDelete.Dock")));
			this.buttonDelete.Enabled = ((bool)(resources.GetObject("buttonDelete.Enabled")));
			this.buttonDelete.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonDelete.FlatStyle")));
			this.buttonDelete.Font = ((System.Drawing.Font)(resources.GetObject("buttonDelete.Font")));
			this.buttonDelete.Image = ((System.Drawing.Image)(resources.GetObject("buttonDelete.Image")));
			this.buttonDelete.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonDelete.ImageAlign")));
			this.buttonDelete.ImageIndex = ((int)(resources.GetObject("buttonDelete.ImageIndex")));
			this.buttonDelete.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonDelete.ImeMode")));
			this.buttonDelete.Location = ((System.Drawing.Point)(resources.GetObject("buttonDelete.Location")));
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonDelete.RightToLeft")));
			this.buttonDelete.Size = ((System.Drawing.Size)(resources.GetObject("buttonDelete.Size")));
			this.buttonDelete.TabIndex = ((int)(resources.GetObject("buttonDelete.TabIndex")));
			this.buttonDelete.Text = resources.GetString("buttonDelete.Text");
			this.buttonDelete.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonDelete.TextAlign")));
			this.buttonDelete.Visible = ((bool)(resources.GetObject("buttonDelete.Visible")));
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			// 
			// buttonSave
			// 
			this.buttonSave.AccessibleDescription = resources.GetString("buttonSave.AccessibleDescription");
			this.buttonSave.AccessibleName = resources.GetString("buttonSave.AccessibleName");
			this.buttonSave.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonSave.Anchor")));
			this.buttonSave.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonSave.BackgroundImage")));
			this.buttonSave.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonSave.Dock")));
			this.buttonSave.Enabled = ((bool)(resources.GetObject("buttonSave.Enabled")));
			this.buttonSave.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonSave.FlatStyle")));
			this.buttonSave.Font = ((System.Drawing.Font)(resources.GetObject("buttonSave.Font")));
			this.buttonSave.Image = ((System.Drawing.Image)(resources.GetObject("buttonSave.Image")));
			this.buttonSave.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonSave.ImageAlign")));
			this.buttonSave.ImageIndex = ((int)(resources.GetObject("buttonSave.ImageIndex")));
			this.buttonSave.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonSave.ImeMode")));
			this.buttonSave.Location = ((System.Drawing.Point)(resources.GetObject("buttonSave.Location")));
			this.buttonSave.Name = "buttonSave";
			this.buttonSave.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonSave.RightToLeft")));
			this.buttonSave.Size = ((System.Drawing.Size)(resources.GetObject("buttonSave.Size")));
			this.buttonSave.TabIndex = ((int)(resources.GetObject("buttonSave.TabIndex")));
			this.buttonSave.Text = resources.GetString("buttonSave.Text");
			this.buttonSave.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonSave.TextAlign")));
			this.buttonSave.Visible = ((bool)(resources.GetObject("buttonSave.Visible")));
			this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
			// 
			// buttonUndo
			// 
			this.buttonUndo.AccessibleDescription = resources.GetString("buttonUndo.AccessibleDescription");
			this.buttonUndo.AccessibleName = resources.GetString("buttonUndo.AccessibleName");
			this.buttonUndo.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonUndo.Anchor")));
			this.buttonUndo.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonUndo.BackgroundImage")));
			this.buttonUndo.CausesValidation = false;
			this.buttonUndo.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonUndo.Dock")));
			this.buttonUndo.Enabled = ((bool)(resources.GetObject("buttonUndo.Enabled")));
			this.buttonUndo.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonUndo.FlatStyle")));
			this.buttonUndo.Font = ((System.Drawing.Font)(resources.GetObject("buttonUndo.Font")));
			this.buttonUndo.Image = ((System.Drawing.Image)(resources.GetObject("buttonUndo.Image")));
			this.buttonUndo.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonUndo.ImageAlign")));
			this.buttonUndo.ImageIndex = ((int)(resources.GetObject("buttonUndo.ImageIndex")));
			this.buttonUndo.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonUndo.ImeMode")));
			this.buttonUndo.Location = ((System.Drawing.Point)(resources.GetObject("buttonUndo.Location")));
			this.buttonUndo.Name = "buttonUndo";
			this.buttonUndo.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonUndo.RightToLeft")));
			this.buttonUndo.Size = ((System.Drawing.Size)(resources.GetObject("buttonUndo.Size")));
			this.buttonUndo.TabIndex = ((int)(resources.GetObject("buttonUndo.TabIndex")));
			this.buttonUndo.Text = resources.GetString("buttonUndo.Text");
			this.buttonUndo.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonUndo.TextAlign")));
			this.buttonUndo.Visible = ((bool)(resources.GetObject("buttonUndo.Visible")));
			this.buttonUndo.Click += new System.EventHandler(this.buttonUndo_Click);
			// 
			// panelEditButtons
			// 
			this.panelEditButtons.AccessibleDescription = resources.GetString("panelEditButtons.AccessibleDescription");
			this.panelEditButtons.AccessibleName = resources.GetString("panelEditButtons.AccessibleName");
			this.panelEditButtons.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("panelEditButtons.Anchor")));
			this.panelEditButtons.AutoScroll = ((bool)(resources.GetObject("panelEditButtons.AutoScroll")));
			this.panelEditButtons.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("panelEditButtons.AutoScrollMargin")));
			this.panelEditButtons.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("panelEditButtons.AutoScrollMinSize")));
			this.panelEditButtons.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelEditButtons.BackgroundImage")));
			this.panelEditButtons.Controls.Add(this.buttonDelete);
			this.panelEditButtons.Controls.Add(this.buttonSave);
			this.panelEditButtons.Controls.Add(this.buttonUndo);
			this.panelEditButtons.Controls.Add(this.buttonNew);
			this.panelEditButtons.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("panelEditButtons.Dock")));
			this.panelEditButtons.Enabled = ((bool)(resources.GetObject("panelEditButtons.Enabled")));
			this.panelEditButtons.Font = ((System.Drawing.Font)(resources.GetObject("panelEditButtons.Font")));
			this.panelEditButtons.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("panelEditButtons.ImeMode")));
			this.panelEditButtons.Location = ((System.Drawing.Point)(resources.GetObject("panelEditButtons.Location")));
			this.panelEditButtons.Name = "panelEditButtons";
			this.panelEditButtons.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("panelEditButtons.RightToLeft")));
			this.panelEditButtons.Size = ((System.Drawing.Size)(resources.GetObject("panelEditButtons.Size")));
			this.panelEditButtons.TabIndex = ((int)(resources.GetObject("panelEditButtons.TabIndex")));
			this.panelEditButtons.Text = resources.GetString("panelEditButtons.Text");
			this.panelEditButtons.Visible = ((bool)(resources.GetObject("panelEditButtons.Visible")));
			// 
			// checkBoxShowDoc
			// 
			this.checkBoxShowDoc.AccessibleDescription = resources.GetString("checkBoxShowDoc.AccessibleDescription");
			this.checkBoxShowDoc.AccessibleName = resources.GetString("checkBoxShowDoc.AccessibleName");
			this.checkBoxShowDoc.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("checkBoxShowDoc.Anchor")));
			this.checkBoxShowDoc.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("checkBoxShowDoc.Appearance")));
			this.checkBoxShowDoc.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBoxShowDoc.BackgroundImage")));
			this.checkBoxShowDoc.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxShowDoc.CheckAlign")));
			this.checkBoxShowDoc.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("checkBoxShowDoc.Dock")));
			this.checkBoxShowDoc.Enabled = ((bool)(resources.GetObject("checkBoxShowDoc.Enabled")));
			this.checkBoxShowDoc.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("checkBoxShowDoc.FlatStyle")));
			this.checkBoxShowDoc.Font = ((System.Drawing.Font)(resources.GetObject("checkBoxShowDoc.Font")));
			this.checkBoxShowDoc.Image = ((System.Drawing.Image)(resources.GetObject("checkBoxShowDoc.Image")));
			this.checkBoxShowDoc.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxShowDoc.ImageAlign")));
			this.checkBoxShowDoc.ImageIndex = ((int)(resources.GetObject("checkBoxShowDoc.ImageIndex")));
			this.checkBoxShowDoc.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("checkBoxShowDoc.ImeMode")));
			this.checkBoxShowDoc.Location = ((System.Drawing.Point)(resources.GetObject("checkBoxShowDoc.Location")));
			this.checkBoxShowDoc.Name = "checkBoxShowDoc";
			this.checkBoxShowDoc.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("checkBoxShowDoc.RightToLeft")));
			this.checkBoxShowDoc.Size = ((System.Drawing.Size)(resources.GetObject("checkBoxShowDoc.Size")));
			this.checkBoxShowDoc.TabIndex = ((int)(resources.GetObject("checkBoxShowDoc.TabIndex")));
			this.checkBoxShowDoc.Text = resources.GetString("checkBoxShowDoc.Text");
			this.checkBoxShowDoc.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxShowDoc.TextAlign")));
			this.checkBoxShowDoc.Visible = ((bool)(resources.GetObject("checkBoxShowDoc.Visible")));
			this.checkBoxShowDoc.CheckedChanged += new System.EventHandler(this.checkBoxShowDoc_CheckedChanged);
			// 
			// timerDelay
			// 
			this.timerDelay.Tick += new System.EventHandler(this.timerDelay_Tick);
			// 
			// FormFolderTree
			// 
			this.AcceptButton = this.buttonOK;
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.CancelButton = this.buttonCancel;
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.checkBoxShowDoc);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.treeViewFolder);
			this.Controls.Add(this.panelEditButtons);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximizeBox = false;
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimizeBox = false;
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "FormFolderTree";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.ShowInTaskbar = false;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.panelEditButtons.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Drag-move and in-place renaming exist only in editable mode; otherwise the edit
			// button panel is hidden.
			if (this.CanEdit)
			{
				treeViewFolder.AllowDragDrop = DragDropEffects.Move;
				treeViewFolder.AllowDrop = true;
				treeViewFolder.LabelEdit = true;
			}
			else
			{
				panelEditButtons.Visible = false;
			}

			// Without ShowDocuments the checkbox is hidden, and the tree and button panel are
			// stretched down to its former bottom edge to take its space.
			if (0 == (formFlags & FormFlags.ShowDocuments))
			{
				int bottom = checkBoxShowDoc.Bottom;

				checkBoxShowDoc.Visible = false;
				treeViewFolder.Height = bottom - treeViewFolder.Top;
				panelEditButtons.Height = bottom - panelEditButtons.Top;
			}

			this.FillFolderTree();
		}

		protected bool FillFolderTree()
		{
			// BeginUpdate and the raised lockNotify are undone in finally, so a failed load still
			// leaves the tree drawing and the handlers active.
			using (BusyClass busy = new BusyClass())
			{
				treeViewFolder.BeginUpdate();

				lockNotify++;

				try
				{
					// Reloading from the DocTree is what discards pending edits when Undo or the
					// save prompt leads here.
					docTree.Load();

					deletedDocNodes = null;

					DocFilter docFilter;

					if (0 != (formFlags & FormFlags.ShowDocuments) && checkBoxShowDoc.Checked)
					{
						docFilter = new DocFilterNodeType(new DocNodeType[] { DocNodeType.FolderContents, DocNodeType.FolderUser, DocNodeType.Doc });
					}
					else
					{
						docFilter = new DocFilterNodeType(new DocNodeType[] { DocNodeType.FolderContents, DocNodeType.FolderUser });
					}

					DocNode selDocNode = null;

					// A non-empty tree means a refill, so the current selection is kept; if
					// documents are now hidden, a selected document falls back to its folder.
					if (treeViewFolder.Nodes.Count > 0)
					{
						// Handle case where user is viewing docs and shows/hides them.

						DocNode selFolderDocNode;

						if (GetSelection(out selDocNode, out selFolderDocNode))
						{
							if (selDocNode.IsDoc && !checkBoxShowDoc.Checked)
							{
								selDocNode = selFolderDocNode;
							}
						}
					}
					else
					{
						// On the first fill a document passed in is replaced by its parent folder.
						selDocNode = this.selDocNode;

						if (null != selDocNode)
						{
							if (selDocNode.IsDoc) selDocNode = selDocNode.Parent;
						}
					}

					// Clearing and rebuilding move the selection, which is why lockNotify is
					// raised; UpdateSelection runs once at the end instead.
					treeViewFolder.Nodes.Clear();

					AddChildNodes(treeViewFolder.Nodes, docTree.Root, docFilter, selDocNode);

					if (0 < treeViewFolder.Nodes.Count)
					{
						treeViewFolder.Nodes[0].Expand();
					}

					TreeNode selTreeNode = treeViewFolder.SelectedNode;

					if (null != selTreeNode)
					{
						selTreeNode.Expand();

						selTreeNode.EnsureVisible();
					}

					this.SetModified(false);

					this.UpdateSelection();
				}
				catch (Exception ex)
				{
					ErrorHandler.ReportError(ex);

					return false;
				}
				finally
				{
					treeViewFolder.EndUpdate();

					lockNotify--;
				}
			}

			return true;
		}

		private void AddChildNodes(TreeNodeCollection nodes, DocNode parentNode, DocFilter filter, DocNode selDocNode)
		{
			foreach (DocNode childDoc in parentNode.GetChildren(filter))
			{
				TreeNode childTreeNode = this.MakeTreeNode(childDoc);

				// Children of the root keep the order GetChildren returns; every deeper level is
				// sorted by SortedInsertNode.
				if (null == parentNode.Parent)
				{
					nodes.Add(childTreeNode);
				}
				else
				{
					SortedInsertNode(nodes, childTreeNode);
				}

				// Selecting during the build is how the wanted DocNode becomes the selected
				// TreeNode; if none matches, nothing is selected.
				if (childDoc == selDocNode)
				{
					treeViewFolder.SelectedNode = childTreeNode;
				}

				this.AddChildNodes(childTreeNode.Nodes, childDoc, filter, selDocNode);
			}
		}

		private TreeNode MakeTreeNode(DocNode docNode)
		{
			int imageIndex = this.GetNodeImage(docNode);

			// Image 1 shows image 0 when selected; every other image is the same selected or not.
			return new TreeNode(docNode.Name, imageIndex, 1 == imageIndex ? 0 : imageIndex) { Tag = docNode };
		}

		private int GetNodeImage(DocNode node)
		{
			switch (node.NodeType)
			{
				case DocNodeType.FolderContents:		return 2;
				case DocNodeType.FolderRecent:			return 3;
				case DocNodeType.FolderAll:				return 4;
				case DocNodeType.FolderFavorites:		return 1;
				case DocNodeType.FolderExternal:		return 1;
				case DocNodeType.FolderSearch:			return 5;
				case DocNodeType.Doc:					return 6;
				case DocNodeType.DocExercise:			return 6;
				case DocNodeType.DocExerciseTemplate:	return 7;
				// FolderUser has no case of its own and lands here.
				default:								return 1;
			}
		}

		/// <summary>
		/// Keeps folders ahead of documents and each group in String.Compare order; a node without
		/// a DocNode tag counts as a folder. A folder stops at the first sibling it sorts before or
		/// at the first document; a document passes all folders and stops before the first greater
		/// document. Example with siblings A, C, B.doc: folder B stops at C, index 1; document A
		/// passes A and C and stops at B.doc, index 2. An equal name goes after the existing one.
		/// </summary>
		private void SortedInsertNode(TreeNodeCollection nodes, TreeNode node)
		{
			DocNode docNode = node.Tag as DocNode;

			bool isDoc = null != docNode ? docNode.IsDoc : false;
			string nodeText = node.Text;
			int nodeCount = nodes.Count;
			int nodeIndex;

			for (nodeIndex = 0; nodeIndex < nodeCount; nodeIndex++)
			{
				TreeNode curNode = nodes[nodeIndex];
				docNode = curNode.Tag as DocNode;

				bool curIsDoc = null != docNode ? docNode.IsDoc : false;

				if (0 > String.Compare(nodeText, curNode.Text))
				{
					if (isDoc)
					{
						if (curIsDoc) break;
					}
					else
					{
						break;
					}
				}
				else
				{
					if (isDoc)
					{
					}
					else
					{
						if (curIsDoc) break;
					}
				}
			}

			nodes.Insert(nodeIndex, node);
		}

		/// <summary>
		/// Top-level nodes have no parent and stay put, matching the unsorted first level. The
		/// selection is captured before Remove and restored after the reinsert, since removing the
		/// node can change it.
		/// </summary>
		private void ResortNode(System.Windows.Forms.TreeNode node)
		{
			TreeNode parentNode = node.Parent;

			if (parentNode != null)
			{
				TreeNode selTreeNode = treeViewFolder.SelectedNode;

				node.Remove();

				SortedInsertNode(parentNode.Nodes, node);

				treeViewFolder.SelectedNode = selTreeNode;
			}
		}

		private bool GetSelection(out DocNode selDocNode, out DocNode folderNode)
		{
			TreeNode selDocTreeNode;
			TreeNode selFolderTreeNode;

			return this.GetSelection(out selDocNode, out folderNode, out selDocTreeNode, out selFolderTreeNode);
		}

		/// <summary>
		/// For a document the folder is its parent tree node; for a folder both outputs are the
		/// same node. Returns false when nothing is selected, the tag is not a DocNode, or a
		/// document has no parent node; outputs assigned before the failure keep their values.
		/// </summary>
		private bool GetSelection(out DocNode selDocNode, out DocNode folderNode, out TreeNode selDocTreeNode, out TreeNode selFolderTreeNode)
		{
			selDocNode = null;
			folderNode = null;
			selFolderTreeNode = null;

			selDocTreeNode = treeViewFolder.SelectedNode;
			if (selDocTreeNode == null) return false;

			selDocNode = selDocTreeNode.Tag as DocNode;
			if (selDocNode == null) return false;

			if (selDocNode.IsDoc)
			{
				selFolderTreeNode = selDocTreeNode.Parent;
				if (selFolderTreeNode == null) return false;

				folderNode = selFolderTreeNode.Tag as DocNode;
				if (folderNode == null) return false;
			}
			else
			{
				folderNode = selDocNode;

				selFolderTreeNode = selDocTreeNode;
			}

			return true;
		}

		/// <summary>
		/// Holds the initial selection until OK replaces it with the chosen folder, or with null
		/// when nothing was selected and SelectFolder is off.
		/// </summary>
		public DocNode SelectedFolder
		{
			get
			{
				return selDocNode;
			}
			
			set
			{
				selDocNode = value;
			}
		}

		private bool CanEdit
		{
			get
			{
				return 0 != (formFlags & FormFlags.Editable);
			}
		}

		private void checkBoxShowDoc_CheckedChanged(object sender, EventArgs e)
		{
			// If the user cancels the save prompt or validation fails, the box is flipped back
			// under lockNotify so the revert does not rerun this handler.
			if (lockNotify == 0)
			{
				if (this.SaveModified())
				{
					this.FillFolderTree();
				}
				else
				{
					lockNotify++;

					checkBoxShowDoc.Checked = !checkBoxShowDoc.Checked;

					lockNotify--;
				}
			}
		}

		private void treeViewFolder_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if (lockNotify == 0)
			{
				this.UpdateSelection();
			}
		}

		private void UpdateSelection()
		{
			DocNode selDocNode;
			DocNode folderNode;

			this.GetSelection(out selDocNode, out folderNode);

			// OK is enabled unless SelectFolder is set and no folder is selected; New needs an
			// editable parent folder; Delete needs a user folder or a document.
			buttonOK.Enabled = 0 == (formFlags & FormFlags.SelectFolder) || null != folderNode;
			buttonNew.Enabled = this.IsEditableParentFolder(folderNode);
			buttonDelete.Enabled = this.CanEditNode(selDocNode);
		}

		private bool IsEditableParentFolder(DocNode parentNode)
		{
			if (null == parentNode || !this.CanEdit) return false;

			return parentNode.IsParentFolder;
		}

		/// <summary>
		/// Only user folders and documents may be renamed, dragged or deleted, and only in editable
		/// mode.
		/// </summary>
		private bool CanEditNode(DocNode docNode)
		{
			if (null == docNode || !this.CanEdit) return false;

			return DocNodeType.FolderUser == docNode.NodeType || docNode.IsDoc;
		}

		private void buttonNew_Click(object sender, EventArgs e)
		{
			if (!this.CanEdit) return;

			DocNode selDocNode;
			DocNode folderNode;
			TreeNode selDocTreeNode;
			TreeNode selFolderTreeNode;

			if (!this.GetSelection(out selDocNode, out folderNode, out selDocTreeNode, out selFolderTreeNode))
				return;

			if (!this.IsEditableParentFolder(folderNode)) return;

			// The default name is made unique among sibling user folders; when a document is
			// selected, the new folder goes into that document's folder.
			string name = ResMgr.GetString("UI_DocNode_NewFolder");

			NameMgr.CheckDupName(ref name, false, GetSubDocNodeNames(selFolderTreeNode, DocNodeType.FolderUser, null), true);

			// The new DocNode has no parent, so IsModifiedNode treats it as changed until Save
			// moves it into place.
			DocNode newDocNode = new DocNodeFolderUser(name);

			TreeNode newTreeNode = this.MakeTreeNode(newDocNode);

			SortedInsertNode(selFolderTreeNode.Nodes, newTreeNode);

			treeViewFolder.SelectedNode = newTreeNode;

			this.SetModified(true);

			newTreeNode.BeginEdit();
		}

		private void buttonDelete_Click(object sender, EventArgs e)
		{
			if (!this.CanEdit) return;

			DocNode selDocNode;
			DocNode folderNode;
			TreeNode selDocTreeNode;
			TreeNode selFolderTreeNode;

			if (!this.GetSelection(out selDocNode, out folderNode, out selDocTreeNode, out selFolderTreeNode))
				return;

			if (!this.CanEditNode(selDocNode)) return;

			string promptMsg;

			// Three prompts: a document, a folder with visible children or, while documents are
			// hidden, any documents below it, and an empty folder.
			if (selDocNode.IsDoc)
			{
				promptMsg = ResMgr.GetString("Messages_DocNode_PromptDeleteDoc", selDocTreeNode.Text);
			}
			else if (0 < selDocTreeNode.Nodes.Count || !this.checkBoxShowDoc.Checked && this.HasDescendantDocuments(selDocNode))
			{
				promptMsg = ResMgr.GetString("Messages_DocNode_PromptDeleteFolder", selDocTreeNode.Text);
			}
			else
			{
				promptMsg = ResMgr.GetString("Messages_DocNode_PromptDeleteEmptyFolder", selDocTreeNode.Text);
			}
		
			if (DialogResult.Yes != MsgBox.Show(promptMsg, MessageBoxButtons.YesNo)) return;

			// A DocNode without a parent was never saved, so removing its tree node is enough;
			// saved nodes are queued for Save.
			if (null != selDocNode.Parent)
			{
				if (null == deletedDocNodes)
				{
					deletedDocNodes = new ArrayList();
				}

				deletedDocNodes.Add(selDocNode);
			}

			selDocTreeNode.Remove();

			this.SetModified(true);
		}

		private bool HasDescendantDocuments(DocNode docNode)
		{
			// Only the first match is requested, so the walk stops once one document is found.
			return docNode.GetDescendants(new DocFilterNodeType(new DocNodeType[] { DocNodeType.Doc })).GetEnumerator().MoveNext();
		}

		private void treeViewFolder_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			if (!this.CanEditNode(e.Node.Tag as DocNode))
			{
				e.CancelEdit = true;
			}
		}

		private void treeViewFolder_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			// A blank label is refused and the node keeps its old text.
			if (null == e.Label || 0 == e.Label.Trim().Length)
			{
				e.CancelEdit = true;
			}
			else
			{
				// Delay the resort so user can change multiple nodes without nodes jumping around.

				delayResortNode = e.Node;

				// During this event the node's Text still holds the old label, so sorting now
				// would place it by its old name; the timer resorts it after the edit is
				// committed.
				timerDelay.Enabled = true;

				this.SetModified(true);
			}
		}

		private void timerDelay_Tick(object sender, EventArgs e)
		{
			// Disabling first makes the timer fire once per rename.
			timerDelay.Enabled = false;

			if (delayResortNode != null)
			{
				ResortNode(delayResortNode);

				delayResortNode = null;
			}
		}

		private void treeViewFolder_BeforeDragNode(object sender, TreeViewCancelEventArgs e)
		{
			if (!this.CanEditNode(e.Node.Tag as DocNode))
			{
				e.Cancel = true;
			}
		}

		private void treeViewFolder_DropNodeValidating(object sender, TreeViewExtDropNodeValidatingEventArgs args)
		{
			// While hovering, a target that is not an editable parent folder reports no drop
			// effect.
			if (!this.ValidateDropNode(args.ParentNode))
			{
				args.Effects = DragDropEffects.None;
			}
		}

		private void treeViewFolder_DropNodeVerifying(object sender, TreeViewExtDropNodeVerifyEventArgs args)
		{
			// The same test at drop time cancels the drop itself.
			if (!this.ValidateDropNode(args.ParentNode))
			{
				args.Cancel = true;
			}
		}

		private bool ValidateDropNode(TreeNode parentNode)
		{
			return null != parentNode && this.IsEditableParentFolder(parentNode.Tag as DocNode);
		}

		private void treeViewFolder_DropInsertedNode(object sender, TreeViewEventArgs e)
		{
			// Only the tree changes here; the DocNode moves when Save runs.
			ResortNode(e.Node);

			this.SetModified(true);
		}

		private bool ValidateTree()
		{
			this.Validate();

			TreeNode selNode = treeViewFolder.SelectedNode;

			// The selected node and its subtree are checked first so an error shows where the user
			// is working; the full pass then skips that subtree.
			if (null != selNode)
			{
				if (!this.ValidateNode(selNode, null)) return false;
			}

			foreach (TreeNode node in treeViewFolder.Nodes)
			{
				if (!this.ValidateNode(node, selNode)) return false;
			}

			return true;
		}

		private bool ValidateNode(TreeNode node, TreeNode skipNode)
		{
			// Returning before the children leaves out the whole subtree under skipNode.
			if (skipNode == node) return true;

			if (!this.ValidateSingleNode(node)) return false;

			foreach (TreeNode childNode in node.Nodes)
			{
				if (!this.ValidateNode(childNode, skipNode)) return false;
			}

			return true;
		}

		private bool ValidateSingleNode(TreeNode node)
		{
			DocNode docNode = node.Tag as DocNode;

			// Read-only node types and unchanged nodes pass without checks.
			if (!this.CanEditNode(docNode)) return true;

			if (!this.IsModifiedNode(node)) return true;

			string name = node.Text.Trim();

			if (0 == name.Length || !NameMgr.IsValidName(name))
			{
				treeViewFolder.SelectedNode = node;

				MsgBox.Show(ResMgr.GetString("Messages_DocNode_InvalidName", name));

				return false;
			}

			TreeNode parentNode = node.Parent;
			if (null == parentNode) return true;

			string curName = name;

			// Compares with siblings of the same node type, leaving this node out. On a clash,
			// name holds the replacement the message offers; Yes relabels the node and restores
			// the earlier selection, No stops the save.
			if (NameMgr.CheckDupName(ref name, false, this.GetSubDocNodeNames(parentNode, docNode.NodeType, node), true))
			{
				TreeNode selTreeNode = treeViewFolder.SelectedNode;

				treeViewFolder.SelectedNode = node;

				string msg = ResMgr.GetString(docNode.IsDoc ? "Messages_DocNode_DocAlreadyExistsRename" : "Messages_DocNode_FolderAlreadyExistsRename", curName, name);

				if (DialogResult.Yes != MsgBox.Show(msg, MessageBoxButtons.YesNo)) return false;

				node.Text = name;

				treeViewFolder.SelectedNode = selTreeNode;
			}

			return true;
		}

		private IEnumerable GetSubDocNodeNames(TreeNode parentNode, DocNodeType nodeType, TreeNode skipNode)
		{
			// Maps each child of parentNode that passes TreeNodeDocNodeTypeFilter to its label,
			// giving the sibling names for duplicate checks.
			return new AdaptedEnumerable(new FilteredEnumerable(parentNode.Nodes, new TreeNodeDocNodeTypeFilter(nodeType, skipNode)), new EnumerationAdapter(EnumerateTreeNodeTextAdapter));
		}

		private static object EnumerateTreeNodeTextAdapter(object treeNode)
		{
			return ((TreeNode)treeNode).Text;
		}

		/// <summary>
		/// Accepts tree nodes whose DocNode has the given type; rejects the skipped node,
		/// non-TreeNode items and nodes without a DocNode.
		/// </summary>
		private class TreeNodeDocNodeTypeFilter : IEnumerationFilter
		{
			public TreeNodeDocNodeTypeFilter(DocNodeType nodeType, TreeNode treeNodeSkip)
			{
				this.nodeType = nodeType;
				this.treeNodeSkip = treeNodeSkip;
			}

			public bool FilterEnumeratedItem(object item)
			{
				TreeNode treeNode = item as TreeNode;

				if (null == treeNode || treeNode == treeNodeSkip) return false;

				DocNode docNode = treeNode.Tag as DocNode;

				if (null == docNode || docNode.NodeType != nodeType) return false;

				return true;
			}

			private DocNodeType nodeType;
			private TreeNode treeNodeSkip;
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			DocNode selDocNode;
			DocNode folderNode;

			// Without a selection the dialog stays open only when SelectFolder is set; otherwise
			// it goes on with a null folder.
			if (!GetSelection(out selDocNode, out folderNode))
			{
				if (0 != (formFlags & FormFlags.SelectFolder)) return;
			}

			// Pending edits are saved first; failed validation keeps the dialog open.
			if (!this.Save()) return;

			this.selDocNode = folderNode;

			DialogResult = DialogResult.OK;
		}

		private void buttonSave_Click(object sender, EventArgs e)
		{
			this.Save();
		}

		private void buttonUndo_Click(object sender, EventArgs e)
		{
			// After confirmation the tree is rebuilt from the DocTree, which also clears the
			// modified state.
			if (modified && DialogResult.Yes == MsgBox.ShowRes("Messages_FolderTree_Undo", MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
			{
				this.FillFolderTree();
			}
		}

		private void SetModified(bool modified)
		{
			// Does nothing in read-only mode, so modified never becomes true there and Save
			// returns at once. TrimEnd strips any trailing stars before one is added, so "Folders"
			// becomes "Folders*" and back without stacking.
			if (this.modified != modified && this.CanEdit)
			{
				this.modified = modified;

				string text = this.Text;

				text = text.TrimEnd(new char[] {'*'});

				if (modified)
				{
					text += '*';
				}

				this.Text = text;

				buttonSave.Enabled = modified;
				buttonUndo.Enabled = modified;
			}
		}

		/// <summary>
		/// Top-level and untagged nodes never count as changed. A node is changed when its DocNode
		/// has no parent (new), its label differs from the DocNode name (renamed), or its tree
		/// parent's DocNode differs from the DocNode's parent (moved): a document under F dragged
		/// under G still has Parent F but sits under G.
		/// </summary>
		private bool IsModifiedNode(TreeNode treeNode)
		{
			DocNode node = treeNode.Tag as DocNode;

			if (null == node) return false;

			TreeNode parentTreeNode = treeNode.Parent;

			if (null == parentTreeNode) return false;

			DocNode parentNode = parentTreeNode.Tag as DocNode;

			if (null == parentNode) return false;

			if (null == node.Parent) return true;

			if (node.Name != treeNode.Text) return true;

			if (node.Parent != parentNode) return true;

			return false;
		}
		
		public bool WasSaved
		{
			get
			{
				return savedChanges;
			}
		}

		private bool SaveModified()
		{
			// Yes goes on only if the save succeeds, No goes on without saving, and Cancel stops.
			if (!modified) return true;

			DialogResult result = MsgBox.ShowRes("Messages_FolderTree_SaveModified", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);

			if (result == DialogResult.Yes)
			{
				return this.Save();
			}
			else if (result == DialogResult.No)
			{
				return true;
			}

			return false;
		}

		private bool Save()
		{
			if (!modified) return true;

			BusyClass.Start();

			try
			{
				if (!this.ValidateTree()) return false;

				BusyClass.BusyRestore();

				// Queued deletions run before renames and moves, and the list is emptied so they
				// are not repeated.
				if (null != deletedDocNodes)
				{
					foreach (DocNode docNode in deletedDocNodes)
					{
						docNode.Delete();
					}

					deletedDocNodes.Clear();
				}

				// SaveNode visits a parent before its children, so a new or moved folder is in
				// place before its children are moved into it.
				foreach (TreeNode node in treeViewFolder.Nodes)
				{
					this.SaveNode(node);
				}

				savedChanges = true;

				this.SetModified(false);
			}
			catch (Exception ex)
			{
				ErrorHandler.ReportError(ex);

				return false;
			}
			finally
			{
				BusyClass.End();
			}

			return true;
		}

		private void SaveNode(TreeNode node)
		{
			this.SaveSingleNode(node);

			foreach (TreeNode childNode in node.Nodes)
			{
				this.SaveNode(childNode);
			}
		}

		private void SaveSingleNode(TreeNode node)
		{
			// IsModifiedNode returning true guarantees a DocNode tag and a tagged tree parent,
			// which the casts below rely on.
			if (!this.IsModifiedNode(node)) return;

			DocNode docNode = (DocNode)node.Tag;

			string name = node.Text;

			docNode.UpdateName(ref name);

			TreeNode parentTreeNode = node.Parent;

			DocNode parentNode = (DocNode)parentTreeNode.Tag;

			// For a new node the DocNode parent is null, so it is always moved into its tree
			// parent here.
			if (docNode.Parent != parentNode)
			{
				docNode.MoveTo(parentNode);
			}
		}
	}
}
