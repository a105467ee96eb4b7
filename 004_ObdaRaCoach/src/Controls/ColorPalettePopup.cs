/*
 * The drop-down palette shared by ColorButton and ToolStripColorButton. It shows a grid of colour
 * swatches, optionally topped by an "automatic" entry that stands for Color.Transparent and
 * followed by a "more colours" entry that lets the owner open the colour dialog; an entry is left
 * out when its text is empty. The current colour is framed. Clicking an entry closes the palette
 * and raises ColorPicked. ColorPalettes holds the two colour sets the buttons offer: Normal, 40
 * colours in 8 columns, and Basic6, the six colours of the colour-replacement toolbar.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ObdaRa.Coach.Controls
{
    /// <summary>
    /// Both the popup's PaletteControl and ToolStripColorButton's colour bar draw through
    /// DrawSwatch, so a change there changes both.
    /// </summary>
    internal static class ColorPalettes
    {
        /// <summary>
        /// Laid out row by row: PaletteControl.Init counts rows as (40 + 8 - 1) / 8 = 5, so the 40
        /// entries fill exactly 5 full rows.
        /// </summary>
        public static readonly Color[] Normal = new Color[] {
            Color.FromArgb(0, 0, 0),       Color.FromArgb(153, 51, 0),    Color.FromArgb(51, 51, 0),     Color.FromArgb(0, 51, 0),
            Color.FromArgb(0, 51, 102),    Color.FromArgb(0, 0, 128),     Color.FromArgb(51, 51, 153),   Color.FromArgb(51, 51, 51),
            Color.FromArgb(128, 0, 0),     Color.FromArgb(255, 102, 0),   Color.FromArgb(128, 128, 0),   Color.FromArgb(0, 128, 0),
            Color.FromArgb(0, 128, 128),   Color.FromArgb(0, 0, 255),     Color.FromArgb(102, 102, 153), Color.FromArgb(128, 128, 128),
            Color.FromArgb(255, 0, 0),     Color.FromArgb(255, 153, 0),   Color.FromArgb(153, 204, 0),   Color.FromArgb(51, 153, 102),
            Color.FromArgb(51, 204, 204),  Color.FromArgb(51, 102, 255),  Color.FromArgb(128, 0, 128),   Color.FromArgb(153, 153, 153),
            Color.FromArgb(255, 0, 255),   Color.FromArgb(255, 204, 0),   Color.FromArgb(255, 255, 0),   Color.FromArgb(0, 255, 0),
            Color.FromArgb(0, 255, 255),   Color.FromArgb(0, 204, 255),   Color.FromArgb(153, 51, 102),  Color.FromArgb(192, 192, 192),
            Color.FromArgb(255, 153, 204), Color.FromArgb(255, 204, 153), Color.FromArgb(255, 255, 153), Color.FromArgb(204, 255, 204),
            Color.FromArgb(204, 255, 255), Color.FromArgb(153, 204, 255), Color.FromArgb(204, 153, 255), Color.FromArgb(255, 255, 255)
        };
        /// <summary>
        /// Must match how Normal is laid out; the popup places index i at column i % 8 and row i /
        /// 8, so index 9 lands in row 1, column 1.
        /// </summary>
        public const int NormalColumns = 8;

        /// <summary>
        /// The colours of the colour-replacement buttons of the main window, in their order.
        /// </summary>
        public static readonly Color[] Basic6 = new Color[] {
            Color.Red, Color.Green, Color.Blue, Color.Yellow, Color.White, Color.Black
        };
        /// <summary>
        /// Equal to the number of Basic6 colours, so they show as a single row.
        /// </summary>
        public const int Basic6Columns = 6;

        /// <summary>
        /// The colour of the set closest to color (by RGB distance); alpha is not compared.
        /// </summary>
        public static Color FindNearest(Color[] colors, Color color)
        {
            // Starting from the input means an empty set returns color itself.
            Color nearest = color;
            // Any squared distance is at most 3 * 255 * 255 = 195075, so the first colour of a
            // non-empty set always beats this start value.
            int bestDistance = int.MaxValue;
            foreach (Color c in colors)
            {
                int dr = c.R - color.R;
                int dg = c.G - color.G;
                int db = c.B - color.B;
                // Squared distance; the square root is left out because only the order matters.
                // Example: (250, 10, 10) against Red (255, 0, 0) gives 25 + 100 + 100 = 225.
                int distance = dr * dr + dg * dg + db * db;
                // Strict less-than keeps the earlier colour on a tie, so the order of the set
                // decides ties.
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    nearest = c;
                }
            }
            return nearest;
        }

        /// <summary>
        /// Fills rect with the colour; a (partly) transparent colour is laid over a checkerboard so
        /// that it can be told apart from an opaque one.
        /// </summary>
        public static void DrawSwatch(Graphics g, Rectangle rect, Color color, bool enabled)
        {
            // An inset can leave nothing to draw, e.g. the tool-strip bar of width button.Width -
            // 6 on a button narrower than 6 pixels.
            if (rect.Width <= 0 || rect.Height <= 0)
                return;
            // The checkerboard goes down first so the partly transparent fill blends over it; for
            // alpha 0 only the checkerboard stays visible.
            if (color.A < 255)
            {
                using (Brush checker = new HatchBrush(HatchStyle.SmallCheckerBoard, Color.LightGray, Color.White))
                    g.FillRectangle(checker, rect);
            }
            // A disabled swatch is lightened but keeps its alpha, so a transparent colour still
            // shows the checkerboard.
            Color fill = enabled ? color : Color.FromArgb(color.A, ControlPaint.Light(color));
            using (Brush brush = new SolidBrush(fill))
                g.FillRectangle(brush, rect);
            // Width - 1 and Height - 1 because DrawRectangle covers one pixel past the given size;
            // without it the right and bottom edges fall outside rect.
            g.DrawRectangle(enabled ? SystemPens.ControlDark : SystemPens.ControlLight,
                rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
        }
    }

    /// <summary>
    /// Carries one pick from the palette to the ColorPicked handlers; it has no setters, so it
    /// cannot change after construction.
    /// </summary>
    internal class ColorPickedEventArgs : EventArgs
    {
        private Color color;
        private bool moreColors;

        public ColorPickedEventArgs(Color color, bool moreColors)
        {
            this.color = color;
            this.moreColors = moreColors;
        }

        /// <summary>
        /// For the automatic entry this is Color.Transparent; for the more-colours entry it is the
        /// colour the palette was opened with.
        /// </summary>
        public Color Color { get { return this.color; } }
        /// <summary>
        /// The "more colours" entry was chosen; the owner opens the colour dialog.
        /// </summary>
        public bool MoreColors { get { return this.moreColors; } }
    }

    /// <summary>
    /// Holds one PaletteControl as its only item; Init has to run before each show so the host
    /// takes the palette's new size.
    /// </summary>
    internal class ColorPalettePopup : ToolStripDropDown
    {
        private PaletteControl palette;
        private ToolStripControlHost host;

        public event EventHandler<ColorPickedEventArgs> ColorPicked;

        public ColorPalettePopup()
        {
            // The control gets a back reference so that its mouse handling can call OnPicked.
            this.palette = new PaletteControl(this);
            this.host = new ToolStripControlHost(this.palette);
            // AutoSize is off so the host keeps exactly the size copied from the palette in Init,
            // with no margin or padding around it.
            this.host.AutoSize = false;
            this.host.ControlAlign = ContentAlignment.TopLeft;
            this.host.Margin = Padding.Empty;
            this.host.Padding = Padding.Empty;
            this.Padding = Padding.Empty;
            this.Items.Add(this.host);
        }

        /// <summary>
        /// Sets up the entries before the palette is shown.
        /// </summary>
        public void Init(Color[] colors, int columns, string automaticText, string moreColorsText, Color selected)
        {
            this.palette.Init(colors, columns, automaticText, moreColorsText, selected);
            // The palette's Init recomputes its Size from the entries, so the host size is copied
            // only after it; otherwise the drop-down keeps the previous size.
            this.host.Size = this.palette.Size;
        }

        private void OnPicked(Color color, bool moreColors)
        {
            // The palette is closed before the handlers run, so a handler that opens the colour
            // dialog does so with the drop-down already gone.
            Close(ToolStripDropDownCloseReason.ItemClicked);
            // Copied into a local so that a handler removed between the null check and the call
            // cannot leave a null delegate.
            EventHandler<ColorPickedEventArgs> handler = ColorPicked;
            if (handler != null)
                handler(this, new ColorPickedEventArgs(color, moreColors));
        }

        /// <summary>
        /// Draws and hit-tests its entries itself; all geometry comes from the constants below and
        /// the current Size, so Init, the bounds properties and CellBounds must stay in step.
        /// </summary>
        private class PaletteControl : Control
        {
            private const int Border = 4;
            private const int CellSize = 18;
            private const int SwatchInset = 3;
            private const int TextRowHeight = 22;
            /// <summary>
            /// Negative sentinels for hit results and hotIndex, kept apart from swatch indexes,
            /// which run from 0 up.
            /// </summary>
            private const int IndexAutomatic = -2;
            private const int IndexMoreColors = -3;
            private const int IndexNone = -1;

            private ColorPalettePopup owner;
            /// <summary>
            /// Empty rather than null so the paint and hit-test loops work before Init.
            /// </summary>
            private Color[] colors = new Color[0];
            /// <summary>
            /// Starts at 1 so the % and / in CellBounds never divide by zero before Init.
            /// </summary>
            private int columns = 1;
            private string automaticText;
            private string moreColorsText;
            private Color selected;
            /// <summary>
            /// Index under the mouse, or a sentinel; OnPaint and DrawTextEntry highlight the entry
            /// it names.
            /// </summary>
            private int hotIndex = IndexNone;

            public PaletteControl(ColorPalettePopup owner)
            {
                this.owner = owner;
                SetStyle(ControlStyles.AllPaintingInWmPaint
                    | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
                this.BackColor = SystemColors.Menu;
                this.Font = SystemFonts.MenuFont;
            }

            public void Init(Color[] colors, int columns, string automaticText, string moreColorsText, Color selected)
            {
                this.colors = colors;
                // Clamped so that a zero or negative column count cannot reach the divisions
                // below.
                this.columns = Math.Max(1, columns);
                this.automaticText = automaticText;
                this.moreColorsText = moreColorsText;
                this.selected = selected;
                this.hotIndex = IndexNone;
                // Ceiling division: 40 colours in 8 columns give 5 rows, 6 in 6 give 1, and 7 in 6
                // give 2.
                int rows = (colors.Length + this.columns - 1) / this.columns;
                // For Normal with no text rows: 2 * 4 + 8 * 18 = 152 wide and 2 * 4 + 5 * 18 = 98
                // high.
                int width = 2 * Border + this.columns * CellSize;
                int height = 2 * Border + rows * CellSize;
                if (HasAutomatic)
                {
                    // The automatic row also holds a square swatch TextRowHeight wide, hence the
                    // extra TextRowHeight and one more Border in its width.
                    height += TextRowHeight + Border;
                    width = Math.Max(width, 3 * Border + TextRowHeight + TextRenderer.MeasureText(this.automaticText, this.Font).Width);
                }
                if (HasMoreColors)
                {
                    height += TextRowHeight + Border;
                    // The widest of the grid and the text rows wins, so a long label widens the
                    // whole palette while the grid stays at the left.
                    width = Math.Max(width, 3 * Border + TextRenderer.MeasureText(this.moreColorsText, this.Font).Width);
                }
                this.Size = new Size(width, height);
                Invalidate();
            }

            private bool HasAutomatic { get { return !String.IsNullOrEmpty(this.automaticText); } }
            private bool HasMoreColors { get { return !String.IsNullOrEmpty(this.moreColorsText); } }

            /// <summary>
            /// The top row at Border; HitTest and OnPaint use it only when HasAutomatic.
            /// </summary>
            private Rectangle AutomaticBounds
            {
                get { return new Rectangle(Border, Border, this.Width - 2 * Border, TextRowHeight); }
            }

            /// <summary>
            /// The grid moves down by one text row plus a Border when the automatic row exists,
            /// matching the height Init adds for it.
            /// </summary>
            private int GridTop
            {
                get { return HasAutomatic ? Border + TextRowHeight + Border : Border; }
            }

            /// <summary>
            /// Anchored to the bottom edge, so it relies on Init having added this row to the
            /// height.
            /// </summary>
            private Rectangle MoreColorsBounds
            {
                get { return new Rectangle(Border, this.Height - Border - TextRowHeight, this.Width - 2 * Border, TextRowHeight); }
            }

            private Rectangle CellBounds(int index)
            {
                // Row-major: with 8 columns and no automatic row, index 10 sits at x = 4 + 2 * 18
                // = 40, y = 4 + 1 * 18 = 22.
                return new Rectangle(Border + (index % this.columns) * CellSize,
                    GridTop + (index / this.columns) * CellSize, CellSize, CellSize);
            }

            private int HitTest(Point pt)
            {
                // The text rows do not overlap the grid, so testing them first decides nothing.
                if (HasAutomatic && AutomaticBounds.Contains(pt))
                    return IndexAutomatic;
                if (HasMoreColors && MoreColorsBounds.Contains(pt))
                    return IndexMoreColors;
                // Points in the border, or right of a short last row, fall through to IndexNone.
                for (int i = 0; i < this.colors.Length; i++)
                {
                    if (CellBounds(i).Contains(pt))
                        return i;
                }
                return IndexNone;
            }

            protected override void OnMouseMove(MouseEventArgs e)
            {
                base.OnMouseMove(e);
                int index = HitTest(e.Location);
                // Repaints only when the hovered entry changes, not on every mouse move.
                if (index != this.hotIndex)
                {
                    this.hotIndex = index;
                    Invalidate();
                }
            }

            protected override void OnMouseLeave(EventArgs e)
            {
                base.OnMouseLeave(e);
                // Clears the highlight once the pointer leaves the control.
                this.hotIndex = IndexNone;
                Invalidate();
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp(e);
                // Only a left-button release picks; any other button does nothing.
                if (e.Button != MouseButtons.Left)
                    return;
                int index = HitTest(e.Location);
                // A release outside every entry picks nothing and leaves the palette open; the
                // more-colours entry passes the opening colour and leaves the choice to the owner.
                if (index == IndexAutomatic)
                    this.owner.OnPicked(Color.Transparent, false);
                else if (index == IndexMoreColors)
                    this.owner.OnPicked(this.selected, true);
                else if (index >= 0)
                    this.owner.OnPicked(this.colors[index], false);
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                Graphics g = e.Graphics;
                // With UserPaint and AllPaintingInWmPaint set, this clear is the only background
                // drawing, so it must cover the whole area.
                g.Clear(this.BackColor);

                if (HasAutomatic)
                {
                    Rectangle rect = AutomaticBounds;
                    // Any colour with alpha 0 counts as automatic, not only Color.Transparent
                    // itself.
                    bool isSelected = this.selected.A == 0;
                    // An indent equal to the row height keeps the text right of the square swatch
                    // area.
                    DrawTextEntry(g, rect, rect.Height, this.automaticText, IndexAutomatic, isSelected);
                    // A 22-pixel row inset by 3 on each side gives a 16 by 16 swatch.
                    Rectangle swatch = new Rectangle(rect.X + SwatchInset, rect.Y + SwatchInset, rect.Height - 2 * SwatchInset, rect.Height - 2 * SwatchInset);
                    ColorPalettes.DrawSwatch(g, swatch, Color.Transparent, true);
                }

                for (int i = 0; i < this.colors.Length; i++)
                {
                    Rectangle cell = CellBounds(i);
                    // Compared by ToArgb so that a named colour matches an equal FromArgb value; a
                    // transparent selection frames no cell, since it belongs to the automatic row.
                    bool isSelected = this.selected.A != 0 && this.colors[i].ToArgb() == this.selected.ToArgb();
                    if (i == this.hotIndex || isSelected)
                    {
                        // One pixel smaller than the cell so the outline stays inside it.
                        Rectangle frame = new Rectangle(cell.X, cell.Y, cell.Width - 1, cell.Height - 1);
                        // Hover fills the whole cell; the selection alone only frames it.
                        if (i == this.hotIndex)
                            g.FillRectangle(SystemBrushes.Highlight, cell);
                        g.DrawRectangle(SystemPens.ControlText, frame);
                    }
                    // The swatch sits 3 pixels inside the cell, 18 - 6 = 12 pixels square, leaving
                    // the highlight and frame visible around it.
                    cell.Inflate(-SwatchInset, -SwatchInset);
                    ColorPalettes.DrawSwatch(g, cell, this.colors[i], true);
                }

                // Indent 0 centres the text across the full row, and this row is never drawn as
                // selected.
                if (HasMoreColors)
                    DrawTextEntry(g, MoreColorsBounds, 0, this.moreColorsText, IndexMoreColors, false);
            }

            /// <summary>
            /// The text is centred in the row right of indent, which leaves room for a swatch.
            /// </summary>
            private void DrawTextEntry(Graphics g, Rectangle rect, int indent, string text, int index, bool isSelected)
            {
                Color textColor = SystemColors.MenuText;
                // Hover swaps to the highlight background and its matching text colour.
                if (index == this.hotIndex)
                {
                    g.FillRectangle(SystemBrushes.Highlight, rect);
                    textColor = SystemColors.HighlightText;
                }
                if (index == this.hotIndex || isSelected)
                    g.DrawRectangle(SystemPens.ControlText, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
                // Starts right of indent, so the text centres in the space left beside the swatch.
                Rectangle textRect = new Rectangle(rect.X + indent, rect.Y, rect.Width - indent, rect.Height);
                TextRenderer.DrawText(g, text, this.Font, textRect, textColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
        }
    }
}
