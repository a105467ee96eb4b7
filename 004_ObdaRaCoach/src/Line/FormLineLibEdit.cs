/*
 * Dialog for the name and the sport of a line library. A library is known by its sport and name,
 * so the name must not be empty and must differ from the names of the other libraries of the
 * chosen sport; the OK button is enabled only then. A new library gets a proposed free name. On OK
 * the values are written into the library passed in, which LineLib returns; ModifiedName and
 * ModifiedSport tell the caller what changed.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using ObdaRa.Coach.Doc;
using ObdaRa.Coach.Sports;

namespace ObdaRa.Coach.Line
{
	/// <summary>
	/// Dialog for editing the name and sport of a line library.
	/// </summary>
	public class FormLineLibEdit : System.Windows.Forms.Form
	{
		private LineLib lineLib;
		/// <summary>
		/// The other libraries (LineLib objects); the edited one is not among them.
		/// </summary>
		private IEnumerable usedLineLibs;
		private string oldName;
		private Sport oldSport;
		private bool modifiedName;
		private bool modifiedSport;

		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.TextBox textBoxName;
		private System.Windows.Forms.Label labelSport;
		private System.Windows.Forms.ComboBox comboBoxSport;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.ErrorProvider errorProvider;
		private System.ComponentModel.IContainer components = null;

		public FormLineLibEdit(LineLib lineLib, IEnumerable usedLineLibs, bool isNew)
		{
			InitializeComponent();

			this.lineLib = lineLib;
			this.usedLineLibs = usedLineLibs;
			this.oldName = lineLib.Name;
			this.oldSport = lineLib.Sport;
			this.Text = isNew ? "New Line Library" : "Edit Line Library";

			// The empty sport stays at index 0 because sorting is switched off before it is
			// inserted.
			comboBoxSport.Sorted = true;
			foreach (Sport sport in SportsManager.Instance.KnownSports)
			{
				comboBoxSport.Items.Add(sport);
			}
			comboBoxSport.Sorted = false;
			comboBoxSport.Items.Insert(0, new Sport());
			comboBoxSport.SelectedItem = lineLib.Sport;
			if (comboBoxSport.SelectedIndex < 0)
			{
				// a sport code the program does not know
				comboBoxSport.Items.Add(lineLib.Sport);
				comboBoxSport.SelectedItem = lineLib.Sport;
			}

			string name = lineLib.Name;
			if (isNew && name.Length == 0)
			{
				name = "New line library";
				NameMgr.CheckDupName(ref name, false, GetUsedNames(lineLib.Sport), true);
			}
			textBoxName.Text = name;

			this.comboBoxSport.SelectedIndexChanged += new System.EventHandler(this.comboBoxSport_SelectedIndexChanged);
			this.textBoxName.TextChanged += new System.EventHandler(this.textBoxName_TextChanged);
			this.buttonOK.Enabled = ValidateName();
		}

		/// <summary>
		/// Clean up any resources being used.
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.labelName = new System.Windows.Forms.Label();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.labelSport = new System.Windows.Forms.Label();
			this.comboBoxSport = new System.Windows.Forms.ComboBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// labelName
			// 
			this.labelName.AutoSize = true;
			this.labelName.Location = new System.Drawing.Point(12, 15);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(38, 13);
			this.labelName.TabIndex = 0;
			this.labelName.Text = "&Name:";
			// 
			// textBoxName
			// 
			this.textBoxName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxName.Location = new System.Drawing.Point(80, 12);
			this.textBoxName.MaxLength = 100;
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Size = new System.Drawing.Size(250, 20);
			this.textBoxName.TabIndex = 1;
			// 
			// labelSport
			// 
			this.labelSport.AutoSize = true;
			this.labelSport.Location = new System.Drawing.Point(12, 45);
			this.labelSport.Name = "labelSport";
			this.labelSport.Size = new System.Drawing.Size(35, 13);
			this.labelSport.TabIndex = 2;
			this.labelSport.Text = "&Sport:";
			// 
			// comboBoxSport
			// 
			this.comboBoxSport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.comboBoxSport.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSport.Location = new System.Drawing.Point(80, 42);
			this.comboBoxSport.MaxDropDownItems = 20;
			this.comboBoxSport.Name = "comboBoxSport";
			this.comboBoxSport.Size = new System.Drawing.Size(250, 21);
			this.comboBoxSport.TabIndex = 3;
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.Location = new System.Drawing.Point(174, 80);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 4;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(255, 80);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 5;
			this.buttonCancel.Text = "Cancel";
			// 
			// errorProvider
			// 
			this.errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this.errorProvider.ContainerControl = this;
			// 
			// FormLineLibEdit
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(354, 115);
			this.Controls.Add(this.labelName);
			this.Controls.Add(this.textBoxName);
			this.Controls.Add(this.labelSport);
			this.Controls.Add(this.comboBoxSport);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormLineLibEdit";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Line Library";
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Properties
		public LineLib LineLib
		{
			get { return lineLib; }
		}

		public bool ModifiedName
		{
			get { return modifiedName; }
		}

		public bool ModifiedSport
		{
			get { return modifiedSport; }
		}

		private Sport SelectedSport
		{
			get
			{
				Sport sport = comboBoxSport.SelectedItem as Sport;
				return (sport != null) ? sport : Sport.Empty;
			}
		}
		#endregion

		#region Validation
		/// <summary>
		/// Names of the other libraries of the given sport.
		/// </summary>
		private ArrayList GetUsedNames(Sport sport)
		{
			ArrayList names = new ArrayList();
			foreach (object item in usedLineLibs)
			{
				LineLib lib = item as LineLib;
				if (lib != null && lib.Sport.Equals(sport))
				{
					names.Add(lib.Name);
				}
			}
			return names;
		}

		private bool ValidateName()
		{
			string name = textBoxName.Text.Trim();
			string error = string.Empty;
			if (name.Length == 0)
			{
				error = "Please enter a name for the line library.";
			}
			else if (GetUsedNames(SelectedSport).Contains(name))
			{
				error = "A line library of this name already exists for this sport.";
			}
			if (errorProvider.GetError(textBoxName) != error)
			{
				errorProvider.SetError(textBoxName, error);
			}
			return error.Length == 0;
		}

		private void textBoxName_TextChanged(object sender, System.EventArgs e)
		{
			buttonOK.Enabled = ValidateName();
		}

		private void comboBoxSport_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			buttonOK.Enabled = ValidateName();
		}
		#endregion

		#region Buttons
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			if (!ValidateName())
			{
				return;
			}
			string name = textBoxName.Text.Trim();
			Sport sport = SelectedSport;
			modifiedName = (name != oldName);
			modifiedSport = !sport.Equals(oldSport);
			lineLib.Name = name;
			lineLib.Sport = sport;
			this.DialogResult = DialogResult.OK;
		}
		#endregion
	}
}
