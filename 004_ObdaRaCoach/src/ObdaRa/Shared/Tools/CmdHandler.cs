/*
 * Handler shapes that CmdManagerBase stores for its commands. A plain handler carries out the
 * command; the extended form also gets the command id and the data registered with the invoking
 * item and returns whether it handled the command. An update handler sets the state of the items
 * bound to a command through the CmdUpdateUI it is given.
 */
namespace ObdaRa.Shared.Tools
{
	public delegate void CmdHandler();

	public delegate bool CmdHandlerEx<T>(T id, object data);

	public delegate void CmdUpdateUIHandler(CmdUpdateUI update);
}
