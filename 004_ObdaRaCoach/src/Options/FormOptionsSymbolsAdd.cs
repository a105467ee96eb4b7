/*
 * Dialog that edits one symbol: file, name, description, insert size, rotation, flips, group flag
 * and colour substitution, with a preview picture box that follows every change. Both constructors
 * funnel into Init, which fills the controls from a working Symbol while lockNotifyChange is
 * raised so the change handlers stay quiet. Handlers then update only the preview. The Symbol is
 * written back only in buttonOK_Click, and callers read it through the Symbol property after the
 * dialog closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ObdaRa.Shared.Tools;
using ObdaRa.Shared.Controls;

namespace ObdaRa.Coach.Options
{
	#region Class FormOptionsSymbolsAdd

	public class FormOptionsSymbolsAdd : System.Windows.Forms.Form
	{
		#region Member Variables

		/// <summary>
		/// Working symbol that the dialog edits; for an existing symbol it is a clone, so the
		/// caller's instance is untouched until it reads Symbol.
		/// </summary>
		private ObdaRa.Coach.Symbols.Symbol m_symbol;
		/// <summary>
		/// Names already taken; null means no uniqueness check, only the non-empty rule.
		/// </summary>
		private System.Collections.IEnumerable m_usedSymNames;
		/// <summary>
		/// When true, file, name and description are locked and left unchanged on OK; size, angle,
		/// flips, group and colours stay editable.
		/// </summary>
		private bool m_restrictEdit;
		/// <summary>
		/// Re-entrancy counter: handlers act only while it is zero. A counter rather than a bool
		/// lets nested raises, such as SetSymbolSize inside Init, unwind correctly.
		/// </summary>
		private int lockNotifyChange;

		#endregion

		#region Controls

		private System.Windows.Forms.TextBox textBoxSymbolFile;
		private System.Windows.Forms.Button buttonBrowse;
		private System.Windows.Forms.Label labelSymName;
		private System.Windows.Forms.TextBox textBoxSymName;
		private System.Windows.Forms.Label labelSymDesc;
		private System.Windows.Forms.TextBox textBoxSymDesc;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.ErrorProvider errorProvider1;
		private System.Windows.Forms.Label labelSymbolFile;
		private System.Windows.Forms.CheckBox checkBoxSymGroup;
		private System.Windows.Forms.ImageList imageListButtons;
		private System.Windows.Forms.Label labelSymSize;
		private System.Windows.Forms.NumericUpDown numericUpDownWidth;
		private System.Windows.Forms.Label labelSymSizeX;
		private System.Windows.Forms.NumericUpDown numericUpDownHeight;
		private System.Windows.Forms.CheckBox checkBoxKeepAspectRatio;
		private System.Windows.Forms.Button buttonResetSize;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.CheckBox checkBoxStretchImage;
		private ObdaRa.Shared.Controls.PictureBoxEx pictureBoxSymbol;
		private System.Windows.Forms.GroupBox groupBoxSymProp;
		private System.Windows.Forms.TabControl tabControlSymProp;
		private System.Windows.Forms.TabPage tabPageSize;
		private System.Windows.Forms.TabPage tabPageRotation;
		private System.Windows.Forms.TabPage tabPageReplaceColors;
		private Coach.Controls.AngleChooserControl angleChooserControl;
		private Coach.Controls.ColorSubstitutionControl colorSubstitutionControl;
		private System.Windows.Forms.TabPage tabPageFlip;
		private System.Windows.Forms.CheckBox checkBoxFlipHorz;
		private System.Windows.Forms.CheckBox checkBoxFlipVert;
		private System.ComponentModel.IContainer components;

		#endregion

		#region Constructors

		public FormOptionsSymbolsAdd(Coach.Symbols.Symbol sym, System.Collections.IEnumerable usedSymNames, bool restrictEdit)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Clone so that Cancel leaves the passed-in symbol unchanged.
			Init((Coach.Symbols.Symbol)sym.Clone(), usedSymNames, restrictEdit);
		}

		public FormOptionsSymbolsAdd(string filename, System.Collections.IEnumerable usedSymNames)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			Init(new Coach.Symbols.Symbol(filename), usedSymNames, false);
		}

		private void Init(Coach.Symbols.Symbol sym, System.Collections.IEnumerable usedSymNames, bool restrictEdit)
		{
			m_symbol = sym;
			m_usedSymNames = usedSymNames;
			m_restrictEdit = restrictEdit;

			// Raised for all of Init so that setting checkboxes and spinners does not push values
			// back through the handlers.
			lockNotifyChange++;

			textBoxSymbolFile.Text = m_symbol.File;

			textBoxSymName.Text = m_symbol.Name;
			textBoxSymDesc.Text = m_symbol.Description;

			// The size must be set before UpdateSymbolImage, which reads the current spinner
			// values to decide on stretching.
			SetSymbolSize(m_symbol.InsertSize);
			angleChooserControl.Angle = m_symbol.Angle;
			DisplayPreviewAngle();

			checkBoxFlipHorz.Checked = m_symbol.FlipHorz;
			checkBoxFlipVert.Checked = m_symbol.FlipVert;
			// Flip is applied to the preview directly because the checkbox handlers are suppressed
			// here.
			pictureBoxSymbol.FlipHorz = m_symbol.FlipHorz;
			pictureBoxSymbol.FlipVert = m_symbol.FlipVert;
			checkBoxSymGroup.Checked = m_symbol.IsGroup;

			UpdateSymbolImage();

			colorSubstitutionControl.Enabled = false;
			colorSubstitutionControl.PictureBox = pictureBoxSymbol;
			colorSubstitutionControl.SetColorSubstitution(m_symbol.ColorSubstitution);

			//if control is read only, prevent the user from changing the properties
			textBoxSymbolFile.Enabled = !m_restrictEdit;
			textBoxSymName.Enabled = !m_restrictEdit;
			textBoxSymDesc.Enabled = !m_restrictEdit;
			buttonBrowse.Enabled = !m_restrictEdit;
			
			if (!m_restrictEdit)
			{
				textBoxSymName.Select();
				textBoxSymName.Focus();
			}

			lockNotifyChange--;
		}

		#endregion

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormOptionsSymbolsAdd));
			this.textBoxSymbolFile = new System.Windows.Forms.TextBox();
			this.buttonBrowse = new System.Windows.Forms.Button();
			this.imageListButtons = new System.Windows.Forms.ImageList(this.components);
			this.pictureBoxSymbol = new ObdaRa.Shared.Controls.PictureBoxEx();
			this.groupBoxSymProp = new System.Windows.Forms.GroupBox();
			this.textBoxSymDesc = new System.Windows.Forms.TextBox();
			this.labelSymDesc = new System.Windows.Forms.Label();
			this.textBoxSymName = new System.Windows.Forms.TextBox();
			this.labelSymName = new System.Windows.Forms.Label();
			this.checkBoxSymGroup = new System.Windows.Forms.CheckBox();
			this.labelSymbolFile = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider();
			this.labelSymSize = new System.Windows.Forms.Label();
			this.numericUpDownWidth = new System.Windows.Forms.NumericUpDown();
			this.labelSymSizeX = new System.Windows.Forms.Label();
			this.numericUpDownHeight = new System.Windows.Forms.NumericUpDown();
			this.angleChooserControl = new ObdaRa.Coach.Controls.AngleChooserControl();
			this.buttonResetSize = new System.Windows.Forms.Button();
			this.checkBoxKeepAspectRatio = new System.Windows.Forms.CheckBox();
			this.checkBoxStretchImage = new System.Windows.Forms.CheckBox();
			this.tabControlSymProp = new System.Windows.Forms.TabControl();
			this.tabPageSize = new System.Windows.Forms.TabPage();
			this.tabPageRotation = new System.Windows.Forms.TabPage();
			this.tabPageFlip = new System.Windows.Forms.TabPage();
			this.checkBoxFlipHorz = new System.Windows.Forms.CheckBox();
			this.checkBoxFlipVert = new System.Windows.Forms.CheckBox();
			this.tabPageReplaceColors = new System.Windows.Forms.TabPage();
			this.colorSubstitutionControl = new ObdaRa.Coach.Controls.ColorSubstitutionControl();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.groupBoxSymProp.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownWidth)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownHeight)).BeginInit();
			this.tabControlSymProp.SuspendLayout();
			this.tabPageSize.SuspendLayout();
			this.tabPageRotation.SuspendLayout();
			this.tabPageFlip.SuspendLayout();
			this.tabPageReplaceColors.SuspendLayout();
			this.SuspendLayout();
			// 
			// textBoxSymbolFile
			// 
			this.textBoxSymbolFile.AccessibleDescription = resources.GetString("textBoxSymbolFile.AccessibleDescription");
			this.textBoxSymbolFile.AccessibleName = resources.GetString("textBoxSymbolFile.AccessibleName");
			this.textBoxSymbolFile.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("textBoxSymbolFile.Anchor")));
			this.textBoxSymbolFile.AutoSize = ((bool)(resources.GetObject("textBoxSymbolFile.AutoSize")));
			this.textBoxSymbolFile.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("textBoxSymbolFile.BackgroundImage")));
			this.textBoxSymbolFile.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("textBoxSymbolFile.Dock")));
			this.textBoxSymbolFile.Enabled = ((bool)(resources.GetObject("textBoxSymbolFile.Enabled")));
			this.errorProvider1.SetError(this.textBoxSymbolFile, resources.GetString("textBoxSymbolFile.Error"));
			this.textBoxSymbolFile.Font = ((System.Drawing.Font)(resources.GetObject("textBoxSymbolFile.Font")));
			this.errorProvider1.SetIconAlignment(this.textBoxSymbolFile, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("textBoxSymbolFile.IconAlignment"))));
			this.errorProvider1.SetIconPadding(this.textBoxSymbolFile, ((int)(resources.GetObject("textBoxSymbolFile.IconPadding"))));
			this.textBoxSymbolFile.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("textBoxSymbolFile.ImeMode")));
			this.textBoxSymbolFile.Location = ((System.Drawing.Point)(resources.GetObject("textBoxSymbolFile.Location")));
			this.textBoxSymbolFile.MaxLength = ((int)(resources.GetObject("textBoxSymbolFile.MaxLength")));
			this.textBoxSymbolFile.Multiline = ((bool)(resources.GetObject("textBoxSymbolFile.Multiline")));
			this.textBoxSymbolFile.Name = "textBoxSymbolFile";
			this.textBoxSymbolFile.PasswordChar = ((char)(resources.GetObject("textBoxSymbolFile.PasswordChar")));
			this.textBoxSymbolFile.ReadOnly = true;
			this.textBoxSymbolFile.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("textBoxSymbolFile.RightToLeft")));
			this.textBoxSymbolFile.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("textBoxSymbolFile.ScrollBars")));
			this.textBoxSymbolFile.Size = ((System.Drawing.Size)(resources.GetObject("textBoxSymbolFile.Size")));
			this.textBoxSymbolFile.TabIndex = ((int)(resources.GetObject("textBoxSymbolFile.TabIndex")));
			this.textBoxSymbolFile.Text = resources.GetString("textBoxSymbolFile.Text");
			this.textBoxSymbolFile.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("textBoxSymbolFile.TextAlign")));
			this.toolTip.SetToolTip(this.textBoxSymbolFile, resources.GetString("textBoxSymbolFile.ToolTip"));
			this.textBoxSymbolFile.Visible = ((bool)(resources.GetObject("textBoxSymbolFile.Visible")));
			this.textBoxSymbolFile.WordWrap = ((bool)(resources.GetObject("textBoxSymbolFile.WordWrap")));
			// 
			// buttonBrowse
			// 
			this.buttonBrowse.AccessibleDescription = resources.GetString("buttonBrowse.AccessibleDescription");
			this.buttonBrowse.AccessibleName = resources.GetString("buttonBrowse.AccessibleName");
			this.buttonBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonBrowse.Anchor")));
			this.buttonBrowse.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonBrowse.BackgroundImage")));
			this.buttonBrowse.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonBrowse.Dock")));
			this.buttonBrowse.Enabled = ((bool)(resources.GetObject("buttonBrowse.Enabled")));
			this.errorProvider1.SetError(this.buttonBrowse, resources.GetString("buttonBrowse.Error"));
			this.buttonBrowse.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonBrowse.FlatStyle")));
			this.buttonBrowse.Font = ((System.Drawing.Font)(resources.GetObject("buttonBrowse.Font")));
			this.errorProvider1.SetIconAlignment(this.buttonBrowse, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("buttonBrowse.IconAlignment"))));
			this.errorProvider1.SetIconPadding(this.buttonBrowse, ((int)(resources.GetObject("buttonBrowse.IconPadding"))));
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
			// pictureBoxSymbol
			// 
			this.pictureBoxSymbol.AccessibleDescription = resources.GetString("pictureBoxSymbol.AccessibleDescription");
			this.pictureBoxSymbol.AccessibleName = resources.GetString("pictureBoxSymbol.AccessibleName");
			this.pictureBoxSymbol.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pictureBoxSymbol.Anchor")));
			this.pictureBoxSymbol.Angle = 0;
			this.pictureBoxSymbol.AutoScroll = ((bool)(resources.GetObject("pictureBoxSymbol.AutoScroll")));
			this.pictureBoxSymbol.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("pictureBoxSymbol.AutoScrollMargin")));
			this.pictureBoxSymbol.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("pictureBoxSymbol.AutoScrollMinSize")));
			this.pictureBoxSymbol.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBoxSymbol.BackgroundImage")));
			this.pictureBoxSymbol.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pictureBoxSymbol.Cursor = System.Windows.Forms.Cursors.Default;
			this.pictureBoxSymbol.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pictureBoxSymbol.Dock")));
			this.pictureBoxSymbol.Enabled = ((bool)(resources.GetObject("pictureBoxSymbol.Enabled")));
			this.errorProvider1.SetError(this.pictureBoxSymbol, resources.GetString("pictureBoxSymbol.Error"));
			this.pictureBoxSymbol.FlipHorz = false;
			this.pictureBoxSymbol.FlipVert = false;
			this.pictureBoxSymbol.Font = ((System.Drawing.Font)(resources.GetObject("pictureBoxSymbol.Font")));
			this.errorProvider1.SetIconAlignment(this.pictureBoxSymbol, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("pictureBoxSymbol.IconAlignment"))));
			this.errorProvider1.SetIconPadding(this.pictureBoxSymbol, ((int)(resources.GetObject("pictureBoxSymbol.IconPadding"))));
			this.pictureBoxSymbol.Image = null;
			this.pictureBoxSymbol.ImageAttributes = null;
			this.pictureBoxSymbol.ImageSize = new System.Drawing.Size(0, 0);
			this.pictureBoxSymbol.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pictureBoxSymbol.ImeMode")));
			this.pictureBoxSymbol.Location = ((System.Drawing.Point)(resources.GetObject("pictureBoxSymbol.Location")));
			this.pictureBoxSymbol.Name = "pictureBoxSymbol";
			this.pictureBoxSymbol.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pictureBoxSymbol.RightToLeft")));
			this.pictureBoxSymbol.Size = ((System.Drawing.Size)(resources.GetObject("pictureBoxSymbol.Size")));
			this.pictureBoxSymbol.TabIndex = ((int)(resources.GetObject("pictureBoxSymbol.TabIndex")));
			this.pictureBoxSymbol.Text = resources.GetString("pictureBoxSymbol.Text");
			this.toolTip.SetToolTip(this.pictureBoxSymbol, resources.GetString("pictureBoxSymbol.ToolTip"));
			this.pictureBoxSymbol.Visible = ((bool)(resources.GetObject("pictureBoxSymbol.Visible")));
			// 
			// groupBoxSymProp
			// 
			this.groupBoxSymProp.AccessibleDescription = resources.GetString("groupBoxSymProp.AccessibleDescription");
			this.groupBoxSymProp.AccessibleName = resources.GetString("groupBoxSymProp.AccessibleName");
			this.groupBoxSymProp.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("groupBoxSymProp.Anchor")));
			this.groupBoxSymProp.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("groupBoxSymProp.BackgroundImage")));
			this.groupBoxSymProp.Controls.Add(this.textBoxSymDesc);
			this.groupBoxSymProp.Controls.Add(this.labelSymDesc);
			this.groupBoxSymProp.Controls.Add(this.textBoxSymName);
			this.groupBoxSymProp.Controls.Add(this.labelSymName);
			this.groupBoxSymProp.Controls.Add(this.checkBoxSymGroup);
			this.groupBoxSymProp.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("groupBoxSymProp.Dock")));
			this.groupBoxSymProp.Enabled = ((bool)(resources.GetObject("groupBoxSymProp.Enabled")));
			this.errorProvider1.SetError(this.groupBoxSymProp, resources.GetString("groupBoxSymProp.Error"));
			this.groupBoxSymProp.Font = ((System.Drawing.Font)(resources.GetObject("groupBoxSymProp.Font")));
			this.errorProvider1.SetIconAlignment(this.groupBoxSymProp, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("groupBoxSymProp.IconAlignment"))));
			this.errorProvider1.SetIconPadding(this.groupBoxSymProp, ((int)(resources.GetObject("groupBoxSymProp.IconPadding"))));
			this.groupBoxSymProp.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("groupBoxSymProp.ImeMode")));
			this.groupBoxSymProp.Location = ((System.Drawing.Point)(resources.GetObject("groupBoxSymProp.Location")));
			this.groupBoxSymProp.Name = "groupBoxSymProp";
			this.groupBoxSymProp.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("groupBoxSymProp.RightToLeft")));
			this.groupBoxSymProp.Size = ((System.Drawing.Size)(resources.GetObject("groupBoxSymProp.Size")));
			this.groupBoxSymProp.TabIndex = ((int)(resources.GetObject("groupBoxSymProp.TabIndex")));
			this.groupBoxSymProp.TabStop = false;
			this.groupBoxSymProp.Text = resources.GetString("groupBoxSymProp.Text");
			this.toolTip.SetToolTip(this.groupBoxSymProp, resources.GetString("groupBoxSymProp.ToolTip"));
			this.groupBoxSymProp.Visible = ((bool)(resources.GetObject("groupBoxSymProp.Visible")));
			// 
			// textBoxSymDesc
			// 
			this.textBoxSymDesc.AccessibleDescription = resources.GetString("textBoxSymDesc.AccessibleDescription");
			this.textBoxSymDesc.AccessibleName = resources.GetString("textBoxSymDesc.AccessibleName");
			this.textBoxSymDesc.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("textBoxSymDesc.Anchor")));
			this.textBoxSymDesc.AutoSize = ((bool)(resources.GetObject("textBoxSymDesc.AutoSize")));
			this.textBoxSymDesc.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("textBoxSymDesc.BackgroundImage")));
			this.textBoxSymDesc.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("textBoxSymDesc.Dock")));
			this.textBoxSymDesc.Enabled = ((bool)(resources.GetObject("textBoxSymDesc.Enabled")));
			this.errorProvider1.SetError(this.textBoxSymDesc, resources.GetString("textBoxSymDesc.Error"));
			this.textBoxSymDesc.Font = ((System.Drawing.Font)(resources.GetObject("textBoxSymDesc.Font")));
			this.errorProvider1.SetIconAlignment(this.textBoxSymDesc, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("textBoxSymDesc.IconAlignment"))));
			this.errorProvider1.SetIconPadding(this.textBoxSymDesc, ((int)(resources.GetObject("textBoxSymDesc.IconPadding"))));
			this.textBoxSymDesc.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("textBoxSymDesc.ImeMode")));
			this.textBoxSymDesc.Location = ((System.Drawing.Point)(resources.GetObject("textBoxSymDesc.Location")));
			this.textBoxSymDesc.MaxLength = ((int)(resources.GetObject("textBoxSymDesc.MaxLength")));
			this.textBoxSymDesc.Multiline = ((bool)(resources.GetObject("textBoxSymDesc.Multiline")));
			this.textBoxSymDesc.Name = "textBoxSymDesc";
			this.textBoxSymDesc.PasswordChar = ((char)(resources.GetObject("textBoxSymDesc.PasswordChar")));
			this.textBoxSymDesc.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("textBoxSymDesc.RightToLeft")));
			this.textBoxSymDesc.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("textBoxSymDesc.ScrollBars")));
			this.textBoxSymDesc.Size = ((System.Drawing.Size)(resources.GetObject("textBoxSymDesc.Size")));
			this.textBoxSymDesc.TabIndex = ((int)(resources.GetObject("textBoxSymDesc.TabIndex")));
			this.textBoxSymDesc.Text = resources.GetString("textBoxSymDesc.Text");
			this.textBoxSymDesc.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("textBoxSymDesc.TextAlign")));
			this.toolTip.SetToolTip(this.textBoxSymDesc, resources.GetString("textBoxSymDesc.ToolTip"));
			this.textBoxSymDesc.Visible = ((bool)(resources.GetObject("textBoxSymDesc.Visible")));
			this.textBoxSymDesc.WordWrap = ((bool)(resources.GetObject("textBoxSymDesc.WordWrap")));
			// 
			// labelSymDesc
			// 
			this.labelSymDesc.AccessibleDescription = resources.GetString("labelSymDesc.AccessibleDescription");
			this.labelSymDesc.AccessibleName = resources.GetString("labelSymDesc.AccessibleName");
			this.labelSymDesc.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelSymDesc.Anchor")));
			this.labelSymDesc.AutoSize = ((bool)(resources.GetObject("labelSymDesc.AutoSize")));
			this.labelSymDesc.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelSymDesc.Dock")));
			this.labelSymDesc.Enabled = ((bool)(resources.GetObject("labelSymDesc.Enabled")));
			this.errorProvider1.SetError(this.labelSymDesc, resources.GetString("labelSymDesc.Error"));
			this.labelSymDesc.Font = ((System.Drawing.Font)(resources.GetObject("labelSymDesc.Font")));
			this.errorProvider1.SetIconAlignment(this.labelSymDesc, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("labelSymDesc.IconAlignment"))));
			this.errorProvider1.SetIconPadding(this.labelSymDesc, ((int)(resources.GetObject("labelSymDesc.IconPadding"))));
			this.labelSymDesc.Image = ((System.Drawing.Image)(resources.GetObject("labelSymDesc.Image")));
			this.labelSymDesc.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelSymDesc.ImageAlign")));
			this.labelSymDesc.ImageIndex = ((int)(resources.GetObject("labelSymDesc.ImageIndex")));
			this.labelSymDesc.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelSymDesc.ImeMode")));
			this.labelSymDesc.Location = ((System.Drawing.Point)(resources.GetObject("labelSymDesc.Location")));
			this.labelSymDesc.Name = "labelSymDesc";
			this.labelSymDesc.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelSymDesc.RightToLeft")));
			this.labelSymDesc.Size = ((System.Drawing.Size)(resources.GetObject("labelSymDesc.Size")));
			this.labelSymDesc.TabIndex = ((int)(resources.GetObject("labelSymDesc.TabIndex")));
			this.labelSymDesc.Text = resources.GetString("labelSymDesc.Text");
			this.labelSymDesc.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelSymDesc.TextAlign")));
			this.toolTip.SetToolTip(this.labelSymDesc, resources.GetString("labelSymDesc.ToolTip"));
			this.labelSymDesc.Visible = ((bool)(resources.GetObject("labelSymDesc.Visible")));
			// 
			// textBoxSymName
			// 
			this.textBoxSymName.AccessibleDescription = resources.GetString("textBoxSymName.AccessibleDescription");
			this.textBoxSymName.AccessibleName = resources.GetString("textBoxSymName.AccessibleName");
			this.textBoxSymName.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("textBoxSymName.Anchor")));
			this.textBoxSymName.AutoSize = ((bool)(resources.GetObject("textBoxSymName.AutoSize")));
			this.textBoxSymName.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("textBoxSymName.BackgroundImage")));
			this.textBoxSymName.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("textBoxSymName.Dock")));
			this.textBoxSymName.Enabled = ((bool)(resources.GetObject("textBoxSymName.Enabled")));
			this.errorProvider1.SetError(this.textBoxSymName, resources.GetString("textBoxSymName.Error"));
			this.textBoxSymName.Font = ((System.Drawing.Font)(resources.GetObject("textBoxSymName.Font")));
			this.errorProvider1.SetIconAlignment(this.textBoxSymName, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("textBoxSymName.IconAlignment"))));
			this.errorProvider1.SetIconPadding(this.textBoxSymName, ((int)(resources.GetObject("textBoxSymName.IconPadding"))));
			this.textBoxSymName.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("textBoxSymName.ImeMode")));
			this.textBoxSymName.Location = ((System.Drawing.Point)(resources.GetObject("textBoxSymName.Location")));
			this.textBoxSymName.MaxLength = ((int)(resources.GetObject("textBoxSymName.MaxLength")));
			this.textBoxSymName.Multiline = ((bool)(resources.GetObject("textBoxSymName.Multiline")));
			this.textBoxSymName.Name = "textBoxSymName";
			this.textBoxSymName.PasswordChar = ((char)(resources.GetObject("textBoxSymName.PasswordChar")));
			this.textBoxSymName.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("textBoxSymName.RightToLeft")));
			this.textBoxSymName.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("textBoxSymName.ScrollBars")));
			this.textBoxSymName.Size = ((System.Drawing.Size)(resources.GetObject("textBoxSymName.Size")));
			this.textBoxSymName.TabIndex = ((int)(resources.GetObject("textBoxSymName.TabIndex")));
			this.textBoxSymName.Text = resources.GetString("textBoxSymName.Text");
			this.textBoxSymName.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("textBoxSymName.TextAlign")));
			this.toolTip.SetToolTip(this.textBoxSymName, resources.GetString("textBoxSymName.ToolTip"));
			this.textBoxSymName.Visible = ((bool)(resources.GetObject("textBoxSymName.Visible")));
			this.textBoxSymName.WordWrap = ((bool)(resources.GetObject("textBoxSymName.WordWrap")));
			this.textBoxSymName.TextChanged += new System.EventHandler(this.textBoxSymName_TextChanged);
			// 
			// labelSymName
			// 
			this.labelSymName.AccessibleDescription = resources.GetString("labelSymName.AccessibleDescription");
			this.labelSymName.AccessibleName = resources.GetString("labelSymName.AccessibleName");
			this.labelSymName.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelSymName.Anchor")));
			this.labelSymName.AutoSize = ((bool)(resources.GetObject("labelSymName.AutoSize")));
			this.labelSymName.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelSymName.Dock")));
			this.labelSymName.Enabled = ((bool)(resources.GetObject("labelSymName.Enabled")));
			this.errorProvider1.SetError(this.labelSymName, resources.GetString("labelSymName.Error"));
			this.labelSymName.Font = ((System.Drawing.Font)(resources.GetObject("labelSymName.Font")));
			this.errorProvider1.SetIconAlignment(this.labelSymName, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("labelSymName.IconAlignment"))));
			this.errorProvider1.SetIconPadding(this.labelSymName, ((int)(resources.GetObject("labelSymName.IconPadding"))));
			this.labelSymName.Image = ((System.Drawing.Image)(resources.GetObject("labelSymName.Image")));
			this.labelSymName.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelSymName.ImageAlign")));
			this.labelSymName.ImageIndex = ((int)(resources.GetObject("labelSymName.ImageIndex")));
			this.labelSymName.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelSymName.ImeMode")));
			this.labelSymName.Location = ((System.Drawing.Point)(resources.GetObject("labelSymName.Location")));
			this.labelSymName.Name = "labelSymName";
			this.labelSymName.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelSymName.RightToLeft")));
			this.labelSymName.Size = ((System.Drawing.Size)(resources.GetObject("labelSymName.Size")));
			this.labelSymName.TabIndex = ((int)(resources.GetObject("labelSymName.TabIndex")));
			this.labelSymName.Text = resources.GetString("labelSymName.Text");
			this.labelSymName.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelSymName.TextAlign")));
			this.toolTip.SetToolTip(this.labelSymName, resources.GetString("labelSymName.ToolTip"));
			this.labelSymName.Visible = ((bool)(resources.GetObject("labelSymName.Visible")));
			// 
			// checkBoxSymGroup
			// 
			this.checkBoxSymGroup.AccessibleDescription = resources.GetString("checkBoxSymGroup.AccessibleDescription");
			this.checkBoxSymGroup.AccessibleName = resources.GetString("checkBoxSymGroup.AccessibleName");
			this.checkBoxSymGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("checkBoxSymGroup.Anchor")));
			this.checkBoxSymGroup.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("checkBoxSymGroup.Appearance")));
			this.checkBoxSymGroup.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBoxSymGroup.BackgroundImage")));
			this.checkBoxSymGroup.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxSymGroup.CheckAlign")));
			this.checkBoxSymGroup.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("checkBoxSymGroup.Dock")));
			this.checkBoxSymGroup.Enabled = ((bool)(resources.GetObject("checkBoxSymGroup.Enabled")));
			this.errorProvider1.SetError(this.checkBoxSymGroup, resources.GetString("checkBoxSymGroup.Error"));
			this.checkBoxSymGroup.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("checkBoxSymGroup.FlatStyle")));
			this.checkBoxSymGroup.Font = ((System.Drawing.Font)(resources.GetObject("checkBoxSymGroup.Font")));
			this.errorProvider1.SetIconAlignment(this.checkBoxSymGroup, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("checkBoxSymGroup.IconAlignment"))));
			this.errorProvider1.SetIconPadding(this.checkBoxSymGroup, ((int)(resources.GetObject("checkBoxSymGroup.IconPadding"))));
			this.checkBoxSymGroup.Image = ((System.Drawing.Image)(resources.GetObject("checkBoxSymGroup.Image")));
			this.checkBoxSymGroup.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxSymGroup.ImageAlign")));
			this.checkBoxSymGroup.ImageIndex = ((int)(resources.GetObject("checkBoxSymGroup.ImageIndex")));
			this.checkBoxSymGroup.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("checkBoxSymGroup.ImeMode")));
			this.checkBoxSymGroup.Location = ((System.Drawing.Point)(resources.GetObject("checkBoxSymGroup.Location")));
			this.checkBoxSymGroup.Name = "checkBoxSymGroup";
			this.checkBoxSymGroup.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("checkBoxSymGroup.RightToLeft")));
			this.checkBoxSymGroup.Size = ((System.Drawing.Size)(resources.GetObject("checkBoxSymGroup.Size")));
			this.checkBoxSymGroup.TabIndex = ((int)(resources.GetObject("checkBoxSymGroup.TabIndex")));
			this.checkBoxSymGroup.Text = resources.GetString("checkBoxSymGroup.Text");
			this.checkBoxSymGroup.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxSymGroup.TextAlign")));
			this.toolTip.SetToolTip(this.checkBoxSymGroup, resources.GetString("checkBoxSymGroup.ToolTip"));
			this.checkBoxSymGroup.Visible = ((bool)(resources.GetObject("checkBoxSymGroup.Visible")));
			// 
			// labelSymbolFile
			// 
			this.labelSymbolFile.AccessibleDescription = resources.GetString("labelSymbolFile.AccessibleDescription");
			this.labelSymbolFile.AccessibleName = resources.GetString("labelSymbolFile.AccessibleName");
			this.labelSymbolFile.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelSymbolFile.Anchor")));
			this.labelSymbolFile.AutoSize = ((bool)(resources.GetObject("labelSymbolFile.AutoSize")));
			this.labelSymbolFile.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelSymbolFile.Dock")));
			this.labelSymbolFile.Enabled = ((bool)(resources.GetObject("labelSymbolFile.Enabled")));
			this.errorProvider1.SetError(this.labelSymbolFile, resources.GetString("labelSymbolFile.Error"));
			this.labelSymbolFile.Font = ((System.Drawing.Font)(resources.GetObject("labelSymbolFile.Font")));
			this.errorProvider1.SetIconAlignment(this.labelSymbolFile, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("labelSymbolFile.IconAlignment"))));
			this.errorProvider1.SetIconPadding(this.labelSymbolFile, ((int)(resources.GetObject("labelSymbolFile.IconPadding"))));
			this.labelSymbolFile.Image = ((System.Drawing.Image)(resources.GetObject("labelSymbolFile.Image")));
			this.labelSymbolFile.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelSymbolFile.ImageAlign")));
			this.labelSymbolFile.ImageIndex = ((int)(resources.GetObject("labelSymbolFile.ImageIndex")));
			this.labelSymbolFile.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelSymbolFile.ImeMode")));
			this.labelSymbolFile.Location = ((System.Drawing.Point)(resources.GetObject("labelSymbolFile.Location")));
			this.labelSymbolFile.Name = "labelSymbolFile";
			this.labelSymbolFile.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelSymbolFile.RightToLeft")));
			this.labelSymbolFile.Size = ((System.Drawing.Size)(resources.GetObject("labelSymbolFile.Size")));
			this.labelSymbolFile.TabIndex = ((int)(resources.GetObject("labelSymbolFile.TabIndex")));
			this.labelSymbolFile.Text = resources.GetString("labelSymbolFile.Text");
			this.labelSymbolFile.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelSymbolFile.TextAlign")));
			this.toolTip.SetToolTip(this.labelSymbolFile, resources.GetString("labelSymbolFile.ToolTip"));
			this.labelSymbolFile.Visible = ((bool)(resources.GetObject("labelSymbolFile.Visible")));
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
			this.errorProvider1.SetError(this.buttonOK, resources.GetString("buttonOK.Error"));
			this.buttonOK.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonOK.FlatStyle")));
			this.buttonOK.Font = ((System.Drawing.Font)(resources.GetObject("buttonOK.Font")));
			this.errorProvider1.SetIconAlignment(this.buttonOK, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("buttonOK.IconAlignment"))));
			this.errorProvider1.SetIconPadding(this.buttonOK, ((int)(resources.GetObject("buttonOK.IconPadding"))));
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
			// buttonCancel
			// 
			this.buttonCancel.AccessibleDescription = resources.GetString("buttonCancel.AccessibleDescription");
			this.buttonCancel.AccessibleName = resources.GetString("buttonCancel.AccessibleName");
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonCancel.Anchor")));
			this.buttonCancel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonCancel.BackgroundImage")));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonCancel.Dock")));
			this.buttonCancel.Enabled = ((bool)(resources.GetObject("buttonCancel.Enabled")));
			this.errorProvider1.SetError(this.buttonCancel, resources.GetString("buttonCancel.Error"));
			this.buttonCancel.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonCancel.FlatStyle")));
			this.buttonCancel.Font = ((System.Drawing.Font)(resources.GetObject("buttonCancel.Font")));
			this.errorProvider1.SetIconAlignment(this.buttonCancel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("buttonCancel.IconAlignment"))));
			this.errorProvider1.SetIconPadding(this.buttonCancel, ((int)(resources.GetObject("buttonCancel.IconPadding"))));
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
			// errorProvider1
			// 
			this.errorProvider1.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.AlwaysBlink;
			this.errorProvider1.ContainerControl = this;
			this.errorProvider1.Icon = ((System.Drawing.Icon)(resources.GetObject("errorProvider1.Icon")));
			// 
			// labelSymSize
			// 
			this.labelSymSize.AccessibleDescription = resources.GetString("labelSymSize.AccessibleDescription");
			this.labelSymSize.AccessibleName = resources.GetString("labelSymSize.AccessibleName");
			this.labelSymSize.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelSymSize.Anchor")));
			this.labelSymSize.AutoSize = ((bool)(resources.GetObject("labelSymSize.AutoSize")));
			this.labelSymSize.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelSymSize.Dock")));
			this.labelSymSize.Enabled = ((bool)(resources.GetObject("labelSymSize.Enabled")));
			this.errorProvider1.SetError(this.labelSymSize, resources.GetString("labelSymSize.Error"));
			this.labelSymSize.Font = ((System.Drawing.Font)(resources.GetObject("labelSymSize.Font")));
			this.errorProvider1.SetIconAlignment(this.labelSymSize, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("labelSymSize.IconAlignment"))));
			this.errorProvider1.SetIconPadding(this.labelSymSize, ((int)(resources.GetObject("labelSymSize.IconPadding"))));
			this.labelSymSize.Image = ((System.Drawing.Image)(resources.GetObject("labelSymSize.Image")));
			this.labelSymSize.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelSymSize.ImageAlign")));
			this.labelSymSize.ImageIndex = ((int)(resources.GetObject("labelSymSize.ImageIndex")));
			this.labelSymSize.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelSymSize.ImeMode")));
			this.labelSymSize.Location = ((System.Drawing.Point)(resources.GetObject("labelSymSize.Location")));
			this.labelSymSize.Name = "labelSymSize";
			this.labelSymSize.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelSymSize.RightToLeft")));
			this.labelSymSize.Size = ((System.Drawing.Size)(resources.GetObject("labelSymSize.Size")));
			this.labelSymSize.TabIndex = ((int)(resources.GetObject("labelSymSize.TabIndex")));
			this.labelSymSize.Text = resources.GetString("labelSymSize.Text");
			this.labelSymSize.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelSymSize.TextAlign")));
			this.toolTip.SetToolTip(this.labelSymSize, resources.GetString("labelSymSize.ToolTip"));
			this.labelSymSize.Visible = ((bool)(resources.GetObject("labelSymSize.Visible")));
			// 
			// numericUpDownWidth
			// 
			this.numericUpDownWidth.AccessibleDescription = resources.GetString("numericUpDownWidth.AccessibleDescription");
			this.numericUpDownWidth.AccessibleName = resources.GetString("numericUpDownWidth.AccessibleName");
			this.numericUpDownWidth.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("numericUpDownWidth.Anchor")));
			this.numericUpDownWidth.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("numericUpDownWidth.Dock")));
			this.numericUpDownWidth.Enabled = ((bool)(resources.GetObject("numericUpDownWidth.Enabled")));
			this.errorProvider1.SetError(this.numericUpDownWidth, resources.GetString("numericUpDownWidth.Error"));
			this.numericUpDownWidth.Font = ((System.Drawing.Font)(resources.GetObject("numericUpDownWidth.Font")));
			this.errorProvider1.SetIconAlignment(this.numericUpDownWidth, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("numericUpDownWidth.IconAlignment"))));
			this.errorProvider1.SetIconPadding(this.numericUpDownWidth, ((int)(resources.GetObject("numericUpDownWidth.IconPadding"))));
			this.numericUpDownWidth.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("numericUpDownWidth.ImeMode")));
			this.numericUpDownWidth.Location = ((System.Drawing.Point)(resources.GetObject("numericUpDownWidth.Location")));
			this.numericUpDownWidth.Maximum = new decimal(new int[] {
            5000,
            0,
            0,
            0});
			this.numericUpDownWidth.Name = "numericUpDownWidth";
			this.numericUpDownWidth.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("numericUpDownWidth.RightToLeft")));
			this.numericUpDownWidth.Size = ((System.Drawing.Size)(resources.GetObject("numericUpDownWidth.Size")));
			this.numericUpDownWidth.TabIndex = ((int)(resources.GetObject("numericUpDownWidth.TabIndex")));
			this.numericUpDownWidth.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("numericUpDownWidth.TextAlign")));
			this.numericUpDownWidth.ThousandsSeparator = ((bool)(resources.GetObject("numericUpDownWidth.ThousandsSeparator")));
			this.toolTip.SetToolTip(this.numericUpDownWidth, resources.GetString("numericUpDownWidth.ToolTip"));
			this.numericUpDownWidth.UpDownAlign = ((System.Windows.Forms.LeftRightAlignment)(resources.GetObject("numericUpDownWidth.UpDownAlign")));
			this.numericUpDownWidth.Visible = ((bool)(resources.GetObject("numericUpDownWidth.Visible")));
			this.numericUpDownWidth.Validated += new System.EventHandler(this.numericUpDownWidth_ValueChanged);
			this.numericUpDownWidth.ValueChanged += new System.EventHandler(this.numericUpDownWidth_ValueChanged);
			// 
			// labelSymSizeX
			// 
			this.labelSymSizeX.AccessibleDescription = resources.GetString("labelSymSizeX.AccessibleDescription");
			this.labelSymSizeX.AccessibleName = resources.GetString("labelSymSizeX.AccessibleName");
			this.labelSymSizeX.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelSymSizeX.Anchor")));
			this.labelSymSizeX.AutoSize = ((bool)(resources.GetObject("labelSymSizeX.AutoSize")));
			this.labelSymSizeX.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelSymSizeX.Dock")));
			this.labelSymSizeX.Enabled = ((bool)(resources.GetObject("labelSymSizeX.Enabled")));
			this.errorProvider1.SetError(this.labelSymSizeX, resources.GetString("labelSymSizeX.Error"));
			this.labelSymSizeX.Font = ((System.Drawing.Font)(resources.GetObject("labelSymSizeX.Font")));
			this.errorProvider1.SetIconAlignment(this.labelSymSizeX, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("labelSymSizeX.IconAlignment"))));
			this.errorProvider1.SetIconPadding(this.labelSymSizeX, ((int)(resources.GetObject("labelSymSizeX.IconPadding"))));
			this.labelSymSizeX.Image = ((System.Drawing.Image)(resources.GetObject("labelSymSizeX.Image")));
			this.labelSymSizeX.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelSymSizeX.ImageAlign")));
			this.labelSymSizeX.ImageIndex = ((int)(resources.GetObject("labelSymSizeX.ImageIndex")));
			this.labelSymSizeX.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelSymSizeX.ImeMode")));
			this.labelSymSizeX.Location = ((System.Drawing.Point)(resources.GetObject("labelSymSizeX.Location")));
			this.labelSymSizeX.Name = "labelSymSizeX";
			this.labelSymSizeX.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelSymSizeX.RightToLeft")));
			this.labelSymSizeX.Size = ((System.Drawing.Size)(resources.GetObject("labelSymSizeX.Size")));
			this.labelSymSizeX.TabIndex = ((int)(resources.GetObject("labelSymSizeX.TabIndex")));
			this.labelSymSizeX.Text = resources.GetString("labelSymSizeX.Text");
			this.labelSymSizeX.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelSymSizeX.TextAlign")));
			this.toolTip.SetToolTip(this.labelSymSizeX, resources.GetString("labelSymSizeX.ToolTip"));
			this.labelSymSizeX.Visible = ((bool)(resources.GetObject("labelSymSizeX.Visible")));
			// 
			// numericUpDownHeight
			// 
			this.numericUpDownHeight.AccessibleDescription = resources.GetString("numericUpDownHeight.AccessibleDescription");
			this.numericUpDownHeight.AccessibleName = resources.GetString("numericUpDownHeight.AccessibleName");
			this.numericUpDownHeight.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("numericUpDownHeight.Anchor")));
			this.numericUpDownHeight.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("numericUpDownHeight.Dock")));
			this.numericUpDownHeight.Enabled = ((bool)(resources.GetObject("numericUpDownHeight.Enabled")));
			this.errorProvider1.SetError(this.numericUpDownHeight, resources.GetString("numericUpDownHeight.Error"));
			this.numericUpDownHeight.Font = ((System.Drawing.Font)(resources.GetObject("numericUpDownHeight.Font")));
			this.errorProvider1.SetIconAlignment(this.numericUpDownHeight, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("numericUpDownHeight.IconAlignment"))));
			this.errorProvider1.SetIconPadding(this.numericUpDownHeight, ((int)(resources.GetObject("numericUpDownHeight.IconPadding"))));
			this.numericUpDownHeight.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("numericUpDownHeight.ImeMode")));
			this.numericUpDownHeight.Location = ((System.Drawing.Point)(resources.GetObject("numericUpDownHeight.Location")));
			this.numericUpDownHeight.Maximum = new decimal(new int[] {
            5000,
            0,
            0,
            0});
			this.numericUpDownHeight.Name = "numericUpDownHeight";
			this.numericUpDownHeight.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("numericUpDownHeight.RightToLeft")));
			this.numericUpDownHeight.Size = ((System.Drawing.Size)(resources.GetObject("numericUpDownHeight.Size")));
			this.numericUpDownHeight.TabIndex = ((int)(resources.GetObject("numericUpDownHeight.TabIndex")));
			this.numericUpDownHeight.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("numericUpDownHeight.TextAlign")));
			this.numericUpDownHeight.ThousandsSeparator = ((bool)(resources.GetObject("numericUpDownHeight.ThousandsSeparator")));
			this.toolTip.SetToolTip(this.numericUpDownHeight, resources.GetString("numericUpDownHeight.ToolTip"));
			this.numericUpDownHeight.UpDownAlign = ((System.Windows.Forms.LeftRightAlignment)(resources.GetObject("numericUpDownHeight.UpDownAlign")));
			this.numericUpDownHeight.Visible = ((bool)(resources.GetObject("numericUpDownHeight.Visible")));
			this.numericUpDownHeight.Validated += new System.EventHandler(this.numericUpDownHeight_ValueChanged);
			this.numericUpDownHeight.ValueChanged += new System.EventHandler(this.numericUpDownHeight_ValueChanged);
			// 
			// angleChooserControl
			// 
			this.angleChooserControl.AccessibleDescription = resources.GetString("angleChooserControl.AccessibleDescription");
			this.angleChooserControl.AccessibleName = resources.GetString("angleChooserControl.AccessibleName");
			this.angleChooserControl.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("angleChooserControl.Anchor")));
			this.angleChooserControl.AutoScroll = ((bool)(resources.GetObject("angleChooserControl.AutoScroll")));
			this.angleChooserControl.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("angleChooserControl.AutoScrollMargin")));
			this.angleChooserControl.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("angleChooserControl.AutoScrollMinSize")));
			this.angleChooserControl.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("angleChooserControl.BackgroundImage")));
			this.angleChooserControl.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("angleChooserControl.Dock")));
			this.angleChooserControl.Enabled = ((bool)(resources.GetObject("angleChooserControl.Enabled")));
			this.errorProvider1.SetError(this.angleChooserControl, resources.GetString("angleChooserControl.Error"));
			this.angleChooserControl.Font = ((System.Drawing.Font)(resources.GetObject("angleChooserControl.Font")));
			this.errorProvider1.SetIconAlignment(this.angleChooserControl, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("angleChooserControl.IconAlignment"))));
			this.errorProvider1.SetIconPadding(this.angleChooserControl, ((int)(resources.GetObject("angleChooserControl.IconPadding"))));
			this.angleChooserControl.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("angleChooserControl.ImeMode")));
			this.angleChooserControl.Location = ((System.Drawing.Point)(resources.GetObject("angleChooserControl.Location")));
			this.angleChooserControl.Name = "angleChooserControl";
			this.angleChooserControl.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("angleChooserControl.RightToLeft")));
			this.angleChooserControl.Size = ((System.Drawing.Size)(resources.GetObject("angleChooserControl.Size")));
			this.angleChooserControl.TabIndex = ((int)(resources.GetObject("angleChooserControl.TabIndex")));
			this.toolTip.SetToolTip(this.angleChooserControl, resources.GetString("angleChooserControl.ToolTip"));
			this.angleChooserControl.Visible = ((bool)(resources.GetObject("angleChooserControl.Visible")));
			this.angleChooserControl.AngleChanged += new System.EventHandler(this.angleChooserControl_AngleChanged);
			// 
			// buttonResetSize
			// 
			this.buttonResetSize.AccessibleDescription = resources.GetString("buttonResetSize.AccessibleDescription");
			this.buttonResetSize.AccessibleName = resources.GetString("buttonResetSize.AccessibleName");
			this.buttonResetSize.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonResetSize.Anchor")));
			this.buttonResetSize.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonResetSize.BackgroundImage")));
			this.buttonResetSize.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonResetSize.Dock")));
			this.buttonResetSize.Enabled = ((bool)(resources.GetObject("buttonResetSize.Enabled")));
			this.errorProvider1.SetError(this.buttonResetSize, resources.GetString("buttonResetSize.Error"));
			this.buttonResetSize.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonResetSize.FlatStyle")));
			this.buttonResetSize.Font = ((System.Drawing.Font)(resources.GetObject("buttonResetSize.Font")));
			this.errorProvider1.SetIconAlignment(this.buttonResetSize, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("buttonResetSize.IconAlignment"))));
			this.errorProvider1.SetIconPadding(this.buttonResetSize, ((int)(resources.GetObject("buttonResetSize.IconPadding"))));
			this.buttonResetSize.Image = ((System.Drawing.Image)(resources.GetObject("buttonResetSize.Image")));
			this.buttonResetSize.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonResetSize.ImageAlign")));
			this.buttonResetSize.ImageIndex = ((int)(resources.GetObject("buttonResetSize.ImageIndex")));
			this.buttonResetSize.ImageList = this.imageListButtons;
			this.buttonResetSize.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonResetSize.ImeMode")));
			this.buttonResetSize.Location = ((System.Drawing.Point)(resources.GetObject("buttonResetSize.Location")));
			this.buttonResetSize.Name = "buttonResetSize";
			this.buttonResetSize.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonResetSize.RightToLeft")));
			this.buttonResetSize.Size = ((System.Drawing.Size)(resources.GetObject("buttonResetSize.Size")));
			this.buttonResetSize.TabIndex = ((int)(resources.GetObject("buttonResetSize.TabIndex")));
			this.buttonResetSize.Text = resources.GetString("buttonResetSize.Text");
			this.buttonResetSize.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonResetSize.TextAlign")));
			this.toolTip.SetToolTip(this.buttonResetSize, resources.GetString("buttonResetSize.ToolTip"));
			this.buttonResetSize.Visible = ((bool)(resources.GetObject("buttonResetSize.Visible")));
			this.buttonResetSize.Click += new System.EventHandler(this.buttonResetSize_Click);
			// 
			// checkBoxKeepAspectRatio
			// 
			this.checkBoxKeepAspectRatio.AccessibleDescription = resources.GetString("checkBoxKeepAspectRatio.AccessibleDescription");
			this.checkBoxKeepAspectRatio.AccessibleName = resources.GetString("checkBoxKeepAspectRatio.AccessibleName");
			this.checkBoxKeepAspectRatio.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("checkBoxKeepAspectRatio.Anchor")));
			this.checkBoxKeepAspectRatio.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("checkBoxKeepAspectRatio.Appearance")));
			this.checkBoxKeepAspectRatio.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBoxKeepAspectRatio.BackgroundImage")));
			this.checkBoxKeepAspectRatio.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxKeepAspectRatio.CheckAlign")));
			this.checkBoxKeepAspectRatio.Checked = true;
			this.checkBoxKeepAspectRatio.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxKeepAspectRatio.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("checkBoxKeepAspectRatio.Dock")));
			this.checkBoxKeepAspectRatio.Enabled = ((bool)(resources.GetObject("checkBoxKeepAspectRatio.Enabled")));
			this.errorProvider1.SetError(this.checkBoxKeepAspectRatio, resources.GetString("checkBoxKeepAspectRatio.Error"));
			this.checkBoxKeepAspectRatio.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("checkBoxKeepAspectRatio.FlatStyle")));
			this.checkBoxKeepAspectRatio.Font = ((System.Drawing.Font)(resources.GetObject("checkBoxKeepAspectRatio.Font")));
			this.errorProvider1.SetIconAlignment(this.checkBoxKeepAspectRatio, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("checkBoxKeepAspectRatio.IconAlignment"))));
			this.errorProvider1.SetIconPadding(this.checkBoxKeepAspectRatio, ((int)(resources.GetObject("checkBoxKeepAspectRatio.IconPadding"))));
			this.checkBoxKeepAspectRatio.Image = ((System.Drawing.Image)(resources.GetObject("checkBoxKeepAspectRatio.Image")));
			this.checkBoxKeepAspectRatio.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxKeepAspectRatio.ImageAlign")));
			this.checkBoxKeepAspectRatio.ImageIndex = ((int)(resources.GetObject("checkBoxKeepAspectRatio.ImageIndex")));
			this.checkBoxKeepAspectRatio.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("checkBoxKeepAspectRatio.ImeMode")));
			this.checkBoxKeepAspectRatio.Location = ((System.Drawing.Point)(resources.GetObject("checkBoxKeepAspectRatio.Location")));
			this.checkBoxKeepAspectRatio.Name = "checkBoxKeepAspectRatio";
			this.checkBoxKeepAspectRatio.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("checkBoxKeepAspectRatio.RightToLeft")));
			this.checkBoxKeepAspectRatio.Size = ((System.Drawing.Size)(resources.GetObject("checkBoxKeepAspectRatio.Size")));
			this.checkBoxKeepAspectRatio.TabIndex = ((int)(resources.GetObject("checkBoxKeepAspectRatio.TabIndex")));
			this.checkBoxKeepAspectRatio.Text = resources.GetString("checkBoxKeepAspectRatio.Text");
			this.checkBoxKeepAspectRatio.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxKeepAspectRatio.TextAlign")));
			this.toolTip.SetToolTip(this.checkBoxKeepAspectRatio, resources.GetString("checkBoxKeepAspectRatio.ToolTip"));
			this.checkBoxKeepAspectRatio.Visible = ((bool)(resources.GetObject("checkBoxKeepAspectRatio.Visible")));
			// 
			// checkBoxStretchImage
			// 
			this.checkBoxStretchImage.AccessibleDescription = resources.GetString("checkBoxStretchImage.AccessibleDescription");
			this.checkBoxStretchImage.AccessibleName = resources.GetString("checkBoxStretchImage.AccessibleName");
			this.checkBoxStretchImage.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("checkBoxStretchImage.Anchor")));
			this.checkBoxStretchImage.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("checkBoxStretchImage.Appearance")));
			this.checkBoxStretchImage.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBoxStretchImage.BackgroundImage")));
			this.checkBoxStretchImage.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxStretchImage.CheckAlign")));
			this.checkBoxStretchImage.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("checkBoxStretchImage.Dock")));
			this.checkBoxStretchImage.Enabled = ((bool)(resources.GetObject("checkBoxStretchImage.Enabled")));
			this.errorProvider1.SetError(this.checkBoxStretchImage, resources.GetString("checkBoxStretchImage.Error"));
			this.checkBoxStretchImage.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("checkBoxStretchImage.FlatStyle")));
			this.checkBoxStretchImage.Font = ((System.Drawing.Font)(resources.GetObject("checkBoxStretchImage.Font")));
			this.errorProvider1.SetIconAlignment(this.checkBoxStretchImage, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("checkBoxStretchImage.IconAlignment"))));
			this.errorProvider1.SetIconPadding(this.checkBoxStretchImage, ((int)(resources.GetObject("checkBoxStretchImage.IconPadding"))));
			this.checkBoxStretchImage.Image = ((System.Drawing.Image)(resources.GetObject("checkBoxStretchImage.Image")));
			this.checkBoxStretchImage.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxStretchImage.ImageAlign")));
			this.checkBoxStretchImage.ImageIndex = ((int)(resources.GetObject("checkBoxStretchImage.ImageIndex")));
			this.checkBoxStretchImage.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("checkBoxStretchImage.ImeMode")));
			this.checkBoxStretchImage.Location = ((System.Drawing.Point)(resources.GetObject("checkBoxStretchImage.Location")));
			this.checkBoxStretchImage.Name = "checkBoxStretchImage";
			this.checkBoxStretchImage.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("checkBoxStretchImage.RightToLeft")));
			this.checkBoxStretchImage.Size = ((System.Drawing.Size)(resources.GetObject("checkBoxStretchImage.Size")));
			this.checkBoxStretchImage.TabIndex = ((int)(resources.GetObject("checkBoxStretchImage.TabIndex")));
			this.checkBoxStretchImage.Text = resources.GetString("checkBoxStretchImage.Text");
			this.checkBoxStretchImage.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxStretchImage.TextAlign")));
			this.toolTip.SetToolTip(this.checkBoxStretchImage, resources.GetString("checkBoxStretchImage.ToolTip"));
			this.checkBoxStretchImage.Visible = ((bool)(resources.GetObject("checkBoxStretchImage.Visible")));
			this.checkBoxStretchImage.CheckedChanged += new System.EventHandler(this.checkBoxStretchImage_CheckedChanged);
			// 
			// tabControlSymProp
			// 
			this.tabControlSymProp.AccessibleDescription = resources.GetString("tabControlSymProp.AccessibleDescription");
			this.tabControlSymProp.AccessibleName = resources.GetString("tabControlSymProp.AccessibleName");
			this.tabControlSymProp.Alignment = ((System.Windows.Forms.TabAlignment)(resources.GetObject("tabControlSymProp.Alignment")));
			this.tabControlSymProp.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("tabControlSymProp.Anchor")));
			this.tabControlSymProp.Appearance = ((System.Windows.Forms.TabAppearance)(resources.GetObject("tabControlSymProp.Appearance")));
			this.tabControlSymProp.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tabControlSymProp.BackgroundImage")));
			this.tabControlSymProp.Controls.Add(this.tabPageSize);
			this.tabControlSymProp.Controls.Add(this.tabPageRotation);
			this.tabControlSymProp.Controls.Add(this.tabPageFlip);
			this.tabControlSymProp.Controls.Add(this.tabPageReplaceColors);
			this.tabControlSymProp.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("tabControlSymProp.Dock")));
			this.tabControlSymProp.Enabled = ((bool)(resources.GetObject("tabControlSymProp.Enabled")));
			this.errorProvider1.SetError(this.tabControlSymProp, resources.GetString("tabControlSymProp.Error"));
			this.tabControlSymProp.Font = ((System.Drawing.Font)(resources.GetObject("tabControlSymProp.Font")));
			this.errorProvider1.SetIconAlignment(this.tabControlSymProp, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("tabControlSymProp.IconAlignment"))));
			this.errorProvider1.SetIconPadding(this.tabControlSymProp, ((int)(resources.GetObject("tabControlSymProp.IconPadding"))));
			this.tabControlSymProp.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("tabControlSymProp.ImeMode")));
			this.tabControlSymProp.ItemSize = ((System.Drawing.Size)(resources.GetObject("tabControlSymProp.ItemSize")));
			this.tabControlSymProp.Location = ((System.Drawing.Point)(resources.GetObject("tabControlSymProp.Location")));
			this.tabControlSymProp.Name = "tabControlSymProp";
			this.tabControlSymProp.Padding = ((System.Drawing.Point)(resources.GetObject("tabControlSymProp.Padding")));
			this.tabControlSymProp.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("tabControlSymProp.RightToLeft")));
			this.tabControlSymProp.SelectedIndex = 0;
			this.tabControlSymProp.ShowToolTips = ((bool)(resources.GetObject("tabControlSymProp.ShowToolTips")));
			this.tabControlSymProp.Size = ((System.Drawing.Size)(resources.GetObject("tabControlSymProp.Size")));
			this.tabControlSymProp.TabIndex = ((int)(resources.GetObject("tabControlSymProp.TabIndex")));
			this.tabControlSymProp.Text = resources.GetString("tabControlSymProp.Text");
			this.toolTip.SetToolTip(this.tabControlSymProp, resources.GetString("tabControlSymProp.ToolTip"));
			this.tabControlSymProp.Visible = ((bool)(resources.GetObject("tabControlSymProp.Visible")));
			this.tabControlSymProp.SelectedIndexChanged += new System.EventHandler(this.tabControlSymProp_SelectedIndexChanged);
			// 
			// tabPageSize
			// 
			this.tabPageSize.AccessibleDescription = resources.GetString("tabPageSize.AccessibleDescription");
			this.tabPageSize.AccessibleName = resources.GetString("tabPageSize.AccessibleName");
			this.tabPageSize.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("tabPageSize.Anchor")));
			this.tabPageSize.AutoScroll = ((bool)(resources.GetObject("tabPageSize.AutoScroll")));
			this.tabPageSize.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("tabPageSize.AutoScrollMargin")));
			this.tabPageSize.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("tabPageSize.AutoScrollMinSize")));
			this.tabPageSize.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tabPageSize.BackgroundImage")));
			this.tabPageSize.Controls.Add(this.labelSymSizeX);
			this.tabPageSize.Controls.Add(this.numericUpDownHeight);
			this.tabPageSize.Controls.Add(this.checkBoxStretchImage);
			this.tabPageSize.Controls.Add(this.buttonResetSize);
			this.tabPageSize.Controls.Add(this.checkBoxKeepAspectRatio);
			this.tabPageSize.Controls.Add(this.labelSymSize);
			this.tabPageSize.Controls.Add(this.numericUpDownWidth);
			this.tabPageSize.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("tabPageSize.Dock")));
			this.tabPageSize.Enabled = ((bool)(resources.GetObject("tabPageSize.Enabled")));
			this.tabPageSize.Font = ((System.Drawing.Font)(resources.GetObject("tabPageSize.Font")));
			this.tabPageSize.ImageIndex = ((int)(resources.GetObject("tabPageSize.ImageIndex")));
			this.tabPageSize.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("tabPageSize.ImeMode")));
			this.tabPageSize.Location = ((System.Drawing.Point)(resources.GetObject("tabPageSize.Location")));
			this.tabPageSize.Name = "tabPageSize";
			this.tabPageSize.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("tabPageSize.RightToLeft")));
			this.tabPageSize.Size = ((System.Drawing.Size)(resources.GetObject("tabPageSize.Size")));
			this.tabPageSize.TabIndex = ((int)(resources.GetObject("tabPageSize.TabIndex")));
			this.tabPageSize.Text = resources.GetString("tabPageSize.Text");
			this.toolTip.SetToolTip(this.tabPageSize, resources.GetString("tabPageSize.ToolTip"));
			this.tabPageSize.ToolTipText = resources.GetString("tabPageSize.ToolTipText");
			this.tabPageSize.Visible = ((bool)(resources.GetObject("tabPageSize.Visible")));
			// 
			// tabPageRotation
			// 
			this.tabPageRotation.AccessibleDescription = resources.GetString("tabPageRotation.AccessibleDescription");
			this.tabPageRotation.AccessibleName = resources.GetString("tabPageRotation.AccessibleName");
			this.tabPageRotation.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("tabPageRotation.Anchor")));
			this.tabPageRotation.AutoScroll = ((bool)(resources.GetObject("tabPageRotation.AutoScroll")));
			this.tabPageRotation.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("tabPageRotation.AutoScrollMargin")));
			this.tabPageRotation.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("tabPageRotation.AutoScrollMinSize")));
			this.tabPageRotation.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tabPageRotation.BackgroundImage")));
			this.tabPageRotation.Controls.Add(this.angleChooserControl);
			this.tabPageRotation.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("tabPageRotation.Dock")));
			this.tabPageRotation.Enabled = ((bool)(resources.GetObject("tabPageRotation.Enabled")));
			this.tabPageRotation.Font = ((System.Drawing.Font)(resources.GetObject("tabPageRotation.Font")));
			this.tabPageRotation.ImageIndex = ((int)(resources.GetObject("tabPageRotation.ImageIndex")));
			this.tabPageRotation.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("tabPageRotation.ImeMode")));
			this.tabPageRotation.Location = ((System.Drawing.Point)(resources.GetObject("tabPageRotation.Location")));
			this.tabPageRotation.Name = "tabPageRotation";
			this.tabPageRotation.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("tabPageRotation.RightToLeft")));
			this.tabPageRotation.Size = ((System.Drawing.Size)(resources.GetObject("tabPageRotation.Size")));
			this.tabPageRotation.TabIndex = ((int)(resources.GetObject("tabPageRotation.TabIndex")));
			this.tabPageRotation.Text = resources.GetString("tabPageRotation.Text");
			this.toolTip.SetToolTip(this.tabPageRotation, resources.GetString("tabPageRotation.ToolTip"));
			this.tabPageRotation.ToolTipText = resources.GetString("tabPageRotation.ToolTipText");
			this.tabPageRotation.Visible = ((bool)(resources.GetObject("tabPageRotation.Visible")));
			// 
			// tabPageFlip
			// 
			this.tabPageFlip.AccessibleDescription = resources.GetString("tabPageFlip.AccessibleDescription");
			this.tabPageFlip.AccessibleName = resources.GetString("tabPageFlip.AccessibleName");
			this.tabPageFlip.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("tabPageFlip.Anchor")));
			this.tabPageFlip.AutoScroll = ((bool)(resources.GetObject("tabPageFlip.AutoScroll")));
			this.tabPageFlip.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("tabPageFlip.AutoScrollMargin")));
			this.tabPageFlip.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("tabPageFlip.AutoScrollMinSize")));
			this.tabPageFlip.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tabPageFlip.BackgroundImage")));
			this.tabPageFlip.Controls.Add(this.checkBoxFlipHorz);
			this.tabPageFlip.Controls.Add(this.checkBoxFlipVert);
			this.tabPageFlip.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("tabPageFlip.Dock")));
			this.tabPageFlip.Enabled = ((bool)(resources.GetObject("tabPageFlip.Enabled")));
			this.tabPageFlip.Font = ((System.Drawing.Font)(resources.GetObject("tabPageFlip.Font")));
			this.tabPageFlip.ImageIndex = ((int)(resources.GetObject("tabPageFlip.ImageIndex")));
			this.tabPageFlip.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("tabPageFlip.ImeMode")));
			this.tabPageFlip.Location = ((System.Drawing.Point)(resources.GetObject("tabPageFlip.Location")));
			this.tabPageFlip.Name = "tabPageFlip";
			this.tabPageFlip.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("tabPageFlip.RightToLeft")));
			this.tabPageFlip.Size = ((System.Drawing.Size)(resources.GetObject("tabPageFlip.Size")));
			this.tabPageFlip.TabIndex = ((int)(resources.GetObject("tabPageFlip.TabIndex")));
			this.tabPageFlip.Text = resources.GetString("tabPageFlip.Text");
			this.toolTip.SetToolTip(this.tabPageFlip, resources.GetString("tabPageFlip.ToolTip"));
			this.tabPageFlip.ToolTipText = resources.GetString("tabPageFlip.ToolTipText");
			this.tabPageFlip.Visible = ((bool)(resources.GetObject("tabPageFlip.Visible")));
			// 
			// checkBoxFlipHorz
			// 
			this.checkBoxFlipHorz.AccessibleDescription = resources.GetString("checkBoxFlipHorz.AccessibleDescription");
			this.checkBoxFlipHorz.AccessibleName = resources.GetString("checkBoxFlipHorz.AccessibleName");
			this.checkBoxFlipHorz.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("checkBoxFlipHorz.Anchor")));
			this.checkBoxFlipHorz.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("checkBoxFlipHorz.Appearance")));
			this.checkBoxFlipHorz.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBoxFlipHorz.BackgroundImage")));
			this.checkBoxFlipHorz.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxFlipHorz.CheckAlign")));
			this.checkBoxFlipHorz.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("checkBoxFlipHorz.Dock")));
			this.checkBoxFlipHorz.Enabled = ((bool)(resources.GetObject("checkBoxFlipHorz.Enabled")));
			this.errorProvider1.SetError(this.checkBoxFlipHorz, resources.GetString("checkBoxFlipHorz.Error"));
			this.checkBoxFlipHorz.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("checkBoxFlipHorz.FlatStyle")));
			this.checkBoxFlipHorz.Font = ((System.Drawing.Font)(resources.GetObject("checkBoxFlipHorz.Font")));
			this.errorProvider1.SetIconAlignment(this.checkBoxFlipHorz, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("checkBoxFlipHorz.IconAlignment"))));
			this.errorProvider1.SetIconPadding(this.checkBoxFlipHorz, ((int)(resources.GetObject("checkBoxFlipHorz.IconPadding"))));
			this.checkBoxFlipHorz.Image = ((System.Drawing.Image)(resources.GetObject("checkBoxFlipHorz.Image")));
			this.checkBoxFlipHorz.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxFlipHorz.ImageAlign")));
			this.checkBoxFlipHorz.ImageIndex = ((int)(resources.GetObject("checkBoxFlipHorz.ImageIndex")));
			this.checkBoxFlipHorz.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("checkBoxFlipHorz.ImeMode")));
			this.checkBoxFlipHorz.Location = ((System.Drawing.Point)(resources.GetObject("checkBoxFlipHorz.Location")));
			this.checkBoxFlipHorz.Name = "checkBoxFlipHorz";
			this.checkBoxFlipHorz.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("checkBoxFlipHorz.RightToLeft")));
			this.checkBoxFlipHorz.Size = ((System.Drawing.Size)(resources.GetObject("checkBoxFlipHorz.Size")));
			this.checkBoxFlipHorz.TabIndex = ((int)(resources.GetObject("checkBoxFlipHorz.TabIndex")));
			this.checkBoxFlipHorz.Text = resources.GetString("checkBoxFlipHorz.Text");
			this.checkBoxFlipHorz.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxFlipHorz.TextAlign")));
			this.toolTip.SetToolTip(this.checkBoxFlipHorz, resources.GetString("checkBoxFlipHorz.ToolTip"));
			this.checkBoxFlipHorz.Visible = ((bool)(resources.GetObject("checkBoxFlipHorz.Visible")));
			this.checkBoxFlipHorz.CheckedChanged += new System.EventHandler(this.checkBoxFlipHorz_CheckedChanged);
			// 
			// checkBoxFlipVert
			// 
			this.checkBoxFlipVert.AccessibleDescription = resources.GetString("checkBoxFlipVert.AccessibleDescription");
			this.checkBoxFlipVert.AccessibleName = resources.GetString("checkBoxFlipVert.AccessibleName");
			this.checkBoxFlipVert.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("checkBoxFlipVert.Anchor")));
			this.checkBoxFlipVert.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("checkBoxFlipVert.Appearance")));
			this.checkBoxFlipVert.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBoxFlipVert.BackgroundImage")));
			this.checkBoxFlipVert.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxFlipVert.CheckAlign")));
			this.checkBoxFlipVert.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("checkBoxFlipVert.Dock")));
			this.checkBoxFlipVert.Enabled = ((bool)(resources.GetObject("checkBoxFlipVert.Enabled")));
			this.errorProvider1.SetError(this.checkBoxFlipVert, resources.GetString("checkBoxFlipVert.Error"));
			this.checkBoxFlipVert.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("checkBoxFlipVert.FlatStyle")));
			this.checkBoxFlipVert.Font = ((System.Drawing.Font)(resources.GetObject("checkBoxFlipVert.Font")));
			this.errorProvider1.SetIconAlignment(this.checkBoxFlipVert, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("checkBoxFlipVert.IconAlignment"))));
			this.errorProvider1.SetIconPadding(this.checkBoxFlipVert, ((int)(resources.GetObject("checkBoxFlipVert.IconPadding"))));
			this.checkBoxFlipVert.Image = ((System.Drawing.Image)(resources.GetObject("checkBoxFlipVert.Image")));
			this.checkBoxFlipVert.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxFlipVert.ImageAlign")));
			this.checkBoxFlipVert.ImageIndex = ((int)(resources.GetObject("checkBoxFlipVert.ImageIndex")));
			this.checkBoxFlipVert.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("checkBoxFlipVert.ImeMode")));
			this.checkBoxFlipVert.Location = ((System.Drawing.Point)(resources.GetObject("checkBoxFlipVert.Location")));
			this.checkBoxFlipVert.Name = "checkBoxFlipVert";
			this.checkBoxFlipVert.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("checkBoxFlipVert.RightToLeft")));
			this.checkBoxFlipVert.Size = ((System.Drawing.Size)(resources.GetObject("checkBoxFlipVert.Size")));
			this.checkBoxFlipVert.TabIndex = ((int)(resources.GetObject("checkBoxFlipVert.TabIndex")));
			this.checkBoxFlipVert.Text = resources.GetString("checkBoxFlipVert.Text");
			this.checkBoxFlipVert.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxFlipVert.TextAlign")));
			this.toolTip.SetToolTip(this.checkBoxFlipVert, resources.GetString("checkBoxFlipVert.ToolTip"));
			this.checkBoxFlipVert.Visible = ((bool)(resources.GetObject("checkBoxFlipVert.Visible")));
			this.checkBoxFlipVert.CheckedChanged += new System.EventHandler(this.checkBoxFlipVert_CheckedChanged);
			// 
			// tabPageReplaceColors
			// 
			this.tabPageReplaceColors.AccessibleDescription = resources.GetString("tabPageReplaceColors.AccessibleDescription");
			this.tabPageReplaceColors.AccessibleName = resources.GetString("tabPageReplaceColors.AccessibleName");
			this.tabPageReplaceColors.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("tabPageReplaceColors.Anchor")));
			this.tabPageReplaceColors.AutoScroll = ((bool)(resources.GetObject("tabPageReplaceColors.AutoScroll")));
			this.tabPageReplaceColors.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("tabPageReplaceColors.AutoScrollMargin")));
			this.tabPageReplaceColors.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("tabPageReplaceColors.AutoScrollMinSize")));
			this.tabPageReplaceColors.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tabPageReplaceColors.BackgroundImage")));
			this.tabPageReplaceColors.Controls.Add(this.colorSubstitutionControl);
			this.tabPageReplaceColors.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("tabPageReplaceColors.Dock")));
			this.tabPageReplaceColors.Enabled = ((bool)(resources.GetObject("tabPageReplaceColors.Enabled")));
			this.tabPageReplaceColors.Font = ((System.Drawing.Font)(resources.GetObject("tabPageReplaceColors.Font")));
			this.tabPageReplaceColors.ImageIndex = ((int)(resources.GetObject("tabPageReplaceColors.ImageIndex")));
			this.tabPageReplaceColors.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("tabPageReplaceColors.ImeMode")));
			this.tabPageReplaceColors.Location = ((System.Drawing.Point)(resources.GetObject("tabPageReplaceColors.Location")));
			this.tabPageReplaceColors.Name = "tabPageReplaceColors";
			this.tabPageReplaceColors.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("tabPageReplaceColors.RightToLeft")));
			this.tabPageReplaceColors.Size = ((System.Drawing.Size)(resources.GetObject("tabPageReplaceColors.Size")));
			this.tabPageReplaceColors.TabIndex = ((int)(resources.GetObject("tabPageReplaceColors.TabIndex")));
			this.tabPageReplaceColors.Text = resources.GetString("tabPageReplaceColors.Text");
			this.toolTip.SetToolTip(this.tabPageReplaceColors, resources.GetString("tabPageReplaceColors.ToolTip"));
			this.tabPageReplaceColors.ToolTipText = resources.GetString("tabPageReplaceColors.ToolTipText");
			this.tabPageReplaceColors.Visible = ((bool)(resources.GetObject("tabPageReplaceColors.Visible")));
			// 
			// colorSubstitutionControl
			// 
			this.colorSubstitutionControl.AccessibleDescription = resources.GetString("colorSubstitutionControl.AccessibleDescription");
			this.colorSubstitutionControl.AccessibleName = resources.GetString("colorSubstitutionControl.AccessibleName");
			this.colorSubstitutionControl.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("colorSubstitutionControl.Anchor")));
			this.colorSubstitutionControl.AutoScroll = ((bool)(resources.GetObject("colorSubstitutionControl.AutoScroll")));
			this.colorSubstitutionControl.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("colorSubstitutionControl.AutoScrollMargin")));
			this.colorSubstitutionControl.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("colorSubstitutionControl.AutoScrollMinSize")));
			this.colorSubstitutionControl.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("colorSubstitutionControl.BackgroundImage")));
			this.colorSubstitutionControl.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("colorSubstitutionControl.Dock")));
			this.colorSubstitutionControl.Enabled = ((bool)(resources.GetObject("colorSubstitutionControl.Enabled")));
			this.errorProvider1.SetError(this.colorSubstitutionControl, resources.GetString("colorSubstitutionControl.Error"));
			this.colorSubstitutionControl.Font = ((System.Drawing.Font)(resources.GetObject("colorSubstitutionControl.Font")));
			this.errorProvider1.SetIconAlignment(this.colorSubstitutionControl, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("colorSubstitutionControl.IconAlignment"))));
			this.errorProvider1.SetIconPadding(this.colorSubstitutionControl, ((int)(resources.GetObject("colorSubstitutionControl.IconPadding"))));
			this.colorSubstitutionControl.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("colorSubstitutionControl.ImeMode")));
			this.colorSubstitutionControl.Location = ((System.Drawing.Point)(resources.GetObject("colorSubstitutionControl.Location")));
			this.colorSubstitutionControl.Name = "colorSubstitutionControl";
			this.colorSubstitutionControl.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("colorSubstitutionControl.RightToLeft")));
			this.colorSubstitutionControl.Size = ((System.Drawing.Size)(resources.GetObject("colorSubstitutionControl.Size")));
			this.colorSubstitutionControl.TabIndex = ((int)(resources.GetObject("colorSubstitutionControl.TabIndex")));
			this.toolTip.SetToolTip(this.colorSubstitutionControl, resources.GetString("colorSubstitutionControl.ToolTip"));
			this.colorSubstitutionControl.Visible = ((bool)(resources.GetObject("colorSubstitutionControl.Visible")));
			// 
			// FormOptionsSymbolsAdd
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
			this.Controls.Add(this.tabControlSymProp);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.groupBoxSymProp);
			this.Controls.Add(this.pictureBoxSymbol);
			this.Controls.Add(this.labelSymbolFile);
			this.Controls.Add(this.buttonBrowse);
			this.Controls.Add(this.textBoxSymbolFile);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximizeBox = false;
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimizeBox = false;
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "FormOptionsSymbolsAdd";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.ShowInTaskbar = false;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.groupBoxSymProp.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownWidth)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownHeight)).EndInit();
			this.tabControlSymProp.ResumeLayout(false);
			this.tabPageSize.ResumeLayout(false);
			this.tabPageRotation.ResumeLayout(false);
			this.tabPageFlip.ResumeLayout(false);
			this.tabPageReplaceColors.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Properties

		/// <summary>
		/// Read after the dialog returns OK; holds the values copied in buttonOK_Click.
		/// </summary>
		public Coach.Symbols.Symbol Symbol
		{
			get
			{
				return m_symbol;
			}
		}

		#endregion

		private void UpdateSymbolImage()
		{
			Image image = m_symbol.GetImage();

			Size curSize = GetCurrentSize();
			// A 0x0 spinner size falls back to the symbol's stored insert size.
			if (curSize.IsEmpty)
				curSize = m_symbol.InsertSize;

			Size boxSize = pictureBoxSymbol.Size;

			// Stretching is forced when the symbol would not fit, e.g. 300x100 in a 200x200 box;
			// otherwise the saved user preference decides.
			bool needsStretch = (curSize.Width > boxSize.Width) || (curSize.Height > boxSize.Height);
			bool stretchImage = needsStretch || CoachOpt.Settings.PreviewSymbolStretch;

			// Locked so a forced stretch is shown without overwriting the saved preference in
			// checkBoxStretchImage_CheckedChanged.
			lockNotifyChange++;
			checkBoxStretchImage.Checked = stretchImage;
			lockNotifyChange--;

			pictureBoxSymbol.StretchImage = stretchImage;
			pictureBoxSymbol.Image = image;
		}

		private void buttonBrowse_Click(object sender, System.EventArgs e)
		{
			if (this.m_restrictEdit)
				return;

			string filename;
			using (Controls.ImageOpenFileDialog dlg = Coach.Controls.ImageOpenFileDialog.CreateImageOpenFileDialogMultiselect(false))
			{
				if (dlg.ShowDialog(this) != DialogResult.OK)
					return;
				filename = dlg.FileName;
			}

			this.textBoxSymbolFile.Text = filename;
			// Setting the name fires textBoxSymName_TextChanged, which reruns the duplicate check
			// and the OK button state.
			this.textBoxSymName.Text = System.IO.Path.GetFileNameWithoutExtension(filename);
			try
			{
				// Case-insensitive comparison; picking the same file again keeps the current size
				// and colours.
				if (String.Compare(filename, m_symbol.File, true) != 0)
				{
					pictureBoxSymbol.Image = null;
					// File must change before ResetDefaultSymbolSize, which reads the new symbol's
					// bounds as the original size.
					m_symbol.File = filename;
					ResetDefaultSymbolSize();
					UpdateSymbolImage();
					colorSubstitutionControl.ImageChanged();
				}

				this.buttonOK.Focus();
				buttonOK.Select();
			}
			catch (Exception ex)
			{
				Shared.Tools.ErrorHandling.ErrorHandler.ReportError(ex);
			}
		}

		private void textBoxSymName_TextChanged(object sender, System.EventArgs e)
		{
			if (this.m_restrictEdit)
				return;

			OnUpdateSymbolName();
		}

		/// <summary>
		/// Enables OK only for a non-empty name not found in m_usedSymNames. The comparison is
		/// exact and case-sensitive, and it stops at the first match.
		/// </summary>
		private void OnUpdateSymbolName()
		{
			bool bDups = false;
			if (m_usedSymNames != null)
			{
				foreach (string name in m_usedSymNames)
				{
					if (name == textBoxSymName.Text)
					{
						bDups = true;
						break;
					}
				}
			}

			if (bDups)
				SetErrorText(ResMgr.GetString("UI_SymLib_AddSymbolUniqueName"), this.textBoxSymName);
			else
				SetErrorText(String.Empty, this.textBoxSymName);

			buttonOK.Enabled = !bDups && textBoxSymName.Text.Length > 0;
		}

		/// <summary>
		/// Calls SetError only when the text differs, so an unchanged message is not set again on
		/// every keystroke.
		/// </summary>
		private void SetErrorText(string error, Control control)
		{
			if (this.errorProvider1.GetError(control) != error)
				this.errorProvider1.SetError(control, error);
		}

		private void SetSymbolSize(Size size)
		{
			// Negative sizes clamp to 0. The longer side is then capped at the spinner maximum,
			// scaling the other side by the same factor. For example, 10000x2000 becomes
			// 5000x1000; integer division truncates.
			int width = Math.Max(0, size.Width);
			int height = Math.Max(0, size.Height);
			int maxWidth = (int)numericUpDownWidth.Maximum;
			int maxHeight = (int)numericUpDownHeight.Maximum;
			if (width >= height)
			{
				if (width > maxWidth)
				{
					height = height * maxWidth / width;
					width = maxWidth;
				}
			}
			else
			{
				if (height > maxHeight)
				{
					width = width * maxHeight / height;
					height = maxHeight;
				}
			}

			lockNotifyChange++;
			numericUpDownWidth.Value = width;
			numericUpDownHeight.Value = height;
			lockNotifyChange--;
			// Called outside the lock so the preview picks up the new size even though the spinner
			// handlers were suppressed.
			OnSizeChanged();
		}

		private Size GetCurrentSize()
		{
			return new Size((int)numericUpDownWidth.Value, (int)numericUpDownHeight.Value);
		}

		private Size GetSymbolOriginalSize()
		{
			return m_symbol.Bounds.Size;
		}

		/// <summary>
		/// Returns Size.Empty when the size is 0x0 or equals the image's own bounds, so the symbol
		/// stores a size only when the user changed it.
		/// </summary>
		private Size GetInsertSize()
		{
			Size curSize = GetCurrentSize();
			if (curSize.IsEmpty || curSize == GetSymbolOriginalSize())
				return Size.Empty;
			else
				return curSize;
		}

		private void ResetDefaultSymbolSize()
		{
			SetSymbolSize(GetSymbolOriginalSize());
		}

		private void buttonResetSize_Click(object sender, System.EventArgs e)
		{
			ResetDefaultSymbolSize();
		}

		private void checkBoxStretchImage_CheckedChanged(object sender, EventArgs e)
		{
			// Only user clicks reach here; programmatic changes happen under the lock.
			if (lockNotifyChange == 0)
			{
				bool stretchToFit = checkBoxStretchImage.Checked;
				pictureBoxSymbol.StretchImage = stretchToFit;
				CoachOpt.Settings.PreviewSymbolStretch = stretchToFit;
			}
		}

		/// <summary>
		/// Also wired to Validated, so a value typed into the spinner is applied when focus leaves
		/// it.
		/// </summary>
		private void numericUpDownWidth_ValueChanged(object sender, System.EventArgs e)
		{
			if (lockNotifyChange == 0)
			{
				if (checkBoxKeepAspectRatio.Checked)
				{
					Size origSize = GetSymbolOriginalSize();
					// With keep-ratio on, the height follows the original proportions, e.g.
					// original 200x100 and width 50 give height round(50*100/200) = 25. A zero
					// width skips this to avoid dividing by zero.
					if (origSize.Width > 0)
					{
						// Locked so that setting the height does not run
						// numericUpDownHeight_ValueChanged and recompute the width.
						lockNotifyChange++;
						numericUpDownHeight.Value = Math.Min(numericUpDownHeight.Maximum, Math.Round(numericUpDownWidth.Value * origSize.Height / origSize.Width));
						lockNotifyChange--;
					}
				}
				OnSizeChanged();
			}
		}

		/// <summary>
		/// Mirror of the width handler: the width follows the height by the original ratio, guarded
		/// against a zero original height.
		/// </summary>
		private void numericUpDownHeight_ValueChanged(object sender, EventArgs e)
		{
			if (lockNotifyChange == 0)
			{
				if (checkBoxKeepAspectRatio.Checked)
				{
					Size origSize = GetSymbolOriginalSize();
					if (origSize.Height > 0)
					{
						lockNotifyChange++;
						numericUpDownWidth.Value = Math.Min(numericUpDownWidth.Maximum, Math.Round(numericUpDownHeight.Value * origSize.Width / origSize.Height));
						lockNotifyChange--;
					}
				}
				OnSizeChanged();
			}
		}

		private void OnSizeChanged()
		{
			pictureBoxSymbol.ImageSize = GetCurrentSize();
		}

		private void angleChooserControl_AngleChanged(object sender, EventArgs e)
		{
			DisplayPreviewAngle();
		}

		private void DisplayPreviewAngle()
		{
			// Use the opposite sign for angle so that the preview angle corresponds to the display/plan view.

			pictureBoxSymbol.Angle = -angleChooserControl.Angle;
		}

		private void checkBoxFlipHorz_CheckedChanged(object sender, EventArgs e)
		{
			if (lockNotifyChange == 0)
				pictureBoxSymbol.FlipHorz = checkBoxFlipHorz.Checked;
		}

		private void checkBoxFlipVert_CheckedChanged(object sender, EventArgs e)
		{
			if (lockNotifyChange == 0)
				pictureBoxSymbol.FlipVert = checkBoxFlipVert.Checked;
		}

		private void tabControlSymProp_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The colour substitution control is enabled only while its tab is showing; Init
			// starts it disabled.
			colorSubstitutionControl.Enabled = tabControlSymProp.SelectedTab == tabPageReplaceColors;
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			try
			{
				// In restricted mode the name, description and file keep their existing values.
				if (!m_restrictEdit)
				{
					m_symbol.Name = textBoxSymName.Text;
					m_symbol.Description = textBoxSymDesc.Text;
					m_symbol.File = textBoxSymbolFile.Text;
				}
				
				m_symbol.InsertSize = GetInsertSize();
				m_symbol.Angle = angleChooserControl.Angle;
				m_symbol.FlipHorz = checkBoxFlipHorz.Checked;
				m_symbol.FlipVert = checkBoxFlipVert.Checked;
				m_symbol.IsGroup = checkBoxSymGroup.Checked;

				m_symbol.ColorSubstitution = colorSubstitutionControl.GetColorSubstitution(true);
			}
			catch (Exception ex)
			{
				Shared.Tools.ErrorHandling.ErrorHandler.ReportError(ex);
				// Keeps the dialog open, overriding the OK result that the button would otherwise
				// return.
				this.DialogResult = DialogResult.None;
			}
		}
	}

	#endregion
}
