/*
 * A modal dialog that edits a symbol library collection. It fills its controls from the
 * collection, checks each edit and proposes names, then on OK writes the values into either the
 * same collection or a copy, which it exposes through SymLibColl. The lockNotifyChange counter
 * silences the change handlers whenever the code itself sets a control. Password changes go to a
 * protection object that is cloned on first use, so Cancel leaves the original untouched. If the
 * chosen file already exists, the collection loaded from it replaces the result and
 * ReloadedSymLibColl becomes true.
 */
using System.Windows.Forms;

namespace ObdaRa.Coach.Symbols
{
	/// <summary>
	/// Form to edit the name, file name, and properties of a symbol library collection.
	/// </summary>
	public class FormSymCollEdit : System.Windows.Forms.Form
	{
		/// <summary>
		/// The collection being edited; buttonOK_Click replaces it with the result, which may be
		/// the same object, a copy, or a collection loaded from the chosen file.
		/// </summary>
		private SymbolLibCollection symLibColl;
		private System.Collections.IEnumerable otherSymLibColls;
		private System.Collections.IEnumerable allSymIds;
		/// <summary>
		/// While above zero, the change handlers return at once; code raises and lowers it around
		/// every change it makes to a control itself, and nested raises are allowed.
		/// </summary>
		private int lockNotifyChange;
		/// <summary>
		/// Three-state cache for the usage check in CheckFileNameChange: -1 means not yet asked, 0
		/// means unused, 1 means used.
		/// </summary>
		private int areSymbolsUsed = -1;
		/// <summary>
		/// When true, each valid edit of the name regenerates the file name; it is set only for
		/// collections with Id 0 and cleared once the user picks a file.
		/// </summary>
		private bool autoProposeFileName;
		/// <summary>
		/// Captured in the constructor together with oldSport, before any edit, so that
		/// ModifiedName and ModifiedSport can compare against the values at opening.
		/// </summary>
		private string oldName = string.Empty;
		private bool reloadedSymLibColl;
		private ObdaRa.Coach.Sports.Sport oldSport = ObdaRa.Coach.Sports.Sport.Empty;
		/// <summary>
		/// Stays null until EditableProtection first clones the collection's protection.
		/// </summary>
		private SymbolProtection protection;

		private System.Windows.Forms.Button buttonBrowse;
		private System.Windows.Forms.Label labelFileName;
		private System.Windows.Forms.TextBox textBoxFileName;
		private System.Windows.Forms.ImageList imageListButtons;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.TextBox textBoxName;
		private System.Windows.Forms.Button buttonNewName;
		private System.Windows.Forms.Button buttonNewFileName;
		private System.Windows.Forms.CheckBox checkBoxIsImport;
		private System.Windows.Forms.ErrorProvider errorProvider;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.ToolTip toolTip;
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.GroupBox groupBoxProtection;
		private System.Windows.Forms.CheckBox checkBoxProtEdit;
		private System.Windows.Forms.Button buttonPwdEdit;
		private System.Windows.Forms.GroupBox groupBoxProps;
		private System.Windows.Forms.CheckBox checkBoxProtAccess;
		private System.Windows.Forms.Button buttonPwdAccess;
		private System.Windows.Forms.Label labelInstructProtEdit;
		private System.Windows.Forms.Label labelInstructProtAccess;
		private System.Windows.Forms.Label labelSport;
		private System.Windows.Forms.ComboBox comboBoxSport;

		/// <summary>
		/// The old name and sport are read before Init runs; Init must follow InitializeComponent
		/// because it fills the controls that method creates.
		/// </summary>
		public FormSymCollEdit(SymbolLibCollection symLibColl, System.Collections.IEnumerable otherSymLibColls, System.Collections.IEnumerable allSymIds)
		{
			this.symLibColl = symLibColl;
			this.otherSymLibColls = otherSymLibColls;
			this.allSymIds = allSymIds;
			this.oldName = symLibColl.Name;
			this.oldSport = symLibColl.Sport;

			InitializeComponent();
			Init();
		}

		/// <summary>
		/// Default constructor should be never used (necessary for resource reader).
		/// </summary>
		private FormSymCollEdit() : base()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormSymCollEdit));
			this.labelFileName = new System.Windows.Forms.Label();
			this.buttonBrowse = new System.Windows.Forms.Button();
			this.imageListButtons = new System.Windows.Forms.ImageList(this.components);
			this.textBoxFileName = new System.Windows.Forms.TextBox();
			this.labelName = new System.Windows.Forms.Label();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.checkBoxIsImport = new System.Windows.Forms.CheckBox();
			this.buttonNewFileName = new System.Windows.Forms.Button();
			this.errorProvider = new System.Windows.Forms.ErrorProvider();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonNewName = new System.Windows.Forms.Button();
			this.groupBoxProtection = new System.Windows.Forms.GroupBox();
			this.labelInstructProtEdit = new System.Windows.Forms.Label();
			this.buttonPwdEdit = new System.Windows.Forms.Button();
			this.checkBoxProtEdit = new System.Windows.Forms.CheckBox();
			this.checkBoxProtAccess = new System.Windows.Forms.CheckBox();
			this.buttonPwdAccess = new System.Windows.Forms.Button();
			this.labelInstructProtAccess = new System.Windows.Forms.Label();
			this.groupBoxProps = new System.Windows.Forms.GroupBox();
			this.comboBoxSport = new System.Windows.Forms.ComboBox();
			this.labelSport = new System.Windows.Forms.Label();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.groupBoxProtection.SuspendLayout();
			this.groupBoxProps.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelFileName
			// 
			this.labelFileName.AccessibleDescription = resources.GetString("labelFileName.AccessibleDescription");
			this.labelFileName.AccessibleName = resources.GetString("labelFileName.AccessibleName");
			this.labelFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelFileName.Anchor")));
			this.labelFileName.AutoSize = ((bool)(resources.GetObject("labelFileName.AutoSize")));
			this.labelFileName.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelFileName.Dock")));
			this.labelFileName.Enabled = ((bool)(resources.GetObject("labelFileName.Enabled")));
			this.errorProvider.SetError(this.labelFileName, resources.GetString("labelFileName.Error"));
			this.labelFileName.Font = ((System.Drawing.Font)(resources.GetObject("labelFileName.Font")));
			this.errorProvider.SetIconAlignment(this.labelFileName, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("labelFileName.IconAlignment"))));
			this.errorProvider.SetIconPadding(this.labelFileName, ((int)(resources.GetObject("labelFileName.IconPadding"))));
			this.labelFileName.Image = ((System.Drawing.Image)(resources.GetObject("labelFileName.Image")));
			this.labelFileName.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelFileName.ImageAlign")));
			this.labelFileName.ImageIndex = ((int)(resources.GetObject("labelFileName.ImageIndex")));
			this.labelFileName.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelFileName.ImeMode")));
			this.labelFileName.Location = ((System.Drawing.Point)(resources.GetObject("labelFileName.Location")));
			this.labelFileName.Name = "labelFileName";
			this.labelFileName.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelFileName.RightToLeft")));
			this.labelFileName.Size = ((System.Drawing.Size)(resources.GetObject("labelFileName.Size")));
			this.labelFileName.TabIndex = ((int)(resources.GetObject("labelFileName.TabIndex")));
			this.labelFileName.Text = resources.GetString("labelFileName.Text");
			this.labelFileName.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelFileName.TextAlign")));
			this.toolTip.SetToolTip(this.labelFileName, resources.GetString("labelFileName.ToolTip"));
			this.labelFileName.Visible = ((bool)(resources.GetObject("labelFileName.Visible")));
			// 
			// buttonBrowse
			// 
			this.buttonBrowse.AccessibleDescription = resources.GetString("buttonBrowse.AccessibleDescription");
			this.buttonBrowse.AccessibleName = resources.GetString("buttonBrowse.AccessibleName");
			this.buttonBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonBrowse.Anchor")));
			this.buttonBrowse.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonBrowse.BackgroundImage")));
			this.buttonBrowse.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonBrowse.Dock")));
			this.buttonBrowse.Enabled = ((bool)(resources.GetObject("buttonBrowse.Enabled")));
			this.errorProvider.SetError(this.buttonBrowse, resources.GetString("buttonBrowse.Error"));
			this.buttonBrowse.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonBrowse.FlatStyle")));
			this.buttonBrowse.Font = ((System.Drawing.Font)(resources.GetObject("buttonBrowse.Font")));
			this.errorProvider.SetIconAlignment(this.buttonBrowse, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("buttonBrowse.IconAlignment"))));
			this.errorProvider.SetIconPadding(this.buttonBrowse, ((int)(resources.GetObject("buttonBrowse.IconPadding"))));
			this.buttonBrowse.Image = ((System.Drawing.Image)(resources.GetObject("buttonBrowse.Image")));
			this.buttonBrowse.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonBrowse.ImageAlign")));
			this.buttonBrowse.ImageIndex = ((int)(resources.GetObject("buttonBrowse.ImageIndex")));
			this.buttonBrowse.ImageList = this.imageListButtons;
			this.buttonBrowse.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonBrowse.ImeMode")));
			this.buttonBrowse.Location = ((System.Drawing.Point)(resources.GetObject("buttonBrowse.Location")));
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonBrowse.RightToLeft")));
			this.buttonBrowse.Size = ((System.Drawing.Size)(resources.GetObject("buttonBrowse.Size")));
			this.buttonBrowse.TabIndex = ((int)(resources.GetObject("buttonBrowse.TabIndex")));
			this.buttonBrowse.Text = resources.GetString("buttonBrowse.Text");
			this.buttonBrowse.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonBrowse.TextAlign")));
			this.toolTip.SetToolTip(this.buttonBrowse, resources.GetString("buttonBrowse.ToolTip"));
			this.buttonBrowse.Visible = ((bool)(resources.GetObject("buttonBrowse.Visible")));
			this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
			// 
			// imageListButtons
			// 
			this.imageListButtons.ImageSize = ((System.Drawing.Size)(resources.GetObject("imageListButtons.ImageSize")));
			this.imageListButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListButtons.ImageStream")));
			this.imageListButtons.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// textBoxFileName
			// 
			this.textBoxFileName.AccessibleDescription = resources.GetString("textBoxFileName.AccessibleDescription");
			this.textBoxFileName.AccessibleName = resources.GetString("textBoxFileName.AccessibleName");
			this.textBoxFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("textBoxFileName.Anchor")));
			this.textBoxFileName.AutoSize = ((bool)(resources.GetObject("textBoxFileName.AutoSize")));
			this.textBoxFileName.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("textBoxFileName.BackgroundImage")));
			this.textBoxFileName.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("textBoxFileName.Dock")));
			this.textBoxFileName.Enabled = ((bool)(resources.GetObject("textBoxFileName.Enabled")));
			this.errorProvider.SetError(this.textBoxFileName, resources.GetString("textBoxFileName.Error"));
			this.textBoxFileName.Font = ((System.Drawing.Font)(resources.GetObject("textBoxFileName.Font")));
			this.errorProvider.SetIconAlignment(this.textBoxFileName, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("textBoxFileName.IconAlignment"))));
			this.errorProvider.SetIconPadding(this.textBoxFileName, ((int)(resources.GetObject("textBoxFileName.IconPadding"))));
			this.textBoxFileName.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("textBoxFileName.ImeMode")));
			this.textBoxFileName.Location = ((System.Drawing.Point)(resources.GetObject("textBoxFileName.Location")));
			this.textBoxFileName.MaxLength = ((int)(resources.GetObject("textBoxFileName.MaxLength")));
			this.textBoxFileName.Multiline = ((bool)(resources.GetObject("textBoxFileName.Multiline")));
			this.textBoxFileName.Name = "textBoxFileName";
			this.textBoxFileName.PasswordChar = ((char)(resources.GetObject("textBoxFileName.PasswordChar")));
			this.textBoxFileName.ReadOnly = true;
			this.textBoxFileName.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("textBoxFileName.RightToLeft")));
			this.textBoxFileName.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("textBoxFileName.ScrollBars")));
			this.textBoxFileName.Size = ((System.Drawing.Size)(resources.GetObject("textBoxFileName.Size")));
			this.textBoxFileName.TabIndex = ((int)(resources.GetObject("textBoxFileName.TabIndex")));
			this.textBoxFileName.Text = resources.GetString("textBoxFileName.Text");
			this.textBoxFileName.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("textBoxFileName.TextAlign")));
			this.toolTip.SetToolTip(this.textBoxFileName, resources.GetString("textBoxFileName.ToolTip"));
			this.textBoxFileName.Visible = ((bool)(resources.GetObject("textBoxFileName.Visible")));
			this.textBoxFileName.WordWrap = ((bool)(resources.GetObject("textBoxFileName.WordWrap")));
			// 
			// labelName
			// 
			this.labelName.AccessibleDescription = resources.GetString("labelName.AccessibleDescription");
			this.labelName.AccessibleName = resources.GetString("labelName.AccessibleName");
			this.labelName.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelName.Anchor")));
			this.labelName.AutoSize = ((bool)(resources.GetObject("labelName.AutoSize")));
			this.labelName.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelName.Dock")));
			this.labelName.Enabled = ((bool)(resources.GetObject("labelName.Enabled")));
			this.errorProvider.SetError(this.labelName, resources.GetString("labelName.Error"));
			this.labelName.Font = ((System.Drawing.Font)(resources.GetObject("labelName.Font")));
			this.errorProvider.SetIconAlignment(this.labelName, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("labelName.IconAlignment"))));
			this.errorProvider.SetIconPadding(this.labelName, ((int)(resources.GetObject("labelName.IconPadding"))));
			this.labelName.Image = ((System.Drawing.Image)(resources.GetObject("labelName.Image")));
			this.labelName.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelName.ImageAlign")));
			this.labelName.ImageIndex = ((int)(resources.GetObject("labelName.ImageIndex")));
			this.labelName.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelName.ImeMode")));
			this.labelName.Location = ((System.Drawing.Point)(resources.GetObject("labelName.Location")));
			this.labelName.Name = "labelName";
			this.labelName.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelName.RightToLeft")));
			this.labelName.Size = ((System.Drawing.Size)(resources.GetObject("labelName.Size")));
			this.labelName.TabIndex = ((int)(resources.GetObject("labelName.TabIndex")));
			this.labelName.Text = resources.GetString("labelName.Text");
			this.labelName.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelName.TextAlign")));
			this.toolTip.SetToolTip(this.labelName, resources.GetString("labelName.ToolTip"));
			this.labelName.Visible = ((bool)(resources.GetObject("labelName.Visible")));
			// 
			// textBoxName
			// 
			this.textBoxName.AccessibleDescription = resources.GetString("textBoxName.AccessibleDescription");
			this.textBoxName.AccessibleName = resources.GetString("textBoxName.AccessibleName");
			this.textBoxName.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("textBoxName.Anchor")));
			this.textBoxName.AutoSize = ((bool)(resources.GetObject("textBoxName.AutoSize")));
			this.textBoxName.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("textBoxName.BackgroundImage")));
			this.textBoxName.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("textBoxName.Dock")));
			this.textBoxName.Enabled = ((bool)(resources.GetObject("textBoxName.Enabled")));
			this.errorProvider.SetError(this.textBoxName, resources.GetString("textBoxName.Error"));
			this.textBoxName.Font = ((System.Drawing.Font)(resources.GetObject("textBoxName.Font")));
			this.errorProvider.SetIconAlignment(this.textBoxName, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("textBoxName.IconAlignment"))));
			this.errorProvider.SetIconPadding(this.textBoxName, ((int)(resources.GetObject("textBoxName.IconPadding"))));
			this.textBoxName.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("textBoxName.ImeMode")));
			this.textBoxName.Location = ((System.Drawing.Point)(resources.GetObject("textBoxName.Location")));
			this.textBoxName.MaxLength = ((int)(resources.GetObject("textBoxName.MaxLength")));
			this.textBoxName.Multiline = ((bool)(resources.GetObject("textBoxName.Multiline")));
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.PasswordChar = ((char)(resources.GetObject("textBoxName.PasswordChar")));
			this.textBoxName.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("textBoxName.RightToLeft")));
			this.textBoxName.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("textBoxName.ScrollBars")));
			this.textBoxName.Size = ((System.Drawing.Size)(resources.GetObject("textBoxName.Size")));
			this.textBoxName.TabIndex = ((int)(resources.GetObject("textBoxName.TabIndex")));
			this.textBoxName.Text = resources.GetString("textBoxName.Text");
			this.textBoxName.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("textBoxName.TextAlign")));
			this.toolTip.SetToolTip(this.textBoxName, resources.GetString("textBoxName.ToolTip"));
			this.textBoxName.Visible = ((bool)(resources.GetObject("textBoxName.Visible")));
			this.textBoxName.WordWrap = ((bool)(resources.GetObject("textBoxName.WordWrap")));
			this.textBoxName.TextChanged += new System.EventHandler(this.textBoxName_TextChanged);
			// 
			// checkBoxIsImport
			// 
			this.checkBoxIsImport.AccessibleDescription = resources.GetString("checkBoxIsImport.AccessibleDescription");
			this.checkBoxIsImport.AccessibleName = resources.GetString("checkBoxIsImport.AccessibleName");
			this.checkBoxIsImport.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("checkBoxIsImport.Anchor")));
			this.checkBoxIsImport.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("checkBoxIsImport.Appearance")));
			this.checkBoxIsImport.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBoxIsImport.BackgroundImage")));
			this.checkBoxIsImport.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxIsImport.CheckAlign")));
			this.checkBoxIsImport.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("checkBoxIsImport.Dock")));
			this.checkBoxIsImport.Enabled = ((bool)(resources.GetObject("checkBoxIsImport.Enabled")));
			this.errorProvider.SetError(this.checkBoxIsImport, resources.GetString("checkBoxIsImport.Error"));
			this.checkBoxIsImport.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("checkBoxIsImport.FlatStyle")));
			this.checkBoxIsImport.Font = ((System.Drawing.Font)(resources.GetObject("checkBoxIsImport.Font")));
			this.errorProvider.SetIconAlignment(this.checkBoxIsImport, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("checkBoxIsImport.IconAlignment"))));
			this.errorProvider.SetIconPadding(this.checkBoxIsImport, ((int)(resources.GetObject("checkBoxIsImport.IconPadding"))));
			this.checkBoxIsImport.Image = ((System.Drawing.Image)(resources.GetObject("checkBoxIsImport.Image")));
			this.checkBoxIsImport.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxIsImport.ImageAlign")));
			this.checkBoxIsImport.ImageIndex = ((int)(resources.GetObject("checkBoxIsImport.ImageIndex")));
			this.checkBoxIsImport.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("checkBoxIsImport.ImeMode")));
			this.checkBoxIsImport.Location = ((System.Drawing.Point)(resources.GetObject("checkBoxIsImport.Location")));
			this.checkBoxIsImport.Name = "checkBoxIsImport";
			this.checkBoxIsImport.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("checkBoxIsImport.RightToLeft")));
			this.checkBoxIsImport.Size = ((System.Drawing.Size)(resources.GetObject("checkBoxIsImport.Size")));
			this.checkBoxIsImport.TabIndex = ((int)(resources.GetObject("checkBoxIsImport.TabIndex")));
			this.checkBoxIsImport.Text = resources.GetString("checkBoxIsImport.Text");
			this.checkBoxIsImport.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxIsImport.TextAlign")));
			this.toolTip.SetToolTip(this.checkBoxIsImport, resources.GetString("checkBoxIsImport.ToolTip"));
			this.checkBoxIsImport.Visible = ((bool)(resources.GetObject("checkBoxIsImport.Visible")));
			// 
			// buttonNewFileName
			// 
			this.buttonNewFileName.AccessibleDescription = resources.GetString("buttonNewFileName.AccessibleDescription");
			this.buttonNewFileName.AccessibleName = resources.GetString("buttonNewFileName.AccessibleName");
			this.buttonNewFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonNewFileName.Anchor")));
			this.buttonNewFileName.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonNewFileName.BackgroundImage")));
			this.buttonNewFileName.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonNewFileName.Dock")));
			this.buttonNewFileName.Enabled = ((bool)(resources.GetObject("buttonNewFileName.Enabled")));
			this.errorProvider.SetError(this.buttonNewFileName, resources.GetString("buttonNewFileName.Error"));
			this.buttonNewFileName.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonNewFileName.FlatStyle")));
			this.buttonNewFileName.Font = ((System.Drawing.Font)(resources.GetObject("buttonNewFileName.Font")));
			this.errorProvider.SetIconAlignment(this.buttonNewFileName, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("buttonNewFileName.IconAlignment"))));
			this.errorProvider.SetIconPadding(this.buttonNewFileName, ((int)(resources.GetObject("buttonNewFileName.IconPadding"))));
			this.buttonNewFileName.Image = ((System.Drawing.Image)(resources.GetObject("buttonNewFileName.Image")));
			this.buttonNewFileName.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonNewFileName.ImageAlign")));
			this.buttonNewFileName.ImageIndex = ((int)(resources.GetObject("buttonNewFileName.ImageIndex")));
			this.buttonNewFileName.ImageList = this.imageListButtons;
			this.buttonNewFileName.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonNewFileName.ImeMode")));
			this.buttonNewFileName.Location = ((System.Drawing.Point)(resources.GetObject("buttonNewFileName.Location")));
			this.buttonNewFileName.Name = "buttonNewFileName";
			this.buttonNewFileName.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonNewFileName.RightToLeft")));
			this.buttonNewFileName.Size = ((System.Drawing.Size)(resources.GetObject("buttonNewFileName.Size")));
			this.buttonNewFileName.TabIndex = ((int)(resources.GetObject("buttonNewFileName.TabIndex")));
			this.buttonNewFileName.Text = resources.GetString("buttonNewFileName.Text");
			this.buttonNewFileName.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonNewFileName.TextAlign")));
			this.toolTip.SetToolTip(this.buttonNewFileName, resources.GetString("buttonNewFileName.ToolTip"));
			this.buttonNewFileName.Visible = ((bool)(resources.GetObject("buttonNewFileName.Visible")));
			this.buttonNewFileName.Click += new System.EventHandler(this.buttonNewFileName_Click);
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			this.errorProvider.Icon = ((System.Drawing.Icon)(resources.GetObject("errorProvider.Icon")));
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
			this.errorProvider.SetError(this.buttonCancel, resources.GetString("buttonCancel.Error"));
			this.buttonCancel.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonCancel.FlatStyle")));
			this.buttonCancel.Font = ((System.Drawing.Font)(resources.GetObject("buttonCancel.Font")));
			this.errorProvider.SetIconAlignment(this.buttonCancel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("buttonCancel.IconAlignment"))));
			this.errorProvider.SetIconPadding(this.buttonCancel, ((int)(resources.GetObject("buttonCancel.IconPadding"))));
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
			this.toolTip.SetToolTip(this.buttonCancel, resources.GetString("buttonCancel.ToolTip"));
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
			this.errorProvider.SetError(this.buttonOK, resources.GetString("buttonOK.Error"));
			this.buttonOK.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonOK.FlatStyle")));
			this.buttonOK.Font = ((System.Drawing.Font)(resources.GetObject("buttonOK.Font")));
			this.errorProvider.SetIconAlignment(this.buttonOK, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("buttonOK.IconAlignment"))));
			this.errorProvider.SetIconPadding(this.buttonOK, ((int)(resources.GetObject("buttonOK.IconPadding"))));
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
			this.toolTip.SetToolTip(this.buttonOK, resources.GetString("buttonOK.ToolTip"));
			this.buttonOK.Visible = ((bool)(resources.GetObject("buttonOK.Visible")));
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonNewName
			// 
			this.buttonNewName.AccessibleDescription = resources.GetString("buttonNewName.AccessibleDescription");
			this.buttonNewName.AccessibleName = resources.GetString("buttonNewName.AccessibleName");
			this.buttonNewName.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonNewName.Anchor")));
			this.buttonNewName.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonNewName.BackgroundImage")));
			this.buttonNewName.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonNewName.Dock")));
			this.buttonNewName.Enabled = ((bool)(resources.GetObject("buttonNewName.Enabled")));
			this.errorProvider.SetError(this.buttonNewName, resources.GetString("buttonNewName.Error"));
			this.buttonNewName.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonNewName.FlatStyle")));
			this.buttonNewName.Font = ((System.Drawing.Font)(resources.GetObject("buttonNewName.Font")));
			this.errorProvider.SetIconAlignment(this.buttonNewName, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("buttonNewName.IconAlignment"))));
			this.errorProvider.SetIconPadding(this.buttonNewName, ((int)(resources.GetObject("buttonNewName.IconPadding"))));
			this.buttonNewName.Image = ((System.Drawing.Image)(resources.GetObject("buttonNewName.Image")));
			this.buttonNewName.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonNewName.ImageAlign")));
			this.buttonNewName.ImageIndex = ((int)(resources.GetObject("buttonNewName.ImageIndex")));
			this.buttonNewName.ImageList = this.imageListButtons;
			this.buttonNewName.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonNewName.ImeMode")));
			this.buttonNewName.Location = ((System.Drawing.Point)(resources.GetObject("buttonNewName.Location")));
			this.buttonNewName.Name = "buttonNewName";
			this.buttonNewName.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonNewName.RightToLeft")));
			this.buttonNewName.Size = ((System.Drawing.Size)(resources.GetObject("buttonNewName.Size")));
			this.buttonNewName.TabIndex = ((int)(resources.GetObject("buttonNewName.TabIndex")));
			this.buttonNewName.Text = resources.GetString("buttonNewName.Text");
			this.buttonNewName.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonNewName.TextAlign")));
			this.toolTip.SetToolTip(this.buttonNewName, resources.GetString("buttonNewName.ToolTip"));
			this.buttonNewName.Visible = ((bool)(resources.GetObject("buttonNewName.Visible")));
			this.buttonNewName.Click += new System.EventHandler(this.buttonNewName_Click);
			// 
			// groupBoxProtection
			// 
			this.groupBoxProtection.AccessibleDescription = resources.GetString("groupBoxProtection.AccessibleDescription");
			this.groupBoxProtection.AccessibleName = resources.GetString("groupBoxProtection.AccessibleName");
			this.groupBoxProtection.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("groupBoxProtection.Anchor")));
			this.groupBoxProtection.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("groupBoxProtection.BackgroundImage")));
			this.groupBoxProtection.Controls.Add(this.labelInstructProtEdit);
			this.groupBoxProtection.Controls.Add(this.buttonPwdEdit);
			this.groupBoxProtection.Controls.Add(this.checkBoxProtEdit);
			this.groupBoxProtection.Controls.Add(this.checkBoxProtAccess);
			this.groupBoxProtection.Controls.Add(this.buttonPwdAccess);
			this.groupBoxProtection.Controls.Add(this.labelInstructProtAccess);
			this.groupBoxProtection.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("groupBoxProtection.Dock")));
			this.groupBoxProtection.Enabled = ((bool)(resources.GetObject("groupBoxProtection.Enabled")));
			this.errorProvider.SetError(this.groupBoxProtection, resources.GetString("groupBoxProtection.Error"));
			this.groupBoxProtection.Font = ((System.Drawing.Font)(resources.GetObject("groupBoxProtection.Font")));
			this.errorProvider.SetIconAlignment(this.groupBoxProtection, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("groupBoxProtection.IconAlignment"))));
			this.errorProvider.SetIconPadding(this.groupBoxProtection, ((int)(resources.GetObject("groupBoxProtection.IconPadding"))));
			this.groupBoxProtection.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("groupBoxProtection.ImeMode")));
			this.groupBoxProtection.Location = ((System.Drawing.Point)(resources.GetObject("groupBoxProtection.Location")));
			this.groupBoxProtection.Name = "groupBoxProtection";
			this.groupBoxProtection.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("groupBoxProtection.RightToLeft")));
			this.groupBoxProtection.Size = ((System.Drawing.Size)(resources.GetObject("groupBoxProtection.Size")));
			this.groupBoxProtection.TabIndex = ((int)(resources.GetObject("groupBoxProtection.TabIndex")));
			this.groupBoxProtection.TabStop = false;
			this.groupBoxProtection.Text = resources.GetString("groupBoxProtection.Text");
			this.toolTip.SetToolTip(this.groupBoxProtection, resources.GetString("groupBoxProtection.ToolTip"));
			this.groupBoxProtection.Visible = ((bool)(resources.GetObject("groupBoxProtection.Visible")));
			// 
			// labelInstructProtEdit
			// 
			this.labelInstructProtEdit.AccessibleDescription = resources.GetString("labelInstructProtEdit.AccessibleDescription");
			this.labelInstructProtEdit.AccessibleName = resources.GetString("labelInstructProtEdit.AccessibleName");
			this.labelInstructProtEdit.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelInstructProtEdit.Anchor")));
			this.labelInstructProtEdit.AutoSize = ((bool)(resources.GetObject("labelInstructProtEdit.AutoSize")));
			this.labelInstructProtEdit.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelInstructProtEdit.Dock")));
			this.labelInstructProtEdit.Enabled = ((bool)(resources.GetObject("labelInstructProtEdit.Enabled")));
			this.errorProvider.SetError(this.labelInstructProtEdit, resources.GetString("labelInstructProtEdit.Error"));
			this.labelInstructProtEdit.Font = ((System.Drawing.Font)(resources.GetObject("labelInstructProtEdit.Font")));
			this.errorProvider.SetIconAlignment(this.labelInstructProtEdit, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("labelInstructProtEdit.IconAlignment"))));
			this.errorProvider.SetIconPadding(this.labelInstructProtEdit, ((int)(resources.GetObject("labelInstructProtEdit.IconPadding"))));
			this.labelInstructProtEdit.Image = ((System.Drawing.Image)(resources.GetObject("labelInstructProtEdit.Image")));
			this.labelInstructProtEdit.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelInstructProtEdit.ImageAlign")));
			this.labelInstructProtEdit.ImageIndex = ((int)(resources.GetObject("labelInstructProtEdit.ImageIndex")));
			this.labelInstructProtEdit.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelInstructProtEdit.ImeMode")));
			this.labelInstructProtEdit.Location = ((System.Drawing.Point)(resources.GetObject("labelInstructProtEdit.Location")));
			this.labelInstructProtEdit.Name = "labelInstructProtEdit";
			this.labelInstructProtEdit.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelInstructProtEdit.RightToLeft")));
			this.labelInstructProtEdit.Size = ((System.Drawing.Size)(resources.GetObject("labelInstructProtEdit.Size")));
			this.labelInstructProtEdit.TabIndex = ((int)(resources.GetObject("labelInstructProtEdit.TabIndex")));
			this.labelInstructProtEdit.Text = resources.GetString("labelInstructProtEdit.Text");
			this.labelInstructProtEdit.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelInstructProtEdit.TextAlign")));
			this.toolTip.SetToolTip(this.labelInstructProtEdit, resources.GetString("labelInstructProtEdit.ToolTip"));
			this.labelInstructProtEdit.Visible = ((bool)(resources.GetObject("labelInstructProtEdit.Visible")));
			// 
			// buttonPwdEdit
			// 
			this.buttonPwdEdit.AccessibleDescription = resources.GetString("buttonPwdEdit.AccessibleDescription");
			this.buttonPwdEdit.AccessibleName = resources.GetString("buttonPwdEdit.AccessibleName");
			this.buttonPwdEdit.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonPwdEdit.Anchor")));
			this.buttonPwdEdit.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonPwdEdit.BackgroundImage")));
			this.buttonPwdEdit.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonPwdEdit.Dock")));
			this.buttonPwdEdit.Enabled = ((bool)(resources.GetObject("buttonPwdEdit.Enabled")));
			this.errorProvider.SetError(this.buttonPwdEdit, resources.GetString("buttonPwdEdit.Error"));
			this.buttonPwdEdit.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonPwdEdit.FlatStyle")));
			this.buttonPwdEdit.Font = ((System.Drawing.Font)(resources.GetObject("buttonPwdEdit.Font")));
			this.errorProvider.SetIconAlignment(this.buttonPwdEdit, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("buttonPwdEdit.IconAlignment"))));
			this.errorProvider.SetIconPadding(this.buttonPwdEdit, ((int)(resources.GetObject("buttonPwdEdit.IconPadding"))));
			this.buttonPwdEdit.Image = ((System.Drawing.Image)(resources.GetObject("buttonPwdEdit.Image")));
			this.buttonPwdEdit.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonPwdEdit.ImageAlign")));
			this.buttonPwdEdit.ImageIndex = ((int)(resources.GetObject("buttonPwdEdit.ImageIndex")));
			this.buttonPwdEdit.ImageList = this.imageListButtons;
			this.buttonPwdEdit.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonPwdEdit.ImeMode")));
			this.buttonPwdEdit.Location = ((System.Drawing.Point)(resources.GetObject("buttonPwdEdit.Location")));
			this.buttonPwdEdit.Name = "buttonPwdEdit";
			this.buttonPwdEdit.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonPwdEdit.RightToLeft")));
			this.buttonPwdEdit.Size = ((System.Drawing.Size)(resources.GetObject("buttonPwdEdit.Size")));
			this.buttonPwdEdit.TabIndex = ((int)(resources.GetObject("buttonPwdEdit.TabIndex")));
			this.buttonPwdEdit.Text = resources.GetString("buttonPwdEdit.Text");
			this.buttonPwdEdit.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonPwdEdit.TextAlign")));
			this.toolTip.SetToolTip(this.buttonPwdEdit, resources.GetString("buttonPwdEdit.ToolTip"));
			this.buttonPwdEdit.Visible = ((bool)(resources.GetObject("buttonPwdEdit.Visible")));
			this.buttonPwdEdit.Click += new System.EventHandler(this.buttonPwdEdit_Click);
			// 
			// checkBoxProtEdit
			// 
			this.checkBoxProtEdit.AccessibleDescription = resources.GetString("checkBoxProtEdit.AccessibleDescription");
			this.checkBoxProtEdit.AccessibleName = resources.GetString("checkBoxProtEdit.AccessibleName");
			this.checkBoxProtEdit.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("checkBoxProtEdit.Anchor")));
			this.checkBoxProtEdit.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("checkBoxProtEdit.Appearance")));
			this.checkBoxProtEdit.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBoxProtEdit.BackgroundImage")));
			this.checkBoxProtEdit.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxProtEdit.CheckAlign")));
			this.checkBoxProtEdit.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("checkBoxProtEdit.Dock")));
			this.checkBoxProtEdit.Enabled = ((bool)(resources.GetObject("checkBoxProtEdit.Enabled")));
			this.errorProvider.SetError(this.checkBoxProtEdit, resources.GetString("checkBoxProtEdit.Error"));
			this.checkBoxProtEdit.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("checkBoxProtEdit.FlatStyle")));
			this.checkBoxProtEdit.Font = ((System.Drawing.Font)(resources.GetObject("checkBoxProtEdit.Font")));
			this.errorProvider.SetIconAlignment(this.checkBoxProtEdit, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("checkBoxProtEdit.IconAlignment"))));
			this.errorProvider.SetIconPadding(this.checkBoxProtEdit, ((int)(resources.GetObject("checkBoxProtEdit.IconPadding"))));
			this.checkBoxProtEdit.Image = ((System.Drawing.Image)(resources.GetObject("checkBoxProtEdit.Image")));
			this.checkBoxProtEdit.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxProtEdit.ImageAlign")));
			this.checkBoxProtEdit.ImageIndex = ((int)(resources.GetObject("checkBoxProtEdit.ImageIndex")));
			this.checkBoxProtEdit.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("checkBoxProtEdit.ImeMode")));
			this.checkBoxProtEdit.Location = ((System.Drawing.Point)(resources.GetObject("checkBoxProtEdit.Location")));
			this.checkBoxProtEdit.Name = "checkBoxProtEdit";
			this.checkBoxProtEdit.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("checkBoxProtEdit.RightToLeft")));
			this.checkBoxProtEdit.Size = ((System.Drawing.Size)(resources.GetObject("checkBoxProtEdit.Size")));
			this.checkBoxProtEdit.TabIndex = ((int)(resources.GetObject("checkBoxProtEdit.TabIndex")));
			this.checkBoxProtEdit.Text = resources.GetString("checkBoxProtEdit.Text");
			this.checkBoxProtEdit.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxProtEdit.TextAlign")));
			this.toolTip.SetToolTip(this.checkBoxProtEdit, resources.GetString("checkBoxProtEdit.ToolTip"));
			this.checkBoxProtEdit.Visible = ((bool)(resources.GetObject("checkBoxProtEdit.Visible")));
			this.checkBoxProtEdit.CheckedChanged += new System.EventHandler(this.checkBoxProtEdit_CheckedChanged);
			// 
			// checkBoxProtAccess
			// 
			this.checkBoxProtAccess.AccessibleDescription = resources.GetString("checkBoxProtAccess.AccessibleDescription");
			this.checkBoxProtAccess.AccessibleName = resources.GetString("checkBoxProtAccess.AccessibleName");
			this.checkBoxProtAccess.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("checkBoxProtAccess.Anchor")));
			this.checkBoxProtAccess.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("checkBoxProtAccess.Appearance")));
			this.checkBoxProtAccess.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBoxProtAccess.BackgroundImage")));
			this.checkBoxProtAccess.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxProtAccess.CheckAlign")));
			this.checkBoxProtAccess.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("checkBoxProtAccess.Dock")));
			this.checkBoxProtAccess.Enabled = ((bool)(resources.GetObject("checkBoxProtAccess.Enabled")));
			this.errorProvider.SetError(this.checkBoxProtAccess, resources.GetString("checkBoxProtAccess.Error"));
			this.checkBoxProtAccess.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("checkBoxProtAccess.FlatStyle")));
			this.checkBoxProtAccess.Font = ((System.Drawing.Font)(resources.GetObject("checkBoxProtAccess.Font")));
			this.errorProvider.SetIconAlignment(this.checkBoxProtAccess, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("checkBoxProtAccess.IconAlignment"))));
			this.errorProvider.SetIconPadding(this.checkBoxProtAccess, ((int)(resources.GetObject("checkBoxProtAccess.IconPadding"))));
			this.checkBoxProtAccess.Image = ((System.Drawing.Image)(resources.GetObject("checkBoxProtAccess.Image")));
			this.checkBoxProtAccess.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxProtAccess.ImageAlign")));
			this.checkBoxProtAccess.ImageIndex = ((int)(resources.GetObject("checkBoxProtAccess.ImageIndex")));
			this.checkBoxProtAccess.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("checkBoxProtAccess.ImeMode")));
			this.checkBoxProtAccess.Location = ((System.Drawing.Point)(resources.GetObject("checkBoxProtAccess.Location")));
			this.checkBoxProtAccess.Name = "checkBoxProtAccess";
			this.checkBoxProtAccess.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("checkBoxProtAccess.RightToLeft")));
			this.checkBoxProtAccess.Size = ((System.Drawing.Size)(resources.GetObject("checkBoxProtAccess.Size")));
			this.checkBoxProtAccess.TabIndex = ((int)(resources.GetObject("checkBoxProtAccess.TabIndex")));
			this.checkBoxProtAccess.Text = resources.GetString("checkBoxProtAccess.Text");
			this.checkBoxProtAccess.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxProtAccess.TextAlign")));
			this.toolTip.SetToolTip(this.checkBoxProtAccess, resources.GetString("checkBoxProtAccess.ToolTip"));
			this.checkBoxProtAccess.Visible = ((bool)(resources.GetObject("checkBoxProtAccess.Visible")));
			this.checkBoxProtAccess.CheckedChanged += new System.EventHandler(this.checkBoxProtAccess_CheckedChanged);
			// 
			// buttonPwdAccess
			// 
			this.buttonPwdAccess.AccessibleDescription = resources.GetString("buttonPwdAccess.AccessibleDescription");
			this.buttonPwdAccess.AccessibleName = resources.GetString("buttonPwdAccess.AccessibleName");
			this.buttonPwdAccess.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonPwdAccess.Anchor")));
			this.buttonPwdAccess.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonPwdAccess.BackgroundImage")));
			this.buttonPwdAccess.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonPwdAccess.Dock")));
			this.buttonPwdAccess.Enabled = ((bool)(resources.GetObject("buttonPwdAccess.Enabled")));
			this.errorProvider.SetError(this.buttonPwdAccess, resources.GetString("buttonPwdAccess.Error"));
			this.buttonPwdAccess.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonPwdAccess.FlatStyle")));
			this.buttonPwdAccess.Font = ((System.Drawing.Font)(resources.GetObject("buttonPwdAccess.Font")));
			this.errorProvider.SetIconAlignment(this.buttonPwdAccess, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("buttonPwdAccess.IconAlignment"))));
			this.errorProvider.SetIconPadding(this.buttonPwdAccess, ((int)(resources.GetObject("buttonPwdAccess.IconPadding"))));
			this.buttonPwdAccess.Image = ((System.Drawing.Image)(resources.GetObject("buttonPwdAccess.Image")));
			this.buttonPwdAccess.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonPwdAccess.ImageAlign")));
			this.buttonPwdAccess.ImageIndex = ((int)(resources.GetObject("buttonPwdAccess.ImageIndex")));
			this.buttonPwdAccess.ImageList = this.imageListButtons;
			this.buttonPwdAccess.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonPwdAccess.ImeMode")));
			this.buttonPwdAccess.Location = ((System.Drawing.Point)(resources.GetObject("buttonPwdAccess.Location")));
			this.buttonPwdAccess.Name = "buttonPwdAccess";
			this.buttonPwdAccess.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonPwdAccess.RightToLeft")));
			this.buttonPwdAccess.Size = ((System.Drawing.Size)(resources.GetObject("buttonPwdAccess.Size")));
			this.buttonPwdAccess.TabIndex = ((int)(resources.GetObject("buttonPwdAccess.TabIndex")));
			this.buttonPwdAccess.Text = resources.GetString("buttonPwdAccess.Text");
			this.buttonPwdAccess.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonPwdAccess.TextAlign")));
			this.toolTip.SetToolTip(this.buttonPwdAccess, resources.GetString("buttonPwdAccess.ToolTip"));
			this.buttonPwdAccess.Visible = ((bool)(resources.GetObject("buttonPwdAccess.Visible")));
			this.buttonPwdAccess.Click += new System.EventHandler(this.buttonPwdAccess_Click);
			// 
			// labelInstructProtAccess
			// 
			this.labelInstructProtAccess.AccessibleDescription = resources.GetString("labelInstructProtAccess.AccessibleDescription");
			this.labelInstructProtAccess.AccessibleName = resources.GetString("labelInstructProtAccess.AccessibleName");
			this.labelInstructProtAccess.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelInstructProtAccess.Anchor")));
			this.labelInstructProtAccess.AutoSize = ((bool)(resources.GetObject("labelInstructProtAccess.AutoSize")));
			this.labelInstructProtAccess.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelInstructProtAccess.Dock")));
			this.labelInstructProtAccess.Enabled = ((bool)(resources.GetObject("labelInstructProtAccess.Enabled")));
			this.errorProvider.SetError(this.labelInstructProtAccess, resources.GetString("labelInstructProtAccess.Error"));
			this.labelInstructProtAccess.Font = ((System.Drawing.Font)(resources.GetObject("labelInstructProtAccess.Font")));
			this.errorProvider.SetIconAlignment(this.labelInstructProtAccess, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("labelInstructProtAccess.IconAlignment"))));
			this.errorProvider.SetIconPadding(this.labelInstructProtAccess, ((int)(resources.GetObject("labelInstructProtAccess.IconPadding"))));
			this.labelInstructProtAccess.Image = ((System.Drawing.Image)(resources.GetObject("labelInstructProtAccess.Image")));
			this.labelInstructProtAccess.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelInstructProtAccess.ImageAlign")));
			this.labelInstructProtAccess.ImageIndex = ((int)(resources.GetObject("labelInstructProtAccess.ImageIndex")));
			this.labelInstructProtAccess.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelInstructProtAccess.ImeMode")));
			this.labelInstructProtAccess.Location = ((System.Drawing.Point)(resources.GetObject("labelInstructProtAccess.Location")));
			this.labelInstructProtAccess.Name = "labelInstructProtAccess";
			this.labelInstructProtAccess.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelInstructProtAccess.RightToLeft")));
			this.labelInstructProtAccess.Size = ((System.Drawing.Size)(resources.GetObject("labelInstructProtAccess.Size")));
			this.labelInstructProtAccess.TabIndex = ((int)(resources.GetObject("labelInstructProtAccess.TabIndex")));
			this.labelInstructProtAccess.Text = resources.GetString("labelInstructProtAccess.Text");
			this.labelInstructProtAccess.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelInstructProtAccess.TextAlign")));
			this.toolTip.SetToolTip(this.labelInstructProtAccess, resources.GetString("labelInstructProtAccess.ToolTip"));
			this.labelInstructProtAccess.Visible = ((bool)(resources.GetObject("labelInstructProtAccess.Visible")));
			// 
			// groupBoxProps
			// 
			this.groupBoxProps.AccessibleDescription = resources.GetString("groupBoxProps.AccessibleDescription");
			this.groupBoxProps.AccessibleName = resources.GetString("groupBoxProps.AccessibleName");
			this.groupBoxProps.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("groupBoxProps.Anchor")));
			this.groupBoxProps.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("groupBoxProps.BackgroundImage")));
			this.groupBoxProps.Controls.Add(this.comboBoxSport);
			this.groupBoxProps.Controls.Add(this.buttonNewName);
			this.groupBoxProps.Controls.Add(this.buttonBrowse);
			this.groupBoxProps.Controls.Add(this.labelFileName);
			this.groupBoxProps.Controls.Add(this.buttonNewFileName);
			this.groupBoxProps.Controls.Add(this.checkBoxIsImport);
			this.groupBoxProps.Controls.Add(this.textBoxName);
			this.groupBoxProps.Controls.Add(this.labelName);
			this.groupBoxProps.Controls.Add(this.textBoxFileName);
			this.groupBoxProps.Controls.Add(this.labelSport);
			this.groupBoxProps.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("groupBoxProps.Dock")));
			this.groupBoxProps.Enabled = ((bool)(resources.GetObject("groupBoxProps.Enabled")));
			this.errorProvider.SetError(this.groupBoxProps, resources.GetString("groupBoxProps.Error"));
			this.groupBoxProps.Font = ((System.Drawing.Font)(resources.GetObject("groupBoxProps.Font")));
			this.errorProvider.SetIconAlignment(this.groupBoxProps, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("groupBoxProps.IconAlignment"))));
			this.errorProvider.SetIconPadding(this.groupBoxProps, ((int)(resources.GetObject("groupBoxProps.IconPadding"))));
			this.groupBoxProps.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("groupBoxProps.ImeMode")));
			this.groupBoxProps.Location = ((System.Drawing.Point)(resources.GetObject("groupBoxProps.Location")));
			this.groupBoxProps.Name = "groupBoxProps";
			this.groupBoxProps.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("groupBoxProps.RightToLeft")));
			this.groupBoxProps.Size = ((System.Drawing.Size)(resources.GetObject("groupBoxProps.Size")));
			this.groupBoxProps.TabIndex = ((int)(resources.GetObject("groupBoxProps.TabIndex")));
			this.groupBoxProps.TabStop = false;
			this.groupBoxProps.Text = resources.GetString("groupBoxProps.Text");
			this.toolTip.SetToolTip(this.groupBoxProps, resources.GetString("groupBoxProps.ToolTip"));
			this.groupBoxProps.Visible = ((bool)(resources.GetObject("groupBoxProps.Visible")));
			// 
			// comboBoxSport
			// 
			this.comboBoxSport.AccessibleDescription = resources.GetString("comboBoxSport.AccessibleDescription");
			this.comboBoxSport.AccessibleName = resources.GetString("comboBoxSport.AccessibleName");
			this.comboBoxSport.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("comboBoxSport.Anchor")));
			this.comboBoxSport.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("comboBoxSport.BackgroundImage")));
			this.comboBoxSport.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("comboBoxSport.Dock")));
			this.comboBoxSport.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSport.Enabled = ((bool)(resources.GetObject("comboBoxSport.Enabled")));
			this.errorProvider.SetError(this.comboBoxSport, resources.GetString("comboBoxSport.Error"));
			this.comboBoxSport.Font = ((System.Drawing.Font)(resources.GetObject("comboBoxSport.Font")));
			this.errorProvider.SetIconAlignment(this.comboBoxSport, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("comboBoxSport.IconAlignment"))));
			this.errorProvider.SetIconPadding(this.comboBoxSport, ((int)(resources.GetObject("comboBoxSport.IconPadding"))));
			this.comboBoxSport.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("comboBoxSport.ImeMode")));
			this.comboBoxSport.IntegralHeight = ((bool)(resources.GetObject("comboBoxSport.IntegralHeight")));
			this.comboBoxSport.ItemHeight = ((int)(resources.GetObject("comboBoxSport.ItemHeight")));
			this.comboBoxSport.Location = ((System.Drawing.Point)(resources.GetObject("comboBoxSport.Location")));
			this.comboBoxSport.MaxDropDownItems = ((int)(resources.GetObject("comboBoxSport.MaxDropDownItems")));
			this.comboBoxSport.MaxLength = ((int)(resources.GetObject("comboBoxSport.MaxLength")));
			this.comboBoxSport.Name = "comboBoxSport";
			this.comboBoxSport.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("comboBoxSport.RightToLeft")));
			this.comboBoxSport.Size = ((System.Drawing.Size)(resources.GetObject("comboBoxSport.Size")));
			this.comboBoxSport.TabIndex = ((int)(resources.GetObject("comboBoxSport.TabIndex")));
			this.comboBoxSport.Text = resources.GetString("comboBoxSport.Text");
			this.toolTip.SetToolTip(this.comboBoxSport, resources.GetString("comboBoxSport.ToolTip"));
			this.comboBoxSport.Visible = ((bool)(resources.GetObject("comboBoxSport.Visible")));
			this.comboBoxSport.SelectedIndexChanged += new System.EventHandler(this.comboBoxSport_SelectedIndexChanged);
			// 
			// labelSport
			// 
			this.labelSport.AccessibleDescription = resources.GetString("labelSport.AccessibleDescription");
			this.labelSport.AccessibleName = resources.GetString("labelSport.AccessibleName");
			this.labelSport.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelSport.Anchor")));
			this.labelSport.AutoSize = ((bool)(resources.GetObject("labelSport.AutoSize")));
			this.labelSport.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelSport.Dock")));
			this.labelSport.Enabled = ((bool)(resources.GetObject("labelSport.Enabled")));
			this.errorProvider.SetError(this.labelSport, resources.GetString("labelSport.Error"));
			this.labelSport.Font = ((System.Drawing.Font)(resources.GetObject("labelSport.Font")));
			this.errorProvider.SetIconAlignment(this.labelSport, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("labelSport.IconAlignment"))));
			this.errorProvider.SetIconPadding(this.labelSport, ((int)(resources.GetObject("labelSport.IconPadding"))));
			this.labelSport.Image = ((System.Drawing.Image)(resources.GetObject("labelSport.Image")));
			this.labelSport.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelSport.ImageAlign")));
			this.labelSport.ImageIndex = ((int)(resources.GetObject("labelSport.ImageIndex")));
			this.labelSport.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelSport.ImeMode")));
			this.labelSport.Location = ((System.Drawing.Point)(resources.GetObject("labelSport.Location")));
			this.labelSport.Name = "labelSport";
			this.labelSport.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelSport.RightToLeft")));
			this.labelSport.Size = ((System.Drawing.Size)(resources.GetObject("labelSport.Size")));
			this.labelSport.TabIndex = ((int)(resources.GetObject("labelSport.TabIndex")));
			this.labelSport.Text = resources.GetString("labelSport.Text");
			this.labelSport.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelSport.TextAlign")));
			this.toolTip.SetToolTip(this.labelSport, resources.GetString("labelSport.ToolTip"));
			this.labelSport.Visible = ((bool)(resources.GetObject("labelSport.Visible")));
			// 
			// openFileDialog
			// 
			this.openFileDialog.CheckFileExists = false;
			this.openFileDialog.DefaultExt = "zip";
			this.openFileDialog.Filter = resources.GetString("openFileDialog.Filter");
			this.openFileDialog.Title = resources.GetString("openFileDialog.Title");
			// 
			// FormSymCollEdit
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
			this.Controls.Add(this.groupBoxProps);
			this.Controls.Add(this.groupBoxProtection);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximizeBox = false;
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimizeBox = false;
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "FormSymCollEdit";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.ShowInTaskbar = false;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.groupBoxProtection.ResumeLayout(false);
			this.groupBoxProps.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#region Init
		/// <summary>
		/// Runs under the lock so that filling the controls neither validates nor proposes a file
		/// name nor opens a password dialog.
		/// </summary>
		private void Init()
		{
			lockNotifyChange += 1;

			this.textBoxName.Text = this.symLibColl.Name;
			this.textBoxFileName.Text = this.symLibColl.FileName;
			this.checkBoxIsImport.Checked = this.symLibColl.IsImport;

			// Sorting is on while the known sports are added so they appear in alphabetical order.
			// It is turned off before the empty Sport is inserted, so that entry stays first.
			this.comboBoxSport.Sorted = true;
			foreach (ObdaRa.Coach.Sports.Sport sport in ObdaRa.Coach.Sports.SportsManager.Instance.KnownSports)
				this.comboBoxSport.Items.Add(sport);
			this.comboBoxSport.Sorted = false;
			this.comboBoxSport.Items.Insert(0, new ObdaRa.Coach.Sports.Sport());
			this.comboBoxSport.SelectedItem = this.symLibColl.Sport;

			// An Id of 0 marks a collection with no id yet; only such a collection gets proposals
			// for empty fields and turns on automatic file-name proposal.
			if (this.symLibColl.Id == 0)
			{
				if (this.textBoxName.TextLength == 0)
					ProposeName();
				if (this.textBoxFileName.TextLength == 0)
					ProposeFileName();
				this.autoProposeFileName = true;
			}

			// Setting these under the lock keeps CheckedChangeProt from asking for a password that
			// already exists.
			this.checkBoxProtEdit.Checked = this.symLibColl.Protection.IsProtectedFor(SymbolProtectionScope.Edit);
			this.checkBoxProtAccess.Checked = this.symLibColl.Protection.IsProtectedFor(SymbolProtectionScope.Access);

			lockNotifyChange -= 1;

			// buttonBrowse_Click updates this option after each pick, so the next dialog opens in
			// the last folder used.
			this.openFileDialog.InitialDirectory = ObdaRa.Coach.Options.CoachOpt.SymCollPathCur;
		}

		public SymbolLibCollection SymLibColl
		{
			get { return this.symLibColl; }
		}

		public bool ReloadedSymLibColl
		{
			get { return this.reloadedSymLibColl; }
		}

		/// <summary>
		/// After OK this compares the result's name, not the name at opening, with oldName.
		/// </summary>
		public bool ModifiedName
		{
			get { return this.symLibColl.Name != this.oldName; }
		}

		public bool ModifiedSport
		{
			get { return !this.symLibColl.Sport.Equals(this.oldSport); }
		}
		#endregion
		#region Name
		private void buttonNewName_Click(object sender, System.EventArgs e)
		{
			ProposeName();
		}

		private void ProposeName()
		{
			// The default name is made unique only against collections of the currently selected
			// sport. Setting the text fires textBoxName_TextChanged, which validates the name and
			// may also propose a file name.
			string name = this.symLibColl.GetDefaultName(true);
			ObdaRa.Coach.Doc.NameMgr.CheckDupName(ref name, false, new ObdaRa.Shared.Tools.Collections.AdaptedEnumerable(OtherSymLibCollsForCurrrentSport, new ObdaRa.Shared.Tools.Collections.EnumerationAdapter(EnumerateSymCollNameAdapter)), true);
			this.textBoxName.Text = name;
		}

		private object EnumerateSymCollNameAdapter(object symLibColl)
		{
			return ((SymbolLibCollection)symLibColl).Name;
		}
		#endregion
		#region File name
		private void buttonBrowse_Click(object sender, System.EventArgs e)
		{
			// CheckFileExists is false, so the user may name a file that does not exist yet. The
			// folder is remembered even when the validation below rejects the file.
			this.openFileDialog.FileName = this.textBoxFileName.Text.Trim();
			if (this.openFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				string fileName = this.openFileDialog.FileName;
				ObdaRa.Coach.Options.CoachOpt.SymCollPathCur = System.IO.Path.GetDirectoryName(fileName);
				string message = GetFileNameValidation(fileName);
				if (message.Length != 0)
				{
					ObdaRa.Shared.Tools.MsgBox.Show(message);
					return;
				}
				this.lockNotifyChange += 1;
				this.textBoxFileName.Text = fileName;
				this.lockNotifyChange -= 1;
				// After a manual pick, later name edits no longer overwrite the file name.
				this.autoProposeFileName = false;
			}
		}

		private void buttonNewFileName_Click(object sender, System.EventArgs e)
		{
			ProposeFileName();
			// For a new collection, asking for a generated file name turns automatic proposal back
			// on, even after an earlier browse.
			if (this.symLibColl.Id == 0)
				this.autoProposeFileName = true;
		}

		private void ProposeFileName()
		{
			// Unlike names, file names must be unique across all other collections, whatever their
			// sport.
			string fileName = SymbolLibCollection.GenerateSymCollFileName(this.textBoxName.Text);
			ObdaRa.Coach.Doc.NameMgr.CheckDupName(ref fileName, true, new ObdaRa.Shared.Tools.Collections.AdaptedEnumerable(this.otherSymLibColls, new ObdaRa.Shared.Tools.Collections.EnumerationAdapter(EnumerateSymCollFileNameAdapter)), true);
			this.lockNotifyChange += 1;
			this.textBoxFileName.Text = fileName;
			this.lockNotifyChange -= 1;
		}

		private object EnumerateSymCollFileNameAdapter(object symLibColl)
		{
			return ((SymbolLibCollection)symLibColl).FileName;
		}
		#endregion
		#region Name and sport
		private System.Collections.IEnumerable OtherSymLibCollsForCurrrentSport
		{
			// A new filtered view is built on every access from the combo's current selection, so
			// it always follows the chosen sport.
			get { return new ObdaRa.Shared.Tools.Collections.FilteredEnumerable(this.otherSymLibColls, new EnumerationFilterSport(comboBoxSport.SelectedItem as ObdaRa.Coach.Sports.Sport)); }
		}

		private class EnumerationFilterSport : ObdaRa.Shared.Tools.Collections.IEnumerationFilter
		{
			private ObdaRa.Coach.Sports.Sport sport;

			public EnumerationFilterSport(ObdaRa.Coach.Sports.Sport sport)
			{
				// A null selection is treated as Sport.Empty, so only collections without a sport
				// match it.
				this.sport = (sport == null) ? ObdaRa.Coach.Sports.Sport.Empty : sport;
			}

			public bool FilterEnumeratedItem(object item)
			{
				return ((SymbolLibCollection)item).Sport.Equals(sport);
			}
		}
		#endregion
		#region Protection
		/// <summary>
		/// Password dialogs change only this clone; the collection gets it only when buttonOK_Click
		/// assigns it, so Cancel discards all password changes.
		/// </summary>
		private SymbolProtection EditableProtection
		{
			get
			{
				if (this.protection == null)
					this.protection = (SymbolProtection)this.symLibColl.Protection.Clone();
				return this.protection;
			}
		}

		private void buttonPwdEdit_Click(object sender, System.EventArgs e)
		{
			ChangePassword(SymbolProtectionScope.Edit);
		}

		private void buttonPwdAccess_Click(object sender, System.EventArgs e)
		{
			ChangePassword(SymbolProtectionScope.Access);
		}

		/// <summary>
		/// Returns false and leaves the checkbox alone if the password dialog is cancelled. On OK
		/// it ticks the box under the lock so that CheckedChangeProt does not ask again.
		/// </summary>
		private bool ChangePassword(SymbolProtectionScope scope)
		{
			if (!ChangePasswordDlg(scope))
				return false;

			this.lockNotifyChange += 1;
			if (scope == SymbolProtectionScope.Edit)
				this.checkBoxProtEdit.Checked = true;
			else
				this.checkBoxProtAccess.Checked = true;
			this.lockNotifyChange -= 1;

			return true;
		}

		private bool ChangePasswordDlg(SymbolProtectionScope scope)
		{
			using (FormSymChangePassword formDlg = new FormSymChangePassword(EditableProtection, scope))
				return (formDlg.ShowDialog(this) == DialogResult.OK);
		}

		private void checkBoxProtEdit_CheckedChanged(object sender, System.EventArgs e)
		{
			CheckedChangeProt((System.Windows.Forms.CheckBox)sender, SymbolProtectionScope.Edit);
		}

		private void checkBoxProtAccess_CheckedChanged(object sender, System.EventArgs e)
		{
			CheckedChangeProt((System.Windows.Forms.CheckBox)sender, SymbolProtectionScope.Access);
		}

		/// <summary>
		/// Only ticking is handled. The tick stands if the copy is already protected for this scope
		/// or the user sets a password now; otherwise the box is unticked under the lock. Unticking
		/// keeps the password until OK clears it.
		/// </summary>
		private void CheckedChangeProt(System.Windows.Forms.CheckBox checkBox, SymbolProtectionScope scope)
		{
			if (this.lockNotifyChange != 0 || !checkBox.Checked || EnsureProtection(scope))
				return;
			this.lockNotifyChange += 1;
			checkBox.Checked = false;
			this.lockNotifyChange -= 1;
		}

		private bool EnsureProtection(SymbolProtectionScope scope)
		{
			return (EditableProtection.IsProtectedFor(scope) || ChangePasswordDlg(scope));
		}
		#endregion
		#region Validation
		/// <summary>
		/// OK is enabled only while the name is valid, and a file name is proposed only from a
		/// valid name.
		/// </summary>
		private void textBoxName_TextChanged(object sender, System.EventArgs e)
		{
			if (this.lockNotifyChange != 0)
				return;

			bool isNameOk = ValidateName();

			this.buttonOK.Enabled = isNameOk;

			if (this.autoProposeFileName)
			{
				if (isNameOk)
					ProposeFileName();
			}
		}

		/// <summary>
		/// The name must be unique within its sport, so a name that was free under one sport may
		/// clash after switching to another.
		/// </summary>
		private void comboBoxSport_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (this.lockNotifyChange != 0)
				return;
			this.buttonOK.Enabled = ValidateName();			
		}
		/// <summary>
		/// The trimmed text is compared by exact, case-sensitive string equality with the other
		/// names.
		/// </summary>
		private bool ValidateName()
		{
			string name = this.textBoxName.Text.Trim();
			if (name.Length == 0)
			{
				SetErrorText(ObdaRa.Shared.Tools.ResMgr.GetString("UI_SymLib_EditSymCollMissingName"), this.textBoxName);
				return false;
			}

			foreach (SymbolLibCollection symLibColl in OtherSymLibCollsForCurrrentSport)
			{
				if (symLibColl.Name != name)
					continue;
				SetErrorText(ObdaRa.Shared.Tools.ResMgr.GetString("UI_SymLib_EditSymCollUniqueName"), this.textBoxName);
				return false;
			}

			SetErrorText(string.Empty, this.textBoxName);
			return true;
		}

		private bool ValidateFileName()
		{
			string message = GetFileNameValidation(this.textBoxFileName.Text);
			SetErrorText(message, this.textBoxFileName);
			return (message.Length == 0);
		}

		/// <summary>
		/// Returns an empty string when the name is acceptable, or else the message; the browse
		/// handler and ValidateFileName both use it.
		/// </summary>
		private string GetFileNameValidation(string fileName)
		{
			fileName = fileName.Trim();
			if (fileName.Length == 0)
				return ObdaRa.Shared.Tools.ResMgr.GetString("UI_SymLib_EditSymCollMissingFileName");

			foreach (SymbolLibCollection symLibColl in this.otherSymLibColls)
			{
				if (symLibColl.MatchesFileName(fileName))
					return ObdaRa.Shared.Tools.ResMgr.GetString("UI_SymLib_EditSymCollUniqueFileName", fileName, symLibColl.Name);
			}

			return string.Empty;
		}

		/// <summary>
		/// The error is set only when it differs; an empty string removes the icon.
		/// </summary>
		private void SetErrorText(string error, System.Windows.Forms.Control control)
		{
			if (this.errorProvider.GetError(control) != error)
				this.errorProvider.SetError(control, error);
		}
		#endregion
		#region Buttons OK and Cancel
		/// <summary>
		/// Returns whether OK may go on. The prompt is shown only when an existing collection that
		/// had a file moves to a different file while its symbols are in use. Yes keeps the new
		/// file, No restores the old one and goes on, and Cancel stays in the dialog.
		/// </summary>
		private bool CheckFileNameChange()
		{
			// Check if file name is changed on a library with existing symbols
			if (this.allSymIds == null || this.symLibColl.Id == 0 || this.symLibColl.FileName.Length == 0)
				return true;

			string fileName = this.textBoxFileName.Text.Trim();
			if (this.symLibColl.MatchesFileName(fileName))
				return true;

			// Cached so that pressing OK again does not repeat the usage scan.
			if (this.areSymbolsUsed < 0)
				this.areSymbolsUsed = SymbolManager.Instance.AreSymbolsUsed(this.symLibColl.Id, this.allSymIds) ? 1 : 0;
			if (this.areSymbolsUsed <= 0)
				return true;

			DialogResult answer = ObdaRa.Shared.Tools.MsgBox.ShowRes("Messages_SymLib_AskChangeSymCollFile", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
			if (answer == DialogResult.No)
			{
				this.lockNotifyChange += 1;
				this.textBoxFileName.Text = this.symLibColl.FileName;
				this.lockNotifyChange -= 1;
			}

			return (answer != DialogResult.Cancel);
		}

		/// <summary>
		/// The order matters: both validations and the file-move prompt run before anything in the
		/// collection is changed.
		/// </summary>
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			if (!ValidateName() || !ValidateFileName())
				return;
			if (!CheckFileNameChange())
				return;

			// A collection not yet marked modified is copied and the copy is flagged, so the edits
			// land on the copy; an already modified collection is edited in place.
			SymbolLibCollection newSymLibColl = this.symLibColl;
			if (!newSymLibColl.IsModified)
			{
				newSymLibColl = new SymbolLibCollection(newSymLibColl);
				newSymLibColl.IsModified = true;
			}

			// A ticked box still needs a password in the copy, or OK stops here; an unticked scope
			// has its password cleared.
			if (this.checkBoxProtEdit.Checked)
			{
				if (!EnsureProtection(SymbolProtectionScope.Edit))
					return;
			}
			else
				EditableProtection.ClearPassword(SymbolProtectionScope.Edit);
			
			if (this.checkBoxProtAccess.Checked)
			{
				if (!EnsureProtection(SymbolProtectionScope.Access))
					return;
			}
			else
				EditableProtection.ClearPassword(SymbolProtectionScope.Access);
			
			newSymLibColl.Name = this.textBoxName.Text.Trim();
			newSymLibColl.Sport = this.comboBoxSport.SelectedItem as ObdaRa.Coach.Sports.Sport;
			newSymLibColl.Protection = EditableProtection;

			string fileName = this.textBoxFileName.Text.Trim();
			// When the file changes to one that exists, it is loaded. A protected file must match
			// this protection. An unprotected file must match the sport and takes the dialog's
			// name and protection. The loaded collection then keeps the old Id.
			if (!newSymLibColl.MatchesFileName(fileName))
			{
				bool isRead = false;
				if (System.IO.File.Exists(fileName))
				{
					int id = newSymLibColl.Id; // Probably no id has been assigned, but copy anyway
					try
					{
						SymbolLibCollection readSymLibColl = new SymbolLibCollection();
						readSymLibColl.LoadFromZip(fileName);

						// Check if protection compatible
						if (readSymLibColl.Protection.IsProtected)
						{
							if (!newSymLibColl.MatchesProtection(readSymLibColl))
							{
								ObdaRa.Shared.Tools.MsgBox.Show(ObdaRa.Shared.Tools.ResMgr.GetString("Messages_SymLib_ChangeFileIncompatibleProt", fileName));
								return;
							}
						}
						else
						{
							// Check if same sport
							if (!newSymLibColl.MatchesSport(readSymLibColl))
							{
								ObdaRa.Shared.Tools.MsgBox.Show(ObdaRa.Shared.Tools.ResMgr.GetString("Messages_SymLib_ChangeFileIncompatibleSport", fileName));
								return;
							}

							// Append properties that can be changed
							readSymLibColl.Name = newSymLibColl.Name;
							readSymLibColl.Protection = newSymLibColl.Protection;
						}

						// Use read symbol library collection
						newSymLibColl = readSymLibColl;
						newSymLibColl.Id = id;
						isRead = true;
						this.reloadedSymLibColl = true;
					}
					catch (System.Exception ex)
					{
						// The file exists but cannot be loaded; report it and stay in the dialog.
						ObdaRa.Shared.Tools.MsgBox.Show(ex.Message);
						return;
					}
				}

				// Reached when the file does not exist; then only the file name
				// changes on the current result.
				if (!isRead)
					newSymLibColl.FileName = fileName;
			}

			// Applied to whichever object became the result, including a collection loaded from
			// file.
			newSymLibColl.IsImport = this.checkBoxIsImport.Checked;

			this.symLibColl = newSymLibColl;
			// Setting DialogResult closes the modal dialog; SymLibColl now returns the result.
			this.DialogResult = DialogResult.OK;
		}
		#endregion
	}
}
