namespace ObdaRa.Coach.Animation
{
	partial class CreateAnimation
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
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
			this.labelTemplate = new System.Windows.Forms.Label();
			this.textBoxTemplate = new System.Windows.Forms.TextBox();
			this.buttonTemplate = new System.Windows.Forms.Button();
			this.labelTarget = new System.Windows.Forms.Label();
			this.textBoxTarget = new System.Windows.Forms.TextBox();
			this.buttonTarget = new System.Windows.Forms.Button();
			this.checkBoxTestPage = new System.Windows.Forms.CheckBox();
			this.checkBoxOpenTestPage = new System.Windows.Forms.CheckBox();
			this.buttonExport = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelTemplate
			// 
			this.labelTemplate.Location = new System.Drawing.Point(12, 15);
			this.labelTemplate.Name = "labelTemplate";
			this.labelTemplate.Size = new System.Drawing.Size(140, 17);
			this.labelTemplate.TabIndex = 0;
			this.labelTemplate.Text = "Player template:";
			// 
			// textBoxTemplate
			// 
			this.textBoxTemplate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxTemplate.Location = new System.Drawing.Point(158, 12);
			this.textBoxTemplate.Name = "textBoxTemplate";
			this.textBoxTemplate.Size = new System.Drawing.Size(280, 20);
			this.textBoxTemplate.TabIndex = 1;
			this.textBoxTemplate.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// buttonTemplate
			// 
			this.buttonTemplate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonTemplate.Location = new System.Drawing.Point(444, 10);
			this.buttonTemplate.Name = "buttonTemplate";
			this.buttonTemplate.Size = new System.Drawing.Size(32, 23);
			this.buttonTemplate.TabIndex = 2;
			this.buttonTemplate.Text = "...";
			this.buttonTemplate.UseVisualStyleBackColor = true;
			this.buttonTemplate.Click += new System.EventHandler(this.buttonTemplate_Click);
			// 
			// labelTarget
			// 
			this.labelTarget.Location = new System.Drawing.Point(12, 44);
			this.labelTarget.Name = "labelTarget";
			this.labelTarget.Size = new System.Drawing.Size(140, 17);
			this.labelTarget.TabIndex = 3;
			this.labelTarget.Text = "Animation package:";
			// 
			// textBoxTarget
			// 
			this.textBoxTarget.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxTarget.Location = new System.Drawing.Point(158, 41);
			this.textBoxTarget.Name = "textBoxTarget";
			this.textBoxTarget.Size = new System.Drawing.Size(280, 20);
			this.textBoxTarget.TabIndex = 4;
			this.textBoxTarget.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// buttonTarget
			// 
			this.buttonTarget.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonTarget.Location = new System.Drawing.Point(444, 39);
			this.buttonTarget.Name = "buttonTarget";
			this.buttonTarget.Size = new System.Drawing.Size(32, 23);
			this.buttonTarget.TabIndex = 5;
			this.buttonTarget.Text = "...";
			this.buttonTarget.UseVisualStyleBackColor = true;
			this.buttonTarget.Click += new System.EventHandler(this.buttonTarget_Click);
			// 
			// checkBoxTestPage
			// 
			this.checkBoxTestPage.Checked = true;
			this.checkBoxTestPage.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxTestPage.Location = new System.Drawing.Point(158, 72);
			this.checkBoxTestPage.Name = "checkBoxTestPage";
			this.checkBoxTestPage.Size = new System.Drawing.Size(318, 20);
			this.checkBoxTestPage.TabIndex = 6;
			this.checkBoxTestPage.Text = "Write a test page (.html) next to the package";
			this.checkBoxTestPage.UseVisualStyleBackColor = true;
			this.checkBoxTestPage.CheckedChanged += new System.EventHandler(this.checkBoxTestPage_CheckedChanged);
			// 
			// checkBoxOpenTestPage
			// 
			this.checkBoxOpenTestPage.Checked = true;
			this.checkBoxOpenTestPage.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxOpenTestPage.Location = new System.Drawing.Point(158, 96);
			this.checkBoxOpenTestPage.Name = "checkBoxOpenTestPage";
			this.checkBoxOpenTestPage.Size = new System.Drawing.Size(318, 20);
			this.checkBoxOpenTestPage.TabIndex = 7;
			this.checkBoxOpenTestPage.Text = "Open the test page after the export";
			this.checkBoxOpenTestPage.UseVisualStyleBackColor = true;
			// 
			// buttonExport
			// 
			this.buttonExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonExport.Location = new System.Drawing.Point(320, 132);
			this.buttonExport.Name = "buttonExport";
			this.buttonExport.Size = new System.Drawing.Size(75, 23);
			this.buttonExport.TabIndex = 8;
			this.buttonExport.Text = "Export";
			this.buttonExport.UseVisualStyleBackColor = true;
			this.buttonExport.Click += new System.EventHandler(this.buttonExport_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(401, 132);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 9;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// CreateAnimation
			// 
			this.AcceptButton = this.buttonExport;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(488, 167);
			this.Controls.Add(this.labelTemplate);
			this.Controls.Add(this.textBoxTemplate);
			this.Controls.Add(this.buttonTemplate);
			this.Controls.Add(this.labelTarget);
			this.Controls.Add(this.textBoxTarget);
			this.Controls.Add(this.buttonTarget);
			this.Controls.Add(this.checkBoxTestPage);
			this.Controls.Add(this.checkBoxOpenTestPage);
			this.Controls.Add(this.buttonExport);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CreateAnimation";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Export Animation";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label labelTemplate;
		private System.Windows.Forms.TextBox textBoxTemplate;
		private System.Windows.Forms.Button buttonTemplate;
		private System.Windows.Forms.Label labelTarget;
		private System.Windows.Forms.TextBox textBoxTarget;
		private System.Windows.Forms.Button buttonTarget;
		private System.Windows.Forms.CheckBox checkBoxTestPage;
		private System.Windows.Forms.CheckBox checkBoxOpenTestPage;
		private System.Windows.Forms.Button buttonExport;
		private System.Windows.Forms.Button buttonCancel;
	}
}
