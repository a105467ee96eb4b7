/*
 * Lets the user crop the selected image by dragging one of its clip handles. A left press on a
 * handle puts the tool in WannaClip, switches the image to clip-handle display and stores the
 * handle index in DrawToolManager.m_dragHandle. Once DrawToolManager reports that a drag has
 * started, the mode becomes Clipping, and each move pushes that handle to the mouse and redraws a
 * reversible dashed tracking frame. Button up repaints the old region and commits through
 * DrawToolManager.EndClipping, while Escape calls DrawToolManager.Cancel. On idle, the tool hands
 * control back to the select tool when the selection is no longer a clippable image.
 */
namespace ObdaRa.Coach.Drawing
{
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing;
	using System.Windows.Forms;
	using ObdaRa.Coach.Frame;
	using ObdaRa.Coach.Graph;
	using ObdaRa.Coach.Symbols;
	using ObdaRa.Coach.Utils;

	/// <summary>
	/// DrawTool used to clip an image
	/// </summary>
	internal class DrawToolClipImage : DrawTool
	{
		#region Private data

		/// <summary>
		/// Goes None, then WannaClip after a press on a handle, then Clipping once the drag starts;
		/// ResetMode returns it to None on button up or on reset.
		/// </summary>
		private Mode currentMode;
		/// <summary>
		/// Image whose HandleViewMode was switched to viewClipHandle, kept so ResetOldImageItem can
		/// switch it back to viewHandle.
		/// </summary>
		private GraphItemImage clippedImageItem;
		/// <summary>
		/// True once a reversible frame is on screen during the current drag; SafeRepaintRect
		/// relies on it to erase and restore the frame around a repaint.
		/// </summary>
		private bool trackingRectShown;
		/// <summary>
		/// Shared table of cursor names indexed by handle number, filled on first use.
		/// </summary>
		private static string[] handleCursorNames;

		#endregion

		public DrawToolClipImage(EDrawShape shape, CmdId cmdId)
		{
			this.Init(shape, cmdId);
		}

		#region Internal state management

		public override void Init()
		{
			// Do nothing
		}

		public override void ResetInternalStatus()
		{
			base.ResetInternalStatus();
			// ResetMode also gives the clipped image its normal handles back.
			this.ResetMode();
		}

		private void ResetMode()
		{
			this.currentMode = Mode.None;
			this.ResetOldImageItem();
			this.trackingRectShown = false;
		}

		private void ResetOldImageItem()
		{
			if (this.clippedImageItem != null)
			{
				// Normal handles are restored before the reference is dropped, so an image is
				// never left showing clip handles after the tool lets go of it.
				this.clippedImageItem.HandleViewMode = ObdaRa.Coach.Graph.EHandleViewMode.viewHandle;
				this.clippedImageItem = null;
			}
		}

		/// <summary>
		/// This method is called when the application goes idle.
		/// If current selection was lost, it resets this tool
		/// </summary>
		public override void OnToolIdle()
		{
			base.OnToolIdle();

			// Verify that the tool is still valid
			if (!this.IsToolStillValid())
			{
				// image not selected anymore
				DrawToolManager.SetSelectTool();
				return;
			}
		}

		private bool IsToolStillValid()
		{
			// Check that an image is still selected
			GraphView view = AppData.DocMgr.ActiveView;
			if (view == null)
			{
				return false;
			}

			// Only a selection that is a GraphItemImage counts; any other selection, or none,
			// makes the tool invalid.
			GraphItemImage imageItem = view.GetSelection as GraphItemImage;
			if (imageItem == null)
			{
				// no longer selected -> clip image no longer valid
				return false;
			}

			return imageItem.CanDrawClipping();
		}
		#endregion

		#region Cursor management

		public override void SetToolCursor()
		{
			DrawTool.SetCursor(DrawTool.LoadCursor("ClipImage"));
		}

		private void SetHandleCursor(GraphView view, Point point)
		{
			int handle;
			// While idle the cursor follows whatever handle is under the mouse; during a press or
			// drag it stays on the handle being dragged, even when the mouse leaves that handle.
			if (this.currentMode == Mode.None)
			{
				handle = HitTestImageHandle(view, point);
			}
			else
			{
				handle = DrawToolManager.m_dragHandle;
			}

			// A negative value means no handle, so the tool cursor is used.
			if (handle >= 0)
			{
				string cursorName = GetCursorNameFromHandle(handle);
				if (!string.IsNullOrEmpty(cursorName))
				{
					DrawTool.SetCursor(DrawTool.LoadCursor(cursorName));
					return;
				}
			}

			// all other cases use the default cursor
			this.SetToolCursor();
		}

		// Returns the name of the cursor matching the given handle, or null
		private string GetCursorNameFromHandle(int handle)
		{
			if (handleCursorNames == null)
			{
				// Handle 0 gets the NW cursor, 1 gets N, and so on clockwise to 7, which gets W.
				handleCursorNames = new string[]
				{
					"ClipImageNW",
					"ClipImageN",
					"ClipImageNE",
					"ClipImageE",
					"ClipImageSE",
					"ClipImageS",
					"ClipImageSW",
					"ClipImageW"
				};
			}

			// Any index outside 0 to 7 gives null, and SetHandleCursor then falls back to the tool
			// cursor.
			if (handle >= 0 && handle < handleCursorNames.Length)
			{
				return handleCursorNames[handle];
			}

			return null;
		}

		#endregion

		#region Event handlers

		public override void OnLeftButtonDown(GraphView view, Point point)
		{
			base.OnLeftButtonDown(view, point);

			// Do nothing if it was a double click
			if (IsDoubleClick(point))
			{
				// Ignore double click
				return;
			}

			// update the cursor prior to the hit test
			this.SetHandleCursor(view, point);

			// If an image is selected and the mouse button is down on the image
			// start a clipping operation
			GraphItemImage imageItem;
			int handle;
			// True only for a hit on a handle; a press on the image body returns false but still
			// sets imageItem.
			if (HitTestImage(view, point, out imageItem, out handle))
			{
				// No drag yet: OnMouseMove switches to Clipping only after
				// DrawToolManager.IsStartDragging accepts the movement, so a plain click never
				// clips.
				this.currentMode = Mode.WannaClip;
				this.trackingRectShown = false;

				// Make sure that the previous item is reset as it may not
				// be the same item as the one we are currently clipping
				this.ResetOldImageItem();
				this.clippedImageItem = imageItem;
				// Switching the display mode and then repainting makes the image show its clip
				// handles.
				this.clippedImageItem.HandleViewMode = ObdaRa.Coach.Graph.EHandleViewMode.viewClipHandle;

				DrawToolManager.m_dragHandle = handle;

				this.clippedImageItem.RepaintItem(view);
				return;
			}

			// A press on the body of the selected image keeps this tool in Mode.None; a press
			// anywhere else returns to the select tool.
			if (imageItem == null)
			{
				// no image selected
				DrawToolManager.SetSelectTool();
			}
		}

		public override void OnMouseMove(GraphView view, Point point)
		{
			base.OnMouseMove(view, point);

			// update the cursor before the nested if block
			this.SetHandleCursor(view, point);

			// With no handle pressed, a move only updates the cursor.
			if (this.currentMode == Mode.WannaClip)
			{
				if (DrawToolManager.IsStartDragging(point))
				{
					this.currentMode = Mode.Clipping;
					DrawToolManager.BeginClipping();
				}
			}
			else if (this.currentMode == Mode.Clipping)
			{
				// clip the item
				ClipItemAndRepaint(view, point);
			}
		}

		public override void OnLeftButtonUp(GraphView view, Point point)
		{
			base.OnLeftButtonUp(view, point);

			// Only a real drag commits; a press and release without movement just resets.
			if (this.currentMode == Mode.Clipping)
			{
				// Repaint the first time to compute the repaint regions
				this.RepaintTrackingRect(view);
				
				// End the clipping operation -> updates the clipping positions
				DrawToolManager.EndClipping();
				
				// Repaint the second time with the new items locations.
				this.EndRepaintTrackingRect(view);
			}

			// Runs in every mode, so the image always gets its normal handles back.
			this.ResetMode();
		}

		public override void OnCancel(GraphView view)
		{
			// The manager is cancelled only if a drag actually began; the base cancel always runs.
			if (this.currentMode == Mode.Clipping)
			{
				DrawToolManager.Cancel();
			}

			base.OnCancel(view);
		}

		#endregion

		#region Clipping methods

		// Returns the hit test index that was computed
		private int HitTestImageHandle(GraphView view, Point point)
		{
			GraphItemImage imageItem = view.GetSelection as GraphItemImage;
			if (imageItem == null)
			{
				// no image selected
				return -1;
			}

			Point ptLogical = DrawMetrics.FromView(view).Device2World(point);
			// A HitTest result above zero counts as a hit, so subtracting 1 turns it into a
			// 0-based handle index and a miss into -1; for example, a result of 3 gives handle 2,
			// the NE cursor.
			return imageItem.HitTest(view, ptLogical, HitMode.HitForResize) - 1;
		}

		private bool HitTestImage(
			GraphView view,
			Point point,
			out GraphItemImage imageItem,
			out int handle)
		{
			// Cleared first, so a false return with a null imageItem means that no image is
			// selected or hit.
			imageItem = null;
			handle = -1;

			GraphItemImage selectedImageItem = view.GetSelection as GraphItemImage;
			if (selectedImageItem == null)
			{
				// no image selected
				return false;
			}

			Point ptLogical = DrawMetrics.FromView(view).Device2World(point);

			// Check if there is a hit on the handle
			handle = selectedImageItem.HitTest(view, ptLogical, HitMode.HitForResize) - 1;
			if (handle >= 0)
			{
				imageItem = selectedImageItem;
				return true;
			}

			// Check if the point is on the image -> retry
			if (selectedImageItem.HitTest(view, ptLogical, HitMode.HitForSelect) > 0)
			{
				// The image is reported without a handle, so the caller keeps the tool active
				// instead of switching to select.
				imageItem = selectedImageItem;
			}

			return false;
		}

		private void ClipItemAndRepaint(GraphView view, Point point)
		{
			if (this.clippedImageItem == null)
			{
				return;
			}

			// Repaints the area under the previous frame, and UpdateCanvas flushes it, so the old
			// frame is gone before the new one is drawn.
			this.RepaintTrackingRect(view);

			// Update the screen to remove the artifacts before drawing the frame
			view.UpdateCanvas();

			Point pt = DrawMetrics.FromView(view).Device2World(point);

			// Don't accept negative values as the W and H of the rectangle are
			// computed using a substraction.
			if (pt.X < 0)
			{
				// For example, a drag to world point (-15, 40) is clamped to (0, 40).
				pt.X = 0;
			}

			if (pt.Y < 0)
			{
				pt.Y = 0;
			}

			// Verify that the constrains hold
			this.clippedImageItem.MoveHandleTo(DrawToolManager.m_dragHandle, pt);

			// Draw the rect
			DrawTrackingRect(view, this.clippedImageItem.TrackingRect);
			// Records that a frame is now on screen, for SafeRepaintRect.
			this.trackingRectShown = true;
		}

		private void DrawTrackingSelection(GraphView view, GraphItem item)
		{
			this.DrawTrackingRect(view, item.TrackingRect);
		}

		#endregion

		#region DrawTool overrides

		/// <summary>
		/// The frame is drawn reversibly, straight on screen, so a repaint under it would leave
		/// half a frame. Drawing it once erases it, the base repaint runs, and drawing it again
		/// restores it.
		/// </summary>
		public override void SafeRepaintRect(GraphView view, Rectangle rect)
		{
			// Turn off the tracking mode if it's on
			if (this.trackingRectShown &&
				this.currentMode == Mode.Clipping &&
				this.clippedImageItem != null)
			{
				// removes the tracking rectangle
				DrawTrackingSelection(view, this.clippedImageItem);
				
				// repaints the part of the image that was clipped and should be removed
				base.SafeRepaintRect(view, rect);
				
				// replaces the tracking rectangle
				DrawTrackingSelection(view, this.clippedImageItem);
			}
			else
			{
				base.SafeRepaintRect(view, rect);
			}
		}

		#endregion

		#region Drawing services

		protected void DrawTrackingRect(GraphView view, Rectangle rect)
		{
			// Offsets by AutoScrollPosition, which Windows Forms reports as zero or negative, to
			// reach client coordinates; for example, x 300 with the view scrolled 100 to the right
			// lands at x 200.
			Rectangle rectTrack = rect;

			Point ptOffsetDevice = view.AutoScrollPosition;
			rectTrack.Offset(ptOffsetDevice.X, view.AutoScrollPosition.Y);

			// Make sure that the rectangle stays in the view
			Rectangle rectClip = Rectangle.Intersect(view.ClientRectangle, rectTrack);

			// DrawReversibleFrame takes screen coordinates and inverts pixels, so calling it again
			// with the same rectangle removes the frame.
			ControlPaint.DrawReversibleFrame(view.RectangleToScreen(rectClip), Color.Empty, FrameStyle.Dashed);
		}

		// Repaint the portion taken by the item
		private void RepaintTrackingRect(GraphView view)
		{
			if (this.clippedImageItem != null)
			{
				RepaintItemTrackingRegion(view, this.clippedImageItem);
			}
		}
		
		private void RepaintItemTrackingRegion(GraphView view, GraphItem item)
		{
			// The tracking region is disposed as soon as the view has been repainted with it.
			using (Region repaintReg = item.GetTrackingRegion())
			{
				view.Repaint(repaintReg);
			}
		}

		private void EndRepaintTrackingRect(GraphView view)
		{
			// Remove the artifacts due to the tracking rect by
			// redrawing the symbol palette
			if (FormSymPal.Instance.IsPaletteShown)
			{
				// Only a visible palette is redrawn.
				Helpers.RedrawWindow(FormSymPal.Instance);
			}
		}

		#endregion

		#region Enums

		private enum Mode
		{
			None,
			WannaClip,
			Clipping
		};

		#endregion
	}
}
