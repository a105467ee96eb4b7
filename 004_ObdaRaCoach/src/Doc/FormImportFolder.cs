/*
 * Import dialog. The chosen file is read into a document dataset and its folders are shown as a
 * checkable tree; on confirmation the tree is saved into a database dataset and the in-memory
 * document tree is released. The tree loads silently when the form opens with a file name already
 * present, and with errors reported when the file box is validated with a changed name.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using ObdaRa.Coach.Controls;
using ObdaRa.Coach.Utils;
using ObdaRa.Shared.Tools.ErrorHandling;

namespace ObdaRa.Coach.Doc
{
	class FormImportFolder : FormImportExportFolder
	{
		#region Private Members

		private System.Windows.Forms.OpenFileDialog fileDlgImport;
		private System.ComponentModel.IContainer components;

		private string oldFileName;

		public FormImportFolder()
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
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormImportFolder));
			this.fileDlgImport = new System.Windows.Forms.OpenFileDialog();
			this.SuspendLayout();
			// 
			// labelFile
			// 
			this.labelFile.Location = ((System.Drawing.Point)(resources.GetObject("labelFile.Location")));
			this.labelFile.Name = "labelFile";
			// 
			// textBoxFile
			// 
			this.textBoxFile.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("textBoxFile.Anchor")));
			this.textBoxFile.Location = ((System.Drawing.Point)(resources.GetObject("textBoxFile.Location")));
			this.textBoxFile.Name = "textBoxFile";
			this.textBoxFile.Validated += new System.EventHandler(this.textBoxFile_Validated);
			// 
			// buttonBrowseFile
			// 
			this.buttonBrowseFile.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonBrowseFile.Anchor")));
			this.buttonBrowseFile.Location = ((System.Drawing.Point)(resources.GetObject("buttonBrowseFile.Location")));
			this.buttonBrowseFile.Name = "buttonBrowseFile";
			// 
			// labelFolder
			// 
			this.labelFolder.Location = ((System.Drawing.Point)(resources.GetObject("labelFolder.Location")));
			this.labelFolder.Name = "labelFolder";
			// 
			// treeViewFolder
			// 
			this.treeViewFolder.Location = ((System.Drawing.Point)(resources.GetObject("treeViewFolder.Location")));
			this.treeViewFolder.Name = "treeViewFolder";
			this.buttonOK.Name = "buttonOK";
            this.buttonOK.Text = resources.GetString("buttonOK.Text");
            this.buttonCancel.Name = "buttonCancel";

			// 
			// fileDlgImport
			// 
            this.fileDlgImport.Filter = resources.GetString("fileDlgImport.Filter");
            this.fileDlgImport.Title = resources.GetString("fileDlgImport.Title");
			// 
			// FormImportFolder
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "FormImportFolder";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.ResumeLayout(false);

		}
		#endregion

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			string fileName = textBoxFile.Text.Trim();
			if (fileName.Length > 0)
				LoadFolderTree(fileName, true);
		}

		protected override System.Windows.Forms.FileDialog GetBrowseFileDialog()
		{
			return fileDlgImport;
		}

		private void textBoxFile_Validated(object sender, EventArgs e)
		{
			string fileName = textBoxFile.Text.Trim();
			// oldFileName starts null, so the first validation always loads.
			if (fileName != oldFileName)
				LoadFolderTree(fileName, false);
		}

		private bool LoadFolderTree(string fileName, bool silent)
		{
			using (new BusyClass())
			{
				DocDSXml imports = null;
				try
				{
					// Create dataset
					if ((fileName.Length > 0) && File.Exists(fileName))
						imports = new DocDSXml(fileName);
				}
				catch (Exception exception)
				{
					// If not silent
					if (silent == false)
					{
						// Error
						ErrorHandler.ReportError(exception);
					}
					// Returns before oldFileName is set, so validating the same name again retries
					// the load.
					return false;
				}

				// Fill folder tree
				bool success = FillFolderTree(imports, silent);

				// If any nodes at all
				if (treeViewFolder.Nodes.Count > 0)
				{
					// Check first node
					treeViewFolder.Nodes[0].Checked = true;
				}

				// Remember file name
				oldFileName = fileName;

				return success;
			}
		}

		protected override bool ImportExport(string fileName)
		{
			// The document tree is freed only when SaveFolderTree succeeds; on failure false is
			// returned and the tree stays.
			DocDSDb savedDocs = new DocDSDb();

			// Save tree nodes to new dataset
			if (SaveFolderTree(savedDocs) == false)
				return false;

			// Destroy Tree
			DocTree.Tree.Free();

			return true;
		}

		#endregion Private Members
	}
}
