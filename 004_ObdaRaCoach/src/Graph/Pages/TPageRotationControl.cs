/*
 * Property page that shows the rotation angle of the selected drawing item and writes a changed
 * angle back. GetProperty loads the item's angle into the shared dataHandler, registers the angle
 * listener once and pushes the value to the angle chooser. Editing the chooser stores the new
 * value in dataHandler and marks the page modified. SetProperty later rotates the item only when
 * the angle was changed, and the children checkbox or multi-item mode decides whether children
 * rotate too.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using ObdaRa.Coach.Utils;

namespace ObdaRa.Coach.Graph.Pages
{
  /// <summary>
  /// Text Page to show/edit the rotation properties
  /// </summary>
  public class TPageRotationControl : TPageControl
  {
    private ObdaRa.Coach.Controls.AngleChooserControl ctrl_AngleChooser;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.CheckBox ctrl_checkBoxRotateChildren;
    private System.ComponentModel.Container components;
    /// <summary>
    /// Keys under which dataHandler stores this page's values; only Angle is read or written here.
    /// </summary>
    protected enum props { Angle, RotateSymbols };
    
    public TPageRotationControl()
    {
      InitializeComponent();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TPageRotationControl));
      this.ctrl_AngleChooser = new ObdaRa.Coach.Controls.AngleChooserControl();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.ctrl_checkBoxRotateChildren = new System.Windows.Forms.CheckBox();
      this.groupBox1.SuspendLayout();
      this.SuspendLayout();
      // 
      // ctrl_AngleChooser
      // 
      this.ctrl_AngleChooser.AccessibleDescription = resources.GetString("ctrl_AngleChooser.AccessibleDescription");
      this.ctrl_AngleChooser.AccessibleName = resources.GetString("ctrl_AngleChooser.AccessibleName");
      this.ctrl_AngleChooser.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ctrl_AngleChooser.Anchor")));
      this.ctrl_AngleChooser.Angle = 0;
      this.ctrl_AngleChooser.AutoScroll = ((bool)(resources.GetObject("ctrl_AngleChooser.AutoScroll")));
      this.ctrl_AngleChooser.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("ctrl_AngleChooser.AutoScrollMargin")));
      this.ctrl_AngleChooser.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("ctrl_AngleChooser.AutoScrollMinSize")));
      this.ctrl_AngleChooser.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ctrl_AngleChooser.BackgroundImage")));
      this.ctrl_AngleChooser.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ctrl_AngleChooser.Dock")));
      this.ctrl_AngleChooser.Enabled = ((bool)(resources.GetObject("ctrl_AngleChooser.Enabled")));
      this.ctrl_AngleChooser.Font = ((System.Drawing.Font)(resources.GetObject("ctrl_AngleChooser.Font")));
      this.ctrl_AngleChooser.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ctrl_AngleChooser.ImeMode")));
      this.ctrl_AngleChooser.Location = ((System.Drawing.Point)(resources.GetObject("ctrl_AngleChooser.Location")));
      this.ctrl_AngleChooser.Name = "ctrl_AngleChooser";
      this.ctrl_AngleChooser.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ctrl_AngleChooser.RightToLeft")));
      this.ctrl_AngleChooser.Size = ((System.Drawing.Size)(resources.GetObject("ctrl_AngleChooser.Size")));
      this.ctrl_AngleChooser.TabIndex = ((int)(resources.GetObject("ctrl_AngleChooser.TabIndex")));
      this.ctrl_AngleChooser.Visible = ((bool)(resources.GetObject("ctrl_AngleChooser.Visible")));
      this.ctrl_AngleChooser.AngleChanged += new System.EventHandler(this.OnActionAngleChooser_AngleChanged);
      // 
      // groupBox1
      // 
      this.groupBox1.AccessibleDescription = resources.GetString("groupBox1.AccessibleDescription");
      this.groupBox1.AccessibleName = resources.GetString("groupBox1.AccessibleName");
      this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("groupBox1.Anchor")));
      this.groupBox1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("groupBox1.BackgroundImage")));
      this.groupBox1.Controls.Add(this.ctrl_checkBoxRotateChildren);
      this.groupBox1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("groupBox1.Dock")));
      this.groupBox1.Enabled = ((bool)(resources.GetObject("groupBox1.Enabled")));
      this.groupBox1.Font = ((System.Drawing.Font)(resources.GetObject("groupBox1.Font")));
      this.groupBox1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("groupBox1.ImeMode")));
      this.groupBox1.Location = ((System.Drawing.Point)(resources.GetObject("groupBox1.Location")));
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("groupBox1.RightToLeft")));
      this.groupBox1.Size = ((System.Drawing.Size)(resources.GetObject("groupBox1.Size")));
      this.groupBox1.TabIndex = ((int)(resources.GetObject("groupBox1.TabIndex")));
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = resources.GetString("groupBox1.Text");
      this.groupBox1.Visible = ((bool)(resources.GetObject("groupBox1.Visible")));
      // 
      // ctrl_checkBoxRotateChildren
      // 
      this.ctrl_checkBoxRotateChildren.AccessibleDescription = resources.GetString("ctrl_checkBoxRotateChildren.AccessibleDescription");
      this.ctrl_checkBoxRotateChildren.AccessibleName = resources.GetString("ctrl_checkBoxRotateChildren.AccessibleName");
      this.ctrl_checkBoxRotateChildren.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ctrl_checkBoxRotateChildren.Anchor")));
      this.ctrl_checkBoxRotateChildren.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("ctrl_checkBoxRotateChildren.Appearance")));
      this.ctrl_checkBoxRotateChildren.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ctrl_checkBoxRotateChildren.BackgroundImage")));
      this.ctrl_checkBoxRotateChildren.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ctrl_checkBoxRotateChildren.CheckAlign")));
      this.ctrl_checkBoxRotateChildren.Checked = true;
      this.ctrl_checkBoxRotateChildren.CheckState = System.Windows.Forms.CheckState.Checked;
      this.ctrl_checkBoxRotateChildren.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ctrl_checkBoxRotateChildren.Dock")));
      this.ctrl_checkBoxRotateChildren.Enabled = ((bool)(resources.GetObject("ctrl_checkBoxRotateChildren.Enabled")));
      this.ctrl_checkBoxRotateChildren.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("ctrl_checkBoxRotateChildren.FlatStyle")));
      this.ctrl_checkBoxRotateChildren.Font = ((System.Drawing.Font)(resources.GetObject("ctrl_checkBoxRotateChildren.Font")));
      this.ctrl_checkBoxRotateChildren.Image = ((System.Drawing.Image)(resources.GetObject("ctrl_checkBoxRotateChildren.Image")));
      this.ctrl_checkBoxRotateChildren.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ctrl_checkBoxRotateChildren.ImageAlign")));
      this.ctrl_checkBoxRotateChildren.ImageIndex = ((int)(resources.GetObject("ctrl_checkBoxRotateChildren.ImageIndex")));
      this.ctrl_checkBoxRotateChildren.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ctrl_checkBoxRotateChildren.ImeMode")));
      this.ctrl_checkBoxRotateChildren.Location = ((System.Drawing.Point)(resources.GetObject("ctrl_checkBoxRotateChildren.Location")));
      this.ctrl_checkBoxRotateChildren.Name = "ctrl_checkBoxRotateChildren";
      this.ctrl_checkBoxRotateChildren.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ctrl_checkBoxRotateChildren.RightToLeft")));
      this.ctrl_checkBoxRotateChildren.Size = ((System.Drawing.Size)(resources.GetObject("ctrl_checkBoxRotateChildren.Size")));
      this.ctrl_checkBoxRotateChildren.TabIndex = ((int)(resources.GetObject("ctrl_checkBoxRotateChildren.TabIndex")));
      this.ctrl_checkBoxRotateChildren.Text = resources.GetString("ctrl_checkBoxRotateChildren.Text");
      this.ctrl_checkBoxRotateChildren.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ctrl_checkBoxRotateChildren.TextAlign")));
      this.ctrl_checkBoxRotateChildren.Visible = ((bool)(resources.GetObject("ctrl_checkBoxRotateChildren.Visible")));
      // 
      // TPageRotationControl
      // 
      this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
      this.AccessibleName = resources.GetString("$this.AccessibleName");
      this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
      this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
      this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
      this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this.ctrl_AngleChooser);
      this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
      this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
      this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
      this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
      this.Name = "TPageRotationControl";
      this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
      this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
      this.groupBox1.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion

    public override bool SetProperty(GraphItem item)
    {
      if(dataHandler.IsModified(props.Angle))
      {
        int angle = (int) dataHandler.Get(props.Angle).GetValue();
        // In multi-item mode children are always rotated; otherwise the checkbox decides, so with
        // one item and the box unchecked only the item itself turns.
        bool recursive = SupportsMultipleItems || ctrl_checkBoxRotateChildren.Checked;
        item.Rotate(angle, recursive, true);
      }
      return true;
    }

    #region MultiItem UI
    private void InitListeners()
    {
      // initalizedUIUpdateHandler keeps OnUpdateAngle from being added again each time GetProperty
      // runs.
      if (!initalizedUIUpdateHandler)
      {        
        dataHandler.AddHandler(props.Angle, OnUpdateAngle);
        initalizedUIUpdateHandler = true;
      }
    }

    public override bool GetProperty(GraphItem item)
    {
      Enabled = item.CanRotate;

      dataHandler.InitValue(props.Angle, item.RotationAngle);

      InitListeners();
      dataHandler.CallWithoutNotify();
      Modified = false;

      bool isGroup = item.IsGroup && item.HasChilds;
      UIHelpers.SetEnabled(ctrl_checkBoxRotateChildren, isGroup);

      return item.CanRotate;
    }

    private void OnActionAngleChooser_AngleChanged(object sender, EventArgs e)
    {
      dataHandler.SetValue(props.Angle, ctrl_AngleChooser.Angle);
      dataHandler.CallWithoutNotify();
      SetModified();
    }

    private void OnUpdateAngle(KontextMenu.PageControls.MultiHandlerItem data)
    {
      if (data == null) return;
      if (data.IsMixed())
      {
        UIHelpers.SetModified(ctrl_AngleChooser);
      }
      else
      {
        ctrl_AngleChooser.Angle = (int)data.GetValue();
      }
    }

    #endregion

  }

}
