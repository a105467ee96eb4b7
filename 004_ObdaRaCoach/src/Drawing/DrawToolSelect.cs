/*
 * Turns mouse and keyboard events on a GraphView into selection, move, resize, duplicate and
 * edit-command actions, driven by one mode field. A left press picks a pending mode: a handle
 * grab, a move, a duplicating move, or a rubber-band net. Mouse moves promote the pending mode to
 * an active one once DrawToolManager.IsStartDragging reports true, then track the drag on each
 * step. A left release on the active view completes the active mode and returns to selectNone.
 * Drag feedback is an XOR frame drawn with ControlPaint.DrawReversibleFrame, and
 * m_trackingRectShown records whether one is on screen so repaints can erase and restore it.
 */
using System.Drawing;
using System.Windows.Forms;
using ObdaRa.Coach.Animation;
using ObdaRa.Coach.Doc;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Graph;
using ObdaRa.Coach.Symbols;
using ObdaRa.Coach.Utils;
using ObdaRa.Shared.Tools.ErrorHandling;

namespace ObdaRa.Coach.Drawing
{
    /// <summary>
    /// Holds gesture state across separate event calls: the mode, the grab offset and whether an
    /// XOR frame is visible. OnLeftButtonDown resets the mode at each press, and a release, cancel
    /// or ResetInternalStatus clears the state again.
    /// </summary>
    public class DrawToolSelect : DrawTool
    {
        #region Declarations

        /// <summary>
        /// Gesture states. A Wanna value means a press has chosen an action but no drag has begun.
        /// OnMouseMove turns selectWannaMove and selectWannaMoveDup into selectMove,
        /// selectWannaSize into selectSize and selectWannaRotate into selectRotate. selectSelect
        /// marks a press that has just selected an unselected item.
        /// </summary>
        private enum EModeSelection
        {
            selectNone,
            selectActivate,
            selectSelect,
            selectNet,
            selectWannaMove,
            selectWannaMoveDup,
            selectWannaSize,
            selectMove,
            selectSize,
            selectWannaRotate,
            selectRotate,
            selectAction
        }

        #endregion Declarations

        #region Fields

        /// <summary>
        /// Current gesture mode, written only through SetSelectionMode and read by the mouse,
        /// cancel, tracking-size, cursor and repaint handlers.
        /// </summary>
        private EModeSelection m_modeSelection;

        /// <summary>
        /// True once a move or resize step has drawn an XOR frame that is still on screen.
        /// SafeRepaintRect checks it so it can erase the frame before painting and draw it again
        /// after.
        /// </summary>
        private bool m_trackingRectShown;

        /// <summary>
        /// World-coordinate distance from the selection's bounding-box corner to the press point. A
        /// move uses it to place the corner relative to the pointer instead of snapping the corner
        /// to the pointer. It is cleared on release and on reset.
        /// </summary>
        private Point m_lastMouseOffset = Point.Empty;

        #endregion Fields

        #region Construction/Destruction

        /// <summary>
        /// Registers the shape and command id through the base Init overload.
        /// </summary>
        public DrawToolSelect(EDrawShape shape, CmdId select)
        {
            Init(shape, select);
        }

        #endregion Construction/Destruction

        #region Internal Handler Methods

        #region Public Interface

        /// <summary>
        /// Clears all gesture state after the base cleanup, so the next press starts from
        /// selectNone with no grab offset and no frame recorded. OnCancel uses it to drop a drag.
        /// </summary>
        public override void ResetInternalStatus()
        {
            base.ResetInternalStatus();
            SetSelectionMode(EModeSelection.selectNone);
            m_lastMouseOffset = Point.Empty;
            m_trackingRectShown = false;
        }

        public override void Init()
        {
        }

        public override void SetToolCursor()
        {
            SetDefaultCursor();
        }

        /// <summary>
        /// Reports the selection's TrackingSize only while a resize drag is active. In every other
        /// mode it returns Size.Empty, including selectWannaSize before the drag starts.
        /// </summary>
        public override Size GetTrackingSize(GraphView view)
        {
            Size sizeTracking = Size.Empty;
            if (m_modeSelection == EModeSelection.selectSize)
            {
                sizeTracking = view.GetSelection.TrackingSize;
            }
            return sizeTracking;
        }

        public override void OnRightButtonUp(GraphView view, Point point)
        {
            base.OnRightButtonUp(view, point);
            // Opens the document context menu at the release point after the base handling.
            DocManager.ShowContextMenu(view, point, false);
        }

        /// <summary>
        /// The press is tested in this order: a handle on the current selection, then a movable
        /// item under the pointer, and otherwise a rubber-band net.
        /// </summary>
        public override void OnLeftButtonDown(GraphView view, Point point)
        {
            // Ignore mouse down if view is deactivated (probably because of a tooltip).
            if (AppData.DocMgr.ActiveView != view)
                return;

            // Ignore double-click
            if (IsDoubleClick(point))
                return;

            base.OnLeftButtonDown(view, point);

            // Hit tests work in world coordinates, so the device point is converted here.
            // SelectAndBeginMove still receives the device point and converts it itself.
            var logPoint = DrawMetrics.FromView(view).Device2World(point);
            var keys = Control.ModifierKeys;
            // Modifiers are compared for equality. Only Shift alone extends the selection and only
            // Ctrl alone duplicates, so Shift+Ctrl does neither.
            var extendSel = keys == Keys.Shift;
            var duplicateSel = keys == Keys.Control;

            // The press starts idle so the helpers below decide the mode. If none of them sets
            // one, the press becomes a net selection.
            SetSelectionMode(EModeSelection.selectNone);

            var graphItem = view.GetSelection;
            // A handle on the current selection takes priority, so grabbing a resize or rotate
            // handle never reselects whatever lies underneath it.
            if (graphItem != null && ManageSelectedItem(view, logPoint, graphItem))
            {
                // Possibly a move/resize/rotate has been requested on a single select of a graphic item, all handled
                return;
            }

            if (SelectAndBeginMove(view, point, extendSel, duplicateSel))
            {
                // Grabbed hold of an item to move
                graphItem = view.GetSelection;
                if (graphItem != null)
                {
                    // Replaces the edit menu's item-specific entries with those of the selected
                    // item. Passing null further down removes them when nothing stays selected.
                    AppData.MainForm.MergeEditMenuItems(graphItem.CreateEditMenuItems());

                    // This mouse offset is needed by the move routine
                    var logPosition = graphItem.BoundingRect.Location;
                    // Example: a press at world (120,80) on a box starting at (100,50) gives an
                    // offset of (20,30). MoveItemAndRepaint subtracts this offset from later
                    // pointer positions.
                    m_lastMouseOffset = new Point(logPoint.X - logPosition.X, logPoint.Y - logPosition.Y);
                }
                return;
            }

            // Start a net selection if the shift key is not down, deselect currently selected graph item
            if (!extendSel)
            {
                // Reached whenever SelectAndBeginMove returns false. Without Shift, the selection
                // and the item edit-menu entries are cleared before the net starts.
                view.Select(null, false);
                AppData.MainForm.MergeEditMenuItems(null);
            }

            // The net is drawn in OnMouseMove and applied in OnLeftButtonUp. A release without any
            // movement still runs SelectNetRepaint.
            SetSelectionMode(EModeSelection.selectNet);
        }

        public override void OnMouseMove(GraphView view, Point point)
        {
            // Exit if view is deactivated (probably because of a tooltip).
            if (AppData.DocMgr.ActiveView != view)
                return;

            // Handle and move cursors are refreshed on every move while anything is selected.
            // SetHandleCursor itself skips the active move and resize modes, so the drag cursor
            // stays in place.
            if (view.GetCountSelect > 0)
                SetHandleCursor(view, point);

            var startDragging = DrawToolManager.IsStartDragging(point);
            // The new mode is staged in a local and applied after the switch, so each case sees
            // the mode that was current when the event arrived.
            var modeSelection = m_modeSelection;
            switch (m_modeSelection)
            {
                case EModeSelection.selectWannaMove:
                case EModeSelection.selectWannaMoveDup:
                    if (startDragging)
                    {
                        // With Ctrl held at the press, the selection is duplicated at the first
                        // drag step, offset by the distance dragged so far. If duplication fails,
                        // the gesture drops to selectNone and no move starts.
                        if (m_modeSelection == EModeSelection.selectWannaMoveDup &&
                            !DuplicateSelection(view, DrawToolManager.GetDraggingOffset(point)))
                        {
                            modeSelection = EModeSelection.selectNone;
                        }
                        else
                        {
                            modeSelection = EModeSelection.selectMove;
                            // No frame is on screen yet, so SafeRepaintRect must not try to erase
                            // one before the first MoveItemAndRepaint draws it.
                            m_trackingRectShown = false;
                            DrawToolManager.BeginMove();
                        }
                    }
                    break;

                case EModeSelection.selectWannaSize:
                    if (startDragging)
                    {
                        modeSelection = EModeSelection.selectSize;
                        m_trackingRectShown = false;
                        // Same order as for a move: no frame is recorded, then DrawToolManager
                        // records the start of the resize before ResizeItemAndRepaint runs on
                        // later moves.
                        DrawToolManager.BeginResize();
                    }
                    break;

                case EModeSelection.selectWannaRotate:
                    if (startDragging)
                    {
                        modeSelection = EModeSelection.selectRotate;
                    }
                    break;

                case EModeSelection.selectMove:
                    MoveItemAndRepaint(view, point);
                    break;

                case EModeSelection.selectSize:
                    ResizeItemAndRepaint(view, point);
                    break;

                case EModeSelection.selectRotate:
                    RotateItemAndRepaint(view, point);
                    break;

                case EModeSelection.selectNet:
                    // This only draws the rubber band; the items inside it are chosen at release.
                    DrawToolManager.DrawFocusRectangle(view, point);
                    break;
            }
            if (modeSelection != m_modeSelection)
                SetSelectionMode(modeSelection);

            base.OnMouseMove(view, point);
        }

        public override void OnLeftButtonUp(GraphView view, Point point)
        {
            // Exit if view is deactivated (probably because of a tooltip).
            if (AppData.DocMgr.ActiveView != view)
                return;

            // Each active mode is completed here. Pending Wanna modes, meaning a click without a
            // drag, need no completion and go straight to the reset.
            base.OnLeftButtonUp(view, point);
            switch (m_modeSelection)
            {
                case EModeSelection.selectNet:
                    SelectNetRepaint(view, point);
                    break;

                case EModeSelection.selectMove:
                    DrawToolManager.EndMove();
                    // After EndMove, the area under the item and its label is repainted, which
                    // paints over the last XOR frame.
                    RepaintTrackingRect(view);
                    EndRepaintTrackingRect(view);
                    break;

                case EModeSelection.selectSize:
                    DrawToolManager.EndResize();
                    EndRepaintTrackingRect(view);
                    break;
            }

            // The reset runs for every mode, so the next press starts idle with no offset and no
            // frame recorded.
            SetSelectionMode(EModeSelection.selectNone);
            m_lastMouseOffset = Point.Empty;
            m_trackingRectShown = false;
        }

        public override void OnLeftButtonDblClk(GraphView view, Point point)
        {
            base.OnLeftButtonDblClk(view, point);
            // Actions run only when idle, which is the usual state because the preceding release
            // reset the mode.
            if (m_modeSelection == EModeSelection.selectNone)
            {
                // Find selected graph item, in case user clicks on an object before double-clicking.
                var graphItem = view.GetSelection;
                if (graphItem != null)
                {
                    var logPoint = DrawMetrics.FromView(view).Device2World(point);
                    // HitForAction decides whether the point is an action area of the selected
                    // item. Any exception from Action is reported and swallowed, so the view keeps
                    // handling input.
                    if (graphItem.HitTest(view, logPoint, HitMode.HitForAction) > 0)
                    {
                        try
                        {
                            graphItem.Action();
                        }
                        catch (System.Exception e)
                        {
                            ErrorHandler.ReportError(e);
                        }
                    }
                }
            }
        }

        public override void OnCancel(GraphView view)
        {
            // Only the active view is affected, and only drags in progress. A move or resize is
            // handed to DrawToolManager.Cancel before the state is cleared; other modes are left
            // as they are.
            if (AppData.ViewAct == view)
            {
                switch (m_modeSelection)
                {
                    case EModeSelection.selectMove:
                    case EModeSelection.selectSize:
                        DrawToolManager.Cancel();
                        ResetInternalStatus();
                        break;

                    case EModeSelection.selectNet:
                        // Just restore the status, nothing else
                        ResetInternalStatus();
                        break;
                }
            }
        }

        public override void OnKeyDown(GraphView view, KeyEventArgs e)
        {
            base.OnKeyDown(view, e);
            // Only Delete, Return, Insert, Tab and F10 consult modifiers. Arrows, letters and Apps
            // invoke their command whatever modifiers are held.
            var hasShift = e.Modifiers.HasShiftKeyModifier();
            var hasControl = e.Modifiers.HasControlKeyModifier();
            var hasAlt = e.Modifiers.HasAltKeyModifier();
            switch (e.KeyCode)
            {
                case Keys.Delete:
                    if (hasShift)
                    {
                        AppData.CmdMgr.InvokeCommand(CmdId.EditCut);
                    }
                    else
                    {
                        AppData.CmdMgr.InvokeCommand(CmdId.EditDelete);
                    }
                    break;

                case Keys.Left:
                    AppData.CmdMgr.InvokeCommand(CmdId.EditMoveItemLeft);
                    break;

                case Keys.Right:
                    AppData.CmdMgr.InvokeCommand(CmdId.EditMoveItemRight);
                    break;

                case Keys.Up:
                    AppData.CmdMgr.InvokeCommand(CmdId.EditMoveItemUp);
                    break;

                case Keys.Down:
                    AppData.CmdMgr.InvokeCommand(CmdId.EditMoveItemDown);
                    break;

                case Keys.Return:
                    if (hasAlt)
                    {
                        AppData.CmdMgr.InvokeCommand(CmdId.EditProperties);
                    }
                    else
                    {
                        AppData.CmdMgr.InvokeCommand(CmdId.EditDefaultAction);
                    }
                    break;

                case Keys.B:
                    AppData.CmdMgr.InvokeCommand(CmdId.EditLabel);
                    break;

                case Keys.Insert:
                    // The Shift and Control checks are independent, so a press holding both
                    // invokes paste first and then copy.
                    if (hasShift)
                    {
                        AppData.CmdMgr.InvokeCommand(CmdId.EditPaste);
                    }

                    if (hasControl)
                    {
                        AppData.CmdMgr.InvokeCommand(CmdId.EditCopy);
                    }
                    break;

                case Keys.Tab:
                    if (hasShift)
                    {
                        AppData.CmdMgr.InvokeCommand(CmdId.EditSelectPrev);
                    }
                    else
                    {
                        AppData.CmdMgr.InvokeCommand(CmdId.EditSelectNext);
                    }
                    break;

                case Keys.L:
                    AppData.CmdMgr.InvokeCommand(CmdId.EditRotateItemLeft);
                    break;

                case Keys.R:
                    AppData.CmdMgr.InvokeCommand(CmdId.EditRotateItemRight);
                    break;

                case Keys.X:
                    AppData.CmdMgr.InvokeCommand(CmdId.EditFlipItemHorz);
                    break;

                case Keys.Y:
                    AppData.CmdMgr.InvokeCommand(CmdId.EditFlipItemVert);
                    break;

                case Keys.Apps:
                    AppData.CmdMgr.InvokeCommand(CmdId.EditShowContextMenu);
                    break;

                case Keys.F10:
                    // Shift+F10 is the usual Windows keyboard alternative to the Apps key; F10
                    // alone does nothing here.
                    if (hasShift)
                    {
                        AppData.CmdMgr.InvokeCommand(CmdId.EditShowContextMenu);
                    }
                    break;
            }
        }

        #endregion Public Interface

        #region Internal Handler Methods

        /// <summary>
        /// Builds one string holding the key code, key data, key value and the Alt, Shift and
        /// Control flags, each entry starting with a space.
        /// </summary>
        private static string GetKeyEventDescription(KeyEventArgs e)
        {
            var description = "";

            description += " KeyCode= " + e.KeyCode;
            description += " KeyData= " + e.KeyData;
            description += " KeyValue= " + e.KeyValue;
            description += " Alt= " + e.Alt;
            description += " Shift= " + e.Shift;
            description += " Control= " + e.Control;

            return description;
        }

        /// <summary>
        /// Checks the press against the selected item's resize handles. HitTest returns a 1-based
        /// handle id, or 0 for no hit, so m_dragHandle stores the 0-based index; for example, a hit
        /// on id 3 stores 2. The item's HandleViewMode chooses between a pending resize and a
        /// pending rotate. Items that refuse resizing fall through to normal selection.
        /// </summary>
        private bool ManageSelectedItem(GraphView view, Point logPoint, GraphItem item)
        {
            if (item != null)
            {
                var idHandle = item.HitTest(view, logPoint, HitMode.HitForResize);
                if (idHandle > 0 && item.CanResize)
                {
                    switch (item.HandleViewMode)
                    {
                        case EHandleViewMode.viewHandle:
                            SetSelectionMode(EModeSelection.selectWannaSize);
                            break;

                        case EHandleViewMode.viewRotateHandle:
                            SetSelectionMode(EModeSelection.selectWannaRotate);
                            break;

                        default:
                            // maybe a new handle type was added and we have missed it, no custom handling is required
                            break;
                    }
                    DrawToolManager.m_dragHandle = idHandle - 1;
                    Cursor.Current = item.GetHandleCursor(DrawToolManager.m_dragHandle);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Shift uses HitForSelectExtend and a plain press uses HitForSelect; the hit mode alone
        /// decides which items ObjectAt may return.
        /// </summary>
        private GraphItem GetSelectedGraphItem(GraphView view, Point logPoint, bool extendSel)
        {
            GraphItem item;
            if (extendSel)
            {
                // Try to hit an object that is already selected
                item = view.ObjectAt(logPoint, HitMode.HitForSelectExtend);
            }
            else
            {
                // Find any object, including unselected ones
                item = view.ObjectAt(logPoint, HitMode.HitForSelect);
            }
            return item;
        }

        /// <summary>
        /// Returns true only when a move is pending. A Shift press on an already selected item
        /// deselects it and returns false, so the caller starts a net and keeps the rest of the
        /// selection. An unselected item is selected first, added to the selection under Shift or
        /// replacing it otherwise; an item that cannot be selected returns false. The item must
        /// also allow moving, and the point must hit its move area.
        /// </summary>
        private bool SelectAndBeginMove(GraphView view, Point point, bool extendSel, bool duplicateSel)
        {
            var logPoint = DrawMetrics.FromView(view).Device2World(point);
            var item = GetSelectedGraphItem(view, logPoint, extendSel);

            if (item == null)
            {
                return false;
            }

            var isSelect = view.IsSelected(item);
            if (isSelect && extendSel)
            {
                // If extend selecting, just deselect the item in case we pass the check for CanMove
                view.Deselect(item);
                return false;
            }

            if (!isSelect)
            {
                if (!item.CanSelect)
                {
                    return false;
                }
                SetSelectionMode(EModeSelection.selectSelect);
                view.Select(item, extendSel);
            }

            if (item.CanMove && item.HitTest(view, logPoint, HitMode.HitForMove) > 0)
            {
                // Ctrl makes the later drag duplicate first. The cursor and the item's move
                // preparation are set now, at press time, before any drag.
                SetSelectionMode(duplicateSel ? EModeSelection.selectWannaMoveDup : EModeSelection.selectWannaMove);
                Cursor.Current = Cursors.SizeAll;
                item.OnSelectPrepareMove();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copies the current selection into the document root and moves the copy by the drag
        /// offset. The copies are left selected, so the move that follows drags them and not the
        /// source items. An undo state is pushed before any change. A multi-item selection arrives
        /// as a GraphItemSelectionNet whose children are added one by one: the first replaces the
        /// selection and the rest extend it. Any exception is reported and returns false.
        /// </summary>
        private bool DuplicateSelection(GraphView view, Size offset)
        {
            var item = view.GetSelection;
            if (item == null)
            {
                return false;
            }
            try
            {
                AppData.UndoManagerAct.AddState();
                item = (GraphItem)item.Clone();
                var docItem = item as IDocItem;
                if (docItem != null)
                {
                    docItem.TranslateDocEnv(new DocEnvProtectSymbols(DocEnvProtectSymbols.Scope.Duplicate));
                }
                var graphItems = view.Doc.RootItem;
                if (item is GraphItemSelectionNet)
                {
                    var selectExtend = false;
                    foreach (GraphItem child in item.Children)
                    {
                        graphItems.AddObject(child);
                        child.UpdateGroup(false);
                        view.Select(child, selectExtend);
                        selectExtend = true;
                    }
                }
                else
                {
                    graphItems.AddObject(item);
                    item.UpdateGroup(false);
                    view.Select(item, false);
                }

                // The selection is read back after adding, because for a multi-item copy it is
                // whatever the view built from the selected children, not the clone itself. A null
                // selection aborts with false.
                item = view.GetSelection;
                if (item == null)
                {
                    return false;
                }

                // Offsetting by the distance already dragged puts the copy under the pointer at
                // the first drag step.
                item.EditMoveBy(view, offset);
            }
            catch (System.Exception e)
            {
                ErrorHandler.ReportError(e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// One resize step. Shift flips the item's KeepAspectRatio for this step only, and the
        /// earlier value is written back at the end. For example, an item that keeps its ratio
        /// resizes freely while Shift is held.
        /// </summary>
        private void ResizeItemAndRepaint(GraphView view, Point point)
        {
            var logPoint = DrawMetrics.FromView(view).Device2World(point);

            var graphItemSel = view.GetSelection;
            if (graphItemSel != null)
            {
                var keepAspectRatio = graphItemSel.KeepAspectRatio;
                var shiftKeyDown = Control.ModifierKeys == Keys.Shift;
                if (shiftKeyDown)
                    graphItemSel.KeepAspectRatio = !keepAspectRatio;

                // Hide the tracking rect this way instead of via SafeRepaintRect, to prevent flicker.
                RepaintTrackingRect(view);

                // Update anything we did obscure.
                view.UpdateCanvas();
                var graphItemLine = graphItemSel as GraphItemLine;
                if (graphItemLine != null)
                {
                    // Lines move a handle by a relative world offset from
                    // DrawToolManager.m_pointLast to the pointer. For example, last (40,40) and
                    // now (46,37) give (6,-3). Lines are repainted directly, with no XOR frame.
                    var pointLast = DrawMetrics.FromView(view).Device2World(DrawToolManager.m_pointLast);
                    var offset = new Point(logPoint.X - pointLast.X, logPoint.Y - pointLast.Y);
                    graphItemLine.MoveHandleTo(DrawToolManager.m_dragHandle, offset, shiftKeyDown);
                    view.Repaint();
                }
                else
                {
                    // Clip the handle into the area using the
                    // current tracking rect position.
                    if (logPoint.X < 0)
                        logPoint.X = 0;

                    if (logPoint.Y < 0)
                        logPoint.Y = 0;

                    // Other items take the absolute pointer position after clipping, so a pointer
                    // at (-15,30) drags the handle to (0,30). The new TrackingRect is then drawn,
                    // and RepaintTrackingRect paints it away on the next step.
                    graphItemSel.MoveHandleTo(DrawToolManager.m_dragHandle, logPoint);

                    DrawTrackingRect(view, graphItemSel.TrackingRect);
                    m_trackingRectShown = true;
                }
                graphItemSel.KeepAspectRatio = keepAspectRatio;
            }
        }

        /// <summary>
        /// XOR-draws a dashed frame, so drawing the same rectangle twice erases it.
        /// AutoScrollPosition is zero or negative when the view is scrolled: a document rect at
        /// (300,200), scrolled 100 pixels right, lands at (200,200) in client coordinates. The rect
        /// is clipped to the client area before converting to screen coordinates, and with no
        /// overlap the intersection is empty.
        /// </summary>
        protected void DrawTrackingRect(GraphView view, Rectangle rect)
        {
            // The rectangle is defined in document coordinates, so translate it
            // by the offset to account for scrolling.
            var rectTracking = rect;
            var offset = view.AutoScrollPosition;
            rectTracking.Offset(offset.X, view.AutoScrollPosition.Y);

            // when part of the tracking rectangle is outside the visible screen, then .Net is unable to display it
            var rectTrackingVisible = Rectangle.Intersect(view.ClientRectangle, rectTracking);
            // Display the rectangle considering it's in screen coordinates
            ControlPaint.DrawReversibleFrame(view.RectangleToScreen(rectTrackingVisible), Color.Empty, FrameStyle.Dashed);
        }

        /// <summary>
        /// Repaints the screen area under the selection's tracking region, plus its label when the
        /// label is shown and present. This paints over any XOR frame drawn there.
        /// </summary>
        private void RepaintTrackingRect(GraphView view)
        {
            var graphItem = view.GetSelection;
            if (graphItem != null)
            {
                RepaintItemTrackingRegion(view, graphItem);
                if (graphItem.ShowLabel)
                {
                    var label = graphItem.Label;
                    if (label != null)
                    {
                        RepaintItemTrackingRegion(view, label);
                    }
                }
            }
        }

        private void RepaintItemTrackingRegion(GraphView view, GraphItem item)
        {
            // The region is disposed as soon as the repaint call returns.
            using (var regionTracking = item.GetTrackingRegion())
            {
                view.Repaint(regionTracking);
            }
        }

        /// <summary>
        /// Forces FormSymPal and FormTimeline to redraw, each only when it is shown, after a move
        /// or resize ends.
        /// </summary>
        private void EndRepaintTrackingRect(GraphView view)
        {
            // Need to repaint some minimized windows that do not get repainted
            // because they are not visible or updated when the maximized view is.

            if (FormSymPal.Instance.IsPaletteShown)
            {
                Helpers.RedrawWindow(FormSymPal.Instance);
            }

            if (FormTimeline.Instance.IsShown)
            {
                Helpers.RedrawWindow(FormTimeline.Instance);
            }
        }
            private void SetSelectionMode(EModeSelection selectionMode)
        {
            m_modeSelection = selectionMode;
        }

        /// <summary>
        /// One move step: the item's corner goes to the pointer minus the grab offset, clipped to
        /// non-negative coordinates. For example, pointer (150,90) with offset (20,30) gives
        /// (130,60), and pointer (10,5) gives (-10,-25), which is clipped to (0,0). The frame is
        /// drawn at the old rect, the item is moved, and the frame is drawn at the new rect.
        /// </summary>
        private void MoveItemAndRepaint(GraphView view, Point point)
        {
            if (view == null)
            {
                return;
            }
            var graphItem = view.GetSelection;
            if (graphItem != null)
            {
                var logPoint = DrawMetrics.FromView(view).Device2World(point);
                var logPosition = new Point(logPoint.X - m_lastMouseOffset.X, logPoint.Y - m_lastMouseOffset.Y);

                //Clip position so that it is always visible
                if (logPosition.X < 0)
                {
                    logPosition.X = 0;
                }
                if (logPosition.Y < 0)
                {
                    logPosition.Y = 0;
                }

                DrawTrackingSelection(view, graphItem);
                graphItem.MoveTo(view, logPosition);
                DrawTrackingSelection(view, graphItem);
                m_trackingRectShown = true;
            }
        }

        protected void DrawTrackingSelection(GraphView view, GraphItem item)
        {
            DrawTrackingRect(view, item.TrackingRect);
        }

        private void RotateItemAndRepaint(GraphView view, Point point)
        {
        }

        /// <summary>
        /// Resize handles take precedence over the move area. The 1-based handle id is converted to
        /// the 0-based index that GetHandleCursor takes. Outside both areas the cursor is left
        /// unchanged.
        /// </summary>
        private void SetHandleCursor(GraphView view, Point point)
        {
            if (m_modeSelection == EModeSelection.selectMove || m_modeSelection == EModeSelection.selectSize)
                return;
            if (view.GetCountSelect > 0)
            {
                var graphItemSel = view.GetSelection;
                var logPoint = DrawMetrics.FromView(view).Device2World(point);
                var idHandle = graphItemSel.HitTest(view, logPoint, HitMode.HitForResize);
                if (idHandle > 0)
                {
                    Cursor.Current = graphItemSel.GetHandleCursor(idHandle - 1);
                }
                else if (graphItemSel.HitTest(view, logPoint, HitMode.HitForMove) > 0)
                {
                    Cursor.Current = Cursors.SizeAll;
                }
            }
        }

        /// <summary>
        /// The tracking rectangle is in device coordinates. Inflating it by one pixel on each side
        /// makes the repaint cover the band's outline; for example, (10,10,50,30) becomes
        /// (9,9,52,32). The same rectangle, converted to world coordinates, picks the items for
        /// SelectList.
        /// </summary>
        private void SelectNetRepaint(GraphView view, Point point)
        {
            // Clear the rubber band area first.
            var rect = DrawToolManager.GetTrackingRect(point);
            rect.Inflate(1, 1);
            view.Repaint(rect);

            // Select all of the graph items in the area.
            rect = DrawMetrics.FromView(view).Device2World(DrawToolManager.GetTrackingRect(point));
            view.SelectList(view.ObjectsInside(rect));
            SetDefaultCursor();
        }

        /// <summary>
        /// While a move or resize frame is visible, it is XOR-erased before the base repaint and
        /// XOR-drawn again after it. Otherwise painting would cover part of it and a later XOR
        /// erase would leave it inverted. In other modes, or with nothing selected, the base
        /// repaint runs alone.
        /// </summary>
        public override void SafeRepaintRect(GraphView view, Rectangle rect)
        {
            if (m_trackingRectShown && (m_modeSelection == EModeSelection.selectMove || m_modeSelection == EModeSelection.selectSize))
            {
                GraphItem graphItemSel = view.GetSelection;
                if (graphItemSel != null)
                {
                    // Turn off the tracking rect while the repaint is being done.
                    DrawTrackingSelection(view, graphItemSel);
                    base.SafeRepaintRect(view, rect);
                    DrawTrackingSelection(view, graphItemSel);
                    return;
                }
            }
            base.SafeRepaintRect(view, rect);
        }

        #endregion Internal Handler Methods

        #endregion Internal Handler Methods
    }
}
