/*
 * The stroke style of a line, the third line object beside LineType and LineDeco. Before a line is
 * stroked, AdjustStyleForDraw sets the dash pattern of the pen, turns the pen into a three-band
 * compound pen for a double line, or replaces the path by a wave or zigzag running along it. Wave
 * and zigzag sizes come from the style's properties and grow with the pen width; an end with a
 * decoration keeps a straight piece so the decoration sits on the line's direction. Equality and
 * hashing depend only on the style.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ObdaRa.Coach.Line
{
	public class LineStyle : LineObject
	{
		private LnStyle style = LnStyle.Solid;

		public LineStyle()
		{
		}

		public LineStyle(LnStyle style)
		{
			this.style = style;
		}

		public override bool Equals(object obj)
		{
			if (obj is LineStyle)
			{
				return ((LineStyle) obj).Style == this.style;
			}
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			return (int) this.style;
		}

		public override object Clone()
		{
			return new LineStyle(style);
		}

		public LnStyle Style
		{
			get { return style; }
			set { style = value; }
		}

		/// <summary>
		/// A double line is stroked with a compound pen; hit-testing uses this to count the gap
		/// between the two strokes as part of the line.
		/// </summary>
		public bool IsDoubleStyle()
		{
			return style == LnStyle.Double;
		}

		/// <summary>
		/// path may be null when only the pen is needed; then wave and zigzag change nothing. The
		/// path must hold the line as added by LineType.Draw.
		/// </summary>
		public void AdjustStyleForDraw(GraphicsPath path, LineCoord coord, Pen pen, LineDeco decoStart, LineDeco decoEnd, bool ignoreActiveView)
		{
			switch (style)
			{
				case LnStyle.Dash:
					pen.DashStyle = DashStyle.Dash;
					break;
				case LnStyle.Dot:
					pen.DashStyle = DashStyle.Dot;
					break;
				case LnStyle.DashDot:
					pen.DashStyle = DashStyle.DashDot;
					break;
				case LnStyle.DashDotDot:
					pen.DashStyle = DashStyle.DashDotDot;
					break;
				case LnStyle.Double:
					// Two strokes of the line width with a gap of the same width between them.
					pen.Width = Math.Max(pen.Width, 1f) * 3;
					pen.CompoundArray = new float[] { 0f, 1f / 3, 2f / 3, 1f };
					break;
				case LnStyle.Wave:
					if (path != null)
					{
						int diameter = Props.GetLogValue(pen, LnProps.StyleWaveDiameter, ignoreActiveView) + (int) pen.Width;
						int height = Props.GetLogValue(pen, LnProps.StyleWaveHeight, ignoreActiveView) + (int) pen.Width;
						MakeWavePath(path, diameter, height, false, decoStart, decoEnd);
					}
					break;
				case LnStyle.ZigZag:
					if (path != null)
					{
						int diameter = Props.GetLogValue(pen, LnProps.StyleZigZagDiameter, ignoreActiveView) + (int) pen.Width;
						int height = Props.GetLogValue(pen, LnProps.StyleZigZagHeight, ignoreActiveView) + (int) pen.Width;
						MakeWavePath(path, diameter, height, true, decoStart, decoEnd);
					}
					break;
			}
		}

		/// <summary>
		/// Replaces the path by a wave or zigzag that follows the flattened path: each half wave,
		/// or each zigzag stroke, spans diameter units along the path and reaches height units to
		/// the side. Each decorated end keeps diameter units straight. A path too short for one
		/// half wave stays as it is.
		/// </summary>
		private static void MakeWavePath(GraphicsPath path, int diameter, int height, bool zigzag, LineDeco decoStart, LineDeco decoEnd)
		{
			if (path.PointCount < 2 || diameter < 2)
			{
				return;
			}
			PointF[] pts;
			using (GraphicsPath flat = (GraphicsPath) path.Clone())
			{
				flat.Flatten();
				pts = flat.PathPoints;
			}
			if (pts.Length < 2)
			{
				return;
			}

			// running length at each point
			float[] dist = new float[pts.Length];
			for (int i = 1; i < pts.Length; i++)
			{
				float dx = pts[i].X - pts[i - 1].X;
				float dy = pts[i].Y - pts[i - 1].Y;
				dist[i] = dist[i - 1] + (float) Math.Sqrt(dx * dx + dy * dy);
			}
			float length = dist[pts.Length - 1];
			float begin = (decoStart != null && decoStart.HasDeco()) ? diameter : 0;
			float end = length - ((decoEnd != null && decoEnd.HasDeco()) ? diameter : 0);
			if (end - begin < diameter)
			{
				return;
			}

			ArrayList wavePoints = new ArrayList();
			if (begin > 0)
			{
				wavePoints.Add(pts[0]);
			}
			// A zigzag has a corner every diameter; a wave is sampled eight times per half wave.
			float step = zigzag ? diameter : Math.Max(1f, diameter / 8f);
			int n = 0;
			for (float s = begin; s < end; s += step, n++)
			{
				float offset;
				if (zigzag)
				{
					offset = (n == 0) ? 0 : ((n % 2 == 1) ? height : -height);
				}
				else
				{
					offset = (float) (height * Math.Sin(Math.PI * (s - begin) / diameter));
				}
				wavePoints.Add(PointBeside(pts, dist, s, offset));
			}
			wavePoints.Add(PointBeside(pts, dist, end, 0));
			if (end < length)
			{
				wavePoints.Add(pts[pts.Length - 1]);
			}

			path.Reset();
			path.AddLines((PointF[]) wavePoints.ToArray(typeof(PointF)));
		}

		/// <summary>
		/// The point at running length s along the polyline, moved offset units to the left of the
		/// segment's direction.
		/// </summary>
		private static PointF PointBeside(PointF[] pts, float[] dist, float s, float offset)
		{
			int i = 1;
			while (i < pts.Length - 1 && dist[i] < s)
			{
				i++;
			}
			float segLength = dist[i] - dist[i - 1];
			float dx = pts[i].X - pts[i - 1].X;
			float dy = pts[i].Y - pts[i - 1].Y;
			if (segLength <= 0)
			{
				return pts[i];
			}
			float t = (s - dist[i - 1]) / segLength;
			float ux = dx / segLength;
			float uy = dy / segLength;
			return new PointF(pts[i - 1].X + dx * t + uy * offset, pts[i - 1].Y + dy * t - ux * offset);
		}

		public override string ToString()
		{
			return Style.ToString();
		}
	}
}
