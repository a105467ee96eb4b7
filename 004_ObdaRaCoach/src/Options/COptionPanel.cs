/*
 * Base control for settings panels that tracks whether the panel has unsaved changes and raises
 * one of two events when that state flips. Subclasses override Save, Reload and ClosePanel to do
 * the panel's work. Save reports through SaveResult flags what the caller must do next. Both
 * events are private, so listeners can only be attached through SetModifiedListener.
 */
using System;
using System.Windows.Forms;

namespace ObdaRa.Coach.Options
{
    public class COptionPanel : System.Windows.Forms.UserControl
    {
        public COptionPanel()
        {
        }

        #region IsModified

        /// <summary>
        /// Values are bits that combine, and UpdateLineLibFile is 192 = 128 + 64, so it also
        /// carries the UpdateLineToolbar bit.
        /// </summary>
        [Flags]
        public enum SaveResult
        {
            Nothing = 0,
            Cancel = 1,
            SaveOptions = 2,
            UpdateSymToolbar = 16,
            UpdateLineToolbar = 64,
            UpdateLineLibFile = 192
        }

        public virtual SaveResult Save()
        {
            return SaveResult.Nothing;
        }

        public virtual void Reload()
        {
        }

        public virtual bool ClosePanel()
        {
            return false;
        }

        private bool _isModified = false;
        public virtual bool IsModified
        {
            get
            {
                return _isModified;
            }
            // Events fire only on a real change: setting true twice raises ModifiedChanged once,
            // and going from true to false raises NonModifiedChanged.
            set
            {
                bool oldValue = _isModified;
                if (oldValue == value)
                    return;
                _isModified = value;
                if (value)
                    ProcessModifiedEvent();
                if (!value)
                    ProcessNonModifiedEvent();
            }
        }

        private event EventHandler ModifiedChanged;       
        protected void ProcessModifiedEvent()
        {
            if (ModifiedChanged != null)
            {
                ModifiedChanged(this, new EventArgs());
            }
        }

        private event EventHandler NonModifiedChanged;
        protected void ProcessNonModifiedEvent()
        {
            if (NonModifiedChanged != null)
            {
                NonModifiedChanged(this, new EventArgs());
            }
        }

        public void SetModifiedListener(EventHandler ehModifiedChanged, EventHandler ehNonModifiedChanged)
        {
            if (ehModifiedChanged != null)
            {
                // Removing first keeps a handler from being registered twice when this is called
                // repeatedly.
                this.ModifiedChanged -= ehModifiedChanged;
                this.ModifiedChanged += ehModifiedChanged;
            }
            if (ehNonModifiedChanged != null)
            {
                this.NonModifiedChanged -= ehNonModifiedChanged;
                this.NonModifiedChanged += ehNonModifiedChanged;
            }
        }

        /// <summary>
        /// All three setters go through IsModified, so they raise the same change events.
        /// </summary>
        public void SetModified()
        {
            IsModified = true;
        }
        public void SetUnModified()
        {
            IsModified = false;
        }
        public void SetModified(bool modified)
        {
            IsModified = modified;
        }
       #endregion

        private OptionPanel _panelType;
        public OptionPanel PanelType
        {
            get
            {
                return _panelType;
            }
            set
            {
                _panelType = value;
            }
        }
    }
}
