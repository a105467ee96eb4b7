/*
 * Holds one editable drawing line: either a simple line with its own points, type, style and two
 * end decorations, or a compound line whose geometry lives entirely in an ordered list of child
 * lines. Nearly every public member first checks for children and then either walks them or works
 * on its own fields. Child handles are numbered by running totals of the earlier children's point
 * counts. Drawing, hit-testing and bounds all build a GraphicsPath and Pen through the same
 * SetDrawProps steps, so they agree on geometry. Dragging an end handle uses a snapshot taken by
 * PrepareMoveHandle, and the constructor and GetXMLNode read and write the same XML shape.
 */
#region

using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using ObdaRa.Coach.Drawing;
using ObdaRa.Coach.Options;
using ObdaRa.Coach.Utils;

#endregion

namespace ObdaRa.Coach.Line
{
    #region Line

    /// <summary>
    /// A line with no children draws from its own coord, type, style and decos. Once AddChildLine
    /// has been called, the line is compound: Coord, Type, Style, Color, Width and the decos are
    /// derived from or forwarded to the children.
    /// </summary>
    public class Line : LineObject
    {
        #region private Fields

        /// <summary>
        /// Passed to every child before it draws, and handed to the deco, style and pixel-width
        /// calls as their ignore-view flag.
        /// </summary>
        public bool ignoreViewContext;

        private bool _active;
        /// <summary>
        /// Horizontal and vertical extent between the first and last points of the drag snapshot;
        /// PrepareMoveHandle overwrites these defaults before MoveHandleTo uses them as the
        /// reference length.
        /// </summary>
        private float ausmasseX = 100;
        private float ausmasseY = 30;
        private LineCoord coord = new LineCoord();
        private LineDeco decoEnd = new LineDeco(LnDecoPos.End);
        private LineDeco decoStart = new LineDeco(LnDecoPos.Start);
        /// <summary>
        /// Position of the dragged end point after the previous MoveHandleTo call; Point.Empty
        /// means no end-handle drag is prepared yet.
        /// </summary>
        private Point oldEndPoint = Point.Empty;
        private float oldWinkel;
        /// <summary>
        /// Handle index of the end-handle drag in progress, or -1 after PrepareMoveHandle(); a
        /// different handle index forces a new snapshot.
        /// </summary>
        private int lastMoveHandle = -1;
        /// <summary>
        /// Non-empty means the line is compound; the order of this list is the order used for
        /// drawing, hit-testing, point numbering and saving.
        /// </summary>
        private ArrayList listChildLines = new ArrayList();
        private bool m_movingHandle;
        private string m_name = "Line";
        private bool m_posChanging;
        /// <summary>
        /// Clone of the line taken when an end-handle drag starts, rotated so its ends are level;
        /// every MoveHandleTo step restarts from these points, so rounding errors do not pile up.
        /// </summary>
        private Line oldLine;
        private LineLib m_lineLib;

        private LineStyle style = new LineStyle();
        private LineType type = new LineType();

        #endregion

        #region Constructors

        public Line()
        {
            // Parts created by the field initializers are bound to this line's properties, so they
            // read its color and width.
            decoEnd.InheritPropsFrom(this);
            decoStart.InheritPropsFrom(this);
            style.InheritPropsFrom(this);
            type.InheritPropsFrom(this);
        }

        #region XML

        /// <summary>
        /// Rebuilds a line from a "line" element as written by GetXMLNode. Nested "line" elements
        /// become children through AddChildLine, which also makes this line compound.
        /// </summary>
        public Line(XmlNode xNode)
        {
            // attributes
            foreach (XmlAttribute xAttribute in xNode.Attributes)
            {
                switch (xAttribute.Name)
                {
                    case "type":
                        // Enum names are parsed case-insensitively; an unknown name makes
                        // Enum.Parse throw, and the whole load fails.
                        Type = new LineType((LnType) Enum.Parse(typeof (LnType), xAttribute.Value, true));
                        break;
                    case "style":
                        Style = new LineStyle((LnStyle) Enum.Parse(typeof (LnStyle), xAttribute.Value, true));
                        break;
                    case "active":
                        // Lower-cased first because XmlConvert.ToBoolean accepts only lower-case
                        // "true" and "false" (or 1/0).
                        IsActive = XmlConvert.ToBoolean(xAttribute.Value.ToLower());
                        break;
                    case "name":
                        Name = xAttribute.Value;
                        break;
                }
            }
            foreach (XmlNode xN in xNode.ChildNodes)
            {
                switch (xN.Name)
                {
                    case "properties":
                        foreach (XmlAttribute xA in xN.Attributes)
                        {
                            switch (xA.Name)
                            {
                                case "Color":
                                    // Color is stored as signed ARGB in hexadecimal; base-16
                                    // parsing takes the text as two's complement, so a value such
                                    // as "ff000000" comes back as the same negative ARGB integer.
                                    Color = Color.FromArgb(Convert.ToInt32(xA.Value, 16));
                                    break;
                                case "Width":
                                    Width = Convert.ToInt32(xA.Value, 10);
                                    break;
                            }
                        }
                        break;
                    case "deco":
                        // A deco element without a "Start" position falls to the else branch below
                        // and becomes the end deco.
                        LineDeco deco = new LineDeco();
                        foreach (XmlAttribute xA in xN.Attributes)
                        {
                            switch (xA.Name)
                            {
                                case "position":
                                    switch (xA.Value)
                                    {
                                        case "Start":
                                            deco.DecoPos = LnDecoPos.Start;
                                            break;
                                        case "End":
                                            deco.DecoPos = LnDecoPos.End;
                                            break;
                                    }
                                    break;
                                case "style":
                                    deco.Deco = (LnDeco) Enum.Parse(typeof (LnDeco), xA.Value, true);
                                    break;
                            }
                        }
                        // The StartDeco and EndDeco setters bind the deco to this line and force
                        // its position, so a mismatched position attribute cannot survive.
                        if (deco.DecoPos == LnDecoPos.Start)
                            StartDeco = deco;
                        else
                            EndDeco = deco;
                        break;
                    case "coords":
                        // -1 means no count attribute was present.
                        int count = -1;
                        foreach (XmlAttribute xA in xN.Attributes)
                        {
                            if (xA.Name == "count")
                                count = Convert.ToInt32(xA.Value, 10);
                        }
                        // A count without point children is how GetXMLNode saves a line whose
                        // points are all at the origin, so that many (0,0) points are recreated.
                        if (count > -1 && !xN.HasChildNodes)
                        {
                            for (int i = 0; i < count; i++)
                            {
                                Coord.AddPoint(new Point(0, 0));
                            }
                        }
                        else
                        {
                            // Each point element gives one point, and a missing x or y stays 0;
                            // the count attribute is ignored in this branch.
                            foreach (XmlNode xC in xN.ChildNodes)
                            {
                                Point p = new Point(0, 0);
                                foreach (XmlAttribute xA in xC.Attributes)
                                {
                                    switch (xA.Name)
                                    {
                                        case "x":
                                            p.X = Int32.Parse(xA.Value);
                                            break;
                                        case "y":
                                            p.Y = Int32.Parse(xA.Value);
                                            break;
                                    }
                                }
                                Coord.AddPoint(p);
                            }
                        }
                        break;
                    case "line":
                        // Recursive load; a child may itself contain children.
                        Line line = new Line(xN);
                        AddChildLine(line);
                        break;
                }
            }
        }

        #endregion

        #endregion

        #region Methods

        #region public

        /// <summary>
        /// Shifts the line down by half of the spare height, so its bounds sit centered in a band
        /// of the given height, assuming the bounds start at the top. Example: height 100 with
        /// bounds height 40 moves every point down by 30. When the bounds are as tall as the band
        /// or taller, nothing moves.
        /// </summary>
        public void CenterVertical(int height)
        {
            using (Matrix mtx = new Matrix())
            {
                Rectangle bounds = GetBoundingRect();
                int boundsHeight = bounds.Height;
                if (height - boundsHeight > 0)
                {
                    // Integer division: a spare height of 25 gives a shift of 12.
                    int trans = (height - boundsHeight)/2;
                    mtx.Translate(0, trans);
                    TransformPoints(mtx);
                }
            }
        }

        /// <summary>
        /// Exchanges only the decoration kinds; each LineDeco object keeps its position. On a
        /// compound line StartDeco and EndDeco reach the first and last child.
        /// </summary>
        public void SwapDeco()
        {
            Line line = this;
            if (line == null)
                return;
            LnDeco tempDeco = line.StartDeco.Deco;
            LnDeco newDeco = line.EndDeco.Deco;
            line.StartDeco.Deco = newDeco;
            line.EndDeco.Deco = tempDeco;
        }

        /// <summary>
        /// For a compound line the visible end decoration belongs to the last child, so that
        /// child's EndDeco is returned.
        /// </summary>
        public LineDeco GetLastLineDeco()
        {
            if (HasChildLines)
            {
                Line l = GetLastChildLine();
                return l.EndDeco;
            }
            return EndDeco;
        }

        public LineDeco GetFirstLineDeco()
        {
            if (HasChildLines)
            {
                Line l = GetFirstChildLine();
                return l.StartDeco;
            }
            return StartDeco;
        }

        /// <summary>
        /// Spreads the points at equal horizontal steps from bounds.Left across bounds.Width and
        /// keeps each point's Y. Example: 5 points with width 100 and left 10 land at x = 10, 35,
        /// 60, 85, 110. It needs at least two points, because the step divides by the count minus
        /// one.
        /// </summary>
        public void ArrangePointsRegular(Rectangle bounds)
        {
            int points = Coord.Count;
            // Integer division can leave the last point short of the right edge: width 10 with 4
            // points gives steps of 3, ending at left + 9.
            int steplength = bounds.Width/(points - 1);
            int steppos = bounds.Left;

            for (int i = 0; i < points; i++)
            {
                SetHandle(i, new Point(steplength*i + steppos, GetHandle(i).Y));
            }
        }

        /// <summary>
        /// Toggles between Straight and Curve; any other type is written back unchanged. When
        /// turning straight into curve, lines with fewer than three points are padded up to three.
        /// </summary>
        public void SwapType()
        {
            Line line = this;
            if (line == null)
                return;
            LnType type = line.Type.Type;
            LnType newType = type;
            switch (type)
            {
                case LnType.Curve:
                    newType = LnType.Straight;
                    break;
                case LnType.Straight:
                    newType = LnType.Curve;
                    // addPoints is how many points are missing to reach the three points a curve
                    // needs.
                    int oldPoints = line.Coord.Count;
                    int addPoints = 3 - oldPoints;
                    if (addPoints > 0)
                    {
                        Rectangle boundsorg = line.GetBoundingRect();
                        int steplength = boundsorg.Width/3;
                        int bordToAdd = steplength*oldPoints;
                        Point y = line.Coord.LastPoint;
                        // The existing points are first spaced over the first part of the width
                        // (for 2 points over a width of 90, across 60 pixels), and the original
                        // last point is appended again afterwards as the new end.
                        if (oldPoints > 1)
                            line.ArrangePointsRegular(new Rectangle(boundsorg.Left, 0, steplength*oldPoints, 10));
                        for (int i = 0; i < addPoints - 1; i++)
                        {
                            line.Coord.AddPoint(new Point(i*steplength + bordToAdd, y.Y));
                        }
                        line.Coord.AddPoint(y);
                    }
                    break;
            }
            if (line.HasChildLines)
            {
                if (newType != type)
                    line.Type = new LineType(newType);
            }
            else
            {
                line.Type.Type = newType;
            }
        }

        /// <summary>
        /// Deep copy: type, style, coords and decos are cloned and every child is cloned
        /// recursively. LineLib is shared by reference with the copy.
        /// </summary>
        public override object Clone()
        {
            Line l = new Line();
            l.type = (LineType) type.Clone();
            l.style = (LineStyle) style.Clone();
            l.coord = (LineCoord) coord.Clone();
            l.decoStart = (LineDeco) decoStart.Clone();
            l.decoEnd = (LineDeco) decoEnd.Clone();
            l.m_lineLib = m_lineLib;
            l.Color = Color;
            l.Width = Width;
            l.Name = Name;
            l.IsActive = IsActive;
            l.LineLib = LineLib;
            // AddChildLine also sets the copy's type to compound, so a cloned compound line stays
            // compound.
            foreach (Line childLine in Children)
            {
                l.AddChildLine((Line) childLine.Clone());
            }
            return l;
        }

        #region Child-Lines

        /// <summary>
        /// Appends a child line and switches this line to compound.
        /// </summary>
        public void AddChildLine(Line childLine)
        {
            // Own points are dropped, because once children exist the geometry comes only from
            // them.
            coord.RemovePoints();
            // When earlier children exist, Coord is their joined points, so the new child's first
            // point is moved onto the current last point and the chain stays connected.
            if (Coord.Count > 0 && childLine.Coord.Count > 0)
            {
                Point endPointToAdd = Coord[Coord.Count - 1];
                childLine.Coord[0] = endPointToAdd;
            }
            listChildLines.Add(childLine);
            Type.Type = LnType.Compound;
        }

        /// <summary>
        /// Returns null for an index past the end or when there are no children.
        /// </summary>
        public Line GetChildLine(int iIndex)
        {
            int childLinesCount = listChildLines.Count;
            if (listChildLines != null && childLinesCount > 0 && iIndex < childLinesCount)
            {
                return listChildLines[iIndex] as Line;
            }
            return null;
        }

        public Line GetFirstChildLine()
        {
            return GetChildLine(0);
        }

        /// <summary>
        /// With no children this asks for index -1, which GetChildLine turns into null because the
        /// count check fails first.
        /// </summary>
        public Line GetLastChildLine()
        {
            return GetChildLine(Children.Count - 1);
        }

        /// <summary>
        /// Returns -1 when the entry is not a Line; an out-of-range index throws from the
        /// ArrayList.
        /// </summary>
        public int GetPointCountOfChildLine(int iIndex)
        {
            int iCount = -1;
            Line line = listChildLines[iIndex] as Line;
            if (line != null)
            {
                iCount = line.Coord.Count;
            }
            return iCount;
        }

        public int CountChildLines()
        {
            return listChildLines.Count;
        }

        #endregion

        #region Drawing

        public void OnDraw(Graphics graphics)
        {
            OnDraw(graphics, false);
        }

        /// <summary>
        /// selectedAnimationLine draws the stroke in the animation timeline selection color. A
        /// simple line needs at least two points to draw anything; compound lines draw each child
        /// in list order.
        /// </summary>
        public void OnDraw(Graphics graphics, bool selectedAnimationLine)
        {
            if (HasChildLines)
            {
                foreach (Line l in listChildLines)
                {
                    // Children take the parent's view-context flag before drawing, so the whole
                    // compound line scales the same way.
                    l.ignoreViewContext = ignoreViewContext;
                    l.OnDraw(graphics, selectedAnimationLine);
                }
            }
            else if (coord.Count > 1)
            {
                using (GraphicsPath path = new GraphicsPath())
                using (Pen pen = new Pen(Color.Black))
                {
                    // Builds the path and sets the pen, then lets the decos adjust the pen (for
                    // example caps) before the stroke is drawn.
                    SetDrawProps(graphics, path, pen, selectedAnimationLine, ignoreViewContext);
                    SetDrawPropsDeco(graphics, pen);
                    graphics.DrawPath(pen, path);


                    // Decorations drawn after the path appear on top of the stroke.
                    decoStart.DrawAfter(graphics, pen, coord, ignoreViewContext);
                    decoEnd.DrawAfter(graphics, pen, coord, ignoreViewContext);
                }
            }
        }

        /// <summary>
        /// Draws the point handles of a simple line, or of every child of a compound line.
        /// </summary>
        public void DrawHandles(Graphics graphics, bool selectedAnimationLine)
        {
            if (HasChildLines)
            {
                foreach (Line l in Children)
                {
                    l.ignoreViewContext = ignoreViewContext;
                    l.DrawHandles(graphics, selectedAnimationLine);
                }
                return;
            }
            int handleWidth;
            int w;
            using (Pen p = new Pen(Color.Black))
            {
                // Both sizes are converted to pixels by the same pen so they can be compared
                // below.
                handleWidth = Props.GetPixelValue(p, LnProps.HandleWidth);
                w = Props.GetPixelValue(p, LnProps.Width);
            }
            Color handleColor = (Color) Props[LnProps.HandleColor];
            Color fillColor = handleColor;
            if (selectedAnimationLine)
            {
                handleColor = Color.FromArgb(CoachOpt.Animation.TimelineItemSelectColor);
            }
            if (w > handleWidth/3)
            {
                handleWidth += 2;
                // A dark handle color (brightness under 0.25) gets a white fill; otherwise, and
                // always for a selected animation line, the fill is black.
                if (handleColor.GetBrightness() < 0.25 && !selectedAnimationLine)
                    fillColor = Color.White;
                else
                    fillColor = Color.Black;
            }
            coord.DrawPoints(graphics, handleWidth, handleColor, fillColor, ignoreViewContext);
        }

        #endregion

        #region Hit-test

        /// <summary>
        /// Returns -1 for a miss, 0 for a hit on the stroke or a decoration, and n + 1 for a hit on
        /// handle n, so handle 0 is reported as 1. Handles are tested before the stroke and take
        /// priority.
        /// </summary>
        public int HitTest(Point point)
        {
            // Compound Lines have their own HitTest-routine,
            // so that exactly the line must be hit.
            int parItem = 0;
            // All other return values must be increased with the start point of the coord of the child.
            foreach (Line line in Children)
            {
                // A child's handle result is local to that child and is shifted by the point
                // counts of the children before it. Example: children with 3 and 4 points, the
                // second child reports 2, so the result is 5, which is handle 4 of the whole line.
                int pointNo = line.HitTest(point);
                if (pointNo == 0)
                {
                    return 0;
                }
                if (pointNo > 0)
                {
                    return pointNo + parItem;
                }
                // Running offset of handle numbers for the next child.
                parItem += line.Coord.Count;
            }
            // hit-test simple, unselected lines
            if (coord.Count < 1)
            {
                return -1;
            }

            // Handle width in logical units is used both as the handle hit radius and as extra
            // stroke width for the line test.
            int lw = Props.GetLogValue(null, LnProps.HandleWidth);
            int w = coord.HitTestPoint(point, lw);
            if (w >= 0)
            {
                // Shifts to the 1-based handle result so that 0 stays free to mean a hit on the
                // stroke.
                return w + 1;
            }
            using (Pen hitPen = new Pen(Color.Empty))
            using (GraphicsPath path = new GraphicsPath())
            {
                SetDrawProps(null, path, hitPen);
                float penWidth = hitPen.Width;
                // Widening the pen by the handle width gives clicks near a thin line some room.
                hitPen.Width += lw;
                if (style.IsDoubleStyle())
                {
                    // Two bands covering the full width make the gap between the strokes of a
                    // double line count as a hit.
                    float[] compound2 = {0f, 0.5f, 0.5f, 1f};
                    hitPen.CompoundArray = compound2;
                }
                if (path.IsOutlineVisible(point, hitPen))
                {
                    return 0;
                }
                // Decorations are tested with the real pen width, without the extra tolerance.
                hitPen.Width = penWidth;

                // check lines hot points
                if (decoStart.HitTest(point, coord, hitPen) || decoEnd.HitTest(point, coord, hitPen))
                {
                    return 0;
                }
            }
            return -1;
        }

        /// <summary>
        /// True when any child or this line's drawn polyline touches the rectangle; a simple line
        /// with fewer than two points never matches.
        /// </summary>
        public bool HitTest(Rectangle rect)
        {
            foreach (Line line in Children)
            {
                if (line.HitTest(rect))
                {
                    return true;
                }
            }
            if (coord.Count < 2)
            {
                return false;
            }
            // Tested against the computed polyline, so curves are checked along their drawn shape
            // and not only at their control points.
            LineCoord poly = type.CalcPolyPoints(coord);
            return poly.HitTestClip(rect);
        }

        #endregion

        #region Roundtrip

        public Rectangle GetBoundingRect()
        {
            return CalcBoundingRect(false);
        }

        /// <summary>
        /// Approximate bounds include everything the drawing code adds to the pen, which makes them
        /// suitable for invalidating a screen area.
        /// </summary>
        public Rectangle GetUpdateRect()
        {
            return CalcBoundingRect(true);
        }

        /// <summary>
        /// approx true measures the fully set-up draw path and pen; false measures the styled path
        /// and then adds half the line width and the decoration rectangles. Children always add
        /// their exact bounds, whatever approx is.
        /// </summary>
        private Rectangle CalcBoundingRect(bool approx)
        {
            Rectangle rect = Rectangle.Empty;
            if (HasChildLines)
            {
                // The first non-empty child rectangle starts the union, so an empty child does not
                // pull the box toward the origin.
                foreach (Line childLine in listChildLines)
                {
                    Rectangle childRect = childLine.GetBoundingRect();
                    if (rect.IsEmpty)
                    {
                        rect = childRect;
                    }
                    else
                    {
                        rect = Rectangle.Union(rect, childRect);
                    }
                }
            }
            else
            {
                if (coord.Count < 2)
                {
                    return rect;
                }
                // Logical width without the view context, so the bounds do not depend on the
                // current zoom.
                int w = Props.GetLogValue(null, LnProps.Width, false);
                using (Pen pen = new Pen(Color.Empty, w))
                using (GraphicsPath path = new GraphicsPath())
                {
                    RectangleF rectf;
                    // GetBounds with a pen covers joins and caps too.
                    if (approx)
                    {
                        // return approx bounds
                        SetDrawProps(null, path, pen);
                        SetDrawPropsDeco(null, pen);
                        rectf = path.GetBounds(null, pen);
                    }
                    else
                    {
                        // The path holds only the center line, so the stroke half-width is added
                        // below by hand.
                        type.Draw(path, coord);
                        style.AdjustStyleForDraw(path, coord, pen, decoStart, decoEnd, false);
                        rectf = path.GetBounds();
                        // Example: width 4 inflates by 2 on each side, so path bounds 10 to 50
                        // become 8 to 52.
                        float d = (float) w/2;
                        rectf.Inflate(d, d);
                        if (decoStart.HasDeco() || decoEnd.HasDeco())
                        {
                            LineCoord poly = type.CalcPolyPoints(coord);
                            RectangleF decoStartBoundingRect = decoStart.GetBoundingRect(poly, pen);
                            if (!decoStartBoundingRect.IsEmpty)
                            {
                                rectf = RectangleF.Union(rectf, decoStartBoundingRect);
                            }
                            decoStartBoundingRect = decoEnd.GetBoundingRect(poly, pen);
                            if (!decoStartBoundingRect.IsEmpty)
                            {
                                rectf = RectangleF.Union(rectf, decoStartBoundingRect);
                            }
                        }
                    }
                    // Rectangle.Ceiling rounds every coordinate up, to whole pixels.
                    rect = Rectangle.Ceiling(rectf);
                }
            }
            return rect;
        }

        /// <summary>
        /// A compound line takes the start decoration from its first child and the end decoration
        /// from its last child; an empty rectangle means there is no decoration.
        /// </summary>
        public Rectangle GetDecoBoundingRect(LnDecoPos decoPos)
        {
            if (HasChildLines)
            {
                if (decoPos == LnDecoPos.End)
                {
                    return ((Line) listChildLines[listChildLines.Count - 1]).GetDecoBoundingRect(decoPos);
                }
                return ((Line) listChildLines[0]).GetDecoBoundingRect(decoPos);
            }
            LineDeco deco = (decoPos == LnDecoPos.End) ? decoEnd : decoStart;
            if (!deco.HasDeco())
            {
                return Rectangle.Empty;
            }
            // The pen carries the width and the style and deco changes that set the decoration's
            // size; it is disposed when done.
            using (Pen pen = CreateLinePen())
            {
                LineCoord poly = type.CalcPolyPoints(coord);
                return deco.GetBoundingRect(poly, pen);
            }
        }

        /// <summary>
        /// The caller owns the returned pen and must dispose it.
        /// </summary>
        private Pen CreateLinePen()
        {
            Pen pen = new Pen(Color, Props.GetLogValue(null, LnProps.Width));
            pen.LineJoin = LineJoin.Round;
            style.AdjustStyleForDraw(null, coord, pen, decoStart, decoEnd, false);
            decoStart.AdjustPenForDeco(pen);
            decoEnd.AdjustPenForDeco(pen);
            return pen;
        }

        /// <summary>
        /// Box around the control points alone, not the drawn curve or stroke, padded by 1 on each
        /// side. Example: points (10,20) and (30,5) give x 9, y 4, width 22, height 17. It reads
        /// point 0, so at least one point is needed.
        /// </summary>
        public Rectangle GetBoundingRectFromHandles()
        {
            LineCoord tCoord = Coord;
            int pointC = tCoord.Count;

            Point loc = tCoord.GetPoint(0);
            int minX = loc.X;
            int minY = loc.Y;
            int maxX = loc.X;
            int maxY = loc.Y;
            for (int i = 1; i < pointC; i++)
            {
                Point pt = tCoord.GetPoint(i);
                minX = Math.Min(minX, pt.X);
                minY = Math.Min(minY, pt.Y);
                maxX = Math.Max(maxX, pt.X);
                maxY = Math.Max(maxY, pt.Y);
            }
            // The padding is symmetric, so Left + Right still equals minX + maxX; Flip relies on
            // this for its mirror axis.
            return new Rectangle(minX - 1, minY - 1, maxX - minX + 2, maxY - minY + 2);
        }

        /// <summary>
        /// Integer center of the handle box; odd sizes round toward the top-left.
        /// </summary>
        public Point GetCenterPoint()
        {
            Rectangle handlesRect = GetBoundingRectFromHandles();
            return new Point(handlesRect.X + handlesRect.Width/2, handlesRect.Y + handlesRect.Height/2);
        }

        #endregion

        #region Handles

        /// <summary>
        /// Insert new point in coord points
        /// </summary>
        /// <param name="point">new point</param>
        /// <returns>coord-index (0-based)</returns>
        public int InsertHandle(Point point)
        {
            int iPoint = -1;
            int ptCount = Coord.Count;

            // With fewer than two points there is no segment to hit, so the point is appended and
            // its index returned.
            if (ptCount < 2)
            {
                Coord.AddPoint(point);
                return ptCount;
            }

            // hit test and insert lines point
            if (HasChildLines)
            {
                // Each child tries its own insert in turn; the first that accepts returns a local
                // index, shifted by the point counts of the children before it.
                int parItem = 0;
                for (int i = 0; i < listChildLines.Count; i++)
                {
                    Line l = (Line) listChildLines[i];
                    int n = l.InsertHandle(point);
                    if (n >= 0)
                    {
                        return n + parItem;
                    }
                    parItem += l.Coord.Count;
                }
            }
            else
            {
                // Tolerance is the handle width plus half the line width, rounded: a width of 5
                // adds 3.
                int size = Props.GetLogValue(null, LnProps.HandleWidth);
                size += (int) ((Props.GetLogValue(null, LnProps.Width)/2f) + 0.5);

                LineCoord poly = type.CalcPolyPoints(coord);
                // HitTestLine returns the polyline segment near the point, or a negative value for
                // a miss, in which case nothing is inserted.
                int i = poly.HitTestLine(point, size);
                if (i < 0)
                {
                    return -1;
                }

                // Walks the polyline up to the hit segment and counts the control points it
                // passes; the count is the insert position. Example: a straight 3-point line hit
                // on segment 1 passes points 0 and 1, so the new point goes in at index 2.
                iPoint = 0;
                Point pt = coord[0];
                for (int j = 0; j <= i; j++)
                {
                    Point it = poly[j];
                    // A polyline vertex counts as a control point when it is equal to it or at
                    // most 1 away in Manhattan distance, which covers rounding in CalcPolyPoints.
                    if (pt == it || Math.Abs(pt.X - it.X) + Math.Abs(pt.Y - it.Y) <= 1)
                    {
                        iPoint++;
                        pt = coord[iPoint];
                    }
                }
                // Stops the new point from going after the last point, so the original end point
                // stays the end.
                if (iPoint >= ptCount)
                {
                    iPoint = ptCount - 1;
                }
                coord.InsertPoint(iPoint, point);
            }
            return iPoint;
        }

        public void SetPoint(int iPoint, Point point)
        {
            SetPoint(iPoint, point, true);
        }

        /// <summary>
        /// With checkMerge, moving a point that starts or ends a sub-line also moves its neighbor
        /// across the join: a start point drags the point before it, and an end point drags the
        /// point after it, so the sub-lines stay joined.
        /// </summary>
        public void SetPoint(int iPoint, Point point, bool checkMerge)
        {
            if (checkMerge)
            {
                bool bStart = true;
                // bStart comes back true for a sub-line start and false for a sub-line end.
                if (IsSubLineStartStop(iPoint, ref bStart))
                {
                    // also set alignent point to current position
                    if (bStart && iPoint > 0)
                    {
                        // set previous point
                        Coord[iPoint - 1] = point;
                    }
                    else if (!bStart && (iPoint + 1) < Coord.Count)
                    {
                        // set next point
                        Coord[iPoint + 1] = point;
                    }
                }
                Coord[iPoint] = point;
            }
            else
            {
                Coord[iPoint] = point;
            }
        }

        #endregion

        #region Transform

        public void TransformPoints(Matrix transformMatrix)
        {
            TransformPoints(transformMatrix, 0, Coord.Count);
        }

        /// <summary>
        /// Applies the matrix to the points from startIndex up to, not including, endIndex. Invalid
        /// or reversed ranges return without changing anything.
        /// </summary>
        public void TransformPoints(Matrix transformMatrix, int startIndex, int endIndex)
        {
            if (startIndex > endIndex)
                return;
            if (startIndex <= -1)
                return;
            if (endIndex <= -1)
                return;
            // Every point is transformed into this array, but only those in the range are written
            // back.
            Point[] coordPoints = Coord.PointArray;
            if (endIndex > coordPoints.Length)
                return;
            if (startIndex > coordPoints.Length)
                return;

            // An end index equal to the point count is allowed and means up to the last point.
            transformMatrix.TransformPoints(coordPoints);
            for (int i = startIndex; i < endIndex; i++)
            {
                Coord.SetPoint(i, coordPoints[i]);
            }
        }

        /// <summary>
        /// winkel uses GetWinkel's convention, counterclockwise on screen. Matrix rotation turns
        /// clockwise with the y axis pointing down, so the angle is negated.
        /// </summary>
        public void RotateLineAround(float winkel, PointF drehPunkt)
        {
            using (Matrix matrix = new Matrix())
            {
                matrix.RotateAt(-winkel, new PointF(drehPunkt.X, drehPunkt.Y));
                TransformPoints(matrix);
            }
        }

        /// <summary>
        /// Mirrors the points about the center of the handle box. With flipAngle the mirror axis is
        /// tilted by that angle: the line is rotated, mirrored, and rotated back about the same
        /// center.
        /// </summary>
        public void Flip(bool flipHorz, bool flipVert, float flipAngle)
        {
            if (!flipHorz && !flipVert)
                return;
            Rectangle br = GetBoundingRectFromHandles();
            Point brcenter = new Point(br.X + br.Width/2, br.Y + br.Height/2);

            float m11 = 1; // reflex in x
            float m22 = 1; // reflex in y
            float dx = 0; // offset x
            float dy = 0; // offset y

            if (flipHorz)
            {
                m11 = -1;
                // x becomes -x + Left + Right, a reflection about the vertical center line.
                // Example: Left 10, Right 30 sends x 12 to 28.
                dx = br.Left + br.Right;
            }
            if (flipVert)
            {
                m22 = -1;
                dy = br.Top + br.Bottom;
            }

            using (Matrix matrix = new Matrix(m11, 0, 0, m22, dx, dy))
            {
                // Prepend rotates the points before the reflection and Append rotates them back
                // after it.
                if (flipAngle != 0)
                {
                    matrix.RotateAt(flipAngle, brcenter, MatrixOrder.Prepend);
                    matrix.RotateAt(-flipAngle, brcenter, MatrixOrder.Append);
                }
                TransformPoints(matrix);
            }
        }

        /// <summary>
        /// Rotates the line about its first point until the first-to-last direction has angle 0,
        /// pointing right.
        /// </summary>
        public void NormalizeAngle()
        {
            float newAngle = GetWinkel();
            RotateLineAround(-newAngle, Coord.FirstPoint);
        }

        /// <summary>
        /// Moves the line so the top-left of its exact bounds, including stroke and decorations,
        /// sits at (0,0).
        /// </summary>
        public void NormalizeBounds()
        {
            using (Matrix matrix = new Matrix())
            {
                Rectangle handlesRect = GetBoundingRect();
                matrix.Translate(-handlesRect.X, -handlesRect.Y);
                TransformPoints(matrix);
            }
        }

        /// <summary>
        /// Clears the drag state, so the next end-handle drag takes a fresh snapshot.
        /// </summary>
        public void PrepareMoveHandle()
        {
            oldEndPoint = Point.Empty;
            lastMoveHandle = -1;
        }

        /// <summary>
        /// starthandle true means the first point is being dragged and the last point stays fixed;
        /// false is the reverse. It stores the dragged end, the angle from fixed end to dragged
        /// end, and a snapshot rotated so the two ends are level.
        /// </summary>
        public void PrepareMoveHandle(bool starthandle)
        {
            // The snapshot is a full clone; later drag steps copy its points back instead of
            // building on points already changed.
            oldLine = (Line) Clone();
            oldEndPoint = Point.Empty;
            Point linestart = Point.Empty;
            Point lineend = Point.Empty;

            if (starthandle)
            {
                linestart = oldLine.Coord.LastPoint;
                lineend = oldLine.Coord.FirstPoint;
            }
            else
            {
                linestart = oldLine.Coord.FirstPoint;
                lineend = oldLine.Coord.LastPoint;
            }
            oldEndPoint = new Point(lineend.X, lineend.Y);
            // Angle measured from the fixed end toward the dragged end.
            oldWinkel = GetWinkel(linestart, lineend);

            using (Matrix mtx = new Matrix())
            {
                // Rotating by the counterclockwise angle in the matrix's clockwise sense levels
                // the snapshot about the fixed end.
                mtx.RotateAt(oldWinkel, linestart);
                oldLine.TransformPoints(mtx);
                linestart = oldLine.Coord.FirstPoint;
                lineend = oldLine.Coord.LastPoint;
                // Extent of the leveled snapshot between its first and last points; MoveHandleTo
                // combines the two into the reference length.
                ausmasseX = (float) Helpers.DistanceBetweenPoints(new Point(lineend.X, 0), new Point(linestart.X, 0));
                ausmasseY = (float) Helpers.DistanceBetweenPoints(new Point(0, lineend.Y), new Point(0, linestart.Y));
            }
        }

        /// <summary>
        /// Scales the line so its exact bounding width becomes the given width, using the first
        /// point as pivot. Example: bounds width 100 with width 200 gives factor 2; without
        /// distortion the height doubles too, with distortion it stays. A zero bounds width leaves
        /// the factor at 1.
        /// </summary>
        public void ScaleToWidth(int width, bool distortion)
        {
            Point linestart = Coord.FirstPoint;
            Point lineend = Coord.LastPoint;
            Matrix mtx = new Matrix();
            float winkel = GetWinkel(linestart, lineend);

            float m_wide = 1;
            float m_hoch = 1;
            float newFactor = width;

            // Uses the exact bounds, so stroke and decorations count toward the width being
            // matched.
            int bRectWidth = GetBoundingRect().Width;
            if (bRectWidth != 0)
                m_wide = newFactor/bRectWidth;
            if (distortion)
                m_hoch = 1;
            else
                m_hoch = m_wide;

            mtx.Dispose();
            mtx = new Matrix();

            // The scale runs in the frame of the first-to-last direction, shifted so the first
            // point stays fixed.
            mtx.RotateAt(-winkel, linestart);
            mtx.Translate(linestart.X, linestart.Y);
            mtx.Scale(m_wide, m_hoch);
            mtx.Translate(-linestart.X, -linestart.Y);
            mtx.RotateAt(winkel, linestart);
            TransformPoints(mtx, 0, Coord.Count);
            mtx.Dispose();
        }

        /// <summary>
        /// Same as ScaleToWidth but matches the exact bounding height; without distortion the width
        /// scales by the same factor. A zero height leaves the factor at 1.
        /// </summary>
        public void ScaleToHeight(int height, bool distortion)
        {
            Point linestart = Coord.FirstPoint;
            Point lineend = Coord.LastPoint;
            Matrix mtx = new Matrix();
            float winkel = GetWinkel(linestart, lineend);

            float m_wide = 1;
            float m_hoch = 1;
            float newFactor = height;

            int bRectHeight = GetBoundingRect().Height;
            if (bRectHeight != 0)
                m_hoch = newFactor/bRectHeight;
            if (distortion)
                m_wide = 1;
            else
                m_wide = m_hoch;

            mtx.Dispose();
            mtx = new Matrix();

            mtx.RotateAt(-winkel, linestart);
            mtx.Translate(linestart.X, linestart.Y);
            mtx.Scale(m_wide, m_hoch);
            mtx.Translate(-linestart.X, -linestart.Y);
            mtx.RotateAt(winkel, linestart);
            TransformPoints(mtx, 0, Coord.Count);
            mtx.Dispose();
        }

        /// <summary>
        /// point is an offset added to the handle's position, not an absolute position. Dragging
        /// the first or last handle of the whole line, with enableStartEndMove false, rotates and
        /// scales the whole line about the opposite end. Any other handle, including inner joins of
        /// a compound line, just moves.
        /// </summary>
        public void MoveHandleTo(int handle, Point point, bool distortion, bool enableStartEndMove)
        {
            bool bStart = false;
            bool isStartStop = IsSubLineStartStop(handle, ref bStart);
            // A different handle than last time clears the stored end point, which forces
            // PrepareMoveHandle below to take a new snapshot.
            if (handle != lastMoveHandle)
            {
                oldEndPoint = Point.Empty;
            }
            if (isStartStop)
            {
                if (!enableStartEndMove)
                {
                    // Only the ends of the whole line rescale it; inner sub-line joins go to the
                    // plain move at the end.
                    if (handle == 0 || handle == Coord.Count - 1)
                    {
                        // process start/end line
                        Point fp = Point.Empty;
                        lastMoveHandle = handle;
                        if (handle == 0)
                        {
                            if (oldEndPoint.IsEmpty)
                            {
                                PrepareMoveHandle(true);
                            }
                            fp = oldLine.Coord.LastPoint;
                        }
                        else
                        {
                            if (oldEndPoint.IsEmpty)
                            {
                                PrepareMoveHandle(false);
                            }
                            fp = oldLine.Coord.FirstPoint;
                        }
                        Point lineend = Point.Empty;

                        // New position of the dragged end: the previous position plus this call's
                        // offset.
                        lineend = new Point(oldEndPoint.X, oldEndPoint.Y);
                        lineend.Offset(point.X, point.Y);

                        Matrix mtx = new Matrix();
                        float winkel = GetWinkel(fp, lineend);

                        float m_wide = 1;
                        float m_hoch = 1;
                        // Distance from the fixed end to the new dragged end; it is divided by the
                        // snapshot's end-to-end length to give the scale factor.
                        float newFactor = (float) Helpers.DistanceBetweenPoints(fp, lineend);
                        // Reference length from the snapshot; the int cast truncates, so extents
                        // 10 and 10 give 14, not 14.14.
                        int maxLength = (int) Math.Sqrt(ausmasseX*ausmasseX + ausmasseY*ausmasseY);

                        // Example: a reference length of 50 and a new distance of 100 scale by 2;
                        // without distortion the cross direction doubles too.
                        if (maxLength != 0)
                            m_wide = newFactor/maxLength;
                        if (distortion)
                            m_hoch = 1;
                        else
                            m_hoch = m_wide;

                        // Restarts from the leveled snapshot points each time, so repeated drag
                        // steps do not add up rounding errors.
                        for (int s = 0; s < oldLine.Coord.Count; s++)
                        {
                            Point z = oldLine.Coord[s];

                            Coord.SetPoint(s, new Point(z.X, z.Y));
                        }
                        mtx.Dispose();
                        mtx = new Matrix();

                        mtx.RotateAt(-winkel, fp);
                        mtx.Translate(fp.X, fp.Y);
                        mtx.Scale(m_wide, m_hoch);
                        mtx.Translate(-fp.X, -fp.Y);
                        mtx.RotateAt(winkel, fp);
                        mtx.RotateAt(-winkel, fp);
                        TransformPoints(mtx, 0, Coord.Count);
                        // Stored so the next offset is added to this step's end position.
                        oldEndPoint = lineend;

                        mtx.Dispose();


                        return;
                    }
                }
            }

            // moving handle
            PrepareMoveHandle();
            // Plain handle move: after the drag state is cleared, the offset is added to the
            // handle's current position and SetHandle keeps sub-line joins together.
            Point pt = GetPointAtHandle(handle);
            pt.Offset(point.X, point.Y);
            SetHandle(handle, pt);
        }

        /// <summary>
        /// Works like MoveHandleTo with the whole-line rescale always on for the first and last
        /// handles. The two end checks are separate, so on a one-point line both run and the last
        /// one sets the fixed point.
        /// </summary>
        public void BACKUPMoveHandleTo(int handle, Point point, bool distortion)
        {
            bool bStart = false;
            bool isStartStop = IsSubLineStartStop(handle, ref bStart);
            if (handle != lastMoveHandle)
            {
                oldEndPoint = Point.Empty;
            }
            if (isStartStop)
            {
                if (handle == 0 || handle == Coord.Count - 1)
                {
                    // process start/end line
                    Point fp = Point.Empty;
                    lastMoveHandle = handle;
                    if (handle == 0)
                    {
                        if (oldEndPoint.IsEmpty)
                        {
                            PrepareMoveHandle(true);
                        }
                        fp = oldLine.Coord.LastPoint;
                    }
                    // Checked on its own and not as an else, so it is also reached after the
                    // handle 0 case.
                    if (handle == Coord.Count - 1)
                    {
                        if (oldEndPoint.IsEmpty)
                        {
                            PrepareMoveHandle(false);
                        }
                        fp = oldLine.Coord.FirstPoint;
                    }
                    Point lineend = Point.Empty;

                    lineend = new Point(oldEndPoint.X, oldEndPoint.Y);
                    lineend.Offset(point.X, point.Y);

                    Matrix mtx = new Matrix();
                    float winkel = GetWinkel(fp, lineend);

                    float m_wide = 1;
                    float m_hoch = 1;
                    float newFactor = (float) Helpers.DistanceBetweenPoints(fp, lineend);
                    int maxLength = (int) Math.Sqrt(ausmasseX*ausmasseX + ausmasseY*ausmasseY);

                    m_wide = newFactor/maxLength;
                    if (distortion)
                        m_hoch = 1;
                    else
                        m_hoch = m_wide;

                    for (int s = 0; s < oldLine.Coord.Count; s++)
                    {
                        Point z = oldLine.Coord[s];

                        Coord.SetPoint(s, new Point(z.X, z.Y));
                    }
                    mtx.Dispose();
                    mtx = new Matrix();

                    mtx.RotateAt(-winkel, fp);
                    mtx.Translate(fp.X, fp.Y);
                    mtx.Scale(m_wide, m_hoch);
                    mtx.Translate(-fp.X, -fp.Y);
                    mtx.RotateAt(winkel, fp);
                    mtx.RotateAt(-winkel, fp);
                    TransformPoints(mtx, 0, Coord.Count);
                    oldEndPoint = lineend;

                    mtx.Dispose();


                    return;
                }
            }
            Point pt = GetPointAtHandle(handle);
            pt.Offset(point.X, point.Y);
            SetHandle(handle, pt);
        }

        /// <summary>
        /// Returns a new Point with the coordinates; the caller can offset it without changing the
        /// line.
        /// </summary>
        public Point GetPointAtHandle(int handle)
        {
            Point pt = Coord[handle];
            return new Point(pt.X, pt.Y);
        }

        /// <summary>
        /// Finds the child whose point range holds a global index. Example: children with 3 and 4
        /// points cover 0 to 2 and 3 to 6, so index 3 gives the second child. Negative indexes,
        /// indexes past the end and simple lines give null.
        /// </summary>
        public Line GetChildLineOfIndex(int searchIndex)
        {
            int startIndex = 0;
            foreach (Line cLine in listChildLines)
            {
                if (startIndex <= searchIndex && searchIndex < startIndex + cLine.Coord.Count)
                    return cLine;
                startIndex += cLine.Coord.Count;
            }
            return null;
        }

        public Point GetHandle(int handle)
        {
            return Coord[handle];
        }

        /// <summary>
        /// Moves one handle. At a join between two children, the last point of the earlier child
        /// and the first point of the later child both take the new position.
        /// </summary>
        public void SetHandle(int handle, Point newPoint)
        {
            Point piColl = new Point(newPoint.X, newPoint.Y);
            bool found = false;
            // Looking at the children for index - 1 and index + 1 shows whether the handle sits at
            // a child boundary. For handle 0 the previous index is -1, which gives null.
            Line beforeLine = GetChildLineOfIndex(handle - 1);
            Line activeLine = GetChildLineOfIndex(handle);
            Line afterLine = GetChildLineOfIndex(handle + 1);
            // The handle is the last point of its child and the next index belongs to the
            // following child. Example: children with 3 and 4 points and handle 2.
            if (activeLine != null && afterLine != null && !ReferenceEquals(activeLine, afterLine))
            {
                activeLine.Coord.LastPoint = piColl;
                afterLine.Coord.FirstPoint = piColl;
                found = true;
            }
            // The handle is the first point of its child and the previous index belongs to the
            // preceding child. Example: handle 3 with the same children.
            if (activeLine != null && beforeLine != null && !ReferenceEquals(activeLine, beforeLine))
            {
                beforeLine.Coord.LastPoint = piColl;
                activeLine.Coord.FirstPoint = piColl;
                found = true;
            }
            // A simple line, or a handle inside one child, sets just that index.
            if (!found)
            {
                Coord[handle] = newPoint;
            }
        }

        /// <summary>
        /// Before an inner sub-line start is removed, the point before it takes the value of the
        /// point after it; for an inner sub-line end it is the reverse. This keeps the two
        /// sub-lines meeting at one position. The first and last points of the whole line are
        /// removed without this step.
        /// </summary>
        public void RemovePoint(int iPoint)
        {
            bool bStart = true;
            if (IsSubLineStartStop(iPoint, ref bStart))
            {
                if (iPoint > 0 && iPoint < (Coord.Count - 1))
                {
                    if (bStart)
                    {
                        // also set start point
                        Coord[iPoint - 1] = Coord[iPoint + 1];
                    }
                    else
                    {
                        // also set end point
                        Coord[iPoint + 1] = Coord[iPoint - 1];
                    }
                }
            }
            Coord.RemovePoint(iPoint);
        }

        #endregion

        #region XML

        /// <summary>
        /// Writes the element that the XML constructor reads. Simple lines write properties, type,
        /// style, two decos and coords. Compound lines write only their children plus name and
        /// active, so simple lines do not keep those two values.
        /// </summary>
        public XmlNode GetXMLNode(XmlDocument xmlBaseDoc)
        {
            XmlNode xmlLine = xmlBaseDoc.CreateElement("line");
            PropSpec[] propValue = Props.PropValueList;
            // Every entry in the property list becomes an attribute named after its LnProps
            // member; the loader reads only Color and Width back.
            if (!HasChildLines)
            {
                XmlNode xmlProps = xmlBaseDoc.CreateElement("properties");
                for (int i = 0; i < propValue.Length; i++)
                {
                    PropSpec p = propValue[i];
                    Type t = p.lnProps.GetType();
                    XmlAttribute xmlnAtt = xmlBaseDoc.CreateAttribute(Enum.GetName(t, p.lnProps));
                    string value = null;
                    switch (p.lnProps)
                    {
                        case LnProps.Color:
                            // A Color that is not stored as a Color value writes nothing, and the
                            // attribute is skipped.
                            if (p.value is Color)
                            {
                                Color c = (Color) p.value;
                                // Negative ARGB values are written as two's-complement hex, which
                                // the loader parses back with base 16.
                                value = Convert.ToString(c.ToArgb(), 16);
                            }
                            break;
                        default:
                            value = p.value.ToString();
                            break;
                    }
                    if (value != null)
                    {
                        xmlnAtt.Value = value;
                        xmlProps.Attributes.Append(xmlnAtt);
                    }
                }
                // An empty properties element is left out.
                if (xmlProps.Attributes.Count > 0 || xmlProps.ChildNodes.Count > 0)
                {
                    xmlLine.AppendChild(xmlProps);
                }
                xmlProps = null;
            }
            if (!HasChildLines)
            {
                XmlAttribute lineAttr = xmlBaseDoc.CreateAttribute("type");
                lineAttr.Value = Type.Type.ToString();
                xmlLine.Attributes.Append(lineAttr);
                lineAttr = xmlBaseDoc.CreateAttribute("style");
                lineAttr.Value = Style.Style.ToString();
                xmlLine.Attributes.Append(lineAttr);
                XmlNode startDecoNode = xmlBaseDoc.CreateElement("deco");
                XmlAttribute positionAttr = xmlBaseDoc.CreateAttribute("position");
                XmlAttribute styleAttr = xmlBaseDoc.CreateAttribute("style");
                positionAttr.Value = StartDeco.DecoPos.ToString();
                styleAttr.Value = StartDeco.Deco.ToString();
                startDecoNode.Attributes.Append(positionAttr);
                startDecoNode.Attributes.Append(styleAttr);
                xmlLine.AppendChild(startDecoNode);
                XmlNode endDecoNode = xmlBaseDoc.CreateElement("deco");
                positionAttr = xmlBaseDoc.CreateAttribute("position");
                styleAttr = xmlBaseDoc.CreateAttribute("style");
                positionAttr.Value = EndDeco.DecoPos.ToString();
                styleAttr.Value = EndDeco.Deco.ToString();
                endDecoNode.Attributes.Append(positionAttr);
                endDecoNode.Attributes.Append(styleAttr);
                xmlLine.AppendChild(endDecoNode);

                LineCoord poly = Coord;
                XmlNode coords = xmlBaseDoc.CreateElement("coords");
                XmlAttribute count = xmlBaseDoc.CreateAttribute("count");
                count.Value = Coord.Count.ToString();
                coords.Attributes.Append(count);
                // When every point is at the origin only the count is written, and the loader
                // recreates that many (0,0) points.
                if (coord.Count > 0)
                {
                    bool notnull = false;
                    foreach (Point p in poly.PointArray)
                    {
                        if (p.X != 0 || p.Y != 0)
                        {
                            notnull = true;
                            break;
                        }
                    }
                    if (notnull)
                    {
                        foreach (Point xPoint in poly.PointArray)
                        {
                            XmlNode point = xmlBaseDoc.CreateElement("point");
                            XmlAttribute x = xmlBaseDoc.CreateAttribute("x");
                            x.Value = xPoint.X.ToString();
                            XmlAttribute y = xmlBaseDoc.CreateAttribute("y");
                            y.Value = xPoint.Y.ToString();
                            point.Attributes.Append(x);
                            point.Attributes.Append(y);
                            coords.AppendChild(point);
                        }
                    }
                }
                xmlLine.AppendChild(coords);
            }
            else
            {
                // Children are written in list order, which the loader keeps through AddChildLine.
                foreach (Line line in Children)
                {
                    XmlNode xmlNode = line.GetXMLNode(xmlBaseDoc);
                    xmlLine.AppendChild(xmlNode);
                }

                XmlAttribute name = xmlBaseDoc.CreateAttribute("name");
                name.Value = Name;
                xmlLine.Attributes.Append(name);

                XmlAttribute active = xmlBaseDoc.CreateAttribute("active");
                active.Value = XmlConvert.ToString(IsActive);
                xmlLine.Attributes.Append(active);
            }
            return xmlLine;
        }

        #endregion

        /// <summary>
        /// Removes every occurrence, matched by Equals, of lineToDelete at any depth under source.
        /// After each removal the scan starts over from the front, because indexes after the
        /// removed entry have shifted.
        /// </summary>
        public void RemoveChildLine(Line source, Line lineToDelete)
        {
            if (!source.HasChildLines)
            {
                return;
            }
            bool next = true;
            while (next)
            {
                next = false;
                int count = source.Children.Count;
                for (int i = 0; i < count; i++)
                {
                    Line tmpLine = source.Children[i] as Line;
                    if (tmpLine != null)
                    {
                        // An entry that matches is removed without searching below it; entries
                        // that do not match are searched recursively.
                        if (tmpLine.Equals(lineToDelete))
                        {
                            source.Children.RemoveAt(i);
                            next = true;
                            break;
                        }
                        // line not found at this depth'
                        // search children
                        RemoveChildLine(tmpLine, lineToDelete);
                    }
                }
            }
        }

        #endregion

        #region private

        /// <summary>
        /// Tells whether a global point index is the first or last point of a simple line or of a
        /// child, and reports which one through bStart. Example: children with 3 and 4 points:
        /// index 2 is an end (bStart false) and index 3 is a start (bStart true).
        /// </summary>
        private bool IsSubLineStartStop(int iIndex, ref bool bStart)
        {
            if (HasChildLines)
            {
                for (int i = 0; i < listChildLines.Count; i++)
                {
                    Line line = (Line) listChildLines[i];
                    if (line.IsSubLineStartStop(iIndex, ref bStart))
                        return true;
                    // Turns the index into a local index for the next child; once it goes negative
                    // it lay inside a child already checked and was not an end point there.
                    iIndex -= line.Coord.Count;
                    if (iIndex < 0)
                        return false;
                }
            }
            else
            {
                // For a one-point line, index 0 counts as a start.
                if (iIndex == 0)
                {
                    bStart = true;
                    return true;
                }
                if (iIndex == (coord.Count - 1))
                {
                    bStart = false;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Prepares pen and path for drawing, hit-testing and bounds so all three work from the
        /// same geometry. selectedAnimationLine swaps in the timeline selection color, and
        /// ignoreActiveView is passed on to the width and style calls.
        /// </summary>
        private void SetDrawProps(Graphics graphics, GraphicsPath path, Pen pen, bool selectedAnimationLine,
            bool ignoreActiveView)
        {
            // The pen color set here may still be changed by the style adjustment or the drag
            // branch below.
            if (!selectedAnimationLine)
            {
                pen.Color = Color;
            }
            else
            {
                pen.Color = Color.FromArgb(CoachOpt.Animation.TimelineItemSelectColor);
            }
            pen.Width = Props.GetLogValue(pen, LnProps.Width, ignoreActiveView);
            pen.LineJoin = LineJoin.Round;

            type.Draw(path, coord);
            // While a handle is being dragged the line shows as a dashed one-pixel outline in the
            // system text color, and the style is not applied.
            if (PosChanging && MovingHandle)
            {
                pen.DashStyle = DashStyle.Dash;
                pen.Color = SystemColors.ControlText;
                pen.Width = 0;
            }
            else
            {
                style.AdjustStyleForDraw(path, coord, pen, decoStart, decoEnd, ignoreActiveView);
            }
        }

        private void SetDrawProps(Graphics graphics, GraphicsPath path, Pen pen)
        {
            SetDrawProps(graphics, path, pen, false, false);
        }

        /// <summary>
        /// A null graphics (hit-testing and bounds) always applies the deco pen changes; when
        /// drawing, they are skipped if the draw metrics hide decorations.
        /// </summary>
        private void SetDrawPropsDeco(Graphics graphics, Pen pen)
        {
            if (graphics == null || !DrawMetrics.FromGraphics(graphics).IsHideDeco(graphics))
            {
                decoStart.AdjustPenForDeco(pen);
                decoEnd.AdjustPenForDeco(pen);
            }
        }


        #endregion

        #endregion

        #region Properties

        public bool IsActive
        {
            get { return _active; }
            set { _active = value; }
        }

        public LineLib LineLib
        {
            get { return m_lineLib; }
            set { m_lineLib = value; }
        }

        #region Children / Childlines

        public ArrayList Children
        {
            get { return listChildLines; }
        }

        /// <summary>
        /// Compound status is decided only by the child count, each time it is read.
        /// </summary>
        public bool HasChildLines
        {
            get { return CountChildLines() > 0; }
        }

        #endregion

        /// <summary>
        /// The setter gives each child its own clone, so children never share one LineType. For a
        /// compound line the getter builds a new LineType: the shared type of all children, or
        /// Compound if they differ. Changing that returned object does not change the children.
        /// </summary>
        public LineType Type
        {
            set
            {
                // With no children the value is kept and bound to this line's properties.
                if (HasChildLines)
                {
                    for (int cIndex = 0; cIndex < listChildLines.Count; cIndex++)
                    {
                        ((Line) listChildLines[cIndex]).Type = (LineType) value.Clone();
                    }
                }
                else
                {
                    type = value;
                    type.InheritPropsFrom(this);
                }
            }
            get
            {
                // Reads the first child, so it depends on HasChildLines being true.
                if (HasChildLines)
                {
                    LnType val = (((Line) listChildLines[0]).Type).Type;
                    for (int i = 1; i < listChildLines.Count; i++)
                    {
                        if (((Line) listChildLines[i]).Type.Type != val)
                        {
                            return new LineType(LnType.Compound);
                        }
                    }
                    return new LineType(val);
                }
                return type;
            }
        }

        /// <summary>
        /// Same pattern as Type: children get clones, and a compound read returns a new LineStyle,
        /// either the common style or Compound when the children differ.
        /// </summary>
        public LineStyle Style
        {
            set
            {
                if (HasChildLines)
                {
                    for (int cIndex = 0; cIndex < listChildLines.Count; cIndex++)
                    {
                        ((Line) listChildLines[cIndex]).Style = (LineStyle) value.Clone();
                    }
                }
                else
                {
                    style = value;
                    style.InheritPropsFrom(this);
                }
            }
            get
            {
                if (HasChildLines)
                {
                    LnStyle val = (((Line) listChildLines[0]).Style).Style;
                    for (int i = 1; i < listChildLines.Count; i++)
                    {
                        if (((Line) listChildLines[i]).Style.Style != val)
                        {
                            return new LineStyle(LnStyle.Compound);
                        }
                    }
                    return new LineStyle(val);
                }
                return style;
            }
        }

        /// <summary>
        /// A compound line's start decoration is the first child's; setting it forwards the same
        /// object to that child.
        /// </summary>
        public LineDeco StartDeco
        {
            set
            {
                if (HasChildLines)
                {
                    ((Line) listChildLines[0]).StartDeco = value;
                }
                else
                {
                    decoStart = value;
                    decoStart.InheritPropsFrom(this);
                    decoStart.DecoPos = LnDecoPos.Start;
                }
            }
            get
            {
                return HasChildLines
                           ? ((Line) listChildLines[0]).StartDeco
                           : decoStart;
            }
        }

        /// <summary>
        /// A compound line's end decoration is the last child's.
        /// </summary>
        public LineDeco EndDeco
        {
            set
            {
                if (HasChildLines)
                {
                    ((Line) listChildLines[listChildLines.Count - 1]).EndDeco = value;
                }
                else
                {
                    decoEnd = value;
                    decoEnd.InheritPropsFrom(this);
                    decoEnd.DecoPos = LnDecoPos.End;
                }
            }
            get
            {
                return HasChildLines
                           ? ((Line) listChildLines[listChildLines.Count - 1]).EndDeco
                           : decoEnd;
            }
        }

        /// <summary>
        /// True only when pt matches a control point exactly; points along the drawn path do not
        /// count. For a compound line the joined child points are searched.
        /// </summary>
        public bool Contains(Point pt)
        {
            // Return true if the path contains the point.
            Point ptTemp = new Point(0);
            int count = Coord.Count;
            for (int i = 0; i < count; i++)
            {
                ptTemp = Coord[i];
                if (ptTemp.X == pt.X && ptTemp.Y == pt.Y)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// For a compound line every read builds a new LineCoord from the children's points in
        /// order, so callers get a combined list and not a stored field.
        /// </summary>
        public LineCoord Coord
        {
            get
            {
                if (HasChildLines)
                {
                    LineCoord totalCoord = new LineCoord();
                    for (int cIndex = 0; cIndex < listChildLines.Count; cIndex++)
                    {
                        totalCoord.AddChildCoord(((Line) listChildLines[cIndex]).Coord);
                    }
                    return totalCoord;
                }
                return coord;
            }
            set
            {
                // For a compound line the value is spread over the children's points in order,
                // using one running index across all children.
                if (HasChildLines)
                {
                    int iPoint = 0;
                    bool bClear = false;
                    for (int i = 0; i < listChildLines.Count; i++)
                    {
                        Line childLine = (Line) listChildLines[i];
                        for (int iLinePoint = 0; iLinePoint < childLine.Coord.Count; iLinePoint++)
                        {
                            // Once the value runs out of points, the remaining child points are
                            // removed instead of set.
                            if (iPoint >= value.Count)
                            {
                                bClear = true;
                            }

                            if (!bClear)
                            {
                                childLine.Coord.SetPoint(iLinePoint, value.GetPoint(iPoint));
                            }
                            else
                            {
                                childLine.Coord.RemovePoint(iLinePoint);
                                iLinePoint--;
                            }
                            iPoint++;
                        }
                    }
                }
                else
                {
                    coord = value;
                }
            }
        }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// Propagated to all children; together with MovingHandle it selects the dashed drag look
        /// in SetDrawProps.
        /// </summary>
        public bool PosChanging
        {
            set
            {
                m_posChanging = value;
                foreach (Line line in listChildLines)
                {
                    line.PosChanging = m_posChanging;
                }
            }
            get { return m_posChanging; }
        }

        public bool MovingHandle
        {
            set
            {
                m_movingHandle = value;
                foreach (Line line in listChildLines)
                {
                    line.MovingHandle = m_movingHandle;
                }
            }
            get { return m_movingHandle; }
        }

        /// <summary>
        /// For a compound line the getter returns the shared color of the children, or Transparent
        /// when two differ. Example: red, red, blue gives Transparent. Setting the color writes
        /// this line's property and every child's.
        /// </summary>
        public Color Color
        {
            get
            {
                if (HasChildLines)
                {
                    Color firstColor = Color.Transparent;
                    Color nextColor = Color.Transparent;

                    foreach (Line line in Children)
                    {
                        nextColor = line.Color;
                        // Transparent doubles as "no color seen yet", so a Transparent child does
                        // not start the comparison.
                        if (nextColor != firstColor && firstColor != Color.Transparent)
                        {
                            return Color.Transparent;
                        }
                        firstColor = nextColor;
                    }
                    return nextColor;
                }
                return (Color) Props[LnProps.Color];
            }
            set
            {
                Props[LnProps.Color] = value;
                if (HasChildLines)
                {
                    foreach (Line line in Children)
                    {
                        line.Color = value;
                    }
                }
            }
        }

        /// <summary>
        /// Setting the width writes this line's property and every child's.
        /// </summary>
        public int Width
        {
            set
            {
                Props[LnProps.Width] = value;
                if (HasChildLines)
                {
                    foreach (Line line in Children)
                    {
                        line.Width = value;
                    }
                }
            }
            // -1 means mixed widths among the children, or a stored width that is not an int.
            get
            {
                if (HasChildLines)
                {
                    int firstWidth = -1;
                    int nextWidth = -1;

                    foreach (Line line in Children)
                    {
                        nextWidth = line.Width;
                        if (firstWidth != nextWidth && firstWidth != -1)
                        {
                            return -1;
                        }
                        firstWidth = nextWidth;
                    }
                    return nextWidth;
                }
                if (Props[LnProps.Width] is int)
                {
                    return (int) Props[LnProps.Width];
                }
                return -1;
            }
        }

        /// <summary>
        /// A compound line adds up its children's lengths and rounds the sum once; a simple line
        /// asks its type to measure the points.
        /// </summary>
        public int Length
        {
            get
            {
                if (HasChildLines)
                {
                    double len = 0;
                    foreach (Line line in listChildLines)
                    {
                        len += line.Length;
                    }
                    return (int) Math.Round(len);
                }
                return (Type.GetLength(Coord));
            }
        }

        #endregion

        #region Methods without this

        #region public

        /// <summary>
        /// Moves only the first and last points onto the vertical center of picbounds; their X
        /// values and the inner points stay where they are.
        /// </summary>
        public void ArrangeStartEndPoints(Rectangle picbounds)
        {
            int centery = picbounds.Height/2 + picbounds.Top;
            Point linestart = Coord.FirstPoint;
            Point lineend = Coord.LastPoint;
            Coord.FirstPoint = new Point(linestart.X, centery);
            Coord.LastPoint = new Point(lineend.X, centery);
        }

        /// <summary>
        /// Angle in degrees from p1 to p2 in [0, 360), counterclockwise on screen with y pointing
        /// down. Example: (0,0) to (10,-10) gives 45, and (0,0) to (-10,0) gives 180.
        /// </summary>
        public static float GetWinkel(Point p1, Point p2)
        {
            Point linestart = p1;
            Point lineend = p2;

            int deltax = lineend.X - linestart.X;
            int deltay = lineend.Y - linestart.Y;
            float angle;

            // Vertical lines avoid dividing by zero: up is 90, down is 270, and equal points give
            // 0.
            if (deltax == 0)
            {
                angle = (deltay < 0) ? 90 : ((deltay > 0) ? 270 : 0);
            }
            else
            {
                // The sign is flipped because screen y grows downward; the result is converted
                // from radians to degrees.
                double arct = -Math.Atan((double) (deltay)/(double) deltax);
                angle = (float) ((arct*360)/(2*Math.PI));
            }
            // Atan only covers the right half-plane, so leftward directions are turned by 180.
            if (deltax < 0)
            {
                angle += 180;
            }

            // Wraps the value into [0, 360): for example -45 becomes 315.
            if (angle < 0)
            {
                angle += 360;
            }
            else if (angle >= 360f)
            {
                angle -= 360;
            }
            return angle;
        }

        /// <summary>
        /// Shifts every point by the offsets through a translation matrix.
        /// </summary>
        public void TranslatePoints(int dx, int dy)
        {
            using (Matrix mtx = new Matrix())
            {
                mtx.Translate(dx, dy);
                TransformPoints(mtx);
            }
        }

        #endregion

        #region private

        #endregion

        #endregion

        #region Methods with this

        #region public

        /// <summary>
        /// Direction from the first to the last point in GetWinkel's convention; inner points are
        /// ignored.
        /// </summary>
        public float GetWinkel()
        {
            Point linestart = Coord.FirstPoint;
            Point lineend = Coord.LastPoint;
            return GetWinkel(linestart, lineend);
        }

        /// <summary>
        /// Reorders Children through CollectionHelper; that order is the drawing, numbering and
        /// saving order.
        /// </summary>
        public void MoveChildDown(Line line)
        {
            CollectionHelper.ArrayListMoveEntry(this.Children, line, +1);
        }

        public void MoveChildUp(Line line)
        {
            CollectionHelper.ArrayListMoveEntry(this.Children, line, -1);
        }

        /// <summary>
        /// Name, type and the first and last point, as readable text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} ({1}): {2} - {3}", Name, Type, Coord.FirstPoint, Coord.LastPoint);
        }

        #endregion

        #region private

        #endregion

        #endregion

        #region Positioning

        /// <param name="t">normmalized time form 0.0 to 1.0</param>
        public PointF GetPointForTime(double t)
        {
            // Values of t at or beyond 0 and 1 are clamped to the end points; values in between
            // are handed to the line type to place along its shape.
            if (t <= 0)
                return Coord.FirstPoint;
            if (t >= 1.0)
                return Coord.LastPoint;

            return Type.GetPointForTime(Coord, t);
        }

        #endregion
    }

    #endregion
}
