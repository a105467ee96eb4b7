namespace ObdaRa.Coach.Animation
{
	partial class CreateVideo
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
			this.groupBoxSettings = new System.Windows.Forms.GroupBox();
			this.labelPlugin = new System.Windows.Forms.Label();
			this.comboBoxPlugin = new System.Windows.Forms.ComboBox();
			this.labelEncoder = new System.Windows.Forms.Label();
			this.comboBoxEncoder = new System.Windows.Forms.ComboBox();
			this.labelFile = new System.Windows.Forms.Label();
			this.textBoxFile = new System.Windows.Forms.TextBox();
			this.buttonFile = new System.Windows.Forms.Button();
			this.labelFps = new System.Windows.Forms.Label();
			this.numericUpDownFps = new System.Windows.Forms.NumericUpDown();
			this.labelScale = new System.Windows.Forms.Label();
			this.numericUpDownScale = new System.Windows.Forms.NumericUpDown();
			this.labelTitle = new System.Windows.Forms.Label();
			this.textBoxTitle = new System.Windows.Forms.TextBox();
			this.labelAuthor = new System.Windows.Forms.Label();
			this.textBoxAuthor = new System.Windows.Forms.TextBox();
			this.labelDescription = new System.Windows.Forms.Label();
			this.textBoxDescription = new System.Windows.Forms.TextBox();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.labelStatus = new System.Windows.Forms.Label();
			this.buttonCreate = new System.Windows.Forms.Button();
			this.buttonClose = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownFps)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownScale)).BeginInit();
			this.groupBoxSettings.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxSettings
			// 
			this.groupBoxSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBoxSettings.Controls.Add(this.labelPlugin);
			this.groupBoxSettings.Controls.Add(this.comboBoxPlugin);
			this.groupBoxSettings.Controls.Add(this.labelEncoder);
			this.groupBoxSettings.Controls.Add(this.comboBoxEncoder);
			this.groupBoxSettings.Controls.Add(this.labelFile);
			this.groupBoxSettings.Controls.Add(this.textBoxFile);
			this.groupBoxSettings.Controls.Add(this.buttonFile);
			this.groupBoxSettings.Controls.Add(this.labelFps);
			this.groupBoxSettings.Controls.Add(this.numericUpDownFps);
			this.groupBoxSettings.Controls.Add(this.labelScale);
			this.groupBoxSettings.Controls.Add(this.numericUpDownScale);
			this.groupBoxSettings.Controls.Add(this.labelTitle);
			this.groupBoxSettings.Controls.Add(this.textBoxTitle);
			this.groupBoxSettings.Controls.Add(this.labelAuthor);
			this.groupBoxSettings.Controls.Add(this.textBoxAuthor);
			this.groupBoxSettings.Controls.Add(this.labelDescription);
			this.groupBoxSettings.Controls.Add(this.textBoxDescription);
			this.groupBoxSettings.Location = new System.Drawing.Point(12, 12);
			this.groupBoxSettings.Name = "groupBoxSettings";
			this.groupBoxSettings.Size = new System.Drawing.Size(456, 280);
			this.groupBoxSettings.TabIndex = 0;
			this.groupBoxSettings.TabStop = false;
			this.groupBoxSettings.Text = "Video";
			// 
			// labelPlugin
			// 
			this.labelPlugin.Location = new System.Drawing.Point(10, 25);
			this.labelPlugin.Name = "labelPlugin";
			this.labelPlugin.Size = new System.Drawing.Size(120, 17);
			this.labelPlugin.TabIndex = 0;
			this.labelPlugin.Text = "Plug-in:";
			// 
			// comboBoxPlugin
			// 
			this.comboBoxPlugin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.comboBoxPlugin.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPlugin.FormattingEnabled = true;
			this.comboBoxPlugin.Location = new System.Drawing.Point(136, 22);
			this.comboBoxPlugin.Name = "comboBoxPlugin";
			this.comboBoxPlugin.Size = new System.Drawing.Size(308, 21);
			this.comboBoxPlugin.TabIndex = 1;
			this.comboBoxPlugin.SelectedIndexChanged += new System.EventHandler(this.comboBoxPlugin_SelectedIndexChanged);
			// 
			// labelEncoder
			// 
			this.labelEncoder.Location = new System.Drawing.Point(10, 52);
			this.labelEncoder.Name = "labelEncoder";
			this.labelEncoder.Size = new System.Drawing.Size(120, 17);
			this.labelEncoder.TabIndex = 2;
			this.labelEncoder.Text = "Encoder:";
			// 
			// comboBoxEncoder
			// 
			this.comboBoxEncoder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.comboBoxEncoder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxEncoder.FormattingEnabled = true;
			this.comboBoxEncoder.Location = new System.Drawing.Point(136, 49);
			this.comboBoxEncoder.Name = "comboBoxEncoder";
			this.comboBoxEncoder.Size = new System.Drawing.Size(308, 21);
			this.comboBoxEncoder.TabIndex = 3;
			this.comboBoxEncoder.SelectedIndexChanged += new System.EventHandler(this.comboBoxEncoder_SelectedIndexChanged);
			// 
			// labelFile
			// 
			this.labelFile.Location = new System.Drawing.Point(10, 79);
			this.labelFile.Name = "labelFile";
			this.labelFile.Size = new System.Drawing.Size(120, 17);
			this.labelFile.TabIndex = 4;
			this.labelFile.Text = "Video file:";
			// 
			// textBoxFile
			// 
			this.textBoxFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxFile.Location = new System.Drawing.Point(136, 76);
			this.textBoxFile.Name = "textBoxFile";
			this.textBoxFile.Size = new System.Drawing.Size(270, 20);
			this.textBoxFile.TabIndex = 5;
			this.textBoxFile.TextChanged += new System.EventHandler(this.textBoxFile_TextChanged);
			// 
			// buttonFile
			// 
			this.buttonFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonFile.Location = new System.Drawing.Point(412, 74);
			this.buttonFile.Name = "buttonFile";
			this.buttonFile.Size = new System.Drawing.Size(32, 23);
			this.buttonFile.TabIndex = 6;
			this.buttonFile.Text = "...";
			this.buttonFile.UseVisualStyleBackColor = true;
			this.buttonFile.Click += new System.EventHandler(this.buttonFile_Click);
			// 
			// labelFps
			// 
			this.labelFps.Location = new System.Drawing.Point(10, 106);
			this.labelFps.Name = "labelFps";
			this.labelFps.Size = new System.Drawing.Size(120, 17);
			this.labelFps.TabIndex = 7;
			this.labelFps.Text = "Frames per second:";
			// 
			// numericUpDownFps
			// 
			this.numericUpDownFps.Location = new System.Drawing.Point(136, 103);
			this.numericUpDownFps.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
			this.numericUpDownFps.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.numericUpDownFps.Name = "numericUpDownFps";
			this.numericUpDownFps.Size = new System.Drawing.Size(60, 20);
			this.numericUpDownFps.TabIndex = 8;
			this.numericUpDownFps.Value = new decimal(new int[] { 16, 0, 0, 0 });
			// 
			// labelScale
			// 
			this.labelScale.Location = new System.Drawing.Point(10, 132);
			this.labelScale.Name = "labelScale";
			this.labelScale.Size = new System.Drawing.Size(120, 17);
			this.labelScale.TabIndex = 9;
			this.labelScale.Text = "Size (%):";
			// 
			// numericUpDownScale
			// 
			this.numericUpDownScale.Location = new System.Drawing.Point(136, 129);
			this.numericUpDownScale.Increment = new decimal(new int[] { 10, 0, 0, 0 });
			this.numericUpDownScale.Maximum = new decimal(new int[] { 400, 0, 0, 0 });
			this.numericUpDownScale.Minimum = new decimal(new int[] { 10, 0, 0, 0 });
			this.numericUpDownScale.Name = "numericUpDownScale";
			this.numericUpDownScale.Size = new System.Drawing.Size(60, 20);
			this.numericUpDownScale.TabIndex = 10;
			this.numericUpDownScale.Value = new decimal(new int[] { 100, 0, 0, 0 });
			// 
			// labelTitle
			// 
			this.labelTitle.Location = new System.Drawing.Point(10, 158);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(120, 17);
			this.labelTitle.TabIndex = 11;
			this.labelTitle.Text = "Title:";
			// 
			// textBoxTitle
			// 
			this.textBoxTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxTitle.Location = new System.Drawing.Point(136, 155);
			this.textBoxTitle.Name = "textBoxTitle";
			this.textBoxTitle.Size = new System.Drawing.Size(308, 20);
			this.textBoxTitle.TabIndex = 12;
			// 
			// labelAuthor
			// 
			this.labelAuthor.Location = new System.Drawing.Point(10, 184);
			this.labelAuthor.Name = "labelAuthor";
			this.labelAuthor.Size = new System.Drawing.Size(120, 17);
			this.labelAuthor.TabIndex = 13;
			this.labelAuthor.Text = "Author:";
			// 
			// textBoxAuthor
			// 
			this.textBoxAuthor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxAuthor.Location = new System.Drawing.Point(136, 181);
			this.textBoxAuthor.Name = "textBoxAuthor";
			this.textBoxAuthor.Size = new System.Drawing.Size(308, 20);
			this.textBoxAuthor.TabIndex = 14;
			// 
			// labelDescription
			// 
			this.labelDescription.Location = new System.Drawing.Point(10, 210);
			this.labelDescription.Name = "labelDescription";
			this.labelDescription.Size = new System.Drawing.Size(120, 17);
			this.labelDescription.TabIndex = 15;
			this.labelDescription.Text = "Description:";
			// 
			// textBoxDescription
			// 
			this.textBoxDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxDescription.Location = new System.Drawing.Point(136, 207);
			this.textBoxDescription.Multiline = true;
			this.textBoxDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBoxDescription.Name = "textBoxDescription";
			this.textBoxDescription.Size = new System.Drawing.Size(308, 60);
			this.textBoxDescription.TabIndex = 16;
			// 
			// progressBar
			// 
			this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.progressBar.Location = new System.Drawing.Point(12, 302);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(456, 18);
			this.progressBar.TabIndex = 1;
			// 
			// labelStatus
			// 
			this.labelStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelStatus.Location = new System.Drawing.Point(12, 326);
			this.labelStatus.Name = "labelStatus";
			this.labelStatus.Size = new System.Drawing.Size(456, 17);
			this.labelStatus.TabIndex = 2;
			// 
			// buttonCreate
			// 
			this.buttonCreate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCreate.Location = new System.Drawing.Point(312, 352);
			this.buttonCreate.Name = "buttonCreate";
			this.buttonCreate.Size = new System.Drawing.Size(75, 23);
			this.buttonCreate.TabIndex = 3;
			this.buttonCreate.Text = "Create";
			this.buttonCreate.UseVisualStyleBackColor = true;
			this.buttonCreate.Click += new System.EventHandler(this.buttonCreate_Click);
			// 
			// buttonClose
			// 
			this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.Location = new System.Drawing.Point(393, 352);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(75, 23);
			this.buttonClose.TabIndex = 4;
			this.buttonClose.Text = "Close";
			this.buttonClose.UseVisualStyleBackColor = true;
			// 
			// CreateVideo
			// 
			this.AcceptButton = this.buttonCreate;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(480, 387);
			this.Controls.Add(this.groupBoxSettings);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.labelStatus);
			this.Controls.Add(this.buttonCreate);
			this.Controls.Add(this.buttonClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CreateVideo";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Export Video";
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownFps)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownScale)).EndInit();
			this.groupBoxSettings.ResumeLayout(false);
			this.groupBoxSettings.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.GroupBox groupBoxSettings;
		private System.Windows.Forms.Label labelPlugin;
		private System.Windows.Forms.ComboBox comboBoxPlugin;
		private System.Windows.Forms.Label labelEncoder;
		private System.Windows.Forms.ComboBox comboBoxEncoder;
		private System.Windows.Forms.Label labelFile;
		private System.Windows.Forms.TextBox textBoxFile;
		private System.Windows.Forms.Button buttonFile;
		private System.Windows.Forms.Label labelFps;
		private System.Windows.Forms.NumericUpDown numericUpDownFps;
		private System.Windows.Forms.Label labelScale;
		private System.Windows.Forms.NumericUpDown numericUpDownScale;
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.TextBox textBoxTitle;
		private System.Windows.Forms.Label labelAuthor;
		private System.Windows.Forms.TextBox textBoxAuthor;
		private System.Windows.Forms.Label labelDescription;
		private System.Windows.Forms.TextBox textBoxDescription;
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.Label labelStatus;
		private System.Windows.Forms.Button buttonCreate;
		private System.Windows.Forms.Button buttonClose;
	}
}
