/*
 * A drawing tool that lets the user move the animation's visible frame or drag one of its handles
 * to resize it. A left press in the active view hit-tests the frame and arms a move or size mode.
 * That mode becomes active only once the manager reports that dragging has started. From then on,
 * each mouse move converts the pointer to world coordinates, updates the frame, and repaints the
 * view and the preview window if one exists. Releasing the button resets the mode and the handle.
 */
using System.Drawing;
using System.Windows.Forms;

using ObdaRa.Coach.Animation;
using ObdaRa.Coach.Line;
using ObdaRa.Coach.Utils;
using ObdaRa.Coach.Frame;

namespace ObdaRa.Coach.Drawing
{
    /// <summary>
    /// Zusammenfassung für DrawToolViewPort.
    /// </summary>
    public class DrawToolViewPort  : DrawTool
    {
        #region enum EMode
        /// <summary>
        /// WannaMove and WannaSize mean a press is armed but no drag has started yet; Move and Size
        /// apply changes on every mouse move.
        /// </summary>
        private enum EMode {None, WannaMove, Move, WannaSize, Size}
        #endregion

        #region construct / destroy

        public DrawToolViewPort(EDrawShape shape, CmdId select) 
        {
            Init(shape, select); 
        }

        public override void Init() {}

        #endregion

        #region operations

        public override void ToolActivated()
        {
            if (AppData.ViewAct != null)
                AppData.ViewAct.DeselectAll();

            base.ToolActivated();
        }

        #endregion

        #region get cursor for tool

        public override void SetToolCursor()
        {
            SetDefaultCursor();
        }
        #endregion

        #region overrides

        public override void OnLeftButtonDown(GraphView view, Point point)
        {
			// Events from any view other than the document manager's active one are ignored, here
			// and in the other handlers.
			if (AppData.DocMgr.ActiveView != view)
				return;

            // A double click ends handling before the base class sees the press.
            if (IsDoubleClick(point))
                return;

            base.OnLeftButtonDown(view, point);

            AnimationData animParent = view.Doc.Animation;
            if (animParent == null)
                return;

            Point pointCoo  = DrawMetrics.FromView(view).Device2World(point);
            // A negative result is treated as a miss and leaves the mode unchanged. 0 arms a move
            // of the whole frame, and a positive value arms a resize on that handle.
            int nHandle    = animParent.HitTestViewPort(pointCoo);

            if (nHandle < 0)
                return;
            else if (nHandle == 0)
			{
                m_mode = EMode.WannaMove;
			}
            else if (nHandle > 0)
            {
                m_iHandle = nHandle;
                m_mode    = EMode.WannaSize;
            }
        }

        public override void OnMouseMove(GraphView view, Point point)
        {
			if (AppData.DocMgr.ActiveView != view)
				return;

			SetHandleCursor(view, point);

            // Read before the switch so an armed mode becomes active on the first move for which
            // dragging has started; that move only switches the mode and changes nothing yet.
            bool isStartDragging = DrawToolManager.IsStartDragging(point);

            switch (m_mode)
			{
				case EMode.WannaMove:
					if (isStartDragging)
						m_mode = EMode.Move;
					break;

				case EMode.WannaSize:
                    if (isStartDragging)
						m_mode = EMode.Size;
					break;

				case EMode.Move:
					MoveAndRepaint(view, point); 
					break;

				case EMode.Size:
					ResizeAndRepaint(view, point);
					break;
			}

            base.OnMouseMove(view, point);
        }

		public override void OnLeftButtonUp(GraphView view, Point point)
		{
            if (AppData.DocMgr.ActiveView != view)
                return;

            // Damit man wieder zoomen kann
			m_mode    = EMode.None;
            // Mode and handle return to idle on every release, including after a press that never
            // became a drag.
            m_iHandle = 0;
            DrawToolManager.Permanent = true;
            
            base.OnLeftButtonUp(view, point);
		}

		#endregion

        #region private methods

		private void SetHandleCursor(GraphView view, Point point)
		{
			// During an active drag the cursor is left alone, so it does not change when the
			// pointer slides off the grabbed handle.
			if (m_mode == EMode.Move || m_mode == EMode.Size)
				return;

            AnimationData animParent = view.Doc.Animation;
            if (animParent == null)
                return;

            Point pointCoo = DrawMetrics.FromView(view).Device2World(point);
            Cursor.Current = animParent.GetViewPortCursor(pointCoo);
		}

		private void MoveAndRepaint(GraphView view, Point point)
		{
            if (view == null)
                return;

			AnimationData animParent = view.Doc.Animation;
            if (animParent == null)
                return;

            Point pointNew  = DrawMetrics.FromView(view).Device2World(point);
            // The step is the world-space distance from the last recorded pointer position to the
            // current one, so the frame moves by increments rather than to an absolute point.
            Point pointOld  = DrawMetrics.FromView(view).Device2World(DrawToolManager.GetLastPos);

			Rectangle  viewPortOld  = animParent.ViewPort;
			Rectangle  viewPortNew  = viewPortOld;

			viewPortNew.X += pointNew.X - pointOld.X;

            // Clamping keeps the frame off negative coordinates: at X = 10, a step of -30 gives
            // -20, which is stored as 0. Later steps are still measured from the pointer, so after
            // a clamp the frame no longer stays under the same spot of the cursor.
            if (viewPortNew.X < 0)
                viewPortNew.X = 0;

            viewPortNew.Y += pointNew.Y - pointOld.Y;

            if (viewPortNew.Y < 0)
                viewPortNew.Y = 0;

			animParent.ViewPort = viewPortNew;

            view.Refresh();
            // The preview is updated only when an instance already exists, so moving the frame
            // never creates one.
            if (AnimationPreview.HasInstance)
            {
                AnimationPreview.GetInstance (null).UpdateSize();
                AnimationPreview.GetInstance (null).Redraw();
            }
		}

		private void ResizeAndRepaint(GraphView view, Point point)
		{
            if (view == null)
                return;

			AnimationData animParent = view.Doc.Animation;
            if (animParent == null)
                return;

            Point pointNew  = DrawMetrics.FromView(view).Device2World(point);
            Point pointOld  = DrawMetrics.FromView(view).Device2World(DrawToolManager.GetLastPos);

            // The handle target is clamped to non-negative coordinates before it is applied.
            if (pointNew.X < 0)  pointNew.X = 0;
            if (pointNew.Y < 0)  pointNew.Y = 0;

            // Handles are stored 1-based so that 0 can mean none; MoveViewPortHandle gets the
            // 0-based index, so handle 3 becomes 2.
            animParent.MoveViewPortHandle(m_iHandle - 1, pointNew);
            view.Refresh();
            if (AnimationPreview.HasInstance)
            {
                AnimationPreview.GetInstance (null).UpdateSize();
                AnimationPreview.GetInstance (null).Redraw();
            }
		}
        #endregion

        #region private data

		private EMode   m_mode    = EMode.None;
        private int     m_iHandle = 0; // 1..8 oder 0
        #endregion
    }
}
