/*
 * Builds, measures and samples lines that are stored as point lists, either as straight polylines
 * or as curves through the points. Draw adds the line to a GraphicsPath. Curve work goes through
 * the cubic Bézier segments that GDI+ stores for AddCurve. GetLength gives a rounded length.
 * GetPointForTime uses that length to walk the segments and find the point at a fraction t of the
 * way along. Equality and hashing depend only on the line kind.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics;

namespace ObdaRa.Coach.Line
{
	public class LineType : LineObject
	{

		#region Klasse LineType

		private LnType type = LnType.Straight;


		public LineType()
		{
		}


		public LineType(LnType type)
		{
			this.type = type;
		}


    public override bool Equals(object obj)
    {
      if (obj is LineType)
      {
        LineType lt = (LineType) obj;
        return lt.Type == this.type;
      }
      else
      {
        return base.Equals (obj);
      }
    }

    
    public override int GetHashCode()
    {
      return (int) this.type;
    }


		public override object Clone()
		{
			return new LineType(type);
		}


		public LnType Type
		{
			get { return type; }
			set { type = value; }
		}


    /// <summary>
    /// With fewer than two points nothing is added. A curve is a cardinal spline through every
    /// point.
    /// </summary>
    public void Draw(GraphicsPath path, LineCoord coord)
    {
      if (coord.Count < 2) { return; }

      switch (type)
      {
        // gerade
        case LnType.Straight:
          path.AddLines(coord.PointArray);
          break;

        // Kurve
        case LnType.Curve:
          path.AddCurve(coord.PointArray);
          break;
      }
    }


    /// <summary>
    /// Flattening turns the curve into short straight segments, so the returned points can be
    /// treated as a polyline. The temporary path is disposed afterwards.
    /// </summary>
    public LineCoord CalcPolyPoints(LineCoord coord)
    {
      using (GraphicsPath p = new GraphicsPath())
      {
        // verwendeten Linientype dem Pfad hinzufügen
        Draw(p, coord);

        // Pfad glätten
        p.Flatten();

        return new LineCoord(p.PathPoints);
      }
    }


    /// <summary>
    /// Berechnung der Länge einer Linie (ganze Bogenminuten) mittels den vorhandenen Punkten
    /// </summary>
    /// <param name="coord">Koordinaten der Linie</param>
    /// <returns>Länge in ganzen Bogenminuten</returns>
    public int GetLength(LineCoord coord)
    {
      // With fewer than two points the length is 0. The result is always rounded to a whole
      // number.
      if (coord.Count < 2) { return 0; }

      int ret;

      switch (type)
      {
        
        //gerade Linie
        case LnType.Straight:
          ret = CalcStraightLength(coord);
          break;

        // Kurve
        case LnType.Curve:
          ret = ApproximateCurveLenght(coord);
          break;

        default:
          ret = 0;
          Trace.WriteLine(string.Format("LineType not supported for length calculation (LT = {0})", type));
          break;
      }

      return ret;
    }


    /// <summary>
    /// Sums the segment lengths. For example, (0,0),(3,4),(3,10) gives 5 + 6 = 11.
    /// </summary>
    private static int CalcStraightLength(LineCoord coord)
    {
      double length = 0;
      for (int i = 0; i < coord.Count - 1; i++)
      {
        length += CalcStraightLength((PointF) coord[i], (PointF) coord[i+1]);
      }
      return (int) Math.Round(length);
    }

  
    private static double CalcStraightLength(PointF p0, PointF p1)
    {
      return Math.Sqrt(Math.Pow(p0.X - p1.X, 2) + Math.Pow(p0.Y - p1.Y, 2));
    }


    private static int ApproximateCurveLenght(LineCoord coord)
    {
      double length = 0;
      GraphicsPath bezierPath = new GraphicsPath();
      bezierPath.AddCurve(coord.PointArray);

      // The path holds a start point followed by three points per Bézier segment, so a step of 3
      // visits each segment's start. For example, 3 input points give 7 path points, with segments
      // starting at 0 and 3.
      for (int i = 0; i < bezierPath.PointCount - 1; i += 3)
      {
        length += ApproximateCurveLenght(bezierPath.PathPoints[i], bezierPath.PathPoints[i+1],
                                         bezierPath.PathPoints[i+2], bezierPath.PathPoints[i+3]);
      }

      bezierPath.Dispose();
      return (int) Math.Round(length);
    }


    private static double ApproximateCurveLenght(PointF p0, PointF p1, PointF p2, PointF p3)
    {
      double length = 0;

      // Ten chords of t-width 0.1 are summed. The point function clamps t at 1 to the end point,
      // so the last chord ends on p3.
      for (double t = 0; t < 1; t += 0.1)
      {
        length += CalcStraightLength(GetCubicBezierCurvePoint(p0, p1, p2, p3, t),
                                     GetCubicBezierCurvePoint(p0, p1, p2, p3, t + 0.1));
      }

      return length;
    }


    public PointF GetPointForTime(LineCoord coord, double t)
    {
      // A t outside (0,1) is clamped to the end points.
      if (coord.Count < 2 || t <= 0) { return (PointF) coord.FirstPoint; }
      if (t >= 1) { return (PointF) coord.LastPoint; }

      switch (type)
      {
          // Gerade
        case LnType.Straight:
          return GetPointForTimeOnStraightLine(coord, t);

          // Kurve
        case LnType.Curve:
          return ApproximatePointForTimeOnCurve(coord, t);

        default:
          Trace.WriteLine(string.Format("LineType not supported for Point-Finding (LT = {0})", type));
          return (PointF) coord.LastPoint;
      }
    }


    private System.Drawing.PointF GetPointForTimeOnStraightLine(LineCoord coord, double t)
    {
      if (coord.Count == 2) { return GetPointForTimeOnStraightLine(coord.FirstPoint, coord.LastPoint, t); }

      // The target distance is the rounded total length times t. For the 11-long example with t =
      // 0.5, the target is 5.5. The first segment covers 5, so the second (length 6) gives partT =
      // 0.5/6 and the point (3, 4.5).
      double length = GetLength(coord) * t;
      double currentLength = 0;
      for (int i = 0; i < coord.Count - 1; i++)
      {
        // Skipping zero-length segments keeps partlength from being 0 in the division below.
        if (coord[i] == coord[i + 1]) { continue; }  // skip when Following point has the same coords

        double partlength = CalcStraightLength((PointF) coord[i], (PointF) coord[i + 1]) ;
        if (currentLength + partlength == length)
        {
          return (PointF) coord[i + 1];
        }
        if (currentLength + partlength > length)
        {
          double partT = (length - currentLength) / partlength;
          return GetPointForTimeOnStraightLine(coord[i], coord[i + 1], partT);
        }

        currentLength += partlength;
      }

      // Reached when rounding leaves the target beyond the summed length.
      return (PointF) coord.LastPoint;
    }


    private System.Drawing.PointF GetPointForTimeOnStraightLine(Point p1, Point p2, double t)
    {
      if (t <= 0) { return (PointF) p1; }
      if (t >= 1) { return (PointF) p2; }

      float dX = (p2.X - p1.X) * (float) t;
      float dY = (p2.Y - p1.Y) * (float) t;
      return new PointF(p1.X + dX, p1.Y + dY);
    }

    private PointF ApproximatePointForTimeOnCurve(LineCoord coord, double t)
    {
      // A curve through only two points is a straight segment.
      if(coord.Count == 2){return GetPointForTimeOnStraightLine(coord, t);}

      using (GraphicsPath bezierPath = new GraphicsPath())
      {
      bezierPath.AddCurve(coord.PointArray);

      double length = GetLength(coord) * t;
      double currentLength = 0;

      for (int i = 0; i < bezierPath.PointCount-1 ; i +=3)
      {
        double partLength = ApproximateCurveLenght(bezierPath.PathPoints[i], bezierPath.PathPoints[i + 1],
                                                   bezierPath.PathPoints[i + 2], bezierPath.PathPoints[i + 3]);
        if (currentLength + partLength  == length)
        {
          return bezierPath.PathPoints[i + 3];
        }
        if (currentLength + partLength > length)
        {
          // The fraction of the segment's length is used directly as the Bézier parameter. This
          // gives an approximate point, because t does not advance evenly along the arc.
          double partT = (length - currentLength)/ partLength;
          return GetCubicBezierCurvePoint(bezierPath.PathPoints[i], bezierPath.PathPoints[i + 1],
                                          bezierPath.PathPoints[i + 2], bezierPath.PathPoints[i + 3], partT);
        }

        currentLength += partLength;
      }
      }

      return (PointF) coord.LastPoint;
    }

    private static PointF GetCubicBezierCurvePoint(PointF p0, PointF p1, PointF p2, PointF p3, double t)
    {
      if (t <= 0) { return p0; }
      if (t >= 1) { return p3; }

      // The coordinates are truncated to whole numbers.
      return new PointF((int) GetCubicBezierCurveValue(p0.X, p1.X, p2.X, p3.X, t),
                        (int) GetCubicBezierCurveValue(p0.Y, p1.Y, p2.Y, p3.Y, t));
    }

    private static double GetCubicBezierCurveValue(float v0, float v1, float v2, float v3, double t)
    {
      // B(t) = (1-t)³*P0 + 3*(1-t)²*t*P1 + 3*(1-t)*t²*P2 + t³*P3
      double oneMinusT = 1 - t;
      // At t = 0.5 the four weights are 1/8, 3/8, 3/8 and 1/8.
      return oneMinusT*oneMinusT*oneMinusT*v0 + 3*oneMinusT*oneMinusT*t*v1 + 3*oneMinusT*t*t*v2 + t*t*t*v3;
    }


    public override string ToString()
    {
        return Type.ToString();
    }

    #endregion // Klasse LineType

	}
}
