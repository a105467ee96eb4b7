/*
 * Lets the user pick the language of the user interface from the languages the program is
 * installed with (LanguageSelector: the neutral language of the program and every satellite
 * resource folder beside it). The language stored in the options, or else the current UI
 * language, or else the neutral language is preselected. After OK, ChosenLanguage holds the
 * picked culture; it is null when nothing was picked.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

using ObdaRa.Coach.Options;

namespace ObdaRa.Coach.Frame
{
	public class FormLanguage : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelLanguage;
		private System.Windows.Forms.ListBox listBoxLanguage;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// List entry that shows a culture by its own name, e.g. "Deutsch (German)".
		/// </summary>
		private class LanguageItem
		{
			public readonly CultureInfo Culture;

			public LanguageItem(CultureInfo culture)
			{
				this.Culture = culture;
			}

			public override string ToString()
			{
				if (this.Culture.NativeName == this.Culture.EnglishName)
					return this.Culture.NativeName;
				return String.Format("{0} ({1})", this.Culture.NativeName, this.Culture.EnglishName);
			}
		}

		public FormLanguage()
		{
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
			this.labelLanguage = new System.Windows.Forms.Label();
			this.listBoxLanguage = new System.Windows.Forms.ListBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// labelLanguage
			//
			this.labelLanguage.AutoSize = true;
			this.labelLanguage.Location = new System.Drawing.Point(12, 12);
			this.labelLanguage.Name = "labelLanguage";
			this.labelLanguage.Size = new System.Drawing.Size(180, 13);
			this.labelLanguage.TabIndex = 0;
			this.labelLanguage.Text = "&Language of the user interface:";
			//
			// listBoxLanguage
			//
			this.listBoxLanguage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.listBoxLanguage.IntegralHeight = false;
			this.listBoxLanguage.Location = new System.Drawing.Point(12, 32);
			this.listBoxLanguage.Name = "listBoxLanguage";
			this.listBoxLanguage.Size = new System.Drawing.Size(268, 150);
			this.listBoxLanguage.TabIndex = 1;
			this.listBoxLanguage.SelectedIndexChanged += new System.EventHandler(this.listBoxLanguage_SelectedIndexChanged);
			this.listBoxLanguage.DoubleClick += new System.EventHandler(this.listBoxLanguage_DoubleClick);
			//
			// buttonOK
			//
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(124, 194);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 2;
			this.buttonOK.Text = "OK";
			//
			// buttonCancel
			//
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(205, 194);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "Cancel";
			//
			// FormLanguage
			//
			this.AcceptButton = this.buttonOK;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(292, 229);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.listBoxLanguage);
			this.Controls.Add(this.labelLanguage);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(240, 200);
			this.Name = "FormLanguage";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Language";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			string current = CoachOpt.Settings.Language;
			if (String.IsNullOrEmpty(current))
				current = CultureInfo.CurrentUICulture.Name;

			LanguageSelector selector = new LanguageSelector();
			foreach (CultureInfo culture in selector.FindLanguages())
			{
				int index = this.listBoxLanguage.Items.Add(new LanguageItem(culture));
				// An exact match wins; otherwise the neutral language of the current one is taken,
				// so "de-CH" selects "de".
				if (culture.Name == current
					|| (this.listBoxLanguage.SelectedIndex < 0 && current.StartsWith(culture.Name + "-")))
					this.listBoxLanguage.SelectedIndex = index;
			}
			// Without a match the program shows its neutral language, which is listed first.
			if (this.listBoxLanguage.SelectedIndex < 0 && this.listBoxLanguage.Items.Count > 0)
				this.listBoxLanguage.SelectedIndex = 0;
			UpdateButtons();
		}

		public CultureInfo ChosenLanguage
		{
			get
			{
				LanguageItem item = this.listBoxLanguage.SelectedItem as LanguageItem;
				return (item != null) ? item.Culture : null;
			}
		}

		private void UpdateButtons()
		{
			this.buttonOK.Enabled = this.listBoxLanguage.SelectedIndex >= 0;
		}

		private void listBoxLanguage_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateButtons();
		}

		private void listBoxLanguage_DoubleClick(object sender, EventArgs e)
		{
			if (this.listBoxLanguage.SelectedIndex >= 0)
			{
				this.DialogResult = DialogResult.OK;
				Close();
			}
		}
	}
}
