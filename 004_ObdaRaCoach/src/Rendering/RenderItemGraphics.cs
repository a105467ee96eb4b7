/*
 * Holds one bitmap for a graphics item in the export tree. Callers draw into it through
 * GetGraphics, which maps document coordinates onto the item's bounds and the document's image
 * scale. The export methods then save that bitmap as PNG or JPEG and write it as an HTML img, a
 * package image or a XAP item. The bitmap is created on first drawing and dropped whenever the
 * bounds change.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Xml;

namespace ObdaRa.Coach.Rendering
{
	public class RenderItemGraphics : RenderItem
	{
		/// <summary>
		/// This near-white colour fills the bitmap on first use when the target is
		/// ImageWithoutAlpha. When the target is Image, ExportToPackage turns pixels of this colour
		/// transparent.
		/// </summary>
		private static Color transparentColor = Color.FromArgb(254, 254, 254);
		
		private Bitmap image;
		private bool needsAlphaChannel = true;

		public RenderItemGraphics(RenderItem parentItem)
			: base(parentItem)
		{
		}
		
		protected override void OnDispose()
		{
			base.OnDispose();
			FreeImage();
		}


		public override bool GroupItems
		{
			get { return this.RenderDoc.GroupGraphicalItems; }
		}

		public override bool RenderTextWithGraphics
		{
			get { return this.RenderDoc.RenderTextWithGraphics; }
		}

		/// <summary>
		/// When the document groups graphical items, further drawing goes into this same bitmap
		/// instead of a new child item.
		/// </summary>
		public override RenderItemGraphics GetGraphicsItem()
		{
			if (this.RenderDoc.GroupGraphicalItems)
			{
				return this;
			}
			return base.GetGraphicsItem();
		}
		
		public override RenderItemLink GetLinkItem()
		{
			if (this.RenderDoc.GroupGraphicalItems)
			{
				return (new RenderItemLink(this));
			}
			return base.GetLinkItem();
		}
		
		/// <summary>
		/// Grown bounds make the current bitmap the wrong size, so it is dropped and the next
		/// GetGraphics builds a new one.
		/// </summary>
		protected override void OnItemBoundsChanged()
		{
			base.OnItemBoundsChanged();
			FreeImage();
			this.needsAlphaChannel = true;
		}

		public bool NeedsAlphaChannel
		{
			get { return this.needsAlphaChannel; }
			set { this.needsAlphaChannel = value; }
		}

		/// <summary>
		/// Returns null while the bounds are empty. The caller owns the returned Graphics and must
		/// dispose it; the bitmap stays with this item.
		/// </summary>
		public Graphics GetGraphics()
		{
			bool wasInited = (image != null);
			if (!wasInited)
			{
				if (!InitImage())
				{
					return null;
				}
			}
			Graphics g = Graphics.FromImage(image);
			if (!wasInited && (this.RenderDoc.RenderTarget == RenderTarget.ImageWithoutAlpha))
			{
				//make image completely transparent the first time
				g.Clear(transparentColor);
			}
			g.SmoothingMode = SmoothingMode.HighQuality;
			g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
			g.InterpolationMode = InterpolationMode.Default;
			g.CompositingQuality = CompositingQuality.Default;

			Rectangle imageClip = this.Bounds;
			// The translation is applied before the appended scale. With bounds at (100,50) and
			// scale 0.5, the document point (110,60) maps to (10,10) and then to pixel (5,5).
			Matrix matrix = new Matrix();
			matrix.Translate(-imageClip.Left, -imageClip.Top);
			SizeF scale = this.RenderDoc.ImageScale;
			if (!scale.IsEmpty)
			{
				matrix.Scale(scale.Width, scale.Height, MatrixOrder.Append);
			}
			g.Transform = matrix;
			matrix.Dispose();

			return g;
		}

		private bool InitImage()
		{
			SizeF scaledSize = this.ScaledSize;
			if (scaledSize.IsEmpty)
			{
				return false;
			}

			// One pixel is added before rounding up, so a 100x50 scaled size gives a 101x51
			// bitmap.
			this.image = new Bitmap((int)Math.Ceiling(scaledSize.Width + 1f), (int)Math.Ceiling(scaledSize.Height + 1f));
			return true;
		}

		private void FreeImage()
		{
			if (this.image != null)
			{
				this.image.Dispose();
				this.image = null;
			}
		}
		
		protected ImageFormat PreferredFormat
		{
			get
			{
				// Alpha needs PNG; without it JPEG is used, and PreferredFileExtentsion follows
				// the same flag.
				if (this.needsAlphaChannel)
				{
					return ImageFormat.Png;
				}
				else
				{
					return ImageFormat.Jpeg;
				}
			}
		}

		protected string PreferredFileExtentsion
		{
			get
			{
				if (this.needsAlphaChannel)
				{
					return "png";
				}
				else
				{
					return "jpeg";
				}
			}
		}

		public override XmlElement ExportToHTML(XmlDocument writer)
		{
			// Nothing is exported until something has been drawn, because the bitmap is made only
			// in GetGraphics.
			if (image == null)
			{
				return null;
			}
			
			string htmlStyle = FormatHTMLStyleAttribute(false, false);
			// With children or categories, a positioned div carries the style and holds the img
			// and the children's elements; otherwise the img is positioned itself.
			bool needsParentContainer = HasChildren || HasItemCategories;
			XmlElement parentEL = null;
			if (needsParentContainer)
			{
				parentEL = writer.CreateElement("div");
				parentEL.SetAttribute("style", htmlStyle);
				ExportItemCategories(writer, parentEL);
			}

			string title = this.Title;
			string titleLower = title.ToLower();
			if (titleLower.Length == 0)
			{
				titleLower = "img";
			}
			
			string sourceAttributeValue;
			// The lower-cased title, or "img", is the file name base, and the document returns the
			// src value for the saved file.
			using (Stream imgStream = this.RenderDoc.GetExportHelperFileSaveStream(titleLower, PreferredFileExtentsion, out sourceAttributeValue))
			{
				image.Save(imgStream, PreferredFormat);
			}
			XmlElement el = writer.CreateElement("img");
			if (parentEL != null)
			{
				parentEL.AppendChild(el);
			}
			el.SetAttribute("src", sourceAttributeValue);
			el.SetAttribute("width", image.Width.ToString());
			el.SetAttribute("height", image.Height.ToString());
			if (title.Length > 0)
			{
				el.SetAttribute("alt", title);
			}

			if (!needsParentContainer)
			{
				el.SetAttribute("style", htmlStyle);
			}
			else
			{
				ExportChildrenToHTML(writer, parentEL);
				return parentEL;
			}

			return el;
		}

		public override void ExportToPackage(RenderPackage package)
		{
			if (this.image != null)
			{
				// Pixels of the fill colour become transparent before the image is added.
				if (this.RenderDoc.RenderTarget == RenderTarget.Image) { this.image.MakeTransparent(RenderItemGraphics.transparentColor); }
				package.AddImage(this.image);
			}
			ExportChildrenToPackage(package);
		}

		public override XmlNode ExportToXAP(XmlDocument writer)
		{
			if (image == null)
			{
				return null;
			}
			
			string title = this.Title;
			string titleLower = title.ToLower();
			if (titleLower.Length == 0)
			{
				titleLower = "img";
			}
			
			string imageUri;
			using (Stream imgStream = this.RenderDoc.GetExportHelperFileSaveStream(titleLower, PreferredFileExtentsion, out imageUri))
			{
				image.Save(imgStream, PreferredFormat);
			}

			XmlElement imgEl = writer.CreateElement("item");
			imgEl.SetAttribute("id", String.Concat(XmlItemIdPrefix, this.itemID));
			imgEl.SetAttribute("uri", "/" + imageUri);

			Rectangle rect = Bounds;
			// A width or height of exactly 1 is written as 2; other sizes are kept.
			if (rect.Width == 1) { rect.Width = 2; }
			if (rect.Height == 1) { rect.Height = 2; }
			RenderItem.SetRectAttributesAtXml(imgEl, rect);
			if (opacity != 255) { imgEl.SetAttribute("alpha", opacity.ToString()); }
			if (this.Animation != null) { imgEl.SetAttribute("visible", this.Animation.StartVisibility.ToString()); }
			
			if (!HasChildren)
			{
				return imgEl;
			}

			// With children, a fragment returns this item followed by the children's nodes as
			// siblings, not nested.
			XmlDocumentFragment retEl = writer.CreateDocumentFragment();
			retEl.AppendChild(imgEl);
			this.ExportChildrenToXAP(writer, retEl);
			return retEl;
		}
	}
}
