/*
 * Saves an undo state before a command executes and deletes it again when execution fails or
 * throws, so only successful commands leave an undo step. Without an undo manager, both steps are
 * skipped.
 */
namespace ObdaRa.Coach.Frame
{
    public class UndoableCommand : Command
    {
        public UndoableCommand() { }

        protected override void BeforeExecute()
        {
            IUndoManager undoManager = AppData.UndoManagerAct;
            if (undoManager != null) {
                undoManager.AddState();
            }
        }

        protected override void AfterExecute(bool succesful)
        {
            IUndoManager undoManager = AppData.UndoManagerAct;
            if (undoManager != null) {
                if (!succesful) {
                    undoManager.DeleteLastUndoState();
                }
            }
        }

    }
}
