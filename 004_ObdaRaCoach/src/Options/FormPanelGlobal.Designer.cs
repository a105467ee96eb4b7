namespace ObdaRa.Coach.Options
{
  partial class FormPanelGlobal
  {

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPanelGlobal));
      this.checkBoxAutoGroup = new System.Windows.Forms.CheckBox();
      this.checkBoxConfirmExit = new System.Windows.Forms.CheckBox();
      this.label1 = new System.Windows.Forms.Label();
      this.textBoxMin = new System.Windows.Forms.TextBox();
      this.labelSaveIntervall = new System.Windows.Forms.Label();
      this.checkBoxAutoSaving = new System.Windows.Forms.CheckBox();
      this.checkBoxRTDlgMode = new System.Windows.Forms.CheckBox();
      this.SuspendLayout();
      // 
      // checkBoxAutoGroup
      // 
      resources.ApplyResources(this.checkBoxAutoGroup, "checkBoxAutoGroup");
      this.checkBoxAutoGroup.Name = "checkBoxAutoGroup";
      // 
      // checkBoxConfirmExit
      // 
      resources.ApplyResources(this.checkBoxConfirmExit, "checkBoxConfirmExit");
      this.checkBoxConfirmExit.Name = "checkBoxConfirmExit";
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // textBoxMin
      // 
      resources.ApplyResources(this.textBoxMin, "textBoxMin");
      this.textBoxMin.Name = "textBoxMin";
      // 
      // labelSaveIntervall
      // 
      resources.ApplyResources(this.labelSaveIntervall, "labelSaveIntervall");
      this.labelSaveIntervall.Name = "labelSaveIntervall";
      // 
      // checkBoxAutoSaving
      // 
      resources.ApplyResources(this.checkBoxAutoSaving, "checkBoxAutoSaving");
      this.checkBoxAutoSaving.Name = "checkBoxAutoSaving";
      // 
      // checkBoxRTDlgMode
      // 
      resources.ApplyResources(this.checkBoxRTDlgMode, "checkBoxRTDlgMode");
      this.checkBoxRTDlgMode.Name = "checkBoxRTDlgMode";
      this.checkBoxRTDlgMode.CheckedChanged += new System.EventHandler(this.checkBoxRTDlgMode_CheckedChanged);
      // 
      // FormPanelGlobal
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.checkBoxRTDlgMode);
      this.Controls.Add(this.checkBoxConfirmExit);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.textBoxMin);
      this.Controls.Add(this.labelSaveIntervall);
      this.Controls.Add(this.checkBoxAutoSaving);
      this.Controls.Add(this.checkBoxAutoGroup);
      this.Name = "FormPanelGlobal";
      this.ResumeLayout(false);

    }
    #endregion

    private System.Windows.Forms.CheckBox checkBoxAutoSaving;
    private System.Windows.Forms.Label labelSaveIntervall;
    private System.Windows.Forms.TextBox textBoxMin;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.CheckBox checkBoxConfirmExit;
    private System.Windows.Forms.CheckBox checkBoxRTDlgMode;
    private System.Windows.Forms.CheckBox checkBoxAutoGroup;

  } // class FormPanelGlobal
} // namespace ObdaRa.Coach.Options
