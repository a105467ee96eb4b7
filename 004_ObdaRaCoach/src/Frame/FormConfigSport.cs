/*
 * Lets the user pick a sport from a drop-down list and applies it through SportsManager when OK is
 * pressed. The constructor flag decides whether the extra instruction and the don't-ask-again
 * checkbox appear; when they are hidden, the form shrinks to remove their space. OnLoad fills the
 * list with the known sports plus an empty entry at the top, then preselects the active sport.
 * OnClosed stores the checkbox choice.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ObdaRa.Shared.Tools.ErrorHandling;
using ObdaRa.Coach.Sports;
using ObdaRa.Coach.Options;

namespace ObdaRa.Coach.Frame
{
	public class FormConfigSport : System.Windows.Forms.Form
	{
        private bool initConfig;
	
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.ComboBox comboBoxSport;
		private System.Windows.Forms.Label labelSport;
		private System.Windows.Forms.Label labelInstruct;
        private System.Windows.Forms.Label labelInstructModify;
        private CheckBox checkBoxDontConfig;
		private System.ComponentModel.Container components = null;

        public FormConfigSport(bool initConfig)
		{
			InitializeComponent();
            this.initConfig = initConfig;

            this.labelInstructModify.Visible = initConfig;
            this.checkBoxDontConfig.Visible = initConfig;
            if (!initConfig) {
                // This is the height from the checkbox top to the client bottom; for example, a
                // client height of 200 and a checkbox top of 150 gives 50 to cut.
                int controlHeight = this.ClientSize.Height - this.checkBoxDontConfig.Top;
                // The minimum is lowered first because WinForms will not set Height below
                // MinimumSize.
                this.MinimumSize = new Size(this.MinimumSize.Width, this.MinimumSize.Height - controlHeight);

                this.Height = this.Height - controlHeight;
            }
		}

        /// <summary>
        /// Leaves initConfig false and skips the layout adjustment.
        /// </summary>
        private FormConfigSport() {
            InitializeComponent();
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormConfigSport));
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.comboBoxSport = new System.Windows.Forms.ComboBox();
            this.labelSport = new System.Windows.Forms.Label();
            this.labelInstruct = new System.Windows.Forms.Label();
            this.labelInstructModify = new System.Windows.Forms.Label();
            this.checkBoxDontConfig = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            //
            // buttonCancel
            //
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            //
            // buttonOK
            //
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            //
            // comboBoxSport
            //
            resources.ApplyResources(this.comboBoxSport, "comboBoxSport");
            this.comboBoxSport.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSport.Name = "comboBoxSport";
            //
            // labelSport
            //
            resources.ApplyResources(this.labelSport, "labelSport");
            this.labelSport.Name = "labelSport";
            //
            // labelInstruct
            //
            resources.ApplyResources(this.labelInstruct, "labelInstruct");
            this.labelInstruct.Name = "labelInstruct";
            //
            // labelInstructModify
            //
            resources.ApplyResources(this.labelInstructModify, "labelInstructModify");
            this.labelInstructModify.Name = "labelInstructModify";
            //
            // checkBoxDontConfig
            //
            resources.ApplyResources(this.checkBoxDontConfig, "checkBoxDontConfig");
            this.checkBoxDontConfig.Name = "checkBoxDontConfig";
            //
            // FormConfigSport
            //
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.checkBoxDontConfig);
            this.Controls.Add(this.labelInstructModify);
            this.Controls.Add(this.labelInstruct);
            this.Controls.Add(this.comboBoxSport);
            this.Controls.Add(this.labelSport);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormConfigSport";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

		}
		#endregion

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad (e);

            // First fill Combobox with available sports
            comboBoxSport.Sorted = true;
            foreach (Sport sport in SportsManager.Instance.KnownSports) {            
                comboBoxSport.Items.Add(sport);
            }
            // Sorting is switched off before the insert so that the empty sport stays at index 0.
            comboBoxSport.Sorted = false;

            // Add the empty sport at the beginning
            comboBoxSport.Items.Insert(0, new Sport());
            comboBoxSport.SelectedItem = SportsManager.Instance.ActiveSport;
       }

		private void buttonOK_Click(object sender, System.EventArgs e)
		{			
			try {
				Sport sport = comboBoxSport.SelectedItem as Sport;
                if (sport == null) {
                    sport = Sport.Empty;
                }

                // The second argument is true only when the dialog was not opened as the initial
                // configuration.
                SportsManager.Instance.ConfigureForSport(sport, !initConfig);

                // Setting DialogResult closes the modal dialog, while the catch leaves it unset so
                // the dialog stays open.
                this.DialogResult = DialogResult.OK;
			}

			catch( Exception ex ) {
                ErrorHandler.ReportError(ex);
			}
		}

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed (e);

            // Runs on every close, whether OK or Cancel, and saves the setting only when the
            // checkbox was shown and ticked.
            if (this.initConfig) {
                if (this.checkBoxDontConfig.Checked) {
                    // Remember that option
                    CoachOpt.Configuration.ConfigSport = true;
                }
            }
        }
    }
}
