/*
 * Lets the user pick a whole-degree angle with a numeric field, four fixed-angle buttons or by
 * dragging on a round dial, and keeps all three in step. The numeric field holds the only stored
 * value. SetAngle writes to it under lockUpdateValue so that the field's own change handler stays
 * quiet, and then repaints the dial. AngleChanged is raised for buttons, dragging and typed edits,
 * but not when Angle is set from code. Angles run counterclockwise with 0 at the top, and
 * ConvertAngle maps them to and from screen angles.
 */
namespace ObdaRa.Coach.Controls
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Auswahl von Winkelwerten
	/// </summary>
	public class AngleChooserControl
		: UserControl
	{
		enum Orientation
		{
			ClockWise = 1,
			CounterClockWise = -1,
		}

		/// <summary>
		/// Offset between the control's angles (0 at the top) and screen angles (0 at the right);
		/// it is also the value of the 90-degree button.
		/// </summary>
		const int baseAngle = 90;
		const Orientation orientation = Orientation.CounterClockWise;

		Container components;
		Button buttonAngle0;
		Button buttonAngle90;
		Button buttonAngle180;
		Button buttonAngle270;
		Panel panelRotate;
		Panel panelGroupRotation;
		Panel panelGroupNumeric;
		Label labelAngle;
		NumericUpDown numericUpDownAngle;
		Label labelAngleDeg;
		/// <summary>
		/// True from mouse down to mouse up on the dial, so mouse moves change the angle only while
		/// dragging.
		/// </summary>
		bool tracking;
		/// <summary>
		/// Nonzero while LayoutRotationPanel moves the group panel, so the Layout events this
		/// raises start no further layout.
		/// </summary>
		int lockLayoutWidth;
		/// <summary>
		/// Nonzero while code writes the numeric field or handles its change; the change handler
		/// ignores events then.
		/// </summary>
		int lockUpdateValue;
		/// <summary>
		/// Angle last reported from typing, taken on focus; an edit raises AngleChanged only when
		/// it differs from this value.
		/// </summary>
		int oldEditAngle;

		/// <summary>
		/// Constructor
		/// </summary>
		public AngleChooserControl()
		{
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AngleChooserControl));
			this.panelGroupRotation = new System.Windows.Forms.Panel();
			this.panelRotate = new System.Windows.Forms.Panel();
			this.buttonAngle0 = new System.Windows.Forms.Button();
			this.buttonAngle90 = new System.Windows.Forms.Button();
			this.buttonAngle180 = new System.Windows.Forms.Button();
			this.buttonAngle270 = new System.Windows.Forms.Button();
			this.panelGroupNumeric = new System.Windows.Forms.Panel();
			this.labelAngleDeg = new System.Windows.Forms.Label();
			this.numericUpDownAngle = new System.Windows.Forms.NumericUpDown();
			this.labelAngle = new System.Windows.Forms.Label();
			this.panelGroupRotation.SuspendLayout();
			this.panelGroupNumeric.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAngle)).BeginInit();
			this.SuspendLayout();
			// 
			// panelGroupRotation
			// 
			this.panelGroupRotation.AccessibleDescription = resources.GetString("panelGroupRotation.AccessibleDescription");
			this.panelGroupRotation.AccessibleName = resources.GetString("panelGroupRotation.AccessibleName");
			this.panelGroupRotation.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("panelGroupRotation.Anchor")));
			this.panelGroupRotation.AutoScroll = ((bool)(resources.GetObject("panelGroupRotation.AutoScroll")));
			this.panelGroupRotation.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("panelGroupRotation.AutoScrollMargin")));
			this.panelGroupRotation.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("panelGroupRotation.AutoScrollMinSize")));
			this.panelGroupRotation.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelGroupRotation.BackgroundImage")));
			this.panelGroupRotation.Controls.Add(this.panelRotate);
			this.panelGroupRotation.Controls.Add(this.buttonAngle0);
			this.panelGroupRotation.Controls.Add(this.buttonAngle90);
			this.panelGroupRotation.Controls.Add(this.buttonAngle180);
			this.panelGroupRotation.Controls.Add(this.buttonAngle270);
			this.panelGroupRotation.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("panelGroupRotation.Dock")));
			this.panelGroupRotation.Enabled = ((bool)(resources.GetObject("panelGroupRotation.Enabled")));
			this.panelGroupRotation.Font = ((System.Drawing.Font)(resources.GetObject("panelGroupRotation.Font")));
			this.panelGroupRotation.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("panelGroupRotation.ImeMode")));
			this.panelGroupRotation.Location = ((System.Drawing.Point)(resources.GetObject("panelGroupRotation.Location")));
			this.panelGroupRotation.Name = "panelGroupRotation";
			this.panelGroupRotation.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("panelGroupRotation.RightToLeft")));
			this.panelGroupRotation.Size = ((System.Drawing.Size)(resources.GetObject("panelGroupRotation.Size")));
			this.panelGroupRotation.TabIndex = ((int)(resources.GetObject("panelGroupRotation.TabIndex")));
			this.panelGroupRotation.Text = resources.GetString("panelGroupRotation.Text");
			this.panelGroupRotation.Visible = ((bool)(resources.GetObject("panelGroupRotation.Visible")));
			this.panelGroupRotation.Layout += new System.Windows.Forms.LayoutEventHandler(this.panelGroupRotation_Layout);
			// 
			// panelRotate
			// 
			this.panelRotate.AccessibleDescription = resources.GetString("panelRotate.AccessibleDescription");
			this.panelRotate.AccessibleName = resources.GetString("panelRotate.AccessibleName");
			this.panelRotate.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("panelRotate.Anchor")));
			this.panelRotate.AutoScroll = ((bool)(resources.GetObject("panelRotate.AutoScroll")));
			this.panelRotate.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("panelRotate.AutoScrollMargin")));
			this.panelRotate.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("panelRotate.AutoScrollMinSize")));
			this.panelRotate.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelRotate.BackgroundImage")));
			this.panelRotate.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("panelRotate.Dock")));
			this.panelRotate.Enabled = ((bool)(resources.GetObject("panelRotate.Enabled")));
			this.panelRotate.Font = ((System.Drawing.Font)(resources.GetObject("panelRotate.Font")));
			this.panelRotate.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("panelRotate.ImeMode")));
			this.panelRotate.Location = ((System.Drawing.Point)(resources.GetObject("panelRotate.Location")));
			this.panelRotate.Name = "panelRotate";
			this.panelRotate.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("panelRotate.RightToLeft")));
			this.panelRotate.Size = ((System.Drawing.Size)(resources.GetObject("panelRotate.Size")));
			this.panelRotate.TabIndex = ((int)(resources.GetObject("panelRotate.TabIndex")));
			this.panelRotate.Text = resources.GetString("panelRotate.Text");
			this.panelRotate.Visible = ((bool)(resources.GetObject("panelRotate.Visible")));
			this.panelRotate.Resize += new System.EventHandler(this.panelRotate_Resize);
			this.panelRotate.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panelRotate_MouseUp);
			this.panelRotate.Paint += new System.Windows.Forms.PaintEventHandler(this.panelRotate_Paint);
			this.panelRotate.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelRotate_MouseMove);
			this.panelRotate.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelRotate_MouseDown);
			// 
			// buttonAngle0
			// 
			this.buttonAngle0.AccessibleDescription = resources.GetString("buttonAngle0.AccessibleDescription");
			this.buttonAngle0.AccessibleName = resources.GetString("buttonAngle0.AccessibleName");
			this.buttonAngle0.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonAngle0.Anchor")));
			this.buttonAngle0.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonAngle0.BackgroundImage")));
			this.buttonAngle0.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonAngle0.Dock")));
			this.buttonAngle0.Enabled = ((bool)(resources.GetObject("buttonAngle0.Enabled")));
			this.buttonAngle0.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonAngle0.FlatStyle")));
			this.buttonAngle0.Font = ((System.Drawing.Font)(resources.GetObject("buttonAngle0.Font")));
			this.buttonAngle0.Image = ((System.Drawing.Image)(resources.GetObject("buttonAngle0.Image")));
			this.buttonAngle0.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonAngle0.ImageAlign")));
			this.buttonAngle0.ImageIndex = ((int)(resources.GetObject("buttonAngle0.ImageIndex")));
			this.buttonAngle0.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonAngle0.ImeMode")));
			this.buttonAngle0.Location = ((System.Drawing.Point)(resources.GetObject("buttonAngle0.Location")));
			this.buttonAngle0.Name = "buttonAngle0";
			this.buttonAngle0.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonAngle0.RightToLeft")));
			this.buttonAngle0.Size = ((System.Drawing.Size)(resources.GetObject("buttonAngle0.Size")));
			this.buttonAngle0.TabIndex = ((int)(resources.GetObject("buttonAngle0.TabIndex")));
			this.buttonAngle0.Text = resources.GetString("buttonAngle0.Text");
			this.buttonAngle0.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonAngle0.TextAlign")));
			this.buttonAngle0.Visible = ((bool)(resources.GetObject("buttonAngle0.Visible")));
			this.buttonAngle0.Click += new System.EventHandler(this.buttonAngle0_Click);
			// 
			// buttonAngle90
			// 
			this.buttonAngle90.AccessibleDescription = resources.GetString("buttonAngle90.AccessibleDescription");
			this.buttonAngle90.AccessibleName = resources.GetString("buttonAngle90.AccessibleName");
			this.buttonAngle90.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonAngle90.Anchor")));
			this.buttonAngle90.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonAngle90.BackgroundImage")));
			this.buttonAngle90.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonAngle90.Dock")));
			this.buttonAngle90.Enabled = ((bool)(resources.GetObject("buttonAngle90.Enabled")));
			this.buttonAngle90.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonAngle90.FlatStyle")));
			this.buttonAngle90.Font = ((System.Drawing.Font)(resources.GetObject("buttonAngle90.Font")));
			this.buttonAngle90.Image = ((System.Drawing.Image)(resources.GetObject("buttonAngle90.Image")));
			this.buttonAngle90.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonAngle90.ImageAlign")));
			this.buttonAngle90.ImageIndex = ((int)(resources.GetObject("buttonAngle90.ImageIndex")));
			this.buttonAngle90.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonAngle90.ImeMode")));
			this.buttonAngle90.Location = ((System.Drawing.Point)(resources.GetObject("buttonAngle90.Location")));
			this.buttonAngle90.Name = "buttonAngle90";
			this.buttonAngle90.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonAngle90.RightToLeft")));
			this.buttonAngle90.Size = ((System.Drawing.Size)(resources.GetObject("buttonAngle90.Size")));
			this.buttonAngle90.TabIndex = ((int)(resources.GetObject("buttonAngle90.TabIndex")));
			this.buttonAngle90.Text = resources.GetString("buttonAngle90.Text");
			this.buttonAngle90.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonAngle90.TextAlign")));
			this.buttonAngle90.Visible = ((bool)(resources.GetObject("buttonAngle90.Visible")));
			this.buttonAngle90.Click += new System.EventHandler(this.buttonAngle90_Click);
			// 
			// buttonAngle180
			// 
			this.buttonAngle180.AccessibleDescription = resources.GetString("buttonAngle180.AccessibleDescription");
			this.buttonAngle180.AccessibleName = resources.GetString("buttonAngle180.AccessibleName");
			this.buttonAngle180.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonAngle180.Anchor")));
			this.buttonAngle180.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonAngle180.BackgroundImage")));
			this.buttonAngle180.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonAngle180.Dock")));
			this.buttonAngle180.Enabled = ((bool)(resources.GetObject("buttonAngle180.Enabled")));
			this.buttonAngle180.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonAngle180.FlatStyle")));
			this.buttonAngle180.Font = ((System.Drawing.Font)(resources.GetObject("buttonAngle180.Font")));
			this.buttonAngle180.Image = ((System.Drawing.Image)(resources.GetObject("buttonAngle180.Image")));
			this.buttonAngle180.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonAngle180.ImageAlign")));
			this.buttonAngle180.ImageIndex = ((int)(resources.GetObject("buttonAngle180.ImageIndex")));
			this.buttonAngle180.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonAngle180.ImeMode")));
			this.buttonAngle180.Location = ((System.Drawing.Point)(resources.GetObject("buttonAngle180.Location")));
			this.buttonAngle180.Name = "buttonAngle180";
			this.buttonAngle180.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonAngle180.RightToLeft")));
			this.buttonAngle180.Size = ((System.Drawing.Size)(resources.GetObject("buttonAngle180.Size")));
			this.buttonAngle180.TabIndex = ((int)(resources.GetObject("buttonAngle180.TabIndex")));
			this.buttonAngle180.Text = resources.GetString("buttonAngle180.Text");
			this.buttonAngle180.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonAngle180.TextAlign")));
			this.buttonAngle180.Visible = ((bool)(resources.GetObject("buttonAngle180.Visible")));
			this.buttonAngle180.Click += new System.EventHandler(this.buttonAngle180_Click);
			// 
			// buttonAngle270
			// 
			this.buttonAngle270.AccessibleDescription = resources.GetString("buttonAngle270.AccessibleDescription");
			this.buttonAngle270.AccessibleName = resources.GetString("buttonAngle270.AccessibleName");
			this.buttonAngle270.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonAngle270.Anchor")));
			this.buttonAngle270.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonAngle270.BackgroundImage")));
			this.buttonAngle270.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonAngle270.Dock")));
			this.buttonAngle270.Enabled = ((bool)(resources.GetObject("buttonAngle270.Enabled")));
			this.buttonAngle270.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonAngle270.FlatStyle")));
			this.buttonAngle270.Font = ((System.Drawing.Font)(resources.GetObject("buttonAngle270.Font")));
			this.buttonAngle270.Image = ((System.Drawing.Image)(resources.GetObject("buttonAngle270.Image")));
			this.buttonAngle270.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonAngle270.ImageAlign")));
			this.buttonAngle270.ImageIndex = ((int)(resources.GetObject("buttonAngle270.ImageIndex")));
			this.buttonAngle270.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonAngle270.ImeMode")));
			this.buttonAngle270.Location = ((System.Drawing.Point)(resources.GetObject("buttonAngle270.Location")));
			this.buttonAngle270.Name = "buttonAngle270";
			this.buttonAngle270.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonAngle270.RightToLeft")));
			this.buttonAngle270.Size = ((System.Drawing.Size)(resources.GetObject("buttonAngle270.Size")));
			this.buttonAngle270.TabIndex = ((int)(resources.GetObject("buttonAngle270.TabIndex")));
			this.buttonAngle270.Text = resources.GetString("buttonAngle270.Text");
			this.buttonAngle270.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonAngle270.TextAlign")));
			this.buttonAngle270.Visible = ((bool)(resources.GetObject("buttonAngle270.Visible")));
			this.buttonAngle270.Click += new System.EventHandler(this.buttonAngle270_Click);
			// 
			// panelGroupNumeric
			// 
			this.panelGroupNumeric.AccessibleDescription = resources.GetString("panelGroupNumeric.AccessibleDescription");
			this.panelGroupNumeric.AccessibleName = resources.GetString("panelGroupNumeric.AccessibleName");
			this.panelGroupNumeric.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("panelGroupNumeric.Anchor")));
			this.panelGroupNumeric.AutoScroll = ((bool)(resources.GetObject("panelGroupNumeric.AutoScroll")));
			this.panelGroupNumeric.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("panelGroupNumeric.AutoScrollMargin")));
			this.panelGroupNumeric.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("panelGroupNumeric.AutoScrollMinSize")));
			this.panelGroupNumeric.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelGroupNumeric.BackgroundImage")));
			this.panelGroupNumeric.Controls.Add(this.labelAngleDeg);
			this.panelGroupNumeric.Controls.Add(this.numericUpDownAngle);
			this.panelGroupNumeric.Controls.Add(this.labelAngle);
			this.panelGroupNumeric.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("panelGroupNumeric.Dock")));
			this.panelGroupNumeric.Enabled = ((bool)(resources.GetObject("panelGroupNumeric.Enabled")));
			this.panelGroupNumeric.Font = ((System.Drawing.Font)(resources.GetObject("panelGroupNumeric.Font")));
			this.panelGroupNumeric.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("panelGroupNumeric.ImeMode")));
			this.panelGroupNumeric.Location = ((System.Drawing.Point)(resources.GetObject("panelGroupNumeric.Location")));
			this.panelGroupNumeric.Name = "panelGroupNumeric";
			this.panelGroupNumeric.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("panelGroupNumeric.RightToLeft")));
			this.panelGroupNumeric.Size = ((System.Drawing.Size)(resources.GetObject("panelGroupNumeric.Size")));
			this.panelGroupNumeric.TabIndex = ((int)(resources.GetObject("panelGroupNumeric.TabIndex")));
			this.panelGroupNumeric.Text = resources.GetString("panelGroupNumeric.Text");
			this.panelGroupNumeric.Visible = ((bool)(resources.GetObject("panelGroupNumeric.Visible")));
			// 
			// labelAngleDeg
			// 
			this.labelAngleDeg.AccessibleDescription = resources.GetString("labelAngleDeg.AccessibleDescription");
			this.labelAngleDeg.AccessibleName = resources.GetString("labelAngleDeg.AccessibleName");
			this.labelAngleDeg.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelAngleDeg.Anchor")));
			this.labelAngleDeg.AutoSize = ((bool)(resources.GetObject("labelAngleDeg.AutoSize")));
			this.labelAngleDeg.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelAngleDeg.Dock")));
			this.labelAngleDeg.Enabled = ((bool)(resources.GetObject("labelAngleDeg.Enabled")));
			this.labelAngleDeg.Font = ((System.Drawing.Font)(resources.GetObject("labelAngleDeg.Font")));
			this.labelAngleDeg.Image = ((System.Drawing.Image)(resources.GetObject("labelAngleDeg.Image")));
			this.labelAngleDeg.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelAngleDeg.ImageAlign")));
			this.labelAngleDeg.ImageIndex = ((int)(resources.GetObject("labelAngleDeg.ImageIndex")));
			this.labelAngleDeg.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelAngleDeg.ImeMode")));
			this.labelAngleDeg.Location = ((System.Drawing.Point)(resources.GetObject("labelAngleDeg.Location")));
			this.labelAngleDeg.Name = "labelAngleDeg";
			this.labelAngleDeg.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelAngleDeg.RightToLeft")));
			this.labelAngleDeg.Size = ((System.Drawing.Size)(resources.GetObject("labelAngleDeg.Size")));
			this.labelAngleDeg.TabIndex = ((int)(resources.GetObject("labelAngleDeg.TabIndex")));
			this.labelAngleDeg.Text = resources.GetString("labelAngleDeg.Text");
			this.labelAngleDeg.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelAngleDeg.TextAlign")));
			this.labelAngleDeg.Visible = ((bool)(resources.GetObject("labelAngleDeg.Visible")));
			// 
			// numericUpDownAngle
			// 
			this.numericUpDownAngle.AccessibleDescription = resources.GetString("numericUpDownAngle.AccessibleDescription");
			this.numericUpDownAngle.AccessibleName = resources.GetString("numericUpDownAngle.AccessibleName");
			this.numericUpDownAngle.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("numericUpDownAngle.Anchor")));
			this.numericUpDownAngle.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("numericUpDownAngle.Dock")));
			this.numericUpDownAngle.Enabled = ((bool)(resources.GetObject("numericUpDownAngle.Enabled")));
			this.numericUpDownAngle.Font = ((System.Drawing.Font)(resources.GetObject("numericUpDownAngle.Font")));
			this.numericUpDownAngle.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("numericUpDownAngle.ImeMode")));
			this.numericUpDownAngle.Location = ((System.Drawing.Point)(resources.GetObject("numericUpDownAngle.Location")));
			this.numericUpDownAngle.Maximum = new System.Decimal(new int[] {
																			   360,
																			   0,
																			   0,
																			   0});
			this.numericUpDownAngle.Name = "numericUpDownAngle";
			this.numericUpDownAngle.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("numericUpDownAngle.RightToLeft")));
			this.numericUpDownAngle.Size = ((System.Drawing.Size)(resources.GetObject("numericUpDownAngle.Size")));
			this.numericUpDownAngle.TabIndex = ((int)(resources.GetObject("numericUpDownAngle.TabIndex")));
			this.numericUpDownAngle.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("numericUpDownAngle.TextAlign")));
			this.numericUpDownAngle.ThousandsSeparator = ((bool)(resources.GetObject("numericUpDownAngle.ThousandsSeparator")));
			this.numericUpDownAngle.UpDownAlign = ((System.Windows.Forms.LeftRightAlignment)(resources.GetObject("numericUpDownAngle.UpDownAlign")));
			this.numericUpDownAngle.Visible = ((bool)(resources.GetObject("numericUpDownAngle.Visible")));
			this.numericUpDownAngle.Enter += new System.EventHandler(this.numericUpDownAngle_Enter);
			this.numericUpDownAngle.Validated += new System.EventHandler(this.numericUpDownAngle_ValueChanged);
			this.numericUpDownAngle.ValueChanged += new System.EventHandler(this.numericUpDownAngle_ValueChanged);
			// 
			// labelAngle
			// 
			this.labelAngle.AccessibleDescription = resources.GetString("labelAngle.AccessibleDescription");
			this.labelAngle.AccessibleName = resources.GetString("labelAngle.AccessibleName");
			this.labelAngle.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelAngle.Anchor")));
			this.labelAngle.AutoSize = ((bool)(resources.GetObject("labelAngle.AutoSize")));
			this.labelAngle.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelAngle.Dock")));
			this.labelAngle.Enabled = ((bool)(resources.GetObject("labelAngle.Enabled")));
			this.labelAngle.Font = ((System.Drawing.Font)(resources.GetObject("labelAngle.Font")));
			this.labelAngle.Image = ((System.Drawing.Image)(resources.GetObject("labelAngle.Image")));
			this.labelAngle.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelAngle.ImageAlign")));
			this.labelAngle.ImageIndex = ((int)(resources.GetObject("labelAngle.ImageIndex")));
			this.labelAngle.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelAngle.ImeMode")));
			this.labelAngle.Location = ((System.Drawing.Point)(resources.GetObject("labelAngle.Location")));
			this.labelAngle.Name = "labelAngle";
			this.labelAngle.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelAngle.RightToLeft")));
			this.labelAngle.Size = ((System.Drawing.Size)(resources.GetObject("labelAngle.Size")));
			this.labelAngle.TabIndex = ((int)(resources.GetObject("labelAngle.TabIndex")));
			this.labelAngle.Text = resources.GetString("labelAngle.Text");
			this.labelAngle.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelAngle.TextAlign")));
			this.labelAngle.Visible = ((bool)(resources.GetObject("labelAngle.Visible")));
			// 
			// AngleChooserControl
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.panelGroupNumeric);
			this.Controls.Add(this.panelGroupRotation);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "AngleChooserControl";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.panelGroupRotation.ResumeLayout(false);
			this.panelGroupNumeric.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAngle)).EndInit();
			this.ResumeLayout(false);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Winkel in Grad - 0..359
		/// </summary>
		[DefaultValue(0), Description("Winkel in Grad (0..359)")]
		public int Angle
		{
			get
			{
				// The field allows 360, which reads back here as 0.
				return this.NormalizeAngle((int)this.numericUpDownAngle.Value);
			}
			set
			{
				this.SetAngle(value, false);
			}
		}

		void SetAngle(int angle, bool notify)
		{
			int a = this.NormalizeAngle(angle);
			// Setting the current angle again causes no repaint and no event.
			if (this.Angle != a)
			{
				++this.lockUpdateValue;
				this.numericUpDownAngle.Value = a;
				this.oldEditAngle = a;
				--this.lockUpdateValue;
				this.panelRotate.Refresh();
				if (notify)
				{
					this.OnAngleChanged(EventArgs.Empty);
				}
			}
		}

		int NormalizeAngle(int angle)
		{
			// In C# the result keeps the sign of the left operand, so -90 % 360 is -90, which
			// becomes 270; 725 gives 5.
			int result = angle % 360;
			if (result < 0)
			{
				result += 360;
			}
			return result;
		}

		int ConvertAngle(int angle)
		{
			// Screen angle 180 (left) gives -(90+180) = -270, which normalizes to 90. Applying the
			// map twice returns the input, so dragging and painting share it.
			return this.NormalizeAngle(-1 * (baseAngle + angle));
		}

		/// <summary>
		/// Dieses Ereignis tritt ein, wenn sich der Winkel ändert
		/// </summary>
		public event EventHandler AngleChanged;

		/// <summary>
		/// Behandelt das Ereignis "AngleChanged"
		/// </summary>
		/// <param name="e">Eventargs</param>
		protected virtual void OnAngleChanged(EventArgs e)
		{
			if (this.AngleChanged != null)
			{
				this.AngleChanged(this, e);
			}
		}

		private void numericUpDownAngle_Enter(object sender, EventArgs e)
		{
			try
			{
				this.oldEditAngle = this.Angle;
			}
			catch
			{
			}
		}

		private void numericUpDownAngle_ValueChanged(object sender, EventArgs e)
		{
			if (this.lockUpdateValue == 0)
			{
				++this.lockUpdateValue;
				try
				{
					int newEditAngle = this.Angle;
					if (newEditAngle != this.oldEditAngle)
					{
						this.panelRotate.Refresh();
						this.OnAngleChanged(EventArgs.Empty);
						this.oldEditAngle = newEditAngle;
					}
				}
				finally
				{
					--this.lockUpdateValue;
				}
			}
		}

		private void buttonAngle0_Click(object sender, EventArgs e)
		{
			this.SetAngle(0, true);
		}

		private void buttonAngle90_Click(object sender, EventArgs e)
		{
			this.SetAngle(baseAngle, true);
		}

		private void buttonAngle180_Click(object sender, EventArgs e)
		{
			this.SetAngle(180, true);
		}

		private void buttonAngle270_Click(object sender, EventArgs e)
		{
			this.SetAngle(270, true);
		}

		private void panelRotate_MouseDown(object sender, MouseEventArgs e)
		{
			this.tracking = true;
			this.HandleMouse(e.X, e.Y);
		}

		private void panelRotate_MouseUp(object sender, MouseEventArgs e)
		{
			this.tracking = false;
		}

		private void panelRotate_MouseMove(object sender, MouseEventArgs e)
		{
			if (this.tracking)
			{
				this.HandleMouse(e.X, e.Y);
			}
		}

		private void HandleMouse(int x, int y)
		{
			Size clientSize = this.panelRotate.ClientSize;
			Point center = new Point(clientSize.Width / 2, clientSize.Height / 2);
			Size delta = new Size(x - center.X, y - center.Y);
			// A click exactly on the centre has no direction and leaves the angle unchanged.
			if (!delta.IsEmpty)
			{
				// Screen y grows downward, so this angle runs clockwise from the right; a point
				// straight above the centre gives -90, which ConvertAngle turns into 0.
				double newAngle = Math.Atan2(delta.Height, delta.Width);
				int newAngleDegree = (int)Math.Round(newAngle * (360 / ( 2 * Math.PI)));
				newAngleDegree = this.ConvertAngle(newAngleDegree);
				try
				{
					this.SetAngle(newAngleDegree, true);
				}
				catch
				{
				}
			}
		}

		private void panelRotate_Paint(object sender, PaintEventArgs e)
		{
			Rectangle clientRectangle = this.panelRotate.ClientRectangle;
			// Keeps the right and bottom outline inside the panel.
			clientRectangle.Width -= 1;
			clientRectangle.Height -= 1;
			int angle = this.ConvertAngle(this.Angle);
			e.Graphics.FillEllipse(SystemBrushes.Control, clientRectangle);
			// A full sweep draws the circle plus one radius at the start angle, which marks the
			// chosen direction.
			e.Graphics.DrawPie(Pens.Black, clientRectangle, angle, 360);
			e.Graphics.DrawEllipse(Pens.Black, clientRectangle);
		}

		private void panelGroupRotation_Layout(object sender, LayoutEventArgs e)
		{
			if (this.lockLayoutWidth == 0)
			{
				if (e.AffectedControl == null || e.AffectedControl == this.panelGroupRotation)
				{
					if (e.AffectedProperty == null || e.AffectedProperty == "Bounds")
					{
						LayoutRotationPanel();
					}
				}
			}
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			this.LayoutRotationPanel();
		}

		private void LayoutRotationPanel()
		{
			int desiredPanelGroupRotationWidth = this.GetDesiredPanelGroupRotationWidth();
			if (desiredPanelGroupRotationWidth != this.panelGroupRotation.Width)
			{
				this.lockLayoutWidth++;
				// Right-aligns the group: with a control 300 wide and a desired width of 140, Left
				// becomes 160.
				this.panelGroupRotation.Left = this.Width - desiredPanelGroupRotationWidth;
				this.panelGroupRotation.Width = desiredPanelGroupRotationWidth;
				this.lockLayoutWidth--;
			}
		}

		int GetDesiredPanelGroupRotationWidth()
		{
			// Dial height 80 plus two buttons 30 wide asks for 140; this is capped at the room
			// beside the numeric group.
			int desiredWidth = this.panelRotate.Height + this.buttonAngle90.Width + this.buttonAngle270.Width;
			int maxWidth = this.Width - this.panelGroupNumeric.Width;
			return desiredWidth <= maxWidth ? desiredWidth : maxWidth;
		}

		private void panelRotate_Resize(object sender, EventArgs e)
		{
			// Painting scales to the client rectangle, so the whole dial must be redrawn.
			this.panelRotate.Invalidate();
		}
	}
}
