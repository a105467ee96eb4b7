/*
 * A label that shows a font: it names the font (family, size, style) and draws that name in the
 * font itself. A font too high for the label is drawn smaller, at the largest size that fits, so
 * the preview never gets cut. Setting PreviewFont to null clears the text and goes back to the
 * label's own font. The caller keeps ownership of the font it assigns.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ObdaRa.Coach.Controls
{
    public class FontLabel : Label
    {
        private Font previewFont;
        /// <summary>
        /// Smaller copy of previewFont made by this label; disposed when replaced.
        /// </summary>
        private Font fittedFont;

        public FontLabel()
        {
            this.AutoEllipsis = true;
        }

        [DefaultValue(null)]
        public Font PreviewFont
        {
            get { return this.previewFont; }
            set
            {
                this.previewFont = value;
                UpdatePreview();
            }
        }

        private void UpdatePreview()
        {
            Font oldFitted = this.fittedFont;
            this.fittedFont = null;
            if (this.previewFont == null)
            {
                this.Text = String.Empty;
                this.ResetFont();
            }
            else
            {
                this.Text = DescribeFont(this.previewFont);
                int maxHeight = this.ClientSize.Height - this.Padding.Vertical;
                if (maxHeight > 0 && this.previewFont.Height > maxHeight)
                {
                    float size = this.previewFont.Size * maxHeight / this.previewFont.Height;
                    this.fittedFont = new Font(this.previewFont.FontFamily, Math.Max(size, 1f), this.previewFont.Style, this.previewFont.Unit);
                    this.Font = this.fittedFont;
                }
                else
                {
                    this.Font = this.previewFont;
                }
            }
            if (oldFitted != null)
                oldFitted.Dispose();
        }

        /// <summary>
        /// For example "Verdana, 10 pt" or "Arial, 12.5 pt, Bold, Italic".
        /// </summary>
        private static string DescribeFont(Font font)
        {
            string text = String.Format("{0}, {1:0.##} pt", font.Name, font.SizeInPoints);
            if (font.Style != FontStyle.Regular)
                text += ", " + font.Style.ToString();
            return text;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (this.previewFont != null)
                UpdatePreview();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing && this.fittedFont != null)
            {
                this.fittedFont.Dispose();
                this.fittedFont = null;
            }
        }
    }
}
