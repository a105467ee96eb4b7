/*
 * A base dialog that lists documents in a checkable details list and leaves the actual import or
 * export to subclasses through virtual hooks. Init hands the documents to the shared
 * DocTransferCheckable, checks them all and builds the list. Every rebuild clears the rows, calls
 * BeforeAddDocNodes, adds each document row followed by its optional reference rows, restores the
 * selection by index and ends in UpdateUI. Each row reads its check state from the transfer object
 * and carries a TagState naming its document and, for reference rows, its file. Batch changes go
 * through BeginUpdate/EndUpdate, which raise isUpdating for their duration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ObdaRa.Shared;
using ObdaRa.Shared.Tools;
using ObdaRa.Coach.Utils;
using ObdaRa.Coach.Symbols;
namespace ObdaRa.Coach.Doc {
	/// <summary>
	/// Dialog for import and export
	/// </summary>
	public class FormImportAndExport : Form {
		/// <summary>
		/// Indexes into ctrl_imageListType, the list view's SmallImageList; row icons depend on the
		/// image order stored in the resources.
		/// </summary>
		private const int ImageIndexForDoc = 0;
		private const int ImageIndexForFile = 1;
		private const int ImageIndexForSymbol = 2;
		public enum DialogType {Import, Export};
        
//		=============================================
//		CONTROL DEFINITIONS BEGIN
//		=============================================

        protected System.Windows.Forms.Button ctrl_ButtonCancel;
        private System.ComponentModel.IContainer components;
        protected System.Windows.Forms.ListView ctrl_listviewDocuments;
        protected Button ctrl_ButtonChooseFile;
        protected Label ctrl_labelComboboxFile;
        protected Button ctrl_ButtonOk;
        protected TextBox ctrl_Filename;
        protected CheckBox ctrl_checkboxShowReferences;
        protected ErrorProvider errorProvider;
        private ImageList ctrl_imageListType;
        private ImageList ctrl_imageListButtons;
        private ColumnHeader ctrl_columnHeaderName;
        private ColumnHeader ctrl_columnHeaderType;
        private ColumnHeader ctrl_columnHeaderDate;
        private ColumnHeader ctrl_columnHeaderId;
        private ColumnHeader ctrl_columnHeaderFiles;
        private ColumnHeader ctrl_columnHeaderSymbols;
        private ColumnHeader ctrl_columnHeaderFolder;
        protected global::ObteZo.FileBrowserExtenderProviderBase ctrl_fileBrowserExtender;

//		=============================================
//		CONTROL DEFINITIONS END
//		=============================================

//		members needed for sorting
		private ListViewColumnSorter lvwColumnSorter;

		/// <summary>members for flags/states</summary>
		protected bool isUpdating = false;

		/// <summary/>
		protected DocTransferCheckable transfer = new DocTransferCheckable();

		/// <summary/>
		protected static int TagDoc = 0;

		/// <summary/>
		protected static int TagReference = 1;

		/// <summary/>
		protected FormImportAndExport() {
			// InitializeComponent must run first, because InitListView uses the list view it
			// creates.
			InitializeComponent();
            InitListView();			
        }

		/// <summary/>
		public void Init(IEnumerable documents) {
			// The list is built from transfer.Documents rather than from the argument, so it shows
			// whatever the transfer object holds after this call.
			transfer.AddDocuments(documents);
			transfer.SetCheckStateForAll(true);
            UpdateListView();
		}

        /// <summary/>
		private void InitListView() {
			// With ListViewItemSorter set, the list view orders rows through lvwColumnSorter; the
			// column-click handler changes its column and direction.
			lvwColumnSorter = new ListViewColumnSorter();
            ctrl_listviewDocuments.ListViewItemSorter = lvwColumnSorter;
			UIHelpers.ListViewAdjustHeaderWidth(ctrl_listviewDocuments);
		}
		
		/// <summary/>
		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			// base.OnLoad raises the Load event first, so Load handlers run before the tree is
			// loaded.
			DocTree.Tree.Load();
		}

		/// <summary>
        /// Creates a ListviewItem for a logfiledoc (Title, info...)
        /// </summary>
		protected ListViewItem CreateListviewItemFromDocNode(DocNode doc) {
			// Sub-items must follow the column order set in InitializeComponent: name, type, date,
			// folder, ID, file count, symbol count.
			ListViewItem item = new ListViewItem();
			item.Text = doc.GetInfoString(DocNodeInfo.Name);
			item.SubItems.Add(ResMgr.GetString("UI_FormImportAndExport_TypeDoc"));
            item.SubItems.Add(doc.GetInfoString(DocNodeInfo.ModificationTime));
            item.SubItems.Add(doc.GetInfoString(DocNodeInfo.DocFolderPath));
			item.SubItems.Add(doc.GetInfoString(DocNodeInfo.DocID));
			item.SubItems.Add(transfer.CountTransferFiles(doc).ToString());
			item.SubItems.Add(transfer.CountSymbolFiles(doc).ToString());
			item.Checked = transfer.GetCheckStateForDoc(doc);
			item.ImageIndex = ImageIndexForDoc;
			item.Tag = new TagState(doc);
			// The hook sees the fully built row before it is inserted, so a subclass can restyle
			// it or change its check state.
			OnCreatedDocNodeItem(doc, item);
			return item;
		}

		/// <summary/>
		protected virtual void OnCreatedDocNodeItem(DocNode doc, ListViewItem item) {}

		/// <summary>
        /// Creates a ListviewItem for a referencefile (Filename, filesize...)
        /// </summary>
		protected ListViewItem CreateListViewItemFromReference(string filename, DocNode doc) {
			// A file row fills the date and folder columns and leaves the ID and both count
			// columns empty, keeping all rows at seven columns.
			return new ListViewItem {
				Text = Path.GetFileName(filename),
				SubItems = {
					ResMgr.GetString("UI_FormImportAndExport_TypeFile"),
					GetFileLastWriteTimeString(filename),
					Path.GetDirectoryName(filename),
					String.Empty,
					String.Empty,
					String.Empty
				},
				Checked		= transfer.GetCheckStateForFile(doc, filename),
				ImageIndex	= ImageIndexForFile,
				Tag			= new TagState(doc, filename)
			};
		}

		/// <summary/>
		protected ListViewItem CreateListViewItemFromSymbol(Symbol symbol, DocNode doc) {
			ListViewItem item = new ListViewItem();
			string path = symbol.File;
			item.Text = Path.GetFileName(path);
			item.SubItems.Add(ResMgr.GetString("UI_FormImportAndExport_TypeSymbol"));
			// Unlike file rows, symbol rows leave the date column empty.
			item.SubItems.Add(String.Empty);
			item.SubItems.Add(Path.GetDirectoryName(path));
			item.SubItems.Add(String.Empty);
			item.SubItems.Add(String.Empty);
			item.SubItems.Add(String.Empty);
			item.Checked = transfer.GetCheckStateForFile(doc, path);
			item.ImageIndex = ImageIndexForSymbol;
			item.Tag = new TagState(doc, path);
			return item;
		}

		/// <summary/>
		protected virtual ArrayList CreateListViewItemsForReferences(DocNode doc) {
			// By default no reference rows exist; overrides return ListViewItems, which are
			// inserted right after their document's row.
			return new ArrayList();
		}

		/// <summary/>
		private string GetFileLastWriteTimeString(string fileName) {
			string result;
			try {
				// Any exception from the lookup leaves the date cell empty, so one bad path cannot
				// stop the whole list from being built.
				result = File.GetLastWriteTime(fileName).ToString();
			} catch {
				result = String.Empty;
			}
			return result;
		}

		/// <summary>
		/// Adds ListviewItems to Listview
		/// </summary>
		/// <param name="docs">ArrayList with all items that are to be added</param>
		private void AddDocNodesToList(IEnumerable docs) {
			// Rows are gathered first and inserted afterwards, all inside one
			// BeginUpdate/EndUpdate pair, so the list is not redrawn per row.
			BeginUpdate();			
			ArrayList allItems = new ArrayList();			
			
			foreach (DocNode doc in docs) {
				allItems.Add(CreateListviewItemFromDocNode(doc));	// documents have to be added before references!!
				// The checkbox is read for every document; toggling it rebuilds the whole list
				// through UpdateListView.
				if (ctrl_checkboxShowReferences.Checked) {
					allItems.AddRange(CreateListViewItemsForReferences(doc));
				}
			}

			foreach (ListViewItem item in allItems) {
				ctrl_listviewDocuments.Items.Add(item);
			}

			// Widths are adjusted after the rows exist so the contents can count.
			UIHelpers.ListViewAdjustHeaderWidth(ctrl_listviewDocuments);
			EndUpdate();
		}

		/// <summary/>
		protected virtual void PrepareUI() {}

		/// <summary/>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary/>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormImportAndExport));
			this.ctrl_ButtonChooseFile = new System.Windows.Forms.Button();
			this.ctrl_imageListButtons = new System.Windows.Forms.ImageList(this.components);
			this.ctrl_labelComboboxFile = new System.Windows.Forms.Label();
			this.ctrl_ButtonOk = new System.Windows.Forms.Button();
			this.ctrl_ButtonCancel = new System.Windows.Forms.Button();
			this.ctrl_listviewDocuments = new System.Windows.Forms.ListView();
			this.ctrl_columnHeaderName = new System.Windows.Forms.ColumnHeader();
			this.ctrl_columnHeaderType = new System.Windows.Forms.ColumnHeader();
			this.ctrl_columnHeaderDate = new System.Windows.Forms.ColumnHeader();
			this.ctrl_columnHeaderFolder = new System.Windows.Forms.ColumnHeader();
			this.ctrl_columnHeaderId = new System.Windows.Forms.ColumnHeader();
			this.ctrl_columnHeaderFiles = new System.Windows.Forms.ColumnHeader();
			this.ctrl_columnHeaderSymbols = new System.Windows.Forms.ColumnHeader();
			this.ctrl_imageListType = new System.Windows.Forms.ImageList(this.components);
			this.ctrl_Filename = new System.Windows.Forms.TextBox();
			this.ctrl_checkboxShowReferences = new System.Windows.Forms.CheckBox();
			this.errorProvider = new System.Windows.Forms.ErrorProvider();
			this.SuspendLayout();
			// 
			// ctrl_ButtonChooseFile
			// 
			this.ctrl_ButtonChooseFile.AccessibleDescription = resources.GetString("ctrl_ButtonChooseFile.AccessibleDescription");
			this.ctrl_ButtonChooseFile.AccessibleName = resources.GetString("ctrl_ButtonChooseFile.AccessibleName");
			this.ctrl_ButtonChooseFile.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ctrl_ButtonChooseFile.Anchor")));
			this.ctrl_ButtonChooseFile.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ctrl_ButtonChooseFile.BackgroundImage")));
			this.ctrl_ButtonChooseFile.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ctrl_ButtonChooseFile.Dock")));
			this.ctrl_ButtonChooseFile.Enabled = ((bool)(resources.GetObject("ctrl_ButtonChooseFile.Enabled")));
			this.errorProvider.SetError(this.ctrl_ButtonChooseFile, resources.GetString("ctrl_ButtonChooseFile.Error"));
			this.ctrl_ButtonChooseFile.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("ctrl_ButtonChooseFile.FlatStyle")));
			this.ctrl_ButtonChooseFile.Font = ((System.Drawing.Font)(resources.GetObject("ctrl_ButtonChooseFile.Font")));
			this.errorProvider.SetIconAlignment(this.ctrl_ButtonChooseFile, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("ctrl_ButtonChooseFile.IconAlignment"))));
			this.errorProvider.SetIconPadding(this.ctrl_ButtonChooseFile, ((int)(resources.GetObject("ctrl_ButtonChooseFile.IconPadding"))));
			this.ctrl_ButtonChooseFile.Image = ((System.Drawing.Image)(resources.GetObject("ctrl_ButtonChooseFile.Image")));
			this.ctrl_ButtonChooseFile.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ctrl_ButtonChooseFile.ImageAlign")));
			this.ctrl_ButtonChooseFile.ImageIndex = ((int)(resources.GetObject("ctrl_ButtonChooseFile.ImageIndex")));
			this.ctrl_ButtonChooseFile.ImageList = this.ctrl_imageListButtons;
			this.ctrl_ButtonChooseFile.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ctrl_ButtonChooseFile.ImeMode")));
			this.ctrl_ButtonChooseFile.Location = ((System.Drawing.Point)(resources.GetObject("ctrl_ButtonChooseFile.Location")));
			this.ctrl_ButtonChooseFile.Name = "ctrl_ButtonChooseFile";
			this.ctrl_ButtonChooseFile.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ctrl_ButtonChooseFile.RightToLeft")));
			this.ctrl_ButtonChooseFile.Size = ((System.Drawing.Size)(resources.GetObject("ctrl_ButtonChooseFile.Size")));
			this.ctrl_ButtonChooseFile.TabIndex = ((int)(resources.GetObject("ctrl_ButtonChooseFile.TabIndex")));
			this.ctrl_ButtonChooseFile.Text = resources.GetString("ctrl_ButtonChooseFile.Text");
			this.ctrl_ButtonChooseFile.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ctrl_ButtonChooseFile.TextAlign")));
			this.ctrl_ButtonChooseFile.Visible = ((bool)(resources.GetObject("ctrl_ButtonChooseFile.Visible")));
			this.ctrl_ButtonChooseFile.Click += new System.EventHandler(this.OnActionButtonChooseFile_Click);
			// 
			// ctrl_imageListButtons
			// 
			this.ctrl_imageListButtons.ImageSize = ((System.Drawing.Size)(resources.GetObject("ctrl_imageListButtons.ImageSize")));
			this.ctrl_imageListButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ctrl_imageListButtons.ImageStream")));
			this.ctrl_imageListButtons.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// ctrl_labelComboboxFile
			// 
			this.ctrl_labelComboboxFile.AccessibleDescription = resources.GetString("ctrl_labelComboboxFile.AccessibleDescription");
			this.ctrl_labelComboboxFile.AccessibleName = resources.GetString("ctrl_labelComboboxFile.AccessibleName");
			this.ctrl_labelComboboxFile.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ctrl_labelComboboxFile.Anchor")));
			this.ctrl_labelComboboxFile.AutoSize = ((bool)(resources.GetObject("ctrl_labelComboboxFile.AutoSize")));
			this.ctrl_labelComboboxFile.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ctrl_labelComboboxFile.Dock")));
			this.ctrl_labelComboboxFile.Enabled = ((bool)(resources.GetObject("ctrl_labelComboboxFile.Enabled")));
			this.errorProvider.SetError(this.ctrl_labelComboboxFile, resources.GetString("ctrl_labelComboboxFile.Error"));
			this.ctrl_labelComboboxFile.Font = ((System.Drawing.Font)(resources.GetObject("ctrl_labelComboboxFile.Font")));
			this.errorProvider.SetIconAlignment(this.ctrl_labelComboboxFile, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("ctrl_labelComboboxFile.IconAlignment"))));
			this.errorProvider.SetIconPadding(this.ctrl_labelComboboxFile, ((int)(resources.GetObject("ctrl_labelComboboxFile.IconPadding"))));
			this.ctrl_labelComboboxFile.Image = ((System.Drawing.Image)(resources.GetObject("ctrl_labelComboboxFile.Image")));
			this.ctrl_labelComboboxFile.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ctrl_labelComboboxFile.ImageAlign")));
			this.ctrl_labelComboboxFile.ImageIndex = ((int)(resources.GetObject("ctrl_labelComboboxFile.ImageIndex")));
			this.ctrl_labelComboboxFile.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ctrl_labelComboboxFile.ImeMode")));
			this.ctrl_labelComboboxFile.Location = ((System.Drawing.Point)(resources.GetObject("ctrl_labelComboboxFile.Location")));
			this.ctrl_labelComboboxFile.Name = "ctrl_labelComboboxFile";
			this.ctrl_labelComboboxFile.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ctrl_labelComboboxFile.RightToLeft")));
			this.ctrl_labelComboboxFile.Size = ((System.Drawing.Size)(resources.GetObject("ctrl_labelComboboxFile.Size")));
			this.ctrl_labelComboboxFile.TabIndex = ((int)(resources.GetObject("ctrl_labelComboboxFile.TabIndex")));
			this.ctrl_labelComboboxFile.Text = resources.GetString("ctrl_labelComboboxFile.Text");
			this.ctrl_labelComboboxFile.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ctrl_labelComboboxFile.TextAlign")));
			this.ctrl_labelComboboxFile.Visible = ((bool)(resources.GetObject("ctrl_labelComboboxFile.Visible")));
			// 
			// ctrl_ButtonOk
			// 
			this.ctrl_ButtonOk.AccessibleDescription = resources.GetString("ctrl_ButtonOk.AccessibleDescription");
			this.ctrl_ButtonOk.AccessibleName = resources.GetString("ctrl_ButtonOk.AccessibleName");
			this.ctrl_ButtonOk.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ctrl_ButtonOk.Anchor")));
			this.ctrl_ButtonOk.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ctrl_ButtonOk.BackgroundImage")));
			this.ctrl_ButtonOk.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ctrl_ButtonOk.Dock")));
			this.ctrl_ButtonOk.Enabled = ((bool)(resources.GetObject("ctrl_ButtonOk.Enabled")));
			this.errorProvider.SetError(this.ctrl_ButtonOk, resources.GetString("ctrl_ButtonOk.Error"));
			this.ctrl_ButtonOk.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("ctrl_ButtonOk.FlatStyle")));
			this.ctrl_ButtonOk.Font = ((System.Drawing.Font)(resources.GetObject("ctrl_ButtonOk.Font")));
			this.errorProvider.SetIconAlignment(this.ctrl_ButtonOk, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("ctrl_ButtonOk.IconAlignment"))));
			this.errorProvider.SetIconPadding(this.ctrl_ButtonOk, ((int)(resources.GetObject("ctrl_ButtonOk.IconPadding"))));
			this.ctrl_ButtonOk.Image = ((System.Drawing.Image)(resources.GetObject("ctrl_ButtonOk.Image")));
			this.ctrl_ButtonOk.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ctrl_ButtonOk.ImageAlign")));
			this.ctrl_ButtonOk.ImageIndex = ((int)(resources.GetObject("ctrl_ButtonOk.ImageIndex")));
			this.ctrl_ButtonOk.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ctrl_ButtonOk.ImeMode")));
			this.ctrl_ButtonOk.Location = ((System.Drawing.Point)(resources.GetObject("ctrl_ButtonOk.Location")));
			this.ctrl_ButtonOk.Name = "ctrl_ButtonOk";
			this.ctrl_ButtonOk.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ctrl_ButtonOk.RightToLeft")));
			this.ctrl_ButtonOk.Size = ((System.Drawing.Size)(resources.GetObject("ctrl_ButtonOk.Size")));
			this.ctrl_ButtonOk.TabIndex = ((int)(resources.GetObject("ctrl_ButtonOk.TabIndex")));
			this.ctrl_ButtonOk.Text = resources.GetString("ctrl_ButtonOk.Text");
			this.ctrl_ButtonOk.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ctrl_ButtonOk.TextAlign")));
			this.ctrl_ButtonOk.Visible = ((bool)(resources.GetObject("ctrl_ButtonOk.Visible")));
			this.ctrl_ButtonOk.Click += new System.EventHandler(this.OnActionButtonOk_Click);
			// 
			// ctrl_ButtonCancel
			// 
			this.ctrl_ButtonCancel.AccessibleDescription = resources.GetString("ctrl_ButtonCancel.AccessibleDescription");
			this.ctrl_ButtonCancel.AccessibleName = resources.GetString("ctrl_ButtonCancel.AccessibleName");
			this.ctrl_ButtonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ctrl_ButtonCancel.Anchor")));
			this.ctrl_ButtonCancel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ctrl_ButtonCancel.BackgroundImage")));
			this.ctrl_ButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.ctrl_ButtonCancel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ctrl_ButtonCancel.Dock")));
			this.ctrl_ButtonCancel.Enabled = ((bool)(resources.GetObject("ctrl_ButtonCancel.Enabled")));
			this.errorProvider.SetError(this.ctrl_ButtonCancel, resources.GetString("ctrl_ButtonCancel.Error"));
			this.ctrl_ButtonCancel.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("ctrl_ButtonCancel.FlatStyle")));
			this.ctrl_ButtonCancel.Font = ((System.Drawing.Font)(resources.GetObject("ctrl_ButtonCancel.Font")));
			this.errorProvider.SetIconAlignment(this.ctrl_ButtonCancel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("ctrl_ButtonCancel.IconAlignment"))));
			this.errorProvider.SetIconPadding(this.ctrl_ButtonCancel, ((int)(resources.GetObject("ctrl_ButtonCancel.IconPadding"))));
			this.ctrl_ButtonCancel.Image = ((System.Drawing.Image)(resources.GetObject("ctrl_ButtonCancel.Image")));
			this.ctrl_ButtonCancel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ctrl_ButtonCancel.ImageAlign")));
			this.ctrl_ButtonCancel.ImageIndex = ((int)(resources.GetObject("ctrl_ButtonCancel.ImageIndex")));
			this.ctrl_ButtonCancel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ctrl_ButtonCancel.ImeMode")));
			this.ctrl_ButtonCancel.Location = ((System.Drawing.Point)(resources.GetObject("ctrl_ButtonCancel.Location")));
			this.ctrl_ButtonCancel.Name = "ctrl_ButtonCancel";
			this.ctrl_ButtonCancel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ctrl_ButtonCancel.RightToLeft")));
			this.ctrl_ButtonCancel.Size = ((System.Drawing.Size)(resources.GetObject("ctrl_ButtonCancel.Size")));
			this.ctrl_ButtonCancel.TabIndex = ((int)(resources.GetObject("ctrl_ButtonCancel.TabIndex")));
			this.ctrl_ButtonCancel.Text = resources.GetString("ctrl_ButtonCancel.Text");
			this.ctrl_ButtonCancel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ctrl_ButtonCancel.TextAlign")));
			this.ctrl_ButtonCancel.Visible = ((bool)(resources.GetObject("ctrl_ButtonCancel.Visible")));
			// 
			// ctrl_listviewDocuments
			// 
			this.ctrl_listviewDocuments.AccessibleDescription = resources.GetString("ctrl_listviewDocuments.AccessibleDescription");
			this.ctrl_listviewDocuments.AccessibleName = resources.GetString("ctrl_listviewDocuments.AccessibleName");
			this.ctrl_listviewDocuments.Alignment = ((System.Windows.Forms.ListViewAlignment)(resources.GetObject("ctrl_listviewDocuments.Alignment")));
			this.ctrl_listviewDocuments.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ctrl_listviewDocuments.Anchor")));
			this.ctrl_listviewDocuments.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ctrl_listviewDocuments.BackgroundImage")));
			this.ctrl_listviewDocuments.CheckBoxes = true;
			this.ctrl_listviewDocuments.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ctrl_columnHeaderName,
            this.ctrl_columnHeaderType,
            this.ctrl_columnHeaderDate,
            this.ctrl_columnHeaderFolder,
            this.ctrl_columnHeaderId,
            this.ctrl_columnHeaderFiles,
            this.ctrl_columnHeaderSymbols});
			this.ctrl_listviewDocuments.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ctrl_listviewDocuments.Dock")));
			this.ctrl_listviewDocuments.Enabled = ((bool)(resources.GetObject("ctrl_listviewDocuments.Enabled")));
			this.errorProvider.SetError(this.ctrl_listviewDocuments, resources.GetString("ctrl_listviewDocuments.Error"));
			this.ctrl_listviewDocuments.Font = ((System.Drawing.Font)(resources.GetObject("ctrl_listviewDocuments.Font")));
			this.ctrl_listviewDocuments.FullRowSelect = true;
			this.ctrl_listviewDocuments.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
			this.ctrl_listviewDocuments.HideSelection = false;
			this.errorProvider.SetIconAlignment(this.ctrl_listviewDocuments, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("ctrl_listviewDocuments.IconAlignment"))));
			this.errorProvider.SetIconPadding(this.ctrl_listviewDocuments, ((int)(resources.GetObject("ctrl_listviewDocuments.IconPadding"))));
			this.ctrl_listviewDocuments.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ctrl_listviewDocuments.ImeMode")));
			this.ctrl_listviewDocuments.LabelWrap = ((bool)(resources.GetObject("ctrl_listviewDocuments.LabelWrap")));
			this.ctrl_listviewDocuments.Location = ((System.Drawing.Point)(resources.GetObject("ctrl_listviewDocuments.Location")));
			this.ctrl_listviewDocuments.Name = "ctrl_listviewDocuments";
			this.ctrl_listviewDocuments.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ctrl_listviewDocuments.RightToLeft")));
			this.ctrl_listviewDocuments.Size = ((System.Drawing.Size)(resources.GetObject("ctrl_listviewDocuments.Size")));
			this.ctrl_listviewDocuments.SmallImageList = this.ctrl_imageListType;
			this.ctrl_listviewDocuments.TabIndex = ((int)(resources.GetObject("ctrl_listviewDocuments.TabIndex")));
			this.ctrl_listviewDocuments.Text = resources.GetString("ctrl_listviewDocuments.Text");
			this.ctrl_listviewDocuments.View = System.Windows.Forms.View.Details;
			this.ctrl_listviewDocuments.Visible = ((bool)(resources.GetObject("ctrl_listviewDocuments.Visible")));
			this.ctrl_listviewDocuments.Click += new System.EventHandler(this.OnActionListView_SelectedIndexChanged);
			this.ctrl_listviewDocuments.ItemActivate += new System.EventHandler(this.OnActionListView_SelectedIndexChanged);
			this.ctrl_listviewDocuments.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.OnActionListviewDocuments_ColumnClick);
			this.ctrl_listviewDocuments.SelectedIndexChanged += new System.EventHandler(this.OnActionListView_SelectedIndexChanged);
			this.ctrl_listviewDocuments.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.OnActionListview_ItemCheck);
			// 
			// ctrl_columnHeaderName
			// 
			this.ctrl_columnHeaderName.Text = resources.GetString("ctrl_columnHeaderName.Text");
			this.ctrl_columnHeaderName.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("ctrl_columnHeaderName.TextAlign")));
			this.ctrl_columnHeaderName.Width = ((int)(resources.GetObject("ctrl_columnHeaderName.Width")));
			// 
			// ctrl_columnHeaderType
			// 
			this.ctrl_columnHeaderType.Text = resources.GetString("ctrl_columnHeaderType.Text");
			this.ctrl_columnHeaderType.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("ctrl_columnHeaderType.TextAlign")));
			this.ctrl_columnHeaderType.Width = ((int)(resources.GetObject("ctrl_columnHeaderType.Width")));
			// 
			// ctrl_columnHeaderDate
			// 
			this.ctrl_columnHeaderDate.Text = resources.GetString("ctrl_columnHeaderDate.Text");
			this.ctrl_columnHeaderDate.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("ctrl_columnHeaderDate.TextAlign")));
			this.ctrl_columnHeaderDate.Width = ((int)(resources.GetObject("ctrl_columnHeaderDate.Width")));
			// 
			// ctrl_columnHeaderFolder
			// 
			this.ctrl_columnHeaderFolder.Text = resources.GetString("ctrl_columnHeaderFolder.Text");
			this.ctrl_columnHeaderFolder.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("ctrl_columnHeaderFolder.TextAlign")));
			this.ctrl_columnHeaderFolder.Width = ((int)(resources.GetObject("ctrl_columnHeaderFolder.Width")));
			// 
			// ctrl_columnHeaderId
			// 
			this.ctrl_columnHeaderId.Text = resources.GetString("ctrl_columnHeaderId.Text");
			this.ctrl_columnHeaderId.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("ctrl_columnHeaderId.TextAlign")));
			this.ctrl_columnHeaderId.Width = ((int)(resources.GetObject("ctrl_columnHeaderId.Width")));
			// 
			// ctrl_columnHeaderFiles
			// 
			this.ctrl_columnHeaderFiles.Text = resources.GetString("ctrl_columnHeaderFiles.Text");
			this.ctrl_columnHeaderFiles.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("ctrl_columnHeaderFiles.TextAlign")));
			this.ctrl_columnHeaderFiles.Width = ((int)(resources.GetObject("ctrl_columnHeaderFiles.Width")));
			// 
			// ctrl_columnHeaderSymbols
			// 
			this.ctrl_columnHeaderSymbols.Text = resources.GetString("ctrl_columnHeaderSymbols.Text");
			this.ctrl_columnHeaderSymbols.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("ctrl_columnHeaderSymbols.TextAlign")));
			this.ctrl_columnHeaderSymbols.Width = ((int)(resources.GetObject("ctrl_columnHeaderSymbols.Width")));
			// 
			// ctrl_imageListType
			// 
			this.ctrl_imageListType.ImageSize = ((System.Drawing.Size)(resources.GetObject("ctrl_imageListType.ImageSize")));
			this.ctrl_imageListType.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ctrl_imageListType.ImageStream")));
			this.ctrl_imageListType.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// ctrl_Filename
			// 
			this.ctrl_Filename.AccessibleDescription = resources.GetString("ctrl_Filename.AccessibleDescription");
			this.ctrl_Filename.AccessibleName = resources.GetString("ctrl_Filename.AccessibleName");
			this.ctrl_Filename.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ctrl_Filename.Anchor")));
			this.ctrl_Filename.AutoSize = ((bool)(resources.GetObject("ctrl_Filename.AutoSize")));
			this.ctrl_Filename.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ctrl_Filename.BackgroundImage")));
			this.ctrl_Filename.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ctrl_Filename.Dock")));
			this.ctrl_Filename.Enabled = ((bool)(resources.GetObject("ctrl_Filename.Enabled")));
			this.errorProvider.SetError(this.ctrl_Filename, resources.GetString("ctrl_Filename.Error"));
			this.ctrl_Filename.Font = ((System.Drawing.Font)(resources.GetObject("ctrl_Filename.Font")));
			this.errorProvider.SetIconAlignment(this.ctrl_Filename, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("ctrl_Filename.IconAlignment"))));
			this.errorProvider.SetIconPadding(this.ctrl_Filename, ((int)(resources.GetObject("ctrl_Filename.IconPadding"))));
			this.ctrl_Filename.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ctrl_Filename.ImeMode")));
			this.ctrl_Filename.Location = ((System.Drawing.Point)(resources.GetObject("ctrl_Filename.Location")));
			this.ctrl_Filename.MaxLength = ((int)(resources.GetObject("ctrl_Filename.MaxLength")));
			this.ctrl_Filename.Multiline = ((bool)(resources.GetObject("ctrl_Filename.Multiline")));
			this.ctrl_Filename.Name = "ctrl_Filename";
			this.ctrl_Filename.PasswordChar = ((char)(resources.GetObject("ctrl_Filename.PasswordChar")));
			this.ctrl_Filename.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ctrl_Filename.RightToLeft")));
			this.ctrl_Filename.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("ctrl_Filename.ScrollBars")));
			this.ctrl_Filename.Size = ((System.Drawing.Size)(resources.GetObject("ctrl_Filename.Size")));
			this.ctrl_Filename.TabIndex = ((int)(resources.GetObject("ctrl_Filename.TabIndex")));
			this.ctrl_Filename.Text = resources.GetString("ctrl_Filename.Text");
			this.ctrl_Filename.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("ctrl_Filename.TextAlign")));
			this.ctrl_Filename.Visible = ((bool)(resources.GetObject("ctrl_Filename.Visible")));
			this.ctrl_Filename.WordWrap = ((bool)(resources.GetObject("ctrl_Filename.WordWrap")));
			this.ctrl_Filename.TextChanged += new System.EventHandler(this.OnActionFilename_TextChanged);
			// 
			// ctrl_checkboxShowReferences
			// 
			this.ctrl_checkboxShowReferences.AccessibleDescription = resources.GetString("ctrl_checkboxShowReferences.AccessibleDescription");
			this.ctrl_checkboxShowReferences.AccessibleName = resources.GetString("ctrl_checkboxShowReferences.AccessibleName");
			this.ctrl_checkboxShowReferences.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ctrl_checkboxShowReferences.Anchor")));
			this.ctrl_checkboxShowReferences.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("ctrl_checkboxShowReferences.Appearance")));
			this.ctrl_checkboxShowReferences.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ctrl_checkboxShowReferences.BackgroundImage")));
			this.ctrl_checkboxShowReferences.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ctrl_checkboxShowReferences.CheckAlign")));
			this.ctrl_checkboxShowReferences.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ctrl_checkboxShowReferences.Dock")));
			this.ctrl_checkboxShowReferences.Enabled = ((bool)(resources.GetObject("ctrl_checkboxShowReferences.Enabled")));
			this.errorProvider.SetError(this.ctrl_checkboxShowReferences, resources.GetString("ctrl_checkboxShowReferences.Error"));
			this.ctrl_checkboxShowReferences.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("ctrl_checkboxShowReferences.FlatStyle")));
			this.ctrl_checkboxShowReferences.Font = ((System.Drawing.Font)(resources.GetObject("ctrl_checkboxShowReferences.Font")));
			this.errorProvider.SetIconAlignment(this.ctrl_checkboxShowReferences, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("ctrl_checkboxShowReferences.IconAlignment"))));
			this.errorProvider.SetIconPadding(this.ctrl_checkboxShowReferences, ((int)(resources.GetObject("ctrl_checkboxShowReferences.IconPadding"))));
			this.ctrl_checkboxShowReferences.Image = ((System.Drawing.Image)(resources.GetObject("ctrl_checkboxShowReferences.Image")));
			this.ctrl_checkboxShowReferences.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ctrl_checkboxShowReferences.ImageAlign")));
			this.ctrl_checkboxShowReferences.ImageIndex = ((int)(resources.GetObject("ctrl_checkboxShowReferences.ImageIndex")));
			this.ctrl_checkboxShowReferences.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ctrl_checkboxShowReferences.ImeMode")));
			this.ctrl_checkboxShowReferences.Location = ((System.Drawing.Point)(resources.GetObject("ctrl_checkboxShowReferences.Location")));
			this.ctrl_checkboxShowReferences.Name = "ctrl_checkboxShowReferences";
			this.ctrl_checkboxShowReferences.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ctrl_checkboxShowReferences.RightToLeft")));
			this.ctrl_checkboxShowReferences.Size = ((System.Drawing.Size)(resources.GetObject("ctrl_checkboxShowReferences.Size")));
			this.ctrl_checkboxShowReferences.TabIndex = ((int)(resources.GetObject("ctrl_checkboxShowReferences.TabIndex")));
			this.ctrl_checkboxShowReferences.Text = resources.GetString("ctrl_checkboxShowReferences.Text");
			this.ctrl_checkboxShowReferences.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ctrl_checkboxShowReferences.TextAlign")));
			this.ctrl_checkboxShowReferences.Visible = ((bool)(resources.GetObject("ctrl_checkboxShowReferences.Visible")));
			this.ctrl_checkboxShowReferences.CheckedChanged += new System.EventHandler(this.OnActionCheckboxShowReferences_CheckedChanged);
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			this.errorProvider.Icon = ((System.Drawing.Icon)(resources.GetObject("errorProvider.Icon")));
			// 
			// FormImportAndExport
			// 
			this.AcceptButton = this.ctrl_ButtonOk;
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.CancelButton = this.ctrl_ButtonCancel;
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.ctrl_checkboxShowReferences);
			this.Controls.Add(this.ctrl_Filename);
			this.Controls.Add(this.ctrl_listviewDocuments);
			this.Controls.Add(this.ctrl_ButtonChooseFile);
			this.Controls.Add(this.ctrl_ButtonCancel);
			this.Controls.Add(this.ctrl_ButtonOk);
			this.Controls.Add(this.ctrl_labelComboboxFile);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximizeBox = false;
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimizeBox = false;
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "FormImportAndExport";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.ShowInTaskbar = false;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.ResumeLayout(false);

		}
		#region Update Solutions
		/// <summary>
        /// Updates all elements
        /// </summary>
		protected virtual void UpdateUI() {}

		/// <summary/>
		protected void UpdateListView() {
			// Every document held by the transfer object is shown, checked or not.
			UpdateListView(transfer.Documents);
		}

		/// <summary>Erases old and inserts new listviewitems</summary>
		protected void UpdateListView(IEnumerable documents) {
			// The selection is kept as row positions, because Clear discards the row objects. If
			// reference rows appear or vanish, the same positions can point at other rows:
			// document B at index 2 moves to index 1 once A's reference row is hidden, and index 2
			// then selects the next row.
			int[] selectedIndices = GetSelectedIndices();

			ctrl_listviewDocuments.Items.Clear();
			BeforeAddDocNodes();
			AddDocNodesToList(documents);
			SetSelectedIndices(selectedIndices);

			// UpdateUI comes last so subclasses see the final rows and the restored selection.
			UpdateUI();
		}

		/// <summary/>
		protected virtual void BeforeAddDocNodes() {}

		/// <summary/>
		private void SetSelectedIndices(int[] selectedIndices) {
			BeginUpdate();
			ListView.ListViewItemCollection itemCol = ctrl_listviewDocuments.Items;
			foreach (int index in selectedIndices) {
				// Positions past the new row count are skipped; a saved index 5 with three rows
				// selects nothing.
				if (index >= 0 && index < itemCol.Count) {
					ListViewItem item = itemCol[index];
					item.Selected = true;
				}
			}
			EndUpdate();
		}

		/// <summary/>
		private int[] GetSelectedIndices() {
			ListView.SelectedIndexCollection selectedIndexCol = ctrl_listviewDocuments.SelectedIndices;
			// The indices are copied because SelectedIndices is live and is emptied when the rows
			// are cleared.
			int[] result = new int[selectedIndexCol.Count];
			int index = 0;
			foreach (int selectedIndex in selectedIndexCol) {
				result[index] = selectedIndex;
				index++;
			}
			return result;
		}
		/// <summary/>
		protected void BeginUpdate() {
			ctrl_listviewDocuments.BeginUpdate();
			// The flag is not counted: an inner EndUpdate would clear it while an outer pair is
			// still open, so pairs must not be nested.
			isUpdating = true;
		}

		/// <summary/>
		protected void EndUpdate() {
			isUpdating = false;
			ctrl_listviewDocuments.EndUpdate();
		}

		/// <summary/>
		protected ArrayList RemoveNonSelectedDocs(ArrayList docs) {
			// The loop walks the original list and removes from a copy, so removal never disturbs
			// the enumeration.
			ArrayList result = new ArrayList(docs);
			foreach (DocNode doc in docs) {
				bool select = transfer.GetCheckStateForDoc(doc);
				if (!select) {
					result.Remove(doc);
				}
			}
			return result;
		}

		/// <summary/>
		protected StringDictionary RemoveNonSelectedReferences(StringDictionary list) {
			// StringDictionary lowercases its keys, so the check state is looked up with the
			// lowercased path and without a document.
			StringDictionary result = Helpers.CopyStringDictonary(list);
			foreach (DictionaryEntry entry in list) {
				bool select = transfer.GetCheckStateForFile(entry.Key.ToString());
				if (!select) {
					result.Remove(entry.Key.ToString());
				}
			}	
			return result;
		}

		/// <summary/>
		protected ArrayList GetAllListItemsForDoc(DocNode doc) {
			// Returns the document's own row and its reference rows in current display order; rows
			// whose Tag is not a TagState are skipped.
			ArrayList result = new ArrayList();
			foreach (ListViewItem item in ctrl_listviewDocuments.Items) {
				TagState tagState = item.Tag as TagState;
				if (tagState != null && tagState.Doc == doc) {
					result.Add(item);
				}
			}
			return result;
		}

		/// <summary>
		///  Activates the errorprovider for given control
		///  (shows exclamation point at right side of given control)
		/// </summary>
		protected void SetErrorProvider(Control control, bool showError, string resErrorMsg) {
			// resErrorMsg is a resource key, not display text; passing an empty message removes
			// the icon from the control.
			if (showError) {
				errorProvider.SetError(control, ResMgr.GetString(resErrorMsg));
			} else {
				errorProvider.SetError(control, String.Empty);
			}
		}

		/// <summary>
		/// Changing selection (for updating buttons)
		/// </summary>
		private void OnActionListView_SelectedIndexChanged(object sender, EventArgs e) {
			// Wired to Click, ItemActivate and SelectedIndexChanged, so one click can call
			// UpdateUI more than once.
			UpdateUI();
		}

		/// <summary/>
		protected virtual void OnActionListview_ItemCheck(object sender, ItemCheckEventArgs e) {
		}

		/// <summary>
		/// Additionally show references
		/// </summary>
		private void OnActionCheckboxShowReferences_CheckedChanged(object sender, EventArgs e) {
			// A full rebuild is needed because reference rows are only created while the list is
			// being built.
			UpdateListView();
		}

		/// <summary/>
		protected string Filename {
			// Returns the raw text box contents, without trimming or validation.
			get {return ctrl_Filename.Text;}
		}

		/// <summary/>
		protected virtual void OnActionButtonOk_Click(object sender, EventArgs e) {}
		#endregion

		#region Listviewsorting
		/// <summary>
        /// Sorts Columns
        /// </summary>
		private void OnActionListviewDocuments_ColumnClick(object sender, ColumnClickEventArgs e) {
			ListView listview = (ListView)sender;

            // Clicking the same column again flips its direction; a new column always starts
            // ascending. Clicking column 2 twice sorts it ascending, then descending.
            if (e.Column == lvwColumnSorter.SortColumn) {
				// Reverse the current sort direction for this column.
				if (lvwColumnSorter.Order == SortOrder.Ascending) {
					lvwColumnSorter.Order = SortOrder.Descending;
				} else {
					lvwColumnSorter.Order = SortOrder.Ascending;
				}
			} else {
                lvwColumnSorter.SortColumn = e.Column;
                lvwColumnSorter.Order = SortOrder.Ascending;
			}

			// Perform the sort with these new sort options.
            listview.Sort();
		}
		#endregion

		/// <summary>
		/// Button action when choosing a file
		/// </summary>
		private void OnActionButtonChooseFile_Click(object sender, EventArgs e) {
			// Here the chooser button only refreshes the UI state.
			UpdateUI();
		}

		/// <summary/>
		protected virtual void OnActionFilename_TextChanged(object sender, EventArgs e) {}

		/// <summary/>
		internal class TagState : IComparable {
			/// <summary/>
			private enum TagType { Doc, Reference }

			/// <summary/>
            private TagType tagType;

			/// <summary/>
			private DocNode doc;

			/// <summary/>
			private string referenceFile;

			/// <summary/>
			public TagState(DocNode doc) {
				// The kind is fixed at construction; a document row never has a reference file.
				this.tagType = TagType.Doc;
				this.doc = doc;
			}

            /// <summary/>
			public TagState(DocNode doc, string referenceFile) {
				this.tagType = TagType.Reference;
				this.doc = doc;
				this.referenceFile = referenceFile;
			}

			/// <summary/>
			public bool IsDoc { get {return tagType == TagType.Doc;} }
			
			/// <summary/>
			public bool IsReference { get {return tagType == TagType.Reference;} }
			
			/// <summary/>
			public DocNode Doc { get {return doc;} }
			
			/// <summary/>
			public string ReferenceFile { get {return referenceFile;} }

			/// <summary/>
			public int CompareTo(object obj) {
				// Rows are ordered by document name, then each document row comes before its
				// reference rows, then reference paths are compared. For document A with a.txt and
				// b.txt and document B, the order is A, a.txt, b.txt, B. Any object that is not a
				// TagState makes this one sort first.
				if (obj is TagState) {
					TagState other = (TagState)obj;
					int resultDoc = this.Doc.Name.CompareTo(other.Doc.Name);
					if (resultDoc != 0) return resultDoc;
					if (IsDoc && other.IsDoc) return 0;
					if (IsDoc) return -1;
					if (other.IsDoc) return 1;
					return String.Compare(referenceFile, other.referenceFile);
				} else {
					return -1;
				}
			}
		}
	}
}
