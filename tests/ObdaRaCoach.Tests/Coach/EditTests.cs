using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObdaRa.Coach.Drawing;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Graph;
using Xunit;

namespace ObdaRa.Coach.Tests.Coach
{
    /// <summary>Editing the items on a board: jobs C1 to C7.</summary>
    [Collection("Coach")]
    public class EditTests : IDisposable
    {
        readonly GraphView view;
        readonly GraphItem frame;
        readonly GraphItem circle;

        public EditTests(CoachFixture fixture)
        {
            view = BoardHelper.NewBoard();
            frame = BoardHelper.Draw(CmdId.IDTool_Frame, new Point(20, 20), new Point(100, 80));
            circle = BoardHelper.Draw(CmdId.IDTool_Circle, new Point(200, 20), new Point(260, 80));
        }

        public void Dispose()
        {
            BoardHelper.CloseBoard();
        }

        Point Device(Point world)
        {
            return DrawMetrics.FromView(view).World2Device(world);
        }

        // C1: click, Tab, rubber band, select none and select all.
        [Fact]
        public void ClickTabRubberBandAndMenuSelectItems()
        {
            BoardHelper.Click(new Point(60, 50));
            Assert.Same(frame, view.GetSelection);
            BoardHelper.Key(Keys.Tab);
            Assert.Same(circle, view.GetSelection);

            BoardHelper.Click(new Point(600, 600));
            Assert.Equal(0, view.GetCountSelect);
            BoardHelper.Drag(new Point(5, 5), new Point(300, 300));
            Assert.Equal(new[] { frame, circle }, view.GetSelectedItems);

            AppData.CmdMgr.InvokeCommand(CmdId.EditSelectNone);
            Assert.Equal(0, view.GetCountSelect);
            AppData.CmdMgr.InvokeCommand(CmdId.EditSelectAll);
            Assert.Equal(2, view.GetCountSelect);
        }

        // C2, C5: drag moves, a handle resizes, an arrow key moves by one; undo and redo step through it.
        [Fact]
        public void DragArrowAndHandleChangeBoundsAndUndoRedoStepBack()
        {
            Rectangle start = frame.BoundingRect;
            BoardHelper.Click(new Point(60, 50));
            BoardHelper.Drag(new Point(60, 50), new Point(80, 60));
            Rectangle moved = frame.BoundingRect;
            Assert.NotEqual(start.Location, moved.Location);
            Assert.Equal(start.Size, moved.Size);

            BoardHelper.Key(Keys.Right);
            Assert.Equal(moved.X + 1, frame.BoundingRect.X);

            Point corner = Device(new Point(frame.BoundingRect.Right, frame.BoundingRect.Bottom));
            BoardHelper.Drag(corner, corner + new Size(30, 20));
            Assert.True(frame.BoundingRect.Width > start.Width);

            GraphItem current = view.Doc.RootItem.Children[0];
            AppData.CmdMgr.InvokeCommand(CmdId.EditUndo);
            AppData.CmdMgr.InvokeCommand(CmdId.EditUndo);
            AppData.CmdMgr.InvokeCommand(CmdId.EditUndo);
            Assert.Equal(start, view.Doc.RootItem.Children[0].BoundingRect);
            AppData.CmdMgr.InvokeCommand(CmdId.EditRedo);
            Assert.Equal(moved, view.Doc.RootItem.Children[0].BoundingRect);
        }

        // C5: past the 40 kept undo steps, an undo followed by a new step still keeps 40 steps.
        [Fact]
        public void NewStepAfterUndoOnAFullUndoListKeepsTheOldestStep()
        {
            BoardHelper.Click(new Point(60, 50));
            AppData.UndoManagerAct.Clear();
            int x = frame.BoundingRect.X;
            for (int i = 0; i < 45; i++)
                BoardHelper.Key(Keys.Right);
            AppData.CmdMgr.InvokeCommand(CmdId.EditUndo);
            AppData.CmdMgr.InvokeCommand(CmdId.EditSelectAll);
            BoardHelper.Key(Keys.Right);
            for (int i = 0; i < 40; i++)
                AppData.CmdMgr.InvokeCommand(CmdId.EditUndo);
            Assert.Equal(x + 5, view.Doc.RootItem.Children[0].BoundingRect.X);
        }

        // C2: Shift+Left, as the message loop hands it to the program's message filter, moves the
        // selected item by ten.
        [Fact]
        public void ShiftLeftThroughTheMessageFilterMovesTheItemByTen()
        {
            BoardHelper.Click(new Point(60, 50));
            int x = frame.BoundingRect.X;
            Assert.True(BoardHelper.FilterKey(Keys.Shift | Keys.Left));
            Assert.Equal(x - 10, frame.BoundingRect.X);
        }

        // C2: a move down and to the left past the board's edge stops the item at the edge and
        // moves it down by the step.
        [Fact]
        public void MovePastTheLeftEdgeMovesDownByTheStep()
        {
            Rectangle start = frame.BoundingRect;
            frame.EditMoveBy(view, new Size(-start.X - 10, 30));
            Assert.Equal(new Point(0, start.Y + 30), frame.BoundingRect.Location);
        }

        // C3: copy and paste, duplicate, cut.
        [Fact]
        public void CopyPasteDuplicateAndCutChangeTheItems()
        {
            BoardHelper.Click(new Point(60, 50));
            AppData.CmdMgr.InvokeCommand(CmdId.EditCopy);
            AppData.CmdMgr.InvokeCommand(CmdId.EditPaste);
            GraphItem pasted = view.GetSelection;
            Assert.IsType<GraphItemFrame>(pasted);
            Assert.NotSame(frame, pasted);
            Assert.Equal(frame.BoundingRect.Size, pasted.BoundingRect.Size);
            Assert.Equal(3, view.Doc.RootItem.Children.Count);

            AppData.CmdMgr.InvokeCommand(CmdId.EditDuplicate);
            Assert.Equal(4, view.Doc.RootItem.Children.Count);

            AppData.CmdMgr.InvokeCommand(CmdId.EditCut);
            Assert.Equal(3, view.Doc.RootItem.Children.Count);
            AppData.CmdMgr.InvokeCommand(CmdId.EditPaste);
            Assert.Equal(4, view.Doc.RootItem.Children.Count);
        }

        // C4: Del asks, and Yes removes the item.
        [Fact]
        public void DeleteKeyRemovesTheItemAfterConfirmation()
        {
            BoardHelper.Click(new Point(60, 50));
            Assert.Empty(Dialogs.Answer(() => BoardHelper.Key(Keys.Delete), Dialogs.Close(DialogResult.Yes)));
            Assert.Equal(new[] { circle }, view.Doc.RootItem.Children);
        }

        // C6: bring to front, send to back.
        [Fact]
        public void LayerCommandsChangeTheStackingOrder()
        {
            BoardHelper.Click(new Point(60, 50));
            AppData.CmdMgr.InvokeCommand(CmdId.EditLayerTop);
            Assert.Equal(new[] { circle, frame }, view.Doc.RootItem.Children);
            AppData.CmdMgr.InvokeCommand(CmdId.EditLayerBottom);
            Assert.Equal(new[] { frame, circle }, view.Doc.RootItem.Children);
        }

        // C7: keys L and X rotate and flip the selected symbol.
        [Fact]
        public void RotateAndFlipKeysTurnTheSymbol()
        {
            GraphItemSymbol symbol = BoardHelper.PlaceSymbol(new Point(400, 300));
            BoardHelper.Key(Keys.L);
            Assert.Equal(45, symbol.RotationAngle);
            BoardHelper.Key(Keys.X);
            Assert.True(symbol.IsFlipped(FlipStates.Horz));
        }
    }
}
