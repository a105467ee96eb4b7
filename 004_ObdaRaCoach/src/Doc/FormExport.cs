/*
 * Writes the checked documents of the inherited transfer list, with the files and symbols they
 * refer to, into an exchange file (.uca or .zip archive, or .xml with a side folder). The list
 * starts with the documents the caller passes to Init; more can be added from the document store
 * and rows can be removed. With references shown, every file and symbol of a document has its own
 * row; an unchecked file is left out of the export, while the symbols a document uses always go
 * with it. On OK, transfer.Documents is narrowed to the checked documents for the export and
 * restored afterwards, so a failed export leaves the dialog as it was.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Windows.Forms;

using ObteZo;
using ObdaRa.Shared.Tools;
using ObdaRa.Shared.Tools.ErrorHandling;
using ObdaRa.Coach.Options;
using ObdaRa.Coach.Symbols;
using ObdaRa.Coach.Utils;

namespace ObdaRa.Coach.Doc
{
	public class FormExport : FormImportAndExport
	{
		public FormExport()
		{
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Must run after InitializeComponent, because it binds the file browser to
			// ctrl_Filename and ctrl_ButtonChooseFile.
			PrepareUI();
		}

		#region Controls

		private System.Windows.Forms.Button buttonAdd;
		private System.Windows.Forms.Button buttonRemove;

		#endregion Controls

		#region Initializing

		/// <summary>
		/// Lays out the inherited controls and the add and remove buttons with fixed values.
		/// </summary>
		private void InitializeComponent()
		{
			this.buttonAdd = new System.Windows.Forms.Button();
			this.buttonRemove = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// ctrl_labelComboboxFile
			// 
			this.ctrl_labelComboboxFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
			this.ctrl_labelComboboxFile.AutoSize = false;
			this.ctrl_labelComboboxFile.Location = new System.Drawing.Point(12, 15);
			this.ctrl_labelComboboxFile.Name = "ctrl_labelComboboxFile";
			this.ctrl_labelComboboxFile.Size = new System.Drawing.Size(80, 17);
			this.ctrl_labelComboboxFile.TabIndex = 0;
			this.ctrl_labelComboboxFile.Text = "Export file:";
			this.ctrl_labelComboboxFile.Visible = true;
			// 
			// ctrl_Filename
			// 
			this.ctrl_Filename.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.ctrl_Filename.Location = new System.Drawing.Point(96, 12);
			this.ctrl_Filename.Name = "ctrl_Filename";
			this.ctrl_Filename.Size = new System.Drawing.Size(416, 20);
			this.ctrl_Filename.TabIndex = 1;
			this.ctrl_Filename.Visible = true;
			// 
			// ctrl_ButtonChooseFile
			// 
			this.ctrl_ButtonChooseFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.ctrl_ButtonChooseFile.Enabled = true;
			this.ctrl_ButtonChooseFile.ImageIndex = -1;
			this.ctrl_ButtonChooseFile.Location = new System.Drawing.Point(540, 10);
			this.ctrl_ButtonChooseFile.Name = "ctrl_ButtonChooseFile";
			this.ctrl_ButtonChooseFile.Size = new System.Drawing.Size(88, 23);
			this.ctrl_ButtonChooseFile.TabIndex = 2;
			this.ctrl_ButtonChooseFile.Text = "Browse...";
			this.ctrl_ButtonChooseFile.Visible = true;
			// 
			// ctrl_listviewDocuments
			// 
			this.ctrl_listviewDocuments.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.ctrl_listviewDocuments.Location = new System.Drawing.Point(12, 42);
			this.ctrl_listviewDocuments.Name = "ctrl_listviewDocuments";
			this.ctrl_listviewDocuments.Size = new System.Drawing.Size(520, 326);
			this.ctrl_listviewDocuments.TabIndex = 3;
			this.ctrl_listviewDocuments.Visible = true;
			// 
			// buttonAdd
			// 
			this.buttonAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonAdd.Location = new System.Drawing.Point(540, 42);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new System.Drawing.Size(88, 23);
			this.buttonAdd.TabIndex = 4;
			this.buttonAdd.Text = "Add...";
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			// 
			// buttonRemove
			// 
			this.buttonRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonRemove.Location = new System.Drawing.Point(540, 71);
			this.buttonRemove.Name = "buttonRemove";
			this.buttonRemove.Size = new System.Drawing.Size(88, 23);
			this.buttonRemove.TabIndex = 5;
			this.buttonRemove.Text = "Remove";
			this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
			// 
			// ctrl_checkboxShowReferences
			// 
			this.ctrl_checkboxShowReferences.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.ctrl_checkboxShowReferences.Location = new System.Drawing.Point(12, 380);
			this.ctrl_checkboxShowReferences.Name = "ctrl_checkboxShowReferences";
			this.ctrl_checkboxShowReferences.Size = new System.Drawing.Size(260, 24);
			this.ctrl_checkboxShowReferences.TabIndex = 6;
			this.ctrl_checkboxShowReferences.Text = "Show referenced files and symbols";
			this.ctrl_checkboxShowReferences.Visible = true;
			// 
			// ctrl_ButtonOk
			// 
			this.ctrl_ButtonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.ctrl_ButtonOk.Location = new System.Drawing.Point(446, 380);
			this.ctrl_ButtonOk.Name = "ctrl_ButtonOk";
			this.ctrl_ButtonOk.Size = new System.Drawing.Size(88, 23);
			this.ctrl_ButtonOk.TabIndex = 7;
			this.ctrl_ButtonOk.Text = "Export";
			this.ctrl_ButtonOk.Visible = true;
			// 
			// ctrl_ButtonCancel
			// 
			this.ctrl_ButtonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.ctrl_ButtonCancel.Enabled = true;
			this.ctrl_ButtonCancel.Location = new System.Drawing.Point(540, 380);
			this.ctrl_ButtonCancel.Name = "ctrl_ButtonCancel";
			this.ctrl_ButtonCancel.Size = new System.Drawing.Size(88, 23);
			this.ctrl_ButtonCancel.TabIndex = 8;
			this.ctrl_ButtonCancel.Text = "Cancel";
			this.ctrl_ButtonCancel.Visible = true;
			// 
			// FormExport
			// 
			this.ClientSize = new System.Drawing.Size(640, 415);
			this.Controls.Add(this.buttonAdd);
			this.Controls.Add(this.buttonRemove);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
			this.MaximumSize = new System.Drawing.Size(0, 0);
			this.MinimumSize = new System.Drawing.Size(480, 300);
			this.Name = "FormExport";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Export Documents";
			this.ResumeLayout(false);
		}
		#endregion

		#region Updating

		protected override void UpdateUI()
		{
			// Export needs at least one checked document and a file name; an empty name also shows
			// the error marker on the filename box.
			int checkedCount = transfer.CountCheckedDocuments();
			bool validFile = (ctrl_Filename.Text != null) && (ctrl_Filename.Text.Trim().Length > 0);

			SetErrorProvider(ctrl_Filename, !validFile, "Messages_FormImportAndExport_EnterExportFile");

			ctrl_ButtonOk.Enabled = (checkedCount > 0) && validFile;
			buttonRemove.Enabled = (ctrl_listviewDocuments.SelectedItems.Count > 0);
		}

		/// <summary>
		/// The file rows of a document, then its symbol rows. The file map keeps the name as it
		/// was recorded in its values, so that is what the rows show.
		/// </summary>
		protected override ArrayList CreateListViewItemsForReferences(DocNode doc)
		{
			ArrayList result = base.CreateListViewItemsForReferences(doc);

			IEnumerable files = transfer.GetTransferFiles(doc);
			if (files != null)
			{
				foreach (DictionaryEntry entry in files)
				{
					result.Add(CreateListViewItemFromReference((string)entry.Value, doc));
				}
			}

			IEnumerable symbols = transfer.GetSymbols(doc);
			if (symbols != null)
			{
				foreach (DictionaryEntry entry in symbols)
				{
					Symbol symbol = entry.Value as Symbol;
					if (symbol != null)
					{
						result.Add(CreateListViewItemFromSymbol(symbol, doc));
					}
				}
			}
			return result;
		}

		#endregion Updating

		#region Button/List Events

		private void buttonAdd_Click(object sender, EventArgs e)
		{
			using (FormDocExplorer formOpen = FormDocExplorer.CreateOpenDialog())
			{
				if (formOpen.ShowDialog(this) != DialogResult.OK)
				{
					return;
				}

				using (new BusyClass())
				{
					// Documents already in the list are not added twice.
					IEnumerable docs = transfer.GetNotContainedDocs(formOpen.GetDocs());
					transfer.AddDocNodes(docs);
					UpdateListView();
				}
			}
		}

		private void buttonRemove_Click(object sender, EventArgs e)
		{
			// A selected reference row removes its document as well.
			ArrayList docs = new ArrayList();
			foreach (ListViewItem item in ctrl_listviewDocuments.SelectedItems)
			{
				if (item.Tag is TagState tag && !docs.Contains(tag.Doc))
				{
					docs.Add(tag.Doc);
				}
			}
			if (docs.Count == 0)
			{
				return;
			}

			transfer.RemoveDocument(docs);
			UpdateListView();
		}

		protected override void OnActionListview_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			// Skips check changes made while the list is being updated, so they are not fed back
			// into transfer.
			if (isUpdating)
			{
				return;
			}

			ListViewItem item = ctrl_listviewDocuments.Items[e.Index];
			if (item.Tag is TagState tag)
			{
				bool check = (e.NewValue == CheckState.Checked);
				if (tag.IsDoc)
				{
					transfer.SetCheckStateForDoc(tag.Doc, check);
				}
				else
				{
					transfer.SetCheckStateForFile(tag.Doc, tag.ReferenceFile, check);
				}

				// Unticking a document unticks its references and ticking a reference ticks its
				// document, so the other rows of the document are brought in line.
				BeginUpdate();
				foreach (ListViewItem itemDoc in GetAllListItemsForDoc(tag.Doc))
				{
					if (itemDoc == item)
					{
						continue;
					}
					TagState tagDoc = (TagState)itemDoc.Tag;
					if (tagDoc.IsDoc)
					{
						itemDoc.Checked = transfer.GetCheckStateForDoc(tagDoc.Doc);
					}
					else
					{
						itemDoc.Checked = transfer.GetCheckStateForFile(tagDoc.Doc, tagDoc.ReferenceFile);
					}
				}
				EndUpdate();
			}

			UpdateUI();
		}

		protected override void OnActionFilename_TextChanged(object sender, EventArgs e)
		{
			UpdateUI();
		}

		#endregion Button/List Events

		#region Export

		/// <summary>
		/// The dialog offers the three exchange formats and starts in the last export path; it
		/// asks before an existing file is replaced.
		/// </summary>
		protected override void PrepareUI()
		{
			ctrl_fileBrowserExtender = new SaveFileBrowserExtenderProvider();
			ctrl_fileBrowserExtender.SetBrowseButton(ctrl_Filename, ctrl_ButtonChooseFile);

			FileDialog dlg = ctrl_fileBrowserExtender.FileDialog;
			dlg.CheckPathExists = true;
			dlg.ValidateNames = true;
			dlg.Filter = ResMgr.GetString("UI_Filter_CAExportFiles")
				+ "|" + ResMgr.GetString("UI_Filter_PackedExportFiles")
				+ "|" + ResMgr.GetString("UI_Filter_ExportFiles");
			dlg.InitialDirectory = CoachOpt.Paths.ExportPath;
		}

		protected override void OnActionButtonOk_Click(object sender, EventArgs e)
		{
			string filename = Filename.Trim();
			ArrayList documentBackup = new ArrayList(transfer.Documents);
			bool success = false;
			try
			{
				using (new BusyClass())
				{
					ArrayList checkedDocs = RemoveNonSelectedDocs(transfer.Documents);
					transfer.SetDocuments(checkedDocs);

					// Reading TransferFiles records the references of the checked documents
					// again; the unchecked files are then dropped from what is exported.
					if (transfer.TransferFiles != null)
					{
						StringDictionary files = RemoveNonSelectedReferences(transfer.TransferFileHash);
						transfer.SetTransferFiles(files);
					}

					success = transfer.Export(filename);
				}
				if (success)
				{
					CoachOpt.Paths.ExportPath = Path.GetDirectoryName(filename);
				}
			}
			catch (Exception ex)
			{
				ErrorHandler.ReportError(ex);
			}
			finally
			{
				transfer.SetDocuments(documentBackup);
			}

			if (success)
			{
				DialogResult = DialogResult.OK;
			}
			else if (transfer.TransferFiles != null)
			{
				// The references of all documents are recorded again for the list.
				UpdateListView();
			}
		}

		#endregion Export
	}
}
