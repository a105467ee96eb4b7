/*
 * Shows a scrollable preview of either a drawn document on a canvas or a plain image in a picture
 * box, and only one of the two is visible at a time. SetDocument hands the document to the canvas.
 * With auto zoom on, it scales the page down to fit the panel's client width, capped by
 * MaxAutoZoom, and then sets the scroll extent from the zoomed document size. OnLayout and the
 * AutoZoom and MaxAutoZoom setters rerun CalcAutoZoom before CalcAutoScroll, because the scroll
 * size reads the zoom that the first call writes to the canvas.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObdaRa.Coach.Frame
{
	public class PreviewDocCtrl : Panel
	{
		public PreviewDocCtrl()
		{
			// our panel scrolls
			this.AutoScroll = true;
			// add extra scroll space
			this.AutoScrollMargin = new Size(8, 8);
			BorderStyle = BorderStyle.FixedSingle;
			BackColor = Color.White;

			// The canvas fills the panel and shows documents; the picture box below is sized to
			// its image instead.
			m_canvas = new Drawing.Canvas();
			m_canvas.Dock = DockStyle.Fill;
			Controls.Add(m_canvas);

			m_pictureBox = new PictureBox();
			// initally hidden
			m_pictureBox.Visible = false;
			m_pictureBox.BackColor = Color.White;
			Controls.Add(m_pictureBox);

			m_autoZoom = true;
		}

		protected override void Dispose(bool disposing) 
		{
			if (disposing && (m_pictureBox != null) && (m_pictureBox.Image != null))
			{
				Image ownedImg = m_pictureBox.Image;
				m_pictureBox.Image = null;
				ownedImg.Dispose();
			}
			if (disposing && (m_canvas != null))
			{
				m_canvas.Dispose();
				m_canvas = null;
			}
			base.Dispose(disposing);
		} // Dispose

		public void SetImage(Image img)
		{
			// The control takes ownership of images: the previous image is disposed after the
			// swap, so a caller must not keep using an image it passed in earlier. Passing null
			// hides the picture box and shows the canvas again.
			Image oldimg = m_pictureBox.Image;
			m_pictureBox.Image = img;
			m_pictureBox.Visible = (img != null);
			m_canvas.Visible = (img == null);

			// the picture box takes the original image size
			if (img != null)
			{
				// The picture box is not docked, so sizing it to the image lets the panel's
				// AutoScroll scroll over the whole picture.
				m_pictureBox.Size = img.Size;
			}

			if (oldimg != null)
			{
				oldimg.Dispose();
			}
		} // SetImage

		public void SetDocument(Coach.Doc.Document doc)
		{
			m_canvas.SetDocument(doc);

			{
				if (doc != null) 
				{
					// get page size for auto zoom, now or when it is turned on later
					m_pageSize = doc.PrintablePageSize;
					// The fit is computed for the page plus the scroll margin, so the margin stays
					// visible: a page 792 wide becomes 800, and a 400-pixel client area gives zoom
					// 0.5.
					Size scrollExtra = AutoScrollMargin;
					m_pageSize.Width  += scrollExtra.Width;
					m_pageSize.Height += scrollExtra.Height;
				}
				else
				{
					// With an empty page size, CalcAutoZoom skips its fitting branch and sets zoom
					// 1.0 without applying the cap.
					m_pageSize = Size.Empty;
				} // if
				if (m_autoZoom)
					CalcAutoZoom();
			} // page size

			if (doc != null)
			{
				m_docSize  = doc.DocumentSize;
			}
			else
			{
				m_docSize = Size.Empty;
			} // if
			CalcAutoScroll();

			// Each new document starts scrolled to its top-left corner.
			AutoScrollPosition = Point.Empty;
		}

		// ZOOM

		public bool AutoZoom
		{
			get { return m_autoZoom; }
			set 
			{
				if (m_autoZoom != value)
				{
					m_autoZoom = value;
					CalcAutoZoom();
					CalcAutoScroll();
				} // if
			}
		} // AutoZoom

		public float MaxAutoZoom
		{
			get { return m_maxZoom; }
			set 
			{
				// Clamped to 0.1 through 4.0, so setting 10 stores 4.0 and setting 0 stores 0.1.
				float newMax = Math.Max(.1F,Math.Min(4.0F, value));
				if (newMax != m_maxZoom)
				{
					m_maxZoom = newMax;
					if (m_autoZoom)
					{
						CalcAutoZoom();
						CalcAutoScroll();
					} // if
				} // if
			}
		} // MaxAutoZoom



		private void CalcAutoZoom()
		{
			// The zoom only shrinks to fit and never exceeds 1.0 or m_maxZoom. With the default
			// cap of 0.5, a page 800 wide in a client 400 wide gives 0.5, and the same page in a
			// client 1000 wide gives 1.0, which is then capped to 0.5.
			float newzoom = 1.0F;
			if (m_pageSize.Width > 0)
			{
				Size client = ClientSize;
				// A zero client width, before the panel is laid out, skips the scale-down.
				if ((client.Width > 0) && (client.Width < m_pageSize.Width))
				{
					// scale down to client area
					newzoom = (float)client.Width / (float)m_pageSize.Width;
				} // if
				if (newzoom > m_maxZoom)
				{
					newzoom = m_maxZoom;
				} // if
			} // if
			m_canvas.Zoom = newzoom;
		} // CalcAutoZoom

		private void CalcAutoScroll()
		{
			if (!AutoScroll)
				return;

			// clear scroll size if empty (note SizeF converts to Size using Ceiling function)
			Size scrollSize = Size.Empty; // indicate don't scroll
			// Worked example: a document of 1000x1400 at zoom 0.5 becomes 500x700, then 508x708
			// with the margin, and Ceiling rounds any fraction up.
			if ((m_docSize.Width > 0) && (m_docSize.Height > 0))
			{
				// size must be a float if we have a fractional zoom size
				SizeF docSize = (SizeF)m_docSize; 
				float zoom = m_canvas.Zoom;
				// if fractional factor
				if (zoom != 1.0F)
				{
					docSize.Width *= zoom;
					docSize.Height *= zoom;
				} // if

				Size scrollExtra = AutoScrollMargin;
				docSize.Width += scrollExtra.Width;
				docSize.Height += scrollExtra.Height;

				// Ceiling method of floating point size converts to Size
				scrollSize = Size.Ceiling(docSize);
			}
			// Size.Empty removes the minimum scroll area when there is no document.
			AutoScrollMinSize = scrollSize;
		} // CalcAutoScroll



		// LAYOUT

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout (levent);
			// recalculate zoom and scroll size when our own layout is performed
			if (m_autoZoom && ((levent.AffectedControl == null) || (levent.AffectedControl == this)))
			{
				CalcAutoZoom();
				CalcAutoScroll();
			} // if
		} // OnLayout

		private Drawing.Canvas m_canvas;
		private PictureBox m_pictureBox;
		private bool m_autoZoom;
		/// <summary>
		/// The default cap means auto zoom shows pages at half size or smaller.
		/// </summary>
		private float m_maxZoom = 0.5F;
		private Size m_pageSize;
		private Size m_docSize;
	} // class PreviewDocCtrl
} // namespace ObdaRa.Coach.Frame
