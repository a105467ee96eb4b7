  /*
   * Lets the user pick a line color, a fill color, a fill transparency and a line width, and
   * previews them as a filled, outlined rectangle. The buttons, the combo box and the slider each
   * update one protected field and invalidate the preview. The preview's Paint handler then
   * redraws from those fields. Callers read and write the result through Foreground, Background
   * and ObjWidth, where Background carries the slider value as the fill's alpha.
   */
  using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObdaRa.Coach.Frame
{
	/// <summary>
	/// Summary description for FormColorChoose.
	/// </summary>
	public class FormColorChoose : Form
	{
    protected Color m_drawColor = Color.Black;
    protected Color m_fillColor = Color.Transparent;
    /// <summary>
    /// Alpha of the fill, from 0 to 255 to match the slider range. The constructor writes this 128
    /// into the slider, replacing the designer's 127.
    /// </summary>
    protected int m_transCol = 128;
    protected int m_width = 1;
    private ColorDialog m_colDlg;

    private System.Windows.Forms.Button buttonDrawColor;
    private System.Windows.Forms.Button buttonFillColor;
    private System.Windows.Forms.GroupBox groupBoxPreview;
    private System.Windows.Forms.Label labelWidth;
    private System.Windows.Forms.ComboBox comboBoxWidth;
    private System.Windows.Forms.PictureBox pictureBoxPreview;
    private System.Windows.Forms.Button buttonPl;
    private System.Windows.Forms.Button buttonCancel;
    private System.Windows.Forms.TrackBar trackBar1;
    private System.Windows.Forms.Label label1;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;
		public FormColorChoose()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

      // Index 0 stands for width 1. Setting it raises SelectedIndexChanged, which writes m_width
      // back from the index.
      comboBoxWidth.SelectedIndex=m_width-1;
      trackBar1.Value =m_transCol;
    }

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

		private void InitializeComponent()
		{
      this.buttonDrawColor = new System.Windows.Forms.Button();
      this.buttonFillColor = new System.Windows.Forms.Button();
      this.groupBoxPreview = new System.Windows.Forms.GroupBox();
      this.pictureBoxPreview = new System.Windows.Forms.PictureBox();
      this.buttonPl = new System.Windows.Forms.Button();
      this.labelWidth = new System.Windows.Forms.Label();
      this.comboBoxWidth = new System.Windows.Forms.ComboBox();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.trackBar1 = new System.Windows.Forms.TrackBar();
      this.label1 = new System.Windows.Forms.Label();
      this.groupBoxPreview.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
      this.SuspendLayout();
      // 
      // buttonDrawColor
      // 
      this.buttonDrawColor.Location = new System.Drawing.Point(8, 8);
      this.buttonDrawColor.Name = "buttonDrawColor";
      this.buttonDrawColor.Size = new System.Drawing.Size(100, 20);
      this.buttonDrawColor.TabIndex = 0;
      this.buttonDrawColor.Text = "Draw Color";
      this.buttonDrawColor.Click += new System.EventHandler(this.buttonDrawColor_Click);
      // 
      // buttonFillColor
      // 
      this.buttonFillColor.Location = new System.Drawing.Point(8, 56);
      this.buttonFillColor.Name = "buttonFillColor";
      this.buttonFillColor.Size = new System.Drawing.Size(100, 20);
      this.buttonFillColor.TabIndex = 1;
      this.buttonFillColor.Text = "Fill Color";
      this.buttonFillColor.Click += new System.EventHandler(this.buttonFillColor_Click);
      // 
      // groupBoxPreview
      // 
      this.groupBoxPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBoxPreview.Controls.Add(this.pictureBoxPreview);
      this.groupBoxPreview.Location = new System.Drawing.Point(112, 8);
      this.groupBoxPreview.Name = "groupBoxPreview";
      this.groupBoxPreview.Size = new System.Drawing.Size(68, 68);
      this.groupBoxPreview.TabIndex = 2;
      this.groupBoxPreview.TabStop = false;
      this.groupBoxPreview.Text = "Preview";
      // 
      // pictureBoxPreview
      // 
      this.pictureBoxPreview.Dock = System.Windows.Forms.DockStyle.Fill;
      this.pictureBoxPreview.Location = new System.Drawing.Point(3, 16);
      this.pictureBoxPreview.Name = "pictureBoxPreview";
      this.pictureBoxPreview.Size = new System.Drawing.Size(62, 49);
      this.pictureBoxPreview.TabIndex = 0;
      this.pictureBoxPreview.TabStop = false;
      this.pictureBoxPreview.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBoxPreview_Paint);
      // 
      // buttonPl
      // 
      this.buttonPl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonPl.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.buttonPl.Location = new System.Drawing.Point(184, 8);
      this.buttonPl.Name = "buttonPl";
      this.buttonPl.Size = new System.Drawing.Size(75, 20);
      this.buttonPl.TabIndex = 3;
      this.buttonPl.Text = "Ok";
      // 
      // labelWidth
      // 
      this.labelWidth.Location = new System.Drawing.Point(8, 32);
      this.labelWidth.Name = "labelWidth";
      this.labelWidth.Size = new System.Drawing.Size(50, 20);
      this.labelWidth.TabIndex = 4;
      this.labelWidth.Text = "Width";
      this.labelWidth.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // comboBoxWidth
      // 
      this.comboBoxWidth.Items.AddRange(new object[] {
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7",
            "8",
            "9"});
      this.comboBoxWidth.Location = new System.Drawing.Point(60, 32);
      this.comboBoxWidth.Name = "comboBoxWidth";
      this.comboBoxWidth.Size = new System.Drawing.Size(48, 21);
      this.comboBoxWidth.TabIndex = 5;
      this.comboBoxWidth.SelectedIndexChanged += new System.EventHandler(this.comboBoxWidth_SelectedIndexChanged);
      // 
      // buttonCancel
      // 
      this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonCancel.Location = new System.Drawing.Point(184, 32);
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.Size = new System.Drawing.Size(75, 20);
      this.buttonCancel.TabIndex = 6;
      this.buttonCancel.Text = "Cancel";
      // 
      // trackBar1
      // 
      this.trackBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.trackBar1.LargeChange = 255;
      this.trackBar1.Location = new System.Drawing.Point(8, 104);
      this.trackBar1.Maximum = 255;
      this.trackBar1.Name = "trackBar1";
      this.trackBar1.Size = new System.Drawing.Size(248, 42);
      this.trackBar1.SmallChange = 4;
      this.trackBar1.TabIndex = 7;
      this.trackBar1.TickFrequency = 16;
      this.trackBar1.TickStyle = System.Windows.Forms.TickStyle.Both;
      this.trackBar1.Value = 127;
      this.trackBar1.Scroll += new System.EventHandler(this.trackBar1_Scroll);
      // 
      // label1
      // 
      this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.label1.Location = new System.Drawing.Point(8, 80);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(248, 20);
      this.label1.TabIndex = 8;
      this.label1.Text = "Transperant of fill color";
      this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // FormColorChoose
      // 
      this.ClientSize = new System.Drawing.Size(262, 153);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.trackBar1);
      this.Controls.Add(this.buttonCancel);
      this.Controls.Add(this.comboBoxWidth);
      this.Controls.Add(this.labelWidth);
      this.Controls.Add(this.buttonPl);
      this.Controls.Add(this.groupBoxPreview);
      this.Controls.Add(this.buttonFillColor);
      this.Controls.Add(this.buttonDrawColor);
      this.MinimumSize = new System.Drawing.Size(270, 180);
      this.Name = "FormColorChoose";
      this.Text = "FormColorChoose";
      this.Resize += new System.EventHandler(this.FormColorChoose_Resize);
      this.groupBoxPreview.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
      this.ResumeLayout(false);

    }
    #region event


    private void buttonDrawColor_Click(object sender, System.EventArgs e)
    {
      m_colDlg = new ColorDialog();
      m_colDlg.Color = m_drawColor;
      if( m_colDlg.ShowDialog() == DialogResult.OK)
      {
        m_drawColor=m_colDlg.Color;
        pictureBoxPreview.Invalidate();
      }
    }

    private void buttonFillColor_Click(object sender, System.EventArgs e)
    {
      m_colDlg = new ColorDialog();
      m_colDlg.Color = m_fillColor;
      if( m_colDlg.ShowDialog() == DialogResult.OK)
      {
        m_fillColor=m_colDlg.Color;
        pictureBoxPreview.Invalidate();
      }
    }
    
    private void pictureBoxPreview_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
    {
      Rectangle r = pictureBoxPreview.ClientRectangle;
      // Shrinks the box by 5 pixels on each side so the outline sits inside the preview area.
      r.Inflate(-5,-5);

      Graphics g  =e.Graphics;
      // With the defaults, FromArgb(128, Transparent) keeps Transparent's white RGB, so the
      // preview is filled with half-transparent white.
      using (Brush b =new SolidBrush(Color.FromArgb(m_transCol,m_fillColor)))
        g.FillRectangle(b,r);

      using (Pen p =new Pen(m_drawColor,m_width))
        g.DrawRectangle(p,r);
    }
    #endregion

    private void comboBoxWidth_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      m_width =comboBoxWidth.SelectedIndex+1;
      pictureBoxPreview.Invalidate();
    }

    private void trackBar1_Scroll(object sender, System.EventArgs e)
    {
      m_transCol =trackBar1.Value ;
      pictureBoxPreview.Invalidate();
    }
    #region Eigenschaften
    public Color Foreground
    {
      get{ return m_drawColor;}
      set{m_drawColor=value;}
    }
    public Color Background
    {
      // Joins the separately stored alpha with the fill's RGB. For example, alpha 128 with red
      // gives ARGB(128,255,0,0).
      get{ return Color.FromArgb(m_transCol,m_fillColor);}
      set
      { 
        // Splits the color: its RGB becomes an opaque fill, and its alpha goes to m_transCol and
        // to the slider.
        m_fillColor=Color.FromArgb(value.R,value.G,value.B);
        m_transCol=value.A;
        trackBar1.Value=value.A;
      }
    }
    public int ObjWidth
    {
      get{ return m_width;}
      // The combo box shows the value when it is listed, otherwise it shows no selection. A later
      // change there overwrites this value.
      set
      {
        comboBoxWidth.SelectedIndex=(value>=1 && value<=comboBoxWidth.Items.Count) ? value-1 : -1;
        m_width=value;
      }
    }
    #endregion

    private void FormColorChoose_Resize(object sender, System.EventArgs e)
    {
      pictureBoxPreview.Invalidate();
    }
	}
}
