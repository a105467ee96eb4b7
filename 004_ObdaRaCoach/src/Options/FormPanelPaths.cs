/*
 * Shows four path settings from CoachOpt in text boxes, lets each browse button fill its box
 * through a dialog, and on Save validates every entry, writes it back to CoachOpt and reports
 * whether the line library file changed. Blank entries are replaced by the matching default before
 * validation. The lockPathTextChanged flag is shared by OnLoad, SetPathName and both validators,
 * so text the code writes itself does not reach SetModified through textBoxPath_TextChanged. A
 * failed validation selects the offending box and throws an ApplicationException with a resource
 * message, and fields saved before it stay written to CoachOpt.
 */
using System;
using System.IO;
using System.Drawing;
using System.Text;
using System.Data;
using System.ComponentModel;
using System.Windows.Forms;

using ObdaRa.Shared.Tools;

namespace ObdaRa.Coach.Options {
	/// <summary>
	///		Section for options.
	/// </summary>
	public class FormPanelPaths : COptionPanel {
		#region Fields

		/// <summary>
		/// True only while this class sets a text box's text itself; textBoxPath_TextChanged checks
		/// it so that only user edits mark the panel modified.
		/// </summary>
		private bool lockPathTextChanged;
		#endregion //Fields

		#region Components

		private TextBox textBoxSymCollPath;
		private Label labelSymCollPath;
		private Label labelHintDefault;

		private TextBox textBoxLineLibFile;
		private Label labelLineLibFile;

		private TextBox textBoxImagePath;
		private Label labelImagePath;

		private TextBox textBoxImportPath;
		private Label labelImportPath;

		private Button buttonSymCollPath;
		private Button buttonLineLibFile;
		private Button buttonImagePath;
		private Button buttonImportPath;

		private FolderBrowserDialog folderBrowserImage;
		private OpenFileDialog openFileDialogLineLib;
		private FolderBrowserDialog folderBrowserSymColl;
		private FolderBrowserDialog folderBrowserImport;

		private ImageList imageList;
		private System.ComponentModel.IContainer components;
		#endregion //Components

		#region Methods (lifecycle)

		/// <summary>
		///		Constructor.
		/// </summary>
		public FormPanelPaths() {
			InitializeComponent();
		}//FormPanelPaths()


		/// <summary>
		///		Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			// The components container owns imageList, so disposing it releases the button images.
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}


		/// <summary>
		///		Initilize Windows Designer.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormPanelPaths));
			this.buttonImagePath = new System.Windows.Forms.Button();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.textBoxImagePath = new System.Windows.Forms.TextBox();
			this.labelImagePath = new System.Windows.Forms.Label();
			this.buttonLineLibFile = new System.Windows.Forms.Button();
			this.textBoxLineLibFile = new System.Windows.Forms.TextBox();
			this.labelLineLibFile = new System.Windows.Forms.Label();
			this.buttonSymCollPath = new System.Windows.Forms.Button();
			this.textBoxSymCollPath = new System.Windows.Forms.TextBox();
			this.labelSymCollPath = new System.Windows.Forms.Label();
			this.folderBrowserImage = new System.Windows.Forms.FolderBrowserDialog();
			this.openFileDialogLineLib = new System.Windows.Forms.OpenFileDialog();
			this.folderBrowserSymColl = new System.Windows.Forms.FolderBrowserDialog();
			this.labelHintDefault = new System.Windows.Forms.Label();
			this.textBoxImportPath = new System.Windows.Forms.TextBox();
			this.buttonImportPath = new System.Windows.Forms.Button();
			this.labelImportPath = new System.Windows.Forms.Label();
			this.folderBrowserImport = new System.Windows.Forms.FolderBrowserDialog();
			this.SuspendLayout();
			// 
			// buttonImagePath
			// 
			this.buttonImagePath.AccessibleDescription = resources.GetString("buttonImagePath.AccessibleDescription");
			this.buttonImagePath.AccessibleName = resources.GetString("buttonImagePath.AccessibleName");
			this.buttonImagePath.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonImagePath.Anchor")));
			this.buttonImagePath.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonImagePath.BackgroundImage")));
			this.buttonImagePath.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonImagePath.Dock")));
			this.buttonImagePath.Enabled = ((bool)(resources.GetObject("buttonImagePath.Enabled")));
			this.buttonImagePath.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonImagePath.FlatStyle")));
			this.buttonImagePath.Font = ((System.Drawing.Font)(resources.GetObject("buttonImagePath.Font")));
			this.buttonImagePath.Image = ((System.Drawing.Image)(resources.GetObject("buttonImagePath.Image")));
			this.buttonImagePath.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonImagePath.ImageAlign")));
			this.buttonImagePath.ImageIndex = ((int)(resources.GetObject("buttonImagePath.ImageIndex")));
			this.buttonImagePath.ImageList = this.imageList;
			this.buttonImagePath.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonImagePath.ImeMode")));
			this.buttonImagePath.Location = ((System.Drawing.Point)(resources.GetObject("buttonImagePath.Location")));
			this.buttonImagePath.Name = "buttonImagePath";
			this.buttonImagePath.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonImagePath.RightToLeft")));
			this.buttonImagePath.Size = ((System.Drawing.Size)(resources.GetObject("buttonImagePath.Size")));
			this.buttonImagePath.TabIndex = ((int)(resources.GetObject("buttonImagePath.TabIndex")));
			this.buttonImagePath.Text = resources.GetString("buttonImagePath.Text");
			this.buttonImagePath.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonImagePath.TextAlign")));
			this.buttonImagePath.Visible = ((bool)(resources.GetObject("buttonImagePath.Visible")));
			this.buttonImagePath.Click += new System.EventHandler(this.buttonImagePath_Click);
			// 
			// imageList
			// 
			this.imageList.ImageSize = ((System.Drawing.Size)(resources.GetObject("imageList.ImageSize")));
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// textBoxImagePath
			// 
			this.textBoxImagePath.AccessibleDescription = resources.GetString("textBoxImagePath.AccessibleDescription");
			this.textBoxImagePath.AccessibleName = resources.GetString("textBoxImagePath.AccessibleName");
			this.textBoxImagePath.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("textBoxImagePath.Anchor")));
			this.textBoxImagePath.AutoSize = ((bool)(resources.GetObject("textBoxImagePath.AutoSize")));
			this.textBoxImagePath.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("textBoxImagePath.BackgroundImage")));
			this.textBoxImagePath.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("textBoxImagePath.Dock")));
			this.textBoxImagePath.Enabled = ((bool)(resources.GetObject("textBoxImagePath.Enabled")));
			this.textBoxImagePath.Font = ((System.Drawing.Font)(resources.GetObject("textBoxImagePath.Font")));
			this.textBoxImagePath.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("textBoxImagePath.ImeMode")));
			this.textBoxImagePath.Location = ((System.Drawing.Point)(resources.GetObject("textBoxImagePath.Location")));
			this.textBoxImagePath.MaxLength = ((int)(resources.GetObject("textBoxImagePath.MaxLength")));
			this.textBoxImagePath.Multiline = ((bool)(resources.GetObject("textBoxImagePath.Multiline")));
			this.textBoxImagePath.Name = "textBoxImagePath";
			this.textBoxImagePath.PasswordChar = ((char)(resources.GetObject("textBoxImagePath.PasswordChar")));
			this.textBoxImagePath.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("textBoxImagePath.RightToLeft")));
			this.textBoxImagePath.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("textBoxImagePath.ScrollBars")));
			this.textBoxImagePath.Size = ((System.Drawing.Size)(resources.GetObject("textBoxImagePath.Size")));
			this.textBoxImagePath.TabIndex = ((int)(resources.GetObject("textBoxImagePath.TabIndex")));
			this.textBoxImagePath.Text = resources.GetString("textBoxImagePath.Text");
			this.textBoxImagePath.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("textBoxImagePath.TextAlign")));
			this.textBoxImagePath.Visible = ((bool)(resources.GetObject("textBoxImagePath.Visible")));
			this.textBoxImagePath.WordWrap = ((bool)(resources.GetObject("textBoxImagePath.WordWrap")));
			this.textBoxImagePath.TextChanged += new System.EventHandler(this.textBoxPath_TextChanged);
			// 
			// labelImagePath
			// 
			this.labelImagePath.AccessibleDescription = resources.GetString("labelImagePath.AccessibleDescription");
			this.labelImagePath.AccessibleName = resources.GetString("labelImagePath.AccessibleName");
			this.labelImagePath.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelImagePath.Anchor")));
			this.labelImagePath.AutoSize = ((bool)(resources.GetObject("labelImagePath.AutoSize")));
			this.labelImagePath.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelImagePath.Dock")));
			this.labelImagePath.Enabled = ((bool)(resources.GetObject("labelImagePath.Enabled")));
			this.labelImagePath.Font = ((System.Drawing.Font)(resources.GetObject("labelImagePath.Font")));
			this.labelImagePath.Image = ((System.Drawing.Image)(resources.GetObject("labelImagePath.Image")));
			this.labelImagePath.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelImagePath.ImageAlign")));
			this.labelImagePath.ImageIndex = ((int)(resources.GetObject("labelImagePath.ImageIndex")));
			this.labelImagePath.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelImagePath.ImeMode")));
			this.labelImagePath.Location = ((System.Drawing.Point)(resources.GetObject("labelImagePath.Location")));
			this.labelImagePath.Name = "labelImagePath";
			this.labelImagePath.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelImagePath.RightToLeft")));
			this.labelImagePath.Size = ((System.Drawing.Size)(resources.GetObject("labelImagePath.Size")));
			this.labelImagePath.TabIndex = ((int)(resources.GetObject("labelImagePath.TabIndex")));
			this.labelImagePath.Text = resources.GetString("labelImagePath.Text");
			this.labelImagePath.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelImagePath.TextAlign")));
			this.labelImagePath.Visible = ((bool)(resources.GetObject("labelImagePath.Visible")));
			// 
			// buttonLineLibFile
			// 
			this.buttonLineLibFile.AccessibleDescription = resources.GetString("buttonLineLibFile.AccessibleDescription");
			this.buttonLineLibFile.AccessibleName = resources.GetString("buttonLineLibFile.AccessibleName");
			this.buttonLineLibFile.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonLineLibFile.Anchor")));
			this.buttonLineLibFile.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonLineLibFile.BackgroundImage")));
			this.buttonLineLibFile.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonLineLibFile.Dock")));
			this.buttonLineLibFile.Enabled = ((bool)(resources.GetObject("buttonLineLibFile.Enabled")));
			this.buttonLineLibFile.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonLineLibFile.FlatStyle")));
			this.buttonLineLibFile.Font = ((System.Drawing.Font)(resources.GetObject("buttonLineLibFile.Font")));
			this.buttonLineLibFile.Image = ((System.Drawing.Image)(resources.GetObject("buttonLineLibFile.Image")));
			this.buttonLineLibFile.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonLineLibFile.ImageAlign")));
			this.buttonLineLibFile.ImageIndex = ((int)(resources.GetObject("buttonLineLibFile.ImageIndex")));
			this.buttonLineLibFile.ImageList = this.imageList;
			this.buttonLineLibFile.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonLineLibFile.ImeMode")));
			this.buttonLineLibFile.Location = ((System.Drawing.Point)(resources.GetObject("buttonLineLibFile.Location")));
			this.buttonLineLibFile.Name = "buttonLineLibFile";
			this.buttonLineLibFile.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonLineLibFile.RightToLeft")));
			this.buttonLineLibFile.Size = ((System.Drawing.Size)(resources.GetObject("buttonLineLibFile.Size")));
			this.buttonLineLibFile.TabIndex = ((int)(resources.GetObject("buttonLineLibFile.TabIndex")));
			this.buttonLineLibFile.Text = resources.GetString("buttonLineLibFile.Text");
			this.buttonLineLibFile.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonLineLibFile.TextAlign")));
			this.buttonLineLibFile.Visible = ((bool)(resources.GetObject("buttonLineLibFile.Visible")));
			this.buttonLineLibFile.Click += new System.EventHandler(this.buttonLineLibFile_Click);
			// 
			// textBoxLineLibFile
			// 
			this.textBoxLineLibFile.AccessibleDescription = resources.GetString("textBoxLineLibFile.AccessibleDescription");
			this.textBoxLineLibFile.AccessibleName = resources.GetString("textBoxLineLibFile.AccessibleName");
			this.textBoxLineLibFile.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("textBoxLineLibFile.Anchor")));
			this.textBoxLineLibFile.AutoSize = ((bool)(resources.GetObject("textBoxLineLibFile.AutoSize")));
			this.textBoxLineLibFile.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("textBoxLineLibFile.BackgroundImage")));
			this.textBoxLineLibFile.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("textBoxLineLibFile.Dock")));
			this.textBoxLineLibFile.Enabled = ((bool)(resources.GetObject("textBoxLineLibFile.Enabled")));
			this.textBoxLineLibFile.Font = ((System.Drawing.Font)(resources.GetObject("textBoxLineLibFile.Font")));
			this.textBoxLineLibFile.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("textBoxLineLibFile.ImeMode")));
			this.textBoxLineLibFile.Location = ((System.Drawing.Point)(resources.GetObject("textBoxLineLibFile.Location")));
			this.textBoxLineLibFile.MaxLength = ((int)(resources.GetObject("textBoxLineLibFile.MaxLength")));
			this.textBoxLineLibFile.Multiline = ((bool)(resources.GetObject("textBoxLineLibFile.Multiline")));
			this.textBoxLineLibFile.Name = "textBoxLineLibFile";
			this.textBoxLineLibFile.PasswordChar = ((char)(resources.GetObject("textBoxLineLibFile.PasswordChar")));
			this.textBoxLineLibFile.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("textBoxLineLibFile.RightToLeft")));
			this.textBoxLineLibFile.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("textBoxLineLibFile.ScrollBars")));
			this.textBoxLineLibFile.Size = ((System.Drawing.Size)(resources.GetObject("textBoxLineLibFile.Size")));
			this.textBoxLineLibFile.TabIndex = ((int)(resources.GetObject("textBoxLineLibFile.TabIndex")));
			this.textBoxLineLibFile.Text = resources.GetString("textBoxLineLibFile.Text");
			this.textBoxLineLibFile.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("textBoxLineLibFile.TextAlign")));
			this.textBoxLineLibFile.Visible = ((bool)(resources.GetObject("textBoxLineLibFile.Visible")));
			this.textBoxLineLibFile.WordWrap = ((bool)(resources.GetObject("textBoxLineLibFile.WordWrap")));
			this.textBoxLineLibFile.TextChanged += new System.EventHandler(this.textBoxPath_TextChanged);
			// 
			// labelLineLibFile
			// 
			this.labelLineLibFile.AccessibleDescription = resources.GetString("labelLineLibFile.AccessibleDescription");
			this.labelLineLibFile.AccessibleName = resources.GetString("labelLineLibFile.AccessibleName");
			this.labelLineLibFile.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelLineLibFile.Anchor")));
			this.labelLineLibFile.AutoSize = ((bool)(resources.GetObject("labelLineLibFile.AutoSize")));
			this.labelLineLibFile.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelLineLibFile.Dock")));
			this.labelLineLibFile.Enabled = ((bool)(resources.GetObject("labelLineLibFile.Enabled")));
			this.labelLineLibFile.Font = ((System.Drawing.Font)(resources.GetObject("labelLineLibFile.Font")));
			this.labelLineLibFile.Image = ((System.Drawing.Image)(resources.GetObject("labelLineLibFile.Image")));
			this.labelLineLibFile.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelLineLibFile.ImageAlign")));
			this.labelLineLibFile.ImageIndex = ((int)(resources.GetObject("labelLineLibFile.ImageIndex")));
			this.labelLineLibFile.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelLineLibFile.ImeMode")));
			this.labelLineLibFile.Location = ((System.Drawing.Point)(resources.GetObject("labelLineLibFile.Location")));
			this.labelLineLibFile.Name = "labelLineLibFile";
			this.labelLineLibFile.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelLineLibFile.RightToLeft")));
			this.labelLineLibFile.Size = ((System.Drawing.Size)(resources.GetObject("labelLineLibFile.Size")));
			this.labelLineLibFile.TabIndex = ((int)(resources.GetObject("labelLineLibFile.TabIndex")));
			this.labelLineLibFile.Text = resources.GetString("labelLineLibFile.Text");
			this.labelLineLibFile.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelLineLibFile.TextAlign")));
			this.labelLineLibFile.Visible = ((bool)(resources.GetObject("labelLineLibFile.Visible")));
			// 
			// buttonSymCollPath
			// 
			this.buttonSymCollPath.AccessibleDescription = resources.GetString("buttonSymCollPath.AccessibleDescription");
			this.buttonSymCollPath.AccessibleName = resources.GetString("buttonSymCollPath.AccessibleName");
			this.buttonSymCollPath.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonSymCollPath.Anchor")));
			this.buttonSymCollPath.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonSymCollPath.BackgroundImage")));
			this.buttonSymCollPath.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonSymCollPath.Dock")));
			this.buttonSymCollPath.Enabled = ((bool)(resources.GetObject("buttonSymCollPath.Enabled")));
			this.buttonSymCollPath.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonSymCollPath.FlatStyle")));
			this.buttonSymCollPath.Font = ((System.Drawing.Font)(resources.GetObject("buttonSymCollPath.Font")));
			this.buttonSymCollPath.Image = ((System.Drawing.Image)(resources.GetObject("buttonSymCollPath.Image")));
			this.buttonSymCollPath.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonSymCollPath.ImageAlign")));
			this.buttonSymCollPath.ImageIndex = ((int)(resources.GetObject("buttonSymCollPath.ImageIndex")));
			this.buttonSymCollPath.ImageList = this.imageList;
			this.buttonSymCollPath.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonSymCollPath.ImeMode")));
			this.buttonSymCollPath.Location = ((System.Drawing.Point)(resources.GetObject("buttonSymCollPath.Location")));
			this.buttonSymCollPath.Name = "buttonSymCollPath";
			this.buttonSymCollPath.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonSymCollPath.RightToLeft")));
			this.buttonSymCollPath.Size = ((System.Drawing.Size)(resources.GetObject("buttonSymCollPath.Size")));
			this.buttonSymCollPath.TabIndex = ((int)(resources.GetObject("buttonSymCollPath.TabIndex")));
			this.buttonSymCollPath.Text = resources.GetString("buttonSymCollPath.Text");
			this.buttonSymCollPath.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonSymCollPath.TextAlign")));
			this.buttonSymCollPath.Visible = ((bool)(resources.GetObject("buttonSymCollPath.Visible")));
			this.buttonSymCollPath.Click += new System.EventHandler(this.buttonSymCollPath_Click);
			// 
			// textBoxSymCollPath
			// 
			this.textBoxSymCollPath.AccessibleDescription = resources.GetString("textBoxSymCollPath.AccessibleDescription");
			this.textBoxSymCollPath.AccessibleName = resources.GetString("textBoxSymCollPath.AccessibleName");
			this.textBoxSymCollPath.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("textBoxSymCollPath.Anchor")));
			this.textBoxSymCollPath.AutoSize = ((bool)(resources.GetObject("textBoxSymCollPath.AutoSize")));
			this.textBoxSymCollPath.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("textBoxSymCollPath.BackgroundImage")));
			this.textBoxSymCollPath.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("textBoxSymCollPath.Dock")));
			this.textBoxSymCollPath.Enabled = ((bool)(resources.GetObject("textBoxSymCollPath.Enabled")));
			this.textBoxSymCollPath.Font = ((System.Drawing.Font)(resources.GetObject("textBoxSymCollPath.Font")));
			this.textBoxSymCollPath.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("textBoxSymCollPath.ImeMode")));
			this.textBoxSymCollPath.Location = ((System.Drawing.Point)(resources.GetObject("textBoxSymCollPath.Location")));
			this.textBoxSymCollPath.MaxLength = ((int)(resources.GetObject("textBoxSymCollPath.MaxLength")));
			this.textBoxSymCollPath.Multiline = ((bool)(resources.GetObject("textBoxSymCollPath.Multiline")));
			this.textBoxSymCollPath.Name = "textBoxSymCollPath";
			this.textBoxSymCollPath.PasswordChar = ((char)(resources.GetObject("textBoxSymCollPath.PasswordChar")));
			this.textBoxSymCollPath.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("textBoxSymCollPath.RightToLeft")));
			this.textBoxSymCollPath.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("textBoxSymCollPath.ScrollBars")));
			this.textBoxSymCollPath.Size = ((System.Drawing.Size)(resources.GetObject("textBoxSymCollPath.Size")));
			this.textBoxSymCollPath.TabIndex = ((int)(resources.GetObject("textBoxSymCollPath.TabIndex")));
			this.textBoxSymCollPath.Text = resources.GetString("textBoxSymCollPath.Text");
			this.textBoxSymCollPath.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("textBoxSymCollPath.TextAlign")));
			this.textBoxSymCollPath.Visible = ((bool)(resources.GetObject("textBoxSymCollPath.Visible")));
			this.textBoxSymCollPath.WordWrap = ((bool)(resources.GetObject("textBoxSymCollPath.WordWrap")));
			this.textBoxSymCollPath.TextChanged += new System.EventHandler(this.textBoxPath_TextChanged);
			// 
			// labelSymCollPath
			// 
			this.labelSymCollPath.AccessibleDescription = resources.GetString("labelSymCollPath.AccessibleDescription");
			this.labelSymCollPath.AccessibleName = resources.GetString("labelSymCollPath.AccessibleName");
			this.labelSymCollPath.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelSymCollPath.Anchor")));
			this.labelSymCollPath.AutoSize = ((bool)(resources.GetObject("labelSymCollPath.AutoSize")));
			this.labelSymCollPath.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelSymCollPath.Dock")));
			this.labelSymCollPath.Enabled = ((bool)(resources.GetObject("labelSymCollPath.Enabled")));
			this.labelSymCollPath.Font = ((System.Drawing.Font)(resources.GetObject("labelSymCollPath.Font")));
			this.labelSymCollPath.Image = ((System.Drawing.Image)(resources.GetObject("labelSymCollPath.Image")));
			this.labelSymCollPath.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelSymCollPath.ImageAlign")));
			this.labelSymCollPath.ImageIndex = ((int)(resources.GetObject("labelSymCollPath.ImageIndex")));
			this.labelSymCollPath.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelSymCollPath.ImeMode")));
			this.labelSymCollPath.Location = ((System.Drawing.Point)(resources.GetObject("labelSymCollPath.Location")));
			this.labelSymCollPath.Name = "labelSymCollPath";
			this.labelSymCollPath.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelSymCollPath.RightToLeft")));
			this.labelSymCollPath.Size = ((System.Drawing.Size)(resources.GetObject("labelSymCollPath.Size")));
			this.labelSymCollPath.TabIndex = ((int)(resources.GetObject("labelSymCollPath.TabIndex")));
			this.labelSymCollPath.Text = resources.GetString("labelSymCollPath.Text");
			this.labelSymCollPath.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelSymCollPath.TextAlign")));
			this.labelSymCollPath.Visible = ((bool)(resources.GetObject("labelSymCollPath.Visible")));
			// 
			// folderBrowserImage
			// 
			this.folderBrowserImage.Description = resources.GetString("folderBrowserImage.Description");
			this.folderBrowserImage.SelectedPath = resources.GetString("folderBrowserImage.SelectedPath");
			// 
			// openFileDialogLineLib
			// 
			this.openFileDialogLineLib.CheckFileExists = false;
			this.openFileDialogLineLib.DefaultExt = "xml";
			this.openFileDialogLineLib.Filter = resources.GetString("openFileDialogLineLib.Filter");
			this.openFileDialogLineLib.Title = resources.GetString("openFileDialogLineLib.Title");
			// 
			// folderBrowserSymColl
			// 
			this.folderBrowserSymColl.Description = resources.GetString("folderBrowserSymColl.Description");
			this.folderBrowserSymColl.SelectedPath = resources.GetString("folderBrowserSymColl.SelectedPath");
			// 
			// labelHintDefault
			// 
			this.labelHintDefault.AccessibleDescription = resources.GetString("labelHintDefault.AccessibleDescription");
			this.labelHintDefault.AccessibleName = resources.GetString("labelHintDefault.AccessibleName");
			this.labelHintDefault.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelHintDefault.Anchor")));
			this.labelHintDefault.AutoSize = ((bool)(resources.GetObject("labelHintDefault.AutoSize")));
			this.labelHintDefault.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelHintDefault.Dock")));
			this.labelHintDefault.Enabled = ((bool)(resources.GetObject("labelHintDefault.Enabled")));
			this.labelHintDefault.Font = ((System.Drawing.Font)(resources.GetObject("labelHintDefault.Font")));
			this.labelHintDefault.Image = ((System.Drawing.Image)(resources.GetObject("labelHintDefault.Image")));
			this.labelHintDefault.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelHintDefault.ImageAlign")));
			this.labelHintDefault.ImageIndex = ((int)(resources.GetObject("labelHintDefault.ImageIndex")));
			this.labelHintDefault.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelHintDefault.ImeMode")));
			this.labelHintDefault.Location = ((System.Drawing.Point)(resources.GetObject("labelHintDefault.Location")));
			this.labelHintDefault.Name = "labelHintDefault";
			this.labelHintDefault.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelHintDefault.RightToLeft")));
			this.labelHintDefault.Size = ((System.Drawing.Size)(resources.GetObject("labelHintDefault.Size")));
			this.labelHintDefault.TabIndex = ((int)(resources.GetObject("labelHintDefault.TabIndex")));
			this.labelHintDefault.Text = resources.GetString("labelHintDefault.Text");
			this.labelHintDefault.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelHintDefault.TextAlign")));
			this.labelHintDefault.UseMnemonic = false;
			this.labelHintDefault.Visible = ((bool)(resources.GetObject("labelHintDefault.Visible")));
			// 
			// textBoxImportPath
			// 
			this.textBoxImportPath.AccessibleDescription = resources.GetString("textBoxImportPath.AccessibleDescription");
			this.textBoxImportPath.AccessibleName = resources.GetString("textBoxImportPath.AccessibleName");
			this.textBoxImportPath.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("textBoxImportPath.Anchor")));
			this.textBoxImportPath.AutoSize = ((bool)(resources.GetObject("textBoxImportPath.AutoSize")));
			this.textBoxImportPath.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("textBoxImportPath.BackgroundImage")));
			this.textBoxImportPath.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("textBoxImportPath.Dock")));
			this.textBoxImportPath.Enabled = ((bool)(resources.GetObject("textBoxImportPath.Enabled")));
			this.textBoxImportPath.Font = ((System.Drawing.Font)(resources.GetObject("textBoxImportPath.Font")));
			this.textBoxImportPath.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("textBoxImportPath.ImeMode")));
			this.textBoxImportPath.Location = ((System.Drawing.Point)(resources.GetObject("textBoxImportPath.Location")));
			this.textBoxImportPath.MaxLength = ((int)(resources.GetObject("textBoxImportPath.MaxLength")));
			this.textBoxImportPath.Multiline = ((bool)(resources.GetObject("textBoxImportPath.Multiline")));
			this.textBoxImportPath.Name = "textBoxImportPath";
			this.textBoxImportPath.PasswordChar = ((char)(resources.GetObject("textBoxImportPath.PasswordChar")));
			this.textBoxImportPath.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("textBoxImportPath.RightToLeft")));
			this.textBoxImportPath.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("textBoxImportPath.ScrollBars")));
			this.textBoxImportPath.Size = ((System.Drawing.Size)(resources.GetObject("textBoxImportPath.Size")));
			this.textBoxImportPath.TabIndex = ((int)(resources.GetObject("textBoxImportPath.TabIndex")));
			this.textBoxImportPath.Text = resources.GetString("textBoxImportPath.Text");
			this.textBoxImportPath.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("textBoxImportPath.TextAlign")));
			this.textBoxImportPath.Visible = ((bool)(resources.GetObject("textBoxImportPath.Visible")));
			this.textBoxImportPath.WordWrap = ((bool)(resources.GetObject("textBoxImportPath.WordWrap")));
			this.textBoxImportPath.TextChanged += new System.EventHandler(this.textBoxPath_TextChanged);
			// 
			// buttonImportPath
			// 
			this.buttonImportPath.AccessibleDescription = resources.GetString("buttonImportPath.AccessibleDescription");
			this.buttonImportPath.AccessibleName = resources.GetString("buttonImportPath.AccessibleName");
			this.buttonImportPath.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonImportPath.Anchor")));
			this.buttonImportPath.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonImportPath.BackgroundImage")));
			this.buttonImportPath.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonImportPath.Dock")));
			this.buttonImportPath.Enabled = ((bool)(resources.GetObject("buttonImportPath.Enabled")));
			this.buttonImportPath.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonImportPath.FlatStyle")));
			this.buttonImportPath.Font = ((System.Drawing.Font)(resources.GetObject("buttonImportPath.Font")));
			this.buttonImportPath.Image = ((System.Drawing.Image)(resources.GetObject("buttonImportPath.Image")));
			this.buttonImportPath.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonImportPath.ImageAlign")));
			this.buttonImportPath.ImageIndex = ((int)(resources.GetObject("buttonImportPath.ImageIndex")));
			this.buttonImportPath.ImageList = this.imageList;
			this.buttonImportPath.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonImportPath.ImeMode")));
			this.buttonImportPath.Location = ((System.Drawing.Point)(resources.GetObject("buttonImportPath.Location")));
			this.buttonImportPath.Name = "buttonImportPath";
			this.buttonImportPath.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonImportPath.RightToLeft")));
			this.buttonImportPath.Size = ((System.Drawing.Size)(resources.GetObject("buttonImportPath.Size")));
			this.buttonImportPath.TabIndex = ((int)(resources.GetObject("buttonImportPath.TabIndex")));
			this.buttonImportPath.Text = resources.GetString("buttonImportPath.Text");
			this.buttonImportPath.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonImportPath.TextAlign")));
			this.buttonImportPath.Visible = ((bool)(resources.GetObject("buttonImportPath.Visible")));
			this.buttonImportPath.Click += new System.EventHandler(this.buttonImportPath_Click);
			// 
			// labelImportPath
			// 
			this.labelImportPath.AccessibleDescription = resources.GetString("labelImportPath.AccessibleDescription");
			this.labelImportPath.AccessibleName = resources.GetString("labelImportPath.AccessibleName");
			this.labelImportPath.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelImportPath.Anchor")));
			this.labelImportPath.AutoSize = ((bool)(resources.GetObject("labelImportPath.AutoSize")));
			this.labelImportPath.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelImportPath.Dock")));
			this.labelImportPath.Enabled = ((bool)(resources.GetObject("labelImportPath.Enabled")));
			this.labelImportPath.Font = ((System.Drawing.Font)(resources.GetObject("labelImportPath.Font")));
			this.labelImportPath.Image = ((System.Drawing.Image)(resources.GetObject("labelImportPath.Image")));
			this.labelImportPath.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelImportPath.ImageAlign")));
			this.labelImportPath.ImageIndex = ((int)(resources.GetObject("labelImportPath.ImageIndex")));
			this.labelImportPath.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelImportPath.ImeMode")));
			this.labelImportPath.Location = ((System.Drawing.Point)(resources.GetObject("labelImportPath.Location")));
			this.labelImportPath.Name = "labelImportPath";
			this.labelImportPath.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelImportPath.RightToLeft")));
			this.labelImportPath.Size = ((System.Drawing.Size)(resources.GetObject("labelImportPath.Size")));
			this.labelImportPath.TabIndex = ((int)(resources.GetObject("labelImportPath.TabIndex")));
			this.labelImportPath.Text = resources.GetString("labelImportPath.Text");
			this.labelImportPath.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelImportPath.TextAlign")));
			this.labelImportPath.Visible = ((bool)(resources.GetObject("labelImportPath.Visible")));
			// 
			// folderBrowserImport
			// 
			this.folderBrowserImport.Description = resources.GetString("folderBrowserImport.Description");
			this.folderBrowserImport.SelectedPath = resources.GetString("folderBrowserImport.SelectedPath");
			// 
			// FormPanelPaths
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.labelHintDefault);
			this.Controls.Add(this.buttonImagePath);
			this.Controls.Add(this.textBoxImagePath);
			this.Controls.Add(this.labelImagePath);
			this.Controls.Add(this.buttonLineLibFile);
			this.Controls.Add(this.textBoxLineLibFile);
			this.Controls.Add(this.labelLineLibFile);
			this.Controls.Add(this.buttonSymCollPath);
			this.Controls.Add(this.textBoxSymCollPath);
			this.Controls.Add(this.labelSymCollPath);
			this.Controls.Add(this.textBoxImportPath);
			this.Controls.Add(this.buttonImportPath);
			this.Controls.Add(this.labelImportPath);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "FormPanelPaths";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.ResumeLayout(false);

		}


		/// <summary>
		///		Handle load.
		/// </summary>
		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);

			//Get filter info.
			String filterAll = ResMgr.GetString("UI_Filter_All");
			// Replaces the designer's filter with runtime strings joined by '|', the XML filter
			// first and the all-files filter second.
			this.openFileDialogLineLib.Filter = ResMgr.GetString("UI_Filter_XML") + '|' + filterAll;

			//Initialize UI.
			lockPathTextChanged = true;
			// The lock set just above keeps these four loads from calling SetModified, so opening
			// the panel never counts as a change.
			this.textBoxSymCollPath.Text = CoachOpt.SymCollPath;
			this.textBoxLineLibFile.Text = CoachOpt.LineLibFile;
			this.textBoxImagePath.Text = CoachOpt.ImagePath;
			this.textBoxImportPath.Text = CoachOpt.ImportPath;
			// Released here so that typing after load marks the panel modified again.
			lockPathTextChanged = false;
		}//OnLoad()

		#endregion //Methods (lifecycle)

		#region Methods (general)

		/// <summary>
		///		Saves changed options.
		/// </summary>
		public override SaveResult Save() {
			// SaveOptions is always returned, and UpdateLineLibFile is OR'd in only when the
			// library file changes; fields run in order symbol collection, line library, image,
			// import, and the first invalid one throws before later ones are reached.
			SaveResult result = SaveResult.SaveOptions;

			//Validate and save new symbol collection path.
			CoachOpt.SymCollPath = ValidateDirectoryName(this.textBoxSymCollPath,
				"Messages_OptionsPath_ValidateSymCollPath", CoachOpt.SymCollPathDef, true);

			//Validate and save new line library file.
			String lineLibFile = ValidateFileName(this.textBoxLineLibFile,
				"Messages_OptionsPath_ValidateLineLibFile", CoachOpt.LineLibFileDef);
			// The comparison ignores case, so changing only letter case, such as "C:\Lib.xml" to
			// "c:\lib.xml", keeps the old value and does not flag a reload.
			if(String.Compare(lineLibFile, CoachOpt.LineLibFile, true) != 0) {
				CoachOpt.LineLibFile = lineLibFile;
				result |= SaveResult.UpdateLineLibFile;
			}

			//Validate and save new image path.
			CoachOpt.ImagePath = ValidateDirectoryName(this.textBoxImagePath,
				"Messages_OptionsPath_ValidateImagePath", CoachOpt.ImagePathDef, true);

			//Validate and save new import path.
			CoachOpt.ImportPath = ValidateDirectoryName(this.textBoxImportPath,
				"Messages_OptionsPath_ValidateImportPath", CoachOpt.ImportPathDef, false);

			//All done.
			return result;
		}//Save()

		#endregion //Methods (general)

		#region Methods (events)

		/// <summary>
		///		Browse for symbol collection path.
		/// </summary>
		private void buttonSymCollPath_Click(object sender, EventArgs e) {
			// The dialog opens at the current text, and SetPathName marks the panel modified only
			// if the chosen folder differs.
			this.folderBrowserSymColl.SelectedPath = this.textBoxSymCollPath.Text;
			if(this.folderBrowserSymColl.ShowDialog() == DialogResult.OK) {
				SetPathName(this.textBoxSymCollPath, this.folderBrowserSymColl.SelectedPath);
			}
		}//buttonSymCollPath_Click()


		/// <summary>
		///		Browse for line library file.
		/// </summary>
		private void buttonLineLibFile_Click(object sender, EventArgs e) {
			// CheckFileExists is false, so a library file that does not exist yet can be chosen as
			// long as its folder does.
			this.openFileDialogLineLib.FileName = this.textBoxLineLibFile.Text;
			if(this.openFileDialogLineLib.ShowDialog() == DialogResult.OK) {
				SetPathName(this.textBoxLineLibFile, this.openFileDialogLineLib.FileName);
			}
		}//buttonLineLibFile_Click()


		/// <summary>
		///		Browse for image path.
		/// </summary>
		private void buttonImagePath_Click(object sender, EventArgs e) {
			this.folderBrowserImage.SelectedPath = this.textBoxImagePath.Text;
			if(this.folderBrowserImage.ShowDialog() == DialogResult.OK) {
				SetPathName(this.textBoxImagePath, this.folderBrowserImage.SelectedPath);
			}
		}//buttonImagePath_Click()


		/// <summary>
		///		Browse for import path.
		/// </summary>
		private void buttonImportPath_Click(object sender, System.EventArgs e) {
			this.folderBrowserImport.SelectedPath = this.textBoxImportPath.Text;
			if(this.folderBrowserImport.ShowDialog() == DialogResult.OK) {
				SetPathName(this.textBoxImportPath, this.folderBrowserImport.SelectedPath);
			}
		}//buttonImportPath_Click()

		#endregion //Methods (events)

		#region Methods (helper)

		/// <summary>
		///		Set text box to specified string.
		/// </summary>
		/// <param name="control">
		///		Control of interest.
		///	</param>
		/// <param name="pathName">
		///		Path name to use.
		///	</param>
		private void SetPathName(Control control, String pathName) {
			// Skips identical picks; otherwise the lock stops the TextChanged handler, so
			// SetModified runs exactly once per change.
			if(control.Text != pathName) {
				lockPathTextChanged = true;
				control.Text = pathName;
				lockPathTextChanged = false;
				SetModified();
			}
		}//SetPathName()


		/// <summary>
		///		Validate the specified control contains a valid file name.
		///	</summary>
		/// <returns>
		///		Validated value.
		///	</returns>
		private String ValidateFileName(Control control, String resName, String defaultFile) {
			String value = control.Text;
			// The raw text goes in untrimmed; IsValidFileName trims it, fills in the default and
			// completes it through the ref argument.
			if(IsValidFileName(ref value, defaultFile) == false) {
				// Focus moves to the bad box before throwing, so the user sees which entry failed.
				control.Select();
				throw new ApplicationException(ResMgr.GetString(resName));
			}
			// Writes back the completed value, which may be trimmed, defaulted, given a folder or
			// an extension, under the lock so it does not mark a new change.
			if(value != control.Text) {
				lockPathTextChanged = true;
				control.Text = value;
				lockPathTextChanged = false;
			}
			return value;
		}//ValidateFileName()


		/// <summary>
		///		Validate the specified control contains a valid directory name.
		/// </summary>
		/// <param name="mustExist">
		///		True if the directory must exist and false if not.
		///	</param>
		/// <returns>
		///		Validated value.
		///	</returns>
		private String ValidateDirectoryName(Control control, String resName, String defaultDir, bool mustExist) {
			// Trimmed input that is blank takes defaultDir; an empty default then fails at the
			// next check.
			String value = control.Text.Trim();
			if(value.Length == 0) {
				value = defaultDir;
			}
			bool valid;
			if(String.IsNullOrEmpty(value) == true) {										//If empty,
				valid = false;
			} else if(Directory.Exists(value) == true) {								//Else, If already exists,
				// An existing folder is accepted whatever mustExist says.
				valid = true;
			} else if(mustExist == true) {											//If must exist,
				valid = false;																			//Invalid.
			} else if(value.IndexOfAny(Path.GetInvalidPathChars()) >= 0 ||
						Path.IsPathRooted(value) == false) {
				// A missing folder is allowed only when mustExist is false, the text has no
				// invalid path characters and it is rooted: "D:\Import" passes, "Import" fails.
				valid = false;
			} else {
				valid = true;
			}
			if(valid == false) {
				control.Select();
				throw new ApplicationException(ResMgr.GetString(resName));
			}
			if(value != control.Text) {
				lockPathTextChanged = true;
				control.Text = value;
				lockPathTextChanged = false;
			}
			return value;
		}//ValidateDirectoryName()


		/// <summary>
		///		Determine if the file path is valid.
		/// </summary>
		/// <param name="filePath">
		///		File path of interest.
		///	</param>
		/// <returns>
		///		True if the file path is valid and false if not.
		///	</returns>
		private bool IsValidFileName(ref String filePath, String defaultFile) {
			//Substitute defaults.
			if(filePath != null) {
				// Trimming happens before the empty test, so "   " also takes the default.
				filePath = filePath.Trim();
			}
			if(String.IsNullOrEmpty(filePath) == true) {
				filePath = defaultFile;														//If empty, use default.
			}
			if(String.IsNullOrEmpty(filePath) == true) {							//If still empty,
				return false;																			//Invalid.
			}

			//Make sure that there is a file name to work with.
			String fileName = Path.GetFileName(filePath);
			// Path.GetFileName returns empty for a path ending in a separator, so "C:\Lib\" is
			// rejected.
			if(fileName.Length == 0) {														//If no file name,
				return false;																			//Invalid.
			}

			//Make sure the file name is valid.
			char[] chList = Path.GetInvalidFileNameChars();
			if(fileName.IndexOfAny(chList) >= 0) {								//If invalid name,
				return false;																			//Invalid.
			}

			//Make sure the specified directory exists.
			String otherDir = Path.GetDirectoryName(filePath);
			if(String.IsNullOrEmpty(otherDir) == true) {							//If no directory specified,
				// A bare name takes the default's folder: with default "C:\App\lines.xml", input
				// "custom" becomes "C:\App\custom"; if the default has no folder, the name stays
				// relative.
				String defDir = Path.GetDirectoryName(defaultFile);		//Use default.
				if(String.IsNullOrEmpty(defDir) == false) {
					if(Directory.Exists(defDir) == false) {						//If directory does not exist,
						return false;																		//Invalid.
					}
					filePath = Path.Combine(defDir, filePath);
				}
			} else {
				// Only the folder must exist; the file itself may be missing.
				if(Directory.Exists(otherDir) == false) {						//If directory does not exist,
					return false;																			//Invalid.
				}
			}

			//Add default extension if needed.
			String ext = Path.GetExtension(defaultFile);
			// The default's extension is added only when the input has none: "C:\App\custom"
			// becomes "C:\App\custom.xml", while "custom.txt" keeps its own.
			if(String.IsNullOrEmpty(ext) == false) {								//If extension specified,
				if(Path.HasExtension(filePath) == false) {						//If path has no extension yet,
					filePath = Path.ChangeExtension(filePath, ext);			//Use specified extension.
				}
			}

			//All done.
			return true;
		}//IsValidFileName()

		#endregion //Methods (helper)

		#region Events

		/// <summary>
		///		Update data.
		/// </summary>
		private void textBoxPath_TextChanged(object sender, System.EventArgs e) {
			// Shared by all four text boxes; writes made under the lock are ignored here.
			if(this.lockPathTextChanged == false) {
				SetModified();
			}
		}//textBoxPath_TextChanged()

		#endregion //Events

	}//FormPanelPaths


}//ObdaRa.Coach.Options
