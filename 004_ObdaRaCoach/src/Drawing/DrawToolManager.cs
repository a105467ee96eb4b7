/*
 * Keeps the static registry of drawing tools keyed by command id, the current tool, and the drag
 * state all tools share: the down point, the last point and the invalid-position flag. While the
 * mouse moves, tools call the tracking helpers to turn the down point and a current point into a
 * normalized rectangle or a square. They call the focus helpers to erase the previous dotted
 * outline and draw the new one. A drag must be bracketed by a Begin call and then End or Cancel,
 * so the selection is notified and one undo state is recorded per change.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Windows.Forms;

using ObdaRa.Coach.Graph;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Animation;

namespace ObdaRa.Coach.Drawing
{
	public class DrawToolManager
	{
		#region Control data for calculation

		/// <summary>
		/// Maps each CmdId to its DrawTool. A second registration under the same id replaces the
		/// first, and a missing id reads back as null, which FindTool and IsRegistered rely on.
		/// </summary>
		static private Hashtable m_registerDrawTool = new Hashtable();

		static public Point m_pointDown;		// dragging start point (document coord.)
		/// <summary>
		/// The no-argument GetTrackingRect and GetTrackingSquare measure to this point, so the
		/// focus helpers use it to find the outline drawn on the previous call.
		/// </summary>
		static public Point m_pointLast;		// last pointing point (document coord.)
        /// <summary>
        /// if there is a way that a global cursor considered invalid, you should set this flag in DrawTool.MouseMove event handler.
        /// </summary>
		static public bool m_invalidPos = false;	   // valid point as dragging end
		static public int m_dragHandle;

		#endregion
		
		//-----------------------------------------------------------------------
		//		RegisterTools
		//
		//		done at app startup
		//-----------------------------------------------------------------------

		static public void RegisterTools()
		{
			//graph tools

            RegisterCommand(new DrawToolSelect(EDrawShape.drawSelect, CmdId.IDTool_Select));

            // Several tool classes are reused for different shapes; the registry tells them apart
            // only by command id.
            RegisterCommand(new DrawToolRect(EDrawShape.drawGroup, CmdId.IDTool_Group));
			RegisterCommand(new DrawToolRect(EDrawShape.drawFrame, CmdId.IDTool_Frame));
			// The circle tool is registered with the drawFrame shape because DrawToolCircle
			// creates an item only for that shape.
			RegisterCommand(new DrawToolCircle(EDrawShape.drawFrame, CmdId.IDTool_Circle));
			RegisterCommand(new DrawToolPos(EDrawShape.drawImage, CmdId.IDTool_Image));
			RegisterCommand(new DrawToolClipImage(EDrawShape.drawClipImage, CmdId.IDTool_ClipImage));
            RegisterCommand(new DrawToolRichText(EDrawShape.drawText, CmdId.IDTool_RichText));
            RegisterCommand(new DrawToolLine(EDrawShape.drawLine, CmdId.IDTool_Line));
			RegisterCommand(new DrawToolPos(EDrawShape.drawLink, CmdId.IDTool_Link));
            RegisterCommand(new DrawToolPos(EDrawShape.drawVideo, CmdId.IDTool_Video));
            RegisterCommand(new DrawToolPos(EDrawShape.drawSymbol, CmdId.IDTool_Symbol));
            RegisterCommand(new DrawToolColorSubst(EDrawShape.drawColorSubst, CmdId.IDTool_ColorSubst));
			RegisterCommand(new DrawToolViewPort(EDrawShape.drawSelect, CmdId.IDTool_ViewPort));
			RegisterCommand(new DrawToolAnimation(EDrawShape.drawSelect, CmdId.IDTool_Animation));

			// Idle ticks are forwarded to whichever tool is current.
			Application.Idle += new EventHandler(Application_Idle);
		}
		
		//-----------------------------------------------------------------------
		//		RegisterCommand
		//-----------------------------------------------------------------------
		
		static public void RegisterCommand(DrawTool tool)
		{
			// Hashtable indexer assignment, so re-registering an id silently overwrites the
			// earlier tool.
			m_registerDrawTool[tool.GetCommandId] = tool;
			
			// Init runs once per tool, here at registration; switching tools goes through
			// ResetInternalStatus and ToolActivated in SetTool instead.
			tool.Init();
		}

        private static void Application_Idle(object sender, EventArgs e)
        {
            // Reads the field, not the Tool property, so an idle tick never forces the select tool
            // to be looked up; nothing happens until a tool has been set.
            if (m_currentTool != null)
                m_currentTool.OnToolIdle();
        }

        #region Dragging

        static public Point GetDownPos
		{
			get { return m_pointDown; }
		}
		
		//-----------------------------------------------------------------------
		//		GetDraggingOffset
		//-----------------------------------------------------------------------
		
		static public Size GetDraggingOffset(Point point)
		{
			// Offset of a point from the down point, e.g. down (10,10) and point (4,15) give
			// (-6,5); the signs carry the drag direction.
			return new Size(
					point.X - m_pointDown.X, 
					point.Y - m_pointDown.Y);
		}

		static public Size GetCurrentDraggingOffset()
		{
			return GetDraggingOffset(m_pointLast);
		}

		#endregion

		#region Focus Rect

        /// <summary>
        /// Gray dotted one-pixel pen shared by all focus outlines; each caller disposes it through
        /// a using block.
        /// </summary>
        private static Pen CreateFocusPen()
        {
            Pen pen = new Pen(Color.Gray);
            pen.DashStyle = DashStyle.Dot;
            pen.DashOffset = 4;
            pen.Width = 1;
            return pen;
        }

        //-----------------------------------------------------------------------
        //		DrawFocusRectangle
        //-----------------------------------------------------------------------

        static public void DrawFocusRectangle(GraphView view, Point point)
        {
            // Rectangle to the stored last point, i.e. the outline drawn on the previous call,
            // which is erased before the new one is drawn.
            Rectangle rect = GetTrackingRect();

            Rectangle outer = rect;
            // A 2-pixel band on each side of the old edges covers the one-pixel outline, so only
            // that band is repainted instead of the whole view.
            outer.Inflate(2, 2);
            Rectangle inner = rect;
            inner.Inflate(-2, -2);

            Region outerRgn = new Region(outer);
            outerRgn.Exclude(inner);

            //repaint first togo back to previous state
            view.Repaint(outerRgn);
            outerRgn.Dispose();

            view.UpdateCanvas();

            // Drawing happens only after the repaint and canvas update, so the outline lands on
            // top of the restored content; the smoothing mode is restored and the Graphics
            // disposed afterwards.
            Graphics g = view.GetGraphicsUnscaled;

            SmoothingMode oldMode = g.SmoothingMode;
            //draw new rectangle
            //hide black side of the rect
            g.SmoothingMode = SmoothingMode.HighSpeed;

            using (Pen pen = CreateFocusPen())
            {
                // The new outline goes to the given point, while the erase above used the stored
                // last point.
                g.DrawRectangle(pen, GetTrackingRect(point));
            }
            g.SmoothingMode = oldMode;

            g.Dispose();
        }

        #endregion

		#region Focus Line

		//-----------------------------------------------------------------------
		//		DrawFocusLine
		//-----------------------------------------------------------------------

		static public void DrawFocusLine(GraphView view, Point point)
		{
			//repaint first to go back to previous state
			view.Repaint();

			// A line's old extent is not tracked as a band, so the whole view is repainted before
			// the new line is drawn.
			view.UpdateCanvas();

			Graphics g = view.GetGraphicsUnscaled;
			using (Pen pen = CreateFocusPen())
			{
				// The line always starts at the down point.
				g.DrawLine(pen, m_pointDown, point);
			}
			g.Dispose();
		}

		#endregion

		#region Focus Square

		//-----------------------------------------------------------------------
		//		DrawFocusSquare
		//-----------------------------------------------------------------------

		static public void DrawFocusSquare(GraphView view, Point point)
		{
			// Same erase-then-draw steps as DrawFocusRectangle, but with the square shape, so the
			// erased band matches the previously drawn square.
			Rectangle rect = GetTrackingSquare();

			Rectangle outer = rect;
			outer.Inflate(2, 2);
			Rectangle inner = rect;
			inner.Inflate(-2, -2);

			Region outerRgn = new Region(outer);
			outerRgn.Exclude(inner);

			//repaint first togo back to previous state
			view.Repaint(outerRgn);
			outerRgn.Dispose();

			view.UpdateCanvas();

			Graphics g = view.GetGraphicsUnscaled;


			SmoothingMode oldMode = g.SmoothingMode;
			//draw new rectangle
			//hide black side of the rect
			g.SmoothingMode = SmoothingMode.HighSpeed;

			using (Pen pen = CreateFocusPen())
			{
				g.DrawRectangle(pen, GetTrackingSquare(point));
			}
			g.SmoothingMode = oldMode;

			g.Dispose();
		}

		#endregion

		#region Tracking

		//-----------------------------------------------------------------------
		//		IsStartDragging
		//
		//		has mouse moved sufficiently to start a drag operation ?
		//		if mouse gun stuck, want initial Mouse Move ignored
		//-----------------------------------------------------------------------

		static public Size m_sizeDrag = new Size(1, 1);
		
		/// <summary>
		/// With m_sizeDrag at 1, a move must exceed one pixel on either axis: an offset of (1,1) is
		/// not yet a drag, (2,0) is.
		/// </summary>
		static public bool IsStartDragging(Point point)
		{
			Size sizeOffset = GetDraggingOffset(point);
			return (Math.Abs(sizeOffset.Width) > m_sizeDrag.Width || 
					Math.Abs(sizeOffset.Height) > m_sizeDrag.Height);
		}

		//-----------------------------------------------------------------------
		//		GetTrackingSquare
		//-----------------------------------------------------------------------

		static public Rectangle GetTrackingSquare()
		{
			return GetTrackingSquare(GetLastPos);
		}
		
		//-----------------------------------------------------------------------
		//		GetTrackingSquare
		//-----------------------------------------------------------------------

		static public Rectangle GetTrackingSquare(Point pt_2nd)
		{
			// The square is anchored at the down point, its side is the larger of the two drag
			// distances, and it sits in the quadrant toward the second point. E.g. down (10,10)
			// and second (4,15) give cx 6, cy 5 and side 6, in the left-down quadrant, so the
			// result is (4,10,6,6).
			Point pt_1st = GetDownPos;
			
			int cx = Math.Abs(pt_2nd.X - pt_1st.X);
			int cy = Math.Abs(pt_2nd.Y - pt_1st.Y);
			int _size = Math.Max(cx, cy);

			if (pt_2nd.X >= pt_1st.X && pt_2nd.Y < pt_1st.Y)
			{
				return new Rectangle(
					pt_1st.X, 
					pt_1st.Y - _size, 
					_size,
					_size);
			}
			
			if (pt_2nd.X < pt_1st.X && pt_2nd.Y < pt_1st.Y)
			{
				return new Rectangle(
					pt_1st.X - _size, 
					pt_1st.Y - _size, 
					_size,
					_size);
			}
			
			if (pt_2nd.X < pt_1st.X && pt_2nd.Y >= pt_1st.Y)
			{
				return new Rectangle(
					pt_1st.X - _size, 
					pt_1st.Y, 
					_size, 
					_size);
			}

			// Covers the right-down quadrant including zero offsets, so a click without movement
			// gives a zero-size square at the down point.
			if (pt_2nd.X >= pt_1st.X && pt_2nd.Y >= pt_1st.Y)
			{
				return new Rectangle(
					pt_1st.X, 
					pt_1st.Y, 
					_size, 
					_size);
			}
			
			return Rectangle.Empty;
		}
		
		//-----------------------------------------------------------------------
		//		GetTrackingRect
		//-----------------------------------------------------------------------

		static public Rectangle GetTrackingRect()
		{
			return GetTrackingRect(GetLastPos);
		}
				
		//-----------------------------------------------------------------------
		//		GetTrackingRect
		//
		//		get rectangle from drawing pt_1st to pt_2nd
		//-----------------------------------------------------------------------

		static public Rectangle GetTrackingRect(Point pt_2nd)
		{
			// Normalizes the two corners so width and height are never negative. E.g. down (10,10)
			// and second (4,15) give (4,10,6,5).
			Point pt_1st = GetDownPos;
			
			int nLeft, nWidth;

			if (pt_2nd.X < pt_1st.X)
			{
				nLeft = pt_2nd.X;
				nWidth = pt_1st.X - pt_2nd.X;
			}
			else
			{
				nLeft = pt_1st.X;
				nWidth = pt_2nd.X - pt_1st.X;
			}
			
			int nTop, nHeight;

			if (pt_2nd.Y < pt_1st.Y)
			{
				nTop = pt_2nd.Y;
				nHeight = pt_1st.Y - pt_2nd.Y;
			}
			else
			{
				nTop = pt_1st.Y;
				nHeight = pt_2nd.Y - pt_1st.Y;
			}
			
			return new Rectangle(nLeft, nTop, nWidth, nHeight);
		}

		#endregion

		#region Position

		static public Point GetLastPos
		{
			get { return m_pointLast; }
		}
		
		//-----------------------------------------------------------------------
		//		IsPosInvalid
		//
		//		Sometimes you need to move Global cursor in the management code like selection 
		//		as a result of changing z-order.
		//		If new position of global cursor is placed outside of the client view area, 
		//		EndPosition should be ignored
		//-----------------------------------------------------------------------

		static public bool IsPosInvalid
		{
			get { return m_invalidPos; }
		}

		#endregion

		#region Tool

		//-----------------------------------------------------------------------
		//		Tool
		//-----------------------------------------------------------------------

		static private DrawTool m_currentTool = null;
		
		static public DrawTool Tool
		{
			get
			{
				// Falls back to the select tool on first access or after the tool was set to null;
				// FindTool never returns null, so this getter never does either.
				if (m_currentTool == null)
					m_currentTool = FindTool(CmdId.IDTool_Select);
				return m_currentTool;
			}
			set
			{
				SetTool(value);
			}
		}
		
		static public DrawTool FindTool(CmdId cmdId)
		{
			DrawTool tool = (DrawTool)m_registerDrawTool[cmdId];
			// An unregistered id yields a new DrawToolNull on every call, so callers need no null
			// check.
			if (tool == null)
				tool = new DrawToolNull();
			return tool;
		}

		//-----------------------------------------------------------------------
		//		Permanent
		//-----------------------------------------------------------------------

		static private bool m_keepCurrent = false;
		
		/// <summary>
		/// Only stored here; SetSelectTool clears it, and DrawToolCircle.Init clears it when that
		/// tool is registered.
		/// </summary>
		static public bool Permanent
		{
			get { return m_keepCurrent; }
			set { m_keepCurrent = value;  }
		}
		
		
		private static void SetTool(DrawTool tool)
		{
			// Selecting the tool that is already current does nothing: no reset, no activation, no
			// refresh.
			if (m_currentTool != tool)
			{
				if (m_currentTool != null)
				{
					// The outgoing tool's internal state is reset before the switch.
					m_currentTool.ResetInternalStatus();
				}

				m_currentTool = tool;

				if (tool != null)
				{
					tool.ToolActivated();
				}

				// The active view is refreshed so tool-dependent drawing updates; this is skipped
				// when no view is active.
				if (AppData.ViewAct != null)
					AppData.ViewAct.Refresh();
			}
		}

		//-----------------------------------------------------------------------
		//		SetTool
		//-----------------------------------------------------------------------

		static public void SetTool(CmdId cmdId)
		{
			SetTool(FindTool(cmdId));
		}
		
		static public void SetSelectTool()
		{
			SetTool(FindTool(CmdId.IDTool_Select));
			// The cursor is set explicitly here because SetTool does not call SetToolCursor
			// itself.
			m_currentTool.SetToolCursor();
			Permanent = false;
		}

		//-----------------------------------------------------------------------
		//		IsRegistered
		//
		//		true if registered
		//-----------------------------------------------------------------------
		/// <summary>
		/// Is a tool registered under a given commandid.
		/// </summary>
		/// <param name="cmdId">Command id to test.</param>
		/// <returns>true if registered.</returns>
		static public bool IsRegistered(CmdId cmdId)
		{
			return m_registerDrawTool[cmdId] != null;
		}

        #endregion

        // flag to determine whether an undo state is temporarily added just before dragging.
        private static bool m_hasTempUndoState = false;

        #region Change Notification

        //-----------------------------------------------------------------------
        //		BeginMove, EndMove
        //-----------------------------------------------------------------------
        // Call BeginMove when begin moving graph items by dragging,
        // Call EndMove when finish moving graph items by dragging,

        public static void BeginMove()
        {
            // All change notifications act on the active view and its selection.
            NotifyObjectChangeBegin(AppData.ViewAct, EPosChangeAction.changeBeginMove);
        }

        public static void EndMove()
        {
            NotifyObjectChangeEnd(AppData.ViewAct, EPosChangeAction.changeEndMove);
        }

        //-----------------------------------------------------------------------
        //		BeginResize, EndResize
        //-----------------------------------------------------------------------

        public static void BeginResize()
        {
            NotifyObjectChangeBegin(AppData.ViewAct, EPosChangeAction.changeBeginSize);
        }

        public static void EndResize()
        {
            NotifyObjectChangeEnd(AppData.ViewAct, EPosChangeAction.changeEndSize);
        }

        //-----------------------------------------------------------------------
        //		BeginClipping, EndClipping
        //-----------------------------------------------------------------------

        public static void BeginClipping()
        {
            NotifyObjectChangeBegin(AppData.ViewAct, EPosChangeAction.changeBeginClip);
        }

        public static void EndClipping()
        {
            NotifyObjectChangeEnd(AppData.ViewAct, EPosChangeAction.changeEndClip);
        }

        //-----------------------------------------------------------------------
        //		Cancel

        public static void Cancel()
        {
            NotifyObjectChangeCancel(AppData.ViewAct);
        }

        //-----------------------------------------------------------------------
        //		NotifyObjectChangeBegin, NotifyObjectChangeEnd, NotifyObjectChangeCancel
        //-----------------------------------------------------------------------

        private static void NotifyObjectChangeBegin(GraphView view, EPosChangeAction action)
        {
            // BeginPosChange is sent only when something is selected.
            if (view.GetCountSelect > 0)
            {
                view.GetSelection.BeginPosChange(view, action);
            }
            GraphItem curItem = view.GetSelection;
            // Reset on every Begin so a flag from an earlier drag cannot make Cancel undo the
            // wrong state.
            m_hasTempUndoState = false;

            // add undo state temporarily to record currnt conncetors.
            // so when undo, connectors between start and end can be removed.
            if (curItem != null && curItem is GraphItemLine)
            {
                // For a line, this state is either rolled back by NotifyObjectChangeCancel or kept
                // by NotifyObjectChangeEnd as the undo state for the whole drag.
                AppData.UndoManagerAct.AddState();
                m_hasTempUndoState = true;
            }
        }

        private static void NotifyObjectChangeEnd(GraphView view, EPosChangeAction action)
        {
            // When m_invalidPos is set, the drag ends as a cancel: the temporary undo state is
            // rolled back and the selection gets CancelPosChange.
            if (IsPosInvalid)
            {
                NotifyObjectChangeCancel(view);
                return;
            }

            // Cleared before committing, so a later Cancel will not roll back the undo state kept
            // for a line.
            m_hasTempUndoState = false;
            // Lines already got their undo state in Begin, so only other items add one here,
            // before EndPosChange applies the change.
            GraphItem curItem = view.GetSelection;

            // already add undo state before dragging if dragged item is GraphItemLine.
            // and then there's no need to add a new undo state and delete temporary state.
            if (curItem != null && !(curItem is GraphItemLine))
                AppData.UndoManagerAct.AddState(); // should save the state before notifying the change

            if (curItem != null)
            {
                // notify drop operation
                view.GetSelection.EndPosChange(view, action, Tool);
            }

            // change canvas size if moved over right/bottom edge
            view.UpdateSize();

            // scroll view to see selected object fully
            view.ScrollSelectionIntoView();

            if (!view.HasSelectionNet() && curItem != null)
            {
                curItem.UpdateGroup(true);
            }

            // GetInstance(null) is reached only after HasInstance reports an existing preview,
            // which is then redrawn.
            if (AnimationPreview.HasInstance)
                AnimationPreview.GetInstance(null).Redraw();
        }

        private static void NotifyObjectChangeCancel(GraphView view)
        {
            if (m_hasTempUndoState)
            {
                // Undo returns to the temporary state, and deleting the redo entry that undo
                // produced leaves no trace of it in the history.
                AppData.UndoManagerAct.UndoState();
                AppData.UndoManagerAct.DeleteLastRedoState();
                m_hasTempUndoState = false;
            }
            // CancelPosChange reaches the selection only when something is selected.
            if (view.GetCountSelect > 0)
            {
                GraphItem curItem = view.GetSelection;
                curItem.CancelPosChange(view);
            }
        }

        #endregion
    }
}
