/*
 * The tool-strip form of ColorButton: a split button whose image is underlined with the current
 * colour. The arrow drops down the colour palette; a click on the button itself applies the
 * current colour again. Changed is raised in both cases, and after a pick from the palette or the
 * colour dialog, but not when Color is set by code. Automatic, MoreColors and ColorPalette work as
 * in ColorButton.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ObdaRa.Coach.Controls
{
    public class ToolStripColorButton : ToolStripSplitButton
    {
        public enum ColorScheme
        {
            Normal,
            Basic6
        }

        private Color color = Color.Black;
        private string automatic = String.Empty;
        private string moreColors = "More Colors...";
        private ColorScheme colorPalette = ColorScheme.Normal;
        private ColorPalettePopup popup;

        public event EventHandler Changed;

        public ToolStripColorButton()
        {
            this.popup = new ColorPalettePopup();
            this.popup.ColorPicked += new EventHandler<ColorPickedEventArgs>(Popup_ColorPicked);
            this.DropDown = this.popup;
        }

        public Color Color
        {
            get { return this.color; }
            set
            {
                this.color = value;
                Invalidate();
            }
        }

        [DefaultValue("")]
        public string Automatic
        {
            get { return this.automatic; }
            set { this.automatic = value; }
        }

        [DefaultValue("More Colors...")]
        public string MoreColors
        {
            get { return this.moreColors; }
            set { this.moreColors = value; }
        }

        [DefaultValue(ColorScheme.Normal)]
        public ColorScheme ColorPalette
        {
            get { return this.colorPalette; }
            set { this.colorPalette = value; }
        }

        protected virtual void OnChanged(EventArgs e)
        {
            EventHandler handler = Changed;
            if (handler != null)
                handler(this, e);
        }

        private void SetColorByUser(Color newColor)
        {
            this.Color = newColor;
            OnChanged(EventArgs.Empty);
        }

        protected override void OnButtonClick(EventArgs e)
        {
            base.OnButtonClick(e);
            OnChanged(EventArgs.Empty);
        }

        protected override void OnDropDownShow(EventArgs e)
        {
            bool basic = (this.colorPalette == ColorScheme.Basic6);
            this.popup.Init(basic ? ColorPalettes.Basic6 : ColorPalettes.Normal,
                basic ? ColorPalettes.Basic6Columns : ColorPalettes.NormalColumns,
                this.automatic, basic ? null : this.moreColors, this.color);
            base.OnDropDownShow(e);
        }

        private void Popup_ColorPicked(object sender, ColorPickedEventArgs e)
        {
            if (!e.MoreColors)
            {
                SetColorByUser(e.Color);
                return;
            }
            using (ColorDialog dlg = new ColorDialog())
            {
                dlg.FullOpen = true;
                dlg.Color = this.color;
                IWin32Window owner = (this.Owner != null) ? this.Owner.FindForm() : null;
                if (dlg.ShowDialog(owner) == DialogResult.OK)
                    SetColorByUser(dlg.Color);
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // The base disposes only a drop-down it made itself.
            if (disposing && this.popup != null)
            {
                this.popup.Dispose();
                this.popup = null;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle button = this.ButtonBounds;
            Rectangle bar = new Rectangle(button.X + 3, button.Bottom - 6, button.Width - 6, 4);
            ColorPalettes.DrawSwatch(e.Graphics, bar, this.color, this.Enabled);
        }
    }
}
