/*
 * Shows the symbol collection pool as a tree of sports, collections, libraries and symbols, and
 * keeps every change in memory until Save writes it back. Toolbar buttons, double clicks and drags
 * all lead into the cmd methods or the drag handlers, which change node Tags, call SetModified and
 * refresh the preview strip. GetEditableSymLibColl and GetEditableSymbolLib put a fresh object
 * into a node's Tag before a stored item is changed. Deletions are only recorded in the three
 * delete fields and are carried out in Save. While the tree's EnterUpdate is active, the check,
 * select and width handlers ignore events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using System.IO;

using ObdaRa.Shared.Tools;
using ObdaRa.Shared.Tools.Collections;
using ObdaRa.Shared.Tools.ErrorHandling;
using  ObdaRa.Coach.Controls;
using ObdaRa.Coach.Plugins;
using ObdaRa.Coach.Symbols;
using ObdaRa.Coach.Utils;
using ObdaRa.Coach.Sports;
using ObdaRa.Coach.Doc;
using ObdaRa.Coach.Frame;

namespace ObdaRa.Coach.Options
{
	public partial class FormOptionsSymbolsMain : COptionPanel
	{
		/// <summary>
		/// Set while UpdateTreeNodeSelection loads a library's widths into the two spin boxes, so
		/// that numericUpDownWidth_ValueChanged does not write those values back or mark the page
		/// modified.
		/// </summary>
		private bool lockWidthValueChanged;
		/// <summary>
		/// Collection that symToolStripPreview currently shows; it is null when nothing is
		/// previewed and can stay set while only a collection node is selected.
		/// </summary>
		private SymbolLibCollection previewSymLibColl;
		/// <summary>
		/// Library whose symbols fill the preview strip; it is set and cleared together with
		/// previewSymLibColl in UpdatePreviewToolbar.
		/// </summary>
		private SymbolLib previewSymLib;
		/// <summary>
		/// File paths of deleted collections, each stored as both key and value so it is kept once;
		/// created on first use and offered for deletion in Save.
		/// </summary>
		private StringDictionary deleteSymCollFiles;
		/// <summary>
		/// Database ids of deleted collections as keys, with 1 as a placeholder value; Save passes
		/// the keys to SymbolManager.DeleteSymColls and then clears the table.
		/// </summary>
		private Hashtable deleteSymColl;
		/// <summary>
		/// Maps a collection id to a Hashtable whose keys are the ids of symbols whose references
		/// Save must delete; filled only through RegisterDeleteSymbol.
		/// </summary>
		private Hashtable deleteSymPerColl;

		public FormOptionsSymbolsMain()
		{
			InitializeComponent();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			// The tree, the file dialogs and the plugin buttons are built when the panel loads,
			// after InitializeComponent has created the controls.
			Init();
		}

		// ==================================================================
		private void Init()
		// ------------------------------------------------------------------
		{
			// BusyClass is held for the length of the whole set-up and released when the using
			// block ends.
			using(new BusyClass())
			{
				// Pixels of exactly this colour in the tree images are drawn transparent; this
				// replaces the Color.Transparent set by the designer.
				imageListTreeview.TransparentColor = Color.FromArgb(253, 254, 255);
				InitFileDialogs();
				InitSymbolTreeview();
				InitAddSymbolPlugins();
			}
		}

		// ==================================================================
		private void InitFileDialogs()
		// ------------------------------------------------------------------
		{
			string filter = ResMgr.GetString("UI_Filter_SymColl");
			// The open dialog gets the collection filter plus an all-files entry, while the save
			// dialog offers only the collection filter.
			this.openFileDialogSymLib.Filter = filter + '|' + ResMgr.GetString("UI_Filter_All");
			this.saveFileDialogSymLib.Filter = filter;
		}

		// ==================================================================
		private void InitSymbolTreeview()
		// ------------------------------------------------------------------
		{
			try
			{
				// Update mode makes AfterSelect, BeforeCheck and AfterCheck return early while
				// nodes are rebuilt and selected, which is why UpdateTreeNodeSelection is called
				// by hand further down.
				this.m_libTreeView.EnterUpdate();
				using(new ExpandedTreeNodesSaver(m_libTreeView))
				{
					this.m_libTreeView.Nodes.Clear();
					// The pool is read inside a SymbolManager batch that is disposed as soon as
					// the nodes have been added.
					using(SymbolManagerBatch batch = SymbolManager.Instance.OpenBatch())
					{
						this.m_libTreeView.AddSymCollPool(SymbolManager.Instance.DbSymCollPool);
					}

					// Reselects the node whose path ClosePanel stored last time; if that path is
					// gone, the tree's default node is used, and if there is neither, nothing is
					// selected.
					TreeNode node = 
						UIHelpers.TreeViewFindNodeByPath(this.m_libTreeView, CoachOpt.MRU.SymTreeNodePath, true);
					if(node == null)
						node = this.m_libTreeView.FindDefaultSelNode();

					if(node != null)
					{
						this.m_libTreeView.SelectedNode = node;
						node.Expand();
					}
				}
				// Runs after ExpandedTreeNodesSaver is disposed but before LeaveUpdate in finally,
				// so the toolbar, preview and width boxes match the selection that was just set.
				UpdateTreeNodeSelection();
			}
			catch(Exception ex)
			{
				ErrorHandler.ReportError(ex);
			}
			finally
			{
				this.m_libTreeView.LeaveUpdate();
			}
		}
		
		// ==================================================================
		private bool AllowEditSymLibColls { get { return true; } }
		// ------------------------------------------------------------------

		// ==================================================================
		private bool CanEditSymLibColl(SymLibCollNode collNode)
		// ------------------------------------------------------------------
		{
			// A missing node counts as not editable, so every command that uses the selected
			// collection does nothing when no collection is selected.
			if(collNode == null)
				return false;

			// The node's Tag is cast to SymbolLibCollection, and the answer comes from its
			// Protection.
			SymbolLibCollection coll = (SymbolLibCollection)collNode.Tag;
			return coll.Protection.CanEdit;
		}

		// ==================================================================
		private bool CanAccessSymLibColl(SymLibCollNode collNode)
		// ------------------------------------------------------------------
		{
			// A missing node counts as not accessible, which also blocks dragging and checking of
			// nodes that have no collection above them.
			if(collNode == null)
				return false;

			SymbolLibCollection coll = (SymbolLibCollection)collNode.Tag;
			return coll.Protection.CanAccess;
		}

		// ==================================================================
		private bool CanEditSelectedSymLibColl()
		// ------------------------------------------------------------------
		{
			return CanEditSymLibColl(this.m_libTreeView.SelectedSymLibCollNode);
		}

		// ==================================================================
		private bool CanAccessSelectedSymLibColl()
		// ------------------------------------------------------------------
		{
			return CanAccessSymLibColl(this.m_libTreeView.SelectedSymLibCollNode);
		}

		// ==================================================================
		private bool CanUnlockSelectedSymLibColl()
		// ------------------------------------------------------------------
		{
			SymLibCollNode collNode = this.m_libTreeView.SelectedSymLibCollNode;
			// Unlock applies when a collection is selected and at least one of edit or access is
			// currently denied.
			return collNode != null && (!CanEditSelectedSymLibColl() || !CanAccessSelectedSymLibColl());
		}

		// ==================================================================
		private bool CanLockSelectedSymLibColl()
		// ------------------------------------------------------------------
		{
			SymLibCollNode collNode = this.m_libTreeView.SelectedSymLibCollNode;
			if(collNode == null)
				return false;

			SymbolLibCollection coll = (SymbolLibCollection)collNode.Tag;
			SymbolProtection prot = coll.Protection;
			// Lock is offered when a scope is protected but currently open. For example, an
			// edit-protected collection that was unlocked in this session gives true.
			return 
				prot.IsProtectedFor(SymbolProtectionScope.Edit) && prot.CanEdit || 
				prot.IsProtectedFor(SymbolProtectionScope.Access) && prot.CanAccess;
		}

		// ==================================================================
		private void cmdUnlock_Click()
		// ------------------------------------------------------------------
		{
			// Without a selected collection that is locked for edit or access, the command does
			// nothing.
			if(!CanUnlockSelectedSymLibColl())
				return;

			SymLibCollNode collNode = this.m_libTreeView.SelectedSymLibCollNode;
			SymbolLibCollection coll = (SymbolLibCollection)collNode.Tag;
			// The password dialog works on the current Protection. The editable copy is fetched
			// only after OK, so a cancelled attempt leaves the node's Tag untouched.
			using(FormSymCheckPassword frm = new FormSymCheckPassword(coll.Name, coll.Protection))
			{
				if(frm.ShowDialog(this.ParentForm) == DialogResult.OK)
				{
					coll = GetEditableSymLibColl(collNode);
					// The dialog's PasswordScope decides which protection is opened on the copy
					// that the node's Tag now holds.
					coll.Protection.UnlockProtection(frm.PasswordScope);

					// The description, the unlock image and the modified flag are refreshed here;
					// UpdateUI is not called.
					collNode.UpdateDescription();
					UpdateUnlockImage();
					SetModified();
				}
			}
		}

		// ==================================================================
		private void cmdLock_Click()
		// ------------------------------------------------------------------
		{
			SymLibCollNode collNode = this.m_libTreeView.SelectedSymLibCollNode;
			if(collNode == null)
				return;

			SymbolLibCollection coll = (SymbolLibCollection)collNode.Tag;
			// A collection without any protection has nothing to lock, so no editable copy is made
			// for it.
			if(!coll.Protection.IsProtected)
				return;

			coll = GetEditableSymLibColl(collNode);
			coll.Protection.LockProtection();

			collNode.UpdateDescription();
			UpdateUnlockImage();
			SetModified();
		}

		// ==================================================================
		private void UpdateUnlockImage()
		// ------------------------------------------------------------------
		{
			// Picks one of two images in imageListCommands for the unlock button, depending on
			// whether the selected collection can currently be accessed.
			this.tbbUnlock.ImageIndex = CanAccessSelectedSymLibColl() ? 9 : 8;
		}

		// ==================================================================
		private void cmdCollNew_Click()
		// ------------------------------------------------------------------
		{
			if(!AllowEditSymLibColls) return;

			try
			{
				// The new collection starts modified and active, and takes its sport from the
				// selected sport node when there is one.
				SymbolLibCollection symLibColl = new SymbolLibCollection();
				symLibColl.IsModified = true;
				symLibColl.IsActive = true;

				SportTreeNode sportNode = this.m_libTreeView.SelectedSportNode;
				if(sportNode != null)
					symLibColl.Sport = (Sport)sportNode.Tag;

				// FormSymCollEdit gets the collections already in the tree and no symbol ids. Its
				// SymLibColl is then taken as the result, which may be a different object from the
				// one passed in.
				using(FormSymCollEdit frm = 
						new FormSymCollEdit(
						symLibColl,
						this.m_libTreeView.GetUsedSymLibColls(),
						null))
				{
					if(frm.ShowDialog(this.ParentForm) != DialogResult.OK)
						return;
					symLibColl = frm.SymLibColl;
				}

				// Add symbol collections...
				if(this.m_libTreeView.AddSymbolLibCollection(symLibColl, true))
				{
					// The modified flag and the preview change only when the tree has accepted the
					// new collection.
					SetModified();
					UpdatePreviewToolbar();
				}
			}
			catch (Exception ex)
			{
				ErrorHandler.ReportError(ex);
			}
		}

		// ==================================================================
		private void cmdLibNew_Click()
		// ------------------------------------------------------------------
		{
			if(!AllowEditSymLibColls) return;

			try
			{
				SymLibCollNode collNode = this.m_libTreeView.SelectedSymLibCollNode;
				// A library can only be added below an editable collection; with no collection
				// selected, CanEditSymLibColl returns false.
				if(!CanEditSymLibColl(collNode))
					return;

				// The dialog gets the names already used in this collection so that it can refuse
				// a duplicate name.
				using(FormSymLibEdit frm = 
						  new FormSymLibEdit(
							this.m_libTreeView.GetUsedLibraryNames(collNode)))
				{
					if(frm.ShowDialog(this.ParentForm) != DialogResult.OK)
						return;

					// Add symbol library...
					this.m_libTreeView.AddSymbolLib(collNode, frm.SymLib, null, true);
					// The collection is checked inside EnterUpdate so that AfterCheck does not
					// cascade the check to its other libraries; the sport node's state is then
					// updated once by hand.
					this.m_libTreeView.EnterUpdate();
					collNode.Checked = true;
					this.m_libTreeView.UpdateCheckSportNode(collNode);
					this.m_libTreeView.LeaveUpdate();

					SetModified();
					UpdatePreviewToolbar();
				}
			}
			catch (Exception ex)
			{
				ErrorHandler.ReportError(ex);
			}
		}

		// ==================================================================
		private void cmdSymbolAdd_Click()
		// ------------------------------------------------------------------
		{
			if(!AllowEditSymLibColls) return;

			try
			{
				// Symbols are added to the selected library, which must belong to an editable
				// collection.
				SymbolLibNode symLibNode = this.m_libTreeView.SelectedSymbolLibNode;
				if(symLibNode == null)
					return;

				if(!CanEditSelectedSymLibColl())
					return;

				bool verboseEdit = false;
				string[] files;
				using(ImageOpenFileDialog dlg = 
						  ImageOpenFileDialog.CreateImageOpenFileDialogMultiselect(true))
				{
					if(dlg.ShowDialog(this.ParentForm) != DialogResult.OK)
						return;

					files = dlg.FileNames;
				}

				// A single file always opens the detailed edit dialog; several files first go
				// through a pick list.
				if(files.Length == 1)
					verboseEdit = true;

				// If more than one symbol was selected, make a pre-selection...
				if(files.Length > 1)
				{
					using(CheckBoxListForm frm = new CheckBoxListForm())
					{
						frm.Items = files;
						frm.HeaderText = 
							ResMgr.GetString(
							"UI_SymLib_AddFiles", 
							files.Length);
						
						// Yes means each chosen file is edited in the detail dialog, No adds them
						// directly, and Cancel stops. Any other result also adds the ticked files
						// directly.
						DialogResult result = 
							frm.ShowDialog(this.ParentForm);
						
						files = frm.SelectedItems;
						verboseEdit = false; 
						switch(result)
						{
							case DialogResult.Yes:
								verboseEdit = true;
								break;

							case DialogResult.No:
								verboseEdit = false;
								break;

							case DialogResult.Cancel:
								return;
						}
					}
				}

				// This outer update block covers the whole add; the inner EnterUpdate/LeaveUpdate
				// pair below nests inside it.
				this.m_libTreeView.EnterUpdate();
				bool updating = true;
				try
				{
					ArrayList skippedSyms = new ArrayList();
					Symbol symToSel = null;
					foreach(string file in files)
					{
						// A null result means the user cancelled that file's dialog, and the file
						// is passed over. When AddNewSymbol returns false, the symbol goes into
						// the skipped list that is reported afterwards.
						Symbol symbol = GenerateSymbolFromFile(file, symLibNode, verboseEdit);
						if(symbol == null)
						{
							// nada
						}
						else if(this.m_libTreeView.AddNewSymbol(symLibNode, symbol))
						{
							symToSel = symbol;
						}
						else
						{
							skippedSyms.Add(symbol);
						}
					}
				
					// When at least one symbol went in, its library and collection are checked so
					// that the new symbols are active, and the sport node's check state is
					// updated.
					if(symToSel != null)
					{
						this.m_libTreeView.EnterUpdate();
						symLibNode.Checked = true;
						SymLibCollNode symLibCollNode = symLibNode.Parent as SymLibCollNode;
						if(symLibCollNode != null)
						{
							symLibCollNode.Checked = true;
							this.m_libTreeView.UpdateCheckSportNode(symLibCollNode);
						}
						this.m_libTreeView.LeaveUpdate();
					}

					// Selection falls back to the first skipped symbol. For example, adding three
					// files whose names all clash selects the first of them.
					if(symToSel == null && skippedSyms.Count > 0)
						symToSel = (Symbol) skippedSyms[0];

					if(symToSel != null)
						this.m_libTreeView.SelectSymbol(symLibNode, symToSel);

					this.m_libTreeView.LeaveUpdate();
					updating = false;

					UpdatePreviewToolbar();

					// Skipped names are listed one per line in a single message.
					if(skippedSyms.Count > 0)
					{
						StringBuilder names = new StringBuilder();
						foreach(Symbol skippedSym in skippedSyms)
						{
							if(names.Length > 0)
								names.Append(Environment.NewLine);
							names.Append(skippedSym.Name);
						}
						MsgBox.Show(
							ResMgr.GetString(
							"Messages_SymLib_SymAlreadyExists", 
							names.ToString()));

					}
					SetModified();
				}
				finally
				{
					if(updating)
						this.m_libTreeView.LeaveUpdate();
				}
			}
			catch (Exception ex)
			{
				ErrorHandler.ReportError(ex);
			}
		}

		// ==================================================================
		private Symbol GenerateSymbolFromFile(
			string file, SymbolLibNode symLibNode,
			bool verboseEdit)
		// ------------------------------------------------------------------
		{
			// With verboseEdit, the symbol comes from FormOptionsSymbolsAdd, which also gets the
			// library's used names, and is null on cancel. Without it, the symbol is built
			// straight from the file with no dialog.
			Symbol symbol = null;
			if(verboseEdit)
			{
				using(FormOptionsSymbolsAdd frm = 
						  new FormOptionsSymbolsAdd(
						        file,
						        this.m_libTreeView.GetUsedSymbolNames(symLibNode)))
				{
					if(frm.ShowDialog(this.ParentForm) == DialogResult.OK)
					{
						symbol = frm.Symbol;
					}
				} // using
			}
			else
			{
				symbol = new Symbol(file);
			}
			return symbol;
		}

		// ==================================================================
		private void cmdDuplicate_Click()
		// ------------------------------------------------------------------
		{
			try
			{
				// Duplicating needs an editable selected collection. Only symbol and library nodes
				// are handled; anything else returns.
				if(!AllowEditSymLibColls || !CanEditSelectedSymLibColl())
					return;

				TreeNode sourceNode = this.m_libTreeView.SelectedNode;
				if(sourceNode is SymbolNode)
				{
					SymbolLibNode symLibNode = (SymbolLibNode)sourceNode.Parent;

					Symbol symbol = (Symbol)sourceNode.Tag;
					// The clone gets Id 0 so that it is saved as a new symbol instead of sharing
					// the source's id.
					symbol = (Symbol)symbol.Clone();
					symbol.Id = 0;

					string dupName = symbol.Name;
					// When CheckDupName returns true, it has written a name that is free in this
					// library back through dupName, and that name is given to the copy.
					if(NameMgr.CheckDupName(ref dupName, false, 
						this.m_libTreeView.GetUsedSymbolNames(symLibNode), true))
						symbol.Name = dupName;

					// The tree node is cloned to keep its look, then given the cloned symbol and
					// inserted right after the source node.
					TreeNode newNode = (TreeNode)sourceNode.Clone();
					newNode.Tag = symbol;
					((SymbolNode)newNode).UpdateDescription();

					symLibNode.Nodes.Insert(sourceNode.Index + 1, newNode);
					this.m_libTreeView.SelectedNode = newNode;
					SetModified();
					UpdatePreviewToolbar();
				}
				else if(sourceNode is SymbolLibNode)
				{
					SymLibCollNode symLibCollNode = (SymLibCollNode)sourceNode.Parent;

					SymbolLib symLib = (SymbolLib)sourceNode.Tag;
					// The library is copied with Clone(false), and the child nodes of the cloned
					// node then go through CloneChildSymbols, as in the copy branch of the drop
					// handler.
					symLib = symLib.Clone(false);

					string dupName = symLib.Name;
					if(NameMgr.CheckDupName(ref dupName, false, 
						this.m_libTreeView.GetUsedLibraryNames(symLibCollNode), true))
						symLib.Name = dupName;

					SymbolLibNode newNode = (SymbolLibNode)sourceNode.Clone();
					newNode.Tag = symLib;
					newNode.CloneChildSymbols();
					newNode.UpdateDescription();

					symLibCollNode.Nodes.Insert(sourceNode.Index + 1, newNode);
					// The duplicate takes over the expanded state of the source node.
					if(sourceNode.IsExpanded)
						newNode.Expand();

					this.m_libTreeView.SelectedNode = newNode;
				}
				else
					return;

				SetModified();
				UpdatePreviewToolbar();
			}
			catch (Exception ex)
			{
				ErrorHandler.ReportError(ex);
			}
		}

		// ==================================================================
		private void cmdEdit_Click()
		// ------------------------------------------------------------------
		{
			EditNode();
		}

		// ==================================================================
		private void EditNode()
		// ------------------------------------------------------------------
		{
			try
			{
				// Shared by the Edit button and a double click. It dispatches on the node type;
				// sport nodes and an empty selection do nothing.
				TreeNode node = this.m_libTreeView.SelectedNode;
				if(node == null)
					return;

				if(node is SymbolNode)
				{
					EditSymbol((SymbolNode)node);
				}
				else if(node is SymbolLibNode)
				{
					EditSymLib((SymbolLibNode)node);
				}
				else if(node is SymLibCollNode)
				{
					EditSymLibColl((SymLibCollNode)node);
				}
				else 
				{
					return;
				}
			}
			catch (Exception ex)
			{
				ErrorHandler.ReportError(ex);
			}
		}

		// ==================================================================
		private void EditSymbol(SymbolNode symNode)
		// ------------------------------------------------------------------
		{
			Symbol symbol = (Symbol)symNode.Tag;
			SymbolLibNode symLibNode = (SymbolLibNode)symNode.Parent;
			SymLibCollNode collNode = (SymLibCollNode)symLibNode.Parent;
			
			// Symbols in a collection that cannot be accessed are not opened at all. Accessible
			// symbols in a collection that is not editable open read-only.
			if(!CanAccessSymLibColl(collNode))
				return;
			
			bool readOnly = !AllowEditSymLibColls || !CanEditSymLibColl(collNode);
			using(FormOptionsSymbolsAdd frm = 
					  new FormOptionsSymbolsAdd(
						symbol, 
						this.m_libTreeView.GetUsedSymbolNamesExcept(symLibNode, symbol.Name),
						readOnly))
			{
				if(frm.ShowDialog(this.ParentForm) == DialogResult.OK)
				{
					// The dialog's Symbol replaces the local variable, and the node's description
					// and image are refreshed from it.
					symbol = frm.Symbol;
					this.m_libTreeView.UpdateSymbolDescription(symbol, symNode);
					this.m_libTreeView.UpdateSymbolImage(symbol, symNode);
					UpdatePreviewToolbar();
					SetModified();
				}
			}
		}

		// ==================================================================
		private void EditSymLib(SymbolLibNode symLibNode)
		// ------------------------------------------------------------------
		{
			if(!AllowEditSymLibColls)
				return;

			SymbolLib symLib = (SymbolLib)symLibNode.Tag;
			SymLibCollNode collNode = (SymLibCollNode)symLibNode.Parent;

			// Library properties can only change in an editable collection. The dialog gets the
			// other libraries' names, so the library's own current name does not count as a clash.
			if(!CanEditSymLibColl(collNode))
				return;

			using(FormSymLibEdit frm = 
					  new FormSymLibEdit(
						symLib, 
						this.m_libTreeView.GetUsedLibraryNamesExcept(collNode, symLib.Name)))
			{
				if(frm.ShowDialog(this.ParentForm) == DialogResult.OK)
				{
					symLib = frm.SymLib;
					// The dialog's result is stored in the node's Tag, because it may be a
					// different object from the one passed in.
					symLibNode.Tag = symLib;
					symLibNode.UpdateDescription();
					SetModified();

					UpdatePreviewToolbar();
				}
			}
		}

		// ==================================================================
		private SymbolLibCollection GetEditableSymLibColl(SymLibCollNode collNode)
		// ------------------------------------------------------------------
		{
			// Copies on first edit. A collection already marked modified is returned as it is;
			// otherwise a new SymbolLibCollection built from it and flagged modified replaces the
			// node's Tag, and later calls return that same object.
			SymbolLibCollection coll = (SymbolLibCollection)collNode.Tag;
			if(coll.IsModified)
				return coll;

			SymbolLibCollection newColl = new SymbolLibCollection(coll);
			newColl.IsModified = true;
			collNode.Tag = newColl;
			return newColl;
		}

		// ==================================================================
		private SymbolLib GetEditableSymbolLib(SymbolLibNode symLibNode)
		// ------------------------------------------------------------------
		{
			// Returns the Tag as it is when its SymLibColl is null. Otherwise the node gets a new
			// SymbolLib built from it, and that new library is returned.
			SymbolLib lib = (SymbolLib)symLibNode.Tag;
			if(lib.SymLibColl == null)
				return lib;

			SymbolLib newLib = new SymbolLib(lib);
			symLibNode.Tag = newLib;
			return newLib;
		}

		// ==================================================================
		private void EditSymLibColl(SymLibCollNode collNode)
		// ------------------------------------------------------------------
		{
			if(!AllowEditSymLibColls || !CanEditSymLibColl(collNode))
				return;

			SymbolLibCollection coll = 
				(SymbolLibCollection)collNode.Tag;
			
			// Besides the other collections, the dialog gets the ids of all symbols in this
			// collection.
			using(FormSymCollEdit frm = 
					  new FormSymCollEdit(
						coll, 
						this.m_libTreeView.GetUsedSymLibCollsExcept(coll),
						this.m_libTreeView.GetSymbolIDs(collNode)))
			{
				if(frm.ShowDialog(this.ParentForm) == DialogResult.OK)
				{
					coll = frm.SymLibColl;
					collNode.Tag = coll;
					collNode.UpdateDescription();
					// A sport change moves the node below another sport. Only when the sport did
					// not change is a renamed collection resorted by name.
					if(frm.ModifiedSport)
					{
						this.m_libTreeView.ChangeSymbolLibCollectionSport(collNode);
					}
					else if(frm.ModifiedName)
					{
						this.m_libTreeView.ResortSymbolLibCollectionByName(collNode);
					}

					// Apart from the steps above, a reload in the dialog rebuilds the collection's
					// children and the preview.
					if(frm.ReloadedSymLibColl)
					{
						this.m_libTreeView.ReloadSymbolLibCollection(collNode);
						UpdatePreviewToolbar();
					}

					SetModified();
				}
			}
		}

		// ==================================================================
		private void m_libTreeView_DoubleClick(object sender, EventArgs e)
		// ------------------------------------------------------------------
		{
			EditNode();
		}

		// ==================================================================
		private void cmdDelete_Click()
		// ------------------------------------------------------------------
		{
			// Nothing is removed from disk or database here. Items that are in use, and removed
			// collections, are recorded in the delete fields, and Save carries those deletions
			// out.
			if(!AllowEditSymLibColls) return;

			try
			{
				TreeNode node = this.m_libTreeView.SelectedNode;
				if(node == null)
					return;

				// Every deletable node lies in a collection. Its id, which is 0 for a collection
				// not yet stored, decides which in-use checks and registrations apply.
				SymLibCollNode collNode = this.m_libTreeView.SelectedSymLibCollNode;
				if(collNode == null)
					return;

				TreeNode nodeToUpdate = null;
				int idSymColl = ((SymbolLibCollection)collNode.Tag).Id;
				if(node is SymbolNode)
				{
					// Symbols and libraries need an editable collection, while a whole collection
					// can be deleted even when locked; UpdateUI applies the same rule to the
					// Delete button.
					if(!CanEditSymLibColl(collNode))
						return;

					Symbol symbol = (Symbol)((SymbolNode)node).Tag;
					bool symInUse = 
						SymbolManager.Instance.IsSymbolUsed(idSymColl, symbol.Id);
					if(symInUse)
					{
						if(MsgBox.ShowRes(
							"Messages_SymLib_RemoveSymRef",
							MessageBoxButtons.YesNo) 
								== DialogResult.No)
						{
							return;
						}
						// Only a symbol that is in use has its references registered; an unused
						// symbol just loses its node.
						RegisterDeleteSymbol(idSymColl, symbol.Id);
					}
					else
					{
						if(MsgBox.ShowRes(
							"Messages_SymLib_RemoveSym",
							MessageBoxButtons.YesNo) 
								== DialogResult.No)
						{
							return;
						}
					}
				}
				else if(node is SymbolLibNode)
				{
					if(!CanEditSymLibColl(collNode))
						return;

					// Check if symbol library is used -> show special message
					bool symLibInUse = 
						idSymColl > 0 && 
						SymbolManager.Instance.AreSymbolsUsed(
						        idSymColl, 
								this.m_libTreeView.GetSymbolIDs((SymbolLibNode)node));
					// A library counts as used when its stored collection (id above 0) has
					// references to any of its symbol ids. In that case the references of every
					// one of its symbols are registered.
					if(symLibInUse)
					{
						if(MsgBox.ShowRes(
							"Messages_SymLib_RemoveLibraryRef",
							MessageBoxButtons.YesNo) 
								== DialogResult.No)
						{
							return;
						}
						foreach(SymbolNode symNode in node.Nodes)
						{
							RegisterDeleteSymbol(idSymColl, ((Symbol)symNode.Tag).Id);
						}
					}
					else
					{
						if(MsgBox.ShowRes(
							"Messages_SymLib_RemoveLibrary",
							MessageBoxButtons.YesNo) 
								== DialogResult.No)
						{
							return;
						}

					}
				}
				else if(node is SymLibCollNode)
				{
					// Check if symbol collection is used -> show special message
					bool symCollInUse = 
						idSymColl > 0 && 
						SymbolManager.Instance.AreSymbolsUsed(
							idSymColl, 
							this.m_libTreeView.GetSymbolIDs(
							(SymLibCollNode)node));
					if(symCollInUse)
					{
						if(MsgBox.ShowRes(
							"Messages_SymLib_RemoveCollRef",
							MessageBoxButtons.YesNo) 
								== DialogResult.No)
						{
							return;
						}
					}
					else
					{
						// Ask user...
						if(MsgBox.ShowRes(
							"Messages_SymLib_RemoveColl",
							MessageBoxButtons.YesNo) 
								== DialogResult.No)
						{
							return;
						}
					}
					// The sport node above a removed collection gets its check state recalculated
					// after the removal.
					nodeToUpdate = node.Parent;

					SymbolLibCollection symLibColl = 
						(SymbolLibCollection)((SymLibCollNode)node).Tag;
					// The collection's file is remembered only if it exists now. Save later drops
					// paths that the rebuilt pool still uses and asks before deleting the rest.
					string symCollFilePath = symLibColl.FileName;
					if(symCollFilePath.Length > 0 && File.Exists(symCollFilePath))
					{
						if(this.deleteSymCollFiles == null)
							this.deleteSymCollFiles = new StringDictionary();
						this.deleteSymCollFiles[symCollFilePath] = symCollFilePath;
					}
					
					// A collection that has never been stored (id 0) is not registered for
					// DeleteSymColls.
					if(idSymColl > 0)
					{
						if(this.deleteSymColl == null)
							this.deleteSymColl = new Hashtable();
						this.deleteSymColl[idSymColl] = 1;
					}
				}
				// Once the user has confirmed, removal, the sport check update, the modified flag
				// and the preview refresh run the same way for all three node types.
				UIHelpers.TreeViewRemoveNode(node);
				if(nodeToUpdate != null)
					this.m_libTreeView.UpdateCheckSportNode(nodeToUpdate);
				SetModified();
				UpdatePreviewToolbar();
			}
			catch (Exception ex)
			{
				ErrorHandler.ReportError(ex);
			}
		}

		// ==================================================================
		private void RegisterDeleteSymbol(int idSymColl, int idSym)
		// ------------------------------------------------------------------
		{
			// Ids of zero or below, as given to new copies and imports, are not registered. Symbol
			// ids are grouped by collection id as keys of a Hashtable, so registering the same
			// symbol twice keeps a single entry.
			if(idSymColl <= 0 || idSym <= 0)
				return;

			if(this.deleteSymPerColl == null)
				this.deleteSymPerColl = new Hashtable();
			Hashtable symCollColl;
			if(this.deleteSymPerColl.ContainsKey(idSymColl))
			{
				symCollColl = (Hashtable)this.deleteSymPerColl[idSymColl];
			}
			else
			{
				symCollColl = new Hashtable();
				this.deleteSymPerColl[idSymColl] = symCollColl;
			} 
			symCollColl[idSym] = 1;
		}

		// ==================================================================
		private void cmdImport_Click()
		// ------------------------------------------------------------------
		{
			if(!AllowEditSymLibColls) return;

			// The file dialog runs outside the try block, so cancelling returns before any tree
			// update starts.
			if(
				this.openFileDialogSymLib.ShowDialog(this.ParentForm) 
				!= DialogResult.OK)
				return;

			string infoText = null;
			try
			{
				this.m_libTreeView.EnterUpdate();
				SymbolLibCollection symLibColl = new SymbolLibCollection();
				string symCollFile = this.openFileDialogSymLib.FileName;
				// The symbol ids and the collection id are reset and the collection is marked
				// modified, so the imported data is saved as new items rather than keeping the ids
				// from the file.
				symLibColl.Load(symCollFile);
				symLibColl.ResetAllSymIds();
				symLibColl.Id = 0;
				symLibColl.IsModified = true;

				ArrayList importSkippedColl = new ArrayList();
				SymLibCollNode symCollNode;
				// ImportSymbolLibCollection puts the libraries and symbols it left out into
				// importSkippedColl, and gives back the node the import went into.
				if(this.m_libTreeView.ImportSymbolLibCollection(symLibColl, importSkippedColl, out symCollNode))
				{
					// The file name is looked at only when the returned node holds the loaded
					// collection object itself. If the source folder differs from
					// CoachOpt.SymCollPath (compared case-insensitively), a new file name is
					// generated from the collection name and made unique.
					if(symCollNode.Tag == symLibColl)
					{
						if(String.Compare(Path.GetDirectoryName(symCollFile), CoachOpt.SymCollPath, true) != 0)
						{
							symCollFile = SymbolLibCollection.GenerateSymCollFileName(symLibColl.Name);
							// AdaptedEnumerable with EnumerateSymCollFileNameAdapter turns the
							// other collections into their file names, so that CheckDupName
							// compares file names.
							NameMgr.CheckDupName(ref symCollFile, true, 
								new AdaptedEnumerable(
									this.m_libTreeView.GetUsedSymLibCollsExcept(symLibColl),
									new EnumerationAdapter(EnumerateSymCollFileNameAdapter)),
								true);
							symLibColl.FileName = symCollFile;
							symCollNode.UpdateDescription();
						}
					}
					

					UpdatePreviewToolbar();
					SetModified();
				}

				int skippedCount = importSkippedColl.Count;
				if(skippedCount > 0)
				{
					StringBuilder info = 
						new StringBuilder(
							ResMgr.GetString(
							"Messages_SymLib_AlreadyExists", 
							this.openFileDialogSymLib.FileName));
					bool skippedItemsFound = false;
					info.Append(Environment.NewLine).Append(Environment.NewLine);
					info.Append(ResMgr.GetString("Messages_SymLib_ExistingItems"));
					// At most 30 skipped items are listed, with symbols indented by a tab under
					// the libraries. For example, 45 skipped items give 30 lines followed by
					// "...".
					int showMax = Math.Min(skippedCount, 30);
					for(int i = 0; i < showMax; i++)
					{
						info.Append(Environment.NewLine);

						if(importSkippedColl[i] is SymbolLib)
						{
							info.Append(((SymbolLib)importSkippedColl[i]).Name);
							skippedItemsFound = true;
						}
						else if(importSkippedColl[i] is Symbol)
						{
							info.Append("\t").Append(((Symbol)importSkippedColl[i]).Name);
							skippedItemsFound = true;
						}
					}
					// The message is built only when the list held a library or a symbol;
					// otherwise infoText stays null and no box appears.
					if(skippedItemsFound)
					{
						if(showMax < skippedCount)
						{
							info.Append(Environment.NewLine).Append("...");
						}
						infoText = info.ToString();
					}
				}
			}
			catch (Exception ex)
			{
				ErrorHandler.ReportError(ex);
			}
			finally
			{
				// LeaveUpdate runs even after an error, and the information box below opens only
				// after it, outside update mode.
				this.m_libTreeView.LeaveUpdate();
			}

			if(infoText != null)
				MsgBox.Show(
					infoText,
					MessageBoxIcon.Information);
		}

		private object EnumerateSymCollFileNameAdapter(object symLibColl)
		{
			// Maps a collection to its FileName for the uniqueness check in cmdImport_Click.
			return ((SymbolLibCollection)symLibColl).FileName;
		}

		// ==================================================================
		private void cmdExport_Click()
		// ------------------------------------------------------------------
		{
			if(!AllowEditSymLibColls) return;

			try
			{
				// Builds a subset of the operative symbol collection pool...
				SymbolLibCollection symLibColl = 
					this.m_libTreeView.BuildExportSymbolCollection();
				// A null result, or a collection without libraries, makes the user select
				// libraries to export, and the export stops.
				if(symLibColl == null || !symLibColl.HasSymLibs)
				{
					MsgBox.ShowRes("Messages_SymLib_SelectExportLibs");
					return;
				}

				if(this.saveFileDialogSymLib.ShowDialog(this.ParentForm) == DialogResult.OK)
				{
					string fileName = this.saveFileDialogSymLib.FileName;
					// An existing target file is deleted first, so SaveToZip always writes a new
					// file.
					if(File.Exists(fileName))
						File.Delete(fileName);

					symLibColl.SaveToZip(fileName);
                    int countSymLibs = 0;
                    int countSyms = 0;
                    // Counts the libraries and their symbols for the success message. For example,
                    // two libraries with 5 and 7 symbols report 12 symbols in 2 libraries.
                    foreach (SymbolLib symLib in symLibColl)
                    {
                        countSymLibs++;
                        countSyms += symLib.Symbols.Count;
                    }

					MsgBox.Show(
						ResMgr.GetString(
						"Messages_SymLib_ExportSuccess", 
						countSyms, countSymLibs, fileName), 
						MessageBoxIcon.Information);
				}
			}
			catch (Exception ex)
			{
				ErrorHandler.ReportError(ex);
			}
		}

		// ==================================================================
		private void m_libTreeView_BeforeCheck(object sender, TreeViewCancelEventArgs e)
		// ------------------------------------------------------------------
		{
			// Check changes made by code during update mode are never cancelled.
			if(this.m_libTreeView.IsUpdating) 
				return;

			if(e.Cancel)
				return;

			// The owning collection is the node itself, its parent or its grandparent. Sport nodes
			// have none, so their check changes are never cancelled here.
			SymLibCollNode collNode = null;
			if(e.Node is SymLibCollNode)
			{
				collNode = (SymLibCollNode)e.Node;
			}
			else if(e.Node is SymbolLibNode)
			{
				collNode = e.Node.Parent as SymLibCollNode;
			}
			else if(e.Node is SymbolNode)
			{
				if(e.Node.Parent != null)
					collNode = e.Node.Parent.Parent as SymLibCollNode;
			}
			
			// The user cannot tick or untick anything inside a collection whose access is denied.
			if(collNode != null && !CanAccessSymLibColl(collNode))
				e.Cancel = true;
		}

		// ==================================================================
		private void m_libTreeView_AfterCheck(object sender, TreeViewEventArgs e)
		// ------------------------------------------------------------------
		{
			if(this.m_libTreeView.IsUpdating) 
				return;

			// Update mode makes the check changes below skip this handler, which prevents
			// recursion.
			this.m_libTreeView.EnterUpdate();
			// Holding Shift changes only the clicked node: no parent gets checked and the children
			// stay as they are.
			bool ignoreParents = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;

			TreeNode parent;
			// Checking a symbol checks its library and collection, and checking a library checks
			// its collection. Unchecking never touches parents.
			if(!ignoreParents && e.Node.Checked)
			{
				parent = e.Node.Parent;
				if(parent is SymbolLibNode)
				{
					parent.Checked = true;
					parent = parent.Parent;
				}
				if(parent is SymLibCollNode)
				{
					parent.Checked = true;
				}
			}

			bool modifiedFlag = false;
			// Any change on a node other than a sport node counts as a modification once the sport
			// node's state is updated; a sport node counts only when a child actually changed.
			if(!(e.Node is SportTreeNode))
			{
				this.m_libTreeView.UpdateCheckSportNode(e.Node);
				modifiedFlag = true;
			}

			if(!ignoreParents && CheckAllChildNodes(e.Node, e.Node.Checked))
				modifiedFlag = true;

			this.m_libTreeView.LeaveUpdate();

			if(modifiedFlag)
			{
				SetModified();
				UpdatePreviewToolbar();
			}
		}

		// ==================================================================
		private bool CheckAllChildNodes(TreeNode node, bool check)
		// ------------------------------------------------------------------
		{
			// Sets all descendants to the given state recursively and returns true if any node
			// changed. Inaccessible collections are never checked, and their children are not
			// visited in either direction.
			bool modifiedFlag = false;
			foreach(TreeNode childNode in node.Nodes)
			{
				// SymbolCollNodes that cannot be accessed cannot be checked on...
				if(childNode is SymLibCollNode && 
					!CanAccessSymLibColl((SymLibCollNode)childNode))
				{
					// Unchecking is allowed!
					if(!check && childNode.Checked)
					{
						childNode.Checked = false;
						modifiedFlag = true;
					}
				}
				else
				{
					if(childNode.Checked != check)
					{
						childNode.Checked = check;
						modifiedFlag = true;
					}
					if(CheckAllChildNodes(childNode, check))
						modifiedFlag = true;
				}
			}
			return modifiedFlag;
		}

		// ==================================================================
		private void m_libTreeView_MouseDown(object sender, MouseEventArgs e)
		// ------------------------------------------------------------------
		{
			// A right-click selects the node under the pointer, so that commands act on that node.
			if(e.Button == MouseButtons.Right)
			{
				TreeNode node = this.m_libTreeView.GetNodeAt(e.X, e.Y);
				if(node != null)
				{
					this.m_libTreeView.SelectedNode = node;
				}
			}
		}

		// ==================================================================
		private void m_libTreeView_AfterSelect(object sender, TreeViewEventArgs e)
		// ------------------------------------------------------------------
		{
			// Selection changes made by code during update mode are handled by explicit calls to
			// UpdateTreeNodeSelection instead.
			if(this.m_libTreeView.IsUpdating) 
				return;

			UpdateTreeNodeSelection();
		}

		// ==================================================================
		private void m_libTreeView_ItemDrag(object sender, ItemDragEventArgs e)
		// ------------------------------------------------------------------
		{
			if(!AllowEditSymLibColls)
				return;

			// All three draggable node types need an accessible collection. Move is offered only
			// for an editable collection and Copy for everything but collection nodes, so
			// libraries of a locked collection can still be copied out, while a locked collection
			// itself cannot be dragged.
			TreeNode node = e.Item as TreeNode;
			if(node is SymbolNode ||  node is SymbolLibNode || node is SymLibCollNode)
			{
				SymLibCollNode collNode = null;
				if(node is SymLibCollNode)
				{
					collNode = (SymLibCollNode)node;
				}

				if(node is SymbolLibNode)
				{
					collNode = (SymLibCollNode)node.Parent;
				}
				else if(node is SymbolNode)
				{
					// A symbol without a parent leaves collNode null, which CanAccessSymLibColl
					// rejects.
					if(node.Parent != null)
						collNode = (SymLibCollNode)node.Parent.Parent;
				}

				if(CanAccessSymLibColl(collNode))
				{
					DragDropEffects effects = DragDropEffects.None;
					if(CanEditSymLibColl(collNode))
						effects |= DragDropEffects.Move;
               
                    if(!(node is SymLibCollNode))
                        effects |= DragDropEffects.Copy;

					if(effects != DragDropEffects.None)
						DoDragDrop(e.Item, effects);
				}
			}
		}

		// ==================================================================
		private void m_libTreeView_DragOver(object sender, DragEventArgs e)
		// ------------------------------------------------------------------
		{
			// Scrolls the tree when the pointer nears its edge, then lets HandleDragEvent set the
			// cursor effect.
			UIHelpers.TreeView_DragOver_EnsureVisiblity(
                this.m_libTreeView, new Point(e.X, e.Y));
			TreeNode sourceNode;
			TreeNode targetNode;
			e.Effect = HandleDragEvent(e, out sourceNode, out targetNode);
		}

		// ==================================================================
		private DragDropEffects HandleDragEvent(
			DragEventArgs e, out TreeNode srcNode, out TreeNode dstNode)
		// ------------------------------------------------------------------
		{
			// Shared by DragOver and DragDrop, so the drop does what the cursor showed. It finds
			// the node under the pointer from screen coordinates and identifies the dragged node
			// by trying SymbolNode, then SymbolLibNode, then SymLibCollNode.
			srcNode= null;
			Point ptScreen = new Point(e.X, e.Y);
			Point ptClient = this.m_libTreeView.PointToClient(ptScreen);
			dstNode = this.m_libTreeView.GetNodeAt(ptClient);

			if(dstNode == null)
				return DragDropEffects.None;

			SymbolNode symNode = 
				e.Data.GetData(typeof(SymbolNode)) as SymbolNode;
			SymbolLibNode symLibNode = null;
			SymLibCollNode symCollNode = null;
			if(symNode != null)
			{
				srcNode= symNode;
			}
			else
			{
				symLibNode = e.Data.GetData(typeof(SymbolLibNode)) as SymbolLibNode;
				if(symLibNode != null)
				{
					srcNode= symLibNode;
				}
				else
				{
					symCollNode = e.Data.GetData(typeof(SymLibCollNode)) as SymLibCollNode;
					if(symCollNode != null)
					{
						srcNode= symCollNode;
					}
					else
					{
						return DragDropEffects.None;
					}
				}
			}

			// A collection can be dropped only on a sport node other than its current one.
			if(symCollNode != null)
			{
				if(!(dstNode is SportTreeNode) || dstNode == symCollNode.Parent)
					return DragDropEffects.None;
				
				// Always move - ignore copy...
				return DragDropEffects.Move & e.AllowedEffect;
			}

			if(symNode != null && symNode.Parent == null)
				return DragDropEffects.None;

			// The target collection is the drop node itself, its parent or its grandparent, so a
			// drop on a symbol, library or collection resolves; sport nodes give null and are
			// refused by CanEditSymLibColl.
			SymLibCollNode dstCollNode = dstNode as SymLibCollNode;
			if(dstCollNode == null && dstNode.Parent != null)
			{
				dstCollNode = dstNode.Parent as SymLibCollNode;
				if(dstCollNode == null)
					dstCollNode = dstNode.Parent.Parent as SymLibCollNode;
			}

			if(!CanEditSymLibColl(dstCollNode))
				return DragDropEffects.None;

			// A drop on the item's own parent can only copy; for example, dragging a symbol onto
			// its own library adds a copy at the end.
			if(srcNode.Parent == dstNode)
			{
				if((e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy)
					return DragDropEffects.Copy;
				else
					return DragDropEffects.None;
			}

			// Symbols must land on a library or symbol, and libraries on a collection or library.
			if(symNode != null && dstNode is SymLibCollNode)
				return DragDropEffects.None;

			if(symLibNode != null && dstNode is SymbolNode)
				return DragDropEffects.None;

			
			// Drags between collections become copies. A symbol dragged to a library in another
			// collection is copied, and the source stays.
			if((symLibNode != null && symLibNode.Parent != dstCollNode) ||
				(symNode != null && symNode.Parent.Parent != dstCollNode))
			{
				if((e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy)
					return DragDropEffects.Copy;
				else
					return DragDropEffects.None;
			}
			
			// Here, source node and destination node are at the same level...
			if((e.KeyState & 8) == 8)
			{
				// Copy: CTRL is pressed...
				if((e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy)
					return DragDropEffects.Copy;
			}
			else
			{
				// Move
				if((e.AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move)
					return DragDropEffects.Move;
			}

			return DragDropEffects.None;
		}

		// ==================================================================
		private void m_libTreeView_DragDrop(object sender, DragEventArgs e)
		// ------------------------------------------------------------------
		{
			// The effect is computed again from the drop position, so it matches what DragOver
			// last showed.
			TreeNode sourceNode;
			TreeNode targetNode;
			DragDropEffects result = HandleDragEvent(e, out sourceNode, out targetNode);
			if(result == DragDropEffects.None)
				return;

			if(sourceNode is SymbolNode)
			{
				SymbolLibNode dstSymLib = targetNode as SymbolLibNode;
				if(dstSymLib == null)
				{
					dstSymLib = targetNode.Parent as SymbolLibNode;
					if(dstSymLib == null)
						return;
				}

				// A drop on a symbol inserts at that symbol's position; within the same library,
				// an index at or after the source is shifted by one to allow for the source that
				// is removed later. Source 1 and target 3 give insert at 4, and the node ends at
				// 3, after the target.
				int index = -1;
				if(targetNode is SymbolNode)
				{
					index = targetNode.Index;
					if(dstSymLib == sourceNode.Parent && index >= sourceNode.Index)
						index++;
				}

				// The cloned node keeps the look of the dragged node, and its Tag is still the
				// original Symbol until a clone is needed.
				TreeNode newNode = (TreeNode)sourceNode.Clone();
				Symbol newSym = (Symbol)sourceNode.Tag;

				// Checking for name collisions...
				string dupName = null;
				// Only copies and moves into another library are checked; reordering within the
				// same library keeps the name.
				if(result == DragDropEffects.Copy || sourceNode.Parent != dstSymLib)
				{
					string tmpName = newSym.Name;
					if(
						NameMgr.CheckDupName(
						ref tmpName, false, 
						this.m_libTreeView.GetUsedSymbolNames(dstSymLib), 
						true))
						dupName = tmpName;
				}

				// A plain move that needs no new name, or a move of a symbol without a library,
				// keeps the same Symbol object in the new node.
				if(result == DragDropEffects.Copy || 
					(dupName != null && newSym.SymbolLib != null))
				{
					// Cloning symbol to resolve name collisions 
					// or resetting ID when copying/inserting
					// to avoid dupicate IDs.
					Symbol sym = (Symbol)newSym.Clone();
					newNode.Tag = sym;
					if(result == DragDropEffects.Copy)
						sym.Id = 0;

					if(dupName != null)
					{
						sym.Name = dupName;
						((SymbolNode)newNode).UpdateDescription();
					}
				}

				// Add new node
				if(index >= 0)
				{
					dstSymLib.Nodes.Insert(index, newNode);
				}
				else
				{
					dstSymLib.Nodes.Add(newNode);
				}

				// If it was dragged instead of copied...
				if(result != DragDropEffects.Copy)
					sourceNode.Remove();

				this.m_libTreeView.SelectedNode = newNode;
			} // if is SymbolNode
			else if(sourceNode is SymbolLibNode)
			{
				SymLibCollNode dstSymCollNode = targetNode as SymLibCollNode;
				if(dstSymCollNode == null)
				{
					dstSymCollNode = targetNode.Parent as SymLibCollNode;
					if(dstSymCollNode == null)
						return;
				}

				// The same index rule as for symbols, applied to libraries within a collection.
				int index = -1;
				if(targetNode is SymbolLibNode)
				{
					index = targetNode.Index;
					if(dstSymCollNode == sourceNode.Parent && index >= sourceNode.Index)
						index++;
				}

				SymbolLibNode newNode = (SymbolLibNode)sourceNode.Clone();
				SymbolLib newCoreSymLib = (SymbolLib)sourceNode.Tag;

				// Checking for name collisions...
				string dupName = null;
				if(result == DragDropEffects.Copy || sourceNode.Parent != dstSymCollNode)
				{
					string tmpName = newCoreSymLib.Name;
					if(
						NameMgr.CheckDupName(
						ref tmpName, false, 
						this.m_libTreeView.GetUsedLibraryNames(dstSymCollNode), 
						true))
						dupName = tmpName;
				}

				// Clone symbol lib if its name has to be changed 
				// because of name collisions, or other 
				// symbol collection parent...
				if(result == DragDropEffects.Copy ||
					(dupName != null && newCoreSymLib.SymLibColl != null))
				{
					// A copy gets a cloned library and cloned child symbols; a renamed move gets a
					// new SymbolLib built from the original instead.
					if(result == DragDropEffects.Copy)
					{
						newCoreSymLib = newCoreSymLib.Clone(false);
						newNode.CloneChildSymbols();
					}
					else
					{
						newCoreSymLib = new SymbolLib(newCoreSymLib);
					}
					newNode.Tag = newCoreSymLib;
					
					if(dupName != null)
					{
						newCoreSymLib.Name = dupName;
						newNode.UpdateDescription();
					}
				}

				// Add new node
				if(index >= 0)
				{
					dstSymCollNode.Nodes.Insert(index, newNode);
				}
				else
				{
					dstSymCollNode.Nodes.Add(newNode);
				}

				// Keep the expansion state
				if(sourceNode.IsExpanded)
					newNode.Expand();

				// If it was dragged instead of copied...
				if(result != DragDropEffects.Copy)
					sourceNode.Remove();

				this.m_libTreeView.SelectedNode = newNode;
			} // if is SymbolLibNode
			else if(sourceNode is SymLibCollNode)
			{
				// The new sport is set on the editable copy of the collection, then
				// ChangeSymbolLibCollectionSport moves the node. targetNode is a sport node here,
				// because HandleDragEvent allows nothing else for collections.
				SymbolLibCollection srcSymLibColl = 
					GetEditableSymLibColl((SymLibCollNode)sourceNode);
				Sport sport = (Sport)targetNode.Tag;
				srcSymLibColl.Sport = sport;
				this.m_libTreeView.ChangeSymbolLibCollectionSport(
					(SymLibCollNode)sourceNode);
			}

			// Runs after every successful drop, whatever kind of node was moved.
			UpdatePreviewToolbar();
			SetModified();
		}

		// ==================================================================
		private void UpdatePreviewToolbar()
		// ------------------------------------------------------------------
		{
			// Chooses the library to preview from the selection, fills the strip with it, and then
			// marks the selected symbol's button.
			SymbolLibCollection symLibColl = null;

			SymbolLibNode symLibNode = this.m_libTreeView.SelectedSymbolLibNode;
			if(symLibNode != null)
			{
				// A selected library node is always previewed, together with the collection of its
				// parent node.
				this.previewSymLib = (SymbolLib)symLibNode.Tag;
				this.previewSymLibColl = symLibNode.Parent.Tag as SymbolLibCollection;
			}
			else
			{
				SymLibCollNode symLibCollNode = this.m_libTreeView.SelectedSymLibCollNode;
				if(symLibCollNode != null)
				{
					symLibColl = (SymbolLibCollection)symLibCollNode.Tag;

					// With only a collection selected, the previous preview is kept when it is the
					// same collection object with the same file name and a library is set.
					// Otherwise the collection's first library is previewed, or none if it has no
					// library nodes.
					if(this.previewSymLibColl == null || 
						this.previewSymLibColl != symLibColl ||
						!this.previewSymLibColl.MatchesFileName(symLibColl) ||
					    this.previewSymLib == null)
					{
						this.previewSymLibColl = symLibColl;
						this.previewSymLib = null;
						symLibNode = symLibCollNode.FirstNode as SymbolLibNode;
						if(symLibNode != null)
						{
							this.previewSymLib = symLibNode.Tag as SymbolLib;
						}
					}
				}
				else
				{
					this.previewSymLibColl = null;
					this.previewSymLib = null;
				}
			}

			// The strip is refilled only when a library node was found in this call. Otherwise,
			// for example when the same collection is selected again, the existing buttons stay
			// and only their checked state is updated.
			if(
				symLibNode == null || 
				this.previewSymLibColl == null || 
				this.previewSymLib == null)
			{
				CheckSelectedSymbolInToolbar();
				return;
			}

			// The strip gets the library and the symbols checked in its node. Each item is then
			// wired to ToolBarSymCmdClick, so clicking a button selects its symbol in the tree.
			symToolStripPreview.SetPreviewSymLib(this.previewSymLib, symLibNode.CheckedSymbols);

			EventHandler eventHandler = 
				new EventHandler(ToolBarSymCmdClick);
			foreach(ToolStripItem item in symToolStripPreview.Items)
			{
				item.Click += eventHandler;
			}

			CheckSelectedSymbolInToolbar();
		}

		// ==================================================================
		private void CheckSelectedSymbolInToolbar()
		// ------------------------------------------------------------------
		{
			// nothing to check if the symbol strip preview is empty
			if(symToolStripPreview.Items.Count == 0)
				return;

			// A button is checked only when the selected symbol's library and collection match the
			// preview, by reference or by library name and collection file name, and the button's
			// symbol is that same symbol or has the same name.
			SymbolNode symNode = 
				this.m_libTreeView.SelectedSymbolNode;
			Symbol symbol = null;
			if(symNode != null)
			{
				symbol = (Symbol)symNode.Tag;
			}
			SymbolLibCollection symLibColl = null;
			SymbolLib symLib = null;
			SymbolLibNode symLibNode = this.m_libTreeView.SelectedSymbolLibNode;
			if(symLibNode != null)
			{
				symLib = (SymbolLib)symLibNode.Tag;
				if(symLibNode.Parent != null)
					symLibColl = (SymbolLibCollection)symLibNode.Parent.Tag;
			}

			bool matchSymLibColl = 
				symbol != null && 
				symLib != null &&
				this.previewSymLib != null && 
				this.previewSymLibColl != null &&
				(this.previewSymLib == symLib ||
				this.previewSymLib.Name == symLib.Name) &&
				(this.previewSymLibColl == symLibColl ||
				this.previewSymLibColl.MatchesFileName(symLibColl));

			foreach(ToolStripItem item in symToolStripPreview.Items)
			{
				if(item is ToolStripButton)
				((ToolStripButton)item).Checked = 
					matchSymLibColl &&
					item.Tag is Symbol &&
					(symbol == (Symbol)item.Tag ||
					symbol.Name == ((Symbol)item.Tag).Name);
			}
		}

		// ==================================================================
		private void ToolBarSymCmdClick(object sender, EventArgs e)
		// ------------------------------------------------------------------
		{
			// The symbol is looked up through the preview collection, the library name and the
			// symbol name, not through the button's Symbol object.
			ToolStripItem item = sender as ToolStripItem;
			if(item != null && item.Tag is Symbol &&
				this.previewSymLib != null &&
				this.previewSymLibColl != null)
			{
				this.m_libTreeView.SelectSymbol(
					this.previewSymLibColl, 
					this.previewSymLib.Name,
					((Symbol) item.Tag).Name);
			}
		}

		// ==================================================================
		private void UpdateTreeNodeSelection()
		// ------------------------------------------------------------------
		{
			// Runs after each user selection and after the initial load. It refreshes the unlock
			// image, the preview, the width boxes and the button states.
			UpdateUnlockImage();
			SymbolLibCollection symLibColl = null;
			SymLibCollNode symLibCollNode = 
				this.m_libTreeView.SelectedSymLibCollNode;
			if(symLibCollNode != null)
			{
				symLibColl = (SymbolLibCollection)symLibCollNode.Tag;
			}
			SymbolLib symLib = null;
			SymbolLibNode symLibNode = this.m_libTreeView.SelectedSymbolLibNode;
			if(symLibNode != null)
			{
				symLib = (SymbolLib)symLibNode.Tag;
			}

			// If the selected library matches the preview library by reference or name, within a
			// matching collection, only the checked buttons are refreshed and the strip is not
			// rebuilt.
			bool refreshPreviewToolbar = true;
			if(this.previewSymLib != null && 
				this.previewSymLibColl != null &&
				symLib != null &&
				symLibColl != null)
			{
				if(
					(this.previewSymLib == symLib ||
					this.previewSymLib.Name == symLib.Name) &&
					(this.previewSymLibColl == symLibColl ||
					this.previewSymLibColl.MatchesFileName(symLibColl)))
				{
					refreshPreviewToolbar = false;
					CheckSelectedSymbolInToolbar();
				}
			}

			if(refreshPreviewToolbar)
				UpdatePreviewToolbar();

			if(symLib != null)
			{
				// The boxes show the selected library's widths, and lockWidthValueChanged keeps
				// the change handler from writing them back. Values go through Helpers.Between
				// with the box's limits because NumericUpDown.Value throws
				// ArgumentOutOfRangeException outside Minimum to Maximum.
				lockWidthValueChanged = true;
				numericUpDownTbWidth.Value = 
					Helpers.Between(
						symLib.ButtonWidth, 
						numericUpDownTbWidth.Minimum, 
						numericUpDownTbWidth.Maximum);
				numericUpDownSymPalWidth.Value = 
					Helpers.Between(
						symLib.ButtonWidthSymPal, 
						numericUpDownSymPalWidth.Minimum, 
						numericUpDownSymPalWidth.Maximum);
				lockWidthValueChanged = false;
			}
			
			// The width boxes can be used whenever a collection, or anything inside one, is
			// selected.
			groupBoxSymWidth.Enabled = symLibCollNode != null;
			UpdateUI();
		}

		// ==================================================================
		private void UpdateUI()
		// ------------------------------------------------------------------
		{
			// Sets each command button from the current selection and protection; it is called at
			// the end of UpdateTreeNodeSelection.
			this.tbbColNew.Enabled = AllowEditSymLibColls;
			this.tbbLibNew.Enabled = 
				AllowEditSymLibColls && 
				CanEditSelectedSymLibColl();
			this.tbbSymNew.Enabled = 
				AllowEditSymLibColls && 
				this.m_libTreeView.SelectedSymbolLibNode != null && 
				CanEditSelectedSymLibColl();

			this.tbbLock.Visible = CanLockSelectedSymLibColl();

			SymLibCollNode symLibCollNode = this.m_libTreeView.SelectedSymLibCollNode;
			bool canAccessSymLibColl = CanAccessSymLibColl(symLibCollNode);
			bool canEditSymLibColl = CanEditSymLibColl(symLibCollNode);

			// Edit is possible to view a symbol in an accessible collection, or to change anything
			// in an editable one.
			bool canEdit =
				(canAccessSymLibColl && this.m_libTreeView.SelectedNode is SymbolNode) || 
				(canEditSymLibColl && AllowEditSymLibColls);
			
			bool canUnlock =
				symLibCollNode != null &&
				(!canAccessSymLibColl || !canEditSymLibColl);

			// Edit and Unlock share one place. Unlock shows only when a collection is selected, it
			// is locked for edit or access, and nothing can be edited, for example the node of a
			// collection whose edit protection is closed.
			bool showEditButton = canEdit || !canUnlock || symLibCollNode == null;

			// -------------
			this.tbbUnlock.Enabled = canUnlock;
			this.tbbUnlock.Visible = !showEditButton;
			this.tbbEdit.Enabled = canEdit;
			this.tbbEdit.Visible = showEditButton;

			// -------------
			TreeNode node = this.m_libTreeView.SelectedNode;
            this.tbbDuplicate.Enabled = 
				AllowEditSymLibColls &&
				(node is SymbolNode || node is SymbolLibNode) &&
				CanEditSelectedSymLibColl();
            // Delete is always possible on a collection node; for other nodes it needs an editable
            // collection.
            this.tbbDelete.Enabled = 
				AllowEditSymLibColls &&
				(node is SymLibCollNode || CanEditSelectedSymLibColl());

			// -------------
			this.tbbImport.Enabled = AllowEditSymLibColls;
			this.tbbExport.Enabled = this.m_libTreeView.SelectedSymLibCollNode != null && AllowEditSymLibColls;
		}

		// ==================================================================
		public override SaveResult Save()
		// ------------------------------------------------------------------
		{			
			// The pool to keep is built from the tree first. File paths still used by a collection
			// in it are dropped from the delete list, so only files of collections that are really
			// gone are offered for deletion.
			SymCollPool symCollPool = this.m_libTreeView.BuildSaveSymCollPool();
			bool deleteFiles = false;
			if(this.deleteSymCollFiles != null && this.deleteSymCollFiles.Count > 0)
			{
				foreach(SymbolLibCollection symLibColl in symCollPool.AllSymLibColl)
				{
					this.deleteSymCollFiles.Remove(symLibColl.FileName);
				}
				if(this.deleteSymCollFiles.Count > 0)
				{
					StringBuilder fileNames = new StringBuilder();
					// Lists up to 30 paths, each on its own line after a tab. The 31st entry is
					// replaced by "..." and the loop stops, while the message still gets the full
					// count.
					int count = 0;
					foreach(string file in this.deleteSymCollFiles.Values)
					{
						if(count++ > 0) fileNames.Append(Environment.NewLine);
						fileNames.Append('\t');
						if(count > 30)
						{
							fileNames.Append("...");
							break;
						}
						fileNames.Append(file);
					}

					DialogResult result = 
						MsgBox.Show(
						ResMgr.GetString("Messages_SymLib_AskDeleteSymCollFiles",
							this.deleteSymCollFiles.Count, fileNames.ToString()),
						MessageBoxButtons.YesNoCancel);
					
					// Yes also deletes the files, and No keeps them but still saves. Cancel, or
					// any other answer, returns before anything reaches the database.
					if(result == DialogResult.Yes)
						deleteFiles = true;
					else if(result != DialogResult.No)
						return SaveResult.Cancel;	
				}
			}

			// Delete symbol collections from db...
			if(this.deleteSymColl != null)
			{
				// Database deletions run before MergeAndSaveDb: whole collections first, then the
				// symbol references of each collection.
				SymbolManager.Instance.DeleteSymColls(this.deleteSymColl.Keys);
				this.deleteSymColl.Clear();
			}

			// Delete symbol references from db...
			if(this.deleteSymPerColl != null)
			{
				foreach(DictionaryEntry collection in this.deleteSymPerColl)
				{
					int idSymColl = (int)collection.Key;
					Hashtable symSet = (Hashtable)collection.Value;
					SymbolManager.Instance.DeleteSymReferences(idSymColl, symSet.Keys);
				}
			}

			// The rebuilt pool is merged into the database pool held by SymbolManager and saved.
			SymbolManager.Instance.DbSymCollPool.MergeAndSaveDb(symCollPool);

			// Files are deleted only after the database save. A failure on one file is reported,
			// and the remaining files are still tried.
			if(deleteFiles)
			{
				foreach(string file in this.deleteSymCollFiles.Values)
				{
					if(File.Exists(file))
					{
						try
						{
							File.Delete(file);
						}
						catch(Exception ex)
						{
							ErrorHandler.ReportError(ex);
						}
					}
				}
			}

			if(this.deleteSymCollFiles != null)
				this.deleteSymCollFiles.Clear();

			// Tells the caller that the symbol toolbar needs updating after this save.
			return SaveResult.UpdateSymToolbar;
		}
		
		// ==================================================================
		public override bool ClosePanel()
		// ------------------------------------------------------------------
		{
			// Stores the selected node's full path, or an empty string, so that InitSymbolTreeview
			// can select it again next time; closing is never refused.
			TreeNode node = this.m_libTreeView.SelectedNode;
			string path = string.Empty;
			if(node != null)
				path = node.FullPath;

			CoachOpt.MRU.SymTreeNodePath = path; 
			return true;
		}


		// ==================================================================
		#region Symbol Library Width
		// ==================================================================
		private void numericUpDownWidth_ValueChanged(object sender, EventArgs e)
		// ------------------------------------------------------------------
		{
			// Handles ValueChanged and Validated of both boxes. It does nothing in the designer,
			// during tree updates, or while UpdateTreeNodeSelection loads values.
			if(this.DesignMode || this.m_libTreeView.IsUpdating || this.lockWidthValueChanged)
				return;

			if(!CanAccessSelectedSymLibColl())
				return;

			NumericUpDown num = (NumericUpDown)sender;
			int newWidth = (int)num.Value;
			// The sender tells which width is meant: the palette box sets ButtonWidthSymPal and
			// the toolbar box sets ButtonWidth.
			bool isSymPal = num == this.numericUpDownSymPalWidth;
			TreeNode currentNode = this.m_libTreeView.SelectedNode;
			// With a collection node selected, the width goes to all its libraries; for example,
			// 28 in the toolbar box sets ButtonWidth 28 on each. Otherwise only the selected
			// library changes.
			if(currentNode is SymLibCollNode)
			{
				foreach(SymbolLibNode symLibNode in currentNode.Nodes)
					EditLibButtonWidth(symLibNode, newWidth, isSymPal);
			}
			else
			{
				SymbolLibNode symLibNode = this.m_libTreeView.SelectedSymbolLibNode;
				if(symLibNode != null)
					EditLibButtonWidth(symLibNode, newWidth, isSymPal);
			}
		}

		// ==================================================================
		private void EditLibButtonWidth(SymbolLibNode symLibNode, int newWidth, bool isSymPal)
		// ------------------------------------------------------------------
		{
			// The editable library is fetched first, which may replace the node's Tag. An
			// unchanged width then returns without SetModified, so the Validated call that follows
			// ValueChanged has no further effect.
			SymbolLib symLib = GetEditableSymbolLib(symLibNode);
			int oldWidth = isSymPal ? symLib.ButtonWidthSymPal : symLib.ButtonWidth;
			if(newWidth == oldWidth)
				return;

			if(isSymPal)
				symLib.ButtonWidthSymPal = newWidth;
			else
				symLib.ButtonWidth = newWidth;
			SetModified();
		}
		#endregion

		// ==================================================================
		#region Add Symbol Plugins
		private bool m_findAddSymPlugins = false;

		private void InitAddSymbolPlugins()
		{
			// m_findAddSymPlugins ensures that plugin buttons are added only once, even if the
			// panel is loaded again.
			if(!m_findAddSymPlugins)
			{
				m_findAddSymPlugins = true;
				FindAddSymbolPlugins();
				int i = 0;
				foreach(ICASymbolPlugin p in PluginManager.SymbolPlugins)
				{
					// Errors while creating a plugin's button are swallowed, and the loop carries
					// on with the next plugin.
					try
					{
						ToolBarButton md = CreateMenuItemForPlugin(p);
						if(i == 0)
						{
							// A separator is placed before the first plugin button at the end of tbCmds.
							tbCmds.Buttons.Add(
								new ToolBarButton() { Style = ToolBarButtonStyle.Separator });
						}
						tbCmds.Buttons.Add(md);
						i++;
					}
					catch { }
				}
			}
		}	

		private IEnumerable FindAddSymbolPlugins()
		{
			return new Type[0];
		}

		private ToolBarButton CreateMenuItemForPlugin(ICAPlugin plugin)
		{
			if(plugin == null)
				throw new NullReferenceException("Plugin cannot be null");

			ToolBarButton dmi = new ToolBarButton();
			// The button text shows the plugin's name followed by its version in brackets. An
			// icon, if present, is appended to imageListCommands, and its index, the last one, is
			// used.
			dmi.Text = String.Format("{0} ({1})", plugin.Name, plugin.Version);
			if(plugin.Icon != null)
			{
				this.imageListCommands.Images.Add(plugin.Icon);
				dmi.ImageIndex = this.imageListCommands.Images.Count - 1;
			}
			// The plugin's runtime type is kept in Tag; tbCmds_ButtonClick recognises plugin
			// buttons by it, and cmdPlugin_Click creates a fresh instance from it.
			dmi.Tag = plugin.GetType();
			return dmi;
		}

		// ==================================================================
		private void cmdPlugin_Click(Type t)
		// ------------------------------------------------------------------
		{
			// Like adding symbols from files, this needs an editable collection and a selected
			// library.
			if(!AllowEditSymLibColls || !CanEditSelectedSymLibColl())
				return;

			SymbolLibNode symLibNode = this.m_libTreeView.SelectedSymbolLibNode;
			if(symLibNode == null)
				return;

			if(t == null)
				return;

			try
			{
				// A new plugin instance is created from the type through its parameterless
				// constructor; a type that is not an ICASymbolPlugin is ignored.
				ICASymbolPlugin addSym = 
					System.Activator.CreateInstance(t) as ICASymbolPlugin;
				if(addSym == null)
					return;

				// The plugin returns the path of a file to add, or null when nothing was created;
				// the file always goes through the detailed add dialog.
				string file = addSym.CreateSymbol(this.ParentForm);
				if(file != null)
				{
					Symbol symbol = GenerateSymbolFromFile(file, symLibNode, true);
					if(symbol != null)
					{
						this.m_libTreeView.AddNewSymbol(symLibNode, symbol);
						this.m_libTreeView.SelectSymbol(symLibNode, symbol);
						UpdatePreviewToolbar();
						SetModified();
					}
				}
			}
			catch(Exception ex)
			{
				ErrorHandler.ReportError(ex);
			}
		}
		#endregion

		// ==================================================================
		private void tbCmds_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		// ------------------------------------------------------------------
		{
			// Dispatches by button reference. Any other button that carries a Type in its Tag is a
			// plugin button.
			if(e.Button == this.tbbColNew)
				cmdCollNew_Click();
			else if(e.Button == this.tbbLibNew)
				cmdLibNew_Click();
            else if (e.Button == this.tbbSymNew)
                cmdSymbolAdd_Click();
			else if (e.Button == this.tbbLock)
				cmdLock_Click();
			else if(e.Button == this.tbbUnlock)
				cmdUnlock_Click();
            else if (e.Button == this.tbbEdit)
                cmdEdit_Click();
            else if (e.Button == this.tbbDuplicate)
                cmdDuplicate_Click();
            else if (e.Button == this.tbbDelete)
                cmdDelete_Click();
			else if (e.Button == this.tbbImport)
				cmdImport_Click();
            else if (e.Button == this.tbbExport)
                cmdExport_Click();
			else if(e.Button.Tag != null && e.Button.Tag is Type)
				cmdPlugin_Click(e.Button.Tag as Type);
		}
	}
}
