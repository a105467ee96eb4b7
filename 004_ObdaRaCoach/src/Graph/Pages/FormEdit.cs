/*
 * Hosts a dialog of property tab pages for one shape or for a multi-selection. Pages are added
 * first, and the form grows to fit the largest page. GetProperty loads values into each page from
 * the item, or from each child of a selection net. Apply and OK write back only the modified
 * pages, with the label page last, inside an undo state, and then repaint. A static field
 * remembers the last selected tab type across dialog instances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using ObdaRa.Coach.Drawing;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Utils;


namespace ObdaRa.Coach.Graph.Pages
{
	/// <summary>
	/// Summary description for FormEdit.
	/// </summary>
	public class FormEdit : Form
	{
		private EditPropertiesMode  editPropMode;

        /// <summary>
        /// This field is static, so every FormEdit instance shares it. OnClosing writes it, and
        /// Normal mode reads it on the next load.
        /// </summary>
        private static Type lastSelectedTabType;

        /// <summary>
        /// Within this class it is only ever set to true, when a page reports a change while the
        /// dialog is visible.
        /// </summary>
        private bool m_modified = false;
        public bool IsModified
        {
            get
            {
                return this.m_modified;
            }
            set
            {
                this.m_modified = value;
            }
        }

        /// <summary>
        /// Holds the item set by GetProperty. Apply and OK write changes to it and repaint it, so
        /// GetProperty must have been called with a non-null item first.
        /// </summary>
        private GraphItem m_item;

        public GraphItem GraphItemForEdit
        {
            get
            {
                return this.m_item;
            }
            set
            {
                this.m_item = value;
            }
        }

        #region DesignerStuff

        // required for Designer
		private FormEdit() 
		{
            this.InitializeComponent();
		}

        public FormEdit(EditPropertiesMode mode)
        {
			this.editPropMode = mode;
            this.InitializeComponent();
        }

        private Button buttonOK;
        private Button buttonApply;
        private Button buttonCancel;
        private TabControl tabPageContainer;

        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormEdit));
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonApply = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.tabPageContainer = new System.Windows.Forms.TabControl();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Click += new System.EventHandler(this.OnButtonOK_Click);
            // 
            // buttonApply
            // 
            resources.ApplyResources(this.buttonApply, "buttonApply");
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.Click += new System.EventHandler(this.OnButtonApply_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            // 
            // tabPageContainer
            // 
            resources.ApplyResources(this.tabPageContainer, "tabPageContainer");
            this.tabPageContainer.Multiline = true;
            this.tabPageContainer.Name = "tabPageContainer";
            this.tabPageContainer.SelectedIndex = 0;
            this.tabPageContainer.SizeMode = System.Windows.Forms.TabSizeMode.FillToRight;
            // 
            // FormEdit
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonApply);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.tabPageContainer);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormEdit";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.ResumeLayout(false);

        }
        #endregion


        #region Form overrides

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Closing is never cancelled here. The selected tab is recorded, and every page gets
            // OnDestroy.
            e.Cancel = false;

            TabPage t = this.tabPageContainer.SelectedTab;
            if (t != null)
            {
                lastSelectedTabType = t.GetType();
            }

            // Every tab is assumed to be a TPage, so the foreach cast would throw on any other
            // TabPage.
            foreach (TPage page in this.tabPageContainer.TabPages)
            {
                page.OnDestroy();
            }
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad (e);

            // If no tab matches the chosen type, or Normal mode has no remembered type, the
            // container keeps SelectedIndex 0.
            Type selectedTabType = null;
            switch (this.editPropMode)
            {
                case EditPropertiesMode.Label:
                    selectedTabType = typeof(TPageLabel);
                    break;
                case EditPropertiesMode.Normal:
                    selectedTabType = lastSelectedTabType;
                    break;
                case EditPropertiesMode.Flip:
                    selectedTabType = typeof(TPageFlip);
                    break;
                case EditPropertiesMode.Rotation:
                    selectedTabType = typeof(TPageRotation);
                    break;
            }

            if (selectedTabType != null)
            {
                foreach (TabPage t in this.tabPageContainer.TabPages)
                {
                    // The match is on the exact runtime type, so a subclass of the wanted page
                    // type is not selected.
                    if (t.GetType().Equals(selectedTabType))
                    {
                        this.tabPageContainer.SelectedTab = t;
                        break;
                    }
                }
            }

            const int EXTRA_TP_WIDTH = 500;

            // MinimumSize takes the size after AddPage has grown the form, but before the widening
            // below. The user can therefore shrink a widened form back to the earlier width.
            this.MinimumSize = this.Size;

            // Seven or more multiline tabs widen a narrow form. For example, 8 tabs at a width of
            // 420 become 500, while a width of 520 is left alone.
            if (this.tabPageContainer.TabCount >= 7 && this.Width < EXTRA_TP_WIDTH)
            {
                this.Width = EXTRA_TP_WIDTH;
            }

            if (this.tabPageContainer.SelectedTab is TPage)
            {
                ((TPage)this.tabPageContainer.SelectedTab).InitialSelectedPage();
            }
        }
        #endregion Form overrides

        /// <summary>
        /// The form grows by exactly the amount the page overflows the container. For example, a
        /// 400x300 page in a 380x310 display area adds 20 to Width and leaves Height alone.
        /// </summary>
        public void AddPage(TPage tabPage)
        {
            tabPage.OnModified += OnTabPage_OnModified;

            TPageControl pageControl = tabPage.GetPageControl();

            if (pageControl != null)
            {
                Size pageSize = pageControl.Size;
                Size containerSize = this.tabPageContainer.DisplayRectangle.Size;

                if (pageSize.Width > containerSize.Width || pageSize.Height > containerSize.Height)
                {
                    if (pageSize.Width > containerSize.Width)
                    {
                        this.Width += pageSize.Width - containerSize.Width;
                    }
                    if (pageSize.Height > containerSize.Height)
                    {
                        this.Height += pageSize.Height - containerSize.Height;
                    }
                }
            }
            // PrepareShow runs before the page joins the container.
            tabPage.PrepareShow();
            this.tabPageContainer.TabPages.Add(tabPage);
        }

        /// <summary>
        /// Each type must be a TPage with a public parameterless constructor, because Activator
        /// creates it. The result counts all tabs, including ones added earlier, so an empty list
        /// can still return true.
        /// </summary>
        public bool AddPages(IEnumerable<Type> list)
        {
            if (list == null)
            {
                return false;
            }

            foreach (Type t in list)
            {
                AddPage(t);
            }

            return this.tabPageContainer.TabPages.Count > 0;
        }

        public void AddPage(Type t)
        {
            this.AddPage((TPage)Activator.CreateInstance(t));
        }

        public void RemovePage(TPage tabPage)
        {
            if ((tabPage != null) && this.tabPageContainer.TabPages.Contains(tabPage))
            {
                // The page is unsubscribed before removal, so a removed page can no longer toggle
                // the Apply button.
                tabPage.OnModified -= OnTabPage_OnModified;
                this.tabPageContainer.TabPages.Remove(tabPage);
            }
        }

        public void RemoveAllPages()
        {
            foreach (TPage tp in this.tabPageContainer.TabPages)
            {
                this.RemovePage(tp);
            }
        }

        public bool SetProperty(GraphItem item)
        {
            TPageLabel tPageLabel = null;

            // Every page except the label page is written in tab order and has Modified cleared.
            // The single label page found is written after the loop.
            foreach(TPage tPage in this.tabPageContainer.TabPages)
            {
                if (tPage != null)
                {
                    if (tPage is TPageLabel)
                    {
                        tPageLabel = (TPageLabel)tPage;
                        continue;
                    }

                    SetPropertyForEachTab(tPage, item);
                    tPage.Modified = false;
                }
            }

            // Hack/bug was after 076 <- Label muss nach den anderen Tabs gesetzt werden sonst wird die size bestimmt
            //                                 nach dem Font-Size setzen und bevor das/die neuen Seiten gesetzt werden
            if (tPageLabel != null)
            {
                SetPropertyForEachTab(tPageLabel, item);
            }
            return true;
        }
        
        // verteilt den linken Wert an die rechte Seiten - Liste
        // wenn SelectedItem, dann an die Unteritems
        private static void SetPropertyForEachTab(TPage tPage, GraphItem item)
        {
            // Unmodified pages are skipped entirely, so their controls never overwrite item
            // values.
            if (!tPage.Modified)
            {
                return;
            }

            if (item is GraphItemSelectionNet)
            {
                // Only the direct children of a selection net are visited, not the net itself and
                // not deeper descendants.
                foreach (GraphItem gi in item.Children)
                {
                    tPage.SetProperty(gi);
                }
            }
            else
            {
                tPage.SetProperty(item);
            }
        }

        // verteilt den rechten Wert der Liste auf die linken Seiten (iterieren)
        private static void GetPropertyForEachTab(TPage tPage, ref GraphItem item)
        {
            // The BeginUpdate/EndUpdate bracket lets pages take loaded values without counting
            // them as edits.
            tPage.BeginUpdate();

            if (item is GraphItemSelectionNet)
            {
                // For a net, the page receives GetProperty once per child, in child order. The
                // transparency page, for instance, feeds each child's value to its handler in
                // turn. Null children are skipped.
                tPage.SupportsMultipleItems = true;
                for (int i = 0; i < item.Children.Count; i++)
                {
                    GraphItem gi = item.Children[i];
                    if (gi != null)
                    {
                        tPage.GetProperty(gi);
                        tPage.Modified = false;
                    }
                }
            }
            else
            {
                tPage.SupportsMultipleItems = false;
                tPage.GetProperty(item);
                tPage.Modified = false;
            }
            
            tPage.EndUpdate();
        }

        public bool SetProperty(IEnumerable<GraphItem> items)
	    {
            // A null sequence throws. The result is always true, whatever each SetProperty call
            // does.
            foreach (GraphItem item in items)
            {
                this.SetProperty(item);
            }
            return true;
		}

        public bool GetProperty(GraphItem item)
        {
            // A null item changes nothing, not even GraphItemForEdit, and the method still returns
            // true.
            if (item != null)
            {
                this.GraphItemForEdit = item;

                foreach (TPage tPage in this.tabPageContainer.TabPages)
                {
                    if (tPage != null)
                    {
                        GetPropertyForEachTab(tPage, ref item);
                    }
                }
            }
            return true;
        }

        private void OnTabPage_OnModified(object sender, EventArgs args)
        {
            // Events raised before the dialog is shown, such as during loading, are ignored, so
            // Apply keeps its designer state.
            if (!this.Visible)
            {
                return;
            }
            bool isModified = false;

            foreach (TPage tp in this.tabPageContainer.TabPages)
            {
                if (tp.Modified)
                {
                    isModified = true;
                    break;
                }
            }

            // Apply stays enabled while any page is modified. IsModified, once true, stays true.
            this.buttonApply.Enabled = isModified;

            if (isModified)
            {
                this.IsModified = true;
            }
        }

        private void OnButtonApply_Click(object sender, EventArgs e)
        {
            // The steps run in order: write the changes, then PrepareGetProperty, then reload from
            // the same item, so the pages show what the item now holds and no longer count as
            // modified.
            this.ChangeItemAndRepaint();
            this.PrepareGetProperty();
            this.GetProperty(this.GraphItemForEdit);
            this.buttonApply.Enabled = false;
        }

        private void ChangeItemAndRepaint()
        {
            using (new BusyClass())
            {
                GraphItem item = this.GraphItemForEdit;
                Rectangle rc = Rectangle.Empty;
                // The label's update rectangle is taken before the change, so the area the old
                // label covered can be repainted after the label moves or shrinks.
                if (item.ShowLabel)
                {
                    if (item.Label != null)
                    {
                        rc = item.Label.GetUpdateRect();
                    }
                }

                // The undo state is recorded before any property is written, so undoing returns to
                // the values shown when the dialog loaded.
                AppData.UndoManagerAct.AddState();

                this.SetProperty(item);
                // The whole view is repainted and updated first, and then the old label area is
                // invalidated as well.
                AppData.ViewAct.Repaint();
                AppData.ViewAct.Update();

                if (!rc.IsEmpty)
                {
                    AppData.ViewAct.Repaint(rc);
                }
            }
        }

        private void OnButtonOK_Click(object sender, EventArgs e)
        {
            // OK closes the dialog through its DialogResult anyway. It writes only when Apply is
            // enabled, meaning some page holds changes that haven't been applied.
            if (this.buttonApply.Enabled)
            {
                this.ChangeItemAndRepaint();
            }
        }
        
        public void PrepareGetProperty()
        {
            foreach (TPage tPage in this.tabPageContainer.TabPages)
            {
                if (tPage != null)
                {
                    tPage.PrepareGetProperty();
                }
            }
        }

    }
}
