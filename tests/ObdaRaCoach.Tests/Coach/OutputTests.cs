/*
 * Tests printing and export of a small board through the program's File commands. Each test gets a
 * fresh output folder and a new board holding a frame and one symbol; Dispose closes the board
 * again. Dialogs.Answer runs a command and hands the dialogs it raises to the given handlers in
 * order, and each test asserts that its result is empty. The written files are checked with
 * command-line tools started through Run (unzip, pdfinfo, pdfimages) and by loading pictures with
 * GDI+.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Graph;
using Xunit;

namespace ObdaRa.Coach.Tests.Coach
{
    /// <summary>Printing and export: jobs J1 to J5.</summary>
    [Collection("Coach")]
    public class OutputTests : IDisposable
    {
        /// <summary>
        /// Named with a Guid in "N" format (32 hex digits), so every test instance writes into its
        /// own empty folder and the image test can take the first file it finds as its own export.
        /// </summary>
        readonly string folder;
        readonly GraphView view;

        public OutputTests(CoachFixture fixture)
        {
            folder = Path.Combine(fixture.Root, "out-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            view = BoardHelper.NewBoard();
            // The board always holds two items, the frame from (20,20) to (200,120) and the symbol
            // at (300,200); the TIFF test expects one page for each, and the animation test drags
            // from the symbol's point.
            BoardHelper.Draw(CmdId.IDTool_Frame, new Point(20, 20), new Point(200, 120));
            BoardHelper.PlaceSymbol(new Point(300, 200));
        }

        public void Dispose()
        {
            // xUnit builds a new instance for each test, so this runs once per test and closes the
            // board the constructor opened.
            BoardHelper.CloseBoard();
        }

        /// <summary>
        /// Quotes each argument and joins them with spaces, then returns what the tool wrote to
        /// standard output; its exit code is not checked. PluginTests calls it as well.
        /// </summary>
        internal static string Run(string tool, params string[] arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo(tool, string.Join(" ", arguments.Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            using (Process process = Process.Start(info))
            {
                // Standard output is read to the end before WaitForExit; waiting first could block
                // if the tool fills the pipe while nothing reads it.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        /// <summary>The entry names of a zip file, as unzip lists them.</summary>
        static string[] ZipEntries(string zip)
        {
            // unzip -Z1 prints one entry name per line, and RemoveEmptyEntries drops the empty
            // piece after the last newline.
            return Run("unzip", "-Z1", zip).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>Whether a picture holds a drawn (visible, dark) pixel.</summary>
        static bool HasInk(Bitmap picture)
        {
            // Reads every pixel with GetPixel. A pixel counts only if it is not fully transparent
            // and its brightness is below 0.5: black (brightness 0) counts, white (1) does not,
            // and transparent black does not either.
            return Enumerable.Range(0, picture.Width).SelectMany(x => Enumerable.Range(0, picture.Height).Select(y => picture.GetPixel(x, y))).Any(c => c.A > 0 && c.GetBrightness() < 0.5);
        }

        // J1: File > Print shows the preview of the board's pages; the pages drawn are those
        // that hold items. The preview's print button, after the printer dialog, prints them to
        // the printer.
        [Fact]
        public void PrintPreviewShowsAndPrintsThePagesWithItems()
        {
            PrintDocument printed = null;
            string other = null;
            int printerPages = 0;
            Assert.Empty(Dialogs.Answer(() => AppData.CmdMgr.InvokeCommand(CmdId.FilePrint), form =>
            {
                if (form is PrintPreviewDialog)
                {
                    printed = ((PrintPreviewDialog)form).Document;
                    // Pages rendered for the preview run under a preview controller and add 0, so
                    // only a page sent to the printer adds 1; the test expects exactly one.
                    printed.PrintPage += (sender, e) => printerPages += printed.PrintController.IsPreview ? 0 : 1;
                    // The first ToolBar of the preview form holds the print button as Buttons[0];
                    // OnButtonClick is called by reflection to press it.
                    ToolBar bar = form.Controls.OfType<ToolBar>().First();
                    BoardHelper.Later(() =>
                    {
                        BoardHelper.Call(bar, "OnButtonClick", new ToolBarButtonClickEventArgs(bar.Buttons[0]));
                        // After the print, setting DialogResult ends the modal preview.
                        form.DialogResult = DialogResult.Cancel;
                    });
                }
                else
                {
                    // Any other form is recorded with its type name and its msgbox_text field and
                    // then cancelled, so an unexpected message fails the Assert.Null below.
                    other = form.GetType().Name + ": " + BoardHelper.Field(form, "msgbox_text");
                    form.DialogResult = DialogResult.Cancel;
                }
            }, form => BoardHelper.Later(BoardHelper.Field<Button>(BoardHelper.Field(form, "owner"), "accept_button").PerformClick)));
            Assert.Null(other);
            Assert.Equal(1, printerPages);

            // The captured document is printed again into a PreviewPrintController, which keeps
            // the rendered pages as images in memory, so their content can be checked.
            PreviewPrintController controller = new PreviewPrintController();
            printed.PrintController = controller;
            printed.Print();
            PreviewPageInfo[] pages = controller.GetPreviewPageInfo();
            Assert.Single(pages);
            Assert.True(HasInk((Bitmap)pages[0].Image));
        }

        // J2: File > Export > PDF writes one page, holding the board's picture.
        [Fact]
        public void PdfExportWritesAPdfFile()
        {
            string file = Path.Combine(folder, "board.pdf");
            Assert.Empty(Dialogs.Answer(() => AppData.CmdMgr.InvokeCommand(CmdId.FileExportPDF),
                BoardHelper.ChooseFile(file),
                Dialogs.Close(DialogResult.No)));
            string info = Run("pdfinfo", file);
            // Takes the page count from the "Pages:" line of pdfinfo's output.
            Assert.Equal("1", System.Text.RegularExpressions.Regex.Match(info, @"Pages:\s+(\d+)").Groups[1].Value);
            // Matches a row of pdfimages' table for page 1, image number 0, of type image.
            Assert.Matches(@"\n\s*1\s+0\s+image\s", Run("pdfimages", "-list", file));
        }

        // J3: File > Export > Web page writes the page and its readable pictures, or one zip of
        // both.
        [Fact]
        public void WebPageExportWritesPageAndPictures()
        {
            string file = Path.Combine(folder, "board.htm");
            Assert.Empty(Dialogs.Answer(() => AppData.CmdMgr.InvokeCommand(CmdId.FileExportHTML),
                BoardHelper.ChooseFile(file),
                Dialogs.Close(DialogResult.No)));
            string html = File.ReadAllText(file);
            Assert.Contains("<img", html);
            // Searched recursively because the pictures may sit in a subfolder; Image.FromFile
            // fails on an unreadable file.
            string[] files = Directory.GetFiles(folder, "*", SearchOption.AllDirectories);
            using (Image picture = Image.FromFile(files.First(f => f.EndsWith(".png") || f.EndsWith(".gif") || f.EndsWith(".jpg"))))
                Assert.True(picture.Width > 0);

            string zip = Path.Combine(folder, "board.zip");
            // Only the file name is chosen here; no second dialog is answered for the zip.
            Assert.Empty(Dialogs.Answer(() => AppData.CmdMgr.InvokeCommand(CmdId.FileExportHTML),
                BoardHelper.ChooseFile(zip)));
            Assert.Contains(ZipEntries(zip), e => e.EndsWith(".htm"));
        }

        // J5: File > Export > Animation copies the player package that the build places beside the
        // program (the testhost runs from elsewhere, so it is named here) and adds Content.xml, as
        // the web player (003 AnimationContent) reads it, and the pictures it names.
        [Fact]
        public void AnimationExportWritesContentThePlayerReads()
        {
            AppData.CmdMgr.InvokeCommand(CmdId.IDTool_Animation);
            // The drag starts on the symbol placed by the constructor, which gives the animation a
            // move; the dialog it opens is confirmed with buttonOK.
            Assert.Empty(Dialogs.Answer(() => BoardHelper.Drag(new Point(300, 200), new Point(400, 300)),
                form => BoardHelper.Press(form, "buttonOK")));
            string target = Path.Combine(folder, "board.xap");

            Assert.Empty(Dialogs.Answer(() => AppData.CmdMgr.InvokeCommand(CmdId.FileExportAnimation), form =>
            {
                BoardHelper.AllControls(form).First(c => c.Name == "textBoxTemplate").Text = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ObdaRaCoachAnimationPlayer.xap");
                BoardHelper.AllControls(form).First(c => c.Name == "textBoxTarget").Text = target;
                ((CheckBox)BoardHelper.AllControls(form).First(c => c.Name == "checkBoxOpenTestPage")).Checked = false;
                BoardHelper.Press(form, "buttonExport");
            }));
            Assert.True(File.Exists(Path.ChangeExtension(target, ".html")));

            XNamespace ns = "http://www.vendor.example/CoachAnimationContent.xsd";
            string[] entries = ZipEntries(target);
            // unzip -p writes the entry's content to standard output, which is parsed as XML.
            XElement animation = XDocument.Parse(Run("unzip", "-p", target, "Content.xml")).Element(ns + "coach_animation");
            Assert.NotNull(animation.Element(ns + "content").Element(ns + "viewport").Attribute("width"));
            XElement[] items = animation.Element(ns + "content").Element(ns + "items").Elements(ns + "item").ToArray();
            Assert.NotEmpty(items);
            foreach (XElement item in items.Where(i => i.Attribute("uri") != null))
                Assert.Contains(item.Attribute("uri").Value.TrimStart('/'), entries);
            XElement frames = animation.Element(ns + "frames");
            Assert.True(int.Parse(frames.Attribute("lastframe").Value) > 0);
            string[] ids = items.Select(i => i.Attribute("id").Value).ToArray();
            XElement[] moves = frames.Elements(ns + "frame").SelectMany(f => f.Elements(ns + "moveto")).ToArray();
            Assert.NotEmpty(moves);
            // Each moveto's refid must name one of the items' ids.
            Assert.All(moves, m => Assert.Contains(m.Attribute("refid").Value, ids));
        }

        // J4: File > Export > Images writes each format as a readable image of the board; TIFF
        // holds one page per item, the frame's page first.
        [Theory]
        [InlineData("tif", "Tiff")]
        [InlineData("png", "Png")]
        [InlineData("jpg", "Jpeg")]
        [InlineData("gif", "Gif")]
        [InlineData("bmp", "Bmp")]
        public void ImageExportWritesTheChosenFormat(string extension, string format)
        {
            string file = Path.Combine(folder, "board." + extension);
            Assert.Empty(Dialogs.Answer(() => AppData.CmdMgr.InvokeCommand(CmdId.FileExportImages),
                BoardHelper.ChooseFile(file),
                Dialogs.Close(DialogResult.OK)));
            // The folder is this instance's own, so its first file is this export.
            string[] written = Directory.GetFiles(folder);
            Assert.NotEmpty(written);
            using (Image image = Image.FromFile(written[0]))
            {
                Assert.True(image.Width > 100);
                // Reads the static ImageFormat property named by format (for "Png",
                // ImageFormat.Png) and compares its Guid with the file's RawFormat, so the content
                // is checked and not only the extension.
                Assert.Equal(((ImageFormat)typeof(ImageFormat).GetProperty(format).GetValue(null)).Guid, image.RawFormat.Guid);
                if (extension == "tif")
                {
                    // Two pages, one for each of the board's items.
                    Assert.Equal(2, image.GetFrameCount(FrameDimension.Page));
                    // new Bitmap copies the active page, which is the first, the frame's page.
                    Assert.True(HasInk(new Bitmap(image)));
                }
            }
        }
    }
}
