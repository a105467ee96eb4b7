/*
 * Lets a status bar panel host any control. Init switches the panel to owner drawing and adds the
 * control to the status bar, and the bar's DrawItem event then places the control over the panel.
 */
using System.Windows.Forms;

namespace ObdaRa.Coach.Controls
{
	public class ControlStatusBarPanel : StatusBarPanel
	{
		private Control _control;
		public Control Control
		{
			get { return _control; }
			set
			{
				StatusBar sb = this.Parent;
				if (sb != null && _control != null)
				{
					sb.Controls.Remove(_control);
					sb.DrawItem -= new StatusBarDrawItemEventHandler(sb_DrawItem);
				}
				_control = value;
				if (sb != null)
				{
					sb.Controls.Add(_control);
					sb.DrawItem += new StatusBarDrawItemEventHandler(sb_DrawItem);
				}
			}
		}

		public ControlStatusBarPanel(Control ctr, StatusBar sb) : base()
		{
			if (sb != null)
			{
				Init(ctr, sb);
			}
		}

		public ControlStatusBarPanel(): base()
		{
		}

		public ControlStatusBarPanel(Control ctr) : base()
		{
			StatusBar sb = this.Parent;
			if (sb != null)
			{
				Init(ctr, sb);
			}
		}

		protected void Init(Control ctr, StatusBar sb)
		{
			Style = StatusBarPanelStyle.OwnerDraw;
			BorderStyle = StatusBarPanelBorderStyle.None;
			_control = ctr;
			sb.Controls.Add(_control);
			sb.DrawItem += new StatusBarDrawItemEventHandler(sb_DrawItem);
		}

		private void sb_DrawItem(object sender, StatusBarDrawItemEventArgs sbdevent)
		{
			// DrawItem fires for every owner-drawn panel, so the panel first checks that the event
			// is for itself and then copies its bounds to the control.
			if (sbdevent.Panel == this)
			{
				_control.Bounds = sbdevent.Bounds;
			}
		}
	}
}
