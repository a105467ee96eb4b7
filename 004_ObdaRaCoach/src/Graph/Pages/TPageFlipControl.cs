/*
 * Shows and edits the horizontal and vertical mirroring of drawing items. GetProperty loads an
 * item's flip flags into dataHandler and registers, once, the handlers that copy those values into
 * the checkboxes. Checkbox edits go back into dataHandler and mark the page modified. SetProperty
 * then works out which axes differ from the item's current state and passes them to Flip. The
 * recursive checkbox is read directly and never goes through dataHandler.
 */
using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ObdaRa.Coach.Graph.KontextMenu.PageControls;
using ObdaRa.Coach.Utils;

namespace ObdaRa.Coach.Graph.Pages
{
    /// <summary>
    /// Zusammfassung für TPageFlipControl.
    /// </summary>
    public class TPageFlipControl : TPageControl
    {
        private System.Windows.Forms.CheckBox checkBoxFlipHorz;
        private System.Windows.Forms.CheckBox checkBoxFlipVert;
        private CheckBox checkBoxFlipRecursive;
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public TPageFlipControl()
        {
            //
            // Erforderlich für die Windows.Forms-Klassenstruktur
            //
            InitializeComponent();
        }

        /// <summary>
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code
        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit einem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent() {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TPageFlipControl));
            this.checkBoxFlipHorz = new System.Windows.Forms.CheckBox();
            this.checkBoxFlipVert = new System.Windows.Forms.CheckBox();
            this.checkBoxFlipRecursive = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // checkBoxFlipHorz
            // 
            this.checkBoxFlipHorz.AccessibleDescription = resources.GetString("checkBoxFlipHorz.AccessibleDescription");
            this.checkBoxFlipHorz.AccessibleName = resources.GetString("checkBoxFlipHorz.AccessibleName");
            this.checkBoxFlipHorz.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("checkBoxFlipHorz.Anchor")));
            this.checkBoxFlipHorz.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("checkBoxFlipHorz.Appearance")));
            this.checkBoxFlipHorz.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBoxFlipHorz.BackgroundImage")));
            this.checkBoxFlipHorz.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxFlipHorz.CheckAlign")));
            this.checkBoxFlipHorz.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("checkBoxFlipHorz.Dock")));
            this.checkBoxFlipHorz.Enabled = ((bool)(resources.GetObject("checkBoxFlipHorz.Enabled")));
            this.checkBoxFlipHorz.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("checkBoxFlipHorz.FlatStyle")));
            this.checkBoxFlipHorz.Font = ((System.Drawing.Font)(resources.GetObject("checkBoxFlipHorz.Font")));
            this.checkBoxFlipHorz.Image = ((System.Drawing.Image)(resources.GetObject("checkBoxFlipHorz.Image")));
            this.checkBoxFlipHorz.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxFlipHorz.ImageAlign")));
            this.checkBoxFlipHorz.ImageIndex = ((int)(resources.GetObject("checkBoxFlipHorz.ImageIndex")));
            this.checkBoxFlipHorz.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("checkBoxFlipHorz.ImeMode")));
            this.checkBoxFlipHorz.Location = ((System.Drawing.Point)(resources.GetObject("checkBoxFlipHorz.Location")));
            this.checkBoxFlipHorz.Name = "checkBoxFlipHorz";
            this.checkBoxFlipHorz.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("checkBoxFlipHorz.RightToLeft")));
            this.checkBoxFlipHorz.Size = ((System.Drawing.Size)(resources.GetObject("checkBoxFlipHorz.Size")));
            this.checkBoxFlipHorz.TabIndex = ((int)(resources.GetObject("checkBoxFlipHorz.TabIndex")));
            this.checkBoxFlipHorz.Text = resources.GetString("checkBoxFlipHorz.Text");
            this.checkBoxFlipHorz.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxFlipHorz.TextAlign")));
            this.checkBoxFlipHorz.Visible = ((bool)(resources.GetObject("checkBoxFlipHorz.Visible")));
            this.checkBoxFlipHorz.CheckedChanged += new System.EventHandler(this.checkBoxFlipHorz_CheckedChanged);
            // 
            // checkBoxFlipVert
            // 
            this.checkBoxFlipVert.AccessibleDescription = resources.GetString("checkBoxFlipVert.AccessibleDescription");
            this.checkBoxFlipVert.AccessibleName = resources.GetString("checkBoxFlipVert.AccessibleName");
            this.checkBoxFlipVert.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("checkBoxFlipVert.Anchor")));
            this.checkBoxFlipVert.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("checkBoxFlipVert.Appearance")));
            this.checkBoxFlipVert.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBoxFlipVert.BackgroundImage")));
            this.checkBoxFlipVert.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxFlipVert.CheckAlign")));
            this.checkBoxFlipVert.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("checkBoxFlipVert.Dock")));
            this.checkBoxFlipVert.Enabled = ((bool)(resources.GetObject("checkBoxFlipVert.Enabled")));
            this.checkBoxFlipVert.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("checkBoxFlipVert.FlatStyle")));
            this.checkBoxFlipVert.Font = ((System.Drawing.Font)(resources.GetObject("checkBoxFlipVert.Font")));
            this.checkBoxFlipVert.Image = ((System.Drawing.Image)(resources.GetObject("checkBoxFlipVert.Image")));
            this.checkBoxFlipVert.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxFlipVert.ImageAlign")));
            this.checkBoxFlipVert.ImageIndex = ((int)(resources.GetObject("checkBoxFlipVert.ImageIndex")));
            this.checkBoxFlipVert.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("checkBoxFlipVert.ImeMode")));
            this.checkBoxFlipVert.Location = ((System.Drawing.Point)(resources.GetObject("checkBoxFlipVert.Location")));
            this.checkBoxFlipVert.Name = "checkBoxFlipVert";
            this.checkBoxFlipVert.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("checkBoxFlipVert.RightToLeft")));
            this.checkBoxFlipVert.Size = ((System.Drawing.Size)(resources.GetObject("checkBoxFlipVert.Size")));
            this.checkBoxFlipVert.TabIndex = ((int)(resources.GetObject("checkBoxFlipVert.TabIndex")));
            this.checkBoxFlipVert.Text = resources.GetString("checkBoxFlipVert.Text");
            this.checkBoxFlipVert.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxFlipVert.TextAlign")));
            this.checkBoxFlipVert.Visible = ((bool)(resources.GetObject("checkBoxFlipVert.Visible")));
            this.checkBoxFlipVert.CheckedChanged += new System.EventHandler(this.checkBoxFlipVert_CheckedChanged);
            // 
            // checkBoxFlipRecursive
            // 
            this.checkBoxFlipRecursive.AccessibleDescription = resources.GetString("checkBoxFlipRecursive.AccessibleDescription");
            this.checkBoxFlipRecursive.AccessibleName = resources.GetString("checkBoxFlipRecursive.AccessibleName");
            this.checkBoxFlipRecursive.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("checkBoxFlipRecursive.Anchor")));
            this.checkBoxFlipRecursive.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("checkBoxFlipRecursive.Appearance")));
            this.checkBoxFlipRecursive.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBoxFlipRecursive.BackgroundImage")));
            this.checkBoxFlipRecursive.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxFlipRecursive.CheckAlign")));
            this.checkBoxFlipRecursive.Checked = true;
            this.checkBoxFlipRecursive.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxFlipRecursive.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("checkBoxFlipRecursive.Dock")));
            this.checkBoxFlipRecursive.Enabled = ((bool)(resources.GetObject("checkBoxFlipRecursive.Enabled")));
            this.checkBoxFlipRecursive.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("checkBoxFlipRecursive.FlatStyle")));
            this.checkBoxFlipRecursive.Font = ((System.Drawing.Font)(resources.GetObject("checkBoxFlipRecursive.Font")));
            this.checkBoxFlipRecursive.Image = ((System.Drawing.Image)(resources.GetObject("checkBoxFlipRecursive.Image")));
            this.checkBoxFlipRecursive.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxFlipRecursive.ImageAlign")));
            this.checkBoxFlipRecursive.ImageIndex = ((int)(resources.GetObject("checkBoxFlipRecursive.ImageIndex")));
            this.checkBoxFlipRecursive.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("checkBoxFlipRecursive.ImeMode")));
            this.checkBoxFlipRecursive.Location = ((System.Drawing.Point)(resources.GetObject("checkBoxFlipRecursive.Location")));
            this.checkBoxFlipRecursive.Name = "checkBoxFlipRecursive";
            this.checkBoxFlipRecursive.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("checkBoxFlipRecursive.RightToLeft")));
            this.checkBoxFlipRecursive.Size = ((System.Drawing.Size)(resources.GetObject("checkBoxFlipRecursive.Size")));
            this.checkBoxFlipRecursive.TabIndex = ((int)(resources.GetObject("checkBoxFlipRecursive.TabIndex")));
            this.checkBoxFlipRecursive.Text = resources.GetString("checkBoxFlipRecursive.Text");
            this.checkBoxFlipRecursive.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxFlipRecursive.TextAlign")));
            this.checkBoxFlipRecursive.Visible = ((bool)(resources.GetObject("checkBoxFlipRecursive.Visible")));
            // 
            // TPageFlipControl
            // 
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.Controls.Add(this.checkBoxFlipHorz);
            this.Controls.Add(this.checkBoxFlipVert);
            this.Controls.Add(this.checkBoxFlipRecursive);
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Name = "TPageFlipControl";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Keys under which the two flip values are stored in dataHandler.
        /// </summary>
        private enum props { FlipHorz, FlipVert }

        public override bool SetProperty(GraphItem item) {
			// Collects a mask of only the axes whose requested state differs from the item's
			// current one.
			FlipStates flipChanger = FlipStates.Unflipped;
			FlipStates oldState = item.FlipStates;

            if (dataHandler.IsModified(props.FlipHorz))
            {
                FlipStates flipState = (FlipStates)((bool)dataHandler.Get(props.FlipHorz).GetValue() ? (int)FlipStates.Horz : 0);
                // Example: the item is flipped horizontally and the user unchecks the box, so 0 ^
                // Horz gives Horz and that axis enters the mask; leaving it checked gives Horz ^
                // Horz = 0, so nothing is added.
                flipChanger |= (flipState ^ (oldState & FlipStates.Horz));
            }

            if (dataHandler.IsModified(props.FlipVert))
            {
                FlipStates flipState = (FlipStates)((bool)dataHandler.Get(props.FlipVert).GetValue() ? (int)FlipStates.Vert : 0);
                flipChanger |= (flipState ^ (oldState & FlipStates.Vert));
            }

            // When no edited axis differs, Flip is never called.
            if ((int)flipChanger != 0)
            {
                bool recursive = this.checkBoxFlipRecursive.Checked;
                item.Flip(flipChanger, recursive);
            }

			// Always reports success, whether or not anything was flipped.
			return true;
		}

        private void InitListeners()
        {
            // GetProperty can run many times, so this guard keeps each handler from being added
            // more than once.
            if (!this.initalizedUIUpdateHandler)
            {
                this.dataHandler.AddHandler(TPageFlipControl.props.FlipHorz, OnUpdateFlipHorz);
                this.dataHandler.AddHandler(TPageFlipControl.props.FlipVert, OnUpdateFlipVert);
                initalizedUIUpdateHandler = true;
            }
        }
		public override bool GetProperty(GraphItem item)
		{
            // Items that cannot flip disable the whole page.
            Enabled = item.CanFlip;
			FlipStates state = item.FlipStates;

            dataHandler.InitValue(TPageFlipControl.props.FlipHorz, (state & FlipStates.Horz) != 0);
            dataHandler.InitValue(TPageFlipControl.props.FlipVert, (state & FlipStates.Vert) != 0);

            InitListeners();
            dataHandler.CallWithoutNotify();

            // Cleared after loading, so values pushed into the checkboxes during loading are not
            // counted as user edits.
            Modified = false;

            // Mirroring contained items only makes sense for groups that have children.
            bool supports = item.IsGroup && item.HasChilds;
            UIHelpers.SetEnabled(this.checkBoxFlipRecursive, supports);

			// The result follows CanFlip.
			return item.CanFlip;
		}

        private void checkBoxFlipHorz_CheckedChanged(object sender, System.EventArgs e)
        {
            // Only CheckState.Checked counts as true, so an indeterminate box is stored as false.
            this.dataHandler.SetValue(TPageFlipControl.props.FlipHorz, this.checkBoxFlipHorz.CheckState == CheckState.Checked);
            this.dataHandler.CallWithoutNotify();
            SetModified();
        }

        private void checkBoxFlipVert_CheckedChanged(object sender, System.EventArgs e)
        {
            this.dataHandler.SetValue(TPageFlipControl.props.FlipVert, this.checkBoxFlipVert.CheckState == CheckState.Checked);
            this.dataHandler.CallWithoutNotify();
            SetModified();

        }

        /// <summary>
        /// wird aufgerufen, wenn ein neuer Wert für die Horizontale Spiegelung gesetzt wird
        /// </summary>
        private void OnUpdateFlipHorz(MultiHandlerItem data)
        {
            if (data == null) return;
            // A mixed selection is marked through UIHelpers.SetModified and gets no checked value
            // forced onto it.
            if (data.IsMixed())
            {
                UIHelpers.SetModified(this.checkBoxFlipHorz);
            }
            else
            {
                // Assigning Checked raises CheckedChanged when the value changes, which writes the
                // value back into dataHandler and calls SetModified.
                this.checkBoxFlipHorz.Checked = (bool)data.GetValue();
            }
        }

        /// <summary>
        /// wird aufgerufen, wenn ein neuer Wert für die Vertikale Spiegelung gesetzt wird
        /// </summary>
        private void OnUpdateFlipVert(MultiHandlerItem data)
        {
            // Same handling as the horizontal handler, applied to the vertical checkbox.
            if (data == null) return;
            if (data.IsMixed())
            {
                UIHelpers.SetModified(this.checkBoxFlipVert);
            }
            else
            {
                this.checkBoxFlipVert.Checked = (bool)data.GetValue();
            }

        }

    }
}
