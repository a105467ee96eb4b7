/*
 * A ToolStrip that can act on the click that activates its window. Normally the first click on a
 * tool strip of an inactive window only activates the window and is then discarded, so a button
 * has to be clicked twice; with ClickThrough set, the activating click also reaches the button.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ObdaRa.Shared.Controls
{
	public class ToolStripEx : ToolStrip
	{
		private const int WM_MOUSEACTIVATE = 0x0021;
		private const int MA_ACTIVATE = 1;
		private const int MA_ACTIVATEANDEAT = 2;

		private bool clickThrough = false;

		[DefaultValue(false)]
		public bool ClickThrough
		{
			get { return this.clickThrough; }
			set { this.clickThrough = value; }
		}

		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);
			// The base answers "activate and discard the click"; ask to keep the click instead.
			if (this.clickThrough && m.Msg == WM_MOUSEACTIVATE && m.Result == (IntPtr)MA_ACTIVATEANDEAT)
				m.Result = (IntPtr)MA_ACTIVATE;
		}
	}
}
