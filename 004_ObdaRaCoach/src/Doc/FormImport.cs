/*
 * Reads documents from a chosen export file into the inherited transfer list and shows them as
 * checkable rows. Rows whose document already exists at the selected target are drawn in blue.
 * Choosing the target folder, renaming a row or using the rename and check-new buttons all run the
 * same existence lookup. On OK, transfer.Documents is narrowed to the checked documents, imported,
 * then restored from documentBackup. The user is then asked whether to open the imported
 * documents, which are exposed through ImportedDocumentsToOpen.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Text;
using System.IO;

using ObteZo;
using ObdaRa.Shared;
using ObdaRa.Shared.Tools;
using ObdaRa.Shared.Tools.ErrorHandling;
using ObdaRa.Shared.Controls;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Utils;
using ObdaRa.Coach.Options;

namespace ObdaRa.Coach.Doc
{
	public class FormImport : FormImportAndExport
	{
		public FormImport()
		{
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Must run after InitializeComponent, because it binds the file browser to
			// ctrl_Filename and ctrl_ButtonChooseFile, which need to exist already.
			PrepareUI();
		}

		#region Controls
			
		private System.Windows.Forms.Label ctrl_labelExistingDocs;
		private ObdaRa.Shared.Controls.ComboBoxTree comboBoxTargetFolder;
		private System.Windows.Forms.Label labelTargetFolder;
		private System.Windows.Forms.ImageList imageListFolder;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button buttonCheckAll;
		private System.Windows.Forms.Button buttonCheckNew;
		private System.Windows.Forms.Button buttonRename;
		private System.Windows.Forms.Button buttonRefresh;
		private System.Windows.Forms.Label labelNoteRename;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.Button buttonChooseFolder;
		
		#endregion Controls

		#region Initializing
		
		/// <summary>
		/// Designer layout loaded from resources. LabelEdit is enabled on the document list so rows
		/// can be renamed, and the handlers for list edits, folder changes and buttons are attached
		/// here.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormImport));
			this.ctrl_labelExistingDocs = new System.Windows.Forms.Label();
			this.comboBoxTargetFolder = new ObdaRa.Shared.Controls.ComboBoxTree();
			this.labelTargetFolder = new System.Windows.Forms.Label();
			this.imageListFolder = new System.Windows.Forms.ImageList(this.components);
			this.buttonCheckAll = new System.Windows.Forms.Button();
			this.buttonCheckNew = new System.Windows.Forms.Button();
			this.buttonRename = new System.Windows.Forms.Button();
			this.buttonRefresh = new System.Windows.Forms.Button();
			this.labelNoteRename = new System.Windows.Forms.Label();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.buttonChooseFolder = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// ctrl_ButtonCancel
			// 
			this.ctrl_ButtonCancel.Name = "ctrl_ButtonCancel";
			this.ctrl_ButtonCancel.TabIndex = ((int)(resources.GetObject("ctrl_ButtonCancel.TabIndex")));
			// 
			// ctrl_listviewDocuments
			// 
			this.ctrl_listviewDocuments.HideSelection = true;
			this.ctrl_listviewDocuments.LabelEdit = true;
			this.ctrl_listviewDocuments.Location = ((System.Drawing.Point)(resources.GetObject("ctrl_listviewDocuments.Location")));
			this.ctrl_listviewDocuments.Name = "ctrl_listviewDocuments";
			this.ctrl_listviewDocuments.Size = ((System.Drawing.Size)(resources.GetObject("ctrl_listviewDocuments.Size")));
			this.ctrl_listviewDocuments.TabIndex = ((int)(resources.GetObject("ctrl_listviewDocuments.TabIndex")));
			this.ctrl_listviewDocuments.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.ctrl_listviewDocuments_AfterLabelEdit);
			this.ctrl_listviewDocuments.BeforeLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.ctrl_listviewDocuments_BeforeLabelEdit);
			// 
			// ctrl_ButtonChooseFile
			// 
			this.ctrl_ButtonChooseFile.Name = "ctrl_ButtonChooseFile";
			// 
			// ctrl_labelComboboxFile
			// 
			this.ctrl_labelComboboxFile.Name = "ctrl_labelComboboxFile";
			this.ctrl_labelComboboxFile.Text = resources.GetString("ctrl_labelComboboxFile.Text");
			// 
			// ctrl_ButtonOk
			// 
			this.ctrl_ButtonOk.Image = ((System.Drawing.Image)(resources.GetObject("ctrl_ButtonOk.Image")));
			this.ctrl_ButtonOk.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ctrl_ButtonOk.ImageAlign")));
			this.ctrl_ButtonOk.Name = "ctrl_ButtonOk";
			this.ctrl_ButtonOk.TabIndex = ((int)(resources.GetObject("ctrl_ButtonOk.TabIndex")));
			this.ctrl_ButtonOk.Text = resources.GetString("ctrl_ButtonOk.Text");
			// 
			// ctrl_Filename
			// 
			this.errorProvider.SetIconAlignment(this.ctrl_Filename, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("ctrl_Filename.IconAlignment"))));
			this.ctrl_Filename.Name = "ctrl_Filename";
			// 
			// ctrl_checkboxShowReferences
			// 
			this.ctrl_checkboxShowReferences.Location = ((System.Drawing.Point)(resources.GetObject("ctrl_checkboxShowReferences.Location")));
			this.ctrl_checkboxShowReferences.Name = "ctrl_checkboxShowReferences";
			this.ctrl_checkboxShowReferences.TabIndex = ((int)(resources.GetObject("ctrl_checkboxShowReferences.TabIndex")));
			this.ctrl_checkboxShowReferences.Visible = ((bool)(resources.GetObject("ctrl_checkboxShowReferences.Visible")));
			// 
			// ctrl_labelExistingDocs
			// 
			this.ctrl_labelExistingDocs.AccessibleDescription = resources.GetString("ctrl_labelExistingDocs.AccessibleDescription");
			this.ctrl_labelExistingDocs.AccessibleName = resources.GetString("ctrl_labelExistingDocs.AccessibleName");
			this.ctrl_labelExistingDocs.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ctrl_labelExistingDocs.Anchor")));
			this.ctrl_labelExistingDocs.AutoSize = ((bool)(resources.GetObject("ctrl_labelExistingDocs.AutoSize")));
			this.ctrl_labelExistingDocs.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ctrl_labelExistingDocs.Dock")));
			this.ctrl_labelExistingDocs.Enabled = ((bool)(resources.GetObject("ctrl_labelExistingDocs.Enabled")));
			this.errorProvider.SetError(this.ctrl_labelExistingDocs, resources.GetString("ctrl_labelExistingDocs.Error"));
			this.ctrl_labelExistingDocs.Font = ((System.Drawing.Font)(resources.GetObject("ctrl_labelExistingDocs.Font")));
			this.ctrl_labelExistingDocs.ForeColor = System.Drawing.Color.Blue;
			this.errorProvider.SetIconAlignment(this.ctrl_labelExistingDocs, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("ctrl_labelExistingDocs.IconAlignment"))));
			this.errorProvider.SetIconPadding(this.ctrl_labelExistingDocs, ((int)(resources.GetObject("ctrl_labelExistingDocs.IconPadding"))));
			this.ctrl_labelExistingDocs.Image = ((System.Drawing.Image)(resources.GetObject("ctrl_labelExistingDocs.Image")));
			this.ctrl_labelExistingDocs.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ctrl_labelExistingDocs.ImageAlign")));
			this.ctrl_labelExistingDocs.ImageIndex = ((int)(resources.GetObject("ctrl_labelExistingDocs.ImageIndex")));
			this.ctrl_labelExistingDocs.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ctrl_labelExistingDocs.ImeMode")));
			this.ctrl_labelExistingDocs.Location = ((System.Drawing.Point)(resources.GetObject("ctrl_labelExistingDocs.Location")));
			this.ctrl_labelExistingDocs.Name = "ctrl_labelExistingDocs";
			this.ctrl_labelExistingDocs.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ctrl_labelExistingDocs.RightToLeft")));
			this.ctrl_labelExistingDocs.Size = ((System.Drawing.Size)(resources.GetObject("ctrl_labelExistingDocs.Size")));
			this.ctrl_labelExistingDocs.TabIndex = ((int)(resources.GetObject("ctrl_labelExistingDocs.TabIndex")));
			this.ctrl_labelExistingDocs.Text = resources.GetString("ctrl_labelExistingDocs.Text");
			this.ctrl_labelExistingDocs.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ctrl_labelExistingDocs.TextAlign")));
			this.toolTip.SetToolTip(this.ctrl_labelExistingDocs, resources.GetString("ctrl_labelExistingDocs.ToolTip"));
			this.ctrl_labelExistingDocs.Visible = ((bool)(resources.GetObject("ctrl_labelExistingDocs.Visible")));
			// 
			// comboBoxTargetFolder
			// 
			this.comboBoxTargetFolder.AccessibleDescription = resources.GetString("comboBoxTargetFolder.AccessibleDescription");
			this.comboBoxTargetFolder.AccessibleName = resources.GetString("comboBoxTargetFolder.AccessibleName");
			this.comboBoxTargetFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("comboBoxTargetFolder.Anchor")));
			this.comboBoxTargetFolder.AutoScroll = ((bool)(resources.GetObject("comboBoxTargetFolder.AutoScroll")));
			this.comboBoxTargetFolder.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("comboBoxTargetFolder.AutoScrollMargin")));
			this.comboBoxTargetFolder.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("comboBoxTargetFolder.AutoScrollMinSize")));
			this.comboBoxTargetFolder.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("comboBoxTargetFolder.BackgroundImage")));
			this.comboBoxTargetFolder.CueBanner = resources.GetString("comboBoxTargetFolder.CueBanner");
			this.comboBoxTargetFolder.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("comboBoxTargetFolder.Dock")));
			this.comboBoxTargetFolder.DropDownHeight = 0;
			this.comboBoxTargetFolder.Enabled = ((bool)(resources.GetObject("comboBoxTargetFolder.Enabled")));
			this.errorProvider.SetError(this.comboBoxTargetFolder, resources.GetString("comboBoxTargetFolder.Error"));
			this.comboBoxTargetFolder.Font = ((System.Drawing.Font)(resources.GetObject("comboBoxTargetFolder.Font")));
			this.errorProvider.SetIconAlignment(this.comboBoxTargetFolder, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("comboBoxTargetFolder.IconAlignment"))));
			this.errorProvider.SetIconPadding(this.comboBoxTargetFolder, ((int)(resources.GetObject("comboBoxTargetFolder.IconPadding"))));
			this.comboBoxTargetFolder.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("comboBoxTargetFolder.ImeMode")));
			this.comboBoxTargetFolder.LabelTextClose = resources.GetString("comboBoxTargetFolder.LabelTextClose");
			this.comboBoxTargetFolder.Location = ((System.Drawing.Point)(resources.GetObject("comboBoxTargetFolder.Location")));
			this.comboBoxTargetFolder.Name = "comboBoxTargetFolder";
			this.comboBoxTargetFolder.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("comboBoxTargetFolder.RightToLeft")));
			this.comboBoxTargetFolder.SettingNameDropDownSize = "TargetFolderDropDownSize";
			this.comboBoxTargetFolder.Size = ((System.Drawing.Size)(resources.GetObject("comboBoxTargetFolder.Size")));
			this.comboBoxTargetFolder.TabIndex = ((int)(resources.GetObject("comboBoxTargetFolder.TabIndex")));
			this.toolTip.SetToolTip(this.comboBoxTargetFolder, resources.GetString("comboBoxTargetFolder.ToolTip"));
			this.comboBoxTargetFolder.Visible = ((bool)(resources.GetObject("comboBoxTargetFolder.Visible")));
			this.comboBoxTargetFolder.SelectionChangeCommitted += new System.EventHandler(this.comboBoxTargetFolder_SelectionChangeCommitted);
			// 
			// labelTargetFolder
			// 
			this.labelTargetFolder.AccessibleDescription = resources.GetString("labelTargetFolder.AccessibleDescription");
			this.labelTargetFolder.AccessibleName = resources.GetString("labelTargetFolder.AccessibleName");
			this.labelTargetFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelTargetFolder.Anchor")));
			this.labelTargetFolder.AutoSize = ((bool)(resources.GetObject("labelTargetFolder.AutoSize")));
			this.labelTargetFolder.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelTargetFolder.Dock")));
			this.labelTargetFolder.Enabled = ((bool)(resources.GetObject("labelTargetFolder.Enabled")));
			this.errorProvider.SetError(this.labelTargetFolder, resources.GetString("labelTargetFolder.Error"));
			this.labelTargetFolder.Font = ((System.Drawing.Font)(resources.GetObject("labelTargetFolder.Font")));
			this.errorProvider.SetIconAlignment(this.labelTargetFolder, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("labelTargetFolder.IconAlignment"))));
			this.errorProvider.SetIconPadding(this.labelTargetFolder, ((int)(resources.GetObject("labelTargetFolder.IconPadding"))));
			this.labelTargetFolder.Image = ((System.Drawing.Image)(resources.GetObject("labelTargetFolder.Image")));
			this.labelTargetFolder.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelTargetFolder.ImageAlign")));
			this.labelTargetFolder.ImageIndex = ((int)(resources.GetObject("labelTargetFolder.ImageIndex")));
			this.labelTargetFolder.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelTargetFolder.ImeMode")));
			this.labelTargetFolder.Location = ((System.Drawing.Point)(resources.GetObject("labelTargetFolder.Location")));
			this.labelTargetFolder.Name = "labelTargetFolder";
			this.labelTargetFolder.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelTargetFolder.RightToLeft")));
			this.labelTargetFolder.Size = ((System.Drawing.Size)(resources.GetObject("labelTargetFolder.Size")));
			this.labelTargetFolder.TabIndex = ((int)(resources.GetObject("labelTargetFolder.TabIndex")));
			this.labelTargetFolder.Text = resources.GetString("labelTargetFolder.Text");
			this.labelTargetFolder.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelTargetFolder.TextAlign")));
			this.toolTip.SetToolTip(this.labelTargetFolder, resources.GetString("labelTargetFolder.ToolTip"));
			this.labelTargetFolder.Visible = ((bool)(resources.GetObject("labelTargetFolder.Visible")));
			// 
			// imageListFolder
			// 
			this.imageListFolder.ImageSize = ((System.Drawing.Size)(resources.GetObject("imageListFolder.ImageSize")));
			this.imageListFolder.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListFolder.ImageStream")));
			this.imageListFolder.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// buttonCheckAll
			// 
			this.buttonCheckAll.AccessibleDescription = resources.GetString("buttonCheckAll.AccessibleDescription");
			this.buttonCheckAll.AccessibleName = resources.GetString("buttonCheckAll.AccessibleName");
			this.buttonCheckAll.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonCheckAll.Anchor")));
			this.buttonCheckAll.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonCheckAll.BackgroundImage")));
			this.buttonCheckAll.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonCheckAll.Dock")));
			this.buttonCheckAll.Enabled = ((bool)(resources.GetObject("buttonCheckAll.Enabled")));
			this.errorProvider.SetError(this.buttonCheckAll, resources.GetString("buttonCheckAll.Error"));
			this.buttonCheckAll.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonCheckAll.FlatStyle")));
			this.buttonCheckAll.Font = ((System.Drawing.Font)(resources.GetObject("buttonCheckAll.Font")));
			this.errorProvider.SetIconAlignment(this.buttonCheckAll, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("buttonCheckAll.IconAlignment"))));
			this.errorProvider.SetIconPadding(this.buttonCheckAll, ((int)(resources.GetObject("buttonCheckAll.IconPadding"))));
			this.buttonCheckAll.Image = ((System.Drawing.Image)(resources.GetObject("buttonCheckAll.Image")));
			this.buttonCheckAll.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonCheckAll.ImageAlign")));
			this.buttonCheckAll.ImageIndex = ((int)(resources.GetObject("buttonCheckAll.ImageIndex")));
			this.buttonCheckAll.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonCheckAll.ImeMode")));
			this.buttonCheckAll.Location = ((System.Drawing.Point)(resources.GetObject("buttonCheckAll.Location")));
			this.buttonCheckAll.Name = "buttonCheckAll";
			this.buttonCheckAll.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonCheckAll.RightToLeft")));
			this.buttonCheckAll.Size = ((System.Drawing.Size)(resources.GetObject("buttonCheckAll.Size")));
			this.buttonCheckAll.TabIndex = ((int)(resources.GetObject("buttonCheckAll.TabIndex")));
			this.buttonCheckAll.Text = resources.GetString("buttonCheckAll.Text");
			this.buttonCheckAll.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonCheckAll.TextAlign")));
			this.toolTip.SetToolTip(this.buttonCheckAll, resources.GetString("buttonCheckAll.ToolTip"));
			this.buttonCheckAll.Visible = ((bool)(resources.GetObject("buttonCheckAll.Visible")));
			this.buttonCheckAll.Click += new System.EventHandler(this.buttonCheckAll_Click);
			// 
			// buttonCheckNew
			// 
			this.buttonCheckNew.AccessibleDescription = resources.GetString("buttonCheckNew.AccessibleDescription");
			this.buttonCheckNew.AccessibleName = resources.GetString("buttonCheckNew.AccessibleName");
			this.buttonCheckNew.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonCheckNew.Anchor")));
			this.buttonCheckNew.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonCheckNew.BackgroundImage")));
			this.buttonCheckNew.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonCheckNew.Dock")));
			this.buttonCheckNew.Enabled = ((bool)(resources.GetObject("buttonCheckNew.Enabled")));
			this.errorProvider.SetError(this.buttonCheckNew, resources.GetString("buttonCheckNew.Error"));
			this.buttonCheckNew.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonCheckNew.FlatStyle")));
			this.buttonCheckNew.Font = ((System.Drawing.Font)(resources.GetObject("buttonCheckNew.Font")));
			this.errorProvider.SetIconAlignment(this.buttonCheckNew, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("buttonCheckNew.IconAlignment"))));
			this.errorProvider.SetIconPadding(this.buttonCheckNew, ((int)(resources.GetObject("buttonCheckNew.IconPadding"))));
			this.buttonCheckNew.Image = ((System.Drawing.Image)(resources.GetObject("buttonCheckNew.Image")));
			this.buttonCheckNew.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonCheckNew.ImageAlign")));
			this.buttonCheckNew.ImageIndex = ((int)(resources.GetObject("buttonCheckNew.ImageIndex")));
			this.buttonCheckNew.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonCheckNew.ImeMode")));
			this.buttonCheckNew.Location = ((System.Drawing.Point)(resources.GetObject("buttonCheckNew.Location")));
			this.buttonCheckNew.Name = "buttonCheckNew";
			this.buttonCheckNew.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonCheckNew.RightToLeft")));
			this.buttonCheckNew.Size = ((System.Drawing.Size)(resources.GetObject("buttonCheckNew.Size")));
			this.buttonCheckNew.TabIndex = ((int)(resources.GetObject("buttonCheckNew.TabIndex")));
			this.buttonCheckNew.Text = resources.GetString("buttonCheckNew.Text");
			this.buttonCheckNew.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonCheckNew.TextAlign")));
			this.toolTip.SetToolTip(this.buttonCheckNew, resources.GetString("buttonCheckNew.ToolTip"));
			this.buttonCheckNew.Visible = ((bool)(resources.GetObject("buttonCheckNew.Visible")));
			this.buttonCheckNew.Click += new System.EventHandler(this.buttonCheckNew_Click);
			// 
			// buttonRename
			// 
			this.buttonRename.AccessibleDescription = resources.GetString("buttonRename.AccessibleDescription");
			this.buttonRename.AccessibleName = resources.GetString("buttonRename.AccessibleName");
			this.buttonRename.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonRename.Anchor")));
			this.buttonRename.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonRename.BackgroundImage")));
			this.buttonRename.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonRename.Dock")));
			this.buttonRename.Enabled = ((bool)(resources.GetObject("buttonRename.Enabled")));
			this.errorProvider.SetError(this.buttonRename, resources.GetString("buttonRename.Error"));
			this.buttonRename.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonRename.FlatStyle")));
			this.buttonRename.Font = ((System.Drawing.Font)(resources.GetObject("buttonRename.Font")));
			this.errorProvider.SetIconAlignment(this.buttonRename, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("buttonRename.IconAlignment"))));
			this.errorProvider.SetIconPadding(this.buttonRename, ((int)(resources.GetObject("buttonRename.IconPadding"))));
			this.buttonRename.Image = ((System.Drawing.Image)(resources.GetObject("buttonRename.Image")));
			this.buttonRename.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonRename.ImageAlign")));
			this.buttonRename.ImageIndex = ((int)(resources.GetObject("buttonRename.ImageIndex")));
			this.buttonRename.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonRename.ImeMode")));
			this.buttonRename.Location = ((System.Drawing.Point)(resources.GetObject("buttonRename.Location")));
			this.buttonRename.Name = "buttonRename";
			this.buttonRename.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonRename.RightToLeft")));
			this.buttonRename.Size = ((System.Drawing.Size)(resources.GetObject("buttonRename.Size")));
			this.buttonRename.TabIndex = ((int)(resources.GetObject("buttonRename.TabIndex")));
			this.buttonRename.Text = resources.GetString("buttonRename.Text");
			this.buttonRename.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonRename.TextAlign")));
			this.toolTip.SetToolTip(this.buttonRename, resources.GetString("buttonRename.ToolTip"));
			this.buttonRename.Visible = ((bool)(resources.GetObject("buttonRename.Visible")));
			this.buttonRename.Click += new System.EventHandler(this.buttonRename_Click);
			// 
			// buttonRefresh
			// 
			this.buttonRefresh.AccessibleDescription = resources.GetString("buttonRefresh.AccessibleDescription");
			this.buttonRefresh.AccessibleName = resources.GetString("buttonRefresh.AccessibleName");
			this.buttonRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonRefresh.Anchor")));
			this.buttonRefresh.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonRefresh.BackgroundImage")));
			this.buttonRefresh.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonRefresh.Dock")));
			this.buttonRefresh.Enabled = ((bool)(resources.GetObject("buttonRefresh.Enabled")));
			this.errorProvider.SetError(this.buttonRefresh, resources.GetString("buttonRefresh.Error"));
			this.buttonRefresh.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonRefresh.FlatStyle")));
			this.buttonRefresh.Font = ((System.Drawing.Font)(resources.GetObject("buttonRefresh.Font")));
			this.errorProvider.SetIconAlignment(this.buttonRefresh, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("buttonRefresh.IconAlignment"))));
			this.errorProvider.SetIconPadding(this.buttonRefresh, ((int)(resources.GetObject("buttonRefresh.IconPadding"))));
			this.buttonRefresh.Image = ((System.Drawing.Image)(resources.GetObject("buttonRefresh.Image")));
			this.buttonRefresh.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonRefresh.ImageAlign")));
			this.buttonRefresh.ImageIndex = ((int)(resources.GetObject("buttonRefresh.ImageIndex")));
			this.buttonRefresh.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonRefresh.ImeMode")));
			this.buttonRefresh.Location = ((System.Drawing.Point)(resources.GetObject("buttonRefresh.Location")));
			this.buttonRefresh.Name = "buttonRefresh";
			this.buttonRefresh.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonRefresh.RightToLeft")));
			this.buttonRefresh.Size = ((System.Drawing.Size)(resources.GetObject("buttonRefresh.Size")));
			this.buttonRefresh.TabIndex = ((int)(resources.GetObject("buttonRefresh.TabIndex")));
			this.buttonRefresh.Text = resources.GetString("buttonRefresh.Text");
			this.buttonRefresh.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonRefresh.TextAlign")));
			this.toolTip.SetToolTip(this.buttonRefresh, resources.GetString("buttonRefresh.ToolTip"));
			this.buttonRefresh.Visible = ((bool)(resources.GetObject("buttonRefresh.Visible")));
			this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
			// 
			// labelNoteRename
			// 
			this.labelNoteRename.AccessibleDescription = resources.GetString("labelNoteRename.AccessibleDescription");
			this.labelNoteRename.AccessibleName = resources.GetString("labelNoteRename.AccessibleName");
			this.labelNoteRename.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelNoteRename.Anchor")));
			this.labelNoteRename.AutoSize = ((bool)(resources.GetObject("labelNoteRename.AutoSize")));
			this.labelNoteRename.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelNoteRename.Dock")));
			this.labelNoteRename.Enabled = ((bool)(resources.GetObject("labelNoteRename.Enabled")));
			this.errorProvider.SetError(this.labelNoteRename, resources.GetString("labelNoteRename.Error"));
			this.labelNoteRename.Font = ((System.Drawing.Font)(resources.GetObject("labelNoteRename.Font")));
			this.errorProvider.SetIconAlignment(this.labelNoteRename, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("labelNoteRename.IconAlignment"))));
			this.errorProvider.SetIconPadding(this.labelNoteRename, ((int)(resources.GetObject("labelNoteRename.IconPadding"))));
			this.labelNoteRename.Image = ((System.Drawing.Image)(resources.GetObject("labelNoteRename.Image")));
			this.labelNoteRename.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelNoteRename.ImageAlign")));
			this.labelNoteRename.ImageIndex = ((int)(resources.GetObject("labelNoteRename.ImageIndex")));
			this.labelNoteRename.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelNoteRename.ImeMode")));
			this.labelNoteRename.Location = ((System.Drawing.Point)(resources.GetObject("labelNoteRename.Location")));
			this.labelNoteRename.Name = "labelNoteRename";
			this.labelNoteRename.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelNoteRename.RightToLeft")));
			this.labelNoteRename.Size = ((System.Drawing.Size)(resources.GetObject("labelNoteRename.Size")));
			this.labelNoteRename.TabIndex = ((int)(resources.GetObject("labelNoteRename.TabIndex")));
			this.labelNoteRename.Text = resources.GetString("labelNoteRename.Text");
			this.labelNoteRename.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelNoteRename.TextAlign")));
			this.toolTip.SetToolTip(this.labelNoteRename, resources.GetString("labelNoteRename.ToolTip"));
			this.labelNoteRename.Visible = ((bool)(resources.GetObject("labelNoteRename.Visible")));
			// 
			// buttonChooseFolder
			// 
			this.buttonChooseFolder.AccessibleDescription = resources.GetString("buttonChooseFolder.AccessibleDescription");
			this.buttonChooseFolder.AccessibleName = resources.GetString("buttonChooseFolder.AccessibleName");
			this.buttonChooseFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonChooseFolder.Anchor")));
			this.buttonChooseFolder.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonChooseFolder.BackgroundImage")));
			this.buttonChooseFolder.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonChooseFolder.Dock")));
			this.buttonChooseFolder.Enabled = ((bool)(resources.GetObject("buttonChooseFolder.Enabled")));
			this.errorProvider.SetError(this.buttonChooseFolder, resources.GetString("buttonChooseFolder.Error"));
			this.buttonChooseFolder.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonChooseFolder.FlatStyle")));
			this.buttonChooseFolder.Font = ((System.Drawing.Font)(resources.GetObject("buttonChooseFolder.Font")));
			this.errorProvider.SetIconAlignment(this.buttonChooseFolder, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("buttonChooseFolder.IconAlignment"))));
			this.errorProvider.SetIconPadding(this.buttonChooseFolder, ((int)(resources.GetObject("buttonChooseFolder.IconPadding"))));
			this.buttonChooseFolder.Image = ((System.Drawing.Image)(resources.GetObject("buttonChooseFolder.Image")));
			this.buttonChooseFolder.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonChooseFolder.ImageAlign")));
			this.buttonChooseFolder.ImageIndex = ((int)(resources.GetObject("buttonChooseFolder.ImageIndex")));
			this.buttonChooseFolder.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonChooseFolder.ImeMode")));
			this.buttonChooseFolder.Location = ((System.Drawing.Point)(resources.GetObject("buttonChooseFolder.Location")));
			this.buttonChooseFolder.Name = "buttonChooseFolder";
			this.buttonChooseFolder.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonChooseFolder.RightToLeft")));
			this.buttonChooseFolder.Size = ((System.Drawing.Size)(resources.GetObject("buttonChooseFolder.Size")));
			this.buttonChooseFolder.TabIndex = ((int)(resources.GetObject("buttonChooseFolder.TabIndex")));
			this.buttonChooseFolder.Text = resources.GetString("buttonChooseFolder.Text");
			this.buttonChooseFolder.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonChooseFolder.TextAlign")));
			this.toolTip.SetToolTip(this.buttonChooseFolder, resources.GetString("buttonChooseFolder.ToolTip"));
			this.buttonChooseFolder.Visible = ((bool)(resources.GetObject("buttonChooseFolder.Visible")));
			this.buttonChooseFolder.Click += new System.EventHandler(this.buttonChooseFolder_Click);
			// 
			// FormImport
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.buttonChooseFolder);
			this.Controls.Add(this.labelNoteRename);
			this.Controls.Add(this.buttonCheckAll);
			this.Controls.Add(this.labelTargetFolder);
			this.Controls.Add(this.comboBoxTargetFolder);
			this.Controls.Add(this.ctrl_labelExistingDocs);
			this.Controls.Add(this.buttonCheckNew);
			this.Controls.Add(this.buttonRename);
			this.Controls.Add(this.buttonRefresh);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "FormImport";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.Controls.SetChildIndex(this.buttonRefresh, 0);
			this.Controls.SetChildIndex(this.buttonRename, 0);
			this.Controls.SetChildIndex(this.buttonCheckNew, 0);
			this.Controls.SetChildIndex(this.ctrl_labelExistingDocs, 0);
			this.Controls.SetChildIndex(this.comboBoxTargetFolder, 0);
			this.Controls.SetChildIndex(this.labelTargetFolder, 0);
			this.Controls.SetChildIndex(this.buttonCheckAll, 0);
			this.Controls.SetChildIndex(this.labelNoteRename, 0);
			this.Controls.SetChildIndex(this.ctrl_labelComboboxFile, 0);
			this.Controls.SetChildIndex(this.ctrl_ButtonOk, 0);
			this.Controls.SetChildIndex(this.ctrl_ButtonCancel, 0);
			this.Controls.SetChildIndex(this.ctrl_ButtonChooseFile, 0);
			this.Controls.SetChildIndex(this.ctrl_listviewDocuments, 0);
			this.Controls.SetChildIndex(this.ctrl_Filename, 0);
			this.Controls.SetChildIndex(this.ctrl_checkboxShowReferences, 0);
			this.Controls.SetChildIndex(this.buttonChooseFolder, 0);
			this.ResumeLayout(false);
		}
		#endregion
		
		#region Updating

		protected override void UpdateUI()
		{
			ListView listview = ctrl_listviewDocuments;
			UpdateButtonImport(listview);			
		}
		
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			comboBoxTargetFolder.Settings = CoachOpt.GetSettings(CoachOpt.Layout);
			comboBoxTargetFolder.AddVerb(ResMgr.GetString("UI_FolderTreeCombo_VerbEditFolders"), new EventHandler(buttonChooseFolder_Click));
			FillTargetFolders();
			
			// The form is shown before the browse button is clicked, so the file dialog opens over
			// a visible dialog as soon as it loads.
			this.Show();

			ctrl_ButtonChooseFile.PerformClick();
		}

		/// <summary>
		/// Rebuilds the folder tree while keeping the current selection, matched by its DocNode
		/// tag. On the very first fill nothing is selected yet, so the MRU import folder is used
		/// instead. If neither resolves, the untagged default entry at index 0 is selected.
		/// </summary>
		private void FillTargetFolders()
		{
			comboBoxTargetFolder.BeginUpdate();

			DocNode prevTarget = null;
			TreeNode prevTargetNode = comboBoxTargetFolder.SelectedNode;
			if (prevTargetNode != null)
			{
				prevTarget = prevTargetNode.Tag as DocNode;
			}

			comboBoxTargetFolder.Clear();

			TreeViewExt treeview = comboBoxTargetFolder.TreeView;
			treeview.ImageList = imageListFolder;
			
			// Sorting is on only while the folder tree is added, so the default entry inserted
			// next stays first instead of being sorted in.
			treeview.Sorted = true;
			TreeNode rootTreeNode = AddFolderNode(treeview.Nodes, DocTree.Tree.FolderContents);
			rootTreeNode.Expand();
			treeview.Sorted = false;

			TreeNode dirTreeNode = new TreeNode(ResMgr.GetString("UI_FormImport_DefaultFolder"), 2, 2);
			treeview.Nodes.Insert(0, dirTreeNode);

			// A previous selection that was the default entry has no DocNode tag, or may have left
			// the tree, so either case falls through to the default entry below.
			if (prevTargetNode != null)
			{
				prevTargetNode = null;
				if (prevTarget != null)
				{
					prevTargetNode = treeview.FindTaggedNode(prevTarget);
				}
			}
			else
			{
				prevTargetNode = GetMRUTargetFolderNode();
			}

			if (prevTargetNode == null)
			{
				prevTargetNode = dirTreeNode;
			}

			prevTargetNode.Expand();
			comboBoxTargetFolder.SelectedNode = prevTargetNode;

			comboBoxTargetFolder.EndUpdate();
		}

		/// <summary>
		/// Adds the folder depth-first with all its child folders and returns the folder's own
		/// node.
		/// </summary>
		private TreeNode AddFolderNode(TreeNodeCollection nodes, DocNode folder)
		{
			TreeNode node = MakeFolderNode(folder); 
			nodes.Add(node);

			foreach (DocNode childFolder in folder.ChildFolders)
			{
				AddFolderNode(node.Nodes, childFolder);
			}
			return node;
		}

		private TreeNode MakeFolderNode(DocNode folder)
		{
			// Image indexes 0 and 1 are for folders when unselected and selected; the default
			// entry uses 2 for both.
			return new TreeNode(folder.Name, 0, 1)
			{
				Tag = folder
			};
		}

		private TreeNode GetMRUTargetFolderNode()
		{
			TreeNode node = null;
			// Returns null when the stored MRU id matches no folder, and the caller then falls
			// back to the default entry.
			DocNode dir = DocTree.Tree.FindMRUNode(CoachOpt.MRU.ImportFolder);
			if (dir != null)
			{
				node = comboBoxTargetFolder.TreeView.FindTaggedNode(dir);
			}
			return node;
		}

		/// <summary>
		/// Null means either the default entry or no selection. FindExistingDocument then searches
		/// the whole tree by path instead of one folder.
		/// </summary>
		private DocNode TargetFolder
		{
			get
			{
				TreeNode node = comboBoxTargetFolder.SelectedNode;
				if (node != null)
				{
					return node.Tag as DocNode;
				}
				else
				{
					return null;
				}
			}
			set
			{
				TreeNode node = null;
				if (value != null)
				{
					node = comboBoxTargetFolder.TreeView.FindTaggedNode(value);
				}
				// A null or unknown folder selects the first root node, which after
				// FillTargetFolders is the default entry.
				if ((node == null) && (comboBoxTargetFolder.TreeView.Nodes.Count > 0))
				{
					node = comboBoxTargetFolder.TreeView.Nodes[0];
				}
				comboBoxTargetFolder.SelectedNode = node;
			}
		}

		private void comboBoxTargetFolder_SelectionChangeCommitted(object sender, EventArgs e)
		{
			UpdateExistingDocuments();
		}

		private void buttonChooseFolder_Click(object sender, EventArgs e)
		{
			// Closes the drop-down before the modal dialog opens.
			comboBoxTargetFolder.CloseUp(false);

			using (FormFolderTree dlg = new FormFolderTree(DocTree.Tree, TargetFolder, FormFolderTree.FormFlags.Editable | FormFolderTree.FormFlags.SelectFolder | FormFolderTree.FormFlags.ShowDocuments))
			{
				DialogResult result = dlg.ShowDialog(this);
				// The tree is refilled whenever folders were saved, even if the dialog was
				// cancelled, so the combo matches the edited folders.
				if (dlg.WasSaved)
				{
					FillTargetFolders();
				}
				if (result == DialogResult.OK)
				{
					TargetFolder = dlg.SelectedFolder;
					UpdateExistingDocuments();
				}
			}
		}
		
		#endregion Updating

		#region Documents

		/// <summary>
		/// Holds the full import list only between BeforeImport and AfterImport, while
		/// transfer.Documents is narrowed to the checked documents; it is null otherwise.
		/// </summary>
		private ArrayList documentBackup = null;
		/// <summary>
		/// Stays null unless the user answers Yes to the open prompt. Otherwise it holds up to 20
		/// documents from the tree, not from the import file.
		/// </summary>
		private ArrayList importedDocsForOpen = null;
		
		public IList ImportedDocumentsToOpen => importedDocsForOpen;

		protected override void BeforeAddDocNodes()
		{
			base.BeforeAddDocNodes();

			// Reset before rows are created; OnCreatedDocNodeItem turns both back on as soon as
			// any created row already exists.
			ctrl_labelExistingDocs.Visible = false;
			buttonRename.Enabled = false;
		}

		protected override void OnCreatedDocNodeItem(DocNode doc,
			ListViewItem item)
		{
			base.OnCreatedDocNodeItem(doc, item);

			if (ExistsDocument(doc))
			{
				item.ForeColor = Color.Blue;
				ctrl_labelExistingDocs.Visible = true;
				buttonRename.Enabled = true;
			}
		}

		/// <summary>
		/// Returns the import-side nodes that collide. GetExistingDocuments below returns the
		/// matching nodes found in the tree, stopping at maxCount.
		/// </summary>
		private ArrayList GetDocumentsThatExist(IEnumerable docs)
		{
			ArrayList existingDocs = new ArrayList();
			foreach (object docObj in docs)
			{
				if (docObj is DocNode doc)
				{
					if (ExistsDocument(doc))
					{
						existingDocs.Add(docObj);
					}
				}
			}
			return existingDocs;
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults")]
		private ArrayList GetExistingDocuments(IEnumerable docs, int maxCount)
		{
			ArrayList existingDocs = new ArrayList();
			foreach (object docObj in docs)
			{
				if (docObj is DocNode doc)
				{
					var existsDoc = FindExistingDocument(doc);
					if (existsDoc != null)
					{
						existingDocs.Add(existsDoc);
						if (existingDocs.Count == maxCount)
						{
							break;
						}
					}
				}
			}
			return existingDocs;
		}

		private bool ExistsDocument(DocNode node)
		{
			return (FindExistingDocument(node) != null);
		}

		private DocNode FindExistingDocument(DocNode node)
		{
			// With a target folder, a match is a document of the same type and name directly in
			// it. With the default entry, the import node's path is looked up from the tree root.
			DocNode targetFolder = TargetFolder;
			if (targetFolder != null)
			{
				return targetFolder.FindDocByName(node.NodeType, node.Name);
			}
			else
			{
				return DocTree.Tree.FolderContents.FindNodeByPath(node); 
			}
		}

		/// <summary>
		/// Recolours every document row and re-derives the label and rename button, because a new
		/// target or a new name can change which rows collide.
		/// </summary>
		private void UpdateExistingDocuments()
		{
			using (new BusyClass())
			{
				bool foundAny = false;
				foreach (ListViewItem item in ctrl_listviewDocuments.Items)
				{
					if (item.Tag is TagState transTag)
					{
						if (transTag.IsDoc)
						{
							var exists = ExistsDocument(transTag.Doc);
							item.ForeColor = exists ? Color.Blue : SystemColors.WindowText;
							if (exists)
							{
								foundAny = true;
							}
						}
					}
				}
				ctrl_labelExistingDocs.Visible = foundAny;
				buttonRename.Enabled = foundAny;
			}
		}

		#endregion Documents
		
		#region Button/List Events
		
		private void buttonRefresh_Click(object sender, EventArgs e)
		{
			FillImportDocList();
		}

		private void buttonCheckAll_Click(object sender, EventArgs e)
		{
			transfer.SetCheckStateForAll(true);
			UpdateListView();
		}

		private void buttonCheckNew_Click(object sender, EventArgs e)
		{
			// Checks only the documents not found at the target and unchecks the others. The files
			// of a new document are checked too, while files of an existing document keep their
			// state.
			using (new BusyClass())
			{
				foreach (ListViewItem item in ctrl_listviewDocuments.Items)
				{
					if (item.Tag is TagState transTag)
					{
						if (transTag.IsDoc)
						{
							var exists = ExistsDocument(transTag.Doc);
							transfer.SetCheckStateForDoc(transTag.Doc, !exists);
							if (!exists)
							{
								transfer.SetCheckStateForFilesOfDoc(transTag.Doc, !exists);
							}
						}
					}
				}
				UpdateListView();
			}
		}

		private void ctrl_listviewDocuments_BeforeLabelEdit(object sender, LabelEditEventArgs e)
		{
			// Only document rows can be renamed; any other row cancels the edit before it starts.
			if (!(ctrl_listviewDocuments.Items[e.Item].Tag is TagState transTag && transTag.IsDoc))
			{
				e.CancelEdit = true;
			}
		}

		private void ctrl_listviewDocuments_AfterLabelEdit(object sender, LabelEditEventArgs e)
		{
			if (!(ctrl_listviewDocuments.Items[e.Item].Tag is TagState transTag && transTag.IsDoc))
			{
				e.CancelEdit = true;
				return;
			}

			// e.Label is null when the text was not changed. That case, like a blank or invalid
			// name, cancels the edit so the row keeps its old text. A new name is written to the
			// import node and existence is re-checked, since matching is by name.
			if (e.Label is string trimmedLabel)
			{
				trimmedLabel = trimmedLabel.Trim();
				if ((trimmedLabel.Length > 0) && NameMgr.IsValidName(trimmedLabel))
				{
					if (trimmedLabel != transTag.Doc.Name)
					{
						transTag.Doc.SetInfo(DocNodeInfo.Name, trimmedLabel);
						UpdateExistingDocuments();
					}
					return;
				}
			}
			e.CancelEdit = true;
		}

		/// <summary>
		/// For each checked row that collides, the folder to test against is the target folder, or
		/// the existing document's own parent under the default entry. The existing name is passed
		/// by ref to NameMgr.CheckDupName against that folder's documents. When it returns true,
		/// the returned name goes to both the import node and the row text.
		/// </summary>
		private void AutoRenameCheckedDoc()
		{
			DocNode targetFolder = TargetFolder;
			using (new BusyClass())
			{
				bool renamed = false;
				foreach (ListViewItem item in ctrl_listviewDocuments.Items)
				{
					if (item.Checked)
					{
						if (item.Tag is TagState transTag && transTag.IsDoc)
						{
							var existsDoc = FindExistingDocument(transTag.Doc);
							if (existsDoc != null)
							{
								var folder = targetFolder ?? existsDoc.Parent;
								if (folder != null)
								{
									var newName = existsDoc.Name;
									if (NameMgr.CheckDupName(ref newName, false, folder.ChildDocuments, true))
									{
										renamed = true;
										transTag.Doc.SetInfo(DocNodeInfo.Name, newName);
										item.Text = newName;
									}
								}
							}
						}
					}
				}
				if (renamed)
				{
					UpdateExistingDocuments();
				}
			}
		}

		private void buttonRename_Click(object sender, EventArgs e)
		{
			AutoRenameCheckedDoc();
		}
		
		#endregion Button/List Events
		
		#region Import

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		protected override void OnActionButtonOk_Click(object sender, EventArgs e)
		{
			// The busy object is disposed in finally instead of a using block, so the open prompt
			// below runs after it is gone.
			BusyClass busy = new BusyClass();
			string message = null;
			ArrayList docs = null;
			try
			{
				if (BeforeImport() == false)
				{
					return;
				}
				BusyClass.BusyRestore();
				
				string filename = Filename;
				DocNode dir = TargetFolder;
				// A null dir means the default entry. The MRU is then stored as an empty string,
				// which brings back the default entry on the next open.
				if (transfer.Import(filename, dir) == false)
				{
					return;
				}
				CoachOpt.Paths.ExportPath = Path.GetDirectoryName(filename);
				CoachOpt.MRU.ImportFolder = dir != null ? dir.MRUId : string.Empty;

				// transfer.Documents still holds only the checked list here, since AfterImport
				// runs later in finally. At most 20 tree documents are collected, and the prompt
				// text notes the limit when more than 20 were imported.
				docs = GetExistingDocuments(transfer.Documents, 20);
				message = FormatMessageDocList("Messages_FormExport_SuccessImportDoc", transfer.Documents);
				string openMessage;
				if (transfer.Documents.Count > 20)
				{
					openMessage = ResMgr.GetString("Messages_FormExport_OpenImportDocLimited", 20);
				}
				else
				{
					openMessage = ResMgr.GetString("Messages_FormExport_OpenImportDoc");
				}
				message += "\n\n" + openMessage;

				AppData.MainForm.UpdateSymbolToolbars();
			}
			catch (Exception ex)
			{
				ErrorHandler.ReportError(ex);
				return;
			}
			finally
			{
				// Runs on every exit, including a cancel in BeforeImport or an exception, so the
				// dialog's list is always restored.
				AfterImport();
				busy.Dispose();
			}
			bool openDocs = (MsgBox.Show(message, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes);
			// Setting DialogResult closes the modal dialog whichever answer is given; only Yes
			// fills ImportedDocumentsToOpen.
			DialogResult = DialogResult.OK;
			if (openDocs)
			{
				importedDocsForOpen = docs;
			}
		}

		private void AfterImport()
		{
			if (documentBackup != null)
			{
				transfer.Documents.Clear();
				transfer.Documents.AddRange(documentBackup);
				documentBackup = null;
			}
		}

		/// <summary>
		/// Returns false to abort. Cancel stops the import, Yes keeps every checked document, and
		/// No drops the colliding ones. For example, with A, B and C checked and A and C existing,
		/// No leaves only B. The loop runs backwards so RemoveAt does not shift indexes it has yet
		/// to visit.
		/// </summary>
		private bool BeforeImport()
		{
			ArrayList checkedDocs = RemoveNonSelectedDocs(transfer.Documents);

			ArrayList existingDocs = GetDocumentsThatExist(checkedDocs);
			if (existingDocs.Count > 0)
			{
				string message = FormatMessageDocList("Messages_FormImport_AskOverwriteDocs", existingDocs);
				DialogResult result = MsgBox.Show(message, MessageBoxButtons.YesNoCancel);
				if (result == DialogResult.Cancel)
				{
					return false;
				}
				if (result == DialogResult.No)
				{
					// do not replace existing documents. remove these items from import list
					for (int i = checkedDocs.Count - 1; i >= 0; i--)
					{
						DocNode doc = checkedDocs[i] as DocNode;
						if ((doc != null) && existingDocs.Contains(doc))
						{
							checkedDocs.RemoveAt(i);
						}
					}
					if (checkedDocs.Count == 0)
					{
						return false;
					}
				}
			}

			// The full list is backed up before the swap so that AfterImport can restore it.
			documentBackup = new ArrayList(transfer.Documents);
			transfer.Documents.Clear();
			transfer.Documents.AddRange(checkedDocs);

			return true;
		}

		/// <summary>
		/// Makes two passes over at most 20 documents. The column width is the longest name plus 8;
		/// a longest name of 12 gives "{0,-20}". Further entries collapse into a "..." line, and a
		/// non-empty folder path is appended after a tab.
		/// </summary>
		private string FormatMessageDocList(string resName, IEnumerable docs)
		{
			// maximum length of document names
			int maxNameLength = 0;
			int count = 0;
			foreach (DocNode doc in docs)
			{
				if (++count > 20)
				{
					break;
				}
				string name = doc.Name;
				if (name.Length > maxNameLength)
				{
					maxNameLength = name.Length;
				}
			}
			maxNameLength += 8;

			string alFmt = "{0,-" + maxNameLength.ToString() + "}";
			string pathFmt = ResMgr.GetString("UI_FormImport_DocFolderPath");
			StringBuilder sb = new StringBuilder();
			count = 0;
			foreach (DocNode doc in docs)
			{
				if (count > 0)
				{
					sb.Append(Environment.NewLine);
				}
				if (++count > 20)
				{
					sb.Append("...");
					break;
				}
				sb.AppendFormat(alFmt, doc.Name);
				string docFolderPath = doc.GetInfoString(DocNodeInfo.DocFolderPath);
				if ((docFolderPath != null) && (docFolderPath.Length > 0))
				{
					sb.Append('\t').Append(string.Format(pathFmt, docFolderPath));
				}
			}
			return ResMgr.GetString(resName, sb.ToString());
		}
		
		private ArrayList RemoveNonSelectedDocs(IList importedDocs)
		{
			return DocTransferData.FindSelectedDocsWithParents(base.RemoveNonSelectedDocs(new ArrayList(importedDocs)));
		}
		
		#endregion Import
		
		#region Filename
		
		protected override void OnActionFilename_TextChanged(object sender, EventArgs e)
		{
			FillImportDocList();
		}
		
		/// <summary>
		/// The dialog accepts only existing files, offers three resource-defined filters and starts
		/// in the last export path.
		/// </summary>
		protected override void PrepareUI()
		{
			ctrl_fileBrowserExtender = new OpenFileBrowserExtenderProvider();
			ctrl_fileBrowserExtender.SetBrowseButton(ctrl_Filename, ctrl_ButtonChooseFile);
			
			FileDialog dlg = ctrl_fileBrowserExtender.FileDialog;
			dlg.CheckPathExists = true;
			dlg.CheckFileExists = true;
			dlg.ValidateNames = true;
			dlg.Filter = ResMgr.GetString("UI_Filter_CAExportFiles")
				+ "|" + ResMgr.GetString("UI_Filter_PackedExportFiles")
				+ "|" + ResMgr.GetString("UI_Filter_ExportFiles");
			dlg.InitialDirectory = CoachOpt.Paths.ExportPath;
		}
		
		private void FillImportDocList()
		{
			using (new BusyClass())
			{
				// Cleared first, so a missing or unreadable file leaves an empty list and a
				// disabled OK button.
				transfer.Clear();

				string filename = Filename;
				if (File.Exists(filename))
				{
					DocDSXml dsXml = DocTransferData.ReadImportDoc(filename);
					if (dsXml != null)
					{
						DocNodeFolderExtDS folderDS = new DocNodeFolderExtDS(dsXml);
						IEnumerable docs = folderDS.DescendantDocuments;
						transfer.AddDocNodes(docs);
					}
				}
				UpdateListView();

				UpdateUI();
			}
		}

		private void UpdateButtonImport(ListView listview)
		{
			// OK needs at least one checked document and a non-empty file name; an empty name also
			// shows the error marker on the filename box.
			int checkedCount = transfer.CountCheckedDocuments();
			bool enable = (checkedCount > 0);

			bool validFile = (ctrl_Filename.Text != null) && (ctrl_Filename.Text.Length > 0);
			enable &= validFile;

			SetErrorProvider(ctrl_Filename, !validFile, "Messages_FormImportAndExport_EnterImportFile");

			ctrl_ButtonOk.Enabled = enable;
		}

		protected override void OnActionListview_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			// Skips check changes made while the list is being updated, so they are not fed back
			// into transfer. Only document rows update transfer; the UI is re-evaluated
			// afterwards.
			if (isUpdating)
			{
				return;
			}
			
			BeginUpdate();
			
			ListViewItem item = ctrl_listviewDocuments.Items[e.Index];
			if (item.Tag is TagState tag)
			{
				bool check = (e.NewValue == CheckState.Checked);
				if (tag.IsDoc)
				{
					transfer.SetCheckStateForDoc(tag.Doc, check);
				}
			}

			EndUpdate();
			
			UpdateUI();
		}
		
		#endregion Filename
	}
}
