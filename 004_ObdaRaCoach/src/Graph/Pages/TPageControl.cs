/*
 * Provides the base Windows Forms property page, with virtual SetProperty and GetProperty hooks
 * that exchange values with a GraphItem and return false unless overridden. SetModified raises
 * OnModified, BeginUpdate and EndUpdate toggle a flag that subclasses read through IsUpdating, and
 * PrepareGetProperty resets the shared dataHandler before each read.
 */
using System;
using System.Windows.Forms;

using ObdaRa.Coach.Graph.KontextMenu.PageControls;

namespace ObdaRa.Coach.Graph.Pages
{
    public class TPageControl : UserControl, ITabPageProperties
    {
        public event EventHandler OnModified;

        private bool m_modified = false;
        public bool Modified
        {
            get
            {
                return m_modified;
            }
            set
            {
                m_modified = value;
                // Only a true assignment raises OnModified, and it does so on every such
                // assignment, even when the flag was already true; assigning false resets the flag
                // without raising anything.
                if (m_modified)
                {
                    if (OnModified != null)
                        OnModified(this, EventArgs.Empty);
                }
            }
        }

        public void SetModified()
        {
            Modified = true;
        }

        /// <summary>
        /// Shared with subclasses for the page's lifetime; PrepareGetProperty empties it, so
        /// handlers registered for an earlier item do not carry over.
        /// </summary>
        protected MultiHandlerManager dataHandler = new MultiHandlerManager();
        
        public TPageControl()
        {
        }

        public virtual void InitialSelectedPage()
        {
        }

        public virtual bool SetProperty(GraphItem item) 
        {
            return false; 
        } // sets the control elements to the values of the graph

#region ITabPageProperties Members

        public virtual bool GetProperty(GraphItem item) 
        {
            return false; 
        } // gets the values of the control elements and sets the graph values to the control elements

        private bool _supportsMultipleItems = false;

        public virtual bool SupportsMultipleItems
        {
            get
            {
                return _supportsMultipleItems;
            }
            set
            {
                _supportsMultipleItems = value;
            }
        }

        /// <summary>
        /// Gets a value indication if the handler is in the process of updating.
        /// </summary>
        protected bool IsUpdating
        {
            get { return isUpdating; }
        }

        private bool isUpdating = false;

        /// <summary>
        /// A plain flag, not a counter: one EndUpdate clears it after any number of BeginUpdate
        /// calls.
        /// </summary>
        public virtual void BeginUpdate()
        {
            isUpdating = true;
        }

        public virtual void EndUpdate()
        {
            isUpdating = false;
        }

        protected bool initalizedUIUpdateHandler = false;

        /// <summary>
        /// Prepares the GetProperty function for the next itemHandler.
        /// </summary>
        public void PrepareGetProperty()
        {
            // Call before each GetProperty; resetting initalizedUIUpdateHandler as well lets a
            // subclass see that its handlers must be set up again.
            dataHandler.Clear();
            initalizedUIUpdateHandler = false;
        }

        public virtual void OnDestroy()
        {
        }

#endregion
    }
}
