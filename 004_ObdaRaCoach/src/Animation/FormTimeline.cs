/*
 * Shows the active document's animation as a timeline, with one track per animated item and one
 * bar per sequence, and writes the user's edits back to the sequences. Frame numbers map to dates
 * on the control's axis: frame n sits n/FPS hours after startDate. UpdateTimeLine rebuilds the
 * whole timeline, and the handlers after it copy moves, resizes and checkbox changes from the bars
 * to their AnimationSequence tags. The form and a single AnimationPreview keep the same current
 * frame by passing it both ways: ruler selection to the player and the player's frame to the
 * ruler. ShowForm must be used to open the form, because it subscribes to the document manager and
 * restores the layout and the preview, and OnClosed undoes those steps.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using ObdaRa.Coach.Doc;
using ObdaRa.Coach.Drawing;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Graph;
using ObdaRa.Coach.Options;
using ObdaRa.Shared.Tools;

namespace ObdaRa.Coach.Animation
{
	#region TimeLine

	/// <summary>
	/// Tool window used as one shared instance through Instance. Dispose clears that instance, so
	/// the next access builds a new form.
	/// </summary>
	public class FormTimeline : Form
	{
		#region variables

        /// <summary>
        /// Document whose animation is on screen, compared in DocMgr_ActiveViewChanged so the
        /// timeline is only rebuilt when the document really changes.
        /// </summary>
        private Document curDoc;
        /// <summary>
        /// Static, so it outlives the disposed form, letting the next ShowForm reopen the preview
        /// if closing the timeline also closed it.
        /// </summary>
        private static bool previewWasVisibleBeforeClose = false;

        #endregion

        #region properties

        private static FormTimeline instance = null;
        /// <summary>
        /// Lazily creates the form and sets the main form as its owner, so the tool window stays
        /// above it.
        /// </summary>
        public static FormTimeline Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new FormTimeline();
                    instance.Owner = AppData.MainForm;
                }
                return instance;
            }
        }

        public int CurrentFrame
        {
            // Reads the start of the ruler selection and turns hours past startDate into frames,
            // rounding to the nearest frame; with an FPS of 10, a start 1.5 hours in gives frame
            // 15, and a start before startDate gives 0.
            get
            {
                DateTime dateFrom, dateTo;
                tlCtrl.GetRulerSelection(out dateFrom, out dateTo);
                if (dateFrom < startDate)
                    return 0;
                else
                    return (int)Math.Round((dateFrom - startDate).TotalHours * tlCtrl.FPS);
            }
            // Ignored when the frame is unchanged or the window is hidden.
            set
            {
                if ((value != CurrentFrame) && IsShown)
                {
                    // An odd frame is moved down to the even frame below it, so 7 selects frame 6.
                    // A negative odd value has a remainder of -1 and passes through unchanged.
                    double frameOdd = (value % 2 == 1) ? value - 1 : value;
                    DateTime d = startDate.AddHours(frameOdd / tlCtrl.FPS);
                    // The handler is detached around the change so that a ruler selection set from
                    // code, for example from the player's own frame, is not passed back to the
                    // player through tlCtrl_SelectedFramesChanged.
                    tlCtrl.SelectedFramesChanged -= new System.EventHandler(this.tlCtrl_SelectedFramesChanged);
                    tlCtrl.SetRulerSelection(d, d);
                    tlCtrl.SelectedFramesChanged += new System.EventHandler(this.tlCtrl_SelectedFramesChanged);
                }
            }
        }

        #endregion

        #region constructor, destructor

        public FormTimeline()
        {
            InitializeComponent();

            // The usable range is 120 hours, which is 120 * FPS frames on this axis.
            tlCtrl.SetUserTimelineRange(startDate, startDate.AddHours(120));

            tlCtrl.SetTimelineCheckboxToolTip(TimeLineCheckbox.VisibleBefore, ResMgr.GetString("UI_TimelineCtrl_Checkbox_Before"));
            tlCtrl.SetTimelineCheckboxToolTip(TimeLineCheckbox.Visible, ResMgr.GetString("UI_TimelineCtrl_Checkbox_During"));
            tlCtrl.SetTimelineCheckboxToolTip(TimeLineCheckbox.VisibleAfter, ResMgr.GetString("UI_TimelineCtrl_Checkbox_After"));

            tlCtrl.SetTimelineCheckboxToolTip(TimeLineCheckbox.PathVisibleBefore, ResMgr.GetString("UI_TimelineCtrl_Checkbox_PathBefore"));
            tlCtrl.SetTimelineCheckboxToolTip(TimeLineCheckbox.PathVisible, ResMgr.GetString("UI_TimelineCtrl_Checkbox_PathDuring"));
            tlCtrl.SetTimelineCheckboxToolTip(TimeLineCheckbox.PathVisibleAfter, ResMgr.GetString("UI_TimelineCtrl_Checkbox_PathAfter"));

            // Registers the viewport toolbar button with the command manager, which calls
            // CmdViewPort on click and CmdUpdateUIViewPort to refresh its enabled and checked
            // state.
            AppData.CmdMgr.RegisterToolStripButton(CmdId.IDTool_ViewPort, this.tspViewPort);
            AppData.CmdMgr.RegisterCmd(CmdId.IDTool_ViewPort, new CmdHandler(CmdViewPort), new CmdUpdateUIHandler(CmdUpdateUIViewPort));
        }

        /// <summary>
        /// Undoes what ShowForm set up: it saves the bounds, drops the viewport or animation tool,
        /// detaches from ActiveViewChanged and clears the view's timeline flag. It then closes the
        /// preview and records in previewWasVisibleBeforeClose whether one was open.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            SavePosition();
            if (DrawToolManager.Tool.IsCurrentCmd(CmdId.IDTool_ViewPort) || DrawToolManager.Tool.IsCurrentCmd(CmdId.IDTool_Animation))	// viewport or animation ?
                DrawToolManager.SetSelectTool();
            AppData.DocMgr.ActiveViewChanged -= new System.EventHandler(DocMgr_ActiveViewChanged);
            UnhookSequences();
            curDoc = null;
            if (AppData.DocMgr.ActiveView != null)
                AppData.DocMgr.ActiveView.ShowTimeline = false;
            previewWasVisibleBeforeClose = AnimationPreview.HasInstance;
            if (previewWasVisibleBeforeClose)
                AnimationPreview.GetInstance(null).Close();
            base.OnClosed(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)	// dispose all managed objects
            {
                if (components != null)
                    components.Dispose();
            }
            if (this == instance)
                instance = null;
            base.Dispose(disposing);
        }

        #endregion

        #region show & dialog methods

        /// <summary>
        /// Does nothing if the window is already in the requested state. Hiding goes through Close,
        /// so OnClosed does all cleanup.
        /// </summary>
        public void ShowForm(bool show)
        {
            if (IsShown != show)
            {
                if (show)
                {
                    RestorePosition();
                    // Subscribes before Show so no view change is missed. The handler is called by
                    // hand after Show because it returns early while the form is not yet visible.
                    // The null sender tells it not to reset the drawing tool.
                    AppData.DocMgr.ActiveViewChanged += new System.EventHandler(DocMgr_ActiveViewChanged);
                    Show();
                    DocMgr_ActiveViewChanged(null, EventArgs.Empty);
                    if (AppData.DocMgr.ActiveView != null)
                        AppData.DocMgr.ActiveView.ShowTimeline = true;
                    if (previewWasVisibleBeforeClose)
                        tsbPreview_Click(this, EventArgs.Empty);
                }
                else
                {
                    Close();
                }
            }
        }

        /// <summary>
        /// True only when the window handle exists and the form is visible. Most public entry
        /// points return early otherwise, so a hidden timeline ignores document and selection
        /// changes.
        /// </summary>
        public bool IsShown { get { return this.IsHandleCreated && this.Visible; } }

        /// <summary>
        /// Stores the bounds as "X;Y;W;H", for example "100;50;600;300", and only while the window
        /// is shown.
        /// </summary>
        public void SavePosition()
        {
            if (IsShown)
            {
                Rectangle r = this.Bounds;
                string s = string.Format("{0:D};{1:D};{2:D};{3:D}", r.X, r.Y, r.Width, r.Height);
                CoachOpt.Layout.TimelinePos = s;
            }
        }

        /// <summary>
        /// Reads the string written by SavePosition back into bounds and moves them into the
        /// screen's working area. An empty value, a value without exactly four parts, or a failed
        /// parse falls back to the default Windows location.
        /// </summary>
        private void RestorePosition()
        {
            string s = CoachOpt.Layout.TimelinePos;
            if (s.Length > 0)
            {
                string[] arr = s.Split(';');
                if (arr.Length == 4)
                {
                    try
                    {
                        Rectangle r = new Rectangle(int.Parse(arr[0]), int.Parse(arr[1]), int.Parse(arr[2]), int.Parse(arr[3]));  // bound rectangle
                        Rectangle screen = Screen.GetWorkingArea(this);	// working area of the screen

                        // Overflow on the right or bottom moves the window back rather than
                        // shrinking it: with a working area ending at 1920, X 1800 and width 400
                        // become X 1520. The left and top checks run last, so a window wider than
                        // the screen keeps its left edge on screen.
                        if (r.Right > screen.Right)
                            r.Offset(screen.Right - r.Right, 0);
                        if (r.Bottom > screen.Bottom)
                            r.Offset(0, screen.Bottom - r.Bottom);
                        if (r.Left < screen.Left)
                            r.X = screen.Left;
                        if (r.Top < screen.Top)
                            r.Y = screen.Top;

                        this.StartPosition = FormStartPosition.Manual;
                        this.Bounds = r;
                    }
                    catch
                    {
                        this.StartPosition = FormStartPosition.WindowsDefaultLocation;
                    }
                    return;
                }
            }
            this.StartPosition = FormStartPosition.WindowsDefaultLocation;
        }

        #endregion

        #region UI update

        /// <summary>
        /// Rebuilds only when the active document changes; switching views of the same document
        /// keeps the timeline. A non-null sender means a real view change, which resets the drawing
        /// tool to selection.
        /// </summary>
        private void DocMgr_ActiveViewChanged(object sender, System.EventArgs e)
		{
            if (!IsShown)
                return;
            if (curDoc != Frame.AppData.DocMgr.ActiveDocument)
            {
                if (sender != null)
                    DrawToolManager.SetSelectTool();
                UnhookSequences();
                curDoc = Frame.AppData.DocMgr.ActiveDocument;
                UpdateTimeLine();
            }
		}

        /// <summary>
        /// Rebuilds the control from curDoc: one track per AnimationItem, tagged with the item, and
        /// one bar per AnimationSequence, tagged with the sequence. With no document or no
        /// animation, the control stays reset and empty.
        /// </summary>
        public void UpdateTimeLine()
        {
            if (!IsShown)
                return;
            Color itemColor = Color.FromArgb(CoachOpt.Animation.TimelineItemColor);
            Color selColor = Color.FromArgb(CoachOpt.Animation.TimelineItemSelectColor);
            // Captured before tlCtrl.Reset so the frame can be put back after the rebuild.
            int currentFrame = CurrentFrame;
            tlCtrl.Reset();
            if (curDoc != null && curDoc.Animation != null)
            {
                Timeline timeline = new Timeline();
                TimelineTrack track;
                TimelineItem ti;

                foreach (AnimationItem ai in curDoc.Animation.AnimationItems)
                {
                    track = new TimelineTrack();
                    track.SetMinMaxHeight(sizeMin, sizeMax);
                    track.Image = ai.GraphItem.GetIcon(48, 48);
                    if (ai.GraphItem.Label != null)
                        track.Name = ai.GraphItem.Label.Text;
                    track.Tag = ai;
                    foreach (AnimationSequence seq in ai.Sequences)
                    {
                        ti = new TimelineItem();
                        ti.Color = itemColor;
                        ti.SelColor = selColor;
                        ti.Tag = seq;
                        // Removing before adding keeps one Deleting subscription per sequence,
                        // however often the timeline is rebuilt.
                        seq.Deleting -= new EventHandler(seq_Deleting);
                        seq.Deleting += new EventHandler(seq_Deleting);
                        UpdateTimelineItem(ti);
                        track.AddItem(ti);
                    }
                    timeline.AddTrack(track);
                }

                tlCtrl.SetTimeline(timeline);
                // An open preview's player frame takes precedence over the frame captured before
                // the reset.
                if (AnimationPreview.HasInstance)
                    CurrentFrame = AnimationPreview.GetInstance(null).Player.CurrentFrame;
                else
                    CurrentFrame = currentFrame;
                tlCtrl.UpdateTimeline();
            }
        }

        /// <summary>
        /// Raised by a sequence being deleted, for example through the Delete key or menu. It
        /// removes the matching bar from its track and redraws the timeline and preview. Sequences
        /// with no bar are ignored.
        /// </summary>
        private void seq_Deleting(object sender, System.EventArgs e)
        {
            if (!IsShown)
                return;
            TimelineItem ti = tlCtrl.CurrentTimeline.FindItemByTag(sender);
            if (ti != null)
            {
                tlCtrl.CurrentTimeline.FindTrackWithItem(ti).RemoveItem(ti);
                tlCtrl.Refresh();
                if (AnimationPreview.HasInstance)
                    AnimationPreview.GetInstance(null).Redraw();
            }
        }

        private void UnhookSequences()
        {
            if (curDoc == null || curDoc.Animation == null)
                return;
            foreach (AnimationItem ai in curDoc.Animation.AnimationItems)
                foreach (AnimationSequence seq in ai.Sequences)
                    seq.Deleting -= new EventHandler(seq_Deleting);
        }

        /// <summary>
        /// Copies a sequence's frame range and visibility flags onto its bar. The path checkboxes
        /// are shown only when the sequence has a path.
        /// </summary>
        private void UpdateTimelineItem(TimelineItem ti)
        {
            AnimationSequence seq = ti.Tag as AnimationSequence;
            ti.From = startDate.AddHours(seq.StartFrame / (double)tlCtrl.FPS);
            // Adding one frame makes the bar cover the inclusive stop frame: with an FPS of 10,
            // StartFrame 0 and StopFrame 9 span exactly one hour. tlCtrl_AfterItemMouseChanged
            // subtracts the frame again.
            ti.To = startDate.AddHours((seq.StopFrame + 1) / (double)tlCtrl.FPS); // StopFrame is inclusive
            ti.VisibleBefore = seq.ItemVisibleBefore;
            ti.Visible = seq.ItemVisible;
            ti.VisibleAfter = seq.ItemVisibleAfter;
            ti.PathVisibleBefore = seq.PathVisibleBefore;
            ti.PathVisible = seq.PathVisible;
            ti.PathVisibleAfter = seq.PathVisibleAfter;
            ti.ShowPathCheckBoxes = seq.HasPath;
        }

        /// <summary>
        /// Walks to the previous and next bar of the same track using the control's own selection,
        /// then restores the selection that was current on entry. The previous bar's VisibleAfter
        /// takes this bar's VisibleBefore, and the next bar's VisibleBefore takes its VisibleAfter.
        /// Only these item flags on the neighbouring bars are changed, not their sequences or path
        /// flags.
        /// </summary>
        private void UpdateTimelineItemNeighbours(TimelineItem ti, bool updatePrev, bool updateNext)
        {
            TimelineItem sitem = tlCtrl.GetSelectedItem();
            if (updatePrev)
            {
                tlCtrl.Select(ti);
                if (tlCtrl.SelectPrevItem())
                    tlCtrl.GetSelectedItem().VisibleAfter = ti.VisibleBefore;
            }
            if (updateNext)
            {
                tlCtrl.Select(ti);
                if (tlCtrl.SelectNextItem())
                    tlCtrl.GetSelectedItem().VisibleBefore = ti.VisibleAfter;
            }
            tlCtrl.Select(sitem);
        }

        /// <summary>
        /// Selects a bar to match a selection made elsewhere. A sequence wins over an item, and an
        /// item selects the first bar of its track. It returns early when the current selection
        /// already matches, so the control's selection is not reset needlessly.
        /// </summary>
        public void SelectTimelineItem(AnimationItem ai, AnimationSequence seq)
        {
            if (!IsShown)
                return;
            TimelineItem ti = tlCtrl.GetSelectedItem();
            if (seq != null)
            {
                if (ti != null && ti.Tag == seq)
                    return;
                ti = tlCtrl.CurrentTimeline.FindItemByTag(seq);
            }
            else if (ai != null)
            {
                TimelineTrack tt = tlCtrl.CurrentTimeline.FindTrackByTag(ai);
                if (tt != null)
                {
                    if (ti != null && tt.HasItem(ti))
                        return;
                    ti = tt.GetItem(0);
                }
            }
            if (ti != null) tlCtrl.Select(ti);
        }

        #endregion

        #region commands

        /// <summary>
        /// Toggles between the viewport tool and the selection tool.
        /// </summary>
        private void CmdViewPort()
        {
            if (DrawToolManager.Tool.IsCurrentCmd(CmdId.IDTool_ViewPort))
                DrawToolManager.SetSelectTool();
            else
                DrawToolManager.SetTool(CmdId.IDTool_ViewPort);
        }

        private void CmdUpdateUIViewPort(CmdUpdateUI update)
        {
            // The viewport tool is enabled only when the shown document has an animation.
            update.Enabled = (curDoc != null && curDoc.Animation != null);
            update.Checked = DrawToolManager.Tool.IsCurrentCmd(CmdId.IDTool_ViewPort);
        }


        #endregion

        #region user interface events

        private void tsbZoomIn_Click(object sender, System.EventArgs e)
        {
            tlCtrl.ZoomIn();
        }

        private void tsbZoomOut_Click(object sender, System.EventArgs e)
        {
            tlCtrl.ZoomOut();
        }

        /// <summary>
        /// Opens the sequence's property dialog. Only when ShowProperties returns true does it
        /// refresh the bar from the sequence, pass its before and after visibility to the
        /// neighbouring bars, and redraw the preview and the bar.
        /// </summary>
        private void tlCtrl_DoubleClickTrackItem(object sender, TimelineItemMouseEventArgs e)
        {
            AnimationSequence seq = (AnimationSequence)e.Item.Tag;
            if (seq.ShowProperties())
            {
                UpdateTimelineItem(e.Item);
                UpdateTimelineItemNeighbours(e.Item, true, true);
                if (AnimationPreview.HasInstance)
                    AnimationPreview.GetInstance(null).Redraw();
                tlCtrl.InvalidateItem(e.Item);
            }
        }

        /// <summary>
        /// The control has already updated the bar's flag. This writes the same flag into the
        /// sequence, passes Before and After changes on to the neighbouring bar, and redraws the
        /// preview. miShow_Click also calls it after toggling a flag from the menu.
        /// </summary>
        private void tlCtrl_TrackItemCheckBoxCheckedChange(object sender, TimelineItemCheckBoxEventArgs e)
        {
            if (e.Item.Tag != null)
            {
                AnimationSequence seq = (AnimationSequence)e.Item.Tag;
                switch (e.CheckBox)
                {
                    case TimeLineCheckbox.VisibleBefore:
                        seq.ItemVisibleBefore = e.Item.VisibleBefore;
                        UpdateTimelineItemNeighbours(e.Item, true, false);
                        break;
                    case TimeLineCheckbox.Visible:
                        seq.ItemVisible = e.Item.Visible;
                        break;
                    case TimeLineCheckbox.VisibleAfter:
                        seq.ItemVisibleAfter = e.Item.VisibleAfter;
                        UpdateTimelineItemNeighbours(e.Item, false, true);
                        break;
                    case TimeLineCheckbox.PathVisibleBefore:
                        seq.PathVisibleBefore = e.Item.PathVisibleBefore;
                        UpdateTimelineItemNeighbours(e.Item, true, false);
                        break;
                    case TimeLineCheckbox.PathVisible:
                        seq.PathVisible = e.Item.PathVisible;
                        break;
                    case TimeLineCheckbox.PathVisibleAfter:
                        seq.PathVisibleAfter = e.Item.PathVisibleAfter;
                        UpdateTimelineItemNeighbours(e.Item, false, true);
                        break;
                }
                if (AnimationPreview.HasInstance)
                    AnimationPreview.GetInstance(null).Redraw();
            }
        }

        /// <summary>
        /// Turns the moved or resized bar back into frames, the inverse of UpdateTimelineItem: with
        /// an FPS of 10, From at 0.5 hours and To at 1.5 hours give StartFrame 5 and StopFrame 14.
        /// </summary>
        private void tlCtrl_AfterItemMouseChanged(object sender, TimelineItemEventArgs e)
        {
            if (e.Item.Tag != null)
            {
                AnimationSequence seq = (AnimationSequence)e.Item.Tag;
                seq.StartFrame = (int)Math.Round((e.Item.From - startDate).TotalHours * tlCtrl.FPS);
                seq.StopFrame = (int)Math.Round((e.Item.To - startDate).TotalHours * tlCtrl.FPS) - 1;

                if (AnimationPreview.HasInstance)
                    AnimationPreview.GetInstance(null).Redraw();
            }
        }

        /// <summary>
        /// A right-click on a track label opens the item menu for that track. A right-click on a
        /// bar selects it and opens the sequence menu with check marks mirroring the bar's flags.
        /// The menus' Tag holds the track or bar that their click handlers act on.
        /// </summary>
        private void tlCtrl_RightClick(object sender, TimelineCtrlMouseEventArgs e)
        {
            switch (e.Area)
            {
                case TimelineCtrlArea.Label:
                    if (e.Track != null)
                    {
                        contextMenuItem.Tag = e.Track;
                        contextMenuItem.Show(Cursor.Position);
                    }
                    break;
                case TimelineCtrlArea.Tracks:
                    if (e.Item != null)
                    {
                        tlCtrl.Select(e.Item);
                        miShowItemBefore.Checked = e.Item.VisibleBefore;
                        miShowItemDuring.Checked = e.Item.Visible;
                        miShowItemAfter.Checked = e.Item.VisibleAfter;

                        // Without a path, the path entries are disabled and shown unchecked
                        // whatever the stored flags are.
                        miShowPathBefore.Enabled = e.Item.ShowPathCheckBoxes;
                        miShowPathDuring.Enabled = e.Item.ShowPathCheckBoxes;
                        miShowPathAfter.Enabled = e.Item.ShowPathCheckBoxes;

                        miShowPathBefore.Checked = (e.Item.PathVisibleBefore && e.Item.ShowPathCheckBoxes);
                        miShowPathDuring.Checked = (e.Item.PathVisible && e.Item.ShowPathCheckBoxes);
                        miShowPathAfter.Checked = (e.Item.PathVisibleAfter && e.Item.ShowPathCheckBoxes);

                        contextMenuSequence.Tag = e.Item;
                        contextMenuSequence.Show(Cursor.Position);
                    }
                    break;
            }
        }

        /// <summary>
        /// Delete asks the sequence to delete itself. The bar disappears through seq_Deleting, not
        /// here.
        /// </summary>
        private void tlCtrl_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                TimelineItem ti = tlCtrl.GetSelectedItem();
                if (ti != null)
                    ((AnimationSequence)ti.Tag).Delete();
            }
        }

        /// <summary>
        /// Selects the matching graph item in the active view: the sequence's path when the bar
        /// shows path checkboxes, otherwise the track's animated item.
        /// </summary>
        private void tlCtrl_AfterItemSelected(object sender, TimelineItemEventArgs e)
        {
            if (e.Item != null)
            {
                GraphItem gitem = null;
                if (e.Item.ShowPathCheckBoxes)  // if so, must be a sequence
                {
                    AnimationSequence seq = e.Item.Tag as AnimationSequence;
                    if (seq != null)
                        gitem = seq.AnimationPath;
                }
                else
                {
                    TimelineTrack track = tlCtrl.CurrentTimeline.FindTrackWithItem(e.Item);
                    AnimationItem item = track.Tag as AnimationItem;
                    if (item != null)
                        gitem = item.GraphItem;
                }
                if (gitem != null && AppData.ViewAct != null && !AppData.ViewAct.IsSelected(gitem))   // more a hack: have to select the viewport, else user never gets to deselect the animation item
                    AppData.ViewAct.Select(gitem, false);
            }
        }

        /// <summary>
        /// Passes ruler changes made by the user to the preview player, if one is open.
        /// </summary>
        private void tlCtrl_SelectedFramesChanged(object sender, System.EventArgs e)
        {
            if (AnimationPreview.HasInstance)
                AnimationPreview.GetInstance(null).Player.CurrentFrame = CurrentFrame;
        }

        #endregion

        #region context menus

        /// <summary>
        /// Answers false when the form is hidden or nothing is selected, so callers get a plain yes
        /// or no.
        /// </summary>
        public bool IsAnimationSequenceSelected(AnimationSequence seq)
        {
            if (seq == null || !IsShown)
                return false;
            TimelineItem ti = tlCtrl.GetSelectedItem();
            if (ti == null)
                return false;
            return ((AnimationSequence)ti.Tag == seq);
        }

        /// <summary>
        /// True when the selected bar belongs to any sequence of the given item.
        /// </summary>
        public bool IsAnimationItemSelected(AnimationItem aitem)
        {
            if (aitem == null || !IsShown)
                return false;
            TimelineItem ti = tlCtrl.GetSelectedItem();
            if (ti == null)
                return false;
            AnimationSequence tiseq = ti.Tag as AnimationSequence;
            foreach (AnimationSequence seq in aitem.Sequences)
                if (seq == tiseq)
                    return true;
            return false;
        }

        /// <summary>
        /// The track was stored in the menu's Tag by tlCtrl_RightClick. Deleting the item is left
        /// to AnimationItem.Delete.
        /// </summary>
        private void miDeleteItem_Click(object sender, EventArgs e)
        {
            AnimationItem aitem = (AnimationItem)((TimelineTrack)contextMenuItem.Tag).Tag;
            aitem.Delete();
        }

        private void miDeleteSequence_Click(object sender, System.EventArgs e)
        {
            AnimationSequence seq = (AnimationSequence)((TimelineItem)contextMenuSequence.Tag).Tag;
            seq.Delete();
        }

        /// <summary>
        /// Reuses the double-click path for the bar stored by tlCtrl_RightClick. The point is not
        /// used by that handler.
        /// </summary>
        private void miPropertiesSequence_Click(object sender, System.EventArgs e)
        {
            tlCtrl_DoubleClickTrackItem(tlCtrl, new TimelineItemMouseEventArgs((TimelineItem)contextMenuSequence.Tag, Point.Empty));
        }

        /// <summary>
        /// Each menu entry's Tag holds the TimeLineCheckbox it toggles, set in InitializeComponent.
        /// After flipping the flag on the bar, it runs the checkbox handler as if the user had
        /// clicked the checkbox, then repaints the selection.
        /// </summary>
        private void miShow_Click(object sender, EventArgs e)
        {
            TimeLineCheckbox cb = (TimeLineCheckbox)((ToolStripMenuItem)sender).Tag;
            TimelineItem ti = contextMenuSequence.Tag as TimelineItem;
            switch (cb)
            {
                case TimeLineCheckbox.VisibleBefore:
                    ti.VisibleBefore = !ti.VisibleBefore;
                    break;
                case TimeLineCheckbox.Visible:
                    ti.Visible = !ti.Visible;
                    break;
                case TimeLineCheckbox.VisibleAfter:
                    ti.VisibleAfter = !ti.VisibleAfter;
                    break;
                case TimeLineCheckbox.PathVisibleBefore:
                    ti.PathVisibleBefore = !ti.PathVisibleBefore;
                    break;
                case TimeLineCheckbox.PathVisible:
                    ti.PathVisible = !ti.PathVisible;
                    break;
                case TimeLineCheckbox.PathVisibleAfter:
                    ti.PathVisibleAfter = !ti.PathVisibleAfter;
                    break;
            }
            tlCtrl_TrackItemCheckBoxCheckedChange(tlCtrl, new TimelineItemCheckBoxEventArgs(ti, cb));
            tlCtrl.InvalidateSelection(false);
        }

        #endregion

        #region preview

        /// <summary>
        /// Returns the open preview or creates one for the active document, hooks the player and
        /// closing events, and shows it if hidden. Every read does all of this, and the
        /// remove-then-add pairs keep each handler attached once even though the toolbar handlers
        /// read the property several times per click.
        /// </summary>
        private AnimationPreview Preview
        {
            get
            {
                AnimationPreview p = null;
                if (AnimationPreview.HasInstance)
                    p = AnimationPreview.GetInstance(null);
                else
                    p = AnimationPreview.GetInstance(AppData.DocMgr.ActiveDocument);
                if (p != null)
                {
                    p.Player.CurrentFrameChanged -= new System.EventHandler(Player_CurrentFrameChanged);
                    p.Player.IsPlayingChanged -= new System.EventHandler(Player_IsPlayingChanged);
                    p.FormClosing -= new System.Windows.Forms.FormClosingEventHandler(prev_FormClosing);
                    p.Player.CurrentFrameChanged += new System.EventHandler(Player_CurrentFrameChanged);
                    p.Player.IsPlayingChanged += new System.EventHandler(Player_IsPlayingChanged);
                    p.FormClosing += new System.Windows.Forms.FormClosingEventHandler(prev_FormClosing);
                    if (!p.Visible)
                        p.Show(AppData.MainForm);
                }
                return p;
            }
        }

        /// <summary>
        /// Detaches from the closing preview so a later preview is hooked fresh by the Preview
        /// property.
        /// </summary>
        private void prev_FormClosing(object sender, FormClosingEventArgs e)
        {
            AnimationPreview p = sender as AnimationPreview;
            p.Player.CurrentFrameChanged -= new System.EventHandler(Player_CurrentFrameChanged);
            p.Player.IsPlayingChanged -= new System.EventHandler(Player_IsPlayingChanged);
            p.FormClosing -= new System.Windows.Forms.FormClosingEventHandler(prev_FormClosing);
        }

        private void Player_IsPlayingChanged(object sender, System.EventArgs e)
        {
            toolStripButtonPlay.Text = ((AnimationPreviewPlayer)sender).IsPlaying ? "Pause" : "Play";
        }

        /// <summary>
        /// Moves the ruler to the player's frame. The CurrentFrame setter keeps this from being
        /// sent back to the player.
        /// </summary>
        private void Player_CurrentFrameChanged(object sender, System.EventArgs e)
        {
            CurrentFrame = ((AnimationPreviewPlayer)sender).CurrentFrame;
        }

        /// <summary>
        /// Reading Preview is enough to create and show the preview window.
        /// </summary>
        private void tsbPreview_Click(object sender, System.EventArgs e)
        {
            AnimationPreview p = Preview;
        }

        private void toolStripButtonFirst_Click(object sender, System.EventArgs e)
        {
            if (Preview != null)
                Preview.Player.First();
        }

        private void toolStripButtonPrev_Click(object sender, System.EventArgs e)
        {
            if (Preview != null)
                Preview.Player.Prev();
        }

        /// <summary>
        /// Each read of Preview repeats the hook-and-show work, which leaves the single preview
        /// instance unchanged.
        /// </summary>
        private void toolStripButtonPlay_Click(object sender, System.EventArgs e)
        {
            if (Preview != null)
            {
                if (Preview.Player.IsPlaying)
                    Preview.Player.Pause();
                else
                    Preview.Player.Play();
            }
        }

        private void toolStripButtonNext_Click(object sender, System.EventArgs e)
        {
            if (Preview != null)
                Preview.Player.Next();
        }

        private void toolStripButtonLast_Click(object sender, System.EventArgs e)
        {
            if (Preview != null)
                Preview.Player.Last();
        }

        #endregion

        /// <summary>
        /// Timeline control that draws the tracks and raises the editing events handled above.
        /// </summary>
        private TimelineCtrl tlCtrl;

        /// <summary>
        /// Minimum and maximum track height passed to every track. Both are equal, so tracks have a
        /// fixed height.
        /// </summary>
        private int sizeMin = 50;
		private int sizeMax = 50;
        private Color itemColor = Color.Blue;
		private Color itemSelColor = Color.Yellow;

        /// <summary>
        /// Date on the control's axis that stands for frame 0. Only its role as the origin matters
        /// to the frame arithmetic.
        /// </summary>
        private DateTime startDate = new DateTime(2000, 1, 1);

		#region Windows Form Designer generated code
		private ObdaRa.Shared.Controls.ToolStripEx toolStrip1;
		private System.Windows.Forms.ToolStripButton tsbZoomOut;
		private System.Windows.Forms.ToolStripButton tsbZoomIn;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private ToolStripButton tspViewPort;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		#endregion

        #region Designer

		/// <summary>
		/// Builds the toolbar, the two context menus and the timeline control, and wires their
		/// events to the handlers above. The Show menu entries get their TimeLineCheckbox values as
		/// Tag here.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormTimeline));
            this.toolStripButtonFirst = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonPrev = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonPlay = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonNext = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonLast = new System.Windows.Forms.ToolStripButton();
            this.contextMenuItem = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miDeleteItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuSequence = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miShowItemBefore = new System.Windows.Forms.ToolStripMenuItem();
            this.miShowItemDuring = new System.Windows.Forms.ToolStripMenuItem();
            this.miShowItemAfter = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.miShowPathBefore = new System.Windows.Forms.ToolStripMenuItem();
            this.miShowPathDuring = new System.Windows.Forms.ToolStripMenuItem();
            this.miShowPathAfter = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.miDeleteSequence = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.miPropertiesSequence = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1 = new ObdaRa.Shared.Controls.ToolStripEx();
            this.tsbZoomOut = new System.Windows.Forms.ToolStripButton();
            this.tsbZoomIn = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tspViewPort = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbPreview = new System.Windows.Forms.ToolStripButton();
            this.tlCtrl = new ObdaRa.Coach.Animation.TimelineCtrl();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.contextMenuItem.SuspendLayout();
            this.contextMenuSequence.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripButtonFirst
            // 
            this.toolStripButtonFirst.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolStripButtonFirst, "toolStripButtonFirst");
            this.toolStripButtonFirst.Name = "toolStripButtonFirst";
            this.toolStripButtonFirst.Click += new System.EventHandler(this.toolStripButtonFirst_Click);
            // 
            // toolStripButtonPrev
            // 
            this.toolStripButtonPrev.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolStripButtonPrev, "toolStripButtonPrev");
            this.toolStripButtonPrev.Name = "toolStripButtonPrev";
            this.toolStripButtonPrev.Click += new System.EventHandler(this.toolStripButtonPrev_Click);
            // 
            // toolStripButtonPlay
            // 
            this.toolStripButtonPlay.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolStripButtonPlay, "toolStripButtonPlay");
            this.toolStripButtonPlay.Name = "toolStripButtonPlay";
            this.toolStripButtonPlay.Click += new System.EventHandler(this.toolStripButtonPlay_Click);
            // 
            // toolStripButtonNext
            // 
            this.toolStripButtonNext.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolStripButtonNext, "toolStripButtonNext");
            this.toolStripButtonNext.Name = "toolStripButtonNext";
            this.toolStripButtonNext.Click += new System.EventHandler(this.toolStripButtonNext_Click);
            // 
            // toolStripButtonLast
            // 
            this.toolStripButtonLast.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolStripButtonLast, "toolStripButtonLast");
            this.toolStripButtonLast.Name = "toolStripButtonLast";
            this.toolStripButtonLast.Click += new System.EventHandler(this.toolStripButtonLast_Click);
            // 
            // contextMenuItem
            // 
            this.contextMenuItem.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miDeleteItem});
            this.contextMenuItem.Name = "contextMenuItem";
            resources.ApplyResources(this.contextMenuItem, "contextMenuItem");
            // 
            // miDeleteItem
            // 
            this.miDeleteItem.Image = global::ObdaRa.Coach.Properties.Resources.Delete;
            this.miDeleteItem.Name = "miDeleteItem";
            resources.ApplyResources(this.miDeleteItem, "miDeleteItem");
            this.miDeleteItem.Click += new System.EventHandler(this.miDeleteItem_Click);
            // 
            // contextMenuSequence
            // 
            this.contextMenuSequence.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miShowItemBefore,
            this.miShowItemDuring,
            this.miShowItemAfter,
            this.toolStripMenuItem2,
            this.miShowPathBefore,
            this.miShowPathDuring,
            this.miShowPathAfter,
            this.toolStripMenuItem3,
            this.miDeleteSequence,
            this.toolStripMenuItem4,
            this.miPropertiesSequence});
            this.contextMenuSequence.Name = "contextMenuSequence";
            resources.ApplyResources(this.contextMenuSequence, "contextMenuSequence");
            // 
            // miShowItemBefore
            // 
            this.miShowItemBefore.Name = "miShowItemBefore";
            resources.ApplyResources(this.miShowItemBefore, "miShowItemBefore");
            this.miShowItemBefore.Tag = ObdaRa.Coach.Animation.TimeLineCheckbox.VisibleBefore;
            this.miShowItemBefore.Click += new System.EventHandler(this.miShow_Click);
            // 
            // miShowItemDuring
            // 
            this.miShowItemDuring.Name = "miShowItemDuring";
            resources.ApplyResources(this.miShowItemDuring, "miShowItemDuring");
            this.miShowItemDuring.Tag = ObdaRa.Coach.Animation.TimeLineCheckbox.Visible;
            this.miShowItemDuring.Click += new System.EventHandler(this.miShow_Click);
            // 
            // miShowItemAfter
            // 
            this.miShowItemAfter.Name = "miShowItemAfter";
            resources.ApplyResources(this.miShowItemAfter, "miShowItemAfter");
            this.miShowItemAfter.Tag = ObdaRa.Coach.Animation.TimeLineCheckbox.VisibleAfter;
            this.miShowItemAfter.Click += new System.EventHandler(this.miShow_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
            // 
            // miShowPathBefore
            // 
            this.miShowPathBefore.Name = "miShowPathBefore";
            resources.ApplyResources(this.miShowPathBefore, "miShowPathBefore");
            this.miShowPathBefore.Tag = ObdaRa.Coach.Animation.TimeLineCheckbox.PathVisibleBefore;
            this.miShowPathBefore.Click += new System.EventHandler(this.miShow_Click);
            // 
            // miShowPathDuring
            // 
            this.miShowPathDuring.Name = "miShowPathDuring";
            resources.ApplyResources(this.miShowPathDuring, "miShowPathDuring");
            this.miShowPathDuring.Tag = ObdaRa.Coach.Animation.TimeLineCheckbox.PathVisible;
            this.miShowPathDuring.Click += new System.EventHandler(this.miShow_Click);
            // 
            // miShowPathAfter
            // 
            this.miShowPathAfter.Name = "miShowPathAfter";
            resources.ApplyResources(this.miShowPathAfter, "miShowPathAfter");
            this.miShowPathAfter.Tag = ObdaRa.Coach.Animation.TimeLineCheckbox.PathVisibleAfter;
            this.miShowPathAfter.Click += new System.EventHandler(this.miShow_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            resources.ApplyResources(this.toolStripMenuItem3, "toolStripMenuItem3");
            // 
            // miDeleteSequence
            // 
            this.miDeleteSequence.Image = global::ObdaRa.Coach.Properties.Resources.Delete;
            this.miDeleteSequence.Name = "miDeleteSequence";
            resources.ApplyResources(this.miDeleteSequence, "miDeleteSequence");
            this.miDeleteSequence.Click += new System.EventHandler(this.miDeleteSequence_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            resources.ApplyResources(this.toolStripMenuItem4, "toolStripMenuItem4");
            // 
            // miPropertiesSequence
            // 
            this.miPropertiesSequence.Image = global::ObdaRa.Coach.Properties.Resources.Props;
            this.miPropertiesSequence.Name = "miPropertiesSequence";
            resources.ApplyResources(this.miPropertiesSequence, "miPropertiesSequence");
            this.miPropertiesSequence.Click += new System.EventHandler(this.miPropertiesSequence_Click);
            // 
            // toolStrip1
            // 
            this.toolStrip1.ClickThrough = true;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbZoomOut,
            this.tsbZoomIn,
            this.toolStripSeparator1,
            this.tspViewPort,
            this.toolStripSeparator2,
            this.tsbPreview,
            this.toolStripSeparator3,
            this.toolStripButtonFirst,
            this.toolStripButtonPrev,
            this.toolStripButtonPlay,
            this.toolStripButtonNext,
            this.toolStripButtonLast});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            // 
            // tsbZoomOut
            // 
            this.tsbZoomOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.tsbZoomOut, "tsbZoomOut");
            this.tsbZoomOut.Name = "tsbZoomOut";
            this.tsbZoomOut.Click += new System.EventHandler(this.tsbZoomOut_Click);
            // 
            // tsbZoomIn
            // 
            this.tsbZoomIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.tsbZoomIn, "tsbZoomIn");
            this.tsbZoomIn.Name = "tsbZoomIn";
            this.tsbZoomIn.Click += new System.EventHandler(this.tsbZoomIn_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // tspViewPort
            // 
            this.tspViewPort.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.tspViewPort, "tspViewPort");
            this.tspViewPort.Name = "tspViewPort";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // tsbPreview
            // 
            this.tsbPreview.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.tsbPreview, "tsbPreview");
            this.tsbPreview.Name = "tsbPreview";
            this.tsbPreview.Click += new System.EventHandler(this.tsbPreview_Click);
            // 
            // tlCtrl
            // 
            this.tlCtrl.AlwaysShowItem = false;
            resources.ApplyResources(this.tlCtrl, "tlCtrl");
            this.tlCtrl.CanEditByMouse = true;
            this.tlCtrl.ColorGridEven = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.tlCtrl.ColorGridOdd = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.tlCtrl.ColorGridSel = System.Drawing.Color.White;
            this.tlCtrl.EndPosGreaterEqualToday = true;
            this.tlCtrl.Name = "tlCtrl";
            this.tlCtrl.AfterItemSelected += new ObdaRa.Coach.Animation.TimelineItemEventHandler(this.tlCtrl_AfterItemSelected);
            this.tlCtrl.AfterItemMouseChanged += new ObdaRa.Coach.Animation.TimelineItemEventHandler(this.tlCtrl_AfterItemMouseChanged);
            this.tlCtrl.DoubleClickTrackItem += new ObdaRa.Coach.Animation.TimelineItemMouseEventHandler(this.tlCtrl_DoubleClickTrackItem);
            this.tlCtrl.RightClick += new ObdaRa.Coach.Animation.TimelineCtrlMouseEventHandler(this.tlCtrl_RightClick);
            this.tlCtrl.TrackItemCheckBoxCheckedChange += new ObdaRa.Coach.Animation.TimelineItemCheckBoxEventHandler(this.tlCtrl_TrackItemCheckBoxCheckedChange);
            this.tlCtrl.SelectedFramesChanged += new System.EventHandler(this.tlCtrl_SelectedFramesChanged);
            this.tlCtrl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tlCtrl_KeyDown);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // FormTimeline
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.tlCtrl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "FormTimeline";
            this.ShowInTaskbar = false;
            this.contextMenuItem.ResumeLayout(false);
            this.contextMenuSequence.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

        private System.Windows.Forms.ToolStripButton toolStripButtonFirst;
        private System.Windows.Forms.ToolStripButton toolStripButtonPrev;
        private System.Windows.Forms.ToolStripButton toolStripButtonPlay;
        private System.Windows.Forms.ToolStripButton toolStripButtonNext;
        private System.Windows.Forms.ToolStripButton toolStripButtonLast;
        private System.Windows.Forms.ContextMenuStrip contextMenuItem;
        private System.Windows.Forms.ToolStripMenuItem miDeleteItem;
        private System.Windows.Forms.ContextMenuStrip contextMenuSequence;
        private System.Windows.Forms.ToolStripMenuItem miShowItemBefore;
        private System.Windows.Forms.ToolStripMenuItem miShowItemDuring;
        private System.Windows.Forms.ToolStripMenuItem miShowItemAfter;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem miShowPathBefore;
        private System.Windows.Forms.ToolStripMenuItem miShowPathDuring;
        private System.Windows.Forms.ToolStripMenuItem miShowPathAfter;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem miDeleteSequence;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem miPropertiesSequence;
        private System.Windows.Forms.ToolStripButton tsbPreview;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;

        #endregion

        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
    }

	#endregion
}
