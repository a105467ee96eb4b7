/*
 * Hosts the program's main MDI window and its whole startup sequence: the static Run shows the
 * splash screen, migrates old settings files and registry keys, loads options and the UI language,
 * then builds the form and runs the message loop. The constructor lays out menus and toolbars, and
 * OnLoad then ties every tagged menu and toolbar item to the command manager, checks the licence,
 * opens the database, filters plugins, fills symbol and line toolbars, restores the toolbar layout
 * and opens documents passed on the command line. While the form runs, Application.Idle refreshes
 * the selection size in the status bar and carries out a pending restart, and WM_COPYDATA messages
 * and dropped files both open documents through the same importer. Closing the form saves toolbar
 * layout, palette position and options, and the AuthMgr symbol defined here keeps the conditional
 * InitLicense call compiled in.
 */
#define AuthMgr

using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

using Microsoft.Win32;

using ObdaRa.Shared.Controls;
using ObdaRa.Shared.DBToolKits.OleDb;
using ObdaRa.Shared.Forms.CommonForms;
using ObdaRa.Shared.License.Authorization;
using ObdaRa.Shared.Tools;
using ObdaRa.Shared.Tools.ErrorHandling;
using ObdaRa.Shared.Tools.Options;
using ObdaRa.Shared.Tools.Utils;

using ObdaRa.Coach.Controls;
using ObdaRa.Coach.Database;
using ObdaRa.Coach.Doc;
using ObdaRa.Coach.Line;
using ObdaRa.Coach.Options;
using ObdaRa.Coach.Plugins;
using ObdaRa.Coach.RichText;
using ObdaRa.Coach.Symbols;
using ObdaRa.Coach.Utils;

namespace ObdaRa.Coach.Frame
{
	 /// <summary>
	 /// Hauptfenster
	 /// </summary>
	 public class FormMain: Form,
		  ObdaRa.Coach.Utils.IBusyMessage,
		  IDropFileTarget
	 {
		  private System.ComponentModel.IContainer components;
		  private CoachHelpProvider helpProvider;
		  private System.Windows.Forms.MenuStrip menuStripMain;
		  private System.Windows.Forms.ToolStripMenuItem menuItemFile;
		  private System.Windows.Forms.ToolStripMenuItem menuItemFileNew;
		  private System.Windows.Forms.ToolStripMenuItem menuItemFileOpen;
		  private System.Windows.Forms.ToolStripSeparator menuItemFileSep1;
		  private System.Windows.Forms.ToolStripMenuItem menuItemFileSave;
		  private System.Windows.Forms.ToolStripMenuItem menuItemFileSaveAs;
		  private System.Windows.Forms.ToolStripSeparator menuItemFileSep3;
		  private System.Windows.Forms.ToolStripMenuItem menuItemFilePrint;
		  private System.Windows.Forms.ToolStripSeparator menuItemFileSep4;
		  private System.Windows.Forms.ToolStripMenuItem menuItemFileExit;
		  private System.Windows.Forms.ToolStripMenuItem menuItemEdit;
		  private System.Windows.Forms.ToolStripMenuItem menuItemEditUndo;
		  private System.Windows.Forms.ToolStripMenuItem menuItemEditRedo;
		  private System.Windows.Forms.ToolStripSeparator menuItemEditSep1;
		  private System.Windows.Forms.ToolStripMenuItem menuItemEditCut;
		  private System.Windows.Forms.ToolStripMenuItem menuItemEditCopy;
		  private System.Windows.Forms.ToolStripMenuItem menuItemEditPaste;
		  private System.Windows.Forms.ToolStripSeparator menuItemEditSep2;
		  private System.Windows.Forms.ToolStripMenuItem menuItemEditSelectAll;
		  private System.Windows.Forms.ToolStripMenuItem menuItemHelp;
		  private System.Windows.Forms.ToolStripMenuItem menuItemHelpContents;
		  private System.Windows.Forms.ToolStripMenuItem menuItemHelpLicense;
		  private System.Windows.Forms.ToolStripMenuItem menuItemHelpAbout;
		  private System.Windows.Forms.ToolStripMenuItem menuItemFileClose;
		  private System.Windows.Forms.ToolStripMenuItem menuItemFileProps;
		  private System.Windows.Forms.ToolStripMenuItem menuItemFileExport;
		  private System.Windows.Forms.ToolStripMenuItem menuItemFileImport;
		  private System.Windows.Forms.ToolStripMenuItem menuItemFileExportDoc;
		  private System.Windows.Forms.ToolStripMenuItem menuItemFileExportFolder;
		  private System.Windows.Forms.ToolStripMenuItem menuItemFileExportHtml;
		  private System.Windows.Forms.ToolStripMenuItem menuItemFileExportPdf;
		  private System.Windows.Forms.ToolStripMenuItem menuItemFileExportImage;
		  private System.Windows.Forms.ToolStripSeparator menuItemFileSep2;
		  private System.Windows.Forms.ToolStripMenuItem menuItemFilePageSettings;
		  private System.Windows.Forms.ToolStripSeparator menuItemFileSep5;
		  private System.Windows.Forms.ToolStripMenuItem menuItemFileChangeDb;
		  private System.Windows.Forms.ToolStripMenuItem menuItemFileConfigSport;
		  private System.Windows.Forms.ToolStripMenuItem menuItemFileCategories;
		  private System.Windows.Forms.ToolStripMenuItem menuItemFileSettings;
		  private System.Windows.Forms.ToolStripMenuItem menuItemFileRecent;
		  private System.Windows.Forms.ToolStripSeparator menuItemFileSep6;
		  private System.Windows.Forms.ToolStripMenuItem menuItemDraw;
		  private System.Windows.Forms.ToolStripMenuItem menuItemDrawSelect;
		  private System.Windows.Forms.ToolStripMenuItem menuItemDrawGroup;
		  private System.Windows.Forms.ToolStripMenuItem menuItemDrawRect;
		  private System.Windows.Forms.ToolStripMenuItem menuItemDrawCircle;
		  private System.Windows.Forms.ToolStripMenuItem menuItemDrawPicture;
		  private System.Windows.Forms.ToolStripMenuItem menuItemDrawClipPicture;
		  private System.Windows.Forms.ToolStripMenuItem menuItemDrawLine;
		  private System.Windows.Forms.ToolStripMenuItem menuItemDrawText;
		  private System.Windows.Forms.ToolStripMenuItem menuItemDrawLink;
		  private System.Windows.Forms.ToolStripMenuItem menuItemView;
		  private System.Windows.Forms.ToolStripMenuItem menuItemWindow;
		  private System.Windows.Forms.ToolStripMenuItem menuItemViewZoomIn;
		  private System.Windows.Forms.ToolStripMenuItem menuItemViewZoomOut;
		  private System.Windows.Forms.ToolStripMenuItem menuItemViewResetZoom;
		  private System.Windows.Forms.ToolStripSeparator menuItemViewSep1;
		  private System.Windows.Forms.ToolStripMenuItem menuItemViewShowGroupBorders;
		  private System.Windows.Forms.ToolStripSeparator menuItemViewSep2;
		  private System.Windows.Forms.ToolStripMenuItem menuItemViewSymToolbars;
		  private System.Windows.Forms.ToolStripMenuItem menuItemViewSymPalette;
		  private System.Windows.Forms.ToolStripMenuItem menuItemViewResetToolbars;
		  private System.Windows.Forms.ToolStripSeparator menuItemViewSep3;
		  private System.Windows.Forms.ToolStripMenuItem menuItemViewLanguage;
		  private System.Windows.Forms.ToolStripSeparator menuItemViewSepDebugObjects;
		  private System.Windows.Forms.ToolStripMenuItem menuItemViewDebugObjects;
		  private System.Windows.Forms.ToolStripMenuItem menuItemWindowCascade;
		  private System.Windows.Forms.ToolStripMenuItem menuItemWindowTileHorz;
		  private System.Windows.Forms.ToolStripMenuItem menuItemWindowTileVert;
		  private System.Windows.Forms.ToolStripSeparator menuItemWindowSep1;
		  private System.Windows.Forms.ToolStripMenuItem menuItemWindowNew;
		  private System.Windows.Forms.ToolStripMenuItem menuItemWindowClose;
		  private System.Windows.Forms.ToolStripMenuItem menuItemWindowCloseAll;
		  private System.Windows.Forms.ToolStripMenuItem menuItemEditDuplicate;
		  private System.Windows.Forms.ToolStripMenuItem menuItemEditSelectNone;
		  private ToolStripEx toolStripFile;
		  private System.Windows.Forms.ToolStripButton tbButtonFileNew;
		  private System.Windows.Forms.ToolStripButton tbButtonFileOpen;
		  private System.Windows.Forms.ToolStripButton tbButtonFileSave;
		  private System.Windows.Forms.ToolStripSeparator tbFileSep1;
		  private System.Windows.Forms.ToolStripButton tbButtonFilePrint;
		  private System.Windows.Forms.ToolStripButton tbButtonEditUndo;
		  private System.Windows.Forms.ToolStripButton tbButtonEditRedo;
		  private ToolStripEx toolStripZoom;
		  private System.Windows.Forms.ToolStripButton tbButtonZoomOut;
		  private ComboBoxZoom tbComboZoom;
		  private System.Windows.Forms.ToolStripButton tbButtonZoomIn;
		  private ToolStripEx toolStripEdit;
		  private System.Windows.Forms.ToolStripButton tbButtonEditRotateLeft;
		  private System.Windows.Forms.ToolStripButton tbButtonEditRotateRight;
		  private System.Windows.Forms.ToolStripButton tbButtonEditProps;
		  private System.Windows.Forms.ToolStripButton tbButtonEditLayerFront;
		  private System.Windows.Forms.ToolStripButton tbButtonEditLayerBack;
		  private System.Windows.Forms.ToolStripButton tbButtonEditFlipHorz;
		  private System.Windows.Forms.ToolStripButton tbButtonEditFlipVert;
		  private ToolStripEx toolStripReplaceColors;
		  private System.Windows.Forms.ToolStripButton tbButtonReplaceColorsRed;
		  private System.Windows.Forms.ToolStripButton tbButtonReplaceColorsGreen;
		  private System.Windows.Forms.ToolStripButton tbButtonReplaceColorsBlue;
		  private System.Windows.Forms.ToolStripButton tbButtonReplaceColorsYellow;
		  private System.Windows.Forms.ToolStripButton tbButtonReplaceColorsWhite;
		  private System.Windows.Forms.ToolStripButton tbButtonReplaceColorsBlack;
		  private ToolStripEx toolStripDraw;
		  private System.Windows.Forms.ToolStripButton tbButtonDrawSelect;
		  private System.Windows.Forms.StatusStrip statusStripMain;
		  private System.Windows.Forms.ToolStripStatusLabel sbStatusLabelInfo;
		  private System.Windows.Forms.ToolStripStatusLabel sbStatusLabelSelItems;
		  private System.Windows.Forms.ToolStripStatusLabel sbStatusLabelSize;
		  private System.Windows.Forms.ToolStripStatusLabel sbStatusLabelSep;
		  private System.Windows.Forms.ToolStripMenuItem menuItemEditDelete;
		  private System.Windows.Forms.ToolStripSeparator menuItemEditSepMerge;
		  private System.Windows.Forms.ToolStripMenuItem menuItemFileImportDoc;
		  private System.Windows.Forms.ToolStripMenuItem menuItemFileImportFolder;
		  private System.Windows.Forms.ToolStripPanel toolStripPanelTop;
		  private System.Windows.Forms.ToolStripPanel toolStripPanelLeft;
		  private System.Windows.Forms.ToolStripPanel toolStripPanelBottom;
		  private System.Windows.Forms.ToolStripPanel toolStripPanelRight;
		  private System.Windows.Forms.ContextMenuStrip contextMenuAdditionalCommands;
		  private System.Windows.Forms.ToolStripMenuItem menuItemContextLayer;
		  private System.Windows.Forms.ToolStripMenuItem menuItemContextLayerFront;
		  private System.Windows.Forms.ToolStripMenuItem menuItemContextLayerBack;
		  private System.Windows.Forms.ToolStripMenuItem menuItemContextGroup;
		  private System.Windows.Forms.ToolStripMenuItem menuItemContextResizeContents;
		  private System.Windows.Forms.ToolStripMenuItem menuItemContextKeepAspectRatio;
		  private System.Windows.Forms.ToolStripMenuItem menuItemContextLineAddPoint;
		  private System.Windows.Forms.ToolStripMenuItem menuItemContextLineDeletePoint;
		  private System.Windows.Forms.ToolStripMenuItem menuItemContextMergeLine;
		  private System.Windows.Forms.ToolStripMenuItem menuItemContextImageIsClipped;
		  private System.Windows.Forms.ToolStripMenuItem menuItemContextRotate;
		  private System.Windows.Forms.ToolStripMenuItem menuItemContextRotateLeft;
		  private System.Windows.Forms.ToolStripMenuItem menuItemContextRotateRight;
		  private System.Windows.Forms.ToolStripMenuItem menuItemContextFlip;
		  private System.Windows.Forms.ToolStripMenuItem menuItemContextFlipHorizontal;
		  private System.Windows.Forms.ToolStripMenuItem menuItemContextFlipVertical;
		  private System.Windows.Forms.ToolStripMenuItem menuItemContextLineAsCurve;
		  private System.Windows.Forms.ToolStripMenuItem menuItemContextEditProperties;
		  private System.Windows.Forms.ToolStripButton tbButtonDrawGroup;
		  private System.Windows.Forms.ToolStripButton tbButtonDrawRect;
		  private System.Windows.Forms.ToolStripButton tbButtonDrawCircle;
		  private System.Windows.Forms.ToolStripButton tbButtonDrawPicture;
		  private System.Windows.Forms.ToolStripButton tbButtonDrawClipPicture;
		  private System.Windows.Forms.ToolStripButton tbButtonDrawLine;
		  private System.Windows.Forms.ToolStripButton tbButtonDrawText;
		  private System.Windows.Forms.ToolStripButton tbButtonDrawLink;
		  private System.Windows.Forms.ToolStripMenuItem menuItemHiddenShortcuts;
		  private ToolStripMenuItem menuItemFileNewDirect;
		  private ToolStripSeparator menuItemHelpSep1;
		  private ToolStripSeparator menuItemHelpSep2;
		  private ToolStripMenuItem menuItemFileExportVideo;
		  private ToolStripMenuItem menuItemViewTimeline;
		  private ToolStripSeparator toolStripSeparatorTimeline;
		  private ToolStripButton tsbAnimation;
		  private ToolStripMenuItem menuItemFileExportAnimation;
		  private ToolStripSeparator toolStripSeparatorExportAnimation;
		  private ToolStripMenuItem menuItemDrawAnimation;
		  private ToolStripSeparator toolStripMenuItem1;
		  private ToolStripButton tbButtonDrawVideo;
		  private ToolStripMenuItem menuItemHelpSupport;
		  private ToolStripMenuItem menuItemHelpRemoteMaintenance;

		  /// <summary>
		  /// Status text the info label had after the resources were applied; HideBusyMessage puts
		  /// it back after a busy message has replaced it.
		  /// </summary>
		  private String orgStatusText;
		  /// <summary>
		  /// Built on the first ShowContextMenu call and then reused for every view, so all views
		  /// share one strip.
		  /// </summary>
		  private ContextMenuStrip defaultContextMenu;
		  private DragDropManager dragDropManager;
		  /// <summary>
		  /// Last selection size written to the status bar; starting at Size.Empty means nothing is
		  /// shown until a selection with a size appears, and the idle handler compares against it
		  /// to skip unchanged updates.
		  /// </summary>
		  private Size curStatusItemSize = Size.Empty;
		  /// <summary>
		  /// Command-line arguments handed over by Run before Application.Run; LoadForm reads them,
		  /// so they must be set before the form loads, and an empty array opens nothing.
		  /// </summary>
		  private string[] openFiles;
		  /// <summary>
		  /// Set when the user agrees to restart after a licence change; the idle handler reads and
		  /// clears it.
		  /// </summary>
		  private bool restartAppOnIdle;
		  /// <summary>
		  /// Created in LoadForm and fed from the document manager's view events subscribed there.
		  /// </summary>
		  private TabbedThumbnailMDIHelper tabbedThumbnailHelper;

		  /// <summary>
		  /// Verwendete Ressourcen freigeben
		  /// </summary>
		  protected override void Dispose(bool disposing)
		  {
				// components holds the designer-created components, such as the
				// additional-commands context menu, and is assigned in InitializeComponent.
				if (disposing && components != null)
					 components.Dispose();
				base.Dispose(disposing);
		  }

		  #region Windows Form Designer generated code

		  /// <summary>
		  /// Texts, sizes and shortcuts come from the form's resources in the current UI culture,
		  /// and each command item's Tag holds the name of a CmdId member that RegisterMenuCommands
		  /// parses later, so a Tag that names no member makes startup fail. The line tool and
		  /// colour buttons carry no Tag because InitCommands registers them by hand with a
		  /// parameter, and menuItemWindow is the MDI window list, so open documents are appended
		  /// to it automatically.
		  /// </summary>
		  private void InitializeComponent()
		  {
				this.components = new System.ComponentModel.Container();
				System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
				this.statusStripMain = new System.Windows.Forms.StatusStrip();
				this.sbStatusLabelInfo = new System.Windows.Forms.ToolStripStatusLabel();
				this.sbStatusLabelSelItems = new System.Windows.Forms.ToolStripStatusLabel();
				this.sbStatusLabelSize = new System.Windows.Forms.ToolStripStatusLabel();
				this.sbStatusLabelSep = new System.Windows.Forms.ToolStripStatusLabel();
				this.menuStripMain = new System.Windows.Forms.MenuStrip();
				this.menuItemFile = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemFileNew = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemFileOpen = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemFileSave = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemFileSaveAs = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemFileClose = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemFileSep1 = new System.Windows.Forms.ToolStripSeparator();
				this.menuItemFileProps = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemFileSep2 = new System.Windows.Forms.ToolStripSeparator();
				this.menuItemFileImport = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemFileImportDoc = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemFileImportFolder = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemFileExport = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemFileExportDoc = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemFileExportFolder = new System.Windows.Forms.ToolStripMenuItem();
				this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
				this.menuItemFileExportHtml = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemFileExportPdf = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemFileExportImage = new System.Windows.Forms.ToolStripMenuItem();
				this.toolStripSeparatorExportAnimation = new System.Windows.Forms.ToolStripSeparator();
				this.menuItemFileExportAnimation = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemFileExportVideo = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemFileSep3 = new System.Windows.Forms.ToolStripSeparator();
				this.menuItemFilePrint = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemFilePageSettings = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemFileSep4 = new System.Windows.Forms.ToolStripSeparator();
				this.menuItemFileChangeDb = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemFileConfigSport = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemFileCategories = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemFileSettings = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemFileSep5 = new System.Windows.Forms.ToolStripSeparator();
				this.menuItemFileRecent = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemFileSep6 = new System.Windows.Forms.ToolStripSeparator();
				this.menuItemFileExit = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemEdit = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemEditUndo = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemEditRedo = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemEditSep1 = new System.Windows.Forms.ToolStripSeparator();
				this.menuItemEditCut = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemEditCopy = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemEditPaste = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemEditDuplicate = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemEditSep2 = new System.Windows.Forms.ToolStripSeparator();
				this.menuItemEditDelete = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemEditSepMerge = new System.Windows.Forms.ToolStripSeparator();
				this.menuItemEditSelectAll = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemEditSelectNone = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemDraw = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemDrawSelect = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemDrawGroup = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemDrawRect = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemDrawCircle = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemDrawPicture = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemDrawClipPicture = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemDrawLine = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemDrawText = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemDrawLink = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemDrawAnimation = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemView = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemViewZoomIn = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemViewZoomOut = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemViewResetZoom = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemViewSep1 = new System.Windows.Forms.ToolStripSeparator();
				this.menuItemViewShowGroupBorders = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemViewSep2 = new System.Windows.Forms.ToolStripSeparator();
				this.menuItemViewSymToolbars = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemViewSymPalette = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemViewResetToolbars = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemViewSep3 = new System.Windows.Forms.ToolStripSeparator();
				this.menuItemViewTimeline = new System.Windows.Forms.ToolStripMenuItem();
				this.toolStripSeparatorTimeline = new System.Windows.Forms.ToolStripSeparator();
				this.menuItemViewLanguage = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemViewSepDebugObjects = new System.Windows.Forms.ToolStripSeparator();
				this.menuItemViewDebugObjects = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemWindow = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemWindowCascade = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemWindowTileHorz = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemWindowTileVert = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemWindowSep1 = new System.Windows.Forms.ToolStripSeparator();
				this.menuItemWindowNew = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemWindowClose = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemWindowCloseAll = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemHelp = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemHelpContents = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemHelpSep1 = new System.Windows.Forms.ToolStripSeparator();
				this.menuItemHelpLicense = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemHelpSep2 = new System.Windows.Forms.ToolStripSeparator();
				this.menuItemHelpSupport = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemHelpRemoteMaintenance = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemHelpAbout = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemHiddenShortcuts = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemFileNewDirect = new System.Windows.Forms.ToolStripMenuItem();
				this.toolStripPanelRight = new System.Windows.Forms.ToolStripPanel();
				this.toolStripPanelTop = new System.Windows.Forms.ToolStripPanel();
				this.toolStripEdit = new ObdaRa.Shared.Controls.ToolStripEx();
				this.tbButtonEditRotateLeft = new System.Windows.Forms.ToolStripButton();
				this.tbButtonEditRotateRight = new System.Windows.Forms.ToolStripButton();
				this.tbButtonEditProps = new System.Windows.Forms.ToolStripButton();
				this.tbButtonEditLayerFront = new System.Windows.Forms.ToolStripButton();
				this.tbButtonEditLayerBack = new System.Windows.Forms.ToolStripButton();
				this.tbButtonEditFlipHorz = new System.Windows.Forms.ToolStripButton();
				this.tbButtonEditFlipVert = new System.Windows.Forms.ToolStripButton();
				this.toolStripReplaceColors = new ObdaRa.Shared.Controls.ToolStripEx();
				this.tbButtonReplaceColorsRed = new System.Windows.Forms.ToolStripButton();
				this.tbButtonReplaceColorsGreen = new System.Windows.Forms.ToolStripButton();
				this.tbButtonReplaceColorsBlue = new System.Windows.Forms.ToolStripButton();
				this.tbButtonReplaceColorsYellow = new System.Windows.Forms.ToolStripButton();
				this.tbButtonReplaceColorsWhite = new System.Windows.Forms.ToolStripButton();
				this.tbButtonReplaceColorsBlack = new System.Windows.Forms.ToolStripButton();
				this.toolStripZoom = new ObdaRa.Shared.Controls.ToolStripEx();
				this.tbButtonZoomOut = new System.Windows.Forms.ToolStripButton();
				this.tbComboZoom = new ObdaRa.Coach.Controls.ComboBoxZoom();
				this.tbButtonZoomIn = new System.Windows.Forms.ToolStripButton();
				this.toolStripFile = new ObdaRa.Shared.Controls.ToolStripEx();
				this.tbButtonFileNew = new System.Windows.Forms.ToolStripButton();
				this.tbButtonFileOpen = new System.Windows.Forms.ToolStripButton();
				this.tbButtonFileSave = new System.Windows.Forms.ToolStripButton();
				this.tbFileSep1 = new System.Windows.Forms.ToolStripSeparator();
				this.tbButtonFilePrint = new System.Windows.Forms.ToolStripButton();
				this.tbButtonEditUndo = new System.Windows.Forms.ToolStripButton();
				this.tbButtonEditRedo = new System.Windows.Forms.ToolStripButton();
				this.toolStripPanelLeft = new System.Windows.Forms.ToolStripPanel();
				this.toolStripDraw = new ObdaRa.Shared.Controls.ToolStripEx();
				this.tbButtonDrawSelect = new System.Windows.Forms.ToolStripButton();
				this.tbButtonDrawGroup = new System.Windows.Forms.ToolStripButton();
				this.tbButtonDrawRect = new System.Windows.Forms.ToolStripButton();
				this.tbButtonDrawCircle = new System.Windows.Forms.ToolStripButton();
				this.tbButtonDrawPicture = new System.Windows.Forms.ToolStripButton();
				this.tbButtonDrawClipPicture = new System.Windows.Forms.ToolStripButton();
				this.tbButtonDrawLine = new System.Windows.Forms.ToolStripButton();
				this.tbButtonDrawText = new System.Windows.Forms.ToolStripButton();
				this.tbButtonDrawLink = new System.Windows.Forms.ToolStripButton();
				this.tbButtonDrawVideo = new System.Windows.Forms.ToolStripButton();
				this.tsbAnimation = new System.Windows.Forms.ToolStripButton();
				this.toolStripPanelBottom = new System.Windows.Forms.ToolStripPanel();
				this.contextMenuAdditionalCommands = new System.Windows.Forms.ContextMenuStrip(this.components);
				this.menuItemContextLayer = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemContextLayerFront = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemContextLayerBack = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemContextGroup = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemContextResizeContents = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemContextKeepAspectRatio = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemContextLineAddPoint = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemContextLineDeletePoint = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemContextMergeLine = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemContextImageIsClipped = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemContextRotate = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemContextRotateLeft = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemContextRotateRight = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemContextFlip = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemContextFlipHorizontal = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemContextFlipVertical = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemContextLineAsCurve = new System.Windows.Forms.ToolStripMenuItem();
				this.menuItemContextEditProperties = new System.Windows.Forms.ToolStripMenuItem();
				this.helpProvider = new CoachHelpProvider();
				this.statusStripMain.SuspendLayout();
				this.menuStripMain.SuspendLayout();
				this.toolStripPanelTop.SuspendLayout();
				this.toolStripEdit.SuspendLayout();
				this.toolStripReplaceColors.SuspendLayout();
				this.toolStripZoom.SuspendLayout();
				this.toolStripFile.SuspendLayout();
				this.toolStripPanelLeft.SuspendLayout();
				this.toolStripDraw.SuspendLayout();
				this.contextMenuAdditionalCommands.SuspendLayout();
				this.SuspendLayout();
				// 
				// statusStripMain
				// 
				this.statusStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.sbStatusLabelInfo,
				this.sbStatusLabelSelItems,
				this.sbStatusLabelSize,
				this.sbStatusLabelSep});
				resources.ApplyResources(this.statusStripMain, "statusStripMain");
				this.statusStripMain.Name = "statusStripMain";
				this.helpProvider.SetShowHelp(this.statusStripMain, ((bool)(resources.GetObject("statusStripMain.ShowHelp"))));
				// 
				// sbStatusLabelInfo
				// 
				this.sbStatusLabelInfo.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
				this.sbStatusLabelInfo.Name = "sbStatusLabelInfo";
				resources.ApplyResources(this.sbStatusLabelInfo, "sbStatusLabelInfo");
				this.sbStatusLabelInfo.Spring = true;
				// 
				// sbStatusLabelSelItems
				// 
				resources.ApplyResources(this.sbStatusLabelSelItems, "sbStatusLabelSelItems");
				this.sbStatusLabelSelItems.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
				this.sbStatusLabelSelItems.Name = "sbStatusLabelSelItems";
				// 
				// sbStatusLabelSize
				// 
				resources.ApplyResources(this.sbStatusLabelSize, "sbStatusLabelSize");
				this.sbStatusLabelSize.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
				this.sbStatusLabelSize.Name = "sbStatusLabelSize";
				// 
				// sbStatusLabelSep
				// 
				resources.ApplyResources(this.sbStatusLabelSep, "sbStatusLabelSep");
				this.sbStatusLabelSep.Name = "sbStatusLabelSep";
				// 
				// menuStripMain
				// 
				this.menuStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.menuItemFile,
				this.menuItemEdit,
				this.menuItemDraw,
				this.menuItemView,
				this.menuItemWindow,
				this.menuItemHelp,
				this.menuItemHiddenShortcuts});
				resources.ApplyResources(this.menuStripMain, "menuStripMain");
				this.menuStripMain.MdiWindowListItem = this.menuItemWindow;
				this.menuStripMain.Name = "menuStripMain";
				this.helpProvider.SetShowHelp(this.menuStripMain, ((bool)(resources.GetObject("menuStripMain.ShowHelp"))));
				// 
				// menuItemFile
				// 
				this.menuItemFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.menuItemFileNew,
				this.menuItemFileOpen,
				this.menuItemFileSave,
				this.menuItemFileSaveAs,
				this.menuItemFileClose,
				this.menuItemFileSep1,
				this.menuItemFileProps,
				this.menuItemFileSep2,
				this.menuItemFileImport,
				this.menuItemFileExport,
				this.menuItemFileSep3,
				this.menuItemFilePrint,
				this.menuItemFilePageSettings,
				this.menuItemFileSep4,
				this.menuItemFileChangeDb,
				this.menuItemFileConfigSport,
				this.menuItemFileCategories,
				this.menuItemFileSettings,
				this.menuItemFileSep5,
				this.menuItemFileRecent,
				this.menuItemFileSep6,
				this.menuItemFileExit});
				this.menuItemFile.Name = "menuItemFile";
				resources.ApplyResources(this.menuItemFile, "menuItemFile");
				this.menuItemFile.DropDownOpening += new System.EventHandler(this.menuItemFile_DropDownOpening);
				// 
				// menuItemFileNew
				// 
				this.menuItemFileNew.Image = Properties.Resources.New;
				this.menuItemFileNew.Name = "menuItemFileNew";
				resources.ApplyResources(this.menuItemFileNew, "menuItemFileNew");
				this.menuItemFileNew.Tag = "FileNewEx";
				// 
				// menuItemFileOpen
				// 
				this.menuItemFileOpen.Image = Properties.Resources.Open;
				this.menuItemFileOpen.Name = "menuItemFileOpen";
				resources.ApplyResources(this.menuItemFileOpen, "menuItemFileOpen");
				this.menuItemFileOpen.Tag = "FileOpen";
				// 
				// menuItemFileSave
				// 
				this.menuItemFileSave.Image = Properties.Resources.Save;
				this.menuItemFileSave.Name = "menuItemFileSave";
				resources.ApplyResources(this.menuItemFileSave, "menuItemFileSave");
				this.menuItemFileSave.Tag = "FileSave";
				// 
				// menuItemFileSaveAs
				// 
				this.menuItemFileSaveAs.Name = "menuItemFileSaveAs";
				resources.ApplyResources(this.menuItemFileSaveAs, "menuItemFileSaveAs");
				this.menuItemFileSaveAs.Tag = "FileSaveAs";
				// 
				// menuItemFileClose
				// 
				this.menuItemFileClose.Name = "menuItemFileClose";
				resources.ApplyResources(this.menuItemFileClose, "menuItemFileClose");
				this.menuItemFileClose.Tag = "FileClose";
				// 
				// menuItemFileSep1
				// 
				this.menuItemFileSep1.Name = "menuItemFileSep1";
				resources.ApplyResources(this.menuItemFileSep1, "menuItemFileSep1");
				// 
				// menuItemFileProps
				// 
				this.menuItemFileProps.Name = "menuItemFileProps";
				resources.ApplyResources(this.menuItemFileProps, "menuItemFileProps");
				this.menuItemFileProps.Tag = "EditDocProp";
				// 
				// menuItemFileSep2
				// 
				this.menuItemFileSep2.Name = "menuItemFileSep2";
				resources.ApplyResources(this.menuItemFileSep2, "menuItemFileSep2");
				// 
				// menuItemFileImport
				// 
				this.menuItemFileImport.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.menuItemFileImportDoc,
				this.menuItemFileImportFolder});
				this.menuItemFileImport.Name = "menuItemFileImport";
				resources.ApplyResources(this.menuItemFileImport, "menuItemFileImport");
				// 
				// menuItemFileImportDoc
				// 
				this.menuItemFileImportDoc.Name = "menuItemFileImportDoc";
				resources.ApplyResources(this.menuItemFileImportDoc, "menuItemFileImportDoc");
				this.menuItemFileImportDoc.Tag = "FileImport";
				// 
				// menuItemFileImportFolder
				// 
				this.menuItemFileImportFolder.Name = "menuItemFileImportFolder";
				resources.ApplyResources(this.menuItemFileImportFolder, "menuItemFileImportFolder");
				this.menuItemFileImportFolder.Tag = "FileImportFolder";
				// 
				// menuItemFileExport
				// 
				this.menuItemFileExport.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.menuItemFileExportDoc,
				this.menuItemFileExportFolder,
				this.toolStripMenuItem1,
				this.menuItemFileExportHtml,
				this.menuItemFileExportPdf,
				this.menuItemFileExportImage,
				this.toolStripSeparatorExportAnimation,
				this.menuItemFileExportAnimation,
				this.menuItemFileExportVideo});
				this.menuItemFileExport.Name = "menuItemFileExport";
				resources.ApplyResources(this.menuItemFileExport, "menuItemFileExport");
				// 
				// menuItemFileExportDoc
				// 
				this.menuItemFileExportDoc.Name = "menuItemFileExportDoc";
				resources.ApplyResources(this.menuItemFileExportDoc, "menuItemFileExportDoc");
				this.menuItemFileExportDoc.Tag = "FileExport";
				// 
				// menuItemFileExportFolder
				// 
				this.menuItemFileExportFolder.Name = "menuItemFileExportFolder";
				resources.ApplyResources(this.menuItemFileExportFolder, "menuItemFileExportFolder");
				this.menuItemFileExportFolder.Tag = "FileExportFolder";
				// 
				// toolStripMenuItem1
				// 
				this.toolStripMenuItem1.Name = "toolStripMenuItem1";
				resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
				// 
				// menuItemFileExportHtml
				// 
				this.menuItemFileExportHtml.Name = "menuItemFileExportHtml";
				resources.ApplyResources(this.menuItemFileExportHtml, "menuItemFileExportHtml");
				this.menuItemFileExportHtml.Tag = "FileExportHTML";
				// 
				// menuItemFileExportPdf
				// 
				this.menuItemFileExportPdf.Name = "menuItemFileExportPdf";
				resources.ApplyResources(this.menuItemFileExportPdf, "menuItemFileExportPdf");
				this.menuItemFileExportPdf.Tag = "FileExportPDF";
				// 
				// menuItemFileExportImage
				// 
				this.menuItemFileExportImage.Name = "menuItemFileExportImage";
				resources.ApplyResources(this.menuItemFileExportImage, "menuItemFileExportImage");
				this.menuItemFileExportImage.Tag = "FileExportImages";
				// 
				// toolStripSeparatorExportAnimation
				// 
				this.toolStripSeparatorExportAnimation.Name = "toolStripSeparatorExportAnimation";
				resources.ApplyResources(this.toolStripSeparatorExportAnimation, "toolStripSeparatorExportAnimation");
				// 
				// menuItemFileExportAnimation
				// 
				this.menuItemFileExportAnimation.Name = "menuItemFileExportAnimation";
				resources.ApplyResources(this.menuItemFileExportAnimation, "menuItemFileExportAnimation");
				this.menuItemFileExportAnimation.Tag = "FileExportAnimation";
				// 
				// menuItemFileExportVideo
				// 
				this.menuItemFileExportVideo.Name = "menuItemFileExportVideo";
				resources.ApplyResources(this.menuItemFileExportVideo, "menuItemFileExportVideo");
				this.menuItemFileExportVideo.Tag = "FileExportVideo";
				// 
				// menuItemFileSep3
				// 
				this.menuItemFileSep3.Name = "menuItemFileSep3";
				resources.ApplyResources(this.menuItemFileSep3, "menuItemFileSep3");
				// 
				// menuItemFilePrint
				// 
				this.menuItemFilePrint.Image = Properties.Resources.Print;
				this.menuItemFilePrint.Name = "menuItemFilePrint";
				resources.ApplyResources(this.menuItemFilePrint, "menuItemFilePrint");
				this.menuItemFilePrint.Tag = "FilePrint";
				// 
				// menuItemFilePageSettings
				// 
				this.menuItemFilePageSettings.Name = "menuItemFilePageSettings";
				resources.ApplyResources(this.menuItemFilePageSettings, "menuItemFilePageSettings");
				this.menuItemFilePageSettings.Tag = "FilePageSetup";
				// 
				// menuItemFileSep4
				// 
				this.menuItemFileSep4.Name = "menuItemFileSep4";
				resources.ApplyResources(this.menuItemFileSep4, "menuItemFileSep4");
				// 
				// menuItemFileChangeDb
				// 
				this.menuItemFileChangeDb.Name = "menuItemFileChangeDb";
				resources.ApplyResources(this.menuItemFileChangeDb, "menuItemFileChangeDb");
				this.menuItemFileChangeDb.Tag = "DBSelect";
				// 
				// menuItemFileConfigSport
				// 
				resources.ApplyResources(this.menuItemFileConfigSport, "menuItemFileConfigSport");
				this.menuItemFileConfigSport.Name = "menuItemFileConfigSport";
				this.menuItemFileConfigSport.Tag = "FileConfigSport";
				// 
				// menuItemFileCategories
				// 
				this.menuItemFileCategories.Image = Properties.Resources.category;
				this.menuItemFileCategories.Name = "menuItemFileCategories";
				resources.ApplyResources(this.menuItemFileCategories, "menuItemFileCategories");
				this.menuItemFileCategories.Tag = "EditCategoryTree";
				// 
				// menuItemFileSettings
				// 
				this.menuItemFileSettings.Image = Properties.Resources.options;
				this.menuItemFileSettings.Name = "menuItemFileSettings";
				resources.ApplyResources(this.menuItemFileSettings, "menuItemFileSettings");
				this.menuItemFileSettings.Tag = "EditOptions";
				// 
				// menuItemFileSep5
				// 
				this.menuItemFileSep5.Name = "menuItemFileSep5";
				resources.ApplyResources(this.menuItemFileSep5, "menuItemFileSep5");
				// 
				// menuItemFileRecent
				// 
				this.menuItemFileRecent.Name = "menuItemFileRecent";
				resources.ApplyResources(this.menuItemFileRecent, "menuItemFileRecent");
				// 
				// menuItemFileSep6
				// 
				this.menuItemFileSep6.Name = "menuItemFileSep6";
				resources.ApplyResources(this.menuItemFileSep6, "menuItemFileSep6");
				// 
				// menuItemFileExit
				// 
				resources.ApplyResources(this.menuItemFileExit, "menuItemFileExit");
				this.menuItemFileExit.Name = "menuItemFileExit";
				this.menuItemFileExit.Tag = "FileExit";
				// 
				// menuItemEdit
				// 
				this.menuItemEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.menuItemEditUndo,
				this.menuItemEditRedo,
				this.menuItemEditSep1,
				this.menuItemEditCut,
				this.menuItemEditCopy,
				this.menuItemEditPaste,
				this.menuItemEditDuplicate,
				this.menuItemEditSep2,
				this.menuItemEditDelete,
				this.menuItemEditSepMerge,
				this.menuItemEditSelectAll,
				this.menuItemEditSelectNone});
				this.menuItemEdit.Name = "menuItemEdit";
				resources.ApplyResources(this.menuItemEdit, "menuItemEdit");
				// 
				// menuItemEditUndo
				// 
				this.menuItemEditUndo.Image = Properties.Resources.Undo;
				this.menuItemEditUndo.Name = "menuItemEditUndo";
				resources.ApplyResources(this.menuItemEditUndo, "menuItemEditUndo");
				this.menuItemEditUndo.Tag = "EditUndo";
				// 
				// menuItemEditRedo
				// 
				this.menuItemEditRedo.Image = Properties.Resources.Redo;
				this.menuItemEditRedo.Name = "menuItemEditRedo";
				resources.ApplyResources(this.menuItemEditRedo, "menuItemEditRedo");
				this.menuItemEditRedo.Tag = "EditRedo";
				// 
				// menuItemEditSep1
				// 
				this.menuItemEditSep1.Name = "menuItemEditSep1";
				resources.ApplyResources(this.menuItemEditSep1, "menuItemEditSep1");
				// 
				// menuItemEditCut
				// 
				this.menuItemEditCut.Image = Properties.Resources.Cut;
				this.menuItemEditCut.Name = "menuItemEditCut";
				resources.ApplyResources(this.menuItemEditCut, "menuItemEditCut");
				this.menuItemEditCut.Tag = "EditCut";
				// 
				// menuItemEditCopy
				// 
				this.menuItemEditCopy.Image = Properties.Resources.Copy;
				this.menuItemEditCopy.Name = "menuItemEditCopy";
				resources.ApplyResources(this.menuItemEditCopy, "menuItemEditCopy");
				this.menuItemEditCopy.Tag = "EditCopy";
				// 
				// menuItemEditPaste
				// 
				this.menuItemEditPaste.Image = Properties.Resources.Paste;
				this.menuItemEditPaste.Name = "menuItemEditPaste";
				resources.ApplyResources(this.menuItemEditPaste, "menuItemEditPaste");
				this.menuItemEditPaste.Tag = "EditPaste";
				// 
				// menuItemEditDuplicate
				// 
				this.menuItemEditDuplicate.Name = "menuItemEditDuplicate";
				resources.ApplyResources(this.menuItemEditDuplicate, "menuItemEditDuplicate");
				this.menuItemEditDuplicate.Tag = "EditDuplicate";
				// 
				// menuItemEditSep2
				// 
				this.menuItemEditSep2.Name = "menuItemEditSep2";
				resources.ApplyResources(this.menuItemEditSep2, "menuItemEditSep2");
				// 
				// menuItemEditDelete
				// 
				this.menuItemEditDelete.Image = Properties.Resources.Delete;
				this.menuItemEditDelete.Name = "menuItemEditDelete";
				resources.ApplyResources(this.menuItemEditDelete, "menuItemEditDelete");
				this.menuItemEditDelete.Tag = "EditDelete";
				// 
				// menuItemEditSepMerge
				// 
				this.menuItemEditSepMerge.Name = "menuItemEditSepMerge";
				resources.ApplyResources(this.menuItemEditSepMerge, "menuItemEditSepMerge");
				// 
				// menuItemEditSelectAll
				// 
				this.menuItemEditSelectAll.Name = "menuItemEditSelectAll";
				resources.ApplyResources(this.menuItemEditSelectAll, "menuItemEditSelectAll");
				this.menuItemEditSelectAll.Tag = "EditSelectAll";
				// 
				// menuItemEditSelectNone
				// 
				this.menuItemEditSelectNone.Name = "menuItemEditSelectNone";
				resources.ApplyResources(this.menuItemEditSelectNone, "menuItemEditSelectNone");
				this.menuItemEditSelectNone.Tag = "EditSelectNone";
				// 
				// menuItemDraw
				// 
				this.menuItemDraw.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.menuItemDrawSelect,
				this.menuItemDrawGroup,
				this.menuItemDrawRect,
				this.menuItemDrawCircle,
				this.menuItemDrawPicture,
				this.menuItemDrawClipPicture,
				this.menuItemDrawLine,
				this.menuItemDrawText,
				this.menuItemDrawLink,
				this.menuItemDrawAnimation});
				this.menuItemDraw.Name = "menuItemDraw";
				resources.ApplyResources(this.menuItemDraw, "menuItemDraw");
				// 
				// menuItemDrawSelect
				// 
				this.menuItemDrawSelect.Image = Properties.Resources.Select;
				this.menuItemDrawSelect.Name = "menuItemDrawSelect";
				resources.ApplyResources(this.menuItemDrawSelect, "menuItemDrawSelect");
				this.menuItemDrawSelect.Tag = "IDTool_Select";
				// 
				// menuItemDrawGroup
				// 
				this.menuItemDrawGroup.Image = Properties.Resources.Group;
				this.menuItemDrawGroup.Name = "menuItemDrawGroup";
				resources.ApplyResources(this.menuItemDrawGroup, "menuItemDrawGroup");
				this.menuItemDrawGroup.Tag = "IDTool_Group";
				// 
				// menuItemDrawRect
				// 
				this.menuItemDrawRect.Image = Properties.Resources.Rectangle;
				this.menuItemDrawRect.Name = "menuItemDrawRect";
				resources.ApplyResources(this.menuItemDrawRect, "menuItemDrawRect");
				this.menuItemDrawRect.Tag = "IDTool_Frame";
				// 
				// menuItemDrawCircle
				// 
				this.menuItemDrawCircle.Image = Properties.Resources.Circle;
				this.menuItemDrawCircle.Name = "menuItemDrawCircle";
				resources.ApplyResources(this.menuItemDrawCircle, "menuItemDrawCircle");
				this.menuItemDrawCircle.Tag = "IDTool_Circle";
				// 
				// menuItemDrawPicture
				// 
				this.menuItemDrawPicture.Image = Properties.Resources.Image;
				this.menuItemDrawPicture.Name = "menuItemDrawPicture";
				resources.ApplyResources(this.menuItemDrawPicture, "menuItemDrawPicture");
				this.menuItemDrawPicture.Tag = "IDTool_Image";
				// 
				// menuItemDrawClipPicture
				// 
				this.menuItemDrawClipPicture.Image = Properties.Resources.ClipImage;
				this.menuItemDrawClipPicture.Name = "menuItemDrawClipPicture";
				resources.ApplyResources(this.menuItemDrawClipPicture, "menuItemDrawClipPicture");
				this.menuItemDrawClipPicture.Tag = "IDTool_ClipImage";
				// 
				// menuItemDrawLine
				// 
				this.menuItemDrawLine.Image = Properties.Resources.Line;
				this.menuItemDrawLine.Name = "menuItemDrawLine";
				resources.ApplyResources(this.menuItemDrawLine, "menuItemDrawLine");
				// 
				// menuItemDrawText
				// 
				this.menuItemDrawText.Image = Properties.Resources.TextArea;
				this.menuItemDrawText.Name = "menuItemDrawText";
				resources.ApplyResources(this.menuItemDrawText, "menuItemDrawText");
				this.menuItemDrawText.Tag = "IDTool_RichText";
				// 
				// menuItemDrawLink
				// 
				this.menuItemDrawLink.Image = Properties.Resources.Link;
				this.menuItemDrawLink.Name = "menuItemDrawLink";
				resources.ApplyResources(this.menuItemDrawLink, "menuItemDrawLink");
				this.menuItemDrawLink.Tag = "IDTool_Link";
				// 
				// menuItemDrawAnimation
				// 
				this.menuItemDrawAnimation.Image = Properties.Resources.Animate;
				this.menuItemDrawAnimation.Name = "menuItemDrawAnimation";
				resources.ApplyResources(this.menuItemDrawAnimation, "menuItemDrawAnimation");
				this.menuItemDrawAnimation.Tag = "IDTool_Animation";
				// 
				// menuItemView
				// 
				this.menuItemView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.menuItemViewZoomIn,
				this.menuItemViewZoomOut,
				this.menuItemViewResetZoom,
				this.menuItemViewSep1,
				this.menuItemViewShowGroupBorders,
				this.menuItemViewSep2,
				this.menuItemViewSymToolbars,
				this.menuItemViewSymPalette,
				this.menuItemViewResetToolbars,
				this.menuItemViewSep3,
				this.menuItemViewTimeline,
				this.toolStripSeparatorTimeline,
				this.menuItemViewLanguage,
				this.menuItemViewSepDebugObjects,
				this.menuItemViewDebugObjects});
				this.menuItemView.Name = "menuItemView";
				resources.ApplyResources(this.menuItemView, "menuItemView");
				// 
				// menuItemViewZoomIn
				// 
				this.menuItemViewZoomIn.Image = Properties.Resources.ZoomIn;
				this.menuItemViewZoomIn.Name = "menuItemViewZoomIn";
				resources.ApplyResources(this.menuItemViewZoomIn, "menuItemViewZoomIn");
				this.menuItemViewZoomIn.Tag = "ViewZoomIn";
				// 
				// menuItemViewZoomOut
				// 
				this.menuItemViewZoomOut.Image = Properties.Resources.ZoomOut;
				this.menuItemViewZoomOut.Name = "menuItemViewZoomOut";
				resources.ApplyResources(this.menuItemViewZoomOut, "menuItemViewZoomOut");
				this.menuItemViewZoomOut.Tag = "ViewZoomOut";
				// 
				// menuItemViewResetZoom
				// 
				this.menuItemViewResetZoom.Name = "menuItemViewResetZoom";
				resources.ApplyResources(this.menuItemViewResetZoom, "menuItemViewResetZoom");
				this.menuItemViewResetZoom.Tag = "ViewResetZoom";
				// 
				// menuItemViewSep1
				// 
				this.menuItemViewSep1.Name = "menuItemViewSep1";
				resources.ApplyResources(this.menuItemViewSep1, "menuItemViewSep1");
				// 
				// menuItemViewShowGroupBorders
				// 
				this.menuItemViewShowGroupBorders.Name = "menuItemViewShowGroupBorders";
				resources.ApplyResources(this.menuItemViewShowGroupBorders, "menuItemViewShowGroupBorders");
				this.menuItemViewShowGroupBorders.Tag = "ViewShowGroupBorder";
				// 
				// menuItemViewSep2
				// 
				this.menuItemViewSep2.Name = "menuItemViewSep2";
				resources.ApplyResources(this.menuItemViewSep2, "menuItemViewSep2");
				// 
				// menuItemViewSymToolbars
				// 
				this.menuItemViewSymToolbars.Name = "menuItemViewSymToolbars";
				resources.ApplyResources(this.menuItemViewSymToolbars, "menuItemViewSymToolbars");
				this.menuItemViewSymToolbars.Tag = "ViewSymToolbars";
				// 
				// menuItemViewSymPalette
				// 
				this.menuItemViewSymPalette.Name = "menuItemViewSymPalette";
				resources.ApplyResources(this.menuItemViewSymPalette, "menuItemViewSymPalette");
				this.menuItemViewSymPalette.Tag = "ViewSymPal";
				// 
				// menuItemViewResetToolbars
				// 
				this.menuItemViewResetToolbars.Name = "menuItemViewResetToolbars";
				resources.ApplyResources(this.menuItemViewResetToolbars, "menuItemViewResetToolbars");
				this.menuItemViewResetToolbars.Tag = "ViewResetToolbars";
				// 
				// menuItemViewSep3
				// 
				this.menuItemViewSep3.Name = "menuItemViewSep3";
				resources.ApplyResources(this.menuItemViewSep3, "menuItemViewSep3");
				// 
				// menuItemViewTimeline
				// 
				this.menuItemViewTimeline.Name = "menuItemViewTimeline";
				resources.ApplyResources(this.menuItemViewTimeline, "menuItemViewTimeline");
				this.menuItemViewTimeline.Tag = "ViewTimeline";
				// 
				// toolStripSeparatorTimeline
				// 
				this.toolStripSeparatorTimeline.Name = "toolStripSeparatorTimeline";
				resources.ApplyResources(this.toolStripSeparatorTimeline, "toolStripSeparatorTimeline");
				// 
				// menuItemViewLanguage
				// 
				this.menuItemViewLanguage.Name = "menuItemViewLanguage";
				resources.ApplyResources(this.menuItemViewLanguage, "menuItemViewLanguage");
				this.menuItemViewLanguage.Tag = "ViewLanguage";
				// 
				// menuItemViewSepDebugObjects
				// 
				this.menuItemViewSepDebugObjects.Name = "menuItemViewSepDebugObjects";
				resources.ApplyResources(this.menuItemViewSepDebugObjects, "menuItemViewSepDebugObjects");
				// 
				// menuItemViewDebugObjects
				// 
				this.menuItemViewDebugObjects.Name = "menuItemViewDebugObjects";
				resources.ApplyResources(this.menuItemViewDebugObjects, "menuItemViewDebugObjects");
				this.menuItemViewDebugObjects.Tag = "EditObjects";
				// 
				// menuItemWindow
				// 
				this.menuItemWindow.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.menuItemWindowCascade,
				this.menuItemWindowTileHorz,
				this.menuItemWindowTileVert,
				this.menuItemWindowSep1,
				this.menuItemWindowNew,
				this.menuItemWindowClose,
				this.menuItemWindowCloseAll});
				this.menuItemWindow.Name = "menuItemWindow";
				resources.ApplyResources(this.menuItemWindow, "menuItemWindow");
				// 
				// menuItemWindowCascade
				// 
				this.menuItemWindowCascade.Name = "menuItemWindowCascade";
				resources.ApplyResources(this.menuItemWindowCascade, "menuItemWindowCascade");
				this.menuItemWindowCascade.Tag = "WindowCascading";
				// 
				// menuItemWindowTileHorz
				// 
				this.menuItemWindowTileHorz.Name = "menuItemWindowTileHorz";
				resources.ApplyResources(this.menuItemWindowTileHorz, "menuItemWindowTileHorz");
				this.menuItemWindowTileHorz.Tag = "WindowTileHorizontal";
				// 
				// menuItemWindowTileVert
				// 
				this.menuItemWindowTileVert.Name = "menuItemWindowTileVert";
				resources.ApplyResources(this.menuItemWindowTileVert, "menuItemWindowTileVert");
				this.menuItemWindowTileVert.Tag = "WindowTileVertical";
				// 
				// menuItemWindowSep1
				// 
				this.menuItemWindowSep1.Name = "menuItemWindowSep1";
				resources.ApplyResources(this.menuItemWindowSep1, "menuItemWindowSep1");
				// 
				// menuItemWindowNew
				// 
				this.menuItemWindowNew.Name = "menuItemWindowNew";
				resources.ApplyResources(this.menuItemWindowNew, "menuItemWindowNew");
				this.menuItemWindowNew.Tag = "WindowNew";
				// 
				// menuItemWindowClose
				// 
				this.menuItemWindowClose.Name = "menuItemWindowClose";
				resources.ApplyResources(this.menuItemWindowClose, "menuItemWindowClose");
				this.menuItemWindowClose.Tag = "WindowClose";
				// 
				// menuItemWindowCloseAll
				// 
				this.menuItemWindowCloseAll.Name = "menuItemWindowCloseAll";
				resources.ApplyResources(this.menuItemWindowCloseAll, "menuItemWindowCloseAll");
				this.menuItemWindowCloseAll.Tag = "WindowCloseAll";
				// 
				// menuItemHelp
				// 
				this.menuItemHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.menuItemHelpContents,
				this.menuItemHelpSep1,
				this.menuItemHelpLicense,
				this.menuItemHelpSep2,
				this.menuItemHelpSupport,
				this.menuItemHelpRemoteMaintenance,
				this.menuItemHelpAbout});
				this.menuItemHelp.Name = "menuItemHelp";
				resources.ApplyResources(this.menuItemHelp, "menuItemHelp");
				// 
				// menuItemHelpContents
				// 
				this.menuItemHelpContents.Name = "menuItemHelpContents";
				resources.ApplyResources(this.menuItemHelpContents, "menuItemHelpContents");
				this.menuItemHelpContents.Tag = "HelpIndex";
				// 
				// menuItemHelpSep1
				// 
				this.menuItemHelpSep1.Name = "menuItemHelpSep1";
				resources.ApplyResources(this.menuItemHelpSep1, "menuItemHelpSep1");
				// 
				// menuItemHelpLicense
				// 
				this.menuItemHelpLicense.Name = "menuItemHelpLicense";
				resources.ApplyResources(this.menuItemHelpLicense, "menuItemHelpLicense");
				this.menuItemHelpLicense.Tag = "HelpLicense";
				// 
				// menuItemHelpSep2
				// 
				this.menuItemHelpSep2.Name = "menuItemHelpSep2";
				resources.ApplyResources(this.menuItemHelpSep2, "menuItemHelpSep2");
				// 
				// menuItemHelpSupport
				// 
				this.menuItemHelpSupport.Name = "menuItemHelpSupport";
				resources.ApplyResources(this.menuItemHelpSupport, "menuItemHelpSupport");
				this.menuItemHelpSupport.Tag = "HelpSupport";
				// 
				// menuItemHelpRemoteMaintenance
				// 
				this.menuItemHelpRemoteMaintenance.Name = "menuItemHelpRemoteMaintenance";
				resources.ApplyResources(this.menuItemHelpRemoteMaintenance, "menuItemHelpRemoteMaintenance");
				this.menuItemHelpRemoteMaintenance.Tag = "HelpRemoteMaintenance";
				// 
				// menuItemHelpAbout
				// 
				this.menuItemHelpAbout.Name = "menuItemHelpAbout";
				resources.ApplyResources(this.menuItemHelpAbout, "menuItemHelpAbout");
				this.menuItemHelpAbout.Tag = "HelpAbout";
				// 
				// menuItemHiddenShortcuts
				// 
				this.menuItemHiddenShortcuts.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.menuItemFileNewDirect});
				this.menuItemHiddenShortcuts.Name = "menuItemHiddenShortcuts";
				resources.ApplyResources(this.menuItemHiddenShortcuts, "menuItemHiddenShortcuts");
				// 
				// menuItemFileNewDirect
				// 
				this.menuItemFileNewDirect.Name = "menuItemFileNewDirect";
				resources.ApplyResources(this.menuItemFileNewDirect, "menuItemFileNewDirect");
				this.menuItemFileNewDirect.Tag = "FileNew";
				// 
				// toolStripPanelRight
				// 
				resources.ApplyResources(this.toolStripPanelRight, "toolStripPanelRight");
				this.toolStripPanelRight.Name = "toolStripPanelRight";
				this.toolStripPanelRight.Orientation = System.Windows.Forms.Orientation.Vertical;
				this.toolStripPanelRight.RowMargin = new System.Windows.Forms.Padding(0, 3, 0, 0);
				this.helpProvider.SetShowHelp(this.toolStripPanelRight, ((bool)(resources.GetObject("toolStripPanelRight.ShowHelp"))));
				// 
				// toolStripPanelTop
				// 
				this.toolStripPanelTop.Controls.Add(this.toolStripEdit);
				this.toolStripPanelTop.Controls.Add(this.toolStripReplaceColors);
				this.toolStripPanelTop.Controls.Add(this.toolStripZoom);
				this.toolStripPanelTop.Controls.Add(this.toolStripFile);
				resources.ApplyResources(this.toolStripPanelTop, "toolStripPanelTop");
				this.toolStripPanelTop.Name = "toolStripPanelTop";
				this.toolStripPanelTop.Orientation = System.Windows.Forms.Orientation.Horizontal;
				this.toolStripPanelTop.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
				this.helpProvider.SetShowHelp(this.toolStripPanelTop, ((bool)(resources.GetObject("toolStripPanelTop.ShowHelp"))));
				// 
				// toolStripEdit
				// 
				this.toolStripEdit.ClickThrough = true;
				resources.ApplyResources(this.toolStripEdit, "toolStripEdit");
				this.toolStripEdit.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.tbButtonEditRotateLeft,
				this.tbButtonEditRotateRight,
				this.tbButtonEditProps,
				this.tbButtonEditLayerFront,
				this.tbButtonEditLayerBack,
				this.tbButtonEditFlipHorz,
				this.tbButtonEditFlipVert});
				this.toolStripEdit.Name = "toolStripEdit";
				this.helpProvider.SetShowHelp(this.toolStripEdit, ((bool)(resources.GetObject("toolStripEdit.ShowHelp"))));
				// 
				// tbButtonEditRotateLeft
				// 
				this.tbButtonEditRotateLeft.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.tbButtonEditRotateLeft.Image = Properties.Resources.RotateLeft;
				this.tbButtonEditRotateLeft.Name = "tbButtonEditRotateLeft";
				resources.ApplyResources(this.tbButtonEditRotateLeft, "tbButtonEditRotateLeft");
				this.tbButtonEditRotateLeft.Tag = "EditRotateItemLeft";
				// 
				// tbButtonEditRotateRight
				// 
				this.tbButtonEditRotateRight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.tbButtonEditRotateRight.Image = Properties.Resources.RotateRight;
				this.tbButtonEditRotateRight.Name = "tbButtonEditRotateRight";
				resources.ApplyResources(this.tbButtonEditRotateRight, "tbButtonEditRotateRight");
				this.tbButtonEditRotateRight.Tag = "EditRotateItemRight";
				// 
				// tbButtonEditProps
				// 
				this.tbButtonEditProps.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.tbButtonEditProps.Image = Properties.Resources.Props;
				this.tbButtonEditProps.Name = "tbButtonEditProps";
				resources.ApplyResources(this.tbButtonEditProps, "tbButtonEditProps");
				this.tbButtonEditProps.Tag = "EditProperties";
				// 
				// tbButtonEditLayerFront
				// 
				this.tbButtonEditLayerFront.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.tbButtonEditLayerFront.Image = Properties.Resources.BringToFront;
				this.tbButtonEditLayerFront.Name = "tbButtonEditLayerFront";
				resources.ApplyResources(this.tbButtonEditLayerFront, "tbButtonEditLayerFront");
				this.tbButtonEditLayerFront.Tag = "EditLayerTop";
				// 
				// tbButtonEditLayerBack
				// 
				this.tbButtonEditLayerBack.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.tbButtonEditLayerBack.Image = Properties.Resources.SendToBack;
				this.tbButtonEditLayerBack.Name = "tbButtonEditLayerBack";
				resources.ApplyResources(this.tbButtonEditLayerBack, "tbButtonEditLayerBack");
				this.tbButtonEditLayerBack.Tag = "EditLayerBottom";
				// 
				// tbButtonEditFlipHorz
				// 
				this.tbButtonEditFlipHorz.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.tbButtonEditFlipHorz.Image = Properties.Resources.FlipHorz;
				this.tbButtonEditFlipHorz.Name = "tbButtonEditFlipHorz";
				resources.ApplyResources(this.tbButtonEditFlipHorz, "tbButtonEditFlipHorz");
				this.tbButtonEditFlipHorz.Tag = "EditFlipItemHorz";
				// 
				// tbButtonEditFlipVert
				// 
				this.tbButtonEditFlipVert.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.tbButtonEditFlipVert.Image = Properties.Resources.FlipVert;
				this.tbButtonEditFlipVert.Name = "tbButtonEditFlipVert";
				resources.ApplyResources(this.tbButtonEditFlipVert, "tbButtonEditFlipVert");
				this.tbButtonEditFlipVert.Tag = "EditFlipItemVert";
				// 
				// toolStripReplaceColors
				// 
				this.toolStripReplaceColors.ClickThrough = true;
				resources.ApplyResources(this.toolStripReplaceColors, "toolStripReplaceColors");
				this.toolStripReplaceColors.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.tbButtonReplaceColorsRed,
				this.tbButtonReplaceColorsGreen,
				this.tbButtonReplaceColorsBlue,
				this.tbButtonReplaceColorsYellow,
				this.tbButtonReplaceColorsWhite,
				this.tbButtonReplaceColorsBlack});
				this.toolStripReplaceColors.Name = "toolStripReplaceColors";
				this.helpProvider.SetShowHelp(this.toolStripReplaceColors, ((bool)(resources.GetObject("toolStripReplaceColors.ShowHelp"))));
				// 
				// tbButtonReplaceColorsRed
				// 
				this.tbButtonReplaceColorsRed.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.tbButtonReplaceColorsRed.Image = Properties.Resources.FillRed;
				this.tbButtonReplaceColorsRed.Name = "tbButtonReplaceColorsRed";
				resources.ApplyResources(this.tbButtonReplaceColorsRed, "tbButtonReplaceColorsRed");
				// 
				// tbButtonReplaceColorsGreen
				// 
				this.tbButtonReplaceColorsGreen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.tbButtonReplaceColorsGreen.Image = Properties.Resources.FillGreen;
				this.tbButtonReplaceColorsGreen.Name = "tbButtonReplaceColorsGreen";
				resources.ApplyResources(this.tbButtonReplaceColorsGreen, "tbButtonReplaceColorsGreen");
				// 
				// tbButtonReplaceColorsBlue
				// 
				this.tbButtonReplaceColorsBlue.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.tbButtonReplaceColorsBlue.Image = Properties.Resources.FillBlue;
				this.tbButtonReplaceColorsBlue.Name = "tbButtonReplaceColorsBlue";
				resources.ApplyResources(this.tbButtonReplaceColorsBlue, "tbButtonReplaceColorsBlue");
				// 
				// tbButtonReplaceColorsYellow
				// 
				this.tbButtonReplaceColorsYellow.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.tbButtonReplaceColorsYellow.Image = Properties.Resources.FillYellow;
				this.tbButtonReplaceColorsYellow.Name = "tbButtonReplaceColorsYellow";
				resources.ApplyResources(this.tbButtonReplaceColorsYellow, "tbButtonReplaceColorsYellow");
				// 
				// tbButtonReplaceColorsWhite
				// 
				this.tbButtonReplaceColorsWhite.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.tbButtonReplaceColorsWhite.Image = Properties.Resources.FillWhite;
				this.tbButtonReplaceColorsWhite.Name = "tbButtonReplaceColorsWhite";
				resources.ApplyResources(this.tbButtonReplaceColorsWhite, "tbButtonReplaceColorsWhite");
				// 
				// tbButtonReplaceColorsBlack
				// 
				this.tbButtonReplaceColorsBlack.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.tbButtonReplaceColorsBlack.Image = Properties.Resources.FillBlack;
				this.tbButtonReplaceColorsBlack.Name = "tbButtonReplaceColorsBlack";
				resources.ApplyResources(this.tbButtonReplaceColorsBlack, "tbButtonReplaceColorsBlack");
				// 
				// toolStripZoom
				// 
				this.toolStripZoom.ClickThrough = true;
				resources.ApplyResources(this.toolStripZoom, "toolStripZoom");
				this.toolStripZoom.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.tbButtonZoomOut,
				this.tbComboZoom,
				this.tbButtonZoomIn});
				this.toolStripZoom.Name = "toolStripZoom";
				this.helpProvider.SetShowHelp(this.toolStripZoom, ((bool)(resources.GetObject("toolStripZoom.ShowHelp"))));
				// 
				// tbButtonZoomOut
				// 
				this.tbButtonZoomOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.tbButtonZoomOut.Image = Properties.Resources.ZoomOut;
				this.tbButtonZoomOut.Name = "tbButtonZoomOut";
				resources.ApplyResources(this.tbButtonZoomOut, "tbButtonZoomOut");
				this.tbButtonZoomOut.Tag = "ViewZoomOut";
				// 
				// tbComboZoom
				// 
				resources.ApplyResources(this.tbComboZoom, "tbComboZoom");
				this.tbComboZoom.DropDownHeight = 300;
				this.tbComboZoom.DropDownWidth = 52;
				this.tbComboZoom.Name = "tbComboZoom";
				this.tbComboZoom.Zoom = 0;
				this.tbComboZoom.ZoomValue = 0F;
				// 
				// tbButtonZoomIn
				// 
				this.tbButtonZoomIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.tbButtonZoomIn.Image = Properties.Resources.ZoomIn;
				resources.ApplyResources(this.tbButtonZoomIn, "tbButtonZoomIn");
				this.tbButtonZoomIn.Name = "tbButtonZoomIn";
				this.tbButtonZoomIn.Tag = "ViewZoomIn";
				// 
				// toolStripFile
				// 
				this.toolStripFile.ClickThrough = true;
				resources.ApplyResources(this.toolStripFile, "toolStripFile");
				this.toolStripFile.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.tbButtonFileNew,
				this.tbButtonFileOpen,
				this.tbButtonFileSave,
				this.tbFileSep1,
				this.tbButtonFilePrint,
				this.tbButtonEditUndo,
				this.tbButtonEditRedo});
				this.toolStripFile.Name = "toolStripFile";
				this.helpProvider.SetShowHelp(this.toolStripFile, ((bool)(resources.GetObject("toolStripFile.ShowHelp"))));
				// 
				// tbButtonFileNew
				// 
				this.tbButtonFileNew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.tbButtonFileNew.Image = Properties.Resources.New;
				this.tbButtonFileNew.Name = "tbButtonFileNew";
				resources.ApplyResources(this.tbButtonFileNew, "tbButtonFileNew");
				this.tbButtonFileNew.Tag = "FileNew";
				// 
				// tbButtonFileOpen
				// 
				this.tbButtonFileOpen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.tbButtonFileOpen.Image = Properties.Resources.Open;
				this.tbButtonFileOpen.Name = "tbButtonFileOpen";
				resources.ApplyResources(this.tbButtonFileOpen, "tbButtonFileOpen");
				this.tbButtonFileOpen.Tag = "FileOpen";
				// 
				// tbButtonFileSave
				// 
				this.tbButtonFileSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.tbButtonFileSave.Image = Properties.Resources.Save;
				this.tbButtonFileSave.Name = "tbButtonFileSave";
				resources.ApplyResources(this.tbButtonFileSave, "tbButtonFileSave");
				this.tbButtonFileSave.Tag = "FileSave";
				// 
				// tbFileSep1
				// 
				this.tbFileSep1.Name = "tbFileSep1";
				resources.ApplyResources(this.tbFileSep1, "tbFileSep1");
				// 
				// tbButtonFilePrint
				// 
				this.tbButtonFilePrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.tbButtonFilePrint.Image = Properties.Resources.Print;
				this.tbButtonFilePrint.Name = "tbButtonFilePrint";
				resources.ApplyResources(this.tbButtonFilePrint, "tbButtonFilePrint");
				this.tbButtonFilePrint.Tag = "FilePrint";
				// 
				// tbButtonEditUndo
				// 
				this.tbButtonEditUndo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.tbButtonEditUndo.Image = Properties.Resources.Undo;
				resources.ApplyResources(this.tbButtonEditUndo, "tbButtonEditUndo");
				this.tbButtonEditUndo.Name = "tbButtonEditUndo";
				this.tbButtonEditUndo.Tag = "EditUndo";
				// 
				// tbButtonEditRedo
				// 
				this.tbButtonEditRedo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.tbButtonEditRedo.Image = Properties.Resources.Redo;
				this.tbButtonEditRedo.Name = "tbButtonEditRedo";
				resources.ApplyResources(this.tbButtonEditRedo, "tbButtonEditRedo");
				this.tbButtonEditRedo.Tag = "EditRedo";
				// 
				// toolStripPanelLeft
				// 
				this.toolStripPanelLeft.Controls.Add(this.toolStripDraw);
				resources.ApplyResources(this.toolStripPanelLeft, "toolStripPanelLeft");
				this.toolStripPanelLeft.Name = "toolStripPanelLeft";
				this.toolStripPanelLeft.Orientation = System.Windows.Forms.Orientation.Vertical;
				this.toolStripPanelLeft.RowMargin = new System.Windows.Forms.Padding(0, 3, 0, 0);
				this.helpProvider.SetShowHelp(this.toolStripPanelLeft, ((bool)(resources.GetObject("toolStripPanelLeft.ShowHelp"))));
				// 
				// toolStripDraw
				// 
				this.toolStripDraw.ClickThrough = true;
				resources.ApplyResources(this.toolStripDraw, "toolStripDraw");
				this.toolStripDraw.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.tbButtonDrawSelect,
				this.tbButtonDrawGroup,
				this.tbButtonDrawRect,
				this.tbButtonDrawCircle,
				this.tbButtonDrawPicture,
				this.tbButtonDrawClipPicture,
				this.tbButtonDrawLine,
				this.tbButtonDrawText,
				this.tbButtonDrawLink,
				this.tbButtonDrawVideo,
				this.tsbAnimation});
				this.toolStripDraw.Name = "toolStripDraw";
				this.helpProvider.SetShowHelp(this.toolStripDraw, ((bool)(resources.GetObject("toolStripDraw.ShowHelp"))));
				// 
				// tbButtonDrawSelect
				// 
				this.tbButtonDrawSelect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.tbButtonDrawSelect.Image = Properties.Resources.Select;
				this.tbButtonDrawSelect.Name = "tbButtonDrawSelect";
				resources.ApplyResources(this.tbButtonDrawSelect, "tbButtonDrawSelect");
				this.tbButtonDrawSelect.Tag = "IDTool_Select";
				// 
				// tbButtonDrawGroup
				// 
				this.tbButtonDrawGroup.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.tbButtonDrawGroup.Image = Properties.Resources.Group;
				this.tbButtonDrawGroup.Name = "tbButtonDrawGroup";
				resources.ApplyResources(this.tbButtonDrawGroup, "tbButtonDrawGroup");
				this.tbButtonDrawGroup.Tag = "IDTool_Group";
				// 
				// tbButtonDrawRect
				// 
				this.tbButtonDrawRect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.tbButtonDrawRect.Image = Properties.Resources.Rectangle;
				this.tbButtonDrawRect.Name = "tbButtonDrawRect";
				resources.ApplyResources(this.tbButtonDrawRect, "tbButtonDrawRect");
				this.tbButtonDrawRect.Tag = "IDTool_Frame";
				// 
				// tbButtonDrawCircle
				// 
				this.tbButtonDrawCircle.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.tbButtonDrawCircle.Image = Properties.Resources.Circle;
				this.tbButtonDrawCircle.Name = "tbButtonDrawCircle";
				resources.ApplyResources(this.tbButtonDrawCircle, "tbButtonDrawCircle");
				this.tbButtonDrawCircle.Tag = "IDTool_Circle";
				// 
				// tbButtonDrawPicture
				// 
				this.tbButtonDrawPicture.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.tbButtonDrawPicture.Image = Properties.Resources.Image;
				this.tbButtonDrawPicture.Name = "tbButtonDrawPicture";
				resources.ApplyResources(this.tbButtonDrawPicture, "tbButtonDrawPicture");
				this.tbButtonDrawPicture.Tag = "IDTool_Image";
				// 
				// tbButtonDrawClipPicture
				// 
				this.tbButtonDrawClipPicture.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.tbButtonDrawClipPicture.Image = Properties.Resources.ClipImage;
				this.tbButtonDrawClipPicture.Name = "tbButtonDrawClipPicture";
				resources.ApplyResources(this.tbButtonDrawClipPicture, "tbButtonDrawClipPicture");
				this.tbButtonDrawClipPicture.Tag = "IDTool_ClipImage";
				// 
				// tbButtonDrawLine
				// 
				this.tbButtonDrawLine.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.tbButtonDrawLine.Image = Properties.Resources.Line;
				this.tbButtonDrawLine.Name = "tbButtonDrawLine";
				resources.ApplyResources(this.tbButtonDrawLine, "tbButtonDrawLine");
				// 
				// tbButtonDrawText
				// 
				this.tbButtonDrawText.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.tbButtonDrawText.Image = Properties.Resources.TextArea;
				this.tbButtonDrawText.Name = "tbButtonDrawText";
				resources.ApplyResources(this.tbButtonDrawText, "tbButtonDrawText");
				this.tbButtonDrawText.Tag = "IDTool_RichText";
				// 
				// tbButtonDrawLink
				// 
				this.tbButtonDrawLink.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.tbButtonDrawLink.Image = Properties.Resources.Link;
				this.tbButtonDrawLink.Name = "tbButtonDrawLink";
				resources.ApplyResources(this.tbButtonDrawLink, "tbButtonDrawLink");
				this.tbButtonDrawLink.Tag = "IDTool_Link";
				// 
				// tbButtonDrawVideo
				// 
				this.tbButtonDrawVideo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.tbButtonDrawVideo.Image = Properties.Resources.Video;
				this.tbButtonDrawVideo.Name = "tbButtonDrawVideo";
				resources.ApplyResources(this.tbButtonDrawVideo, "tbButtonDrawVideo");
				this.tbButtonDrawVideo.Tag = "IDTool_Video";
				// 
				// tsbAnimation
				// 
				this.tsbAnimation.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.tsbAnimation.Image = Properties.Resources.Animate;
				resources.ApplyResources(this.tsbAnimation, "tsbAnimation");
				this.tsbAnimation.Name = "tsbAnimation";
				this.tsbAnimation.Tag = "IDTool_Animation";
				// 
				// toolStripPanelBottom
				// 
				resources.ApplyResources(this.toolStripPanelBottom, "toolStripPanelBottom");
				this.toolStripPanelBottom.Name = "toolStripPanelBottom";
				this.toolStripPanelBottom.Orientation = System.Windows.Forms.Orientation.Horizontal;
				this.toolStripPanelBottom.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
				this.helpProvider.SetShowHelp(this.toolStripPanelBottom, ((bool)(resources.GetObject("toolStripPanelBottom.ShowHelp"))));
				// 
				// contextMenuAdditionalCommands
				// 
				this.contextMenuAdditionalCommands.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.menuItemContextLayer,
				this.menuItemContextGroup,
				this.menuItemContextResizeContents,
				this.menuItemContextKeepAspectRatio,
				this.menuItemContextLineAddPoint,
				this.menuItemContextLineDeletePoint,
				this.menuItemContextMergeLine,
				this.menuItemContextImageIsClipped,
				this.menuItemContextRotate,
				this.menuItemContextFlip,
				this.menuItemContextLineAsCurve,
				this.menuItemContextEditProperties});
				this.contextMenuAdditionalCommands.Name = "contextMenuStripAdditionalCommands";
				this.helpProvider.SetShowHelp(this.contextMenuAdditionalCommands, ((bool)(resources.GetObject("contextMenuAdditionalCommands.ShowHelp"))));
				resources.ApplyResources(this.contextMenuAdditionalCommands, "contextMenuAdditionalCommands");
				this.contextMenuAdditionalCommands.Tag = "";
				// 
				// menuItemContextLayer
				// 
				this.menuItemContextLayer.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.menuItemContextLayerFront,
				this.menuItemContextLayerBack});
				this.menuItemContextLayer.Image = Properties.Resources.Layer;
				this.menuItemContextLayer.Name = "menuItemContextLayer";
				resources.ApplyResources(this.menuItemContextLayer, "menuItemContextLayer");
				this.menuItemContextLayer.Tag = "EditLayerMenu";
				// 
				// menuItemContextLayerFront
				// 
				this.menuItemContextLayerFront.Image = Properties.Resources.BringToFront;
				this.menuItemContextLayerFront.Name = "menuItemContextLayerFront";
				resources.ApplyResources(this.menuItemContextLayerFront, "menuItemContextLayerFront");
				this.menuItemContextLayerFront.Tag = "EditLayerTop";
				// 
				// menuItemContextLayerBack
				// 
				this.menuItemContextLayerBack.Image = Properties.Resources.SendToBack;
				this.menuItemContextLayerBack.Name = "menuItemContextLayerBack";
				resources.ApplyResources(this.menuItemContextLayerBack, "menuItemContextLayerBack");
				this.menuItemContextLayerBack.Tag = "EditLayerBottom";
				// 
				// menuItemContextGroup
				// 
				this.menuItemContextGroup.Name = "menuItemContextGroup";
				resources.ApplyResources(this.menuItemContextGroup, "menuItemContextGroup");
				this.menuItemContextGroup.Tag = "EditIsGroup";
				// 
				// menuItemContextResizeContents
				// 
				this.menuItemContextResizeContents.Name = "menuItemContextResizeContents";
				resources.ApplyResources(this.menuItemContextResizeContents, "menuItemContextResizeContents");
				this.menuItemContextResizeContents.Tag = "EditResizeChildren";
				// 
				// menuItemContextKeepAspectRatio
				// 
				this.menuItemContextKeepAspectRatio.Name = "menuItemContextKeepAspectRatio";
				resources.ApplyResources(this.menuItemContextKeepAspectRatio, "menuItemContextKeepAspectRatio");
				this.menuItemContextKeepAspectRatio.Tag = "EditKeepAspectRatio";
				// 
				// menuItemContextLineAddPoint
				// 
				this.menuItemContextLineAddPoint.Name = "menuItemContextLineAddPoint";
				resources.ApplyResources(this.menuItemContextLineAddPoint, "menuItemContextLineAddPoint");
				this.menuItemContextLineAddPoint.Tag = "EditLineAddPoint";
				// 
				// menuItemContextLineDeletePoint
				// 
				this.menuItemContextLineDeletePoint.Name = "menuItemContextLineDeletePoint";
				resources.ApplyResources(this.menuItemContextLineDeletePoint, "menuItemContextLineDeletePoint");
				this.menuItemContextLineDeletePoint.Tag = "EditLineDeletePoint";
				// 
				// menuItemContextMergeLine
				// 
				this.menuItemContextMergeLine.Name = "menuItemContextMergeLine";
				resources.ApplyResources(this.menuItemContextMergeLine, "menuItemContextMergeLine");
				this.menuItemContextMergeLine.Tag = "EditLineMergeLine";
				// 
				// menuItemContextImageIsClipped
				// 
				this.menuItemContextImageIsClipped.Name = "menuItemContextImageIsClipped";
				resources.ApplyResources(this.menuItemContextImageIsClipped, "menuItemContextImageIsClipped");
				this.menuItemContextImageIsClipped.Tag = "EditImageIsClipped";
				// 
				// menuItemContextRotate
				// 
				this.menuItemContextRotate.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.menuItemContextRotateLeft,
				this.menuItemContextRotateRight});
				this.menuItemContextRotate.Name = "menuItemContextRotate";
				resources.ApplyResources(this.menuItemContextRotate, "menuItemContextRotate");
				this.menuItemContextRotate.Tag = "EditRotateItemMenu";
				// 
				// menuItemContextRotateLeft
				// 
				this.menuItemContextRotateLeft.Image = Properties.Resources.RotateLeft;
				this.menuItemContextRotateLeft.Name = "menuItemContextRotateLeft";
				resources.ApplyResources(this.menuItemContextRotateLeft, "menuItemContextRotateLeft");
				this.menuItemContextRotateLeft.Tag = "EditRotateItemLeft";
				// 
				// menuItemContextRotateRight
				// 
				this.menuItemContextRotateRight.Image = Properties.Resources.RotateRight;
				this.menuItemContextRotateRight.Name = "menuItemContextRotateRight";
				resources.ApplyResources(this.menuItemContextRotateRight, "menuItemContextRotateRight");
				this.menuItemContextRotateRight.Tag = "EditRotateItemRight";
				// 
				// menuItemContextFlip
				// 
				this.menuItemContextFlip.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.menuItemContextFlipHorizontal,
				this.menuItemContextFlipVertical});
				this.menuItemContextFlip.Name = "menuItemContextFlip";
				resources.ApplyResources(this.menuItemContextFlip, "menuItemContextFlip");
				this.menuItemContextFlip.Tag = "EditFlipItemMenu";
				// 
				// menuItemContextFlipHorizontal
				// 
				this.menuItemContextFlipHorizontal.Image = Properties.Resources.FlipHorz;
				this.menuItemContextFlipHorizontal.Name = "menuItemContextFlipHorizontal";
				resources.ApplyResources(this.menuItemContextFlipHorizontal, "menuItemContextFlipHorizontal");
				this.menuItemContextFlipHorizontal.Tag = "EditFlipItemHorz";
				// 
				// menuItemContextFlipVertical
				// 
				this.menuItemContextFlipVertical.Image = Properties.Resources.FlipVert;
				this.menuItemContextFlipVertical.Name = "menuItemContextFlipVertical";
				resources.ApplyResources(this.menuItemContextFlipVertical, "menuItemContextFlipVertical");
				this.menuItemContextFlipVertical.Tag = "EditFlipItemVert";
				// 
				// menuItemContextLineAsCurve
				// 
				this.menuItemContextLineAsCurve.Name = "menuItemContextLineAsCurve";
				resources.ApplyResources(this.menuItemContextLineAsCurve, "menuItemContextLineAsCurve");
				this.menuItemContextLineAsCurve.Tag = "EditLineToggleCurve";
				// 
				// menuItemContextEditProperties
				// 
				this.menuItemContextEditProperties.Image = Properties.Resources.Props;
				this.menuItemContextEditProperties.Name = "menuItemContextEditProperties";
				resources.ApplyResources(this.menuItemContextEditProperties, "menuItemContextEditProperties");
				this.menuItemContextEditProperties.Tag = "EditProperties";
				// 
				// helpProvider
				// 
				resources.ApplyResources(this.helpProvider, "helpProvider");
				// 
				// FormMain
				// 
				resources.ApplyResources(this, "$this");
				this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
				this.Controls.Add(this.toolStripPanelBottom);
				this.Controls.Add(this.toolStripPanelLeft);
				this.Controls.Add(this.toolStripPanelRight);
				this.Controls.Add(this.toolStripPanelTop);
				this.Controls.Add(this.menuStripMain);
				this.Controls.Add(this.statusStripMain);
				this.helpProvider.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
				this.IsMdiContainer = true;
				this.MainMenuStrip = this.menuStripMain;
				this.Name = "FormMain";
				this.helpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
				this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
				this.statusStripMain.ResumeLayout(false);
				this.statusStripMain.PerformLayout();
				this.menuStripMain.ResumeLayout(false);
				this.menuStripMain.PerformLayout();
				this.toolStripPanelTop.ResumeLayout(false);
				this.toolStripPanelTop.PerformLayout();
				this.toolStripEdit.ResumeLayout(false);
				this.toolStripEdit.PerformLayout();
				this.toolStripReplaceColors.ResumeLayout(false);
				this.toolStripReplaceColors.PerformLayout();
				this.toolStripZoom.ResumeLayout(false);
				this.toolStripZoom.PerformLayout();
				this.toolStripFile.ResumeLayout(false);
				this.toolStripFile.PerformLayout();
				this.toolStripPanelLeft.ResumeLayout(false);
				this.toolStripPanelLeft.PerformLayout();
				this.toolStripDraw.ResumeLayout(false);
				this.toolStripDraw.PerformLayout();
				this.contextMenuAdditionalCommands.ResumeLayout(false);
				this.ResumeLayout(false);
				this.PerformLayout();
		  }

		  #endregion

		  /// <summary>
		  /// Konstruktor
		  /// </summary>
		  public FormMain()
		  {
				// Init must run after InitializeComponent because it reads the status label text
				// and the debug-objects menu items created there.
				InitializeComponent();
				Init();
		  }

		  /// <summary>
		  /// Aktuelle FormMain-Instanz
		  /// </summary>
		  public static FormMain MainForm
		  {
				get
				{
					 // Run stores the form here only after its constructor has returned, so during
					 // construction this does not yet refer to the new instance.
					 return AppData.MainForm;
				}
		  }

		  /// <summary>
		  /// Startet das Programm
		  /// </summary>
		  public static void Run(string[] args)
		  {
				// Order matters: the settings migration runs before CoachOpt.Load so moved files
				// and registry values are the ones read, and the language is set before the form
				// is constructed. Any exception up to and including the end of the message loop is
				// reported and Run returns.
				try
				{
					 AboutBox splash = AboutBox.ShowSplashScreen();
					 splash.SetStatus(ResMgr.GetString("UI_Loading_App"));
					 // Moves files Windows redirected into the user's VirtualStore back into the
					 // common data folder.
					 InitFixInstallation();
					 // Copies settings from the old registry key path to the new one and removes
					 // the old key.
					 InitFixRegistry();
					 CoachOpt.Load();
					 // Must precede new FormMain, because ApplyResources in InitializeComponent
					 // picks texts by the thread's current UI culture.
					 InitLanguage();
					 Application.AddMessageFilter(new OwnMessageFilter());
					 // Exceptions thrown in UI event handlers go to ErrorHandler instead of ending
					 // the process.
					 Application.ThreadException += ErrorHandler.ThreadExceptionHandler;
					 splash.SetStatus(ResMgr.GetString("UI_Loading_Frame"));
					 FormMain mainForm = new FormMain();
					 // Set before Application.Run because OnLoad, raised when the form is first
					 // shown, reads this field.
					 mainForm.openFiles = args;
					 AppData.MainForm = mainForm;
					 Application.Run(mainForm);
				}
				catch (Exception ex)
				{
					 ErrorHandler.ReportError(ex);
				}
		  }

		  /// <summary>
		  /// Corrects the change of the installation folder from AppData to ProgramData
		  /// </summary>
		  private static void InitFixInstallation()
		  {
				// Version 6.0 is where Windows file virtualization begins; older systems have no
				// VirtualStore folder, so there is nothing to move.
				if(Environment.OSVersion.Version < new Version(6, 0))
					 return;

				String pathApp = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
				// The trailing backslash keeps the relative path below free of a leading
				// separator: "C:\ProgramData\" and a data folder "C:\ProgramData\A\B" give "A\B".
				// The data folder path is expected to start with this common folder.
				if(pathApp[pathApp.Length - 1] != '\\')
					 pathApp += '\\';
				String pathFolder = OptionsManager.CommonAppDataPath;
				String relPath = pathFolder.Substring(pathApp.Length);
				// Mirror of the same relative folder under the user's local
				// VirtualStore\ProgramData, where redirected writes ended up.
				String pathVStore = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"VirtualStore\ProgramData");
				pathVStore = Path.Combine(pathVStore, relPath);
				if(!Directory.Exists(pathVStore))
					 return;
				foreach(String fileOld in Directory.GetFiles(pathVStore))
				{
					 String fileNew = Path.Combine(pathFolder, Path.GetFileName(fileOld));
					 // A virtual file is copied when the real folder lacks it or when it is at
					 // least as new as the real one; an older virtual copy is left where it is.
					 if(!File.Exists(fileNew) || File.GetLastWriteTimeUtc(fileOld) >= File.GetLastWriteTimeUtc(fileNew))
					 {
						  // Copy and delete share one try, so a failed copy keeps the source, and
						  // errors are swallowed per file so one locked file does not stop the
						  // others.
						  try
						  {
								File.Copy(fileOld, fileNew, true);
								File.Delete(fileOld);
						  }
						  catch {}
					 }
				}

		  }

		  /// <summary>
		  /// Korrigiert die Änderung der Registry-Schlüssel
		  /// </summary>
		  private static void InitFixRegistry()
		  {
				// Old and new key paths live under HKEY_CURRENT_USER; only the product subkey
				// moves, the old company key itself stays.
				String keyFirmOld = String.Format(@"Software\{0}", "FENSALIX RallaRio GmbH");
				String keyCoachOld = "seltavan coachassist";
				String keyFirmNew = "fensalix software gmbh";
				String keyCoachNew = "seltavan coachassist";
				String keyNew = String.Format(@"Software\{0}\{1}", keyFirmNew, keyCoachNew);

				RegistryKey rkFirmOld = null;
				RegistryKey rkCoachOld = null;
				RegistryKey rkNew = null;
				try
				{
					 rkFirmOld = Registry.CurrentUser.OpenSubKey(keyFirmOld, true);
					 // No old key means nothing to migrate; the finally block still closes
					 // whatever was opened.
					 if(rkFirmOld == null)
						  return;

					 rkCoachOld = rkFirmOld.OpenSubKey(keyCoachOld, true);
					 if(rkCoachOld == null)
						  return;

					 // CreateSubKey opens the new key if it already exists, so values written by
					 // an earlier run are kept by CopyRegistryKeys.
					 rkNew = Registry.CurrentUser.CreateSubKey(keyNew);
					 CopyRegistryKeys(rkCoachOld, rkNew);
					 rkCoachOld.Close();
					 // Nulled after closing so the finally block does not close it a second time.
					 rkCoachOld = null;
					 // Deleting the old tree makes the migration run once: the next start finds no
					 // old key and returns early.
					 rkFirmOld.DeleteSubKeyTree(keyCoachOld);
				}
				catch (Exception ex)
				{
					 // A failed migration is reported but startup continues with whatever the new
					 // key holds.
					 ErrorHandler.ReportError(ex);
				}
				finally
				{
					 if (rkCoachOld != null) rkCoachOld.Close();
					 if (rkFirmOld != null) rkFirmOld.Close();
					 if (rkNew != null) rkNew.Close();
				}
		  }

		  /// <summary>
		  /// Kopiert die Wert und Unterschlüssel desn srcKey in dstKey
		  /// </summary>
		  /// <param name="srcKey">Quellschlüssel</param>
		  /// <param name="dstKey">Zielschlüssel</param>
		  private static void CopyRegistryKeys(RegistryKey srcKey, RegistryKey dstKey)
		  {
				// Recursive copy in which existing destination values are never overwritten, so
				// settings already stored under the new key win over the old ones.
				Object val;
				foreach (String name in srcKey.GetValueNames())
				{
					 val = srcKey.GetValue(name);
					 // Values that read as null are skipped, and a name already present in dstKey
					 // keeps its current value.
					 if (val != null)
						  if (dstKey.GetValue(name) == null)
								dstKey.SetValue(name, val);
				}
				// Subkeys are opened read-only and copied depth-first; each level closes its own
				// handles in finally even if a nested copy throws.
				foreach (String name in srcKey.GetSubKeyNames())
				{
					 RegistryKey tk = null;
					 RegistryKey tkNew = null;
					 try
					 {
						  tk = srcKey.OpenSubKey(name);
						  if (tk != null)
						  {
								tkNew = dstKey.CreateSubKey(name);
								CopyRegistryKeys(tk, tkNew);
						  }
					 }
					 finally
					 {
						  if (tk != null) tk.Close();
						  if (tkNew != null) tkNew.Close();
					 }
				}
		  }

		  /// <summary>
		  /// Initialisiert Komponenten des Formulars
		  /// </summary>
		  private void Init()
		  {
				// Skips runtime setup when the form is opened in the designer.
				if (DesignMode)
					 return;
				InitConfig();

				// ToolStripManager.Renderer is global, so every tool strip in the program draws
				// with system colours from here on.
				ProfessionalColorTable colTable = new ProfessionalColorTable();
				colTable.UseSystemColors = true;
				ToolStripProfessionalRenderer renderer = new ToolStripProfessionalRenderer(colTable);
				ToolStripManager.Renderer = renderer;

				SetRichTextToolBarVisible(false);
				// Captured after the resources were applied, giving HideBusyMessage the text to
				// restore.
				this.orgStatusText = sbStatusLabelInfo.Text;
				// Busy messages from BusyClass are routed to this form's status bar through the
				// IBusyMessage methods below.
				BusyClass.BusyMessage = this;
		  }

		  /// <summary>
		  /// Konfiguration lesen
		  /// </summary>
		  private void InitConfig()
		  {
				// A missing or unconvertible "CMDObjects.Visible" entry yields false, which hides
				// both the debug-objects item and its separator.
				AppSettingsReader cfg = new AppSettingsReader();
				Boolean b = (Boolean)GetConfigValue(cfg, "CMDObjects.Visible", false);
				this.menuItemViewDebugObjects.Visible = b;
				this.menuItemViewDebugObjects.Enabled = b;
				this.menuItemViewSepDebugObjects.Visible = b;
		  }

		  /// <summary>
		  /// Sprache setzen
		  /// </summary>
		  private static void InitLanguage()
		  {
				try
				{
					 // A null or empty language keeps the system UI culture; an unknown culture
					 // name throws and is ignored, with the same result.
					 String lang = CoachOpt.Settings.Language;
					 if (lang != null && lang.Length > 0)
						  Thread.CurrentThread.CurrentUICulture = new CultureInfo(lang);
				}
				catch
				{
					 // Hat keinen Sinn, hier eine Message anzuzeigen
				}
		  }

		  /// <summary>
		  /// Konfigurationswert des App.config file lesen. Gelesener Wert wird gecastet
		  /// </summary>
		  /// <param name="reader">AppSettingsReader</param>
		  /// <param name="key">Name des gesuchten Eintrags</param>
		  /// <param name="defaultValue">Wert wenn key nicht in App.config enthalten ist</param>
		  /// <returns>Object vom typ des defaultValue</returns>
		  private object GetConfigValue(AppSettingsReader reader, string key, object defaultValue)
		  {
				try
				{
					 // The type of defaultValue selects the conversion, e.g. false asks for a
					 // Boolean; a missing key or bad value throws and the default is returned.
					 return reader.GetValue(key, defaultValue.GetType());
				}
				catch
				{
					 return defaultValue;
				}
		  }

		  /// <summary>
		  /// Form laden
		  /// </summary>
		  protected override void OnLoad(EventArgs e)
		  {
				base.OnLoad (e);
				if (DesignMode)
					 return;

				// The busy object is disposed on both paths; on failure the error is reported and
				// the main form is closed, which ends Application.Run.
				BusyClass busyObj = new BusyClass();
				try
				{
					 this.LoadForm();
					 busyObj.Dispose();
				}
				catch (Exception ex)
				{
					 busyObj.Dispose();
					 ErrorHandler.ReportError(ex);
					 Close();
				}
		  }

		  /// <summary>
		  /// Form laden
		  /// </summary>
		  private void LoadForm()
		  {
				// InitLicense must configure AuthManager before Check is called further down.
				this.InitLicense();
				// splash is the screen that receives status texts; InitConfigureSport may replace
				// it through its ref parameter.
				AboutBox splash = AboutBox.ShowSplashScreen();
            SupportRequest.Init("seltavan-coachASSIST", false);

				splash.SetStatus(ResMgr.GetString("UI_Loading_Commands"));
				// Commands are registered while the toolbars still sit where the designer put
				// them; InitToolbars rearranges them afterwards.
				this.InitCommands();
				this.InitToolbars();

				splash.SetStatus(ResMgr.GetString("UI_Loading_License"));
				// When the check fails, loading stops here: no database, plugins, symbols, idle
				// handler, view events or startup documents are set up.
				if (!AuthManager.Default.Check())
					 return;
				BusyClass.BusyRestore();
				this.Update();
				// Licence payload changes are only watched after a passed check.
				InstallLicenseChange();

				splash.SetStatus(ResMgr.GetString("UI_Loading_ConnectDB"));
				InitDatabase();
				// Passed by ref because the dialog hides the splash and a new one may be shown in
				// its place.
				InitConfigureSport(ref splash);

				splash.SetStatus(ResMgr.GetString("UI_Loading_Plugins"));
				long payload = AuthManager.Default.Payload;
				// The plugin set is filtered by the licence payload before anything iterates it.
				PluginManager.FilterPlugins(payload);
                foreach (ICAPlugin plugin in PluginManager.AllPlugins)
                {
                    if (plugin.Name == "SharePoint")
                    {
                        // The plugin named SharePoint gets its configuration string from the
                        // stored settings; other plugins are not configured here.
                        Trace.WriteLine("Load Sharepoint Config: " + CoachOpt.Settings.SharePointPlugin);
                        plugin.Config.ConfigString = CoachOpt.Settings.SharePointPlugin;
                    }
                }
				BusyClass.BusyRestore();
				this.Update();

				splash.SetStatus(ResMgr.GetString("UI_Loading_Symbols"));
				// Symbol toolbars and the palette are built inside one batch that ends with the
				// using block; the symbol cache is cleared afterwards.
				using (SymbolManagerBatch bat = SymbolManager.Instance.OpenBatch())
				{
					 this.SetSymbolToolbars();
					 if (CoachOpt.Layout.SymPalVisible)
						  FormSymPal.Instance.ShowPalette(true);
				}
				SymbolCache.Instance.Clear();

				splash.SetStatus(ResMgr.GetString("UI_Loading_Lines"));
				this.UpdateLineToolbars();

				splash.SetStatus(ResMgr.GetString("UI_Loading_Workspace"));
				// The default layout is set up first, then the layout string saved by OnClosed is
				// applied over it.
				ToolbarHelper.Instance.InitDefaultToolbarLayout();
				ToolbarHelper.Instance.RestoreToolbarLayout(CoachOpt.Layout.ToolbarLayout);

				this.UpdateFileOpenMRUMenu();
				// The video export item is visible only when some plugin offers video export.
				this.menuItemFileExportVideo.Visible = PluginManager.HasVideoExportPlugins;
				// Registered late, so status-size updates and pending restarts only run after
				// loading is complete.
				Application.Idle += this.Application_Idle;
				this.dragDropManager = new DragDropManager();
				this.dragDropManager.Parent = this;
				// The thumbnail helper must exist before the document manager events below are
				// subscribed, since both handlers use it.
				this.tabbedThumbnailHelper = new TabbedThumbnailMDIHelper(this);
				AppData.DocMgr.NewViewOpened += DocMgr_NewViewOpened;
				AppData.DocMgr.ActiveViewChanged += DocMgr_ActiveViewChanged;
				this.tabbedThumbnailHelper.PreviewGenerator = DocManager.GeneratePreview;
				// Startup documents open last, once commands, database and toolbars are ready.
				if (this.openFiles.Length > 0)
				{
					 splash.SetStatus(ResMgr.GetString("UI_Loading_Document"));
					 ((IDropFileTarget)this).OpenFiles(this.openFiles);
				}
				splash.SetStatus(ResMgr.GetString("UI_Loading_Done"));
		  }

		  void DocMgr_ActiveViewChanged(object sender, EventArgs e)
		  {
				// Keeps the thumbnail helper's active child in step with the document manager's
				// active view.
				this.tabbedThumbnailHelper.MdiChildActivatet(AppData.ViewAct);
		  }

		  void DocMgr_NewViewOpened(object sender, EventArgs e)
		  {
				// sender is the newly opened view; "as Form" gives null if it is not a Form.
				this.tabbedThumbnailHelper.MdiChildOpened(sender as Form);
		  }

		  /// <summary>
		  /// Datenbankverbindung herstellen
		  /// </summary>
		  private void InitDatabase()
		  {
				// Only a successful open makes the database the default connection and provider
				// for SqlQuery; on failure UpdateFileOpenMRUMenu later finds it closed and
				// disables the recent-documents menu.
				if (AppDatabase.Db.Open())
				{
					 SqlQuery.DefaultCnx = AppDatabase.Db;
					 SqlQuery.DefaultProvider = AppDatabase.Db;
				}
		  }

		  /// <summary>
		  /// Sportart konfigurieren, wenn noch nicht vorgenomen. Die explizite Konfigurationm beschleunigt
		  /// beim Start der die Verwendung von Filtern.
		  /// </summary>
		  /// <param name="splash">AboutBox mit dem Splash Screen</param>
		  private void InitConfigureSport(ref AboutBox splash)
		  {
				// Once the sport has been configured, the dialog is skipped on every later start.
				if (CoachOpt.Configuration.ConfigSport)
					 return;

				// The splash screen is hidden so it cannot cover the dialog and is shown again
				// only if it was visible; the new instance is handed back through ref so later
				// SetStatus calls reach it.
				bool splashClosed = AboutBox.HideSplashScreen();
				try
				{
					 using (FormConfigSport dlg = new FormConfigSport(true))
					 {
						  dlg.ShowDialog(this);
					 }
				}
				catch (Exception ex)
				{
					 // A failing dialog is reported and startup continues.
					 ErrorHandler.ReportError(ex);
				}
				if (splashClosed)
					 splash = AboutBox.ShowSplashScreen();
		  }

		  /// <summary>
		  /// Die am Ende des Ereignisses ausgelöst wird, in dem das Programm geschlossen wird
		  /// </summary>
		  /// <param name="e">An EventArgs that contains the event data</param>
		  protected override void OnClosed(EventArgs e)
		  {
				// Layout and palette position are written into the options before SaveOptions, so
				// they are part of the saved file.
				base.OnClosed (e);
				CoachOpt.Layout.ToolbarLayout = ToolbarHelper.Instance.SaveToolbarLayout();
				FormSymPal.Instance.SavePosition();
				this.SaveOptions();
		  }

		  /// <summary>
		  /// Starts new process of Seltavan CoachAssist and kills this process afterwads.
		  /// </summary>
		  public void RestartApp()
		  {
				// Close can be cancelled by a closing handler; only when the form really was
				// disposed is a new process started and this one ended with exit code 0.
				AppData.MainForm.Close();
				if(AppData.MainForm.IsDisposed)
				{
					 Process.Start(Application.ExecutablePath);
					 Environment.Exit(0);
				}
		  }

		  /// <summary>
		  /// Startet die Anwendung bei nächstmöglicher Gelegenheit im Application.Idle Event neu.
		  /// </summary>
		  private void RestartAppOnIdle()
		  {
				// Deferred to the next Application.Idle so the restart does not happen inside the
				// licence event and its message box.
				this.restartAppOnIdle = true;
		  }

		  /// <summary>
		  /// Überprüft, ob Application.Idle erreicht wurde und das Flag für Neustart des Programms gesetzt ist.
		  /// Dann wird Programmneustart eingeleitet.
		  /// </summary>
		  private void CheckRestartAppOnIdle()
		  {
				// The flag is cleared before RestartApp, so a cancelled close does not retry on
				// every idle pass.
				if (this.restartAppOnIdle)
				{
					 this.restartAppOnIdle = false;
					 this.RestartApp();
				}
		  }

		  /// <summary>
		  /// Fügt CoachAssist-spezifische Einträge zum AuthMgr-Objekt hinzu.
		  /// </summary>
		  [Conditional("AuthMgr")]
		  private void InitLicense()
		  {
				// Calls to this method are compiled only when AuthMgr is defined in the calling
				// file, as it is at the top here. The arguments are passed to AuthManager as they
				// stand; trials last 10 days, extended trials 20.
				AuthManager.Default.Create((ushort)400, 3, new Guid("{2449AD82-E441-495E-AA2E-1F0388A6BEAA}"));
				AuthManager.Default.TrialDays = 10;
				AuthManager.Default.ExtendedTrialDays = 20;
				// Payload bits are turned into feature flags by
				// CoachFeatures.InterpretLicenseFeatures.
				AuthManager.Default.InterpretPayloadFeatures = CoachFeatures.InterpretLicenseFeatures;
		  }

		  private void InstallLicenseChange()
		  {
				AuthManager.Default.PayloadChanged += AuthManager_PayloadChanged;
		  }

		  private void AuthManager_PayloadChanged(uint payload)
		  {
				// Yes schedules a restart at the next idle; No keeps running with the features
				// already loaded.
				if (MsgBox.ShowRes("Messages_License_PromptChangeRestart", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
					 this.RestartAppOnIdle();
		  }

		  /// <summary>
		  /// Optionen in Datei speichern
		  /// </summary>
		  private void SaveOptions()
		  {
				try
				{
					 // Any failure to save, for example missing write access, is ignored because
					 // nothing can be done at shutdown.
					 CoachOpt.Save();
				}
				catch (Exception)
				{
					 // Kann nicht gespeichert werden (z.B. weil keine Schreibrechte)
					 // Fehler wird ignoriert, da man danach nichts machen kann
				}
		  }

		  /// <summary>
		  /// Initialisiert die Kommandos der Objekte
		  /// </summary>
		  private void InitCommands()
		  {
				// Document and rich-text managers are initialised before any menu or toolbar item
				// is registered with the command manager.
				AppData.DocMgr.Init();
				AppData.DocMgr.SetComboBoxViewZoom(this.tbComboZoom);

				AppData.RTMgr.Init();
				this.RegisterMenuCommands(this.menuStripMain);
				this.RegisterMenuCommands(this.contextMenuAdditionalCommands);
				this.RegisterToolBarCommands(this.toolStripFile);
				this.RegisterToolBarCommands(this.toolStripEdit);
				this.RegisterToolBarCommands(this.toolStripZoom);
				this.RegisterToolBarCommands(this.toolStripDraw);

				CmdManager mgr = AppData.CmdMgr;

				// One default line object is shared by the menu item and the toolbar button of the
				// line tool.
				Line.Line defLine = LineManager.CreateDefaultLine();
				mgr.RegisterToolStripMenuItemEx(CmdId.IDTool_Line, this.menuItemDrawLine, defLine);
				mgr.RegisterToolStripButtonEx(CmdId.IDTool_Line, this.tbButtonDrawLine, defLine);
				// All six colour buttons share IDTool_ColorSubst and differ only in the colour
				// passed as parameter.
				mgr.RegisterToolStripButtonEx(CmdId.IDTool_ColorSubst, this.tbButtonReplaceColorsRed, Color.Red);
				mgr.RegisterToolStripButtonEx(CmdId.IDTool_ColorSubst, this.tbButtonReplaceColorsGreen, Color.Green);
				mgr.RegisterToolStripButtonEx(CmdId.IDTool_ColorSubst, this.tbButtonReplaceColorsBlue, Color.Blue);
				mgr.RegisterToolStripButtonEx(CmdId.IDTool_ColorSubst, this.tbButtonReplaceColorsYellow, Color.Yellow);
				mgr.RegisterToolStripButtonEx(CmdId.IDTool_ColorSubst, this.tbButtonReplaceColorsWhite, Color.White);
				mgr.RegisterToolStripButtonEx(CmdId.IDTool_ColorSubst, this.tbButtonReplaceColorsBlack, Color.Black);

				// The zoom combo box is bound to ViewSetZoom as a control rather than as a button.
				mgr.RegisterToolStripControl(CmdId.ViewSetZoom, this.tbComboZoom);
		  }

		  /// <summary>
		  /// Trägt die Befehle in das CmdManager-Objekt ein. Package für ToolStrip.Items
		  /// </summary>
		  /// <param name="toolStrip">ToolStrip-Objekt</param>
		  private void RegisterMenuCommands(ToolStrip toolStrip)
		  {
				RegisterMenuCommands(toolStrip.Items);
		  }

		  /// <summary>
		  /// Trägt die Befehle in das CmdManager-Objekt ein
		  /// </summary>
		  /// <param name="toolStripItems">ToolStripItem-Collection</param>
		  private void RegisterMenuCommands(ToolStripItemCollection toolStripItems)
		  {
				// Walks the items depth-first: submenu items are registered before their parent,
				// and parents with a Tag, such as the layer submenu, are registered too.
				CmdManager mgr = AppData.CmdMgr;
				foreach (ToolStripItem item in toolStripItems)
				{
					 if (item is ToolStripDropDownItem)
					 {
						  ToolStripDropDown subMenu = ((ToolStripDropDownItem)item).DropDown;
						  if (subMenu != null)
								RegisterMenuCommands(subMenu.Items);
					 }
					 if (item is ToolStripMenuItem && item.Tag != null)
					 {
						  // Tag must be the exact, case-sensitive name of a CmdId member;
						  // otherwise Enum.Parse throws and OnLoad closes the form. Separators are
						  // skipped because they are not ToolStripMenuItems.
						  CmdId cmdId = (CmdId)Enum.Parse(typeof(CmdId), item.Tag.ToString());
						  mgr.RegisterToolStripMenuItem(cmdId, (ToolStripMenuItem)item);
					 }
				}
		  }

		  /// <summary>
		  /// Registriert die ToolBarItems. Package für ToolStrip.Items.
		  /// </summary>
		  /// <param name="toolStrip">ToolStrip</param>
		  private void RegisterToolBarCommands(ToolStrip toolStrip)
		  {
				AppData.CmdMgr.RegisterToolBarCommands(toolStrip);
		  }

		  /// <summary>
		  /// Zusammenfügen der oberen Toolbars
		  /// </summary>
		  private void InitToolbars()
		  {
				// Drag & Drop ermöglichen
				ToolbarHelper.Instance.RegisterToolStripPanel(this.toolStripPanelLeft);
				// All four edge panels are registered so toolbars can be dragged between them.
				ToolbarHelper.Instance.RegisterToolStripPanel(this.toolStripPanelTop);
				ToolbarHelper.Instance.RegisterToolStripPanel(this.toolStripPanelRight);
				ToolbarHelper.Instance.RegisterToolStripPanel(this.toolStripPanelBottom);

				// TopToolbars aus Tree-Struktur lösen. Wird benötigt um sie in ein ToolStripPanel
				// einfügen zu können
				foreach (ToolStrip ts in this.TopToolbars)
					 ts.Parent = null;

				// Toolbars hintereinanderhängen
				int left = 0;
				// Each toolbar joins row 0 at the previous one's right edge: a first strip 120
				// pixels wide placed at 0 puts the next at 120, giving the order of TopToolbars
				// from left to right.
				foreach (ToolStrip ts in this.TopToolbars)
				{
					 this.toolStripPanelTop.Join(ts, left, 0);
					 left = ts.Right;
				}
		  }

		  /// <summary>
		  /// Aktualisiert die Objekt-Toolbars (Aufzählung im Menü Objekte) nach Veränderung der
		  /// Symbolbibliotheksliste
		  /// </summary>
		  public void UpdateSymbolToolbars()
		  {
				// Called after the symbol library list changes; the symbol cache is compacted once
				// the toolbars are rebuilt.
				this.SetSymbolToolbars();
				AppData.DocMgr.CompactSymbolCache();
		  }

		  /// <summary>
		  /// Setzt die Objekt-Toolbars (Aufzählung im Menü Objekte) neu
		  /// </summary>
		  private void SetSymbolToolbars()
		  {
				using (SymbolManager.Instance.OpenBatch())
				{
					 // Symbol toolbars are shown only when the option says so; when it is off they
					 // are left as they are, while the palette is always updated.
					 if (CoachOpt.Layout.SymToolbarsVisible)
						  AppData.CmdMgr.ShowSymbolToolbars(true);
					 FormSymPal.Instance.UpdatePalette();
				}
		  }

		  /// <summary>
		  /// Aktualisiert die Menü-Linien (Aufzählung im Menü Linien) nach Veränderung der
		  /// Linienbibliotheksliste
		  /// </summary>
		  public void UpdateLineToolbars()
		  {
				// Rebuilds the line entries from the current line library collection.
				AppData.CmdMgr.SetLineLibColl();
		  }

		  /// <summary>
		  /// RichTextToolBar zurückgeben
		  /// </summary>
		  public RichTextToolStrip RichTextToolBar
		  {
				get { return null; }
		  }

		  /// <summary>
		  /// Anzeige der RichtText-Toolbar aktivieren/deaktivieren
		  /// </summary>
		  /// <param name="enabled">true = Toolbar anzeigen, false = Toolbar ausblenden</param>
		  public void SetRichTextToolBarVisible(bool enabled)
		  {
		  }

		  /// <summary>
		  /// Gibt den Statustext in der Statuszeile an
		  /// </summary>
		  public String StatusText
		  {
				// Write-only; ShowBusyMessage and HideBusyMessage go through it as well.
				set { this.sbStatusLabelInfo.Text = value; }
		  }

		  /// <summary>
		  /// Aktualisiert die Anzahl der selektierten Objekte in der Statuszeile
		  /// </summary>
		  /// <param name="view">GraphView-Objekt</param>
		  public void UpdateStatusSelectedItemCount(GraphView view)
		  {
				// A null view leaves the label empty; otherwise the resource text is formatted
				// with the view's selection count.
				String msg = String.Empty;
				if (view != null)
					 msg = ResMgr.GetString("UI_Status_SelectedItemCount", new Object[]{view.GetCountSelect});
				this.sbStatusLabelSelItems.Text = msg;
		  }

		  /// <summary>
		  /// Aktualisiert die Anzeige der Grösse selektierter Objekte in der Statuszeile. Die Anzeige
		  /// wird nur bei Bedarf aktualisiert
		  /// </summary>
		  private void UpdateStatusSelectedItemSize()
		  {
				// Runs on every idle pass; a child that is no GraphView yields an empty size,
				// which clears the label.
				Size size = Size.Empty;
				if (this.ActiveMdiChild is GraphView)
					 size = ((GraphView)this.ActiveMdiChild).GetSelectionSize;
				// The label is touched only on change: a 40x30 selection is written once and stays
				// until the size changes or the selection goes.
				if (size != this.curStatusItemSize)
				{
					 this.curStatusItemSize = size;
					 String msg = String.Empty;
					 if (!size.IsEmpty)
						  msg = ResMgr.GetString("UI_Status_SelectedItemSize", new Object[]{size.Width, size.Height});
					 this.sbStatusLabelSize.Text = msg;
				}
		  }

		  private void Application_Idle(object sender, EventArgs e)
		  {
				// The status size refresh and the pending-restart check both piggyback on the idle
				// event.
				this.UpdateStatusSelectedItemSize();
				this.CheckRestartAppOnIdle();
		  }

		  /// <summary>
		  /// On mdi child activate.
		  /// </summary>
		  /// <param name="e">An EventArgs that contains the event data</param>
		  protected override void OnMdiChildActivate(EventArgs e)
		  {
				base.OnMdiChildActivate (e);
				// A child that is no GraphView passes null, which clears the selection count.
				this.UpdateStatusSelectedItemCount(this.ActiveMdiChild as GraphView);
		  }

		  /// <summary>
		  /// Zeigt eine Statusmeldung an
		  /// </summary>
		  /// <param name="msg">Meldung</param>
		  public void ShowBusyMessage(string msg)
		  {
				// Replaces the info text until HideBusyMessage restores the original text.
				this.StatusText = msg;
		  }

		  /// <summary>
		  /// Beendet die Statusmeldung
		  /// </summary>
		  public void HideBusyMessage()
		  {
				this.StatusText = this.orgStatusText;
		  }

		  /// <summary>
		  /// Zeigt das Standardkontextmenü einer View an
		  /// </summary>
		  /// <param name="view">GraphView, für die das Menü angezeigt werden soll</param>
		  /// <param name="point">Position des Menüs</param>
		  public void ShowContextMenu(GraphView view, Point point)
		  {
				// Built once on first use and then shown for any view at the given point.
				if (this.defaultContextMenu == null)
					 this.defaultContextMenu = this.CreateDefaultContextMenu();
				this.defaultContextMenu.Show(view, point);
		  }

		  /// <summary>
		  /// Erzeugt ein Standardkontextmenü
		  /// </summary>
		  public ContextMenuStrip CreateDefaultContextMenu()
		  {
				// Copies the Edit menu entries up to the merge separator, so undo through delete
				// appear but merged items and the select commands do not.
				ContextMenuStrip ctxMenu = new ContextMenuStrip();
				foreach (ToolStripItem mi in this.menuItemEdit.DropDown.Items)
				{
					 if (mi == this.menuItemEditSepMerge)
						  break; // Nur die Menu-Items bis zum Merge-Separator
					 if (mi is ToolStripMenuItem)
					 {
						  // Only text, image and Tag are copied; RegisterToolStripMenuItemCopy
						  // ties the copy to the original's command.
						  ToolStripMenuItem newItem = new ToolStripMenuItem(mi.Text, mi.Image);
						  ctxMenu.Items.Add(newItem);
						  newItem.Tag = mi.Tag;
						  AppData.CmdMgr.RegisterToolStripMenuItemCopy((ToolStripMenuItem)mi, newItem);
					 }
					 else if (mi is ToolStripSeparator)
					 {
						  ctxMenu.Items.Add(new ToolStripSeparator());
					 }
				}
				AppData.CmdMgr.RegisterToolStripDisposed(ctxMenu);
				return ctxMenu;
		  }

		  /// <summary>
		  /// Mischt Menu-Items zusätzlich in das Hauptmenü Bearbeiten ein
		  /// </summary>
		  /// <param name="items">Liste der Menu-Items</param>
		  public void MergeEditMenuItems(ToolStripItem[] items)
		  {
				// Zuvor eingemischte Items zwischen Merge-Separator und Alles Markieren löschen
				bool firstSep = false;
				// Merged items sit between the merge separator and Select All. Walking backwards,
				// the loop sets the flag on reaching Select All, then removes and unregisters
				// everything down to the merge separator, where it stops with i on that separator.
				// With the separator at 9 and Select All at 10, i ends at 9, two new items go to
				// 10 and 11, a separator to 12, and Select All moves to 13.
				ToolStripItemCollection mi = this.menuItemEdit.DropDown.Items;
				int i;
				for (i = mi.Count - 1; i >= 0; i--)
				{
					 if (firstSep)
					 {
						  if (mi[i] == this.menuItemEditSepMerge)
								break; // Nicht mehr löschen, Liste ist leer
						  AppData.CmdMgr.UnregisterToolStripItem(mi[i]);
						  mi.RemoveAt(i);
					 }
					 else
					 {
						  if (mi[i] == this.menuItemEditSelectAll)
								firstSep = true;
					 }
				}
				// A null or empty list only removes the previously merged items and adds no
				// separator.
				if (items == null || items.Length == 0)
					 return;

				// Neuen Items einfügen
				foreach (ToolStripItem tsi in items)
					 mi.Insert(++i, tsi);
				mi.Insert(++i, new ToolStripSeparator());
		  }

		  /// <summary>
		  /// Menüeinträge des Menüs Datei - Zuletzt geöffnet erstellen
		  /// </summary>
		  private void UpdateFileOpenMRUMenu()
		  {
				try
				{
					 // A closed database disables the recent menu; any exception below is
					 // swallowed and leaves the menu in whatever state it reached.
					 if (!AppDatabase.Db.IsOpen())
					 {
						  this.menuItemFileRecent.Enabled = false;
						  return;
					 }

					 DocTree.Tree.Load();
					 // At most 10 recent documents are listed.
					 DocFilterLimit filter = new DocFilterLimit(10);
					 IEnumerable recentDocs = DocTree.Tree.FolderRecent.GetChildren(filter);
					 IEnumerator enumRecent = recentDocs.GetEnumerator();
					 ToolStripDropDown dropDown = this.menuItemFileRecent.DropDown;

					 // Menü nur neu aufbauen, wenn sich Datenbank oder Dokumentliste geändert haben
					 if (this.menuItemFileRecent.Tag is String && String.Compare(this.menuItemFileRecent.Tag.ToString(), CoachOpt.DbFile, true) == 0)
					 {
						  // Tag holds the database file the menu was built for; for the same file,
						  // compared case-insensitively, existing items are checked against the
						  // recent list by MRUId and count, and the menu is rebuilt only on a
						  // mismatch.
						  bool changed = false;
						  if (dropDown != null)
						  {
								foreach (ToolStripItem tsi in dropDown.Items)
								{
									 if (!enumRecent.MoveNext())
									 {
										  changed = true;
										  break;
									 }
									 DocNode node = (DocNode)enumRecent.Current;
									 if ((tsi.Tag as String) != node.MRUId)
									 {
										  changed = true;
										  break;
									 }
								}
						  }
						  // More recent documents than menu items also counts as a change.
						  if (!changed && enumRecent.MoveNext())
								changed = true;
						  if (!changed)
								return;
					 }
					 this.menuItemFileRecent.Tag = CoachOpt.DbFile;

					 // Zugehörige Befehle aus CommandManager löschen und den neuen Befehlen registrieren
					 CmdManager cmdMgr = AppData.CmdMgr;
					 if (dropDown != null)
					 {
						  foreach (ToolStripItem tsi in dropDown.Items)
								cmdMgr.UnregisterToolStripItem(tsi);
						  dropDown.Items.Clear();
					 }
					 // recentDocs is enumerated a second time, so the limit filter is reset first.
					 filter.ResetFilter();
					 int i = 0;
					 foreach (DocNode node in recentDocs)
					 {
						  String fmt;
						  // Entries 1 to 9 get their digit as access key ("&3 - Drill"), entry 10
						  // uses the 0 in "1&0", and any later entry has none; {0} is the document
						  // name, {1} its number.
						  if (++i == 10)
								fmt = "1&0 - {0}";
						  else if (i < 10)
								fmt = "&{1:D} - {0}";
						  else
								fmt = "{1:D} - {0}";
						  String mruId = node.MRUId;
						  ToolStripMenuItem mi = new ToolStripMenuItem(String.Format(fmt, node.Name, i));
						  mi.Tag = mruId;
						  // The drop-down is created on the first entry if the menu item has none
						  // yet.
						  if (dropDown == null)
						  {
								dropDown = new ToolStripDropDown();
								this.menuItemFileRecent.DropDown = dropDown;
						  }
						  dropDown.Items.Add(mi);
						  cmdMgr.RegisterToolStripMenuItemEx(CmdId.FileOpenMRU, mi, mruId);
					 }
					 // The menu stays disabled when no recent document exists.
					 this.menuItemFileRecent.Enabled = i > 0;
				}
				catch (Exception)
				{
				}
		  }

		  private void menuItemFile_DropDownOpening(object sender, EventArgs e)
		  {
				// Rebuilt whenever the File menu opens, so documents opened since the last time
				// show up.
				this.UpdateFileOpenMRUMenu();
		  }

		  #region IDropFileTarget Member

		  void IDropFileTarget.OpenFiles(Array filenames)
		  {
				// Shared entry for dropped files, command-line arguments and WM_COPYDATA messages;
				// the importer opens each file as a document.
				DocImporter docExp = new DocImporter();
				docExp.SetFileNames(filenames);
				docExp.OpenDocuments();
		  }

		  #endregion

		  #region AppRestart
		  /// <summary>
		  /// Override WndProc: Reaktion auf Kommunikation des Launchers
		  /// </summary>
		  /// <param name="m">Nachricht</param>
		  protected override void WndProc(ref Message m)
		  {
				// WM_COPYDATA carries one file name as a null-terminated UTF-16 string in lpData
				// and is opened like a dropped file; it is not passed to the base class, while
				// every other message is.
				int msg = m.Msg;
				switch (msg)
				{
					 case MainEntry.WM_COPYDATA:
						  MainEntry.CopyDataStruct cds = (MainEntry.CopyDataStruct)Marshal.PtrToStructure(m.LParam, typeof(MainEntry.CopyDataStruct));
						  string filename = Marshal.PtrToStringUni(cds.lpData);
						  string[] files = { filename };
						  ((IDropFileTarget)this).OpenFiles(files);
						  break;
					 default:
						  base.WndProc(ref m);
						  break;
				}
		  }
		  #endregion

		  /// <summary>
		  /// Alle Toolbars, die sich im oberen ToolStripPanel befinden sollen
		  /// Müssen in der Reihenfolge sein, in welcher sie im ToolStripPanel erscheinen soll
		  /// </summary>
		  private IEnumerable<ToolStrip> TopToolbars
		  {
				// The order here sets the left-to-right order in InitToolbars and differs from the
				// order the designer added the strips in.
				get
				{
					 yield return this.toolStripFile;
					 yield return this.toolStripZoom;
					 yield return this.toolStripEdit;
					 yield return this.toolStripReplaceColors;
				}
		  }
	 }
}
