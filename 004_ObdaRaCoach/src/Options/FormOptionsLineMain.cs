/*
 * Implements an options panel for editing line libraries, where lines are grouped under libraries
 * and libraries under sport nodes in a checkable tree. OnLoad fills the tree from LineManager, and
 * every command then edits the tree nodes and their Tag objects directly. The loaded collection is
 * written back only in Save, which copies the tree into it and writes the line library file. Most
 * edits call SetModified and UpdatePreviewToolbar, which rebuilds a preview strip from the
 * selected library and marks the selected line's button. EnterUpdate and LeaveUpdate on the tree
 * bracket programmatic changes so that the AfterCheck and AfterSelect handlers, which test
 * IsUpdating, skip them.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ObdaRa.Coach.Controls;
using ObdaRa.Coach.Doc;
using ObdaRa.Coach.Line;
using ObdaRa.Coach.Utils;
using ObdaRa.Shared.Tools;
using ObdaRa.Shared.Tools.ErrorHandling;
using ObdaRa.Coach.Sports;

namespace ObdaRa.Coach.Options
{
    using Line = ObdaRa.Coach.Line.Line;

    /// <summary>
    /// Interface design Line Options
    /// </summary>
    public class FormOptionsLineMain : COptionPanel
    {
        //
        // Data Members
        //
        #region Members

        // The Xml Debugging Tree View
        private bool debugXMLTree = false;
        /// <summary>
        /// Created lazily by UpdateXMLTree and not placed in components, so Dispose releases it
        /// separately.
        /// </summary>
        private TreeViewForm debugXMLForm = null;

        // Lock Flags for event handling
        private bool lockWidthValueChanged = false;

        /// <summary>
        /// Collection loaded by FillLineTreeview and written by Save; while it is null, Save
        /// reports that there is nothing to save.
        /// </summary>
        LineLibColl lineLibColl = null;

        private HeaderGroupBox groupBoxLibraries;
        private HeaderGroupBox groupBoxToolbar;
        private OpenFileDialog m_XmlOpenFD;
        private SaveFileDialog m_XmlSaveFD;
        private IContainer components;
        private ToolTip toolTipTreeView;
        private NumericUpDown numericUpDownTbWidth;
        private Label labelTbWidth;
        private Label labelTbWidthPixel;
        private ImageList imageListCmd;
        private ImageList imageListTreeView;
        private LineToolStrip lineToolStripPreview;
        private ToolBar tbCmds;
        private ToolBarButton tbbLibNew;
        private ToolBarButton tbbLineNew;
        private ToolBarButton tbbEdit;
        private ToolBarButton tbbDuplicate;
        private ToolBarButton tbbDelete;
        private ToolBarButton tbbImport;
        private ToolBarButton tbbExport;
        private Panel panel1;
        private LineLibTView m_libTreeView;

        #endregion

        #region Constructor

        public FormOptionsLineMain()
        {
            // InitializeComponent builds every control and wires every handler, so no member below
            // is usable unless it has run.
            if (!DesignMode)
            {
                InitializeComponent();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                // The debug form is not owned by components, so it is disposed and cleared here by
                // hand.
                if (debugXMLForm != null)
                {
                    debugXMLForm.Dispose();
                    debugXMLForm = null;
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ToolBarButton toolBarButton1;
            System.Windows.Forms.ToolBarButton tbbSep;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormOptionsLineMain));
            this.imageListCmd = new System.Windows.Forms.ImageList(this.components);
            this.m_libTreeView = new ObdaRa.Coach.Line.LineLibTView();
            this.imageListTreeView = new System.Windows.Forms.ImageList(this.components);
            this.toolTipTreeView = new System.Windows.Forms.ToolTip(this.components);
            this.numericUpDownTbWidth = new System.Windows.Forms.NumericUpDown();
            this.groupBoxToolbar = new ObdaRa.Coach.Controls.HeaderGroupBox();
            this.lineToolStripPreview = new ObdaRa.Coach.Line.LineToolStrip(this.components);
            this.groupBoxLibraries = new ObdaRa.Coach.Controls.HeaderGroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tbCmds = new System.Windows.Forms.ToolBar();
            this.tbbLibNew = new System.Windows.Forms.ToolBarButton();
            this.tbbLineNew = new System.Windows.Forms.ToolBarButton();
            this.tbbEdit = new System.Windows.Forms.ToolBarButton();
            this.tbbDuplicate = new System.Windows.Forms.ToolBarButton();
            this.tbbDelete = new System.Windows.Forms.ToolBarButton();
            this.tbbImport = new System.Windows.Forms.ToolBarButton();
            this.tbbExport = new System.Windows.Forms.ToolBarButton();
            this.labelTbWidthPixel = new System.Windows.Forms.Label();
            this.labelTbWidth = new System.Windows.Forms.Label();
            toolBarButton1 = new System.Windows.Forms.ToolBarButton();
            tbbSep = new System.Windows.Forms.ToolBarButton();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTbWidth)).BeginInit();
            this.groupBoxToolbar.SuspendLayout();
            this.groupBoxLibraries.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolBarButton1
            // 
            toolBarButton1.Name = "toolBarButton1";
            toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // tbbSep
            // 
            tbbSep.Name = "tbbSep";
            tbbSep.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // imageListCmd
            // 
            this.imageListCmd.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListCmd.ImageStream")));
            this.imageListCmd.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListCmd.Images.SetKeyName(0, "");
            this.imageListCmd.Images.SetKeyName(1, "");
            this.imageListCmd.Images.SetKeyName(2, "");
            this.imageListCmd.Images.SetKeyName(3, "");
            this.imageListCmd.Images.SetKeyName(4, "");
            this.imageListCmd.Images.SetKeyName(5, "");
            this.imageListCmd.Images.SetKeyName(6, "");
            // 
            // m_libTreeView
            // 
            this.m_libTreeView.AllowDrop = true;
            resources.ApplyResources(this.m_libTreeView, "m_libTreeView");
            this.m_libTreeView.CheckBoxes = true;
            this.m_libTreeView.FullRowSelect = true;
            this.m_libTreeView.HideSelection = false;
            this.m_libTreeView.ImageList = this.imageListTreeView;
            this.m_libTreeView.ItemHeight = 16;
            this.m_libTreeView.Name = "m_libTreeView";
            this.m_libTreeView.TabStop = false;
            this.m_libTreeView.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.m_libTreeView_AfterCheck);
            this.m_libTreeView.DoubleClick += new System.EventHandler(this.libTreeView_DoubleClick);
            this.m_libTreeView.DragDrop += new System.Windows.Forms.DragEventHandler(this.m_libTreeView_DragDrop);
            this.m_libTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.m_libTreeView_AfterSelect);
            this.m_libTreeView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.m_libTreeView_MouseDown);
            this.m_libTreeView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.m_libTreeView_ItemDrag);
            this.m_libTreeView.DragOver += new System.Windows.Forms.DragEventHandler(this.m_libTreeView_DragOver);
            // 
            // imageListTreeView
            // 
            this.imageListTreeView.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTreeView.ImageStream")));
            this.imageListTreeView.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListTreeView.Images.SetKeyName(0, "");
            this.imageListTreeView.Images.SetKeyName(1, "");
            this.imageListTreeView.Images.SetKeyName(2, "");
            // 
            // numericUpDownTbWidth
            // 
            resources.ApplyResources(this.numericUpDownTbWidth, "numericUpDownTbWidth");
            this.numericUpDownTbWidth.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.numericUpDownTbWidth.Name = "numericUpDownTbWidth";
            this.numericUpDownTbWidth.Value = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.numericUpDownTbWidth.ValueChanged += new System.EventHandler(this.OnActionNumericUpDownWidth_ValueChanged);
            this.numericUpDownTbWidth.Validated += new System.EventHandler(this.OnActionNumericUpDownWidth_ValueChanged);
            // 
            // groupBoxToolbar
            // 
            resources.ApplyResources(this.groupBoxToolbar, "groupBoxToolbar");
            this.groupBoxToolbar.Controls.Add(this.lineToolStripPreview);
            this.groupBoxToolbar.Name = "groupBoxToolbar";
            this.groupBoxToolbar.TabStop = false;
            // 
            // lineToolStripPreview
            // 
            this.lineToolStripPreview.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.lineToolStripPreview.ImageScalingSize = new System.Drawing.Size(60, 24);
            resources.ApplyResources(this.lineToolStripPreview, "lineToolStripPreview");
            this.lineToolStripPreview.Name = "lineToolStripPreview";
            this.lineToolStripPreview.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // groupBoxLibraries
            // 
            resources.ApplyResources(this.groupBoxLibraries, "groupBoxLibraries");
            this.groupBoxLibraries.Controls.Add(this.panel1);
            this.groupBoxLibraries.Controls.Add(this.labelTbWidthPixel);
            this.groupBoxLibraries.Controls.Add(this.m_libTreeView);
            this.groupBoxLibraries.Controls.Add(this.numericUpDownTbWidth);
            this.groupBoxLibraries.Controls.Add(this.labelTbWidth);
            this.groupBoxLibraries.Name = "groupBoxLibraries";
            this.groupBoxLibraries.TabStop = false;
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.tbCmds);
            this.panel1.Name = "panel1";
            // 
            // tbCmds
            // 
            resources.ApplyResources(this.tbCmds, "tbCmds");
            this.tbCmds.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.tbbLibNew,
            this.tbbLineNew,
            tbbSep,
            this.tbbEdit,
            this.tbbDuplicate,
            this.tbbDelete,
            toolBarButton1,
            this.tbbImport,
            this.tbbExport});
            this.tbCmds.Divider = false;
            this.tbCmds.ImageList = this.imageListCmd;
            this.tbCmds.Name = "tbCmds";
            this.tbCmds.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.tbCmds_ButtonClick);
            // 
            // tbbLibNew
            // 
            resources.ApplyResources(this.tbbLibNew, "tbbLibNew");
            this.tbbLibNew.Name = "tbbLibNew";
            // 
            // tbbLineNew
            // 
            resources.ApplyResources(this.tbbLineNew, "tbbLineNew");
            this.tbbLineNew.Name = "tbbLineNew";
            // 
            // tbbEdit
            // 
            resources.ApplyResources(this.tbbEdit, "tbbEdit");
            this.tbbEdit.Name = "tbbEdit";
            // 
            // tbbDuplicate
            // 
            resources.ApplyResources(this.tbbDuplicate, "tbbDuplicate");
            this.tbbDuplicate.Name = "tbbDuplicate";
            // 
            // tbbDelete
            // 
            resources.ApplyResources(this.tbbDelete, "tbbDelete");
            this.tbbDelete.Name = "tbbDelete";
            // 
            // tbbImport
            // 
            resources.ApplyResources(this.tbbImport, "tbbImport");
            this.tbbImport.Name = "tbbImport";
            // 
            // tbbExport
            // 
            resources.ApplyResources(this.tbbExport, "tbbExport");
            this.tbbExport.Name = "tbbExport";
            // 
            // labelTbWidthPixel
            // 
            resources.ApplyResources(this.labelTbWidthPixel, "labelTbWidthPixel");
            this.labelTbWidthPixel.Name = "labelTbWidthPixel";
            // 
            // labelTbWidth
            // 
            resources.ApplyResources(this.labelTbWidth, "labelTbWidth");
            this.labelTbWidth.Name = "labelTbWidth";
            // 
            // FormOptionsLineMain
            // 
            this.AllowDrop = true;
            this.Controls.Add(this.groupBoxLibraries);
            this.Controls.Add(this.groupBoxToolbar);
            this.Name = "FormOptionsLineMain";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTbWidth)).EndInit();
            this.groupBoxToolbar.ResumeLayout(false);
            this.groupBoxToolbar.PerformLayout();
            this.groupBoxLibraries.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        #region Init

        /// <summary>
        /// Init runs after the base load logic, so the panel's handle and controls exist when the
        /// tree is filled.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Init();
        }

        private void Init()
        {
            // The file dialogs are created here rather than in InitializeComponent, so Import and
            // Export depend on Load having run first.
            using (new BusyClass())
            {
                m_XmlOpenFD = new OpenFileDialog();
                m_XmlSaveFD = new SaveFileDialog();

                var fileFilter = ResMgr.GetString("UI_Filter_XML");
                // The open dialog offers the XML filter plus an all-files entry, while the save
                // dialog offers only the XML filter.
                m_XmlOpenFD.Filter = fileFilter + '|' + ResMgr.GetString("UI_Filter_All");
                m_XmlSaveFD.Filter = fileFilter;

                FillLineTreeview();
            }
        }

        #endregion

        #region Libraries TreeView

        private void FillLineTreeview()
        {
            // EnterUpdate makes the AfterSelect and AfterCheck handlers return early while nodes
            // are rebuilt; UpdateTreeNodeSelection is therefore called by hand once the selection
            // has been restored.
            m_libTreeView.EnterUpdate();
            try
            {
                // Load Line Libraries from xml file
                lineLibColl = LineManager.GetLineLibColl();

                // Fill treeview
                using (new ExpandedTreeNodesSaver(m_libTreeView))
                {
                    // Any earlier nodes are dropped before the freshly loaded collection is added,
                    // so a Reload never duplicates libraries.
                    m_libTreeView.Nodes.Clear();

                    m_libTreeView.AddLineLibColl(lineLibColl);

                    // find and restore selected tree node
                    TreeNode selNode = UIHelpers.TreeViewFindNodeByPath(m_libTreeView,
                        CoachOpt.MRU.LineTreeNodePath, true);
                    // The path stored by ClosePanel is tried first; if that node no longer exists,
                    // the tree's own default node is used instead.
                    if (selNode == null)
                    {
                        selNode = m_libTreeView.FindDefaultSelNode();
                    }
                    if (selNode != null)
                    {
                        m_libTreeView.SelectedNode = selNode;
                        selNode.Expand();
                    }
                }

                UpdateTreeNodeSelection();
            }
            catch (Exception exc)
            {
                // Errors are reported rather than thrown, and the finally block still ends the
                // update and refreshes the command buttons.
                ErrorHandler.ReportError(exc);
            }
            finally
            {
                m_libTreeView.LeaveUpdate();
                UpdateUI();
            }
        }

        /// <summary>
        /// Reload throws away unsaved tree edits, because the collection is fetched again from
        /// LineManager.
        /// </summary>
        public override void Reload()
        {
            FillLineTreeview();
        }

        /// <summary>
        /// Every edit command, drag start and button state checks this value, and it returns true.
        /// </summary>
        private bool AllowEditLineLibs => true;

        #endregion

        #region Commands Libraries TreeView

        /// <summary>
        /// Creates a new active library through the library dialog and adds it to the tree only if
        /// the dialog returns OK.
        /// </summary>
        private void cmdLibNew_Click()
        {
            if (!AllowEditLineLibs)
                return;

            try
            {
                LineLib libLine = new LineLib();
                libLine.IsActive = true;

                // When a sport node is selected, the new library starts with that sport; otherwise
                // the Sport property keeps its default.
                SportTreeNode sportNode = m_libTreeView.SelectedSportNode;
                if (sportNode != null)
                {
                    libLine.Sport = (Sport) sportNode.Tag;
                }

                using (FormLineLibEdit dlg = new FormLineLibEdit(libLine, m_libTreeView.GetUsedLineLibs(), true))
                {
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        // The library returned by the dialog replaces the local one, because that
                        // is the object the tree must hold.
                        libLine = dlg.LineLib;

                        m_libTreeView.AddLineLib(libLine);

                        SetModified();
                        UpdatePreviewToolbar();
                    }
                }
            }
            catch (Exception exc)
            {
                ErrorHandler.ReportError(exc);
            }
        }

        /// <summary>
        /// Adds a line to the selected library; with no library selected it does nothing.
        /// </summary>
        private void cmdLineNew_Click()
        {
            if (!AllowEditLineLibs)
                return;

            try
            {
                LineLibNode libNode = m_libTreeView.SelectedLineLibNode;
                if (libNode == null)
                {
                    return;
                }

                // The dialog receives the line names already used in this library, so it can
                // reject a clashing name.
                using (FormOptionsLineEdit dlg = new FormOptionsLineEdit(m_libTreeView.GetUsedLineNames(libNode)))
                {
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        m_libTreeView.AddLine(libNode, dlg.EditLine);

                        // Checking the library inside an update keeps the AfterCheck handler from
                        // also checking every existing line, and UpdateCheckSportNode then brings
                        // the sport node's check state in line.
                        m_libTreeView.EnterUpdate();
                        libNode.Checked = true;
                        m_libTreeView.UpdateCheckSportNode(libNode);
                        m_libTreeView.LeaveUpdate();

                        SetModified();
                        UpdatePreviewToolbar();
                    }
                }
            }
            catch (Exception exc)
            {
                ErrorHandler.ReportError(exc);
            }
        }

        /// <summary>
        /// Duplicates the selected line or library under a name that does not clash with its
        /// siblings; for any other node it does nothing.
        /// </summary>
        private void cmdDuplicate_Click()
        {
            if (!AllowEditLineLibs)
                return;

            try
            {
                TreeNode node = m_libTreeView.SelectedNode;

                if (node is LineNode)
                {
                    // duplicate line

                    LineLibNode libNode = (LineLibNode) node.Parent;

                    Line line = (Line) node.Tag;
                    // The Line is cloned so that the copy and the original do not share one Tag
                    // object.
                    line = (Line) line.Clone();

                    string name = line.Name;
                    // When CheckDupName returns true, the adjusted name it wrote through the ref
                    // argument is given to the copy.
                    if (NameMgr.CheckDupName(
                        ref name, false,
                        m_libTreeView.GetUsedLineNames(libNode),
                        true))
                    {
                        line.Name = name;
                    }

                    // The tree node is cloned too, then given the cloned line and a refreshed
                    // caption.
                    LineNode newNode = (LineNode) node.Clone();
                    newNode.Tag = line;
                    newNode.UpdateDescription();

                    // The copy is placed directly after the original. For example, duplicating the
                    // line at index 2 inserts the copy at index 3.
                    libNode.Nodes.Insert(node.Index + 1, newNode);

                    m_libTreeView.SelectedNode = newNode;

                    SetModified();
                    UpdatePreviewToolbar();
                }
                else if (node is LineLibNode)
                {
                    // duplicate library
                    SportTreeNode sportNode = (SportTreeNode) node.Parent;

                    LineLib libLine = (LineLib) node.Tag;
                    // A cloned library is checked for name clashes only among the libraries of the
                    // same sport.
                    libLine = (LineLib) libLine.Clone();

                    string name = libLine.Name;
                    if (NameMgr.CheckDupName(
                        ref name, false,
                        m_libTreeView.GetUsedLineLibNames(sportNode), true))
                    {
                        libLine.Name = name;
                    }

                    LineLibNode newNode = (LineLibNode) node.Clone();
                    newNode.Tag = libLine;
                    newNode.UpdateDescription();

                    // sorted insert library node
                    m_libTreeView.SortedInsertLineLibNode(sportNode, newNode);
                    
                    // The copy takes on the original's expanded state, so the view does not change
                    // shape after duplication.
                    if (node.IsExpanded)
                    {
                        newNode.Expand();
                    }

                    m_libTreeView.SelectedNode = newNode;
                }
                else
                {
                    return;
                }

                SetModified();
                UpdatePreviewToolbar();
            }
            catch (Exception exc)
            {
                ErrorHandler.ReportError(exc);
            }
        }

        private void cmdEdit_Click()
        {
            EditNode();
        }

        private void libTreeView_DoubleClick(object sender, EventArgs e)
        {
            EditNode();
        }

        /// <summary>
        /// Shared by the Edit button and a double-click, and routed by node type; a sport node
        /// opens no dialog.
        /// </summary>
        private void EditNode()
        {
            if (!AllowEditLineLibs)
                return;

            try
            {
                TreeNode node = m_libTreeView.SelectedNode;
                if (node == null)
                {
                    return;
                }

                if (node is LineNode)
                {
                    EditLine((LineNode) node);
                }
                else if (node is LineLibNode)
                {
                    EditLineLib((LineLibNode) node);
                }
                else
                {
                    // shouldn't get here
                }
            }
            catch (Exception exc)
            {
                ErrorHandler.ReportError(exc);
            }
        }

        /// <summary>
        /// Opens the library dialog and, on OK, puts the returned library into the node's Tag
        /// before the node is moved or re-sorted.
        /// </summary>
        private void EditLineLib(LineLibNode libNode)
        {
            LineLib libLine = (LineLib) libNode.Tag;

            // Other libraries are passed without this one, so its own name does not count as a
            // clash.
            using (FormLineLibEdit dlg = new FormLineLibEdit(libLine, m_libTreeView.GetUsedLineLibsExcept(libLine), false))
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    libLine = dlg.LineLib;
                    libNode.Tag = libLine;
                    libNode.UpdateDescription();

                    // update sport before update name
                    if (dlg.ModifiedSport)
                    {
                        // sport node changed; delete and re-add library
                        m_libTreeView.ChangeLineLibSport(libNode);
                    }
                    else if (dlg.ModifiedName)
                    {
                        // name changed; re-sort
                        m_libTreeView.ResortLineLibByName(libNode);
                    }

                    SetModified();
                    UpdatePreviewToolbar();
                }
            }
        }

        /// <summary>
        /// Edits a single line against the names of the other lines in its library, then replaces
        /// the node's Tag with the dialog's result.
        /// </summary>
        private void EditLine(LineNode lineNode)
        {
            Line line = (Line) lineNode.Tag;

            LineLibNode libNode = (LineLibNode) lineNode.Parent;

            // GetUsedLineNamesExcept leaves this line out, so keeping the current name is not
            // reported as a clash.
            using (FormOptionsLineEdit dlg = new FormOptionsLineEdit(line, m_libTreeView.GetUsedLineNamesExcept(libNode, line)))
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    line = dlg.EditLine;

                    lineNode.Tag = line;
                    lineNode.UpdateDescription();

                    SetModified();
                    UpdatePreviewToolbar();
                }
            }
        }

        /// <summary>
        /// Deletes the selected line or library after a Yes/No confirmation; any answer other than
        /// Yes leaves the tree unchanged.
        /// </summary>
        private void cmdDelete_Click()
        {
            if (!AllowEditLineLibs)
                return;

            try
            {
                TreeNode node = m_libTreeView.SelectedNode;
                if (node == null)
                {
                    return;
                }

                string msg = null;
                TreeNode sportNode = null;

                if (node is LineNode)
                {
                    msg = ResMgr.GetString("Messages_LineLib_RemoveLine", node.Text);
                }
                else if (node is LineLibNode)
                {
                    msg = ResMgr.GetString("Messages_LineLib_RemoveLineLib", node.Text);

                    // The parent sport is captured before removal, because the node has no parent
                    // afterwards; deleting a line leaves sportNode null, so no sport refresh
                    // follows.
                    sportNode = node.Parent;
                }
                else
                {
                    // shouldn't get here
                    return;
                }

                if (MsgBox.Show(msg,
                    MessageBoxButtons.YesNo) != DialogResult.Yes)
                {
                    return;
                }

                // remove library or line
                UIHelpers.TreeViewRemoveNode(node);

                if (sportNode != null)
                {
                    // update sport node
                    m_libTreeView.UpdateCheckSportNode(sportNode);
                }

                SetModified();
                UpdatePreviewToolbar();
            }
            catch (Exception exc)
            {
                ErrorHandler.ReportError(exc);
            }
        }

        /// <summary>
        /// Imports libraries from an XML file into the tree, and afterwards lists the items that
        /// were skipped because they already exist.
        /// </summary>
        private void cmdImport_Click()
        {
            if (!AllowEditLineLibs)
                return;

            if (m_XmlOpenFD.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            string dupMsg = null;

            try
            {
                // The update starts before loading, so every node the import adds is made without
                // firing check or select handlers.
                m_libTreeView.EnterUpdate();

                LineLibColl libImportColl =
                    LineLibColl.LoadLineLibsFromFile(m_XmlOpenFD.FileName);

                ArrayList existingColl = new ArrayList();

                // ImportLineLibColl returns true when it changed the tree and fills existingColl
                // with the libraries and lines it skipped.
                if (m_libTreeView.ImportLineLibColl(libImportColl, existingColl))
                {
                    UpdatePreviewToolbar();
                    SetModified();
                }

                // list the libs that we didn't import because they already exist
                int existingCount = existingColl.Count;
                if (existingCount > 0)
                {
                    StringBuilder sb = new StringBuilder(
                        ResMgr.GetString("Messages_LineLib_AlreadyExists", m_XmlOpenFD.FileName));
                    bool liesOnly = false;

                    sb.Append(Environment.NewLine).Append(Environment.NewLine);
                    sb.Append(ResMgr.GetString("Messages_LineLib_ExistingItems"));

                    // list up to 30 items
                    int count = Math.Min(existingCount, 30);
                    for (int i = 0; i < count; i++)
                    {
                        sb.Append(Environment.NewLine);
                        if (existingColl[i] is LineLib)
                        {
                            sb.Append(((LineLib) existingColl[i]).Name);
                        }
                        else if (existingColl[i] is Line)
                        {
                            // indent lines
                            sb.Append('\t').Append(((Line) existingColl[i]).Name);
                            // The message text is kept in dupMsg only when this flag was set by at
                            // least one skipped Line among the entries listed.
                            liesOnly = true;
                        }
                    }

                    if (liesOnly)
                    {
                        // add "..." if more items than shown
                        if (count < existingCount)
                        {
                            sb.Append(Environment.NewLine).Append("...");
                        }

                        dupMsg = sb.ToString();
                    }
                }
            }
            catch (Exception exc)
            {
                ErrorHandler.ReportError(exc);
            }
            finally
            {
                m_libTreeView.LeaveUpdate();
            }

            // The message is shown after the finally block, so the tree has left its update state
            // before the modal box appears.
            if (dupMsg != null)
            {
                MsgBox.Show(dupMsg, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Exports the libraries chosen by the tree's BuildExportLineLibColl; if there are none,
        /// the user is asked to select some and no dialog opens.
        /// </summary>
        private void cmdExport_Click()
        {
            if (!AllowEditLineLibs)
                return;

            try
            {
                LineLibColl exportColl = m_libTreeView.BuildExportLineLibColl();
                if (exportColl == null ||
                    !exportColl.HasLineLibs)
                {
                    MsgBox.ShowRes("Messages_LineLib_SelectExportLibs");
                    return;
                }

                if (m_XmlSaveFD.ShowDialog(this) == DialogResult.OK)
                {
                    exportColl.SaveToFile(m_XmlSaveFD.FileName);

                    // The counts come from the exported collection's EditableLineLibs and feed the
                    // success message. For example, two libraries with 3 and 4 lines report 7
                    // lines in 2 libraries.
                    int libCount = 0;
                    int lineCount = 0;
                    foreach (LineLib lib in exportColl.EditableLineLibs)
                    {
                        libCount++;
                        lineCount += lib.Lines.Count;
                    }

                    MsgBox.Show(ResMgr.GetString("Messages_LineLib_ExportSuccess",
                        lineCount, libCount, m_XmlSaveFD.FileName), MessageBoxIcon.Information);

                }
            }
            catch (Exception exc)
            {
                ErrorHandler.ReportError(exc);
            }
        }

        /// <summary>
        /// Enables commands from the current selection: New Line needs a library, Edit, Duplicate
        /// and Delete need a line or library node, and Export needs a sport node.
        /// </summary>
        private void UpdateUI()
        {
            tbbLibNew.Enabled = AllowEditLineLibs;
            tbbLineNew.Enabled = AllowEditLineLibs && m_libTreeView.SelectedLineLibNode != null;

            TreeNode node = m_libTreeView.SelectedNode;
            bool flag = node != null && (node is LineLibNode || node is LineNode);

            tbbEdit.Enabled = AllowEditLineLibs && flag;
            tbbDuplicate.Enabled = AllowEditLineLibs && flag;
            tbbDelete.Enabled = AllowEditLineLibs && flag;

            tbbImport.Enabled = AllowEditLineLibs;
            tbbExport.Enabled = AllowEditLineLibs && m_libTreeView.SelectedSportNode != null;
        }

        #endregion

        #region Libraries treeview drag & drop

        /// <summary>
        /// Only line and library nodes start a drag, and both copy and move are offered, so
        /// HandleDragEvent chooses between them.
        /// </summary>
        private void m_libTreeView_ItemDrag(object sender, ItemDragEventArgs e)
        {
            if (!AllowEditLineLibs)
                return;

            TreeNode dragNode = e.Item as TreeNode;
            if (dragNode is LineNode ||
                dragNode is LineLibNode)
            {
                // Set the drag node and initiate the DragDrop
                DoDragDrop(e.Item, DragDropEffects.Copy | DragDropEffects.Move);
            }
        }

        /// <summary>
        /// Called repeatedly while the mouse moves, so the cursor effect always shows what a drop
        /// here would do.
        /// </summary>
        private void m_libTreeView_DragOver(object sender, DragEventArgs e)
        {
            // Make sure the drop node is visible when scrolling
            UIHelpers.TreeView_DragOver_EnsureVisiblity(m_libTreeView, new Point(e.X, e.Y));

            TreeNode srcNode;
            TreeNode dstNode;

            // Validate the drop target
            e.Effect = HandleDragEvent(e, out srcNode, out dstNode);
        }

        /// <summary>
        /// Shared validation for DragOver and DragDrop, so a drop is carried out only when the
        /// feedback allowed it; it returns None for any disallowed source and target pair.
        /// </summary>
        private DragDropEffects HandleDragEvent(DragEventArgs e, out TreeNode srcNode, out TreeNode dstNode)
        {
            srcNode = null;

            // retrieve the target node

            var clientPoint = m_libTreeView.PointToClient(new Point(e.X, e.Y));

            // GetNodeAt takes client coordinates, hence the conversion; empty space below the last
            // node gives null and therefore None.
            dstNode = m_libTreeView.GetNodeAt(clientPoint);
            if (dstNode == null)
            {
                return DragDropEffects.None;
            }

            // The dragged node is read back by type, first as a line and then as a library; any
            // other data gives None.
            LineNode dragLineNode = e.Data.GetData(typeof (LineNode)) as LineNode;
            LineLibNode dragLineLibNode = null;

            if (dragLineNode != null)
            {
                srcNode = dragLineNode;
            }
            else
            {
                dragLineLibNode = e.Data.GetData(typeof (LineLibNode)) as LineLibNode;
                if (dragLineLibNode != null)
                {
                    srcNode = dragLineLibNode;
                }
                else
                {
                    return DragDropEffects.None;
                }
            }

            // can't drop a library on a line or library
            if (dragLineLibNode != null)
            {
                // A library may only land on a sport node.
                if (!(dstNode is SportTreeNode))
                {
                    return DragDropEffects.None;
                }
            }
            else if (dragLineNode != null)
            {
                // A line may only land on a library or on another line, and it must still be
                // attached to a library.
                if (dragLineNode.Parent == null)
                {
                    return DragDropEffects.None;
                }

                // can't drop a line on a sport
                if (!(dstNode is LineNode) &&
                    !(dstNode is LineLibNode))
                {
                    return DragDropEffects.None;
                }
            }

            // Can't drop on itself
            if (srcNode.Parent == dstNode)
            {
                // Dropping onto the source's own parent, such as a line onto its own library, can
                // only copy, so without Copy among the allowed effects it is refused.
                if ((e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy)
                {
                    return DragDropEffects.Copy;
                }

                return DragDropEffects.None;
            }

            // The mouse locations are relative to the screen

            if ((e.KeyState & 8) == 8) // CTRL Key
            {
                if ((e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy)
                {
                    return DragDropEffects.Copy;
                }
            }
            else if ((e.AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move)
            {
                return DragDropEffects.Move;
            }

            return DragDropEffects.None;
        }

        /// <summary>
        /// Carries out a drop that HandleDragEvent accepted, cloning the node, renaming it on a
        /// clash, and removing the source when moving.
        /// </summary>
        private void m_libTreeView_DragDrop(object sender, DragEventArgs e)
        {
            TreeNode srcNode;
            TreeNode dstNode;

            // Validate
            DragDropEffects eff = HandleDragEvent(e, out srcNode, out dstNode);
            if (eff == DragDropEffects.None)
            {
                return;
            }

            if (srcNode is LineNode)
            {
                // A line dropped on a line goes into that line's library; a line dropped on a
                // library goes to the library's end.
                LineLibNode libNode = dstNode as LineLibNode;
                if (libNode == null)
                {
                    // dstNode is line node, get library node
                    libNode = dstNode.Parent as LineLibNode;
                    if (libNode == null)
                    {
                        return;
                    }
                }

                // find insert pos:
                // If dstNode is line node then insert at the pos of dst node in Library
                // else insert at end of Library
                int insertIndex = -1;
                if (dstNode is LineNode)
                {
                    insertIndex = dstNode.Index;

                    // In the same library, a target below the source moves the index one step on.
                    // For example, moving index 1 onto index 3 inserts at 4, and removing the
                    // source afterwards leaves the line at 3, just after the former target.
                    if (libNode == srcNode.Parent)
                    {
                        // same library -> dst node
                        // dst node is nearer to end; insert after dst node
                        if (insertIndex >= srcNode.Index)
                        {
                            insertIndex++;
                        }
                    }
                }

                // clone srcNode
                TreeNode newNode = (TreeNode) srcNode.Clone();
                Line line = (Line) srcNode.Tag;

                string dupName = null;

                // check dup name
                // required if drop to another lib and there already exists a line with the same name
                if (eff == DragDropEffects.Copy ||
                    (srcNode.Parent != libNode))
                {
                    string name = line.Name;

                    if (NameMgr.CheckDupName(ref name, false, m_libTreeView.GetUsedLineNames(libNode), true))
                    {
                        dupName = name;
                    }
                }

                // When moving without a rename, the same Line object stays in use: the new node
                // takes it over and the old node is removed.
                if (eff == DragDropEffects.Copy ||
                    ((dupName != null) && line.LineLib != null))
                {
                    // clone line
                    // - because copying to another program or because they share the same owner library (LineLib class)
                    line = (Line) line.Clone();
                    newNode.Tag = line;

                    if (dupName != null)
                    {
                        line.Name = dupName;
                        ((LineNode) newNode).UpdateDescription();
                    }
                }

                // An index of -1 means the target was a library node, so the line is appended.
                if (insertIndex >= 0)
                {
                    // insert at pos
                    libNode.Nodes.Insert(insertIndex, newNode);
                }
                else
                {
                    // add at end
                    libNode.Nodes.Add(newNode);
                }

                // The source is removed only after the new node is in place, so the index
                // adjustment above stays correct.
                if (eff != DragDropEffects.Copy)
                {
                    // remove src
                    srcNode.Remove();
                }

                m_libTreeView.SelectedNode = newNode;
            }
            else if (srcNode is LineLibNode)
            {
                // HandleDragEvent has already required a sport target for a library, so this check
                // only guards the cast.
                SportTreeNode sportNode = dstNode as SportTreeNode;
                if (sportNode == null)
                {
                    return;
                }

                // clone src node
                LineLibNode newNode = (LineLibNode) srcNode.Clone();
                LineLib libLine = (LineLib) srcNode.Tag;

                string dupName = null;

                // check dup name
                // required if drop to another sport and if there exists a line lib
                // with the same name within that sport
                if (eff == DragDropEffects.Copy ||
                    (srcNode.Parent != sportNode))
                {
                    string name = libLine.Name;
                    if (NameMgr.CheckDupName(
                        ref name, false,
                        m_libTreeView.GetUsedLineLibNames(sportNode), true))
                    {
                        dupName = name;
                    }
                }

                // A copy gets a full clone with its lines, while a move that needs a rename gets a
                // new LineLib built from the original; its lines are not cloned.
                if (eff == DragDropEffects.Copy ||
                    (dupName != null && libLine.LineLibColl != null))
                {
                    // clone line lib
                    // - because copying to another program or because they share the same owner tree(LineLibColl class)
                    // or there is a dup name (fix self clone)
                    if (eff == DragDropEffects.Copy)
                    {
                        // full clone
                        libLine = (LineLib) libLine.Clone();
                    }
                    else
                    {
                        // light clone, don't clone the lines
                        libLine = new LineLib(libLine);
                    }
                    newNode.Tag = libLine;

                    if (dupName != null)
                    {
                        libLine.Name = dupName;
                        newNode.UpdateDescription();
                    }
                }

                // because the order of lines is equal to the order of lines in the xml doc (editLine)
                // there is no point in sorting the lines
                // so siply insert the lib (sorted by name) at the end
                m_libTreeView.SortedInsertLineLibNode(sportNode, newNode);

                // The target sport's check state is refreshed after insertion, and after a move
                // the source sport is refreshed as well, because it has lost a library.
                m_libTreeView.UpdateCheckSportNode(sportNode);

                if (srcNode.IsExpanded)
                {
                    newNode.Expand();
                }

                if (eff != DragDropEffects.Copy)
                {
                    // remove src
                    TreeNode oldSportNode = srcNode.Parent;
                    srcNode.Remove();

                    // Moving a library within its own sport changes only one sport node, so the
                    // second refresh is skipped.
                    if (oldSportNode != sportNode)
                    {
                        m_libTreeView.UpdateCheckSportNode(oldSportNode);
                    }
                }

                m_libTreeView.SelectedNode = newNode;
            }

            // Every accepted drop rebuilds the preview and marks the page modified, whatever
            // branch ran.
            UpdatePreviewToolbar();
            SetModified();
        }

        #endregion

        #region Libraries treeview other

        /// <summary>
        /// Keeps the check states consistent: checking a line also checks its library, checking a
        /// node checks or clears all its children, and the sport node follows its libraries.
        /// </summary>
        private void m_libTreeView_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // Setting Checked below raises AfterCheck again; the update flag turns those nested
            // calls into no-ops.
            if (m_libTreeView.IsUpdating)
            {
                return;
            }

            m_libTreeView.EnterUpdate();

            // With Shift held, only the clicked node changes: the parent library is not checked
            // and the children are not cascaded.
            bool shiftKey = ((Control.ModifierKeys & Keys.Shift) == Keys.Shift);

            if (!shiftKey && e.Node.Checked)
            {
                // make sure that parent is checked as well
                TreeNode node = e.Node.Parent;
                if (node is LineLibNode)
                {
                    node.Checked = true;
                }
            }

            bool update = false;

            // The sport node's state is recomputed whenever a line or library changes; a sport
            // node is handled only through its children.
            if (!(e.Node is SportTreeNode))
            {
                m_libTreeView.UpdateCheckSportNode(e.Node);
                update = true;
            }

            if (!shiftKey &&
                CheckAllChildNodes(e.Node, e.Node.Checked))
            {
                update = true;
            }

            m_libTreeView.LeaveUpdate();

            if (update)
            {
                UpdatePreviewToolbar();
                SetModified();
            }
        }

        /// <summary>
        /// Sets every descendant to the given state and returns true if any node actually changed,
        /// so the caller can skip the refresh when nothing moved.
        /// </summary>
        private bool CheckAllChildNodes(TreeNode node, bool check)
        {
            bool res = false;

            foreach (TreeNode child in node.Nodes)
            {
                if (child.Checked != check)
                {
                    child.Checked = check;
                    res = true;
                }
                if (CheckAllChildNodes(child, check))
                {
                    res = true;
                }
            }

            return res;
        }

        /// <summary>
        /// Programmatic selection during an update is ignored, and FillLineTreeview calls
        /// UpdateTreeNodeSelection itself.
        /// </summary>
        private void m_libTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (m_libTreeView.IsUpdating)
            {
                return;
            }

            UpdateTreeNodeSelection();
        }

        /// <summary>
        /// A right-click selects the node under the mouse, so commands that follow act on that
        /// node.
        /// </summary>
        private void m_libTreeView_MouseDown(object sender, MouseEventArgs e)
        {
            // select the node under the mouse
            if (e.Button == MouseButtons.Right)
            {
                TreeNode node = m_libTreeView.GetNodeAt(e.X, e.Y);
                if(node != null)
                m_libTreeView.SelectedNode = node;
            }
        }

        //
        // debugging tree
        //
        [System.Diagnostics.Conditional("DEBUG")]
        private void UpdateXMLTree()
        {
            // Because of the Conditional attribute, calls to this method exist only in DEBUG
            // builds; with debugXMLTree false it returns before creating any form.
            if (DesignMode)
            {
                return;
            }

            if (!debugXMLTree)
            {
                return;
            }

            if (debugXMLForm == null)
            {
                debugXMLForm = new TreeViewForm();
            }

            debugXMLForm.Show();
        }

        #endregion

        #region Preview Toolbar

        /// <summary>
        /// Rebuilds the preview strip from the library picked by BuildSelectedPreviewLineLib, and
        /// stores that library in the strip's Tag for later name comparisons.
        /// </summary>
        private void UpdatePreviewToolbar()
        {
            LineLib libLine = m_libTreeView.BuildSelectedPreviewLineLib();
            lineToolStripPreview.SetPreviewLineLib(libLine);
            lineToolStripPreview.Tag = libLine;

            if (libLine != null)
            {
                // assign toobar buttons to event handler
                EventHandler handler = ToolBarLineCmdClick;
                // Each rebuilt button is wired to ToolBarLineCmdClick, so clicking a preview
                // button selects its line in the tree.
                foreach (ToolStripItem item in lineToolStripPreview.Items)
                {
                    item.Click += handler;
                }

                // mark the line selected in the treeview
                CheckSelectedLineInToolbar();
            }
        }

        /// <summary>
        /// Marks at most one preview button, the one whose Line has the same Name as the selected
        /// tree line, and only when both the line and its library are checked.
        /// </summary>
        private void CheckSelectedLineInToolbar()
        {
            LineLib selectedLib = null;

            LineLibNode libNode = m_libTreeView.SelectedLineLibNode;
            if (libNode != null && libNode.Checked)
            {
                // visible library
                selectedLib = (LineLib) libNode.Tag;
            }

            Line selectedLine = null;

            LineNode lineNode = m_libTreeView.SelectedLineNode;
            if (lineNode != null && lineNode.Checked)
            {
                // visible line
                selectedLine = (Line) lineNode.Tag;
            }

            // preview lib must be same as treenode lib
            bool sameLib = (selectedLib != null &&
                lineToolStripPreview.Tag is LineLib &&
                selectedLib.Name == ((LineLib)lineToolStripPreview.Tag).Name);

            // search all tooblar buttons
            foreach (ToolStripItem item in lineToolStripPreview.Items)
            {
                if (item is ToolStripButton)
                {
                    // check if this button shall be marked
                    bool check = (sameLib && selectedLine != null &&
                        item.Tag is Line && selectedLine.Name == ((Line)item.Tag).Name);

                    ((ToolStripButton) item).Checked = check;
                }
            }
        }

        //
        // event handling for toolbar buttons
        //
        private void ToolBarLineCmdClick(object sender, EventArgs e)
        {
            // Ignores items without a Line Tag, and does nothing when the strip holds no library.
            ToolStripItem item = sender as ToolStripItem;
            if (item != null && item.Tag is Line && lineToolStripPreview.Tag is LineLib)
            {
                m_libTreeView.SelectLine((LineLib) lineToolStripPreview.Tag, (Line) item.Tag);
            }
        }

        #endregion TOOLBAR

        #region Common

        /// <summary>
        /// When the selected library still matches the preview by name, only the marked button
        /// changes; otherwise the whole strip is rebuilt. The width control is then loaded from the
        /// library.
        /// </summary>
        private void UpdateTreeNodeSelection()
        {
            LineLib selectedLib = null;

            LineLibNode libNode = m_libTreeView.SelectedLineLibNode;
            if (libNode != null)
            {
                selectedLib = (LineLib) libNode.Tag;
            }

            if (selectedLib != null &&
                lineToolStripPreview.Tag is LineLib &&
                selectedLib.Name == ((LineLib) lineToolStripPreview.Tag).Name)
            {
                CheckSelectedLineInToolbar();
            }
            else
            {
                UpdatePreviewToolbar();
            }

            if (selectedLib != null)
            {
                lockWidthValueChanged = true;
                // NumericUpDown.Value throws when set outside Minimum and Maximum, so the stored
                // width goes through Between with those bounds first.
                numericUpDownTbWidth.Value = (decimal) Helpers.Between(
                    selectedLib.ButtonWidth, numericUpDownTbWidth.Minimum, numericUpDownTbWidth.Maximum);
                lockWidthValueChanged = false;
            }

            // With no library selected, the width control is disabled, because there is no library
            // to hold the value.
            numericUpDownTbWidth.Enabled = (selectedLib != null);

            UpdateUI();
        }

        /// <summary>
        /// Copies the tree's libraries back into the loaded collection and writes it to
        /// CoachOpt.LineLibFile, asking for a toolbar update in every case.
        /// </summary>
        public override SaveResult Save()
        {
            if (lineLibColl == null)
            {
                return SaveResult.Nothing;
            }

            string libFile = CoachOpt.LineLibFile;

            // update updated lines and libs in collection
            m_libTreeView.SaveToLineLibColl(lineLibColl);

            lineLibColl.SaveToFile(libFile);

            SaveResult res = SaveResult.UpdateLineToolbar;

            // When the file path differs from CoachOpt.Paths.LineLibFile, it is stored back and
            // SaveOptions is added to the result, so the options are saved as well.
            if (libFile != CoachOpt.Paths.LineLibFile)
            {
                // save option with new line lib file
                CoachOpt.LineLibFile = libFile;
                res |= SaveResult.SaveOptions;
            }

            return res;
        }

        /// <summary>
        /// Stores the selected node's full path, or an empty string, so the next FillLineTreeview
        /// can select the same node again.
        /// </summary>
        public override bool ClosePanel()
        {
            // save tree node path to MRU, when jumping to line sets
            TreeNode treeNode = m_libTreeView.SelectedNode;
            string path = string.Empty;
            if (treeNode != null)
            {
                path = treeNode.FullPath;
            }
            CoachOpt.MRU.LineTreeNodePath = path;

            return true;
        }

        /// <summary>
        /// Wired to both ValueChanged and Validated; the comparison with ButtonWidth makes the
        /// second call a no-op when the value has not changed.
        /// </summary>
        private void OnActionNumericUpDownWidth_ValueChanged(object sender, EventArgs e)
        {
            if (m_libTreeView.IsUpdating ||
                lockWidthValueChanged)
            {
                return;
            }

            // library is also required when button width is changed
            LineLibNode libNode = m_libTreeView.SelectedLineLibNode;
            if (libNode == null)
            {
                return;
            }

            // The width is written to the editable library returned here, never directly to one
            // still owned by the loaded collection.
            LineLib varLib = GetEditableLineLib(libNode);

            int newValue = decimal.ToInt32(numericUpDownTbWidth.Value);
            if (varLib != null && varLib.ButtonWidth != newValue)
            {
                varLib.ButtonWidth = newValue;

                UpdatePreviewToolbar();
                SetModified();
            }
        }

        /// <summary>
        /// A library with no owning collection is returned as it is; otherwise a new LineLib built
        /// from it replaces the node's Tag, so the loaded collection's object stays unchanged until
        /// Save.
        /// </summary>
        private LineLib GetEditableLineLib(LineLibNode lineLibNode)
        {
            LineLib lineLib = (LineLib) lineLibNode.Tag;
            if (lineLib.LineLibColl == null)
            {
                return lineLib;
            }

            LineLib editLib = new LineLib(lineLib);

            // assign the altered lib to the tree without owner
            lineLibNode.Tag = editLib;

            return editLib;
        }

        #endregion

        /// <summary>
        /// Dispatches by button reference; the two separator buttons match no branch, so clicking
        /// them does nothing.
        /// </summary>
        private void tbCmds_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            if (e.Button == tbbLibNew)
            {
                cmdLibNew_Click();
            }
            else if (e.Button == tbbLineNew)
            {
                cmdLineNew_Click();
            }
            else if (e.Button == tbbEdit)
            {
                cmdEdit_Click();
            }
            else if (e.Button == tbbDuplicate)
            {
                cmdDuplicate_Click();
            }
            else if (e.Button == tbbDelete)
            {
                cmdDelete_Click();
            }
            else if (e.Button == tbbImport)
            {
                cmdImport_Click();
            }
            else if (e.Button == tbbExport)
            {
                cmdExport_Click();
            }
        }
    }

}
