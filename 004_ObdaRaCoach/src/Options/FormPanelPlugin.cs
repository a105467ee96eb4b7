/*
 * Builds the plugin page of the options dialog. Every plugin with a configuration object is
 * tracked and watched for changes, and those that also supply a control get their own tab holding
 * it. A change reported by any plugin marks the page modified. Save then commits each tracked
 * plugin's configuration, copies one plugin's config string into the application settings, and
 * reloads the document-tree folder tied to each plugin. Dispose detaches the handlers and takes
 * the controls off the page.
 */
using System;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using ObdaRa.Coach.Plugins;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Animation;
using ObdaRa.Coach.Doc;

namespace ObdaRa.Coach.Options
{
    /// <summary>
    /// The Plugin Settings Tab it allows to manage the coach plugin settings. A plugin can
    /// register an COptionPanel widget an allows to store the settings to the Registry
    /// or somewhere else.
    /// </summary>
    public class FormPanelPlugin : COptionPanel
    {
        private System.ComponentModel.IContainer components;
        private TabControl tabControlPlugins;
        private TabPage tabPageInfo;
        private Label label1;

        /// <summary>
        /// Holds every plugin with a non-null Config, including those without a tab; Save and
        /// Dispose walk this list.
        /// </summary>
        List<ICAPlugin> plugins= new List<ICAPlugin> ();

        public FormPanelPlugin()
        {
            InitializeComponent ();

            foreach (ICAPlugin plugin in PluginManager.AllPlugins)
                {
                    if (plugin.Config != null)
                        {
                            plugins.Add (plugin);
                            plugin.Config.Modified += new EventHandler(plugin_Modified);
                            // SharePointConfig don't want a Settings Tab in Coach Options
                            if (plugin.Config.Control != null)
                                {
                                    TabPage page = new TabPage (plugin.Name);
                                    page.Controls.Add (plugin.Config.Control);
                                    plugin.Config.Control.Dock = DockStyle.Fill;

                                    this.tabControlPlugins.TabPages.Add(page);
                                }
                        }
                }

            // The info page is the only tab created in InitializeComponent. More than one tab
            // therefore means at least one plugin tab was added, and the placeholder is dropped.
            if (tabControlPlugins.TabPages.Count>1)
                tabControlPlugins.TabPages.Remove (tabPageInfo);
        }

        protected override void Dispose(bool disposing)
        {
            // The plugin-owned Config.Control instances are taken out of their tab pages before
            // the tab control is disposed, since the plugins still hold them.
            this.Controls.Clear ();
            foreach (ICAPlugin plugin in plugins)
                {
                    plugin.Config.Modified -= new EventHandler(plugin_Modified);
                    Control ctrl = plugin.Config.Control;
                    if (disposing && ctrl != null && ctrl.Parent != null && ctrl.Parent.Parent == tabControlPlugins)
                        ctrl.Parent.Controls.Remove (ctrl);
                }
            plugins.Clear ();

            if( disposing )
                {
                    if (components != null)
                        components.Dispose();
                    tabControlPlugins.Dispose ();
                    tabPageInfo.Dispose ();
                }

            base.Dispose( disposing );
        }

        private void plugin_Modified(object sender, EventArgs e)
        {
            SetModified();
        }

        public override COptionPanel.SaveResult Save()
        {
            // The result is fixed; nothing in the per-plugin loop can change it.
            COptionPanel.SaveResult ret = COptionPanel.SaveResult.SaveOptions;

            foreach (ICAPlugin plugin in plugins)
                {
                    plugin.Config.SaveChanges ();

                    // refresh SharePoint start button or SharePoint Folder
                    if (plugin.Name == "SharePoint")
                        CoachOpt.Settings.SharePointPlugin = plugin.Config.ConfigString;
                    // Runs for every plugin, not just the one matched above; plugins without a
                    // folder in the tree get null and are skipped.
                    DocNodeFolderExtDS folder= DocTree.Tree.GetFolderForPlugin (plugin.Name);
                    if (folder != null)
                        folder.Reload ();
                }

            return ret;
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPanelPlugin));
            this.tabControlPlugins = new System.Windows.Forms.TabControl();
            this.tabPageInfo = new System.Windows.Forms.TabPage();
            this.label1 = new System.Windows.Forms.Label();
            this.tabControlPlugins.SuspendLayout();
            this.tabPageInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControlPlugins
            // 
            resources.ApplyResources(this.tabControlPlugins, "tabControlPlugins");
            this.tabControlPlugins.Controls.Add(this.tabPageInfo);
            this.tabControlPlugins.Multiline = true;
            this.tabControlPlugins.Name = "tabControlPlugins";
            this.tabControlPlugins.SelectedIndex = 0;
            // 
            // tabPageInfo
            // 
            this.tabPageInfo.Controls.Add(this.label1);
            resources.ApplyResources(this.tabPageInfo, "tabPageInfo");
            this.tabPageInfo.Name = "tabPageInfo";
            this.tabPageInfo.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // FormPanelPlugin
            // 
            this.Controls.Add(this.tabControlPlugins);
            this.Name = "FormPanelPlugin";
            resources.ApplyResources(this, "$this");
            this.tabControlPlugins.ResumeLayout(false);
            this.tabPageInfo.ResumeLayout(false);
            this.tabPageInfo.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
