/*
 * Turns a line's decoration setting (kind, start or end position, optional symbol) into GDI+
 * drawing and hit-test geometry. Built-in shapes are not drawn directly: AdjustPenForDeco builds a
 * custom cap and attaches it to the pen as its start or end cap, so the shape appears when the
 * line is stroked, while DrawAfter paints only symbol decorations after the line. GetBoundingRect
 * recomputes an approximate rectangle for each shape from the pen width and the same LnProps
 * sizes, using GetReferenceLine and CalcPointBesideLine to find the line's direction at the
 * decorated end, and HitTest relies on that rectangle. The cap code and the bounds code read the
 * same properties, so changing one without the other makes hit areas drift from what is drawn.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using ObdaRa.Shared.Utils;

namespace ObdaRa.Coach.Line
{
    //define decoration head of line
    //Allows arbitrary GraphicsPath for closed and open arrows etc.
    public class LineDeco : LineObject
    {
        /// <summary>
        /// Which end of the line gets the decoration; it selects coord[0] or the last coordinate,
        /// and the pen's start cap or end cap.
        /// </summary>
        LnDecoPos decoPos;
        /// <summary>
        /// Decoration kind; LnDeco.None means no decoration, and Symbol is drawn through the symbol
        /// field rather than through a pen cap.
        /// </summary>
        LnDeco deco;
        /// <summary>
        /// Used only when deco is Symbol; may be null, in which case nothing is drawn and the
        /// bounds stay empty.
        /// </summary>
        DecoSymbol symbol;

        /// <summary>
        /// Leaves decoPos and deco at their enum defaults and symbol null.
        /// </summary>
        public LineDeco()
        {
        }

        public LineDeco(LnDecoPos pos)
        {
            this.decoPos = pos;
        }

        /// <summary>
        /// Two decorations are equal when kind, position and symbol match; two null symbols count
        /// as equal, but a null and a non-null one do not. Objects that are not LineDeco fall back
        /// to base equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is LineDeco)
            {
                LineDeco p = (LineDeco)obj;
                return deco.Equals(p.deco) && decoPos.Equals(p.decoPos) &&
                    ((symbol == null && p.symbol == null) ||
                       (symbol != null && symbol.Equals(p.symbol)));
            }
            else
                return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // Packs the position into the upper 16 bits and the kind into the lower ones; e.g. if
            // decoPos casts to 1 and deco to 3 the result is 65536 | 3 = 65539. It is then XORed
            // with the symbol's hash when there is one, covering the same fields Equals compares.
            int dw = (((int)decoPos) << 16) | (int)deco;
            if (symbol != null)
                dw ^= symbol.GetHashCode();
            return dw;
        }

        public override object Clone()
        {
            // Copies position and kind; the symbol is cloned so the copy can be changed without
            // affecting this instance.
            LineDeco deco = new LineDeco(decoPos);
            deco.deco = this.deco;
            if (symbol != null)
                deco.symbol = (DecoSymbol)symbol.Clone();
            return deco;
        }

        public bool HasDeco()
        {
            return deco != LnDeco.None;
        }

        public void AdjustPenForDeco(Pen pen)
        {
            // GDI+ scales custom caps by the pen width, so the sizes read here act as multiples of
            // it. Symbol and None leave the pen unchanged.
            switch (deco)
            {
                case LnDeco.Arrow:
                    {
                        int width = Props.GetPixelValue(pen, LnProps.DecoArrowWidth);
                        int length = Props.GetPixelValue(pen, LnProps.DecoArrowLength);
                        // Filled arrowhead whose width and length come from the pen's properties.
                        AdjustableArrowCap arrow = new AdjustableArrowCap(width, length, true);
                        AttachCustomLineCap(pen, arrow);
                    }
                    break;
                case LnDeco.HalfArrow:
                    {
                        int width = Props.GetPixelValue(pen, LnProps.DecoArrowWidth);
                        int length = Props.GetPixelValue(pen, LnProps.DecoArrowLength);
                        // The inset is width minus the overhang property; e.g. width 6 and
                        // overhang 2 give an inset of 4, which pulls the middle of the head's base
                        // towards the tip.
                        int overhang = width - Props.GetPixelValue(pen, LnProps.DecoArrowOverhang);		// overhang is for the open part of the arrow
                        AdjustableArrowCap arrow = new AdjustableArrowCap(width, length, true);		// 2nd good looking arrow with a "half" filled arrowhead
                        arrow.MiddleInset = overhang;
                        AttachCustomLineCap(pen, arrow);
                    }
                    break;

                case LnDeco.ThinArrow:
                    // same as above except make a thinner arrow which better frames the pointed end of the arrow
                    {
                        int width = Props.GetPixelValue(pen, LnProps.DecoThinArrowWidth);
                        int length = Props.GetPixelValue(pen, LnProps.DecoThinArrowLength);
                        // An inset of length - 1 pulls the base almost to the tip, e.g. length 8
                        // gives inset 7, so only thin barbs of the filled head remain.
                        int overhang = length - 1;		// overhang is for the open part of the arrow

                        AdjustableArrowCap arrow = new AdjustableArrowCap(width, length, true);		// this is a good looking arrow
                        arrow.MiddleInset = overhang;
                        AttachCustomLineCap(pen, arrow);
                    }
                    break;

                case LnDeco.Round:		// for lines vertex
                    {
                        float diameter = Props.GetPixelValue(pen, LnProps.DecoRoundDiameter);
                        float halfSize = diameter / 2;
                        // Circle centred on the line end; the path is disposed in the finally
                        // block whether or not building the cap throws.
                        GraphicsPath path = new GraphicsPath();
                        try
                        {
                            path.AddEllipse(new RectangleF(-halfSize, -halfSize, diameter, diameter));
                            CustomLineCap round = new CustomLineCap(path, null, LineCap.RoundAnchor);	// a nice round cap for the vertex
                            AttachCustomLineCap(pen, round);
                        }
                        finally
                        {
                            if (path != null) path.Dispose();
                        }
                    }
                    break;

                case LnDeco.Rectangle:		// for lines vertex
                    {
                        float rectangleSize = Props.GetPixelValue(pen, LnProps.DecoRectangleWidth);
                        float halfSize = rectangleSize / 2;
                        GraphicsPath rectanglePath = new GraphicsPath();
                        try
                        {
                            // Square centred on the line end, with its side taken from
                            // DecoRectangleWidth.
                            rectanglePath.AddRectangle(new RectangleF(-halfSize, -halfSize, rectangleSize, rectangleSize));
                            CustomLineCap rectangle = new CustomLineCap(rectanglePath, null, System.Drawing.Drawing2D.LineCap.SquareAnchor);	// a nice rectangle cap for the vertex
                            AttachCustomLineCap(pen, rectangle);
                        }
                        finally
                        {
                            if (rectanglePath != null) rectanglePath.Dispose();
                        }
                    }
                    break;

                case LnDeco.Diamond:		// for lines vertex
                    {
                        int diamondSize = Props.GetPixelValue(pen, LnProps.DecoDiamondWidth);
                        AdjustableArrowCap diamond = new AdjustableArrowCap(diamondSize, diamondSize, true);	// a nice diamond cap for the vertex

                        // A negative inset pushes the middle of the arrow base back by the full
                        // size, turning the triangle into a diamond as long as it is wide.
                        diamond.MiddleInset = -diamondSize;
                        AttachCustomLineCap(pen, diamond);
                    }
                    break;

                case LnDeco.Bar:		// for lines vertex
                    //UI version of Bar: we now have:
                    // DecoBarWidth--> Arrow width (in pixels), box stays below end of line from x1 (x2) - (DecoBarWidth/2) to x1(x2) + (DecoBarWidth/2), y1(y2 - 1px)
                    {
                        float barWidth = Props.GetPixelValue(pen, LnProps.DecoBarWidth);
                        float halfWidth = barWidth / 2;

                        GraphicsPath barPath = new GraphicsPath();
                        try
                        {
                            // One-unit-deep strip from -halfWidth to +halfWidth across the line,
                            // sitting just behind the line end (y from -1 to 0).
                            barPath.AddRectangle(new RectangleF(-halfWidth, -1, barWidth, 1));
                            // No base cap is passed, unlike Round and Rectangle.
                            CustomLineCap bar = new CustomLineCap(barPath, null);		// a nice square cap for the vertex with no inset
                            AttachCustomLineCap(pen, bar);
                        }
                        finally
                        {
                            if (barPath != null) barPath.Dispose();
                        }
                    }
                    break;

            }
        }

        /// <summary>
        /// Factor applied to the cap when the pen has a compound array. GetDecoPenWidth uses the
        /// same factor, so the bounds follow the smaller cap. Kinds without a cap get 1.0.
        /// </summary>
        private float CustomLineCapCompoundWidthScale
        {
            get
            {
                switch (deco)
                {
                    case LnDeco.Arrow:
                    case LnDeco.ThinArrow:
                    case LnDeco.HalfArrow:
                        return 0.8F;

                    case LnDeco.Round:
                    case LnDeco.Rectangle:
                    case LnDeco.Bar:
                        return 0.6F;

                    case LnDeco.Diamond:
                        return 0.7F;

                    default:
                        return 1.0F;
                }
            }
        }

        /// <summary>
        /// Only compound pens (non-empty CompoundArray) get the reduced WidthScale. The new cap
        /// replaces any earlier start or end cap on the pen.
        /// </summary>
        private void AttachCustomLineCap(Pen pen, CustomLineCap cap)
        {
            if (pen.CompoundArray.Length > 0)
                cap.WidthScale = CustomLineCapCompoundWidthScale;

            // Any position other than Start is treated as the end.
            if (decoPos == LnDecoPos.Start)
                pen.CustomStartCap = cap;
            else
                pen.CustomEndCap = cap;
            cap.Dispose();
        }

        /// <summary>
        /// Only Symbol decorations are painted here; the other kinds appear through the caps set in
        /// AdjustPenForDeco. Lines with fewer than two points have no direction and are skipped.
        /// </summary>
        public void DrawAfter(Graphics graphics, Pen pen, LineCoord coord, bool ignoreActiveView)
        {
            if (coord.Count < 2)
                return;

            if (deco == LnDeco.Symbol && symbol != null)
            {
                // calc the needed properties
                Point pt = GetDecoPoint(coord);
                float angle = 0F;

                // calc angle first
                Point[] ptLine = new Point[2];
                // The segment always points towards the decorated end: at the start it runs from
                // the second point to the first, and at the end from the second-last point to the
                // last.
                if (this.DecoPos == LnDecoPos.Start)
                {
                    ptLine[0] = coord[1];
                    ptLine[1] = coord[0];
                }
                else
                {
                    ptLine[0] = coord[coord.Count - 2];
                    ptLine[1] = coord[coord.Count - 1];
                }
                // Vertical segments would divide by zero in the slope, so their angle is set
                // directly: 90 when Y grows (downwards on screen), 270 otherwise.
                if (ptLine[1].X == ptLine[0].X)
                {
                    if (ptLine[0].Y < ptLine[1].Y)
                        angle = 90F;
                    else
                        angle = 270F;
                }
                else
                {
                    // Atan only covers -90..90 degrees, so 180 is added when the segment runs
                    // leftwards and negative results are wrapped; e.g. (0,0) to (-10,-10) gives
                    // slope 1, atan 45, plus 180 = 225.
                    float m = (float)(ptLine[1].Y - ptLine[0].Y) / (float)(ptLine[1].X - ptLine[0].X);
                    angle = (float)(Math.Atan(m) * 180 / Math.PI);
                    if (ptLine[1].X < ptLine[0].X)
                        angle += 180F;
                    if (angle < 0)
                        angle += 360F;
                    if (angle > 360F)
                        angle -= 360F;
                }

                // The symbol receives 360 minus the screen angle, e.g. 360 - 225 = 135 for the
                // segment above.
                symbol.Draw(graphics, pt, 360 - angle);
            }
        }

        // return the bounding rect
        public Rectangle GetBoundingRect(LineCoord coord, Pen pen)
        {
            // check if there is a decoration set
            if (coord.Count < 2)
                return Rectangle.Empty;
            // An empty rectangle means there is no hit area, and HitTest then reports false.
            if (!HasDeco())
                return Rectangle.Empty;

            Rectangle retrect = Rectangle.Empty;
            switch (deco)
            {
                case LnDeco.Arrow:
                case LnDeco.HalfArrow:
                    // The length property is doubled here before CalcArrowBounds scales it by the
                    // pen.
                    retrect = CalcArrowBounds(coord, pen, Props.GetPixelValue(pen, LnProps.DecoArrowWidth), Props.GetPixelValue(pen, LnProps.DecoArrowLength) * 2);
                    break;
                case LnDeco.ThinArrow:
                    retrect = CalcArrowBounds(coord, pen, Props.GetPixelValue(pen, LnProps.DecoThinArrowWidth), Props.GetPixelValue(pen, LnProps.DecoThinArrowLength) * 2);
                    break;
                case LnDeco.Round:
                    retrect = CalcSquareBounds(coord, pen, Props.GetPixelValue(pen, LnProps.DecoRoundDiameter));
                    break;
                case LnDeco.Rectangle:
                    retrect = CalcSquareBounds(coord, pen, Props.GetPixelValue(pen, LnProps.DecoRectangleWidth));
                    break;
                case LnDeco.Diamond:
                    retrect = CalcDiamondBounds(coord, pen, Props.GetPixelValue(pen, LnProps.DecoDiamondWidth));
                    break;
                case LnDeco.Bar:	// draw bounds with the width of the original LnDeco.Bar
                    // Bar reuses the arrow bounds with a length of 2, giving a thin band across
                    // the line end as wide as the bar.
                    retrect = CalcArrowBounds(coord, pen, Props.GetPixelValue(pen, LnProps.DecoBarWidth), 2);
                    break;
                case LnDeco.Symbol:
                    if (symbol != null)
                        retrect = symbol.GetBoundingRect(GetDecoPoint(coord));
                    break;
            }

            return retrect;
        }

        #region CalcBounds
        /// <summary>
        /// Square centred on the decorated point and scaled by the integer pen width; e.g. width 4
        /// with pen width 2 gives 8, and halfSize (8+1)/2 = 4, so the rectangle spans pt-4 to pt+4.
        /// Pen widths below 1 truncate to 0 and leave the width unscaled.
        /// </summary>
        private Rectangle CalcSquareBounds(LineCoord coord, Pen pen, int width)
        {
            Point pt = GetDecoPoint(coord);
            int penWidth = (int)GetDecoPenWidth(pen);
            if (penWidth > 0)
                width *= penWidth;
            int halfSize = (width + 1) / 2;
            return new Rectangle(pt.X - halfSize, pt.Y - halfSize, width, width);
        }

        // using the logic from CalcDiamondBounds
        private Rectangle CalcArrowBounds(LineCoord coord, Pen pen, int width, int length)
        {
            // we need to take account for CustomLineCapCompoundWidthScale, length & width is dependent of it
            bool bScaleWidth = false;	// define if width is scaled by CustomLineCapCompoundWidthScale
            // Builds tip, two flank points and a fourth point, then returns their bounding box.
            // With bScaleWidth false, width and length are multiplied by half the pen width: pen
            // width 3 gives 1.5, so width 4 becomes 6 and length 10 becomes 15. Pen width 1 gives
            // halfPenWidth Math.Round(0.5) = 0 (round to even), so the unscaled property values
            // are used.
            int penWidth = 0;
            int halfPenWidth = 0;
            if (pen != null)
            {
                float floatPenWidth = GetDecoPenWidth(pen);	// as float
                penWidth = (int)floatPenWidth;				// GetDecoPenWidth is scaled by CustomLineCapCompoundWidthScale within
                float floatHalfWidth = penWidth / 2f;
                halfPenWidth = (int)Math.Round(floatHalfWidth);

                if (halfPenWidth > 0)
                {
                    // adjust width; needed for calculation
                    width = (int)(((bScaleWidth ? floatPenWidth : floatHalfWidth) * width));

                    float scale2 = bScaleWidth ? floatPenWidth : floatHalfWidth;	// expand length only by halfWidth
                    length = (int)(length * scale2);
                }
            }

            // copy from Diamond
            Point pt1, pt2;
            Point[] pts = new Point[4];
            GetReferenceLine(coord, out pt1, out pt2);

            pts[0] = pt2;
            // The flank points lie length units back from the tip along the line and width units
            // to either side of it.
            pts[1] = CalcPointBesideLine(pt1, pt2, length, width);
            pts[2] = CalcPointBesideLine(pt1, pt2, length, -width);

            // With bScaleWidth false the fourth point repeats the tip, so the box covers just the
            // triangle.
            if (bScaleWidth && halfPenWidth > 0)
                pts[3] = CalcPointBesideLine(pt1, pt2, -halfPenWidth, 0);		// take account for half scale penWidth in the back	
            else
                pts[3] = pts[0];

            Rectangle bounds = CalcBoundsFromPoints(pts);
            if (bScaleWidth && penWidth > 0)
                bounds.Inflate(penWidth, penWidth);		// to include true penWidth; if CustomLineCapCompoundWidthScale is < 1
            return bounds;
        }

        /// <summary>
        /// The diamond spans from the tip to twice the length behind it, and width to each side.
        /// Half the pen width is applied only once it truncates to at least 1: pen width 3 gives
        /// halfScale 1.5 and scaleToUse 4 * 1.5 = 6, so width 6, length 12 and a far point 24
        /// behind the tip; pen width 1 keeps width 4 and length 8.
        /// </summary>
        private Rectangle CalcDiamondBounds(LineCoord coord, Pen pen, int width)
        {
            int length = width * 2;
            if (pen != null)
            {
                float scale = GetDecoPenWidth(pen);
                float halfScale = scale / 2;
                int halfScaleInt = (int)halfScale;
                if (halfScaleInt > 0)
                {
                    float scaleToUse = width * halfScale;
                    length = (int)(scaleToUse * 2);
                    width = (int)scaleToUse;
                }
            }

            Point pt1, pt2;
            Point[] pts = new Point[4];
            GetReferenceLine(coord, out pt1, out pt2);

            pts[0] = pt2;
            pts[1] = CalcPointBesideLine(pt1, pt2, length, width);
            pts[2] = CalcPointBesideLine(pt1, pt2, length, -width);
            pts[3] = CalcPointBesideLine(pt1, pt2, 2 * length, 0);
            return CalcBoundsFromPoints(pts);
        }

        /// <summary>
        /// Unions zero-size rectangles at each point, so the result is the tight box around the
        /// points (zero width if they all share one X). An empty array returns Rectangle.Empty.
        /// </summary>
        private Rectangle CalcBoundsFromPoints(Point[] points)
        {
            Rectangle rect = Rectangle.Empty;
            Size sz = new Size(0, 0);
            for (int i = 0; i < points.Length; i++)
            {
                Rectangle r = new Rectangle(points[i], sz);
                if (i == 0)
                    rect = r;
                else
                    rect = Rectangle.Union(rect, r);
            }
            return rect;
        }

        /// <summary>
        /// Effective cap scale: the pen width, reduced by CustomLineCapCompoundWidthScale for
        /// compound pens just as AttachCustomLineCap does; e.g. a compound pen 5 wide with a
        /// Diamond gives 3.5. A null pen gives 0, which callers treat as unscaled.
        /// </summary>
        private float GetDecoPenWidth(Pen pen)
        {
            if (pen == null)
                return 0.0F;

            float fWidth;
            if (pen.CompoundArray.Length > 0)
            {
                fWidth = pen.Width * CustomLineCapCompoundWidthScale;
            }
            else
                fWidth = pen.Width;

            return fWidth;
        }
        #endregion

        #region helper method
        /// <summary>
        /// Any position other than End uses the first point.
        /// </summary>
        private Point GetDecoPoint(LineCoord coord)
        {
            if (DecoPos == LnDecoPos.End)
                return coord[coord.Count - 1];
            else
                return coord[0];
        }

        /// <summary>
        /// Returns the decorated end point as ptTo and, as ptFrom, the nearest point along the line
        /// that differs from it, so repeated coordinates at the end do not give a zero-length
        /// direction. If every point equals the end point, ptFrom stays at the opposite end, which
        /// then equals ptTo, and CalcPointBesideLine returns the end point unchanged.
        /// </summary>
        private void GetReferenceLine(LineCoord coord, out Point ptFrom, out Point ptTo)
        {
            int nCount = coord.Count - 1;
            if (DecoPos == LnDecoPos.End)
            {
                ptFrom = coord[0];
                ptTo = coord[nCount];

                // coord 0 is special: all lines have more than 1 point, so going from 0 to 1 is always correct. 

                for (int i = nCount - 1; i >= 0; i--)
                {
                    Point pt = coord[i];
                    if (pt != ptTo)
                    {
                        ptFrom = pt;
                        break;
                    }
                }
            }
            else
            {
                ptFrom = coord[nCount];
                ptTo = coord[0];

                for (int i = 1; i <= nCount; i++)
                {
                    Point pt = coord[i];
                    if (pt != ptTo)
                    {
                        ptFrom = pt;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Moves from ptEnd towards ptStart by offset units along the line, then beside units
        /// perpendicular to it, rounding each part; e.g. start (10,0), end (0,0), offset 5 and
        /// beside 2 give (5,0) plus (0,-2) = (5,-2). A negative beside goes to the other side, and
        /// a negative offset goes past ptEnd.
        /// </summary>
        private Point CalcPointBesideLine(Point ptStart, Point ptEnd, int offset, int beside)
        {
            Size sz = new Size(ptStart.X - ptEnd.X, ptStart.Y - ptEnd.Y);
            int absLen = (int)Math.Round(Math.Sqrt(sz.Width * sz.Width + sz.Height * sz.Height));
            // Coincident points have no direction, so the end point is returned instead of
            // dividing by zero.
            if (absLen == 0)
                return ptEnd;

            Point retpt = new Point(
                ptEnd.X + (int)Math.Round((float)(offset * sz.Width) / (float)absLen),
                ptEnd.Y + (int)Math.Round((float)(offset * sz.Height) / (float)absLen));
            Size besideSize = new Size(
                (int)Math.Round((float)(beside * sz.Height) / (float)absLen),
                -(int)Math.Round((float)(beside * sz.Width) / (float)absLen));

            return retpt + besideSize;
        }
        #endregion

        /// <summary>
        /// Tests against the bounding rectangle, so a point inside the box but outside the drawn
        /// shape still counts as a hit.
        /// </summary>
        public bool HitTest(Point point, LineCoord coord, Pen pen)
        {
            Rectangle rect = GetBoundingRect(coord, pen);
            if (rect.IsEmpty)
                return false;
            return rect.Contains(point);
        }

        #region Properties
        /// <summary>
        /// Changing Deco or DecoPos does not update a pen that was already adjusted;
        /// AdjustPenForDeco has to run again.
        /// </summary>
        public LnDeco Deco
        {
            get { return deco; }
            set { deco = value; }
        }

        public LnDecoPos DecoPos
        {
            get { return decoPos; }
            set { decoPos = value; }
        }

        public DecoSymbol Symbol
        {
            get { return symbol; }
            set { symbol = value; }
        }
        #endregion
    }
}
