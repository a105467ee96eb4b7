/*
 * Runs a modal dialog over the shared document tree in one of three modes: opening documents,
 * choosing documents without editing, or picking a folder and name to save under. The constructor
 * builds the controls and applies the remembered view and bounds. The Load handler fills the type,
 * name and folder combos and the places bar, then moves to the first folder and preselects a
 * document. Every folder change goes through GotoFolder, which updates the back history, the
 * combos, the list, the remembered folder and the button states. OK goes through
 * ProcessDefaultAction, which fills the fields that the GetDoc and GetSaveAs methods read after
 * the dialog closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using ObdaRa.Coach.Utils;
using ObdaRa.Shared.Tools;
using ObdaRa.Shared.Tools.ErrorHandling;
using ObdaRa.Shared.Utils;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Options;
using ObdaRa.Coach.Plugins;

namespace ObdaRa.Coach.Doc
{
    /// <summary>
    /// Callers get an instance from one of the factory methods, set DefaultDocType or
    /// RestrictedDocType before showing it (both are read when the form loads), then read the
    /// GetDoc, GetDocs or GetSaveAs results once ShowDialog returns OK.
    /// </summary>
    public class FormDocExplorer : System.Windows.Forms.Form
    {
        // Enums
        //

        public enum Mode
        {
            Open,
            Save,
            Choose
        }

        /// <summary>
        /// The declared order sets the cycle used by SetNextViewMode, and the names are stored as
        /// strings in the MRU settings and parsed back with Enum.Parse, so renaming a value makes a
        /// stored view fall back to Details.
        /// </summary>
        private enum ViewMode
        {
            LargeIcon,
            SmallIcon,
            List,
            Details,
            PreviewDoc
        }

        // Member variables
        //

        private const int m_previewDocBorder = 4;

        /// <summary>
        /// Fixed by the constructor; decides which branch of ProcessDefaultAction runs and what the
        /// GetSaveAs methods return.
        /// </summary>
        private Mode m_mode;
        private ViewMode m_viewMode;
        private DocTree m_tree;
        /// <summary>
        /// Null until the form loads; most handlers dereference it without a check, so they must
        /// not run before InitializeContents.
        /// </summary>
        private DocNode m_curFolder;
        /// <summary>
        /// Works as a stack of previously visited folders: GotoFolder pushes the folder being left,
        /// and GoHistoryBack pops the last entry.
        /// </summary>
        private ArrayList m_history;
        /// <summary>
        /// DocNode results of the last successful OK in Open or Choose mode; it is cleared at the
        /// start of every OK attempt.
        /// </summary>
        private ArrayList m_choice;
        /// <summary>
        /// DocNodeType.Doc means no restriction; any other value limits the type combo, the search
        /// and the save type to that single type.
        /// </summary>
        private DocNodeType m_restrictDocType;
        private DocNodeType m_defDocType;
        /// <summary>
        /// Stays Invalid until a Save-mode OK succeeds, which is also what GetSaveAsDocType returns
        /// before then.
        /// </summary>
        private DocNodeType m_saveDocType;
        private String m_saveName;
        /// <summary>
        /// Static, so the bounds are shared by every instance in the process; empty until the first
        /// dialog closes, and the next dialog then opens at the same place and size.
        /// </summary>
        private static Rectangle m_savedBounds;
        /// <summary>
        /// Exists only in PreviewDoc view mode; null at all other times, which is the flag the
        /// preview methods test.
        /// </summary>
        private PreviewDocCtrl m_previewDocCtrl;
        /// <summary>
        /// The node last loaded into the preview, used to skip reloading when the selection
        /// resolves to the same node again.
        /// </summary>
        private DocNode m_previewDocNode;

        private System.Windows.Forms.ToolBar m_tbPlaces;
        private System.Windows.Forms.ImageList m_ilTbPlaces;
        private System.Windows.Forms.ToolBar m_tbCmd;
        private System.Windows.Forms.ImageList m_ilTbCmd;
        private System.Windows.Forms.ToolBarButton m_tbbPlacesContents;
        private System.Windows.Forms.ToolBarButton m_tbbPlacesRecent;
        private System.Windows.Forms.ToolBarButton m_tbbCmdBack;
        private System.Windows.Forms.ToolBarButton m_tbbCmdUp;
        private System.Windows.Forms.ToolBarButton m_tbbCmdOpenFolder;
        private System.Windows.Forms.ToolBarButton m_tbbCmdSearch;
        private System.Windows.Forms.ToolBarButton m_tbbCmdDelete;
        private System.Windows.Forms.ToolBarButton m_tbbCmdNewFolder;
        private System.Windows.Forms.ToolBarButton m_tbbCmdView;
        private System.Windows.Forms.ToolBarButton m_tbbCmdSep1;
        private System.Windows.Forms.ContextMenu m_menuCmdView;
        private System.Windows.Forms.MenuItem m_mitemCmdViewLargeIcons;
        private System.Windows.Forms.MenuItem m_mitemCmdViewSmallIcons;
        private System.Windows.Forms.MenuItem m_mitemCmdViewList;
        private System.Windows.Forms.MenuItem m_mitemCmdViewDetails;
        private System.Windows.Forms.Button m_btnOK;
        private System.Windows.Forms.Button m_btnCancel;
        private System.Windows.Forms.ToolBarButton m_tbbPlacesAll;
        private ListViewDocExplorer m_lvDoc;
        private DocNodeCombo m_comboDoc;
        private System.Windows.Forms.Label m_labelFindIn;
        private DocNodeTreeCombo m_comboFolder;
        private System.Windows.Forms.ContextMenu m_contextMenuLvDoc;
        private System.Windows.Forms.MenuItem m_mitemLvDocCut;
        private System.Windows.Forms.MenuItem m_mitemLvDocCopy;
        private System.Windows.Forms.MenuItem m_mitemLvDocPaste;
        private System.Windows.Forms.MenuItem m_mitemLvDocSep1;
        private System.Windows.Forms.MenuItem m_mitemLvDocDelete;
        private System.Windows.Forms.MenuItem m_mitemLvDocSep2;
        private System.Windows.Forms.MenuItem m_mitemLvDocNewFolder;
        private System.Windows.Forms.MenuItem m_mitemLvDocRename;
        private System.Windows.Forms.MenuItem m_mitemLvDocSelectAll;
        private DocTypeCombo m_comboDocType;
        private System.Windows.Forms.Label m_labelDocName;
        private System.Windows.Forms.Label m_labelDocType;
        private System.Windows.Forms.MenuItem m_mitemLvDocSep3;
        private System.Windows.Forms.MenuItem m_mitemLvDocProp;
        private System.Windows.Forms.ToolBarButton m_tbbPlacesSearch;
        private System.Windows.Forms.MenuItem m_mitemLvDocClearSearchResult;
        private System.Windows.Forms.MenuItem m_mitemLvDocGotoFolder;
        private ObdaRa.Coach.Frame.CoachHelpProvider helpProvider;
        private System.Windows.Forms.MenuItem m_mitemCmdViewPreviewDoc;
        private System.ComponentModel.IContainer components;

        // Construction
        //

        public static FormDocExplorer CreateOpenDialog()
        {
            // All three factories pass through the mode constructor, so the controls always exist
            // before any caller property is set.
            return new FormDocExplorer(Mode.Open);
        }

        public static FormDocExplorer CreateSaveDialog()
        {
            return new FormDocExplorer(Mode.Save);
        }

        public static FormDocExplorer CreateChooseDialog()
        {
            return new FormDocExplorer(Mode.Choose);
        }

        /// <summary>
        /// Runs neither InitializeComponent nor InitializeForm, so every control and list field
        /// stays null on this path.
        /// </summary>
        protected FormDocExplorer()
        {
        }

        protected FormDocExplorer(Mode mode)
        {
            // The mode has to be set first because InitializeForm reads it to set the caption and
            // the name combo style.
            m_mode = mode;

            InitializeComponent();
            // InitializeForm touches controls, so it must come after InitializeComponent; it does
            // not use m_tree, which is assigned only on the next line.
            InitializeForm();

            // Only the reference is kept here; the tree is loaded in the Load handler.
            m_tree = DocTree.Tree;
        }

        // Overrides
        //

        protected override void Dispose( bool disposing )
		{
			// The container owns the image lists that were created with it, so they are released
			// here along with the form.
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDocExplorer));
            this.m_tbPlaces = new System.Windows.Forms.ToolBar();
            this.m_tbbPlacesContents = new System.Windows.Forms.ToolBarButton();
            this.m_tbbPlacesRecent = new System.Windows.Forms.ToolBarButton();
            this.m_tbbPlacesAll = new System.Windows.Forms.ToolBarButton();
            this.m_tbbPlacesSearch = new System.Windows.Forms.ToolBarButton();
            this.m_ilTbPlaces = new System.Windows.Forms.ImageList(this.components);
            this.m_tbCmd = new System.Windows.Forms.ToolBar();
            this.m_tbbCmdBack = new System.Windows.Forms.ToolBarButton();
            this.m_tbbCmdUp = new System.Windows.Forms.ToolBarButton();
            this.m_tbbCmdOpenFolder = new System.Windows.Forms.ToolBarButton();
            this.m_tbbCmdSep1 = new System.Windows.Forms.ToolBarButton();
            this.m_tbbCmdSearch = new System.Windows.Forms.ToolBarButton();
            this.m_tbbCmdDelete = new System.Windows.Forms.ToolBarButton();
            this.m_tbbCmdNewFolder = new System.Windows.Forms.ToolBarButton();
            this.m_tbbCmdView = new System.Windows.Forms.ToolBarButton();
            this.m_menuCmdView = new System.Windows.Forms.ContextMenu();
            this.m_mitemCmdViewLargeIcons = new System.Windows.Forms.MenuItem();
            this.m_mitemCmdViewSmallIcons = new System.Windows.Forms.MenuItem();
            this.m_mitemCmdViewList = new System.Windows.Forms.MenuItem();
            this.m_mitemCmdViewDetails = new System.Windows.Forms.MenuItem();
            this.m_mitemCmdViewPreviewDoc = new System.Windows.Forms.MenuItem();
            this.m_ilTbCmd = new System.Windows.Forms.ImageList(this.components);
            this.m_btnOK = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_contextMenuLvDoc = new System.Windows.Forms.ContextMenu();
            this.m_mitemLvDocCut = new System.Windows.Forms.MenuItem();
            this.m_mitemLvDocCopy = new System.Windows.Forms.MenuItem();
            this.m_mitemLvDocPaste = new System.Windows.Forms.MenuItem();
            this.m_mitemLvDocSep1 = new System.Windows.Forms.MenuItem();
            this.m_mitemLvDocDelete = new System.Windows.Forms.MenuItem();
            this.m_mitemLvDocRename = new System.Windows.Forms.MenuItem();
            this.m_mitemLvDocSep2 = new System.Windows.Forms.MenuItem();
            this.m_mitemLvDocNewFolder = new System.Windows.Forms.MenuItem();
            this.m_mitemLvDocGotoFolder = new System.Windows.Forms.MenuItem();
            this.m_mitemLvDocSelectAll = new System.Windows.Forms.MenuItem();
            this.m_mitemLvDocClearSearchResult = new System.Windows.Forms.MenuItem();
            this.m_mitemLvDocSep3 = new System.Windows.Forms.MenuItem();
            this.m_mitemLvDocProp = new System.Windows.Forms.MenuItem();
            this.m_labelFindIn = new System.Windows.Forms.Label();
            this.m_labelDocName = new System.Windows.Forms.Label();
            this.m_labelDocType = new System.Windows.Forms.Label();
            this.m_comboDocType = new ObdaRa.Coach.Doc.DocTypeCombo();
            this.m_comboDoc = new ObdaRa.Coach.Doc.DocNodeCombo();
            this.m_comboFolder = new ObdaRa.Coach.Doc.DocNodeTreeCombo();
            this.m_lvDoc = new ObdaRa.Coach.Doc.ListViewDocExplorer();
            this.helpProvider = new ObdaRa.Coach.Frame.CoachHelpProvider();
            this.SuspendLayout();
            // 
            // m_tbPlaces
            // 
            resources.ApplyResources(this.m_tbPlaces, "m_tbPlaces");
            this.m_tbPlaces.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_tbPlaces.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.m_tbbPlacesContents,
            this.m_tbbPlacesRecent,
            this.m_tbbPlacesAll,
            this.m_tbbPlacesSearch});
            this.m_tbPlaces.Divider = false;
            this.m_tbPlaces.ImageList = this.m_ilTbPlaces;
            this.m_tbPlaces.Name = "m_tbPlaces";
            this.helpProvider.SetShowHelp(this.m_tbPlaces, ((bool)(resources.GetObject("m_tbPlaces.ShowHelp"))));
            this.m_tbPlaces.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.TbPlacesButtonClick);
            // 
            // m_tbbPlacesContents
            // 
            resources.ApplyResources(this.m_tbbPlacesContents, "m_tbbPlacesContents");
            this.m_tbbPlacesContents.Name = "m_tbbPlacesContents";
            // 
            // m_tbbPlacesRecent
            // 
            resources.ApplyResources(this.m_tbbPlacesRecent, "m_tbbPlacesRecent");
            this.m_tbbPlacesRecent.Name = "m_tbbPlacesRecent";
            // 
            // m_tbbPlacesAll
            // 
            resources.ApplyResources(this.m_tbbPlacesAll, "m_tbbPlacesAll");
            this.m_tbbPlacesAll.Name = "m_tbbPlacesAll";
            // 
            // m_tbbPlacesSearch
            // 
            resources.ApplyResources(this.m_tbbPlacesSearch, "m_tbbPlacesSearch");
            this.m_tbbPlacesSearch.Name = "m_tbbPlacesSearch";
            // 
            // m_ilTbPlaces
            // 
            this.m_ilTbPlaces.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_ilTbPlaces.ImageStream")));
            this.m_ilTbPlaces.TransparentColor = System.Drawing.Color.Transparent;
            this.m_ilTbPlaces.Images.SetKeyName(0, "");
            this.m_ilTbPlaces.Images.SetKeyName(1, "");
            this.m_ilTbPlaces.Images.SetKeyName(2, "");
            this.m_ilTbPlaces.Images.SetKeyName(3, "");
            this.m_ilTbPlaces.Images.SetKeyName(4, "Extern");
            // 
            // m_tbCmd
            // 
            resources.ApplyResources(this.m_tbCmd, "m_tbCmd");
            this.m_tbCmd.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.m_tbbCmdBack,
            this.m_tbbCmdUp,
            this.m_tbbCmdOpenFolder,
            this.m_tbbCmdSep1,
            this.m_tbbCmdSearch,
            this.m_tbbCmdDelete,
            this.m_tbbCmdNewFolder,
            this.m_tbbCmdView});
            this.m_tbCmd.Divider = false;
            this.m_tbCmd.ImageList = this.m_ilTbCmd;
            this.m_tbCmd.Name = "m_tbCmd";
            this.helpProvider.SetShowHelp(this.m_tbCmd, ((bool)(resources.GetObject("m_tbCmd.ShowHelp"))));
            this.m_tbCmd.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.TbCmdButtonClick);
            // 
            // m_tbbCmdBack
            // 
            resources.ApplyResources(this.m_tbbCmdBack, "m_tbbCmdBack");
            this.m_tbbCmdBack.Name = "m_tbbCmdBack";
            // 
            // m_tbbCmdUp
            // 
            resources.ApplyResources(this.m_tbbCmdUp, "m_tbbCmdUp");
            this.m_tbbCmdUp.Name = "m_tbbCmdUp";
            // 
            // m_tbbCmdOpenFolder
            // 
            resources.ApplyResources(this.m_tbbCmdOpenFolder, "m_tbbCmdOpenFolder");
            this.m_tbbCmdOpenFolder.Name = "m_tbbCmdOpenFolder";
            // 
            // m_tbbCmdSep1
            // 
            this.m_tbbCmdSep1.Name = "m_tbbCmdSep1";
            this.m_tbbCmdSep1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // m_tbbCmdSearch
            // 
            resources.ApplyResources(this.m_tbbCmdSearch, "m_tbbCmdSearch");
            this.m_tbbCmdSearch.Name = "m_tbbCmdSearch";
            // 
            // m_tbbCmdDelete
            // 
            resources.ApplyResources(this.m_tbbCmdDelete, "m_tbbCmdDelete");
            this.m_tbbCmdDelete.Name = "m_tbbCmdDelete";
            // 
            // m_tbbCmdNewFolder
            // 
            resources.ApplyResources(this.m_tbbCmdNewFolder, "m_tbbCmdNewFolder");
            this.m_tbbCmdNewFolder.Name = "m_tbbCmdNewFolder";
            // 
            // m_tbbCmdView
            // 
            this.m_tbbCmdView.DropDownMenu = this.m_menuCmdView;
            resources.ApplyResources(this.m_tbbCmdView, "m_tbbCmdView");
            this.m_tbbCmdView.Name = "m_tbbCmdView";
            this.m_tbbCmdView.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
            // 
            // m_menuCmdView
            // 
            this.m_menuCmdView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_mitemCmdViewLargeIcons,
            this.m_mitemCmdViewSmallIcons,
            this.m_mitemCmdViewList,
            this.m_mitemCmdViewDetails,
            this.m_mitemCmdViewPreviewDoc});
            this.m_menuCmdView.Popup += new System.EventHandler(this.CmdView_Popup);
            // 
            // m_mitemCmdViewLargeIcons
            // 
            this.m_mitemCmdViewLargeIcons.Index = 0;
            resources.ApplyResources(this.m_mitemCmdViewLargeIcons, "m_mitemCmdViewLargeIcons");
            this.m_mitemCmdViewLargeIcons.Click += new System.EventHandler(this.CmdViewLargeIcons_Click);
            // 
            // m_mitemCmdViewSmallIcons
            // 
            this.m_mitemCmdViewSmallIcons.Index = 1;
            resources.ApplyResources(this.m_mitemCmdViewSmallIcons, "m_mitemCmdViewSmallIcons");
            this.m_mitemCmdViewSmallIcons.Click += new System.EventHandler(this.CmdViewSmallIcons_Click);
            // 
            // m_mitemCmdViewList
            // 
            this.m_mitemCmdViewList.Index = 2;
            resources.ApplyResources(this.m_mitemCmdViewList, "m_mitemCmdViewList");
            this.m_mitemCmdViewList.Click += new System.EventHandler(this.CmdViewList_Click);
            // 
            // m_mitemCmdViewDetails
            // 
            this.m_mitemCmdViewDetails.Index = 3;
            resources.ApplyResources(this.m_mitemCmdViewDetails, "m_mitemCmdViewDetails");
            this.m_mitemCmdViewDetails.Click += new System.EventHandler(this.CmdViewDetails_Click);
            // 
            // m_mitemCmdViewPreviewDoc
            // 
            this.m_mitemCmdViewPreviewDoc.Index = 4;
            resources.ApplyResources(this.m_mitemCmdViewPreviewDoc, "m_mitemCmdViewPreviewDoc");
            this.m_mitemCmdViewPreviewDoc.Click += new System.EventHandler(this.CmdViewPreviewDoc_Click);
            // 
            // m_ilTbCmd
            // 
            this.m_ilTbCmd.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_ilTbCmd.ImageStream")));
            this.m_ilTbCmd.TransparentColor = System.Drawing.Color.Transparent;
            this.m_ilTbCmd.Images.SetKeyName(0, "");
            this.m_ilTbCmd.Images.SetKeyName(1, "");
            this.m_ilTbCmd.Images.SetKeyName(2, "");
            this.m_ilTbCmd.Images.SetKeyName(3, "");
            this.m_ilTbCmd.Images.SetKeyName(4, "");
            this.m_ilTbCmd.Images.SetKeyName(5, "");
            this.m_ilTbCmd.Images.SetKeyName(6, "");
            // 
            // m_btnOK
            // 
            resources.ApplyResources(this.m_btnOK, "m_btnOK");
            this.m_btnOK.Name = "m_btnOK";
            this.helpProvider.SetShowHelp(this.m_btnOK, ((bool)(resources.GetObject("m_btnOK.ShowHelp"))));
            this.m_btnOK.Click += new System.EventHandler(this.OK_Click);
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
            this.m_btnCancel.CausesValidation = false;
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Name = "m_btnCancel";
            this.helpProvider.SetShowHelp(this.m_btnCancel, ((bool)(resources.GetObject("m_btnCancel.ShowHelp"))));
            // 
            // m_contextMenuLvDoc
            // 
            this.m_contextMenuLvDoc.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_mitemLvDocCut,
            this.m_mitemLvDocCopy,
            this.m_mitemLvDocPaste,
            this.m_mitemLvDocSep1,
            this.m_mitemLvDocDelete,
            this.m_mitemLvDocRename,
            this.m_mitemLvDocSep2,
            this.m_mitemLvDocNewFolder,
            this.m_mitemLvDocGotoFolder,
            this.m_mitemLvDocSelectAll,
            this.m_mitemLvDocClearSearchResult,
            this.m_mitemLvDocSep3,
            this.m_mitemLvDocProp});
            this.m_contextMenuLvDoc.Popup += new System.EventHandler(this.ContextMenuLvDocPopup);
            // 
            // m_mitemLvDocCut
            // 
            this.m_mitemLvDocCut.Index = 0;
            resources.ApplyResources(this.m_mitemLvDocCut, "m_mitemLvDocCut");
            this.m_mitemLvDocCut.Click += new System.EventHandler(this.CmdLvDocCut);
            // 
            // m_mitemLvDocCopy
            // 
            this.m_mitemLvDocCopy.Index = 1;
            resources.ApplyResources(this.m_mitemLvDocCopy, "m_mitemLvDocCopy");
            this.m_mitemLvDocCopy.Click += new System.EventHandler(this.CmdLvDocCopy);
            // 
            // m_mitemLvDocPaste
            // 
            this.m_mitemLvDocPaste.Index = 2;
            resources.ApplyResources(this.m_mitemLvDocPaste, "m_mitemLvDocPaste");
            this.m_mitemLvDocPaste.Click += new System.EventHandler(this.CmdLvDocPaste);
            // 
            // m_mitemLvDocSep1
            // 
            this.m_mitemLvDocSep1.Index = 3;
            resources.ApplyResources(this.m_mitemLvDocSep1, "m_mitemLvDocSep1");
            // 
            // m_mitemLvDocDelete
            // 
            this.m_mitemLvDocDelete.Index = 4;
            resources.ApplyResources(this.m_mitemLvDocDelete, "m_mitemLvDocDelete");
            this.m_mitemLvDocDelete.Click += new System.EventHandler(this.CmdLvDocDelete);
            // 
            // m_mitemLvDocRename
            // 
            this.m_mitemLvDocRename.Index = 5;
            resources.ApplyResources(this.m_mitemLvDocRename, "m_mitemLvDocRename");
            this.m_mitemLvDocRename.Click += new System.EventHandler(this.CmdLvDocRename);
            // 
            // m_mitemLvDocSep2
            // 
            this.m_mitemLvDocSep2.Index = 6;
            resources.ApplyResources(this.m_mitemLvDocSep2, "m_mitemLvDocSep2");
            // 
            // m_mitemLvDocNewFolder
            // 
            this.m_mitemLvDocNewFolder.Index = 7;
            resources.ApplyResources(this.m_mitemLvDocNewFolder, "m_mitemLvDocNewFolder");
            this.m_mitemLvDocNewFolder.Click += new System.EventHandler(this.CmdLvDocNewFolder);
            // 
            // m_mitemLvDocGotoFolder
            // 
            this.m_mitemLvDocGotoFolder.Index = 8;
            resources.ApplyResources(this.m_mitemLvDocGotoFolder, "m_mitemLvDocGotoFolder");
            this.m_mitemLvDocGotoFolder.Click += new System.EventHandler(this.CmdLvDocGotoFolder);
            // 
            // m_mitemLvDocSelectAll
            // 
            this.m_mitemLvDocSelectAll.Index = 9;
            resources.ApplyResources(this.m_mitemLvDocSelectAll, "m_mitemLvDocSelectAll");
            this.m_mitemLvDocSelectAll.Click += new System.EventHandler(this.CmdLvDocSelectAll);
            // 
            // m_mitemLvDocClearSearchResult
            // 
            this.m_mitemLvDocClearSearchResult.Index = 10;
            resources.ApplyResources(this.m_mitemLvDocClearSearchResult, "m_mitemLvDocClearSearchResult");
            this.m_mitemLvDocClearSearchResult.Click += new System.EventHandler(this.CmdLvDocClearSearchResult);
            // 
            // m_mitemLvDocSep3
            // 
            this.m_mitemLvDocSep3.Index = 11;
            resources.ApplyResources(this.m_mitemLvDocSep3, "m_mitemLvDocSep3");
            // 
            // m_mitemLvDocProp
            // 
            this.m_mitemLvDocProp.Index = 12;
            resources.ApplyResources(this.m_mitemLvDocProp, "m_mitemLvDocProp");
            this.m_mitemLvDocProp.Click += new System.EventHandler(this.CmdLvDocProp);
            // 
            // m_labelFindIn
            // 
            resources.ApplyResources(this.m_labelFindIn, "m_labelFindIn");
            this.m_labelFindIn.Name = "m_labelFindIn";
            this.helpProvider.SetShowHelp(this.m_labelFindIn, ((bool)(resources.GetObject("m_labelFindIn.ShowHelp"))));
            // 
            // m_labelDocName
            // 
            resources.ApplyResources(this.m_labelDocName, "m_labelDocName");
            this.m_labelDocName.Name = "m_labelDocName";
            this.helpProvider.SetShowHelp(this.m_labelDocName, ((bool)(resources.GetObject("m_labelDocName.ShowHelp"))));
            // 
            // m_labelDocType
            // 
            resources.ApplyResources(this.m_labelDocType, "m_labelDocType");
            this.m_labelDocType.Name = "m_labelDocType";
            this.helpProvider.SetShowHelp(this.m_labelDocType, ((bool)(resources.GetObject("m_labelDocType.ShowHelp"))));
            // 
            // m_comboDocType
            // 
            resources.ApplyResources(this.m_comboDocType, "m_comboDocType");
            this.m_comboDocType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.m_comboDocType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_comboDocType.Name = "m_comboDocType";
            this.m_comboDocType.SelectedDocNodeType = ObdaRa.Coach.Doc.DocNodeType.Doc;
            this.helpProvider.SetShowHelp(this.m_comboDocType, ((bool)(resources.GetObject("m_comboDocType.ShowHelp"))));
            this.m_comboDocType.SelectionChangeCommitted += new System.EventHandler(this.ComboDocTypeSelectionChangeCommitted);
            // 
            // m_comboDoc
            // 
            resources.ApplyResources(this.m_comboDoc, "m_comboDoc");
            this.m_comboDoc.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.m_comboDoc.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_comboDoc.Name = "m_comboDoc";
            this.m_comboDoc.SelectedDocNode = null;
            this.helpProvider.SetShowHelp(this.m_comboDoc, ((bool)(resources.GetObject("m_comboDoc.ShowHelp"))));
            this.m_comboDoc.SelectionChangeCommitted += new System.EventHandler(this.ComboDocSelectionChangeCommitted);
            // 
            // m_comboFolder
            // 
            resources.ApplyResources(this.m_comboFolder, "m_comboFolder");
            this.m_comboFolder.DropDownHeight = 0;
            this.m_comboFolder.Name = "m_comboFolder";
            this.m_comboFolder.SelectedDocNode = null;
            this.m_comboFolder.SettingNameDropDownSize = "DocNodeTreeDropDownSize";
            this.helpProvider.SetShowHelp(this.m_comboFolder, ((bool)(resources.GetObject("m_comboFolder.ShowHelp"))));
            this.m_comboFolder.SelectionChangeCommitted += new System.EventHandler(this.ComboFolderSelectionChangeCommitted);
            // 
            // m_lvDoc
            // 
            this.m_lvDoc.AllowColumnReorder = true;
            this.m_lvDoc.AllowDrop = true;
            resources.ApplyResources(this.m_lvDoc, "m_lvDoc");
            this.m_lvDoc.ContextMenu = this.m_contextMenuLvDoc;
            this.m_lvDoc.HideSelection = false;
            this.m_lvDoc.LabelEdit = true;
            this.m_lvDoc.Name = "m_lvDoc";
            this.helpProvider.SetShowHelp(this.m_lvDoc, ((bool)(resources.GetObject("m_lvDoc.ShowHelp"))));
            this.m_lvDoc.SingleSelectedDocNode = null;
            this.m_lvDoc.SingleSelectedFolder = null;
            this.m_lvDoc.UseCompatibleStateImageBehavior = false;
            this.m_lvDoc.View = System.Windows.Forms.View.Details;
            this.m_lvDoc.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.ListViewAfterLabelEdit);
            this.m_lvDoc.SelectedIndexChanged += new System.EventHandler(this.ListViewSelectedIndexChanged);
            this.m_lvDoc.DoubleClick += new System.EventHandler(this.ListViewDocDoubleClick);
            // 
            // helpProvider
            // 
            resources.ApplyResources(this.helpProvider, "helpProvider");
            // 
            // FormDocExplorer
            // 
            this.AcceptButton = this.m_btnOK;
            this.CancelButton = this.m_btnCancel;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.m_labelDocName);
            this.Controls.Add(this.m_comboDocType);
            this.Controls.Add(this.m_comboDoc);
            this.Controls.Add(this.m_comboFolder);
            this.Controls.Add(this.m_labelFindIn);
            this.Controls.Add(this.m_lvDoc);
            this.Controls.Add(this.m_btnOK);
            this.Controls.Add(this.m_tbCmd);
            this.Controls.Add(this.m_tbPlaces);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_labelDocType);
            this.helpProvider.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormDocExplorer";
            this.helpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Load += new System.EventHandler(this.FormDocExplorer_Load);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.FormDocExplorer_Layout);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

        // Form initialization
        //

        private void InitializeForm()
        {
            // Sets up the state that the Load handler and the output methods depend on, before any
            // caller setters run.
            m_history = new ArrayList();
            m_choice = new ArrayList();
            m_saveName = String.Empty;
            m_restrictDocType = DocNodeType.Doc;
            // Reads the remembered type and falls back to DocExercise; a DefaultDocType set by the
            // caller afterwards replaces it.
            m_defDocType = GetMRUDocType();
            m_saveDocType = DocNodeType.Invalid;

            // Restores bounds only after an earlier instance has closed; Manual start position is
            // needed so that Windows does not reposition the form over the assigned bounds.
            if (!m_savedBounds.IsEmpty)
            {
                StartPosition = FormStartPosition.Manual;
                Bounds = FormDocExplorer.m_savedBounds;
            }

            m_lvDoc.SetOKButton(m_btnOK);

            // False keeps the restored mode from being written back. If the mode is PreviewDoc the
            // pane is created now, but its first refresh is skipped because the window handle does
            // not exist yet.
            SetViewMode(GetMRUViewMode(), false);

            if (m_mode == Mode.Save)
            {
                Text = ResMgr.GetString("UI_FormDocExplorer_CaptionSave");
                // DropDown lets the user type a new document name; in other modes the DropDownList
                // style limits the combo to existing entries.
                m_comboDoc.DropDownStyle = ComboBoxStyle.DropDown;
            }

            m_comboDoc.Select();
            m_comboDoc.Focus();
        }

        private void FormDocExplorer_Load(object sender, EventArgs e)
        {
            // BusyClass is held for the whole initial load, which includes loading the tree and
            // filling every combo and the list.
            using (new BusyClass())
            {
                InitializeContents();
            }
        }

        private void InitializeContents()
        {
            // Gives m_curFolder a value before GotoFolder runs below, because the later steps and
            // GotoFolder itself read it.
            m_curFolder = m_tree.Load();

            // Restricted to only one doc type
            // 
            if (m_restrictDocType == DocNodeType.Doc)
            {
                // Unrestricted: the combo lists all types and starts on the default type.
                m_comboDocType.FillAllDocNodeTypes();
                m_comboDocType.SelectedDocNodeType = m_defDocType;
            }
            else
            {
                // Restricted: the default becomes the restricted type and the combo offers only
                // that type.
                m_defDocType = m_restrictDocType;
                m_comboDocType.FillDocNodeTypes(new DocNodeType[] { m_restrictDocType });
            }

            // The name combo lists the Recent folder's children; SetDocTypeFilter then narrows
            // them and fills the combo.
            m_comboDoc.NodeParent = m_tree.FolderRecent;
            SetDocTypeFilter();

            // Init tree combo
            // 
            m_comboFolder.Tree = m_tree;
            // FolderExtDS nodes are shown in the folder tree combo only when file source plugins
            // exist.
            if (PluginManager.HasFileSourcePlugins)
            {
                m_comboFolder.Filter = new DocFilterNodeType(
                    new DocNodeType[]
                    {
                        DocNodeType.FolderContents,
                        DocNodeType.FolderRecent,
                        DocNodeType.FolderAll,
                        DocNodeType.FolderSearch,
                        DocNodeType.FolderUser,
                        DocNodeType.FolderExtDS
                    }
                );
            }
            else
            {
                m_comboFolder.Filter = new DocFilterNodeType(
                    new DocNodeType[]
                    {
                        DocNodeType.FolderContents,
                        DocNodeType.FolderRecent,
                        DocNodeType.FolderAll,
                        DocNodeType.FolderSearch,
                        DocNodeType.FolderUser
                    }
                );
            }

            m_comboFolder.Settings = CoachOpt.GetSettings(CoachOpt.Layout);

            // The folder-editing verb opens the editable folder tree dialog, so it is offered only
            // in the modes that can edit.
            if (IsEditable)
            {
                m_comboFolder.AddVerb(ResMgr.GetString("UI_FolderTreeCombo_VerbEditFolders"),
                    new EventHandler(VerbOpenFolder));
            }

            // Init places bar
            //
            m_tbbPlacesContents.Tag = DocNodeType.FolderContents;
            // The Tag holds the folder type; TbPlacesButtonClick dispatches on it and
            // UpdateButtons compares it with the current folder's type to decide which button
            // shows as pushed.
            m_tbbPlacesRecent.Tag = DocNodeType.FolderRecent;
            m_tbbPlacesAll.Tag = DocNodeType.FolderAll;
            m_tbbPlacesSearch.Tag = DocNodeType.FolderSearch;

            ToolBarButton btn;
            foreach (ICAFileSourcePlugin plugin in PluginManager.FileSourcePlugins)
            {
                // Every plugin button shares the FolderExtDS tag, so the button text (the plugin
                // name) is what identifies the plugin's folder later.
                btn = new ToolBarButton(plugin.Name);
                btn.Tag = DocNodeType.FolderExtDS;
                if (plugin.Icon != null)
                {
                    m_ilTbPlaces.Images.Add(plugin.Icon);
                    // The icon was just appended, so its index is the last one in the list.
                    btn.ImageIndex = m_ilTbPlaces.Images.Count - 1;
                }
                else
                {
                    // Plugins without an icon use the image named Extern, which
                    // InitializeComponent registers in the places image list.
                    btn.ImageKey = "Extern";
                }

                m_tbPlaces.Buttons.Add(btn);
            }

            // Get initial folder
            // 
            DocNode initFolder = GetInitFolder();
            // False keeps the starting folder out of the history, so Back starts disabled.
            GotoFolder(initFolder, false);

            // Get initial doc
            if (m_mode == Mode.Save)
            {
                // Save mode preselects the active document, or puts its title in the name field;
                // the other modes preselect the remembered document.
                SelectActiveDoc();
            }
            else
            {
                SelectMRUDoc();
            }
        }

        /// <summary>
        /// Checks in this order: the folder of the active non-external document, the remembered
        /// folder if it still resolves to a folder, and finally the Contents folder.
        /// </summary>
        private DocNode GetInitFolder()
        {
            DocNode initFolder = null;

            Document doc = AppData.DocMgr.ActiveDocument;
            if (doc != null && !doc.IsExternal)
            {
                initFolder = doc.Folder;
                if (initFolder != null)
                {
                    return initFolder;
                }
            }

            initFolder = FindMRUFolder();
            if (initFolder != null && initFolder.IsFolder)
            {
                return initFolder;
            }

            return m_tree.FolderContents;
        }

        protected override void OnClosed(EventArgs e)
        {
            // Stored in the static field so the next dialog opens with the same bounds; the list
            // column layout is saved at the same point.
            m_savedBounds = Bounds;
            m_lvDoc.SaveColumnLayout();

            base.OnClosed(e);
        }

        // MRU
        //

        private DocNode FindMRUFolder()
        {
            return m_tree.FindMRUNode(CoachOpt.MRU.Folder);
        }

        private DocNode FindMRUDoc()
        {
            DocNodeType docType = SelectedOrDefDocNodeType;
            // Templates and other documents are remembered under separate names, chosen by the
            // current effective type.
            String MRUDoc = docType == DocNodeType.DocExerciseTemplate ?
                CoachOpt.MRU.DocTemplate : CoachOpt.MRU.Doc;

            if (MRUDoc != null && MRUDoc.Length > 0)
            {
                // Looks only in the current folder, so the remembered document is found only when
                // the starting folder contains it.
                return m_curFolder.FindDocByName(docType, MRUDoc);
            }
            else
            {
                return null;
            }
        }

        private DocNodeType GetMRUDocType()
        {
            DocNodeType docType = DocNodeType.DocExercise;

            String MRUType = CoachOpt.MRU.DocType;
            if (MRUType != null && MRUType.Length > 0)
            {
                try
                {
                    // Enum.Parse throws on unknown text and the catch keeps DocExercise; a value
                    // that parses but is not one of the three document types, such as FolderAll,
                    // is also ignored.
                    DocNodeType type = (DocNodeType)Enum.Parse(typeof(DocNodeType), MRUType);
                    if (type == DocNodeType.Doc
                        || type == DocNodeType.DocExercise || type == DocNodeType.DocExerciseTemplate)
                    {
                        docType = type;
                    }
                }
                catch
                {
                    // do nothing
                }
            }

            return docType;
        }

        private void SelectMRUDoc()
        {
            DocNode mruDoc = FindMRUDoc();
            if (mruDoc != null && mruDoc.IsDoc)
            {
                m_lvDoc.SingleSelectedDocNode = mruDoc;
            }
        }

        private void SelectActiveDoc()
        {
            Document activeDoc = AppData.DocMgr.ActiveDocument;
            if (activeDoc != null)
            {
                String docName = activeDoc.Title;
                // Matches by title and type within the current folder only.
                DocNode node = m_curFolder.FindDocByName(activeDoc.NodeType, docName);
                if (node != null)
                {
                    m_lvDoc.SingleSelectedDocNode = node;
                }
                else
                {
                    // When no document in the folder matches, the title goes into the name field
                    // so that pressing OK saves under it.
                    m_comboDoc.Text = docName;
                }
            }
        }

        private void SaveMRUFolder(DocNode curDoc)
        {
            // A search-results folder is never remembered itself; the parent of the OKed document
            // is stored instead. A null document in that folder leaves the stored folder
            // unchanged.
            DocNode docFolder = m_curFolder;
            if (m_curFolder.NodeType == DocNodeType.FolderSearch)
            {
                // Doc came from search results, 
                // save doc folder if we OKed a doc in the search list
                if (curDoc != null && curDoc.IsDoc)
                {
                    docFolder = curDoc.Parent;
                }
                else
                {
                    docFolder = null;
                }
            }

            if (docFolder != null)
            {
                // Stores the node's MRUId, which FindMRUFolder later resolves back to a node
                // through the tree.
                CoachOpt.MRU.Folder = docFolder.MRUId;
            }
        }

        private void SaveMRUDoc(DocNode doc)
        {
            // Stores the name under the slot for the node's type, so templates and other documents
            // are remembered separately.
            SaveMRUDocName(doc.NodeType, doc.Name);
        }

        private void SaveMRUDocName(DocNodeType docType, String docName)
        {
            if (docType == DocNodeType.DocExerciseTemplate)
            {
                CoachOpt.MRU.DocTemplate = docName;
            }
            else
            {
                CoachOpt.MRU.Doc = docName;
            }
        }

        private void SaveMRUDocType(DocNodeType docType)
        {
            // Stored as the enum name, which GetMRUDocType parses back.
            CoachOpt.MRU.DocType = docType.ToString();
        }

        private ViewMode GetMRUViewMode()
        {
            String MRUViewMode = CoachOpt.MRU.DocExplorerViewMode;
            // Details is used when nothing is stored or the stored text is not a ViewMode name.
            ViewMode viewMode = ViewMode.Details;

            if (MRUViewMode != null && MRUViewMode.Length > 0)
            {
                try
                {
                    viewMode = (ViewMode)Enum.Parse(typeof(ViewMode), MRUViewMode);
                }
                catch
                {
                }
            }

            return viewMode;
        }

        private void SaveMRUViewMode()
        {
            CoachOpt.MRU.DocExplorerViewMode = m_viewMode.ToString();
        }

        // Utility
        //

        private bool IsEditable
        {
            // Choose mode is read-only; the other two modes may change the tree.
            get { return m_mode != Mode.Choose; }
        }

        // Get ouput
        //

        /// <summary>
        /// Returns the number of docs in the choice, which will be
        /// larger than 1 only if files were selected externally.
        /// </summary>
        /// <returns></returns>
        public int GetDocCount()
        {
            // Counts the documents picked by the last OK in Open or Choose mode; it stays zero in
            // Save mode, which never fills the list.
            return m_choice.Count;
        }

        public DocNode GetDoc()
        {
            if (m_choice.Count == 0)
            {
                return null;
            }

            // First of the picked documents; its name and folder are the ones stored as most
            // recently used.
            return (DocNode)m_choice[0];
        }

        public IEnumerable GetDocs()
        {
            return m_choice;
        }

        public DocNode GetSaveAsFolder()
        {
            if (m_mode != Mode.Save)
            {
                return null;
            }

            // In Save mode, the folder that was current when OK was pressed, which
            // ProcessDefaultAction has already checked can hold a new document.
            return m_curFolder;
        }

        public String GetSaveAsName()
        {
            if (m_mode != Mode.Save)
            {
                return String.Empty;
            }

            return m_saveName;
        }

        public DocNodeType GetSaveAsDocType()
        {
            if (m_mode != Mode.Save)
            {
                return DocNodeType.Invalid;
            }

            return m_saveDocType;
        }

        // UI events
        //

        private void OK_Click(object sender, EventArgs e)
        {
            bool gotoFolder = false;

            // HadFocusOnOK covers the case where the list had focus just before the OK button took
            // it, so Enter or OK still acts on the list selection.
            if (m_lvDoc.Focused || m_lvDoc.HadFocusOnOK)
            {
                // Item list gets the OK click
                // 
                m_lvDoc.ResetFocusOnOK();
                gotoFolder = true;
            }

            ProcessDefaultAction(gotoFolder);
        }

        private void ProcessDefaultAction(bool bGotoFolder)
        {
            // Get folder if focus is on list
            //

            if (bGotoFolder)
            {
                // A single selected folder is opened and the dialog stays up; GotoFolder returns
                // false for null or non-folders, so the code then goes on to pick documents.
                DocNode folder = m_lvDoc.SingleSelectedFolder;
                if (GotoFolder(folder))
                {
                    return;
                }
            }

            // Clearing first means a failed attempt leaves no results from an earlier one.
            m_choice.Clear();

            if (m_mode == Mode.Open || m_mode == Mode.Choose)
            {
                // Open or Choose mode
                // Work off current doc list
                // 
                m_lvDoc.GetSelectedDocNodesDoc(m_choice);

                // Nothing usable in the list, so the document selected in the name combo is used
                // instead; typed text that matches no node is ignored in these modes.
                if (m_choice.Count == 0)
                {
                    // Try filename field
                    // 
                    DocNodeDoc selDoc = m_comboDoc.SelectedDocNode as DocNodeDoc;
                    if (selDoc != null)
                    {
                        m_choice.Add(selDoc);
                    }
                }

                // The dialog closes only with at least one document; otherwise OK just leaves the
                // dialog open.
                if (m_choice.Count > 0)
                {
                    // Save MRU info and return true
                    // 
                    DocNode doc = (DocNode)m_choice[0];
                    SaveMRUDoc(doc);
                    SaveMRUFolder(doc);
                    DialogResult = DialogResult.OK;
                }
            }
            else
            {
                // Save mode
                // Work off docname field and current folder
                // 
                if (m_curFolder == null)
                {
                    // Needed to be able to save a doc
                    // 
                    return;
                }

                // Save mode ignores the list selection and uses the trimmed text of the name field
                // together with the current folder.
                String docName = m_comboDoc.Text.Trim();
                if (docName.Length == 0)
                {
                    return;
                }

                // Invalid names are reported and the dialog stays open so the user can edit the
                // name.
                if (!NameMgr.IsValidName(docName))
                {
                    MsgBox.Show(ResMgr.GetString("Messages_DocNode_InvalidName", docName));
                    return;
                }

                // Some folders cannot take documents; the user is told which folder and the dialog
                // stays open.
                if (!m_curFolder.CanCreateDoc())
                {
                    MsgBox.Show(ResMgr.GetString("Messages_FormDocExplorer_CantSaveDocInFolder",
                        m_curFolder.Name));
                    return;
                }

                // Resolved here so the duplicate check and the caller's GetSaveAsDocType use the
                // same type.
                m_saveDocType = SelectedOrDefDocNodeType;

                // Duplicates are looked up by type and name in the current folder; the overwrite
                // prompt defaults to No, and anything but Yes keeps the dialog open.
                DocNode docDup = m_curFolder.FindDocByName(m_saveDocType, docName);
                if (docDup != null)
                {
                    // Doc names must be unique
                    // 
                    if (MsgBox.Show(ResMgr.GetString("Messages_DocNode_PromptOverwriteDoc",
                            m_curFolder.Name, docDup.Name),
                            MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                    {
                        return;
                    }
                }

                // Save MRU info and return true
                // 
                m_saveName = docName;
                // Passing null stores the current folder, or nothing when the current folder is
                // the search-results folder.
                SaveMRUDocName(m_saveDocType, docName);
                SaveMRUFolder(null);
                DialogResult = DialogResult.OK;
            }
        }

        private void ComboDocSelectionChangeCommitted(Object sender, EventArgs e)
        {
            // Keeps the list selection in step with the name combo, then updates the buttons for
            // the new selection.
            m_lvDoc.SingleSelectedDocNode = m_comboDoc.SelectedDocNode;
            UpdateButtonsSel();
        }

        // Combo doc type
        //

        public DocNodeType DefaultDocType
        {
            // Has effect only if set before the form loads, where it becomes the type combo's
            // starting selection.
            set { m_defDocType = value; }
        }

        public DocNodeType RestrictedDocType
        {
            // Has effect only if set before the form loads; any value other than Doc limits the
            // dialog to that one type.
            set { m_restrictDocType = value; }
        }

        private DocNodeType SelectedOrDefDocNodeType
        {
            get
            {
                // Example: unrestricted, the combo shows Doc (all types) and the default is Doc,
                // so the result is DocExercise; with a DocExerciseTemplate default the result is
                // the template type.
                if (m_restrictDocType != DocNodeType.Doc)
                {
                    // Restricted doc type
                    // 
                    return m_restrictDocType;
                }
                else
                {
                    // Try combo doc type field, otherwise use default doc type
                    // 
                    DocNodeType docType = m_comboDocType.SelectedDocNodeType;
                    if (docType == DocNodeType.Doc)
                    {
                        if (m_defDocType == DocNodeType.Doc)
                        {
                            return DocNodeType.DocExercise;
                        }
                        else
                        {
                            return m_defDocType;
                        }
                    }
                    else
                    {
                        return docType;
                    }
                }
            }
        }

        private void SetDocTypeFilter()
        {
            DocNodeType docType = m_comboDocType.SelectedDocNodeType;

            // The limit filter is always applied; when a single type is chosen it is combined with
            // a filter on that type.
            DocFilter filterLimit = new DocFilterLimit(15);
            
            m_comboDoc.Filter = docType == DocNodeType.Doc ?
                filterLimit : new DocFilterCombine(
                    new DocFilter[] {
                        new DocFilterNodeType(new DocNodeType[] { docType }),
                        filterLimit
                    }
                );

            // Refills the name combo with the new filter, then gives the list the same type so
            // both show the same kinds of document.
            m_comboDoc.Fill();

            m_lvDoc.DocNodeTypeFilter = docType;
        }

        private void ComboDocTypeSelectionChangeCommitted(Object sender, EventArgs e)
        {
            OnSelectionChangeDocType();
        }

        private void OnSelectionChangeDocType()
        {
            SetDocTypeFilter();
            // Stores the combo's own value, which may be Doc, and GetMRUDocType accepts it on the
            // next open.
            SaveMRUDocType(m_comboDocType.SelectedDocNodeType);
        }

        private void SelectDocType(DocNodeType docType)
        {
            // A restricted dialog keeps its one type whatever the search asks for.
            if (m_restrictDocType != DocNodeType.Doc)
            {
                // Ignore if doc type was already restricted
                // 
                return;
            }

            DocNodeType curDocType = m_comboDocType.SelectedDocNodeType;
            // Switches only when the combo shows a specific type different from the requested one;
            // when it shows Doc, every type is already visible.
            if (curDocType != DocNodeType.Doc && curDocType != docType)
            {
                m_comboDocType.SelectedDocNodeType = docType;
                OnSelectionChangeDocType();
            }
        }

        private void FillDocList(DocNode folder)
        {
            m_lvDoc.Fill(folder);
        }

        // Folder navigation
        //

        private bool CanGotoFolder(DocNode folder)
        {
            // Null and non-folder nodes cannot be entered; GotoParentFolder at the top of the tree
            // relies on this.
            return folder != null && folder.IsFolder;
        }

        private bool GotoFolder(DocNode folder)
        {
            return GotoFolder(folder, true);
        }

        private bool GotoFolder(DocNode folder, bool addToHistory)
        {
            if (!CanGotoFolder(folder))
            {
                return false;
            }

            // Action folders are not entered; the search action opens the search dialog. Returning
            // true makes OK treat the click as handled, so nothing is picked.
            if (folder.IsActionFolder)
            {
                DocNodeType type = folder.NodeType;
                if (type == DocNodeType.FolderActionSearch)
                {
                    SearchDocuments();
                }

                return true;
            }

            // Re-entering the current folder, as the refresh calls do, never adds a history entry.
            if (addToHistory && folder != m_curFolder)
            {
                m_history.Add(m_curFolder);
            }

            // The combo and list are filled before m_curFolder changes; SaveMRUFolder and
            // UpdateButtons must run after, because they read the new folder.
            m_comboFolder.Fill(folder);
            FillDocList(folder);

            m_curFolder = folder;

            SaveMRUFolder(null);

            UpdateButtons();

            return true;
        }

        private void GotoParentFolder()
        {
            // At the root, Parent is not a folder, so GotoFolder returns false and nothing
            // changes.
            GotoFolder(m_curFolder.Parent);
        }

        private void GoHistoryBack()
        {
            // Navigates with addToHistory false and only then removes the entry, so going back
            // never adds the folder being left.
            int pos = m_history.Count - 1;
            if (pos >= 0)
            {
                GotoFolder((DocNode)m_history[pos], false);
                m_history.RemoveAt(pos);
                UpdateButtons();
            }
        }

        private void ComboFolderSelectionChangeCommitted(Object sender, EventArgs e)
        {
            GotoFolder(m_comboFolder.SelectedDocNode);
        }

        // Update UI
        //

        private void UpdateButtons()
        {
            // Up is enabled only when the parent is a real folder; Back only when there is
            // history.
            m_tbbCmdUp.Enabled = CanGotoFolder(m_curFolder.Parent);
            m_tbbCmdBack.Enabled = m_history.Count > 0;
            m_tbbCmdNewFolder.Enabled = IsEditable && m_curFolder.CanCreateFolder();

            DocNodeType docType = m_curFolder.NodeType;
            foreach( ToolBarButton btn in m_tbPlaces.Buttons)
            {
                // Each places button shows as pushed when its tag matches the current folder's
                // type; plugin buttons share FolderExtDS, so among them only the one whose text
                // equals the folder name stays pushed.
                btn.Pushed = btn.Tag is DocNodeType
                    && ((DocNodeType)btn.Tag == docType);
                if (btn.Pushed && ((DocNodeType)btn.Tag == DocNodeType.FolderExtDS))
                {
                    btn.Pushed = btn.Text == m_curFolder.Name;
                }
            }

            UpdateButtonsSel();
        }

        private void UpdateButtonsSel()
        {
            m_tbbCmdDelete.Enabled = IsEditable && m_lvDoc.CanDelete();
            UpdateOKButtonText();
            if (m_mode == Mode.Save)
            {
                // Save mode allows OK with nothing selected, since the typed name is enough, but
                // not with several items selected.
                m_btnOK.Enabled = !m_lvDoc.HasMultipleSelection();
            }
            else
            {
                // Open and Choose need either a list selection or a document in the name combo.
                m_btnOK.Enabled = m_lvDoc.HasSelection() || m_comboDoc.SelectedDocNode != null;
            }

            UpdatePreviewDoc();
        }

        private void UpdateOKButtonText()
        {
            if (m_mode != Mode.Save)
            {
                return;
            }

            String key;
            // With a folder selected in the focused list, OK opens that folder, so the caption
            // says Open instead of Save.
            if (m_lvDoc.Focused && m_lvDoc.SingleSelectedFolder != null)
            {
                key = "UI_FormDocExplorer_ButtonOKOpen";
            }
            else
            {
                key = "UI_FormDocExplorer_ButtonOKSave";
            }

            m_btnOK.Text = ResMgr.GetString(key);
        }

        private void ContextMenuLvDocPopup(object sender, System.EventArgs e)
        {
            bool canEdit = IsEditable;

            m_mitemLvDocCut.Enabled = canEdit && m_lvDoc.CanCut();
            m_mitemLvDocCopy.Enabled = canEdit && m_lvDoc.CanCopy();
            m_mitemLvDocPaste.Enabled = canEdit && m_lvDoc.CanPaste();
            m_mitemLvDocDelete.Enabled = canEdit && m_lvDoc.CanDelete();
            m_mitemLvDocNewFolder.Enabled = canEdit && m_curFolder.CanCreateFolder();
            m_mitemLvDocGotoFolder.Enabled = m_lvDoc.HasSingleDocSelection();
            m_mitemLvDocRename.Enabled = canEdit && m_lvDoc.CanRename();
            m_mitemLvDocProp.Enabled = m_lvDoc.HasDocSelection();
            // Clearing search results makes sense only inside the search folder, so the item is
            // hidden everywhere else.
            m_mitemLvDocClearSearchResult.Visible = m_curFolder != null &&
                m_curFolder.NodeType == DocNodeType.FolderSearch;
        }

        private void CmdLvDocCut(object sender, EventArgs e)
        {
            m_lvDoc.Cut();
        }

        private void CmdLvDocCopy(object sender, EventArgs e)
        {
            m_lvDoc.Copy();
        }

        private void CmdLvDocPaste(object sender, EventArgs e)
        {
            m_lvDoc.Paste();
        }

        private void CmdLvDocDelete(object sender, EventArgs e)
        {
            DeleteSelection();
        }

        private void CmdLvDocRename(object sender, EventArgs e)
        {
            RenameSelection();
        }

        private void CmdLvDocNewFolder(object sender, EventArgs e)
        {
            CreateNewFolder();
        }

        private void CmdLvDocGotoFolder(object sender, System.EventArgs e)
        {
            DocNode sel = m_lvDoc.SingleSelectedDocNode;
            if (sel != null && sel.IsDoc)
            {
                GotoFolder(sel.Parent);
            }
        }

        private void CmdLvDocSelectAll(object sender, EventArgs e)
        {
            m_lvDoc.SelectAll();
        }

        private void CmdLvDocClearSearchResult(System.Object sender, System.EventArgs e)
        {
            ClearSearchResult();
        }

        private void CmdLvDocProp(object sender, EventArgs e)
        {
            ShowSelectedDocProp();
        }

        // Keyboard shortcuts
        //

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // KeyPreview routes keys to the form first; Delete is handled only when the list has
            // focus, so it still deletes text in the name field.
            if (e.KeyCode == System.Windows.Forms.Keys.Delete)
            {
                if (m_lvDoc.Focused)
                {
                    DeleteSelection();
                    e.Handled = true;
                }
            }
            else if (e.KeyCode == Keys.Return && e.Alt)
            {
                // Alt+Enter shows properties even when the list does not have focus.
                ShowSelectedDocProp();
            }
        }

        // Files
        //

        private void CreateNewFolder()
        {
            if (!IsEditable)
            {
                return;
            }

            if (m_curFolder.CanCreateFolder())
            {
                // The list is refilled with the new folder before label editing starts on it;
                // ListViewAfterLabelEdit then refreshes the combos with the final name.
                DocNode newFolder = m_curFolder.CreateFolder();

                GotoFolder(m_curFolder, false);

                // Enter label edit mode
                // 
                m_lvDoc.EditDocNode(newFolder);
            }
        }

        private void DeleteSelection()
        {
            if (!IsEditable || !m_lvDoc.HasSelection())
            {
                return;
            }

            using (new BusyClass())
            {
                ArrayList docList = new ArrayList();
                m_lvDoc.GetSelectedDocNodes(docList);

                // The first selected position is kept so that a neighbouring item can be selected
                // after the deletion.
                int firstIndex = m_lvDoc.SelectedIndices[0];

                // Build delete prompt
                //
                String prompt = String.Empty;
                bool bPrompted = false;
                if (docList.Count == 1)
                {
                    DocNode node = (DocNode)docList[0];
                    node.CanDelete();       // Needed to get a prompt
                    bPrompted = node.GetDeletePrompt(out prompt);
                }
                else
                {
                    // Folders are counted together with their deletable descendants. Example: one
                    // document and a folder holding two documents gives three documents and one
                    // folder in the prompt; nodes that cannot be deleted are left out.
                    int docCount = 0;
                    int folderCount = 0;
                    foreach (DocNode node in docList)
                    {
                        if (node.CanDelete())
                        {
                            if (node.IsDoc)
                            {
                                docCount += 1;
                            }
                            else if (node.IsFolder)
                            {
                                folderCount += 1;

                                foreach (DocNode childNode in node.Descendants)
                                {
                                    if (childNode.CanDelete())
                                    {
                                        if (childNode.IsDoc)
                                        {
                                            docCount += 1;
                                        }
                                        else if (childNode.IsFolder)
                                        {
                                            folderCount += 1;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (docCount > 0 || folderCount > 0)
                    {
                        bPrompted = true;

                        if (folderCount == 0)
                        {
                            prompt = ResMgr.GetString(
                                "Messages_DocNode_PromptDeleteMultiDoc", docCount);
                        }
                        else
                        {
                            prompt = ResMgr.GetString(
                                "Messages_DocNode_PromptDeleteMulti", docCount, folderCount);
                        }
                    }
                }

                // When no confirmation prompt was built, the prompt text is shown as a message and
                // nothing is deleted.
                if (bPrompted)
                {
                    // Show delete prompt 
                    //
                    if (prompt.Length > 0)
                    {
                        // An empty prompt deletes without asking; any answer other than Yes
                        // cancels the whole deletion.
                        if (MsgBox.Show(prompt,
                            bPrompted ? MessageBoxButtons.YesNo :
                            MessageBoxButtons.OK) != DialogResult.Yes)
                        {
                            return;
                        }
                    }

                    // Disable busy during delete (since might change folders)
                    //
                    BusyClass.BusyRestore();

                    // Delete nodes
                    //
                    foreach (DocNode nodeDel in docList)
                    {
                        // A node open as a document stops the loop with a message; nodes deleted
                        // before it stay deleted, and the refresh below still runs.
                        IEnumerable<Document> docs = AppData.DocMgr.Documents;
                        if (docs.FirstOrDefault(d => d.IsDocNode(nodeDel)) != null)
                        {
                            MsgBox.Show(
                                ResMgr.GetString("Messages_DocNode_CantDeleteOpenDoc", nodeDel.Name));
                            break;
                        }

                        // The list and the name combo are prepared before each node is removed
                        // from the tree.
                        m_lvDoc.PrepareDeleteNode(nodeDel);
                        m_comboDoc.PrepareDeleteNode(nodeDel);
                        nodeDel.Delete();
                    }

                    m_comboDoc.Fill();
                    // Refreshes the combo and the current folder without a history entry, so the
                    // deleted items disappear.
                    GotoFolder(m_curFolder, false);

                    // Select a doc if appropriate
                    //
                    if (firstIndex >= 0 && !m_lvDoc.HasSelection())
                    {
                        // Clamped to the new item count. Example: the item at index 4 of five is
                        // deleted, four remain, so index 3 is selected; an empty list selects
                        // nothing.
                        if (firstIndex >= m_lvDoc.Items.Count)
                        {
                            firstIndex = m_lvDoc.Items.Count - 1;
                        }

                        if (firstIndex >= 0)
                        {
                            ListViewItem item = m_lvDoc.Items[firstIndex];
                            item.Selected = true;
                            item.EnsureVisible();
                        }
                    }
                }
                else
                {
                    // Shows the single node's message, for example why it cannot be deleted.
                    MsgBox.Show(prompt);
                }
            }
        }

        private void RenameSelection()
        {
            if (IsEditable)
            {
                m_lvDoc.RenameSelectedDocNode();
            }
        }

        private void ListViewAfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            if (!e.CancelEdit)
            {
                // A committed rename can change names shown in both the folder tree combo and the
                // name combo, so both are refilled.
                m_comboFolder.Fill(m_curFolder);
                m_comboDoc.Fill();
            }
        }

        private void ShowSelectedDocProp()
        {
            // Properties are read-only in Choose mode; the name combo is refilled only when the
            // call returns true.
            if (m_lvDoc.ShowSelectedDocProp(!IsEditable))
            {
                m_comboDoc.Fill();
            }
        }

        private void OpenFolder()
        {
            // The folder tree dialog always shows documents; editing is allowed only when this
            // dialog is editable.
            FormFolderTree.FormFlags flags = FormFolderTree.FormFlags.ShowDocuments;
            if (IsEditable)
            {
                flags |= FormFolderTree.FormFlags.Editable;
            }

            using (FormFolderTree dlg = new FormFolderTree(m_tree, m_curFolder, flags))
            {
                DialogResult result = dlg.ShowDialog(this);

                DocNode gotoFolder = null;
                bool addHist = false;
                if (result == DialogResult.OK)
                {
                    DocNode selFolder = dlg.SelectedFolder;
                    // A different folder was chosen; history is added only if the current folder
                    // is still in the tree, since otherwise Back would return to a removed folder.
                    if (selFolder != m_curFolder)
                    {
                        gotoFolder = selFolder;
                        if (m_curFolder.GetTree() != null)
                        {
                            addHist = true;
                        }
                    }
                }

                if (gotoFolder == null)
                {
                    // No tree means the current folder was removed in the dialog, so the view
                    // moves to Contents; otherwise, if the tree was saved, the current folder is
                    // reloaded.
                    if (m_curFolder.GetTree() == null)
                    {
                        gotoFolder = m_tree.FolderContents;
                    }
                    else if (dlg.WasSaved)
                    {
                        gotoFolder = m_curFolder;
                    }
                }

                if (gotoFolder != null)
                {
                    GotoFolder(gotoFolder, addHist);
                }
            }
        }

        private void VerbOpenFolder(object sender, EventArgs e)
        {
            // Closes the folder combo's dropdown before the modal folder dialog opens.
            m_comboFolder.CloseUp(false);
            OpenFolder();
        }

        #region Search

        private void SearchDocuments()
        {
            try
            {
                DocNode nodeSearch = m_tree.FolderSearch;
                // The dialog starts from the previous search profile, the current folder and any
                // type restriction.
                using (FormDocSearch dlg = new FormDocSearch(nodeSearch.SearchProfile,
                        m_curFolder, m_restrictDocType))
                {
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        using (new BusyClass())
                        {
                            nodeSearch.SearchProfile = dlg.SearchProfile;
                            // Matches the type combo to the searched type so the results are not
                            // filtered out by an older type.
                            SelectDocType(dlg.SearchProfile.DocType);
                            // Entering the search folder displays the results of the new profile.
                            GotoFolder(nodeSearch);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Search failures are reported and the explorer stays open on its current folder.
                ErrorHandler.ReportError(ex);
                return;
            }
        }

        private void ClearSearchResult()
        {
            DocNode nodeSearch = m_tree.FolderSearch;
            // Dropping the profile empties the results, then the search folder is shown again.
            nodeSearch.SearchProfile = null;
            GotoFolder(nodeSearch);
        }

        #endregion

        // Toolbars
        //

        private void FormDocExplorer_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
        {
            // Only the height is applied, so the places bar reaches 8 pixels above the bottom of
            // the client area. Example: client height 400 and top 40 give 352.
            m_tbPlaces.SetBounds(0, 0, 0, ClientSize.Height - m_tbPlaces.Top - 8,
                BoundsSpecified.Height);
        }

        private void TbCmdButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            if (e.Button == m_tbbCmdUp)
            {
                GotoParentFolder();
            }
            else if (e.Button == m_tbbCmdBack)
            {
                GoHistoryBack();
            }
            else if (e.Button == m_tbbCmdView)
            {
                // Clicking the body of the View button cycles modes; its arrow opens the view menu
                // instead.
                SetNextViewMode();
            }
            else if (e.Button == m_tbbCmdNewFolder)
            {
                CreateNewFolder();
            }
            else if (e.Button == m_tbbCmdDelete)
            {
                DeleteSelection();
            }
            else if (e.Button == m_tbbCmdSearch)
            {
                SearchDocuments();
            }
            else if (e.Button == m_tbbCmdOpenFolder)
            {
                OpenFolder();
            }
        }

        // Views
        //

        private void CmdViewLargeIcons_Click(object sender, System.EventArgs e)
        {
            SetViewMode(ViewMode.LargeIcon, true);
        }

        private void CmdViewSmallIcons_Click(object sender, System.EventArgs e)
        {
            SetViewMode(ViewMode.SmallIcon, true);
        }

        private void CmdViewList_Click(object sender, System.EventArgs e)
        {
            SetViewMode(ViewMode.List, true);
        }

        private void CmdViewDetails_Click(object sender, System.EventArgs e)
        {
            SetViewMode(ViewMode.Details, true);
        }

        private void CmdViewPreviewDoc_Click(object sender, System.EventArgs e)
        {
            SetViewMode(ViewMode.PreviewDoc, true);
        }

        private void CmdView_Popup(object sender, System.EventArgs e)
        {
            // Ticks the menu item for the current mode each time the menu opens.
            m_mitemCmdViewLargeIcons.Checked = m_viewMode == ViewMode.LargeIcon;
            m_mitemCmdViewSmallIcons.Checked = m_viewMode == ViewMode.SmallIcon;
            m_mitemCmdViewList.Checked = m_viewMode == ViewMode.List;
            m_mitemCmdViewDetails.Checked = m_viewMode == ViewMode.Details;
            m_mitemCmdViewPreviewDoc.Checked = m_viewMode == ViewMode.PreviewDoc;
        }

        private void SetNextViewMode()
        {
            // Steps through the enum in declared order and wraps around. Example: PreviewDoc is
            // index 4, 4 + 1 = 5 is not below the count of 5, so LargeIcon follows.
            Array values = Enum.GetValues(typeof(ViewMode));
            int pos = Array.IndexOf(values, m_viewMode) + 1;
            if (pos >= values.Length)
            {
                pos = 0;
            }

            SetViewMode((ViewMode)values.GetValue(pos), true);
        }

        private void SetViewMode(ViewMode mode, bool saveMRU)
        {
            m_viewMode = mode;
            // The list view is set first; the preview pane is then created or removed, and both
            // calls do nothing if the pane is already in that state.
            m_lvDoc.View = GetLvDocView(mode);

            if (m_viewMode == ViewMode.PreviewDoc)
            {
                ShowPreviewDoc();
            }
            else
            {
                HidePreviewDoc();
            }

            if (saveMRU)
            {
                SaveMRUViewMode();
            }
        }

        private View GetLvDocView(ViewMode viewMode)
        {
            switch (viewMode)
            {
            case ViewMode.LargeIcon:
                return View.LargeIcon;

            case ViewMode.SmallIcon:
                return View.SmallIcon;

            case ViewMode.List:
                return View.List;

            // The preview mode shows the list in details view next to the pane.
            case ViewMode.Details:
            case ViewMode.PreviewDoc:
                return View.Details;
            }

            // Used only for values that none of the cases above match.
            return View.Details;
        }

        private void ListViewSelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Only a single selected document is copied to the name combo; a folder or multiple
            // selection leaves the combo as it is.
            DocNode sel = m_lvDoc.SingleSelectedDocNode;
            if (sel != null)
            {
                if (sel.IsDoc)
                {
                    m_comboDoc.SelectedDocNode = sel;
                }
            }

            UpdateButtonsSel();
        }

        private void ListViewDocDoubleClick(object sender, System.EventArgs e)
        {
            // Alt with a double-click shows properties instead of opening.
            if (KeyboardHelper.Instance.AltDown)
            {
                ShowSelectedDocProp();
                return;
            }

            DocNode sel = m_lvDoc.SingleSelectedDocNode;
            if (sel != null)
            {
                // Runs the OK path with gotoFolder true, so a double-clicked folder is entered and
                // a document is picked.
                ProcessDefaultAction(true);
            }
        }

        private void TbPlacesButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            // Buttons without a tag are ignored.
            if (e.Button.Tag == null)
            {
                return;
            }

            DocNodeType docType = (DocNodeType)e.Button.Tag;

            switch (docType)
            {
            case DocNodeType.FolderContents:
                GotoFolder(m_tree.FolderContents);
                break;

            case DocNodeType.FolderRecent:
                GotoFolder(m_tree.FolderRecent);
                break;

            case DocNodeType.FolderAll:
                GotoFolder(m_tree.FolderAll);
                break;

            case DocNodeType.FolderSearch:
                GotoFolder(m_tree.FolderSearch);
                break;

            case DocNodeType.FolderExtDS:
                // Plugin buttons are matched to their folder by the button text, which Load set to
                // the plugin name.
                DocNodeFolder folder = m_tree.GetFolderForPlugin(e.Button.Text);
                if (folder != null)
                {
                    GotoFolder(folder);
                }
                break;
            }
        }

        private void ShowPreviewDoc()
        {
            // Already shown; a second call would add another pane.
            if (m_previewDocCtrl != null)
            {
                return;
            }

            Point pos = m_lvDoc.Location;
            Size size = m_lvDoc.Size;

            // Halves the list width minus the gap. Example: list width 500 gives 248, the pane
            // starts 252 pixels right of the list's left edge and runs to the OK button's right
            // edge.
            int docWid = (size.Width - m_previewDocBorder) / 2;
            m_lvDoc.Width = docWid;

            pos.X += m_previewDocBorder + docWid;
            size.Width = m_btnOK.Right - pos.X;

            PreviewDocCtrl previewDocCtrl = new PreviewDocCtrl();
            previewDocCtrl.Location = pos;
            previewDocCtrl.Size = size;
            // The pane is anchored right and the list left, so OnLayout re-splits the width when
            // the form resizes.
            previewDocCtrl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;

            this.Controls.Add(previewDocCtrl);
            m_previewDocCtrl = previewDocCtrl;

            m_lvDoc.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;

            UpdatePreviewDoc();
        }

        private void HidePreviewDoc()
        {
            if (m_previewDocCtrl == null)
            {
                return;
            }

            // The list takes back the width up to the pane's former right edge and is anchored on
            // all four sides again.
            int docRight = m_previewDocCtrl.Right;

            this.Controls.Remove(m_previewDocCtrl);
            m_previewDocCtrl.Dispose();
            m_previewDocCtrl = null;
            // Cleared so that showing the pane again reloads the preview, even for the same
            // selection.
            m_previewDocNode = null;

            m_lvDoc.Width = docRight - m_lvDoc.Left;
            m_lvDoc.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);

            if (m_previewDocCtrl != null)
            {
                // Re-splits only on layouts of the whole form, not when a single child changes.
                if (levent.AffectedControl == null || levent.AffectedControl == this)
                {
                    int docLeft = m_lvDoc.Left;

                    // Example: list left 100 and pane right 700 give (700 - 100 - 4) / 2 = 298 for
                    // each side, with the pane starting at 402.
                    int docWid = (m_previewDocCtrl.Right - docLeft
                        - m_previewDocBorder) / 2;
                    docLeft += docWid + m_previewDocBorder;

                    m_lvDoc.Width = docWid;

                    m_previewDocCtrl.Width = m_btnOK.Right - docLeft;
                    m_previewDocCtrl.Left = docLeft;
                }
            }
        }

        private void UpdatePreviewDoc()
        {
            // BeginInvoke needs a window handle; calls before the handle exists, such as the one
            // from InitializeForm, do nothing.
            if (m_previewDocCtrl == null || !IsHandleCreated)
            {
                return;
            }

            // The update is queued rather than run inline; the node check in
            // UpdatePreviewDocFromSel skips queued updates that resolve to the node already shown.
            this.BeginInvoke(new UpdatePreviewDocHandler(UpdatePreviewDocFromSel));
        }

        private delegate void UpdatePreviewDocHandler();

        private void UpdatePreviewDocFromSel()
        {
            if (m_previewDocCtrl == null)
            {
                return;
            }

            // The pane may have been removed before this queued call ran, which the null check
            // above covers.
            DocNode node = m_lvDoc.GetPreferredSelectedDocument();
            if (node == m_previewDocNode)
            {
                return;
            }

            using (new BusyClass())
            {
                Document doc = null;
                Image imgPreview = null;

                if (node != null)
                {
                    // External documents are previewed by an image file named in their info, with
                    // a 1x1 bitmap when no file exists; tree documents are loaded as a Document.
                    if (node.NodeType == DocNodeType.DocExtern)
                    {
                        // Get externa doc prev image
                        // 
                        String prevImgFile = node.GetInfo(DocNodeInfo.PreviewImage) as String;
                        if (!String.IsNullOrEmpty(prevImgFile) && System.IO.File.Exists(prevImgFile))
                        {
                            imgPreview = ImageHelper.FromFile(prevImgFile);
                        }
                        else
                        {
                            imgPreview = new Bitmap(1, 1);
                        }
                    }
                    else
                    {
                        // Get doc from tree
                        // 
                        doc = new Document(node);
                    }
                }

                // Both are always set, one of them null, so switching between external and tree
                // documents clears the other kind; a null node clears both.
                m_previewDocCtrl.SetImage(imgPreview);
                m_previewDocCtrl.SetDocument(doc);
                // Recorded only after loading, so the next selection compares against what is
                // actually shown.
                m_previewDocNode = node;
            }
        }
    }
}
