/*
 * Keeps the lists of open documents and of their MDI view windows, and wires every file, edit,
 * view, window, help and draw-tool command into the command manager. Each command gets a handler
 * and usually an update-UI callback that sets the menu item's Enabled and Checked state. Init must
 * run first, and SetComboBoxViewZoom must run before any zoom command or view registration,
 * because both use the stored combo box. A document is created or found, then NewView hands a
 * GraphView to RegisterNewView, which hooks Enter, Closing and Closed. Closing the last view of a
 * document asks to save and then drops the document. On each idle pass, changed views repaint the
 * other windows of the same document and queued title updates run, while nested command classes
 * act on the active view's selection through AppData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Data;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using ObdaRa.Shared.Tools;
using ObdaRa.Shared.Forms;
using ObdaRa.Shared.Forms.CommonForms;
using ObdaRa.Shared.DBToolKits.OleDb;
using ObdaRa.Coach.Controls;
using ObdaRa.Coach.Database;
using ObdaRa.Coach.Diagnostics;
using ObdaRa.Coach.Options;

namespace ObdaRa.Coach.Frame
{
    //--------------------------
    public class DocManager
    {
        //--------------------------
        #region Private variables

        // List of open documents
        private List<ObdaRa.Coach.Doc.Document> m_documents = new List<ObdaRa.Coach.Doc.Document>();

        // Actual Views
        private List<GraphView> m_views = new List<GraphView>();

        // Info View Title
        private List<ObdaRa.Coach.Doc.Document> m_docUpdateTitle = new List<ObdaRa.Coach.Doc.Document>();
        /// <summary>
        /// Zoom combo box supplied by SetComboBoxViewZoom. It stays null until that call, and the
        /// zoom commands and RefreshComboBoxZoom dereference it.
        /// </summary>
        private ObdaRa.Coach.Controls.ComboBoxZoom m_comboBoxViewZoom;

        /// <summary>
        /// Set while RefreshComboBoxZoom writes the active view's zoom into the combo box, so the
        /// SelectedIndexChanged that this raises does not feed back into UpdateZoom.
        /// </summary>
        private bool m_lockZoomChange;
        /// <summary>
        /// View that was active when the zoom combo box gained focus. On Leave the typed zoom is
        /// applied only if that view is still active, and ViewClosed clears the field when that
        /// view closes.
        /// </summary>
        private DocView m_zoomActiveView;

        /// <summary>
        /// Multiplier for arrow-key moves while Shift is held: a step of (1, 0) becomes (10, 0).
        /// </summary>
        private const int fastMoveFactor = 10;

        #endregion // Private variables

        //-----------------------------------------------
        #region Methods

        public DocManager()
        {
        }

        /// <summary>
        /// Order matters: the idle hook drives repainting and title refreshes, and the commands and
        /// drawing tools must be registered before the UI queries their state.
        /// </summary>
        public void Init()
        {
            // Idle functiona
            Application.Idle += new EventHandler(OnIdle);

            RegisterCommands();

            // RegisterCommands gives the IDTool_* ids only update-UI handlers. The current tool
            // and ObjectData that those handlers compare against come from DrawToolManager.
            ObdaRa.Coach.Drawing.DrawToolManager.RegisterTools();
        }

        #endregion // Methods

        //-----------------------------------------------
        #region Register commands

        private void RegisterCommands()
        {
            // Each registration pairs a CmdId with either a delegate to a private method of this
            // class or a Command object. An optional update-UI delegate sets Enabled and Checked
            // for the matching menu and toolbar items.
            CmdManager cmdMgr = AppData.CmdMgr;

            // Command File
            cmdMgr.RegisterCmd(CmdId.FileNew, new CmdHandler(CmdFileNew));
            // FileNewEx opens a template picker and, like FileNew, is registered without an
            // update-UI handler.
            cmdMgr.RegisterCmd(CmdId.FileNewEx, new CmdHandler(CmdFileNewEx));
            // Save is enabled only when a database is open and the active document is modified.
            // Save As needs only the database and an active document.
            cmdMgr.RegisterCmd(CmdId.FileSave, new CmdHandler(CmdFileSave), new CmdUpdateUIHandler(CmdUpdateUIDocSave));
            cmdMgr.RegisterCmd(CmdId.FileSaveAs, new CmdHandler(CmdFileSaveAs), new CmdUpdateUIHandler(CmdUpdateUIDocSaveAs));
            // Opening documents needs an open database, because the documents come from the
            // document tree held there.
            cmdMgr.RegisterCmd(CmdId.FileOpen, new CmdHandler(CmdFileOpen), new CmdUpdateUIHandler(CmdUpdateUIDbConnected));
            // MRU entries use the generic handler, which also receives the command id and a data
            // object that CmdFileOpenMRU turns into a path.
            cmdMgr.RegisterCmd(CmdId.FileOpenMRU, new CmdHandlerEx<CmdId>(CmdFileOpenMRU));
            // Switching database is allowed only while no document is open; see
            // CmdUpdateUIDBSelect.
            cmdMgr.RegisterCmd(CmdId.DBSelect, new CmdHandler(CmdDBSelect), new CmdUpdateUIHandler(CmdUpdateUIDBSelect));
            // Bulk export and import use Command objects that open their own dialogs, and both
            // need an open database.
            cmdMgr.RegisterCmd(CmdId.FileExport, new CmdFileExport(), new CmdUpdateUIHandler(CmdUpdateUIDbConnected));
            cmdMgr.RegisterCmd(CmdId.FileExportFolder, new CmdHandler(CmdFileExportFolder), new CmdUpdateUIHandler(CmdUpdateUIDbConnected));
            // PDF, HTML and image export need only an active document; they export the active view
            // or document.
            cmdMgr.RegisterCmd(CmdId.FileExportPDF, new CmdHandler(CmdFileExportPDF), new CmdUpdateUIHandler(CmdUpdateUIHasActiveDoc));
            cmdMgr.RegisterCmd(CmdId.FileExportHTML, new CmdHandler(CmdFileExportHTML), new CmdUpdateUIHandler(CmdUpdateUIHasActiveDoc));
            cmdMgr.RegisterCmd(CmdId.FileExportImages, new CmdHandler(CmdFileExportImages), new CmdUpdateUIHandler(CmdUpdateUIHasActiveDoc));
            // Video and animation export are enabled only when the active document has a non-null
            // Animation.
            cmdMgr.RegisterCmd(CmdId.FileExportVideo, new CmdHandler(CmdFileExportVideo), new CmdUpdateUIHandler(CmdUpdateUIHasActiveDocWithAnimation));
            cmdMgr.RegisterCmd(CmdId.FileExportAnimation, new CmdHandler(CmdFileExportAnimation), new CmdUpdateUIHandler(CmdUpdateUIHasActiveDocWithAnimation));
            cmdMgr.RegisterCmd(CmdId.FileImport, new CmdFileImport(), new CmdUpdateUIHandler(CmdUpdateUIDbConnected));
            cmdMgr.RegisterCmd(CmdId.FileImportFolder, new CmdHandler(CmdFileImportFolder), new CmdUpdateUIHandler(CmdUpdateUIDbConnected));
            // Print and page setup use CmdUpdateUIHasValidPrintDoc, which checks only that a
            // document is active. A missing printer is reported later, when the print document is
            // built.
            cmdMgr.RegisterCmd(CmdId.FilePrint, new CmdHandler(CmdFilePrint), new CmdUpdateUIHandler(CmdUpdateUIHasValidPrintDoc));
            cmdMgr.RegisterCmd(CmdId.FilePageSetup, new CmdHandler(CmdFilePageSetup), new CmdUpdateUIHandler(CmdUpdateUIHasValidPrintDoc));
            cmdMgr.RegisterCmd(CmdId.FileConfigSport, new CmdHandler(CmdFileConfigSport));
            // Close acts on the active view. Its document is closed only if that was the
            // document's last window.
            cmdMgr.RegisterCmd(CmdId.FileClose, new CmdHandler(CmdFileClose), new CmdUpdateUIHandler(CmdUpdateUIHasActiveDoc));
            cmdMgr.RegisterCmd(CmdId.FileExit, new CmdHandler(CmdFileExit));

            // Command Edit
            cmdMgr.RegisterCmd(CmdId.EditCut,
                               new CmdClipboard.CmdCutSelectedItems(),
                               new CmdUpdateUIHandler(CmdUpdateUIHasSelectionWithoutAnimaton));
            // Cut and copy are disabled when any selected item is animated or is a line with an
            // animation sequence. Duplicate only needs a selection that is not a label.
            cmdMgr.RegisterCmd(CmdId.EditCopy,
                               new CmdClipboard.CmdCopySelectedItems(),
                               new CmdUpdateUIHandler(CmdUpdateUIHasSelectionWithoutAnimaton));
            cmdMgr.RegisterCmd(CmdId.EditDuplicate,
                               new CmdClipboard.CmdDuplicateItems(),
                               new CmdUpdateUIHandler(CmdUpdateUIHasSelection));
            // Paste does not depend on the active document here: its availability comes from
            // CmdClipboard.ClipboardCanPaste.
            cmdMgr.RegisterCmd(CmdId.EditPaste,
                               new CmdClipboard.CmdPasteItems(false),
                               new CmdUpdateUIHandler(CmdClipboard.ClipboardCanPaste));
            // Selection navigation is enabled whenever a document is active, even with nothing
            // selected.
            cmdMgr.RegisterCmd(CmdId.EditSelectNone, new CmdSelectNone(), new CmdUpdateUIHandler(CmdUpdateUIHasActiveDoc));
            cmdMgr.RegisterCmd(CmdId.EditSelectAll, new CmdSelectAll(), new CmdUpdateUIHandler(CmdUpdateUIHasActiveDoc));
            cmdMgr.RegisterCmd(CmdId.EditSelectNext, new CmdSelectNext(), new CmdUpdateUIHandler(CmdUpdateUIHasActiveDoc));
            cmdMgr.RegisterCmd(CmdId.EditSelectPrev, new CmdSelectPrev(), new CmdUpdateUIHandler(CmdUpdateUIHasActiveDoc));
            // Options has no update-UI handler.
            cmdMgr.RegisterCmd(CmdId.EditOptions, new CmdOptionsForm());
            cmdMgr.RegisterCmd(CmdId.EditCategoryTree, new CmdHandler(CmdEditCategoryTree), new CmdUpdateUIHandler(CmdUpdateUIDbConnected));
            cmdMgr.RegisterCmd(CmdId.EditObjects, new CmdObjects(), new CmdUpdateUIHandler(CmdUpdateUIHasActiveDoc));
            cmdMgr.RegisterCmd(CmdId.EditDelete, new CmdEditDelete(), new CmdUpdateUIHandler(CmdUpdateUIHasSelection));
            // Properties and Label share CmdEditProperties and differ only in the
            // EditPropertiesMode passed to ShowProperties. The rotate and flip menus below reuse
            // it with the Rotation and Flip modes.
            cmdMgr.RegisterCmd(CmdId.EditProperties, new CmdEditProperties(Graph.EditPropertiesMode.Normal), new CmdUpdateUIHandler(CmdUpdateUIHasSelection));
            cmdMgr.RegisterCmd(CmdId.EditLabel, new CmdEditProperties(Graph.EditPropertiesMode.Label), new CmdUpdateUIHandler(CmdUpdateUIHasSelection));
            cmdMgr.RegisterCmd(CmdId.EditDocProp, new CmdHandler(CmdEditDocProp), new CmdUpdateUIHandler(CmdUpdateUIHasActiveDoc));

            // Default action, context menu and delete all require a selection that is not a label.
            cmdMgr.RegisterCmd(CmdId.EditDefaultAction, new CmdEditCallDefaultAction(), new CmdUpdateUIHandler(CmdUpdateUIHasSelection));
            cmdMgr.RegisterCmd(CmdId.EditShowContextMenu, new CmdEditShowContextMenu(), new CmdUpdateUIHandler(CmdUpdateUIHasSelection));
            cmdMgr.RegisterCmd(CmdId.EditSaveStatus, new CmdEditSaveStatus(), new CmdUpdateUIHandler(CmdUpdateUIHasActiveDoc));
            // Loading the last status calls UndoState on the same manager as Undo, so it shares
            // the CanUndo check.
            cmdMgr.RegisterCmd(CmdId.EditLoadStatus, new CmdEditLoadStatus(), new CmdUpdateUIHandler(CmdUpdateUICanUndo));
            cmdMgr.RegisterCmd(CmdId.EditUndo, new CmdEditUndo(), new CmdUpdateUIHandler(CmdUpdateUICanUndo));
            cmdMgr.RegisterCmd(CmdId.EditRedo, new CmdEditRedo(), new CmdUpdateUIHandler(CmdUpdateUICanRedo));
            // The four arrow-move commands are enabled for any selection count above zero, labels
            // included, unlike CmdUpdateUIHasSelection.
            cmdMgr.RegisterCmd(CmdId.EditMoveItemRight, new CmdEditMoveItemRight(),
                               new CmdUpdateUIHandler(CmdUpdateUIHasSelectionAndCanMove));
            cmdMgr.RegisterCmd(CmdId.EditMoveItemLeft, new CmdEditMoveItemLeft(),
                               new CmdUpdateUIHandler(CmdUpdateUIHasSelectionAndCanMove));
            cmdMgr.RegisterCmd(CmdId.EditMoveItemUp, new CmdEditMoveItemUp(),
                               new CmdUpdateUIHandler(CmdUpdateUIHasSelectionAndCanMove));
            cmdMgr.RegisterCmd(CmdId.EditMoveItemDown, new CmdEditMoveItemDown(),
                               new CmdUpdateUIHandler(CmdUpdateUIHasSelectionAndCanMove));
            // CmdDummy has no Execute of its own here, so this entry mainly gives the layer
            // submenu the single-selection enable state.
            cmdMgr.RegisterCmd(CmdId.EditLayerMenu, new CmdDummy(), new CmdUpdateUIHandler(CmdUpdateUIHasSelectionSingle));
            // Layer ordering needs exactly one real item: a selection net or a label disables it.
            cmdMgr.RegisterCmd(CmdId.EditMoveUp, new CmdEditMoveUp(), new CmdUpdateUIHandler(CmdUpdateUIHasSelectionSingle));
            cmdMgr.RegisterCmd(CmdId.EditMoveDown, new CmdEditMoveDown(), new CmdUpdateUIHandler(CmdUpdateUIHasSelectionSingle));
            cmdMgr.RegisterCmd(CmdId.EditLayerTop, new CmdEditLayerTop(), new CmdUpdateUIHandler(CmdUpdateUIHasSelectionSingle));
            cmdMgr.RegisterCmd(CmdId.EditLayerBottom, new CmdEditLayerBottom(),
                               new CmdUpdateUIHandler(CmdUpdateUIHasSelectionSingle));
            // Keep aspect ratio is enabled when the selected item can be resized.
            cmdMgr.RegisterCmd(CmdId.EditKeepAspectRatio, new CmdEditKeepAspectRatio(),
                               new CmdUpdateUIHandler(CmdUpdateUICanKeepAspectRatio));
            // Group and clipping toggles also set Checked from the item's current state.
            cmdMgr.RegisterCmd(CmdId.EditIsGroup, new CmdEditIsGroup(), new CmdUpdateUIHandler(CmdUpdateUICanBeGroup));
            cmdMgr.RegisterCmd(CmdId.EditImageIsClipped, new CmdEditIsClipped(), new CmdUpdateUIHandler(CmdUpdateUICanBeClipped));
            cmdMgr.RegisterCmd(CmdId.EditResizeChildren, new CmdEditResizeChildren(),
                               new CmdUpdateUIHandler(CmdUpdateUIResizeChildren));
            // Adding and deleting points use the single-selection check. The handlers still do
            // nothing unless the selection is a line.
            cmdMgr.RegisterCmd(CmdId.EditLineAddPoint, new CmdHandler(CmdEditLineAddPoint),
                               new CmdUpdateUIHandler(CmdUpdateUIHasSelectionSingle));
            cmdMgr.RegisterCmd(CmdId.EditLineDeletePoint, new CmdHandler(CmdEditLineDeletePoint),
                               new CmdUpdateUIHandler(CmdUpdateUIHasSelectionSingle));
            // Merge uses the general selection check, but the handler requires a line among the
            // selected items.
            cmdMgr.RegisterCmd(CmdId.EditLineMergeLine, new CmdHandler(CmdEditLineMergeLine),
                               new CmdUpdateUIHandler(CmdUpdateUIHasSelection));
            cmdMgr.RegisterCmd(CmdId.EditLineToggleCurve, new CmdHandler(CmdEditLineToggleCurve),
                               new CmdUpdateUIHandler(CmdUpdateUIEditLineToggleCurve));
            // The rotate menu opens properties in Rotation mode, while left and right rotate by
            // fixed steps. All three are enabled when AppData.SelectedItem reports CanRotate.
            cmdMgr.RegisterCmd(CmdId.EditRotateItemMenu,
                               new CmdEditProperties(Graph.EditPropertiesMode.Rotation),
                               new CmdUpdateUIHandler(CmdUpdateItemCanRotate));
            cmdMgr.RegisterCmd(CmdId.EditRotateItemLeft,
                               new CmdEditRotateItemLeft(),
                               new CmdUpdateUIHandler(CmdUpdateItemCanRotate));
            cmdMgr.RegisterCmd(CmdId.EditRotateItemRight,
                               new CmdEditRotateItemRight(),
                               new CmdUpdateUIHandler(CmdUpdateItemCanRotate));
            // The flip menu entry passes Unflipped to the helper, so it is never checked. The
            // horizontal and vertical entries are checked when the selected item is flipped that
            // way.
            cmdMgr.RegisterCmd(CmdId.EditFlipItemMenu,
                               new CmdEditProperties(Graph.EditPropertiesMode.Flip),
                               new CmdUpdateUIHandler(CmdUpdateItemCanFlip));
            cmdMgr.RegisterCmd(CmdId.EditFlipItemHorz,
                               new CmdEditFlipItemHorz(),
                               new CmdUpdateUIHandler(CmdUpdateItemFlipHorz));
            cmdMgr.RegisterCmd(CmdId.EditFlipItemVert,
                               new CmdEditFlipItemVert(),
                               new CmdUpdateUIHandler(CmdUpdateItemFlipVert));

            // Command View
            cmdMgr.RegisterCmd(CmdId.ViewZoomIn, new CmdHandler(CmdZoomIn), new CmdUpdateUIHandler(CmdUpdateUIHasActiveDoc));
            cmdMgr.RegisterCmd(CmdId.ViewZoomOut, new CmdHandler(CmdZoomOut), new CmdUpdateUIHandler(CmdUpdateUIHasActiveDoc));
            cmdMgr.RegisterCmd(CmdId.ViewResetZoom, new CmdHandler(CmdZoomReset), new CmdUpdateUIHandler(CmdUpdateUIHasActiveDoc));
            // ViewSetZoom gets only an update handler. The zoom value itself arrives through the
            // combo box events hooked in SetComboBoxViewZoom.
            cmdMgr.RegisterCmdUI(CmdId.ViewSetZoom, new CmdUpdateUIHandler(CmdUpdateUIZoomComboBox));
            // The language command is always enabled; see CmdUpdateChooseLanguage.
            cmdMgr.RegisterCmd(CmdId.ViewLanguage, new CmdHandler(CmdChooseLanguage), new CmdUpdateUIHandler(CmdUpdateChooseLanguage));
            cmdMgr.RegisterCmd(CmdId.ViewResetToolbars, new CmdViewResetToolbars());
            // These view toggles have no enable condition. Their update handlers only set Checked
            // from the option or window state.
            cmdMgr.RegisterCmd(CmdId.ViewShowGroupBorder, new CmdHandler(CmdViewShowGroupBorder), new CmdUpdateUIHandler(CmdUpdateViewShowGroupBorder));
            cmdMgr.RegisterCmd(CmdId.ViewSymPal, new CmdHandler(CmdViewSymPal), new CmdUpdateUIHandler(CmdUpdateViewSymPal));
            cmdMgr.RegisterCmd(CmdId.ViewSymToolbars, new CmdHandler(CmdViewSymToolbars), new CmdUpdateUIHandler(CmdUpdateViewSymToolbars));
            cmdMgr.RegisterCmd(CmdId.ViewTimeline, new CmdHandler(CmdViewTimeline), new CmdUpdateUIHandler(CmdUpdateViewTimeline));
            cmdMgr.RegisterCmd(CmdId.ViewAnimationPreview, new CmdHandler(CmdPreview), new CmdUpdateUIHandler(CmdUpdateUIPreview));

            // Command Window
            cmdMgr.RegisterCmd(CmdId.WindowCascading, new CmdHandler(CmdWindowCascading), new CmdUpdateUIHandler(CmdUpdateUIHasActiveDoc));
            // Window arrangement, new window and closing are all gated on an active document.
            cmdMgr.RegisterCmd(CmdId.WindowTileHorizontal, new CmdHandler(CmdWindowTileHorizontal), new CmdUpdateUIHandler(CmdUpdateUIHasActiveDoc));
            cmdMgr.RegisterCmd(CmdId.WindowTileVertical, new CmdHandler(CmdWindowTileVertical), new CmdUpdateUIHandler(CmdUpdateUIHasActiveDoc));
            // WindowNew opens a second view of the active document. The update handler keeps it
            // disabled when NewView would get null.
            cmdMgr.RegisterCmd(CmdId.WindowNew, new CmdHandler(CmdWindowNew), new CmdUpdateUIHandler(CmdUpdateUIHasActiveDoc));
            cmdMgr.RegisterCmd(CmdId.WindowClose, new CmdHandler(CmdWindowClose), new CmdUpdateUIHandler(CmdUpdateUIHasActiveDoc));
            cmdMgr.RegisterCmd(CmdId.WindowCloseAll, new CmdHandler(CmdWindowCloseAll), new CmdUpdateUIHandler(CmdUpdateUIHasActiveDoc));

            // Command Help
            cmdMgr.RegisterCmd(CmdId.HelpIndex, new CmdHandler(CmdHelpIndex));
            // Help commands need no open document or database.
            cmdMgr.RegisterCmd(CmdId.HelpLicense, new CmdHandler(CmdHelpLicense));
            cmdMgr.RegisterCmd(CmdId.HelpRemoteMaintenance, new CmdHandler(CmdHelpRemoteMaintenance));
            cmdMgr.RegisterCmd(CmdId.HelpSupport, new CmdHandler(CmdHelpSupport));
            // About uses a Command object that fills the license titles before showing the dialog.
            cmdMgr.RegisterCmd(CmdId.HelpAbout, new CmdHelpAbout());

            // Command Draw Tools
            cmdMgr.RegisterCmdUI(CmdId.IDTool_Select, new CmdUpdateUIHandler(CmdUpdateUIToolPushed));
            // Every tool button shares CmdUpdateUIToolPushed, which checks the button matching the
            // current tool. Clip image has its own handler that also requires a selected image
            // that can draw clipping.
            cmdMgr.RegisterCmdUI(CmdId.IDTool_Zoom, new CmdUpdateUIHandler(CmdUpdateUIToolPushed));
            cmdMgr.RegisterCmdUI(CmdId.IDTool_Group, new CmdUpdateUIHandler(CmdUpdateUIToolPushed));
            cmdMgr.RegisterCmdUI(CmdId.IDTool_Frame, new CmdUpdateUIHandler(CmdUpdateUIToolPushed));
            cmdMgr.RegisterCmdUI(CmdId.IDTool_Circle, new CmdUpdateUIHandler(CmdUpdateUIToolPushed));
            cmdMgr.RegisterCmdUI(CmdId.IDTool_Image, new CmdUpdateUIHandler(CmdUpdateUIToolPushed));
            cmdMgr.RegisterCmdUI(CmdId.IDTool_ClipImage, new CmdUpdateUIHandler(CmdUpdateUIToolClipImage));
            cmdMgr.RegisterCmdUI(CmdId.IDTool_Link, new CmdUpdateUIHandler(CmdUpdateUIToolPushed));
            cmdMgr.RegisterCmdUI(CmdId.IDTool_Video, new CmdUpdateUIHandler(CmdUpdateUIToolPushed));
            cmdMgr.RegisterCmdUI(CmdId.IDTool_Symbol, new CmdUpdateUIHandler(CmdUpdateUIToolPushed));
            cmdMgr.RegisterCmdUI(CmdId.IDTool_RichText, new CmdUpdateUIHandler(CmdUpdateUIToolPushed));
            cmdMgr.RegisterCmdUI(CmdId.IDTool_Line, new CmdUpdateUIHandler(CmdUpdateUIToolPushed));
            cmdMgr.RegisterCmdUI(CmdId.IDTool_ColorSubst, new CmdUpdateUIHandler(CmdUpdateUIToolPushed));
            cmdMgr.RegisterCmdUI(CmdId.IDTool_ViewPort, new CmdUpdateUIHandler(CmdUpdateUIToolPushed));
            cmdMgr.RegisterCmdUI(CmdId.IDTool_Animation, new CmdUpdateUIHandler(CmdUpdateUIToolPushed));
        }

        // Set ComboBox for Zoom
        public void SetComboBoxViewZoom(ObdaRa.Coach.Controls.ComboBoxZoom comboBoxZoom)
        {
            // Stores the combo box, fills its zoom list and restores the last zoom from the MRU
            // options before the events are hooked, so this initial value does not run UpdateZoom.
            m_comboBoxViewZoom = comboBoxZoom;
            m_comboBoxViewZoom.FillZoom();
            m_comboBoxViewZoom.Zoom = CoachOpt.MRU.Zoom;

            // Picking a list entry applies the zoom at once. Enter and Leave bracket typed input,
            // so a typed value is applied on leaving only if the same view is still active.
            m_comboBoxViewZoom.SelectedIndexChanged += new EventHandler(OnComboBoxViewZoomIndexChanged);
            m_comboBoxViewZoom.Enter += new EventHandler(OnComboBoxViewZoomEnter);
            m_comboBoxViewZoom.Leave += new EventHandler(OnComboBoxViewZoomLeave);
            if (Utils.Helpers.IsMono)
            {
                // Mono raises no Leave when the focus goes on to the canvas, which is not
                // selectable, so there a typed value is applied with Enter.
                m_comboBoxViewZoom.KeyDown += new KeyEventHandler(OnComboBoxViewZoomKeyDown);
            }
        }

        #endregion  // Register commands

        //-------------------------------------------------
        #region Document/View access methods

        private ObdaRa.Coach.Doc.Document NewDoc()
        {
            // Blank document, added to m_documents before any view exists. Callers follow with
            // NewView, because a document leaves the list only in ViewClosed when its last view
            // closes.
            ObdaRa.Coach.Doc.Document doc = new ObdaRa.Coach.Doc.Document();
            m_documents.Add(doc);
            return doc;
        }

        private ObdaRa.Coach.Doc.Document NewDocFromTemplate(ObdaRa.Coach.Doc.DocNode node)
        {
            // Document built from the template node chosen in FormNewDoc, registered the same way
            // as a blank one.
            ObdaRa.Coach.Doc.Document doc = new ObdaRa.Coach.Doc.Document(node, true);
            m_documents.Add(doc);
            return doc;
        }

        public DocView NewView(ObdaRa.Coach.Doc.Document doc)
        {
            // A null document is traced if error tracing is on and then throws
            // InvalidOperationException. CmdWindowNew passes ActiveDocument, which is null when no
            // registered view is active.
            if (doc == null)
            {
                if (TraceSettings.FrameSwitch.TraceError)
                    System.Diagnostics.Trace.WriteLine("No document found; could not create view.", this.ToString());
                throw new InvalidOperationException();
            }
            // Each call creates a separate GraphView, so one document can have several windows.
            // RegisterNewView numbers their titles.
            GraphView v = new GraphView(doc);
            RegisterNewView(v);
            return v;
        }

        /// <summary>
        /// Reuses an already open document for the node. If that document has a view, the first one
        /// is returned and no new window is opened.
        /// </summary>
        public DocView OpenDoc(ObdaRa.Coach.Doc.DocNode node)
        {
            DocView v = null;
            ObdaRa.Coach.Doc.Document doc;
            // The busy cursor covers the lookup, the loading and the view setup, and ends when the
            // using block disposes it.
            using (new Utils.BusyClass())
            {
                // Matching uses Document.IsDocNode, so the same node is never loaded into two
                // Document objects through this path.
                doc = FindDoc(node);
                if (doc != null)
                {
                    v = FindFirstView(doc);
                    if (v != null)
                    {
                        // This document is already open in a view!
                    }
                }
                else
                {
                    // The node is not open yet, so the document is loaded from it and registered.
                    doc = new ObdaRa.Coach.Doc.Document(node);
                    m_documents.Add(doc);
                }
                // Only a document without any view gets a new one. A reused view is returned as
                // found and is not activated here.
                if (v == null)
                {
                    v = NewView(doc);
                }
                // The MRU folder and name are remembered only when the node's parent is a folder
                // (IsParentFolder). Templates update DocTemplate and all other nodes update Doc.
                ObdaRa.Coach.Doc.DocNode folder = node.Parent;
                if (folder != null && folder.IsParentFolder)
                {
                    CoachOpt.MRU.Folder = folder.MRUId;
                    if (node.NodeType == ObdaRa.Coach.Doc.DocNodeType.DocExerciseTemplate)
                        CoachOpt.MRU.DocTemplate = node.Name;
                    else
                        CoachOpt.MRU.Doc = node.Name;
                }
            }
            return v;
        }

        /// <summary>
        /// Document built from a transfer object, registered and opened in a new view under a busy
        /// cursor.
        /// </summary>
        public DocView OpenExternalDoc(ObdaRa.Coach.Doc.DocTransfer transfer)
        {
            ObdaRa.Coach.Doc.Document doc;
            DocView v;
            using (new Utils.BusyClass())
            {
                doc = new ObdaRa.Coach.Doc.Document(transfer);
                m_documents.Add(doc);
                // Marked dirty at once, so Save is enabled and closing its last view prompts to
                // save when the database is open.
                doc.SetDirty();
                v = NewView(doc);
            }
            return v;
        }

        /// <summary>
        /// Flattens RootItem.ChildrenRecursive of every open document into one ArrayList. A
        /// document with no items adds nothing, and no open document gives an empty list.
        /// </summary>
        private ArrayList GetUsedGraphItems()
        {
            ArrayList graphItemList = new ArrayList();
            foreach (ObdaRa.Coach.Doc.Document doc in Documents)
                graphItemList.AddRange(doc.RootItem.ChildrenRecursive);
            return graphItemList;
        }

        /// <summary>
        /// Collects every Symbol referenced by a GraphItemSymbol in any open document and passes
        /// that set to SymbolCache.Compact. This runs after a document closes and after items are
        /// deleted.
        /// </summary>
        public void CompactSymbolCache()
        {
            // Hashtable used as a set: the key is the symbol and the value 1 has no meaning, so a
            // symbol used many times is stored once.
            Hashtable symbolsUsed = new Hashtable();
            foreach (ObdaRa.Coach.Doc.Document doc in m_documents)
            {
                IList<Graph.GraphItem> items = doc.RootItem.ChildrenRecursive;
                foreach (Graph.GraphItem item in items)
                {
                    if (item is Graph.GraphItemSymbol)
                    {
                        Symbols.Symbol sym = ((Graph.GraphItemSymbol)item).Symbol;
                        // Symbol items without a loaded symbol add nothing to the set.
                        if (sym != null)
                            symbolsUsed[sym] = 1;
                    }
                }
            }
            Symbols.SymbolCache.Instance.Compact(symbolsUsed);
        }
        #endregion // Document/View access methods

        //-------------------------------------------------
        #region New View event
        public event EventHandler NewViewOpened;

        /// <summary>
        /// Makes the view an MDI child of the main form, hooks its lifecycle and selection events,
        /// lists it, shows and initialises it, then raises NewViewOpened with the view as sender.
        /// </summary>
        protected virtual void RegisterNewView (GraphView view)
        {
            FormMain formMain = FormMain.MainForm;
            view.MdiParent = formMain;
            view.Enter += new EventHandler(ViewEnter);
            // Mono raises no Enter when an MDI child is activated, only Activated, and not that
            // either for a child left without Deactivate (the focus was outside it, in the zoom
            // box say, when another child was activated). Every activation focuses the child.
            if (Utils.Helpers.IsMono)
            {
                view.Activated += new EventHandler(MonoViewActivated);
                view.GotFocus += new EventHandler(MonoViewActivated);
            }
            // Closing can cancel (save prompt on a document's last view). Closed removes the view
            // and, for the last view, the document too.
            view.Closing += new System.ComponentModel.CancelEventHandler(ViewClosing);
            view.Closed += new EventHandler(ViewClosed);
            if (view != null)
            {
                GraphView graphView = view;
                // Selection changes update the status bar count and the timeline; see
                // GraphViewSelectionChanged.
                graphView.SelectionChanged += new ViewEventHandler(GraphViewSelectionChanged);
            }
                    // The view must be in m_views before titles are updated, because
                    // UpdateViewTitles counts a document's views from this list.
                    m_views.Add(view);
            UpdateViewTitles(view.Doc);

            // InitView runs after Show, so the window already exists when the view initialises
            // itself.
            view.Show();
            view.InitView();

            // A count of 1 means this is the only open view, so it is maximised. Later views keep
            // whatever state the MDI parent gives them.
            if (m_views.Count == 1) // probably set it to initial position
            {
                view.WindowState = FormWindowState.Maximized;
            }

            // Syncs the combo box to the active view's zoom. RefreshComboBoxZoom reads
            // AppData.ViewAct, not necessarily the view just added.
            RefreshComboBoxZoom();

            // Fire NewView event
            EventHandler handler = NewViewOpened;
            if (handler != null)
            {
                // Listeners receive the new view as sender and empty event args.
                handler(view, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Keeps the status bar's selected-item count and the timeline selection in step with the
        /// view's selection.
        /// </summary>
        private void GraphViewSelectionChanged(GraphView view)
        {
            FormMain formMain = FormMain.MainForm;
            if (formMain != null)
            {
                formMain.UpdateStatusSelectedItemCount(view);
            }
            Graph.GraphItem itemSel = view.GetSelection;
            if (itemSel != null)
            {
                // A line with an AnimationSequence selects that sequence in the timeline.
                // Otherwise an item with an Animation selects that animation, and an item with
                // neither leaves the timeline unchanged.
                if (itemSel is Graph.GraphItemLine && ((Graph.GraphItemLine)itemSel).AnimationSequence != null)
                    Animation.FormTimeline.Instance.SelectTimelineItem(null, ((Graph.GraphItemLine)itemSel).AnimationSequence);
                else if (itemSel.Animation != null)
                    Animation.FormTimeline.Instance.SelectTimelineItem(itemSel.Animation, null);
            }
        }

        /// <summary>
        /// Counts the views of doc: a single view gets title index 0, and several views get 1, 2, 3
        /// in m_views order. For example, three windows on one document are numbered 1 to 3, and
        /// after one closes ViewClosed calls this again so the remaining two become 1 and 2.
        /// </summary>
        private void UpdateViewTitles (ObdaRa.Coach.Doc.Document doc)
        {
            if (doc == null)
                return;

            int count = 0;
            DocView foundView = null;
            foreach (DocView view in m_views)
            {
                if (doc == view.Doc)
                {
                    count++;
                    foundView = view;
                }
            }

            // A document with no window has no titles to update.
            if (count == 0)
                return;

            if (count == 1)
            {
                foundView.UpdateTitle(0);
            }
            else
            {
                // Pre-increment starts the numbering at 1, leaving 0 for the single-view case.
                int id = 0;
                foreach (DocView view in m_views)
                {
                    if (doc == view.Doc)
                    {
                        view.UpdateTitle(++id);
                    }
                }
            }
        }

        public void UpdateModified()
        {
            // When no registered view is active this queues null, which UpdateViewTitles ignores.
            UpdateModified(this.ActiveDocument);
        }
        public void UpdateModified(ObdaRa.Coach.Doc.Document doc)
        {
            // Only queues the document, and the titles are refreshed later in OnIdle. The Contains
            // check keeps each document in the queue once, however often it changes.
            if (!m_docUpdateTitle.Contains(doc))
                m_docUpdateTitle.Add(doc);
        }

        /// <summary>
        /// Runs on every idle pass and refreshes the titles of every queued document. An entry
        /// leaves the queue only when its document closes in ViewClosed.
        /// </summary>
        private void IdleUpdateDocTitles()
        {
            // Update Document titles
            if (m_docUpdateTitle.Count > 0)
            {
                foreach (ObdaRa.Coach.Doc.Document doc in m_docUpdateTitle)
                {
                    UpdateViewTitles(doc);
                }
            }
        }
        #endregion  // New View event

        //-------------------------------------------------
        #region Current access functions
        public bool CloseDoc(ObdaRa.Coach.Doc.Document doc)
        {
            // Returns true when there is nothing to close or every view of the document closed.
            // Returns false as soon as one view refuses, leaving the remaining views open.
            if (doc == null)
                return true;
            if (m_views.Count == 0)
                return true;

            // The active view of this document is closed before the others. The save prompt comes
            // from whichever view turns out to be the document's last one.
            GraphView actView = this.ActiveView;
            // Close first current view for this doc
            if (actView != null && actView.Doc == doc)
            {
                if (!CloseView(actView))
                    return false;
            }

            // Close other views for this doc
            GraphView[] viewList = m_views.FindAll(delegate(GraphView v) { return v.Doc == doc; }).ToArray();
            // Iterates a snapshot array, because each successful Close fires ViewClosed, which
            // removes the view from m_views.
            foreach(GraphView view in viewList)
            {
                if (!CloseView(view))
                    return false;
            }
            return true;      // Close All
        }

        /// <summary>
        /// Close can be cancelled in ViewClosing. Success is measured by whether the view has left
        /// m_views, which only ViewClosed does.
        /// </summary>
        public bool CloseView(GraphView view)
        {
            if (view == null)
                return true;
            view.Close();
            return !HasView(view);
        }

        public GraphView ActiveView
        {
            get
            {
                // Returns the main form's active MDI child only if it is a GraphView registered
                // here. Any other child form, or no child, gives null.
                GraphView viewAct = FormMain.MainForm.ActiveMdiChild as GraphView;

                if (viewAct != null && HasView(viewAct))
                    return viewAct;
                return null;
            }
        }

        public ObdaRa.Coach.Doc.Document ActiveDocument
        {
            get
            {
                ObdaRa.Coach.Doc.Document docAct = null;
                // Null when no registered view is active. The update handlers use this to disable
                // document commands.
                DocView viewAct = this.ActiveView;
                if (viewAct != null)
                    docAct = viewAct.Doc;
                return docAct;
            }
        }

        public IEnumerable<ObdaRa.Coach.Doc.Document> Documents
        {
            get
            {
                // Exposes the live list typed as IEnumerable, so it reflects later opens and
                // closes. Do not open or close documents while enumerating it.
                return m_documents;
            }
        }

        public bool HasOpenDoc()
        {
            return m_documents.Count > 0;
        }

        public bool HasView(GraphView view)
        {
            return m_views.Contains(view);
        }

        public bool HasDoc(ObdaRa.Coach.Doc.Document doc)
        {
            return m_documents.Contains(doc);
        }

        private ObdaRa.Coach.Doc.Document FindDoc(ObdaRa.Coach.Doc.DocNode node)
        {
            // Returns the first open document for which IsDocNode(node) is true, or null.
            return m_documents.Find(delegate(ObdaRa.Coach.Doc.Document d) { return d.IsDocNode(node); });
        }

        private bool IsLastDocumentView(DocView view)
        {
            // True when no other view in m_views shows the same document. A view without a
            // document returns false, so it neither prompts to save nor closes a document.
            ObdaRa.Coach.Doc.Document doc = view.Doc;
            if (doc == null)
                return false;
            return m_views.Find(
                        delegate(GraphView v) { return (v != view && v.Doc == doc); }) == null;
        }

        private DocView FindFirstView(ObdaRa.Coach.Doc.Document doc)
        {
            // First view in registration order that shows the document, or null.
            return m_views.Find(delegate(GraphView v) { return v.Doc == doc; });
        }
        #endregion // Current document info

        //-------------------------------------------------
        #region Event handling
        // Called before the view is closed
        private void ViewClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Only the last view of a document asks to save. Cancel in the dialog, or a failed
            // save, sets e.Cancel and keeps the window open.
            DocView view = (DocView)sender;
            if (IsLastDocumentView(view))
            {
                e.Cancel = !CmdAskForSave(view.Doc);
            }
        }

        // Called after the view has been closed
        private void ViewClosed(object sender, EventArgs e)
        {
            GraphView view = (GraphView)sender;
            ObdaRa.Coach.Doc.Document doc = view.Doc;

            // Decided once, before the view leaves m_views, and used to choose between closing the
            // document and renumbering its remaining windows.
            bool lastDocView = IsLastDocumentView(view);

            m_views.Remove(view);
            // Forget the view captured by the zoom combo box if it is the one closing.
            if (view == m_zoomActiveView)
                m_zoomActiveView = null;
            if (view == m_monoViewEntered)
                m_monoViewEntered = null;

            if (lastDocView)
            {
                // Close the doc too
                if (doc != null)
                {
                    // Closes the document, drops it from the open list and the title queue, then
                    // compacts the symbol cache because its symbols may now be unused.
                    doc.Close();

                    m_documents.Remove(doc);
                    m_docUpdateTitle.Remove(doc);
                    CompactSymbolCache();
                }
            }
            else
            {
                UpdateViewTitles(doc);
            }

            // With no views left, no Enter event will follow, so listeners are told here that
            // nothing is active and the timeline is hidden.
            if (m_views.Count == 0)
            {
                OnActiveViewChanged();
            }
        }

        /// <summary>Under Mono, the view that ViewEnter last ran for.</summary>
        private GraphView m_monoViewEntered;

        // Under Mono, runs ViewEnter once per change of the active view.
        private void MonoViewActivated(object sender, EventArgs e)
        {
            if (AppData.ViewAct == m_monoViewEntered)
                return;
            m_monoViewEntered = AppData.ViewAct;
            ViewEnter(sender, e);
        }

        // Views entered
        private void ViewEnter(object sender, EventArgs e)
        {
            // The combo box shows the zoom of the entered view before the active-view listeners
            // run.
            RefreshComboBoxZoom();

            // Resizes AppData.ViewAct rather than the sender.
            GraphView viewAct = AppData.ViewAct;
            if (viewAct != null)
                viewAct.UpdateSize();

            OnActiveViewChanged();
        }

        // Active view changed
        public event EventHandler ActiveViewChanged;
        private void OnActiveViewChanged()
        {
            // Shows the timeline only when a view is active and that view's ShowTimeline is set,
            // and hides it otherwise. ActiveViewChanged is then raised with the manager as sender.
            Animation.FormTimeline.Instance.ShowForm(this.ActiveView != null && this.ActiveView.ShowTimeline);
            EventHandler handler = ActiveViewChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #endregion // Event handling

        //-------------------------------------------------

        #region Idle processing
        // OnIdle
        private void OnIdle(object sender, EventArgs e)
        {
            // Windows are synchronised before titles are refreshed, on every idle pass of the
            // application.
            UpdateViews();
            IdleUpdateDocTitles();
        }

        /// <summary>
        /// Propagates edits between windows of the same document: for each view flagged
        /// ContentChanged, every other view of that document except the active one is repainted,
        /// resized and unflagged.
        /// </summary>
        private void UpdateViews()
        {
            if (m_views == null || m_views.Count < 1)
                return;

            // Changed views are gathered first and handled in a second pass over all views.
            ArrayList viewChanged = new ArrayList();

            foreach (GraphView view in m_views)
            {
                if (view.ContentChanged)
                {
                    viewChanged.Add(view);
                }
            }

            if (viewChanged.Count > 0)
            {
                foreach (GraphView viewOwner in viewChanged)
                {
                    foreach (GraphView view in m_views)
                    {
                        // The active view is excluded, so it is neither repainted nor has its flag
                        // cleared here.
                        if (viewOwner.Doc == view.Doc && view != this.ActiveView)
                        {
                            view.Repaint();
                            view.UpdateSize();
                            view.ContentChanged = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Repaints every registered view, for example after a display option such as the group
        /// border changes.
        /// </summary>
        private void RepaintViews()
        {
            if (m_views == null)
                return;

            foreach (GraphView view in m_views)
            {
                view.Repaint();
            }
        }
       #endregion   // Idle events processing

        //-------------------------------------------------

        #region Paper utilities
        static public Size PrintablePageSize(GraphView view)
        {
            if (view == null)
                return new Size(605, 931);      // A4 in pixel
            // With a view, returns the size of the document's page margin bounds in their default
            // unit. This size is also the tile size for PDF export.
            return view.Doc.PageSettings.GetMarginBounds().Size;
        }

        public Size PrintablePageSize()
        {
            return PrintablePageSize(this.ActiveView);
        }

        /// <summary>
        /// Margin bounds in points, rounded to whole numbers. This is the rectangle every PDF page
        /// image is scaled into, and it is empty when there is no view.
        /// </summary>
        public Rectangle PDFMarginBounds(GraphView view)
        {
            if (view == null)
                return Rectangle.Empty;
            return Rectangle.Round(view.Doc.PageSettings.GetMarginBounds(GraphicsUnit.Point));
        }
        #endregion // Paper utilities

        //-------------------------------------------------
        #region Export PDF

        public void RemoveSelectionNetFromViews(GraphView viewExcept)
        {
            // Removes the selection net from every view except viewExcept; a null viewExcept
            // clears it from all views. The loop works on a copy of the list.
            if (m_views == null)
                return;

            GraphView[] viewList = m_views.FindAll(delegate(GraphView v) { return v != viewExcept; }).ToArray();
            foreach (GraphView view in viewList)
            {
                view.RemoveSelectionNet();
            }
        }
        #endregion // Export PDF

        //-------------------------------------------------
        #region Category tree
        public void OnDeletedCategory(int idCat)
        {
            // Lets every open document, then the shared document tree, react to the deleted
            // category id.
            foreach (ObdaRa.Coach.Doc.Document doc in this.Documents)
            {
                doc.OnDeletedCategory(idCat);
            }
            ObdaRa.Coach.Doc.DocTree.Tree.OnDeletedCategory(idCat);
        }
        #endregion // Category tree

        //-------------------------------------------------
        #region Generate Preview image
        static public Bitmap GeneratePreview(Form graphView)
        {
            // Renders the view's document into a new white bitmap the size of the client area,
            // scaled by the canvas zoom. Returns null for a form that is not a GraphView or for an
            // empty size, and the caller owns the bitmap.
            GraphView view = graphView as GraphView;
            if (view == null)
                return null;
            Size sizeClient = graphView.ClientSize;
            // When a different MDI child is active and maximised, its client size is used, so the
            // preview matches the size a maximised window would have.
            if (FormMain.MainForm.ActiveMdiChild != null && FormMain.MainForm.ActiveMdiChild != graphView
                && FormMain.MainForm.ActiveMdiChild.WindowState == FormWindowState.Maximized)
            {
                sizeClient = FormMain.MainForm.ActiveMdiChild.ClientSize;
            }
            if (sizeClient.IsEmpty)
                return null;

            Bitmap bitmap = new Bitmap(sizeClient.Width, sizeClient.Height);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                // The context targets Screen, so the document uses its on-screen drawing path
                // rather than the printer or export one.
                Drawing.DrawContext dc = new Drawing.DrawContext(g, Drawing.DrawTarget.Screen);

                g.SmoothingMode = SmoothingMode.HighQuality;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                g.InterpolationMode = InterpolationMode.Default;
                g.CompositingQuality = CompositingQuality.Default;

                g.Clear(Color.White);

                // Zoom is applied only as a scale on the transform, with no scroll offset, so the
                // bitmap always starts at the document origin. At zoom 2 each document unit covers
                // two pixels, so the bitmap shows half as much of the document in each direction.
                float zoom = view.Canvas.Zoom;
                if (zoom != 1.0f)
                {
                    Matrix graphicsTransform = g.Transform;
                    graphicsTransform.Scale(zoom, zoom);
                    g.Transform = graphicsTransform;
                }

                // The whole document is drawn; anything outside the bitmap is simply cut off.
                view.Doc.Draw(dc);
            }
            return bitmap;
        }
        #endregion  // Generate Preview image

        //-------------------------------------------------

        #region Command state handling

        //-----------------------------------------------
        private void CmdUpdateUIDbConnected(CmdUpdateUI update)
        {
            // Commands that read or write the document tree require the database connection to be
            // open.
            update.Enabled = IsDbConnected;
        }

        //-----------------------------------------------
        private bool IsDbConnected
        {
            get
            {
                return AppDatabase.Db.IsOpen();
            }
        }

        //-----------------------------------------------
        private void CmdUpdateUIHasActiveDoc(CmdUpdateUI update)
        {
            update.Enabled = (this.ActiveDocument != null);
        }

        //-----------------------------------------------
        private void CmdUpdateUIHasActiveDocWithAnimation(CmdUpdateUI update)
        {
            // Both an active document and a non-null Animation are needed.
            bool enable = (this.ActiveDocument != null);
            if (enable)
                enable = (this.ActiveDocument.Animation != null);
            update.Enabled = enable;
        }

        //-----------------------------------------------
        private void CmdUpdateUIHasValidPrintDoc(CmdUpdateUI update)
        {
            update.Enabled = (this.ActiveDocument != null);
        }

        //Can Undo
        private void CmdUpdateUICanUndo(CmdUpdateUI update)
        {
            // Follows the undo manager of the active context, which changes with the active view.
            update.Enabled = AppData.UndoManagerAct.CanUndo;
        }

        //Can Redo
        private void CmdUpdateUICanRedo(CmdUpdateUI update)
        {
            update.Enabled = AppData.UndoManagerAct.CanRedo;
        }

        //Document can be saved
        private void CmdUpdateUIDocSave(CmdUpdateUI update)
        {
            // Enabled only with an open database and a modified active document. Saving an
            // unmodified document is therefore never offered.
            bool fEnable = false;
            if (IsDbConnected)
            {
                ObdaRa.Coach.Doc.Document doc = this.ActiveDocument;
                if (doc != null && doc.Modified)
                    fEnable = true;
            }
            update.Enabled = fEnable;
        }

        //Document can be saved Save As
        private void CmdUpdateUIDocSaveAs(CmdUpdateUI update)
        {
            // Save As is allowed for unmodified documents too.
            update.Enabled = (IsDbConnected
                              && this.ActiveDocument != null);
        }

        // Tool buttons
        private void CmdUpdateUIToolPushed(CmdUpdateUI update)
        {
            // Tools need an active document. While the current tool is the animation tool, every
            // tool button is enabled only if the document's root item has children.
            update.Enabled = (this.ActiveDocument != null);
            if (this.ActiveDocument != null && Drawing.DrawToolManager.Tool.IsCurrentCmd(CmdId.IDTool_Animation))
            {
                update.Enabled = this.ActiveDocument.RootItem.HasChilds;
            }

            // Buttons that carry Data are checked when it equals the tool's ObjectData. Plain
            // buttons are checked when their CmdId is the current tool's command.
            if (update.Data != null)
                update.Checked = update.Data == Drawing.DrawToolManager.Tool.ObjectData;
            else
                update.Checked = Drawing.DrawToolManager.Tool.IsCurrentCmd((CmdId)update.CmdId);
        }

        // Clip image only when an Image is selected and not inserted
        private void CmdUpdateUIToolClipImage(CmdUpdateUI update)
        {
            bool fEnable = false;
            // Enabled only when the selected item is a GraphItemImage whose CanDrawClipping
            // returns true. Checked follows the same rule as the other tool buttons.
            Graph.GraphItemImage image = GetSelection() as Graph.GraphItemImage;
            if (image != null && image.CanDrawClipping())
                fEnable = true;

            update.Enabled = (fEnable);
            if (update.Data != null)
                update.Checked = update.Data == Drawing.DrawToolManager.Tool.ObjectData;
            else
                update.Checked = Drawing.DrawToolManager.Tool.IsCurrentCmd((CmdId)update.CmdId);
        }

        private void CmdUpdateUIZoomComboBox(CmdUpdateUI update)
        {
            // The zoom combo box works only while a document is active.
            update.Enabled = (this.ActiveDocument != null);
        }
        // Something is selected
        private void CmdUpdateUIHasSelection(CmdUpdateUI update)
        {
            // Enabled with at least one selected item, unless the primary selection is a label.
            bool fValid = false;
            GraphView activeView = this.ActiveView;
            if (activeView != null)
            {
                fValid = (activeView.GetCountSelect > 0);
                if (activeView.GetSelection is ObdaRa.Coach.Graph.GraphItemLabel)
                    fValid = false;
            }
            update.Enabled = this.ActiveDocument == null ? false : fValid;
        }

        // Something is selected
        private void CmdUpdateUIHasSelectionWithoutAnimaton(CmdUpdateUI update)
        {
            // An animated item, or a line with an AnimationSequence, anywhere in the selection
            // disables the command. The label test is applied after the loop.
            bool fValid = false;
            GraphView activeView = this.ActiveView;
            if (activeView != null)
            {
                fValid = (activeView.GetCountSelect > 0);
                foreach (Graph.GraphItem item in activeView.GetSelectedItems)
                {
                    if (item.Animation != null)
                    {
                        fValid = false;
                        break;
                    }
                    if (item is Graph.GraphItemLine && ((Graph.GraphItemLine)item).AnimationSequence != null)
                    {
                        fValid = false;
                        break;
                    }
                }
                if (fValid && activeView.GetSelection is ObdaRa.Coach.Graph.GraphItemLabel)
                    fValid = false;
            }
            update.Enabled = this.ActiveDocument == null ? false : fValid;
        }

        private void CmdUpdateUIHasSelectionAndCanMove(CmdUpdateUI update)
        {
            // Only the selection count matters here, so labels and selection nets may be moved.
            bool fValid = false;
            GraphView activeView = this.ActiveView;
            if (activeView != null)
            {
                fValid = (activeView.GetCountSelect > 0);
            }
            update.Enabled = (this.ActiveDocument == null ? false : fValid);
        }

        private void CmdUpdateItemCanRotate(CmdUpdateUI update)
        {
            bool fValid = false;
            // Reads AppData.SelectedItem, unlike the nearby handlers that use the active view's
            // selection.
            Graph.GraphItem item = AppData.SelectedItem;
            if (item != null)
            {
                fValid = item.CanRotate;
            }
            update.Enabled = fValid;
        }

        private void CmdUpdateItemCanFlip(CmdUpdateUI update)
        {
            CmdUpdateItemFlipHelper(update, Graph.FlipStates.Unflipped);
        }

        private void CmdUpdateItemFlipHorz(CmdUpdateUI update)
        {
            CmdUpdateItemFlipHelper(update, Graph.FlipStates.Horz);
        }

        private void CmdUpdateItemFlipVert(CmdUpdateUI update)
        {
            CmdUpdateItemFlipHelper(update, Graph.FlipStates.Vert);
        }

        /// <summary>
        /// Enabled when the item can flip. Checked only for a concrete direction the item is
        /// flipped in: an item flipped horizontally checks FlipHorz, leaves FlipVert unchecked, and
        /// the menu entry using Unflipped is never checked.
        /// </summary>
        private void CmdUpdateItemFlipHelper(CmdUpdateUI update, Graph.FlipStates flip)
        {
            bool fValid = false;
            bool fChecked = false;
            Graph.GraphItem item = AppData.SelectedItem;
            if (item != null)
            {
                fValid = item.CanFlip;
                fChecked = (flip != Graph.FlipStates.Unflipped && fValid && item.IsFlipped(flip));
            }
            update.Enabled = fValid;
            update.Checked = fChecked;
        }

        private void CmdUpdateUICanBeGroup(CmdUpdateUI update)
        {
            // Enabled only for items that can be grouped but are not always groups. Checked
            // reflects the item's current CmdIsGroup.
            bool fValid = false;
            bool fGroup = false;
            Graph.GraphItem item = GetSelection();
            if (item != null)
            {
                fValid = item.CanBeGroup && !item.IsAlwaysGroup;
                fGroup = item.CmdIsGroup;
            }
            update.Enabled = fValid;
            update.Checked = fGroup;
        }

        private void CmdUpdateUICanKeepAspectRatio(CmdUpdateUI update)
        {
            bool fValid = false;
            Graph.GraphItem item = GetSelection();
            if (item != null)
            {
                // Keep aspect ratio is offered for any item that can be resized.
                fValid = item.CanResize;
            }
            update.Enabled = fValid;
        }

        private void CmdUpdateUICanBeClipped(CmdUpdateUI update)
        {
            bool fValid = false;
            Graph.GraphItemImage item = GetSelection() as Graph.GraphItemImage;
            if (item != null)
            {
                // Enabled when the selected image's clipping rectangle is valid; checked when it
                // is also currently clipped.
                fValid = !item.HasInvalidClippingRect();
            }
            update.Enabled = fValid;
            update.Checked = (fValid && item.IsClipped);
        }

        private void CmdUpdateUIHasSelectionSingle(CmdUpdateUI update)
        {
            // Needs one real item: a selection net (several items) or a label disables it.
            bool fValid = false;
            Graph.GraphItem item = GetSelection();
            if (item != null)
            {
                fValid = true;
                if (item is Graph.GraphItemSelectionNet)
                    fValid = false;
                if (item is Graph.GraphItemLabel)
                    fValid = false;
            }
            update.Enabled = fValid;
        }

        // Selected group can resize its children
        private void CmdUpdateUIResizeChildren(CmdUpdateUI update)
        {
            bool fValid = false;
            bool fResizeChild = false;
            Graph.GraphItem item = GetSelection();
            if (item != null)
            {
                // Enabled only for an item flagged as a group, and checked when its children are
                // resized with it.
                fValid = item.CmdIsGroup;
                fResizeChild = item.ResizeChildren;
            }
            update.Enabled = fValid;
            update.Checked = fResizeChild;
        }
        #endregion // Command state handling
        //--------------------------
        #region Commands on Document

        public class CmdDummy : Command
        {}

        /// <summary>
        /// Create a new doc and view
        /// </summary>
        private void CmdFileNew()
        {
            // Every call creates a new document, even if an empty one is already open.
            ObdaRa.Coach.Doc.Document doc = NewDoc();
            NewView(doc);
        }

        /// <summary>
        /// Create a new doc and view from an existing doc template
        /// </summary>
        private void CmdFileNewEx()
        {
            // Only OK creates a document, from the template chosen in the form.
            using(ObdaRa.Coach.Doc.FormNewDoc form = new ObdaRa.Coach.Doc.FormNewDoc())
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    ObdaRa.Coach.Doc.Document doc = NewDocFromTemplate(form.SelectedDocTemplate);
                    NewView(doc);
                }
            }
        }

        /// <summary>
        /// In this version forget range selects
        /// </summary>
        private void SaveBefore()
        {
            // Clears the selection in AppData.ViewAct before saving. CmdAskForSave also deselects
            // in the document's own first view.
            GraphView view = AppData.ViewAct;
            if (view != null)
            {
                view.DeselectAll();
            }
        }

        /// <summary>
        /// After save updates
        /// </summary>
        /// <param name="doc"></param>
        private void SaveAfter(ObdaRa.Coach.Doc.Document doc)
        {
            // Repaints AppData.ViewAct, refreshes the document's window titles and clears the
            // active undo history, so a save cannot be undone.
            AppData.ViewAct.Repaint();

            UpdateViewTitles(doc);
            AppData.UndoManagerAct.Clear();
        }

        /// <summary>
        /// Save the doc
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        private bool SaveDoc(ObdaRa.Coach.Doc.Document doc)
        {
            // If doc.Save fails, the after-save steps are skipped, so titles and undo history stay
            // as they were and false is returned.
            SaveBefore();

            if (!doc.Save())
                return false;

            SaveAfter(doc);
            return true;
        }

        /// <summary>
        /// Save the active doc
        /// </summary>
        private void CmdFileSave()
        {
            // Saves only the active document; other modified documents are left alone.
            ObdaRa.Coach.Doc.Document doc = this.ActiveDocument;
            if (doc != null)
                SaveDoc(doc);
        }

        /// <summary>
        /// Ask for save, and save the doc if necessary
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        private bool CmdAskForSave(ObdaRa.Coach.Doc.Document doc)
        {
            // Returns true to let the close continue: nothing to save, no database open, the user
            // chose No, or the save succeeded. Returns false on Cancel or a failed save.
            if (doc == null)
                return true;
            if (!doc.Modified)
                return true;
            // With no open database no prompt is shown and closing goes ahead.
            if (!AppDatabase.Db.IsOpen())
                return true;

            // The prompt names the document by its title and offers Yes, No and Cancel.
            string msg = ResMgr.GetString("Messages_Doc_SaveModified", doc.Title);
			DialogResult dlgRes = MsgBox.Show(msg, MessageBoxButtons.YesNoCancel);
			switch (dlgRes)
			{
				case DialogResult.No:
					return true;

				case DialogResult.Cancel:
					return false;

				// Yes, or any other answer, saves the document.
				default:
					// When using only one document per time, make sure it has no selection
					// that would be saved to the document :-(
                    GraphView view = FindFirstView(doc) as GraphView;
					if (view != null)
						view.DeselectAll();

					if (!SaveDoc(doc))
						return false;
					break;
			}

			return true;
        }

        /// <summary>
        /// Exit the program
        /// </summary>
        private void CmdFileExit()
        {
            // Closing the main form closes its MDI children, so every document's last view runs
            // its save prompt.
            AppData.MainForm.Close();
        }

        /// <summary>
        /// Save the document as ...
        /// </summary>
        private void CmdFileSaveAs()
        {
            // Runs the same before and after steps as SaveDoc around doc.SaveAs.
            ObdaRa.Coach.Doc.Document doc = this.ActiveDocument;
            if (doc != null)
            {
                SaveBefore();

                doc.SaveAs();

                SaveAfter(doc);
            }
        }

        // Open a document
        private void CmdFileOpen()
        {
            // The explorer dialog can return several nodes. All of them are handled under one busy
            // cursor.
            ObdaRa.Coach.Doc.FormDocExplorer formOpen = ObdaRa.Coach.Doc.FormDocExplorer.CreateOpenDialog();
            if (formOpen.ShowDialog() == DialogResult.OK)
            {
                using (new Utils.BusyClass())
                {
                    foreach (ObdaRa.Coach.Doc.DocNode node in formOpen.GetDocs())
                    {
                        // Ordinary nodes go through OpenDoc. External nodes are read into the data
                        // set prepared by InitDocDS through their node's data source, and no view
                        // is created here.
                        if (node.NodeType != ObdaRa.Coach.Doc.DocNodeType.DocExtern)
                        {
                            OpenDoc(node);
                        }
                        else
                        {
                            // open external document
                            node.GetDS().ReadDocContents(((ObdaRa.Coach.Doc.DocNodeDoc)node).InitDocDS());
                        }
                    }
                }
            }
        }

        private bool CmdFileOpenMRU(CmdId id, object data)
        {
            // The data object becomes the MRU path through ToString. An unknown path is ignored,
            // and true is returned either way.
            string path = data.ToString();
            ObdaRa.Coach.Doc.DocNode node = ObdaRa.Coach.Doc.DocTree.Tree.FindMRUNode(path);
            if (node != null)
            {
                AppData.DocMgr.OpenDoc(node);
            }
            return true;
        }

        // Call SelectDataBase dialog
        private void CmdDBSelect()
        {
            // Only with no open documents: once the user picks a database, it becomes the default
            // connection and provider for SqlQuery. The cached document and category trees and the
            // symbol cache are then cleared, and the symbol toolbars are rebuilt.
            if (!HasOpenDoc())
            {
                if (AppDatabase.Db.OpenPrompt())
                {
                    SqlQuery.DefaultCnx = AppDatabase.Db;
                    SqlQuery.DefaultProvider = AppDatabase.Db;
                    ObdaRa.Coach.Doc.DocTree.Tree.Free();
                    ObdaRa.Coach.Doc.CategoryTree.DbTree.Free();
                    ObdaRa.Coach.Symbols.SymbolManager.Instance.ResetCache();
                    AppData.MainForm.UpdateSymbolToolbars();
                }
            }
        }

        // Can BD be changed
        private void CmdUpdateUIDBSelect(CmdUpdateUI update)
        {
            // Disabled while any document is open, because switching database clears the trees
            // those documents come from.
            update.Enabled = !HasOpenDoc();
        }

        // Close the doc
        private void CmdFileClose()
        {
            // Closes only the active window; the document closes with it only if this was its last
            // view.
            this.ActiveView.Close();
        }

        /// <summary>
        /// A print document for the active view, drawing to the printer target. Null when no view
        /// is active.
        /// </summary>
        private PrintDocument PreparePrintDocument()
        {
            GraphView view = ActiveView;
            if (view == null)
                return null;

            return new ObdaRa.Coach.Doc.CAPrintDocument(view, Drawing.DrawTarget.Printer);
        }

        /// <summary>
        /// Builds the print document under a busy cursor, then shows a maximised preview dialog
        /// owned by the active form. A null print document shows the invalid-printer message
        /// instead.
        /// </summary>
        private void CmdFilePrint()
        {
            PrintDocument printDoc = null;
            using (new Utils.BusyClass())
            {
                printDoc = PreparePrintDocument();
            }

            if (printDoc != null)
            {
                using (PrintPreviewDialog prnPrevDlg = new CAPrintPreviewDialog(printDoc))
                {
                    prnPrevDlg.WindowState = FormWindowState.Maximized;
                    prnPrevDlg.Icon = FormMain.MainForm.Icon;
                    prnPrevDlg.ShowDialog(Form.ActiveForm);
                }
            }
            else
                MsgBox.ShowRes("Messages_Doc_InvalidPrinter");
        }

        /// <summary>
        /// Edits a print document taken from the document's page settings. The settings are copied
        /// back and the view repainted only when the dialog returns OK.
        /// </summary>
        private void CmdFilePageSetup()
        {
            GraphView view = ActiveView;
            if (view == null)
                return;

            // A null print document is reported as an invalid printer, and the dialog is not
            // shown.
            PrintDocument printDoc = view.Doc.PageSettings.GetPrintDoc();
            if (printDoc == null)
            {
                MsgBox.ShowRes("Messages_Doc_InvalidPrinter");
                return;
            }

            PageSetupDialog pageSetup = new PageSetupDialog();
            // Metric units are enabled in the page setup dialog.
            pageSetup.EnableMetric = true;
            pageSetup.Document = printDoc;
            if (pageSetup.ShowDialog() == DialogResult.OK)
            {
                view.Doc.PageSettings.SetDocPageSettingsFromPrintDoc(pageSetup.Document);

                view.Repaint();
            }
        }

        private void CmdFileExportFolder()
        {
            // Folder export and import run entirely inside their modal forms.
            using (ObdaRa.Coach.Doc.FormExportFolder form = new ObdaRa.Coach.Doc.FormExportFolder())
            {
                form.ShowDialog(Form.ActiveForm);
            }
        }

        private void CmdFileImportFolder()
        {
            using (ObdaRa.Coach.Doc.FormImportFolder form = new ObdaRa.Coach.Doc.FormImportFolder())
            {
                form.ShowDialog(Form.ActiveForm);
            }
        }

        /// <summary>
        /// Appends the all-files filter, then selects the filter whose pattern list contains
        /// defaultExt. Descriptions and patterns alternate, so patterns sit at odd indexes and i
        /// counts pairs, giving the 1-based FilterIndex. For "TIFF|*.tif;*.tiff|PNG|*.png" with
        /// "png", index 1 gives i=1 with no match, and index 3 gives i=2 with a match on "*.png",
        /// so FilterIndex is 2.
        /// </summary>
        private void InitExportFileDialog(SaveFileDialog dlg, string filter, string defaultExt)
        {
            dlg.Filter = filter + '|' + ResMgr.GetString("UI_Filter_All");
            dlg.DefaultExt = defaultExt;

            if (string.IsNullOrEmpty(defaultExt) == false)
            {
                bool done = false;
                int i = 0;
                string[] toks = filter.Split('|');
                for (int index = 1; index < toks.Length && !done; index += 2)
                {
                    i++;
                    string[] extarr = toks[index].Split(';');
                    foreach (string ext in extarr)
                    {
                        // Case-insensitive match after stripping leading '*' and '.' from each
                        // pattern.
                        if (string.Compare(ext.TrimStart('*', '.'), defaultExt, true) == 0)
                        {
                            done = true;
                            break;
                        }
                    }
                }
                // With no match, FilterIndex stays at the dialog's default.
                if (done)
                    dlg.FilterIndex = i;
            }
            // The suggested file name is the active document's title made valid as a file name.
            ObdaRa.Coach.Doc.Document doc = this.ActiveDocument;
            if (doc != null)
            {
                string name = ObdaRa.Coach.Doc.NameMgr.MakeValidFileName(doc.Title,string.Empty);
                dlg.FileName = name;
            }
        }

        private void CmdFileExportPDF()
        {
            if (this.ActiveView == null)
                return;

            using (SaveFileDialog dlg = new SaveFileDialog())
            {
              InitExportFileDialog(dlg, ResMgr.GetString("UI_Filter_PDF"), "pdf");
              if (dlg.ShowDialog() == DialogResult.OK)
              {
                  bool embedLinkedFiles = false;

                  // Asked only when the document has external links. A Yes embeds the linked files
                  // as attachments.
                  if (this.ActiveView.Doc.HasExternalLinks)
                  {
                      embedLinkedFiles = (MsgBox.ShowRes("Messages_ExportPDF_EmbedLinkedFiles", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes);
                  }

                    using (new Utils.BusyClass())
                    {
                      // PDF generation runs under a busy cursor, after the file and embedding
                      // choices are made.
                      GeneratePDFDocument(dlg.FileName, this.ActiveView, embedLinkedFiles);
                    }
              }
            }
        }

        /// <summary>
        /// Tiles the canvas into cells the size of the printable page and renders each non-empty
        /// cell to an image. Each image goes onto its own PDF page inside the margin bounds,
        /// optionally with a paperclip attachment beside each external link. Blank cells produce no
        /// page.
        /// </summary>
        public void GeneratePDFDocument(string fileName, GraphView view, bool embedLinkedFiles)
        {
            if (view == null)
                return;

            ObdaRa.Coach.Doc.Document doc = view.Doc;

            // The canvas size is converted from device to world units so it can be divided by the
            // page size.
            Size sizeClient = Drawing.DrawMetrics.FromView(view).Device2World(view.Canvas.Size);
            Size sizePage = PrintablePageSize(view);
            Rectangle imageRect = this.PDFMarginBounds(view);
            PointF offsetImage = new PointF(192f, 192f);

            // The page counts are ceiling divisions. For a 1300×900 canvas with 605×931 pages,
            // wCount is 3 (1300/605 = 2, remainder 90) and hCount is 1 (900/931 = 0, remainder
            // 900), so three cells are tested.
            int wCount = sizeClient.Width / sizePage.Width;
            if ((sizeClient.Width % sizePage.Width) != 0) wCount++;
            int hCount = sizeClient.Height / sizePage.Height;
            if ((sizeClient.Height % sizePage.Height) != 0) hCount++;

            using (C1.C1Pdf.C1PdfDocument pdf = new C1.C1Pdf.C1PdfDocument())
            {
                pdf.Clear();

                // Orientation and paper size in points come from the document's page settings.
                bool landscape = doc.PageSettings.Landscape;
                pdf.Landscape = landscape;
                pdf.PageSize = new SizeF(doc.PageSettings.GetPaperSize(GraphicsUnit.Point, landscape));

                // The Creator field gets the product name and version; see GetCreatorString.
                string creatorApp = GetCreatorString();
                pdf.DocumentInfo.Creator = creatorApp;

                // Page images stay alive until pdf.Save has written the file and are disposed only
                // after that.
                List<Image> bitmaps = new List<Image>(hCount * wCount);
                // firstPage stays false until a page has been filled. The first non-empty cell
                // uses the page the PDF already has, and every later non-empty cell starts a new
                // one.
                bool firstPage = false;

                for (int spanY = 0; spanY < hCount; spanY++)
                {
                    for (int spanX = 0; spanX < wCount; spanX++)
                    {
                        // The cell in world units: spanX 2 and spanY 0 with 605×931 pages covers x
                        // 1210 to 1815 and y 0 to 931.
                        Rectangle clipRect = new Rectangle(spanX * sizePage.Width, spanY * sizePage.Height,
                                                            sizePage.Width, sizePage.Height);

                        // Fetch data to be put on this page
                        List<Graph.GraphItem> items = view.GetPixelDataOnPage(clipRect);

                        // If there is no data, the page remains blank
                        if (items.Count > 0)
                        {
                            if (firstPage)
                                pdf.NewPage();

                            // Only the items returned for this cell are drawn into its image.
                            Image bitmap = view.CreatePrintImage(clipRect, items, offsetImage, Drawing.DrawTarget.Export);
                            {
                                bitmaps.Add(bitmap);

                                // Each cell image is scaled into the page's margin rectangle,
                                // aligned top-left.
                                pdf.DrawImage(bitmap, imageRect, ContentAlignment.TopLeft, C1.C1Pdf.ImageSizeModeEnum.Scale);

                                if (embedLinkedFiles)
                                {
                                    // Only GraphItemLinkExt items in this cell get attachments.
                                    // Each is placed at the link's bottom-right corner, measured
                                    // from the cell's origin, converted to points and offset into
                                    // the margin rectangle.
                                    foreach (Graph.GraphItemLinkExt link in items.FindAll(delegate(Graph.GraphItem g) { return g is Graph.GraphItemLinkExt; }))
                                    {
                                        PointF pos = imageRect.Location;
                                        pos.X += (float)Drawing.DrawMetrics.ConvertUnitFromInch(((link.BoundingRectF.Right - clipRect.Left)) / 97.00, GraphicsUnit.Point) + 1;
                                        pos.Y += (float)Drawing.DrawMetrics.ConvertUnitFromInch(((link.BoundingRectF.Bottom - clipRect.Top)  / 97.00), GraphicsUnit.Point) - 8;
                                        // The attachment is the file at link.URL, shown as an 8×10
                                        // paperclip icon.
                                        pdf.AddAttachment(link.URL, new RectangleF(pos.X, pos.Y, 8, 10), C1.C1Pdf.AttachmentIconEnum.Paperclip, Color.FromArgb(0x99, 0x00, 0x33));
                                    }
                                }
                            }
                            firstPage = true;
                        }
                    }
                }

                pdf.Save(fileName);

                foreach (Image bitmap in bitmaps)
                    bitmap.Dispose();

                if (fileName.Length > 0)
                {
                    // Offers to open the saved file with its associated program.
                    if (MsgBox.ShowRes("Messages_ExportPDF_Show", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        if (Utils.Helpers.IsMono)
                            Utils.Helpers.XdgOpen(fileName);
                        else
                            System.Diagnostics.Process.Start(fileName);
                    }
                }
            }
        }

        private string GetCreatorString()
        {
            // Product name plus the executable's product version and, in parentheses, its company
            // name, taken from the file's version info.
            string creatorApp = Application.ProductName;
            System.Diagnostics.FileVersionInfo fileInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(Application.ExecutablePath);
            if (fileInfo != null)
            {
                creatorApp += "  " + fileInfo.ProductVersion;
                creatorApp += "    (" + fileInfo.CompanyName + ")";
            }
            return creatorApp;
        }

        private void CmdFileExportHTML()
        {
            GraphView view = this.ActiveView;
            if (view  == null)
                return;

            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                // Two filters, plain and packed HTML, with "htm" preselecting the plain one.
                string filter = ResMgr.GetString("UI_Filter_HTML") + '|' + ResMgr.GetString("UI_Filter_PackedHTML");
                InitExportFileDialog(dlg, filter, "htm");  
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    using (new Utils.BusyClass())
                    {
                        GenerateHTMLDocument(dlg.FileName);
                    }

                    // The open prompt appears only for names ending exactly in "htm", so ".html"
                    // names and other extensions are not offered it.
                    if (dlg.FileName.Length > 0 && dlg.FileName.EndsWith("htm"))
                    {
                        if (MsgBox.ShowRes("Messages_ExportHtml_Show", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            if (Utils.Helpers.IsMono)
                                Utils.Helpers.XdgOpen(dlg.FileName);
                            else
                                System.Diagnostics.Process.Start(dlg.FileName);
                        }
                    }
                }
            }
        }

        private void GenerateHTMLDocument(string fileName)
        {
            ObdaRa.Coach.Doc.Document doc = this.ActiveDocument;
            if (doc == null)
            {
                return;
            }

            // Renders the active document to HTML and exports it to the file, disposing the
            // renderer afterwards. Without an active document nothing is written.
            using (Rendering.RenderDocument renderDoc = new Rendering.RenderDocument(doc))
            {
                renderDoc.Render(Rendering.RenderTarget.HTML);
                renderDoc.Export(fileName);
            }
        }

        private void CmdFileExportImages()
        {
            GraphView view = this.ActiveView;
            if (view == null)
                return;

            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(ResMgr.GetString("UI_Filter_TIFF"));
                sb.Append('|').Append(ResMgr.GetString("UI_Filter_PNG"));
                sb.Append('|').Append(ResMgr.GetString("UI_Filter_JPEG"));
                sb.Append('|').Append(ResMgr.GetString("UI_Filter_GIF"));
                sb.Append('|').Append(ResMgr.GetString("UI_Filter_BMP"));

                // The last used extension, or "tif" when none is stored, preselects its filter.
                // The filters are listed in the order TIFF, PNG, JPEG, GIF, BMP.
                string exportType = Options.CoachOpt.MRU.ExportImageFormat;
                if (string.IsNullOrEmpty(exportType))
                    exportType = "tif";

                InitExportFileDialog(dlg, sb.ToString(), exportType);
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    string fileName = dlg.FileName;

                    // The extension of the chosen name is remembered for the next export.
                    exportType = Path.GetExtension(fileName).TrimStart('.');
                    Options.CoachOpt.MRU.ExportImageFormat = exportType;

                    int count;
                    int fileCountCreated;
                    using (new Utils.BusyClass())
                    {
                        count = GenerateDocumentImages(fileName, out fileCountCreated);
                    }

                    // No file means nothing was rendered. One file reports its name, plus the part
                    // count if several items went into it. Several files report their count and
                    // folder.
                    if (fileCountCreated == 0)
                    {
                        MsgBox.ShowRes("Messages_Export_NoImages", MessageBoxIcon.Exclamation);
                    }
                    else if (fileCountCreated == 1)
                    {
                        if (count > 1)
                            MsgBox.Show(string.Format(ResMgr.GetString("Messages_Export_ImageMultiParts"), count, fileName), MessageBoxIcon.Asterisk);
                        else
                            MsgBox.Show(string.Format(ResMgr.GetString("Messages_Export_Image"), fileName), MessageBoxIcon.Asterisk);
                    }
                    else if (fileCountCreated > 1)
                    {
                        string folder = Path.GetDirectoryName(fileName);
                        MsgBox.Show(string.Format(ResMgr.GetString("Messages_Export_MultipleImages"), fileCountCreated, folder), MessageBoxIcon.Asterisk);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the number of rendered items and, through fileCount, the number of files
        /// written. Both are 0 when no document is active.
        /// </summary>
        private int GenerateDocumentImages(string fileName, out int fileCount)
        {
            fileCount = 0;   // Files created

            ObdaRa.Coach.Doc.Document doc = this.ActiveDocument;
            if (doc == null)
            {
                return 0;
            }

            using (Rendering.RenderDocument renderDoc = new Rendering.RenderDocument(doc))
            {
                renderDoc.RenderTextWithGraphics = true;
                // An ExportImageDpi of 0 keeps the renderer's default resolution.
                int dpi = Options.CoachOpt.Settings.ExportImageDpi;
                if (dpi != 0)
                    renderDoc.ImageDPI = new SizeF(dpi, dpi);

                Rendering.RenderTarget renderTarget = Rendering.RenderTarget.Image;
                string ext = Path.GetExtension(fileName).ToLower().TrimStart('.');
                // BMP, JPEG and GIF use the render target without alpha. TIFF, PNG and any other
                // extension keep alpha.
                if (ext == "bmp" || ext == "jpeg" || ext == "jpg" || ext == "gif")
                {
                    renderTarget = Rendering.RenderTarget.ImageWithoutAlpha;
                }
                renderDoc.Render(renderTarget);
                renderDoc.Export(fileName);

                fileCount = renderDoc.CreatedFiles;
                return renderDoc.RenderedItems;
            }
        }

        private void CmdFileExportVideo()
        {
            ObdaRa.Coach.Doc.Document doc = this.ActiveDocument;
            if (doc == null)
            {
                return;
            }

            // Video and animation export run inside their own dialogs, built from the active
            // document.
            using (Animation.CreateVideo dlg = new Animation.CreateVideo(doc))
            {
                dlg.ShowDialog(Form.ActiveForm);
            }
        }

        private void CmdFileExportAnimation()
        {
            ObdaRa.Coach.Doc.Document doc = this.ActiveDocument;
            if (doc == null)
            {
                return;
            }

            using (Animation.CreateAnimation dlg = new Animation.CreateAnimation(doc))
            {
                dlg.ShowDialog(Form.ActiveForm);
            }
        }


        #endregion  // Commands on Document

        #region Commands on Window

        // Cascade arrange
        private void CmdWindowCascading()
        {
            // Arranges the main form's MDI children, then calls LayoutMdi with the same layout on
            // each registered view.
            FormMain.MainForm.LayoutMdi(System.Windows.Forms.MdiLayout.Cascade);
            foreach (DocView view in m_views)
                view.LayoutMdi(System.Windows.Forms.MdiLayout.Cascade);
        }

        // TileHorizontal arrange
        private void CmdWindowTileHorizontal()
        {
            FormMain.MainForm.LayoutMdi(System.Windows.Forms.MdiLayout.TileHorizontal);
            foreach (DocView view in m_views)
                view.LayoutMdi(System.Windows.Forms.MdiLayout.TileHorizontal);
        }

        // TileVertical arrange
        private void CmdWindowTileVertical()
        {
            FormMain.MainForm.LayoutMdi(System.Windows.Forms.MdiLayout.TileVertical);
            foreach (DocView view in m_views)
                view.LayoutMdi(System.Windows.Forms.MdiLayout.TileVertical);
        }

        // Create a new view
        private void CmdWindowNew()
        {
            // Opens another window on the active document. NewView throws when the active document
            // is null.
            NewView(this.ActiveDocument);
        }

        // Close view
        private void CmdWindowClose()
        {
            GraphView viewAct = this.ActiveView;
            if (viewAct != null)
                CloseView(viewAct);
        }

        // Close all
        private void CmdWindowCloseAll()
        {
            // Closes every MDI child of the main form, not only the views registered here. A view
            // that cancels in Closing stays open and the loop goes on.
            Form[] list = FormMain.MainForm.MdiChildren;
            for (int i = 0; i < list.Length; i++)
                list[i].Close();
        }

        private void ViewHasSelectedItemsOriginal(CmdUpdateUI update)
        {
            GraphView viewAct = this.ActiveView;
            if (viewAct != null)
            {
                update.Enabled = viewAct.GetCountSelect > 0;
            }
            else
            {
                update.Enabled = false;
            }
        }

        #endregion // Commands on Window

        #region Command Edit
        // Edit category tree
        private void CmdEditCategoryTree()
        {
            using (ObdaRa.Coach.Doc.FormCategoryTree form = new ObdaRa.Coach.Doc.FormCategoryTree())
            {
                form.ShowDialog(Form.ActiveForm);
            }
        }

        private void CmdFileConfigSport()
        {
            using (FormConfigSport form = new FormConfigSport(false))
            {
                form.ShowDialog();
            }
        }

        /// <summary>
        /// Window titles are refreshed only when ShowProperties returns true.
        /// </summary>
        private void CmdEditDocProp()
        {
            ObdaRa.Coach.Doc.Document doc = this.ActiveDocument;
            if (doc != null && doc.ShowProperties())
            {
                UpdateViewTitles(doc);
            }
        }

        /// <summary>
        /// With nothing selected, the main form's background menu is shown. With one item, its menu
        /// is shown only when opened by keyboard or when the point, in world units, hits the item.
        /// With several items, the selection's own menu is shown directly.
        /// </summary>
        public static void ShowContextMenu(GraphView view, Point point, bool byKey)
        {
            if (view == null)
                return;

            int countSelected = view.GetCountSelect;
            Graph.GraphItem selection = view.GetSelection;
            if (countSelected == 0)
            {
                // AutoScrollPosition is negative, so Offset subtracts the scroll distance.
                // Scrolled 100 right, pos.X is -100 and a point at x 250 becomes 150, which undoes
                // the shift that CmdEditShowContextMenu adds.
                Point pos = view.AutoScrollPosition; 
                point.Offset(pos.X, pos.Y);
                FormMain.MainForm.ShowContextMenu(view, point);
            }
            else if (countSelected == 1)
            {
                // A HitTest result of 1 in HitForSelect mode counts as clicking the item.
                if (byKey || selection.HitTest(view, Drawing.DrawMetrics.FromView(view).Device2World(point), Graph.HitMode.HitForSelect) == 1)
                    selection.ShowContextMenu(view, point, byKey);
            }
            else if (countSelected > 1)
            {
                selection.ShowContextMenu(view, point, byKey);
            }
        }

        private Graph.GraphItem GetSelection()
        {
            // The primary selection of the active view, or null when no view is active or nothing
            // is selected.
            GraphView view = this.ActiveView;
            Graph.GraphItem item = null;
            if (view != null)
            {
                item = view.GetSelection;
            }
            return item;
        }

        /// <summary>
        /// Inserts a handle where the context menu was opened, using that stored position converted
        /// to world units. An undo state is saved first.
        /// </summary>
        private void CmdEditLineAddPoint()
        {
            Graph.GraphItemLine itemLine = GetSelection() as Graph.GraphItemLine;
            if (itemLine != null)
            {
                Line.Line line = itemLine.GraphLine;
                Point click = Drawing.DrawMetrics.FromActiveView.Device2World(itemLine.LastContextMenuPos);

                // Only a HitTest result of 0 inserts. Positive results name existing points, as
                // the delete command reads them.
                if (line.HitTest(click) == 0)
                {
                    AppData.UndoManagerAct.AddState();
                    line.InsertHandle(click);
                    AppData.DocMgr.ActiveView.Repaint();
                }
            }
        }

        private void CmdEditLineDeletePoint()
        {
            Graph.GraphItemLine itemLine = GetSelection() as Graph.GraphItemLine;
            if (itemLine != null)
            {
                Line.Line line = itemLine.GraphLine;
                Point click = Drawing.DrawMetrics.FromActiveView.Device2World(itemLine.LastContextMenuPos);

                // Positive hit values are 1-based point indexes, so hit 1 removes Coord point 0.
                // Lines with fewer than 3 points are left alone.
                int hit = line.HitTest(click);
                // No delete first point
                if (hit > 0 && line.Coord.Count >= 3)
                {
                    AppData.UndoManagerAct.AddState();
                    line.RemovePoint(hit - 1);
                    itemLine.Modified = true;
                    if (line.Coord.Count < 2)
                        itemLine.Parent.RemoveObject(itemLine);
                    AppData.DocMgr.ActiveView.Repaint();
                }
            }
        }

        // Merge all selected lines into one
        private void CmdEditLineMergeLine()
        {
            // Requires a line among the selected items (several selected items stand in a
            // selection net). Every selected line is then appended as a child line of a new Line
            // and removed from its parent, and one new item holding the result is added to the
            // root, selected in place of the merged lines, and its area repainted. An undo state is
            // stored first, as for the other edits.
            GraphView view = AppData.ViewAct;
            if (view != null)
            {
                if (view.GetSelectedItems.Exists(item => item is Graph.GraphItemLine))
                {
                    AppData.UndoManagerAct.AddState();
                    Line.Line lineResult = new Line.Line();
                    foreach (Graph.GraphItem item in view.GetSelectedItems)
                    {
                        Graph.GraphItemLine lineItem = item as Graph.GraphItemLine;
                        if (lineItem != null)
                        {
                            lineResult.AddChildLine(lineItem.GraphLine);
                            lineItem.Parent.RemoveObject(lineItem);
                        }
                    }

                    Graph.GraphItemLine newLineItem = new Graph.GraphItemLine();
                    newLineItem.GraphLine = lineResult;
                    view.Doc.RootItem.AddObject(newLineItem);
                    view.Select(newLineItem, false);
                    Rectangle rectRepaint = Drawing.DrawMetrics.FromView(view).World2Device(newLineItem.BoundingRect);
                    view.Repaint(rectRepaint);
                }
            }
        }

        // Toggle the curve status of a line
        private void CmdEditLineToggleCurve()
        {
            // Only straight and curve lines toggle; other line types are left unchanged and no
            // undo state is saved.
            Graph.GraphItemLine itemLine = GetSelection() as Graph.GraphItemLine;
            if (itemLine != null)
            {
                Line.Line line = itemLine.GraphLine;
                Line.LineType type = line.Type;
                if (type.Type == Line.LnType.Straight || type.Type == Line.LnType.Curve)
                {
                    AppData.UndoManagerAct.AddState();
                    if (type.Type == Line.LnType.Straight)
                    {
                        type.Type = Line.LnType.Curve;
                        // A straight two-point line gets a middle point when it becomes a curve:
                        // points (0,0) and (100,40) get (50,20) inserted at index 1.
                        if (line.Coord.Count == 2)
                        {
                            Rectangle bound = line.GetBoundingRect();
                            Point center = new Point(bound.Left + bound.Width / 2, bound.Top + bound.Height / 2);
                            line.Coord.InsertPoint(1, center);
                        }
                    }
                    else
                    {
                        type.Type = Line.LnType.Straight;
                    }
                    // The edited type is written back through line.Type, and the item is marked
                    // modified.
                    line.Type = type;
                    itemLine.Modified = true;
                    AppData.DocMgr.ActiveView.Repaint();
                }
            }
        }

        // Toggle the curve status of a line
        private void CmdUpdateUIEditLineToggleCurve(CmdUpdateUI update)
        {
            bool fValid = false;
            bool fChecked = false;
            Graph.GraphItemLine itemLine = GetSelection() as Graph.GraphItemLine;
            if (itemLine != null)
            {
                fValid = true;
                // Checked when the selected line's type is Curve; any line selection enables the
                // toggle.
                fChecked = (itemLine.GraphLine.Type.Type == Line.LnType.Curve);
            }
            update.Enabled = (fValid);
            update.Checked = (fChecked);
        }
        #endregion  // Command Edit

        #region Rotate / Flip Command
        /// <summary>
        /// Undoable rotation by deltaAngle, applied to the selected item or to each child of a
        /// selection net. A zero angle does nothing and returns false.
        /// </summary>
        public class CmdEditRotateItemCommand : UndoableCommand
        {
            protected int deltaAngle;

            protected CmdEditRotateItemCommand()
            {}

            public CmdEditRotateItemCommand(int deltaAngle)
            {
                this.deltaAngle = deltaAngle;
            }

            protected override bool Execute()
            {
                bool result = false;
                if (this.IsValidAngle())
                {
                    Graph.GraphItem item = AppData.SelectedItem;
                    if (item != null)
                    {
                        // forceAngle is true unless Shift is held while the command runs.
                        bool forceAngle = (!IsShiftKeyPressed());
                        foreach (Graph.GraphItem r in GetRotatateItems(item))
                        {
                            r.RotateBy(deltaAngle, forceAngle);
                        }
                        AppData.ViewAct.Repaint();
                        result = true;
                    }
                }
                return result;
            }

            /// <summary>
            /// A selection net stands for its children, so each child is rotated; any other item is
            /// rotated alone.
            /// </summary>
            private IEnumerable<Graph.GraphItem> GetRotatateItems(Graph.GraphItem item)
            {
                List<Graph.GraphItem> rotateItems = new List<Graph.GraphItem>();
                Graph.GraphItemSelectionNet selectionItem = item as Graph.GraphItemSelectionNet;
                if (selectionItem != null)
                {
                    rotateItems.AddRange(selectionItem.Children);
                }
                else
                {
                    rotateItems.Add(item);
                }
                return rotateItems;
            }

            private static bool IsShiftKeyPressed()
            {
                return ((Control.ModifierKeys & Keys.Shift) != 0);
            }

            private bool IsValidAngle()
            {
                return deltaAngle != 0;
            }
        }

        /// <summary>
        /// Step shared by both rotate commands: left passes +45 and right passes -45 to RotateBy.
        /// </summary>
        private const int ROTATE_ANGLE = 45;
        public class CmdEditRotateItemRight : CmdEditRotateItemCommand
        {
            public CmdEditRotateItemRight()
                : base(-ROTATE_ANGLE)
            { }
        }

        public class CmdEditRotateItemLeft : CmdEditRotateItemCommand
        {
            public CmdEditRotateItemLeft()
                : base((ROTATE_ANGLE))
            { }
        }

        /// <summary>
        /// Undoable flip in one direction, applied to the selected item or to each child of a
        /// selection net. keepAspectRatio is true unless Shift is held.
        /// </summary>
        public class CmdEditFlipItemCommand : UndoableCommand
        {
            private Graph.FlipStates flip;

            public CmdEditFlipItemCommand(Graph.FlipStates flip)
            {
                this.flip = flip;
            }

            protected override bool Execute()
            {
                bool result = false;
                Graph.GraphItem item = AppData.SelectedItem;
                if (item != null)
                {
                    bool keepAspectRatio = (!IsShiftKeyPressed());
                    foreach (Graph.GraphItem r in GetFlipItems(item))
                    {
                        r.Flip(this.flip, keepAspectRatio);
                    }
                    AppData.ViewAct.Repaint();
                    result = true;
                }
                return result;
            }

            private IEnumerable<Graph.GraphItem> GetFlipItems(Graph.GraphItem item)
            {
                List<Graph.GraphItem> rotateItems = new List<Graph.GraphItem>();
                Graph.GraphItemSelectionNet selectionItem = item as Graph.GraphItemSelectionNet;
                if (selectionItem != null)
                {
                    rotateItems.AddRange(selectionItem.Children);
                }
                else
                {
                    rotateItems.Add(item);
                }
                return rotateItems;
            }

            private static bool IsShiftKeyPressed()
            {
                return ((Control.ModifierKeys & Keys.Shift) != 0);
            }
        }

        public class CmdEditFlipItemVert : CmdEditFlipItemCommand
        {
            public CmdEditFlipItemVert()
                : base(Graph.FlipStates.Vert)
            { }
        }

        public class CmdEditFlipItemHorz : CmdEditFlipItemCommand
        {
            public CmdEditFlipItemHorz()
                : base(Graph.FlipStates.Horz)
            { }
        }

        #endregion // Rotate/Flip Command

        #region Move Command
        // Move item commands
        public class CmdEditMoveItemCommand : Command
        {
            /// <summary>
            /// Step passed to MoveBy. Size.Empty (0,0) makes Execute return false without moving
            /// anything.
            /// </summary>
            protected Size deltaMove = Size.Empty;

            protected CmdEditMoveItemCommand()
            {}
            public CmdEditMoveItemCommand(Size delta)
            {
                this.deltaMove = delta;
            }

            protected override bool Execute()
            {
                if (deltaMove == Size.Empty)
                    return false;

                bool fDone = false;

                // Get Active View
                GraphView view = AppData.ViewAct;
                Graph.GraphItem item = null;
                if (view != null)
                {
                    // Get selected item
                    item = view.GetSelection;
                    if (item != null)
                    {
                        // Copy of the step, scaled by fastMoveFactor when Shift is held, so Down
                        // (0,1) becomes (0,10).
                        Size deltaPush = new Size(deltaMove.Width, deltaMove.Height);
                        deltaPush = MultiplyDeltaIfShift(deltaPush);
                        // MoveBy runs between the tool manager's BeginMove and EndMove; keep the
                        // pair balanced around it.
                        ObdaRa.Coach.Drawing.DrawToolManager.BeginMove();
                        item.MoveBy(view, deltaPush);
                        ObdaRa.Coach.Drawing.DrawToolManager.EndMove();
                        view.Repaint();
                        fDone = true;
                    }
                }
                return fDone;
            }

            private Size MultiplyDeltaIfShift(Size delta)
            {
                if (IsShiftPressed())
                {
                    delta.Width *= fastMoveFactor;
                    delta.Height *= fastMoveFactor;
                }
                return delta;
            }

            private bool IsShiftPressed()
            {
                return ((Control.ModifierKeys & Keys.Shift) != 0);
            }
        }

        // Move up command
        public class CmdEditMoveItemUp : CmdEditMoveItemCommand
        {
            /// <summary>
            /// A negative Height moves up, since screen y grows downward.
            /// </summary>
            public CmdEditMoveItemUp()
                : base(new Size(0, -1))
            { }
        }

        // Move down command
        public class CmdEditMoveItemDown : CmdEditMoveItemCommand
        {
            public CmdEditMoveItemDown()
                : base(new Size(0, 1))
            { }
        }

        // Move left command
        public class CmdEditMoveItemLeft : CmdEditMoveItemCommand
        {
            public CmdEditMoveItemLeft()
                : base(new Size(-1, 0))
            { }
        }

        // Move right command
        public class CmdEditMoveItemRight : CmdEditMoveItemCommand
        {
            public CmdEditMoveItemRight()
                : base(new Size(1, 0))
            { }
        }
        #endregion // Move Command

        #region Select Commands
        // Select All command
        public class CmdSelectAll : Command
        {
            protected override bool Execute()
            {
                GraphView view = AppData.ViewAct;
                if (view != null)
                {
                    // Switches to the select tool, clears the selection, then selects everything.
                    ObdaRa.Coach.Drawing.DrawToolManager.Tool = ObdaRa.Coach.Drawing.DrawToolManager.FindTool(CmdId.IDTool_Select);
                    view.Select(null, false);
                    view.SelectAll();
                    return true;
                }
                return false;
            }
        }

        // Select none command
        public class CmdSelectNone : Command
        {
            protected override bool Execute()
            {
                GraphView view = AppData.ViewAct;
                if (view != null)
                {
                    // Always returns true, even without an active view.
                    view.Select(null, false);
                }
                return true;
            }
        }

        // Select Next command
        public class CmdSelectNext : Command
        {
            protected override bool Execute()
            {
                GraphView view = AppData.ViewAct;
                if (view != null)
                {
                    // GetNextItem walks forward from the current selection with true and backward
                    // with false. The result, possibly null, replaces the selection.
                    Graph.GraphItem itemSel = view.GetNextItem(view.GetSelection, true);
                    view.Select(itemSel, false);
                }
                return true;
            }
        }

        // Select Prev command
        public class CmdSelectPrev : Command
        {
            protected override bool Execute()
            {
                GraphView view = AppData.ViewAct;
                if (view != null)
                {
                    Graph.GraphItem itemSel = view.GetNextItem(view.GetSelection, false);
                    view.Select(itemSel, false);
                }
                return true;
            }
        }
        #endregion // Select Commands

        #region Zoom Command

        // Zoom in command
        private void CmdZoomIn()
        {
            // The zoom commands act on the combo box rather than on the view directly;
            // m_comboBoxViewZoom must already be set.
            m_comboBoxViewZoom.ZoomIn();
        }

        // Zoom out command
        private void CmdZoomOut()
        {
            m_comboBoxViewZoom.ZoomOut();
        }

        // Zoom reset command
        private void CmdZoomReset()
        {
            // Reset sets the combo box value to 100.
            m_comboBoxViewZoom.Zoom = 100;
        }

        #endregion // Zoom Command

        #region Options

        public class CmdOptionsForm : Command
        {
            protected override bool Execute()
            {
                // Paints the main form's pending invalid areas before the modal options dialog
                // opens.
                AppData.MainForm.Update();
                using (Options.FormOptions form = new Options.FormOptions())
                {
                    form.ShowDialog(Form.ActiveForm);
                }
                return true;
            }
        }
        #endregion // Options

        #region ComboBoxZoom
        private void OnComboBoxViewZoomIndexChanged(object sender, EventArgs e)
        {
            // Skips the programmatic change made by RefreshComboBoxZoom.
            if (!m_lockZoomChange)
                UpdateZoom();
        }

        private void OnComboBoxViewZoomEnter(object sender, EventArgs e)
        {
            m_zoomActiveView = this.ActiveView;
        }

        private void OnComboBoxViewZoomLeave(object sender, EventArgs e)
        {
            // If another view became active while the combo box had focus, the typed value is
            // discarded instead of being applied to the wrong view.
            if (this.ActiveView != m_zoomActiveView)
            {
                m_zoomActiveView = null;
                return;
            }
            m_zoomActiveView = null;
            if (!m_lockZoomChange)
                UpdateZoom();
        }

        private void OnComboBoxViewZoomKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && !m_lockZoomChange)
                UpdateZoom();
        }

        /// <summary>
        /// Stores the chosen zoom in the MRU options, then applies ZoomValue to the active view if
        /// it differs. Afterwards it keeps either the selection or the previous centre of the
        /// window in view.
        /// </summary>
        private void UpdateZoom()
        {
            CoachOpt.MRU.Zoom = m_comboBoxViewZoom.Zoom;

            GraphView view = this.ActiveView;
            if (view == null)
                return;

            float zoom = m_comboBoxViewZoom.ZoomValue;

            if(view.Canvas.Zoom == zoom)
                return;

            // Scroll after
            Rectangle rectClient = view.ClientRectangle;
            Point actScrollPos = view.AutoScrollPosition;  // is negative

            // Centre of the visible area in canvas device coordinates: an 800×600 client scrolled
            // to (-200,-100) gives (400+200, 300+100) = (600, 400).
            Point centerDevicePos = new Point((rectClient.Width / 2) - actScrollPos.X,
                                              (rectClient.Height / 2) - actScrollPos.Y);

            // Convert to world
            Point centerWorldPos = Drawing.DrawMetrics.FromView(view).Device2World(centerDevicePos);

            // Apply zoom level
            view.Canvas.Zoom = zoom;

            // Force scroll update
            if (view.HasSelection)
            {
                // Force visible the center of the selection
                view.ScrollSelectionIntoView();
            }
            else
            {
                // Force visible the center of the current display
                Point newCenterDevicePos = Drawing.DrawMetrics.FromView(view).World2Device(centerWorldPos);
                // The shift between where that world point now lands and where the centre was, so
                // scrolling by it brings the same spot back to the middle. Doubling the zoom from
                // 1 maps (600,400) to (1200,800), a shift of (600,400).
                int xScroll = newCenterDevicePos.X - centerDevicePos.X;
                int yScroll = newCenterDevicePos.Y - centerDevicePos.Y;
                // Layout is suspended around the scroll change and resumed right after it.
                view.Canvas.SuspendLayout();
                actScrollPos = view.AutoScrollPosition;  // is negative
                // AutoScrollPosition reads negative but is set as positive, so the new position is
                // the old distance plus the shift: old (-200,-100) with shift (600,400) sets
                // (800,500).
                view.AutoScrollPosition = new Point(xScroll - actScrollPos.X, yScroll - actScrollPos.Y);
                view.Canvas.ResumeLayout();
            }

            view.Repaint();
        }

        // Update ComboBoxZoom after view change
        private void RefreshComboBoxZoom()
        {
            GraphView view = AppData.ViewAct;
            if (view != null)
            {
                // The lock brackets the write, so the SelectedIndexChanged it raises does not call
                // UpdateZoom.
                m_lockZoomChange = true;
                m_comboBoxViewZoom.ZoomValue = view.Canvas.Zoom;
                m_lockZoomChange = false;
            }
        }
        #endregion // ComboBoxZoom

        #region New Command
        // Layer Operation
        // MoveUp
        public class CmdEditMoveUp : UndoableCommand
        {
            protected override bool Execute()
            {
                // The result of MoveUp becomes the command result; MoveDown, MoveTop and
                // MoveBottom below follow the same pattern.
                Graph.GraphItem itemSel = AppData.ViewAct.GetSelection;
                if (itemSel != null)
                {
                    return itemSel.MoveUp();
                }
                return false;
            }
        }

        // MoveDown
        public class CmdEditMoveDown : UndoableCommand
        {
            protected override bool Execute()
            {
                Graph.GraphItem itemSel = AppData.ViewAct.GetSelection;
                if (itemSel != null)
                {
                    return itemSel.MoveDown();
                }
                return false;
            }
        }

        // MoveTop
        public class CmdEditLayerTop : UndoableCommand
        {
            protected override bool Execute()
            {
                Graph.GraphItem itemSel = AppData.ViewAct.GetSelection;
                if (itemSel != null)
                {
                    return itemSel.MoveTop();
                }
                return false;
            }
        }

        // MoveBottom
        public class CmdEditLayerBottom : UndoableCommand
        {
            protected override bool Execute()
            {
                Graph.GraphItem itemSel = AppData.ViewAct.GetSelection;
                if (itemSel != null)
                {
                    return itemSel.MoveBottom();
                }
                return false;
            }
        }

        // Keep Aspect Ratio
        public class CmdEditKeepAspectRatio : UndoableCommand
        {
            protected override bool Execute()
            {
                Graph.GraphItem itemSel = AppData.ViewAct.GetSelection;
                if (itemSel != null)
                {
                    // Toggles KeepAspectRatio and records width/height of the current bounding
                    // box, so 200×50 gives 4.0.
                    bool b = !itemSel.KeepAspectRatio;
                    itemSel.KeepAspectRatio = b;

                    Rectangle r = itemSel.BoundingRect;
                    itemSel.AspectRatio = (float)r.Width / (float)r.Height;

                    return true;
                }
                return false;
            }
        }

        // Is Clipped
        public class CmdEditIsClipped : UndoableCommand
        {
            protected override bool Execute()
            {
                Graph.GraphItemImage itemImage = AppData.ViewAct.GetSelection as Graph.GraphItemImage;
                if (itemImage != null)
                {
                    // Both the old and the new update rectangles are repainted, because clipping
                    // changes the image's bounds.
                    Rectangle r = itemImage.GetUpdateRect();
                    if (itemImage.IsClipped)
                        itemImage.ResetOriginImage();
                    else
                        itemImage.SetClippedImage();
                    AppData.ViewAct.Repaint(r);
                    AppData.ViewAct.Repaint(itemImage.GetUpdateRect());
                }
                return false;
            }
        }

        // Is Group
        public class CmdEditIsGroup : UndoableCommand
        {
            protected override bool Execute()
            {
                Graph.GraphItem itemSel = AppData.ViewAct.GetSelection;
                // Flips the group flag only for items that can be groups; others return false.
                if (itemSel != null && itemSel.CanBeGroup)
                {
                    bool b = !itemSel.CmdIsGroup;
                    itemSel.CmdIsGroup = b;
                    return true;
                }
                return false;
            }
        }

        public class CmdEditResizeChildren : UndoableCommand
        {
            protected override bool Execute()
            {
                Graph.GraphItem itemSel = AppData.ViewAct.GetSelection;
                // Toggles child resizing only on items flagged as groups.
                if (itemSel != null && itemSel.CmdIsGroup)
                {
                    itemSel.ResizeChildren = !itemSel.ResizeChildren;
                    return true;
                }
                return false;
            }
        }

        // Delete Selected Items
        public class CmdEditDelete : UndoableCommand
        {
            protected override bool Execute()
            {
                GraphView view = GraphView.ActiveView;
                if (view == null || (!view.HasSelection))
                    return false;

                Graph.GraphItem item = view.GetSelection;
                bool deleteChildren = false;
                bool isSelectionNet = (item is Graph.GraphItemSelectionNet);
                // An item with children, other than a selection net, gets Yes/No/Cancel: Yes
                // removes it with deleteChildren false, No with true, and Cancel aborts. Other
                // items and selection nets get a Yes/No confirmation.
                if (item.HasChilds && (!isSelectionNet))
                {
                    switch (MsgBox.ShowRes("Messages_DrawTool_DeleteConfirmChildren",
                        MessageBoxButtons.YesNoCancel))
                    {
                        case DialogResult.Yes:
                            break;

                        case DialogResult.No:
                            deleteChildren = true;
                            break;

                        default:
                            return false;
                    }
                }
                else
                {
                    string text = isSelectionNet ? "Messages_DrawTool_DeleteConfirmMulti" : "Messages_DrawTool_DeleteConfirm";
                    if (MsgBox.ShowRes(text, MessageBoxButtons.YesNo) != DialogResult.Yes)
                        return false;
                }

                // BeforeRemove runs before the item is detached. A parentless item is not removed,
                // but the selection is still cleared.
                item.BeforeRemove();
                if (item.Parent != null)
                {
                    item.Parent.RemoveObject(item, deleteChildren);
                }
                view.Select(null, false);
                view.Repaint();
                // Compacting runs after removal, so symbols used only by deleted items can leave
                // the cache.
                AppData.DocMgr.CompactSymbolCache();
                return true;
            }
        }

        // Edit properties
        private class CmdEditProperties : Command
        {
            private Graph.EditPropertiesMode editPropMode;

            public CmdEditProperties(Graph.EditPropertiesMode mode)
            {
                editPropMode = mode;
            }

            protected override bool Execute()
            {
                // Uses AppData.SelectedItem and opens its properties in the mode given at
                // construction.
                Graph.GraphItem item = AppData.SelectedItem;
                if (item == null)
                    return false;
                item.ShowProperties(editPropMode);
                return true;
            }
        }

        // Edit show contextMenu
        private class CmdEditShowContextMenu : Command
        {
            protected override bool Execute()
            {
                bool result = false;
                GraphView view = AppData.ViewAct;
                if (view != null)
                {
                    // Cursor position relative to the view, shifted by the scroll distance:
                    // AutoScrollPosition is negative, so subtracting it adds the distance.
                    // ShowContextMenu shifts it back for the background menu.
                    Point point = view.PointToClient(Cursor.Position);
                    Point pos = view.AutoScrollPosition;
                    point.Offset(-pos.X, -pos.Y);
                    DocManager.ShowContextMenu(view, point, true);
                    result = true;
                }
                return result;
            }
        }

        // Call default action command
        private class CmdEditCallDefaultAction : Command
        {
            protected override bool Execute()
            {
                // Runs the selected item's own default action.
                Graph.GraphItem item = AppData.SelectedItem;
                if (item != null)
                {
                    item.Action();
                    return true;
                }
                return false;
            }
        }

        // Save status
        public class CmdEditSaveStatus : Command
        {
            protected override bool Execute()
            {
                // Adds an undo state when a manager exists; always returns true.
                IUndoManager undoMgr = AppData.UndoManagerAct;
                if (undoMgr != null)
                {
                    undoMgr.AddState();
                }
                return true;
            }
        }

        // Load last status
        public class CmdEditLoadStatus : Command
        {
            protected override bool Execute()
            {
                IUndoManager undoMgr = AppData.UndoManagerAct;
                if (undoMgr != null)
                {
                    undoMgr.UndoState();
                }
                return true;
            }
        }

        // Undo last status
        public class CmdEditUndo : Command
        {
            protected override bool Execute()
            {
                // Undo and redo go straight to the active undo manager.
                AppData.UndoManagerAct.UndoState();
                return true;
            }
        }

        // Redo last status
        public class CmdEditRedo : Command
        {
            protected override bool Execute()
            {
                AppData.UndoManagerAct.RedoState();
                return true;
            }
        }

        // Reset toolbars
        public class CmdViewResetToolbars : Command
        {
            protected override bool Execute()
            {
                // Restores the toolbars to the helper's default layout.
                ObdaRa.Coach.Utils.ToolbarHelper.Instance.RestoreToolbarLayout(
                    ObdaRa.Coach.Utils.ToolbarHelper.Instance.DefaultToolbarLayout);
                return true;
            }
        }

        // Export documents
        public class CmdFileExport : Command
        {
            protected override bool Execute()
            {
                // FormExport is used through its FormImportAndExport base and initialised with the
                // currently open documents.
                using(ObdaRa.Coach.Doc.FormImportAndExport form = new ObdaRa.Coach.Doc.FormExport())
                {
                    form.Init(AppData.DocMgr.Documents);
                    form.ShowDialog(Form.ActiveForm);
                }
                return true;
            }
        }

        // Import documents
        public class CmdFileImport : Command
        {
            protected override bool Execute()
            {
                using(ObdaRa.Coach.Doc.FormImport form = new ObdaRa.Coach.Doc.FormImport())
                {
                    if (form.ShowDialog(Form.ActiveForm) == DialogResult.OK)
                    {
                        // The documents the import dialog marks to open are opened one by one.
                        // OpenDoc reuses any that are already open.
                        IList importDocs = form.ImportedDocumentsToOpen;
                        if (importDocs != null)
                        {
                            DocManager docMgr = AppData.DocMgr;
                            foreach (ObdaRa.Coach.Doc.DocNode node in importDocs)
                                docMgr.OpenDoc(node);
                        }
                    }
                }
                return true;
            }
        }

        // Show objects overview
        public class CmdObjects : Command
        {
            protected override bool Execute()
            {
                ObdaRa.Coach.Doc.Document doc = AppData.DocMgr.ActiveDocument;
                // One shared overview form, pointed at the active document's root item and brought
                // to the front.
                FormOverviewObjects form = FormOverviewObjects.GetInstance();
                form.RootItem = doc.RootItem;
                form.Show();
                form.BringToFront();
                return true;
            }
        }
        #endregion // New Command

        #region CmdViewShowGroupBorder
        private void CmdViewShowGroupBorder()
        {
            // Flips the stored option, then repaints every view so the group borders appear or
            // disappear.
            CoachOpt.Settings.ShowGroupBorder = !CoachOpt.Settings.ShowGroupBorder;
            RepaintViews();
        }

        // Checked UpdateCommand for ShowGroupBorder
        private void CmdUpdateViewShowGroupBorder(CmdUpdateUI update)
        {
            update.Checked = CoachOpt.Settings.ShowGroupBorder;
        }
        #endregion // CmdViewShowGroupBorder

        #region Symbol Palette
        private void CmdViewSymPal()
        {
            Symbols.FormSymPal.Instance.ShowPalette(!Symbols.FormSymPal.Instance.IsPaletteShown);
        }

        private void CmdUpdateViewSymPal(CmdUpdateUI update)
        {
            update.Checked = Symbols.FormSymPal.Instance.IsPaletteShown;
        }
        #endregion // SymbolPalette

        #region Symbol toolbars
        private void CmdViewSymToolbars()
        {
            // The visibility is stored in the layout options before the command manager shows or
            // hides the symbol toolbars.
            CoachOpt.Layout.SymToolbarsVisible = !CoachOpt.Layout.SymToolbarsVisible;
            AppData.CmdMgr.ShowSymbolToolbars(CoachOpt.Layout.SymToolbarsVisible);
        }

        private void CmdUpdateViewSymToolbars(CmdUpdateUI update)
        {
            update.Checked = CoachOpt.Layout.SymToolbarsVisible;
        }
        #endregion // Symbol toolbars

        #region Timeline
        private void CmdViewTimeline()
        {
            // Toggles the timeline window, and Checked reflects whether it is shown.
            ObdaRa.Coach.Animation.FormTimeline.Instance.ShowForm(!ObdaRa.Coach.Animation.FormTimeline.Instance.IsShown);
        }

        private void CmdUpdateViewTimeline(CmdUpdateUI update)
        {
            update.Checked = ObdaRa.Coach.Animation.FormTimeline.Instance.IsShown;
        }
        #endregion // Timeline

        #region CmdPreview
        private void CmdPreview()
        {
            // If the preview for this document already has a window, it is closed and GetInstance
            // is called again, so a fresh window is shown and focused.
            Animation.AnimationPreview preview = Animation.AnimationPreview.GetInstance(AppData.DocMgr.ActiveDocument);
            if (preview != null)
            {
                if (preview.Created)
                {
                    preview.Close();
                    preview = Animation.AnimationPreview.GetInstance(AppData.DocMgr.ActiveDocument);
                }
                preview.Show(AppData.MainForm);
                preview.Focus();
            }
        }

        private void CmdUpdateUIPreview(CmdUpdateUI update)
        {
            update.Enabled = (AppData.DocMgr.ActiveDocument != null
                                && AppData.DocMgr.ActiveDocument.Animation != null);
        }
        #endregion // CmdPreview

        #region Choose Language
        private void CmdChooseLanguage()
        {
            using (FormLanguage dlg = new FormLanguage())
            {
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // The chosen language is stored in any case. A restart is offered only if it
                    // differs from the current UI culture.
                    System.Globalization.CultureInfo ci = dlg.ChosenLanguage;
                    if (ci != null)
                    {
                        CoachOpt.Settings.Language = ci.Name;
                        if (ci.Name != System.Globalization.CultureInfo.CurrentUICulture.Name)
                        {
                            if (MsgBox.ShowRes("Messages_Language_PromptSwitchRestart", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                                AppData.MainForm.RestartApp();
                        }
                    }
                }
            }
        }

        // Checked UpdateCommand for Choose Language
        private void CmdUpdateChooseLanguage(CmdUpdateUI update)
        {
            update.Enabled = true;
        }

        #endregion // Choose Language

        #region Help
        private void CmdHelpIndex()
        {
            CoachHelpProvider.ShowHelpIndex();
        }

        public class CmdHelpAbout : Command
        {
            protected override bool Execute()
            {
                using (ObdaRa.Shared.Forms.CommonForms.AboutBox about = new ObdaRa.Shared.Forms.CommonForms.AboutBox())
                {
                    // The About box shows the license package, module and features from
                    // CoachFeatures.
                    about.TitlePackage = CoachFeatures.LicensePackage;
                    about.TitleModule = CoachFeatures.LicenseModule;
                    about.LicenseFeatures = CoachFeatures.LicenseFeatures;
                    about.ShowDialog();
                }
                return true;
            }
        }

        private void CmdHelpLicense()
        {
            ObdaRa.Shared.License.Authorization.AuthManager.Default.ShowLicense();
        }

        private void CmdHelpRemoteMaintenance()
        {
            ObdaRa.Shared.Tools.Utils.SupportRequest.OpenRemoteMaintenance();
        }

        private void CmdHelpSupport()
        {
            ObdaRa.Shared.Tools.Utils.SupportRequest.OpenSupport(true);
        }

        #endregion // Help
    }
}
