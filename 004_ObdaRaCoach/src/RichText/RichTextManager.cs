/*
 * Edits rich-text annotation items through pooled RichTextBoxEx controls. Depending on the
 * dialog-mode setting, a control is either placed over the item on the view's canvas or docked in
 * a modal RichTextDialog. GetRtfCtrl hands out controls from a cache searched by item and locks
 * them, ReleaseRtfCtrl unlocks them, and each new creation evicts every unlocked entry except the
 * active control. Setting ActiveRichTextItem releases the old item and fetches a control for the
 * new one. ShowRichTextBoxEx then wires the menu, selection handler and toolbar, and
 * HideRichTextBoxEx writes back changes and unwires them. Commands registered by Init act only on
 * the active control.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using ObdaRa.Coach.Drawing;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Graph;
using ObdaRa.Coach.Utils;
using ObdaRa.Coach.Options;
using ObdaRa.Shared.Tools;

namespace ObdaRa.Coach.RichText
{
  /// ---------------------------------------------------------------------
  /// <summary>
  ///  Manages the Rich Text edit control.
  /// </summary>
  public class RichTextManager : UserControl
  {
    #region --- Definitions ---

    /// <summary>
    /// RichTextBoxEx cache entry.
    /// </summary>
    private class RichTextCtrlCacheEntry
    {
      /// <summary>
      /// Item whose text the control holds; GetRtfCtrl and ReleaseRtfCtrl match cache entries on
      /// this reference, not on content.
      /// </summary>
      private GraphItemRichText   m_item;       // item
      private RichTextBoxEx       m_ctrl;       // control
      /// <summary>
      /// Set true by GetRtfCtrl and cleared by ReleaseRtfCtrl; an entry left unlocked is disposed
      /// or dropped the next time GetRtfCtrl has to create a new control.
      /// </summary>
      private bool                m_locked;     // if true, don't delete
      /// <summary>
      /// Managed id of the thread that built the entry, captured in the constructor; eviction
      /// disposes the control directly only when it runs on this same thread.
      /// </summary>
      private int                 threadId;

      /// <summary>
      /// Constructor.
      /// </summary>
      /// <param name="item">associated annotation item</param>
      /// <param name="ctrl">associated RichTextBoxEx control</param>
      public RichTextCtrlCacheEntry(GraphItemRichText item, RichTextBoxEx ctrl)
      {
        m_item = item;
        m_ctrl = ctrl;
        // Captured here, so the id records the thread that created the entry, which is the thread
        // calling GetRtfCtrl.
        threadId = Thread.CurrentThread.ManagedThreadId;
      }

      /// <summary>
      /// The cached RichText item as a GraphItemRichText.
      ///</summary>
      public GraphItemRichText Item
      {
        get { return m_item; }
      }

      /// <summary>
      /// The cached RichText control.
      /// </summary>
      public RichTextBoxEx RichTextCtrl
      {
        get { return m_ctrl; }
      }

      /// <summary>
      /// Indicate if this entry's control should not be 
      /// discarded (i.e. it's still in use).
      /// </summary>
      public bool Locked
      {
        // Read by the eviction pass in GetRtfCtrl and by ReleaseRtfCtrl, which only flips entries
        // whose value is true.
        get { return m_locked; }
        set { m_locked = value; }
      }

      /// <summary>
      /// Id of thread used to assign text to control.
      /// </summary>
      public int ThreadId
      {
        get { return threadId; }
      }
    }

    #endregion

    #region --- Data Members ---

    // size of RichTextBoxEx cache
    private const int   c_richTextCtrlCacheSize = 50;

    // components container
    private System.ComponentModel.IContainer components;

    private RichTextToolStrip                 m_rtfToolbar;         // rich text formatting toolbar
    private GraphItemRichText                 m_richTextItem;       // RichText item being edited (view coords)
    private GraphView                         m_richTextView;       // RichText view being edited (view coords)
    private RichTextBoxEx                     m_richTextCtrl;       // RichText control currently being edited (view coords)
    /// <summary>
    /// Newest entries are inserted at index 0, so the list runs from most to least recently
    /// created.
    /// </summary>
    private List<RichTextCtrlCacheEntry>      m_cacheRichTextCtrl;  // cache of RichTextBoxEx controls (world coords)
    /// <summary>
    /// Maps CmdId keys to boxed bools. A key never stored reads as unchecked through
    /// RichTextToolChecked, but the toggle commands unbox the entry directly and so rely on
    /// RichTextToolsRefresh having stored it first. The colour keys are used only as short-lived
    /// flags by the colour handlers.
    /// </summary>
    private Hashtable                         m_richTextToolChecked;// last updated rich text toolbar buttons checked states
    /// <summary>
    /// Created lazily on the first show and reused for both subscribing and unsubscribing the
    /// control's SelectionChanged event.
    /// </summary>
    private EventHandler                      m_ehRichTextSelChanged; // rich text selection event handler
    /// <summary>
    /// Attached to the control while it is being edited; its items are bound to the RichText
    /// command ids in RegisterCommands.
    /// </summary>
    private ContextMenuStrip                  contextMenuStripRtf;
    private ToolStripMenuItem                 menuItemRtfUndo;
    private ToolStripMenuItem                 menuItemRtfRedo;
    private ToolStripSeparator                menuItemRtfSep1;
    private ToolStripMenuItem                 menuItemRtfCut;
    private ToolStripMenuItem                 menuItemRtfCopy;
    private ToolStripMenuItem                 menuItemRtfPaste;
    private ToolStripSeparator                menuItemRtfSep2;
    private ToolStripMenuItem                 menuItemRtfSelectAll;
    #endregion

    #region --- Initialization ---

    /// ---------------------------------------------------------------------
    /// <summary>
    ///  Constructs the RichTextManager.
    /// </summary>
    public RichTextManager()
    {
      InitializeComponent();
      // The size constant is used only as the initial capacity, here 50 + 10 = 60. The list still
      // grows past it if many entries stay locked, because eviction goes by lock state, not by
      // count.
      m_cacheRichTextCtrl = new List<RichTextCtrlCacheEntry>(c_richTextCtrlCacheSize + 10);
      m_richTextToolChecked = new Hashtable();
    }

    #endregion

    #region --- Instance Properties ---

    /// ---------------------------------------------------------------------
    /// <summary>
    /// The current rich text item being edited or null.
    /// </summary>
    private GraphItemRichText ActiveRichTextItem
    {
      get { return m_richTextItem; }

      set
      {
        // Assigning the item that is already active does nothing, so its control, view and lock
        // stay as they are.
        if (m_richTextItem != value)
        {
          // ReleaseRtfCtrl returns at once on null, so the first assignment, when no item was
          // active, only sets the new state.
          ReleaseRtfCtrl(m_richTextItem);  // unlock this item's control in the cache
          m_richTextCtrl = null;           // always clear over-all control
          m_richTextItem = value;          // set new item
          // The view is cleared as well; if AppData.ViewAct is null it stays null, and
          // ShowRichTextBoxEx will then return without showing anything.
          m_richTextView = null;

          // if new and valid set up for editing
          if (m_richTextItem != null)
          {
            // get view and validate
            GraphView view = AppData.ViewAct;
            // A control is still fetched below even without a view, so commands can work on the
            // item's text while nothing is shown.
            if (view != null)
            {
              m_richTextView = view;
            }

            // get a RichTextBoxEx
            m_richTextCtrl = GetRtfCtrl(m_richTextItem, true);
          }
        }
      }
    }

    #endregion

    #region --- Instance Methods ---

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Check for presence of actine RichTextBoxEx control.
    /// </summary>
    public bool HasActiveRichTextBoxEx()
    {
      // Used by the update-UI handlers; true from the time an item is made active until
      // ActiveRichTextItem is cleared.
      return (m_richTextCtrl != null);
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Retrieves a RichTextBoxEx control for a GraphItemRichText item
    /// suitable for editing/viewing said item. The caller may optionally
    /// request that the item's rich text be assigned to the control.
    /// </summary>
    /// <param name="item">item to use as source for control</param>
    /// <param name="initFromItem">true to set control's text from item</param>
    /// <returns>RichTextBoxEx control to be used for item (or null)</returns>
    /// <remarks>
    /// The caller must release the control back to this service via the
    /// ReleaseRtfCtrl method.
    /// </remarks>
    public RichTextBoxEx GetRtfCtrl(GraphItemRichText item, bool initFromItem)
    {
      // if target item is active one, use its control
      if ((item == m_richTextItem) && (m_richTextCtrl != null))
      {
        // The active control is returned as it is, even when initFromItem is true. Its text,
        // including unsaved edits, is not reloaded, and no extra lock is taken.
        return m_richTextCtrl;
      }

      // search cache for existing controls for target item
      // (prevents multiple copies of same item's RichTextBoxEx being active)
      RichTextCtrlCacheEntry ctrlEntry =
        m_cacheRichTextCtrl.Find(i => ((i.Item == item) && (!i.RichTextCtrl.InvokeRequired)));
      // The search skips controls that need Invoke, meaning they belong to another thread. Such an
      // entry is never reused here, so a fresh control is built for the item instead.
      if (ctrlEntry != null)
      {
        // found one! lock it i.e. indicate its in use
        ctrlEntry.Locked = true;

        // reset the found item's text if requested
        if (initFromItem) InitRtfCtrlFromItem(ctrlEntry.RichTextCtrl, item);

        // return control to caller
        return ctrlEntry.RichTextCtrl;
      }

      // else create a new one
      RichTextBoxEx ctrl = CreateRtfCtrl(item);

      // set text from item if requested
      if (initFromItem) InitRtfCtrlFromItem(ctrl, item);

      // add new control to cache, place it at beginning of list for unlocked scanning efficiency
      ctrlEntry = new RichTextCtrlCacheEntry(item, ctrl);
      // Locked before the eviction pass below, so the control just created can never be picked for
      // removal.
      ctrlEntry.Locked = true;
      // Inserting at index 0 puts the new entry ahead of older ones in the scan.
      m_cacheRichTextCtrl.Insert(0, ctrlEntry);

      // find unlocked controls in cache and discard them to make room
      int ThreadId = Thread.CurrentThread.ManagedThreadId;
      // Becomes true only when some evicted control was created on a different thread and so could
      // not be disposed here.
      bool attemptGarbageCollect = false;
      // FindAll returns a separate list, which is why Remove inside the loop does not disturb the
      // iteration. The active control is spared even if unlocked. Example: the cache holds A
      // (locked), B and C (unlocked), and D is inserted; B and C are disposed and removed, leaving
      // D and A.
      foreach (RichTextCtrlCacheEntry i in m_cacheRichTextCtrl.FindAll(
        i => ((i.Locked == false) && (i.RichTextCtrl != m_richTextCtrl))))
      {
        // Can only dispose controls created by this thread.
        // Otherwise we need to defer to the GC which is 
        // crippled by the 10 second hesitation we're forcing
        // when the app exist.
        if (ThreadId == i.ThreadId)
          i.RichTextCtrl.Dispose();
        else
          attemptGarbageCollect = true;

        // let GC collect it
        m_cacheRichTextCtrl.Remove(i);
      }

      // One forced collection covers all the foreign-thread controls that were removed from the
      // cache without being disposed.
      if (attemptGarbageCollect)
        GC.Collect();

      // return new control to caller
      return ctrl;
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// If the specified RichTextBoxEx is inactive, this functiuon let's the
    /// GraphItemRichText service manage the control. Caller may provide
    /// null to release none of the outstanding controls.
    /// </summary>
    /// <param name="item">GraphItemRichText currently using a returned RichTextBoxEx</param>
    public void ReleaseRtfCtrl(GraphItemRichText item)
    {
      // verify valid item
      if (item == null)
      {
        // Null is accepted so the ActiveRichTextItem setter can release when there was no previous
        // item.
        return;
      }

      // in hope of finding existing control, search for target item's controls in cache
      // that have been locked by this item
      foreach (RichTextCtrlCacheEntry i in m_cacheRichTextCtrl.FindAll(
        i => ((i.Item == item) && (i.Locked == true))))
      {
        // Every locked entry for the item is unlocked, not just one. The control stays cached and
        // can be reused by GetRtfCtrl until a later creation evicts it.
        i.Locked = false;   // unlock control
      }
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Creates a new RichTextBoxEx control properly prepared for annotation.
    /// </summary>
    /// <param name="item">item to us as source of attributes</param>
    /// <returns>new RichTextBoxEx</returns>
    private RichTextBoxEx CreateRtfCtrl(GraphItemRichText item)
    {
      // create a new RichTextBoxEx
      return new RichTextBoxEx
      {
        Dock = DockStyle.None,                    // no docking -- sits directly over target RichText item, style below
        BorderStyle = BorderStyle.None,           // no border to start
        ScrollBars = RichTextBoxScrollBars.None,  // start will no scrollbars
        Font = CoachOpt.TextFont,                 // default font (overriden by item if loading text)
        HideSelection = false,
        AutoSize = false,                         // grow control in specified direction -- explicit code required
        AutoHeight = true,
      };
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Initializes a RichTextBoxEx control's text from a GraphItemRichText.
    /// </summary>
    /// <param name="ctrl">control to initialize</param>
    /// <param name="item">item from which to take text</param>
    private void InitRtfCtrlFromItem(RichTextBoxEx ctrl, GraphItemRichText item)
    {
      // Reset before loading so the text is read at 1:1; InitRtfCtrlDlg and InitRtfCtrlEdit set
      // the view's zoom again before the control is shown.
      ctrl.ZoomFactor = 1.0f;             // always load raw text and let paint engine zoom
      // Loading goes through the item, so the item decides how its stored text reaches the
      // control.
      item.InitRtfCtrlText(ctrl);         // indirect for error handling
      // Cleared after loading so the load itself does not count as a user edit; both the dialog
      // path and HideRichTextBoxEx write back only when Modified is true.
      ctrl.Modified = false;
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Prepares a RichTextBoxEx control for editing in a RichTextDialog.
    /// </summary>
    /// <param name="ctrl">control to initialize</param>
    /// <remarks>
    /// Control's text has already been initialized by GetRtfCtrl.
    /// </remarks>
    private void InitRtfCtrlDlg(RichTextBoxEx ctrl)
    {
      // Fill docking replaces the DockStyle.None set by CreateRtfCtrl, so the control sizes with
      // the dialog.
      ctrl.Dock = DockStyle.Fill;                     // dock control to the dialog
      ctrl.BorderStyle = BorderStyle.Fixed3D;         // enough border to stand alone 
      // Cleared again here, so only changes made inside the dialog set Modified for the check
      // after it closes.
      ctrl.Modified = false;
      // Unlike InitRtfCtrlFromItem, the dialog shows the text at the active view's current zoom.
      ctrl.ZoomFactor = AppData.ZoomAct;
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Restores a RichTextBoxEx control to an inactive state.
    /// </summary>
    /// <param name="ctrl">control to restore</param>
    private void RestoreRtfCtrlDlg(RichTextBoxEx ctrl)
    {
      // Dock goes back to DockStyle.None, undoing the DockStyle.Fill set by InitRtfCtrlDlg.
      ctrl.Dock = DockStyle.None;
      ctrl.BorderStyle = BorderStyle.None;        // set border info to none to ready for reparenting
      ctrl.ZoomFactor = 1.0f;                     // always loaded raw text and paint engine zooms
      // Together with the scrollbar line, this restores the settings CreateRtfCtrl starts with,
      // undoing the AutoHeight false and both-scrollbars state set by ShowRichTextBoxEx.
      ctrl.AutoHeight = true;
      ctrl.ScrollBars = RichTextBoxScrollBars.None;
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Prepares a RichTextBoxEx control for editing in a view.
    /// </summary>
    /// <param name="ctrl">control to initialize</param>
    /// <param name="item">item associated with control</param>
    private void InitRtfCtrlEdit(RichTextBoxEx ctrl, GraphItemRichText item)
    {
      // get position, metrics
      if (m_richTextView != null)
      {
        // Maps the item's world-coordinate bounds to device pixels of the view being edited, using
        // that view's metrics.
        Rectangle boundingRect = DrawMetrics.FromView(m_richTextView).World2Device(item.BoundingRect);  // device
        // The control is shifted one pixel left and widened by three. Example: an item spanning
        // x=40, width 100, gives a control at x=39 that is 103 pixels wide.
        boundingRect.X--;
        boundingRect.Width += 3;
        ctrl.Location = boundingRect.Location;
        ctrl.Size = boundingRect.Size;
      }

      // Zoom is applied even when no view is known; in that case the location and size stay as
      // they were.
      ctrl.ZoomFactor = AppData.ZoomAct;
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Initialize rich text formatting toolbar for rich text editing.
    /// </summary>
    /// <param name="rtfToolbar">rich text toolbar to initialize</param>
    private void InitRichTextToolbar(RichTextToolStrip rtfToolbar)
    {
      // detach from existing toolbar
      DetachRichTextToolbar();

      // attach to new toolbar
      if (rtfToolbar == null)
      {
        // A null toolbar leaves none attached, since the previous one was already detached above.
        return;
      }

      // Only the font name, size and colour events are hooked; these carry values that commands do
      // not.
      rtfToolbar.SelectedFontChanged += rtfToolbar_SelectedFontChanged;
      rtfToolbar.SelectedFontSizeChanged += rtfToolbar_SelectedFontSizeChanged;
      rtfToolbar.SelectedFontColorChanged += rtfToolbar_FontColorChanged;
      rtfToolbar.SelectedBackColorChanged += rtfToolbar_BackColorChanged;

      // Stored so DetachRichTextToolbar unhooks the same instance and RichTextToolsRefresh can
      // push the font name and size to it.
      m_rtfToolbar = rtfToolbar;
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Detach any associated rich text formatting toolbar.
    /// </summary>
    private void DetachRichTextToolbar()
    {
      // Safe to call repeatedly; with nothing attached it returns at once.
      if (m_rtfToolbar == null)
      {
        return;
      }

      // These removals must mirror the handlers added in InitRichTextToolbar, or the old toolbar
      // would keep calling into this manager.
      m_rtfToolbar.SelectedFontChanged -= rtfToolbar_SelectedFontChanged;
      m_rtfToolbar.SelectedFontSizeChanged -= rtfToolbar_SelectedFontSizeChanged;
      m_rtfToolbar.SelectedFontColorChanged -= rtfToolbar_FontColorChanged;
      m_rtfToolbar.SelectedBackColorChanged -= rtfToolbar_BackColorChanged;

      // Cleared so RichTextToolsRefresh stops writing to the old toolbar.
      m_rtfToolbar = null;
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Indicates if rich text formatting toolbar button is checked.
    /// </summary>
    /// <param name="id">command Id of item to examine</param>
    /// <returns>true for checked, false for not</returns>
    private bool RichTextToolChecked(CmdId id)
    {
      // A missing or false entry reads as unchecked; for example, before any refresh
      // RichTextToolChecked(CmdId.RichTextFontBold) returns false.
      return ((m_richTextToolChecked[id] != null) && (bool)m_richTextToolChecked[id]);
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Executed when rich text editor selection changes.
    /// </summary>
    /// <param name="sender">who</param>
    /// <param name="e">what</param>
    private void OnRichTextSelectionChanged(object sender, EventArgs e)
    {
      // Keeps the checked states and the toolbar's font fields in step with the selection as the
      // user moves it.
      RichTextToolsRefresh();
    }
    #endregion

    #region --- Command Handlers ---

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Update UI action for the outdent command; requires an indented selection.
    /// </summary>
    /// <param name="update">Where to communicate update results.</param>
    private void CmdUpdateUIEditRichTextCanOutdent(CmdUpdateUI update)
    {
      // calculate state
      bool canIndent = false;
      if (m_richTextCtrl != null)
      {
        // Outdent is enabled only while the selection's indent is positive. After CmdOutdent takes
        // an indent from 20 to 0, the command disables itself.
        canIndent = (m_richTextCtrl.SelectionIndent > 0);
      }

      // update UI state
      update.Visible = true;
      update.Enabled = canIndent;
      // Checked comes from the table filled by RichTextToolsRefresh, not from the control.
      update.Checked = RichTextToolChecked((CmdId)update.CmdId);
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Update UI action for commands requiring rich text document service.
    /// </summary>
    /// <param name="update">Where to communicate update results.</param>
    private void CmdUpdateUIEditRichText(CmdUpdateUI update)
    {
      // UI update
      update.Visible = true;
      // Every formatting command except outdent uses this handler, so all of them enable together
      // whenever an active control exists.
      update.Enabled = HasActiveRichTextBoxEx();
      update.Checked = RichTextToolChecked((CmdId)update.CmdId);
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Undo command.
    /// </summary>
    private void CmdUndo()
    {
      if (m_richTextCtrl != null)
      {
        m_richTextCtrl.Undo();
      }
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Redo command.
    /// </summary>
    private void CmdRedo()
    {
      if (m_richTextCtrl != null)
      {
        m_richTextCtrl.Redo();
      }
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Cut command. Handler for cut commands.
    /// </summary>
    public void CmdCut()
    {
      if (m_richTextCtrl != null)
      {
        m_richTextCtrl.Cut();
      }
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Copy command. Handler for copy commands.
    /// </summary>
    public void CmdCopy()
    {
      if (m_richTextCtrl != null)
      {
        m_richTextCtrl.Copy();
      }
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Paste command.
    /// </summary>
    private void CmdPaste()
    {
      if (m_richTextCtrl != null)
      {
        m_richTextCtrl.Paste();
      }
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// SelectAll action.
    /// </summary>
    private void CmdSelectAll()
    {
      if (m_richTextCtrl != null)
      {
        m_richTextCtrl.SelectAll();
      }
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Update UI action for commands requiring a rich text document i.e. Undo.
    /// </summary>
    /// <param name="update">Where to communicate update results.</param>
    private void CmdUpdateUICanUndo(CmdUpdateUI update)
    {
      // Undo and redo enable only from the control's own history, which covers edits made in this
      // control.
      update.Enabled = ((m_richTextCtrl != null) && (m_richTextCtrl.CanUndo));
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Update UI action for commands requiring a rich text document i.e. Redo.
    /// </summary>
    /// <param name="update">Where to communicate update results.</param>
    private void CmdUpdateUICanRedo(CmdUpdateUI update)
    {
      update.Enabled = ((m_richTextCtrl != null) && (m_richTextCtrl.CanRedo));
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Update UI action for commands requiring a text selection i.e. Cut and Copy.
    /// </summary>
    /// <param name="update">Where to communicate update results.</param>
    private void CmdUpdateUICanCutCopy(CmdUpdateUI update)
    {
      // Cut and copy need at least one selected character; with a bare caret both are disabled.
      update.Enabled = ((m_richTextCtrl != null) && (m_richTextCtrl.SelectionLength > 0));
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Update UI action for commands requiring clipboard text i.e. Paste.
    /// </summary>
    /// <param name="update">Where to communicate update results.</param>
    private void CmdUpdateUICanPaste(CmdUpdateUI update)
    {
      // Paste is enabled only when the clipboard offers plain text; other formats alone leave it
      // disabled.
      try
      {
        update.Enabled = ((m_richTextCtrl != null) && Clipboard.GetDataObject().GetDataPresent(DataFormats.Text));
      }
      catch
      {
        // Reading the clipboard can throw while another process holds it, or give no data.
        update.Enabled = false;
      }
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Toggle paragraph bulleting.
    /// </summary>
    private void CmdBullet()
    {
      if (m_richTextCtrl != null)
      {
        // Inverts the cached bullet state rather than reading the control, then refreshes so the
        // next toggle sees the new value.
        m_richTextCtrl.ParagraphBulleted = !(bool)m_richTextToolChecked[CmdId.RichTextParaBullet];
        RichTextToolsRefresh();
      }
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Indent paragraph.
    /// </summary>
    private void CmdIndent()
    {
      if (m_richTextCtrl != null)
      {
        // Each indent step adds 20 to SelectionIndent; two indents from 0 give 40.
        m_richTextCtrl.SelectionIndent = m_richTextCtrl.SelectionIndent + 20;
        RichTextToolsRefresh();
      }
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Outdent paragraph.
    /// </summary>
    private void CmdOutdent()
    {
      if (m_richTextCtrl != null)
      {
        // Subtracts the same step of 20; CmdUpdateUIEditRichTextCanOutdent disables this command
        // once the indent reaches 0.
        m_richTextCtrl.SelectionIndent = m_richTextCtrl.SelectionIndent - 20;
        RichTextToolsRefresh();
      }
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Toggle bold font style.
    /// </summary>
    private void CmdFontBold()
    {
      ToggleFontStyle(FontStyle.Bold);
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Toggle italic font style.
    /// </summary>
    private void CmdFontItalic()
    {
      ToggleFontStyle(FontStyle.Italic);
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Toggle underline font style.
    /// </summary>
    private void CmdFontUnderline()
    {
      ToggleFontStyle(FontStyle.Underline);
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Toggle a font style.
    /// </summary>
    private void ToggleFontStyle(FontStyle fontStyle)
    {
      // Without an active control the style toggles do nothing and the table is left unchanged.
      if (m_richTextCtrl == null)
      {
        return;
      }

      switch (fontStyle)
      {
        // Each style flips relative to the checked state cached by the last refresh; if bold was
        // checked, SelectionBold is set false.
        case FontStyle.Bold: m_richTextCtrl.SelectionBold = !(bool)m_richTextToolChecked[CmdId.RichTextFontBold]; break;
        case FontStyle.Italic: m_richTextCtrl.SelectionItalic = !(bool)m_richTextToolChecked[CmdId.RichTextFontItalic]; break;
        case FontStyle.Underline: m_richTextCtrl.SelectionUnderline = !(bool)m_richTextToolChecked[CmdId.RichTextFontUnderline]; break;
      }

      // Refreshing after the change reloads the cached states, so a second toggle flips back.
      RichTextToolsRefresh();
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Set alignment of selection.
    /// </summary>
    /// <param name="alignment">alignment to set</param>
    private void SetAlignment(RichTextAlign alignment)
    {
      if (m_richTextCtrl != null)
      {
        // Applies to the paragraphs in the current selection; the refresh then marks exactly one
        // alignment as checked.
        m_richTextCtrl.SelectionAlignment = alignment;
        RichTextToolsRefresh();
      }
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Align selection left.
    /// </summary>
    private void CmdAlignLeft()
    {
      SetAlignment(RichTextAlign.Left);
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Align selection center.
    /// </summary>
    private void CmdAlignCenter()
    {
      SetAlignment(RichTextAlign.Center);
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Align selection right.
    /// </summary>
    private void CmdAlignRight()
    {
      SetAlignment(RichTextAlign.Right);
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Align selection justified.
    /// </summary>
    private void CmdAlignJustify()
    {
      SetAlignment(RichTextAlign.Justify);
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Dummy command to maintain control command routing.
    /// </summary>
    private void DummyCmd()
    {
    }
    #endregion

    #region --- Toolbar Event Handlers ---

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Event handler for color changes from rich text toolbar.
    /// </summary>
    /// <param name="sender">event source</param>
    /// <param name="e">event data</param>
    private void rtfToolbar_FontColorChanged(object sender, RichTextColorChangedEventArgs e)
    {
      if (m_richTextCtrl == null)
      {
        return;
      }

      // The flag is on only while the colour is assigned; the control's own events may fire during
      // that time.
      m_richTextToolChecked[CmdId.RichTextFontColor] = true;   // indicate set programmatically
      m_richTextCtrl.SelectionColor = e.Color;
      // Reset straight after, so the flag is true only during the SelectionColor assignment.
      m_richTextToolChecked[CmdId.RichTextFontColor] = false;
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Event handler for color changes from rich text toolbar.
    /// </summary>
    /// <param name="sender">event source</param>
    /// <param name="e">event data</param>
    private void rtfToolbar_BackColorChanged(object sender, RichTextColorChangedEventArgs e)
    {
      if (m_richTextCtrl == null)
      {
        return;
      }

      m_richTextToolChecked[CmdId.RichTextBackColor] = true;   // indicate set programmatically
      int length = m_richTextCtrl.SelectionLength;
      // The back colour is applied only to a non-empty selection; with a bare caret the toolbar
      // change is ignored.
      if (length != 0)
      {
        // set selected back color
        m_richTextCtrl.SelectionBackColor = e.Color;
      }
      m_richTextToolChecked[CmdId.RichTextBackColor] = false;
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Event handler for font changes from rich text toolbar.
    /// </summary>
    /// <param name="sender">event source</param>
    /// <param name="e">event data</param>
    private void rtfToolbar_SelectedFontChanged(object sender, RichTextFontChangedEventArgs e)
    {
      if (m_richTextCtrl != null)
      {
        // The chosen face applies to the current selection; RichTextToolsRefresh later reads
        // SelectionFace back into the toolbar.
        m_richTextCtrl.SelectionFace = e.FontName;
      }
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Event handler for font size changes from rich text toolbar.
    /// </summary>
    /// <param name="sender">event source</param>
    /// <param name="e">event data</param>
    private void rtfToolbar_SelectedFontSizeChanged(object sender, RichTextFontSizeChangedEventArgs e)
    {
      if (m_richTextCtrl != null)
      {
        // The size goes to the selection only; RichTextToolsRefresh reads it back so the toolbar
        // shows the selection's actual size.
        m_richTextCtrl.SelectionSize = e.FontSize;
      }
    }
    #endregion

    #region --- GraphItemRichText Related Methods below ---

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Set a rich text item to be edited.
    /// </summary>
    /// <param name="item">item to edit</param>
    public void EditRichTextBoxEx(GraphItemRichText item)
    {
      // set as working control
      ActiveRichTextItem = item;

      // caller wants an edit control
      ShowRichTextBoxEx();
      // This runs after the show so the cached checked states and toolbar font fields come from
      // the new item's control.
      RichTextToolsRefresh();   // ensure toolbar reflect state of new item edit
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Handle deletion of an item currently being edited.
    /// </summary>
    /// <param name="item">item being removed</param>
    /// <remarks>
    /// Importan to discard item for further editing and other operations
    /// such as Edit Simulate.
    /// </remarks>
    public void OnRemoveRichTextItem(GraphItemRichText item)
    {
      // see if item has active control
      if (ActiveRichTextItem == item)
      {
        // Clearing releases the item's cache lock and drops the active control, so later commands
        // for it do nothing.
        ActiveRichTextItem = null;
      }
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Show the rich text editor, either in a modal dialog or in place.
    /// </summary>
    private void ShowRichTextBoxEx()
    {
      // if no apparatus, just return
      if ((m_richTextItem == null) || (m_richTextView == null) || (m_richTextCtrl == null))
      {
        // All three are needed; the setter leaves the view null when there was no active view, and
        // then nothing is shown.
        return;
      }

      // set RichTextBoxEx characteristics
      m_richTextCtrl.AutoHeight = false;
      // Scrollbars, fixed height and the menu apply only while editing; RestoreRtfCtrlDlg or
      // HideRichTextBoxEx set the first two back.
      m_richTextCtrl.ScrollBars = RichTextBoxScrollBars.Both;
      m_richTextCtrl.ContextMenuStrip = contextMenuStripRtf;

      // mangage control's selection
      if (m_ehRichTextSelChanged == null) m_ehRichTextSelChanged = new EventHandler(OnRichTextSelectionChanged);
      // The handler is removed again in HideRichTextBoxEx, which must be called to avoid a second
      // subscription on the next show.
      m_richTextCtrl.SelectionChanged += m_ehRichTextSelChanged;

      // Dialog mode blocks here until the dialog closes and finishes the whole edit. The in-place
      // branch leaves the control on the canvas until HideRichTextBoxEx is called.
      if (CoachOpt.Settings.RichTextDlgMode)      // modal dialog
      {
        InitRtfCtrlDlg(m_richTextCtrl);

        // take snapshot in case of cancel from dlg
        string oldText = m_richTextCtrl.Rtf;
        // Set only when the dialog was accepted and the control reports a change.
        bool modified = false;

        // An undo state is pushed before editing and deleted again below if nothing is written
        // back, so an unchanged or cancelled dialog leaves no extra undo step.
        AppData.UndoManagerAct.AddState();        // in case of modifications

        // edit using dialog
        DialogResult result;
        using (RichTextDialog dlg = new RichTextDialog(m_richTextCtrl))
        {
          // The dialog's own toolbar is attached only for the dialog's lifetime and detached
          // before the dialog is disposed.
          InitRichTextToolbar(dlg.RtfToolBar);
          RichTextToolsRefresh();   // show the loaded text's format at once (Mono raises no SelectionChanged on loading)
          result = dlg.ShowDialog(AppData.MainForm);
          DetachRichTextToolbar();
        }

        // OK with no change counts the same as cancel for the undo state, but the control's text
        // is not reset.
        if (result == DialogResult.OK)
        {
          if (m_richTextCtrl.Modified)
            modified = true;
        }
        else // user cancel
        {
          // Cancel restores the RTF captured before the dialog, so the cached control again
          // matches the item.
          m_richTextCtrl.Rtf = oldText;
        }

        if (modified)
        {
          // Writes both the formatted RTF and the plain text to the item.
          m_richTextItem.SetRichText(m_richTextCtrl.Rtf, m_richTextCtrl.Text);
        }
        else
        {
          AppData.UndoManagerAct.DeleteLastUndoState();
        }

        // The control stays in the cache and has to look like a fresh one for canvas use or the
        // next dialog.
        RestoreRtfCtrlDlg(m_richTextCtrl);

        // final repaint
        GraphView view = m_richTextView;
        // The update rectangle is read while EditMode is still set, then that area is repainted
        // and painted at once by Update.
        Rectangle rectUpdate = m_richTextItem.GetUpdateRect();
        m_richTextItem.EditMode = false;
        view.Repaint(rectUpdate);
        view.Update();
      }
      else                                          // modeless dialog
      {
        // Positions the control over the item in device pixels at the current zoom.
        InitRtfCtrlEdit(m_richTextCtrl, m_richTextItem);

        // display/init rich text formatting toolbar
        AppData.MainForm.SetRichTextToolBarVisible(true);
        // The main form's toolbar is attached until HideRichTextBoxEx detaches it.
        InitRichTextToolbar(AppData.MainForm.RichTextToolBar);

        // repaint without artifacts in the area between text control
        // and item border
        m_richTextView.Repaint(m_richTextItem.GetUpdateRect());
        // Update forces the repaint to finish before the border is drawn straight onto the view's
        // graphics.
        m_richTextView.Update();

        // draw border around rich text area
        using (Graphics graphics = AppData.ViewAct.GetGraphics)
        {
          // The border is drawn directly, not through a repaint, so the next repaint of that area
          // removes it.
          m_richTextItem.DrawBorderRect(graphics);
        }

        // record text
        string rtf = m_richTextCtrl.Rtf;

        // display edit control
        Canvas canvas = m_richTextView.Canvas;

        // add control to canvas
        canvas.Controls.Add(m_richTextCtrl);
        // The RTF is read before the control is added to the canvas and assigned back afterwards,
        // so the text shown is the same as before the control was added.
        m_richTextCtrl.Rtf = rtf;
        m_richTextCtrl.Show();
        // Focus moves into the editor, so FocusOnCanvas returns false while in-place editing is
        // under way.
        m_richTextCtrl.Focus();
      }
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Hide the modeless rich text editor.
    /// </summary>
    public void HideRichTextBoxEx()
    {
      // ignore if not active
      if (m_richTextItem == null)
      {
        // With nothing active this is a no-op, so it can be called whenever editing may have
        // ended.
        return;
      }

      // set rich text control autosize .. retain without repaint
      if (m_richTextCtrl != null)
      {
        m_richTextCtrl.ContextMenuStrip = null;
        // Removes the same handler ShowRichTextBoxEx added, so later selection changes on a cached
        // control no longer refresh the tools.
        if (m_ehRichTextSelChanged != null) m_richTextCtrl.SelectionChanged -= m_ehRichTextSelChanged;
        m_richTextCtrl.AutoHeight = true;                        // holds resize limit
        // Back to no scrollbars, the state CreateRtfCtrl starts with.
        m_richTextCtrl.ScrollBars = RichTextBoxScrollBars.None;
      }

      // remove from view
      if (m_richTextView != null)
      {
        // update bounding rect and repaint
        m_richTextView.Repaint(m_richTextItem.BorderRegion);

        // In dialog mode the dialog path already wrote back and the control was never added to the
        // canvas, so only in-place mode saves, removes and hides here.
        if (!CoachOpt.Settings.RichTextDlgMode)  // don't need to repaint the dialog
        {
          if (m_richTextCtrl.Modified)
          {
            // Written back before the control is removed from the canvas, while Modified still
            // reflects this edit session.
            m_richTextItem.SetRichText(m_richTextCtrl.Rtf, m_richTextCtrl.Text);
          }

          // remove RichTextBoxEx from view
          m_richTextView.Canvas.Controls.Remove(m_richTextCtrl);

          // hide rich text formatting toolbar
          AppData.MainForm.SetRichTextToolBarVisible(false);
          // Detached after hiding so the toolbar stops driving this manager once editing ends.
          DetachRichTextToolbar();
        }
      }

      // clear working states
      ActiveRichTextItem = null;
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Update rich text editor tools to the current mode.
    /// </summary>
    public void RichTextToolsRefresh()
    {
      // get current selection alignment
      if (m_richTextCtrl == null)
      {
        // With no active control the table keeps its last values.
        return;
      }

      // At most one alignment flag ends up true; for example, centred text gives Center true and
      // Left, Right and Justify false.
      RichTextAlign alignment = m_richTextCtrl.SelectionAlignment;
      m_richTextToolChecked[CmdId.RichTextAlignLeft] = (alignment == RichTextAlign.Left);
      m_richTextToolChecked[CmdId.RichTextAlignCenter] = (alignment == RichTextAlign.Center);
      m_richTextToolChecked[CmdId.RichTextAlignRight] = (alignment == RichTextAlign.Right);
      m_richTextToolChecked[CmdId.RichTextAlignJustify] = (alignment == RichTextAlign.Justify);
      // Storing every toggle key here also gives CmdBullet and ToggleFontStyle the values they
      // unbox.
      m_richTextToolChecked[CmdId.RichTextParaBullet] = m_richTextCtrl.ParagraphBulleted;
      m_richTextToolChecked[CmdId.RichTextFontBold] = m_richTextCtrl.SelectionBold;
      m_richTextToolChecked[CmdId.RichTextFontItalic] = m_richTextCtrl.SelectionItalic;
      m_richTextToolChecked[CmdId.RichTextFontUnderline] = m_richTextCtrl.SelectionUnderline;

      if (m_rtfToolbar != null)
      {
        // Font size and name go straight to the toolbar instead of the table, and only when a
        // toolbar is attached.
        m_rtfToolbar.SelectedFontSize = m_richTextCtrl.SelectionSize;
        m_rtfToolbar.SelectedFontName = m_richTextCtrl.SelectionFace;
      }
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Detect if focus on canvas to determine if utility keyboard short cuts should apply.
    /// </summary>
    /// <returns>true if focused, false if not</returns>
    public bool FocusOnCanvas()
    {
      // No focused control at all counts as not on the canvas.
      Control ctrl = Helpers.GetFocusedControl();
      if (ctrl == null)
      {
        return false;
      }

      // Only the canvas itself counts; when a child control on it, such as the in-place editor,
      // has focus the result is false.
      return (ctrl == AppData.ViewAct.Canvas);
    }
    #endregion

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Initialize class for use.
    /// </summary>
    public void Init()
    {
      // Must run once before any of the commands or menu items work; the constructor does not
      // register them.
      RegisterCommands();
    }

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Register command handlers.
    /// </summary>
    private void RegisterCommands()
    {
      // get command manager
      CmdManager cmdMgr = AppData.CmdMgr;

      // register command handlers
      cmdMgr.RegisterCmd(CmdId.RichTextUndo, new CmdHandler(CmdUndo), new CmdUpdateUIHandler(CmdUpdateUICanUndo));
      // Each command is paired with an update handler that decides its enable and checked state
      // from the active control.
      cmdMgr.RegisterCmd(CmdId.RichTextRedo, new CmdHandler(CmdRedo), new CmdUpdateUIHandler(CmdUpdateUICanRedo));
      cmdMgr.RegisterCmd(CmdId.RichTextCut, new CmdHandler(CmdCut), new CmdUpdateUIHandler(CmdUpdateUICanCutCopy));
      cmdMgr.RegisterCmd(CmdId.RichTextCopy, new CmdHandler(CmdCopy), new CmdUpdateUIHandler(CmdUpdateUICanCutCopy));
      cmdMgr.RegisterCmd(CmdId.RichTextPaste, new CmdHandler(CmdPaste), new CmdUpdateUIHandler(CmdUpdateUICanPaste));
      cmdMgr.RegisterCmd(CmdId.RichTextSelectAll, new CmdHandler(CmdSelectAll), new CmdUpdateUIHandler(CmdUpdateUIEditRichText));
      cmdMgr.RegisterCmd(CmdId.RichTextFontBold, new CmdHandler(CmdFontBold), new CmdUpdateUIHandler(CmdUpdateUIEditRichText));
      cmdMgr.RegisterCmd(CmdId.RichTextFontItalic, new CmdHandler(CmdFontItalic), new CmdUpdateUIHandler(CmdUpdateUIEditRichText));
      cmdMgr.RegisterCmd(CmdId.RichTextFontUnderline, new CmdHandler(CmdFontUnderline), new CmdUpdateUIHandler(CmdUpdateUIEditRichText));
      cmdMgr.RegisterCmd(CmdId.RichTextAlignLeft, new CmdHandler(CmdAlignLeft), new CmdUpdateUIHandler(CmdUpdateUIEditRichText));
      cmdMgr.RegisterCmd(CmdId.RichTextAlignCenter, new CmdHandler(CmdAlignCenter), new CmdUpdateUIHandler(CmdUpdateUIEditRichText));
      cmdMgr.RegisterCmd(CmdId.RichTextAlignRight, new CmdHandler(CmdAlignRight), new CmdUpdateUIHandler(CmdUpdateUIEditRichText));
      cmdMgr.RegisterCmd(CmdId.RichTextAlignJustify, new CmdHandler(CmdAlignJustify), new CmdUpdateUIHandler(CmdUpdateUIEditRichText));
      // Font name, size and the two colours get DummyCmd because their values arrive through
      // toolbar events; registering them still gives them enable state.
      cmdMgr.RegisterCmd(CmdId.RichTextFontName, new CmdHandler(DummyCmd), new CmdUpdateUIHandler(CmdUpdateUIEditRichText));
      cmdMgr.RegisterCmd(CmdId.RichTextFontSize, new CmdHandler(DummyCmd), new CmdUpdateUIHandler(CmdUpdateUIEditRichText));
      cmdMgr.RegisterCmd(CmdId.RichTextFontColor, new CmdHandler(DummyCmd), new CmdUpdateUIHandler(CmdUpdateUIEditRichText));
      cmdMgr.RegisterCmd(CmdId.RichTextBackColor, new CmdHandler(DummyCmd), new CmdUpdateUIHandler(CmdUpdateUIEditRichText));
      cmdMgr.RegisterCmd(CmdId.RichTextParaBullet, new CmdHandler(CmdBullet), new CmdUpdateUIHandler(CmdUpdateUIEditRichText));
      cmdMgr.RegisterCmd(CmdId.RichTextIndent, new CmdHandler(CmdIndent), new CmdUpdateUIHandler(CmdUpdateUIEditRichText));
      // Outdent alone uses the handler that also requires a positive indent.
      cmdMgr.RegisterCmd(CmdId.RichTextOutdent, new CmdHandler(CmdOutdent), new CmdUpdateUIHandler(CmdUpdateUIEditRichTextCanOutdent));

      // register context menu commands
      cmdMgr.RegisterToolStripMenuItem(CmdId.RichTextUndo, menuItemRtfUndo);
      // Binds the context-menu items to the same command ids, so they share the handlers and
      // enable states registered above.
      cmdMgr.RegisterToolStripMenuItem(CmdId.RichTextRedo, menuItemRtfRedo);
      cmdMgr.RegisterToolStripMenuItem(CmdId.RichTextCut, menuItemRtfCut);
      cmdMgr.RegisterToolStripMenuItem(CmdId.RichTextCopy, menuItemRtfCopy);
      cmdMgr.RegisterToolStripMenuItem(CmdId.RichTextPaste, menuItemRtfPaste);
      cmdMgr.RegisterToolStripMenuItem(CmdId.RichTextSelectAll, menuItemRtfSelectAll);
    }


    #region --- Component Designer generated code ---

    #region IDispose

    /// ---------------------------------------------------------------------
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing"><c>true</c> if managed resources should be
    /// disposed; otherwise, <c>false</c>.</param>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        // The designer container owns the context menu, so the menu is disposed here.
        if (components != null)
        {
          // dispose our components
          components.Dispose();
        }

        // cleanup cached RichTextBoxEx controls
        foreach (RichTextCtrlCacheEntry i in m_cacheRichTextCtrl)
        {
          // Every cached control is disposed, locked or not, including the active one.
          i.RichTextCtrl.Dispose();
        }
        // Emptied after disposal so no disposed control can be handed out again.
        m_cacheRichTextCtrl.Clear();
      }
      // The base class disposes the UserControl itself after the cache is emptied.
      base.Dispose(disposing);
    }
    #endregion

    #region InitializeComponent

    /// ---------------------------------------------------------------------
    // Required method for Designer support -- do not modify
    // the contents of this method with the code editor.
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RichTextManager));
      this.contextMenuStripRtf = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.menuItemRtfUndo = new System.Windows.Forms.ToolStripMenuItem();
      this.menuItemRtfRedo = new System.Windows.Forms.ToolStripMenuItem();
      this.menuItemRtfSep1 = new System.Windows.Forms.ToolStripSeparator();
      this.menuItemRtfCut = new System.Windows.Forms.ToolStripMenuItem();
      this.menuItemRtfCopy = new System.Windows.Forms.ToolStripMenuItem();
      this.menuItemRtfPaste = new System.Windows.Forms.ToolStripMenuItem();
      this.menuItemRtfSep2 = new System.Windows.Forms.ToolStripSeparator();
      this.menuItemRtfSelectAll = new System.Windows.Forms.ToolStripMenuItem();
      this.contextMenuStripRtf.SuspendLayout();
      this.SuspendLayout();
      // 
      // contextMenuStripRtf
      // 
      this.contextMenuStripRtf.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemRtfUndo,
            this.menuItemRtfRedo,
            this.menuItemRtfSep1,
            this.menuItemRtfCut,
            this.menuItemRtfCopy,
            this.menuItemRtfPaste,
            this.menuItemRtfSep2,
            this.menuItemRtfSelectAll});
      this.contextMenuStripRtf.Name = "contextMenuStripRtf";
      resources.ApplyResources(this.contextMenuStripRtf, "contextMenuStripRtf");
      // 
      // menuItemRtfUndo
      // 
      this.menuItemRtfUndo.Name = "menuItemRtfUndo";
      resources.ApplyResources(this.menuItemRtfUndo, "menuItemRtfUndo");
      // 
      // menuItemRtfRedo
      // 
      this.menuItemRtfRedo.Name = "menuItemRtfRedo";
      resources.ApplyResources(this.menuItemRtfRedo, "menuItemRtfRedo");
      // 
      // menuItemRtfSep1
      // 
      this.menuItemRtfSep1.Name = "menuItemRtfSep1";
      resources.ApplyResources(this.menuItemRtfSep1, "menuItemRtfSep1");
      // 
      // menuItemRtfCut
      // 
      this.menuItemRtfCut.Name = "menuItemRtfCut";
      resources.ApplyResources(this.menuItemRtfCut, "menuItemRtfCut");
      // 
      // menuItemRtfCopy
      // 
      this.menuItemRtfCopy.Name = "menuItemRtfCopy";
      resources.ApplyResources(this.menuItemRtfCopy, "menuItemRtfCopy");
      // 
      // menuItemRtfPaste
      // 
      this.menuItemRtfPaste.Name = "menuItemRtfPaste";
      resources.ApplyResources(this.menuItemRtfPaste, "menuItemRtfPaste");
      // 
      // menuItemRtfSep2
      // 
      this.menuItemRtfSep2.Name = "menuItemRtfSep2";
      resources.ApplyResources(this.menuItemRtfSep2, "menuItemRtfSep2");
      // 
      // menuItemRtfSelectAll
      // 
      this.menuItemRtfSelectAll.Name = "menuItemRtfSelectAll";
      resources.ApplyResources(this.menuItemRtfSelectAll, "menuItemRtfSelectAll");
      // 
      // RichTextManager
      // 
      this.Name = "RichTextManager";
      resources.ApplyResources(this, "$this");
      this.contextMenuStripRtf.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion
    #endregion
  }
}
