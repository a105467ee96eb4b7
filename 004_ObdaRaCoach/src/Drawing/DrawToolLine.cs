/*
 * Creates a diagram line from a template in two left clicks. The first click clones the Line
 * template held in ObjectData and records the start point. The second click scales, moves and
 * rotates the clone so it spans both points, then adds it to the document. Device points are
 * converted to world coordinates of the active view before use. aktClickcount and the inherited
 * m_createMode carry state between mouse events. An undo state is stored before the line is added,
 * so a right click can remove the line and drop that state.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ObdaRa.Coach.Line;
using ObdaRa.Coach.Utils;
using ObdaRa.Shared.Controls;
using ObdaRa.Shared.Tools;
using ObdaRa.Coach.Symbols;
using ObdaRa.Coach.Graph;
using ObdaRa.Coach.Frame;

namespace ObdaRa.Coach.Drawing
{
    public class DrawToolLine : DrawToolCreate
    {
        #region Properties (1) 

        private ObdaRa.Coach.Line.Line Line
        {
            get { return this.m_line; }
            set { this.m_line = value; }
        }

        #endregion Properties 

        #region Fields (5) 

        /// <summary>
        /// Counts the left clicks of the current line. A value of 1 starts the line, 2 completes
        /// it, and ResetInternalStatus sets it back to 0.
        /// </summary>
        private int aktClickcount;
        /// <summary>
        /// Graph item built by the second click. OnRightButtonDown removes it from its parent if it
        /// has one.
        /// </summary>
        private GraphItemLine m_gLine = new GraphItemLine();

        /// <summary>
        /// Working line, replaced by a clone of the template on the first click and then
        /// transformed in place on the second.
        /// </summary>
        private Line.Line m_line = new ObdaRa.Coach.Line.Line();
        /// <summary>
        /// Both points are in world coordinates, converted from the device points the view passes
        /// in.
        /// </summary>
        private Point firstPoint = Point.Empty;
        private Point lastPoint = Point.Empty;

        #endregion Fields 

        #region Constructors (1) 

        public DrawToolLine(EDrawShape shape, CmdId cmdId)
        {
            Init(shape, cmdId);
        }

        #endregion Constructors 

        #region Methods (7) 
        // Public Methods (7)

        public override void OnCancel(GraphView view)
        {
            base.OnCancel(view);
        }

     

        public override void OnLeftButtonDown(GraphView view, Point point)
        {
            // Clicks that IsDoubleClick reports are not counted.
            if (IsDoubleClick(point)) { return; }
            this.aktClickcount++;
            if (aktClickcount == 1)
            {
                Line.Line line = ObjectData as Line.Line;
                // If ObjectData holds no Line, the method returns after the count has already been
                // raised.
                if (line == null) { return; }
                Line = (Line.Line)line.Clone();
                firstPoint = DrawMetrics.FromActiveView.Device2World(point);
                m_createMode = ECreationMode.createStart;
                base.OnLeftButtonDown(view, point);
            }
            // The undo state is taken before the document changes, so OnRightButtonDown can drop
            // it with DeleteLastUndoState.
            if (aktClickcount == 2)
            {
                //Need to store the UndoState for inside a graph-object a point move/creation
                AppData.UndoManagerAct.AddState();

                lastPoint = DrawMetrics.FromActiveView.Device2World(point);
                int h = Line.GetBoundingRect().Height;
                // The rectangle is built from the two points and the template's bounding height h,
                // and FitLineToRect resizes the line into it.
                Rectangle r = Helpers.GetMiddleRect(firstPoint, lastPoint, h);
                Line = Helpers.FitLineToRect(Line, r, false);
               
                // Fitting can move the line, so it is shifted until its first coordinate lies on
                // firstPoint; a first coordinate of (10,20) and a firstPoint of (50,60) give
                // offsets of 40 and 40.
                int offsetX = firstPoint.X - Line.Coord.FirstPoint.X;
                int offsetY = firstPoint.Y - Line.Coord.FirstPoint.Y;
                this.Line.TranslatePoints(offsetX, offsetY);

                // The rotation adds the GetWinkel value for the two clicked points to the line's
                // own GetWinkel value and turns the line around its first coordinate, which stays
                // on firstPoint.
                float winkel = ObdaRa.Coach.Line.Line.GetWinkel(firstPoint, lastPoint);
                winkel = winkel + Line.GetWinkel();
                this.Line.RotateLineAround(winkel, this.Line.Coord.FirstPoint);
               
                // The last coordinate is then set to lastPoint directly, so the line ends exactly
                // on the second click.
                Line.Coord.LastPoint = lastPoint;
            
                m_gLine = new GraphItemLine();
                m_gLine.GraphLine = Line;
               
                // The item is added to the root, selected, and the view is resized and repainted
                // before the state is reset for the next line.
                view.Doc.RootItem.AddObject(m_gLine);
                m_gLine.UpdateGroup(false);
                view.Select(m_gLine,false);
                
                view.UpdateSize();
                view.Repaint();
                ResetInternalStatus();
                // Unless the tool manager is permanent, control returns to the select tool after
                // each line.
                if (!DrawToolManager.Permanent)
                {
                    DrawToolManager.SetSelectTool();
                }
            }

            
        }

        public override void OnMouseMove(GraphView view, Point point)
        {
            base.OnMouseMove(view, point);
            // A focus line follows the mouse only while a line is being created.
            if (m_createMode == ECreationMode.createStart ||
                m_createMode == ECreationMode.createContinue)
            {
                DrawToolManager.DrawFocusLine(view, point);
            }
        }

        public override void OnLeftButtonUp(GraphView view, Point point)
        {
            if (m_createMode == ECreationMode.createStart ||
                m_createMode == ECreationMode.createContinue)
            {
                // Stores the release point, still in device coordinates, on the tool manager.
                DrawToolManager.m_pointLast = point;
            }
            // The release is passed to OnLeftButtonDown as another click whenever the held line
            // has at least one coordinate, so it goes through the same double-click check and
            // counting.
            if (this.Line.Coord.Count >= 1)
            {
                OnLeftButtonDown(view, point);
            }
        }

        public override void OnRightButtonDown(GraphView view, Point point)
        {
            // Removal only happens when the held line has two or more coordinates and no new line
            // has been started, and the last undo state is deleted along with it.
            if (Line.Coord.Count >= 2 && aktClickcount == 0)
            {
                if (m_gLine != null && m_gLine.Parent != null)
                {
                    m_gLine.Parent.RemoveObject(m_gLine);
                }
                view.Repaint();
                //Delete the last undosave
                AppData.UndoManagerAct.DeleteLastUndoState();
            }
            // In every case the click count is reset and, unless the tool is permanent, the select
            // tool is restored.
            ResetInternalStatus(); 
            if (!DrawToolManager.Permanent)
            {
                DrawToolManager.SetSelectTool();
            }
        }

        public override void OnLeftButtonDblClk(GraphView view, Point point)
        {
            if (Line.Coord.Count >= 2)
            {
                ResetInternalStatus();
            }
            if (!DrawToolManager.Permanent)
            {
                DrawToolManager.SetSelectTool();
            }
        }

        public override void ResetInternalStatus()
        {
            base.ResetInternalStatus();
            // Clears the click count as well as the base state, so the next left click starts a
            // new line.
            aktClickcount = 0;
        }

        #endregion Methods 
    }
}
