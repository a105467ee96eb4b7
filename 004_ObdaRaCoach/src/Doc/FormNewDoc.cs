/*
 * Presents a modal choice between an empty document and one based on an exercise template, and
 * exposes the result through SelectedDocTemplate, which is null unless the template option is
 * checked. On load it reloads the shared document tree, fills the list from its recent folder,
 * selects the first row and enables the template option only when the list has rows. The option
 * last chosen is restored from a shared MRU setting and written back on close. Clicking a row,
 * double-clicking one, or picking a template in the explorer dialog all switch to the template
 * option.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ObdaRa.Coach.Doc;

namespace ObdaRa.Coach.Doc
{
	public class FormNewDoc : System.Windows.Forms.Form
	{
		private System.Windows.Forms.RadioButton radioButtonNewEmpty;
		private System.Windows.Forms.RadioButton radioButtonNewFromTemplate;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Label labelImgNewEmpty;
		private System.Windows.Forms.Label labelImgNewFromTemplate;
		private System.Windows.Forms.ImageList imageListNewDoc;
		private System.Windows.Forms.Button buttonMoreTemplates;
		private ObdaRa.Coach.Doc.ListViewDocExplorer listViewTemplate;
		private System.Windows.Forms.Label labelInsructNewEmpty;
		private System.Windows.Forms.Label labelInstructNewFromTemplate;
		private System.Windows.Forms.Label labelInstructCreateTemplate;

		private System.ComponentModel.IContainer components;

		public FormNewDoc()
		{
			//
			// Required for the Windows Form Designer
			//
			this.InitializeComponent();
			// Must follow InitializeComponent, because it overrides the designer's column reorder
			// and label edit settings.
			this.InitializeForm();
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( this.components != null )
				{
					this.components.Dispose();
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormNewDoc));
			this.radioButtonNewEmpty = new System.Windows.Forms.RadioButton();
			this.radioButtonNewFromTemplate = new System.Windows.Forms.RadioButton();
			this.listViewTemplate = new ObdaRa.Coach.Doc.ListViewDocExplorer();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.labelImgNewEmpty = new System.Windows.Forms.Label();
			this.imageListNewDoc = new System.Windows.Forms.ImageList(this.components);
			this.labelImgNewFromTemplate = new System.Windows.Forms.Label();
			this.buttonMoreTemplates = new System.Windows.Forms.Button();
			this.labelInsructNewEmpty = new System.Windows.Forms.Label();
			this.labelInstructNewFromTemplate = new System.Windows.Forms.Label();
			this.labelInstructCreateTemplate = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// radioButtonNewEmpty
			// 
			this.radioButtonNewEmpty.AccessibleDescription = resources.GetString("radioButtonNewEmpty.AccessibleDescription");
			this.radioButtonNewEmpty.AccessibleName = resources.GetString("radioButtonNewEmpty.AccessibleName");
			this.radioButtonNewEmpty.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("radioButtonNewEmpty.Anchor")));
			this.radioButtonNewEmpty.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("radioButtonNewEmpty.Appearance")));
			this.radioButtonNewEmpty.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("radioButtonNewEmpty.BackgroundImage")));
			this.radioButtonNewEmpty.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("radioButtonNewEmpty.CheckAlign")));
			this.radioButtonNewEmpty.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("radioButtonNewEmpty.Dock")));
			this.radioButtonNewEmpty.Enabled = ((bool)(resources.GetObject("radioButtonNewEmpty.Enabled")));
			this.radioButtonNewEmpty.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("radioButtonNewEmpty.FlatStyle")));
			this.radioButtonNewEmpty.Font = ((System.Drawing.Font)(resources.GetObject("radioButtonNewEmpty.Font")));
			this.radioButtonNewEmpty.Image = ((System.Drawing.Image)(resources.GetObject("radioButtonNewEmpty.Image")));
			this.radioButtonNewEmpty.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("radioButtonNewEmpty.ImageAlign")));
			this.radioButtonNewEmpty.ImageIndex = ((int)(resources.GetObject("radioButtonNewEmpty.ImageIndex")));
			this.radioButtonNewEmpty.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("radioButtonNewEmpty.ImeMode")));
			this.radioButtonNewEmpty.Location = ((System.Drawing.Point)(resources.GetObject("radioButtonNewEmpty.Location")));
			this.radioButtonNewEmpty.Name = "radioButtonNewEmpty";
			this.radioButtonNewEmpty.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("radioButtonNewEmpty.RightToLeft")));
			this.radioButtonNewEmpty.Size = ((System.Drawing.Size)(resources.GetObject("radioButtonNewEmpty.Size")));
			this.radioButtonNewEmpty.TabIndex = ((int)(resources.GetObject("radioButtonNewEmpty.TabIndex")));
			this.radioButtonNewEmpty.Text = resources.GetString("radioButtonNewEmpty.Text");
			this.radioButtonNewEmpty.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("radioButtonNewEmpty.TextAlign")));
			this.radioButtonNewEmpty.Visible = ((bool)(resources.GetObject("radioButtonNewEmpty.Visible")));
			// 
			// radioButtonNewFromTemplate
			// 
			this.radioButtonNewFromTemplate.AccessibleDescription = resources.GetString("radioButtonNewFromTemplate.AccessibleDescription");
			this.radioButtonNewFromTemplate.AccessibleName = resources.GetString("radioButtonNewFromTemplate.AccessibleName");
			this.radioButtonNewFromTemplate.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("radioButtonNewFromTemplate.Anchor")));
			this.radioButtonNewFromTemplate.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("radioButtonNewFromTemplate.Appearance")));
			this.radioButtonNewFromTemplate.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("radioButtonNewFromTemplate.BackgroundImage")));
			this.radioButtonNewFromTemplate.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("radioButtonNewFromTemplate.CheckAlign")));
			this.radioButtonNewFromTemplate.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("radioButtonNewFromTemplate.Dock")));
			this.radioButtonNewFromTemplate.Enabled = ((bool)(resources.GetObject("radioButtonNewFromTemplate.Enabled")));
			this.radioButtonNewFromTemplate.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("radioButtonNewFromTemplate.FlatStyle")));
			this.radioButtonNewFromTemplate.Font = ((System.Drawing.Font)(resources.GetObject("radioButtonNewFromTemplate.Font")));
			this.radioButtonNewFromTemplate.Image = ((System.Drawing.Image)(resources.GetObject("radioButtonNewFromTemplate.Image")));
			this.radioButtonNewFromTemplate.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("radioButtonNewFromTemplate.ImageAlign")));
			this.radioButtonNewFromTemplate.ImageIndex = ((int)(resources.GetObject("radioButtonNewFromTemplate.ImageIndex")));
			this.radioButtonNewFromTemplate.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("radioButtonNewFromTemplate.ImeMode")));
			this.radioButtonNewFromTemplate.Location = ((System.Drawing.Point)(resources.GetObject("radioButtonNewFromTemplate.Location")));
			this.radioButtonNewFromTemplate.Name = "radioButtonNewFromTemplate";
			this.radioButtonNewFromTemplate.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("radioButtonNewFromTemplate.RightToLeft")));
			this.radioButtonNewFromTemplate.Size = ((System.Drawing.Size)(resources.GetObject("radioButtonNewFromTemplate.Size")));
			this.radioButtonNewFromTemplate.TabIndex = ((int)(resources.GetObject("radioButtonNewFromTemplate.TabIndex")));
			this.radioButtonNewFromTemplate.Text = resources.GetString("radioButtonNewFromTemplate.Text");
			this.radioButtonNewFromTemplate.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("radioButtonNewFromTemplate.TextAlign")));
			this.radioButtonNewFromTemplate.Visible = ((bool)(resources.GetObject("radioButtonNewFromTemplate.Visible")));
			// 
			// listViewTemplate
			// 
			this.listViewTemplate.AccessibleDescription = resources.GetString("listViewTemplate.AccessibleDescription");
			this.listViewTemplate.AccessibleName = resources.GetString("listViewTemplate.AccessibleName");
			this.listViewTemplate.Alignment = ((System.Windows.Forms.ListViewAlignment)(resources.GetObject("listViewTemplate.Alignment")));
			this.listViewTemplate.AllowColumnReorder = true;
			this.listViewTemplate.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("listViewTemplate.Anchor")));
			this.listViewTemplate.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("listViewTemplate.BackgroundImage")));
			this.listViewTemplate.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("listViewTemplate.Dock")));
			this.listViewTemplate.Enabled = ((bool)(resources.GetObject("listViewTemplate.Enabled")));
			this.listViewTemplate.Font = ((System.Drawing.Font)(resources.GetObject("listViewTemplate.Font")));
			this.listViewTemplate.HideSelection = false;
			this.listViewTemplate.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("listViewTemplate.ImeMode")));
			this.listViewTemplate.LabelEdit = true;
			this.listViewTemplate.LabelWrap = ((bool)(resources.GetObject("listViewTemplate.LabelWrap")));
			this.listViewTemplate.Location = ((System.Drawing.Point)(resources.GetObject("listViewTemplate.Location")));
			this.listViewTemplate.MultiSelect = false;
			this.listViewTemplate.Name = "listViewTemplate";
			this.listViewTemplate.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("listViewTemplate.RightToLeft")));
			this.listViewTemplate.SingleSelectedDocNode = null;
			this.listViewTemplate.SingleSelectedFolder = null;
			this.listViewTemplate.Size = ((System.Drawing.Size)(resources.GetObject("listViewTemplate.Size")));
			this.listViewTemplate.TabIndex = ((int)(resources.GetObject("listViewTemplate.TabIndex")));
			this.listViewTemplate.Text = resources.GetString("listViewTemplate.Text");
			this.listViewTemplate.View = System.Windows.Forms.View.Details;
			this.listViewTemplate.Visible = ((bool)(resources.GetObject("listViewTemplate.Visible")));
			this.listViewTemplate.DoubleClick += new System.EventHandler(this.listViewTemplate_DoubleClick);
			this.listViewTemplate.Click += new System.EventHandler(this.listViewTemplate_Click);
			// 
			// buttonOK
			// 
			this.buttonOK.AccessibleDescription = resources.GetString("buttonOK.AccessibleDescription");
			this.buttonOK.AccessibleName = resources.GetString("buttonOK.AccessibleName");
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonOK.Anchor")));
			this.buttonOK.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonOK.BackgroundImage")));
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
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
			// 
			// buttonCancel
			// 
			this.buttonCancel.AccessibleDescription = resources.GetString("buttonCancel.AccessibleDescription");
			this.buttonCancel.AccessibleName = resources.GetString("buttonCancel.AccessibleName");
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonCancel.Anchor")));
			this.buttonCancel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonCancel.BackgroundImage")));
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
			// labelImgNewEmpty
			// 
			this.labelImgNewEmpty.AccessibleDescription = resources.GetString("labelImgNewEmpty.AccessibleDescription");
			this.labelImgNewEmpty.AccessibleName = resources.GetString("labelImgNewEmpty.AccessibleName");
			this.labelImgNewEmpty.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelImgNewEmpty.Anchor")));
			this.labelImgNewEmpty.AutoSize = ((bool)(resources.GetObject("labelImgNewEmpty.AutoSize")));
			this.labelImgNewEmpty.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelImgNewEmpty.Dock")));
			this.labelImgNewEmpty.Enabled = ((bool)(resources.GetObject("labelImgNewEmpty.Enabled")));
			this.labelImgNewEmpty.Font = ((System.Drawing.Font)(resources.GetObject("labelImgNewEmpty.Font")));
			this.labelImgNewEmpty.Image = ((System.Drawing.Image)(resources.GetObject("labelImgNewEmpty.Image")));
			this.labelImgNewEmpty.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelImgNewEmpty.ImageAlign")));
			this.labelImgNewEmpty.ImageIndex = ((int)(resources.GetObject("labelImgNewEmpty.ImageIndex")));
			this.labelImgNewEmpty.ImageList = this.imageListNewDoc;
			this.labelImgNewEmpty.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelImgNewEmpty.ImeMode")));
			this.labelImgNewEmpty.Location = ((System.Drawing.Point)(resources.GetObject("labelImgNewEmpty.Location")));
			this.labelImgNewEmpty.Name = "labelImgNewEmpty";
			this.labelImgNewEmpty.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelImgNewEmpty.RightToLeft")));
			this.labelImgNewEmpty.Size = ((System.Drawing.Size)(resources.GetObject("labelImgNewEmpty.Size")));
			this.labelImgNewEmpty.TabIndex = ((int)(resources.GetObject("labelImgNewEmpty.TabIndex")));
			this.labelImgNewEmpty.Text = resources.GetString("labelImgNewEmpty.Text");
			this.labelImgNewEmpty.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelImgNewEmpty.TextAlign")));
			this.labelImgNewEmpty.Visible = ((bool)(resources.GetObject("labelImgNewEmpty.Visible")));
			// 
			// imageListNewDoc
			// 
			this.imageListNewDoc.ImageSize = ((System.Drawing.Size)(resources.GetObject("imageListNewDoc.ImageSize")));
			this.imageListNewDoc.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListNewDoc.ImageStream")));
			this.imageListNewDoc.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// labelImgNewFromTemplate
			// 
			this.labelImgNewFromTemplate.AccessibleDescription = resources.GetString("labelImgNewFromTemplate.AccessibleDescription");
			this.labelImgNewFromTemplate.AccessibleName = resources.GetString("labelImgNewFromTemplate.AccessibleName");
			this.labelImgNewFromTemplate.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelImgNewFromTemplate.Anchor")));
			this.labelImgNewFromTemplate.AutoSize = ((bool)(resources.GetObject("labelImgNewFromTemplate.AutoSize")));
			this.labelImgNewFromTemplate.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelImgNewFromTemplate.Dock")));
			this.labelImgNewFromTemplate.Enabled = ((bool)(resources.GetObject("labelImgNewFromTemplate.Enabled")));
			this.labelImgNewFromTemplate.Font = ((System.Drawing.Font)(resources.GetObject("labelImgNewFromTemplate.Font")));
			this.labelImgNewFromTemplate.Image = ((System.Drawing.Image)(resources.GetObject("labelImgNewFromTemplate.Image")));
			this.labelImgNewFromTemplate.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelImgNewFromTemplate.ImageAlign")));
			this.labelImgNewFromTemplate.ImageIndex = ((int)(resources.GetObject("labelImgNewFromTemplate.ImageIndex")));
			this.labelImgNewFromTemplate.ImageList = this.imageListNewDoc;
			this.labelImgNewFromTemplate.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelImgNewFromTemplate.ImeMode")));
			this.labelImgNewFromTemplate.Location = ((System.Drawing.Point)(resources.GetObject("labelImgNewFromTemplate.Location")));
			this.labelImgNewFromTemplate.Name = "labelImgNewFromTemplate";
			this.labelImgNewFromTemplate.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelImgNewFromTemplate.RightToLeft")));
			this.labelImgNewFromTemplate.Size = ((System.Drawing.Size)(resources.GetObject("labelImgNewFromTemplate.Size")));
			this.labelImgNewFromTemplate.TabIndex = ((int)(resources.GetObject("labelImgNewFromTemplate.TabIndex")));
			this.labelImgNewFromTemplate.Text = resources.GetString("labelImgNewFromTemplate.Text");
			this.labelImgNewFromTemplate.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelImgNewFromTemplate.TextAlign")));
			this.labelImgNewFromTemplate.Visible = ((bool)(resources.GetObject("labelImgNewFromTemplate.Visible")));
			// 
			// buttonMoreTemplates
			// 
			this.buttonMoreTemplates.AccessibleDescription = resources.GetString("buttonMoreTemplates.AccessibleDescription");
			this.buttonMoreTemplates.AccessibleName = resources.GetString("buttonMoreTemplates.AccessibleName");
			this.buttonMoreTemplates.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonMoreTemplates.Anchor")));
			this.buttonMoreTemplates.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonMoreTemplates.BackgroundImage")));
			this.buttonMoreTemplates.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonMoreTemplates.Dock")));
			this.buttonMoreTemplates.Enabled = ((bool)(resources.GetObject("buttonMoreTemplates.Enabled")));
			this.buttonMoreTemplates.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonMoreTemplates.FlatStyle")));
			this.buttonMoreTemplates.Font = ((System.Drawing.Font)(resources.GetObject("buttonMoreTemplates.Font")));
			this.buttonMoreTemplates.Image = ((System.Drawing.Image)(resources.GetObject("buttonMoreTemplates.Image")));
			this.buttonMoreTemplates.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonMoreTemplates.ImageAlign")));
			this.buttonMoreTemplates.ImageIndex = ((int)(resources.GetObject("buttonMoreTemplates.ImageIndex")));
			this.buttonMoreTemplates.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonMoreTemplates.ImeMode")));
			this.buttonMoreTemplates.Location = ((System.Drawing.Point)(resources.GetObject("buttonMoreTemplates.Location")));
			this.buttonMoreTemplates.Name = "buttonMoreTemplates";
			this.buttonMoreTemplates.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonMoreTemplates.RightToLeft")));
			this.buttonMoreTemplates.Size = ((System.Drawing.Size)(resources.GetObject("buttonMoreTemplates.Size")));
			this.buttonMoreTemplates.TabIndex = ((int)(resources.GetObject("buttonMoreTemplates.TabIndex")));
			this.buttonMoreTemplates.Text = resources.GetString("buttonMoreTemplates.Text");
			this.buttonMoreTemplates.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonMoreTemplates.TextAlign")));
			this.buttonMoreTemplates.Visible = ((bool)(resources.GetObject("buttonMoreTemplates.Visible")));
			this.buttonMoreTemplates.Click += new System.EventHandler(this.buttonMoreTemplates_Click);
			// 
			// labelInsructNewEmpty
			// 
			this.labelInsructNewEmpty.AccessibleDescription = resources.GetString("labelInsructNewEmpty.AccessibleDescription");
			this.labelInsructNewEmpty.AccessibleName = resources.GetString("labelInsructNewEmpty.AccessibleName");
			this.labelInsructNewEmpty.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelInsructNewEmpty.Anchor")));
			this.labelInsructNewEmpty.AutoSize = ((bool)(resources.GetObject("labelInsructNewEmpty.AutoSize")));
			this.labelInsructNewEmpty.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelInsructNewEmpty.Dock")));
			this.labelInsructNewEmpty.Enabled = ((bool)(resources.GetObject("labelInsructNewEmpty.Enabled")));
			this.labelInsructNewEmpty.Font = ((System.Drawing.Font)(resources.GetObject("labelInsructNewEmpty.Font")));
			this.labelInsructNewEmpty.Image = ((System.Drawing.Image)(resources.GetObject("labelInsructNewEmpty.Image")));
			this.labelInsructNewEmpty.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelInsructNewEmpty.ImageAlign")));
			this.labelInsructNewEmpty.ImageIndex = ((int)(resources.GetObject("labelInsructNewEmpty.ImageIndex")));
			this.labelInsructNewEmpty.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelInsructNewEmpty.ImeMode")));
			this.labelInsructNewEmpty.Location = ((System.Drawing.Point)(resources.GetObject("labelInsructNewEmpty.Location")));
			this.labelInsructNewEmpty.Name = "labelInsructNewEmpty";
			this.labelInsructNewEmpty.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelInsructNewEmpty.RightToLeft")));
			this.labelInsructNewEmpty.Size = ((System.Drawing.Size)(resources.GetObject("labelInsructNewEmpty.Size")));
			this.labelInsructNewEmpty.TabIndex = ((int)(resources.GetObject("labelInsructNewEmpty.TabIndex")));
			this.labelInsructNewEmpty.Text = resources.GetString("labelInsructNewEmpty.Text");
			this.labelInsructNewEmpty.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelInsructNewEmpty.TextAlign")));
			this.labelInsructNewEmpty.Visible = ((bool)(resources.GetObject("labelInsructNewEmpty.Visible")));
			// 
			// labelInstructNewFromTemplate
			// 
			this.labelInstructNewFromTemplate.AccessibleDescription = resources.GetString("labelInstructNewFromTemplate.AccessibleDescription");
			this.labelInstructNewFromTemplate.AccessibleName = resources.GetString("labelInstructNewFromTemplate.AccessibleName");
			this.labelInstructNewFromTemplate.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelInstructNewFromTemplate.Anchor")));
			this.labelInstructNewFromTemplate.AutoSize = ((bool)(resources.GetObject("labelInstructNewFromTemplate.AutoSize")));
			this.labelInstructNewFromTemplate.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelInstructNewFromTemplate.Dock")));
			this.labelInstructNewFromTemplate.Enabled = ((bool)(resources.GetObject("labelInstructNewFromTemplate.Enabled")));
			this.labelInstructNewFromTemplate.Font = ((System.Drawing.Font)(resources.GetObject("labelInstructNewFromTemplate.Font")));
			this.labelInstructNewFromTemplate.Image = ((System.Drawing.Image)(resources.GetObject("labelInstructNewFromTemplate.Image")));
			this.labelInstructNewFromTemplate.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelInstructNewFromTemplate.ImageAlign")));
			this.labelInstructNewFromTemplate.ImageIndex = ((int)(resources.GetObject("labelInstructNewFromTemplate.ImageIndex")));
			this.labelInstructNewFromTemplate.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelInstructNewFromTemplate.ImeMode")));
			this.labelInstructNewFromTemplate.Location = ((System.Drawing.Point)(resources.GetObject("labelInstructNewFromTemplate.Location")));
			this.labelInstructNewFromTemplate.Name = "labelInstructNewFromTemplate";
			this.labelInstructNewFromTemplate.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelInstructNewFromTemplate.RightToLeft")));
			this.labelInstructNewFromTemplate.Size = ((System.Drawing.Size)(resources.GetObject("labelInstructNewFromTemplate.Size")));
			this.labelInstructNewFromTemplate.TabIndex = ((int)(resources.GetObject("labelInstructNewFromTemplate.TabIndex")));
			this.labelInstructNewFromTemplate.Text = resources.GetString("labelInstructNewFromTemplate.Text");
			this.labelInstructNewFromTemplate.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelInstructNewFromTemplate.TextAlign")));
			this.labelInstructNewFromTemplate.Visible = ((bool)(resources.GetObject("labelInstructNewFromTemplate.Visible")));
			// 
			// labelInstructCreateTemplate
			// 
			this.labelInstructCreateTemplate.AccessibleDescription = resources.GetString("labelInstructCreateTemplate.AccessibleDescription");
			this.labelInstructCreateTemplate.AccessibleName = resources.GetString("labelInstructCreateTemplate.AccessibleName");
			this.labelInstructCreateTemplate.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelInstructCreateTemplate.Anchor")));
			this.labelInstructCreateTemplate.AutoSize = ((bool)(resources.GetObject("labelInstructCreateTemplate.AutoSize")));
			this.labelInstructCreateTemplate.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelInstructCreateTemplate.Dock")));
			this.labelInstructCreateTemplate.Enabled = ((bool)(resources.GetObject("labelInstructCreateTemplate.Enabled")));
			this.labelInstructCreateTemplate.Font = ((System.Drawing.Font)(resources.GetObject("labelInstructCreateTemplate.Font")));
			this.labelInstructCreateTemplate.Image = ((System.Drawing.Image)(resources.GetObject("labelInstructCreateTemplate.Image")));
			this.labelInstructCreateTemplate.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelInstructCreateTemplate.ImageAlign")));
			this.labelInstructCreateTemplate.ImageIndex = ((int)(resources.GetObject("labelInstructCreateTemplate.ImageIndex")));
			this.labelInstructCreateTemplate.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelInstructCreateTemplate.ImeMode")));
			this.labelInstructCreateTemplate.Location = ((System.Drawing.Point)(resources.GetObject("labelInstructCreateTemplate.Location")));
			this.labelInstructCreateTemplate.Name = "labelInstructCreateTemplate";
			this.labelInstructCreateTemplate.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelInstructCreateTemplate.RightToLeft")));
			this.labelInstructCreateTemplate.Size = ((System.Drawing.Size)(resources.GetObject("labelInstructCreateTemplate.Size")));
			this.labelInstructCreateTemplate.TabIndex = ((int)(resources.GetObject("labelInstructCreateTemplate.TabIndex")));
			this.labelInstructCreateTemplate.Text = resources.GetString("labelInstructCreateTemplate.Text");
			this.labelInstructCreateTemplate.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelInstructCreateTemplate.TextAlign")));
			this.labelInstructCreateTemplate.Visible = ((bool)(resources.GetObject("labelInstructCreateTemplate.Visible")));
			// 
			// FormNewDoc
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
			this.Controls.Add(this.labelInsructNewEmpty);
			this.Controls.Add(this.labelImgNewEmpty);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.listViewTemplate);
			this.Controls.Add(this.radioButtonNewFromTemplate);
			this.Controls.Add(this.radioButtonNewEmpty);
			this.Controls.Add(this.labelImgNewFromTemplate);
			this.Controls.Add(this.buttonMoreTemplates);
			this.Controls.Add(this.labelInstructNewFromTemplate);
			this.Controls.Add(this.labelInstructCreateTemplate);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximizeBox = false;
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimizeBox = false;
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "FormNewDoc";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.ShowInTaskbar = false;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.ResumeLayout(false);

		}
		#endregion

		private void InitializeForm()
		{
			this.listViewTemplate.AllowColumnReorder = false;
			this.listViewTemplate.LabelEdit = false;
			// Set here so the filter is already in place when OnLoad fills the list.
			this.listViewTemplate.DocNodeTypeFilter = DocNodeType.DocExerciseTemplate;
		}

		#region Window Event Handlers
		/// <summary>
		/// Window Event Handler...
		/// </summary>
		/// 
		protected override void OnLoad( System.EventArgs e )
		{
			base.OnLoad ( e );

			this.FillTemplateList();
			this.SelectMRUTemplate();
			// Runs before the MRU choice below, so an empty list leaves the template option
			// disabled.
			this.UpdateRadioButtonNewFromTemplate();

			// The saved choice is honoured only when templates exist; for example, MRU true with
			// zero rows checks the empty option.
			if ( ObdaRa.Coach.Options.CoachOpt.MRU.NewDocFromTemplate &&
				this.listViewTemplate.Items.Count > 0 )
			{
				this.radioButtonNewFromTemplate.Checked = true;
			}
			else
			{
				this.radioButtonNewEmpty.Checked = true;
			}
		}

		private void FillTemplateList()
		{
			DocTree docTree = DocTree.Tree;
			// Load is called on the shared DocTree.Tree each time the dialog opens, before
			// FolderRecent is read.
			docTree.Load();
			this.listViewTemplate.Fill( docTree.FolderRecent );
		}

		private void SelectMRUTemplate()
		{
			if ( this.listViewTemplate.Items.Count > 0 )
			{
				// Does nothing when the list is empty.
				this.listViewTemplate.Items[0].Selected = true;
			}
		}

		private void UpdateRadioButtonNewFromTemplate()
		{
			bool hasTemplates = this.listViewTemplate.Items.Count > 0;
			if ( this.radioButtonNewFromTemplate.Checked && !hasTemplates )
			{
				this.radioButtonNewEmpty.Checked = true;
			}

			this.radioButtonNewFromTemplate.Enabled = hasTemplates;
		}

		protected override void OnClosed ( System.EventArgs e )
		{
			base.OnClosed(e);

			// Saved in OnClosed, so the choice is recorded on Cancel as well as on OK.
			ObdaRa.Coach.Options.CoachOpt.MRU.NewDocFromTemplate =
				this.radioButtonNewFromTemplate.Checked;
		}
		#endregion

		#region Properties
		public DocNode SelectedDocTemplate
		{
			get
			{
				DocNode docNode = null;
				// Null whenever the empty option is checked; otherwise the list's single selected
				// node is returned.
				if ( this.radioButtonNewFromTemplate.Checked )
				{
					docNode = this.listViewTemplate.SingleSelectedDocNode;
				}
				return docNode;
			}
		}
		#endregion

		#region Control Event Handlers

		#region listViewTemplate

		private void listViewTemplate_Click(object sender, System.EventArgs e)
		{
			if ( this.listViewTemplate.SelectedItems.Count > 0 )
			{
				this.radioButtonNewFromTemplate.Checked = true;
			}
		}

		private void listViewTemplate_DoubleClick(object sender, System.EventArgs e)
		{
			if ( this.listViewTemplate.SelectedItems.Count > 0 )
			{
				this.radioButtonNewFromTemplate.Checked = true;
				// Setting DialogResult closes the modal dialog with OK, as the OK button would.
				this.DialogResult = DialogResult.OK;
			}
		}

		#endregion // listViewTemplate

		private void buttonMoreTemplates_Click(object sender, System.EventArgs e)
		{
			using( FormDocExplorer formDocExplorer = FormDocExplorer.CreateOpenDialog() )
			{
				formDocExplorer.RestrictedDocType = DocNodeType.DocExerciseTemplate;
				if ( formDocExplorer.ShowDialog(this) == DialogResult.OK )
				{
					DocNode docNode = formDocExplorer.GetDoc();
					// Ignores a null result or a node of any other type, leaving the list and the
					// options unchanged.
					if ( docNode != null &&
						docNode.NodeType == DocNodeType.DocExerciseTemplate )
					{
						ListViewItem listViewItem = this.listViewTemplate.FindDocNodeItem(docNode);
						// Reuses a row that is already listed so the template is not added twice.
						if ( listViewItem == null )
						{
							listViewItem = this.listViewTemplate.InsertDocNode(docNode);
						}
						listViewItem.Selected = true;
						// Enabled explicitly because an empty list left this option disabled at
						// load.
						this.radioButtonNewFromTemplate.Enabled = true;
						this.radioButtonNewFromTemplate.Checked = true;
					}
				}
			}
		}

		#endregion
	}
}
