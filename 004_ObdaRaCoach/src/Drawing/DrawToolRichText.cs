/*
 * A drawing tool that lets the user drag out a rectangle and then places an editable rich-text
 * item there. While creation is under way, each mouse move draws a focus rectangle. On release,
 * the tracked rectangle is converted to document coordinates and grown to the minimum size. It is
 * then either cancelled because it leaves the canvas or added as a new, selected item in edit
 * mode.
 */
using System.Drawing;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Graph;


namespace ObdaRa.Coach.Drawing
{
    public class DrawToolRichText : DrawToolCreate
    {
        public DrawToolRichText(EDrawShape shape, CmdId cmdId)
        {
            Init(shape, cmdId);
        }

        protected override Size GetMinSize()
        {
            return new Size(16, 16);
        }

        protected override Size GetDefSize()
        {
            return new Size(80, 32);
        }

        public override void OnLeftButtonUp(GraphView view, Point point)
        {
            if (m_createMode == ECreationMode.createStart)
            {
                Size size = view.Canvas.Size;
                Rectangle canvasRect = new Rectangle(0, 0, size.Width, size.Height);

                Rectangle screenRect = DrawToolManager.GetTrackingRect(point);

                // The tracking rectangle is in device pixels, and the document stores world
                // coordinates.
                Rectangle docRect = DrawMetrics.FromView(view).Device2World(screenRect);

                AdjustRectMinSize(ref docRect);

                // The check uses the screen rectangle against the canvas size, so a drag that
                // crosses any canvas edge cancels creation.
                if (!canvasRect.Contains(DrawToolManager.GetTrackingRect(point)))
                {
                    m_createMode = ECreationMode.createCancel;
                    Rectangle screenRect2 = screenRect;
                    // Growing the area by one pixel on each side makes the repaint cover the focus
                    // outline, which erases it.
                    screenRect2.Inflate(1, 1);
                    view.Repaint(screenRect2);
                }
                else
                {
                    // Add a new text object.
                    AppData.UndoManagerAct.AddState();

                    GraphItemRichText textItem = new GraphItemRichText();
                    textItem.BoundingRect = docRect;
                    view.Doc.RootItem.AddObject(textItem);
                    textItem.UpdateGroup(false);
                    view.Select(textItem, false);
                    // Edit mode is set after selection so the user can type into the new box at
                    // once.
                    textItem.EditMode = true;
                }
            }

            // The mode is reset after every release so later mouse moves draw no focus rectangle.
            m_createMode = ECreationMode.createNone;

            base.OnLeftButtonUp(view, point);
        }

        public override void OnMouseMove(GraphView view, Point point)
        {
            if (m_createMode == ECreationMode.createStart)
            {
                DrawToolManager.DrawFocusRectangle(view, point);
            }

            base.OnMouseMove(view, point);
        }
    }
}
