/*
 * Lists the symbols of every active library in every active library collection, with one tab per
 * library that holds a symbol strip, and keeps a single form for this created lazily. ShowPalette
 * rebuilds the tabs if a rebuild is pending, restores the saved bounds clamped to the screen's
 * working area, shows the form owned by the main form and records it as visible. Closing saves the
 * bounds and, when the user closed it, records it as hidden. UpdatePalette rebuilds at once while
 * the form is shown; otherwise it sets a flag so the rebuild waits until the next ShowPalette.
 * When there are no tabs, the tab control is hidden and a link that invokes the options command is
 * shown instead.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ObdaRa.Coach.Database;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Options;

namespace ObdaRa.Coach.Symbols
{
    public class FormSymPal : Form
    {
        private TabControl tabControlPal;
        private LinkLabel linkLabelNoLib;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Creates the form on first access; Dispose clears the static field, so after the form is
        /// disposed the next access builds a new one.
        /// </summary>
        public static FormSymPal Instance
        {
            get
            {
                if (singleInstance==null)
                {
                    singleInstance=new FormSymPal();
                }
                return singleInstance;
            }
        }
        /// <summary>
        /// True while the tabs do not match the current libraries; it starts true so the first
        /// ShowPalette builds them.
        /// </summary>
        bool mustUpdateSymPal;
        static FormSymPal singleInstance;

        //*****************************************************************
        // Constructor
        //*****************************************************************
        private FormSymPal()
        {
            InitializeComponent();

            mustUpdateSymPal=true;
        }
        //*****************************************************************
        // Dispose
        //*****************************************************************
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Only clears the cached instance when it is this form, so Instance then creates a
            // fresh form with a pending rebuild.
            if (this==singleInstance)
            {
                singleInstance=null;
            }
            base.Dispose(disposing);
        }
        //*****************************************************************
        // InitializeComponent
        //*****************************************************************
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormSymPal));
            this.tabControlPal = new System.Windows.Forms.TabControl();
            this.linkLabelNoLib = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // tabControlPal
            // 
            this.tabControlPal.AccessibleDescription = resources.GetString("tabControlPal.AccessibleDescription");
            this.tabControlPal.AccessibleName = resources.GetString("tabControlPal.AccessibleName");
            this.tabControlPal.Alignment = ((System.Windows.Forms.TabAlignment)(resources.GetObject("tabControlPal.Alignment")));
            this.tabControlPal.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("tabControlPal.Anchor")));
            this.tabControlPal.Appearance = ((System.Windows.Forms.TabAppearance)(resources.GetObject("tabControlPal.Appearance")));
            this.tabControlPal.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tabControlPal.BackgroundImage")));
            this.tabControlPal.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("tabControlPal.Dock")));
            this.tabControlPal.Enabled = ((bool)(resources.GetObject("tabControlPal.Enabled")));
            this.tabControlPal.Font = ((System.Drawing.Font)(resources.GetObject("tabControlPal.Font")));
            this.tabControlPal.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("tabControlPal.ImeMode")));
            this.tabControlPal.ItemSize = ((System.Drawing.Size)(resources.GetObject("tabControlPal.ItemSize")));
            this.tabControlPal.Location = ((System.Drawing.Point)(resources.GetObject("tabControlPal.Location")));
            this.tabControlPal.Name = "tabControlPal";
            this.tabControlPal.Padding = ((System.Drawing.Point)(resources.GetObject("tabControlPal.Padding")));
            this.tabControlPal.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("tabControlPal.RightToLeft")));
            this.tabControlPal.SelectedIndex = 0;
            this.tabControlPal.ShowToolTips = ((bool)(resources.GetObject("tabControlPal.ShowToolTips")));
            this.tabControlPal.Size = ((System.Drawing.Size)(resources.GetObject("tabControlPal.Size")));
            this.tabControlPal.TabIndex = ((int)(resources.GetObject("tabControlPal.TabIndex")));
            this.tabControlPal.Text = resources.GetString("tabControlPal.Text");
            this.tabControlPal.Visible = ((bool)(resources.GetObject("tabControlPal.Visible")));
            // 
            // linkLabelNoLib
            // 
            this.linkLabelNoLib.AccessibleDescription = resources.GetString("linkLabelNoLib.AccessibleDescription");
            this.linkLabelNoLib.AccessibleName = resources.GetString("linkLabelNoLib.AccessibleName");
            this.linkLabelNoLib.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("linkLabelNoLib.Anchor")));
            this.linkLabelNoLib.AutoSize = ((bool)(resources.GetObject("linkLabelNoLib.AutoSize")));
            this.linkLabelNoLib.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("linkLabelNoLib.Dock")));
            this.linkLabelNoLib.Enabled = ((bool)(resources.GetObject("linkLabelNoLib.Enabled")));
            this.linkLabelNoLib.Font = ((System.Drawing.Font)(resources.GetObject("linkLabelNoLib.Font")));
            this.linkLabelNoLib.Image = ((System.Drawing.Image)(resources.GetObject("linkLabelNoLib.Image")));
            this.linkLabelNoLib.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("linkLabelNoLib.ImageAlign")));
            this.linkLabelNoLib.ImageIndex = ((int)(resources.GetObject("linkLabelNoLib.ImageIndex")));
            this.linkLabelNoLib.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("linkLabelNoLib.ImeMode")));
            this.linkLabelNoLib.LinkArea = ((System.Windows.Forms.LinkArea)(resources.GetObject("linkLabelNoLib.LinkArea")));
            this.linkLabelNoLib.Location = ((System.Drawing.Point)(resources.GetObject("linkLabelNoLib.Location")));
            this.linkLabelNoLib.Name = "linkLabelNoLib";
            this.linkLabelNoLib.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("linkLabelNoLib.RightToLeft")));
            this.linkLabelNoLib.Size = ((System.Drawing.Size)(resources.GetObject("linkLabelNoLib.Size")));
            this.linkLabelNoLib.TabIndex = ((int)(resources.GetObject("linkLabelNoLib.TabIndex")));
            this.linkLabelNoLib.TabStop = true;
            this.linkLabelNoLib.Text = resources.GetString("linkLabelNoLib.Text");
            this.linkLabelNoLib.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("linkLabelNoLib.TextAlign")));
            this.linkLabelNoLib.Visible = ((bool)(resources.GetObject("linkLabelNoLib.Visible")));
            this.linkLabelNoLib.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelNoLib_LinkClicked);
            // 
            // FormSymPal
            // 
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
            this.Controls.Add(this.linkLabelNoLib);
            this.Controls.Add(this.tabControlPal);
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
            this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
            this.Name = "FormSymPal";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.ShowInTaskbar = false;
            this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
            this.Text = resources.GetString("$this.Text");
            this.ResumeLayout(false);

        }
        //*****************************************************************
        // OnClosed
        //*****************************************************************
        protected override void OnClosed(EventArgs e)
        {
            // Stores the bounds before closing so the next ShowPalette can restore them.
            SavePosition();

            // if closed through UI (X button), set option to hidden
            //
            if (e is FormClosedEventArgs &&
                ((FormClosedEventArgs)e).CloseReason==CloseReason.UserClosing)
            {
                // The type test guards against a plain EventArgs; closes for any reason other than
                // UserClosing leave the visibility option unchanged.
                CoachOpt.Layout.SymPalVisible=false;
            }
            base.OnClosed(e);
        }
        //*****************************************************************
        // ShowPalette
        //*****************************************************************
        public void ShowPalette(bool show)
        {
            if (show)
            {
                // Runs a rebuild that UpdatePalette deferred while the form was hidden.
                if (mustUpdateSymPal)
                {
                    UpdateSymPal();
                }
                // Must come before Show so the StartPosition and Bounds set there apply when the
                // window first appears.
                RestorePosition();

                Owner=AppData.MainForm;
                Show();

                CoachOpt.Layout.SymPalVisible=true;
            }
            else
            {
                // Closing a shown modeless form disposes it, and Dispose then resets the cached
                // instance.
                Close();
            }
        }
        //*****************************************************************
        // IsPaletteShown
        //*****************************************************************
        public bool IsPaletteShown
        {
            // Also requires a created handle, so a form that was never shown counts as not shown.
            get{return (IsHandleCreated && Visible);}
        }
        //*****************************************************************
        // SavePosition
        //*****************************************************************
        public void SavePosition()
        {
            // save position only if visible; save location and size
            // in the palette position option
            //
            if (IsPaletteShown)
            {
                Rectangle rect=Bounds;
                // For example, bounds 100,50 with size 300x200 give "100;50;300;200", the format
                // that RestorePosition splits on ';'.
                string posStr=string.Format("{0:D};{1:D};{2:D};{3:D}",
                    rect.X, rect.Y, rect.Width, rect.Height);
                CoachOpt.Layout.SymPalPos=posStr;
            }
        }
        //*****************************************************************
        // RestorePosition
        //*****************************************************************
        private void RestorePosition()
        {
            string posStr=CoachOpt.Layout.SymPalPos;
            // An empty option means no position was saved, so the form falls through to the
            // default location.
            if (posStr.Length!=0)
            {
                string[] values=posStr.Split(new char[]{';'});
                // Anything other than exactly four fields is ignored.
                if (values.Length==4)
                {
                    // int.Parse throws on a non-numeric field, and the catch then falls back to
                    // the default location.
                    try
                    {
                        // ensure that it fits onto screen
                        //
                        Rectangle boundsWindow=new Rectangle(
                            int.Parse(values[0]),
                            int.Parse(values[1]),
                            int.Parse(values[2]),
                            int.Parse(values[3]));

                        // The working area of the screen that holds this form excludes areas such
                        // as the taskbar.
                        Rectangle boundsScreen=
                            Screen.GetWorkingArea(this);

                        if (boundsWindow.Right>boundsScreen.Right)
                        {
                            // Moves the form left so its right edge meets the screen's right edge;
                            // with a screen right of 1920 and X=1800, W=300, the right edge is
                            // 2100, so the offset is -180 and X becomes 1620.
                            boundsWindow.Offset(
                                boundsScreen.Right-boundsWindow.Right,0);
                        }
                        if (boundsWindow.Bottom>boundsScreen.Bottom)
                        {
                            boundsWindow.Offset(
                                0,boundsScreen.Bottom-boundsWindow.Bottom);
                        }
                        // These checks run after the right and bottom shifts, so a window larger
                        // than the screen keeps its top-left corner visible; its size is never
                        // reduced.
                        if (boundsWindow.Left<boundsScreen.Left)
                        {
                            boundsWindow.X=boundsScreen.Left;
                        }
                        if (boundsWindow.Top<boundsScreen.Top)
                        {
                            boundsWindow.Y=boundsScreen.Top;
                        }

                        // Manual placement stops Windows from choosing its own location over the
                        // restored Bounds.
                        StartPosition=FormStartPosition.Manual;
                        Bounds=boundsWindow;
                        return;
                    }
                    catch
                    {
                        // fall back to the default location below
                    }
                }
            }
            // Reached for an empty, malformed or unparsable position string.
            StartPosition=FormStartPosition.WindowsDefaultLocation;
        }
        //*****************************************************************
        // UpdatePalette
        //*****************************************************************
        public void UpdatePalette()
        {
            if (IsPaletteShown)
            {
                UpdateSymPal();
            }
            else
            {
                // While the form is hidden, the rebuild waits for the next ShowPalette.
                mustUpdateSymPal=true;
            }
        }
        //*****************************************************************
        // UpdateSymPal
        //*****************************************************************
        private void UpdateSymPal()
        {
            // clear the existing buttons by deleting all the tabs
            //
            mustUpdateSymPal=false;
            int tabCount=tabControlPal.TabPages.Count;
            if (tabCount>0)
            {
                // The pages are copied first because Clear empties the collection without
                // disposing them; disposing each one afterwards releases its strip.
                TabPage[] tabPages=new TabPage[tabCount];
                for (int i=0; i<tabCount; i++)
                {
                    tabPages[i]=tabControlPal.TabPages[i];
                }
                tabControlPal.TabPages.Clear();
                foreach (TabPage tabPage in tabPages)
                {
                    tabPage.Dispose();
                }
            }
            // Add symbols of all Active libs
            //
            if (AppDatabase.Db.IsOpen())
            {
                // All AddSymLib calls run inside one batch, and the using block ends it even if
                // adding a library throws.
                using (SymbolManagerBatch sb=
                    SymbolManager.Instance.OpenBatch())
                {
                    // Tab order follows collection order, then library order within each
                    // collection.
                    foreach (SymbolLibCollection symLibColl in 
                        SymbolManager.Instance.DbSymCollPool.ActiveSymLibColl)
                    {
                        foreach (SymbolLib symLib in symLibColl.ActiveSymLibs)
                        {
                            AddSymLib(symLib);
                        }
                    }
                }
            }
            // Runs even when the database is closed; with no tabs this shows the options link
            // instead.
            OnSymPalChanged();
        }
        //*****************************************************************
        // AddSymLib
        //*****************************************************************
        private void AddSymLib(SymbolLib symLib)
        {
            TabPage tabPage=new TabPage(symLib.Name);
            // Lets the page scroll when the strip is larger than the page.
            tabPage.AutoScroll=true;

            SymToolStrip symToolStrip=new SymToolStrip(symLib,true);
            // Each library gets a single strip at the top-left of its page.
            symToolStrip.Location=new Point(0,0);
            tabPage.Controls.Add(symToolStrip);

            tabControlPal.TabPages.Add(tabPage);
        }
        //*****************************************************************
        // OnSymPalChanged
        //*****************************************************************
        private void OnSymPalChanged()
        {
            bool tabsPresent=(tabControlPal.TabCount>0);
            // Exactly one of the tab control and the link is ever visible.
            tabControlPal.Visible=tabsPresent;
            linkLabelNoLib.Visible=!tabsPresent;
        }
        //*****************************************************************
        // linkLabelNoLib_LinkClicked
        //*****************************************************************
        private void linkLabelNoLib_LinkClicked(object sender, 
            LinkLabelLinkClickedEventArgs e)
        {
            // open Options dlg
            //
            AppData.CmdMgr.InvokeCommand(CmdId.EditOptions);
        }
    }
}
