/*
 * Counts nested busy sections in static state. While the count is above zero, the wait cursor and
 * an optional busy message are shown. The constructor calls Start and Dispose calls End, so a
 * using block marks one section.
 */
using System;
using System.Windows.Forms;

namespace ObdaRa.Coach.Utils
{
	public class BusyClass : IDisposable
	{
		private static IBusyMessage busyMessage = null;
		public static IBusyMessage BusyMessage
		{
			set
			{
				if (busyMessage != value)
				{
					// Replacing the message sink while busy hides the old message. The new one
					// appears only at the next outermost Start.
					if (busyMessage != null && busycounter > 0)
					{
						busyMessage.HideBusyMessage();
					}
					busyMessage = value;
				}
			}
		}

		private static int busycounter = 0;
		private static Cursor oldCursor;
		public static void Start()
		{
			// Only the outermost Start saves the cursor and shows the message.
			if (busycounter == 0)
			{
				oldCursor = Cursor.Current;
				if (busyMessage != null)
				{
					busyMessage.ShowBusyMessage(ObdaRa.Shared.Tools.ResMgr.GetString("UI_Status_Busy"));
				}
			}
			Cursor.Current = Cursors.WaitCursor;
			busycounter++;
		}

		public static void End()
		{
			busycounter--;
			if (busycounter == 0)
			{
				Cursor.Current = oldCursor;
				if (busyMessage != null)
				{
					busyMessage.HideBusyMessage();
				}
			}
		}

		public static void BusyRestore()
		{
			if (busycounter > 0)
			{
				Cursor.Current = Cursors.WaitCursor;
			}
		}

		public BusyClass()
		{
			Start();
		}

		#region IDisposable implementation

		public void Dispose()
		{
			End();
		}

		#endregion
	}
}
