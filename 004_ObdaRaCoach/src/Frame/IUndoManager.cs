/*
 * Undo and redo of the active view, kept as snapshots. AddState is called before a change is made;
 * UndoState and RedoState step back and forth; the DeleteLast* methods drop a snapshot that turned
 * out not to be needed, for example after a command that changed nothing.
 */
namespace ObdaRa.Coach.Frame
{
    public interface IUndoManager
    {
        void AddState();
        void UndoState();
        void RedoState();
        void DeleteLastUndoState();
        void DeleteLastRedoState();
        void Clear();

        bool CanUndo { get; }
        bool CanRedo { get; }
    }
}
