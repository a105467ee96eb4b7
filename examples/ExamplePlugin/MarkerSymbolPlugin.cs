/*
 * Symbol plug-in (job D5): asks for a short label and draws a round player marker with it, in the
 * colour and size of its settings. The picture is written as a PNG named after the label into a
 * temporary folder of its own, and that path goes back to the program, which adds it as a symbol.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

using ObdaRa.Coach.Plugins;
using ObdaRa.Coach.Plugins.Utils;

namespace ObdaRa.Coach.ExamplePlugin
{
    /// <summary>
    /// The constructor's values are the defaults: a marker 64 pixels wide and high, filled royal
    /// blue.
    /// </summary>
    public class MarkerSymbolSettings
    {
        public MarkerSymbolSettings()
        {
            MarkerColor = Color.RoyalBlue;
            SizeInPixels = 64;
        }

        [Description("Fill colour of the marker.")]
        public Color MarkerColor { get; set; }

        [Description("Width and height of the symbol picture.")]
        public int SizeInPixels { get; set; }
    }

    /// <summary>
    /// Exported through MEF under the ICAPlugin contract, so a composition container looking for
    /// plug-ins finds it and reaches the symbol interface by casting.
    /// </summary>
    [Export(typeof(ICAPlugin))]
    [PluginMetaDescription(0, true, PluginType.Symbole)]
    public class MarkerSymbolPlugin : ExamplePluginBase<MarkerSymbolSettings>, ICASymbolPlugin
    {
        public override string Name
        {
            get { return "Marker"; }
        }

        public override string Description
        {
            get { return "Creates a round player marker with a label."; }
        }

        /// <summary>The path of the new PNG file, or null when the user cancels.</summary>
        public string CreateSymbol(Form parent)
        {
            // A cancelled dialog gives null and an all-blank label gives an empty string after
            // trimming; both end here with null, and no folder or file is made.
            string label = AskLabel(parent);
            if (string.IsNullOrEmpty(label))
                return null;

            // Sizes below 8 pixels are raised to 8 so that the ellipse (size - 3) and the font
            // (size / 3) stay positive; a setting of 0 draws an 8-pixel marker with a font of
            // about 2.7 pixels.
            int size = Math.Max(Settings.SizeInPixels, 8);
            // A new randomly named folder for each call lets the file carry the bare label as its
            // name without clashing with an earlier symbol of the same label.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string fileName = label;
            // Characters not allowed in file names become underscores, so the label "A/B" is saved
            // as "A_B.png" while the picture still shows "A/B".
            foreach (char c in Path.GetInvalidFileNameChars())
                fileName = fileName.Replace(c, '_');
            string file = Path.Combine(dir, fileName + ".png");

            using (Bitmap bitmap = new Bitmap(size, size))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                using (Brush fill = new SolidBrush(Settings.MarkerColor))
                using (Font font = new Font(FontFamily.GenericSansSerif, size / 3f, FontStyle.Bold, GraphicsUnit.Pixel))
                using (StringFormat center = new StringFormat())
                {
                    g.SmoothingMode = SmoothingMode.HighQuality;
                    g.Clear(Color.Transparent);
                    // The circle is inset by one pixel and shrunk by three so its black outline
                    // stays inside the bitmap; at 64 pixels it spans 1 to 62.
                    g.FillEllipse(fill, 1, 1, size - 3, size - 3);
                    g.DrawEllipse(Pens.Black, 1, 1, size - 3, size - 3);
                    center.Alignment = StringAlignment.Center;
                    center.LineAlignment = StringAlignment.Center;
                    // Both alignments are centred, so the white label sits in the middle of the
                    // whole square.
                    g.DrawString(label, font, Brushes.White, new RectangleF(0, 0, size, size), center);
                }
                // The bitmap is saved after the Graphics is disposed, so all drawing is in it; PNG
                // keeps the alpha channel, so the corners cleared to transparent stay transparent.
                bitmap.Save(file, ImageFormat.Png);
            }
            return file;
        }

        private static string AskLabel(Form parent)
        {
            using (Form form = new Form())
            {
                // MaxLength caps the typed label at three characters.
                TextBox text = new TextBox() { Left = 12, Top = 12, Width = 200, MaxLength = 3 };
                Button ok = new Button() { Text = "OK", DialogResult = DialogResult.OK, Left = 56, Top = 44, Width = 75 };
                Button cancel = new Button() { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 137, Top = 44, Width = 75 };
                form.Text = "Marker label";
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.ShowInTaskbar = false;
                form.StartPosition = FormStartPosition.CenterParent;
                form.ClientSize = new Size(224, 79);
                form.Controls.AddRange(new Control[] { text, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                // Enter and Escape act through AcceptButton and CancelButton; any result but OK,
                // including closing the window, gives null.
                return form.ShowDialog(parent) == DialogResult.OK ? text.Text.Trim() : null;
            }
        }
    }
}
