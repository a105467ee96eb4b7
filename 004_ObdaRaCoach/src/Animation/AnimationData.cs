/*
 * Holds a document's video export settings (viewport rectangle, frame rate, optional last frame
 * and output scale) and renders one frame at a time by drawing the document into a white bitmap
 * sized to the viewport times the scale. Init must be called with the document before rendering or
 * counting frames, because AnimationItems and GetImageForFrame return empty results while no
 * document is set. The viewport handles are built lazily by DrawViewPortHandles, used by
 * HitTestViewPort and GetViewPortCursor, and rebuilt by MoveViewPortHandle. Setting ViewPort drops
 * them. Settings load from and save to a DataRow with the same column names, and every setter
 * reports changes through Modified.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

using System.Data;
using System.Windows.Forms;

using ObdaRa.Coach.Plugins;
using ObdaRa.Coach.Drawing;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Doc;
using ObdaRa.Coach.Graph;
using ObdaRa.Coach.Utils;

namespace ObdaRa.Coach.Animation
{
	public class AnimationData : ICloneable, IVideoFrameImageGenerator
	{
		/// <summary>
		/// Smallest width and height a handle drag can shrink the viewport to.
		/// </summary>
		private static Size ViewPortMinSize = new System.Drawing.Size(100, 100);

		private Document doc;

		private Rectangle viewport = new Rectangle(0, 0, 400, 400);
		private int fps = 16;
		/// <summary>
		/// Null means no fixed end, so LengthFrames works the length out from the animation items.
		/// </summary>
		private int? lastFrame;
		private float scale = 1;

		private bool modified = false;
		/// <summary>
		/// Cached handle rectangles for the current viewport; null means not built yet, so
		/// HitTestViewPort reports no hit until DrawViewPortHandles has run.
		/// </summary>
		private List<GraphItem.ItemHandle> viewport_handles;

		#region Constructors

		public AnimationData()
		{}

		/// <summary>
		/// The lastframe and scale columns may be DB null, which leaves lastFrame null and scale at
		/// 1; an odd size is rounded up, so a stored width of 401 becomes 402.
		/// </summary>
		public AnimationData(DataRow row)
		{
			viewport.X = Convert.ToInt32(row["vp_left"]);
			viewport.Y = Convert.ToInt32(row["vp_top"]);
			viewport.Width = Convert.ToInt32(row["vp_width"]);
			viewport.Height = Convert.ToInt32(row["vp_height"]);
			FixViewPortSize();
			
			fps = Convert.ToInt32(row["fps"]);

			if (!row.IsNull("lastframe"))
			{
				lastFrame = Convert.ToInt32(row["lastframe"]);
			}

			if (!row.IsNull("scale"))
			{
				scale = Convert.ToSingle(row["scale"]);
			}
		}

		/// <summary>
		/// Clears Modified on every animation item under the root so a freshly loaded document
		/// starts unchanged; reading AnimationItems also links each animation back to its item.
		/// </summary>
		public void Init(Document doc)
		{
			this.doc = doc;
			List<AnimationItem> animList = this.AnimationItems;
			foreach (AnimationItem anim in animList)
			{
				anim.Modified = false;
			}
		}

		#endregion

		#region IVideoFrameImageGenerator Methods

		/// <summary>
		/// Returns null with no document or a zero-sized viewport; otherwise the bitmap is the
		/// viewport times the scale, rounded, so 400x300 at scale 1.5 gives 600x450, and the caller
		/// owns it.
		/// </summary>
		public Bitmap GetImageForFrame(int framenr)
		{
			if (doc == null || this.viewport.Width == 0 || this.viewport.Height == 0)
			{
				return null;
			}
			
			// If no frames support this animation, give one frame
			if (LengthFrames == 0)
			{
				// With no frames at all, the draw context gets frame -1 in place of the requested
				// number.
				framenr = -1;
			}

			Bitmap bmp = new Bitmap((int)Math.Round(viewport.Width * scale), (int)Math.Round(viewport.Height * scale));
			using (Graphics graphics = Graphics.FromImage(bmp))
			{
				graphics.SmoothingMode = SmoothingMode.HighQuality;
				graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
				graphics.FillRectangle(Brushes.White, 0, 0, bmp.Width, bmp.Height);

                DrawContext dc = new DrawContext(graphics, DrawTarget.VideoFrame);
				dc.VideoFrameNr = framenr;
				dc.VideoViewPort = this.ViewPort;
				dc.VideoScale = this.scale;

				doc.Draw(dc);
			}

			return bmp;
		}

		#endregion

		#region Properties

		public int FPS
		{
			get { return this.fps; }
			set
			{
				if (this.fps != value)
				{
					this.fps = value;
					this.Modified = true;
				}
			}
		}

		public int LastFrame
		{
			// Reads back -1 when no last frame is set; any negative value written clears it, and
			// the setter marks Modified even when the value is unchanged.
			get { return (this.lastFrame == null ? -1 : (int)this.lastFrame); }
			set
			{
				if (value < 0)
				{
					this.lastFrame = null;
				}
				else
				{
					this.lastFrame = value;
				}

				Modified = true;
			}
		}

		public Rectangle ViewPort
		{
			get { return this.viewport; }
			set
			{
				if (this.viewport != value)
				{
					this.viewport = value;
					FixViewPortSize();
					this.Modified = true;
					// The cached handles were built for the old rectangle, so they are dropped and
					// rebuilt on the next draw.
					this.viewport_handles = null;
				}
			}
		}
		/// <summary>
		/// Rounds an odd width or height up by one, so 101x100 becomes 102x100.
		/// </summary>
		protected void FixViewPortSize()
		{
			if (viewport.Width % 2 == 1) 
			{
				viewport.Width++;
			}
			if (viewport.Height % 2 == 1) 
			{
				viewport.Height++;
			}
		}

		/// <summary>
		/// Builds a new list on each call by walking every descendant of the root; items without an
		/// animation are skipped, and a missing back-reference to the owning item is filled in.
		/// </summary>
		public List<AnimationItem> AnimationItems
		{
			get 
			{
				List<AnimationItem> animList = new List<AnimationItem>();
				if (doc != null)
				{
					GraphItem root = doc.RootItem;
					if (root != null)
					{
						foreach (GraphItem child in root.ChildrenRecursive)
						{
							if (child.SupportsAnimation && child.Animation != null)
							{
								if (child.Animation.GraphItem == null)
								{
									child.Animation.GraphItem = child;
								}
								animList.Add(child.Animation);
							}
						}
					}
				}
				return animList;
			}
		}

		/// <summary>
		/// A fixed last frame wins; otherwise the length is one more than the largest
		/// LastAffectedFrame, so items ending at frames 9 and 24 give 25, and no items give 0.
		/// </summary>
		public int LengthFrames
		{
			get
			{
				if (this.lastFrame != null)
					return (int)this.lastFrame;

				int nrFrames = 0;
				foreach (AnimationItem anim in AnimationItems)
				{
					if (anim.LastAffectedFrame + 1 > nrFrames)
					{
						nrFrames = anim.LastAffectedFrame + 1;
					}
				}

				return nrFrames;
			}
		}

		public int LengthSeconds
		{
			// Rounds up to whole seconds, so 25 frames at 16 fps gives 1.5625, then 2.
			get { return (int)Math.Ceiling((double)LengthFrames / fps); }
		}

		public float Scale
		{
			get { return scale; }
			set
			{
				if (this.scale != value)
				{
					this.scale = value;
					// Zero or a negative value is replaced by 1, and Modified is still set.
					if (scale <= 0) { this.scale = 1; }
					Modified = true;
				}
			}
		}

		public bool Modified
		{
			get { return this.modified; }
			set 
			{
				if (this.modified != value)
				{
					modified = value;
					// The document manager is told only when the flag actually changes.
					AppData.DocMgr.UpdateModified();
				}
			}
		}

		#endregion
	
		public void DrawViewPortHandles(Graphics g)
		{
			if (this.viewport_handles == null)
			{
                viewport_handles = GraphItem.GetSizeHandles(new Size(6, 6), viewport, false);
			}
			foreach (GraphItem.ItemHandle handle in viewport_handles)
			{
                g.FillRectangle(Brushes.Black, handle.Rectangle);
			}
		}

		/// <summary>
		/// Handles are tested before the body, so a handle lying over the edge wins; a handle hit
		/// returns its index plus one, while MoveViewPortHandle takes the zero-based index.
		/// </summary>
		public int HitTestViewPort(Point logPoint)
		{
			// return -1 for no-hit, 0 for body, >0 for handle

			if (this.viewport_handles == null)
			{
				return -1;
			}

			for (int i = 0; i < this.viewport_handles.Count; i++)
			{
				if (viewport_handles[i].HitTest(logPoint))
					return i+1;
			}

			if (viewport.Contains(logPoint))
			{
				return 0;
			}

			return -1;
		}

		public Cursor GetViewPortCursor(Point logPoint)
		{
			int hit = HitTestViewPort(logPoint);
			if (hit < 0)
			{
				return Cursors.Default;
			}
			else if (hit == 0)
			{
				return Cursors.SizeAll;
			}
			else
			{
				return viewport_handles[hit-1].CurrentCursor;
			}
		}

		/// <summary>
		/// Each LockRect component set to 1 marks an edge the handle moves: X the left, Y the top,
		/// Width the right, Height the bottom. For left or top the opposite edge stays fixed, so
		/// with Right 500 and mouse X 450 the delta of 50 is below 100, giving X 400 and width 100.
		/// </summary>
		public void MoveViewPortHandle(int handle, Point mousePos)
		{
			GraphItem.ItemHandle sizeHandle = this.viewport_handles[handle];

			if (sizeHandle.LockRect.X == 1)
			{
				int delta = viewport.Right - mousePos.X;
				if (delta < ViewPortMinSize.Width) 
				{
					viewport.X = viewport.Right - ViewPortMinSize.Width;
					delta = ViewPortMinSize.Width;
				}
				else
				{
					viewport.X = mousePos.X;
				}
				viewport.Width = delta;
			}
			
			if (sizeHandle.LockRect.Y == 1)
			{
				int delta = viewport.Bottom - mousePos.Y;
				if (delta < ViewPortMinSize.Height) 
				{
					viewport.Y = viewport.Bottom - ViewPortMinSize.Height;
					delta = ViewPortMinSize.Height;
				}
				else
				{
					viewport.Y = mousePos.Y;
				}
				viewport.Height = delta;
			}

			if (sizeHandle.LockRect.Width == 1)
			{
                int delta = mousePos.X - viewport.Left;
				if (delta < ViewPortMinSize.Width) 
				{
					delta = ViewPortMinSize.Width;
				}
				viewport.Width = delta;
			}

			if (sizeHandle.LockRect.Height == 1)
			{
                int delta = mousePos.Y - viewport.Top;
				if (delta < ViewPortMinSize.Height)
				{
					delta = ViewPortMinSize.Height;
				}
				viewport.Height = delta;
			}

			FixViewPortSize();
			// Sizes are made even first, so the handles are rebuilt around the final rectangle.
			this.viewport_handles = GraphItem.GetSizeHandles(new Size(6,6), viewport, false);
			this.Modified = true;
		}


		/// <summary>
		/// Writes the same columns the row constructor reads; an unset last frame is stored as
		/// DBNull so it reads back as null.
		/// </summary>
		public void FillRow(DataRow row)
		{
			row["vp_left"] = viewport.Left;
			row["vp_top"] = viewport.Top;
			row["vp_width"] = viewport.Width;
			row["vp_height"] = viewport.Height;
			row["fps"] = fps;
			if (lastFrame != null)
			{
				row["lastframe"] = lastFrame;
			}
			else
			{
				row["lastframe"] = DBNull.Value;
			}
			row["scale"] = scale;
		}

		#region ICloneable Members

		/// <summary>
		/// Copies only the four settings; the clone has no document or handles and starts
		/// unmodified, so it needs Init before rendering.
		/// </summary>
		public object Clone()
		{
			AnimationData other = new AnimationData();
			other.viewport = this.viewport;
			other.fps = this.fps;
			other.lastFrame = this.lastFrame;
			other.scale = this.scale;

			return other;
		}

		#endregion
	}
}
