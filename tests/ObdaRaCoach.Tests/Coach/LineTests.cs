using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ObdaRa.Coach.Drawing;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Graph;
using ObdaRa.Coach.Line;
using ObdaRa.Coach.Options;
using Xunit;

namespace ObdaRa.Coach.Tests.Coach
{
    /// <summary>
    /// Lines (jobs E1-E3) drawn with the line tool and edited through the context commands, line
    /// libraries on the Lines page of File > Settings, and the choice of sport (K4).
    /// </summary>
    [Collection("Coach")]
    public class LineTests
    {
        readonly CoachFixture fixture;

        public LineTests(CoachFixture fixture)
        {
            this.fixture = fixture;
        }

        // E1: the line tool's default line and a line of the line toolbar run between the two
        // clicks; the toolbar line keeps its library style.
        [Fact]
        public void DefaultLineAndToolbarLineRunBetweenTheTwoClicks()
        {
            GraphView view = BoardHelper.NewBoard();
            try
            {
                GraphItemLine plain = DrawLine((ToolStripButton)BoardHelper.Field(fixture.Main, "tbButtonDrawLine"), new Point(100, 100), new Point(300, 100));
                LineToolStrip toolbar = BoardHelper.AllControls(fixture.Main).OfType<LineToolStrip>().Single(s => s.Text == "Basic lines");
                GraphItemLine run = DrawLine(toolbar.Items.OfType<ToolStripButton>().Single(b => b.Text == "Run"), new Point(100, 200), new Point(300, 300));

                Assert.Equal(new[] { plain, run }, view.Doc.RootItem.Children.OfType<GraphItemLine>());
                Assert.Equal(World(new Point(100, 100)), plain.GraphLine.Coord.FirstPoint);
                Assert.Equal(World(new Point(300, 100)), plain.GraphLine.Coord.LastPoint);
                Assert.Equal("Run", run.GraphLine.Name);
                Assert.Equal(LnStyle.Dash, run.GraphLine.GetFirstChildLine().Style.Style);
                Assert.Equal(World(new Point(300, 300)), run.GraphLine.GetFirstChildLine().Coord.LastPoint);
            }
            finally
            {
                BoardHelper.CloseBoard();
            }
        }

        // E2: a point is added where the context menu opened and deleted again, the line becomes a
        // curve, and two selected lines merge into one, offered in their menu; one undo takes back
        // the merge only.
        [Fact]
        public void LinePointsCurveAndMergeAreEdited()
        {
            GraphView view = BoardHelper.NewBoard();
            try
            {
                ToolStripButton tool = (ToolStripButton)BoardHelper.Field(fixture.Main, "tbButtonDrawLine");
                GraphItemLine line = DrawLine(tool, new Point(100, 100), new Point(300, 100));

                line.LastContextMenuPos = new Point(200, 100);
                AppData.CmdMgr.InvokeCommand(CmdId.EditLineAddPoint);
                Assert.Equal(3, line.GraphLine.Coord.Count);
                AppData.CmdMgr.InvokeCommand(CmdId.EditLineToggleCurve);
                Assert.Equal(LnType.Curve, line.GraphLine.Type.Type);
                AppData.CmdMgr.InvokeCommand(CmdId.EditLineDeletePoint);
                Assert.Equal(new[] { World(new Point(100, 100)), World(new Point(300, 100)) }, new[] { line.GraphLine.Coord.FirstPoint, line.GraphLine.Coord.LastPoint });
                Assert.Equal(2, line.GraphLine.Coord.Count);

                GraphItemLine other = DrawLine(tool, new Point(100, 200), new Point(300, 200));
                view.Select(line, true);
                Assert.Contains(view.GetSelection.CreateEditMenuItems(), item => "EditLineMergeLine".Equals(item.Tag));
                AppData.CmdMgr.InvokeCommand(CmdId.EditLineMergeLine);

                GraphItemLine merged = view.Doc.RootItem.Children.OfType<GraphItemLine>().Single();
                Assert.Equal(2, merged.GraphLine.CountChildLines());
                Assert.Same(merged, view.GetSelection);
                AppData.CmdMgr.InvokeCommand(CmdId.EditUndo);
                GraphItemLine[] lines = view.Doc.RootItem.Children.OfType<GraphItemLine>().ToArray();
                Assert.Equal(2, lines.Length);
                Assert.All(lines, l => Assert.Equal(2, l.GraphLine.Coord.Count));
            }
            finally
            {
                BoardHelper.CloseBoard();
            }
        }

        // E1 with a kept tool: a right click after the next line was started cancels only that
        // line; the line drawn before stays.
        [Fact]
        public void RightClickCancelsOnlyTheStartedLine()
        {
            GraphView view = BoardHelper.NewBoard();
            try
            {
                ToolStripButton tool = (ToolStripButton)BoardHelper.Field(fixture.Main, "tbButtonDrawLine");
                GraphItemLine first = DrawLine(tool, new Point(100, 100), new Point(300, 100));
                tool.PerformClick();
                DrawToolManager.Permanent = true;
                BoardHelper.Click(new Point(100, 200));
                DrawToolManager.Tool.OnRightButtonDown(view, new Point(100, 200));

                Assert.Equal(new[] { first }, view.Doc.RootItem.Children.OfType<GraphItemLine>());
            }
            finally
            {
                BoardHelper.CloseBoard();
            }
        }

        // E3: a duplicated library is written to the library file and gets a line toolbar;
        // deleting it takes both away.
        [Fact]
        public void DuplicatedLibraryIsSavedAndDeletedAgain()
        {
            Assert.Empty(SymbolTests.InOptions(OptionPanel.Line, page =>
            {
                SymbolTests.Select(page, "All sports\\Basic lines");
                SymbolTests.Press(page, "tbbDuplicate");
            }));
            string copy = LibraryNames().Single(n => n != "Basic lines");
            Assert.Equal(6, BoardHelper.AllControls(fixture.Main).OfType<LineToolStrip>().Single(s => s.Text == copy).Items.Count);

            Assert.Empty(SymbolTests.InOptions(OptionPanel.Line, page =>
            {
                SymbolTests.Select(page, "All sports\\" + copy);
                SymbolTests.Press(page, "tbbDelete");
            },
            Dialogs.Close(DialogResult.Yes)));
            Assert.Equal(new[] { "Basic lines" }, LibraryNames());
            Assert.Single(BoardHelper.AllControls(fixture.Main).OfType<LineToolStrip>());
        }

        // E3: a library exported to a file is imported back after it was deleted.
        [Fact]
        public void ExportedLibraryIsImportedBack()
        {
            string file = Path.Combine(fixture.Root, "lines-export.xml");
            Assert.Empty(SymbolTests.InOptions(OptionPanel.Line, page =>
            {
                SymbolTests.Select(page, "All sports\\Basic lines");
                SymbolTests.Press(page, "tbbExport");
                SymbolTests.Press(page, "tbbDelete");
            },
            SymbolTests.ChooseFile(file),
            Dialogs.Close(DialogResult.OK),
            Dialogs.Close(DialogResult.Yes)));
            Assert.Empty(LibraryNames());

            Assert.Empty(SymbolTests.InOptions(OptionPanel.Line, page => SymbolTests.Press(page, "tbbImport"), SymbolTests.ChooseFile(file)));

            LineLib imported = LineManager.GetLineLibColl().EditableLineLibs.Cast<LineLib>().Single();
            Assert.Equal("Basic lines", imported.Name);
            Assert.Equal(6, imported.Lines.Count);
            Assert.Equal(6, BoardHelper.AllControls(fixture.Main).OfType<LineToolStrip>().Single().Items.Count);
        }

        // E3: with the whole line chosen in the line editor, the type button turns its part into
        // a curve.
        [Fact]
        public void LineEditorTurnsTheWholeLineIntoACurve()
        {
            LnType type = LnType.Straight;
            Assert.Empty(SymbolTests.InOptions(OptionPanel.Line, page =>
            {
                SymbolTests.Select(page, "All sports\\Basic lines\\Run");
                SymbolTests.Press(page, "tbbEdit");
            },
            SymbolTests.Fill(form =>
            {
                TreeView tree = (TreeView)BoardHelper.Field(form, "treeView1");
                tree.SelectedNode = tree.Nodes[0];
                SymbolTests.Press(form, "buttonSwapType");
                type = ((ObdaRa.Coach.Line.Line)tree.Nodes[0].Tag).GetFirstChildLine().Type.Type;
            }, "buttonCancel")));
            Assert.Equal(LnType.Curve, type);
        }

        // K4: File > Choose sport switches the program to a sport: a line library of another sport
        // is switched off and its toolbar goes, one of the chosen sport is switched on.
        [Fact]
        public void ChosenSportShowsOnlyItsOwnLineLibraries()
        {
            Assert.Empty(SymbolTests.InOptions(OptionPanel.Line, page =>
            {
                SymbolTests.Select(page, "All sports\\Basic lines");
                SymbolTests.Press(page, "tbbDuplicate");
                SymbolTests.Press(page, "tbbEdit");
            },
            SymbolTests.Fill(form => { SymbolTests.Type(form, "textBoxName", "Soccer lines"); Choose(form, "Soccer"); }, "buttonOK")));
            try
            {
                ChooseSport("Handball");
                Assert.Equal("Handball", CoachOpt.Settings.ActiveSport);
                Assert.Equal("false", StoredActive("Soccer lines"));
                Assert.Equal(new[] { "Basic lines" }, BoardHelper.AllControls(fixture.Main).OfType<LineToolStrip>().Select(s => s.Text));

                ChooseSport("Soccer");
                Assert.Equal("true", StoredActive("Soccer lines"));
                Assert.Equal(new[] { "Basic lines", "Soccer lines" }, BoardHelper.AllControls(fixture.Main).OfType<LineToolStrip>().Select(s => s.Text).OrderBy(n => n));
            }
            finally
            {
                ChooseSport("");
                Assert.Empty(SymbolTests.InOptions(OptionPanel.Line, page =>
                {
                    SymbolTests.Select(page, "Soccer\\Soccer lines");
                    SymbolTests.Press(page, "tbbDelete");
                },
                Dialogs.Close(DialogResult.Yes)));
            }
        }

        /// <summary>File > Choose sport, the sport of that code (empty: none), OK.</summary>
        static void ChooseSport(string code)
        {
            Assert.Empty(Dialogs.Answer(() => AppData.CmdMgr.InvokeCommand(CmdId.FileConfigSport),
                SymbolTests.Fill(form => Choose(form, code), "buttonOK")));
        }

        static void Choose(Form form, string sport)
        {
            ComboBox box = (ComboBox)BoardHelper.Field(form, "comboBoxSport");
            box.SelectedItem = box.Items.Cast<Sports.Sport>().Single(s => s.Code == sport);
        }

        /// <summary>The active flag of a library as the library file holds it.</summary>
        static string StoredActive(string library)
        {
            System.Xml.XmlDocument file = new System.Xml.XmlDocument();
            file.Load(CoachOpt.LineLibFile);
            return ((System.Xml.XmlElement)file.SelectSingleNode("/coachline/linelib[@name='" + library + "']")).GetAttribute("active");
        }

        static string[] LibraryNames()
        {
            return LineManager.GetLineLibColl().EditableLineLibs.Cast<LineLib>().Select(l => l.Name).ToArray();
        }

        /// <summary>Chooses the line tool through the button and clicks twice on the board.</summary>
        internal static GraphItemLine DrawLine(ToolStripButton button, Point from, Point to)
        {
            GraphView view = AppData.ViewAct;
            int count = view.Doc.RootItem.Children.Count;
            button.PerformClick();
            Assert.IsType<DrawToolLine>(DrawToolManager.Tool);
            BoardHelper.Click(from);
            BoardHelper.Click(to);
            GraphItemLine line = (GraphItemLine)view.Doc.RootItem.Children[count];
            view.Select(line, false);
            return line;
        }

        static Point World(Point device)
        {
            return DrawMetrics.FromActiveView.Device2World(device);
        }
    }
}
