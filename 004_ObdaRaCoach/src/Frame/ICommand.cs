/*
 * A command object that CmdManager can run in place of a handler delegate. Do runs the command with
 * whatever happens around it (for an UndoableCommand, saving the undo state first); DoExecute runs
 * the command alone and tells whether it succeeded.
 */
namespace ObdaRa.Coach.Frame
{
    public interface ICommand
    {
        bool DoExecute();
        void Do();
    }
}
