/*
 * Implements the animation tool. Pressing on an animatable item selects it and prepares a move.
 * Dragging past the manager's threshold moves the item while a dashed XOR frame and a line from
 * the path start follow the cursor. Releasing turns that drag into a two-point line item, which
 * becomes a motion sequence on the item's animation. A double-click instead adds a timed step at
 * the timeline's current frame. The mode field carries the gesture from button-down through
 * mouse-move to button-up, and ptStart and lastMouseOffset, set on button-down, are read by the
 * tracking drawing and by the path built on release.
 */
using System;
using System.Drawing;
using ObdaRa.Coach.Animation;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Graph;
using ObdaRa.Coach.Line;
using ObdaRa.Coach.Symbols;
using ObdaRa.Coach.Utils;
using System.Windows.Forms;
using System.Linq;

namespace ObdaRa.Coach.Drawing
{
	public class DrawToolAnimation : DrawTool
	{
		#region Private Members

		/// <summary>
		/// None means no gesture; Select means this press just selected the item; WannaMove means
		/// the press hit a move handle but the drag threshold is not yet passed; Move means the
		/// item follows the mouse and release creates a path.
		/// </summary>
		private enum EMode
		{
			None,
			Select,
			WannaMove,
			Move
		}

		private EMode mode;
		/// <summary>
		/// Offset from the item's bounding-rect corner to the press point in world units, so the
		/// item keeps its grip point while dragged.
		/// </summary>
		private Point lastMouseOffset = Point.Empty;

	    /// <summary>
	    /// World point where a new path starts: the item's center, or the end of its last path
	    /// sequence so that successive paths chain.
	    /// </summary>
	    private Point ptStart = Point.Empty;

	    #endregion Private Members

		public DrawToolAnimation(EDrawShape shape, CmdId select)
		{
			Init(shape, select);
		}

		#region Public/Protected Members

		public override void Init()
		{
			//no init
		}

		public override void ToolActivated()
		{
			// Clears the selection and shows the timeline so the next press picks the item to
			// animate; focus is then handed back to the main form.
			if (AppData.ViewAct != null)
				AppData.ViewAct.DeselectAll();

			FormTimeline.Instance.ShowForm(true);

			FormMain.MainForm.Focus();

			base.ToolActivated();
		}

		public override void OnLeftButtonDown(GraphView view, Point point)
		{
			if (AppData.DocMgr.ActiveView != view)
			{
				return;
			}

			// The second press of a double-click is left to OnLeftButtonDblClk, so it does not
			// restart selection or a move.
			if (IsDoubleClick(point)) return;

			base.OnLeftButtonDown(view, point);

			Point pointWorld = DrawMetrics.FromView(view).Device2World(point);
			// Reset here because SelectAndBeginMove sets Select or WannaMove only on a hit.
			mode = EMode.None;

			if (SelectAndBeginMove(view, point))
			{
			    GraphItem item = view.GetSelection;
				if (item != null)
				{
					AppData.MainForm.MergeEditMenuItems(item.CreateEditMenuItems());
					// Example: a press at world (150,90) on an item whose box starts at (100,60)
					// gives offset (50,30).
					lastMouseOffset.X = pointWorld.X - item.BoundingRect.Location.X;
					lastMouseOffset.Y = pointWorld.Y - item.BoundingRect.Location.Y;
				    ptStart = new Point(item.BoundingRect.Left + item.BoundingRect.Width / 2,
				                        item.BoundingRect.Top + item.BoundingRect.Height / 2);

				    // With an existing path, the new path begins where the last one ended instead
				    // of at the item's center.
				    if (item.Animation != null)
				    {
                        AnimationSequence selectSequence = item.Animation.LastSequenceWidthPath;
				        if (selectSequence!=null)
				        {
				            ptStart = selectSequence.AnimationPath.GraphLine.Coord.LastPoint; 
                        }
				    }
				}
			}
		}

		public override void OnMouseMove(GraphView view, Point point)
		{
			if (AppData.DocMgr.ActiveView != view)
			{
				return;
			}

			if (view.GetCountSelect > 0) SetHandleCursor(view, point);

			bool bDrag = DrawToolManager.IsStartDragging(point); //only once when user starts dragging, begins moving with drawtoolmanager
			switch (mode)
			{
				case EMode.WannaMove:
					if (bDrag)
					{
						mode = EMode.Move;
						DrawToolManager.BeginMove();
					}
					break;
				case EMode.Move:
					// Reached only after the drag threshold; until then WannaMove leaves the item
					// where it is.
					MoveItemAndRepaint(view, point);
					break;
			}

			base.OnMouseMove(view, point);
		}

		public override void OnLeftButtonUp(GraphView view, Point point)
		{
			if (AppData.DocMgr.ActiveView != view)
			{
				return;
			}

			DrawToolManager.Permanent = true;
			base.OnLeftButtonUp(view, point);

			switch (mode)
			{
				case EMode.Move:
					// Erases the XOR tracking frame by repainting the tracked regions, then
					// redraws the symbol palette if it is shown.
					RepaintTrackingRect(view);
					EndRepaintTrackingRect(view);
                    if (view.Doc == null) return;

                    // TrackingRect is in device coordinates, so its center is converted to world
                    // units to match ptStart.
                    Rectangle rect = view.GetSelection.TrackingRect;
                    Point ptCenterView = new Point(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
                    ptCenterView = DrawMetrics.FromView(view).Device2World(ptCenterView);

                    // Example: start (100,100) and center (102,101) are about 2.2 apart, under 3,
                    // so a tiny drag adds no path.
                    double lengthPath = Math.Sqrt(Math.Pow(ptStart.X - ptCenterView.X,2) + Math.Pow(ptStart.Y - ptCenterView.Y,2));
                    if (lengthPath < 3)
                    {
                        break;
                    }

                    if (view.Doc.Animation == null)
                    {
                        view.Doc.Animation = new AnimationData();
                        // Each axis of the new viewport is grown separately to at least the
                        // document size; for example, a 1200x700 document over a 1000x800 viewport
                        // gives 1200x800.
                        Size ds = view.Doc.DocumentSize;
                        Rectangle viewPort = view.Doc.Animation.ViewPort;
                        if (ds.Width > viewPort.Width)
                            viewPort.Width = ds.Width;

                        if (ds.Height > viewPort.Height)
                            viewPort.Height = ds.Height;
                        view.Doc.Animation.ViewPort = viewPort;
                    }
                    // An AnimationItem bound to the selection is created when it has none, because
                    // the code below reads Animation on the selection.
                    if (view.GetSelection.Animation == null)
                    {
                        AnimationItem aniItem = new AnimationItem();
                        aniItem.GraphItem = view.GetSelection;
                    }

                    // The path is stored as a two-point line item placed in the same parent as the
                    // animated item.
                    GraphItemLine graphItemLine = new GraphItemLine();
                    graphItemLine.GraphLine =  new Line.Line();
                    graphItemLine.GraphLine.Coord = new LineCoord(new[] { ptStart, ptCenterView });
                    view.GetSelection.Parent.AddObject(graphItemLine);

                    //update id & parent
                    ((GraphItemRoot)view.Doc.RootItem).GenerateChildIDs();

			        // The sequence starts at the current frame, or right after the last path's
			        // stop frame if the current frame is not past it, and is then moved to an even
			        // frame. Example: current 5 with a stop at 10 gives 11 and then 12; current 7
			        // with no path gives 8.
			        int iFrame = FormTimeline.Instance.CurrentFrame;
			        if (view.GetSelection.Animation.LastSequenceWidthPath != null && view.GetSelection.Animation.LastSequenceWidthPath.StopFrame >= iFrame)
			            iFrame = view.GetSelection.Animation.LastSequenceWidthPath.StopFrame + 1;

                    if (iFrame%2 == 1)
                        ++iFrame;

                    AnimationSequence addedSequence = view.GetSelection.Animation.AddSequence(iFrame, view.Doc.Animation.FPS,graphItemLine);
                    view.GetSelection.MoveTop();
					view.UpdateSize();
					view.Repaint();
					DrawToolManager.SetSelectTool();
			        FormTimeline.Instance.UpdateTimeLine();
			        view.Select(graphItemLine, false);

                    // The property editor opens only for the item's first path sequence.
                    if (addedSequence.PrevSeq==null)
			        graphItemLine.ShowProperties();
					break;

			}

		    // Mode and offset are cleared whether or not a path was added.
		    mode = EMode.None;
			lastMouseOffset = Point.Empty;
		}

		public override void OnLeftButtonDblClk(GraphView view, Point point)
		{
			base.OnLeftButtonDblClk(view, point);

		    GraphItem item = view.GetSelection;
		    // Only a selected item that supports animation gets a step.
		    if (item == null || item.SupportsAnimation == false) return;

            if (item.Animation == null)
            {
                if (view.Doc.Animation == null)
                {
                    view.Doc.Animation = new AnimationData();
                    Size ds = view.Doc.DocumentSize;
                    Rectangle viewPort = view.Doc.Animation.ViewPort;
                    if (ds.Width > viewPort.Width)
                        viewPort.Width = ds.Width;

                    if (ds.Height > viewPort.Height)
                        viewPort.Height = ds.Height;
                    view.Doc.Animation.ViewPort = viewPort;
                }
                AnimationItem aniItem = new AnimationItem();
                aniItem.GraphItem = item;
            }

            AnimationSequence animationSequence = item.Animation.AddSequence(FormTimeline.Instance.CurrentFrame,view.Doc.Animation.FPS);
		    // A step added this way hides the item both before and after it.
		    animationSequence.ItemVisibleBefore = false;
            animationSequence.ItemVisibleAfter = false;
            item.Animation.GraphItem = item;
            FormTimeline.Instance.UpdateTimeLine();
			view.Refresh();
			DrawToolManager.SetSelectTool();

		    // Selects the new step on the timeline and opens its properties.
		    FormTimeline.Instance.SelectTimelineItem(null,animationSequence);
            animationSequence.ShowProperties();
		}

        #endregion Public/Protected Members

        #region Private Members

		/// <summary>
		/// Returns true only when the press hits a move handle of a movable item. An unselected
		/// item must be selectable and animatable before it is selected. Any other hit returns
		/// false, leaving mode None or Select.
		/// </summary>
		private bool SelectAndBeginMove(GraphView view, Point point)
		{
			Point pointWorld = DrawMetrics.FromView(view).Device2World(point);

			GraphItem item = view.ObjectAt(pointWorld,HitMode.HitForSelectAnimation);
			if (item == null)
                return false;

			bool selected = view.IsSelected(item);
			if (!selected)
			{
                if (!item.CanSelect) return false;

                if (!item.SupportsAnimation) return false;

				mode = EMode.Select;
				view.Select(item, false);
			}

			// A positive HitTest result means a move handle was hit.
			if (item.CanMove && item.HitTest(view, pointWorld, HitMode.HitForMove) > 0)
			{
				mode = EMode.WannaMove;
				Cursor.Current = Cursors.SizeAll;
				item.OnSelectPrepareMove();
				return true;
			}

			return false;
		}

		private void RepaintTrackingRect(GraphView view)
		{
			GraphItem item = view.GetSelection;
			if (item != null)
			{
				RepaintItemTrackingRegion(view, item);
				if (item.ShowLabel && (item.Label != null))
					RepaintItemTrackingRegion(view, item.Label);
			}
		}
		/// <summary>
		/// The tracking region is disposed once the repaint is done.
		/// </summary>
		private void RepaintItemTrackingRegion(GraphView view, GraphItem item)
		{
			using (Region region = item.GetTrackingRegion())
			{
				view.Repaint(region);
			}
		}
	    private void EndRepaintTrackingRect(GraphView view)
	    {
	        if (FormSymPal.Instance.IsPaletteShown)
	        {
                Helpers.RedrawWindow(FormSymPal.Instance);
	        }
	    }
	    #endregion Private Members

		#region Handle Hit

		private void SetHandleCursor(GraphView view, Point point)
		{
			// The cursor is left unchanged while a move is in progress.
			if (mode == EMode.Move)
				return;

			if (view.GetCountSelect > 0)
			{
				GraphItem item = view.GetSelection;
				Point pointWorld = DrawMetrics.FromView(view).Device2World(point);
				int handle = item.HitTest(view, pointWorld, HitMode.HitForMove);
				if (handle > 0)
				{
					Cursor.Current = Cursors.SizeAll;
				}
			}
		}

        #endregion Handle Hit

		private void MoveItemAndRepaint(GraphView view, Point point)
		{
			if (view == null)
				return;

			GraphItem item = view.GetSelection;
            Point newPosition;
			if (item != null)
			{
				Point pointWorld = DrawMetrics.FromView(view).Device2World(point);

				// Subtracting the grip offset gives the item's new corner, clamped to non-negative
				// world coordinates; for example, pointer (40,20) with offset (50,30) gives
				// (-10,-10) and then (0,0).
				newPosition = new Point(pointWorld.X - lastMouseOffset.X, pointWorld.Y - lastMouseOffset.Y);

				if (newPosition.X < 0)
					newPosition.X = 0;

				if (newPosition.Y < 0)
					newPosition.Y = 0;

				// Both drawings are XOR, so the first erases the frame and line at the old
				// position and the second draws them at the new one.
				DrawTrackingSelection(view, item);
				item.MoveTo(view, newPosition);
				DrawTrackingSelection(view, item);
			}
		}


		protected void DrawTrackingSelection(GraphView view, GraphItem item)
		{
			DrawTrackingRect(view, item.TrackingRect);
		    DrawTrackingLine(view, item);
		}

		protected void DrawTrackingRect(GraphView view, Rectangle rect)
		{


			Rectangle trackingRect = rect;

			// Shifting by AutoScrollPosition maps the rect to client coordinates, and clipping
			// keeps the frame inside the visible client area before it is converted to screen
			// coordinates.
			trackingRect.Offset(view.AutoScrollPosition.X, view.AutoScrollPosition.Y);
			Rectangle trackingClip = Rectangle.Intersect(view.ClientRectangle, trackingRect);

			ControlPaint.DrawReversibleFrame(view.RectangleToScreen(trackingClip), Color.Empty, FrameStyle.Dashed);
		}

        protected void DrawTrackingLine(GraphView view, GraphItem item)
        {
            Rectangle rect = item.TrackingRect;
            // ptStart is in world units and is converted to device units; the end is the
            // tracking-rect center, already in device units. Both are shifted for scrolling and
            // taken to screen coordinates, and because the line is XOR-drawn, drawing it twice
            // erases it.
            Point startPoint = ptStart;
            startPoint = DrawMetrics.FromView(view).World2Device(startPoint);

            startPoint.Offset(view.AutoScrollPosition.X, view.AutoScrollPosition.Y);
            Point endPoint = new Point(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);

            endPoint.Offset(view.AutoScrollPosition.X, view.AutoScrollPosition.Y);
            startPoint = view.PointToScreen(startPoint);
	    	endPoint = view.PointToScreen(endPoint);
            ControlPaint.DrawReversibleLine(startPoint, endPoint, Color.Gray);
        }


	}
}
