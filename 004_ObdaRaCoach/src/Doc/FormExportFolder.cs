/*
 * Export dialog. The folders of the document database are shown as a checkable tree, all of them
 * checked; on confirmation the checked folders are saved into the exchange file named in the file
 * box. An existing exchange file is read first, so its folders and documents are kept and only
 * the folders it lacks are added; a new file is created.
 */
using System;
using System.Windows.Forms;

namespace ObdaRa.Coach.Doc
{
	class FormExportFolder : FormImportExportFolder
	{
		#region Private Members

		private System.Windows.Forms.SaveFileDialog fileDlgExport;

		public FormExportFolder()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.fileDlgExport = new System.Windows.Forms.SaveFileDialog();
			this.SuspendLayout();
			// 
			// labelFile
			// 
			this.labelFile.AutoSize = true;
			this.labelFile.Location = new System.Drawing.Point(12, 12);
			this.labelFile.Name = "labelFile";
			this.labelFile.Text = "Export file:";
			// 
			// textBoxFile
			// 
			this.textBoxFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxFile.Location = new System.Drawing.Point(12, 30);
			this.textBoxFile.Name = "textBoxFile";
			this.textBoxFile.Size = new System.Drawing.Size(292, 20);
			this.textBoxFile.TabIndex = 1;
			// 
			// buttonBrowseFile
			// 
			this.buttonBrowseFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonBrowseFile.Location = new System.Drawing.Point(312, 28);
			this.buttonBrowseFile.Name = "buttonBrowseFile";
			this.buttonBrowseFile.Size = new System.Drawing.Size(80, 23);
			this.buttonBrowseFile.TabIndex = 2;
			this.buttonBrowseFile.Text = "Browse...";
			// 
			// labelFolder
			// 
			this.labelFolder.AutoSize = true;
			this.labelFolder.Location = new System.Drawing.Point(12, 62);
			this.labelFolder.Name = "labelFolder";
			this.labelFolder.Text = "Folders to export:";
			// 
			// treeViewFolder
			// 
			this.treeViewFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.treeViewFolder.Location = new System.Drawing.Point(12, 80);
			this.treeViewFolder.Name = "treeViewFolder";
			this.treeViewFolder.Size = new System.Drawing.Size(380, 290);
			this.treeViewFolder.TabIndex = 4;
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.Location = new System.Drawing.Point(224, 380);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(80, 23);
			this.buttonOK.TabIndex = 5;
			this.buttonOK.Text = "Export";
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.Location = new System.Drawing.Point(312, 380);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(80, 23);
			this.buttonCancel.TabIndex = 6;
			this.buttonCancel.Text = "Cancel";
			// 
			// fileDlgExport
			// 
			// An existing file is added to, not replaced, so the dialog does not ask to replace it.
			this.fileDlgExport.OverwritePrompt = false;
			this.fileDlgExport.Title = "Export Folders";
			// 
			// FormExportFolder
			// 
			this.ClientSize = new System.Drawing.Size(404, 415);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
			this.MaximumSize = new System.Drawing.Size(0, 0);
			this.MinimumSize = new System.Drawing.Size(300, 250);
			this.Name = "FormExportFolder";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Export Folders";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Checking the root node checks every folder below it.
			if (FillFolderTree(DocTree.Tree.GetDS(), false) && treeViewFolder.Nodes.Count > 0)
			{
				treeViewFolder.Nodes[0].Checked = true;
			}
		}

		protected override System.Windows.Forms.FileDialog GetBrowseFileDialog()
		{
			return fileDlgExport;
		}

		protected override bool ImportExport(string fileName)
		{
			// A missing file gives an empty exchange document that is saved under this name.
			DocDSXml exportDocs = new DocDSXml(fileName);

			return SaveFolderTree(exportDocs);
		}

		protected override void SavePersist(IDocDS docDS)
		{
			((DocDSXml)docDS).SavePersist();
		}

		#endregion Private Members
	}
}
