/*
 * A modal dialog for the name and the button sizes of a symbol library: the size of its toolbar
 * buttons and of its buttons in the symbol palette. The name must not be empty and must differ
 * from the other library names of the collection; the OK button is enabled only then. A new
 * library gets a proposed free name. On OK, SymLib gives the result: a new active library, or for
 * an edited library a copy of its settings with the new values (its symbols stay with the tree
 * nodes), so Cancel leaves the library untouched.
 */
using System.Collections;
using System.Windows.Forms;

using ObdaRa.Coach.Doc;

namespace ObdaRa.Coach.Symbols
{
	/// <summary>
	/// Form to edit the name and button sizes of a symbol library.
	/// </summary>
	public class FormSymLibEdit : System.Windows.Forms.Form
	{
		/// <summary>
		/// The library edited, or null for a new one; buttonOK_Click sets the result.
		/// </summary>
		private SymbolLib symLib;
		private SymbolLib resultSymLib;
		private IEnumerable usedNames;

		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.TextBox textBoxName;
		private System.Windows.Forms.Label labelButtonSize;
		private System.Windows.Forms.NumericUpDown numericUpDownButtonSize;
		private System.Windows.Forms.Label labelSymPalSize;
		private System.Windows.Forms.NumericUpDown numericUpDownSymPalSize;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.ErrorProvider errorProvider;
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// New library; usedNames are the names of the collection's libraries.
		/// </summary>
		public FormSymLibEdit(IEnumerable usedNames)
			: this(null, usedNames)
		{
		}

		/// <summary>
		/// Edits symLib; usedNames are the names of the collection's other libraries.
		/// </summary>
		public FormSymLibEdit(SymbolLib symLib, IEnumerable usedNames)
		{
			InitializeComponent();

			this.symLib = symLib;
			this.usedNames = usedNames;

			// The defaults of a new library are its initial sizes.
			SymbolLib values = (symLib != null) ? symLib : new SymbolLib();
			string name = values.Name;
			if (symLib == null)
			{
				this.Text = "New Symbol Library";
				name = "New symbol library";
				NameMgr.CheckDupName(ref name, false, usedNames, true);
			}
			this.textBoxName.Text = name;
			this.numericUpDownButtonSize.Value = values.ButtonWidth;
			this.numericUpDownSymPalSize.Value = values.ButtonWidthSymPal;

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
			this.labelButtonSize = new System.Windows.Forms.Label();
			this.numericUpDownButtonSize = new System.Windows.Forms.NumericUpDown();
			this.labelSymPalSize = new System.Windows.Forms.Label();
			this.numericUpDownSymPalSize = new System.Windows.Forms.NumericUpDown();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownButtonSize)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownSymPalSize)).BeginInit();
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
			this.textBoxName.Location = new System.Drawing.Point(150, 12);
			this.textBoxName.MaxLength = 100;
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Size = new System.Drawing.Size(200, 20);
			this.textBoxName.TabIndex = 1;
			// 
			// labelButtonSize
			// 
			this.labelButtonSize.AutoSize = true;
			this.labelButtonSize.Location = new System.Drawing.Point(12, 45);
			this.labelButtonSize.Name = "labelButtonSize";
			this.labelButtonSize.Size = new System.Drawing.Size(109, 13);
			this.labelButtonSize.TabIndex = 2;
			this.labelButtonSize.Text = "&Toolbar button size:";
			// 
			// numericUpDownButtonSize
			// 
			this.numericUpDownButtonSize.Location = new System.Drawing.Point(150, 43);
			this.numericUpDownButtonSize.Maximum = new decimal(new int[] {
			128,
			0,
			0,
			0});
			this.numericUpDownButtonSize.Minimum = new decimal(new int[] {
			18,
			0,
			0,
			0});
			this.numericUpDownButtonSize.Name = "numericUpDownButtonSize";
			this.numericUpDownButtonSize.Size = new System.Drawing.Size(60, 20);
			this.numericUpDownButtonSize.TabIndex = 3;
			this.numericUpDownButtonSize.Value = new decimal(new int[] {
			24,
			0,
			0,
			0});
			// 
			// labelSymPalSize
			// 
			this.labelSymPalSize.AutoSize = true;
			this.labelSymPalSize.Location = new System.Drawing.Point(12, 75);
			this.labelSymPalSize.Name = "labelSymPalSize";
			this.labelSymPalSize.Size = new System.Drawing.Size(113, 13);
			this.labelSymPalSize.TabIndex = 4;
			this.labelSymPalSize.Text = "&Palette button size:";
			// 
			// numericUpDownSymPalSize
			// 
			this.numericUpDownSymPalSize.Location = new System.Drawing.Point(150, 73);
			this.numericUpDownSymPalSize.Maximum = new decimal(new int[] {
			128,
			0,
			0,
			0});
			this.numericUpDownSymPalSize.Minimum = new decimal(new int[] {
			18,
			0,
			0,
			0});
			this.numericUpDownSymPalSize.Name = "numericUpDownSymPalSize";
			this.numericUpDownSymPalSize.Size = new System.Drawing.Size(60, 20);
			this.numericUpDownSymPalSize.TabIndex = 5;
			this.numericUpDownSymPalSize.Value = new decimal(new int[] {
			32,
			0,
			0,
			0});
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.Location = new System.Drawing.Point(194, 110);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 6;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(275, 110);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 7;
			this.buttonCancel.Text = "Cancel";
			// 
			// errorProvider
			// 
			this.errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this.errorProvider.ContainerControl = this;
			// 
			// FormSymLibEdit
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(374, 145);
			this.Controls.Add(this.labelName);
			this.Controls.Add(this.textBoxName);
			this.Controls.Add(this.labelButtonSize);
			this.Controls.Add(this.numericUpDownButtonSize);
			this.Controls.Add(this.labelSymPalSize);
			this.Controls.Add(this.numericUpDownSymPalSize);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormSymLibEdit";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Edit Symbol Library";
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownButtonSize)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownSymPalSize)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Properties
		/// <summary>
		/// The result after OK; null before.
		/// </summary>
		public SymbolLib SymLib
		{
			get { return resultSymLib; }
		}
		#endregion

		#region Validation
		/// <summary>
		/// The trimmed text is compared by exact, case-sensitive string equality with the other
		/// names.
		/// </summary>
		private bool ValidateName()
		{
			string name = this.textBoxName.Text.Trim();
			string error = string.Empty;
			if (name.Length == 0)
			{
				error = "Please enter a name for the symbol library.";
			}
			else
			{
				foreach (object usedName in this.usedNames)
				{
					if (usedName.ToString() == name)
					{
						error = "A symbol library of this name already exists in this collection.";
						break;
					}
				}
			}
			if (this.errorProvider.GetError(this.textBoxName) != error)
				this.errorProvider.SetError(this.textBoxName, error);
			return error.Length == 0;
		}

		private void textBoxName_TextChanged(object sender, System.EventArgs e)
		{
			this.buttonOK.Enabled = ValidateName();
		}
		#endregion

		#region Buttons OK and Cancel
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			if (!ValidateName())
				return;

			SymbolLib result;
			if (this.symLib == null)
			{
				result = new SymbolLib();
				result.IsActive = true;
			}
			else
			{
				result = new SymbolLib(this.symLib);
			}
			// An unchanged name keeps the library's stored name and its translation.
			string name = this.textBoxName.Text.Trim();
			if (this.symLib == null || name != this.symLib.Name)
				result.Name = name;
			result.ButtonWidth = decimal.ToInt32(this.numericUpDownButtonSize.Value);
			result.ButtonWidthSymPal = decimal.ToInt32(this.numericUpDownSymPalSize.Value);
			this.resultSymLib = result;
			this.DialogResult = DialogResult.OK;
		}
		#endregion
	}
}
