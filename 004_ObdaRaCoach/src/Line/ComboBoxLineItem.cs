/*
 * Paints one line-preview entry of a drop-down list. The item holds a sample Line, stretches it
 * across the middle of the row, and draws it in system colors that depend on whether the row is
 * selected. Compound lines instead get a preview copy from Helpers and are drawn without the
 * selection colors. Painting changes the held Line, replacing its coordinates and color each time.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using ObdaRa.Coach.Utils;
using ObdaRa.Coach.Drawing;

namespace ObdaRa.Coach.Line
{
    #region class ComboBoxLineItem

    public class ComboBoxLineItem
    {
        #region properties

        private Line m_line;

        public Line Line
        {
            get { return m_line; }
            set {
                // Assigning null throws here, so Line must be given a real line; the flag is
                // forced on every line the item holds.
                m_line= value;
                m_line.ignoreViewContext= true;
            }
        }
        #endregion

        public ComboBoxLineItem()
        {}

        /// <summary>
        /// draw a line in ComboBoxLinePattern
        /// </summary>
        /// <param name="e"></param>
        public virtual void Draw(DrawItemEventArgs e)
        {
            if (this.Line != null)
            {
                // the background color is the SystemColor.Menu
                Brush objBrushMenu = new SolidBrush(SystemColors.Menu);
                e.Graphics.FillRectangle(objBrushMenu, e.Bounds);
                objBrushMenu.Dispose();
                Brush objBrushControl = new SolidBrush(SystemColors.Control);

                // get the rect position of the drop down list
                Rectangle objRect = e.Bounds;
                // shift ring to middle
                int nOffsettXY = (int)(objRect.Height / 2.0);
                // Both ends sit half the row height in from the sides and down from the top. For
                // bounds at (0, 20) sized 120 × 16 the offset is 8, giving a line from (8, 28) to
                // (112, 28).
                Point objPointBegin = objRect.Location;
                Point objPointEnd   = new Point(objRect.Right, objRect.Location.Y);
                objPointBegin.Offset(nOffsettXY, nOffsettXY);
                objPointEnd.Offset(-nOffsettXY, nOffsettXY);

                if (m_line.Type.Type != LnType.Compound)
                {
                    LineCoord lineCoord = new LineCoord();
                    lineCoord.AddPoint(objPointBegin);
                    lineCoord.AddPoint(objPointEnd);
                    // Falls es ein Style ist, müssen die Punkte umgerechnet werde, da die Linie
                    // eigentlich durchgezeichnet wird
                    m_line.Coord = lineCoord;
                }
                else
                {
                    // The early return skips the Window and Highlight fills below, so compound
                    // previews stay on the menu-colored background whatever the selection state.
                    Line objLine = Helpers.UpdatePointsForPreview(this.Line, e.Bounds);
                    objLine.ignoreViewContext = true;
                    objLine.OnDraw(e.Graphics);
                    objBrushControl.Dispose();
                    return;
                }

                // the color of the pattern is the SystemColor.Window
                objBrushControl.Dispose();
                objBrushControl = new SolidBrush(SystemColors.Window);
                // This fill covers the earlier menu-colored fill of the same rectangle.
                e.Graphics.FillRectangle(objBrushControl, objRect);
                objBrushControl.Dispose();

                // check is the item selected?
                Color colForeground;
                if ((e.State & DrawItemState.Selected) != 0)
                {
                    Brush objBrushWindow = new SolidBrush(SystemColors.Highlight);
                    e.Graphics.FillRectangle(objBrushWindow, objRect);
                    objBrushWindow.Dispose();
                    // the color of the foreground is the SystemColor.HighlightText
                    colForeground = SystemColors.HighlightText;
                }
                else
                {
                    // the color of the foreground is the SystemColor.ControlText
                    colForeground = SystemColors.ControlText;
                }

                // Anti Aliasing aktivieren
                e.Graphics.SmoothingMode = SmoothingMode.HighQuality;

                // At first: Draw the pattern
				m_line.ignoreViewContext = true;
                // The held line's color is overwritten with the foreground chosen above on each
                // paint, so any color set earlier is lost.
                m_line.Color             = colForeground;
                m_line.OnDraw(e.Graphics);
            }
        }

        public override string ToString()
        {
            // Throws if Line was never set.
            return this.Line.ToString();
        }
    }
    #endregion
}
