/*
 * Modal dialog that edits a DocFilterSearch for a document search. InitForm copies a profile into
 * the controls and picks the start folder from either the current folder or the profile. Find
 * calls FillProfile to build a new profile from the controls, keeps it in the searchProfile field
 * and sets DialogResult to OK, which ends ShowDialog. The caller reads SearchProfile afterwards;
 * the profile passed in only seeds the controls and is never changed. Reset clears the controls to
 * fixed defaults rather than to the opening profile.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ObdaRa.Shared.Tools;
using ObdaRa.Shared.Tools.ErrorHandling;
using ObdaRa.Coach.Options;
using ObdaRa.Coach.Symbols;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Controls;

namespace ObdaRa.Coach.Doc
{
    public class FormDocSearch : System.Windows.Forms.Form
    {
        /// <summary>
        /// Assigned only by a successful Find, so SearchProfile stays null after Cancel. The
        /// InitForm parameter with the same name shadows this field and never writes to it.
        /// </summary>
        private DocFilterSearch searchProfile;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.Label labelDocType;
        private DocTypeCombo comboDocType;
		private System.Windows.Forms.Label labelFolder;
        private DocNodeTreeCombo comboFolder;
        private CategoryPicker categoryPicker;
        private System.Windows.Forms.TextBox textBoxAuthor;
		private System.Windows.Forms.Button buttonDefUser;
		private System.Windows.Forms.Label labelAuthor;
		private System.Windows.Forms.Label labelCatList;
		private System.Windows.Forms.ImageList imageListButtons;
		private System.Windows.Forms.Label labelNote;
		private System.Windows.Forms.Button buttonFind;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.TextBox textBoxNote;
		private System.Windows.Forms.Button buttonReset;
		private System.Windows.Forms.CheckBox checkBoxCatInGraphItems;
		private System.Windows.Forms.Button buttonChooseFolder;
		private System.Windows.Forms.Label labelAnimation;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelAnimation;
		private System.Windows.Forms.RadioButton rbAniDM;
		private System.Windows.Forms.RadioButton rbAniWith;
		private System.Windows.Forms.RadioButton rbAniWithout;
		private System.ComponentModel.IContainer components;

		public FormDocSearch()
		{
			// For Use by Forms Designer
			InitializeComponent();

			// Searches from an empty profile with no current folder, and every document type is
			// offered.
			InitForm(new DocFilterSearch(), null, DocNodeType.Doc);
		}

		public FormDocSearch(DocFilterSearch searchProfile, DocNode curFolder, DocNodeType restrictDocType)
		{
			InitializeComponent();

			// A null profile is replaced by an empty one so that InitForm can read its fields.
			InitForm(searchProfile ?? new DocFilterSearch(), curFolder, restrictDocType);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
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
		    this.components = new System.ComponentModel.Container();
		    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDocSearch));
		    this.labelName = new System.Windows.Forms.Label();
		    this.textBoxName = new System.Windows.Forms.TextBox();
		    this.labelDocType = new System.Windows.Forms.Label();
		    this.labelFolder = new System.Windows.Forms.Label();
		    this.textBoxAuthor = new System.Windows.Forms.TextBox();
		    this.buttonDefUser = new System.Windows.Forms.Button();
		    this.imageListButtons = new System.Windows.Forms.ImageList(this.components);
		    this.labelAuthor = new System.Windows.Forms.Label();
		    this.labelCatList = new System.Windows.Forms.Label();
		    this.labelNote = new System.Windows.Forms.Label();
		    this.textBoxNote = new System.Windows.Forms.TextBox();
		    this.buttonFind = new System.Windows.Forms.Button();
		    this.buttonCancel = new System.Windows.Forms.Button();
		    this.toolTip = new System.Windows.Forms.ToolTip(this.components);
		    this.buttonChooseFolder = new System.Windows.Forms.Button();
		    this.categoryPicker = new ObdaRa.Coach.Controls.CategoryPicker();
		    this.buttonReset = new System.Windows.Forms.Button();
		    this.checkBoxCatInGraphItems = new System.Windows.Forms.CheckBox();
		    this.comboDocType = new ObdaRa.Coach.Doc.DocTypeCombo();
		    this.comboFolder = new ObdaRa.Coach.Doc.DocNodeTreeCombo();
		    this.labelAnimation = new System.Windows.Forms.Label();
		    this.flowLayoutPanelAnimation = new System.Windows.Forms.FlowLayoutPanel();
		    this.rbAniDM = new System.Windows.Forms.RadioButton();
		    this.rbAniWith = new System.Windows.Forms.RadioButton();
		    this.rbAniWithout = new System.Windows.Forms.RadioButton();
		    this.flowLayoutPanelAnimation.SuspendLayout();
		    this.SuspendLayout();
		    // 
		    // labelName
		    // 
		    resources.ApplyResources(this.labelName, "labelName");
		    this.labelName.Name = "labelName";
		    // 
		    // textBoxName
		    // 
		    resources.ApplyResources(this.textBoxName, "textBoxName");
		    this.textBoxName.Name = "textBoxName";
		    // 
		    // labelDocType
		    // 
		    resources.ApplyResources(this.labelDocType, "labelDocType");
		    this.labelDocType.Name = "labelDocType";
		    // 
		    // labelFolder
		    // 
		    resources.ApplyResources(this.labelFolder, "labelFolder");
		    this.labelFolder.Name = "labelFolder";
		    // 
		    // textBoxAuthor
		    // 
		    resources.ApplyResources(this.textBoxAuthor, "textBoxAuthor");
		    this.textBoxAuthor.Name = "textBoxAuthor";
		    // 
		    // buttonDefUser
		    // 
		    resources.ApplyResources(this.buttonDefUser, "buttonDefUser");
		    this.buttonDefUser.ImageList = this.imageListButtons;
		    this.buttonDefUser.Name = "buttonDefUser";
		    this.toolTip.SetToolTip(this.buttonDefUser, resources.GetString("buttonDefUser.ToolTip"));
		    this.buttonDefUser.Click += new System.EventHandler(this.buttonDefUser_Click);
		    // 
		    // imageListButtons
		    // 
		    this.imageListButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListButtons.ImageStream")));
		    this.imageListButtons.TransparentColor = System.Drawing.Color.Transparent;
		    this.imageListButtons.Images.SetKeyName(0, "");
		    this.imageListButtons.Images.SetKeyName(1, "");
		    // 
		    // labelAuthor
		    // 
		    resources.ApplyResources(this.labelAuthor, "labelAuthor");
		    this.labelAuthor.Name = "labelAuthor";
		    // 
		    // labelCatList
		    // 
		    resources.ApplyResources(this.labelCatList, "labelCatList");
		    this.labelCatList.Name = "labelCatList";
		    // 
		    // labelNote
		    // 
		    resources.ApplyResources(this.labelNote, "labelNote");
		    this.labelNote.Name = "labelNote";
		    // 
		    // textBoxNote
		    // 
		    resources.ApplyResources(this.textBoxNote, "textBoxNote");
		    this.textBoxNote.Name = "textBoxNote";
		    // 
		    // buttonFind
		    // 
		    resources.ApplyResources(this.buttonFind, "buttonFind");
		    this.buttonFind.Name = "buttonFind";
		    this.buttonFind.Click += new System.EventHandler(this.buttonFind_Click);
		    // 
		    // buttonCancel
		    // 
		    resources.ApplyResources(this.buttonCancel, "buttonCancel");
		    this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		    this.buttonCancel.Name = "buttonCancel";
		    // 
		    // buttonChooseFolder
		    // 
		    resources.ApplyResources(this.buttonChooseFolder, "buttonChooseFolder");
		    this.buttonChooseFolder.ImageList = this.imageListButtons;
		    this.buttonChooseFolder.Name = "buttonChooseFolder";
		    this.toolTip.SetToolTip(this.buttonChooseFolder, resources.GetString("buttonChooseFolder.ToolTip"));
		    this.buttonChooseFolder.Click += new System.EventHandler(this.buttonChooseFolder_Click);
		    // 
		    // categoryPicker
		    // 
		    resources.ApplyResources(this.categoryPicker, "categoryPicker");
		    this.categoryPicker.CanEditCategories = false;
		    this.categoryPicker.Name = "categoryPicker";
		    this.toolTip.SetToolTip(this.categoryPicker, resources.GetString("categoryPicker.ToolTip"));
		    // 
		    // buttonReset
		    // 
		    resources.ApplyResources(this.buttonReset, "buttonReset");
		    this.buttonReset.Name = "buttonReset";
		    this.buttonReset.Click += new System.EventHandler(this.buttonReset_Click);
		    // 
		    // checkBoxCatInGraphItems
		    // 
		    resources.ApplyResources(this.checkBoxCatInGraphItems, "checkBoxCatInGraphItems");
		    this.checkBoxCatInGraphItems.Name = "checkBoxCatInGraphItems";
		    // 
		    // comboDocType
		    // 
		    resources.ApplyResources(this.comboDocType, "comboDocType");
		    this.comboDocType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
		    this.comboDocType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		    this.comboDocType.Name = "comboDocType";
		    this.comboDocType.SelectedDocNodeType = ObdaRa.Coach.Doc.DocNodeType.Doc;
		    // 
		    // comboFolder
		    // 
		    resources.ApplyResources(this.comboFolder, "comboFolder");
		    this.comboFolder.DropDownHeight = 0;
		    this.comboFolder.Name = "comboFolder";
		    this.comboFolder.SelectedDocNode = ((ObdaRa.Coach.Doc.DocNode)(null));
		    this.comboFolder.SettingNameDropDownSize = "DocNodeTreeDropDownSize";
		    // 
		    // labelAnimation
		    // 
		    resources.ApplyResources(this.labelAnimation, "labelAnimation");
		    this.labelAnimation.Name = "labelAnimation";
		    // 
		    // flowLayoutPanelAnimation
		    // 
		    resources.ApplyResources(this.flowLayoutPanelAnimation, "flowLayoutPanelAnimation");
		    this.flowLayoutPanelAnimation.Controls.Add(this.rbAniDM);
		    this.flowLayoutPanelAnimation.Controls.Add(this.rbAniWith);
		    this.flowLayoutPanelAnimation.Controls.Add(this.rbAniWithout);
		    this.flowLayoutPanelAnimation.Name = "flowLayoutPanelAnimation";
		    // 
		    // rbAniDM
		    // 
		    resources.ApplyResources(this.rbAniDM, "rbAniDM");
		    this.rbAniDM.Checked = true;
		    this.rbAniDM.Name = "rbAniDM";
		    this.rbAniDM.TabStop = true;
		    this.rbAniDM.UseVisualStyleBackColor = true;
		    // 
		    // rbAniWith
		    // 
		    resources.ApplyResources(this.rbAniWith, "rbAniWith");
		    this.rbAniWith.Name = "rbAniWith";
		    this.rbAniWith.UseVisualStyleBackColor = true;
		    // 
		    // rbAniWithout
		    // 
		    resources.ApplyResources(this.rbAniWithout, "rbAniWithout");
		    this.rbAniWithout.Name = "rbAniWithout";
		    this.rbAniWithout.UseVisualStyleBackColor = true;
		    // 
		    // FormDocSearch
		    // 
		    this.AcceptButton = this.buttonFind;
		    this.CancelButton = this.buttonCancel;
		    resources.ApplyResources(this, "$this");
		    this.Controls.Add(this.flowLayoutPanelAnimation);
		    this.Controls.Add(this.labelAnimation);
		    this.Controls.Add(this.buttonChooseFolder);
		    this.Controls.Add(this.checkBoxCatInGraphItems);
		    this.Controls.Add(this.buttonFind);
		    this.Controls.Add(this.categoryPicker);
		    this.Controls.Add(this.textBoxAuthor);
		    this.Controls.Add(this.comboFolder);
		    this.Controls.Add(this.comboDocType);
		    this.Controls.Add(this.textBoxName);
		    this.Controls.Add(this.textBoxNote);
		    this.Controls.Add(this.buttonDefUser);
		    this.Controls.Add(this.labelAuthor);
		    this.Controls.Add(this.labelCatList);
		    this.Controls.Add(this.labelName);
		    this.Controls.Add(this.labelDocType);
		    this.Controls.Add(this.labelFolder);
		    this.Controls.Add(this.labelNote);
		    this.Controls.Add(this.buttonCancel);
		    this.Controls.Add(this.buttonReset);
		    this.MaximizeBox = false;
		    this.MinimizeBox = false;
		    this.Name = "FormDocSearch";
		    this.ShowInTaskbar = false;
		    this.flowLayoutPanelAnimation.ResumeLayout(false);
		    this.flowLayoutPanelAnimation.PerformLayout();
		    this.ResumeLayout(false);
		    this.PerformLayout();

		}
		#endregion

		private void InitForm(DocFilterSearch searchProfile, DocNode curFolder, DocNodeType restrictDocType)
		{
		    DocNode initialFolder;
		    DocNodeType docType = (curFolder != null) ? curFolder.NodeType : default(DocNodeType);

		    // Only a current folder of one of the three folder types below replaces the profile's
		    // folder; any other node, such as a document, leaves the profile's folder as the
		    // start.
		    switch (docType) {
		        case DocNodeType.FolderUser:
		        case DocNodeType.FolderContents:
		        case DocNodeType.FolderAll:
		            initialFolder = curFolder;
		            break;
		        default:
		            initialFolder = searchProfile.Folder;
		            break;
		    }

		    // A start folder without a data source falls back to the tree's contents folder.
		    if (initialFolder.GetDS() == null) {
		        initialFolder = DocTree.Tree.FolderContents;
		    }

            comboFolder.Settings = CoachOpt.GetSettings(CoachOpt.Layout);
		    comboFolder.Tree = DocTree.Tree;
            // The combo lists only contents folders and user folders.
            comboFolder.Filter = new DocFilterNodeType(new DocNodeType[] {DocNodeType.FolderContents, DocNodeType.FolderUser});
            comboFolder.Fill(initialFolder);

		    // Doc acts as no restriction: every type is offered and the profile's type is
		    // selected. Any other value offers just that one type, and the profile's type is not
		    // applied.
		    if (restrictDocType == DocNodeType.Doc) {
		        comboDocType.FillAllDocNodeTypes();
		        comboDocType.SelectedDocNodeType = searchProfile.DocType;
		    } else {
		        comboDocType.FillDocNodeTypes(new DocNodeType[] { restrictDocType });
		    }

		    textBoxName.Text = searchProfile.DocName;
		    textBoxAuthor.Text = searchProfile.Author;
		    textBoxNote.Text = searchProfile.Note;
			categoryPicker.SetCategoryList(searchProfile.Categories);

			checkBoxCatInGraphItems.Checked = searchProfile.CatInGraphItems;

			// HasAnimation has three states: null checks rbAniDM, true checks rbAniWith and false
			// checks rbAniWithout. FillProfile maps the buttons back the same way.
			bool? hasAnimation = searchProfile.HasAnimation;
			if (hasAnimation == null)
				rbAniDM.Checked = true;
			else if (searchProfile.HasAnimation.Value)
				rbAniWith.Checked = true;
			else
				rbAniWithout.Checked = true;
		}

        /// <summary>
        /// Null until Find succeeds; then holds the profile built from the controls at that moment.
        /// </summary>
        public DocFilterSearch SearchProfile
        {
            get { return searchProfile; }
        }
		private void buttonDefUser_Click(object sender, System.EventArgs e)
		{
            textBoxAuthor.Text = CoachOpt.DefaultAuthor;
		}

		private void buttonChooseFolder_Click(object sender, EventArgs e)
		{
		    // The folder tree opens on the combo's current folder. On OK the combo is refilled
		    // with the chosen folder; the using block disposes the form either way.
		    using (FormFolderTree folderTreeForm = new FormFolderTree(DocTree.Tree, comboFolder.SelectedDocNode, FormFolderTree.FormFlags.SelectFolder)) {
                if (folderTreeForm.ShowDialog(this) == DialogResult.OK) {
                    comboFolder.Fill(folderTreeForm.SelectedFolder);
                }
            }
		}

		private void buttonReset_Click(object sender, EventArgs e)
		{
		    ResetForm();
		}

        /// <summary>
        /// initialize all of the visible controls on the form to their default state
        /// </summary>
		private void ResetForm()
		{
		    // The defaults are fixed values, not the profile the dialog opened with.
		    comboFolder.SelectedDocNode = DocTree.Tree.FolderContents;
		    comboDocType.SelectedDocNodeType = DocNodeType.Doc;
		    textBoxName.Text = String.Empty;
		    textBoxAuthor.Text = String.Empty;
		    textBoxNote.Text = String.Empty;
		    categoryPicker.SetCategoryList(null);
			checkBoxCatInGraphItems.Checked = false;
			rbAniDM.Checked = true;

		    textBoxName.Focus();
		}
		
		private DocFilterSearch FillProfile()
		{
            // A fresh profile is built each time, so fields the form does not show keep
            // DocFilterSearch's own defaults.
            DocFilterSearch profile = new DocFilterSearch();

            profile.DocName  = textBoxName.Text;
            profile.DocType = comboDocType.SelectedDocNodeType;
            profile.Folder = comboFolder.SelectedDocNode;
            profile.Author = textBoxAuthor.Text;
            profile.Note = textBoxNote.Text;
            profile.Categories = categoryPicker.GetCategoryList();
            profile.CatInGraphItems = checkBoxCatInGraphItems.Checked;
            if (rbAniWith.Checked)
                profile.HasAnimation = true;
            else if (rbAniWithout.Checked)
                profile.HasAnimation = false;
            // else leave it as null
		    return profile;
		}

		private void buttonFind_Click(object sender, System.EventArgs e)
		{
		    try {
                searchProfile = FillProfile();
                // Setting DialogResult closes the modal form. If FillProfile throws, the error is
                // reported, the dialog stays open and searchProfile is unchanged.
                DialogResult = DialogResult.OK;
		    } catch (Exception ex) {
		        ErrorHandler.ReportError(ex);
		    }
		}
    }
}
