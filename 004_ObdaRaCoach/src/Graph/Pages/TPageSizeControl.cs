/*
 * Provides the size page of an item's property panel: width and height number boxes, a keep-ratio
 * check box, and buttons that restore the original ratio or the inserted size. GetProperty loads
 * each selected item's size, ratios and flags into the shared dataHandler, registers the update
 * handlers once, and pushes the values to the controls. Edits in the controls write back into
 * dataHandler and, when keep-ratio is on, derive the other side from the stored actual ratio.
 * SetProperty later reads dataHandler and resizes the item inside a begin/end position-change
 * bracket on the active view.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ObdaRa.Coach.Graph.KontextMenu.PageControls;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Utils;
namespace ObdaRa.Coach.Graph.Pages {
    /// <summary>
    /// Keeps its values in dataHandler under the props keys and keeps the controls in step through
    /// handlers registered in InitListeners.
    /// </summary>
    public class TPageSizeControl : TPageControl {
        private System.ComponentModel.IContainer components = null;

        private Label label1;
        private Label label2;
        private Label label5;
        private Label label6;
        private Controls.NumericUpDownWithInputHandler ctrl_textBoxWidth;
        private Controls.NumericUpDownWithInputHandler ctrl_textBoxHeight;
        private Label label3;
        /// <summary>
        /// Copied from the last item passed to GetProperty; when true, the keep-ratio box and both
        /// reset buttons are disabled.
        /// </summary>
        private bool IsRotated = false;
        private GroupBox groupBox1;
        private CheckBox ctrl_checkBoxKeepAR;
        private Button ctrl_buttonResetAR;
        private Button ctrl_buttonResetInsertSize;
        /// <summary>
        /// Set only around a programmatic write into the other number box, so that write does not
        /// run the keep-ratio logic again and bounce between the two boxes.
        /// </summary>
        private bool isUpdatingUI = false;
        /// <summary>
        /// Starts true and GetProperty ANDs it with whether each loaded item is a GraphItemImage,
        /// so one non-image item hides both reset buttons.
        /// </summary>
        private bool CanReset = true;

        public TPageSizeControl() {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Both number boxes get a maximum of 9999 and keep the default minimum of 0, so assigning
        /// a Value outside that range throws ArgumentOutOfRangeException.
        /// </summary>
        private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TPageSizeControl));
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.ctrl_textBoxWidth = new ObdaRa.Coach.Controls.NumericUpDownWithInputHandler();
			this.ctrl_textBoxHeight = new ObdaRa.Coach.Controls.NumericUpDownWithInputHandler();
			this.label3 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.ctrl_checkBoxKeepAR = new System.Windows.Forms.CheckBox();
			this.ctrl_buttonResetAR = new System.Windows.Forms.Button();
			this.ctrl_buttonResetInsertSize = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.ctrl_textBoxWidth)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ctrl_textBoxHeight)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			resources.ApplyResources(this.ctrl_textBoxWidth, "ctrl_textBoxWidth");
			this.ctrl_textBoxWidth.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
			this.ctrl_textBoxWidth.Name = "ctrl_textBoxWidth";
			this.ctrl_textBoxWidth.ValueChanged += new System.EventHandler(this.OnAction_TextBoxWidth_ValueChanged);
			resources.ApplyResources(this.ctrl_textBoxHeight, "ctrl_textBoxHeight");
			this.ctrl_textBoxHeight.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
			this.ctrl_textBoxHeight.Name = "ctrl_textBoxHeight";
			this.ctrl_textBoxHeight.ValueChanged += new System.EventHandler(this.OnAction_TextBoxHeight_ValueChanged);
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.ctrl_checkBoxKeepAR);
			this.groupBox1.Controls.Add(this.ctrl_buttonResetAR);
			this.groupBox1.Controls.Add(this.ctrl_buttonResetInsertSize);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			resources.ApplyResources(this.ctrl_checkBoxKeepAR, "ctrl_checkBoxKeepAR");
			this.ctrl_checkBoxKeepAR.Name = "ctrl_checkBoxKeepAR";
			this.ctrl_checkBoxKeepAR.CheckedChanged += new System.EventHandler(this.OnAction_CheckBoxKeepAR_CheckedChanged);
			resources.ApplyResources(this.ctrl_buttonResetAR, "ctrl_buttonResetAR");
			this.ctrl_buttonResetAR.Name = "ctrl_buttonResetAR";
			this.ctrl_buttonResetAR.Click += new System.EventHandler(this.OnAction_ButtonResetAR_Click);
			resources.ApplyResources(this.ctrl_buttonResetInsertSize, "ctrl_buttonResetInsertSize");
			this.ctrl_buttonResetInsertSize.Name = "ctrl_buttonResetInsertSize";
			this.ctrl_buttonResetInsertSize.Click += new System.EventHandler(this.OnAction_ButtonResetInsertSize_Click);
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.ctrl_textBoxHeight);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.ctrl_textBoxWidth);
			this.Controls.Add(this.label3);
			this.Name = "TPageSizeControl";
			((System.ComponentModel.ISupportInitialize)(this.ctrl_textBoxWidth)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ctrl_textBoxHeight)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
        #endregion

        #region Implementation of TPageControl

        /// <summary>
        /// Called once per selected item; any exception while reading the item makes it return
        /// false.
        /// </summary>
        public override bool GetProperty(GraphItem item) {
            try {
                dataHandler.InitValue(props.IsRotated, item.RotationAngle != 0);
                dataHandler.InitValue(props.Width, item.BoundingRect.Width);
                dataHandler.InitValue(props.Height, item.BoundingRect.Height);
                dataHandler.InitValue(props.InsertSize, item.InsertSize);
                // Falls back to the current ratio when the item has no usable original size.
                dataHandler.InitValue(props.AspectRatioOrginal, GetOriginalAspectRatioFromItem(item));
                dataHandler.InitValue(props.AspectRatioActual, GetAspectRatioFromItem(item));
                dataHandler.InitValue(props.KeepAspectRatio, item.KeepAspectRatio);
                CanReset &= (item is GraphItemImage);
                this.IsRotated = item.IsRotated;
                this.InitListeners();
                // Pushes the values loaded above to the registered handlers and so to the
                // controls; Modified is cleared only afterwards because those control writes run
                // the change handlers, which mark the page modified.
                dataHandler.CallWithoutNotify();
                Modified = false;
                return true;
            } catch(Exception) {
                return false;
            }
        }

        public override bool SetProperty(GraphItem item) {
            try {
                // A failure here, for instance a cast of a value that cannot be read as a float or
                // bool, is swallowed so the size itself can still be applied.
                try {
                    item.AspectRatio = (float)dataHandler.Get(props.AspectRatioActual).GetValue();
                    item.KeepAspectRatio=(bool)dataHandler.Get(props.KeepAspectRatio).GetValue();
                } catch(Exception) {
                }
                // Starts from the item's current bounds so an unchanged side keeps its size.
                bool modified = dataHandler.IsModified(props.Width) || dataHandler.IsModified(props.Height);
                if(modified) {
                    int w = item.BoundingRect.Width;
                    int h = item.BoundingRect.Height;
                    if(dataHandler.IsModified(props.Width)) {
                        w = (int)dataHandler.Get(props.Width).GetValue();
                        // Only one side was edited, so the other is derived from the item's ratio:
                        // with AspectRatio 2.0 and width 300, height becomes 150; the ratio is
                        // then recomputed from the truncated integers.
                        if(!dataHandler.IsModified(props.Height) && item.KeepAspectRatio) {
                            h = (int)(w / item.AspectRatio);
                            item.AspectRatio = ((float)w) / ((float)h);
                        }
                    }
                    // When both sides were edited, both are taken as entered and no ratio is
                    // applied.
                    if(dataHandler.IsModified(props.Height)) {
                        h = (int)dataHandler.Get(props.Height).GetValue();
                        if(!dataHandler.IsModified(props.Width) && item.KeepAspectRatio) {
                            w = (int)(h * item.AspectRatio);
                            item.AspectRatio = ((float)w) / ((float)h);
                        }
                    }
                    SizeItemTo(item, w, h);
                }
                // Written again after the resize so the flag holds even if the inner block above
                // failed.
                item.KeepAspectRatio = (bool)dataHandler.Get(props.KeepAspectRatio).GetValue();
                return true;
            } catch(Exception) {
            }
            return false;
        }

        private void SizeItemTo(GraphItem item, int width, int height) {
            // Without an active view nothing is resized and the call returns quietly.
            GraphView v = AppData.ViewAct;
            if(v == null) {
                return;
            }
            // The begin and end calls must bracket the resize; the end call passes this page as
            // the source of the change.
            item.BeginPosChange(v, EPosChangeAction.changeBeginSize);
            item.ReSizeItemBottomRight(new Size(width, height));
            item.EndPosChange(v, EPosChangeAction.changeEndSize, this);
            return;
        }
        private void InitListeners() {
            // GetProperty runs once per item, so the flag keeps the handlers from being registered
            // several times.
            if(!initalizedUIUpdateHandler) {
                dataHandler.AddHandler(props.Width, this.OnUpdateWidth);
                dataHandler.AddHandler(props.Height, this.OnUpdateHeight);
                dataHandler.AddHandler(props.KeepAspectRatio, this.OnUpdateKeepAspectRatio);
                dataHandler.AddHandler(props.InsertSize, this.OnUpdateResetInsertSize);
                dataHandler.AddHandler(props.AspectRatioOrginal, this.OnUpdateResetAspectRatio);
                initalizedUIUpdateHandler = true;
            }
        }
        private float GetAspectRatioFromItem(GraphItem item) {
            Rectangle r = item.BoundingRect;
            return ((float)r.Width)/((float)r.Height);

        }
        private float GetOriginalAspectRatioFromItem(GraphItem item) {
            Size s = item.OriginalSize;
            // A zero side would make the ratio meaningless, so the current bounding ratio is used
            // instead.
            if(s.Width==0 || s.Height==0) {
                return GetAspectRatioFromItem(item);
            }
            else {
                return ((float)s.Width) / ((float)s.Height);
            }
        }
        private bool IsUpdatingUI {
            get {
                return isUpdatingUI;
            }
        }
        private void BeginUpdateChange() {
            isUpdatingUI = true;
        }
        private void EndUpdateChange() {
            isUpdatingUI = false;
        }
        private void OnAction_ButtonResetInsertSize_Click(object sender, EventArgs e) {
            // A mixed value cannot be applied to every item at once, so the button does nothing.
            if(dataHandler.Get(props.InsertSize).IsMixed()) {
                return;
            }
            Size size = (Size)dataHandler.Get(props.InsertSize).GetValue();
            // Size.Empty is treated as "no inserted size known".
            if(size != Size.Empty) {
                dataHandler.SetValue(props.Width, size.Width);
                dataHandler.SetValue(props.Height, size.Height);
                if(this.ctrl_checkBoxKeepAR.Checked) {
                    // The inserted size becomes the new kept ratio, e.g. 640 by 480 gives 1.3333.
                    dataHandler.SetValue(props.AspectRatioActual, ((float)size.Width) / ((float)size.Height));
                }
                dataHandler.CallWithoutNotify();
                SetModified();
            }
        }

        private void OnAction_TextBoxWidth_ValueChanged(object sender, EventArgs e) {
            // The value is stored and the page marked modified even during a guarded programmatic
            // update, so SetProperty sees both sides as edited.
            dataHandler.SetValue(props.Width, decimal.ToInt32(ctrl_textBoxWidth.Value));
            SetModified();
            if(IsUpdatingUI) {
                return;
            }
            bool keepAR = false;
            // A mixed keep-ratio value counts as off.
            if(!dataHandler.Get(props.KeepAspectRatio).IsMixed()) {
                keepAR = (bool)dataHandler.Get(props.KeepAspectRatio).GetValue();
            }
            if(keepAR) {
                if(dataHandler.Get(props.AspectRatioActual).IsMixed()) {
                    return;
                }
                if(dataHandler.Get(props.Width).IsMixed()) {
                    return;
                }
                float ar = (float)dataHandler.Get(props.AspectRatioActual).GetValue();
                int w = (int)dataHandler.Get(props.Width).GetValue();
                // Height follows the stored ratio and is truncated: ratio 1.5 and width 300 give
                // height 200.
                int h = (int)Math.Min((int)(w / ar), ctrl_textBoxHeight.Maximum);
                dataHandler.SetValue(props.Height, h);
                // The guard makes the height box's ValueChanged store the value and return without
                // deriving a width back.
                BeginUpdateChange();
                ctrl_textBoxHeight.Value = h;
                EndUpdateChange();

            } else {
                if(dataHandler.Get(props.Width).IsMixed()) {
                    return;
                }
                if(dataHandler.Get(props.Height).IsMixed()) {
                    return;
                }
                int w = (int)dataHandler.Get(props.Width).GetValue();
                int h = (int)dataHandler.Get(props.Height).GetValue();
                // With keep-ratio off, the ratio tracks whatever the two boxes now show, so
                // turning keep-ratio on later starts from it.
                float ar = ((float)w) / ((float)h);
                dataHandler.SetValue(props.AspectRatioActual, ar);
                dataHandler.CallWithoutNotify(props.AspectRatioActual);
            }
            SetModified();
        }

        private void OnAction_TextBoxHeight_ValueChanged(object sender, EventArgs e) {
            dataHandler.SetValue(props.Height, decimal.ToInt32(ctrl_textBoxHeight.Value));
            SetModified();
            if(IsUpdatingUI) {
                return;
            }
            bool keepAR = false;
            if(!dataHandler.Get(props.KeepAspectRatio).IsMixed()) {
                keepAR = (bool)dataHandler.Get(props.KeepAspectRatio).GetValue();
            }
            if(keepAR) {
                if(dataHandler.Get(props.AspectRatioActual).IsMixed()) {
                    return;
                }
                if(dataHandler.Get(props.Height).IsMixed()) {
                    return;
                }
                try {
                    float ar = (float)dataHandler.Get(props.AspectRatioActual).GetValue();
                    int h = (int)dataHandler.Get(props.Height).GetValue();
                    // Width follows the stored ratio: ratio 1.5 and height 200 give width 300,
                    // truncated toward zero.
                    int w = (int)Math.Min((int)(h * ar), ctrl_textBoxWidth.Maximum);
                    dataHandler.SetValue(props.Width, w);
                    BeginUpdateChange();
                    // The derived width is capped at the box maximum, so this assignment stays in
                    // range.
                    ctrl_textBoxWidth.Value = w;
                    EndUpdateChange();

                } catch {
                }
            } else {
                if(dataHandler.Get(props.Width).IsMixed()) {
                    return;
                }
                if(dataHandler.Get(props.Height).IsMixed()) {
                    return;
                }
                int w = (int)dataHandler.Get(props.Width).GetValue();
                int h = (int)dataHandler.Get(props.Height).GetValue();
                float ar = ((float)w) / ((float)h);
                dataHandler.SetValue(props.AspectRatioActual, ar);
                dataHandler.CallWithoutNotify(props.AspectRatioActual);
            }
            SetModified();
        }

        private void OnAction_ButtonResetAR_Click(object sender, EventArgs e) {
            if(dataHandler.Get(props.AspectRatioOrginal).IsMixed()) {
                return;
            }
            // Width stays as it is and height is recomputed: an original ratio of 1.3333 with
            // width 400 gives height 300.
            float ar = (float)dataHandler.Get(props.AspectRatioOrginal).GetValue();
            int w = (int)dataHandler.Get(props.Width).GetValue();
            int h = (int)Math.Min((int)(w / ar), ctrl_textBoxHeight.Maximum);
            dataHandler.SetValue(props.Width, w);
            // The actual ratio is stored before the height box changes, so the height handler, if
            // keep-ratio is on, derives the width from the restored ratio.
            dataHandler.SetValue(props.AspectRatioActual, ar);
            this.ctrl_textBoxHeight.Value = h;
            SetModified();
        }

        private void OnAction_CheckBoxKeepAR_CheckedChanged(object sender, EventArgs e) {
            dataHandler.SetValue(props.KeepAspectRatio, this.ctrl_checkBoxKeepAR.Checked);
            SetModified();
            // Checking the box takes the ratio of the sizes shown now as the one to keep;
            // unchecking leaves the stored ratio untouched.
            if(this.ctrl_checkBoxKeepAR.Checked) {
                if(dataHandler.Get(props.Width).IsMixed()) {
                    return;
                }
                if(dataHandler.Get(props.Height).IsMixed()) {
                    return;
                }
                int w = (int)dataHandler.Get(props.Width).GetValue();
                int h = (int)dataHandler.Get(props.Height).GetValue();
                float ar = ((float)w) / ((float)h);
                dataHandler.SetValue(props.AspectRatioActual, ar);
            }
        }

        private void OnUpdateWidth(MultiHandlerItem data) {
            if(data == null) {
                return;
            }
            // A mixed width is shown as a marked box instead of a number.
            if(data.IsMixed()) {
                UIHelpers.SetModified(ctrl_textBoxWidth);
            } else {
                // Assigning Value raises ValueChanged when it differs, so the width change handler
                // runs as well.
                ctrl_textBoxWidth.Value = (int)data.GetValue();
            }
        }
        private void OnUpdateHeight(MultiHandlerItem data) {
            if(data == null) {
                return;
            }
            if(data.IsMixed()) {
                UIHelpers.SetModified(ctrl_textBoxHeight);
            }else{
                ctrl_textBoxHeight.Value = (int)data.GetValue();
            }
        }
        private void OnUpdateKeepAspectRatio(MultiHandlerItem data) {
            if(data == null) {
                return;
            }
            // Rotated items cannot keep their ratio, so the box is disabled for them.
            UIHelpers.SetEnabled(ctrl_checkBoxKeepAR, !IsRotated);
            if(data.IsMixed()) {
                UIHelpers.SetModified(ctrl_checkBoxKeepAR);
            } else {
                // Assigning Checked raises CheckedChanged when it differs, which stores the flag
                // and takes a new actual ratio.
                ctrl_checkBoxKeepAR.Checked = (bool)data.GetValue();
            }
        }
        private void OnUpdateResetInsertSize(MultiHandlerItem data) {
            if(data == null) {
                return;
            }
            UIHelpers.SetEnabled(ctrl_buttonResetInsertSize, !IsRotated);
            // Shown only when a single item is edited and every loaded item is an image.
            UIHelpers.SetVisible(ctrl_buttonResetInsertSize, !SupportsMultipleItems && CanReset);
        }
        private void OnUpdateResetAspectRatio(MultiHandlerItem data) {
            if(data == null) {
                return;
            }
            UIHelpers.SetEnabled(ctrl_buttonResetAR, !IsRotated);
            UIHelpers.SetVisible(ctrl_buttonResetAR, !SupportsMultipleItems && CanReset);
        }

        #endregion
        public enum props{
			KeepAspectRatio, 
			AspectRatio, 
			Width, 
			Height, 
			InsertSize, 
			AspectRatioOrginal, 
			AspectRatioActual,
			IsRotated
		}
	}
}
