/*
 * Shows the properties of one or more document nodes and writes the user's edits back to them.
 * FillProp merges the nodes' values into the controls, leaving a field blank when the nodes
 * disagree, and remembers those merged values in the org fields. Edits raise change events that
 * mark the form modified and add an asterisk to the title, except while lockNotify is above zero.
 * On OK, Save compares each control with the remembered values and renames, moves and saves the
 * nodes. The dialog result is OK only if something was actually persisted.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using ObdaRa.Shared.Tools;
using ObdaRa.Shared.Tools.ErrorHandling;
using ObdaRa.Coach.Options;
using ObdaRa.Coach.Utils;

namespace ObdaRa.Coach.Doc
{
	#region class FormDocProp
	//	FormDocProp
	/// <summary>
	/// Automatically generated class definition of FormDocProp.
	/// </summary>
	public class FormDocProp : Form
	{
		#region Private Members

		/// <summary>
		/// Always a private ArrayList. The single-node constructor wraps its one node, and the
		/// collection constructor copies the caller's elements.
		/// </summary>
		private ArrayList docNodes;
		private bool readOnly;
		/// <summary>
		/// A counter rather than a flag, so nested fills stay suppressed. While it is above zero,
		/// change events from the controls do not mark the form modified.
		/// </summary>
		private int lockNotify;
		/// <summary>
		/// Drives the trailing asterisk in the title. It changes only through SetModified, apart
		/// from the reset in FillProp.
		/// </summary>
		private bool modified;
		/// <summary>
		/// Set by Save when it renames, moves or saves at least one node. buttonOK_Click uses it to
		/// choose between OK and Cancel.
		/// </summary>
		private bool savedChanges;

		/// <summary>
		/// These hold the value common to all nodes, or null or empty when the nodes differ. Save
		/// compares edits against them, so a field left blank for mixed values is not written to
		/// every node.
		/// </summary>
		private string orgName;
		private DocNode orgFolder;
		/// <summary>
		/// The folder picked through buttonChooseFolder, which stays null until the user chooses
		/// one. Save and CheckMoveDocNode use it as the target for moves.
		/// </summary>
		private DocNode newFolder;
		private string orgAuthor;
		private string orgNote;
		private CategoryList orgCatList;

		#endregion

		#region Private Constructor

		private FormDocProp()
		{
			InitializeComponent();
		}

		#endregion

		#region Public Constructors

		/// <summary>
		/// Constructor for a single doc node.
		/// </summary>
		/// <param name="docNode"></param>
		public FormDocProp(DocNode docNode, bool readOnly)
		{
			InitializeComponent();
			this.docNodes = new ArrayList();
			this.docNodes.Add(docNode);
			this.readOnly = readOnly;
		}

		/// <summary>
		/// Constructor for a collection of doc nodes.
		/// </summary>
		/// <param name="docNodes"></param>
		public FormDocProp(ICollection docNodes, bool readOnly)
		{
			InitializeComponent();
			this.docNodes = new ArrayList(docNodes);
			this.readOnly = readOnly;
		}

		#endregion

		#region Protected Methods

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

		#region OnLoad

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			// Runs after base.OnLoad, when the designer controls already exist, so FillProp can
			// set their values.
			FillProp();
		}

		#endregion

		#endregion

		#region Private Methods

		#region FillProp

		private void FillProp()
		{
			// Setting Text below raises TextChanged. This increment keeps HandleChangedSetModified
			// from marking the form modified while it fills.
			++lockNotify;

			int count = docNodes.Count;
			if (count == 1)
			{
				// The ID is shown only for a single node. With several nodes the label keeps its
				// designer text.
				labelDocID.Text = ((DocNode)docNodes[0]).ID.ToString();
			}

			orgName = null;
			orgFolder = null;
			orgAuthor = null;
			orgNote = null;
			orgCatList = null;
			DateTime orgTimeCreated = DateTime.MinValue;
			DateTime orgTimeModified = DateTime.MinValue;
			DateTime orgTimeLastAccess = DateTime.MinValue;

			bool mixedCategories = false;

			bool canSave = false;

			// The first node seeds the org values. Each later node clears any value it does not
			// share, so a field survives only if every node has the same value.
			for (int i = 0; i < count; ++i)
			{
				DocNode docNode = (DocNode)docNodes[i];
				if (i == 0)
				{
					// Get the initial values for all the doc nodes.
					orgName = docNode.Name;
					orgFolder = docNode.Parent;
					orgAuthor = docNode.GetInfoString(DocNodeInfo.Author);
					orgNote = docNode.GetInfoString(DocNodeInfo.Note);
					orgCatList = docNode.GetCategories();
					orgTimeCreated = docNode.GetInfoDateTime(DocNodeInfo.CreationTime);
					orgTimeModified = docNode.GetInfoDateTime(DocNodeInfo.ModificationTime);
					orgTimeLastAccess = docNode.GetInfoDateTime(DocNodeInfo.LastAccessTime);
				}
				else
				{
					// Check to see if all the selected doc nodes have the same values.
					if (orgName != docNode.Name)
					{
						orgName = null;
					}
					if (orgFolder != docNode.Parent)
					{
						orgFolder = null;
					}
					if (orgAuthor != docNode.GetInfoString(DocNodeInfo.Author))
					{
						orgAuthor = null;
					}
					if (orgNote != docNode.GetInfoString(DocNodeInfo.Note))
					{
						orgNote = null;
					}
					// MinValue means unset and MaxValue means the nodes differ; either one leaves
					// the label empty. For example, two nodes with different creation times set
					// orgTimeCreated to MaxValue, so labelDocCreated shows nothing.
					if (orgTimeCreated != DateTime.MaxValue && orgTimeCreated != docNode.GetInfoDateTime(DocNodeInfo.CreationTime))
					{
						orgTimeCreated = DateTime.MaxValue;
					}
					if (orgTimeModified != DateTime.MaxValue && orgTimeModified != docNode.GetInfoDateTime(DocNodeInfo.ModificationTime))
					{
						orgTimeModified = DateTime.MaxValue;
					}
					if (orgTimeLastAccess != DateTime.MaxValue && orgTimeLastAccess != docNode.GetInfoDateTime(DocNodeInfo.LastAccessTime))
					{
						orgTimeLastAccess = DateTime.MaxValue;
					}
					// After the first mismatch, mixedCategories stops further comparisons. The
					// picker is then put into its mixed state instead of being given a list.
					if (!mixedCategories && !Object.Equals(orgCatList, docNode.GetCategories()))
					{
						orgCatList = null;
						mixedCategories = true;
					}
				}

				// See if any doc nodes allow saving.
				if (docNode.CanSave())
				{
					// Becomes true if any one node can be saved, which is enough to enable the
					// folder button.
					canSave = true;
				}
			}

			// Convert null values to strings.
			if (orgName == null) orgName = String.Empty;
			if (orgAuthor == null) orgAuthor = String.Empty;
			if (orgNote == null) orgNote = String.Empty;

			textBoxName.Text = orgName;
			labelDocFolder.Text = GetFolderName(orgFolder);
			labelDocCreated.Text = (orgTimeCreated != DateTime.MinValue && orgTimeCreated != DateTime.MaxValue) ? orgTimeCreated.ToString("F") : String.Empty;
			labelDocModified.Text = (orgTimeModified != DateTime.MinValue && orgTimeModified != DateTime.MaxValue) ? orgTimeModified.ToString("F") : String.Empty;
			labelDocLastAccess.Text = (orgTimeLastAccess != DateTime.MinValue && orgTimeLastAccess != DateTime.MaxValue) ? orgTimeLastAccess.ToString("F") : String.Empty;
			textBoxAuthor.Text = orgAuthor;
			textBoxNote.Text = orgNote;

			if (mixedCategories)
				categoryPicker.SetMixed();
			else
				categoryPicker.SetCategoryList(orgCatList);

			// Only one node can be renamed, matching Save, which renames only when the count is 1.
			textBoxName.Enabled = (!readOnly && (count == 1));
			textBoxAuthor.Enabled = !readOnly;
			textBoxNote.Enabled = !readOnly;
			categoryPicker.Enabled = !readOnly;
			buttonChooseFolder.Enabled = readOnly ? false : canSave;
			buttonDefUser.Enabled = !readOnly;

			buttonCancel.Visible = (readOnly == false);
			if (readOnly)
			{
				// Center OK button.
				buttonOK.Left = (Width - buttonOK.Width) / 2;
			}

			// This clears the state after filling, so the form starts unmodified even if events
			// slipped through.
			modified = false;
			savedChanges = false;

			--lockNotify;
		}

		#endregion

		#region GetFolderName

		/// <summary>
		/// Compiles folder names.
		/// </summary>
		/// <param name="folder"></param>
		/// <returns></returns>
		private string GetFolderName(DocNode folder)
		{
			// Builds the path recursively from the topmost parent folder downwards. The walk stops
			// at null or at a node whose IsParentFolder is false; for example, folder B under
			// folder A gives "A\B".
			if (folder == null || !folder.IsParentFolder)
				return String.Empty;

			string parentName = GetFolderName(folder.Parent);
			if (parentName.Length == 0)
				return folder.Name;
			else
				return (parentName + '\\') + folder.Name;
		}

		#endregion

		#region HandleChangedSetModified

		private void HandleChangedSetModified(object sender, EventArgs e)
		{
			// Ignores change events that FillProp causes while it fills the controls.
			if (lockNotify == 0)
			{
				SetModified(true);
			}
		}

		#endregion

		#region buttonChooseFolder_Click

		private void buttonChooseFolder_Click(object sender, EventArgs e)
		{
			// The folder tree opens on the first node's tree, or on DocTree.Tree if that is null.
			// If a folder was already chosen, that folder is preselected.
			DocNode docNodeOrg = null;
			DocTree tree = null;
			if (docNodes.Count > 0)
			{
				// Get the org doc node to select folder tree in a reasonable location.
				docNodeOrg = (DocNode)docNodes[0];
				tree = docNodeOrg.GetTree();
			}

			if (tree == null)
				// Fall back to using the global tree.
				tree = DocTree.Tree;

			if (newFolder != null)
				docNodeOrg = newFolder;

			using (FormFolderTree dlg = new FormFolderTree(tree, docNodeOrg, FormFolderTree.FormFlags.SelectFolder))
			{
				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					// Compares against the folder currently in effect, so choosing the same folder
					// again does not mark the form modified.
					DocNode docNodeOrgFolder = orgFolder;
					if (newFolder != null)
						docNodeOrgFolder = newFolder;

					newFolder = dlg.SelectedFolder;
					if (newFolder != docNodeOrgFolder)
					{
						labelDocFolder.Text = GetFolderName(newFolder);
						SetModified(true);
					}
				}
			}
		}

		#endregion

		#region buttonDefUser_Click

		private void buttonDefUser_Click(object sender, EventArgs e)
		{
			// Setting Text raises TextChanged, which marks the form modified through
			// HandleChangedSetModified.
			textBoxAuthor.Text = CoachOpt.DefaultAuthor;
		}

		#endregion

		#region SetModified

		private void SetModified(bool modified)
		{
			// A read-only form never gets the asterisk. TrimEnd removes every trailing asterisk
			// before at most one is added back.
			if (readOnly == false && this.modified != modified)
			{
				this.modified = modified;
				String s = Text;
				s = s.TrimEnd('*');
				if (modified)
				{
					s += '*';
				}
				Text = s;
			}
		}

		#endregion

		#region Save

		private bool Save()
		{
			// A read-only form saves nothing. savedChanges stays false, so buttonOK_Click closes
			// the dialog with Cancel.
			if (readOnly)
				return true;			

			// The using statement wraps the whole try, so the busy object is disposed on early
			// returns and on exceptions too.
			using (BusyClass busy = new BusyClass())
			try
			{
				string name = textBoxName.Text.Trim();
				string author = textBoxAuthor.Text.Trim();
				string note = textBoxNote.Text;
				CategoryList catList = categoryPicker.GetCategoryList();
				ArrayList listDocSave = null;
				ArrayList listDocSaveCategories = null;
				ArrayList listDocMove = null;
				int count = docNodes.Count;
				for (int i = 0; i < count; ++i)
				{
					DocNode docNode = (DocNode)docNodes[i];
					bool saveNode = false;

					// Updates the name.
					if (count == 1 && (name.Length > 0 && name != orgName))
					{
						if (name != docNode.Name)
						{
							if (!NameMgr.IsValidName(name))
							{
								MsgBox.Show(ResMgr.GetString("Messages_DocNode_InvalidName", name));
								return false;
							}

							if (!CheckMoveDocNode(docNode, name))
								return false;

							// The rename takes effect immediately instead of waiting for the
							// batches below. Any later return false in the loop leaves it in
							// place.
							if (!docNode.UpdateName(ref name)) // keep and use the actual name that was validated.
								return false;

							savedChanges = true;
						}
					}

					// Update the author.
					if (author.Length > 0 || author != orgAuthor)
					{
						if (author != docNode.GetInfoString(DocNodeInfo.Author))
						{
							docNode.SetInfo(DocNodeInfo.Author, author);
							saveNode = true;
						}
					}

					// Update the note.
					if (note.Length > 0 || note != orgNote)
					{
						if (note != docNode.GetInfoString(DocNodeInfo.Note))
						{
							docNode.SetInfo(DocNodeInfo.Note, note);
							saveNode = true;
						}
					}

					// Update the categories.
					if (catList != null || !Object.Equals(catList, orgCatList))
					{
						if (!Object.Equals(catList, docNode.GetCategories()))
						{
							// Categories saved in a separate file.
							docNode.SetInfo(DocNodeInfo.Categories, catList);
							if (docNode.CanSave())
							{
								if (listDocSaveCategories == null)
									listDocSaveCategories = new ArrayList();
								listDocSaveCategories.Add(docNode);
							}
							saveNode = false;
						}
					}

					// Prepare node to be moved later
					if (newFolder != null &&
						docNode.CanSave() &&
						newFolder != docNode.Parent &&
						docNode.CanMoveTo(newFolder))
					{
						// The duplicate check uses the node's current name, since a rename was
						// already checked for this node.
						if (!CheckMoveDocNode(docNode, docNode.Name))
							return false;

						if (listDocMove == null)
							listDocMove = new ArrayList();
						listDocMove.Add(docNode);
						saveNode = false;
					}

					// Save this doc node later in the function.
					if (saveNode && docNode.CanSave())
					{
						if (listDocSave == null)
							listDocSave = new ArrayList();
						listDocSave.Add(docNode);
					}
				}

				// Move doc nodes.
				if (listDocMove != null)
				{
					// Moves and saves run only after every node has passed validation. Nodes are
					// moved first, then saved, then saved with their categories.
					savedChanges = true;
					foreach (DocNode docNode in listDocMove)
						docNode.MoveTo(newFolder);
				}

				// Save doc nodes.
				if (listDocSave != null)
				{
					savedChanges = true;
					foreach (DocNode docNode in listDocSave)
						docNode.Save(DocNode.SaveScope.Node);
				}

				// Save doc node categories.
				if (listDocSaveCategories != null)
				{
					savedChanges = true;
					foreach (DocNode docNode in listDocSaveCategories)
						docNode.Save(DocNode.SaveScope.Node | DocNode.SaveScope.Categories);
				}

				SetModified(false);
			}
			catch (Exception e)
			{
				// Reporting the error and returning false keeps the dialog open.
				ErrorHandler.ReportError(e);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Checks only when a target folder is chosen and the node can be saved. It looks up the
		/// name among documents of the node's type in newFolder, and on a match shows a message and
		/// returns false.
		/// </summary>
		private bool CheckMoveDocNode(DocNode docNode, string name)
		{
			// Check for an existing doc. Verify that the doc doesn't already exist with this name.
			if (newFolder != null &&
				docNode.CanSave() &&
				(newFolder.FindDocByName(docNode.NodeType, name) != null))
			{
				MsgBox.Show(ResMgr.GetString("Messages_DocNode_CantOverwriteDoc", newFolder.Name, docNode.Name));
				return false;
			}
			return true;
		}
		#endregion

		#region buttonOK_Click

		private void buttonOK_Click(object sender, EventArgs e)
		{
			// The dialog stays open when Save fails. Otherwise the result is OK only when
			// savedChanges shows that something was persisted.
			if (Save())
				DialogResult = savedChanges ? DialogResult.OK : DialogResult.Cancel;
		}

		#endregion

		#endregion

		#region Windows Form Designer generated code

		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Label labelID;
		private System.Windows.Forms.Label labelDocID;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.TextBox textBoxName;
		private System.Windows.Forms.Label labelFolder;
		private System.Windows.Forms.Label labelDocFolder;
		private System.Windows.Forms.Button buttonChooseFolder;
		private System.Windows.Forms.ImageList imageListButtons;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.Label labelCreated;
		private System.Windows.Forms.Label labelDocCreated;
		private System.Windows.Forms.Label labelDocModified;
		private System.Windows.Forms.Label labelModified;
		private System.Windows.Forms.Label labelDocLastAccess;
		private System.Windows.Forms.Label labelLastAccess;
		private System.Windows.Forms.Label labelAuthor;
		private System.Windows.Forms.TextBox textBoxAuthor;
		private System.Windows.Forms.Button buttonDefUser;
		private System.Windows.Forms.Label labelNote;
		private System.Windows.Forms.TextBox textBoxNote;
		private System.Windows.Forms.Label labelCatList;
		private ObdaRa.Coach.Controls.CategoryPicker categoryPicker;
		/// <summary>
		/// Owns imageListButtons and toolTip, which Dispose releases through components.Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Reads the layout from the form's resources. It wires the name, author and note
		/// TextChanged events and the category picker's selection event to
		/// HandleChangedSetModified. buttonCancel closes the dialog through its DialogResult and
		/// never calls Save.
		/// </summary>
		private void InitializeComponent() 
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormDocProp));
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.labelID = new System.Windows.Forms.Label();
			this.labelDocID = new System.Windows.Forms.Label();
			this.labelName = new System.Windows.Forms.Label();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.labelFolder = new System.Windows.Forms.Label();
			this.labelDocFolder = new System.Windows.Forms.Label();
			this.buttonChooseFolder = new System.Windows.Forms.Button();
			this.imageListButtons = new System.Windows.Forms.ImageList(this.components);
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.buttonDefUser = new System.Windows.Forms.Button();
			this.labelCreated = new System.Windows.Forms.Label();
			this.labelDocCreated = new System.Windows.Forms.Label();
			this.labelDocModified = new System.Windows.Forms.Label();
			this.labelModified = new System.Windows.Forms.Label();
			this.labelDocLastAccess = new System.Windows.Forms.Label();
			this.labelLastAccess = new System.Windows.Forms.Label();
			this.labelAuthor = new System.Windows.Forms.Label();
			this.textBoxAuthor = new System.Windows.Forms.TextBox();
			this.labelNote = new System.Windows.Forms.Label();
			this.textBoxNote = new System.Windows.Forms.TextBox();
			this.labelCatList = new System.Windows.Forms.Label();
			this.categoryPicker = new ObdaRa.Coach.Controls.CategoryPicker();
			this.SuspendLayout();
			// 
			// buttonCancel
			// 
			this.buttonCancel.AccessibleDescription = resources.GetString("buttonCancel.AccessibleDescription");
			this.buttonCancel.AccessibleName = resources.GetString("buttonCancel.AccessibleName");
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonCancel.Anchor")));
			this.buttonCancel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonCancel.BackgroundImage")));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonCancel.Dock")));
			this.buttonCancel.Enabled = ((bool)(resources.GetObject("buttonCancel.Enabled")));
			this.buttonCancel.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonCancel.FlatStyle")));
			this.buttonCancel.Font = ((System.Drawing.Font)(resources.GetObject("buttonCancel.Font")));
			this.buttonCancel.Image = ((System.Drawing.Image)(resources.GetObject("buttonCancel.Image")));
			this.buttonCancel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonCancel.ImageAlign")));
			this.buttonCancel.ImageIndex = ((int)(resources.GetObject("buttonCancel.ImageIndex")));
			this.buttonCancel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonCancel.ImeMode")));
			this.buttonCancel.Location = ((System.Drawing.Point)(resources.GetObject("buttonCancel.Location")));
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonCancel.RightToLeft")));
			this.buttonCancel.Size = ((System.Drawing.Size)(resources.GetObject("buttonCancel.Size")));
			this.buttonCancel.TabIndex = ((int)(resources.GetObject("buttonCancel.TabIndex")));
			this.buttonCancel.Text = resources.GetString("buttonCancel.Text");
			this.buttonCancel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonCancel.TextAlign")));
			this.toolTip.SetToolTip(this.buttonCancel, resources.GetString("buttonCancel.ToolTip"));
			this.buttonCancel.Visible = ((bool)(resources.GetObject("buttonCancel.Visible")));
			// 
			// buttonOK
			// 
			this.buttonOK.AccessibleDescription = resources.GetString("buttonOK.AccessibleDescription");
			this.buttonOK.AccessibleName = resources.GetString("buttonOK.AccessibleName");
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonOK.Anchor")));
			this.buttonOK.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonOK.BackgroundImage")));
			this.buttonOK.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonOK.Dock")));
			this.buttonOK.Enabled = ((bool)(resources.GetObject("buttonOK.Enabled")));
			this.buttonOK.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonOK.FlatStyle")));
			this.buttonOK.Font = ((System.Drawing.Font)(resources.GetObject("buttonOK.Font")));
			this.buttonOK.Image = ((System.Drawing.Image)(resources.GetObject("buttonOK.Image")));
			this.buttonOK.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonOK.ImageAlign")));
			this.buttonOK.ImageIndex = ((int)(resources.GetObject("buttonOK.ImageIndex")));
			this.buttonOK.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonOK.ImeMode")));
			this.buttonOK.Location = ((System.Drawing.Point)(resources.GetObject("buttonOK.Location")));
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonOK.RightToLeft")));
			this.buttonOK.Size = ((System.Drawing.Size)(resources.GetObject("buttonOK.Size")));
			this.buttonOK.TabIndex = ((int)(resources.GetObject("buttonOK.TabIndex")));
			this.buttonOK.Text = resources.GetString("buttonOK.Text");
			this.buttonOK.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonOK.TextAlign")));
			this.toolTip.SetToolTip(this.buttonOK, resources.GetString("buttonOK.ToolTip"));
			this.buttonOK.Visible = ((bool)(resources.GetObject("buttonOK.Visible")));
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// labelID
			// 
			this.labelID.AccessibleDescription = resources.GetString("labelID.AccessibleDescription");
			this.labelID.AccessibleName = resources.GetString("labelID.AccessibleName");
			this.labelID.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelID.Anchor")));
			this.labelID.AutoSize = ((bool)(resources.GetObject("labelID.AutoSize")));
			this.labelID.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelID.Dock")));
			this.labelID.Enabled = ((bool)(resources.GetObject("labelID.Enabled")));
			this.labelID.Font = ((System.Drawing.Font)(resources.GetObject("labelID.Font")));
			this.labelID.Image = ((System.Drawing.Image)(resources.GetObject("labelID.Image")));
			this.labelID.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelID.ImageAlign")));
			this.labelID.ImageIndex = ((int)(resources.GetObject("labelID.ImageIndex")));
			this.labelID.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelID.ImeMode")));
			this.labelID.Location = ((System.Drawing.Point)(resources.GetObject("labelID.Location")));
			this.labelID.Name = "labelID";
			this.labelID.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelID.RightToLeft")));
			this.labelID.Size = ((System.Drawing.Size)(resources.GetObject("labelID.Size")));
			this.labelID.TabIndex = ((int)(resources.GetObject("labelID.TabIndex")));
			this.labelID.Text = resources.GetString("labelID.Text");
			this.labelID.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelID.TextAlign")));
			this.toolTip.SetToolTip(this.labelID, resources.GetString("labelID.ToolTip"));
			this.labelID.Visible = ((bool)(resources.GetObject("labelID.Visible")));
			// 
			// labelDocID
			// 
			this.labelDocID.AccessibleDescription = resources.GetString("labelDocID.AccessibleDescription");
			this.labelDocID.AccessibleName = resources.GetString("labelDocID.AccessibleName");
			this.labelDocID.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelDocID.Anchor")));
			this.labelDocID.AutoSize = ((bool)(resources.GetObject("labelDocID.AutoSize")));
			this.labelDocID.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelDocID.Dock")));
			this.labelDocID.Enabled = ((bool)(resources.GetObject("labelDocID.Enabled")));
			this.labelDocID.Font = ((System.Drawing.Font)(resources.GetObject("labelDocID.Font")));
			this.labelDocID.Image = ((System.Drawing.Image)(resources.GetObject("labelDocID.Image")));
			this.labelDocID.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelDocID.ImageAlign")));
			this.labelDocID.ImageIndex = ((int)(resources.GetObject("labelDocID.ImageIndex")));
			this.labelDocID.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelDocID.ImeMode")));
			this.labelDocID.Location = ((System.Drawing.Point)(resources.GetObject("labelDocID.Location")));
			this.labelDocID.Name = "labelDocID";
			this.labelDocID.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelDocID.RightToLeft")));
			this.labelDocID.Size = ((System.Drawing.Size)(resources.GetObject("labelDocID.Size")));
			this.labelDocID.TabIndex = ((int)(resources.GetObject("labelDocID.TabIndex")));
			this.labelDocID.Text = resources.GetString("labelDocID.Text");
			this.labelDocID.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelDocID.TextAlign")));
			this.toolTip.SetToolTip(this.labelDocID, resources.GetString("labelDocID.ToolTip"));
			this.labelDocID.Visible = ((bool)(resources.GetObject("labelDocID.Visible")));
			// 
			// labelName
			// 
			this.labelName.AccessibleDescription = resources.GetString("labelName.AccessibleDescription");
			this.labelName.AccessibleName = resources.GetString("labelName.AccessibleName");
			this.labelName.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelName.Anchor")));
			this.labelName.AutoSize = ((bool)(resources.GetObject("labelName.AutoSize")));
			this.labelName.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelName.Dock")));
			this.labelName.Enabled = ((bool)(resources.GetObject("labelName.Enabled")));
			this.labelName.Font = ((System.Drawing.Font)(resources.GetObject("labelName.Font")));
			this.labelName.Image = ((System.Drawing.Image)(resources.GetObject("labelName.Image")));
			this.labelName.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelName.ImageAlign")));
			this.labelName.ImageIndex = ((int)(resources.GetObject("labelName.ImageIndex")));
			this.labelName.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelName.ImeMode")));
			this.labelName.Location = ((System.Drawing.Point)(resources.GetObject("labelName.Location")));
			this.labelName.Name = "labelName";
			this.labelName.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelName.RightToLeft")));
			this.labelName.Size = ((System.Drawing.Size)(resources.GetObject("labelName.Size")));
			this.labelName.TabIndex = ((int)(resources.GetObject("labelName.TabIndex")));
			this.labelName.Text = resources.GetString("labelName.Text");
			this.labelName.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelName.TextAlign")));
			this.toolTip.SetToolTip(this.labelName, resources.GetString("labelName.ToolTip"));
			this.labelName.Visible = ((bool)(resources.GetObject("labelName.Visible")));
			// 
			// textBoxName
			// 
			this.textBoxName.AccessibleDescription = resources.GetString("textBoxName.AccessibleDescription");
			this.textBoxName.AccessibleName = resources.GetString("textBoxName.AccessibleName");
			this.textBoxName.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("textBoxName.Anchor")));
			this.textBoxName.AutoSize = ((bool)(resources.GetObject("textBoxName.AutoSize")));
			this.textBoxName.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("textBoxName.BackgroundImage")));
			this.textBoxName.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("textBoxName.Dock")));
			this.textBoxName.Enabled = ((bool)(resources.GetObject("textBoxName.Enabled")));
			this.textBoxName.Font = ((System.Drawing.Font)(resources.GetObject("textBoxName.Font")));
			this.textBoxName.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("textBoxName.ImeMode")));
			this.textBoxName.Location = ((System.Drawing.Point)(resources.GetObject("textBoxName.Location")));
			this.textBoxName.MaxLength = ((int)(resources.GetObject("textBoxName.MaxLength")));
			this.textBoxName.Multiline = ((bool)(resources.GetObject("textBoxName.Multiline")));
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.PasswordChar = ((char)(resources.GetObject("textBoxName.PasswordChar")));
			this.textBoxName.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("textBoxName.RightToLeft")));
			this.textBoxName.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("textBoxName.ScrollBars")));
			this.textBoxName.Size = ((System.Drawing.Size)(resources.GetObject("textBoxName.Size")));
			this.textBoxName.TabIndex = ((int)(resources.GetObject("textBoxName.TabIndex")));
			this.textBoxName.Text = resources.GetString("textBoxName.Text");
			this.textBoxName.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("textBoxName.TextAlign")));
			this.toolTip.SetToolTip(this.textBoxName, resources.GetString("textBoxName.ToolTip"));
			this.textBoxName.Visible = ((bool)(resources.GetObject("textBoxName.Visible")));
			this.textBoxName.WordWrap = ((bool)(resources.GetObject("textBoxName.WordWrap")));
			this.textBoxName.TextChanged += new System.EventHandler(this.HandleChangedSetModified);
			// 
			// labelFolder
			// 
			this.labelFolder.AccessibleDescription = resources.GetString("labelFolder.AccessibleDescription");
			this.labelFolder.AccessibleName = resources.GetString("labelFolder.AccessibleName");
			this.labelFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelFolder.Anchor")));
			this.labelFolder.AutoSize = ((bool)(resources.GetObject("labelFolder.AutoSize")));
			this.labelFolder.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelFolder.Dock")));
			this.labelFolder.Enabled = ((bool)(resources.GetObject("labelFolder.Enabled")));
			this.labelFolder.Font = ((System.Drawing.Font)(resources.GetObject("labelFolder.Font")));
			this.labelFolder.Image = ((System.Drawing.Image)(resources.GetObject("labelFolder.Image")));
			this.labelFolder.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelFolder.ImageAlign")));
			this.labelFolder.ImageIndex = ((int)(resources.GetObject("labelFolder.ImageIndex")));
			this.labelFolder.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelFolder.ImeMode")));
			this.labelFolder.Location = ((System.Drawing.Point)(resources.GetObject("labelFolder.Location")));
			this.labelFolder.Name = "labelFolder";
			this.labelFolder.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelFolder.RightToLeft")));
			this.labelFolder.Size = ((System.Drawing.Size)(resources.GetObject("labelFolder.Size")));
			this.labelFolder.TabIndex = ((int)(resources.GetObject("labelFolder.TabIndex")));
			this.labelFolder.Text = resources.GetString("labelFolder.Text");
			this.labelFolder.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelFolder.TextAlign")));
			this.toolTip.SetToolTip(this.labelFolder, resources.GetString("labelFolder.ToolTip"));
			this.labelFolder.Visible = ((bool)(resources.GetObject("labelFolder.Visible")));
			// 
			// labelDocFolder
			// 
			this.labelDocFolder.AccessibleDescription = resources.GetString("labelDocFolder.AccessibleDescription");
			this.labelDocFolder.AccessibleName = resources.GetString("labelDocFolder.AccessibleName");
			this.labelDocFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelDocFolder.Anchor")));
			this.labelDocFolder.AutoSize = ((bool)(resources.GetObject("labelDocFolder.AutoSize")));
			this.labelDocFolder.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelDocFolder.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelDocFolder.Dock")));
			this.labelDocFolder.Enabled = ((bool)(resources.GetObject("labelDocFolder.Enabled")));
			this.labelDocFolder.Font = ((System.Drawing.Font)(resources.GetObject("labelDocFolder.Font")));
			this.labelDocFolder.Image = ((System.Drawing.Image)(resources.GetObject("labelDocFolder.Image")));
			this.labelDocFolder.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelDocFolder.ImageAlign")));
			this.labelDocFolder.ImageIndex = ((int)(resources.GetObject("labelDocFolder.ImageIndex")));
			this.labelDocFolder.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelDocFolder.ImeMode")));
			this.labelDocFolder.Location = ((System.Drawing.Point)(resources.GetObject("labelDocFolder.Location")));
			this.labelDocFolder.Name = "labelDocFolder";
			this.labelDocFolder.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelDocFolder.RightToLeft")));
			this.labelDocFolder.Size = ((System.Drawing.Size)(resources.GetObject("labelDocFolder.Size")));
			this.labelDocFolder.TabIndex = ((int)(resources.GetObject("labelDocFolder.TabIndex")));
			this.labelDocFolder.Text = resources.GetString("labelDocFolder.Text");
			this.labelDocFolder.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelDocFolder.TextAlign")));
			this.toolTip.SetToolTip(this.labelDocFolder, resources.GetString("labelDocFolder.ToolTip"));
			this.labelDocFolder.UseMnemonic = false;
			this.labelDocFolder.Visible = ((bool)(resources.GetObject("labelDocFolder.Visible")));
			// 
			// buttonChooseFolder
			// 
			this.buttonChooseFolder.AccessibleDescription = resources.GetString("buttonChooseFolder.AccessibleDescription");
			this.buttonChooseFolder.AccessibleName = resources.GetString("buttonChooseFolder.AccessibleName");
			this.buttonChooseFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonChooseFolder.Anchor")));
			this.buttonChooseFolder.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonChooseFolder.BackgroundImage")));
			this.buttonChooseFolder.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonChooseFolder.Dock")));
			this.buttonChooseFolder.Enabled = ((bool)(resources.GetObject("buttonChooseFolder.Enabled")));
			this.buttonChooseFolder.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonChooseFolder.FlatStyle")));
			this.buttonChooseFolder.Font = ((System.Drawing.Font)(resources.GetObject("buttonChooseFolder.Font")));
			this.buttonChooseFolder.Image = ((System.Drawing.Image)(resources.GetObject("buttonChooseFolder.Image")));
			this.buttonChooseFolder.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonChooseFolder.ImageAlign")));
			this.buttonChooseFolder.ImageIndex = ((int)(resources.GetObject("buttonChooseFolder.ImageIndex")));
			this.buttonChooseFolder.ImageList = this.imageListButtons;
			this.buttonChooseFolder.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonChooseFolder.ImeMode")));
			this.buttonChooseFolder.Location = ((System.Drawing.Point)(resources.GetObject("buttonChooseFolder.Location")));
			this.buttonChooseFolder.Name = "buttonChooseFolder";
			this.buttonChooseFolder.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonChooseFolder.RightToLeft")));
			this.buttonChooseFolder.Size = ((System.Drawing.Size)(resources.GetObject("buttonChooseFolder.Size")));
			this.buttonChooseFolder.TabIndex = ((int)(resources.GetObject("buttonChooseFolder.TabIndex")));
			this.buttonChooseFolder.Text = resources.GetString("buttonChooseFolder.Text");
			this.buttonChooseFolder.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonChooseFolder.TextAlign")));
			this.toolTip.SetToolTip(this.buttonChooseFolder, resources.GetString("buttonChooseFolder.ToolTip"));
			this.buttonChooseFolder.Visible = ((bool)(resources.GetObject("buttonChooseFolder.Visible")));
			this.buttonChooseFolder.Click += new System.EventHandler(this.buttonChooseFolder_Click);
			// 
			// imageListButtons
			// 
			this.imageListButtons.ImageSize = ((System.Drawing.Size)(resources.GetObject("imageListButtons.ImageSize")));
			this.imageListButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListButtons.ImageStream")));
			this.imageListButtons.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// buttonDefUser
			// 
			this.buttonDefUser.AccessibleDescription = resources.GetString("buttonDefUser.AccessibleDescription");
			this.buttonDefUser.AccessibleName = resources.GetString("buttonDefUser.AccessibleName");
			this.buttonDefUser.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonDefUser.Anchor")));
			this.buttonDefUser.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonDefUser.BackgroundImage")));
			this.buttonDefUser.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonDefUser.Dock")));
			this.buttonDefUser.Enabled = ((bool)(resources.GetObject("buttonDefUser.Enabled")));
			this.buttonDefUser.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonDefUser.FlatStyle")));
			this.buttonDefUser.Font = ((System.Drawing.Font)(resources.GetObject("buttonDefUser.Font")));
			this.buttonDefUser.Image = ((System.Drawing.Image)(resources.GetObject("buttonDefUser.Image")));
			this.buttonDefUser.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonDefUser.ImageAlign")));
			this.buttonDefUser.ImageIndex = ((int)(resources.GetObject("buttonDefUser.ImageIndex")));
			this.buttonDefUser.ImageList = this.imageListButtons;
			this.buttonDefUser.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonDefUser.ImeMode")));
			this.buttonDefUser.Location = ((System.Drawing.Point)(resources.GetObject("buttonDefUser.Location")));
			this.buttonDefUser.Name = "buttonDefUser";
			this.buttonDefUser.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonDefUser.RightToLeft")));
			this.buttonDefUser.Size = ((System.Drawing.Size)(resources.GetObject("buttonDefUser.Size")));
			this.buttonDefUser.TabIndex = ((int)(resources.GetObject("buttonDefUser.TabIndex")));
			this.buttonDefUser.Text = resources.GetString("buttonDefUser.Text");
			this.buttonDefUser.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonDefUser.TextAlign")));
			this.toolTip.SetToolTip(this.buttonDefUser, resources.GetString("buttonDefUser.ToolTip"));
			this.buttonDefUser.Visible = ((bool)(resources.GetObject("buttonDefUser.Visible")));
			this.buttonDefUser.Click += new System.EventHandler(this.buttonDefUser_Click);
			// 
			// labelCreated
			// 
			this.labelCreated.AccessibleDescription = resources.GetString("labelCreated.AccessibleDescription");
			this.labelCreated.AccessibleName = resources.GetString("labelCreated.AccessibleName");
			this.labelCreated.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelCreated.Anchor")));
			this.labelCreated.AutoSize = ((bool)(resources.GetObject("labelCreated.AutoSize")));
			this.labelCreated.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelCreated.Dock")));
			this.labelCreated.Enabled = ((bool)(resources.GetObject("labelCreated.Enabled")));
			this.labelCreated.Font = ((System.Drawing.Font)(resources.GetObject("labelCreated.Font")));
			this.labelCreated.Image = ((System.Drawing.Image)(resources.GetObject("labelCreated.Image")));
			this.labelCreated.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelCreated.ImageAlign")));
			this.labelCreated.ImageIndex = ((int)(resources.GetObject("labelCreated.ImageIndex")));
			this.labelCreated.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelCreated.ImeMode")));
			this.labelCreated.Location = ((System.Drawing.Point)(resources.GetObject("labelCreated.Location")));
			this.labelCreated.Name = "labelCreated";
			this.labelCreated.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelCreated.RightToLeft")));
			this.labelCreated.Size = ((System.Drawing.Size)(resources.GetObject("labelCreated.Size")));
			this.labelCreated.TabIndex = ((int)(resources.GetObject("labelCreated.TabIndex")));
			this.labelCreated.Text = resources.GetString("labelCreated.Text");
			this.labelCreated.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelCreated.TextAlign")));
			this.toolTip.SetToolTip(this.labelCreated, resources.GetString("labelCreated.ToolTip"));
			this.labelCreated.Visible = ((bool)(resources.GetObject("labelCreated.Visible")));
			// 
			// labelDocCreated
			// 
			this.labelDocCreated.AccessibleDescription = resources.GetString("labelDocCreated.AccessibleDescription");
			this.labelDocCreated.AccessibleName = resources.GetString("labelDocCreated.AccessibleName");
			this.labelDocCreated.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelDocCreated.Anchor")));
			this.labelDocCreated.AutoSize = ((bool)(resources.GetObject("labelDocCreated.AutoSize")));
			this.labelDocCreated.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelDocCreated.Dock")));
			this.labelDocCreated.Enabled = ((bool)(resources.GetObject("labelDocCreated.Enabled")));
			this.labelDocCreated.Font = ((System.Drawing.Font)(resources.GetObject("labelDocCreated.Font")));
			this.labelDocCreated.Image = ((System.Drawing.Image)(resources.GetObject("labelDocCreated.Image")));
			this.labelDocCreated.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelDocCreated.ImageAlign")));
			this.labelDocCreated.ImageIndex = ((int)(resources.GetObject("labelDocCreated.ImageIndex")));
			this.labelDocCreated.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelDocCreated.ImeMode")));
			this.labelDocCreated.Location = ((System.Drawing.Point)(resources.GetObject("labelDocCreated.Location")));
			this.labelDocCreated.Name = "labelDocCreated";
			this.labelDocCreated.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelDocCreated.RightToLeft")));
			this.labelDocCreated.Size = ((System.Drawing.Size)(resources.GetObject("labelDocCreated.Size")));
			this.labelDocCreated.TabIndex = ((int)(resources.GetObject("labelDocCreated.TabIndex")));
			this.labelDocCreated.Text = resources.GetString("labelDocCreated.Text");
			this.labelDocCreated.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelDocCreated.TextAlign")));
			this.toolTip.SetToolTip(this.labelDocCreated, resources.GetString("labelDocCreated.ToolTip"));
			this.labelDocCreated.Visible = ((bool)(resources.GetObject("labelDocCreated.Visible")));
			// 
			// labelDocModified
			// 
			this.labelDocModified.AccessibleDescription = resources.GetString("labelDocModified.AccessibleDescription");
			this.labelDocModified.AccessibleName = resources.GetString("labelDocModified.AccessibleName");
			this.labelDocModified.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelDocModified.Anchor")));
			this.labelDocModified.AutoSize = ((bool)(resources.GetObject("labelDocModified.AutoSize")));
			this.labelDocModified.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelDocModified.Dock")));
			this.labelDocModified.Enabled = ((bool)(resources.GetObject("labelDocModified.Enabled")));
			this.labelDocModified.Font = ((System.Drawing.Font)(resources.GetObject("labelDocModified.Font")));
			this.labelDocModified.Image = ((System.Drawing.Image)(resources.GetObject("labelDocModified.Image")));
			this.labelDocModified.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelDocModified.ImageAlign")));
			this.labelDocModified.ImageIndex = ((int)(resources.GetObject("labelDocModified.ImageIndex")));
			this.labelDocModified.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelDocModified.ImeMode")));
			this.labelDocModified.Location = ((System.Drawing.Point)(resources.GetObject("labelDocModified.Location")));
			this.labelDocModified.Name = "labelDocModified";
			this.labelDocModified.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelDocModified.RightToLeft")));
			this.labelDocModified.Size = ((System.Drawing.Size)(resources.GetObject("labelDocModified.Size")));
			this.labelDocModified.TabIndex = ((int)(resources.GetObject("labelDocModified.TabIndex")));
			this.labelDocModified.Text = resources.GetString("labelDocModified.Text");
			this.labelDocModified.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelDocModified.TextAlign")));
			this.toolTip.SetToolTip(this.labelDocModified, resources.GetString("labelDocModified.ToolTip"));
			this.labelDocModified.Visible = ((bool)(resources.GetObject("labelDocModified.Visible")));
			// 
			// labelModified
			// 
			this.labelModified.AccessibleDescription = resources.GetString("labelModified.AccessibleDescription");
			this.labelModified.AccessibleName = resources.GetString("labelModified.AccessibleName");
			this.labelModified.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelModified.Anchor")));
			this.labelModified.AutoSize = ((bool)(resources.GetObject("labelModified.AutoSize")));
			this.labelModified.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelModified.Dock")));
			this.labelModified.Enabled = ((bool)(resources.GetObject("labelModified.Enabled")));
			this.labelModified.Font = ((System.Drawing.Font)(resources.GetObject("labelModified.Font")));
			this.labelModified.Image = ((System.Drawing.Image)(resources.GetObject("labelModified.Image")));
			this.labelModified.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelModified.ImageAlign")));
			this.labelModified.ImageIndex = ((int)(resources.GetObject("labelModified.ImageIndex")));
			this.labelModified.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelModified.ImeMode")));
			this.labelModified.Location = ((System.Drawing.Point)(resources.GetObject("labelModified.Location")));
			this.labelModified.Name = "labelModified";
			this.labelModified.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelModified.RightToLeft")));
			this.labelModified.Size = ((System.Drawing.Size)(resources.GetObject("labelModified.Size")));
			this.labelModified.TabIndex = ((int)(resources.GetObject("labelModified.TabIndex")));
			this.labelModified.Text = resources.GetString("labelModified.Text");
			this.labelModified.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelModified.TextAlign")));
			this.toolTip.SetToolTip(this.labelModified, resources.GetString("labelModified.ToolTip"));
			this.labelModified.Visible = ((bool)(resources.GetObject("labelModified.Visible")));
			// 
			// labelDocLastAccess
			// 
			this.labelDocLastAccess.AccessibleDescription = resources.GetString("labelDocLastAccess.AccessibleDescription");
			this.labelDocLastAccess.AccessibleName = resources.GetString("labelDocLastAccess.AccessibleName");
			this.labelDocLastAccess.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelDocLastAccess.Anchor")));
			this.labelDocLastAccess.AutoSize = ((bool)(resources.GetObject("labelDocLastAccess.AutoSize")));
			this.labelDocLastAccess.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelDocLastAccess.Dock")));
			this.labelDocLastAccess.Enabled = ((bool)(resources.GetObject("labelDocLastAccess.Enabled")));
			this.labelDocLastAccess.Font = ((System.Drawing.Font)(resources.GetObject("labelDocLastAccess.Font")));
			this.labelDocLastAccess.Image = ((System.Drawing.Image)(resources.GetObject("labelDocLastAccess.Image")));
			this.labelDocLastAccess.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelDocLastAccess.ImageAlign")));
			this.labelDocLastAccess.ImageIndex = ((int)(resources.GetObject("labelDocLastAccess.ImageIndex")));
			this.labelDocLastAccess.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelDocLastAccess.ImeMode")));
			this.labelDocLastAccess.Location = ((System.Drawing.Point)(resources.GetObject("labelDocLastAccess.Location")));
			this.labelDocLastAccess.Name = "labelDocLastAccess";
			this.labelDocLastAccess.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelDocLastAccess.RightToLeft")));
			this.labelDocLastAccess.Size = ((System.Drawing.Size)(resources.GetObject("labelDocLastAccess.Size")));
			this.labelDocLastAccess.TabIndex = ((int)(resources.GetObject("labelDocLastAccess.TabIndex")));
			this.labelDocLastAccess.Text = resources.GetString("labelDocLastAccess.Text");
			this.labelDocLastAccess.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelDocLastAccess.TextAlign")));
			this.toolTip.SetToolTip(this.labelDocLastAccess, resources.GetString("labelDocLastAccess.ToolTip"));
			this.labelDocLastAccess.Visible = ((bool)(resources.GetObject("labelDocLastAccess.Visible")));
			// 
			// labelLastAccess
			// 
			this.labelLastAccess.AccessibleDescription = resources.GetString("labelLastAccess.AccessibleDescription");
			this.labelLastAccess.AccessibleName = resources.GetString("labelLastAccess.AccessibleName");
			this.labelLastAccess.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelLastAccess.Anchor")));
			this.labelLastAccess.AutoSize = ((bool)(resources.GetObject("labelLastAccess.AutoSize")));
			this.labelLastAccess.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelLastAccess.Dock")));
			this.labelLastAccess.Enabled = ((bool)(resources.GetObject("labelLastAccess.Enabled")));
			this.labelLastAccess.Font = ((System.Drawing.Font)(resources.GetObject("labelLastAccess.Font")));
			this.labelLastAccess.Image = ((System.Drawing.Image)(resources.GetObject("labelLastAccess.Image")));
			this.labelLastAccess.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelLastAccess.ImageAlign")));
			this.labelLastAccess.ImageIndex = ((int)(resources.GetObject("labelLastAccess.ImageIndex")));
			this.labelLastAccess.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelLastAccess.ImeMode")));
			this.labelLastAccess.Location = ((System.Drawing.Point)(resources.GetObject("labelLastAccess.Location")));
			this.labelLastAccess.Name = "labelLastAccess";
			this.labelLastAccess.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelLastAccess.RightToLeft")));
			this.labelLastAccess.Size = ((System.Drawing.Size)(resources.GetObject("labelLastAccess.Size")));
			this.labelLastAccess.TabIndex = ((int)(resources.GetObject("labelLastAccess.TabIndex")));
			this.labelLastAccess.Text = resources.GetString("labelLastAccess.Text");
			this.labelLastAccess.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelLastAccess.TextAlign")));
			this.toolTip.SetToolTip(this.labelLastAccess, resources.GetString("labelLastAccess.ToolTip"));
			this.labelLastAccess.Visible = ((bool)(resources.GetObject("labelLastAccess.Visible")));
			// 
			// labelAuthor
			// 
			this.labelAuthor.AccessibleDescription = resources.GetString("labelAuthor.AccessibleDescription");
			this.labelAuthor.AccessibleName = resources.GetString("labelAuthor.AccessibleName");
			this.labelAuthor.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelAuthor.Anchor")));
			this.labelAuthor.AutoSize = ((bool)(resources.GetObject("labelAuthor.AutoSize")));
			this.labelAuthor.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelAuthor.Dock")));
			this.labelAuthor.Enabled = ((bool)(resources.GetObject("labelAuthor.Enabled")));
			this.labelAuthor.Font = ((System.Drawing.Font)(resources.GetObject("labelAuthor.Font")));
			this.labelAuthor.Image = ((System.Drawing.Image)(resources.GetObject("labelAuthor.Image")));
			this.labelAuthor.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelAuthor.ImageAlign")));
			this.labelAuthor.ImageIndex = ((int)(resources.GetObject("labelAuthor.ImageIndex")));
			this.labelAuthor.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelAuthor.ImeMode")));
			this.labelAuthor.Location = ((System.Drawing.Point)(resources.GetObject("labelAuthor.Location")));
			this.labelAuthor.Name = "labelAuthor";
			this.labelAuthor.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelAuthor.RightToLeft")));
			this.labelAuthor.Size = ((System.Drawing.Size)(resources.GetObject("labelAuthor.Size")));
			this.labelAuthor.TabIndex = ((int)(resources.GetObject("labelAuthor.TabIndex")));
			this.labelAuthor.Text = resources.GetString("labelAuthor.Text");
			this.labelAuthor.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelAuthor.TextAlign")));
			this.toolTip.SetToolTip(this.labelAuthor, resources.GetString("labelAuthor.ToolTip"));
			this.labelAuthor.Visible = ((bool)(resources.GetObject("labelAuthor.Visible")));
			// 
			// textBoxAuthor
			// 
			this.textBoxAuthor.AccessibleDescription = resources.GetString("textBoxAuthor.AccessibleDescription");
			this.textBoxAuthor.AccessibleName = resources.GetString("textBoxAuthor.AccessibleName");
			this.textBoxAuthor.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("textBoxAuthor.Anchor")));
			this.textBoxAuthor.AutoSize = ((bool)(resources.GetObject("textBoxAuthor.AutoSize")));
			this.textBoxAuthor.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("textBoxAuthor.BackgroundImage")));
			this.textBoxAuthor.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("textBoxAuthor.Dock")));
			this.textBoxAuthor.Enabled = ((bool)(resources.GetObject("textBoxAuthor.Enabled")));
			this.textBoxAuthor.Font = ((System.Drawing.Font)(resources.GetObject("textBoxAuthor.Font")));
			this.textBoxAuthor.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("textBoxAuthor.ImeMode")));
			this.textBoxAuthor.Location = ((System.Drawing.Point)(resources.GetObject("textBoxAuthor.Location")));
			this.textBoxAuthor.MaxLength = ((int)(resources.GetObject("textBoxAuthor.MaxLength")));
			this.textBoxAuthor.Multiline = ((bool)(resources.GetObject("textBoxAuthor.Multiline")));
			this.textBoxAuthor.Name = "textBoxAuthor";
			this.textBoxAuthor.PasswordChar = ((char)(resources.GetObject("textBoxAuthor.PasswordChar")));
			this.textBoxAuthor.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("textBoxAuthor.RightToLeft")));
			this.textBoxAuthor.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("textBoxAuthor.ScrollBars")));
			this.textBoxAuthor.Size = ((System.Drawing.Size)(resources.GetObject("textBoxAuthor.Size")));
			this.textBoxAuthor.TabIndex = ((int)(resources.GetObject("textBoxAuthor.TabIndex")));
			this.textBoxAuthor.Text = resources.GetString("textBoxAuthor.Text");
			this.textBoxAuthor.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("textBoxAuthor.TextAlign")));
			this.toolTip.SetToolTip(this.textBoxAuthor, resources.GetString("textBoxAuthor.ToolTip"));
			this.textBoxAuthor.Visible = ((bool)(resources.GetObject("textBoxAuthor.Visible")));
			this.textBoxAuthor.WordWrap = ((bool)(resources.GetObject("textBoxAuthor.WordWrap")));
			this.textBoxAuthor.TextChanged += new System.EventHandler(this.HandleChangedSetModified);
			// 
			// labelNote
			// 
			this.labelNote.AccessibleDescription = resources.GetString("labelNote.AccessibleDescription");
			this.labelNote.AccessibleName = resources.GetString("labelNote.AccessibleName");
			this.labelNote.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelNote.Anchor")));
			this.labelNote.AutoSize = ((bool)(resources.GetObject("labelNote.AutoSize")));
			this.labelNote.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelNote.Dock")));
			this.labelNote.Enabled = ((bool)(resources.GetObject("labelNote.Enabled")));
			this.labelNote.Font = ((System.Drawing.Font)(resources.GetObject("labelNote.Font")));
			this.labelNote.Image = ((System.Drawing.Image)(resources.GetObject("labelNote.Image")));
			this.labelNote.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelNote.ImageAlign")));
			this.labelNote.ImageIndex = ((int)(resources.GetObject("labelNote.ImageIndex")));
			this.labelNote.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelNote.ImeMode")));
			this.labelNote.Location = ((System.Drawing.Point)(resources.GetObject("labelNote.Location")));
			this.labelNote.Name = "labelNote";
			this.labelNote.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelNote.RightToLeft")));
			this.labelNote.Size = ((System.Drawing.Size)(resources.GetObject("labelNote.Size")));
			this.labelNote.TabIndex = ((int)(resources.GetObject("labelNote.TabIndex")));
			this.labelNote.Text = resources.GetString("labelNote.Text");
			this.labelNote.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelNote.TextAlign")));
			this.toolTip.SetToolTip(this.labelNote, resources.GetString("labelNote.ToolTip"));
			this.labelNote.Visible = ((bool)(resources.GetObject("labelNote.Visible")));
			// 
			// textBoxNote
			// 
			this.textBoxNote.AcceptsReturn = true;
			this.textBoxNote.AccessibleDescription = resources.GetString("textBoxNote.AccessibleDescription");
			this.textBoxNote.AccessibleName = resources.GetString("textBoxNote.AccessibleName");
			this.textBoxNote.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("textBoxNote.Anchor")));
			this.textBoxNote.AutoSize = ((bool)(resources.GetObject("textBoxNote.AutoSize")));
			this.textBoxNote.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("textBoxNote.BackgroundImage")));
			this.textBoxNote.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("textBoxNote.Dock")));
			this.textBoxNote.Enabled = ((bool)(resources.GetObject("textBoxNote.Enabled")));
			this.textBoxNote.Font = ((System.Drawing.Font)(resources.GetObject("textBoxNote.Font")));
			this.textBoxNote.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("textBoxNote.ImeMode")));
			this.textBoxNote.Location = ((System.Drawing.Point)(resources.GetObject("textBoxNote.Location")));
			this.textBoxNote.MaxLength = ((int)(resources.GetObject("textBoxNote.MaxLength")));
			this.textBoxNote.Multiline = ((bool)(resources.GetObject("textBoxNote.Multiline")));
			this.textBoxNote.Name = "textBoxNote";
			this.textBoxNote.PasswordChar = ((char)(resources.GetObject("textBoxNote.PasswordChar")));
			this.textBoxNote.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("textBoxNote.RightToLeft")));
			this.textBoxNote.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("textBoxNote.ScrollBars")));
			this.textBoxNote.Size = ((System.Drawing.Size)(resources.GetObject("textBoxNote.Size")));
			this.textBoxNote.TabIndex = ((int)(resources.GetObject("textBoxNote.TabIndex")));
			this.textBoxNote.Text = resources.GetString("textBoxNote.Text");
			this.textBoxNote.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("textBoxNote.TextAlign")));
			this.toolTip.SetToolTip(this.textBoxNote, resources.GetString("textBoxNote.ToolTip"));
			this.textBoxNote.Visible = ((bool)(resources.GetObject("textBoxNote.Visible")));
			this.textBoxNote.WordWrap = ((bool)(resources.GetObject("textBoxNote.WordWrap")));
			this.textBoxNote.TextChanged += new System.EventHandler(this.HandleChangedSetModified);
			// 
			// labelCatList
			// 
			this.labelCatList.AccessibleDescription = resources.GetString("labelCatList.AccessibleDescription");
			this.labelCatList.AccessibleName = resources.GetString("labelCatList.AccessibleName");
			this.labelCatList.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelCatList.Anchor")));
			this.labelCatList.AutoSize = ((bool)(resources.GetObject("labelCatList.AutoSize")));
			this.labelCatList.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelCatList.Dock")));
			this.labelCatList.Enabled = ((bool)(resources.GetObject("labelCatList.Enabled")));
			this.labelCatList.Font = ((System.Drawing.Font)(resources.GetObject("labelCatList.Font")));
			this.labelCatList.Image = ((System.Drawing.Image)(resources.GetObject("labelCatList.Image")));
			this.labelCatList.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelCatList.ImageAlign")));
			this.labelCatList.ImageIndex = ((int)(resources.GetObject("labelCatList.ImageIndex")));
			this.labelCatList.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelCatList.ImeMode")));
			this.labelCatList.Location = ((System.Drawing.Point)(resources.GetObject("labelCatList.Location")));
			this.labelCatList.Name = "labelCatList";
			this.labelCatList.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelCatList.RightToLeft")));
			this.labelCatList.Size = ((System.Drawing.Size)(resources.GetObject("labelCatList.Size")));
			this.labelCatList.TabIndex = ((int)(resources.GetObject("labelCatList.TabIndex")));
			this.labelCatList.Text = resources.GetString("labelCatList.Text");
			this.labelCatList.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelCatList.TextAlign")));
			this.toolTip.SetToolTip(this.labelCatList, resources.GetString("labelCatList.ToolTip"));
			this.labelCatList.Visible = ((bool)(resources.GetObject("labelCatList.Visible")));
			// 
			// categoryPicker
			// 
			this.categoryPicker.AccessibleDescription = resources.GetString("categoryPicker.AccessibleDescription");
			this.categoryPicker.AccessibleName = resources.GetString("categoryPicker.AccessibleName");
			this.categoryPicker.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("categoryPicker.Anchor")));
			this.categoryPicker.AutoScroll = ((bool)(resources.GetObject("categoryPicker.AutoScroll")));
			this.categoryPicker.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("categoryPicker.AutoScrollMargin")));
			this.categoryPicker.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("categoryPicker.AutoScrollMinSize")));
			this.categoryPicker.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("categoryPicker.BackgroundImage")));
			this.categoryPicker.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("categoryPicker.Dock")));
			this.categoryPicker.Enabled = ((bool)(resources.GetObject("categoryPicker.Enabled")));
			this.categoryPicker.Font = ((System.Drawing.Font)(resources.GetObject("categoryPicker.Font")));
			this.categoryPicker.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("categoryPicker.ImeMode")));
			this.categoryPicker.Location = ((System.Drawing.Point)(resources.GetObject("categoryPicker.Location")));
			this.categoryPicker.Name = "categoryPicker";
			this.categoryPicker.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("categoryPicker.RightToLeft")));
			this.categoryPicker.Size = ((System.Drawing.Size)(resources.GetObject("categoryPicker.Size")));
			this.categoryPicker.TabIndex = ((int)(resources.GetObject("categoryPicker.TabIndex")));
			this.toolTip.SetToolTip(this.categoryPicker, resources.GetString("categoryPicker.ToolTip"));
			this.categoryPicker.Visible = ((bool)(resources.GetObject("categoryPicker.Visible")));
			this.categoryPicker.CategorySelectionChanged += new System.EventHandler(this.HandleChangedSetModified);
			// 
			// FormDocProp
			// 
			this.AcceptButton = this.buttonOK;
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.CancelButton = this.buttonCancel;
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.categoryPicker);
			this.Controls.Add(this.textBoxNote);
			this.Controls.Add(this.textBoxName);
			this.Controls.Add(this.textBoxAuthor);
			this.Controls.Add(this.labelNote);
			this.Controls.Add(this.buttonDefUser);
			this.Controls.Add(this.labelAuthor);
			this.Controls.Add(this.buttonChooseFolder);
			this.Controls.Add(this.labelDocFolder);
			this.Controls.Add(this.labelFolder);
			this.Controls.Add(this.labelID);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.labelDocID);
			this.Controls.Add(this.labelName);
			this.Controls.Add(this.labelCreated);
			this.Controls.Add(this.labelDocCreated);
			this.Controls.Add(this.labelDocModified);
			this.Controls.Add(this.labelModified);
			this.Controls.Add(this.labelDocLastAccess);
			this.Controls.Add(this.labelLastAccess);
			this.Controls.Add(this.labelCatList);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximizeBox = false;
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimizeBox = false;
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "FormDocProp";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.ShowInTaskbar = false;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.ResumeLayout(false);

		}
		#endregion
	}
	#endregion
}
