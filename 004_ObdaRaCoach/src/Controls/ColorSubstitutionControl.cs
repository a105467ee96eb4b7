/*
 * Lets the user build a list of colour replacements for the image shown in an attached
 * PictureBoxEx. Setting PictureBox hooks the box's click and mouse events; a click reads the
 * colour under the cursor, adds a replacement to a private ColorSubstitution and inserts a
 * matching row in the list. List rows are matched to substitution entries by row index, so every
 * edit, delete or refill touches both together. The counter lockNotifyChange is raised around
 * code-driven control changes so that the change handlers return early instead of writing back.
 * The preview works by assigning the substitution's ImageAttributes to the picture box, and
 * pickColorState decides when that preview is hidden.
 */
namespace ObdaRa.Coach.Controls
{

	using System;
	using System.Windows.Forms;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.ComponentModel;
	using ObdaRa;
	using ObdaRa.Coach.Options;	// CoachOpt
	using ObdaRa.Coach.Utils;
	using ObdaRa.Shared.Controls;
	using ObdaRa.Shared.Tools;

	public class ColorSubstitutionControl : UserControl
	{
		private ColorButton colorButtonNewColor;
		private ColumnHeader columnHeaderSrcColor;
		private ColumnHeader columnHeaderDstColor;
		private Label labelNewColor;
		private ImageList imageList;
		private ToolTip toolTip;
		private System.ComponentModel.IContainer components;

		private PictureBoxEx pictureBox = null;
		/// <summary>
		/// The delegates are kept in fields so the same instances can later be removed from the
		/// picture box events.
		/// </summary>
		private EventHandler ehPictureBoxClick = null;
		private EventHandler ehPictureBoxMouseEnter = null;
		private EventHandler ehPictureBoxMouseLeave = null;
		private MouseEventHandler ehPictureBoxMouseMove = null;

		private Label labelSubstColors;
		private ListView listViewSubst;
		private CheckBox checkBoxPreview;
		private Button buttonDeleteAll;
		private Button buttonDelete;
		private ObdaRa.Coach.Utils.ColorSubstitution colorSubst = null;		// current color substitution
		/// <summary>
		/// A counter rather than a flag, so nested suppressions (for example FillReplaceTypeCombo
		/// inside the constructor) only re-enable the handlers once the outermost one ends.
		/// </summary>
		private int lockNotifyChange = 0;
		/// <summary>
		/// Records whether the combo currently holds Brush and Pen, so UpdateReplaceTypeCombo
		/// rebuilds the combo only when the image kind has changed.
		/// </summary>
		private bool isShowingExtendedReplaceTypes = false;

		/// <summary>
		/// Outside: mouse not over the picture. Inside: hovering, with the preview hidden so the
		/// real colours show. Picked: just clicked, with the preview shown until the mouse moves
		/// away.
		/// </summary>
		private enum PickColorState { Outside, Inside, Picked };
		private PickColorState pickColorState = PickColorState.Outside;
		/// <summary>
		/// Stored in picture box client coordinates, matching MouseEventArgs X and Y.
		/// </summary>
		private Point pointPicked = new Point();
		private Cursor cursorPipette = null;
		private Button buttonCompact;
		private ColumnHeader columnHeaderReplaceType;
		private ComboBox comboBoxReplaceType;

		private Label labelReplaceType;

		/// <summary>
		/// Cursor the box had before the pipette was set; it is null when no pipette was applied,
		/// and then nothing is restored.
		/// </summary>
		private Cursor oldCursorPictureBox = null;

		public ColorSubstitutionControl()
		{
			// The lock keeps the checkbox and colour button handlers from saving settings or
			// changing the preview while the initial values are loaded.
			lockNotifyChange++;

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			FillReplaceTypeCombo();

			InitColor();

			checkBoxPreview.Checked = CoachOpt.Settings.PreviewSymbolReplaceColors;
			UpdateButtons();

			lockNotifyChange--;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}

				// Unhooks the picture box events and clears the preview, so the box keeps no
				// reference to this disposed control.
				DetachPictureBox();
			}
			base.Dispose(disposing);
		}

		#region Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ColorSubstitutionControl));
			this.colorButtonNewColor = new ObdaRa.Coach.Controls.ColorButton();
			this.labelSubstColors = new System.Windows.Forms.Label();
			this.listViewSubst = new System.Windows.Forms.ListView();
			this.columnHeaderReplaceType = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderSrcColor = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderDstColor = new System.Windows.Forms.ColumnHeader();
			this.comboBoxReplaceType = new System.Windows.Forms.ComboBox();
			this.checkBoxPreview = new System.Windows.Forms.CheckBox();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.labelReplaceType = new System.Windows.Forms.Label();
			this.buttonDeleteAll = new System.Windows.Forms.Button();
			this.labelNewColor = new System.Windows.Forms.Label();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.buttonDelete = new System.Windows.Forms.Button();
			this.buttonCompact = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// colorButtonNewColor
			// 
			this.colorButtonNewColor.AccessibleDescription = resources.GetString("colorButtonNewColor.AccessibleDescription");
			this.colorButtonNewColor.AccessibleName = resources.GetString("colorButtonNewColor.AccessibleName");
			this.colorButtonNewColor.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("colorButtonNewColor.Anchor")));
			this.colorButtonNewColor.Automatic = "";
			this.colorButtonNewColor.BackColor = System.Drawing.SystemColors.Control;
			this.colorButtonNewColor.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("colorButtonNewColor.BackgroundImage")));
			this.colorButtonNewColor.Color = System.Drawing.Color.Blue;
			this.colorButtonNewColor.ColorPalette = ObdaRa.Coach.Controls.ColorButton.ColorScheme.Normal;
			this.colorButtonNewColor.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("colorButtonNewColor.Dock")));
			this.colorButtonNewColor.Enabled = ((bool)(resources.GetObject("colorButtonNewColor.Enabled")));
			this.colorButtonNewColor.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("colorButtonNewColor.FlatStyle")));
			this.colorButtonNewColor.Font = ((System.Drawing.Font)(resources.GetObject("colorButtonNewColor.Font")));
			this.colorButtonNewColor.Image = ((System.Drawing.Image)(resources.GetObject("colorButtonNewColor.Image")));
			this.colorButtonNewColor.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("colorButtonNewColor.ImageAlign")));
			this.colorButtonNewColor.ImageIndex = ((int)(resources.GetObject("colorButtonNewColor.ImageIndex")));
			this.colorButtonNewColor.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("colorButtonNewColor.ImeMode")));
			this.colorButtonNewColor.Location = ((System.Drawing.Point)(resources.GetObject("colorButtonNewColor.Location")));
			this.colorButtonNewColor.MoreColors = resources.GetString("colorButtonNewColor.MoreColors");
			this.colorButtonNewColor.Name = "colorButtonNewColor";
			this.colorButtonNewColor.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("colorButtonNewColor.RightToLeft")));
			this.colorButtonNewColor.Size = ((System.Drawing.Size)(resources.GetObject("colorButtonNewColor.Size")));
			this.colorButtonNewColor.TabIndex = ((int)(resources.GetObject("colorButtonNewColor.TabIndex")));
			this.colorButtonNewColor.TabStop = false;
			this.colorButtonNewColor.Text = resources.GetString("colorButtonNewColor.Text");
			this.colorButtonNewColor.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("colorButtonNewColor.TextAlign")));
			this.toolTip.SetToolTip(this.colorButtonNewColor, resources.GetString("colorButtonNewColor.ToolTip"));
			this.colorButtonNewColor.Visible = ((bool)(resources.GetObject("colorButtonNewColor.Visible")));
			this.colorButtonNewColor.Changed += new System.EventHandler(this.colorButtonNewColor_Changed);
			// 
			// labelSubstColors
			// 
			this.labelSubstColors.AccessibleDescription = resources.GetString("labelSubstColors.AccessibleDescription");
			this.labelSubstColors.AccessibleName = resources.GetString("labelSubstColors.AccessibleName");
			this.labelSubstColors.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelSubstColors.Anchor")));
			this.labelSubstColors.AutoSize = ((bool)(resources.GetObject("labelSubstColors.AutoSize")));
			this.labelSubstColors.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelSubstColors.Dock")));
			this.labelSubstColors.Enabled = ((bool)(resources.GetObject("labelSubstColors.Enabled")));
			this.labelSubstColors.Font = ((System.Drawing.Font)(resources.GetObject("labelSubstColors.Font")));
			this.labelSubstColors.Image = ((System.Drawing.Image)(resources.GetObject("labelSubstColors.Image")));
			this.labelSubstColors.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelSubstColors.ImageAlign")));
			this.labelSubstColors.ImageIndex = ((int)(resources.GetObject("labelSubstColors.ImageIndex")));
			this.labelSubstColors.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelSubstColors.ImeMode")));
			this.labelSubstColors.Location = ((System.Drawing.Point)(resources.GetObject("labelSubstColors.Location")));
			this.labelSubstColors.Name = "labelSubstColors";
			this.labelSubstColors.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelSubstColors.RightToLeft")));
			this.labelSubstColors.Size = ((System.Drawing.Size)(resources.GetObject("labelSubstColors.Size")));
			this.labelSubstColors.TabIndex = ((int)(resources.GetObject("labelSubstColors.TabIndex")));
			this.labelSubstColors.Text = resources.GetString("labelSubstColors.Text");
			this.labelSubstColors.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelSubstColors.TextAlign")));
			this.toolTip.SetToolTip(this.labelSubstColors, resources.GetString("labelSubstColors.ToolTip"));
			this.labelSubstColors.Visible = ((bool)(resources.GetObject("labelSubstColors.Visible")));
			// 
			// listViewSubst
			// 
			this.listViewSubst.AccessibleDescription = resources.GetString("listViewSubst.AccessibleDescription");
			this.listViewSubst.AccessibleName = resources.GetString("listViewSubst.AccessibleName");
			this.listViewSubst.Alignment = ((System.Windows.Forms.ListViewAlignment)(resources.GetObject("listViewSubst.Alignment")));
			this.listViewSubst.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("listViewSubst.Anchor")));
			this.listViewSubst.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("listViewSubst.BackgroundImage")));
			this.listViewSubst.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderReplaceType,
            this.columnHeaderSrcColor,
            this.columnHeaderDstColor});
			this.listViewSubst.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("listViewSubst.Dock")));
			this.listViewSubst.Enabled = ((bool)(resources.GetObject("listViewSubst.Enabled")));
			this.listViewSubst.Font = ((System.Drawing.Font)(resources.GetObject("listViewSubst.Font")));
			this.listViewSubst.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listViewSubst.HideSelection = false;
			this.listViewSubst.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("listViewSubst.ImeMode")));
			this.listViewSubst.LabelWrap = ((bool)(resources.GetObject("listViewSubst.LabelWrap")));
			this.listViewSubst.Location = ((System.Drawing.Point)(resources.GetObject("listViewSubst.Location")));
			this.listViewSubst.Name = "listViewSubst";
			this.listViewSubst.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("listViewSubst.RightToLeft")));
			this.listViewSubst.Size = ((System.Drawing.Size)(resources.GetObject("listViewSubst.Size")));
			this.listViewSubst.TabIndex = ((int)(resources.GetObject("listViewSubst.TabIndex")));
			this.listViewSubst.Text = resources.GetString("listViewSubst.Text");
			this.toolTip.SetToolTip(this.listViewSubst, resources.GetString("listViewSubst.ToolTip"));
			this.listViewSubst.View = System.Windows.Forms.View.Details;
			this.listViewSubst.Visible = ((bool)(resources.GetObject("listViewSubst.Visible")));
			this.listViewSubst.SelectedIndexChanged += new System.EventHandler(this.listViewSubst_SelectedIndexChanged);
			// 
			// columnHeaderReplaceType
			// 
			this.columnHeaderReplaceType.Text = resources.GetString("columnHeaderReplaceType.Text");
			this.columnHeaderReplaceType.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("columnHeaderReplaceType.TextAlign")));
			this.columnHeaderReplaceType.Width = ((int)(resources.GetObject("columnHeaderReplaceType.Width")));
			// 
			// columnHeaderSrcColor
			// 
			this.columnHeaderSrcColor.Text = resources.GetString("columnHeaderSrcColor.Text");
			this.columnHeaderSrcColor.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("columnHeaderSrcColor.TextAlign")));
			this.columnHeaderSrcColor.Width = ((int)(resources.GetObject("columnHeaderSrcColor.Width")));
			// 
			// columnHeaderDstColor
			// 
			this.columnHeaderDstColor.Text = resources.GetString("columnHeaderDstColor.Text");
			this.columnHeaderDstColor.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("columnHeaderDstColor.TextAlign")));
			this.columnHeaderDstColor.Width = ((int)(resources.GetObject("columnHeaderDstColor.Width")));
			// 
			// comboBoxReplaceType
			// 
			this.comboBoxReplaceType.AccessibleDescription = resources.GetString("comboBoxReplaceType.AccessibleDescription");
			this.comboBoxReplaceType.AccessibleName = resources.GetString("comboBoxReplaceType.AccessibleName");
			this.comboBoxReplaceType.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("comboBoxReplaceType.Anchor")));
			this.comboBoxReplaceType.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("comboBoxReplaceType.BackgroundImage")));
			this.comboBoxReplaceType.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("comboBoxReplaceType.Dock")));
			this.comboBoxReplaceType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxReplaceType.Enabled = ((bool)(resources.GetObject("comboBoxReplaceType.Enabled")));
			this.comboBoxReplaceType.Font = ((System.Drawing.Font)(resources.GetObject("comboBoxReplaceType.Font")));
			this.comboBoxReplaceType.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("comboBoxReplaceType.ImeMode")));
			this.comboBoxReplaceType.IntegralHeight = ((bool)(resources.GetObject("comboBoxReplaceType.IntegralHeight")));
			this.comboBoxReplaceType.ItemHeight = ((int)(resources.GetObject("comboBoxReplaceType.ItemHeight")));
			this.comboBoxReplaceType.Location = ((System.Drawing.Point)(resources.GetObject("comboBoxReplaceType.Location")));
			this.comboBoxReplaceType.MaxDropDownItems = ((int)(resources.GetObject("comboBoxReplaceType.MaxDropDownItems")));
			this.comboBoxReplaceType.MaxLength = ((int)(resources.GetObject("comboBoxReplaceType.MaxLength")));
			this.comboBoxReplaceType.Name = "comboBoxReplaceType";
			this.comboBoxReplaceType.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("comboBoxReplaceType.RightToLeft")));
			this.comboBoxReplaceType.Size = ((System.Drawing.Size)(resources.GetObject("comboBoxReplaceType.Size")));
			this.comboBoxReplaceType.TabIndex = ((int)(resources.GetObject("comboBoxReplaceType.TabIndex")));
			this.comboBoxReplaceType.Text = resources.GetString("comboBoxReplaceType.Text");
			this.toolTip.SetToolTip(this.comboBoxReplaceType, resources.GetString("comboBoxReplaceType.ToolTip"));
			this.comboBoxReplaceType.Visible = ((bool)(resources.GetObject("comboBoxReplaceType.Visible")));
			this.comboBoxReplaceType.SelectionChangeCommitted += new System.EventHandler(this.comboBoxReplaceType_SelectionChangeCommitted);
			// 
			// checkBoxPreview
			// 
			this.checkBoxPreview.AccessibleDescription = resources.GetString("checkBoxPreview.AccessibleDescription");
			this.checkBoxPreview.AccessibleName = resources.GetString("checkBoxPreview.AccessibleName");
			this.checkBoxPreview.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("checkBoxPreview.Anchor")));
			this.checkBoxPreview.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("checkBoxPreview.Appearance")));
			this.checkBoxPreview.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBoxPreview.BackgroundImage")));
			this.checkBoxPreview.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxPreview.CheckAlign")));
			this.checkBoxPreview.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("checkBoxPreview.Dock")));
			this.checkBoxPreview.Enabled = ((bool)(resources.GetObject("checkBoxPreview.Enabled")));
			this.checkBoxPreview.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("checkBoxPreview.FlatStyle")));
			this.checkBoxPreview.Font = ((System.Drawing.Font)(resources.GetObject("checkBoxPreview.Font")));
			this.checkBoxPreview.Image = ((System.Drawing.Image)(resources.GetObject("checkBoxPreview.Image")));
			this.checkBoxPreview.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxPreview.ImageAlign")));
			this.checkBoxPreview.ImageIndex = ((int)(resources.GetObject("checkBoxPreview.ImageIndex")));
			this.checkBoxPreview.ImageList = this.imageList;
			this.checkBoxPreview.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("checkBoxPreview.ImeMode")));
			this.checkBoxPreview.Location = ((System.Drawing.Point)(resources.GetObject("checkBoxPreview.Location")));
			this.checkBoxPreview.Name = "checkBoxPreview";
			this.checkBoxPreview.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("checkBoxPreview.RightToLeft")));
			this.checkBoxPreview.Size = ((System.Drawing.Size)(resources.GetObject("checkBoxPreview.Size")));
			this.checkBoxPreview.TabIndex = ((int)(resources.GetObject("checkBoxPreview.TabIndex")));
			this.checkBoxPreview.Text = resources.GetString("checkBoxPreview.Text");
			this.checkBoxPreview.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxPreview.TextAlign")));
			this.toolTip.SetToolTip(this.checkBoxPreview, resources.GetString("checkBoxPreview.ToolTip"));
			this.checkBoxPreview.Visible = ((bool)(resources.GetObject("checkBoxPreview.Visible")));
			this.checkBoxPreview.CheckedChanged += new System.EventHandler(this.checkBoxPreview_CheckedChanged);
			// 
			// imageList
			// 
			this.imageList.ImageSize = ((System.Drawing.Size)(resources.GetObject("imageList.ImageSize")));
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// labelReplaceType
			// 
			this.labelReplaceType.AccessibleDescription = resources.GetString("labelReplaceType.AccessibleDescription");
			this.labelReplaceType.AccessibleName = resources.GetString("labelReplaceType.AccessibleName");
			this.labelReplaceType.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelReplaceType.Anchor")));
			this.labelReplaceType.AutoSize = ((bool)(resources.GetObject("labelReplaceType.AutoSize")));
			this.labelReplaceType.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelReplaceType.Dock")));
			this.labelReplaceType.Enabled = ((bool)(resources.GetObject("labelReplaceType.Enabled")));
			this.labelReplaceType.Font = ((System.Drawing.Font)(resources.GetObject("labelReplaceType.Font")));
			this.labelReplaceType.Image = ((System.Drawing.Image)(resources.GetObject("labelReplaceType.Image")));
			this.labelReplaceType.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelReplaceType.ImageAlign")));
			this.labelReplaceType.ImageIndex = ((int)(resources.GetObject("labelReplaceType.ImageIndex")));
			this.labelReplaceType.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelReplaceType.ImeMode")));
			this.labelReplaceType.Location = ((System.Drawing.Point)(resources.GetObject("labelReplaceType.Location")));
			this.labelReplaceType.Name = "labelReplaceType";
			this.labelReplaceType.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelReplaceType.RightToLeft")));
			this.labelReplaceType.Size = ((System.Drawing.Size)(resources.GetObject("labelReplaceType.Size")));
			this.labelReplaceType.TabIndex = ((int)(resources.GetObject("labelReplaceType.TabIndex")));
			this.labelReplaceType.Text = resources.GetString("labelReplaceType.Text");
			this.labelReplaceType.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelReplaceType.TextAlign")));
			this.toolTip.SetToolTip(this.labelReplaceType, resources.GetString("labelReplaceType.ToolTip"));
			this.labelReplaceType.Visible = ((bool)(resources.GetObject("labelReplaceType.Visible")));
			// 
			// buttonDeleteAll
			// 
			this.buttonDeleteAll.AccessibleDescription = resources.GetString("buttonDeleteAll.AccessibleDescription");
			this.buttonDeleteAll.AccessibleName = resources.GetString("buttonDeleteAll.AccessibleName");
			this.buttonDeleteAll.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonDeleteAll.Anchor")));
			this.buttonDeleteAll.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonDeleteAll.BackgroundImage")));
			this.buttonDeleteAll.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonDeleteAll.Dock")));
			this.buttonDeleteAll.Enabled = ((bool)(resources.GetObject("buttonDeleteAll.Enabled")));
			this.buttonDeleteAll.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonDeleteAll.FlatStyle")));
			this.buttonDeleteAll.Font = ((System.Drawing.Font)(resources.GetObject("buttonDeleteAll.Font")));
			this.buttonDeleteAll.Image = ((System.Drawing.Image)(resources.GetObject("buttonDeleteAll.Image")));
			this.buttonDeleteAll.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonDeleteAll.ImageAlign")));
			this.buttonDeleteAll.ImageIndex = ((int)(resources.GetObject("buttonDeleteAll.ImageIndex")));
			this.buttonDeleteAll.ImageList = this.imageList;
			this.buttonDeleteAll.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonDeleteAll.ImeMode")));
			this.buttonDeleteAll.Location = ((System.Drawing.Point)(resources.GetObject("buttonDeleteAll.Location")));
			this.buttonDeleteAll.Name = "buttonDeleteAll";
			this.buttonDeleteAll.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonDeleteAll.RightToLeft")));
			this.buttonDeleteAll.Size = ((System.Drawing.Size)(resources.GetObject("buttonDeleteAll.Size")));
			this.buttonDeleteAll.TabIndex = ((int)(resources.GetObject("buttonDeleteAll.TabIndex")));
			this.buttonDeleteAll.Text = resources.GetString("buttonDeleteAll.Text");
			this.buttonDeleteAll.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonDeleteAll.TextAlign")));
			this.toolTip.SetToolTip(this.buttonDeleteAll, resources.GetString("buttonDeleteAll.ToolTip"));
			this.buttonDeleteAll.Visible = ((bool)(resources.GetObject("buttonDeleteAll.Visible")));
			this.buttonDeleteAll.Click += new System.EventHandler(this.buttonDeleteAll_Click);
			// 
			// labelNewColor
			// 
			this.labelNewColor.AccessibleDescription = resources.GetString("labelNewColor.AccessibleDescription");
			this.labelNewColor.AccessibleName = resources.GetString("labelNewColor.AccessibleName");
			this.labelNewColor.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelNewColor.Anchor")));
			this.labelNewColor.AutoSize = ((bool)(resources.GetObject("labelNewColor.AutoSize")));
			this.labelNewColor.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelNewColor.Dock")));
			this.labelNewColor.Enabled = ((bool)(resources.GetObject("labelNewColor.Enabled")));
			this.labelNewColor.Font = ((System.Drawing.Font)(resources.GetObject("labelNewColor.Font")));
			this.labelNewColor.Image = ((System.Drawing.Image)(resources.GetObject("labelNewColor.Image")));
			this.labelNewColor.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelNewColor.ImageAlign")));
			this.labelNewColor.ImageIndex = ((int)(resources.GetObject("labelNewColor.ImageIndex")));
			this.labelNewColor.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelNewColor.ImeMode")));
			this.labelNewColor.Location = ((System.Drawing.Point)(resources.GetObject("labelNewColor.Location")));
			this.labelNewColor.Name = "labelNewColor";
			this.labelNewColor.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelNewColor.RightToLeft")));
			this.labelNewColor.Size = ((System.Drawing.Size)(resources.GetObject("labelNewColor.Size")));
			this.labelNewColor.TabIndex = ((int)(resources.GetObject("labelNewColor.TabIndex")));
			this.labelNewColor.Text = resources.GetString("labelNewColor.Text");
			this.labelNewColor.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelNewColor.TextAlign")));
			this.toolTip.SetToolTip(this.labelNewColor, resources.GetString("labelNewColor.ToolTip"));
			this.labelNewColor.Visible = ((bool)(resources.GetObject("labelNewColor.Visible")));
			// 
			// buttonDelete
			// 
			this.buttonDelete.AccessibleDescription = resources.GetString("buttonDelete.AccessibleDescription");
			this.buttonDelete.AccessibleName = resources.GetString("buttonDelete.AccessibleName");
			this.buttonDelete.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonDelete.Anchor")));
			this.buttonDelete.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonDelete.BackgroundImage")));
			this.buttonDelete.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonDelete.Dock")));
			this.buttonDelete.Enabled = ((bool)(resources.GetObject("buttonDelete.Enabled")));
			this.buttonDelete.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonDelete.FlatStyle")));
			this.buttonDelete.Font = ((System.Drawing.Font)(resources.GetObject("buttonDelete.Font")));
			this.buttonDelete.Image = ((System.Drawing.Image)(resources.GetObject("buttonDelete.Image")));
			this.buttonDelete.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonDelete.ImageAlign")));
			this.buttonDelete.ImageIndex = ((int)(resources.GetObject("buttonDelete.ImageIndex")));
			this.buttonDelete.ImageList = this.imageList;
			this.buttonDelete.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonDelete.ImeMode")));
			this.buttonDelete.Location = ((System.Drawing.Point)(resources.GetObject("buttonDelete.Location")));
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonDelete.RightToLeft")));
			this.buttonDelete.Size = ((System.Drawing.Size)(resources.GetObject("buttonDelete.Size")));
			this.buttonDelete.TabIndex = ((int)(resources.GetObject("buttonDelete.TabIndex")));
			this.buttonDelete.Text = resources.GetString("buttonDelete.Text");
			this.buttonDelete.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonDelete.TextAlign")));
			this.toolTip.SetToolTip(this.buttonDelete, resources.GetString("buttonDelete.ToolTip"));
			this.buttonDelete.Visible = ((bool)(resources.GetObject("buttonDelete.Visible")));
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			// 
			// buttonCompact
			// 
			this.buttonCompact.AccessibleDescription = resources.GetString("buttonCompact.AccessibleDescription");
			this.buttonCompact.AccessibleName = resources.GetString("buttonCompact.AccessibleName");
			this.buttonCompact.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonCompact.Anchor")));
			this.buttonCompact.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonCompact.BackgroundImage")));
			this.buttonCompact.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonCompact.Dock")));
			this.buttonCompact.Enabled = ((bool)(resources.GetObject("buttonCompact.Enabled")));
			this.buttonCompact.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonCompact.FlatStyle")));
			this.buttonCompact.Font = ((System.Drawing.Font)(resources.GetObject("buttonCompact.Font")));
			this.buttonCompact.Image = ((System.Drawing.Image)(resources.GetObject("buttonCompact.Image")));
			this.buttonCompact.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonCompact.ImageAlign")));
			this.buttonCompact.ImageIndex = ((int)(resources.GetObject("buttonCompact.ImageIndex")));
			this.buttonCompact.ImageList = this.imageList;
			this.buttonCompact.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonCompact.ImeMode")));
			this.buttonCompact.Location = ((System.Drawing.Point)(resources.GetObject("buttonCompact.Location")));
			this.buttonCompact.Name = "buttonCompact";
			this.buttonCompact.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonCompact.RightToLeft")));
			this.buttonCompact.Size = ((System.Drawing.Size)(resources.GetObject("buttonCompact.Size")));
			this.buttonCompact.TabIndex = ((int)(resources.GetObject("buttonCompact.TabIndex")));
			this.buttonCompact.Text = resources.GetString("buttonCompact.Text");
			this.buttonCompact.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonCompact.TextAlign")));
			this.toolTip.SetToolTip(this.buttonCompact, resources.GetString("buttonCompact.ToolTip"));
			this.buttonCompact.Visible = ((bool)(resources.GetObject("buttonCompact.Visible")));
			this.buttonCompact.Click += new System.EventHandler(this.buttonCompact_Click);
			// 
			// ColorSubstitutionControl
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.buttonDelete);
			this.Controls.Add(this.colorButtonNewColor);
			this.Controls.Add(this.labelSubstColors);
			this.Controls.Add(this.listViewSubst);
			this.Controls.Add(this.comboBoxReplaceType);
			this.Controls.Add(this.checkBoxPreview);
			this.Controls.Add(this.labelReplaceType);
			this.Controls.Add(this.buttonDeleteAll);
			this.Controls.Add(this.labelNewColor);
			this.Controls.Add(this.buttonCompact);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "ColorSubstitutionControl";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.ResumeLayout(false);

		}
		#endregion

		#region Init Color
		/// <summary>
		/// Restores the last used new colour from settings; an unparsable string or an empty colour
		/// is ignored, leaving the designer default.
		/// </summary>
		private void InitColor()
		{
			try
			{
				ColorConverter converter = new ColorConverter();
				Color color = (Color)converter.ConvertFromString(
					CoachOpt.Settings.SymbolSubstNewColor);
				if (!color.IsEmpty)
				{
					colorButtonNewColor.Color = color;
				}
			}
			catch (Exception)
			{
			}
		}
		#endregion

		#region Picture Box
		[DefaultValue(null)]
		public PictureBoxEx PictureBox
		{
			get { return pictureBox; }
			set
			{
				// Assigning the box already held does nothing; otherwise the old box loses
				// handlers, cursor and preview before the new one receives them.
				if (!ReferenceEquals(pictureBox, value))
				{
					// Detach from the old pictureBox
					DetachPictureBox();

					pictureBox = value;

					// Attach to the new pictureBox
					AttachPictureBox();
				}
			}
		}
		#endregion

		#region Color Substitution
		/// <summary>
		/// Null or empty input is stored as null; otherwise a clone is kept, so edits here never
		/// touch the caller's object.
		/// </summary>
		public void SetColorSubstitution(ObdaRa.Coach.Utils.ColorSubstitution colorSubst)
		{
			if ((colorSubst != null) &&! colorSubst.IsEmpty)
			{
				// Clone: we want our own copy of the same data
				this.colorSubst = (ObdaRa.Coach.Utils.ColorSubstitution)colorSubst.Clone();
			}
			else
			{
				this.colorSubst = null;
			}

			FillSubstitutionList();

			ShowSubstitution();
		}

		/// <summary>
		/// Returns null when there is nothing to substitute; without compact it returns the
		/// internal instance itself, not a copy.
		/// </summary>
		public ObdaRa.Coach.Utils.ColorSubstitution GetColorSubstitution(bool compact)
		{
			if ((colorSubst == null) || colorSubst.IsEmpty)
				return null;
			if (compact)
				return colorSubst.Compact();
			return colorSubst;
		}

		/// <summary>
		/// A new image may switch between metafile and bitmap, so the replace types are rebuilt;
		/// all replacements are cleared and Modified is raised if any existed.
		/// </summary>
		public void ImageChanged()
		{
			UpdateReplaceTypeCombo();
			DeleteAll();
		}
		#endregion

		#region Picture Box Management
		private void AttachPictureBox()
		{
			if (pictureBox == null)
				return;

			ConnectPictureBox();

			UpdateReplaceTypeCombo();

			ShowSubstitution();
		}

		private void DetachPictureBox()
		{
			if (pictureBox == null)
				return;

			// Passing true tells DisconnectPictureBox not to re-show the preview on a box that is
			// being released.
			DisconnectPictureBox(true);

			ShowSubstitution(false);
		}

		private void ConnectPictureBox()
		{
			if (pictureBox == null)
				return;

			// A disabled control installs nothing; OnEnabledChanged connects later when the
			// control is enabled.
			if (! Enabled)
				return;

			// Install the event handlers
			if (ehPictureBoxClick == null)
				ehPictureBoxClick = new EventHandler(PictureBox_Click);
			if (ehPictureBoxMouseEnter == null)
				ehPictureBoxMouseEnter = new EventHandler(PictureBox_MouseEnter);
			if (ehPictureBoxMouseLeave == null)
				ehPictureBoxMouseLeave = new EventHandler(PictureBox_MouseLeave);
			if (ehPictureBoxMouseMove == null)
				ehPictureBoxMouseMove = new MouseEventHandler(PictureBox_MouseMove);
			pictureBox.Click += ehPictureBoxClick;
			pictureBox.MouseEnter += ehPictureBoxMouseEnter;
			pictureBox.MouseLeave += ehPictureBoxMouseLeave;
			pictureBox.MouseMove += ehPictureBoxMouseMove;

			// Set the cursor (pipette)
			if (cursorPipette == null)
			{
				// The pipette cursor is loaded once from an embedded resource and cached; if
				// loading fails, the box keeps its own cursor.
				try
				{
					string name = "ObdaRa.Coach.Resources.Pipette.cur";
					using (System.IO.Stream stream = System.Reflection.Assembly.
						GetExecutingAssembly().GetManifestResourceStream(name))
					{
						cursorPipette = new Cursor(stream);
					}
				}
				catch (Exception)
				{
					// swallow it
				}
			}
			if (cursorPipette != null)
			{
				oldCursorPictureBox = pictureBox.Cursor;
				pictureBox.Cursor = cursorPipette;
			}
			else
			{
				oldCursorPictureBox = null;
			}

			UpdateReplaceTypeCombo();
		}

		/// <summary>
		/// Called with detach false when the control is disabled: the box stays attached, so an
		/// interrupted pick restores the preview if the checkbox is on.
		/// </summary>
		private void DisconnectPictureBox(bool detach)
		{
			if (pictureBox == null)
				return;

			// Uninstall the event handlers
			if (ehPictureBoxClick != null)
			{
				pictureBox.Click -= ehPictureBoxClick;
				ehPictureBoxClick = null;
			}
			if (ehPictureBoxMouseEnter != null)
			{
				pictureBox.MouseEnter -= ehPictureBoxMouseEnter;
				ehPictureBoxMouseEnter = null;
			}
			if (ehPictureBoxMouseLeave != null)
			{
				pictureBox.MouseLeave -= ehPictureBoxMouseLeave;
				ehPictureBoxMouseLeave = null;
			}
			if (ehPictureBoxMouseMove != null)
			{
				pictureBox.MouseMove -= ehPictureBoxMouseMove;
				ehPictureBoxMouseMove = null;
			}

			// Restore the cursor
			if (oldCursorPictureBox != null)
			{
				// Restores the cursor only while the pipette is still showing, so a cursor set by
				// other code in the meantime is kept.
				if (pictureBox.Cursor == cursorPipette)
					pictureBox.Cursor = oldCursorPictureBox;
			}

			// Abort the pick color state
			if (pickColorState != PickColorState.Outside)
			{
				pickColorState = PickColorState.Outside;
				if (! detach && checkBoxPreview.Checked)
					ShowSubstitution(true);
			}
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);

			// Connect or disconnect the picture box, if any
			if (this.Enabled)
				ConnectPictureBox();
			else
				DisconnectPictureBox(false);
		}

		/// <summary>
		/// Click carries no location, so the screen cursor position is converted to client
		/// coordinates. The preview is hidden first so the colour is read with no substitution
		/// attributes applied.
		/// </summary>
		private void PictureBox_Click(object sender, EventArgs e)
		{
			if (pickColorState != PickColorState.Inside)
			{
				pickColorState = PickColorState.Inside;
				if (checkBoxPreview.Checked)
					ShowSubstitution(false);
			}

			pointPicked = Cursor.Position;
			pointPicked = pictureBox.PointToClient(pointPicked);

			Color pickedColor = pictureBox.ColorAt(pointPicked);

			// PickColor switches the state to Picked, which brings the preview back to show the
			// new replacement.
			PickColor(pickedColor);
		}

		private void PictureBox_MouseEnter(object sender, EventArgs e)
		{
			pickColorState = PickColorState.Inside;
			// The preview is hidden on entry regardless of the checkbox, because show is false
			// here.
			ShowSubstitution(false);
		}

		private void PictureBox_MouseLeave(object sender, EventArgs e)
		{
			pickColorState = PickColorState.Outside;
			// Leaving the picture shows the preview again only if the checkbox is checked.
			ShowSubstitution();
		}

		private void PictureBox_MouseMove(object sender, MouseEventArgs e)
		{
			if (pickColorState == PickColorState.Picked)
			{
				// Monitor mouse movements.  If moved more than a certain distance
				// from the point where the mouse was clicked, stop the preview.
				Size dblClickSize = SystemInformation.DoubleClickSize;
				// With a 4×4 double-click size, a click at (10,10) followed by a move to (15,10)
				// gives |5| > 4, so the state returns to Inside and the preview is hidden again.
				if (Math.Abs(e.X - pointPicked.X) > dblClickSize.Width
					|| Math.Abs(e.Y - pointPicked.Y) > dblClickSize.Height)
				{
					pickColorState = PickColorState.Inside;
					if (checkBoxPreview.Checked)
						ShowSubstitution();
				}
			}
		}
		#endregion

		#region Preview
		/// <summary>
		/// The preview is shown only when the checkbox is checked and the mouse is outside the
		/// picture or has just picked a colour.
		/// </summary>
		private void ShowSubstitution()
		{
			// Preview the replacement color
			ShowSubstitution(checkBoxPreview.Checked
				&& (pickColorState == PickColorState.Picked
					|| pickColorState == PickColorState.Outside));
		}

		private void ShowSubstitution(bool show)
		{
			// Preview the replacement color
			if (pictureBox == null)
				return;
			ImageAttributes imageAttributes = null;
			// If show is false or there is no substitution, null is assigned to the box's
			// ImageAttributes.
			if (show)
			{
				if (colorSubst != null)
					imageAttributes = colorSubst.GetImageAttributes();
			}
			pictureBox.ImageAttributes = imageAttributes;
		}
		#endregion

		#region Modified
		public event EventHandler Modified;

		private void RaiseModified()
		{
			if (Modified != null)
				Modified(this, EventArgs.Empty);
		}
		#endregion

		#region Replace Types
		/// <summary>
		/// Rebuilds the combo, keeping the previous index when it is still in range. Example: Pen
		/// at index 4 is selected, then a bitmap leaves three items, so the index falls back to 0
		/// (Auto).
		/// </summary>
		private void FillReplaceTypeCombo()
		{
			lockNotifyChange++;

			int oldSelectedIndex = comboBoxReplaceType.SelectedIndex;

			comboBoxReplaceType.Items.Clear();
			comboBoxReplaceType.Items.AddRange(new ColorReplaceTypeItem[] {
				new ColorReplaceTypeItem(ColorReplaceType.Auto),
				new ColorReplaceTypeItem(ColorReplaceType.Any),
				new ColorReplaceTypeItem(ColorReplaceType.ColorScheme),
			});

			isShowingExtendedReplaceTypes = SupportsExtendedReplaceTypes();
			if (isShowingExtendedReplaceTypes)
			{
				comboBoxReplaceType.Items.AddRange(new ColorReplaceTypeItem[] {
					new ColorReplaceTypeItem(ColorReplaceType.Brush),
					new ColorReplaceTypeItem(ColorReplaceType.Pen),
				});
			}

			if (oldSelectedIndex < 0 || oldSelectedIndex >= comboBoxReplaceType.Items.Count)
				oldSelectedIndex = 0;
			comboBoxReplaceType.SelectedIndex = oldSelectedIndex;

			// The palette follows the selection, which may have changed to or from ColorScheme.
			UpdateNewColorButton();

			lockNotifyChange--;
		}

		private void UpdateReplaceTypeCombo()
		{
			if (SupportsExtendedReplaceTypes() != isShowingExtendedReplaceTypes)
				FillReplaceTypeCombo();
		}

		private bool SupportsExtendedReplaceTypes()
		{
			return pictureBox != null
				&& pictureBox.Image is System.Drawing.Imaging.Metafile;
		}

		/// <summary>
		/// Returns Auto when nothing is selected, or when an extended type is selected but the
		/// current image is not a metafile.
		/// </summary>
		private ColorReplaceType SelectedReplaceType
		{
			get
			{
				ColorReplaceTypeItem item = comboBoxReplaceType.SelectedItem as ColorReplaceTypeItem;
				if (item != null)
				{
					if (! item.IsExtendedReplaceType || SupportsExtendedReplaceTypes())
						return item.ReplaceType;
				}
				return ColorReplaceType.Auto;
			}

			set
			{
				// A value not present in the combo (Brush or Pen on a bitmap) leaves the selection
				// unchanged.
				foreach (ColorReplaceTypeItem item in comboBoxReplaceType.Items)
				{
					if (item.ReplaceType == value)
					{
						lockNotifyChange++;
						comboBoxReplaceType.SelectedItem = item;
						lockNotifyChange--;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Reads the raw combo item; unlike SelectedReplaceType, it does not map an unsupported
		/// extended type to Auto.
		/// </summary>
		private bool IsReplaceTypeAutoSelected
		{
			get
			{
				ColorReplaceTypeItem item = comboBoxReplaceType.SelectedItem as ColorReplaceTypeItem;
				return item != null && item.ReplaceType == ColorReplaceType.Auto;
			}
		}

		/// <summary>
		/// A user selection updates the palette and retypes every selected row.
		/// </summary>
		private void comboBoxReplaceType_SelectionChangeCommitted(object sender, EventArgs e)
		{
			if (lockNotifyChange != 0)
				return;

			UpdateNewColorButton();

			// Modify the selected items in the list
			bool modified = false;
			foreach (ListViewItem item in listViewSubst.SelectedItems)
			{
				if (ModifyItemReplaceType(item))
					modified = true;
			}
			if (modified)
			{
				ShowSubstitution();
				RaiseModified();
			}
		}

		private bool ModifyItemReplaceType(ListViewItem item)
		{
			ColorReplaceType replaceType = SelectedReplaceType;
			// Auto leaves existing rows as they are; it is only used when a new replacement is
			// picked.
			if (replaceType == ColorReplaceType.Auto)
				return false;

			item.Text = ColorReplaceTypeItem.GetReplaceTypeName(replaceType);

			if (colorSubst == null)
				return false;

			int index = item.Index;
			if (index < 0 || index >= colorSubst.Count)
				return false;

			if (! colorSubst.SetReplaceType(index, replaceType))
				return false;

			// Choosing ColorScheme may move the entry's new colour, so the row's new-colour cell
			// is refreshed from the substitution.
			if (replaceType == ColorReplaceType.ColorScheme && colorSubst.AdjustNewColor(index))
			{
				Color newColor = colorSubst.GetColorMap(index).NewColor;
				item.SubItems[2].BackColor = newColor;
			}

			return true;
		}
		#endregion

		#region Substitution List
		/// <summary>
		/// Keeps the first selected index across the refill, or selects the last row. Example: row
		/// 3 of 5 selected, and compacting leaves 2 rows, so row 1 is selected. The lock suppresses
		/// SelectedIndexChanged, so buttons and editors are synced once at the end.
		/// </summary>
		private void FillSubstitutionList()
		{
			lockNotifyChange++;

			// Remember the index of the selected item
			int selectedIndex = -1;
			if (listViewSubst.SelectedIndices.Count > 0)
				selectedIndex = listViewSubst.SelectedIndices[0];

			// Remove existing items
			listViewSubst.Items.Clear();

			// Populate list
			if (colorSubst != null && ! colorSubst.IsEmpty)
			{
				for (int i = 0; i < colorSubst.Count; i++)
				{
					ColorMap colorMap = colorSubst.GetColorMap(i);
					ColorReplaceType replaceType = colorSubst.GetReplaceType(i);
					AddSubstitutionListItem(colorMap.OldColor, colorMap.NewColor, replaceType, false);
				}
			}

			// Select the last selected item, or the last item
			int count = listViewSubst.Items.Count;
			if (selectedIndex < 0 || selectedIndex >= count)
				selectedIndex = count - 1;
			if (selectedIndex >= 0)
				listViewSubst.Items[selectedIndex].Selected = true;

			lockNotifyChange--;

			UpdateButtons();
			UpdateSelItem();
		}

		private ListViewItem AddSubstitutionListItem(Color oldColor, Color newColor,
			ColorReplaceType replaceType, bool insert)
		{
			ListViewItem item = new ListViewItem(
				ColorReplaceTypeItem.GetReplaceTypeName(replaceType));
			// Needed so the per-subitem BackColor is drawn; the colour cells carry no text, only
			// the colour.
			item.UseItemStyleForSubItems = false;
			item.SubItems.Add(string.Empty).BackColor = oldColor;
			item.SubItems.Add(string.Empty).BackColor = newColor;

			// Inserted rows go to the top of the list; a refill appends rows in substitution
			// order.
			if (insert)
				return listViewSubst.Items.Insert(0, item);
			else
				return listViewSubst.Items.Add(item);
		}

		/// <summary>
		/// Add a replacement color
		/// </summary>
		/// <param name="pickedColor">The color to substitute</param>
		/// <returns>True if the color was added, false otherwise.</returns>
		private bool PickColor(Color pickedColor)
		{
			// An empty colour adds nothing and reports false.
			if (pickedColor.IsEmpty)
				return false;

			if (colorSubst == null)
				colorSubst = new ObdaRa.Coach.Utils.ColorSubstitution();

			lockNotifyChange++;

			Color newColor = colorButtonNewColor.Color;
			ColorReplaceType replaceType = SelectedReplaceType;

			// NewReplacement may adjust the new colour and the replace type through ref; the row
			// shows the adjusted values.
			colorSubst.NewReplacement(pickedColor, ref newColor, ref replaceType);

			ListViewItem item = AddSubstitutionListItem(pickedColor, newColor,
				replaceType, true);

			// Only the new row ends up selected; the lock stops the selection change from copying
			// its values back into the combo and the colour button.
			listViewSubst.SelectedItems.Clear();
			item.Selected = true;
			item.EnsureVisible();

			lockNotifyChange--;

			// The preview will show the new substitution
			pickColorState = PickColorState.Picked;

			UpdateButtons();
			ShowSubstitution();

			RaiseModified();

			return true;
		}
		#endregion

		#region Delete
		private void buttonDelete_Click(object sender, EventArgs e)
		{
			if (colorSubst == null)
				return;

			// Remember the index of the selected item
			int count = listViewSubst.SelectedItems.Count;
			if (count == 0)
				return;
			ListViewItem[] selectedItems = new ListViewItem[count];
			// Copied to an array because removing rows changes the SelectedItems collection.
			listViewSubst.SelectedItems.CopyTo(selectedItems, 0);

			// Notice the item index to keep the selection after deletion
			int selectedIndex = selectedItems[count-1].Index - (count-1);

			// Update the color substitution
			for (int i = count-1; i >= 0; i--)	// delete in reverse order
				colorSubst.DeleteReplacement(selectedItems[i].Index);

			// Remove the selected items from the list
			lockNotifyChange++;
			foreach (ListViewItem item in selectedItems)
				item.Remove();

			// Reselect the item after the last if exists, the last item otherwise
			count = listViewSubst.Items.Count;
			// Example: deleting the only selected row, index 2 of 3, leaves 2 rows, so the index
			// is clamped to 1.
			if (selectedIndex >= count)	// reduce
				selectedIndex = count-1;
			if (selectedIndex >= 0)
				listViewSubst.Items[selectedIndex].Selected = true;

			lockNotifyChange--;

			UpdateButtons();
			UpdateSelItem();

			ShowSubstitution();

			RaiseModified();
		}

		private void buttonDeleteAll_Click(object sender, EventArgs e)
		{
			DeleteAll();
		}

		/// <summary>
		/// The list is always cleared, but Modified is raised only if the substitution held
		/// entries.
		/// </summary>
		private void DeleteAll()
		{
			bool modified = false;

			// Remove all substitutions
			if (colorSubst != null && ! colorSubst.IsEmpty)
			{
				colorSubst.Clear();
				modified = true;
			}

			// Remove all items from the list
			lockNotifyChange++;
			listViewSubst.Items.Clear();
			lockNotifyChange--;

			UpdateButtons();
			ShowSubstitution();

			if (modified)
				RaiseModified();
		}
		#endregion

		#region Selication Changed
		private void listViewSubst_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Only user-driven selection changes update the buttons and editors; code-driven
			// changes run under the lock.
			if (lockNotifyChange == 0)
			{
				UpdateButtons();
				UpdateSelItem();
			}
		}

		private void UpdateButtons()
		{
			buttonDelete.Enabled = listViewSubst.SelectedItems.Count > 0;
			buttonDeleteAll.Enabled = listViewSubst.Items.Count > 0;
			// Compacting only makes sense with at least two rows.
			buttonCompact.Enabled = listViewSubst.Items.Count > 1;
		}

		private void UpdateNewColorButton()
		{
			lockNotifyChange++;
			// The ColorScheme type uses the Basic6 palette and snaps the current colour to the
			// nearest one it offers. The lock keeps that snap from recolouring the selected rows
			// or saving the setting.
			if (SelectedReplaceType == ColorReplaceType.ColorScheme)
			{
				if (colorButtonNewColor.ColorPalette != ObdaRa.Coach.Controls.ColorButton.ColorScheme.Basic6)
				{
					colorButtonNewColor.ColorPalette = ObdaRa.Coach.Controls.ColorButton.ColorScheme.Basic6;
					colorButtonNewColor.SelectNearestAvailableColor();
				}
			}
			else
			{
				colorButtonNewColor.ColorPalette = ObdaRa.Coach.Controls.ColorButton.ColorScheme.Normal;
			}
			lockNotifyChange--;
		}

		private void UpdateSelItem()
		{
			if (colorSubst == null)
				return;

			int count = listViewSubst.SelectedIndices.Count;
			if (count == 0)
				return;

			// With several rows selected, the last one supplies the values shown in the editors.
			int index = listViewSubst.SelectedIndices[count-1];
			if (index >= colorSubst.Count)
				return;

			lockNotifyChange++;
			// When the combo is on Auto, it stays on Auto instead of showing the row's stored
			// type.
			if (! IsReplaceTypeAutoSelected)
				SelectedReplaceType = colorSubst.GetReplaceType(index);
			colorButtonNewColor.Color = colorSubst.GetColorMap(index).NewColor;
			UpdateNewColorButton();
			lockNotifyChange--;
		}
		#endregion

		#region Show preview
		private void checkBoxPreview_CheckedChanged(object sender, EventArgs e)
		{
			if (lockNotifyChange == 0)
			{
				// The preview choice is saved in settings, so it survives to the next
				// construction.
				CoachOpt.Settings.PreviewSymbolReplaceColors = checkBoxPreview.Checked;
				ShowSubstitution();
			}
		}
		#endregion

		#region New Color
		private void colorButtonNewColor_Changed(object sender, EventArgs e)
		{
			if (lockNotifyChange != 0)
				return;

			ColorConverter converter = new ColorConverter();
			// The colour is saved as a string, in the same form InitColor parses back.
			CoachOpt.Settings.SymbolSubstNewColor = converter.ConvertToString(colorButtonNewColor.Color);

			// Modify the selected items in the list
			bool modified = false;
			foreach (ListViewItem item in listViewSubst.SelectedItems)
			{
				if (ModifyItemNewColor(item))
					modified = true;
			}
			if (modified)
			{
				ShowSubstitution();
				RaiseModified();
			}
		}

		private bool ModifyItemNewColor(ListViewItem item)
		{
			if (colorSubst == null)
				return false;

			int index = item.Index;
			if (index < 0 || index >= colorSubst.Count)
				return false;

			Color newColor = colorButtonNewColor.Color;
			// SetNewColor may adjust the colour through ref; the cell always shows the resulting
			// colour, even when nothing changed.
			bool modified = colorSubst.SetNewColor(index, ref newColor);

			item.SubItems[2].BackColor = newColor;

			return modified;
		}
		#endregion

		#region Compact
		private void buttonCompact_Click(object sender, EventArgs e)
		{
			if (colorSubst == null)
				return;

			// A false result means nothing was merged, so the list is left untouched and Modified
			// is not raised.
			if (! colorSubst.CompactInPlace())
				return;

			// Refill the list
			FillSubstitutionList();

			// Notify the data need to be saved
			RaiseModified();
		}
		#endregion

		#region Combo Box Item
		/// <summary>
		/// Wrapper for colorReplaceType.  Workaround for the ComboBox not storing the text in the object.
		/// </summary>
		private class ColorReplaceTypeItem
		{
			/// <summary>
			/// Maps a type to a localized resource string; a value without a case falls back to the
			/// enum name.
			/// </summary>
			public static string GetReplaceTypeName(ColorReplaceType replaceType)
			{
				string resName;
				switch (replaceType)
				{
				case ColorReplaceType.Auto:
					resName = "UI_ColorSubstitution_ReplaceAuto"; break;
				case ColorReplaceType.Any:
					resName = "UI_ColorSubstitution_ReplaceAll"; break;
				case ColorReplaceType.ColorScheme:
					resName = "UI_ColorSubstitution_ReplaceColorScheme"; break;
				case ColorReplaceType.Brush:
					resName = "UI_ColorSubstitution_ReplaceBrush"; break;
				case ColorReplaceType.Pen:
					resName = "UI_ColorSubstitution_ReplacePen"; break;
				default:
					return replaceType.ToString();
				}
				return ResMgr.GetString(resName);
			}

			private ColorReplaceType replaceType;
			private string itemText;

			public ColorReplaceTypeItem(ColorReplaceType replaceType)
			{
				this.replaceType = replaceType;
				// The text is computed once, so ToString, which the combo displays, needs no
				// lookup.
				this.itemText = GetReplaceTypeName(replaceType);
			}

			public override string ToString()
			{
				return itemText;
			}

			public ColorReplaceType ReplaceType
			{
				get { return replaceType; }
			}

			/// <summary>
			/// Brush and Pen are offered only for metafile images.
			/// </summary>
			public bool IsExtendedReplaceType
			{
				get
				{
					return replaceType == ColorReplaceType.Brush
						|| replaceType == ColorReplaceType.Pen;
				}
			}
		}
		#endregion
	}
}
