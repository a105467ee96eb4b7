/*
 * A modal dialog that lists strings with a check box each, all checked at first, under a header
 * text, and lets the user choose how to go on: Yes edits each checked entry, No takes the checked
 * entries as they are, Cancel stops. SelectedItems gives the checked entries in list order.
 */
using System.Collections;
using System.Windows.Forms;

namespace ObdaRa.Coach.Symbols
{
	/// <summary>
	/// Form to pick entries of a list.
	/// </summary>
	public class CheckBoxListForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelHeader;
		private System.Windows.Forms.CheckedListBox checkedListBox;
		private System.Windows.Forms.Button buttonEdit;
		private System.Windows.Forms.Button buttonAdd;
		private System.Windows.Forms.Button buttonCancel;
		/// <summary>
		/// InitializeComponent never assigns this container, so it stays null and Dispose skips it.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public CheckBoxListForm()
		{
			InitializeComponent();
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
			// The base call runs whether or not disposing is set, so the form's own controls are
			// released in both cases.
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelHeader = new System.Windows.Forms.Label();
			this.checkedListBox = new System.Windows.Forms.CheckedListBox();
			this.buttonEdit = new System.Windows.Forms.Button();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelHeader
			// 
			this.labelHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelHeader.Location = new System.Drawing.Point(12, 9);
			this.labelHeader.Name = "labelHeader";
			this.labelHeader.Size = new System.Drawing.Size(420, 32);
			this.labelHeader.TabIndex = 0;
			// 
			// checkedListBox
			// 
			this.checkedListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.checkedListBox.CheckOnClick = true;
			this.checkedListBox.HorizontalScrollbar = true;
			this.checkedListBox.IntegralHeight = false;
			this.checkedListBox.Location = new System.Drawing.Point(12, 44);
			this.checkedListBox.Name = "checkedListBox";
			this.checkedListBox.Size = new System.Drawing.Size(420, 220);
			this.checkedListBox.TabIndex = 1;
			// 
			// buttonEdit
			// 
			this.buttonEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonEdit.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.buttonEdit.Location = new System.Drawing.Point(168, 276);
			this.buttonEdit.Name = "buttonEdit";
			this.buttonEdit.Size = new System.Drawing.Size(90, 23);
			this.buttonEdit.TabIndex = 2;
			this.buttonEdit.Text = "&Edit each...";
			// 
			// buttonAdd
			// 
			this.buttonAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonAdd.DialogResult = System.Windows.Forms.DialogResult.No;
			this.buttonAdd.Location = new System.Drawing.Point(264, 276);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new System.Drawing.Size(81, 23);
			this.buttonAdd.TabIndex = 3;
			this.buttonAdd.Text = "&Add";
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(351, 276);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(81, 23);
			this.buttonCancel.TabIndex = 4;
			this.buttonCancel.Text = "Cancel";
			// 
			// CheckBoxListForm
			// 
			this.AcceptButton = this.buttonAdd;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(444, 311);
			this.Controls.Add(this.labelHeader);
			this.Controls.Add(this.checkedListBox);
			this.Controls.Add(this.buttonEdit);
			this.Controls.Add(this.buttonAdd);
			this.Controls.Add(this.buttonCancel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(360, 200);
			this.Name = "CheckBoxListForm";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Select Entries";
			this.ResumeLayout(false);

		}
		#endregion

		#region Properties
		public string HeaderText
		{
			get { return this.labelHeader.Text; }
			set { this.labelHeader.Text = value; }
		}

		/// <summary>
		/// Replaces the list; every entry starts checked.
		/// </summary>
		public string[] Items
		{
			get
			{
				string[] items = new string[this.checkedListBox.Items.Count];
				// Every entry came in through the setter as a string, so the copy into a string
				// array succeeds; the caller gets a new array, and changing it leaves the list
				// alone.
				this.checkedListBox.Items.CopyTo(items, 0);
				return items;
			}
			set
			{
				// Clearing first drops the earlier entries with their check states; a null array
				// leaves the list empty.
				this.checkedListBox.Items.Clear();
				if (value != null)
				{
					foreach (string item in value)
						this.checkedListBox.Items.Add(item, true);
				}
			}
		}

		public string[] SelectedItems
		{
			get
			{
				// With nothing checked, the result is an empty array, not null.
				ArrayList items = new ArrayList(this.checkedListBox.CheckedItems);
				return (string[]) items.ToArray(typeof(string));
			}
		}
		#endregion
	}
}
