/*
 * Wraps a Line so an owner-drawn list box can paint it as a horizontal preview of its style and
 * width, redrawn into each item's bounds.
 */
using System.Windows.Forms;
using System.Drawing;

namespace ObdaRa.Coach.Line
{
    public class ListBoxLineItem
    {
        private Line m_line;

        public Line Line
        {
            get
            {
                return m_line;
            }
            set
            {
                m_line = value;
                // Value must not be null; the flag is set on the assigned Line object itself, so
                // that object is changed.
                m_line.ignoreViewContext = true;
            }
        }

        public LineStyle Style
        {
            get
            {
                return m_line.Style;
            }
            set
            {
                m_line.Style = value;
            }
        }

        public int LineWidth
        {
            get
            {
                return (int)m_line.Props[LnProps.Width];
            }
            set
            {
                m_line.Props[LnProps.Width] = value;
            }
        }


        public ListBoxLineItem()
        {

        }

        public virtual void Draw(DrawItemEventArgs e)
        {
            using (Brush menuBrush = new SolidBrush(SystemColors.Menu))
                e.Graphics.FillRectangle(menuBrush, e.Bounds);

            Brush brush = new SolidBrush(SystemColors.Control);

            Rectangle r = e.Bounds;

            // Each draw overwrites the line's coordinates and color. The endpoints are inset by
            // half the item height from both sides at mid height: bounds at (0,0) sized 100x20
            // give d=10 and points (10,10) and (90,10).
            int d = (int)(r.Height / 2.0);

            Point p0 = r.Location;
            Point p1 = new Point(r.Right, r.Location.Y);

            p0.Offset(d, d);
            p1.Offset(-d, d);

            LineCoord c = new LineCoord();
            c.AddPoint(p0);
            c.AddPoint(p1);

            m_line.Coord = c;

            brush.Dispose();
            brush = new SolidBrush(SystemColors.Window);
            e.Graphics.FillRectangle(brush, r);
            brush.Dispose();

            Color colorText;

            if ((e.State & DrawItemState.Selected) != 0)
            {
                brush = new SolidBrush(SystemColors.Highlight);
                e.Graphics.FillRectangle(brush, r);
                brush.Dispose();
                colorText = SystemColors.HighlightText;
            }
            else
            {
                colorText = SystemColors.ControlText;
            }

            // Uses the highlight text color when selected so the line stays visible on the
            // highlight fill.
            m_line.Props[LnProps.Color] = colorText;

            m_line.OnDraw(e.Graphics);
        }

        public override string ToString()
        {
            return this.Line.ToString();
        }

    }
}
