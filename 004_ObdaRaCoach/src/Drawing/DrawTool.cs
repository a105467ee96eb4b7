/*
 * Provides the base for drawing tools, which turn mouse and keyboard events on a view into edits,
 * and a colour substitution tool built on it. Base handlers record the down and last pointer
 * positions in DrawToolManager's shared static fields and switch back to the select tool after one
 * use unless the tool is permanent. The substitution tool tracks the symbol under the pointer,
 * samples the pixel colour there from a cached bitmap of the symbol, and previews the replacement
 * colour by flashing it twice on a timer. A left-button release then applies the substitution to
 * the hovered symbol, or to all selected symbols if it is selected, as one undo step.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Reflection;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Graph;
using ObdaRa.Coach.Utils;
using ObdaRa.Coach.Options;
using ObdaRa.Shared.Tools.ErrorHandling;

namespace ObdaRa.Coach.Drawing {

    /// <summary>
    /// Subclasses call the protected Init(shape, cmd) to record which shape and command they stand
    /// for; IsCurrentCmd and GetCommandId compare against that command.
    /// </summary>
    public abstract class DrawTool {
        #region Methods
        #region Initialization
        public abstract void Init();

        protected void Init(EDrawShape drawShape, CmdId cmdId) {
            m_drawShape = drawShape;
            m_cmdId = cmdId;
        }

        public virtual void ResetInternalStatus() {
        }

        public virtual void ToolActivated() {
        }
        #endregion

        #region States
        /// <summary>
        /// Lazily creates a plain placeholder object so readers never get null; tools that need
        /// data, such as the colour substitution tool expecting a Color, test its type before use.
        /// </summary>
        public object ObjectData {
            get {
                if (m_objectData == null) {
                    m_objectData = new object();
                }
                return m_objectData;
            }
            set {
                m_objectData = value;
            }
        }
        public bool IsCurrentCmd(CmdId cmdId) {
            return (m_cmdId == cmdId);
        }
        public CmdId GetCommandId {
            get {
                return m_cmdId;
            }
        }

        public virtual void OnToolIdle() {
            // no-op
        }
        #endregion

        #region Cursors
        /// <summary>
        /// Assigns only when the cursor really changes, so repeated calls on every mouse move do
        /// not reset the form's cursor.
        /// </summary>
        protected static void SetCursor(Cursor newCursor) {
            if (FormMain.MainForm.Cursor != newCursor) {
                FormMain.MainForm.Cursor = newCursor;
            }
        }

        public virtual void SetToolCursor() {
            SetCursor(Cursors.Cross);
        }

        public virtual void SetDefaultCursor() {
            SetCursor(Cursors.Default);
        }

        protected virtual void SetMoveCursor() {
            SetCursor(Cursors.SizeAll);
        }

        protected virtual void SetNoDropCursor() {
            SetCursor(Cursors.No);
        }

        /// <summary>
        /// Picks the diagonal resize cursor from the drag direction: equal signs of the x and y
        /// movement give NWSE, opposite signs give NESW. Example: down (10,40) and last (50,10)
        /// moves right and up, so NESW. The four tests cover every combination, so one of them
        /// always replaces the starting cursor.
        /// </summary>
        protected virtual void SetSizeCursor() {
            // Get the shape of the cursor.
            Cursor cursor = FormMain.MainForm.Cursor;
            Point downPoint = DrawToolManager.GetDownPos;
            int downX = downPoint.X;
            int downY = downPoint.Y;
            Point lastPoint = DrawToolManager.GetLastPos;
            int lastX = lastPoint.X;
            int lastY = lastPoint.Y;
            if (downX > lastX && downY > lastY)
                cursor = Cursors.SizeNWSE;
            if (downX <= lastX && downY <= lastY)
                cursor = Cursors.SizeNWSE;
            if (downX > lastX && downY <= lastY)
                cursor = Cursors.SizeNESW;
            if (downX <= lastX && downY > lastY)
                cursor = Cursors.SizeNESW;
            SetCursor(cursor);
        }

        /// <summary>
        /// Cursors are loaded once per name from the assembly's embedded .cur resources and kept in
        /// a static cache for all tools; on the first call the cache is created and the lookup
        /// skipped.
        /// </summary>
        protected static Cursor LoadCursor(string cursorName) {
            Cursor cursor;
            if (cursorCache == null) {
                cursorCache = new Dictionary<string, Cursor>();
            }
            else if (cursorCache.TryGetValue(cursorName, out cursor)) {
                return cursor;
            }
            string cursorAssemblyPath = "ObdaRa.Coach.Resources." + cursorName + ".cur";
            using (Stream cursorStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(cursorAssemblyPath)) {
                cursor = new Cursor(cursorStream);
            }
            cursorCache[cursorName] = cursor;
            return cursor;
        }
        #endregion

        #region Mouse
        /// <summary>
        /// Starts a new drag: the down point is stored and the shared invalid-position flag and
        /// drag handle are cleared.
        /// </summary>
        public virtual void OnLeftButtonDown(GraphView view, Point point) {
            DrawToolManager.m_pointDown = point;
            DrawToolManager.m_invalidPos = false;
            DrawToolManager.m_dragHandle = 0;
        }
        public virtual void OnLeftButtonDblClk(GraphView view, Point point) {
            DrawToolManager.m_pointLast = point;
            DrawToolManager.m_invalidPos = false;
            DrawToolManager.m_dragHandle = 0;
        }
        /// <summary>
        /// One-shot tools hand control back to the select tool on release; a permanent tool stays
        /// active.
        /// </summary>
        public virtual void OnLeftButtonUp(GraphView view, Point point) {
            DrawToolManager.m_pointLast = point;
            if (!DrawToolManager.Permanent) {
                DrawToolManager.SetSelectTool();
            }
        }

        public virtual void OnMouseMove(GraphView view, Point point) {
            DrawToolManager.m_pointLast = point;
        }

        public virtual void OnCancel(GraphView view) {
            DrawToolManager.SetSelectTool();
        }

        public virtual void OnRightButtonDown(GraphView view, Point point) {
            DrawToolManager.m_pointDown = point;
            DrawToolManager.m_pointLast = point;
        }

        public virtual void OnRightButtonUp(GraphView view, Point point) {
            DrawToolManager.m_pointLast = point;
        }
        #endregion

        #region Keyboard
        public virtual void OnKeyDown(GraphView view, KeyEventArgs e) {
        }

        public virtual void OnKeyUp(GraphView view, KeyEventArgs e) {
        }
        #endregion

        #region Mouse Clicks
        /// <summary>
        /// m_clickFirst of 0 means no first click is pending. Example: with a system double-click
        /// time of 500 ms, a second click 300 ms later and within the double-click size box returns
        /// true; one 700 ms later returns false and becomes the new first click.
        /// </summary>
        protected bool IsDoubleClick(Point point) {
            // If either of the clicks are not done withing the system's double-click thresholds,
            // return false.
            if (m_clickFirst == 0) {
                m_clickFirst = Environment.TickCount;
                m_pointFirst = point;
                return false;
            }

            int clickSecond = Environment.TickCount;
            int timeInterval = Math.Abs(clickSecond - m_clickFirst);
            if (timeInterval <= SystemInformation.DoubleClickTime) {
                if (Math.Abs(m_pointFirst.X - point.X) <= SystemInformation.DoubleClickSize.Width) {
                    if (Math.Abs(m_pointFirst.Y - point.Y) <= SystemInformation.DoubleClickSize.Height) {
                        return true;
                    }
                }
            } else {
                // If the second click took too long, restart the double-click timer
                m_clickFirst = Environment.TickCount;
                m_pointFirst = point;
            }
            return false;
        }
        #endregion

        public virtual Size GetTrackingSize(GraphView view) {
            return Size.Empty;
        }

        /// <summary>
        /// Invalidates the rectangle and then forces an immediate canvas update so the change shows
        /// at once.
        /// </summary>
        public virtual void SafeRepaintRect(GraphView view, Rectangle rect) {
            view.Repaint(rect);
            view.UpdateCanvas();
        }
        #endregion

        #region Instance Variables
        protected EDrawShape m_drawShape;
        protected CmdId m_cmdId;
        private object m_objectData;

        private int m_clickFirst;
        private Point m_pointFirst;

        // Cursors
        private static Dictionary<string, Cursor> cursorCache;
        #endregion
    }

    /// <summary>
    /// Replaces one colour of a symbol picture with the colour held in ObjectData; it never selects
    /// items, so hovering or clicking leaves the selection as it is.
    /// </summary>
    public class DrawToolColorSubst : DrawTool {
        #region Methods
        #region Constructor
        public DrawToolColorSubst(EDrawShape shape, CmdId cmd) {
            Init(shape, cmd);
        }
        #endregion

        public override void Init() {
            // no-op
        }

        /// <summary>
        /// Clearing the hover state also stops any running flash and releases the timer and cached
        /// bitmap.
        /// </summary>
        public override void ResetInternalStatus() {
            base.ResetInternalStatus();
            ResetLastHoverItem();
        }

        /// <summary>
        /// The flash on the old item is switched off before the reference is cleared, because
        /// FlashLastItemColorSubst works on lastHoverItem.
        /// </summary>
        private void ResetLastHoverItem() {
            if (timerFlashColorSubst != null) {
                timerFlashColorSubst.Dispose();
                timerFlashColorSubst = null;
            }
            if (lastHoverItemBitmap != null) {
                lastHoverItemBitmap.Dispose();
                lastHoverItemBitmap = null;
            }
            if (lastHoverItem != null) {
                // make sure lastHoverItem is no longer flashing
                FlashLastItemColorSubst(null);
                lastHoverItem = null;
            }
            lastHoverOldColor = Color.Empty;
            flashHoverPoint = Point.Empty;
            flashColorSubst = null;
            flashColorSubstOn = false;
            flashColorSubstCount = 0;
            flashPrevTickCount = 0;
        }
        #endregion

        #region Cursors
        public override void SetToolCursor() {
            SetCursor(LoadCursor("DrawToolColorSubst"));
        }
        #endregion

        #region Mouse Clicks
        /// <summary>
        /// Only the active view is tracked; any exception in the hover check is discarded so
        /// pointer movement is never interrupted.
        /// </summary>
        public override void OnMouseMove(GraphView view, Point point) {
            base.OnMouseMove(view, point);
            if (AppData.DocMgr.ActiveView != view) {
                return;
            }
            try {
                // This tool doesn't do any selection of items.  This allows you to move
                // items out from under the pointer without causing a selection to occur.
                HoverState hoverState = CheckSymbolColorAt(view, point);
                UpdateFlashColorSubst(hoverState);

            } catch (Exception) {
            }
        }

        /// <summary>
        /// Does not call the base handler, so the switch back to the select tool happens only after
        /// the colour change.
        /// </summary>
        public override void OnLeftButtonUp(GraphView view, Point point) {
            DrawToolManager.m_pointLast = point;
            if (AppData.DocMgr.ActiveView != view) {
                return;
            }
            try {
                // Re-runs the hover check at the release point, which also refreshes
                // lastHoverItem; an empty colour means no usable symbol or a transparent pixel
                // there.
                Color oldColor = GetOriginalSymbolColorAt(view, point);
                if (oldColor == Color.Empty) {
                    return;
                }
                Color newColor = GetNewColor();
                if (newColor.IsEmpty) {
                    return;
                }
                // The undo state is taken before any change and dropped again if no symbol
                // changed, so a click with no effect leaves no undo step.
                AppData.UndoManagerAct.AddState();
                bool change = false;
                // Clicking a selected symbol recolours every selected symbol; clicking an
                // unselected one recolours only that one.
                if (view.IsSelected(lastHoverItem)) {
                    foreach (GraphItem selItem in view.GetSelectedItems) {
                        if (selItem is GraphItemSymbol) {
                            if (SubstituteSymbolColor(view, (GraphItemSymbol)selItem, oldColor, newColor)) {
                                change = true;
                            }
                        }
                    }
                } else {
                    if (SubstituteSymbolColor(view, lastHoverItem, oldColor, newColor)) {
                        change = true;
                    }
                }
                if (!change) {
                    AppData.UndoManagerAct.DeleteLastUndoState();
                }
                if (!DrawToolManager.Permanent) {
                    DrawToolManager.SetSelectTool();
                }
            } catch (Exception ex) {
                ErrorHandler.ReportError(ex);
            }
        }

        /// <summary>
        /// Returns Color.Empty when no colour has been chosen, which makes callers do nothing.
        /// </summary>
        private Color GetNewColor() {
            if (ObjectData is Color) {
                return (Color)ObjectData;
            }
            return Color.Empty;
        }

        private Color GetOriginalSymbolColorAt(GraphView view, Point point) {
            CheckSymbolColorAt(view, point);
            return lastHoverOldColor;
        }

        /// <summary>
        /// Converts the pointer to world coordinates and hit-tests for a symbol with a valid image.
        /// A different item resets all hover and flash state and yields NewItem. The pixel is
        /// sampled relative to the item's bounding rectangle from a bitmap rendered once per
        /// hovered item; fully transparent pixels count as no colour.
        /// </summary>
        private HoverState CheckSymbolColorAt(GraphView view, Point point) {
            Point pt = DrawMetrics.FromView(view).Device2World(point);
            GraphItemSymbol newHoverItem = view.ObjectAt(pt, HitMode.HitForHover) as GraphItemSymbol;
            if (newHoverItem != null && !newHoverItem.HasValidImage) {
                newHoverItem = null;
            }
            HoverState result = HoverState.NoChange;
            if (lastHoverItem != newHoverItem) {
                ResetLastHoverItem();
                result = HoverState.NewItem;
            }
            if (newHoverItem == null) {
                lastHoverOldColor = Color.Empty;
                return result;
            }
            lastHoverItem = newHoverItem;

            Rectangle itemRect = newHoverItem.BoundingRect;
            Point imagePoint = new Point(pt.X - itemRect.Left, pt.Y - itemRect.Top);
            if (lastHoverItemBitmap == null) {
                lastHoverItemBitmap = newHoverItem.DrawToBitmap(DrawTarget.Bitmap,
                    DrawFlags.OriginalImage, true);
            }
            Color newColor = lastHoverItemBitmap.GetPixel(imagePoint.X, imagePoint.Y);
            if (newColor.A == 0) {
                // color is transparent
                newColor = Color.Empty;
            }
            // check for changes in old color under cursor
            if (result == HoverState.NoChange) {
                // if new color, start flash animation
                if (newColor != lastHoverOldColor) {
                    result = HoverState.NewColor;
                } else if (flashPrevTickCount != 0) {
                    // check if we've moved far enough for a new flash animation
                    Size movedOffset = (Size)flashHoverPoint - (Size)point;
                    if (Math.Abs(movedOffset.Width) > 4 || Math.Abs(movedOffset.Height) > 4) {
                        // check if we've waited long enough for a new flash animation
                        int tickCount = Environment.TickCount;
                        if (tickCount < flashPrevTickCount || tickCount > flashPrevTickCount + 1000) {
                            result = HoverState.NewPos;
                        }
                    }
                }
            }
            lastHoverOldColor = newColor;
            // flashHoverPoint is kept in device coordinates, the same space as point in the
            // movement test above.
            if (result != HoverState.NoChange) {
                flashHoverPoint = point;
            }
            return result;
        }

        /// <summary>
        /// Repaints only when the symbol reports that its colours actually changed; the result
        /// drives the undo decision in OnLeftButtonUp.
        /// </summary>
        private bool SubstituteSymbolColor(
            GraphView view, GraphItemSymbol item, Color oldColor, Color newColor) {
            if (!item.SubstituteColor(oldColor, newColor)) {
                return false;
            }
            item.RepaintItem(view);
            return true;
        }

        /// <summary>
        /// NoChange leaves a running flash alone. NewItem and NewColor build a new preview; NewPos
        /// replays the previous preview unchanged. No preview means the flash is stopped.
        /// </summary>
        private void UpdateFlashColorSubst(HoverState hoverState) {
            switch (hoverState) {
                case HoverState.NoChange:
                    return;

                case HoverState.NewItem:
                case HoverState.NewColor:
                    flashColorSubst = null;
                    if (lastHoverItem != null && lastHoverOldColor != Color.Empty) {
                        Color newColor = GetNewColor();
                        if (!newColor.IsEmpty) {
                            // The preview works on a clone of the item's existing substitution, or
                            // on a new one, so the item's own substitution is not changed by
                            // hovering.
                            ColorSubstitution colorSubst = lastHoverItem.SymColorSubstitution;
                            if (colorSubst != null) {
                                colorSubst = (ColorSubstitution)colorSubst.Clone();
                            } else {
                                colorSubst = new ColorSubstitution();
                            }
                            if (colorSubst.PickNewReplacement(lastHoverOldColor, newColor,
                                ColorReplaceType.Auto)) {
                                flashColorSubst = colorSubst;
                            }
                        }
                    }
                    break;

                case HoverState.NewPos:
                    break;

                default:
                    return;
            }
            if (flashColorSubst != null) {
                StartFlashColorSubst();
            } else {
                StopFlashColorSubst();
            }
        }

        #region Flash Color Substitution
        /// <summary>
        /// The timer is created once and reused; it is a Windows Forms timer, so ticks run on the
        /// UI thread. The first step runs at once so the preview appears without waiting 150 ms.
        /// </summary>
        private void StartFlashColorSubst() {
            if (timerFlashColorSubst == null) {
                timerFlashColorSubst = new Timer();
                timerFlashColorSubst.Interval = 150;
                timerFlashColorSubst.Tick += timerFlashColorSubst_Tick;
            }
            flashColorSubstOn = false;
            flashColorSubstCount = 0;
            flashPrevTickCount = 0;
            FlashColorSubst();
            timerFlashColorSubst.Enabled = true;
        }

        private void StopFlashColorSubst() {
            if (timerFlashColorSubst != null) {
                timerFlashColorSubst.Enabled = false;
            }
            if (lastHoverItem != null) {
                // If we just stopped flashing, we should eventually end up with the ColorSubst off
                FlashLastItemColorSubst(null);
            }
        }

        private void timerFlashColorSubst_Tick(object sender, EventArgs e) {
            FlashColorSubst();
        }

        /// <summary>
        /// Sequence: the start call turns the preview on; tick 1 turns it off (count 1); tick 2 on;
        /// tick 3 off (count 2) and stops. So the preview shows twice over about 600 ms, and
        /// flashPrevTickCount then marks the end so CheckSymbolColorAt can throttle repeats.
        /// </summary>
        private void FlashColorSubst() {
            if (lastHoverItem == null) {
                StopFlashColorSubst();
                return;
            }
            flashColorSubstOn = !flashColorSubstOn;
            // We flash twice, alternating between ColorSubst on and off
            if (!flashColorSubstOn) {
                flashColorSubstCount++;
            }
            if (flashColorSubstCount >= 2) {
                StopFlashColorSubst();
                // record the time we were flashing, to prevent a new scan too soon
                flashPrevTickCount = Environment.TickCount;
                return;
            }
            ColorSubstitution colorSubst = null;
            if (flashColorSubstOn) {
                colorSubst = flashColorSubst;
            }
            FlashLastItemColorSubst(colorSubst);
        }

        /// <summary>
        /// Needs a non-null lastHoverItem; repaints only the item's update area in the active view,
        /// and only when the item says its flash state changed.
        /// </summary>
        private void FlashLastItemColorSubst(ColorSubstitution colorSubst) {
            if (lastHoverItem.FlashColorSubstitution(colorSubst)) {
                GraphView view = AppData.ViewAct;
                if (view != null) {
                    view.RepaintLocal(lastHoverItem.GetUpdateRect());
                    view.UpdateCanvas();
                }
            }
        }
        #endregion
        #endregion

        #region Types
        /// <summary>
        /// Result of a hover check, telling UpdateFlashColorSubst whether to build a new preview,
        /// replay the old one or do nothing.
        /// </summary>
        private enum HoverState {
            NoChange,
            NewItem,
            NewColor,
            NewPos,
        }
        #endregion
        #region Instance Variables
        private GraphItemSymbol lastHoverItem;
        private Color lastHoverOldColor = Color.Empty;
        private Point flashHoverPoint = Point.Empty;
        private Bitmap lastHoverItemBitmap;

        #region Flash Color Substitution
        private ColorSubstitution flashColorSubst;
        private Timer timerFlashColorSubst;
        private bool flashColorSubstOn;
        private int flashColorSubstCount;
        /// <summary>
        /// Zero means no flash has finished since the last start or reset, which disables the
        /// NewPos check.
        /// </summary>
        private int flashPrevTickCount;
        #endregion
        #endregion
    }

}
