/*
 * Draws its own items in the DrawItem handler. ComboBoxExItem entries draw themselves using the
 * control's shared ImageList, and any other object is drawn as its ToString text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObdaRa.Coach.Controls
{
    public class ComboBoxEx : System.Windows.Forms.ComboBox
    {
		private ImageList m_imagelist;

		public ComboBoxEx()
		{
			InitializeComponent();
		} // ComboBoxEx

		private void InitializeComponent()
		{
			this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.IntegralHeight = false;
			this.ItemHeight = 18;
			this.MaxDropDownItems = 10;
			this.Size = new System.Drawing.Size(121, 24);
			this.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.ComboBoxEx_DrawItem);
		} // InitializeComponent

		/// <summary>
		/// Item image indexes refer to this list; when it is null, ComboBoxExItem draws text only.
		/// </summary>
		public ImageList ImageList
		{
			get { return m_imagelist; }
			set { m_imagelist = value; }
		} // ImageList

		private void ComboBoxEx_DrawItem(object sender, DrawItemEventArgs e)
		{
			int index = e.Index;
			// An index of -1, such as the edit area with nothing selected, gets only background
			// and focus rectangle.
			if (index < 0)
			{
				e.DrawBackground();
				e.DrawFocusRectangle();
				return;
			}

			object item = Items[index];

			// if it is one of our special items use it's draw method
			if (item is ObdaRa.Coach.Controls.ComboBoxExItem)
			{
				((ObdaRa.Coach.Controls.ComboBoxExItem)item).Draw(e, m_imagelist);
			}
			else 
			{
				// normal item we generate: select color, background color, focus rectangle, and then text
				e.DrawBackground();
				e.DrawFocusRectangle();
				using (Brush text = new SolidBrush(e.ForeColor))
				{
					e.Graphics.DrawString(item.ToString(), e.Font, text, e.Bounds);
				}
			}
	    } // DrawItem

	} // class ComboBoxEx
}
