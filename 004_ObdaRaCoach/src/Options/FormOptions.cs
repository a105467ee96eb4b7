/*
 * Hosts a set of option pages behind a toolbar, building each page the first time its button is
 * chosen and keeping it for the life of the dialog. A hashtable maps each OptionPanel value to a
 * ClassTypeAndPanel holder, and each toolbar button's Tag holds the same value, which ties buttons
 * to holders. Pages report edits through two shared handlers that star the button caption and
 * toggle Apply. OK, Apply and closing all go through SavePanels, which saves every modified page,
 * merges the returned SaveResult flags, and then saves the options and refreshes the toolbars once
 * each.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;

using ObdaRa.Shared.Tools.ErrorHandling;
using ObdaRa.Shared.Tools;
using ObdaRa.Coach.Plugins;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Utils;

namespace ObdaRa.Coach.Options
{
    public partial class FormOptions : Form
    {
        /// <summary>
        /// Static, so a new dialog opens on the page last shown by any earlier instance in the same
        /// process.
        /// </summary>
        private static OptionPanel lastOptionPanel = OptionPanel.Path;

        #region ClassTypeAndPanel

        /// <summary>
        /// Pairs an option kind with the page class to build for it, and caches the single instance
        /// once built.
        /// </summary>
        private class ClassTypeAndPanel
        {
            private OptionPanel optionType;
            private Type classType;

            /// <summary>
            /// Null until GetPanel(true) is first called and kept afterwards, so a page keeps its
            /// edits while other pages are shown.
            /// </summary>
            private COptionPanel _panel;

            public ClassTypeAndPanel(OptionPanel optionType, Type classType)
            {
                this.optionType = optionType;
                this.classType = classType;
            }

            /// <summary>
            /// Needs classType to have a public parameterless constructor; the as-cast yields null
            /// if the type is not a COptionPanel.
            /// </summary>
            private COptionPanel CreateInstance()
            {
                return Activator.CreateInstance(classType) as COptionPanel;
            }

            /// <summary>
            /// A page that was never built counts as unmodified, so untouched pages never cause a
            /// prompt or a save.
            /// </summary>
            public bool IsPanelModified
            {
                get { return (_panel != null) && (_panel.IsModified); }
            }

            /// <summary>
            /// With create false this only looks, which lets save, close and reload skip pages the
            /// user never opened.
            /// </summary>
            public COptionPanel GetPanel(bool create)
            {
                if (_panel == null)
                {
                    if (create)
                    {
                        _panel = CreateInstance();
                        _panel.PanelType = optionType;
                        // The modified flag is cleared right after PanelType is set, so a freshly
                        // built page starts out unmodified.
                        _panel.SetUnModified();
                    }
                }
                return _panel;
            }

            public OptionPanel OptionType
            {
                get { return optionType; }
            }
        }
        #endregion ClassType

        /// <summary>
        /// Key is OptionPanel and value is ClassTypeAndPanel; filled in the constructor, where the
        /// Plugin key is left out when no plugin is configurable.
        /// </summary>
        Hashtable panels = new Hashtable();

        #region Panels

        /// <summary>
        /// Returns null both for a kind with no entry and for a page not yet built when create is
        /// false.
        /// </summary>
        private COptionPanel GetPanelFromHash(OptionPanel panelType, bool create)
        {
            if (panels.ContainsKey(panelType))
            {
                ClassTypeAndPanel ctap = panels[panelType] as ClassTypeAndPanel;
                if (ctap != null)
                {
                    return ctap.GetPanel(create);
                }
            }
            return null;
        }

        /// <summary>
        /// Only reloads a page that already exists; a page that was never opened reads current data
        /// when it is first built.
        /// </summary>
        private void ReloadOptionPanel(OptionPanel paneltype)
        {
            COptionPanel panel = GetPanelFromHash(paneltype, false);
            if (panel != null)
            {
                panel.Reload();
            }
        }

        private OptionPanel currentOptionPanel = OptionPanel.Path;
        private EventHandler ehModifiedChanged;
        private EventHandler ehNonModifiedChanged;
        private void LoadPanel(OptionPanel newPanelType)
        {
            // Choosing the page already shown does nothing; the Count check still lets the first
            // load run even though currentOptionPanel starts as Path.
            if ((newPanelType == currentOptionPanel) && (panelOptionsPaneContainer.Controls.Count > 0))
            {
                return;
            }
            panelOptionsPaneContainer.Controls.Clear();
            using (BusyClass busy = new BusyClass())
            {
                // A placeholder label is added and painted at once, because building the page may
                // take a while and no paint messages are handled meanwhile.
                Label label = new Label();
                label.Text = ResMgr.GetString("UI_Options_Loading");
                label.TextAlign = ContentAlignment.MiddleCenter;
                label.Dock = DockStyle.Fill;
                panelOptionsPaneContainer.Controls.Add(label);
                label.Refresh();

                COptionPanel panel = GetPanelFromHash(newPanelType, true);
                // Both delegates are made once and reused for every page, so all pages report to
                // the same two handlers.
                if (ehModifiedChanged == null)
                {
                    ehModifiedChanged = new EventHandler(panel_ModifiedChanged);
                }
                if (ehNonModifiedChanged == null)
                {
                    ehNonModifiedChanged = new EventHandler(panel_NonModifiedChanged);
                }
                panel.SetModifiedListener(ehModifiedChanged, ehNonModifiedChanged);

                panelOptionsPaneContainer.Controls.Remove(label);
                label.Dispose();

                if (panel != null)  // Should never be null, but who knows
                {
                    panel.Dock = DockStyle.Fill;
                    panelOptionsPaneContainer.Controls.Add(panel);
                }
            }
            currentOptionPanel = newPanelType;
            lastOptionPanel = newPanelType;
            // Only the button whose Tag equals the new kind stays pushed, which makes the toolbar
            // behave like a radio group.
            foreach (ToolBarButton tbb in m_tbPanels.Buttons)
            {
                tbb.Pushed = ((OptionPanel)tbb.Tag == currentOptionPanel);
            }
        }


        /// <summary>
        /// Asks every built page to close; CoachOpt is saved once if any of them returned true.
        /// </summary>
        private void ClosePanels()
        {
            bool needSave = false;
            foreach (OptionPanel pt in Enum.GetValues(typeof(OptionPanel)))
            {
                COptionPanel panel = GetPanelFromHash(pt, false);
                if (panel != null)
                {
                    if (panel.ClosePanel())
                    {
                        needSave = true;
                    }
                }
            }
            if (needSave)
            {
                CoachOpt.Save();    // ClosePanel wants it saved
            }
        }

        private bool SavePanels(bool closing)
        {
            // Flags from all pages are OR-ed together, so for example Symbol returning
            // SaveOptions|UpdateSymToolbar and Line returning SaveOptions leads to one
            // CoachOpt.Save and a refresh of the symbol toolbars only.
            COptionPanel.SaveResult retval = COptionPanel.SaveResult.Nothing;
            bool cancelled = false;
            foreach (OptionPanel pt in Enum.GetValues(typeof(OptionPanel)))
            {
                COptionPanel panel = GetPanelFromHash(pt, false);
                if (panel != null)
                {
                    if (panel.IsModified)
                    {
                        COptionPanel.SaveResult result = panel.Save();
                        // A Cancel bit from any page stops the loop; the flags merged so far are
                        // still acted on and false is returned.
                        if ((result & COptionPanel.SaveResult.Cancel) != 0)
                        {
                            cancelled = true;
                            break;
                        }
                        // Clearing the flag after a successful save stops the page from being
                        // saved again on the next Apply.
                        panel.IsModified = false;
                        retval |= result;
                    }
                }
            }

            // Resolve retval bit field
            if ((retval & COptionPanel.SaveResult.SaveOptions) != 0)
            {
                CoachOpt.Save();
            }
            if ((retval & COptionPanel.SaveResult.UpdateSymToolbar) != 0)
            {
                FormMain.MainForm.UpdateSymbolToolbars();
            }
            if ((retval & COptionPanel.SaveResult.UpdateLineToolbar) != 0)
            {
                FormMain.MainForm.UpdateLineToolbars();
            }

            // These steps run only after Apply: the dialog is raised again after a toolbar
            // refresh, and the line page reloads when its library file changed.
            if (!closing)
            {
                if ((retval & (COptionPanel.SaveResult.UpdateSymToolbar | COptionPanel.SaveResult.UpdateLineToolbar)) != 0)
                {
                    BringToFront();
                }
                if ((retval & COptionPanel.SaveResult.UpdateLineLibFile) != 0)
                {
                    ReloadOptionPanel(OptionPanel.Line);
                }
            }
            return !cancelled;
        }

        #endregion Panels

        #region Events ______________________________________________________________

        /// <summary>
        /// Registers each page class under its kind and tags the matching button; when no plugin is
        /// configurable the plugin button is hidden and gets no entry.
        /// </summary>
        public FormOptions()
        {
            InitializeComponent();
            
            m_tbbPaths.Tag = OptionPanel.Path;
            panels.Add(OptionPanel.Path, new ClassTypeAndPanel(OptionPanel.Path, typeof(FormPanelPaths)));
            m_tbbDefaults.Tag = OptionPanel.Defaults;
            panels.Add(OptionPanel.Defaults, new ClassTypeAndPanel(OptionPanel.Defaults, typeof(FormPanelDefaults)));
            m_tbbLines.Tag = OptionPanel.Line;
            panels.Add(OptionPanel.Line, new ClassTypeAndPanel(OptionPanel.Line, typeof(FormOptionsLineMain)));
            m_tbbSymbols.Tag = OptionPanel.Symbol;
            panels.Add(OptionPanel.Symbol, new ClassTypeAndPanel(OptionPanel.Symbol, typeof(FormOptionsSymbolsMain)));
            m_tbbPlugins.Tag = OptionPanel.Plugin;
            if (PluginManager.HasConfigurablePlugins)
            {
                panels.Add(OptionPanel.Plugin, new ClassTypeAndPanel(OptionPanel.Plugin, typeof(FormPanelPlugin)));
            }
            else
            {
                m_tbbPlugins.Visible = false;
            }

            // Opens the remembered page through the click handler, so the caption text is set as
            // well.
            foreach (ToolBarButton tbb in m_tbPanels.Buttons)
            {
                if ((OptionPanel)tbb.Tag == lastOptionPanel)
                {
                    m_tbPanels_ButtonClick(null, new ToolBarButtonClickEventArgs(tbb));
                    break;
                }
            }
        }
        /// <summary>
        /// The saving label stays visible while saving runs; an exception is reported and counts as
        /// a failed save, and the label is hidden in every case.
        /// </summary>
        private bool Save(bool closing)
        {
            using (BusyClass busy = new BusyClass())
            {
                labelSaving.Visible = true;
                labelSaving.Refresh();
                try
                {
                    return SavePanels(closing);
                }
                catch (Exception exc)
                {
                    ErrorHandler.ReportError(exc);
                }
                finally
                {
                    labelSaving.Visible = false;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns true when the caller may go on: nothing changed, the user chose No, or Yes and
        /// the save succeeded; Cancel or a failed save gives false.
        /// </summary>
        private bool SaveModified(bool closing)
        {
            if (!HasChanged())
            {
                return true;
            }
            DialogResult rslt = MsgBox.ShowRes("Messages_Options_SaveModified", MessageBoxButtons.YesNoCancel);
            if (rslt == DialogResult.Yes)
            {
                return Save(closing);
            }
            return (rslt == DialogResult.No);
        }

        /// <summary>
        /// DialogResult is set only after a successful save, and OnClosing then finds no changed
        /// page because SavePanels cleared the flags.
        /// </summary>
        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            if (Save(true))
            {
                DialogResult = DialogResult.OK;
            }
        }

        private void buttonApply_Click(object sender, System.EventArgs e)
        {
            Save(false);
        }

        /// <summary>
        /// Cancelling keeps the form open; pages are closed only once the user has saved or
        /// discarded their changes.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (!SaveModified(true))
            {
                e.Cancel = true;
                return;
            }
            ClosePanels();
            base.OnClosing(e);
        }

        #endregion Events

        /// <summary>
        /// Gives false for a kind without an entry and for a page not yet built.
        /// </summary>
        public bool HasChanged(OptionPanel panelType)
        {
            bool changed = false;
            if (panels.ContainsKey(panelType))
            {
                changed = ((ClassTypeAndPanel)panels[panelType]).IsPanelModified;
            }
            return changed;
        }

        public bool HasChanged()
        {
            bool changed = false;
            foreach (ClassTypeAndPanel ctp in panels.Values)
            {
                if (ctp.IsPanelModified)
                {
                    changed = true;
                    break;
                }
            }
            return changed;
        }


        #region Data_members and controls __________________________________________
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Panel panelOptions;
        private System.Windows.Forms.Panel panelOptionsPaneContainer;
        private System.Windows.Forms.Button buttonApply;
        private System.Windows.Forms.Panel panelButtons;
        private System.Windows.Forms.Panel panelTop;
        private System.Windows.Forms.ImageList imageListSettings;
        private System.Windows.Forms.Label labelSaving;
        private System.Windows.Forms.Label captionLabel;
        private System.Windows.Forms.ToolBar m_tbPanels;
        private CoachHelpProvider helpProvider;
        private System.Windows.Forms.ToolBarButton m_tbbPaths;
        private System.Windows.Forms.ToolBarButton m_tbbDefaults;
        private ToolBarButton m_tbbLines;
        private ToolBarButton m_tbbSymbols;
        private ToolBarButton m_tbbPlugins;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            if (disposing)
            {
                foreach (ClassTypeAndPanel ctap in panels.Values)
                {
                    COptionPanel cached = ctap.GetPanel(false);
                    if (cached != null)
                    {
                        cached.Dispose();
                    }
                }
            }
            base.Dispose(disposing);
        }
        #endregion Data_members

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormOptions));
            this.panelButtons = new System.Windows.Forms.Panel();
            this.labelSaving = new System.Windows.Forms.Label();
            this.buttonApply = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.panelTop = new System.Windows.Forms.Panel();
            this.panelOptions = new System.Windows.Forms.Panel();
            this.m_tbPanels = new System.Windows.Forms.ToolBar();
            this.m_tbbPaths = new System.Windows.Forms.ToolBarButton();
            this.m_tbbDefaults = new System.Windows.Forms.ToolBarButton();
            this.m_tbbLines = new System.Windows.Forms.ToolBarButton();
            this.m_tbbSymbols = new System.Windows.Forms.ToolBarButton();
            this.m_tbbPlugins = new System.Windows.Forms.ToolBarButton();
            this.imageListSettings = new System.Windows.Forms.ImageList(this.components);
            this.captionLabel = new System.Windows.Forms.Label();
            this.panelOptionsPaneContainer = new System.Windows.Forms.Panel();
            this.helpProvider = new CoachHelpProvider();
            this.panelButtons.SuspendLayout();
            this.panelTop.SuspendLayout();
            this.panelOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.labelSaving);
            this.panelButtons.Controls.Add(this.buttonApply);
            this.panelButtons.Controls.Add(this.buttonCancel);
            this.panelButtons.Controls.Add(this.buttonOK);
            resources.ApplyResources(this.panelButtons, "panelButtons");
            this.panelButtons.Name = "panelButtons";
            this.helpProvider.SetShowHelp(this.panelButtons, ((bool)(resources.GetObject("panelButtons.ShowHelp"))));
            // 
            // labelSaving
            // 
            resources.ApplyResources(this.labelSaving, "labelSaving");
            this.labelSaving.Name = "labelSaving";
            this.helpProvider.SetShowHelp(this.labelSaving, ((bool)(resources.GetObject("labelSaving.ShowHelp"))));
            // 
            // buttonApply
            // 
            resources.ApplyResources(this.buttonApply, "buttonApply");
            this.buttonApply.Name = "buttonApply";
            this.helpProvider.SetShowHelp(this.buttonApply, ((bool)(resources.GetObject("buttonApply.ShowHelp"))));
            this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.helpProvider.SetShowHelp(this.buttonCancel, ((bool)(resources.GetObject("buttonCancel.ShowHelp"))));
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.helpProvider.SetShowHelp(this.buttonOK, ((bool)(resources.GetObject("buttonOK.ShowHelp"))));
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.panelOptions);
            resources.ApplyResources(this.panelTop, "panelTop");
            this.panelTop.Name = "panelTop";
            this.helpProvider.SetShowHelp(this.panelTop, ((bool)(resources.GetObject("panelTop.ShowHelp"))));
            // 
            // panelOptions
            // 
            this.panelOptions.Controls.Add(this.m_tbPanels);
            this.panelOptions.Controls.Add(this.captionLabel);
            this.panelOptions.Controls.Add(this.panelOptionsPaneContainer);
            resources.ApplyResources(this.panelOptions, "panelOptions");
            this.panelOptions.Name = "panelOptions";
            this.helpProvider.SetShowHelp(this.panelOptions, ((bool)(resources.GetObject("panelOptions.ShowHelp"))));
            // 
            // m_tbPanels
            // 
            resources.ApplyResources(this.m_tbPanels, "m_tbPanels");
            this.m_tbPanels.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_tbPanels.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.m_tbbPaths,
            this.m_tbbDefaults,
            this.m_tbbLines,
            this.m_tbbSymbols,
            this.m_tbbPlugins});
            this.m_tbPanels.Divider = false;
            this.m_tbPanels.ImageList = this.imageListSettings;
            this.m_tbPanels.Name = "m_tbPanels";
            this.helpProvider.SetShowHelp(this.m_tbPanels, ((bool)(resources.GetObject("m_tbPanels.ShowHelp"))));
            this.m_tbPanels.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.m_tbPanels_ButtonClick);
            // 
            // m_tbbPaths
            // 
            resources.ApplyResources(this.m_tbbPaths, "m_tbbPaths");
            this.m_tbbPaths.Name = "m_tbbPaths";
            // 
            // m_tbbDefaults
            // 
            resources.ApplyResources(this.m_tbbDefaults, "m_tbbDefaults");
            this.m_tbbDefaults.Name = "m_tbbDefaults";
            // 
            // m_tbbLines
            // 
            resources.ApplyResources(this.m_tbbLines, "m_tbbLines");
            this.m_tbbLines.Name = "m_tbbLines";
            // 
            // m_tbbSymbols
            // 
            resources.ApplyResources(this.m_tbbSymbols, "m_tbbSymbols");
            this.m_tbbSymbols.Name = "m_tbbSymbols";
            // 
            // m_tbbPlugins
            // 
            resources.ApplyResources(this.m_tbbPlugins, "m_tbbPlugins");
            this.m_tbbPlugins.Name = "m_tbbPlugins";
            // 
            // imageListSettings
            // 
            this.imageListSettings.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListSettings.ImageStream")));
            this.imageListSettings.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListSettings.Images.SetKeyName(0, "");
            this.imageListSettings.Images.SetKeyName(1, "");
            this.imageListSettings.Images.SetKeyName(2, "");
            this.imageListSettings.Images.SetKeyName(3, "");
            this.imageListSettings.Images.SetKeyName(4, "");
            this.imageListSettings.Images.SetKeyName(5, "");
            // 
            // captionLabel
            // 
            resources.ApplyResources(this.captionLabel, "captionLabel");
            this.captionLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(0)))), ((int)(((byte)(51)))));
            this.captionLabel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.captionLabel.ForeColor = System.Drawing.Color.White;
            this.captionLabel.Name = "captionLabel";
            this.helpProvider.SetShowHelp(this.captionLabel, ((bool)(resources.GetObject("captionLabel.ShowHelp"))));
            // 
            // panelOptionsPaneContainer
            // 
            resources.ApplyResources(this.panelOptionsPaneContainer, "panelOptionsPaneContainer");
            this.panelOptionsPaneContainer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelOptionsPaneContainer.Name = "panelOptionsPaneContainer";
            this.helpProvider.SetShowHelp(this.panelOptionsPaneContainer, ((bool)(resources.GetObject("panelOptionsPaneContainer.ShowHelp"))));
            // 
            // helpProvider
            // 
            resources.ApplyResources(this.helpProvider, "helpProvider");
            // 
            // FormOptions
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.panelTop);
            this.Controls.Add(this.panelButtons);
            this.helpProvider.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
            this.helpProvider.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormOptions";
            this.helpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.ShowInTaskbar = false;
            this.panelButtons.ResumeLayout(false);
            this.panelTop.ResumeLayout(false);
            this.panelOptions.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        // Notification functions from OptionPanel objects
        private void panel_ModifiedChanged(object sender, EventArgs e)
        {
            // Marks the page's button with a leading asterisk; the StartsWith check keeps repeated
            // notifications from adding a second one.
            COptionPanel panel = sender as COptionPanel;
            foreach (ToolBarButton tbb in m_tbPanels.Buttons)
            {
                if ((OptionPanel)tbb.Tag == panel.PanelType)
                {
                    if (tbb.Text.StartsWith("*"))
                    {
                        break;
                    }
                    tbb.Text = "*" + tbb.Text;
                    break;
                }
            }
            buttonApply.Enabled = true;
        }

        /// <summary>
        /// Strips the asterisk from the page's button when present and disables Apply.
        /// </summary>
        private void panel_NonModifiedChanged(object sender, EventArgs e)
        {
            COptionPanel panel = sender as COptionPanel;
            panel.PanelType.ToString();
            foreach (ToolBarButton tbb in m_tbPanels.Buttons)
            {
                if ((OptionPanel)tbb.Tag == panel.PanelType)
                {
                    if (!tbb.Text.StartsWith("*"))
                    {
                        break;
                    }
                    tbb.Text = tbb.Text.Substring(1);
                    break;
                }
            }
            buttonApply.Enabled = HasChanged();
        }

        /// <summary>
        /// Shared by real clicks and the constructor's simulated one; the caption takes the button
        /// text, including any asterisk.
        /// </summary>
        private void m_tbPanels_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            LoadPanel((OptionPanel)e.Button.Tag);
            captionLabel.Text = e.Button.Text;
        }
    }
}
