/*
 * Lets the user edit the style, width, start and end decorations, colour and curved-or-straight
 * type of one or more selected diagram lines, keeping values that differ between them. GetProperty
 * runs for each selected item and records that line's values in dataHandler through InitValue.
 * EndUpdate then gives each box an extra common entry where the values are mixed, registers the
 * OnUpdate handlers and calls CallWithoutNotify, which fills the controls. User edits pass through
 * the OnAction handlers into dataHandler.SetValue or SetMixed, and SetProperty later writes only
 * the modified values back to each line.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using ObdaRa.Coach.Line;
using ObdaRa.Coach.Utils;


//---------------------------------------------------------------
namespace ObdaRa.Coach.Graph.Pages
{
	/// <summary>
	/// Page for the line settings like style, width, color, start and end decorations.
	/// </summary>

	public class TPageLineControl : TPageControl
	{
		/// <summary>
		/// Each ComboBoxLine lists one line aspect; the constructor fixes its Typ, and EndUpdate
		/// turns its common entry on or off for each selection.
		/// </summary>
		private ObdaRa.Coach.Line.ComboBoxLine ctrl_comboBoxLineStyle;
		private ObdaRa.Coach.Line.ComboBoxLine ctrl_comboBoxLineWidth;
		private ObdaRa.Coach.Line.ComboBoxLine ctrl_comboBoxLineStartLine;
		private ObdaRa.Coach.Line.ComboBoxLine ctrl_comboBoxLineEndLine;
		private System.Windows.Forms.Label labelStyle;
		private System.Windows.Forms.Label labelWidth;
		private System.Windows.Forms.Label labelStartLine;
		private System.Windows.Forms.Label labelEndLine;
		private ObdaRa.Coach.Controls.ColorButton ctrl_buttonColorChoose;
		private System.Windows.Forms.ImageList imageListButton;
		private System.Windows.Forms.Label labelColor;
		private CheckBox ctrl_checkBoxAsCurve;
		/// <summary>
		/// Designer container that owns imageListButton; Dispose releases it.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Constructor.
		/// </summary>
		public TPageLineControl()
		{
			InitializeComponent();

			// These must follow InitializeComponent, which sets Typ to Style on all four boxes;
			// placed before it, every box would be overwritten as a style box.
			ctrl_comboBoxLineStyle.Typ = ObdaRa.Coach.Line.ComboBoxLine.BoxTyp.Style;
			ctrl_comboBoxLineWidth.Typ = ObdaRa.Coach.Line.ComboBoxLine.BoxTyp.Width;
			ctrl_comboBoxLineStartLine.Typ = ObdaRa.Coach.Line.ComboBoxLine.BoxTyp.StartDeco;
			ctrl_comboBoxLineEndLine.Typ = ObdaRa.Coach.Line.ComboBoxLine.BoxTyp.EndDeco;
		}

		#region Component Designer generated code
		/// <summary>
		/// Disposes the designer container only on an explicit dispose, not from a finalizer, then
		/// lets the base class release the controls.
		/// </summary>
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

		/// <summary>
		/// Reads every localizable setting from the resource file for this type and wires each
		/// control's change event to its OnAction handler.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TPageLineControl));
			this.ctrl_comboBoxLineStyle = new ObdaRa.Coach.Line.ComboBoxLine();
			this.ctrl_comboBoxLineWidth = new ObdaRa.Coach.Line.ComboBoxLine();
			this.ctrl_comboBoxLineStartLine = new ObdaRa.Coach.Line.ComboBoxLine();
			this.ctrl_comboBoxLineEndLine = new ObdaRa.Coach.Line.ComboBoxLine();
			this.labelStyle = new System.Windows.Forms.Label();
			this.labelWidth = new System.Windows.Forms.Label();
			this.labelStartLine = new System.Windows.Forms.Label();
			this.labelEndLine = new System.Windows.Forms.Label();
			this.labelColor = new System.Windows.Forms.Label();
			this.ctrl_buttonColorChoose = new ObdaRa.Coach.Controls.ColorButton();
			this.imageListButton = new System.Windows.Forms.ImageList(this.components);
			this.ctrl_checkBoxAsCurve = new CheckBox();
			this.SuspendLayout();
			//
			// ctrl_comboBoxLineStyle
			//
			this.ctrl_comboBoxLineStyle.AccessibleDescription = resources.GetString("ctrl_comboBoxLineStyle.AccessibleDescription");
			this.ctrl_comboBoxLineStyle.AccessibleName = resources.GetString("ctrl_comboBoxLineStyle.AccessibleName");
			this.ctrl_comboBoxLineStyle.AllowCommons = true;
			this.ctrl_comboBoxLineStyle.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ctrl_comboBoxLineStyle.Anchor")));
			this.ctrl_comboBoxLineStyle.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ctrl_comboBoxLineStyle.BackgroundImage")));
			this.ctrl_comboBoxLineStyle.CommonString = "";
			this.ctrl_comboBoxLineStyle.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ctrl_comboBoxLineStyle.Dock")));
			this.ctrl_comboBoxLineStyle.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.ctrl_comboBoxLineStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ctrl_comboBoxLineStyle.Enabled = ((bool)(resources.GetObject("ctrl_comboBoxLineStyle.Enabled")));
			this.ctrl_comboBoxLineStyle.Font = ((System.Drawing.Font)(resources.GetObject("ctrl_comboBoxLineStyle.Font")));
			this.ctrl_comboBoxLineStyle.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ctrl_comboBoxLineStyle.ImeMode")));
			this.ctrl_comboBoxLineStyle.IntegralHeight = ((bool)(resources.GetObject("ctrl_comboBoxLineStyle.IntegralHeight")));
			this.ctrl_comboBoxLineStyle.ItemHeight = ((int)(resources.GetObject("ctrl_comboBoxLineStyle.ItemHeight")));
			this.ctrl_comboBoxLineStyle.Location = ((System.Drawing.Point)(resources.GetObject("ctrl_comboBoxLineStyle.Location")));
			this.ctrl_comboBoxLineStyle.MaxDropDownItems = ((int)(resources.GetObject("ctrl_comboBoxLineStyle.MaxDropDownItems")));
			this.ctrl_comboBoxLineStyle.MaxLength = ((int)(resources.GetObject("ctrl_comboBoxLineStyle.MaxLength")));
			this.ctrl_comboBoxLineStyle.Name = "ctrl_comboBoxLineStyle";
			this.ctrl_comboBoxLineStyle.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ctrl_comboBoxLineStyle.RightToLeft")));
			this.ctrl_comboBoxLineStyle.Size = ((System.Drawing.Size)(resources.GetObject("ctrl_comboBoxLineStyle.Size")));
			this.ctrl_comboBoxLineStyle.TabIndex = ((int)(resources.GetObject("ctrl_comboBoxLineStyle.TabIndex")));
			this.ctrl_comboBoxLineStyle.Text = resources.GetString("ctrl_comboBoxLineStyle.Text");
			this.ctrl_comboBoxLineStyle.Typ = ObdaRa.Coach.Line.ComboBoxLine.BoxTyp.Style;
			this.ctrl_comboBoxLineStyle.Visible = ((bool)(resources.GetObject("ctrl_comboBoxLineStyle.Visible")));
			this.ctrl_comboBoxLineStyle.SelectedIndexChanged += new System.EventHandler(this.OnActionComboBoxLineStyle_SelectedIndexChanged);
			//
			// ctrl_comboBoxLineWidth
			//
			this.ctrl_comboBoxLineWidth.AccessibleDescription = resources.GetString("ctrl_comboBoxLineWidth.AccessibleDescription");
			this.ctrl_comboBoxLineWidth.AccessibleName = resources.GetString("ctrl_comboBoxLineWidth.AccessibleName");
			this.ctrl_comboBoxLineWidth.AllowCommons = true;
			this.ctrl_comboBoxLineWidth.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ctrl_comboBoxLineWidth.Anchor")));
			this.ctrl_comboBoxLineWidth.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ctrl_comboBoxLineWidth.BackgroundImage")));
			this.ctrl_comboBoxLineWidth.CommonString = "";
			this.ctrl_comboBoxLineWidth.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ctrl_comboBoxLineWidth.Dock")));
			this.ctrl_comboBoxLineWidth.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.ctrl_comboBoxLineWidth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ctrl_comboBoxLineWidth.Enabled = ((bool)(resources.GetObject("ctrl_comboBoxLineWidth.Enabled")));
			this.ctrl_comboBoxLineWidth.Font = ((System.Drawing.Font)(resources.GetObject("ctrl_comboBoxLineWidth.Font")));
			this.ctrl_comboBoxLineWidth.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ctrl_comboBoxLineWidth.ImeMode")));
			this.ctrl_comboBoxLineWidth.IntegralHeight = ((bool)(resources.GetObject("ctrl_comboBoxLineWidth.IntegralHeight")));
			this.ctrl_comboBoxLineWidth.ItemHeight = ((int)(resources.GetObject("ctrl_comboBoxLineWidth.ItemHeight")));
			this.ctrl_comboBoxLineWidth.Location = ((System.Drawing.Point)(resources.GetObject("ctrl_comboBoxLineWidth.Location")));
			this.ctrl_comboBoxLineWidth.MaxDropDownItems = ((int)(resources.GetObject("ctrl_comboBoxLineWidth.MaxDropDownItems")));
			this.ctrl_comboBoxLineWidth.MaxLength = ((int)(resources.GetObject("ctrl_comboBoxLineWidth.MaxLength")));
			this.ctrl_comboBoxLineWidth.Name = "ctrl_comboBoxLineWidth";
			this.ctrl_comboBoxLineWidth.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ctrl_comboBoxLineWidth.RightToLeft")));
			this.ctrl_comboBoxLineWidth.Size = ((System.Drawing.Size)(resources.GetObject("ctrl_comboBoxLineWidth.Size")));
			this.ctrl_comboBoxLineWidth.TabIndex = ((int)(resources.GetObject("ctrl_comboBoxLineWidth.TabIndex")));
			this.ctrl_comboBoxLineWidth.Text = resources.GetString("ctrl_comboBoxLineWidth.Text");
			this.ctrl_comboBoxLineWidth.Typ = ObdaRa.Coach.Line.ComboBoxLine.BoxTyp.Style;
			this.ctrl_comboBoxLineWidth.Visible = ((bool)(resources.GetObject("ctrl_comboBoxLineWidth.Visible")));
			this.ctrl_comboBoxLineWidth.SelectedIndexChanged += new System.EventHandler(this.OnActionComboBoxLineWidth_SelectedIndexChanged);
			//
			// ctrl_comboBoxLineStartLine
			//
			this.ctrl_comboBoxLineStartLine.AccessibleDescription = resources.GetString("ctrl_comboBoxLineStartLine.AccessibleDescription");
			this.ctrl_comboBoxLineStartLine.AccessibleName = resources.GetString("ctrl_comboBoxLineStartLine.AccessibleName");
			this.ctrl_comboBoxLineStartLine.AllowCommons = true;
			this.ctrl_comboBoxLineStartLine.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ctrl_comboBoxLineStartLine.Anchor")));
			this.ctrl_comboBoxLineStartLine.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ctrl_comboBoxLineStartLine.BackgroundImage")));
			this.ctrl_comboBoxLineStartLine.CommonString = "";
			this.ctrl_comboBoxLineStartLine.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ctrl_comboBoxLineStartLine.Dock")));
			this.ctrl_comboBoxLineStartLine.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.ctrl_comboBoxLineStartLine.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ctrl_comboBoxLineStartLine.Enabled = ((bool)(resources.GetObject("ctrl_comboBoxLineStartLine.Enabled")));
			this.ctrl_comboBoxLineStartLine.Font = ((System.Drawing.Font)(resources.GetObject("ctrl_comboBoxLineStartLine.Font")));
			this.ctrl_comboBoxLineStartLine.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ctrl_comboBoxLineStartLine.ImeMode")));
			this.ctrl_comboBoxLineStartLine.IntegralHeight = ((bool)(resources.GetObject("ctrl_comboBoxLineStartLine.IntegralHeight")));
			this.ctrl_comboBoxLineStartLine.ItemHeight = ((int)(resources.GetObject("ctrl_comboBoxLineStartLine.ItemHeight")));
			this.ctrl_comboBoxLineStartLine.Location = ((System.Drawing.Point)(resources.GetObject("ctrl_comboBoxLineStartLine.Location")));
			this.ctrl_comboBoxLineStartLine.MaxDropDownItems = ((int)(resources.GetObject("ctrl_comboBoxLineStartLine.MaxDropDownItems")));
			this.ctrl_comboBoxLineStartLine.MaxLength = ((int)(resources.GetObject("ctrl_comboBoxLineStartLine.MaxLength")));
			this.ctrl_comboBoxLineStartLine.Name = "ctrl_comboBoxLineStartLine";
			this.ctrl_comboBoxLineStartLine.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ctrl_comboBoxLineStartLine.RightToLeft")));
			this.ctrl_comboBoxLineStartLine.Size = ((System.Drawing.Size)(resources.GetObject("ctrl_comboBoxLineStartLine.Size")));
			this.ctrl_comboBoxLineStartLine.TabIndex = ((int)(resources.GetObject("ctrl_comboBoxLineStartLine.TabIndex")));
			this.ctrl_comboBoxLineStartLine.Text = resources.GetString("ctrl_comboBoxLineStartLine.Text");
			this.ctrl_comboBoxLineStartLine.Typ = ObdaRa.Coach.Line.ComboBoxLine.BoxTyp.Style;
			this.ctrl_comboBoxLineStartLine.Visible = ((bool)(resources.GetObject("ctrl_comboBoxLineStartLine.Visible")));
			this.ctrl_comboBoxLineStartLine.SelectedIndexChanged += new System.EventHandler(this.OnActionComboBoxLineStartLine_SelectedIndexChanged);
			//
			// ctrl_comboBoxLineEndLine
			//
			this.ctrl_comboBoxLineEndLine.AccessibleDescription = resources.GetString("ctrl_comboBoxLineEndLine.AccessibleDescription");
			this.ctrl_comboBoxLineEndLine.AccessibleName = resources.GetString("ctrl_comboBoxLineEndLine.AccessibleName");
			this.ctrl_comboBoxLineEndLine.AllowCommons = true;
			this.ctrl_comboBoxLineEndLine.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ctrl_comboBoxLineEndLine.Anchor")));
			this.ctrl_comboBoxLineEndLine.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ctrl_comboBoxLineEndLine.BackgroundImage")));
			this.ctrl_comboBoxLineEndLine.CommonString = "";
			this.ctrl_comboBoxLineEndLine.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ctrl_comboBoxLineEndLine.Dock")));
			this.ctrl_comboBoxLineEndLine.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.ctrl_comboBoxLineEndLine.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ctrl_comboBoxLineEndLine.Enabled = ((bool)(resources.GetObject("ctrl_comboBoxLineEndLine.Enabled")));
			this.ctrl_comboBoxLineEndLine.Font = ((System.Drawing.Font)(resources.GetObject("ctrl_comboBoxLineEndLine.Font")));
			this.ctrl_comboBoxLineEndLine.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ctrl_comboBoxLineEndLine.ImeMode")));
			this.ctrl_comboBoxLineEndLine.IntegralHeight = ((bool)(resources.GetObject("ctrl_comboBoxLineEndLine.IntegralHeight")));
			this.ctrl_comboBoxLineEndLine.ItemHeight = ((int)(resources.GetObject("ctrl_comboBoxLineEndLine.ItemHeight")));
			this.ctrl_comboBoxLineEndLine.Location = ((System.Drawing.Point)(resources.GetObject("ctrl_comboBoxLineEndLine.Location")));
			this.ctrl_comboBoxLineEndLine.MaxDropDownItems = ((int)(resources.GetObject("ctrl_comboBoxLineEndLine.MaxDropDownItems")));
			this.ctrl_comboBoxLineEndLine.MaxLength = ((int)(resources.GetObject("ctrl_comboBoxLineEndLine.MaxLength")));
			this.ctrl_comboBoxLineEndLine.Name = "ctrl_comboBoxLineEndLine";
			this.ctrl_comboBoxLineEndLine.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ctrl_comboBoxLineEndLine.RightToLeft")));
			this.ctrl_comboBoxLineEndLine.Size = ((System.Drawing.Size)(resources.GetObject("ctrl_comboBoxLineEndLine.Size")));
			this.ctrl_comboBoxLineEndLine.TabIndex = ((int)(resources.GetObject("ctrl_comboBoxLineEndLine.TabIndex")));
			this.ctrl_comboBoxLineEndLine.Text = resources.GetString("ctrl_comboBoxLineEndLine.Text");
			this.ctrl_comboBoxLineEndLine.Typ = ObdaRa.Coach.Line.ComboBoxLine.BoxTyp.Style;
			this.ctrl_comboBoxLineEndLine.Visible = ((bool)(resources.GetObject("ctrl_comboBoxLineEndLine.Visible")));
			this.ctrl_comboBoxLineEndLine.SelectedIndexChanged += new System.EventHandler(this.OnActionComboBoxLineEndLine_SelectedIndexChanged);
			//
			// labelStyle
			//
			this.labelStyle.AccessibleDescription = resources.GetString("labelStyle.AccessibleDescription");
			this.labelStyle.AccessibleName = resources.GetString("labelStyle.AccessibleName");
			this.labelStyle.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelStyle.Anchor")));
			this.labelStyle.AutoSize = ((bool)(resources.GetObject("labelStyle.AutoSize")));
			this.labelStyle.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelStyle.Dock")));
			this.labelStyle.Enabled = ((bool)(resources.GetObject("labelStyle.Enabled")));
			this.labelStyle.Font = ((System.Drawing.Font)(resources.GetObject("labelStyle.Font")));
			this.labelStyle.Image = ((System.Drawing.Image)(resources.GetObject("labelStyle.Image")));
			this.labelStyle.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelStyle.ImageAlign")));
			this.labelStyle.ImageIndex = ((int)(resources.GetObject("labelStyle.ImageIndex")));
			this.labelStyle.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelStyle.ImeMode")));
			this.labelStyle.Location = ((System.Drawing.Point)(resources.GetObject("labelStyle.Location")));
			this.labelStyle.Name = "labelStyle";
			this.labelStyle.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelStyle.RightToLeft")));
			this.labelStyle.Size = ((System.Drawing.Size)(resources.GetObject("labelStyle.Size")));
			this.labelStyle.TabIndex = ((int)(resources.GetObject("labelStyle.TabIndex")));
			this.labelStyle.Text = resources.GetString("labelStyle.Text");
			this.labelStyle.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelStyle.TextAlign")));
			this.labelStyle.Visible = ((bool)(resources.GetObject("labelStyle.Visible")));
			//
			// labelWidth
			//
			this.labelWidth.AccessibleDescription = resources.GetString("labelWidth.AccessibleDescription");
			this.labelWidth.AccessibleName = resources.GetString("labelWidth.AccessibleName");
			this.labelWidth.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelWidth.Anchor")));
			this.labelWidth.AutoSize = ((bool)(resources.GetObject("labelWidth.AutoSize")));
			this.labelWidth.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelWidth.Dock")));
			this.labelWidth.Enabled = ((bool)(resources.GetObject("labelWidth.Enabled")));
			this.labelWidth.Font = ((System.Drawing.Font)(resources.GetObject("labelWidth.Font")));
			this.labelWidth.Image = ((System.Drawing.Image)(resources.GetObject("labelWidth.Image")));
			this.labelWidth.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelWidth.ImageAlign")));
			this.labelWidth.ImageIndex = ((int)(resources.GetObject("labelWidth.ImageIndex")));
			this.labelWidth.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelWidth.ImeMode")));
			this.labelWidth.Location = ((System.Drawing.Point)(resources.GetObject("labelWidth.Location")));
			this.labelWidth.Name = "labelWidth";
			this.labelWidth.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelWidth.RightToLeft")));
			this.labelWidth.Size = ((System.Drawing.Size)(resources.GetObject("labelWidth.Size")));
			this.labelWidth.TabIndex = ((int)(resources.GetObject("labelWidth.TabIndex")));
			this.labelWidth.Text = resources.GetString("labelWidth.Text");
			this.labelWidth.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelWidth.TextAlign")));
			this.labelWidth.Visible = ((bool)(resources.GetObject("labelWidth.Visible")));
			//
			// labelStartLine
			//
			this.labelStartLine.AccessibleDescription = resources.GetString("labelStartLine.AccessibleDescription");
			this.labelStartLine.AccessibleName = resources.GetString("labelStartLine.AccessibleName");
			this.labelStartLine.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelStartLine.Anchor")));
			this.labelStartLine.AutoSize = ((bool)(resources.GetObject("labelStartLine.AutoSize")));
			this.labelStartLine.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelStartLine.Dock")));
			this.labelStartLine.Enabled = ((bool)(resources.GetObject("labelStartLine.Enabled")));
			this.labelStartLine.Font = ((System.Drawing.Font)(resources.GetObject("labelStartLine.Font")));
			this.labelStartLine.Image = ((System.Drawing.Image)(resources.GetObject("labelStartLine.Image")));
			this.labelStartLine.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelStartLine.ImageAlign")));
			this.labelStartLine.ImageIndex = ((int)(resources.GetObject("labelStartLine.ImageIndex")));
			this.labelStartLine.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelStartLine.ImeMode")));
			this.labelStartLine.Location = ((System.Drawing.Point)(resources.GetObject("labelStartLine.Location")));
			this.labelStartLine.Name = "labelStartLine";
			this.labelStartLine.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelStartLine.RightToLeft")));
			this.labelStartLine.Size = ((System.Drawing.Size)(resources.GetObject("labelStartLine.Size")));
			this.labelStartLine.TabIndex = ((int)(resources.GetObject("labelStartLine.TabIndex")));
			this.labelStartLine.Text = resources.GetString("labelStartLine.Text");
			this.labelStartLine.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelStartLine.TextAlign")));
			this.labelStartLine.Visible = ((bool)(resources.GetObject("labelStartLine.Visible")));
			//
			// labelEndLine
			//
			this.labelEndLine.AccessibleDescription = resources.GetString("labelEndLine.AccessibleDescription");
			this.labelEndLine.AccessibleName = resources.GetString("labelEndLine.AccessibleName");
			this.labelEndLine.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelEndLine.Anchor")));
			this.labelEndLine.AutoSize = ((bool)(resources.GetObject("labelEndLine.AutoSize")));
			this.labelEndLine.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelEndLine.Dock")));
			this.labelEndLine.Enabled = ((bool)(resources.GetObject("labelEndLine.Enabled")));
			this.labelEndLine.Font = ((System.Drawing.Font)(resources.GetObject("labelEndLine.Font")));
			this.labelEndLine.Image = ((System.Drawing.Image)(resources.GetObject("labelEndLine.Image")));
			this.labelEndLine.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelEndLine.ImageAlign")));
			this.labelEndLine.ImageIndex = ((int)(resources.GetObject("labelEndLine.ImageIndex")));
			this.labelEndLine.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelEndLine.ImeMode")));
			this.labelEndLine.Location = ((System.Drawing.Point)(resources.GetObject("labelEndLine.Location")));
			this.labelEndLine.Name = "labelEndLine";
			this.labelEndLine.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelEndLine.RightToLeft")));
			this.labelEndLine.Size = ((System.Drawing.Size)(resources.GetObject("labelEndLine.Size")));
			this.labelEndLine.TabIndex = ((int)(resources.GetObject("labelEndLine.TabIndex")));
			this.labelEndLine.Text = resources.GetString("labelEndLine.Text");
			this.labelEndLine.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelEndLine.TextAlign")));
			this.labelEndLine.Visible = ((bool)(resources.GetObject("labelEndLine.Visible")));
			//
			// labelColor
			//
			this.labelColor.AccessibleDescription = resources.GetString("labelColor.AccessibleDescription");
			this.labelColor.AccessibleName = resources.GetString("labelColor.AccessibleName");
			this.labelColor.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelColor.Anchor")));
			this.labelColor.AutoSize = ((bool)(resources.GetObject("labelColor.AutoSize")));
			this.labelColor.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelColor.Dock")));
			this.labelColor.Enabled = ((bool)(resources.GetObject("labelColor.Enabled")));
			this.labelColor.Font = ((System.Drawing.Font)(resources.GetObject("labelColor.Font")));
			this.labelColor.Image = ((System.Drawing.Image)(resources.GetObject("labelColor.Image")));
			this.labelColor.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelColor.ImageAlign")));
			this.labelColor.ImageIndex = ((int)(resources.GetObject("labelColor.ImageIndex")));
			this.labelColor.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelColor.ImeMode")));
			this.labelColor.Location = ((System.Drawing.Point)(resources.GetObject("labelColor.Location")));
			this.labelColor.Name = "labelColor";
			this.labelColor.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelColor.RightToLeft")));
			this.labelColor.Size = ((System.Drawing.Size)(resources.GetObject("labelColor.Size")));
			this.labelColor.TabIndex = ((int)(resources.GetObject("labelColor.TabIndex")));
			this.labelColor.Text = resources.GetString("labelColor.Text");
			this.labelColor.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelColor.TextAlign")));
			this.labelColor.Visible = ((bool)(resources.GetObject("labelColor.Visible")));
			//
			// ctrl_buttonColorChoose
			//
			this.ctrl_buttonColorChoose.AccessibleDescription = resources.GetString("ctrl_buttonColorChoose.AccessibleDescription");
			this.ctrl_buttonColorChoose.AccessibleName = resources.GetString("ctrl_buttonColorChoose.AccessibleName");
			this.ctrl_buttonColorChoose.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ctrl_buttonColorChoose.Anchor")));
			this.ctrl_buttonColorChoose.Automatic = "";
			this.ctrl_buttonColorChoose.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ctrl_buttonColorChoose.BackgroundImage")));
			this.ctrl_buttonColorChoose.Color = System.Drawing.Color.Transparent;
			this.ctrl_buttonColorChoose.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ctrl_buttonColorChoose.Dock")));
			this.ctrl_buttonColorChoose.Enabled = ((bool)(resources.GetObject("ctrl_buttonColorChoose.Enabled")));
			this.ctrl_buttonColorChoose.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("ctrl_buttonColorChoose.FlatStyle")));
			this.ctrl_buttonColorChoose.Font = ((System.Drawing.Font)(resources.GetObject("ctrl_buttonColorChoose.Font")));
			this.ctrl_buttonColorChoose.Image = ((System.Drawing.Image)(resources.GetObject("ctrl_buttonColorChoose.Image")));
			this.ctrl_buttonColorChoose.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ctrl_buttonColorChoose.ImageAlign")));
			this.ctrl_buttonColorChoose.ImageIndex = ((int)(resources.GetObject("ctrl_buttonColorChoose.ImageIndex")));
			this.ctrl_buttonColorChoose.ImageList = this.imageListButton;
			this.ctrl_buttonColorChoose.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ctrl_buttonColorChoose.ImeMode")));
			this.ctrl_buttonColorChoose.Location = ((System.Drawing.Point)(resources.GetObject("ctrl_buttonColorChoose.Location")));
			this.ctrl_buttonColorChoose.MoreColors = resources.GetString("ctrl_buttonColorChoose.MoreColors");
			this.ctrl_buttonColorChoose.Name = "ctrl_buttonColorChoose";
			this.ctrl_buttonColorChoose.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ctrl_buttonColorChoose.RightToLeft")));
			this.ctrl_buttonColorChoose.Size = ((System.Drawing.Size)(resources.GetObject("ctrl_buttonColorChoose.Size")));
			this.ctrl_buttonColorChoose.TabIndex = ((int)(resources.GetObject("ctrl_buttonColorChoose.TabIndex")));
			this.ctrl_buttonColorChoose.Text = resources.GetString("ctrl_buttonColorChoose.Text");
			this.ctrl_buttonColorChoose.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ctrl_buttonColorChoose.TextAlign")));
			this.ctrl_buttonColorChoose.Visible = ((bool)(resources.GetObject("ctrl_buttonColorChoose.Visible")));
			this.ctrl_buttonColorChoose.Changed += new System.EventHandler(this.OnActionButtonColorChoose_Changed);
			//
			// imageListButton
			//
			this.imageListButton.ImageSize = ((System.Drawing.Size)(resources.GetObject("imageListButton.ImageSize")));
			this.imageListButton.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListButton.ImageStream")));
			this.imageListButton.TransparentColor = System.Drawing.Color.Transparent;
			//
			// ctrl_checkBoxAsCurve
			//
			this.ctrl_checkBoxAsCurve.AccessibleDescription = resources.GetString("ctrl_checkBoxAsCurve.AccessibleDescription");
			this.ctrl_checkBoxAsCurve.AccessibleName = resources.GetString("ctrl_checkBoxAsCurve.AccessibleName");
			this.ctrl_checkBoxAsCurve.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ctrl_checkBoxAsCurve.Anchor")));
			this.ctrl_checkBoxAsCurve.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("ctrl_checkBoxAsCurve.Appearance")));
			this.ctrl_checkBoxAsCurve.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ctrl_checkBoxAsCurve.BackgroundImage")));
			this.ctrl_checkBoxAsCurve.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ctrl_checkBoxAsCurve.CheckAlign")));
			this.ctrl_checkBoxAsCurve.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ctrl_checkBoxAsCurve.Dock")));
			this.ctrl_checkBoxAsCurve.Enabled = ((bool)(resources.GetObject("ctrl_checkBoxAsCurve.Enabled")));
			this.ctrl_checkBoxAsCurve.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("ctrl_checkBoxAsCurve.FlatStyle")));
			this.ctrl_checkBoxAsCurve.Font = ((System.Drawing.Font)(resources.GetObject("ctrl_checkBoxAsCurve.Font")));
			this.ctrl_checkBoxAsCurve.Image = ((System.Drawing.Image)(resources.GetObject("ctrl_checkBoxAsCurve.Image")));
			this.ctrl_checkBoxAsCurve.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ctrl_checkBoxAsCurve.ImageAlign")));
			this.ctrl_checkBoxAsCurve.ImageIndex = ((int)(resources.GetObject("ctrl_checkBoxAsCurve.ImageIndex")));
			this.ctrl_checkBoxAsCurve.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ctrl_checkBoxAsCurve.ImeMode")));
			this.ctrl_checkBoxAsCurve.Location = ((System.Drawing.Point)(resources.GetObject("ctrl_checkBoxAsCurve.Location")));
			this.ctrl_checkBoxAsCurve.Name = "ctrl_checkBoxAsCurve";
			this.ctrl_checkBoxAsCurve.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ctrl_checkBoxAsCurve.RightToLeft")));
			this.ctrl_checkBoxAsCurve.Size = ((System.Drawing.Size)(resources.GetObject("ctrl_checkBoxAsCurve.Size")));
			this.ctrl_checkBoxAsCurve.TabIndex = ((int)(resources.GetObject("ctrl_checkBoxAsCurve.TabIndex")));
			this.ctrl_checkBoxAsCurve.Text = resources.GetString("ctrl_checkBoxAsCurve.Text");
			this.ctrl_checkBoxAsCurve.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ctrl_checkBoxAsCurve.TextAlign")));
			this.ctrl_checkBoxAsCurve.Visible = ((bool)(resources.GetObject("ctrl_checkBoxAsCurve.Visible")));
			this.ctrl_checkBoxAsCurve.CheckStateChanged += new System.EventHandler(this.OnActionCheckBoxAsCurve_CheckStateChange);
			//
			// TPageLineControl
			//
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.ctrl_checkBoxAsCurve);
			this.Controls.Add(this.ctrl_buttonColorChoose);
			this.Controls.Add(this.labelColor);
			this.Controls.Add(this.labelEndLine);
			this.Controls.Add(this.labelStartLine);
			this.Controls.Add(this.labelWidth);
			this.Controls.Add(this.labelStyle);
			this.Controls.Add(this.ctrl_comboBoxLineEndLine);
			this.Controls.Add(this.ctrl_comboBoxLineStartLine);
			this.Controls.Add(this.ctrl_comboBoxLineWidth);
			this.Controls.Add(this.ctrl_comboBoxLineStyle);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "TPageLineControl";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.ResumeLayout(false);

		}
		#endregion

		#region -------------------- Property handling --------------------
		/// <summary>
		/// The properties managed by this page.
		/// </summary>
		protected enum props
		{
			/// <summary>
			/// Keys under which dataHandler stores, compares and reports each value across all
			/// selected lines.
			/// </summary>
			Type,
			Style,
			Width,
			StartDeco,
			EndDeco,
			Color,
		}

		/// <summary>
		/// Sets the properties of the graph item.
		/// </summary>
		/// <param name="item">The graph item</param>
		/// <returns>True if the function was successful, false otherwise</returns>
		public override bool SetProperty(GraphItem item)
		{
			try
			{
				GraphItemLine lineItem = item as GraphItemLine;
				if (lineItem == null)
				{
					return false;
				}
				ObdaRa.Coach.Line.Line line = lineItem.GraphLine;
				// The type is written only to lines that are already straight or curved, so other
				// line types keep their own type.
				if (dataHandler.IsModified(props.Type) && CanEditLineType(line.Type))
				{
					line.Type = dataHandler.Get(props.Type).GetValue() as ObdaRa.Coach.Line.LineType;
				}
				if (dataHandler.IsModified(props.Style))
				{
					line.Style = dataHandler.Get(props.Style).GetValue() as LineStyle;
				}
				if (dataHandler.IsModified(props.Width))
				{
					line.Width = (int)dataHandler.Get(props.Width).GetValue();
				}
				if (dataHandler.IsModified(props.EndDeco))
				{
					line.EndDeco = dataHandler.Get(props.EndDeco).GetValue() as LineDeco;
				}
				if (dataHandler.IsModified(props.StartDeco))
				{
					line.StartDeco = dataHandler.Get(props.StartDeco).GetValue() as LineDeco;
				}
				if (dataHandler.IsModified(props.Color))
				{
					line.Color = (System.Drawing.Color)dataHandler.Get(props.Color).GetValue();
				}
				// Properties that dataHandler does not report as modified stay unchanged, so
				// values that were mixed survive on each line.
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Gets the properties of the graph item.
		/// </summary>
		/// <param name="item">The graph item</param>
		/// <returns>True if the function was successful, false otherwise</returns>
		public override bool GetProperty(GraphItem item)
		{
			try
			{
				GraphItemLine lineItem = item as GraphItemLine;
				// An item that is not a GraphItemLine leaves lineItem null; the exception this
				// causes is caught below and gives false.
				ObdaRa.Coach.Line.Line line = lineItem.GraphLine;
				LineType type = line.Type;
				dataHandler.InitValue(props.Type, type);
				// The checkbox is enabled only once at least one selected line is straight or
				// curved, and OnUpdateType is added only then and only once.
				if (CanEditLineType(type))
				{
					ctrl_checkBoxAsCurve.Enabled = true;
					if (!dataHandler.HasHandler(props.Type))
					{
						dataHandler.AddHandler(props.Type, OnUpdateType);
					}
				}
				dataHandler.InitValue(props.Style, line.Style);
				dataHandler.InitValue(props.Width, line.Width);
				dataHandler.InitValue(props.StartDeco, line.GetFirstLineDeco());
				dataHandler.InitValue(props.EndDeco, line.GetLastLineDeco());
				dataHandler.InitValue(props.Color, line.Color);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
		#endregion

		#region -------------------- End update --------------------
		/// <summary>
		/// Reacts on EndUpdate calls, sets the mixed states of the controls and initalizes property listeners.
		/// </summary>
		public override void EndUpdate()
		{
			base.EndUpdate();
			// For example, two lines of different widths make Width mixed, so the width box gets
			// its common entry and the index offsets below become 1.
			ctrl_comboBoxLineStyle.AllowCommons = dataHandler.IsMixed(props.Style);
			ctrl_comboBoxLineWidth.AllowCommons = dataHandler.IsMixed(props.Width);
			ctrl_comboBoxLineStartLine.AllowCommons = dataHandler.IsMixed(props.StartDeco);
			ctrl_comboBoxLineEndLine.AllowCommons = dataHandler.IsMixed(props.EndDeco);
			// A mixed straight and curved selection lets the checkbox show the indeterminate
			// state.
			ctrl_checkBoxAsCurve.ThreeState = dataHandler.IsMixed(props.Type);
			InitListeners();
			// Runs after InitListeners so the handlers exist when the stored values are pushed
			// into the controls.
			dataHandler.CallWithoutNotify();
			// Filling the controls fires their change events, which call SetModified, so the flag
			// is cleared only after that step.
			Modified = false;
		}

		private bool CanEditLineType(LineType lineType)
		{
			// Only these two types map onto the checkbox; any other type keeps the checkbox off
			// its checked or unchecked states.
			return lineType.Type == LnType.Straight || lineType.Type == LnType.Curve;
		}

		private void InitListeners()
		{
			// The flag keeps repeated EndUpdate calls from registering the same handlers again.
			if (!initalizedUIUpdateHandler)
			{
                dataHandler.AddHandler(props.Style, OnUpdateStyle);
				dataHandler.AddHandler(props.Width, OnUpdateWidth);
				dataHandler.AddHandler(props.EndDeco, OnUpdateEndDeco);
				dataHandler.AddHandler(props.StartDeco, OnUpdateStartDeco);
				dataHandler.AddHandler(props.Color, OnUpdateColor);
				initalizedUIUpdateHandler = true;
			}
		}
		#endregion

		#region -------------------- UI update --------------------
		private void OnUpdateType(KontextMenu.PageControls.MultiHandlerItem data)
		{
			// A disabled checkbox means no selected line had an editable type, so the type is not
			// shown.
			if (data == null || !ctrl_checkBoxAsCurve.Enabled)
			{
				return;
			}
			if (data.IsMixed())
			{
				UIHelpers.SetModified(ctrl_checkBoxAsCurve);
				return;
			}
			LineType type = data.GetValue() as LineType;
			// For a type that is neither straight nor curved, the indeterminate state is shown
			// instead of a wrong checked or unchecked state.
			if (type.Type != LnType.Straight && type.Type != LnType.Curve)
			{
				ctrl_checkBoxAsCurve.CheckState = CheckState.Indeterminate;
				return;
			}
			// Setting Checked fires OnActionCheckBoxAsCurve_CheckStateChange, which stores a new
			// LineType for this state.
			ctrl_checkBoxAsCurve.Checked = type.Type == LnType.Curve;
		}

		private void OnUpdateStyle(KontextMenu.PageControls.MultiHandlerItem data)
		{
			if (data == null)
			{
				return;
			}
			if (data.IsMixed())
			{
				UIHelpers.SetModified(ctrl_comboBoxLineStyle);
				return;
			}
			LineStyle style = data.GetValue() as LineStyle;
			// The index is the style value minus 2, plus 1 when the common entry is present; a
			// style value of 3 gives index 1, or 2 with AllowCommons.
			ctrl_comboBoxLineStyle.SelectedIndex = (int)style.Style - 2 + (ctrl_comboBoxLineStyle.AllowCommons ? 1 : 0);
		}

		private void OnUpdateWidth(KontextMenu.PageControls.MultiHandlerItem data)
		{
			if (data == null)
			{
				return;
			}
			if (data.IsMixed())
			{
				UIHelpers.SetModified(ctrl_comboBoxLineWidth);
				return;
			}
			// The width value itself is the index, moved one place when the common entry is
			// present: width 2 gives index 2, or 3 with AllowCommons.
			ctrl_comboBoxLineWidth.SelectedIndex = (int)data.GetValue() + (ctrl_comboBoxLineWidth.AllowCommons ? 1 : 0);
		}

		private void OnUpdateStartDeco(KontextMenu.PageControls.MultiHandlerItem data)
		{
			if (data == null)
			{
				return;
			}
			if (data.IsMixed())
			{
				UIHelpers.SetModified(ctrl_comboBoxLineStartLine);
				return;
			}
			LineDeco start = data.GetValue() as LineDeco;
			// The Deco value is used directly as the index, with the same one-place offset as the
			// other boxes for the common entry.
			ctrl_comboBoxLineStartLine.SelectedIndex = (int)start.Deco + (ctrl_comboBoxLineStartLine.AllowCommons ? 1 : 0);
		}

		private void OnUpdateEndDeco(KontextMenu.PageControls.MultiHandlerItem data)
		{
			if (data == null)
			{
				return;
			}
			if (data.IsMixed())
			{
				UIHelpers.SetModified(ctrl_comboBoxLineEndLine);
				return;
			}
			LineDeco end = data.GetValue() as LineDeco;
			ctrl_comboBoxLineEndLine.SelectedIndex = (int)end.Deco + (ctrl_comboBoxLineEndLine.AllowCommons ? 1 : 0);
		}

		private void OnUpdateColor(KontextMenu.PageControls.MultiHandlerItem data)
		{
			if (data == null)
			{
				return;
			}
			if (data.IsMixed())
			{
				UIHelpers.SetModified(ctrl_buttonColorChoose);
				return;
			}
			// Assigning Color may raise the button's Changed event, which stores this same value
			// again through OnActionButtonColorChoose_Changed.
			ctrl_buttonColorChoose.Color = (System.Drawing.Color)data.GetValue();
		}
		#endregion

		#region -------------------- UI change listeners --------------------
		private void OnActionComboBoxLineStyle_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Choosing the common entry marks the style as mixed, so SetProperty leaves each
			// line's own style in place.
			if (ctrl_comboBoxLineStyle.IsCommonSelected)
			{
				dataHandler.SetMixed(props.Style);
			}
			else
			{
				// Without a selected line there is no value to store, so the method returns before
				// SetModified and the page stays unmodified.
				if (ctrl_comboBoxLineStyle.SelectedLine == null)
				{
					return;
				}
				LineStyle style = ctrl_comboBoxLineStyle.SelectedLine.Style;
				dataHandler.SetValue(props.Style, style);
			}
			SetModified();
		}

		private void OnActionComboBoxLineWidth_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (ctrl_comboBoxLineWidth.IsCommonSelected)
			{
				dataHandler.SetMixed(props.Width);
			}
			else
			{
				if (ctrl_comboBoxLineWidth.SelectedLine == null)
				{
					return;
				}
				int width = ctrl_comboBoxLineWidth.SelectedLine.Width;
				dataHandler.SetValue(props.Width, width);
			}
			SetModified();
		}

		private void OnActionComboBoxLineStartLine_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (ctrl_comboBoxLineStartLine.IsCommonSelected)
			{
				dataHandler.SetMixed(props.StartDeco);
			}
			else
			{
				if (ctrl_comboBoxLineStartLine.SelectedLine == null)
				{
					return;
				}
				dataHandler.SetValue(props.StartDeco, ctrl_comboBoxLineStartLine.SelectedLine.StartDeco);
			}
			SetModified();
		}

		private void OnActionComboBoxLineEndLine_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (ctrl_comboBoxLineEndLine.IsCommonSelected)
			{
				dataHandler.SetMixed(props.EndDeco);
			}
			else
			{
				if (ctrl_comboBoxLineEndLine.SelectedLine == null)
				{
					return;
				}
				dataHandler.SetValue(props.EndDeco, ctrl_comboBoxLineEndLine.SelectedLine.EndDeco);
			}
			SetModified();
		}

		/// <summary>
		/// Reacts on changes of the button color, stores the chosen color
		/// and marks the page as modified.
		/// </summary>
		/// <param name="sender">The sender</param>
		/// <param name="e">The arguments</param>
		private void OnActionButtonColorChoose_Changed(object sender, System.EventArgs e)
		{
			// There is no mixed branch here: any change stores a single colour, which SetProperty
			// then applies to every selected line.
			dataHandler.SetValue(props.Color, ctrl_buttonColorChoose.Color);
			SetModified();
		}

		/// <summary>
		/// Reacts on CheckBox changed state, stores the line type (or the mixed state)
		/// and marks the page as modified.
		/// </summary>
		/// <param name="sender">The sender</param>
		/// <param name="e">The arguments</param>
		private void OnActionCheckBoxAsCurve_CheckStateChange(object sender, System.EventArgs e)
		{
			// The indeterminate state can only be reached when ThreeState was set by a mixed type
			// in EndUpdate, and it keeps each line's own type.
			if (ctrl_checkBoxAsCurve.CheckState == System.Windows.Forms.CheckState.Indeterminate)
			{
				dataHandler.SetMixed(props.Type);
			}
			else
			{
				LnType type = ctrl_checkBoxAsCurve.Checked ? LnType.Curve : LnType.Straight;
				dataHandler.SetValue(props.Type, new LineType(type));
			}
			SetModified();
		}
		#endregion
	}
}
//---------------------------------------------------------------
// EOF TPageLineControl.cs
