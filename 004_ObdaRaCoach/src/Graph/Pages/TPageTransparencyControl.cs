/*
 * Runs the tab page that edits the transparency of one or more shapes. The track bar and the
 * numeric box mirror each other, and every value reaches the data handler through the numeric
 * box's change handler. GetProperty runs once for each loaded item. It feeds the item's
 * transparency, converted to a percentage, into the handler, and registers the update callback
 * only once. SetProperty writes the stored percentage back as a byte, and only when the handler
 * marks the property as modified. Changes made while the page is updating are stored but don't
 * mark the page modified.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using ObdaRa.Coach.Controls;
using ObdaRa.Coach.Drawing;
using ObdaRa.Coach.Graph.KontextMenu.PageControls;
using ObdaRa.Coach.Utils;

namespace ObdaRa.Coach.Graph.Pages
{
    public class TPageTransparencyControl : TPageControl
    {
        enum props
        {
            Transparency,
        }

        System.ComponentModel.Container components = null;

        private System.Windows.Forms.TrackBar ctrl_trackBarTP;
        private Controls.NumericUpDownWithInputHandler ctrl_numericUpDown1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label labelOpaque;
        private System.Windows.Forms.Label labelWarning;
        private System.Windows.Forms.Label labelTransparent;

        public TPageTransparencyControl()
        {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                this.components.Dispose();

            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TPageTransparencyControl));
            this.ctrl_trackBarTP = new System.Windows.Forms.TrackBar();
            this.ctrl_numericUpDown1 = new Controls.NumericUpDownWithInputHandler();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.labelOpaque = new System.Windows.Forms.Label();
            this.labelTransparent = new System.Windows.Forms.Label();
            this.labelWarning = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.ctrl_trackBarTP)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ctrl_numericUpDown1)).BeginInit();
            this.SuspendLayout();
            // 
            // ctrl_trackBarTP
            // 
            resources.ApplyResources(this.ctrl_trackBarTP, "ctrl_trackBarTP");
            this.ctrl_trackBarTP.LargeChange = 10;
            this.ctrl_trackBarTP.Maximum = 100;
            this.ctrl_trackBarTP.Name = "ctrl_trackBarTP";
            this.ctrl_trackBarTP.TickFrequency = 10;
            this.ctrl_trackBarTP.ValueChanged += new System.EventHandler(this.OnActionTrackBarTP_ValueChanged);
            // 
            // ctrl_numericUpDown1
            // 
            resources.ApplyResources(this.ctrl_numericUpDown1, "ctrl_numericUpDown1");
            this.ctrl_numericUpDown1.Name = "ctrl_numericUpDown1";               
            this.ctrl_numericUpDown1.ValueChanged += new System.EventHandler(this.OnActionNumericUpDown1_ValueChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // labelOpaque
            // 
            resources.ApplyResources(this.labelOpaque, "labelOpaque");
            this.labelOpaque.Name = "labelOpaque";
            // 
            // labelTransparent
            // 
            resources.ApplyResources(this.labelTransparent, "labelTransparent");
            this.labelTransparent.Name = "labelTransparent";
            // 
            // labelWarning
            // 
            resources.ApplyResources(this.labelWarning, "labelWarning");
            this.labelWarning.ForeColor = System.Drawing.Color.Red;
            this.labelWarning.Name = "labelWarning";
            // 
            // TPageTransparencyControl
            // 
            this.Controls.Add(this.labelWarning);
            this.Controls.Add(this.labelOpaque);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.ctrl_numericUpDown1);
            this.Controls.Add(this.ctrl_trackBarTP);
            this.Controls.Add(this.labelTransparent);
            this.Name = "TPageTransparencyControl";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.ctrl_trackBarTP)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ctrl_numericUpDown1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void OnActionTrackBarTP_ValueChanged(object sender, System.EventArgs e)
        {
            // Setting the numeric value raises its ValueChanged event, so track bar moves take the
            // same path to the data handler as typed values.
            this.ctrl_numericUpDown1.Value = this.ctrl_trackBarTP.Value;
        }

        private void OnActionNumericUpDown1_ValueChanged(object sender, System.EventArgs e)
        {
            // The track bar's range is 0 to 100, with Minimum left at its default, so the value
            // fits in an int.
            int c = decimal.ToInt32(this.ctrl_numericUpDown1.Value);
            this.dataHandler.SetValue(TPageTransparencyControl.props.Transparency, c);
            // The warning shows only at the track bar's maximum of 100, and it hides again for any
            // lower value.
            UIHelpers.SetVisible(this.labelWarning, c == this.ctrl_trackBarTP.Maximum);

            // Outside an update, the change is pushed out and the page is marked modified, which
            // lets FormEdit enable Apply. Values loaded from items skip this step.
            if (!IsUpdating)
            {
                this.dataHandler.CallWithoutNotify(TPageTransparencyControl.props.Transparency);
                this.SetModified();
            }
        }

        void InitListeners()
        {
            // GetProperty runs once for each child of a multi-selection, so this flag keeps the
            // callback from being registered again on each call.
            if (!this.initalizedUIUpdateHandler)
            {
                this.dataHandler.AddHandler(TPageTransparencyControl.props.Transparency, OnUpdateTransparency);
                this.initalizedUIUpdateHandler = true;
            }
        }

        void OnUpdateTransparency(MultiHandlerItem data)
        {
            if (data == null)
            {
                return;
            }
            // When the selected items disagree, both controls are flagged and set to the midpoint
            // inside an update. With a range of 0 to 100, (100 - 0) / 2 = 50, and no modification
            // is recorded.
            if (data.IsMixed())
            {
                UIHelpers.SetModified(this.ctrl_numericUpDown1);
                UIHelpers.SetModified(this.ctrl_trackBarTP);
                int valueWithoutHidden = (this.ctrl_trackBarTP.Maximum - this.ctrl_trackBarTP.Minimum) / 2;
                this.BeginUpdate();
                this.ctrl_trackBarTP.Value = valueWithoutHidden;
                this.ctrl_numericUpDown1.Value = valueWithoutHidden;
                this.EndUpdate();
            }
            else
            {
                // Moving the track bar fires the chain to the numeric box and the handler. If the
                // value hasn't changed, no event fires.
                this.ctrl_trackBarTP.Value = (int)data.GetValue();
            }
        }

        public override bool SetProperty(GraphItem item)
        {
            try
            {
                // Items that don't support transparency, and pages the user didn't touch, are left
                // unchanged, but the method still reports success.
                if (item is ISupportsTransparency && this.dataHandler.IsModified(TPageTransparencyControl.props.Transparency))
                {
                    MultiHandlerItem percentItem = this.dataHandler.Get(TPageTransparencyControl.props.Transparency);
                    int alphaPercent = (int)percentItem.GetValue();
                    int alphaByte = Helpers.ConvertTransparencyPercentToByte(alphaPercent);
                    ((ISupportsTransparency)item).Transparency = (byte)alphaByte;
                }
                return true;
            }
            catch (Exception)
            {
                // Any exception thrown during conversion or assignment is reported as a false
                // return and isn't rethrown.
                return false;
            }
        }

        public override bool GetProperty(GraphItem item)
        {
            try
            {
                ISupportsTransparency itemWithTransparency = item as ISupportsTransparency;
                if (itemWithTransparency != null)
                {
                    int alphaPercent = Helpers.ConvertTransparencyByteToPercent(itemWithTransparency.Transparency);
                    this.dataHandler.InitValue(TPageTransparencyControl.props.Transparency, alphaPercent);
                }
                // The callback is registered before the handler is invoked, and Modified is then
                // reset, so loading values doesn't count as a user edit.
                this.InitListeners();
                this.dataHandler.CallWithoutNotify();
                this.Modified = false;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
