/*
 * A button that holds a colour and shows it as a swatch: filling the face when the button has no
 * text or image, otherwise as a bar along its bottom edge. Clicking it drops down a palette
 * (ColorPalette selects the colour set); Automatic, when not empty, is the text of an entry that
 * picks Color.Transparent, and MoreColors, when not empty, the text of an entry that opens the
 * colour dialog (offered with the Normal set only). Changed is raised when the user picks a colour
 * and when SelectNearestAvailableColor moves the colour onto the palette, not when Color is set by
 * code.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ObdaRa.Coach.Controls
{
    public class ColorButton : Button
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

        private Color[] PaletteColors
        {
            get { return (this.colorPalette == ColorScheme.Basic6) ? ColorPalettes.Basic6 : ColorPalettes.Normal; }
        }

        /// <summary>
        /// Replaces the colour by the nearest colour of the current palette, e.g. orange by red
        /// with Basic6; raises Changed if the colour changes.
        /// </summary>
        public void SelectNearestAvailableColor()
        {
            Color nearest = ColorPalettes.FindNearest(PaletteColors, this.color);
            if (nearest.ToArgb() != this.color.ToArgb())
                SetColorByUser(nearest);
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

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            ShowPalette();
        }

        private void ShowPalette()
        {
            if (this.popup == null)
            {
                this.popup = new ColorPalettePopup();
                this.popup.ColorPicked += new EventHandler<ColorPickedEventArgs>(Popup_ColorPicked);
            }
            bool basic = (this.colorPalette == ColorScheme.Basic6);
            this.popup.Init(PaletteColors, basic ? ColorPalettes.Basic6Columns : ColorPalettes.NormalColumns,
                this.automatic, basic ? null : this.moreColors, this.color);
            this.popup.Show(this, new Point(0, this.Height));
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
                if (dlg.ShowDialog(FindForm()) == DialogResult.OK)
                    SetColorByUser(dlg.Color);
            }
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            Rectangle rect = this.ClientRectangle;
            if (this.Text.Length == 0 && this.Image == null && this.ImageIndex < 0 && String.IsNullOrEmpty(this.ImageKey))
                rect.Inflate(-5, -5);
            else
                rect = new Rectangle(rect.X + 5, rect.Bottom - 9, rect.Width - 10, 5);
            ColorPalettes.DrawSwatch(pevent.Graphics, rect, this.color, this.Enabled);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.popup != null)
            {
                this.popup.Dispose();
                this.popup = null;
            }
            base.Dispose(disposing);
        }
    }
}
