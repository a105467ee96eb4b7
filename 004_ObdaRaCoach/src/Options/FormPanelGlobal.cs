/*
 * An options panel that carries one setting, the rich-text dialog mode, between CoachOpt.Settings
 * and a checkbox. The constructor copies the stored value into the box, toggling the box flags the
 * panel as modified, and Save writes the box state back.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;


namespace ObdaRa.Coach.Options
{
  /// <summary>
  /// Summary description for FormPanelGlobal.
  /// </summary>
  public partial class FormPanelGlobal : COptionPanel
  {

    #region Constructor / Destructor


    public FormPanelGlobal()
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      // INIT
      try
      {
        // A failure to read the setting is ignored, so the box keeps its designer default. The
        // CheckedChanged handler is attached inside InitializeComponent, so it is detached while
        // the stored value is copied into the box.
        this.checkBoxRTDlgMode.CheckedChanged -= checkBoxRTDlgMode_CheckedChanged;
        this.checkBoxRTDlgMode.Checked = CoachOpt.Settings.RichTextDlgMode;
      }
      catch (Exception)
      {
      }
      this.checkBoxRTDlgMode.CheckedChanged += checkBoxRTDlgMode_CheckedChanged;
    } // FormPanelGlobal()


    #endregion // Constructor / Destructor


    #region Methods - Public


    public override SaveResult Save()
    {
			CoachOpt.Settings.RichTextDlgMode = this.checkBoxRTDlgMode.Checked;
			return SaveResult.SaveOptions;
    }


    #endregion // Methods - Public

    private void checkBoxRTDlgMode_CheckedChanged(object sender, System.EventArgs e)
    {
      SetModified();
    }
  } // class FormPanelGlobal
} // namespace ObdaRa.Coach.Options
