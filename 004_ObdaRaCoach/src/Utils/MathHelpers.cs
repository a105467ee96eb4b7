/*
 * Small geometric helpers without state.
 */
using System.Drawing;

namespace ObdaRa.Coach.Utils
{
	public static class MathHelpers
	{
		/// <summary>
		/// Moves a point that lies outside the rectangle onto its nearest edge; a point inside
		/// comes back unchanged. Right and bottom are exclusive, as in Rectangle.Contains, so with
		/// a client rectangle of 100x50 the point (120, -5) becomes (99, 0).
		/// </summary>
		public static Point LimitPointToBound(Rectangle bounds, Point point)
		{
			int x = System.Math.Max(bounds.Left, System.Math.Min(point.X, bounds.Right - 1));
			int y = System.Math.Max(bounds.Top, System.Math.Min(point.Y, bounds.Bottom - 1));
			return new Point(x, y);
		}
	}
}
