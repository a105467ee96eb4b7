/*
 * Shows one image centred in a panel, turned by Angle (degrees, clockwise), mirrored by FlipHorz
 * and FlipVert, and drawn through ImageAttributes when they are set (e.g. a colour replacement).
 * The image is drawn at ImageSize, or at its own size while ImageSize is empty; StretchImage scales
 * it instead to the largest size, keeping its proportions, at which the turned image fits the
 * panel. With AutoDisposeImage the panel disposes an image when it is replaced by another one or
 * when the panel is disposed. ColorAt tells the colour shown at a point of the panel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace ObdaRa.Shared.Controls
{
	public class PictureBoxEx : Panel
	{
		private Image image;
		private bool autoDisposeImage;
		private ImageAttributes imageAttributes;
		private Size imageSize = Size.Empty;
		private bool stretchImage;
		private int angle;
		private bool flipHorz;
		private bool flipVert;

		public PictureBoxEx()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint
				| ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
		}

		[DefaultValue(null)]
		public Image Image
		{
			get { return this.image; }
			set
			{
				if (this.image == value)
					return;
				Image old = this.image;
				this.image = value;
				if (this.autoDisposeImage && old != null)
					old.Dispose();
				Invalidate();
			}
		}

		[DefaultValue(false)]
		public bool AutoDisposeImage
		{
			get { return this.autoDisposeImage; }
			set { this.autoDisposeImage = value; }
		}

		[DefaultValue(null)]
		[Browsable(false)]
		public ImageAttributes ImageAttributes
		{
			get { return this.imageAttributes; }
			set
			{
				this.imageAttributes = value;
				Invalidate();
			}
		}

		public Size ImageSize
		{
			get { return this.imageSize; }
			set
			{
				this.imageSize = value;
				Invalidate();
			}
		}

		[DefaultValue(false)]
		public bool StretchImage
		{
			get { return this.stretchImage; }
			set
			{
				this.stretchImage = value;
				Invalidate();
			}
		}

		[DefaultValue(0)]
		public int Angle
		{
			get { return this.angle; }
			set
			{
				this.angle = value;
				Invalidate();
			}
		}

		[DefaultValue(false)]
		public bool FlipHorz
		{
			get { return this.flipHorz; }
			set
			{
				this.flipHorz = value;
				Invalidate();
			}
		}

		[DefaultValue(false)]
		public bool FlipVert
		{
			get { return this.flipVert; }
			set
			{
				this.flipVert = value;
				Invalidate();
			}
		}

		/// <summary>
		/// The colour shown at the point (client coordinates): a pixel of the drawn image, or the
		/// background colour beside it.
		/// </summary>
		public Color ColorAt(Point point)
		{
			Rectangle client = this.ClientRectangle;
			if (!client.Contains(point))
				return this.BackColor;
			using (Bitmap bitmap = new Bitmap(client.Width, client.Height, PixelFormat.Format32bppArgb))
			{
				using (Graphics g = Graphics.FromImage(bitmap))
				{
					g.Clear(this.BackColor);
					DrawImage(g, client);
				}
				return bitmap.GetPixel(point.X, point.Y);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			DrawImage(e.Graphics, this.ClientRectangle);
		}

		private void DrawImage(Graphics g, Rectangle client)
		{
			if (this.image == null || client.Width <= 0 || client.Height <= 0)
				return;

			SizeF size = this.imageSize.IsEmpty ? (SizeF)this.image.Size : (SizeF)this.imageSize;
			if (size.Width <= 0 || size.Height <= 0)
				return;

			if (this.stretchImage)
			{
				// Bounding box of the turned image, scaled to fit the client area.
				double rad = this.angle * Math.PI / 180.0;
				double cos = Math.Abs(Math.Cos(rad));
				double sin = Math.Abs(Math.Sin(rad));
				double boundsWidth = size.Width * cos + size.Height * sin;
				double boundsHeight = size.Width * sin + size.Height * cos;
				double scale = Math.Min(client.Width / boundsWidth, client.Height / boundsHeight);
				size = new SizeF((float)(size.Width * scale), (float)(size.Height * scale));
			}

			GraphicsState state = g.Save();
			try
			{
				g.InterpolationMode = InterpolationMode.HighQualityBicubic;
				g.SmoothingMode = SmoothingMode.HighQuality;
				g.TranslateTransform(client.X + client.Width / 2f, client.Y + client.Height / 2f);
				g.RotateTransform(this.angle);
				g.ScaleTransform(this.flipHorz ? -1f : 1f, this.flipVert ? -1f : 1f);
				RectangleF dest = new RectangleF(-size.Width / 2f, -size.Height / 2f, size.Width, size.Height);
				if (this.imageAttributes != null)
				{
					PointF[] destPoints = new PointF[] {
						dest.Location,
						new PointF(dest.Right, dest.Top),
						new PointF(dest.Left, dest.Bottom) };
					g.DrawImage(this.image, destPoints, new RectangleF(PointF.Empty, this.image.Size), GraphicsUnit.Pixel, this.imageAttributes);
				}
				else
				{
					g.DrawImage(this.image, dest);
				}
			}
			finally
			{
				g.Restore(state);
			}
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing && this.autoDisposeImage && this.image != null)
			{
				this.image.Dispose();
				this.image = null;
			}
		}
	}
}
