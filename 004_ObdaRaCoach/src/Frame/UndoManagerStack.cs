/*
 * Keeps undo and redo as two bounded stacks of serialized snapshots of the active view. AddState
 * pushes the current view onto the undo stack and empties redo, so it is called before a change is
 * made. UndoState saves the current view to redo and restores the top undo snapshot; RedoState
 * does the reverse. Each snapshot is a Stream that is closed once it is restored, deleted or
 * cleared, and every operation acts on AppData.ViewAct at the moment of the call.
 */
using ObdaRa.Coach.Doc;
using ObdaRa.Coach.Utils;
using System.Diagnostics;
using System.IO;

namespace ObdaRa.Coach.Frame
{
    /// <summary>
    /// Summary description for UndoManagerStack.
    /// </summary>
    public class UndoManagerStack : IUndoManager
    {
        private LimitedStack undoStack;
        private LimitedStack redoStack;
        /// <summary>
        /// Kept at 40 only by the parameterless constructor; the other constructor replaces it.
        /// </summary>
        private int maxUndoSteps = 40;

        public UndoManagerStack(int maxUndoSteps)
        {
            Init(maxUndoSteps);
        }

        /// <summary>
        /// Calls to this are compiled in only when DebugUndo is defined; it shows the counts as
        /// undo:redo, for example 3:1.
        /// </summary>
        [Conditional("DebugUndo")]
        private void SetStatus()
        {
            int undoCount = undoStack.Count;
            int redoCount = redoStack.Count;

            AppData.MainForm.StatusText = undoCount.ToString() + ":" + redoCount.ToString();
        }

        public UndoManagerStack()
        {
            Init(maxUndoSteps);
        }

        private void Init(int maxUndoSteps)
        {
            this.maxUndoSteps = maxUndoSteps;
            undoStack = new LimitedStack(maxUndoSteps);
            redoStack = new LimitedStack(maxUndoSteps);
        }

        private void ClearStack(LimitedStack stack)
        {
            //
            // Free each stream (can't assume we are clearing a stream stack)
            //
            Stream stream;
            // Entries that are not streams are skipped here but are still removed by Clear.
            foreach (object obj in stack)
            {
                stream = obj as Stream;
                if (stream != null)
                    stream.Close();
            }

            stack.Clear();
        }

        public void AddState()
        {
            //
            // New action, flush "redo" stack since it doesn't apply anymore
            //
            if (CanRedo)
                ClearStack(redoStack);

            // Snapshot of the view as it is now; a later undo restores exactly this state.
            Stream stream = UndoUtils.SerializeState(AppData.ViewAct);
            undoStack.Push(stream);

            SetStatus();
        }

        public void RedoState()
        {
            // The current state goes onto the undo stack first, so the redo can itself be undone.
            GraphView view = AppData.ViewAct;

            // Save off the state of the current configuration (for the undoStack)
            Stream streamUndo = UndoUtils.SerializeState(view);
            undoStack.Push(streamUndo);

            // Retrieve the configuration stored up
            Stream streamRedo = redoStack.Pop() as Stream;
            UndoUtils.DeserializeState(view, streamRedo);
            if (streamRedo != null)
                streamRedo.Close();

            SetStatus();
        }

        public void DeleteLastUndoState()
        {
            // An empty undo stack is left as it is.
            if (undoStack.CanPop)
            {
                Stream stream = undoStack.Pop() as Stream;
                if (stream != null)
                    stream.Close();
            }

            SetStatus();
        }

        public virtual void DeleteLastRedoState()
        {
            Stream stream = redoStack.Pop() as Stream;
            if (stream != null)
                stream.Close();

            SetStatus();
        }

        public void UndoState()
        {
            GraphView view = AppData.ViewAct;

            // Save off the state of the current configuration (for the redoStack)
            Stream streamRedo = UndoUtils.SerializeState(view);
            redoStack.Push(streamRedo);

            // Retrieve the configuration stored up
            Stream streamUndo = undoStack.Pop() as Stream;
            UndoUtils.DeserializeState(view, streamUndo);
            if (streamUndo != null)
                streamUndo.Close();

            SetStatus();
        }

        public bool CanUndo
        {
            get
            {
                return undoStack.Count > 0;
            }
        }

        public bool CanRedo
        {
            get
            {
                return redoStack.Count > 0;
            }
        }

        public void Clear()
        {
            // Closes every stream held before emptying both stacks.
            ClearStack(undoStack);
            ClearStack(redoStack);
        }
    }
}
