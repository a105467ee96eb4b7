using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObdaRa.Coach.Drawing;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Graph;
using ObdaRa.Coach.RichText;
using Xunit;

namespace ObdaRa.Coach.Tests.Coach
{
    /// <summary>Text boxes and their rich text: jobs F1 and F2.</summary>
    [Collection("Coach")]
    public class TextTests : IDisposable
    {
        readonly GraphView view;

        public TextTests(CoachFixture fixture)
        {
            view = BoardHelper.NewBoard();
        }

        public void Dispose()
        {
            BoardHelper.CloseBoard();
        }

        /// <summary>Types into the text dialog, runs the given toolbar buttons and presses OK.</summary>
        static Action<Form> Write(string text, params string[] buttons)
        {
            return form =>
            {
                RichTextBoxEx box = BoardHelper.AllControls(form).OfType<RichTextBoxEx>().First();
                ToolStripItem[] tools = BoardHelper.AllControls(form).OfType<RichTextToolStrip>().First().Items.Cast<ToolStripItem>().ToArray();
                BoardHelper.Later(() =>
                {
                    box.SelectAll();
                    if (text != null)
                    {
                        box.SelectedText = text;
                        box.SelectAll();
                    }
                    foreach (string tag in buttons)
                        tools.First(t => (t.Tag as string) == tag).PerformClick();
                    ((Button)BoardHelper.AllControls(form).First(c => c.Name == "buttonOK")).PerformClick();
                });
            };
        }

        // F1, F2: the text tool opens the text dialog; what is typed becomes the item's text, and
        // a double click edits it again, here making it bold.
        [Fact]
        public void TextToolWritesTextAndDoubleClickFormatsIt()
        {
            GraphItemRichText text = null;
            Assert.Empty(Dialogs.Answer(() => text = (GraphItemRichText)BoardHelper.Draw(CmdId.IDTool_RichText, new Point(50, 50), new Point(250, 120)),
                Write("Pass and move")));
            Assert.Equal("Pass and move", text.PlainText.TrimEnd());
            Assert.DoesNotContain("\\b", text.RichText);
            using (Bitmap drawn = text.DrawToBitmap(DrawTarget.Bitmap, DrawFlags.Normal, true))
                Assert.Contains(Enumerable.Range(0, drawn.Width).SelectMany(x => Enumerable.Range(0, drawn.Height).Select(y => drawn.GetPixel(x, y))),
                    c => c.A > 128 && c.GetBrightness() < 0.5);

            Assert.Empty(Dialogs.Answer(() => DrawToolManager.Tool.OnLeftButtonDblClk(view, new Point(100, 80)),
                Write(null, "RichTextFontBold")));
            Assert.Equal("Pass and move", text.PlainText.TrimEnd());
            Assert.Contains("\\b", text.RichText);
            Assert.False(text.EditMode);
        }
    }
}
