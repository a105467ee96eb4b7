/*
 * Shows the children of one document folder as a details list, choosing a column set from the
 * folder's node type and mapping each column to a DocNodeInfo value that both the cell text and
 * the sort comparer read. Fill is the entry point: it rebuilds columns when the set changes,
 * re-adds items with each node in the item's Tag, restores the previous selection and installs a
 * default sort. The nested ItemDragger holds the items being dragged or cut or copied. Drag and
 * drop and Paste both end in DropItemsOn, which moves or copies nodes with per-node overwrite
 * prompts and then refills the view. Label editing, the properties dialog and the clipboard checks
 * all work from the Tag nodes of the current selection.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

using ObdaRa.Coach.Utils;
using ObdaRa.Shared.Tools;

namespace ObdaRa.Coach.Doc {
public class ListViewDocExplorer : ListView {

	/// <summary>
	/// Folder whose children are shown; Refill, Paste, CanPaste and RestoreSortOrder read it, and
	/// each Fill sets it, even to null.
	/// </summary>
	private DocNode m_folderParent = null;
	/// <summary>
	/// Pending cut or copy, null when nothing is on the clipboard; replaced by each Cut or Copy and
	/// cleared after a successful cut-paste or once all its nodes are deleted.
	/// </summary>
	private ItemDragger m_clipboard = null;

	#region Controls

	private ImageList m_ilSmall;
	private System.ComponentModel.IContainer components;
	private ImageList m_ilLarge;
	/// <summary>
	/// Node type handed to the child filter; the default Doc shows every child, any other value
	/// narrows the list.
	/// </summary>
	private DocNodeType m_docNodeType = DocNodeType.Doc;
	#endregion

	#region Columns

	/// <summary>
	/// Maps each ColumnHeader to its ColumnType; GetColumnDocNodeInfo and SaveColumnLayout read it.
	/// </summary>
	private Hashtable m_mapCol2Type;
	/// <summary>
	/// Reverse map, used to find the ID column header for the default sort; both maps are cleared
	/// and rebuilt together in UpdateColumns.
	/// </summary>
	private Hashtable m_mapType2Col;
	/// <summary>
	/// Column set currently inserted; it starts at Default, and Columns.Count == 0 still makes the
	/// first Fill insert columns.
	/// </summary>
	private ColumnConfig m_colConfig;

	private enum ColumnConfig {
		Default,
		DocList,
		Recent,
		External,
		Recycle
	}
	
	private enum ColumnType {
		ID,
		Name,
		Folder,
		Date,
		DateAccess,
		DateDel,
		Note,
		Author,
		Animation
	}


	/// <summary>
	/// Indexed by the ordinal of ColumnConfig, so the rows must keep the enum's order Default,
	/// DocList, Recent, External, Recycle. The first entry of each row becomes column 0, whose text
	/// is the item label.
	/// </summary>
	static ColumnType[][]
		m_colConfig2Type = new ColumnType[][] {
			new ColumnType[] {
					ColumnType.Name,
					ColumnType.ID,
					ColumnType.Date,
					ColumnType.Author,
					ColumnType.Animation,
					ColumnType.Note
			},
			new ColumnType[] {
					ColumnType.Name,
					ColumnType.Folder,
					ColumnType.ID,
					ColumnType.Date,
					ColumnType.Author,
					ColumnType.Animation,
					ColumnType.Note
			},
			new ColumnType[] {
					ColumnType.Name,
					ColumnType.Folder,
					ColumnType.ID,
					ColumnType.DateAccess,
					ColumnType.Author,
					ColumnType.Animation,
					ColumnType.Note
			},
			new ColumnType[] {
					ColumnType.Name,
					ColumnType.Date,
					ColumnType.Author
			},
			new ColumnType[] {
					ColumnType.Name,
					ColumnType.Folder,
					ColumnType.ID,
					ColumnType.DateDel,
					ColumnType.Author,
					ColumnType.Animation,
					ColumnType.Note
			}
		};

	/// <summary>
	/// Indexed by the ordinal of ColumnType, so it must keep the enum's order; DateAccess and
	/// DateDel both read LastAccessTime.
	/// </summary>
	static DocNodeInfo[]
		m_colTypeDocNodeInfo = new DocNodeInfo[] {
			DocNodeInfo.DocID,
			DocNodeInfo.Name,
			DocNodeInfo.DocFolderName,
			DocNodeInfo.ModificationTime,
			DocNodeInfo.LastAccessTime,
			DocNodeInfo.LastAccessTime,
			DocNodeInfo.Note,
			DocNodeInfo.Author,
			DocNodeInfo.DocAnimationData
		};

	/// <summary>
	/// Static, so widths saved by SaveColumnLayout are shared by every instance and survive
	/// switching column sets; indexed by ColumnType ordinal.
	/// </summary>
	static int[] m_colWidths;
	/// <summary>
	/// Localized header texts, indexed by ColumnType ordinal like m_colWidths.
	/// </summary>
	string[] m_colNames;

	#endregion

	#region Constructor

	public ListViewDocExplorer() {
		InitializeComponent();
		InitializeControl();
	}

	private void InitializeComponent() {
		this.components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ListViewDocExplorer));
		this.m_ilSmall = new System.Windows.Forms.ImageList(this.components);
		this.m_ilLarge = new System.Windows.Forms.ImageList(this.components);
		this.SuspendLayout();
		// 
		// m_ilSmall
		// 
		this.m_ilSmall.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_ilSmall.ImageStream")));
		this.m_ilSmall.TransparentColor = System.Drawing.Color.Transparent;
		this.m_ilSmall.Images.SetKeyName(0, "");
		this.m_ilSmall.Images.SetKeyName(1, "");
		this.m_ilSmall.Images.SetKeyName(2, "");
		this.m_ilSmall.Images.SetKeyName(3, "");
		this.m_ilSmall.Images.SetKeyName(4, "");
		this.m_ilSmall.Images.SetKeyName(5, "");
		this.m_ilSmall.Images.SetKeyName(6, "");
		// 
		// m_ilLarge
		// 
		this.m_ilLarge.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_ilLarge.ImageStream")));
		this.m_ilLarge.TransparentColor = System.Drawing.Color.Transparent;
		this.m_ilLarge.Images.SetKeyName(0, "");
		this.m_ilLarge.Images.SetKeyName(1, "");
		this.m_ilLarge.Images.SetKeyName(2, "");
		this.m_ilLarge.Images.SetKeyName(3, "");
		this.m_ilLarge.Images.SetKeyName(4, "");
		this.m_ilLarge.Images.SetKeyName(5, "");
		this.m_ilLarge.Images.SetKeyName(6, "");
		// 
		// ListViewDocExplorer
		// 
		this.AllowColumnReorder = true;
		this.HideSelection = false;
		this.LabelEdit = true;
		this.LargeImageList = this.m_ilLarge;
		this.SmallImageList = this.m_ilSmall;
		this.View = System.Windows.Forms.View.Details;
		this.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.ListViewDocExplorer_ColumnClick);
		this.Enter += new System.EventHandler(this.ListViewDocExplorer_Enter);
		this.ResumeLayout(false);

	}

	private void InitializeControl() {
		InitColumns();
		// use LostFocus event because Leave event occurs after OK button got focus
		this.LostFocus += new System.EventHandler(ListViewDocExplorer_LostFocus);
	}

	private void InitColumns() {
		// Defaults are set only once per process because the array is static; later instances keep
		// the widths saved by earlier ones.
		if(m_colWidths == null) {
			m_colWidths = new int[] {
				40,		// ID
				150,	// Name
				80, 	// Folder
				115,	// Date
				115,	// DateAccess
				115,	// DateDel
				135,	// Note
				80,		// Author
				80		// Animation
			};
		}

		m_colNames = new string[] {
			ResMgr.GetString("UI_DocExplorer_Col_ID"),
			ResMgr.GetString("UI_DocExplorer_Col_Name"),
			ResMgr.GetString("UI_DocExplorer_Col_Folder"),
			ResMgr.GetString("UI_DocExplorer_Col_Date"),
			ResMgr.GetString("UI_DocExplorer_Col_DateAccess"),
			ResMgr.GetString("UI_DocExplorer_Col_DateDel"),
			ResMgr.GetString("UI_DocExplorer_Col_Note"),
			ResMgr.GetString("UI_DocExplorer_Col_Author"),
			ResMgr.GetString("UI_DocExplorer_Col_Animation")
		};

		m_mapCol2Type = new Hashtable(7);
		m_mapType2Col = new Hashtable(7);
	}

	private void InsertColumns(ColumnConfig colConfig) {
		ColumnHeader column;
		int iCol;
		// Adds headers in the order of the config's row and records both map directions; for
		// example, Recent adds Name, Folder, ID, DateAccess, Author, Animation and Note with
		// widths 150, 80, 40, 115, 80, 80 and 135 on first use.
		foreach(ColumnType colType in m_colConfig2Type[(int)colConfig]) {
			column = new ColumnHeader();
			iCol = (int) colType;
			column.Text = m_colNames[iCol];
			column.Width = m_colWidths[iCol];
			Columns.Add(column);
			m_mapCol2Type[column] = colType;
			m_mapType2Col[colType] = column;
		}
		m_colConfig = colConfig;
	}

	/// <summary>
	/// Returns true only when the headers were rebuilt, which tells Fill that any existing sorter
	/// refers to old column indexes. Widths are saved before Clear, so a user resize carries over
	/// to the next time that column type appears.
	/// </summary>
	private bool UpdateColumns(ColumnConfig colConfig) {
		if(colConfig != m_colConfig || Columns.Count == 0) {
			if(Columns.Count > 0) {
				SaveColumnLayout();
				Columns.Clear();
				m_mapCol2Type.Clear();
				m_mapType2Col.Clear();
			}
			InsertColumns(colConfig);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Copies each header's current width back into the shared width table by column type; headers
	/// missing from the map are skipped.
	/// </summary>
	public void SaveColumnLayout() {
		int iCol;
		foreach(ColumnHeader column in Columns) {
			if(m_mapCol2Type.ContainsKey(column)) {
				iCol = (int) m_mapCol2Type[column];
				if(iCol >= 0 && iCol < m_colWidths.Length) {
					m_colWidths[iCol] = column.Width;
				}
			}
		}
	}

	#endregion

	#region Public interface

	/// <summary>
	/// A null folder empties the list and keeps the current column set.
	/// </summary>
	public void Fill(DocNode folder) {
		m_folderParent = folder;
		
		// Remember selection
		ArrayList listSelected = null;
		// Selection is remembered by node reference (the item Tag) because Items.Clear discards
		// the items themselves; each new item is selected if the remembered list Contains its
		// node.
		int n = SelectedIndices.Count;
		if(n != 0) {
			listSelected = new ArrayList(n);
			for(int i = 0; i < n; i++) {
				listSelected.Add(SelectedItems[i].Tag);
			}
		}
		
		// Fill structure
		BeginUpdate();
		try {
			Items.Clear();
			
			ColumnConfig colConfig = m_colConfig;
			if(folder != null) {
				switch(folder.NodeType) {
				case DocNodeType.FolderAll:
				case DocNodeType.FolderFavorites:
				case DocNodeType.FolderSearch:
					colConfig = ColumnConfig.DocList;
					break;
				case DocNodeType.FolderRecent:
					colConfig = ColumnConfig.Recent;
					break;
				case DocNodeType.FolderExternal:
					colConfig = ColumnConfig.External;
					break;
				case DocNodeType.FolderRecycle:
					colConfig = ColumnConfig.Recycle;
					break;
				default:
					colConfig = ColumnConfig.Default;
					break;
				}
			}

			// The sorter is dropped when columns changed, since its index would point at another
			// column, when no folder is shown, and for the recent folder, whose child order is
			// kept as returned.
			if(UpdateColumns(colConfig) || (folder == null) || (folder.NodeType == DocNodeType.FolderRecent)) {
				ListViewItemSorter = null;
			}

			if(folder != null) {
				// Fill view
				DocFilter filter = DocFilter.FilterAll;
				// Any narrower type filters children to user folders, action-search folders and
				// that type, so folders stay listed.
				if(m_docNodeType != DocNodeType.Doc) {
					filter = new DocFilterNodeType(
						DocNodeType.FolderUser,
						DocNodeType.FolderActionSearch,
						m_docNodeType);
				}
				foreach(DocNode node in folder.GetChildren(filter)) {
					AddNode(node, (listSelected != null) && listSelected.Contains(node));
				}
				// Sorts by ID only when nothing set a sorter, so a sort the user chose persists
				// across refills of the same column set.
				RestoreSortOrder();
			}
		} finally {
			EndUpdate();
		}

	}

	/// <summary>
	/// Re-reads the current folder; does nothing when no folder has been filled yet.
	/// </summary>
	private void Refill() {
		if(m_folderParent != null) {
			Fill(m_folderParent);
		}
	}

	private void AddNode(DocNode node, bool select) {
		ListViewItem item = MakeNodeItem(node);
		Items.Add(item);
		if(select) {
			item.Selected = true;
		}
	}

	/// <summary>
	/// Public counterpart of AddNode that puts the new item at index 0 and returns it.
	/// </summary>
	public ListViewItem InsertDocNode(DocNode node) {
		ListViewItem item = MakeNodeItem(node);
		Items.Insert(0, item);
		return item;
	}

	/// <summary>
	/// Builds cell texts in Columns collection order, column 0 into the item text and the rest into
	/// subitems, so columns must be inserted before items are made.
	/// </summary>
	private ListViewItem MakeNodeItem(DocNode node) {
		DocNodeInfo info = GetColumnDocNodeInfo(0);
		ListViewItem item = new ListViewItem(GetNodeInfoString(node, info), GetNodeImage(node));
		
		for(int i = 1; i < Columns.Count; i++) {
			info = GetColumnDocNodeInfo(i);
			item.SubItems.Add(GetNodeInfoString(node, info));
		}
		item.Tag = node;
		return item;
	}

	/// <summary>
	/// Flattens line breaks and caps the text at 256 characters; for example "a\r\nb" becomes "a\r
	/// b" after the first Replace and "a b" after the second.
	/// </summary>
	private string GetNodeInfoString(DocNode node, DocNodeInfo info) {
		string strNodeInfo = node.GetInfoString(info).Replace('\n', ' ').Replace("\r", "");
		if(strNodeInfo.Length > 256) {
			strNodeInfo = strNodeInfo.Substring(0, 256);
		}
		return strNodeInfo;
	}

	/// <summary>
	/// Returns an index into both image lists; documents with animation data get 6 instead of 3,
	/// and any other node type gets -1, which shows no image.
	/// </summary>
	private int GetNodeImage(DocNode node) {
		DocNodeType type = node.NodeType;
		switch(type) {
		case DocNodeType.FolderUser:
			return 1;
		case DocNodeType.FolderActionSearch:
			return 2;
		case DocNodeType.Doc:
		case DocNodeType.DocExercise:
			if(node.GetInfo(DocNodeInfo.DocAnimationData) != null) return 6;
			return 3;
		case DocNodeType.DocExerciseTemplate:
			return 4;
		case DocNodeType.DocExtern:
			return 5;
		}
		return -1;
	}


	/// <summary>
	/// colIndex is the Columns collection index, which does not change when the user drags columns
	/// into another display order.
	/// </summary>
	private DocNodeInfo GetColumnDocNodeInfo(int colIndex) {
		ColumnType type = (ColumnType) m_mapCol2Type[Columns[colIndex]];
		return m_colTypeDocNodeInfo[(int)type];
	}

	/// <summary>
	/// Call before a node is deleted so the clipboard never holds a removed node; it recurses
	/// through children because a deleted folder takes its contents with it. Once the clipboard
	/// empties it is freed, and the recursive calls then stop at the null check.
	/// </summary>
	public void PrepareDeleteNode(DocNode node) {
		if(m_clipboard != null) {
			if(m_clipboard.DeleteNode(node)) {
				FreeClipboard();
			}
			foreach(DocNode child in node.Children) {
				PrepareDeleteNode(child);
			}
		}
	}

	/// <summary>
	/// Write-only; refills only when the value actually changes.
	/// </summary>
	public DocNodeType DocNodeTypeFilter {
		set {
			if(m_docNodeType != value) {
				m_docNodeType = value;
				Refill();
			}
		}
	}
	#endregion

	#region Events

	/// <summary>
	/// The first click installs a comparer, which the ListView applies by sorting at once; later
	/// clicks reuse the same object, so Sort must be called explicitly after ReInit.
	/// </summary>
	private void ListViewDocExplorer_ColumnClick(object sender, ColumnClickEventArgs e) {
		DocNodeInfo info = GetColumnDocNodeInfo(e.Column);
		if(ListViewItemSorter == null) {
			ListViewItemSorter = new ItemComparer(e.Column, info);
		} else {
			((ItemComparer)ListViewItemSorter).ReInit(e.Column, info);
			Sort();
		}
	}

	private void RestoreSortOrder() {
		// Restore sort order if not sorted yet
		if(ListViewItemSorter == null && m_folderParent != null && m_folderParent.NodeType != DocNodeType.FolderRecent) {
			ColumnHeader sortColumn = (ColumnHeader) m_mapType2Col[ColumnType.ID];
			if(sortColumn != null && sortColumn.Index >= 0) {
				ListViewItemSorter = new ItemComparer(sortColumn.Index,
					GetColumnDocNodeInfo(sortColumn.Index));
			}
		}
	}

	/// <summary>
	/// Sorts by the DocNode value behind a column, so dates and numbers compare by value rather
	/// than by their text.
	/// </summary>
	private class ItemComparer : IComparer {
		private int m_col;
		private DocNodeInfo m_info;
		private bool m_descending;

		public ItemComparer(int col, DocNodeInfo info) {
			m_col = col;
			m_info = info;
			m_descending = false;
		}

		/// <summary>
		/// Clicking the same column twice gives ascending then descending; clicking another column
		/// restarts ascending.
		/// </summary>
		public void ReInit(int col, DocNodeInfo info) {
			m_info = info;
			if(col == m_col) {
				// same column clicked again: toggle direction
				m_descending = !m_descending;
			} else {
				m_col = col;
				m_descending = false;
			}
		}

		public int Compare(object x, object y) {
			ListViewItem itemX = (ListViewItem) x;
			ListViewItem itemY = (ListViewItem) y;
			DocNode nodeX = (DocNode) itemX.Tag;
			DocNode nodeY = (DocNode) itemY.Tag;

			// Folders come first
			if(nodeX.IsFolder) {
				if(!nodeY.IsFolder) return -1;
			} else if(nodeY.IsFolder) {
				return 1;
			}

			object valueX = nodeX.GetInfo(m_info);
			object valueY = nodeY.GetInfo(m_info);
			// Two null values fall back to the names; for example, two documents without notes,
			// sorted by Note, are ordered by Name.
			if(valueX == null && valueY == null && m_info != DocNodeInfo.Name) {
				valueX = nodeX.GetInfo(DocNodeInfo.Name);
				valueY = nodeY.GetInfo(DocNodeInfo.Name);
			}

			// -2 marks an undecided result: both values null, or a non-null valueX that is not
			// IComparable. Nulls sort before values, and reference-equal values compare equal.
			int result = -2;
			if(valueX != null || valueY != null) {
				if(valueX == valueY) {
					result = 0;
				} else if(valueX == null) {
					result = -1;
				} else if(valueY == null) {
					result = 1;
				} else if(valueX is IComparable) {
					result = ((IComparable)valueX).CompareTo(valueY);
				}
			}
			if(result == -2) {
				// fall back to displayed text
				result = string.Compare(itemX.SubItems[m_col].Text, itemY.SubItems[m_col].Text);
			}
			return m_descending ? -result : result;
		}
	}

	#endregion

	#region Manipulation of selection

	/// <summary>
	/// Control whose focus is checked when the list loses focus; set through SetOKButton.
	/// </summary>
	private Control m_ctrlOK;

	public void SetOKButton(Control ctrlOK) {
		m_ctrlOK = ctrlOK;
	}

	// Workaround for LostFocus problem: LostFocus occurrs after form is deactivated
	private void ListViewDocExplorer_LostFocus(object sender, EventArgs e) {
		// Remember if OK button had focus before this list control was entered
		m_hadFocusOnOK = (m_ctrlOK != null && m_ctrlOK.Focused);
	}

	// Workaround for LostFocus problem: Called when entered
	private void ListViewDocExplorer_Enter(object sender, EventArgs e) {
		ResetFocusOnOK();
	}

	/// <summary>
	/// True when the OK control was focused at the list's last LostFocus; cleared on Enter or by
	/// ResetFocusOnOK.
	/// </summary>
	private bool m_hadFocusOnOK;

	public bool HadFocusOnOK {
		get { return m_hadFocusOnOK; }
	}

	public void ResetFocusOnOK() {
		m_hadFocusOnOK = false;
	}

	public bool HasSelection() {
		return SelectedIndices.Count > 0;
	}

	public bool HasSingleSelection() {
		return SelectedIndices.Count == 1;
	}

	public bool HasMultipleSelection() {
		return SelectedIndices.Count > 1;
	}

	/// <summary>
	/// True if any selected item is a document, not only when all of them are.
	/// </summary>
	public bool HasDocSelection() {
		foreach(ListViewItem item in SelectedItems) {
			DocNode node = item.Tag as DocNode;
			if(node != null && node.IsDoc) {
				return true;
			}
		}
		return false;
	}

	public bool HasSingleDocSelection() {
		if(SelectedIndices.Count != 1) {
			return false;
		}
		DocNode node = SelectedItems[0].Tag as DocNode;
		return node != null && node.IsDoc;
	}

	[Browsable(false)]
	public DocNode SingleSelectedDocNode {
		get {
			ListView.SelectedListViewItemCollection collItems = SelectedItems;
			if(collItems.Count != 1) {
				return null;
			}
			ListViewItem item = collItems[0];
			if(item.Tag == null) {
				return null;
			}
			return item.Tag as DocNode;
		}
		// Assigning selects the node's item, or leaves nothing selected when the node is null or
		// not listed.
		set { SelectDocNode(value); }
	}

	[Browsable(false)]
	public DocNode SingleSelectedFolder {
		get {
			DocNode node = SingleSelectedDocNode;
			return (node != null && node.IsFolder) ? node : null;
		}
		set { SelectDocNode(value); }
	}


	[Browsable(false)]
	public DocNode SingleSelectedDocument {
		get {
			DocNode node = SingleSelectedDocNode;
			return (node != null && node.IsDoc) ? node : null;
		}
	}

	/// <summary>
	/// Prefers the focused item when it is selected and a document, otherwise the last selected
	/// document in SelectedItems order, otherwise null.
	/// </summary>
	public DocNode GetPreferredSelectedDocument() {
		DocNode node;
		ListViewItem item = FocusedItem;
		if(item != null && item.Selected) {
			node = item.Tag as DocNode;
			if(node != null && node.IsDoc) {
				return node;
			}
		}
		for(int i = SelectedItems.Count - 1; i >= 0; i--) {
			node = SelectedItems[i].Tag as DocNode;
			if(node != null && node.IsDoc) {
				return node;
			}
		}
		return null;
	}

	/// <summary>
	/// Clears the caller's list before adding, so it ends holding only the current selection.
	/// </summary>
	public void GetSelectedDocNodes(ArrayList listNode) {
		listNode.Clear();
		foreach(ListViewItem item in SelectedItems) {
			DocNode node = item.Tag as DocNode;
			if(node != null) {
				listNode.Add(node);
			}
		}
	}

	public void GetSelectedDocNodesDoc(ArrayList listDoc) {
		listDoc.Clear();
		foreach(ListViewItem item in SelectedItems) {
			DocNode node = item.Tag as DocNode;
			if(node != null && node.IsDoc) {
				listDoc.Add(node);
			}
		}
	}

	/// <summary>
	/// Selection is cleared first, so a node that is not listed leaves nothing selected; a found
	/// item is scrolled into view.
	/// </summary>
	private ListViewItem SelectDocNode(DocNode node) {
		SelectedItems.Clear();
		ListViewItem item = FindDocNodeItem(node);
		if(item == null) {
			return null;
		}
		item.Selected = true;
		item.EnsureVisible();
		return item;
	}

	/// <summary>
	/// Linear search comparing each Tag by reference.
	/// </summary>
	public ListViewItem FindDocNodeItem(DocNode node) {
		if(node == null) return null;
		foreach(ListViewItem item in Items) {
			if(item.Tag == node) {
				return item;
			}
		}
		return null;
	}

	public void SelectAll() {
		foreach(ListViewItem item in Items) {
			item.Selected = true;
		}
	}
	#endregion

	#region Clipboard commands

	/// <summary>
	/// All three checks need exactly one selected node that CanSave; with none or several selected
	/// they return false.
	/// </summary>
	public bool CanCut() {
		DocNode nodeSelected = SingleSelectedDocNode;
		if(nodeSelected == null || !nodeSelected.CanSave()) return false;
		return true;
	}

	public bool CanCopy() {
		DocNode nodeSelected = SingleSelectedDocNode;
		if(nodeSelected == null || !nodeSelected.CanSave()) return false;
		return true;
	}

	public bool CanDelete() {
		DocNode nodeSelected = SingleSelectedDocNode;
		if(nodeSelected == null || !nodeSelected.CanSave()) return false;
		return true;
	}

	#endregion

	#region editing item names

	/// <summary>
	/// Also false when the control's LabelEdit is switched off.
	/// </summary>
	public bool CanRename() {
		if(!LabelEdit) return false;
		DocNode nodeSelected = SingleSelectedDocNode;
		if(nodeSelected == null || !nodeSelected.CanRename()) return false;
		return true;
	}

	public bool RenameSelectedDocNode() {
		DocNode node = SingleSelectedDocNode;
		if(node == null) return false;
		return EditDocNode(node);
	}

	/// <summary>
	/// Selects the node even when the rename is then refused.
	/// </summary>
	public bool EditDocNode(DocNode node) {
		ListViewItem item = SelectDocNode(node);
		if(item == null) {
			return false;
		}
		if(!LabelEdit || !node.CanRename()) return false;
		item.BeginEdit();
		return true;
	}

	/// <summary>
	/// Also covers edits the user starts by clicking a label, not only those started by
	/// EditDocNode.
	/// </summary>
	protected override void OnBeforeLabelEdit(LabelEditEventArgs e) {
		base.OnBeforeLabelEdit(e);

		if(!e.CancelEdit) {
			// Cancel edit if above requirements are not met
			ListViewItem item = Items[e.Item];
			DocNode node = item.Tag as DocNode;
			if(node == null || !node.CanRename()) {
				e.CancelEdit = true;
			}
		}
	}

	/// <summary>
	/// The label is null when the user cancels editing; setting CancelEdit keeps the old text on
	/// screen.
	/// </summary>
	protected override void OnAfterLabelEdit(LabelEditEventArgs e) {
		if(!HandleAfterLabelEdit(Items[e.Item], e.Label)) {
			e.CancelEdit = true;
		}
		base.OnAfterLabelEdit(e);
	}

	private bool HandleAfterLabelEdit(ListViewItem item, string label) {
		// Blank or whitespace-only names are refused; other names are trimmed before UpdateName,
		// whose result decides whether the edit stands.
		if(label == null || (label = label.Trim()).Length == 0) return false;
		DocNode node = item.Tag as DocNode;
		if(node == null || !node.CanRename()) return false;
		bool bOK;
		// Held through using, so it is disposed even if UpdateName throws.
		using (new BusyClass()) {
			bOK = node.UpdateName(ref label);
		}
		return bOK;
	}

	#endregion

	#region document properties

	public bool ShowSelectedDocProp(bool readOnly) {
		// CanRename needs a single selection, so with two documents selected the dialog always
		// opens read-only.
		readOnly |= !CanRename();
		ArrayList listDocs = new ArrayList();
		GetSelectedDocNodesDoc(listDocs);
		if(listDocs.Count == 0) return false;
		using(FormDocProp form = new FormDocProp(listDocs, readOnly)) {
			if(form.ShowDialog() != DialogResult.OK) {
				return false;
			}
		}
		// Returns true only after OK on an editable dialog, and refills first so changed values
		// show.
		if(readOnly) {
			return false;
		}
		Refill();
		return true;
	}

	#endregion

	#region Drag & drop

	/// <summary>
	/// With several items selected the whole selection is dragged; otherwise only the item under
	/// the mouse is. DoDragDrop blocks until the drop ends, and the finally clears any target
	/// highlight left behind.
	/// </summary>
	protected override void OnItemDrag(ItemDragEventArgs e) {
		base.OnItemDrag(e);
		ListViewItem item = e.Item as ListViewItem;
		if(item != null) {
			ItemDragger dragger;
			if(HasMultipleSelection()) {
				dragger = new ItemDragger(SelectedItems);
			} else {
				dragger = new ItemDragger(item);
			}
			try {
				this.DoDragDrop(dragger, dragger.AllowedEffects);
			} finally {
				dragger.HighlightDropTarget(null);
			}
		}
	}

	protected override void OnDragOver(DragEventArgs drgevent) {
		base.OnDragOver(drgevent);
		HandleDragDrop(drgevent, false);
	}

	protected override void OnDragDrop(DragEventArgs drgevent) {
		base.OnDragDrop(drgevent);
		HandleDragDrop(drgevent, true);
	}
	
	/// <summary>
	/// Shared by DragOver and DragDrop; with performDrop false it only computes the effect and
	/// updates the highlight. Data that carries no ItemDragger, for example from another program,
	/// gets None.
	/// </summary>
	private void HandleDragDrop(DragEventArgs drgevent, bool performDrop) {
		DragDropEffects effect = DragDropEffects.None;
		ListViewItem targetItem = null;

		// Check dragger
		ItemDragger dragger = drgevent.Data.GetData(typeof(ItemDragger)) as ItemDragger;
		if(dragger != null) {
			
			// Check target point
			Point mousePt = PointToClient(new Point(drgevent.X, drgevent.Y));
			targetItem = GetDropTarget(dragger, mousePt);

			// Check effect
			if(targetItem != null) {
				// Bit 8 of KeyState is the Ctrl key, so a Ctrl-drag copies when copying is
				// allowed; otherwise the drop moves.
				if((drgevent.AllowedEffect & DragDropEffects.Copy) != 0 &&
						(drgevent.KeyState & 8) != 0) {
					effect = DragDropEffects.Copy;
				} else if((drgevent.AllowedEffect & DragDropEffects.Move) != 0) {
					effect = DragDropEffects.Move;
				}
			}

			// targetItem is non-null here because an effect is only chosen when a target was
			// found.
			if(performDrop && effect != DragDropEffects.None) {
				DocNode targetNode = (DocNode) targetItem.Tag;
				DropItemsOn(dragger, targetNode, effect == DragDropEffects.Copy);
			} else {
				dragger.HighlightDropTarget(targetItem);
			}
		}

		drgevent.Effect = effect;
	}

	/// <summary>
	/// point must be in client coordinates; returns null when no valid target lies under it.
	/// </summary>
	private ListViewItem GetDropTarget(ItemDragger dragger, Point point) {
		ListViewItem item = GetItemAt(point.X, point.Y);
		if(!dragger.IsValidDropTarget(item)) return null;
		return item;
	}


	/// <summary>
	/// Serves as both the drag payload and the clipboard: it holds the items, the allowed effects
	/// and the highlighted drop target, and its DocNodes property yields their nodes.
	/// </summary>
	private class ItemDragger {
		private IList m_items;
		private DragDropEffects m_allowedEffects = DragDropEffects.All;

		public ItemDragger(ListViewItem item) {
			m_items = new ListViewItem[] { item };
		}

		/// <summary>
		/// Stores the selection collection itself; only the clipboard constructor below copies the
		/// items.
		/// </summary>
		public ItemDragger(ListView.SelectedListViewItemCollection items) {
			m_items = items;
		}
		
		public ItemDragger(ListView.SelectedListViewItemCollection items, DragDropEffects effects) {
			// store a copy of selection because the original selection may change
			m_items = new ArrayList(items.Count);
			foreach(ListViewItem item in items) {
				m_items.Add(item);
			}
			m_allowedEffects = effects;
			// Clears the cut mark on every item in the view first, which also removes marks left
			// by an earlier clipboard, then marks only these items when cutting.
			SetAllItemStateCut(false);
			if(m_allowedEffects == DragDropEffects.Move) {
				SetSelItemStateCut(true);
			}
		}

		/// <summary>
		/// Removes the cut marks from the whole view; copies never set them.
		/// </summary>
		public void Free() {
			if(m_allowedEffects == DragDropEffects.Move) {
				SetAllItemStateCut(false);
			}
		}

		/// <summary>
		/// Walks backwards so RemoveAt does not skip the following item; true means nothing is left
		/// to paste.
		/// </summary>
		public bool DeleteNode(DocNode node) {
			for(int i = m_items.Count - 1; i >= 0; i--) {
				ListViewItem item = (ListViewItem) m_items[i];
				if(item.Tag == node) {
					m_items.RemoveAt(i);
				}
			}
			return (m_items.Count == 0);
		}

		/// <summary>
		/// Each enumeration lazily yields the Tag of every stored item, over the current contents.
		/// </summary>
		public IEnumerable DocNodes {
			get { return new EnumerableDocNode(m_items); }
		}

		private class EnumerableDocNode : IEnumerable {
			private IEnumerable enumListView;

			public EnumerableDocNode(IEnumerable enumListView) {
				this.enumListView = enumListView;
			}

			public IEnumerator GetEnumerator() {
				return new EnumeratorDocNode(enumListView.GetEnumerator());
			}
		}

		private class EnumeratorDocNode : IEnumerator {
			IEnumerator enumListView;

			public EnumeratorDocNode(IEnumerator enumListView) {
				this.enumListView = enumListView;
			}

			public void Reset() {
				enumListView.Reset();
			}
			public object Current {
				get {
					ListViewItem item = (ListViewItem) enumListView.Current;
					return item.Tag;
				}
			}
			public bool MoveNext() {
				return enumListView.MoveNext();
			}
		}

		/// <summary>
		/// Masks the default All down to Copy and Move; a clipboard made with Copy yields only
		/// Copy, which Paste uses to choose between copying and moving.
		/// </summary>
		public DragDropEffects AllowedEffects {
			get { return m_allowedEffects & (DragDropEffects.Copy | DragDropEffects.Move); }
		}

		/// <summary>
		/// A target must be a node with IsParentFolder and must not be one of the dragged items, so
		/// a folder cannot be dropped on itself.
		/// </summary>
		public bool IsValidDropTarget(ListViewItem item) {
			if(item == null) {
				return false;
			}
			DocNode node = item.Tag as DocNode;
			if(node == null) {
				return false;
			}
			if(!node.IsParentFolder) {
				return false;
			}
			// Make sure drop item is no dragged item...
			if(IsDraggingItem(item)) {
				return false;
			}
			return true;
		}

		private bool IsDraggingItem(ListViewItem item) {
			return m_items.Contains(item);
		}

		private ListViewItem m_highlightTargetItem = null;

		/// <summary>
		/// Passing null clears the highlight; repeating the current target sends no message.
		/// </summary>
		public void HighlightDropTarget(ListViewItem item) {
			// restore highlight state of old target item
			if(item == m_highlightTargetItem) return;
			if(m_highlightTargetItem != null) {
				SetDropHighlited(m_highlightTargetItem, false);
			}
			if(item != null) {
				SetDropHighlited(item, true);
			}
			m_highlightTargetItem = item;
		}

		private enum ListViewItemFlags {
			TEXT = 0x0001, 
			IMAGE = 0x0002, 
			PARAM = 0x0004, 
			STATE = 0x0008, 
			INDENT = 0x0010, 
			NORECOMPUTE = 0x0800,
			GROUPID = 0x0100, 
			COLUMNS = 0x0200
		}
	 
		[System.Runtime.InteropServices.DllImport("user32.dll")]
		private static extern bool SendMessage(IntPtr hWnd, 
			ListViewMessages msg, int wParam, ref LV_ITEM lParam);
	 
		/// <summary>
		/// Sequential layout mirrors the Win32 LVITEM structure; with mask STATE only state and
		/// stateMask are read.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private struct LV_ITEM {
			public ListViewItemFlags mask; 
			public int iItem; 
			public int iSubItem; 
			public ListViewItemStates state; 
			public ListViewItemStates stateMask; 
			[MarshalAs(UnmanagedType.LPTStr)] public string pszText;
			public int cchTextMax; 
			public int iImage; 
			public IntPtr lParam; 
			public int iIndent; 
		}
	 
		private enum ListViewItemStates {
			NOSTATE = 0x00, 
			FOCUSED = 0x0001, 
			SELECTED = 0x0002, 
			CUT = 0x0004, 
			DROPHILITED = 0x0008, 
			GLOW = 0x0010, 
			ACTIVATING = 0x0020, 
			OVERLAYMASK = 0x0F00, 
			STATEIMAGEMASK = 0xF000 
		}

		/// <summary>
		/// stateMask limits the change to the drop-highlight bit, so selection and focus remain.
		/// Skipped when the item no longer belongs to a ListView.
		/// </summary>
		private void SetDropHighlited(ListViewItem item, bool hilited) {
			if(item.ListView == null) {
				return;
			}
			LV_ITEM lvItem = new LV_ITEM();
			lvItem.mask = ListViewItemFlags.STATE;
			lvItem.state = hilited ? ListViewItemStates.DROPHILITED : ListViewItemStates.NOSTATE;
			lvItem.stateMask = ListViewItemStates.DROPHILITED;

			SendMessage(item.ListView.Handle, 
				ListViewMessages.SETITEMSTATE, item.Index, ref lvItem);
		}

		private void SetAllItemStateCut(bool stateCut) {
			if(m_items.Count == 0) {
				return;
			}
			ListView view = ((ListViewItem)m_items[0]).ListView;
			if(view == null) {
				return;
			}
			LV_ITEM lvItem = new LV_ITEM();
			lvItem.mask = ListViewItemFlags.STATE;
			lvItem.state = stateCut ? ListViewItemStates.CUT : ListViewItemStates.NOSTATE;
			lvItem.stateMask = ListViewItemStates.CUT;
			// Item index -1 applies the state to every item of the view in one message.
			SendMessage(view.Handle, ListViewMessages.SETITEMSTATE, -1, ref lvItem);
		}

		private void SetSelItemStateCut(bool stateCut) {
			LV_ITEM lvItem = new LV_ITEM();
			lvItem.mask = ListViewItemFlags.STATE;
			lvItem.state = stateCut ? ListViewItemStates.CUT : ListViewItemStates.NOSTATE;
			lvItem.stateMask = ListViewItemStates.CUT;

			foreach(ListViewItem item in m_items) {
				if(item.ListView != null) {
					SendMessage(item.ListView.Handle, ListViewMessages.SETITEMSTATE, item.Index, ref lvItem);
				}
			}
		}

		/// <summary>
		/// Win32 list-view message codes written as offsets from FIRST; SETITEMSTATE is the one
		/// sent here.
		/// </summary>
		public enum ListViewMessages {
			FIRST = 0x1000, 
			SCROLL = (FIRST + 20), 
			GETITEM = (FIRST + 75),   
			SETITEM = (FIRST + 76),   
			GETITEMTEXTW = (FIRST + 115),
			SETCOLUMNWIDTH = (FIRST + 30),  
			LVSCW_AUTOSIZE = -1, 
			LVSCW_AUTOSIZE_USEHEADER = -2,
			SETITEMSTATE = (FIRST + 43),  
			INSERTITEMA = (FIRST + 77), 
			DELETEITEM = (FIRST + 8), 
			GETITEMCOUNT = (FIRST + 4), 
			GETCOUNTPERPAGE = (FIRST + 40),  
			GETSUBITEMRECT = (FIRST + 56), 
			SUBITEMHITTEST = (FIRST + 57), 
			GETCOLUMN = (FIRST + 25), 
			SETCOLUMN = (FIRST + 26), 
			GETCOLUMNORDERARRAY = (FIRST + 59), 
			SETCOLUMNORDERARRAY = (FIRST + 58), 
			SETEXTENDEDLISTVIEWSTYLE = (FIRST + 54), 
			GETEXTENDEDLISTVIEWSTYLE = (FIRST + 55), 
			EDITLABELW = (FIRST + 118),
			GETITEMRECT = (FIRST + 14), 
			HITTEST = (FIRST + 18), 
			GETEDITCONTROL = (FIRST + 24), 
			CANCELEDITLABEL = FIRST + 147, 
			GETHEADER = FIRST + 31,
			REDRAWITEMS = FIRST + 21,
			GETSELECTIONMARK = FIRST + 66,
			SETSELECTIONMARK = FIRST + 67,
			ENSUREVISIBLE = FIRST + 19
		}
	}

	/// <summary>
	/// Clears the cut marks before dropping the reference, so no dimmed items remain.
	/// </summary>
	private void FreeClipboard() {
		if(m_clipboard != null) {
			m_clipboard.Free();
			m_clipboard = null;
		}
	}
		#endregion

	#region Clipboard commands

	public void Cut() {
		PutSelectionToClipboard(false);
	}

	public void Copy() {
		PutSelectionToClipboard(true);
	}

	/// <summary>
	/// Captures every selected item, not only one; an empty selection leaves the previous clipboard
	/// in place.
	/// </summary>
	private bool PutSelectionToClipboard(bool copy) {
		ListView.SelectedListViewItemCollection items = SelectedItems;
		if(items.Count == 0) {
			return false;
		}
		m_clipboard = new ItemDragger(items, copy ? DragDropEffects.Copy : DragDropEffects.Move);
		return true;
	}

	public void Paste() {
		if(m_clipboard == null) {
			return;
		}
		
		// Pastes into a single selected folder if there is one, otherwise into the shown folder.
		DocNode targetNode = SingleSelectedFolder;
		if(targetNode == null) {
			targetNode = m_folderParent;
		}
		
		// A copy clipboard stays set for repeated pastes; a cut is freed only after at least one
		// node was moved.
		bool copy = ((m_clipboard.AllowedEffects & DragDropEffects.Copy) != 0);
		if(DropItemsOn(m_clipboard, targetNode, copy)) {
			if(!copy) {
				FreeClipboard();
			}
		}
	}

	/// <summary>
	/// Checks the shown folder only, even when Paste would target a selected subfolder.
	/// </summary>
	public bool CanPaste() {
		return m_clipboard != null && m_folderParent != null && m_folderParent.CanCreateDoc();
	}

	#endregion

	#region Common drag&drop routines

	/// <summary>
	/// Clears the highlight before any prompt appears. A copy refills only when it lands in the
	/// shown folder, since copies into a subfolder change nothing visible; a successful move always
	/// refills because the moved items leave this folder.
	/// </summary>
	private bool DropItemsOn(ItemDragger dragger, DocNode targetNode, bool copy) {
		
		dragger.HighlightDropTarget(null);
		bool bResult = false;
		if(copy) {
			bResult = CopyItemsTo(dragger.DocNodes, targetNode);
			if(bResult && targetNode == m_folderParent) {
				Refill();
			}
		} else {
			bResult = MoveItemsTo(dragger.DocNodes, targetNode);
			if(bResult) {
				Refill();
			}
		}
		return bResult;
	}

	/// <summary>
	/// Returns true if at least one node was moved. The enumerator is read one ahead so bNext tells
	/// the prompt whether later nodes follow; continue in a do-while jumps to the while test, so
	/// skipped nodes still advance.
	/// </summary>
	private bool MoveItemsTo(IEnumerable nodes, DocNode targetNode) {
		IEnumerator enumerator = nodes.GetEnumerator();
		if(!enumerator.MoveNext()) {
			return false;
		}
		bool bModified = false;
		bool bNext;
		DocNode node;
		DialogResult result;
		using(new BusyClass()) {
			do {
				node = (DocNode) enumerator.Current;
				bNext = enumerator.MoveNext();
				if(!node.CanMoveTo(targetNode)) continue;
				result = CheckOverwriteNode(node, targetNode, bNext);
				if(result == DialogResult.Cancel) {
					break;
				} else if(result != DialogResult.Yes) {
					continue;
				}
				BusyClass.BusyRestore();
				node.MoveTo(targetNode);
					bModified = true;
			} while(bNext);
		}
		return bModified;
	}

	/// <summary>
	/// Same loop as MoveItemsTo but with CanCopyTo and CopyTo; the enumeration order sets the order
	/// of prompts.
	/// </summary>
	private bool CopyItemsTo(IEnumerable nodes, DocNode targetNode) {
		IEnumerator enumerator = nodes.GetEnumerator();
		if(!enumerator.MoveNext()) {
			return false;
		}
		bool bModified = false;
		bool bNext;
		DocNode node;
		DialogResult result;
		using(new BusyClass()) {
			do {
				node = (DocNode) enumerator.Current;
				bNext = enumerator.MoveNext();
				if(!node.CanCopyTo(targetNode)) continue;
				result = CheckOverwriteNode(node, targetNode, bNext);
				if(result == DialogResult.Cancel) {
					break;
				} else if(result != DialogResult.Yes) {
					continue;
				}
				BusyClass.BusyRestore();
				node.CopyTo(targetNode);
				bModified = true;
			} while(bNext);
		}
		return bModified;
	}

	/// <summary>
	/// Returns Yes to proceed, No to skip this node and Cancel to stop the loop; an empty message
	/// means no conflict and proceeds without asking. strMsg is read through Length, so
	/// GetOverwritePrompt must set it to a string.
	/// </summary>
	private DialogResult CheckOverwriteNode(DocNode node, DocNode targetNode, bool hasNextNode) {
		string strMsg;
		bool bCancelOk = node.GetOverwritePrompt(targetNode, out strMsg);
		if(strMsg.Length != 0) {
			MessageBoxButtons buttons;
			// bCancelOk asks a Yes/No question; otherwise only an OK notice is shown. Cancel is
			// offered only when more nodes follow.
			if(bCancelOk) {
				buttons = hasNextNode ? MessageBoxButtons.YesNoCancel : MessageBoxButtons.YesNo;
			} else {
				buttons = hasNextNode ? MessageBoxButtons.OKCancel : MessageBoxButtons.OK;
			}
			DialogResult result = MsgBox.Show(strMsg, buttons);
			switch(result) {
			case DialogResult.Cancel:
				return result;
			default:
				// OK is not Yes, so an OK-only notice leads to No and the node is skipped; for
				// example, a single-node paste that shows a notice copies nothing.
				if(result != DialogResult.Yes) {
					return DialogResult.No;
				}
				break;
			}
		}
		return DialogResult.Yes;
	}
	#endregion

} /* class */

} /* namespace */
