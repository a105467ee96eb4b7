/*
 * A property page for editing item categories through a category picker, backed by the inherited
 * dataHandler. GetProperty loads the item's category list, registers the update listener once,
 * refreshes the picker without firing notifications and clears Modified. Picker changes are stored
 * in dataHandler and mark the page modified. SetProperty writes the list back to the item only
 * when it was changed.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using ObdaRa.Coach.Doc;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Graph.KontextMenu.PageControls;
using ObdaRa.Shared;
using ObdaRa.Coach.Controls;

namespace ObdaRa.Coach.Graph.Pages
{
	public class TPageCategoryControl : TPageControl
    {
        CategoryPicker categoryPicker;
        
        enum Props
		{
			Categories,
		}

        public TPageCategoryControl()
        {
            InitializeComponent();
            Init();
        }

        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TPageCategoryControl));
            this.categoryPicker = new ObdaRa.Coach.Controls.CategoryPicker();
            this.SuspendLayout();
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
            this.categoryPicker.Visible = ((bool)(resources.GetObject("categoryPicker.Visible")));
            this.categoryPicker.CategorySelectionChanged += new System.EventHandler(this.categoryPicker_CategorySelectionChanged);
            // 
            // TPageCategoryControl
            // 
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.Controls.Add(this.categoryPicker);
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Name = "TPageCategoryControl";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
            this.ResumeLayout(false);

        }

        void Init()
        {
        }

        void InitListeners()
        {
            // The flag prevents adding a second handler when GetProperty runs again for another
            // item.
            if (!initalizedUIUpdateHandler)
            {
                dataHandler.AddHandler(Props.Categories, OnUpdateCategories);
                initalizedUIUpdateHandler = true;
            }
        }

        public override bool SetProperty(GraphItem item)
        {
            // Untouched categories are left as they are on the item; the method reports success
            // either way.
            if (dataHandler.IsModified(Props.Categories))
            {
                CategoryList categories = dataHandler.Get(Props.Categories).GetValue() as CategoryList;
                item.CategoryList = categories;
            }
            return true;
        }

        public override bool GetProperty(GraphItem item)
        {
            dataHandler.InitValue(Props.Categories, item.CategoryList);

            InitListeners();
            dataHandler.CallWithoutNotify();
            Modified = false;
            return true;
        }

        void OnUpdateCategories(MultiHandlerItem data)
        {
            if (data == null)
                return;

            // When the data reports a mixed value, the picker is put into its mixed state instead
            // of showing a list.
            if (data.IsMixed())
            {
                categoryPicker.SetMixed();
            }
            else
            {
                categoryPicker.SetCategoryList(data.GetValue() as CategoryList);
            }
        }

        private void categoryPicker_CategorySelectionChanged(object sender, EventArgs e)
        {
            CategoryList categories = categoryPicker.GetCategoryList();
            dataHandler.SetValue(Props.Categories, categories);
            SetModified();
        }
        
    }
}
