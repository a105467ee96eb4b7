/*
 * Owner-drawn menu entry that shows a name in its left half and a white preview box in its right
 * half. The name is the Line's Name when a line is set, otherwise the menu item's Text.
 * OnMeasureItem sizes the item from that name using the system menu font, and OnDrawItem paints
 * both halves, tinting them when the item is hot or selected.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ObdaRa.Coach.Line
{
    public class LineMenuItem : MenuItem
    {
        private Line m_line;

        public Line GraphLine
        {
            get
            {
                return m_line;
            }
            set
            {
                m_line = value;
            }
        }

        public System.Drawing.Font Font
        {
            get
            {
                return SystemInformation.MenuFont;
            }
        }

        public LineMenuItem()
        {
            // Without owner draw, Windows Forms does not raise the measure and draw events this
            // class overrides.
            this.OwnerDraw = true;
        }

        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            base.OnMeasureItem(e);

            System.Drawing.StringFormat format = new System.Drawing.StringFormat();
            format.Alignment = System.Drawing.StringAlignment.Center;
            format.LineAlignment = System.Drawing.StringAlignment.Center;

            string strName = "";
            if (m_line == null)
            {
                strName = this.Text;
            }
            else
            {
                strName = m_line.Name;
            }

            System.Drawing.SizeF szName = e.Graphics.MeasureString(strName, this.Font, SystemInformation.WorkingArea.Width, format);

            // Scales the text width by menu height over text height, then doubles it so the text
            // fills the left half: menu height 20 with text 40 wide and 16 high gives ratio 1.25,
            // width 50, item width 100.
            float fRatio = (float)SystemInformation.MenuHeight / (float)(int)szName.Height;

            e.ItemHeight = SystemInformation.MenuHeight;
            e.ItemWidth = (int)(szName.Width * fRatio) * 2;
        }

        protected override void OnDrawItem(System.Windows.Forms.DrawItemEventArgs e)
        {
            e.Graphics.FillRectangle(SystemBrushes.Menu, e.Bounds);

            Brush brush = SystemBrushes.Control;

            string strName = "";
            if (m_line == null)
            {
                strName = this.Text;
            }
            else
            {
                strName = m_line.Name;
            }

            if ((e.State & DrawItemState.HotLight) != 0 || (e.State & DrawItemState.Selected) != 0)
            {
                Rectangle rBack = e.Bounds;
                brush = SystemBrushes.Highlight;
                e.Graphics.FillRectangle(brush, rBack);
            }

            // The right half, shrunk 2 pixels on each side, is the preview box: bounds 200 wide at
            // x=0 give a box from x=102 to 198.
            Rectangle r = e.Bounds;
            r.Width /= 2;
            r.Offset(r.Width, 0);
            r.Inflate(-2, -2);

            brush = System.Drawing.Brushes.White;
            e.Graphics.FillRectangle(brush, r);

            if ((e.State & DrawItemState.HotLight) != 0 || (e.State & DrawItemState.Selected) != 0)
            {
                // A semi-transparent highlight (alpha 50) over the white box marks the hot or
                // selected state without hiding the box.
                Brush shadowBrush = new SolidBrush(System.Drawing.Color.FromArgb(50, SystemColors.Highlight));
                e.Graphics.FillRectangle(shadowBrush, r);
                shadowBrush.Dispose();
            }

            // The name is centered in the left half, also inset by 2 pixels.
            Rectangle rNameBack = e.Bounds;
            rNameBack.Width /= 2;
            rNameBack.Inflate(-2, -2);
            if ((e.State & DrawItemState.HotLight) != 0 || (e.State & DrawItemState.Selected) != 0)
            {
                brush = SystemBrushes.HighlightText;
            }
            else 
            {
                brush = SystemBrushes.MenuText;
            }

            System.Drawing.StringFormat format = new System.Drawing.StringFormat();
            format.Alignment = System.Drawing.StringAlignment.Center;
            format.LineAlignment = System.Drawing.StringAlignment.Center;

            e.Graphics.DrawString(strName, this.Font, brush, rNameBack, format);
            format.Dispose();
        }
    }
}
