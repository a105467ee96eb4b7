/*
 * A modal dialog that sets a new access or edit password on the SymbolProtection passed in, for
 * the scope passed in. InitForm picks the hint text by scope. The OK handler checks that the first
 * entry is not empty and that both entries match, then calls SetPassword and closes with OK.
 * Cancel closes the dialog through the CancelButton wiring without changing anything.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Resources;
using ObdaRa.Shared.Tools;
using ObdaRa.Shared.Tools.ErrorHandling;

namespace ObdaRa.Coach.Symbols {
  public class FormSymChangePassword : Form {

    private Container components = null;
    private SymbolProtection protection;
    private Label labelHintScope;
    private Label labelNewPwd;
    private TextBox textBoxNewPwd;
    private Label labelRepeatNewPwd;
    private TextBox textBoxRepeatNewPwd;
    private Button buttonOK;
    private Button buttonCancel;
    private SymbolProtectionScope scope;

    #region InitClass

    /// <summary>
    /// Builds the controls only: protection and scope keep their default values and InitForm is not
    /// run.
    /// </summary>
    private FormSymChangePassword() {
      InitializeComponent();
    }

    public FormSymChangePassword(SymbolProtection protection, SymbolProtectionScope scope) {
      this.protection = protection;
      this.scope = scope;
      // InitializeComponent must run before InitForm, because InitForm writes to labelHintScope,
      // which InitializeComponent creates.
      InitializeComponent();
      InitForm();
    }

    #endregion

    #region Dispose

    protected override void Dispose(bool disposing) {
      if (disposing && components != null) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion

    #region InitializeComponent

    private void InitializeComponent() {
      ResourceManager resources = new ResourceManager(typeof(FormSymChangePassword));
      this.labelHintScope = new System.Windows.Forms.Label();
      this.labelNewPwd = new System.Windows.Forms.Label();
      this.textBoxNewPwd = new System.Windows.Forms.TextBox();
      this.labelRepeatNewPwd = new System.Windows.Forms.Label();
      this.textBoxRepeatNewPwd = new System.Windows.Forms.TextBox();
      this.buttonOK = new System.Windows.Forms.Button();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.SuspendLayout();
      //
      // labelHintScope
      //
      this.labelHintScope.AccessibleDescription = resources.GetString("labelHintScope.AccessibleDescription");
      this.labelHintScope.AccessibleName = resources.GetString("labelHintScope.AccessibleName");
      this.labelHintScope.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelHintScope.Anchor")));
      this.labelHintScope.AutoSize = ((bool)(resources.GetObject("labelHintScope.AutoSize")));
      this.labelHintScope.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelHintScope.Dock")));
      this.labelHintScope.Enabled = ((bool)(resources.GetObject("labelHintScope.Enabled")));
      this.labelHintScope.Font = ((System.Drawing.Font)(resources.GetObject("labelHintScope.Font")));
      this.labelHintScope.Image = ((System.Drawing.Image)(resources.GetObject("labelHintScope.Image")));
      this.labelHintScope.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelHintScope.ImageAlign")));
      this.labelHintScope.ImageIndex = ((int)(resources.GetObject("labelHintScope.ImageIndex")));
      this.labelHintScope.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelHintScope.ImeMode")));
      this.labelHintScope.Location = ((System.Drawing.Point)(resources.GetObject("labelHintScope.Location")));
      this.labelHintScope.Name = "labelHintScope";
      this.labelHintScope.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelHintScope.RightToLeft")));
      this.labelHintScope.Size = ((System.Drawing.Size)(resources.GetObject("labelHintScope.Size")));
      this.labelHintScope.TabIndex = ((int)(resources.GetObject("labelHintScope.TabIndex")));
      this.labelHintScope.Text = resources.GetString("labelHintScope.Text");
      this.labelHintScope.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelHintScope.TextAlign")));
      this.labelHintScope.UseMnemonic = false;
      this.labelHintScope.Visible = ((bool)(resources.GetObject("labelHintScope.Visible")));
      //
      // labelNewPwd
      //
      this.labelNewPwd.AccessibleDescription = resources.GetString("labelNewPwd.AccessibleDescription");
      this.labelNewPwd.AccessibleName = resources.GetString("labelNewPwd.AccessibleName");
      this.labelNewPwd.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelNewPwd.Anchor")));
      this.labelNewPwd.AutoSize = ((bool)(resources.GetObject("labelNewPwd.AutoSize")));
      this.labelNewPwd.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelNewPwd.Dock")));
      this.labelNewPwd.Enabled = ((bool)(resources.GetObject("labelNewPwd.Enabled")));
      this.labelNewPwd.Font = ((System.Drawing.Font)(resources.GetObject("labelNewPwd.Font")));
      this.labelNewPwd.Image = ((System.Drawing.Image)(resources.GetObject("labelNewPwd.Image")));
      this.labelNewPwd.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelNewPwd.ImageAlign")));
      this.labelNewPwd.ImageIndex = ((int)(resources.GetObject("labelNewPwd.ImageIndex")));
      this.labelNewPwd.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelNewPwd.ImeMode")));
      this.labelNewPwd.Location = ((System.Drawing.Point)(resources.GetObject("labelNewPwd.Location")));
      this.labelNewPwd.Name = "labelNewPwd";
      this.labelNewPwd.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelNewPwd.RightToLeft")));
      this.labelNewPwd.Size = ((System.Drawing.Size)(resources.GetObject("labelNewPwd.Size")));
      this.labelNewPwd.TabIndex = ((int)(resources.GetObject("labelNewPwd.TabIndex")));
      this.labelNewPwd.Text = resources.GetString("labelNewPwd.Text");
      this.labelNewPwd.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelNewPwd.TextAlign")));
      this.labelNewPwd.Visible = ((bool)(resources.GetObject("labelNewPwd.Visible")));
      //
      // textBoxNewPwd
      //
      this.textBoxNewPwd.AccessibleDescription = resources.GetString("textBoxNewPwd.AccessibleDescription");
      this.textBoxNewPwd.AccessibleName = resources.GetString("textBoxNewPwd.AccessibleName");
      this.textBoxNewPwd.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("textBoxNewPwd.Anchor")));
      this.textBoxNewPwd.AutoSize = ((bool)(resources.GetObject("textBoxNewPwd.AutoSize")));
      this.textBoxNewPwd.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("textBoxNewPwd.BackgroundImage")));
      this.textBoxNewPwd.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("textBoxNewPwd.Dock")));
      this.textBoxNewPwd.Enabled = ((bool)(resources.GetObject("textBoxNewPwd.Enabled")));
      this.textBoxNewPwd.Font = ((System.Drawing.Font)(resources.GetObject("textBoxNewPwd.Font")));
      this.textBoxNewPwd.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("textBoxNewPwd.ImeMode")));
      this.textBoxNewPwd.Location = ((System.Drawing.Point)(resources.GetObject("textBoxNewPwd.Location")));
      this.textBoxNewPwd.MaxLength = ((int)(resources.GetObject("textBoxNewPwd.MaxLength")));
      this.textBoxNewPwd.Multiline = ((bool)(resources.GetObject("textBoxNewPwd.Multiline")));
      this.textBoxNewPwd.Name = "textBoxNewPwd";
      this.textBoxNewPwd.PasswordChar = ((char)(resources.GetObject("textBoxNewPwd.PasswordChar")));
      this.textBoxNewPwd.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("textBoxNewPwd.RightToLeft")));
      this.textBoxNewPwd.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("textBoxNewPwd.ScrollBars")));
      this.textBoxNewPwd.Size = ((System.Drawing.Size)(resources.GetObject("textBoxNewPwd.Size")));
      this.textBoxNewPwd.TabIndex = ((int)(resources.GetObject("textBoxNewPwd.TabIndex")));
      this.textBoxNewPwd.Text = resources.GetString("textBoxNewPwd.Text");
      this.textBoxNewPwd.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("textBoxNewPwd.TextAlign")));
      this.textBoxNewPwd.Visible = ((bool)(resources.GetObject("textBoxNewPwd.Visible")));
      this.textBoxNewPwd.WordWrap = ((bool)(resources.GetObject("textBoxNewPwd.WordWrap")));
      //
      // labelRepeatNewPwd
      //
      this.labelRepeatNewPwd.AccessibleDescription = resources.GetString("labelRepeatNewPwd.AccessibleDescription");
      this.labelRepeatNewPwd.AccessibleName = resources.GetString("labelRepeatNewPwd.AccessibleName");
      this.labelRepeatNewPwd.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelRepeatNewPwd.Anchor")));
      this.labelRepeatNewPwd.AutoSize = ((bool)(resources.GetObject("labelRepeatNewPwd.AutoSize")));
      this.labelRepeatNewPwd.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelRepeatNewPwd.Dock")));
      this.labelRepeatNewPwd.Enabled = ((bool)(resources.GetObject("labelRepeatNewPwd.Enabled")));
      this.labelRepeatNewPwd.Font = ((System.Drawing.Font)(resources.GetObject("labelRepeatNewPwd.Font")));
      this.labelRepeatNewPwd.Image = ((System.Drawing.Image)(resources.GetObject("labelRepeatNewPwd.Image")));
      this.labelRepeatNewPwd.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelRepeatNewPwd.ImageAlign")));
      this.labelRepeatNewPwd.ImageIndex = ((int)(resources.GetObject("labelRepeatNewPwd.ImageIndex")));
      this.labelRepeatNewPwd.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelRepeatNewPwd.ImeMode")));
      this.labelRepeatNewPwd.Location = ((System.Drawing.Point)(resources.GetObject("labelRepeatNewPwd.Location")));
      this.labelRepeatNewPwd.Name = "labelRepeatNewPwd";
      this.labelRepeatNewPwd.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelRepeatNewPwd.RightToLeft")));
      this.labelRepeatNewPwd.Size = ((System.Drawing.Size)(resources.GetObject("labelRepeatNewPwd.Size")));
      this.labelRepeatNewPwd.TabIndex = ((int)(resources.GetObject("labelRepeatNewPwd.TabIndex")));
      this.labelRepeatNewPwd.Text = resources.GetString("labelRepeatNewPwd.Text");
      this.labelRepeatNewPwd.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelRepeatNewPwd.TextAlign")));
      this.labelRepeatNewPwd.Visible = ((bool)(resources.GetObject("labelRepeatNewPwd.Visible")));
      //
      // textBoxRepeatNewPwd
      //
      this.textBoxRepeatNewPwd.AccessibleDescription = resources.GetString("textBoxRepeatNewPwd.AccessibleDescription");
      this.textBoxRepeatNewPwd.AccessibleName = resources.GetString("textBoxRepeatNewPwd.AccessibleName");
      this.textBoxRepeatNewPwd.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("textBoxRepeatNewPwd.Anchor")));
      this.textBoxRepeatNewPwd.AutoSize = ((bool)(resources.GetObject("textBoxRepeatNewPwd.AutoSize")));
      this.textBoxRepeatNewPwd.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("textBoxRepeatNewPwd.BackgroundImage")));
      this.textBoxRepeatNewPwd.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("textBoxRepeatNewPwd.Dock")));
      this.textBoxRepeatNewPwd.Enabled = ((bool)(resources.GetObject("textBoxRepeatNewPwd.Enabled")));
      this.textBoxRepeatNewPwd.Font = ((System.Drawing.Font)(resources.GetObject("textBoxRepeatNewPwd.Font")));
      this.textBoxRepeatNewPwd.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("textBoxRepeatNewPwd.ImeMode")));
      this.textBoxRepeatNewPwd.Location = ((System.Drawing.Point)(resources.GetObject("textBoxRepeatNewPwd.Location")));
      this.textBoxRepeatNewPwd.MaxLength = ((int)(resources.GetObject("textBoxRepeatNewPwd.MaxLength")));
      this.textBoxRepeatNewPwd.Multiline = ((bool)(resources.GetObject("textBoxRepeatNewPwd.Multiline")));
      this.textBoxRepeatNewPwd.Name = "textBoxRepeatNewPwd";
      this.textBoxRepeatNewPwd.PasswordChar = ((char)(resources.GetObject("textBoxRepeatNewPwd.PasswordChar")));
      this.textBoxRepeatNewPwd.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("textBoxRepeatNewPwd.RightToLeft")));
      this.textBoxRepeatNewPwd.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("textBoxRepeatNewPwd.ScrollBars")));
      this.textBoxRepeatNewPwd.Size = ((System.Drawing.Size)(resources.GetObject("textBoxRepeatNewPwd.Size")));
      this.textBoxRepeatNewPwd.TabIndex = ((int)(resources.GetObject("textBoxRepeatNewPwd.TabIndex")));
      this.textBoxRepeatNewPwd.Text = resources.GetString("textBoxRepeatNewPwd.Text");
      this.textBoxRepeatNewPwd.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("textBoxRepeatNewPwd.TextAlign")));
      this.textBoxRepeatNewPwd.Visible = ((bool)(resources.GetObject("textBoxRepeatNewPwd.Visible")));
      this.textBoxRepeatNewPwd.WordWrap = ((bool)(resources.GetObject("textBoxRepeatNewPwd.WordWrap")));
      //
      // buttonOK
      //
      this.buttonOK.AccessibleDescription = resources.GetString("buttonOK.AccessibleDescription");
      this.buttonOK.AccessibleName = resources.GetString("buttonOK.AccessibleName");
      this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonOK.Anchor")));
      this.buttonOK.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonOK.BackgroundImage")));
      this.buttonOK.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonOK.Dock")));
      this.buttonOK.Enabled = ((bool)(resources.GetObject("buttonOK.Enabled")));
      this.buttonOK.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonOK.FlatStyle")));
      this.buttonOK.Font = ((System.Drawing.Font)(resources.GetObject("buttonOK.Font")));
      this.buttonOK.Image = ((System.Drawing.Image)(resources.GetObject("buttonOK.Image")));
      this.buttonOK.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonOK.ImageAlign")));
      this.buttonOK.ImageIndex = ((int)(resources.GetObject("buttonOK.ImageIndex")));
      this.buttonOK.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonOK.ImeMode")));
      this.buttonOK.Location = ((System.Drawing.Point)(resources.GetObject("buttonOK.Location")));
      this.buttonOK.Name = "buttonOK";
      this.buttonOK.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonOK.RightToLeft")));
      this.buttonOK.Size = ((System.Drawing.Size)(resources.GetObject("buttonOK.Size")));
      this.buttonOK.TabIndex = ((int)(resources.GetObject("buttonOK.TabIndex")));
      this.buttonOK.Text = resources.GetString("buttonOK.Text");
      this.buttonOK.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonOK.TextAlign")));
      this.buttonOK.Visible = ((bool)(resources.GetObject("buttonOK.Visible")));
      this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
      //
      // buttonCancel
      //
      this.buttonCancel.AccessibleDescription = resources.GetString("buttonCancel.AccessibleDescription");
      this.buttonCancel.AccessibleName = resources.GetString("buttonCancel.AccessibleName");
      this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonCancel.Anchor")));
      this.buttonCancel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonCancel.BackgroundImage")));
      this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonCancel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonCancel.Dock")));
      this.buttonCancel.Enabled = ((bool)(resources.GetObject("buttonCancel.Enabled")));
      this.buttonCancel.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonCancel.FlatStyle")));
      this.buttonCancel.Font = ((System.Drawing.Font)(resources.GetObject("buttonCancel.Font")));
      this.buttonCancel.Image = ((System.Drawing.Image)(resources.GetObject("buttonCancel.Image")));
      this.buttonCancel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonCancel.ImageAlign")));
      this.buttonCancel.ImageIndex = ((int)(resources.GetObject("buttonCancel.ImageIndex")));
      this.buttonCancel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonCancel.ImeMode")));
      this.buttonCancel.Location = ((System.Drawing.Point)(resources.GetObject("buttonCancel.Location")));
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonCancel.RightToLeft")));
      this.buttonCancel.Size = ((System.Drawing.Size)(resources.GetObject("buttonCancel.Size")));
      this.buttonCancel.TabIndex = ((int)(resources.GetObject("buttonCancel.TabIndex")));
      this.buttonCancel.Text = resources.GetString("buttonCancel.Text");
      this.buttonCancel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonCancel.TextAlign")));
      this.buttonCancel.Visible = ((bool)(resources.GetObject("buttonCancel.Visible")));
      //
      // FormSymChangePassword
      //
      this.AcceptButton = this.buttonOK;
      this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
      this.AccessibleName = resources.GetString("$this.AccessibleName");
      this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
      this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
      this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
      this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
      this.CancelButton = this.buttonCancel;
      this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
      this.Controls.Add(this.buttonCancel);
      this.Controls.Add(this.buttonOK);
      this.Controls.Add(this.labelHintScope);
      this.Controls.Add(this.labelNewPwd);
      this.Controls.Add(this.textBoxNewPwd);
      this.Controls.Add(this.labelRepeatNewPwd);
      this.Controls.Add(this.textBoxRepeatNewPwd);
      this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
      this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
      this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
      this.MaximizeBox = false;
      this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
      this.MinimizeBox = false;
      this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
      this.Name = "FormSymChangePassword";
      this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
      this.ShowInTaskbar = false;
      this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
      this.Text = resources.GetString("$this.Text");
      this.ResumeLayout(false);
    }

    #endregion

    #region InitForm

    private void InitForm() {
      // Replaces the hint text loaded from resources; any scope other than Edit gets the access
      // hint.
      this.labelHintScope.Text = ResMgr.GetString(
        this.scope == SymbolProtectionScope.Edit ? "UI_SymPwd_ChangePwdHintScopeEdit" : "UI_SymPwd_ChangePwdHintScopeAccess");
    }

    #endregion

    #region EventHandler

    private void buttonOK_Click(object sender, EventArgs e) {
      try {
        // An empty first entry shows a message and leaves the dialog open, since DialogResult is
        // not set.
        if (this.textBoxNewPwd.TextLength == 0) {
          this.textBoxNewPwd.Focus();
          MsgBox.ShowRes("Messages_SymPwd_EnterPwd");
          return;
        }
        // String != compares ordinally and case-sensitively. On a mismatch the first entry is
        // selected so it can be retyped.
        if (this.textBoxNewPwd.Text != this.textBoxRepeatNewPwd.Text) {
          this.textBoxNewPwd.Focus();
          this.textBoxNewPwd.SelectAll();
          MsgBox.ShowRes("Messages_SymPwd_MismatchRepeatedPwd");
          return;
        }
        this.protection.SetPassword(this.scope, this.textBoxNewPwd.Text);
        // Reached only if SetPassword returned without throwing; setting DialogResult closes the
        // modal dialog.
        this.DialogResult = DialogResult.OK;
      }
      catch (Exception exc) {
        // Any exception, such as one from SetPassword, is reported and the dialog stays open.
        ErrorHandler.ReportError(exc);
      }
    }

    #endregion

  }
}
