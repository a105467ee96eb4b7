/*
 * Shows the document database's folder hierarchy as a checkable tree, takes a target file name,
 * and on OK passes that name to a derived ImportExport. FillFolderTree turns the nested folder XML
 * from IDocDS into tree nodes under one root node. SaveFolderTree copies the checked nodes into a
 * temporary XML tree and matches it by name against the stored folders so existing ones pick up
 * their id_folder. It then creates only the folders that still have no id, each parent before its
 * children. Derived forms supply the file dialog, the import or export itself, and hooks that run
 * before and after saving.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Xml;
using System.IO;

using ObdaRa.Coach.Options;
using ObdaRa.Shared.Controls;
using ObdaRa.Shared.Tools;
using ObdaRa.Shared.Tools.ErrorHandling;

using BusyClass = ObdaRa.Coach.Utils.BusyClass;

namespace ObdaRa.Coach.Doc
{
	/// <summary>
	/// Summary description for FormImportExportFolder.
	/// </summary>
	internal class FormImportExportFolder : System.Windows.Forms.Form
	{
		#region Constants

		/// <summary>
		/// textBoxFile_Validating appends this when the typed name has no extension, and the browse
		/// dialog uses it as DefaultExt.
		/// </summary>
		const string defaultFileExtension = "xml";

		#endregion

		#region Controls

		protected System.Windows.Forms.Label labelFile;
		protected System.Windows.Forms.TextBox textBoxFile;
		protected System.Windows.Forms.Button buttonBrowseFile;

		protected System.Windows.Forms.Label labelFolder;
		protected TreeViewExt treeViewFolder;

		protected System.Windows.Forms.Button buttonOK;
		protected System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.ImageList imageListFolder;
		private System.ComponentModel.IContainer components;

		#endregion

		#region Construction

		public FormImportExportFolder()
		{
			// The controls must exist before the last-used file name can be written into the text
			// box.
			InitializeComponent();

			// default values
			this.textBoxFile.Text = CoachOpt.Paths.ExportFolderFile;
		}

		#endregion
		#region Destruction

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components owns the image list, so disposing it also releases the folder images.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormImportExportFolder));
			this.labelFile = new System.Windows.Forms.Label();
			this.textBoxFile = new System.Windows.Forms.TextBox();
			this.buttonBrowseFile = new System.Windows.Forms.Button();
			this.labelFolder = new System.Windows.Forms.Label();
			this.treeViewFolder = new ObdaRa.Shared.Controls.TreeViewExt();
			this.imageListFolder = new System.Windows.Forms.ImageList(this.components);
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			
			
			//labelFile
			
			resources.ApplyResources(this.labelFile, "labelFile");
			this.labelFile.Name = "labelFile";
			
			
			//textBoxFile
			
			resources.ApplyResources(this.textBoxFile, "textBoxFile");
			this.textBoxFile.Name = "textBoxFile";
			this.textBoxFile.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxFile_Validating);
			
			
			//buttonBrowseFile
			
			resources.ApplyResources(this.buttonBrowseFile, "buttonBrowseFile");
			this.buttonBrowseFile.Name = "buttonBrowseFile";
			this.buttonBrowseFile.Click += new System.EventHandler(this.buttonBrowseFile_Click);
			
			
			//labelFolder
			
			resources.ApplyResources(this.labelFolder, "labelFolder");
			this.labelFolder.Name = "labelFolder";
			
			
			//treeViewFolder
			
			resources.ApplyResources(this.treeViewFolder, "treeViewFolder");
			this.treeViewFolder.AutoCheckChildren = true;
			this.treeViewFolder.AutoCheckParent = true;
			this.treeViewFolder.CheckBoxes = true;
			this.treeViewFolder.HideSelection = false;
			this.treeViewFolder.ImageList = this.imageListFolder;
			this.treeViewFolder.Name = "treeViewFolder";
			
			
			//imageListFolder
			
			this.imageListFolder.ImageSize = ((System.Drawing.Size)(resources.GetObject("imageListFolder.ImageSize")));
			this.imageListFolder.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListFolder.ImageStream")));
			this.imageListFolder.TransparentColor = System.Drawing.Color.Transparent;
			
			
			//buttonOK
			
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			
			
			//buttonCancel
			
			this.buttonCancel.CausesValidation = false;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Name = "buttonCancel";
			
			
			//FormImportExportFolder
			
			this.AcceptButton = this.buttonOK;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.treeViewFolder);
			this.Controls.Add(this.labelFolder);
			this.Controls.Add(this.buttonBrowseFile);
			this.Controls.Add(this.textBoxFile);
			this.Controls.Add(this.labelFile);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormImportExportFolder";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);

		}
		#endregion

		#region Public methods

		/// <summary>
		/// Fill in the folder tree with a list of folders in the document database.
		/// </summary>
		protected bool FillFolderTree(IDocDS docDS, bool silent)
		{
			// busy is disposed in the finally block on every exit, including the early returns.
			BusyClass busy = new BusyClass();
			this.treeViewFolder.BeginUpdate();
			int folders = 0;

			try
			{
				// With no data source the tree is emptied and false is returned.
				if (docDS == null)
				{
					this.treeViewFolder.Nodes.Clear();
					return false;
				}

				TreeNode treeNode;
				// The root node is reused and only its children are rebuilt, so calling this again
				// never adds a second root.
				if ( this.treeViewFolder.Nodes.Count > 0 )
				{
					treeNode = this.treeViewFolder.Nodes[0];
					treeNode.Nodes.Clear();
				}
				else
				{
					treeNode = new TreeNode(ResMgr.GetString("UI_DocNodeType_FolderContents"), 0, 1);
					this.treeViewFolder.Nodes.Add(treeNode);
				}

				XmlNode xmlFolders = docDS.ReadFolders();

				// The count covers every named folder at any depth, not just the top level.
				folders = AddChildFolderNodes(xmlFolders, treeNode);

				// Expand all the nodes but only if there are less than n nodes
				if ( folders <= 20 )
				{
					// A total of 20 folders at any depth expands everything, while 21 expands only
					// each top-level folder.
					this.treeViewFolder.ExpandAll();
				}
				else
				{
					// Expand only the top level nodes.
					foreach ( TreeNode node in treeNode.Nodes )
					{
						node.Expand();
					}
				}
			}
			catch(Exception e)
			{
				if (!silent)
					ErrorHandler.ReportError(e);
				return false;
			}
			finally
			{
				this.treeViewFolder.EndUpdate();
				busy.Dispose();
			}

			// Returns true only if at least one named folder was added. Exceptions also return
			// false, and they are reported unless silent is set.
			return folders > 0;
		}

		private int AddChildFolderNodes(XmlNode xmlParent, TreeNode parentNode)
		{
			int folders = 0;

			foreach ( XmlElement xmlFolder in xmlParent.SelectNodes("folder") )
			{
				string name_folder = xmlFolder.GetAttribute("name_folder");
				// A folder element with an empty name is skipped together with its whole subtree.
				if ( name_folder.Length != 0 )
				{
					TreeNode node = new TreeNode(name_folder, 0, 1);
					parentNode.Nodes.Add(node);
					++folders;

					folders += AddChildFolderNodes(xmlFolder, node);
				}
			}
			return folders;
		}

		protected bool SaveFolderTree(IDocDS docDS)
		{
			BusyClass busy = new BusyClass();

			try
			{
				int savedFolders = 0;

				// Get the selected nodes: start at the top and work down so that we know the parent folders
				if ( this.treeViewFolder.Nodes.Count == 0 )
				{
					return false;
				}

				// Gets the nodes that are checked
				XmlDocument tempDoc = new XmlDocument();
				// Produces a folders root element with nested folder elements, each carrying
				// name_folder, mirroring the checked part of the tree.
				XmlElement xmlNewFolders = tempDoc.CreateElement("folders");
				tempDoc.AppendChild(xmlNewFolders);
				// The root node is only a label, so only its descendants are collected.
				TreeNode folderNode = this.treeViewFolder.Nodes[0];
				savedFolders = CollectChildFolderNodes(xmlNewFolders, folderNode);

				// Check that something is actually selected
				if ( savedFolders == 0 )
				{
					MsgBox.ShowRes("Messages_SaveFolders_NoFoldersSelected");
					return false;
				}

				// The hook can cancel before anything is read from or written to the database.
				if ( !BeforeSaveFolderTree(docDS) )
					return false;

				BusyClass.BusyRestore();

				// Sync the selected folders with the existing folders
				// This updates/validates the folders selected by user to the database values
				//   - items just created get the folder ids as well
				XmlElement xmlOldFolders = (XmlElement) docDS.ReadFolders();
				// After this step, folders that already exist carry their id_folder, so only
				// missing ones are created.
				SyncChildFolders(xmlNewFolders, xmlOldFolders);


				// Saves any nodes that don't have id_folder attributes
				DataSet dataSet = new DataSet();
				DataTable folderTable;
				try
				{
					DocSchema.ReadXmlSchema(dataSet);	// GetRowSchema needs a DataSet
					folderTable = dataSet.Tables["folder"];
					// savedFolders is replaced here and now counts only newly created folders.
					savedFolders = SaveChildFolderNodes(docDS, folderTable, xmlNewFolders);
				}
				finally
				{
					if (dataSet != null)
						dataSet.Dispose();
				}

				// Check that new folders were created
				if ( savedFolders == 0 )
				{
					// Selecting only folders that already exist ends here with false, so
					// SavePersist is not called.
					MsgBox.ShowRes("Messages_SaveFolders_NoNewFolders", MessageBoxIcon.Information);
					return false;
				}

				this.SavePersist(docDS);

				// Tell that the folders were saved
				MsgBox.Show(ResMgr.GetString("Messages_SaveFolders_Success", savedFolders), MessageBoxIcon.Information);
			}
			catch(Exception e)
			{
				ErrorHandler.ReportError(e);
				return false;
			}
			finally
			{
				busy.Dispose();
			}

			return true;
		}

		/// <summary>
		/// Override this to run before the folders are saved.
		/// </summary>
		protected virtual bool BeforeSaveFolderTree(IDocDS docDS)
		{

			return true;
		}

		/// <summary>
		/// Override this to run after the folders are saved.
		/// </summary>
		protected virtual void SavePersist(IDocDS docDS)
		{

		}

		private int CollectChildFolderNodes(XmlElement xmlParent, TreeNode parentNode)
		{
			int folders = 0;

			foreach ( TreeNode node in parentNode.Nodes )
			{
				// An unchecked node stops the descent, so checked nodes beneath it are not
				// collected.
				if ( node.Checked )
				{
					XmlElement xmlFolder = xmlParent.OwnerDocument.CreateElement("folder");
					xmlFolder.SetAttribute("name_folder", node.Text);
					xmlParent.AppendChild(xmlFolder);
					++folders;

					folders += CollectChildFolderNodes(xmlFolder, node);
				}
			}
			return folders;
		}

		private void SyncChildFolders(XmlElement xmlNewFolders, XmlElement xmlOldFolders)
		{
			// Matching uses an exact, case-sensitive name comparison among siblings at the same
			// level, and the first match wins.
			foreach ( XmlElement xmlNewFolder in xmlNewFolders.SelectNodes("folder") )
			{
				string name_folder = xmlNewFolder.GetAttribute("name_folder");
				XmlElement xmlOldFolder = null;
				foreach ( XmlElement xmlCandidate in xmlOldFolders.SelectNodes("folder") )
				{
					if ( xmlCandidate.GetAttribute("name_folder") == name_folder )
					{
						xmlOldFolder = xmlCandidate;
						break;
					}
				}

				if ( xmlOldFolder != null )
				{
					// Get the folder id if it exists
					string id_folder = xmlOldFolder.GetAttribute("id_folder");
					// An old folder without an id stops the descent, so its children get no ids
					// and are created later. Example: checked A/B, where A exists with id 7 and B
					// does not. A gets id 7, and B is created with parent_folder 7.
					if ( id_folder.Length != 0 )
					{
						xmlNewFolder.SetAttribute("id_folder", id_folder);

						// Continue the sync
						this.SyncChildFolders(xmlNewFolder, xmlOldFolder);
					}
				}
			}
		}

		private int SaveChildFolderNodes(IDocDS docDS, DataTable folderTable, XmlElement xmlParentFolder)
		{
			int folders = 0;
			
			foreach ( XmlElement xmlFolder in xmlParentFolder.SelectNodes("folder") )
			{
				// Create the folder if it doesn't exist
				if ( !xmlFolder.HasAttribute("id_folder") )
				{
					// The table is cleared so that each SaveFolder call carries exactly one row.
					folderTable.Rows.Clear();
					DataRow folderRow = folderTable.NewRow();
					// 0 is a placeholder. The id written back to the XML below is read from this
					// same row after SaveFolder has run.
					folderRow["id_folder"] = 0;
					// Top-level folders sit under the folders root, which has no id, so they get
					// no parent_folder.
					if ( xmlParentFolder.HasAttribute("id_folder") )
					{
						int parentFolderID = XmlConvert.ToInt32(xmlParentFolder.GetAttribute("id_folder"));
						folderRow["parent_folder"] = parentFolderID;
					}
					folderRow["name_folder"] = xmlFolder.GetAttribute("name_folder");
					folderTable.Rows.Add(folderRow);
					// Children are recursed only after this id is stored, so they receive it as
					// parent_folder.
					docDS.SaveFolder(folderTable.DataSet);
					++folders;
					
					// Set the id_folder so that we don't save it again.
					xmlFolder.SetAttribute("id_folder", folderRow["id_folder"].ToString());
				}

				// save any child folders.
				folders += this.SaveChildFolderNodes(docDS, folderTable, xmlFolder);
			}
			return folders;
		}

		#endregion

		#region Browse File


		/// <summary>
		/// initFileDlg records that the filter and default extension have been applied.
		/// </summary>
		private void InitFileDialog(FileDialog dlg)
		{
			dlg.Filter = ResMgr.GetString("UI_Filter_ExportFiles") + "|" + ResMgr.GetString("UI_Filter_All"); 		
			dlg.DefaultExt = defaultFileExtension;
			this.initFileDlg = true;
		}

		private bool initFileDlg;
		/// <summary>
		/// The filter and extension are applied only on the first access.
		/// </summary>
		private FileDialog BrowseFileDialog
		{
			get
			{
				FileDialog dlg = this.GetBrowseFileDialog();
				if ( !this.initFileDlg )
					this.InitFileDialog(dlg);

				return dlg;
			}
		}

		/// <summary>
		/// Override to get one of the derived-class file dialogs.
		/// </summary>
		protected virtual FileDialog GetBrowseFileDialog()
		{
			// Derived forms must return a dialog here, because the browse handler sets its
			// properties without checking for null.
			return null;
		}

		#endregion
		#region Event handlers

		/// <summary>
		/// Validate the user entry.
		/// </summary>
		private void textBoxFile_Validating(object sender, CancelEventArgs e)
		{
			// Another handler may already have cancelled validation, in which case the text is
			// left untouched.
			if ( e.Cancel )
				return;

			string fileName = this.textBoxFile.Text.Trim();
			if ( fileName.Length == 0 )
			{
				// An empty entry is left as it is, and GetFileName reports it when OK is pressed.
				return;
			}

			bool changedText = false;

			// Add an extention if the user didn't give one
			if ( !Path.HasExtension(fileName) )
			{
				// Example: "folders" becomes "folders.xml".
				fileName = Path.ChangeExtension(fileName, defaultFileExtension);
				changedText = true;
			}

			// Add the folder name if the user didn't give one
			if ( Path.GetDirectoryName(fileName).Length == 0 )
			{
				// Example: "a.xml" with an ExportPath of C:\Exp becomes C:\Exp\a.xml. If
				// ExportPath is empty, the name stays bare.
				string path = CoachOpt.Paths.ExportPath;
				if ( path.Length != 0 )
				{
					fileName = Path.Combine(path, fileName);
					changedText = true;
				}
			}

			// update the user with the new text
			if ( changedText )
			{
				this.textBoxFile.Text = fileName;
			}
		}

		/// <summary>
		/// Return the file name entered by the user formatted correctly.
		/// Shows an error message if the file name is empty.
		/// </summary>
		/// <param name="validate">
		/// True to show an error message if the file name is empty.
		/// </param>
		/// <remarks>
		/// Make sure hook up textBoxFile_Validating to update the text box.
		/// </remarks>
		private string GetFileName(bool validate)
		{
			string fileName = this.textBoxFile.Text.Trim();
			if ( fileName.Length == 0 )
			{
				if ( validate )
				{
					this.textBoxFile.Focus();
					MsgBox.ShowRes("Messages_SaveFolder_EnterFileName");
				}
			}

			// add a path if there is none.
			if ( fileName.Length != 0 && Path.GetDirectoryName(fileName).Length == 0 )
			{
				// This covers names that still lack a directory, for example when ExportPath is
				// empty. The result is not written back to the text box.
				string path = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				fileName = Path.Combine(path, fileName);
			}

			return fileName;
		}

		/// <summary>
		/// Allow the user to browse the file system.
		/// </summary>
		private void buttonBrowseFile_Click(object sender, System.EventArgs e)
		{
			FileDialog dlg = this.BrowseFileDialog;
			// false suppresses the empty-name message while browsing.
			string fileName = this.GetFileName(false);
			dlg.FileName = fileName;
			// Only an empty name falls back to the export folder as the starting directory.
			if ( fileName.Length == 0 )
				dlg.InitialDirectory = CoachOpt.Paths.ExportPath;

			DialogResult result = dlg.ShowDialog(this);

			if ( result == DialogResult.OK )
			{
				// Validation runs again when focus leaves the text box, which may complete the
				// extension or path.
				textBoxFile.Text = dlg.FileName;
			}
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Get the file name
				string fileName = this.GetFileName(true);
				if ( fileName.Length == 0 )
					return;

				// If ImportExport returns false, the dialog stays open and the stored file name is
				// unchanged.
				if ( !this.ImportExport(fileName) )
					return;

				// save the file path in options
				CoachOpt.Paths.ExportFolderFile = fileName;
				
				// Setting DialogResult on a modal form closes it.
				this.DialogResult = DialogResult.OK;
			}
			catch (Exception x)
			{
				// Errors are reported and the dialog stays open.
				ErrorHandler.ReportError(x);
			}
		}

		/// <summary>
		/// Implement this in the derived class and call the import / export.
		/// </summary>
		protected virtual bool ImportExport(string fileName)
		{
			// Because the base returns false, OK never closes the form unless a derived form
			// overrides this.
			return false;
		}

		#endregion
	}
}
