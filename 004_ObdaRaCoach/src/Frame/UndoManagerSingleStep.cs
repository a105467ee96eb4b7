/*
 * Single-snapshot undo for the active graph view. AddState serializes the view's current state and
 * replaces any earlier snapshot, and UndoState deserializes that snapshot back into the view. The
 * snapshot is kept after undoing, so undoing again restores the same state. Clear and
 * DeleteLastUndoState drop it, and redo is never offered.
 */
using System.IO;

namespace ObdaRa.Coach.Frame
{
  /// <summary>
  /// Undo Manager where only one Undo step is available without Redo
  /// </summary>
  public class UndoManagerSingleStep : IUndoManager
  {
    #region Fields

    private Stream laststate;

    #endregion

    public UndoManagerSingleStep()
    {
    }

    public bool CanUndo
    {
      get { return laststate != null; }
    }
    public bool CanRedo
    {
      get { return false; }
    }

    public void Clear()
    {
      laststate = null;
    }

    public virtual void AddState()
    {
      GraphView view = GraphView.ActiveView;
      // With no active view the previous snapshot is kept.
      if (view != null)
        laststate = UndoUtils.SerializeState(view);
    }

    /// <summary>
    /// Redo is not supported
    /// </summary>
    public virtual void RedoState()
    {
      
    }

    /// <summary>
    /// Delete the last Undo state
    /// </summary>
    public virtual void DeleteLastUndoState()
    {
      laststate = null;
    }

    /// <summary>
    /// Delete the last Redo state
    /// </summary>
    public virtual void DeleteLastRedoState()
    {
    }

    /// <summary>
    /// Undo the last action
    /// </summary>
    public virtual void UndoState()
    {
      if (!CanUndo)
        return;

      if (laststate == null)
        return;

      GraphView view = GraphView.ActiveView;
      if (view != null)
      {
        UndoUtils.DeserializeState(view, laststate);
      }
    }
  }
}
