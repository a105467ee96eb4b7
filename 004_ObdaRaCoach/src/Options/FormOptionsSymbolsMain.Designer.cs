namespace ObdaRa.Coach.Options
{
    partial class FormOptionsSymbolsMain
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormOptionsSymbolsMain));
            this.imageListCommands = new System.Windows.Forms.ImageList(this.components);
            this.groupBoxToolbar = new ObdaRa.Coach.Controls.HeaderGroupBox();
            this.symToolStripPreview = new ObdaRa.Coach.Symbols.SymToolStrip(this.components);
            this.m_libTreeView = new ObdaRa.Coach.Symbols.SymbolLibTView();
            this.imageListTreeview = new System.Windows.Forms.ImageList(this.components);
            this.toolTipTreeView = new System.Windows.Forms.ToolTip(this.components);
            this.groupBoxLibraries = new ObdaRa.Coach.Controls.HeaderGroupBox();
            this.panelToolbar = new System.Windows.Forms.Panel();
            this.tbCmds = new System.Windows.Forms.ToolBar();
            this.tbbColNew = new System.Windows.Forms.ToolBarButton();
            this.tbbLibNew = new System.Windows.Forms.ToolBarButton();
            this.tbbSymNew = new System.Windows.Forms.ToolBarButton();
            this.tbbLock = new System.Windows.Forms.ToolBarButton();
            this.tbbUnlock = new System.Windows.Forms.ToolBarButton();
            this.tbbEdit = new System.Windows.Forms.ToolBarButton();
            this.tbbDuplicate = new System.Windows.Forms.ToolBarButton();
            this.tbbDelete = new System.Windows.Forms.ToolBarButton();
            this.tbbImport = new System.Windows.Forms.ToolBarButton();
            this.tbbExport = new System.Windows.Forms.ToolBarButton();
            this.groupBoxSymWidth = new System.Windows.Forms.GroupBox();
            this.labelTbWidth = new System.Windows.Forms.Label();
            this.labelTbWidthPixel = new System.Windows.Forms.Label();
            this.numericUpDownTbWidth = new System.Windows.Forms.NumericUpDown();
            this.labelSymPalWidth = new System.Windows.Forms.Label();
            this.labelSymPalWidthPixel = new System.Windows.Forms.Label();
            this.numericUpDownSymPalWidth = new System.Windows.Forms.NumericUpDown();
            this.openFileDialogSymLib = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialogSymLib = new System.Windows.Forms.SaveFileDialog();
            this.helpProvider = new ObdaRa.Coach.Frame.CoachHelpProvider();
            System.Windows.Forms.ToolBarButton tbbSep2 = new System.Windows.Forms.ToolBarButton();
            System.Windows.Forms.ToolBarButton tbbSep = new System.Windows.Forms.ToolBarButton();
            this.groupBoxToolbar.SuspendLayout();
            this.groupBoxLibraries.SuspendLayout();
            this.panelToolbar.SuspendLayout();
            this.groupBoxSymWidth.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTbWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSymPalWidth)).BeginInit();
            this.SuspendLayout();
            // 
            // tbbSep2
            // 
            resources.ApplyResources(tbbSep2, "tbbSep2");
            tbbSep2.Name = "tbbSep2";
            tbbSep2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // tbbSep
            // 
            resources.ApplyResources(tbbSep, "tbbSep");
            tbbSep.Name = "tbbSep";
            tbbSep.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // imageListCommands
            // 
            this.imageListCommands.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListCommands.ImageStream")));
            this.imageListCommands.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListCommands.Images.SetKeyName(0, "");
            this.imageListCommands.Images.SetKeyName(1, "");
            this.imageListCommands.Images.SetKeyName(2, "");
            this.imageListCommands.Images.SetKeyName(3, "");
            this.imageListCommands.Images.SetKeyName(4, "");
            this.imageListCommands.Images.SetKeyName(5, "");
            this.imageListCommands.Images.SetKeyName(6, "");
            this.imageListCommands.Images.SetKeyName(7, "");
            this.imageListCommands.Images.SetKeyName(8, "");
            this.imageListCommands.Images.SetKeyName(9, "");
            this.imageListCommands.Images.SetKeyName(10, "");
            // 
            // groupBoxToolbar
            // 
            this.groupBoxToolbar.AccessibleDescription = null;
            this.groupBoxToolbar.AccessibleName = null;
            resources.ApplyResources(this.groupBoxToolbar, "groupBoxToolbar");
            this.groupBoxToolbar.BackgroundImage = null;
            this.groupBoxToolbar.Controls.Add(this.symToolStripPreview);
            this.groupBoxToolbar.Font = null;
            this.helpProvider.SetHelpKeyword(this.groupBoxToolbar, null);
            this.helpProvider.SetHelpNavigator(this.groupBoxToolbar, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("groupBoxToolbar.HelpNavigator"))));
            this.helpProvider.SetHelpString(this.groupBoxToolbar, null);
            this.groupBoxToolbar.Name = "groupBoxToolbar";
            this.helpProvider.SetShowHelp(this.groupBoxToolbar, ((bool)(resources.GetObject("groupBoxToolbar.ShowHelp"))));
            this.groupBoxToolbar.TabStop = false;
            this.toolTipTreeView.SetToolTip(this.groupBoxToolbar, resources.GetString("groupBoxToolbar.ToolTip"));
            // 
            // symToolStripPreview
            // 
            this.symToolStripPreview.AccessibleDescription = null;
            this.symToolStripPreview.AccessibleName = null;
            resources.ApplyResources(this.symToolStripPreview, "symToolStripPreview");
            this.symToolStripPreview.BackgroundImage = null;
            this.symToolStripPreview.Font = null;
            this.symToolStripPreview.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.helpProvider.SetHelpKeyword(this.symToolStripPreview, null);
            this.helpProvider.SetHelpNavigator(this.symToolStripPreview, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("symToolStripPreview.HelpNavigator"))));
            this.helpProvider.SetHelpString(this.symToolStripPreview, null);
            this.symToolStripPreview.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.symToolStripPreview.Name = "symToolStripPreview";
            this.symToolStripPreview.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.helpProvider.SetShowHelp(this.symToolStripPreview, ((bool)(resources.GetObject("symToolStripPreview.ShowHelp"))));
            this.toolTipTreeView.SetToolTip(this.symToolStripPreview, resources.GetString("symToolStripPreview.ToolTip"));
            // 
            // m_libTreeView
            // 
            this.m_libTreeView.AccessibleDescription = null;
            this.m_libTreeView.AccessibleName = null;
            this.m_libTreeView.AllowDrop = true;
            resources.ApplyResources(this.m_libTreeView, "m_libTreeView");
            this.m_libTreeView.BackgroundImage = null;
            this.m_libTreeView.CheckBoxes = true;
            this.m_libTreeView.Font = null;
            this.m_libTreeView.FullRowSelect = true;
            this.helpProvider.SetHelpKeyword(this.m_libTreeView, null);
            this.helpProvider.SetHelpNavigator(this.m_libTreeView, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_libTreeView.HelpNavigator"))));
            this.helpProvider.SetHelpString(this.m_libTreeView, null);
            this.m_libTreeView.HideSelection = false;
            this.m_libTreeView.ImageList = this.imageListTreeview;
            this.m_libTreeView.ItemHeight = 16;
            this.m_libTreeView.Name = "m_libTreeView";
            this.helpProvider.SetShowHelp(this.m_libTreeView, ((bool)(resources.GetObject("m_libTreeView.ShowHelp"))));
            this.m_libTreeView.TabStop = false;
            this.toolTipTreeView.SetToolTip(this.m_libTreeView, resources.GetString("m_libTreeView.ToolTip"));
            this.m_libTreeView.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.m_libTreeView_AfterCheck);
            this.m_libTreeView.DoubleClick += new System.EventHandler(this.m_libTreeView_DoubleClick);
            this.m_libTreeView.DragDrop += new System.Windows.Forms.DragEventHandler(this.m_libTreeView_DragDrop);
            this.m_libTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.m_libTreeView_AfterSelect);
            this.m_libTreeView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.m_libTreeView_MouseDown);
            this.m_libTreeView.BeforeCheck += new System.Windows.Forms.TreeViewCancelEventHandler(this.m_libTreeView_BeforeCheck);
            this.m_libTreeView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.m_libTreeView_ItemDrag);
            this.m_libTreeView.DragOver += new System.Windows.Forms.DragEventHandler(this.m_libTreeView_DragOver);
            // 
            // imageListTreeview
            // 
            this.imageListTreeview.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTreeview.ImageStream")));
            this.imageListTreeview.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListTreeview.Images.SetKeyName(0, "");
            this.imageListTreeview.Images.SetKeyName(1, "");
            this.imageListTreeview.Images.SetKeyName(2, "");
            this.imageListTreeview.Images.SetKeyName(3, "");
            this.imageListTreeview.Images.SetKeyName(4, "");
            this.imageListTreeview.Images.SetKeyName(5, "");
            this.imageListTreeview.Images.SetKeyName(6, "");
            // 
            // groupBoxLibraries
            // 
            this.groupBoxLibraries.AccessibleDescription = null;
            this.groupBoxLibraries.AccessibleName = null;
            resources.ApplyResources(this.groupBoxLibraries, "groupBoxLibraries");
            this.groupBoxLibraries.BackColor = System.Drawing.SystemColors.Control;
            this.groupBoxLibraries.BackgroundImage = null;
            this.groupBoxLibraries.Controls.Add(this.panelToolbar);
            this.groupBoxLibraries.Controls.Add(this.groupBoxSymWidth);
            this.groupBoxLibraries.Controls.Add(this.m_libTreeView);
            this.groupBoxLibraries.Font = null;
            this.helpProvider.SetHelpKeyword(this.groupBoxLibraries, null);
            this.helpProvider.SetHelpNavigator(this.groupBoxLibraries, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("groupBoxLibraries.HelpNavigator"))));
            this.helpProvider.SetHelpString(this.groupBoxLibraries, null);
            this.groupBoxLibraries.Name = "groupBoxLibraries";
            this.helpProvider.SetShowHelp(this.groupBoxLibraries, ((bool)(resources.GetObject("groupBoxLibraries.ShowHelp"))));
            this.groupBoxLibraries.TabStop = false;
            this.toolTipTreeView.SetToolTip(this.groupBoxLibraries, resources.GetString("groupBoxLibraries.ToolTip"));
            // 
            // panelToolbar
            // 
            this.panelToolbar.AccessibleDescription = null;
            this.panelToolbar.AccessibleName = null;
            resources.ApplyResources(this.panelToolbar, "panelToolbar");
            this.panelToolbar.BackgroundImage = null;
            this.panelToolbar.Controls.Add(this.tbCmds);
            this.panelToolbar.Font = null;
            this.helpProvider.SetHelpKeyword(this.panelToolbar, null);
            this.helpProvider.SetHelpNavigator(this.panelToolbar, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("panelToolbar.HelpNavigator"))));
            this.helpProvider.SetHelpString(this.panelToolbar, null);
            this.panelToolbar.Name = "panelToolbar";
            this.helpProvider.SetShowHelp(this.panelToolbar, ((bool)(resources.GetObject("panelToolbar.ShowHelp"))));
            this.toolTipTreeView.SetToolTip(this.panelToolbar, resources.GetString("panelToolbar.ToolTip"));
            // 
            // tbCmds
            // 
            this.tbCmds.AccessibleDescription = null;
            this.tbCmds.AccessibleName = null;
            resources.ApplyResources(this.tbCmds, "tbCmds");
            this.tbCmds.BackgroundImage = null;
            this.tbCmds.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.tbbColNew,
            this.tbbLibNew,
            this.tbbSymNew,
            tbbSep,
            this.tbbLock,
            this.tbbUnlock,
            this.tbbEdit,
            this.tbbDuplicate,
            this.tbbDelete,
            tbbSep2,
            this.tbbImport,
            this.tbbExport});
            this.tbCmds.Divider = false;
            this.tbCmds.Font = null;
            this.helpProvider.SetHelpKeyword(this.tbCmds, null);
            this.helpProvider.SetHelpNavigator(this.tbCmds, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("tbCmds.HelpNavigator"))));
            this.helpProvider.SetHelpString(this.tbCmds, null);
            this.tbCmds.ImageList = this.imageListCommands;
            this.tbCmds.Name = "tbCmds";
            this.helpProvider.SetShowHelp(this.tbCmds, ((bool)(resources.GetObject("tbCmds.ShowHelp"))));
            this.toolTipTreeView.SetToolTip(this.tbCmds, resources.GetString("tbCmds.ToolTip"));
            this.tbCmds.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.tbCmds_ButtonClick);
            // 
            // tbbColNew
            // 
            resources.ApplyResources(this.tbbColNew, "tbbColNew");
            this.tbbColNew.Name = "tbbColNew";
            // 
            // tbbLibNew
            // 
            resources.ApplyResources(this.tbbLibNew, "tbbLibNew");
            this.tbbLibNew.Name = "tbbLibNew";
            // 
            // tbbSymNew
            // 
            resources.ApplyResources(this.tbbSymNew, "tbbSymNew");
            this.tbbSymNew.Name = "tbbSymNew";
            // 
            // tbbLock
            // 
            resources.ApplyResources(this.tbbLock, "tbbLock");
            this.tbbLock.Name = "tbbLock";
            // 
            // tbbUnlock
            // 
            resources.ApplyResources(this.tbbUnlock, "tbbUnlock");
            this.tbbUnlock.Name = "tbbUnlock";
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
            // groupBoxSymWidth
            // 
            this.groupBoxSymWidth.AccessibleDescription = null;
            this.groupBoxSymWidth.AccessibleName = null;
            resources.ApplyResources(this.groupBoxSymWidth, "groupBoxSymWidth");
            this.groupBoxSymWidth.BackgroundImage = null;
            this.groupBoxSymWidth.Controls.Add(this.labelTbWidth);
            this.groupBoxSymWidth.Controls.Add(this.labelTbWidthPixel);
            this.groupBoxSymWidth.Controls.Add(this.numericUpDownTbWidth);
            this.groupBoxSymWidth.Controls.Add(this.labelSymPalWidth);
            this.groupBoxSymWidth.Controls.Add(this.labelSymPalWidthPixel);
            this.groupBoxSymWidth.Controls.Add(this.numericUpDownSymPalWidth);
            this.groupBoxSymWidth.Font = null;
            this.helpProvider.SetHelpKeyword(this.groupBoxSymWidth, null);
            this.helpProvider.SetHelpNavigator(this.groupBoxSymWidth, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("groupBoxSymWidth.HelpNavigator"))));
            this.helpProvider.SetHelpString(this.groupBoxSymWidth, null);
            this.groupBoxSymWidth.Name = "groupBoxSymWidth";
            this.helpProvider.SetShowHelp(this.groupBoxSymWidth, ((bool)(resources.GetObject("groupBoxSymWidth.ShowHelp"))));
            this.groupBoxSymWidth.TabStop = false;
            this.toolTipTreeView.SetToolTip(this.groupBoxSymWidth, resources.GetString("groupBoxSymWidth.ToolTip"));
            // 
            // labelTbWidth
            // 
            this.labelTbWidth.AccessibleDescription = null;
            this.labelTbWidth.AccessibleName = null;
            resources.ApplyResources(this.labelTbWidth, "labelTbWidth");
            this.labelTbWidth.Font = null;
            this.helpProvider.SetHelpKeyword(this.labelTbWidth, null);
            this.helpProvider.SetHelpNavigator(this.labelTbWidth, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("labelTbWidth.HelpNavigator"))));
            this.helpProvider.SetHelpString(this.labelTbWidth, null);
            this.labelTbWidth.Name = "labelTbWidth";
            this.helpProvider.SetShowHelp(this.labelTbWidth, ((bool)(resources.GetObject("labelTbWidth.ShowHelp"))));
            this.toolTipTreeView.SetToolTip(this.labelTbWidth, resources.GetString("labelTbWidth.ToolTip"));
            // 
            // labelTbWidthPixel
            // 
            this.labelTbWidthPixel.AccessibleDescription = null;
            this.labelTbWidthPixel.AccessibleName = null;
            resources.ApplyResources(this.labelTbWidthPixel, "labelTbWidthPixel");
            this.labelTbWidthPixel.Font = null;
            this.helpProvider.SetHelpKeyword(this.labelTbWidthPixel, null);
            this.helpProvider.SetHelpNavigator(this.labelTbWidthPixel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("labelTbWidthPixel.HelpNavigator"))));
            this.helpProvider.SetHelpString(this.labelTbWidthPixel, null);
            this.labelTbWidthPixel.Name = "labelTbWidthPixel";
            this.helpProvider.SetShowHelp(this.labelTbWidthPixel, ((bool)(resources.GetObject("labelTbWidthPixel.ShowHelp"))));
            this.toolTipTreeView.SetToolTip(this.labelTbWidthPixel, resources.GetString("labelTbWidthPixel.ToolTip"));
            // 
            // numericUpDownTbWidth
            // 
            this.numericUpDownTbWidth.AccessibleDescription = null;
            this.numericUpDownTbWidth.AccessibleName = null;
            resources.ApplyResources(this.numericUpDownTbWidth, "numericUpDownTbWidth");
            this.numericUpDownTbWidth.Font = null;
            this.helpProvider.SetHelpKeyword(this.numericUpDownTbWidth, null);
            this.helpProvider.SetHelpNavigator(this.numericUpDownTbWidth, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("numericUpDownTbWidth.HelpNavigator"))));
            this.helpProvider.SetHelpString(this.numericUpDownTbWidth, null);
            this.numericUpDownTbWidth.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.numericUpDownTbWidth.Name = "numericUpDownTbWidth";
            this.helpProvider.SetShowHelp(this.numericUpDownTbWidth, ((bool)(resources.GetObject("numericUpDownTbWidth.ShowHelp"))));
            this.toolTipTreeView.SetToolTip(this.numericUpDownTbWidth, resources.GetString("numericUpDownTbWidth.ToolTip"));
            this.numericUpDownTbWidth.Value = new decimal(new int[] {
            24,
            0,
            0,
            0});
            this.numericUpDownTbWidth.ValueChanged += new System.EventHandler(this.numericUpDownWidth_ValueChanged);
            this.numericUpDownTbWidth.Validated += new System.EventHandler(this.numericUpDownWidth_ValueChanged);
            // 
            // labelSymPalWidth
            // 
            this.labelSymPalWidth.AccessibleDescription = null;
            this.labelSymPalWidth.AccessibleName = null;
            resources.ApplyResources(this.labelSymPalWidth, "labelSymPalWidth");
            this.labelSymPalWidth.Font = null;
            this.helpProvider.SetHelpKeyword(this.labelSymPalWidth, null);
            this.helpProvider.SetHelpNavigator(this.labelSymPalWidth, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("labelSymPalWidth.HelpNavigator"))));
            this.helpProvider.SetHelpString(this.labelSymPalWidth, null);
            this.labelSymPalWidth.Name = "labelSymPalWidth";
            this.helpProvider.SetShowHelp(this.labelSymPalWidth, ((bool)(resources.GetObject("labelSymPalWidth.ShowHelp"))));
            this.toolTipTreeView.SetToolTip(this.labelSymPalWidth, resources.GetString("labelSymPalWidth.ToolTip"));
            // 
            // labelSymPalWidthPixel
            // 
            this.labelSymPalWidthPixel.AccessibleDescription = null;
            this.labelSymPalWidthPixel.AccessibleName = null;
            resources.ApplyResources(this.labelSymPalWidthPixel, "labelSymPalWidthPixel");
            this.labelSymPalWidthPixel.Font = null;
            this.helpProvider.SetHelpKeyword(this.labelSymPalWidthPixel, null);
            this.helpProvider.SetHelpNavigator(this.labelSymPalWidthPixel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("labelSymPalWidthPixel.HelpNavigator"))));
            this.helpProvider.SetHelpString(this.labelSymPalWidthPixel, null);
            this.labelSymPalWidthPixel.Name = "labelSymPalWidthPixel";
            this.helpProvider.SetShowHelp(this.labelSymPalWidthPixel, ((bool)(resources.GetObject("labelSymPalWidthPixel.ShowHelp"))));
            this.toolTipTreeView.SetToolTip(this.labelSymPalWidthPixel, resources.GetString("labelSymPalWidthPixel.ToolTip"));
            // 
            // numericUpDownSymPalWidth
            // 
            this.numericUpDownSymPalWidth.AccessibleDescription = null;
            this.numericUpDownSymPalWidth.AccessibleName = null;
            resources.ApplyResources(this.numericUpDownSymPalWidth, "numericUpDownSymPalWidth");
            this.numericUpDownSymPalWidth.Font = null;
            this.helpProvider.SetHelpKeyword(this.numericUpDownSymPalWidth, null);
            this.helpProvider.SetHelpNavigator(this.numericUpDownSymPalWidth, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("numericUpDownSymPalWidth.HelpNavigator"))));
            this.helpProvider.SetHelpString(this.numericUpDownSymPalWidth, null);
            this.numericUpDownSymPalWidth.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.numericUpDownSymPalWidth.Name = "numericUpDownSymPalWidth";
            this.helpProvider.SetShowHelp(this.numericUpDownSymPalWidth, ((bool)(resources.GetObject("numericUpDownSymPalWidth.ShowHelp"))));
            this.toolTipTreeView.SetToolTip(this.numericUpDownSymPalWidth, resources.GetString("numericUpDownSymPalWidth.ToolTip"));
            this.numericUpDownSymPalWidth.Value = new decimal(new int[] {
            32,
            0,
            0,
            0});
            this.numericUpDownSymPalWidth.ValueChanged += new System.EventHandler(this.numericUpDownWidth_ValueChanged);
            this.numericUpDownSymPalWidth.Validated += new System.EventHandler(this.numericUpDownWidth_ValueChanged);
            // 
            // openFileDialogSymLib
            // 
            resources.ApplyResources(this.openFileDialogSymLib, "openFileDialogSymLib");
            // 
            // saveFileDialogSymLib
            // 
            resources.ApplyResources(this.saveFileDialogSymLib, "saveFileDialogSymLib");
            // 
            // helpProvider
            // 
            resources.ApplyResources(this.helpProvider, "helpProvider");
            // 
            // FormOptionsSymbolsMain
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            this.AllowDrop = true;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.Controls.Add(this.groupBoxToolbar);
            this.Controls.Add(this.groupBoxLibraries);
            this.Font = null;
            this.helpProvider.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
            this.helpProvider.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.helpProvider.SetHelpString(this, null);
            this.Name = "FormOptionsSymbolsMain";
            this.helpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.toolTipTreeView.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.groupBoxToolbar.ResumeLayout(false);
            this.groupBoxToolbar.PerformLayout();
            this.groupBoxLibraries.ResumeLayout(false);
            this.panelToolbar.ResumeLayout(false);
            this.groupBoxSymWidth.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTbWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSymPalWidth)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private ObdaRa.Coach.Controls.HeaderGroupBox groupBoxToolbar;
        private System.Windows.Forms.ToolTip toolTipTreeView;
        private ObdaRa.Coach.Controls.HeaderGroupBox groupBoxLibraries;
        private System.Windows.Forms.ImageList imageListTreeview;
        private ObdaRa.Coach.Symbols.SymbolLibTView m_libTreeView;
        private System.Windows.Forms.OpenFileDialog openFileDialogSymLib;
        private System.Windows.Forms.SaveFileDialog saveFileDialogSymLib;
        private System.Windows.Forms.Label labelTbWidth;
        private System.Windows.Forms.Label labelTbWidthPixel;
        private System.Windows.Forms.NumericUpDown numericUpDownTbWidth;
        private System.Windows.Forms.GroupBox groupBoxSymWidth;
        private System.Windows.Forms.Label labelSymPalWidth;
        private System.Windows.Forms.Label labelSymPalWidthPixel;
        private System.Windows.Forms.NumericUpDown numericUpDownSymPalWidth;
        private System.Windows.Forms.ImageList imageListCommands;
        private ObdaRa.Coach.Frame.CoachHelpProvider helpProvider;
        private ObdaRa.Coach.Symbols.SymToolStrip symToolStripPreview;
        private System.Windows.Forms.Panel panelToolbar;
        private System.Windows.Forms.ToolBar tbCmds;
        private System.Windows.Forms.ToolBarButton tbbColNew;
        private System.Windows.Forms.ToolBarButton tbbLibNew;
        private System.Windows.Forms.ToolBarButton tbbSymNew;
        private System.Windows.Forms.ToolBarButton tbbLock;
        private System.Windows.Forms.ToolBarButton tbbUnlock;
        private System.Windows.Forms.ToolBarButton tbbEdit;
        private System.Windows.Forms.ToolBarButton tbbDuplicate;
        private System.Windows.Forms.ToolBarButton tbbDelete;
        private System.Windows.Forms.ToolBarButton tbbImport;
        private System.Windows.Forms.ToolBarButton tbbExport;
    }
}
