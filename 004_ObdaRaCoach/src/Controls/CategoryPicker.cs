/*
 * Lets the user check any number of categories in a tree shown in a drop-down, and reports the ids
 * of the checked categories. The tree is built once, on load or on the first SetCategoryList call,
 * from the loaded category tree. It is rebuilt after the editor dialog saves, and the checks
 * already set are kept. Callers set checks through SetCategoryList or SetMixed and read them with
 * GetCategoryList. A lock counter wraps these programmatic changes, so CategorySelectionChanged is
 * raised only for changes the user makes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using ObdaRa.Coach.Doc;
using ObdaRa.Coach.Options;
using ObdaRa.Shared.Controls;
using ObdaRa.Shared.Tools;
using ObdaRa.Shared.Tools.ErrorHandling;

namespace ObdaRa.Coach.Controls
{
    /// <summary>
    /// User control for picking categories from a checkable category tree.
    /// </summary>
    public class CategoryPicker : System.Windows.Forms.UserControl
    {
        private System.Windows.Forms.Button buttonEditCat;
        private ComboBoxTree comboBoxCat;
        private System.Windows.Forms.ImageList imageListCat;
        private System.Windows.Forms.ToolTip toolTip;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        public CategoryPicker()
        {
            // This call is required by the designer.
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CategoryPicker));
            this.buttonEditCat = new System.Windows.Forms.Button();
            this.comboBoxCat = new ObdaRa.Shared.Controls.ComboBoxTree();
            this.imageListCat = new System.Windows.Forms.ImageList(this.components);
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // buttonEditCat
            // 
            this.buttonEditCat.AccessibleDescription = resources.GetString("buttonEditCat.AccessibleDescription");
            this.buttonEditCat.AccessibleName = resources.GetString("buttonEditCat.AccessibleName");
            this.buttonEditCat.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonEditCat.Anchor")));
            this.buttonEditCat.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonEditCat.BackgroundImage")));
            this.buttonEditCat.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonEditCat.Dock")));
            this.buttonEditCat.Enabled = ((bool)(resources.GetObject("buttonEditCat.Enabled")));
            this.buttonEditCat.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonEditCat.FlatStyle")));
            this.buttonEditCat.Font = ((System.Drawing.Font)(resources.GetObject("buttonEditCat.Font")));
            this.buttonEditCat.Image = ((System.Drawing.Image)(resources.GetObject("buttonEditCat.Image")));
            this.buttonEditCat.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonEditCat.ImageAlign")));
            this.buttonEditCat.ImageIndex = ((int)(resources.GetObject("buttonEditCat.ImageIndex")));
            this.buttonEditCat.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonEditCat.ImeMode")));
            this.buttonEditCat.Location = ((System.Drawing.Point)(resources.GetObject("buttonEditCat.Location")));
            this.buttonEditCat.Name = "buttonEditCat";
            this.buttonEditCat.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonEditCat.RightToLeft")));
            this.buttonEditCat.Size = ((System.Drawing.Size)(resources.GetObject("buttonEditCat.Size")));
            this.buttonEditCat.TabIndex = ((int)(resources.GetObject("buttonEditCat.TabIndex")));
            this.buttonEditCat.Text = resources.GetString("buttonEditCat.Text");
            this.buttonEditCat.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonEditCat.TextAlign")));
            this.toolTip.SetToolTip(this.buttonEditCat, resources.GetString("buttonEditCat.ToolTip"));
            this.buttonEditCat.Visible = ((bool)(resources.GetObject("buttonEditCat.Visible")));
            this.buttonEditCat.Click += new System.EventHandler(this.EditCategories);
            // 
            // comboBoxCat
            // 
            this.comboBoxCat.AccessibleDescription = resources.GetString("comboBoxCat.AccessibleDescription");
            this.comboBoxCat.AccessibleName = resources.GetString("comboBoxCat.AccessibleName");
            this.comboBoxCat.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("comboBoxCat.Anchor")));
            this.comboBoxCat.AutoScroll = ((bool)(resources.GetObject("comboBoxCat.AutoScroll")));
            this.comboBoxCat.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("comboBoxCat.AutoScrollMargin")));
            this.comboBoxCat.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("comboBoxCat.AutoScrollMinSize")));
            this.comboBoxCat.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("comboBoxCat.BackgroundImage")));
            this.comboBoxCat.CueBanner = resources.GetString("comboBoxCat.CueBanner");
            this.comboBoxCat.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("comboBoxCat.Dock")));
            this.comboBoxCat.DropDownHeight = 0;
            this.comboBoxCat.Enabled = ((bool)(resources.GetObject("comboBoxCat.Enabled")));
            this.comboBoxCat.Font = ((System.Drawing.Font)(resources.GetObject("comboBoxCat.Font")));
            this.comboBoxCat.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("comboBoxCat.ImeMode")));
            this.comboBoxCat.LabelTextClose = resources.GetString("comboBoxCat.LabelTextClose");
            this.comboBoxCat.Location = ((System.Drawing.Point)(resources.GetObject("comboBoxCat.Location")));
            this.comboBoxCat.Name = "comboBoxCat";
            this.comboBoxCat.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("comboBoxCat.RightToLeft")));
            this.comboBoxCat.SettingNameDropDownSize = "CategoriesDropDownSize";
            this.comboBoxCat.ShowCloseLabel = true;
            this.comboBoxCat.Size = ((System.Drawing.Size)(resources.GetObject("comboBoxCat.Size")));
            this.comboBoxCat.TabIndex = ((int)(resources.GetObject("comboBoxCat.TabIndex")));
            this.toolTip.SetToolTip(this.comboBoxCat, resources.GetString("comboBoxCat.ToolTip"));
            this.comboBoxCat.TreeViewImageList = this.imageListCat;
            this.comboBoxCat.Visible = ((bool)(resources.GetObject("comboBoxCat.Visible")));
            // 
            // imageListCat
            // 
            this.imageListCat.ImageSize = ((System.Drawing.Size)(resources.GetObject("imageListCat.ImageSize")));
            this.imageListCat.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListCat.ImageStream")));
            this.imageListCat.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // CategoryPicker
            // 
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.Controls.Add(this.buttonEditCat);
            this.Controls.Add(this.comboBoxCat);
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Name = "CategoryPicker";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
            this.toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.ResumeLayout(false);

        }
        #endregion

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // In the designer the control is shown without building the tree or adding verbs.
            if (DesignMode) return;
            InitControl();
        }

        private void InitControl()
        {
            // Runs only once because both OnLoad and SetCategoryList call it, and a second run
            // would add the verbs and the AfterCheck handler twice.
            if (isInitialized) return;
            comboBoxCat.TreeView.CheckBoxes = true;
            comboBoxCat.TreeView.AutoCheckChildren = false;
            comboBoxCat.TreeView.Sorted = true;

            comboBoxCat.Settings = CoachOpt.GetSettings(CoachOpt.Layout);

            string tUncheckAll = ResMgr.GetString("UI_CategoryPicker_VerbUncheckAll");
            string tEdit = ResMgr.GetString("UI_CategoryPicker_VerbEditCat");

            comboBoxCat.AddVerb(tUncheckAll, new EventHandler(this.UncheckAllCategories));
            // The edit verb is added only if editing is allowed at this moment; changing
            // CanEditCategories later shows or hides the button but never adds or removes this
            // verb.
            if (canEditCategories)
            {
                comboBoxCat.AddVerb(tEdit, new EventHandler(this.EditCategories));
            }
            comboBoxCat.TreeView.AfterCheck += new TreeViewEventHandler(this.TreeViewCatAfterCheck);
            // Kept so SetCategoryList can restore the banner after SetMixed has replaced it.
            orgCueBanner = comboBoxCat.CueBanner;

            // A failed fill is reported, not thrown, and the control still counts as initialized,
            // so the fill is not retried on a later call.
            try
            {
                FillCategoryTree();
            }
            catch (Exception exc)
            {
                ErrorHandler.ReportError(exc);
            }
            isInitialized = true;
        }

        private void FillCategoryTree()
        {
            // Raising the lock keeps the rebuild of nodes below from raising
            // CategorySelectionChanged.
            lockCatChange++;
            try
            {
            CategoryTree tree = CategoryTree.DbTree;
            tree.Load();

            TreeViewExt treeView = comboBoxCat.TreeView;
            // Checked categories are collected before the nodes are cleared so the rebuilt tree
            // can check them again; listSel stays null when nothing is checked.
            ArrayList listSel = null;
            foreach (TreeNode node in treeView.AllCheckedNodes)
            {
                Category cat = node.Tag as Category;
                if (cat != null)
                {
                    if (listSel == null)
                    {
                        listSel = new ArrayList();
                    }
                    listSel.Add(cat);
                }
            }

            treeView.Nodes.Clear();

            int count = AddChildCategories(tree.Root, treeView.Nodes, listSel);
            // Small trees open fully, while larger ones open only their top level; for example 3
            // top categories with 6 children each make 21 nodes, so only the 3 top nodes expand.
            if (count <= 20)
            {
                treeView.ExpandAll();
            }
            else
            {
                foreach (TreeNode node in treeView.Nodes)
                {
                    node.Expand();
                }
            }

            }
            finally
            {
                lockCatChange--;
            }
        }

        /// <summary>
        /// Adds one node per child category, depth first, and returns the number of nodes added at
        /// all depths, e.g. 2 children with 3 children each give 2 + 6 = 8.
        /// </summary>
        private int AddChildCategories(Category parentCat, TreeNodeCollection nodes, ArrayList listSel)
        {
            int count = 0;
            TreeNode node;
            foreach (Category cat in parentCat.Children)
            {
                node = MakeCategoryNode(cat, listSel);
                nodes.Add(node);
                count++;
                count += AddChildCategories(cat, node.Nodes, listSel);
            }
            return count;
        }

        /// <summary>
        /// Can the user edit categories.
        /// </summary>
        [DefaultValue(true)]
        public bool CanEditCategories
        {
            get { return canEditCategories; }
            // Only a real change moves anything: when shown, the combo box ends 12 pixels left of
            // the button, and when hidden it stretches to the button's right edge, e.g. with the
            // combo at Left 0 and the button spanning 200 to 225 the width becomes 188 or 225.
            set
            {
                if (canEditCategories != value)
                {
                    canEditCategories = value;
                    buttonEditCat.Visible = canEditCategories;
                    int right;
                    if (canEditCategories)
                    {
                        right = buttonEditCat.Left - 12;
                    }
                    else
                    {
                        right = buttonEditCat.Right;
                    }
                    comboBoxCat.Width = (right - comboBoxCat.Left);
                }
            }
        }

        private TreeNode MakeCategoryNode(Category cat, ArrayList listSel)
        {
            // Image 0 marks categories that have children and image 1 marks leaves, both from the
            // image list given to the tree.
            int index = cat.HasChildren ? 0 : 1;
            TreeNode node = new TreeNode(cat.Name, index, index);
            node.Tag = cat;
            // A node is checked when its category is in the list gathered before a rebuild,
            // matched through ArrayList.Contains.
            if (listSel != null && listSel.Contains(cat))
            {
                node.Checked = true;
            }
            return node;
        }

        /// <summary>
        /// Set the categories.
        /// </summary>
        /// <param name="catList">The list of category ids.</param>
        public void SetCategoryList(CategoryList catList)
        {
            // Initializing here lets callers set the list before the control has loaded.
            InitControl();
            lockCatChange++;
            comboBoxCat.TreeView.UncheckAllNodes();
            // Restores the banner that SetMixed may have replaced.
            comboBoxCat.CueBanner = orgCueBanner;
            if (catList != null)
            {
                TreeNode node;
                foreach (int idCat in catList)
                {
                    // Ids with no node in the tree are skipped without notice.
                    node = FindCategoryNode(idCat);
                    if (node != null)
                    {
                        node.Checked = true;
                    }
                }
            }
            lockCatChange--;
        }

        /// <summary>
        /// Get a list of categories.
        /// </summary>
        /// <returns>The list of category ids.</returns>
        public CategoryList GetCategoryList()
        {
            // Returns null, not an empty list, when no category with a nonzero id is checked.
            CategoryList catList = null;
            Category cat;
            foreach (TreeNode node in comboBoxCat.TreeView.AllCheckedNodes)
            {
                cat = node.Tag as Category;
                // Nodes whose category id is 0 are left out of the result.
                if (cat != null && cat.Id != 0)
                {
                    if (catList == null)
                    {
                        catList = new CategoryList();
                    }
                    catList.Add(cat.Id);
                }
            }
            return catList;
        }

        /// <summary>
        /// Set the state of the category combobox to mixed.
        /// </summary>
        public void SetMixed()
        {
            // Clears every check under the lock, so subscribers are not told, and shows the mixed
            // banner until SetCategoryList restores the original one.
            lockCatChange++;
            comboBoxCat.TreeView.UncheckAllNodes();
            comboBoxCat.CueBanner = ResMgr.GetString("UI_CategoryPicker_CatCueBannerMixed");
            lockCatChange--;
        }

        /// <summary>
        /// Event called when the category selection changes.
        /// </summary>
        public event EventHandler CategorySelectionChanged;

        private TreeNode FindCategoryNode(int idCat)
        {
            Category cat;
            // Linear search over every node at all depths; the first node with the id wins.
            foreach (TreeNode node in comboBoxCat.TreeView.AllNodes)
            {
                cat = node.Tag as Category;
                if (cat != null)
                {
                    if (cat.Id == idCat)
                    {
                        return node;
                    }
                }
            }
            return null;
        }

        private void UncheckAllCategories(Object sender, EventArgs e)
        {
            // Runs without the lock, so any AfterCheck raised while unchecking reaches
            // CategorySelectionChanged subscribers.
            comboBoxCat.TreeView.UncheckAllNodes();
        }

        private void TreeViewCatAfterCheck(Object sender, TreeViewEventArgs e)
        {
            // Nonzero while the control changes checks itself, so only changes made by the user
            // are forwarded.
            if (lockCatChange == 0)
            {
                if (CategorySelectionChanged != null)
                {
                    CategorySelectionChanged(this, EventArgs.Empty);
                }
            }
        }

        private void EditCategories(Object sender, EventArgs e)
        {
            // Checked here because both the button and the verb call this method, and the verb
            // stays registered after editing is switched off.
            if (!canEditCategories) return;

            // if the drop-down is open, close it first
            try
            {
                if (comboBoxCat.CloseUp(true))
                {
                    comboBoxCat.CloseUp(false);
                }

                // run category manager
                using (FormCategoryTree fe = new FormCategoryTree())
                {
                    fe.ShowDialog(this);
                    // Only a saved edit rebuilds the tree, and the rebuild keeps the current
                    // checks.
                    if (fe.WasSaved)
                    {
                        FillCategoryTree();
                    }
                }
            }
            catch (Exception exc)
            {
                ErrorHandler.ReportError(exc);
            }
        }

        /// <summary>
        /// A counter rather than a flag, so nested locked sections stay locked until the outermost
        /// one ends.
        /// </summary>
        private int lockCatChange = 0;
        private string orgCueBanner = string.Empty;
        private bool isInitialized = false;
        /// <summary>
        /// Starts true, matching the DefaultValue attribute on CanEditCategories.
        /// </summary>
        private bool canEditCategories = true;
    }
}
