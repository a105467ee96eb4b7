/*
 * Receives the message BusyClass shows while the program is busy, for example in a status bar;
 * HideBusyMessage puts back whatever was shown before.
 */
namespace ObdaRa.Coach.Utils
{
	public interface IBusyMessage
	{
		void ShowBusyMessage(string msg);
		void HideBusyMessage();
	}
}
