/*
 * Base for property tab pages that hand all work to an inner page control created on demand from
 * PageControlType. Derived pages set PageControlType in their constructor; with the default
 * typeof(object) the created object is not a TPageControl, so every call does nothing and returns
 * false. PrepareShow docks the control, hooks its modified event and adds it to the page, after
 * which changes in the control raise this page's OnModified.
 */
using System;
using System.Windows.Forms;

namespace ObdaRa.Coach.Graph.Pages
{
    public abstract class TPage : TabPage, ITabPageProperties
    {

        #region Properties

        public event EventHandler OnModified;
        public bool Modified
        {
            get
            {
                return this.m_modified;
            }
            // Only setting it to true raises OnModified; setting false just clears the flag.
            set
            {
                m_modified = value;
                if (m_modified && OnModified != null)
                {
                    OnModified(this, EventArgs.Empty);
                }
            }
        }

        protected Type PageControlType = typeof(object);

        #endregion

        #region Methods

        #region ITabPageProperties Members

        /// <summary>
        /// When the page control reports a change, the item is marked modified as well; with no
        /// control the result is false.
        /// </summary>
        public bool SetProperty(GraphItem item)
        {
            TPageControl pageControl = GetPageControl();

            bool bModified = false;
            if (pageControl != null)
            {
                bModified = pageControl.SetProperty(item);
                if (bModified)
                {
                    item.Modified = true;
                }
            }

            return bModified;
        }

        public bool GetProperty(GraphItem item)
        {
            TPageControl pageControl = GetPageControl();

            return (pageControl != null) ? pageControl.GetProperty(item) : false;
        }

        #endregion

        #region ITabPageProperties Members


        public bool SupportsMultipleItems
        {
            get
            {
                TPageControl pageControl = GetPageControl();

                return (pageControl == null) ? false : pageControl.SupportsMultipleItems;
            }
            set
            {
                TPageControl pageControl = GetPageControl();

                if (pageControl != null)
                {
                    pageControl.SupportsMultipleItems = value;
                }

            }
        }

        #endregion

        #region ITabPageProperties Members

        /// <summary>
        /// Created once and cached; PageControlType must be set before the first call, since later
        /// changes to it are ignored.
        /// </summary>
        public TPageControl GetPageControl()
        {
            if (pageControl == null)
            {
                pageControl = Activator.CreateInstance(PageControlType) as TPageControl;
            }
            return pageControl;
        }

        public void PrepareShow()
        {
            TPageControl pageControl = GetPageControl();
            if (pageControl != null)
            {
                pageControl.Dock = DockStyle.Fill;
                // Hooking the event here is what links edits in the control to this page's
                // Modified flag.
                pageControl.OnModified += new EventHandler(PageControl_OnModified);
                Controls.Add(pageControl);
            }
        }

        public void InitialSelectedPage()
        {
            TPageControl pageControl = GetPageControl();
            if (pageControl != null)
            {
                pageControl.InitialSelectedPage();
            }
        }

        void PageControl_OnModified(object sender, EventArgs args)
        {
            TPageControl pageControl = GetPageControl();
            // Copies the control's flag, so OnModified fires on this page only when the control
            // reports true.
            if (pageControl != null)
                Modified = pageControl.Modified;
        }

        /// <summary>
        /// BeginUpdate, EndUpdate and the methods below only forward to the control when one
        /// exists.
        /// </summary>
        public void BeginUpdate()
        {
            TPageControl pageControl = GetPageControl();
            if (pageControl != null)
                pageControl.BeginUpdate();
        }

        public void EndUpdate()
        {
            TPageControl pageControl = GetPageControl();
            if (pageControl != null)
                pageControl.EndUpdate();
        }

        public void PrepareGetProperty()
        {
            TPageControl pageControl = GetPageControl();
            if (pageControl != null)
                pageControl.PrepareGetProperty();
        }

        public void OnDestroy()
        {
            TPageControl pageControl = GetPageControl();
            if (pageControl != null)
                pageControl.OnDestroy();
        }

        #endregion

        #endregion

        #region Member variables

        private bool m_modified;

        /// <summary>
        /// Cached by GetPageControl; locals named pageControl in the methods shadow this field.
        /// </summary>
        private TPageControl pageControl = null;

        #endregion

    }
}
