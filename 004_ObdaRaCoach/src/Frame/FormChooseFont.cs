/*
 * Lets the user pick a font family, a size and a style, and shows a centred sample line in that
 * font. The chosen family, size and style live in m_testFont, m_testSize and m_testStyle. The font
 * list, the size list, the style tree and the size text box each update one of them and invalidate
 * the preview, whose Paint handler builds a font from all three. InitStartValues must run after
 * InitializeComponent, because it fills the designer's controls, and setting their selected
 * indexes fires the same handlers a user click would. OK builds FontSetting from the three fields;
 * Cancel leaves it untouched.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.ComponentModel;
using System.Windows.Forms;

namespace ObdaRa.Coach.Frame
{
	/// <summary>
	/// A dialog for choosing a font
	/// </summary>
	public class FormChooseFont : System.Windows.Forms.Form
	{
		/// <summary>
		/// Sizes offered in listBoxSize, added in this order, so a list index is also an index into
		/// this array.
		/// </summary>
		private int[] FontSize = {8, 9, 10, 12, 14, 16, 18, 20, 22, 24, 26, 28, 30, 34, 38};
		private string m_testString = "AaBbCcXxYyZz0123";
		private InstalledFontCollection m_instFonts;
		private FontFamily[] m_fontFamilies;
		private float m_testSize = 8f;
		private string m_testFont = "Arial";
		private FontStyle m_testStyle;
		private SolidBrush m_solidBrush;
		private StringFormat m_sFormat = new StringFormat();
		private System.Windows.Forms.TextBox textBoxFont;
		private System.Windows.Forms.Label labelFont;
		private System.Windows.Forms.ListBox listBoxFont;
		private System.Windows.Forms.Label labelStyle;
		private System.Windows.Forms.Label labelSize;
		private System.Windows.Forms.TextBox textBoxSize;
		private System.Windows.Forms.ListBox listBoxSize;

		/// <summary>
		/// A group box panel. It displays the Font name, size and style in demo
		/// format.
		/// </summary>
		private System.Windows.Forms.GroupBox groupBoxMuster;
		private System.Windows.Forms.TreeView treeViewStyle;
		// display the current font, style and size where users can see what 
		// they have selected
		private System.Windows.Forms.PictureBox pictureBoxDemo;

		/// <summary>
		/// A button to select the font, style and size.
		/// </summary>
		private System.Windows.Forms.Button buttonOK;

		/// <summary>
		/// A button to cancel the font, style and size selection.
		/// </summary>
		private System.Windows.Forms.Button buttonCancel;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Gets or sets the font setting
		/// </summary>
		public Font FontSetting
		{
			get 
			{ 
				return m_font; 
			}
			set
			{
				m_font = value;
				if (m_font != null)
				{
					m_testStyle = m_font.Style;				// get font style
					int i = listBoxFont.Items.IndexOf(m_font.FontFamily.Name);
					if (i >= 0)
					{
						listBoxFont.SelectedIndex = i;
						listBoxFont_SelectedIndexChanged(listBoxFont, EventArgs.Empty);
					}
					int s = Array.IndexOf(FontSize, Convert.ToInt32(m_font.Size));
					if (s >= 0)
						listBoxSize.SelectedIndex = s;
					textBoxSize.Text = m_font.Size.ToString();	// sets m_testSize
				}
			}
		}

		private Font m_font;

		/// <summary>
		/// constructor
		/// </summary>
		public FormChooseFont()
		{
			InitializeComponent();
			if (m_font != null)
			{
				m_testFont = m_font.FontFamily.Name;	// get font family
				m_testSize = m_font.Size;				// get font size
				m_testStyle = m_font.Style;				// get font style
			}
			InitStartValues();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			if( disposing && (m_solidBrush != null) )
			{
				m_solidBrush.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Init the form
		/// </summary>
		private void InitStartValues()
		{
			// get the installed fonts
			m_instFonts = new InstalledFontCollection();
			m_fontFamilies = m_instFonts.Families;
			listBoxFont.BeginUpdate(); // this improves perfomance dramatically
			// Stays at the first family when no installed family is named m_testFont; if several
			// match, the last one wins.
			int iCntr = 0;
			for(int i = 0; i < m_fontFamilies.Length;i++)
			{
				listBoxFont.Items.Add(m_fontFamilies[i].Name);
				if (m_fontFamilies[i].Name == m_testFont)
					iCntr = i;
			}
			listBoxFont.EndUpdate();
			// Select the hilighted item that is current in list font that is current in use.
			listBoxFont.SelectedIndex = iCntr;
			//fill the size
			foreach(int fontsize in FontSize)
			{
				try{
					// Convert.ToInt32 rounds the size to a whole number, so 8f matches 8; the item
					// count before the Add is the index the matching size is about to get.
					if (fontsize == Convert.ToInt32(m_testSize))
						iCntr = listBoxSize.Items.Count;
				}
				catch(Exception){}
				listBoxSize.Items.Add(fontsize.ToString());
			}
			// Selecting an item raises listBoxSize_SelectedIndexChanged, which writes textBoxSize
			// and, through its TextChanged handler, sets m_testSize.
			listBoxSize.SelectedIndex = iCntr;
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormChooseFont));
			this.textBoxFont = new System.Windows.Forms.TextBox();
			this.labelFont = new System.Windows.Forms.Label();
			this.listBoxFont = new System.Windows.Forms.ListBox();
			this.labelStyle = new System.Windows.Forms.Label();
			this.labelSize = new System.Windows.Forms.Label();
			this.textBoxSize = new System.Windows.Forms.TextBox();
			this.listBoxSize = new System.Windows.Forms.ListBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.groupBoxMuster = new System.Windows.Forms.GroupBox();
			this.pictureBoxDemo = new System.Windows.Forms.PictureBox();
			this.treeViewStyle = new System.Windows.Forms.TreeView();
			this.groupBoxMuster.SuspendLayout();
			this.SuspendLayout();
			// 
			// textBoxFont
			// 
			this.textBoxFont.Location = new System.Drawing.Point(8, 32);
			this.textBoxFont.Name = "textBoxFont";
			this.textBoxFont.TabIndex = 0;
			this.textBoxFont.Text = "";
			// 
			// labelFont
			// 
			this.labelFont.Location = new System.Drawing.Point(8, 8);
			this.labelFont.Name = "labelFont";
			this.labelFont.Size = new System.Drawing.Size(100, 20);
			this.labelFont.TabIndex = 1;
			this.labelFont.Text = "Font";
			// 
			// listBoxFont
			// 
			this.listBoxFont.Location = new System.Drawing.Point(8, 56);
			this.listBoxFont.Name = "listBoxFont";
			this.listBoxFont.Size = new System.Drawing.Size(100, 108);
			this.listBoxFont.TabIndex = 2;
			this.listBoxFont.SelectedIndexChanged += new System.EventHandler(this.listBoxFont_SelectedIndexChanged);
			// 
			// labelStyle
			// 
			this.labelStyle.Location = new System.Drawing.Point(112, 8);
			this.labelStyle.Name = "labelStyle";
			this.labelStyle.Size = new System.Drawing.Size(100, 20);
			this.labelStyle.TabIndex = 3;
			this.labelStyle.Text = "Style";
			// 
			// labelSize
			// 
			this.labelSize.Location = new System.Drawing.Point(216, 8);
			this.labelSize.Name = "labelSize";
			this.labelSize.Size = new System.Drawing.Size(50, 20);
			this.labelSize.TabIndex = 6;
			this.labelSize.Text = "Size";
			// 
			// textBoxSize
			// 
			this.textBoxSize.Location = new System.Drawing.Point(216, 32);
			this.textBoxSize.Name = "textBoxSize";
			this.textBoxSize.Size = new System.Drawing.Size(50, 20);
			this.textBoxSize.TabIndex = 7;
			this.textBoxSize.Text = "";
			this.textBoxSize.TextChanged += new System.EventHandler(this.textBoxSize_TextChanged);
			// 
			// listBoxSize
			// 
			this.listBoxSize.Location = new System.Drawing.Point(216, 56);
			this.listBoxSize.Name = "listBoxSize";
			this.listBoxSize.Size = new System.Drawing.Size(50, 108);
			this.listBoxSize.TabIndex = 8;
			this.listBoxSize.SelectedIndexChanged += new System.EventHandler(this.listBoxSize_SelectedIndexChanged);
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(270, 8);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 20);
			this.buttonOK.TabIndex = 9;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(270, 32);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 20);
			this.buttonCancel.TabIndex = 10;
			this.buttonCancel.Text = "Cancel";
			// 
			// groupBoxMuster
			// 
			this.groupBoxMuster.Controls.Add(this.pictureBoxDemo);
			this.groupBoxMuster.Location = new System.Drawing.Point(8, 168);
			this.groupBoxMuster.Name = "groupBoxMuster";
			this.groupBoxMuster.Size = new System.Drawing.Size(256, 80);
			this.groupBoxMuster.TabIndex = 11;
			this.groupBoxMuster.TabStop = false;
			this.groupBoxMuster.Text = "Demo";
			// 
			// pictureBoxDemo
			// 
			this.pictureBoxDemo.Cursor = System.Windows.Forms.Cursors.No;
			this.pictureBoxDemo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBoxDemo.Location = new System.Drawing.Point(3, 16);
			this.pictureBoxDemo.Name = "pictureBoxDemo";
			this.pictureBoxDemo.Size = new System.Drawing.Size(250, 61);
			this.pictureBoxDemo.TabIndex = 0;
			this.pictureBoxDemo.TabStop = false;
			this.pictureBoxDemo.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBoxDemo_Paint);
			// 
			// treeViewStyle
			// 
			this.treeViewStyle.CheckBoxes = true;
			this.treeViewStyle.ImageIndex = -1;
			this.treeViewStyle.Location = new System.Drawing.Point(112, 56);
			this.treeViewStyle.Name = "treeViewStyle";
			this.treeViewStyle.SelectedImageIndex = -1;
			this.treeViewStyle.ShowLines = false;
			this.treeViewStyle.ShowPlusMinus = false;
			this.treeViewStyle.ShowRootLines = false;
			this.treeViewStyle.Size = new System.Drawing.Size(100, 108);
			this.treeViewStyle.TabIndex = 13;
			this.treeViewStyle.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeViewStyle_AfterCheck);
			// 
			// FormChooseFont
			// 
			this.ClientSize = new System.Drawing.Size(352, 253);
			this.Controls.Add(this.treeViewStyle);
			this.Controls.Add(this.groupBoxMuster);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.listBoxSize);
			this.Controls.Add(this.textBoxSize);
			this.Controls.Add(this.textBoxFont);
			this.Controls.Add(this.labelSize);
			this.Controls.Add(this.labelStyle);
			this.Controls.Add(this.listBoxFont);
			this.Controls.Add(this.labelFont);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.HelpButton = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormChooseFont";
			this.Text = "Choose font";
			this.groupBoxMuster.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		// change font family
		private void listBoxFont_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ListBox lb = (ListBox)sender;
			int iCntr = lb.SelectedIndex;
			// Stores the family name both in the text box and in m_testFont, which the preview and
			// OK read.
			textBoxFont.Text = m_testFont = m_fontFamilies[iCntr].Name; // set the fontName
			treeViewStyle.BeginUpdate(); 
			treeViewStyle.Nodes.Clear();
			// Only styles the family supports get a node. Each node's Tag holds its FontStyle flag
			// for treeViewStyle_AfterCheck, and its check mark comes from m_testStyle, so chosen
			// styles carry over to the new family.
			if (m_fontFamilies[iCntr].IsStyleAvailable(FontStyle.Bold))
			{
				TreeNode t = new TreeNode();
				t.Tag = FontStyle.Bold;
				t.Text = "Bold";
				t.Checked = ((m_testStyle & FontStyle.Bold) == FontStyle.Bold);
				treeViewStyle.Nodes.Add(t);
			}
			if (m_fontFamilies[iCntr].IsStyleAvailable(FontStyle.Italic))
			{
				TreeNode t = new TreeNode();
				t.Tag = FontStyle.Italic;
				t.Text = "Italic";
				t.Checked = ((m_testStyle & FontStyle.Italic) == FontStyle.Italic);
				treeViewStyle.Nodes.Add(t);
			}
			if (m_fontFamilies[iCntr].IsStyleAvailable(FontStyle.Strikeout))
			{
				TreeNode t = new TreeNode();
				t.Tag = FontStyle.Strikeout;
				t.Text = "Strikeout";
				t.Checked = ((m_testStyle & FontStyle.Strikeout) == FontStyle.Strikeout);
				treeViewStyle.Nodes.Add(t);
			}
			if (m_fontFamilies[iCntr].IsStyleAvailable(FontStyle.Underline))
			{
				TreeNode t = new TreeNode();
				t.Tag = FontStyle.Underline;
				t.Text = "Underline";
				t.Checked = ((m_testStyle & FontStyle.Underline) == FontStyle.Underline);
				treeViewStyle.Nodes.Add(t);
			}
			treeViewStyle.EndUpdate();
			pictureBoxDemo.Invalidate();
		}

		// change font size
		private void listBoxSize_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ListBox lb = (ListBox)sender;
			int iCntr = lb.SelectedIndex;
			// Setting the text raises textBoxSize_TextChanged, which parses it into m_testSize.
			textBoxSize.Text = FontSize[iCntr].ToString();
			pictureBoxDemo.Invalidate();
		}

		// change the font style
		private void treeViewStyle_AfterCheck(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// Rebuilt from scratch by OR-ing the Tag of every checked node, e.g. Bold and Italic
			// checked gives Bold | Italic; with none checked it stays Regular.
			m_testStyle = FontStyle.Regular;
			foreach (TreeNode tn in treeViewStyle.Nodes)
			{
				if (tn.Checked)
					m_testStyle |= (FontStyle) tn.Tag;
			}
			pictureBoxDemo.Invalidate();
		}

		// reset the size if the value is wrong
		private void textBoxSize_TextChanged(object sender, System.EventArgs e)
		{
			try
			{
				// Text that isn't a number, including an empty box, falls back to size 8.
				m_testSize = float.Parse(textBoxSize.Text);
			}
			catch(Exception)
			{
				m_testSize = 8;
			}
			pictureBoxDemo.Invalidate();
		}

		// update the demo picture
		private void pictureBoxDemo_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// create the test font
			Font testFont = new Font("Arial",8);
			if (m_solidBrush == null)
				m_solidBrush = new SolidBrush(Color.FromArgb(255,0,0,0));
			try
			{
				m_sFormat.Alignment = StringAlignment.Center;
				m_sFormat.LineAlignment = StringAlignment.Center;
				Font font = new Font(m_testFont, m_testSize, m_testStyle);
				testFont.Dispose();
				testFont = font;

			}
			catch (ArgumentException)
			{
			}
			finally
			{	
				Graphics g = e.Graphics;
				// The string is drawn at the box centre with both alignments centred, so it stays
				// centred whatever the font size.
				Size s = pictureBoxDemo.Size;
				g.DrawString(m_testString, testFont, m_solidBrush, 
					new Point(s.Width/2, s.Height/2), m_sFormat);
				testFont.Dispose();
			}
		}

		/// <summary>
		/// Creates the font from the selected family, size and style.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// buttonOK's DialogResult is OK, so the form closes after this handler unless the font
			// cannot be built; building the font here lets the caller read it from FontSetting.
			try
			{
				m_font = new Font(m_testFont, m_testSize, m_testStyle);
			}
			catch (ArgumentException)
			{
				// size or style does not suit the family; the dialog stays open
				this.DialogResult = DialogResult.None;
			}
		}
	}
}
