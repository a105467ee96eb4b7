/*
 * Draws an image-backed item whose pixels come from the subclass through ImageSize and GetImage,
 * with optional clipping, transparency and per-item image attributes. The clipping rectangle is
 * kept in image pixel coordinates, while tracking rectangles arrive in view coordinates.
 * ClippingRectFromTrackingRect maps view to image coordinates, and GetUnclippedBounds maps back,
 * through the rotation angle (0, 90, 180 or 270) and the flip state. ResetOriginImage and
 * SetClippedImage switch the bounds between the full image and the kept clip, and rescale the
 * children's relative positions to match. Document saves and undo states store the clip
 * differently. When exporting to a metafile, DrawSelf can render the item through a bitmap.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Runtime.Serialization;

using System.Drawing;
using System.Drawing.Imaging;

using System.Windows.Forms;

using ObdaRa.Coach.Drawing;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Graph.Pages;

using ObdaRa.Shared.Utils;

namespace ObdaRa.Coach.Graph
{
	/// <summary>
	/// GraphItemImage
	/// </summary>
	[Serializable]
	public abstract class GraphItemImage : GraphItem, ISupportsTransparency
	{
		protected abstract Size ImageSize { get; }
		protected abstract Image GetImage();

		protected abstract void OnDrawInvalidImage(DrawContext d);

		#region Clipping

		public override bool CanBeClipped
		{
			get
			{
				return true;
			}
		}
		//set with rotated coordinates!!
		//the clipping rectangle is stored when clipped, empty otherwise
		private Rectangle m_clipRectangle = Rectangle.Empty;

		public bool CanDrawClipping()
		{
			// True for 0, 90, 180 and 270 and any other multiple of 90; the switch statements
			// below map coordinates only for those four angles.
			return (RotationAngle % 90 == 0);
		}

		private Rectangle ClippingRect
		{
			get { return m_clipRectangle; }
			set { m_clipRectangle = value; }
		}

		private bool m_clipped;
		public override bool IsClipped
		{
			get { return m_clipped; }
			// Setting the flag while ClippingRect is empty always ends with false and returns
			// early, so the aspect ratio and view size are then left untouched.
			set
			{
				m_clipped = value;
				if (HasInvalidClippingRect())
				{
					m_clipped = false;
					return;
				}
				UpdateAspectRatio();
				GraphView view = AppData.ViewAct;
				if (view != null)
				{
					view.UpdateSize();
				}
			}
		}

		protected override void InitFlags()
		{
			base.InitFlags ();
			m_canBeGroup = true;
			m_allowResize = true;
			m_allowEditSize = true;
			m_allowRotate = true;
			m_allowFlip = true;
		}

		public GraphItemImage()
		{
		}

		protected GraphItemImage(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// The Persistence bit marks a document save; without it the data is an undo state,
			// which has its own clip layout.
			bool forPersistence = ((context.State & StreamingContextStates.Persistence) != 0);

			if (forPersistence)
			{
				DeserializeClippingRectFromDataBase(info);				// clipping rectangle
			}
			else
			{
				DeserializeClippingRectFromUndoState(info);
			}
			DeserializeItemFlip(info);
		}

		private void DeserializeClippingRectFromDataBase(SerializationInfo info)
		{
			// restore original 
			RestoreClippingRect(info);
			// The document format has no clipped flag: a non-empty rectangle is itself the sign
			// that the item was saved clipped.
			if (m_clipRectangle != Rectangle.Empty)
			{
				IsClipped = true;
			}
		}

		private void RestoreClippingRect(SerializationInfo info)
		{
			// restore original 
			m_clipRectangle.X = DeserializeInt0(info, "clip_x");
			m_clipRectangle.Y = DeserializeInt0(info, "clip_y");
			m_clipRectangle.Size = new Size(DeserializeInt0(info, "clip_width"), DeserializeInt0(info, "clip_height"));
		}

		private void DeserializeClippingRectFromUndoState(SerializationInfo info)
		{
			// restore original state
			RestoreClippingRect(info);
			// Undo states keep the rectangle even when unclipped, so a clip removed by
			// ResetOriginImage can still be reapplied by SetClippedImage after an undo.
			m_clipped = (DeserializeInt0(info, "clipped") == 1);
		}

		private void SerializeClippingRectToDataBase(SerializationInfo info)
		{
			// An unclipped item saves Empty, so a clip kept after ResetOriginImage does not
			// survive a document save.
			Rectangle saveRect = (IsClipped ? m_clipRectangle : Rectangle.Empty);
			SaveClippingRect(info, saveRect);
		}

		private static void SaveClippingRect(SerializationInfo info, Rectangle saveRect)
		{
			info.AddValue("clip_x", saveRect.X);
			info.AddValue("clip_y", saveRect.Y);
			info.AddValue("clip_width", saveRect.Size.Width);
			info.AddValue("clip_height", saveRect.Size.Height);
		}

		private void SerializeClippingRectToUndoState(SerializationInfo info)
		{
			// save current state
			Rectangle saveRect = ClippingRect;
			SaveClippingRect(info, saveRect);
			info.AddValue("clipped", (m_clipped ? 1 : 0));
		}

		protected override void OnGetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.OnGetObjectData(info, context);
			bool forPersistence = ((context.State & StreamingContextStates.Persistence) != 0);
			if (forPersistence)
			{
				SerializeClippingRectToDataBase(info);
			}
			else
			{
				SerializeClippingRectToUndoState(info);
			}
			SerializeItemFlip(info);
		}
		
		public override void SetClipBoardData(System.Windows.Forms.IDataObject dataObject)
		{
			if (dataObject == null)
				return;

			// don't copy native object data, copy image as clipboard format (metafile, or png)
			base.SetClipBoardData(dataObject);
			SetClipBoardDataRenderedImage(dataObject);
		}

		/// <summary>
		/// trackingRect is in view coordinates; nothing happens unless it overlaps the current
		/// bounds.
		/// </summary>
		public void ClipImage(Rectangle trackingRect)
		{
			if (this.BoundingRect.IntersectsWith(trackingRect))
			{
				Rectangle presentBoundsRect = this.BoundingRect;

				// rotate clip rect before setting clipping rect
				ClippingRect = ClippingRectFromTrackingRect(trackingRect);
				
				// the bounds of a clipped graphitem is calculated here. No rounding errors!
				this.BoundingRect = Rectangle.Intersect(presentBoundsRect, trackingRect);
		
				SetRotationPoint(this.BoundingRect);

				RealSize = GetRealItemSize();
				
				UpdateGroup(true);
				// Children store positions as factors of the parent bounds, so they re-derive
				// those factors from the new bounds.
				foreach (GraphItem item in Children)
				{
					item.SetFactorPosRel();
				}

				this.IsClipped = true;
				this.Modified = true;
			}
		}

		// rotate trackingRect clockwise, not depending on clipping state and with original imagesize
		protected override void ChangeClipping(GraphView view, Rectangle trackingRect)
		{
			// limitation of trackingRect is done outside this method by OnLimitClippingRect
			
			// Overlimiting of clip rect is done here!
			Rectangle limitRect = this.GetUnclippedBounds();
			// Keeps the clip inside the full image even when the tracking rectangle reaches past
			// it.
			trackingRect.Intersect(limitRect);

			// Calculate new clippingrectangle after limitation of trackingRect
			Rectangle clipRectangle = ClippingRectFromTrackingRect(trackingRect);

			// A clip smaller than the image in either dimension stays clipped. With a 200x100
			// image, a 200x100 clip covers everything and clipping is removed.
			if (clipRectangle.Width < ImageSize.Width || clipRectangle.Height < ImageSize.Height)
			{
				ClippingRect = clipRectangle;
				IsClipped = true;
			}
			else
			{
				// Because the rectangle is emptied first, the IsClipped setter below returns
				// early.
				ClippingRect = Rectangle.Empty;
				IsClipped = false;
			}

			// BoundingRect is directly set with new height/width and in existing rotation point position
			BoundingRect = trackingRect;
			SetRotationPoint(BoundingRect);

			RealSize = GetRealItemSize();

			UpdateGroup(true);
			foreach (GraphItem item in Children)
			{
				item.SetFactorPosRel();
			}

			Modified = true;
		}

		protected override void OnLimitClippingRect(ref Rectangle trackingRect)
		{
			// Applies the same limit while the user drags, so the tracking rectangle never grows
			// past the full image.
			Rectangle limitRect = this.GetUnclippedBounds();
			trackingRect.Intersect(limitRect);
		}

		#endregion

		#region Reset

		public void ResetOriginImage()
		{
			// Expands to the full image but leaves ClippingRect in place, so SetClippedImage can
			// restore the same clip later.
			if (IsClipped && ! HasInvalidClippingRect())
			{
				Point loc = this.BoundingRect.Location;
				// Reads the current BoundingRect and, as side effects, updates RealSize,
				// AspectRatio and the children's factors, so it must run before the bounds are
				// replaced.
				Rectangle newBounds = GetNewBoundsFullsize();

				this.BoundingRect = newBounds;
				RealSize = GetRealItemSize();
				this.UpdateAfterReset();

				// The offset from the new location back to the old one. For example, old (100,50)
				// and new (60,30) give a move of (40,20).
				Size delta = new Size(loc.X - newBounds.X, loc.Y - newBounds.Y);
				this.PosChange(delta);

				UpdateGroup(true);
				IsClipped = false;
				Modified = true;
			}
		}

		public void SetClippedImage()
		{
			// Without a kept clip there is nothing to reapply, so only the flag is cleared.
			if (HasInvalidClippingRect())
			{
				IsClipped = false;
				return;
			}

			Point loc = BoundingRect.Location;
			Rectangle newBounds = GetNewBoundsClipped();

			this.BoundingRect = newBounds;
			this.UpdateAfterReset();

			Size delta = new Size(loc.X - newBounds.X, loc.Y - newBounds.Y);
			this.PosChange(delta);

			UpdateGroup(true);
			IsClipped = true;
			Modified = true;
		}

		/// <summary>
		/// Computes the clipped bounds and re-expresses each child factor relative to them.
		/// Unrotated, a factor of 0.5 on a 200-pixel-wide image is x=100; with clip X=50 and W=100
		/// it becomes (100-50)/100 = 0.5.
		/// </summary>
		private Rectangle GetNewBoundsClipped()
		{
			Point loc = BoundingRect.Location;
			Rectangle newBounds = Rectangle.Empty;

			if (IsRotated)
			{
				newBounds = Rectangle.Round(GetBoundsRotated(GetClippedBoundsNonRotated()));
				Size delta = new Size(loc.X - newBounds.X, loc.Y - newBounds.Y);

				foreach (GraphItem item in Children)
				{
					// Translate item to real position
					PointF itemPosFactorAbsRel = item.FactorPosRel;
					// In the rotated case, factors are turned into offsets within the current
					// bounds, shifted by the bounds move and divided by the new size.
					PointF itemPosBoundsRel = new PointF(itemPosFactorAbsRel.X * BoundingRect.Width, item.FactorPosRel.Y * BoundingRect.Height);
					PointF itemPosBoundsRelMoved = new PointF((float)(itemPosBoundsRel.X + delta.Width), (float)(itemPosBoundsRel.Y + delta.Height));
					PointF newItemPosRel = new PointF(itemPosBoundsRelMoved.X / (float)newBounds.Width, itemPosBoundsRelMoved.Y / (float)newBounds.Height);
					item.FactorPosRel = newItemPosRel;
				}
			}
			else
			{
				newBounds = GetClippedBoundsNonRotated();

				foreach (GraphItem item in Children)
				{
					PointF itemPosFactorAbsRel = item.FactorPosRel;
					// Here child factors are relative to the full image and are converted to image
					// pixels before being made relative to the clip.
					PointF itemPosFactorAbs = new PointF(itemPosFactorAbsRel.X * ImageSize.Width, item.FactorPosRel.Y * ImageSize.Height);
					PointF newItemPosRel = new PointF((itemPosFactorAbs.X - ClippingRect.X) / ClippingRect.Width, (itemPosFactorAbs.Y - ClippingRect.Y) / ClippingRect.Height);
					item.FactorPosRel = newItemPosRel;
					item.Modified = true;
				}
			}
			return newBounds;
		}

		private Rectangle GetNewBoundsFullsize()
		{
			Point loc = BoundingRect.Location;
			Rectangle newBounds = Rectangle.Empty;

			if (IsRotated)
			{
				newBounds = Rectangle.Round(GetBoundsRotated(GetOriginBoundsNonRotated()));
				Size delta = new Size(loc.X - newBounds.X, loc.Y - newBounds.Y);

				foreach (GraphItem item in Children)
				{
					PointF itemPosFactorAbsRel = item.FactorPosRel;
					PointF itemPosBoundsRel = new PointF(itemPosFactorAbsRel.X * BoundingRect.Width, item.FactorPosRel.Y * BoundingRect.Height);
					PointF itemPosBoundsRelMoved = new PointF((float)(itemPosBoundsRel.X + delta.Width), (float)(itemPosBoundsRel.Y + delta.Height));
					PointF newItemPosRel = new PointF(itemPosBoundsRelMoved.X / (float)newBounds.Width, itemPosBoundsRelMoved.Y / (float)newBounds.Height);
					item.FactorPosRel = newItemPosRel;
				}
			}
			else
			{
				newBounds = GetOriginBoundsNonRotated();

				foreach (GraphItem item in Children)
				{
					PointF itemPosFactorAbsRel = item.FactorPosRel;
					// This is the inverse of the clipped mapping. With clip X=50 and W=100 on a
					// 200-pixel image, a factor of 0 becomes (50+0)/200 = 0.25.
					PointF itemPosFactorAbs = new PointF(itemPosFactorAbsRel.X * ClippingRect.Width, item.FactorPosRel.Y * ClippingRect.Height);
					PointF newItemPosRel = new PointF((ClippingRect.X + itemPosFactorAbs.X) / ImageSize.Width, (ClippingRect.Y + itemPosFactorAbs.Y) / ImageSize.Height);
					item.FactorPosRel = newItemPosRel;
					item.Modified = true;
				}
			}
			return newBounds;
		}

		private void UpdateAfterReset()
		{
			GraphView view = AppData.ViewAct;
			if (view != null)
			{
				foreach (GraphItem item in Children)
				{
					// Places each child from its factor and the parent's new bounds; this only
					// happens when there is an active view.
					item.SetBoundsFromRotatePointAndFactorPosRel(BoundingRect);
				}
			}
		}

		private void PosChange(Size delta)
		{
			GraphView view = AppData.ViewAct;
			if (view != null)
			{
				// BeginMove and EndMove bracket MoveBy, so the shift runs as one move operation.
				DrawToolManager.BeginMove();
				MoveBy(view, delta);
				DrawToolManager.EndMove();

				// to make sure that part of the image become visible when resetting
				view.Repaint();
			}
		}

		/// <summary>
		/// Scales the clipped bounds up to the full image. With image 200x100, clip (50,0,100,100)
		/// and bounds (10,10,50,50), ratio is (2,1), distance X = 50/200*50*2 = 25, and the result
		/// is (-15,10,100,50). RealSize is scaled by the same ratio.
		/// </summary>
		private Rectangle GetOriginBoundsNonRotated()
		{
			//set with rotated coordinates!!
			Size clipSize = ClippingRect.Size;
			Size imgSize = ImageSize;
			SizeF ratio = new SizeF((float)imgSize.Width / (float)clipSize.Width, (float)imgSize.Height / (float)clipSize.Height);

			Rectangle currBounds = BoundingRectNoneRotated;
			PointF distance = new PointF((float)ClippingRect.X / imgSize.Width * currBounds.Width * ratio.Width, (float)ClippingRect.Y / imgSize.Height * currBounds.Height * ratio.Height);
			PointF newLoc = new PointF(currBounds.X - distance.X, currBounds.Y - distance.Y);
			RectangleF newBounds = new RectangleF(newLoc.X, newLoc.Y, currBounds.Width * ratio.Width, currBounds.Height * ratio.Height);

			RealSize = ScaleSize(RealSize, ratio);
			AspectRatio = RealSize.Width / (float)RealSize.Height;

			return Rectangle.Round(newBounds);
		}

		/// <summary>
		/// Shrinks full-image bounds to the clip. With bounds (0,0,100,50), image 200x100 and clip
		/// (50,0,100,100), ratio is (0.5,0.5), the offset is 25, and the result is (25,0,50,50).
		/// RealSize takes the new size.
		/// </summary>
		private Rectangle GetClippedBoundsNonRotated()
		{
			//set with rotated coordinates!!
			Rectangle currBounds = BoundingRectNoneRotated;
			Rectangle clipRect = ClippingRect;
			Size imgSize = ImageSize;
			PointF ratio = new PointF((float)currBounds.Width / (float)imgSize.Width, (float)currBounds.Height / (float)imgSize.Height);

			PointF distance = new PointF((float)ClippingRect.X / imgSize.Width * currBounds.Width, (float)ClippingRect.Y / imgSize.Height * currBounds.Height);
			PointF newLoc = new PointF(currBounds.X + distance.X, currBounds.Y + distance.Y);
			RectangleF newBounds = new RectangleF(newLoc.X, newLoc.Y, clipRect.Width * ratio.X, clipRect.Height * ratio.Y);

			RealSize = newBounds.Size;
			AspectRatio = RealSize.Width / (float)RealSize.Height;

			return Rectangle.Round(newBounds);
		}

		#endregion

		/// <summary>
		/// Maps a view rectangle to image pixels relative to the unclipped bounds. At 90 and 270
		/// degrees the axes swap, so width and height are crossed. At angle 0, with unclipped
		/// bounds (0,0,100,50), image 200x100 and tracking (25,0,50,50), the result is
		/// (50,0,100,100). Angles outside the four cases leave the offset at zero.
		/// </summary>
		private Rectangle ClippingRectFromTrackingRect(Rectangle trackingRect)
		{
			//set with rotated coordinates!!
			Rectangle boundingRect = GetUnclippedBounds();
			RectangleF trackRectInter = (RectangleF)Rectangle.Intersect(trackingRect, boundingRect);
			SizeF imageSize = (SizeF)ImageSize;
			PointF distance = PointF.Empty;
			bool reversed = false;
			switch (RotationAngle)
			{
				case 0:
					distance = new PointF(trackRectInter.X - boundingRect.X, trackRectInter.Y - boundingRect.Y);
					break;
				case 90:
					distance = new PointF(boundingRect.Bottom - trackRectInter.Bottom, trackRectInter.X - boundingRect.X);
					reversed = true;
					break;
				case 180:
					distance = new PointF(boundingRect.Right - trackRectInter.Right, boundingRect.Bottom - trackRectInter.Bottom);
					break;
				case 270:
					distance = new PointF(trackRectInter.Y - boundingRect.Y, boundingRect.Right - trackRectInter.Right);
					reversed = true;
					break;
			}

			RectangleF clipRect = RectangleF.Empty;
			if (!reversed)
			{
				clipRect.X = (imageSize.Width * distance.X / boundingRect.Width);
				clipRect.Y = (imageSize.Height * distance.Y / boundingRect.Height);

				clipRect.Width = (imageSize.Width * trackRectInter.Width / boundingRect.Width);
				clipRect.Height = (imageSize.Height * trackRectInter.Height / boundingRect.Height);
			}
			else
			{
				clipRect.X = (imageSize.Width * distance.X / boundingRect.Height);
				clipRect.Y = (imageSize.Height * distance.Y / boundingRect.Width);

				clipRect.Width = (imageSize.Width * trackRectInter.Height / boundingRect.Height);
				clipRect.Height = (imageSize.Height * trackRectInter.Width / boundingRect.Width);
			}
			// A flip mirrors the clip inside the image. A horizontal flip of X=50, W=100 on a
			// 200-pixel image gives 200-100-50 = 50.
			if (IsFlipped(FlipStates.Horz))
				clipRect.X = imageSize.Width - clipRect.Width - clipRect.X;
			if (IsFlipped(FlipStates.Vert))
				clipRect.Y = imageSize.Height - clipRect.Height - clipRect.Y;

			return Rectangle.Round(clipRect);
		}

		/// <summary>
		/// Inverse of ClippingRectFromTrackingRect: it rebuilds the bounds the whole image would
		/// have. With bounds (25,0,50,50), clip (50,0,100,100) and image 200x100 at angle 0, X = 25
		/// - 50*50/100 = 0 and width = 200*50/100 = 100, giving (0,0,100,50).
		/// </summary>
		private Rectangle GetUnclippedBounds()
		{
			//set with rotated coordinates!!
			if (!IsClipped)
				return this.BoundingRect;

			RectangleF clipRect = (RectangleF)ClippingRect;
			// A clip without positive size cannot scale anything, so the current bounds are
			// returned unchanged.
			if (clipRect.Width <= 0 || clipRect.Height <= 0)
				return this.BoundingRect;

			RectangleF boundingRect = BoundingRectF;
			SizeF imageSize = (SizeF)ImageSize;
			PointF distanceClippedOrg = PointF.Empty;
			bool reversed = false;
			switch (RotationAngle)
			{
				case 0:
					distanceClippedOrg = clipRect.Location;
					break;
				case 90:
					distanceClippedOrg = new PointF(clipRect.Y, imageSize.Width - clipRect.Right);
					reversed = true;
					break;
				case 180:
					distanceClippedOrg = new PointF(imageSize.Width - clipRect.Right, imageSize.Height - clipRect.Bottom);
					break;
				case 270:
					distanceClippedOrg = new PointF(imageSize.Height - clipRect.Bottom, clipRect.Left);
					reversed = true;
					break;
			}

			if (IsFlipped(FlipStates.Horz))
			{
				if (reversed)
					distanceClippedOrg.Y = imageSize.Width - clipRect.Width - distanceClippedOrg.Y;
				else
					distanceClippedOrg.X = imageSize.Width - clipRect.Width - distanceClippedOrg.X;
			}
			if (IsFlipped(FlipStates.Vert))
			{
				if (reversed)
					distanceClippedOrg.X = imageSize.Height - clipRect.Height - distanceClippedOrg.X;
				else
					distanceClippedOrg.Y = imageSize.Height - clipRect.Height - distanceClippedOrg.Y;
			}

			RectangleF unclippedBounds = RectangleF.Empty;
			if (!reversed)
			{
				unclippedBounds.X = boundingRect.X - distanceClippedOrg.X * boundingRect.Width / clipRect.Width;
				unclippedBounds.Y = boundingRect.Y - distanceClippedOrg.Y * boundingRect.Height / clipRect.Height;

				unclippedBounds.Width = imageSize.Width * boundingRect.Width / clipRect.Width;
				unclippedBounds.Height = imageSize.Height * boundingRect.Height / clipRect.Height;
			}
			else
			{
				unclippedBounds.X = boundingRect.X - distanceClippedOrg.X * boundingRect.Height / clipRect.Width;
				unclippedBounds.Y = boundingRect.Y - distanceClippedOrg.Y * boundingRect.Width / clipRect.Height;

				unclippedBounds.Width = imageSize.Height * boundingRect.Width / clipRect.Height;
				unclippedBounds.Height = imageSize.Width * boundingRect.Height / clipRect.Width;
			}
			return Rectangle.Round(unclippedBounds);
		}

		public bool HasInvalidClippingRect()
		{
			return ClippingRect == Rectangle.Empty;
		}

		protected override void DrawSelf(DrawContext d)
		{
			// Because && binds tighter than ||, any rotated item takes the bitmap path whatever
			// its image type; the clipped, flipped or config conditions apply only when the image
			// is a Metafile.
			if (d.IsExportingToMetafile)
			{
				// draw rotated items, and clipped or flipped metafiles, as bitmap in anticipation of a
				// bug in GDI+, which destroys the metafile when drawing it rotated, clipped or flipped
				if (this.IsRotated || (this.MustExportMetaFileAsBitmap ||
					this.IsClipped || this.IsFlipped(FlipStates.Vert | FlipStates.Horz)) &&
					this.GetImage() is Metafile)
				{
					using (Bitmap bmResult = this.DrawToBitmap(d.Target, d.Flags, true))
					{
						Rectangle rect = this.BoundingRect;
						d.Graphics.DrawImage(bmResult, rect);
					}
					return;
				}
			}
			// draw some other way
			base.DrawSelf(d);
		}

		/// <summary>
		/// Shared by all items: -1 means not read yet, 1 means export as bitmap, 0 means draw the
		/// metafile directly.
		/// </summary>
		private static int mustExportMetaFileAsBitmap = -1;

		private bool MustExportMetaFileAsBitmap
		{
			get
			{
				if (mustExportMetaFileAsBitmap < 0)
				{
					// first try
					mustExportMetaFileAsBitmap = 1;		// assume it must be exported as bitmap

					// The settings value is read once per process. A missing key, an unparsable
					// value or any other failure is swallowed, and the default of 1 is kept.
					try
					{
						// try to read settings from config-file
						System.Configuration.AppSettingsReader reader = new System.Configuration.AppSettingsReader();
						bool mustExport = (bool)reader.GetValue("GraphItemImage.MustExportMetaFileAsBitmap", typeof(bool));
						if (!mustExport)
						{
							// config-file says "not necessary"
							mustExportMetaFileAsBitmap = 0;
						}
					}
					catch { }
				}
				return (mustExportMetaFileAsBitmap > 0);
			}
		}

		protected override void OnDraw(DrawContext d)
		{
			Image img = GetImage();

			// Without an image, the subclass draws its placeholder instead.
			if (img == null)
			{
				this.OnDrawInvalidImage(d);
				return;
			}

			Rectangle rect = BoundingRectNoneRotated;

			ImageAttributes imgAttr = null;
			try
			{
				bool makeTransparent = false;
				// The OriginalImage flag skips both the image attributes and transparency.
				if ((d.Flags & ObdaRa.Coach.Drawing.DrawFlags.OriginalImage) == 0)
				{
					//DrawFlags.OriginalImage is provided to make drawing fast and without much attributes
					//Switch it off when needed
					imgAttr = this.GetImageAttributes();
					if (m_transparency != 255)
					{
						makeTransparent = true;
						if (imgAttr == null)
						{
							imgAttr = new ImageAttributes();
						}
						ImageHelper.MakeTransparentImageAttributes(imgAttr, m_transparency);
					}
				}
				// Clipping or attributes need the DrawImage overload that takes a source
				// rectangle; otherwise the whole image is simply stretched into rect.
				if (IsClipped || imgAttr != null)
				{
					Rectangle srcRect;
					if (IsClipped)
						srcRect = this.ClippingRect;
					else
						srcRect = new Rectangle(Point.Empty, img.Size);

					Image convertedImg;
					// An image without alpha support is converted for transparency at the target
					// size. The source rectangle then covers the whole converted image, because
					// the clip was already applied during conversion.
					if (makeTransparent && !ImageHelper.SupportsAlphaBlending(img))
					{
						convertedImg = ImageHelper.ConvertDrawImageToAlphaPixelFormat(img, rect.Size, srcRect);
						img = convertedImg;
						srcRect = new Rectangle(Point.Empty, convertedImg.Size);
					}
					else
					{
						// A null result means the original image is drawn as it is.
						convertedImg = ImageHelper.ConvertDrawImage(img);
						if (convertedImg != null)
						{
							img = convertedImg;
						}
					}
					d.Graphics.DrawImage(img, rect, srcRect.X, srcRect.Y, srcRect.Width, srcRect.Height, System.Drawing.GraphicsUnit.Pixel, imgAttr);
					// Only the converted copy is disposed here; the image from GetImage is left
					// alone.
					if (convertedImg != null)
					{
						convertedImg.Dispose();
					}
				}
				else
				{
					// default
					d.Graphics.DrawImage(img, rect);
				}
			}
			catch (Exception)
			{
				// Any failure while drawing falls back to the placeholder rather than propagating.
				this.OnDrawInvalidImage(d);
			}
			finally
			{
				if (imgAttr != null)
				{
					// Disposes the attributes whether they were created here or returned by
					// GetImageAttributes, so overrides must return a new instance each time.
					imgAttr.Dispose();
				}
			}
		}

		/// <summary>
		/// Subclasses return image attributes, such as a colour remap, that are applied when
		/// drawing; null means none.
		/// </summary>
		protected virtual ImageAttributes GetImageAttributes()
		{
			return null;
		}

		public override bool SupportsAnimation
		{
			get { return true; }
		}

		#region transparency

		// max. transparency: 0   - 255: min. transparency
		//                    255 -   0: max. transparency
		private byte m_transparency = 255;
		/// <summary>
		/// Stored as is. 255 draws opaque, and any other value makes OnDraw blend the image.
		/// </summary>
		public byte Transparency
		{
			get
			{
				return m_transparency;
			}
			set
			{
				m_transparency = value;
			}
		}

		public bool IsTransparent
		{
			get
			{
				// A value other than 255 counts only when there is an image to blend.
				return (this.m_transparency != 255 && this.SupportsTransparency);
			}
		}

		public bool SupportsTransparency
		{
			get
			{
				return (this.GetImage() != null);
			}
		}

		public override List<Type> ItemPanels
		{
			get
			{
				List<Type> itemPanels = base.ItemPanels;
				// The transparency page is offered only when an image exists.
				if (this.SupportsTransparency)
				{
					itemPanels.Add(typeof(TPageTransparency));
				}
				return itemPanels;
			}
		}

		#endregion
		#region OriginalSize

		public override Size OriginalSize
		{
			// Pixel size of the actual image, which may differ from ImageSize; Empty when there is
			// no image.
			get 
			{
				Image img = GetImage();
				if (img != null)
					return img.Size;
				return Size.Empty;
			}
		}
		#endregion
	}
}
