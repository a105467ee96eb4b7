/*
 * Holds what ComboBoxEx needs to draw one entry: display text, an optional value, an indent level
 * and two image indexes, one for normal rows and one for selected rows and the edit area. Draw
 * shifts the item rectangle right for the indent and for an icon, and draws the icon from the
 * combo's image list. It then draws the background, the focus rectangle and vertically centred
 * text in the space that remains. An image index of -1 means no icon.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObdaRa.Coach.Controls
{
	/// <summary>
	/// extendible combobox item class
	/// </summary>
	public class ComboBoxExItem
	{
		private string m_text;
		private object m_val;
		private int m_image;
		private int m_imageSel;
		private int m_indent;
		private bool m_imageSelSet;

		/// <summary>
		/// default constructor
		/// </summary>
		public ComboBoxExItem()
		{
			// Both image indexes start at -1, meaning no icon until Image is set.
			this.m_text = "";
			this.m_image = -1;
			this.m_imageSel = -1;
		} // constructor

		/// <summary>
		/// simple constructor, taking the text value.
		/// </summary>
		public ComboBoxExItem(string text)
		{
			this.m_text = text;
			this.m_image = -1;
			this.m_imageSel = -1;
		} // constructor

		/// <summary>
		/// extended constructor, taking a descriptive text string that will be
		/// shown in the combo box, and an object that will act as the underlying value
		/// when the item is selected.
		/// </summary>
		public ComboBoxExItem(string text, object val)
		{
			this.m_text = text;
			this.m_val = val;
			this.m_image =-1;
			this.m_imageSel = -1;
		} // constructor

		/// <summary>
		/// text shown in the combo box
		/// </summary>
		public string Text
		{
			get {return m_text;}
			set {m_text = value;}
		} // Text

		/// <summary>
		/// value supplied by constructor or by setting the property
		/// </summary>
		public object Value
		{
			get {return m_val;}
			set {m_val = value;}
		} // Value

		/// <summary>
		/// returns either the value set in the Value property or in
		/// the constructor, or the Text property
		/// </summary>
		public object ItemValue
		{
			get
			{
				// Falls back to the text, so an item without a value still yields something to
				// identify it.
				if (m_val != null)
				{
					return m_val;
				} // if
				else
				{
					return m_text;
				} // else
			} // get
		} // ItemValue

		/// <summary>
		/// image is an index to the unselected image
		/// </summary>
		public int Image
		{
			get {return m_image;}
			set
			{
				m_image = value;
				// While no selected image has been set, the normal image is copied into it, so a
				// single assignment serves both states. Once SelectedImage has been set, later
				// Image changes leave it alone.
				if (!m_imageSelSet)
				{
					m_imageSel = m_image;
				} // if
			} // set
		} // Image

		/// <summary>
		/// selectedimage is the index to the image when the item is selected
		/// </summary>
		public int SelectedImage
		{
			get {return m_imageSel;}
			set 
			{
				m_imageSel = value;
				m_imageSelSet = value >= 0;
				// A negative value reverts to the normal image: with Image 2, setting
				// SelectedImage to -1 stores 2.
				if (m_imageSel < 0)
				{
					m_imageSel = m_image;
				} // if
			} // set
		} // SelectedImage

		/// <summary>
		/// indent level
		/// </summary>
		public int Indent
		{
			get {return m_indent;}
			set {m_indent = value;}
		} // Indent

		/// <summary>
		/// just show user the text...
		/// </summary>
		public override string ToString()
		{
			// Non-empty text wins. The value's text is shown only when the text is empty and a
			// value exists.
			if (m_text.Length > 0 || m_val == null)
			{
				return m_text;
			} // if
			return m_val.ToString();
		} // ToString

		/// <summary>
		/// override in derived class to create a combobox item class that draws it's own special
		/// images and/or text. Normall just used to fill the body of the control
		/// </summary>
		public virtual void Draw(DrawItemEventArgs e, ImageList imagelist)
		{
			// bounds of the draw rect
			Rectangle r = e.Bounds;
			bool modified = false;

			// the indent is not applied to the edit part of the combobox
			if (m_indent != 0 && ((e.State & DrawItemState.ComboBoxEdit) == 0))
			{
				modified = true;
				int i = m_indent * 10;
				r.X += i;
				r.Width -= i;
			} // if

			// this draws the image left of the text, if one is specified.
			if (imagelist != null)
			{
				// use the right image...
				bool selected = (e.State & (DrawItemState.Selected | DrawItemState.ComboBoxEdit)) != 0;
				// The selected image is used both for highlighted drop-down rows and for the edit
				// area.
				int image = selected ? this.SelectedImage : this.Image;
				if (image >= 0)
				{
					modified = true;
					// ok, got an image...
					Rectangle i = r;
					// square
					i.Width = i.Height;

					// ...draw it in location, but we'll draw the 
					// text as well...
					int  w = i.Width + 2;

					// draw a background to get rid of any mask or transparency effects
					Brush b = SystemBrushes.Window;
					// Window colour under the icon hides whatever was drawn there before, such as
					// a selection highlight.
					e.Graphics.FillRectangle(b, i);

					// this is done if the image is smaller than the item box
					// so that it will fit but not fill the whole box.
					if (i.Height > imagelist.ImageSize.Height)
					{
						// An 18-pixel cell exceeds a 16-pixel image, so the cell shrinks by one
						// pixel per side and the icon is drawn one pixel in from the corner.
						i.Inflate(-1,-1);
					} // if

					imagelist.Draw(e.Graphics, i.Left, i.Top, image);

					// move the text over to make room...
					r.X += w; 
					r.Width -= w;
				} // if
			} // if

			DrawItemEventArgs e2;

			// if we modified bounds, etc, recreate new draweventargs
			if (modified)
			{
				// DrawItemEventArgs bounds cannot be changed, so new arguments carrying the
				// shifted rectangle are needed for the background and focus to cover only the text
				// area.
				e2 = new DrawItemEventArgs(e.Graphics, e.Font, r, e.Index, e.State, e.ForeColor, e.BackColor);
			} // if
			else
			{
				e2 = e;
			} // else

			// normal item we generate: select color, background color, focus rectangle, and then text
			e2.DrawBackground();
			e2.DrawFocusRectangle();
			// draw text vertically centered
			string str = this.ToString();
			Rectangle drawBounds = e2.Bounds;
			// The text is centred inside the bounds: with bounds 18 high and text measured 15
			// high, Y moves down by 1 because of integer division.
			drawBounds.Height = (int)(e2.Graphics.MeasureString(str, e2.Font).Height);
			drawBounds.Y += (e2.Bounds.Height - drawBounds.Height)/2;

			using (Brush text = new SolidBrush(e2.ForeColor))
				e2.Graphics.DrawString(str, e2.Font, text, drawBounds);
		} // Draw
	} // class
} // namespace ObdaRa.Coach.Controls
