using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ObdaRa.Coach.Doc;
using ObdaRa.Coach.Drawing;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Graph;
using Xunit;

namespace ObdaRa.Coach.Tests.Coach
{
    /// <summary>The draw tools: jobs C8, C13 to C17.</summary>
    [Collection("Coach")]
    public class DrawingTests : IDisposable
    {
        readonly CoachFixture fixture;
        readonly GraphView view;

        public DrawingTests(CoachFixture fixture)
        {
            this.fixture = fixture;
            view = BoardHelper.NewBoard();
        }

        public void Dispose()
        {
            BoardHelper.CloseBoard();
        }

        Rectangle World(Rectangle device)
        {
            return DrawMetrics.FromView(view).Device2World(device);
        }

        string Picture(string name, Color color)
        {
            string path = Path.Combine(fixture.Root, name);
            using (Bitmap bitmap = new Bitmap(40, 30))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                    g.Clear(color);
                bitmap.Save(path);
            }
            return path;
        }

        /// <summary>Chooses a tool that asks for a file, answers its dialog and clicks the board.</summary>
        GraphItem PlaceFile(CmdId tool, string path, Point point)
        {
            Assert.Empty(Dialogs.Answer(() => AppData.CmdMgr.InvokeCommand(tool), BoardHelper.ChooseFile(path)));
            BoardHelper.Click(point);
            return view.GetSelection;
        }

        // C13: a frame fills the dragged rectangle, a circle the square over it.
        [Fact]
        public void RectangleAndCircleToolsDrawTheirShapes()
        {
            GraphItem frame = BoardHelper.Draw(CmdId.IDTool_Frame, new Point(20, 20), new Point(100, 80));
            GraphItem circle = BoardHelper.Draw(CmdId.IDTool_Circle, new Point(200, 20), new Point(260, 100));

            Assert.IsType<GraphItemFrame>(frame);
            Assert.Equal(World(new Rectangle(20, 20, 80, 60)), frame.BoundingRect);
            Assert.IsType<GraphItemCircle>(circle);
            Assert.Equal(World(new Rectangle(200, 20, 80, 80)), circle.BoundingRect);
            Assert.Equal(new[] { frame, circle }, view.Doc.RootItem.Children);
        }

        // C13: a circle dragged straight up still fills the square over the drag.
        [Fact]
        public void CircleDraggedStraightUpFillsItsSquare()
        {
            GraphItem circle = BoardHelper.Draw(CmdId.IDTool_Circle, new Point(200, 180), new Point(200, 100));
            Assert.Equal(World(new Rectangle(200, 100, 80, 80)), circle.BoundingRect);
        }

        // C13 with zoom: at 200% a drag covers half as many world units.
        [Fact]
        public void RectangleDrawnZoomedInCoversTheWorldArea()
        {
            view.Canvas.Zoom = 2.0f;
            GraphItem frame = BoardHelper.Draw(CmdId.IDTool_Frame, new Point(40, 40), new Point(200, 120));
            Assert.Equal(new Rectangle(20, 20, 80, 40), frame.BoundingRect);
        }

        // C8: a group drawn over an item takes it as a child; with "resize children" a larger
        // group makes the child larger; "keep aspect ratio" is switched on.
        [Fact]
        public void GroupTakesTheItemsInsideAndResizesThem()
        {
            GraphItem frame = BoardHelper.Draw(CmdId.IDTool_Frame, new Point(40, 40), new Point(100, 80));
            GraphItem group = BoardHelper.Draw(CmdId.IDTool_Group, new Point(20, 20), new Point(200, 160));

            Assert.IsType<GraphItemGroup>(group);
            Assert.Equal(new[] { group }, view.Doc.RootItem.Children);
            Assert.Equal(new[] { frame }, group.Children);

            if (!group.ResizeChildren)
                AppData.CmdMgr.InvokeCommand(CmdId.EditResizeChildren);
            Assert.True(group.ResizeChildren);
            int width = frame.BoundingRect.Width;
            Point corner = DrawMetrics.FromView(view).World2Device(new Point(group.BoundingRect.Right, group.BoundingRect.Bottom));
            BoardHelper.Drag(corner, corner + new Size(180, 140));
            Assert.True(frame.BoundingRect.Width > width);

            AppData.CmdMgr.InvokeCommand(CmdId.EditKeepAspectRatio);
            Assert.True(group.KeepAspectRatio);
        }

        // C14: insert a picture, change its file on the Picture page, crop it with the clip tool.
        [Fact]
        public void PictureIsInsertedChangedAndCropped()
        {
            string red = Picture("red.png", Color.Red);
            string blue = Picture("blue.png", Color.Blue);
            GraphItemPicture picture = (GraphItemPicture)PlaceFile(CmdId.IDTool_Image, red, new Point(300, 300));
            Assert.Equal(red, picture.FileName);
            Assert.Equal(new Size(40, 30), picture.BoundingRect.Size);

            Assert.Empty(Dialogs.Answer(() => AppData.CmdMgr.InvokeCommand(CmdId.EditProperties),
                form =>
                {
                    TabControl tabs = BoardHelper.AllControls(form).OfType<TabControl>().First();
                    tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().First(p => p.GetType().Name == "TPageFilename");
                    Button browse = (Button)BoardHelper.AllControls(tabs.SelectedTab).First(c => c.Name == "ctrl_buttonFilenameBrowse");
                    Button ok = (Button)BoardHelper.AllControls(form).First(c => c.Name == "buttonOK");
                    BoardHelper.Later(() => { browse.PerformClick(); ok.PerformClick(); });
                },
                BoardHelper.ChooseFile(blue)));
            Assert.Equal(blue, picture.FileName);

            AppData.CmdMgr.InvokeCommand(CmdId.IDTool_ClipImage);
            Rectangle device = DrawMetrics.FromView(view).World2Device(picture.BoundingRect);
            Point corner = new Point(device.Right, device.Bottom);
            BoardHelper.Drag(corner, corner - new Size(10, 10));
            Assert.True(picture.IsClipped);
            Assert.True(picture.BoundingRect.Width < 40);

            // Edit > Clipped shows the whole picture again, and Undo (of that step alone) crops
            // it back.
            AppData.UndoManagerAct.Clear();
            AppData.CmdMgr.InvokeCommand(CmdId.EditImageIsClipped);
            Assert.False(picture.IsClipped);
            AppData.CmdMgr.InvokeCommand(CmdId.EditUndo);
            Assert.True(view.Doc.RootItem.Children.OfType<GraphItemPicture>().Single().IsClipped);
        }

        // C15: a link shows the file's icon with its name as label.
        [Fact]
        public void LinkToAFileShowsItsNameAsLabel()
        {
            string file = Picture("plan.png", Color.Green);
            GraphItemLinkExt link = (GraphItemLinkExt)PlaceFile(CmdId.IDTool_Link, file, new Point(300, 300));
            Assert.Equal(file, link.URL);
            Assert.True(link.ShowLabel);
            Assert.Contains("plan.png", link.Label.Text);
        }

        // C15 with J3: a link carrying a web category is exported as a div that starts with the
        // category; the anchor still goes around the link's picture. The category tree is loaded
        // in memory, as the store gives it, with fixed web > docPart > drill, and read again after.
        [Fact]
        public void LinkWithACategoryIsExportedWithItsPictureInTheAnchor()
        {
            XmlDocument categories = new XmlDocument();
            categories.LoadXml("<categories><category id_cat='9001' code_cat='web' fixed='true'><category id_cat='9002' code_cat='docPart' fixed='true'>"
                + "<category id_cat='9003' code_cat='drill' fixed='true'/></category></category></categories>");
            CategoryTree.DbTree.Load();
            CategoryTree.DbTree.Root.LoadTree(categories.DocumentElement);
            try
            {
                PlaceFile(CmdId.IDTool_Link, Picture("plan.png", Color.Green), new Point(300, 300)).CategoryList = new CategoryList { 9003 };
                string page = Path.Combine(fixture.Root, "linked.htm");
                Assert.Empty(Dialogs.Answer(() => AppData.CmdMgr.InvokeCommand(CmdId.FileExportHTML),
                    BoardHelper.ChooseFile(page),
                    Dialogs.Close(DialogResult.No)));
                Assert.Matches(@"<a [^>]*>\s*<img", File.ReadAllText(page));
            }
            finally
            {
                CategoryTree.DbTree.Reload();
            }
        }

        // C15: a double click on a link hands its file to the program that opens it, through
        // xdg-open under Mono (a recording one stands first on PATH here).
        [Fact]
        public void DoubleClickOnALinkOpensItsFile()
        {
            string file = Path.Combine(fixture.Root, "notes.txt");
            File.WriteAllText(file, "Warm up");
            PlaceFile(CmdId.IDTool_Link, file, new Point(300, 300));
            string bin = Path.Combine(fixture.Root, "bin"), opened = Path.Combine(fixture.Root, "opened");
            Directory.CreateDirectory(bin);
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\nprintf '%s\\n' \"$@\" > " + opened + ".part && mv " + opened + ".part " + opened + "\n");
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            try
            {
                Assert.Empty(Dialogs.Answer(() => DrawToolManager.Tool.OnLeftButtonDblClk(view, new Point(305, 305))));
                for (int i = 0; i < 100 && !File.Exists(opened); i++)
                    System.Threading.Thread.Sleep(50);
                Assert.Equal(file + "\n", File.ReadAllText(opened));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }

        // C15: a double click on a link whose file has been deleted says that no program opens it.
        [Fact]
        public void DoubleClickOnALinkToADeletedFileSaysSo()
        {
            string file = Path.Combine(fixture.Root, "gone.txt");
            File.WriteAllText(file, "Cool down");
            PlaceFile(CmdId.IDTool_Link, file, new Point(300, 300));
            File.Delete(file);
            string message = null;
            Assert.Empty(Dialogs.Answer(() => DrawToolManager.Tool.OnLeftButtonDblClk(view, new Point(305, 305)),
                form => { message = (string)BoardHelper.Field(form, "msgbox_text"); form.DialogResult = DialogResult.OK; }));
            Assert.Equal(ObdaRa.Shared.Tools.ResMgr.GetString("Messages_LinkExt_NoAppAssociated", file), message);
        }

        // C16: a video clip item keeps the chosen file.
        [Fact]
        public void VideoToolPlacesAVideoItem()
        {
            string file = Path.Combine(fixture.Root, "clip.avi");
            File.WriteAllBytes(file, new byte[16]);
            GraphItemVideo video = (GraphItemVideo)PlaceFile(CmdId.IDTool_Video, file, new Point(300, 300));
            Assert.Equal(file, video.URL);
            Assert.Equal(new[] { (GraphItem)video }, view.Doc.RootItem.Children);
        }

        // C17: a colour button of the Replace colours toolbar, then a click on the symbol, replaces
        // the colour under the pointer.
        [Fact]
        public void ReplaceColourButtonRecoloursTheClickedSymbol()
        {
            GraphItemSymbol symbol = BoardHelper.PlaceSymbol(new Point(300, 300));
            ToolStripButton blue = BoardHelper.AllControls(AppData.MainForm).OfType<ToolStrip>()
                .SelectMany(t => t.Items.OfType<ToolStripButton>()).First(b => b.Name == "tbButtonReplaceColorsBlue");
            blue.PerformClick();
            Point centre = DrawMetrics.FromView(view).World2Device(new Point(symbol.BoundingRect.X + symbol.BoundingRect.Width / 2, symbol.BoundingRect.Y + symbol.BoundingRect.Height / 2));
            DrawToolManager.Tool.OnMouseMove(view, centre);
            BoardHelper.Click(centre);
            Assert.Equal(Color.Blue.ToArgb(), symbol.SymColorSubstitution.GetColorMap(0).NewColor.ToArgb());
        }
    }
}
