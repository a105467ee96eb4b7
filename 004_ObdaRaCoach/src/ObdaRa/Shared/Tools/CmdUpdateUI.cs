/*
 * Holds a command id, optional data and a routing flag, and exposes write-only Enabled, Checked,
 * Visible and Text setters that each subclass maps onto one UI element. Variants forward to a
 * Windows Forms Control, a toolstrip menu item, a toolstrip button or a control host. A test
 * variant only records Enabled and Visible, so Available reports whether both are still true.
 * Checked is set directly where the item type has it, found by reflection for plain controls, and
 * ignored for hosts.
 */
using System;
using System.Windows.Forms;
using System.Reflection;

namespace ObdaRa.Shared.Tools
{
    public abstract class CmdUpdateUI
    {
        IComparable id;
        object data;
        /// <summary>
        /// Starts false and is only stored here; it changes only when a caller sets
        /// ContinueRouting.
        /// </summary>
        bool continueRouting;

        protected CmdUpdateUI(IComparable id, object data)
        {
            this.id = id;
            this.data = data;
        }

        public IComparable CmdId { get { return id; } }
        public object Data { get { return data; } }
        public bool ContinueRouting { get { return continueRouting; } set { continueRouting = value; } }

        /// <summary>
        /// These state members are set-only, so a value pushed to the element is never read back
        /// through this type.
        /// </summary>
        public abstract bool Enabled { set; }
        public abstract bool Checked { set; }
        public abstract bool Visible { set; }
        public abstract string Text { set; }
    }

    class CmdUpdateUITest : CmdUpdateUI
    {
        /// <summary>
        /// Both start true, so Available stays true until Enabled or Visible is set to false;
        /// Checked and Text values are discarded.
        /// </summary>
        bool enabled = true;
        bool visible = true;

        public CmdUpdateUITest(IComparable id, object data)
            : base(id, data) { }

        public override bool Enabled { set { enabled = value; } }
        public override bool Checked { set {} }
        public override bool Visible { set { visible = value; } }
        public override string Text { set {} }

        public bool Available { get { return enabled && visible; } }
    }

    public class CmdUpdateUIControl : CmdUpdateUI
    {
        Control control;
        /// <summary>
        /// Cached after the first successful lookup; if the control type has no Checked property it
        /// stays null and the lookup repeats on every set.
        /// </summary>
        PropertyInfo propChecked;

        public CmdUpdateUIControl(IComparable id, object data, Control control)
            : base(id, data) { this.control = control; }

        public override bool Enabled { set { control.Enabled = value; } }
        public override bool Visible { set { control.Visible = value; } }
        public override string Text { set { control.Text = value; } }

        public override bool Checked
        {
            set
            {
                // Reflection lets any control with a writable public Checked property take the
                // value without a type switch; other controls ignore it.
                if (propChecked == null)
                    propChecked = control.GetType().GetProperty("Checked");
                
				if (propChecked != null && propChecked.CanWrite)
                    propChecked.SetValue(control, value, null);
            }
        }
    }

    abstract class CmdUpdateUIToolStripItem : CmdUpdateUI
    {
        ToolStripItem item;

        protected CmdUpdateUIToolStripItem(IComparable id, object data, ToolStripItem item)
            : base(id, data) 
        { 
            this.item = item; 
        }

        /// <summary>
        /// Exposed so subclasses can cast back to the concrete item type their constructor
        /// required.
        /// </summary>
        protected ToolStripItem Item { get { return item; } }

        public override bool Enabled { set { item.Enabled = value; } }
        public override bool Visible { set { item.Visible = value; } }
        public override string Text { set { item.Text = value; } }
    }

    class CmdUpdateUIToolStripMenuItem : CmdUpdateUIToolStripItem
    {
        public CmdUpdateUIToolStripMenuItem(IComparable id, object data, ToolStripMenuItem item)
            : base(id, data, item) { }

        /// <summary>
        /// The cast holds because the constructor accepts only a ToolStripMenuItem.
        /// </summary>
        public override bool Checked { set { ((ToolStripMenuItem)Item).Checked = value; } }
    }

    class CmdUpdateUIToolStripButton : CmdUpdateUIToolStripItem
    {
        public CmdUpdateUIToolStripButton(IComparable id, object data, ToolStripButton button)
            : base(id, data, button) { }

        public override bool Checked { set { ((ToolStripButton)Item).Checked = value; } }
    }

    class CmdUpdateUIToolStripControlHost : CmdUpdateUIToolStripItem
    {
        public CmdUpdateUIToolStripControlHost(IComparable id, object data, ToolStripControlHost controlHost)
            : base(id, data, controlHost) { }

        /// <summary>
        /// A hosted control receives no checked state.
        /// </summary>
        public override bool Checked { set { } }
    }
}
