/*
 * Paints a group box as a header: the caption sits at the top of the client area, and a horizontal
 * rule runs across the remaining width. The caption is measured first so the rule starts where the
 * text ends, or ends where it begins when the layout is right-to-left. Flat style draws one line
 * in the Dark shade of the back colour. Other styles add a LightLight line just beneath it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ObdaRa.Coach.Controls
{
    public class HeaderGroupBox : GroupBox
    {
        public HeaderGroupBox() : base()
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Draw the text
            StringFormat sFormat = new StringFormat();
            sFormat.Trimming = StringTrimming.Character;
            sFormat.Alignment = StringAlignment.Near;
            if (RightToLeft == RightToLeft.Yes)
            {
                sFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
            }
            // The measured width positions the rule. For example, a 60-pixel caption in a
            // 200-pixel left-to-right box gives a rule from x=60 to x=200.
            SizeF sz = e.Graphics.MeasureString(Text, Font, ClientRectangle.Size, sFormat);

            Brush b;
            if (Enabled == true)
            {
                b = new SolidBrush(this.ForeColor);
                e.Graphics.DrawString(Text, Font, b, ClientRectangle, sFormat);
                b.Dispose();
            }
            else
            {
                // When the control is disabled, the caption is drawn in the system's disabled text
                // style.
                ControlPaint.DrawStringDisabled(e.Graphics, Text, Font, BackColor, ClientRectangle, sFormat);
            }

            Pen darkPen = new Pen(ControlPaint.LightLight(BackColor), SystemInformation.BorderSize.Height);
            Pen lightPen = new Pen(ControlPaint.Dark(BackColor), SystemInformation.BorderSize.Height);

            // The rule sits at half the font height, which is integer division, so a 13-pixel font
            // places it 6 pixels down.
            Point pt1 = new Point(ClientRectangle.Left, ClientRectangle.Top + Font.Height / 2);
            Point pt2 = new Point(ClientRectangle.Right, ClientRectangle.Top + Font.Height / 2);
            if (RightToLeft != RightToLeft.Yes)
            {
                pt1.X += (int)sz.Width;
            }
            else
            {
                pt2.X -= (int)sz.Width;
            }
            if (FlatStyle == FlatStyle.Flat)
            {
                e.Graphics.DrawLine(lightPen, pt1, pt2);
            }
            else
            {
                e.Graphics.DrawLine(lightPen, pt1, pt2);
                // The second line drops by half the border height, rounded up, so a border height
                // of 1 moves it 1 pixel below the first.
                pt1.Offset(0, (int)Math.Ceiling(SystemInformation.BorderSize.Height / 2.0));
                pt2.Offset(0, (int)Math.Ceiling(SystemInformation.BorderSize.Height / 2.0));
                e.Graphics.DrawLine(darkPen, pt1, pt2);
            }
            darkPen.Dispose();
            lightPen.Dispose();
        }
    }
}
