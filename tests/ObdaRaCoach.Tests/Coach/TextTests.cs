using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObdaRa.Coach.Doc;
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

        // F2: a word set in Arial 16 from the text toolbar and its paragraph centred keep their
        // format when the document is saved and opened again, and are drawn so on the board.
        [Fact]
        public void FontSizeAndCentreAreSavedAndDrawn()
        {
            DocTree.Tree.Load();
            DocNode node = BoardHelper.StoreDoc(DocTree.Tree.FolderContents, "F2 text", DocNodeType.DocExercise, 0);
            AppData.DocMgr.OpenDoc(node);
            string arial;
            using (Font font = new Font("Arial", 16))
                arial = font.Name;
            Assert.Empty(Dialogs.Answer(() => BoardHelper.Draw(CmdId.IDTool_RichText, new Point(50, 50), new Point(350, 120)), form =>
            {
                RichTextBoxEx box = BoardHelper.AllControls(form).OfType<RichTextBoxEx>().First();
                RichTextToolStrip tools = BoardHelper.AllControls(form).OfType<RichTextToolStrip>().First();
                BoardHelper.Later(() =>
                {
                    box.SelectAll();
                    box.SelectedText = "Pass and move";
                    box.Select(0, 4);
                    ((ToolStripComboBox)tools.Items["tbComboFont"]).SelectedItem = arial;
                    ((ToolStripComboBox)tools.Items["tbComboFontSize"]).SelectedItem = "16";
                    tools.Items.Cast<ToolStripItem>().First(t => (t.Tag as string) == "RichTextAlignCenter").PerformClick();
                    ((Button)BoardHelper.AllControls(form).First(c => c.Name == "buttonOK")).PerformClick();
                });
            }));
            Assert.Empty(Dialogs.Answer(() => BoardHelper.Invoke(CmdId.FileSave)));
            Assert.Empty(Dialogs.Answer(() => BoardHelper.Invoke(CmdId.FileClose)));

            GraphItemRichText text = AppData.DocMgr.OpenDoc(node).Doc.RootItem.Children.OfType<GraphItemRichText>().Single();
            Assert.Contains(arial + ";", text.RichText);
            Assert.Contains("\\fs32", text.RichText);
            Assert.Contains("\\qc", text.RichText);
            // Drawn twice, as repaints draw it: the second drawing is checked.
            text.DrawToBitmap(DrawTarget.Bitmap, DrawFlags.Normal, true).Dispose();
            using (Bitmap drawn = text.DrawToBitmap(DrawTarget.Bitmap, DrawFlags.Normal, true))
            {
                Point[] dark = Enumerable.Range(0, drawn.Width).SelectMany(x => Enumerable.Range(0, drawn.Height).Select(y => new Point(x, y)))
                    .Where(p => drawn.GetPixel(p.X, p.Y).A > 128 && drawn.GetPixel(p.X, p.Y).GetBrightness() < 0.5).ToArray();
                int left = dark.Min(p => p.X), right = drawn.Width - 1 - dark.Max(p => p.X);
                Assert.InRange(left - right, -8, 8);
                Assert.True(left > 40, "The line is drawn centred, not from the left edge.");
            }
        }

        // F2: a text of more than 255 characters keeps all of them when the document is saved
        // and opened again.
        [Fact]
        public void LongTextIsKeptWhenSavedAndOpened()
        {
            DocTree.Tree.Load();
            DocNode node = BoardHelper.StoreDoc(DocTree.Tree.FolderContents, "F2 long text", DocNodeType.DocExercise, 0);
            AppData.DocMgr.OpenDoc(node);
            string plain = string.Join(" ", Enumerable.Repeat("Pass and move.", 20));
            Assert.Empty(Dialogs.Answer(() => ((GraphItemRichText)BoardHelper.Draw(CmdId.IDTool_RichText, new Point(50, 50), new Point(350, 150))).PlainText = plain,
                Write("x")));
            Assert.Empty(Dialogs.Answer(() => BoardHelper.Invoke(CmdId.FileSave)));
            Assert.Empty(Dialogs.Answer(() => BoardHelper.Invoke(CmdId.FileClose)));

            GraphItemRichText text = AppData.DocMgr.OpenDoc(node).Doc.RootItem.Children.OfType<GraphItemRichText>().Single();
            Assert.Equal(plain, text.PlainText.TrimEnd());
        }

        /// <summary>
        /// Runs the user's edit in the text dialog a moment after it is up, then presses the named
        /// button; an error raised by the edit, or a message box where the dialog was awaited, is
        /// added to errors.
        /// </summary>
        static Action<Form> Edit(System.Collections.Generic.List<string> errors, Action<RichTextBoxEx> edit, string button)
        {
            return form =>
            {
                RichTextBoxEx box = BoardHelper.AllControls(form).OfType<RichTextBoxEx>().FirstOrDefault();
                if (box == null)
                {
                    errors.Add(form.Text + ": " + string.Join(" | ", BoardHelper.AllControls(form).Select(c => c.Text)));
                    form.DialogResult = DialogResult.Cancel;
                    return;
                }
                BoardHelper.Later(() =>
                {
                    try
                    {
                        edit(box);
                    }
                    catch (Exception e)
                    {
                        errors.Add(e.ToString());
                    }
                    ((Button)BoardHelper.AllControls(form).First(c => c.Name == button)).PerformClick();
                });
            };
        }

        const string Formatted = @"{\rtf1\ansi\deff0{\fonttbl{\f0 DejaVu Serif;}}\pard\qc\f0\fs40 Pass and \b move\b0\par\pard\qr\b Shoot}";

        /// <summary>A stored text in DejaVu Serif 20, one paragraph centred and one right aligned, each ending in a bold word.</summary>
        GraphItemRichText FormattedText()
        {
            GraphItemRichText text = null;
            Assert.Empty(Dialogs.Answer(() => text = (GraphItemRichText)BoardHelper.Draw(CmdId.IDTool_RichText, new Point(50, 50), new Point(350, 150)),
                Write("x")));
            text.SetRichText(Formatted, "Pass and move\nShoot");
            return text;
        }

        // F2: a stored formatted text opened again in the dialog shows its face, size and bold
        // word, on the toolbar from the start (at the caret), and keeps them, its alignments and
        // its paragraphs when a character is typed and OK pressed.
        [Fact]
        public void ReopenedTextKeepsItsFormat()
        {
            GraphItemRichText text = FormattedText();
            var errors = new System.Collections.Generic.List<string>();
            string opened = null, shown = null;
            Assert.Empty(Dialogs.Answer(() => DrawToolManager.Tool.OnLeftButtonDblClk(view, new Point(100, 80)), Edit(errors, box =>
            {
                RichTextToolStrip tools = BoardHelper.AllControls(box.FindForm()).OfType<RichTextToolStrip>().First();
                opened = tools.SelectedFontName + " " + tools.SelectedFontSize + " " + ((ToolStripButton)tools.Items.Cast<ToolStripItem>().First(t => (t.Tag as string) == "RichTextFontBold")).Checked;
                box.Select(9, 4);
                shown = box.SelectedText + " " + box.SelectionFace + " " + box.SelectionSize + " " + box.SelectionBold;
                box.Select(0, 0);
                box.SelectedText = "A";
            }, "buttonOK")));
            Assert.Empty(errors);
            Assert.Equal("DejaVu Serif 20 True", opened);
            Assert.Equal("move DejaVu Serif 20 True", shown);
            Assert.Equal("APass and move\nShoot", text.PlainText);
            foreach (string format in new[] { "DejaVu Serif;", "\\fs40", "\\b ", "\\qc", "\\qr" })
                Assert.Contains(format, text.RichText);
            Assert.DoesNotContain("DejaVu Sans", text.RichText);
        }

        // F2: Cancel in the dialog of a stored text, after a character is typed, closes it
        // without an error and leaves the text as it was.
        [Fact]
        public void CancelledEditLeavesTextUnchanged()
        {
            GraphItemRichText text = FormattedText();
            var errors = new System.Collections.Generic.List<string>();
            Assert.Empty(Dialogs.Answer(() => DrawToolManager.Tool.OnLeftButtonDblClk(view, new Point(100, 80)), Edit(errors, box =>
            {
                box.Select(0, 0);
                box.SelectedText = "A";
            }, "buttonCancel")));
            Assert.Empty(errors);
            Assert.Equal(Formatted, text.RichText);
            Assert.False(text.EditMode);
        }

        // F2: a word typed over the selected initial text of a new text, then a line break (the
        // keys as the message loop hands them over), raise no error.
        [Fact]
        public void LineBreakTypedInNewText()
        {
            GraphItemRichText text = null;
            var errors = new System.Collections.Generic.List<string>();
            System.Reflection.MethodInfo wndProc = typeof(RichTextBox).GetMethod("WndProc", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            Assert.Empty(Dialogs.Answer(() => text = (GraphItemRichText)BoardHelper.Draw(CmdId.IDTool_RichText, new Point(50, 50), new Point(350, 150)), Edit(errors, box =>
            {
                foreach (char key in "Pass\rmove")
                    wndProc.Invoke(box, new object[] { Message.Create(box.Handle, 0x0102, (IntPtr)key, IntPtr.Zero) });
            }, "buttonOK")));
            Assert.Empty(errors);
            Assert.Equal("Pass\nmove", text.PlainText);
        }
    }
}
