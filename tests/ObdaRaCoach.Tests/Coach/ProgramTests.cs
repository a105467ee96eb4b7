using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ObdaRa.Coach.Doc;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Graph;
using ObdaRa.Coach.Options;
using ObdaRa.Coach.Utils;
using ObdaRa.Shared.Tools.Options;
using Xunit;
using static ObdaRa.Coach.Tests.Coach.BoardHelper;

namespace ObdaRa.Coach.Tests.Coach
{
    [Collection("Coach")]
    public class ProgramTests
    {
        readonly CoachFixture fixture;

        public ProgramTests(CoachFixture fixture)
        {
            this.fixture = fixture;
            DocTree.Tree.Load();
        }

        /// <summary>An exchange file holding one stored document with the given number of frames.</summary>
        string ExchangeFile(string name, int frames)
        {
            DocNode node = StoreDoc(DocTree.Tree.FolderContents, name, DocNodeType.DocExercise, frames);
            string file = Path.Combine(fixture.Root, name + ".uca");
            Assert.True(new DocTransfer(node).Export(file));
            return file;
        }

        static Document AddFrames(int count)
        {
            Invoke(CmdId.FileNew);
            Document doc = AppData.DocMgr.ActiveDocument;
            for (int i = 0; i < count; i++)
                doc.RootItem.AddObject(new GraphItemFrame { BoundingRect = new Rectangle(10 + 50 * i, 10, 40, 30) });
            return doc;
        }

        static void CloseAllWithoutSaving()
        {
            Dialogs.Answer(() => Invoke(CmdId.WindowCloseAll), Enumerable.Repeat(Dialogs.Close(DialogResult.No), AppData.DocMgr.Documents.Count()).ToArray());
        }

        // A1: a file handed over by a second start (WM_COPYDATA) opens the documents it holds; a
        // symbol placed on it is kept by Save As into the database.
        [Fact]
        public void FileHandedOverByASecondStartOpensItsDocument()
        {
            string file = ExchangeFile("A1 drill", 2);
            MainEntry.CopyDataStruct cds = new MainEntry.CopyDataStruct();
            cds.dwData = (IntPtr)1;
            cds.cbData = (file.Length + 1) * 2;
            cds.lpData = Marshal.StringToHGlobalUni(file);
            IntPtr lParam = Marshal.AllocHGlobal(Marshal.SizeOf(cds));
            try
            {
                Marshal.StructureToPtr(cds, lParam, false);
                Message m = Message.Create(fixture.Main.Handle, MainEntry.WM_COPYDATA, IntPtr.Zero, lParam);
                MethodInfo wndProc = typeof(FormMain).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
                Assert.Empty(Dialogs.Answer(() => wndProc.Invoke(fixture.Main, new object[] { m })));
            }
            finally
            {
                Marshal.FreeHGlobal(lParam);
                Marshal.FreeHGlobal(cds.lpData);
            }

            Document doc = AppData.DocMgr.ActiveDocument;
            Assert.Equal("A1 drill", doc.Title);
            Assert.Equal(2, doc.RootItem.Children.Count);
            Assert.True(doc.IsExternal);
            // A symbol placed on it stays through Save As into the database (replace Yes).
            PlaceSymbol(new Point(60, 60));
            Assert.Empty(Dialogs.Answer(() => Invoke(CmdId.FileSaveAs), form => form.BeginInvoke(new Action(Field<Button>(form, "m_btnOK").PerformClick)), Dialogs.Close(DialogResult.Yes)));
            Assert.Equal("Player", doc.RootItem.Children.OfType<GraphItemSymbol>().Single().Symbol?.Name);
            CloseBoard();
            AppData.DocMgr.OpenDoc(StoredNodes().Single(n => n.Name == "A1 drill"));
            Assert.Equal("Player", AppData.DocMgr.ActiveDocument.RootItem.Children.OfType<GraphItemSymbol>().Single().Symbol?.Name);
            CloseBoard();
        }

        // A1: a file argument that holds no document opens nothing and says so.
        [Fact]
        public void FileWithoutDocumentsIsReported()
        {
            string file = Path.Combine(fixture.Root, "A1 missing.uca");
            Assert.Empty(Dialogs.Answer(() => ((IDropFileTarget)fixture.Main).OpenFiles(new[] { file }), Dialogs.Close(DialogResult.OK)));
            Assert.False(AppData.DocMgr.HasOpenDoc());
        }

        // A2: files dropped on the main window open; only file drops are accepted.
        [Fact]
        public void DroppedFileOpensItsDocument()
        {
            string file = ExchangeFile("A2 drill", 1);
            DragDropManager dragDrop = new DragDropManager();
            dragDrop.Parent = fixture.Main;
            try
            {
                MdiClient client = fixture.Main.Controls.OfType<MdiClient>().Single();
                DragEventArgs text = new DragEventArgs(new DataObject(DataFormats.Text, "x"), 0, 0, 0, DragDropEffects.All, DragDropEffects.None);
                Call(client, "OnDragEnter", text);
                Assert.Equal(DragDropEffects.None, text.Effect);

                DataObject data = new DataObject(DataFormats.FileDrop, new[] { file });
                DragEventArgs drop = new DragEventArgs(data, 0, 0, 0, DragDropEffects.All, DragDropEffects.None);
                Call(client, "OnDragEnter", drop);
                Assert.Equal(DragDropEffects.Copy, drop.Effect);
                Assert.Empty(Dialogs.Answer(() => { Call(client, "OnDragDrop", drop); Application.DoEvents(); }));
            }
            finally
            {
                dragDrop.Parent = null;
            }

            Assert.Equal("A2 drill", AppData.DocMgr.ActiveDocument.Title);
            CloseAllWithoutSaving();
        }

        // A3: exit asks to save changed documents (Cancel keeps the program open); closing the
        // main window writes the options with the toolbar layout.
        [Fact]
        public void ExitAsksToSaveAndClosingSavesOptionsAndToolbarLayout()
        {
            Document doc = AddFrames(1);
            Assert.Empty(Dialogs.Answer(() => Invoke(CmdId.FileExit), Dialogs.Close(DialogResult.Cancel)));
            Assert.False(fixture.Main.IsDisposed);
            Assert.True(AppData.DocMgr.HasDoc(doc));
            CloseAllWithoutSaving();

            string optionsFile = Path.Combine(OptionsManager.CommonAppDataPath, OptionsManager.FileName);
            File.Delete(optionsFile);
            CoachOpt.Layout.ToolbarLayout = "";
            Call(fixture.Main, "OnClosed", EventArgs.Empty);

            string saved = File.ReadAllText(optionsFile);
            Assert.Contains("toolStripFile", saved);
            Assert.Equal(ToolbarHelper.Instance.SaveToolbarLayout(), CoachOpt.Layout.ToolbarLayout);
        }

        // A4: a second window on a document is numbered, tiling places the windows side by side,
        // closing one keeps the document, Close all closes everything.
        [Fact]
        public void WindowsOnOneDocumentAreNumberedArrangedAndClosed()
        {
            Document doc = AddFrames(1);
            Invoke(CmdId.WindowNew);
            Form[] views = fixture.Main.MdiChildren;
            Assert.Equal(2, views.Length);
            Assert.All(views, v => Assert.Same(doc, ((GraphView)v).Doc));
            Assert.Equal(new[] { ":1", ":2" }, views.Select(v => v.Text.Substring(v.Text.Length - 2)).OrderBy(t => t));

            Invoke(CmdId.WindowTileVertical);
            Assert.NotEqual(views[0].Left, views[1].Left);
            Assert.Equal(views[0].Top, views[1].Top);

            Invoke(CmdId.WindowClose);
            Application.DoEvents();
            Assert.Single(fixture.Main.MdiChildren);
            Assert.True(AppData.DocMgr.HasDoc(doc));
            Assert.DoesNotContain(":", fixture.Main.MdiChildren[0].Text);

            AddFrames(0);
            Assert.Empty(Dialogs.Answer(() => Invoke(CmdId.WindowCloseAll), Dialogs.Close(DialogResult.No)));
            Assert.False(AppData.DocMgr.HasOpenDoc());
        }

        // A5: zoom in, out and back to 100 %; the group border switch is stored in the options.
        [Fact]
        public void ZoomChangesTheViewScaleAndGroupBordersToggle()
        {
            AddFrames(0);
            GraphView view = AppData.DocMgr.ActiveView;
            Invoke(CmdId.ViewZoomIn);
            Assert.True(view.Canvas.Zoom > 1f);
            Invoke(CmdId.ViewResetZoom);
            Invoke(CmdId.ViewZoomOut);
            Assert.True(view.Canvas.Zoom < 1f);
            Invoke(CmdId.ViewResetZoom);
            Assert.Equal(1f, view.Canvas.Zoom);

            bool border = CoachOpt.Settings.ShowGroupBorder;
            Invoke(CmdId.ViewShowGroupBorder);
            Assert.Equal(!border, CoachOpt.Settings.ShowGroupBorder);
            Invoke(CmdId.ViewShowGroupBorder);
            Assert.Equal(border, CoachOpt.Settings.ShowGroupBorder);
            Dialogs.Answer(() => Invoke(CmdId.FileClose));
        }

        // A6: a toolbar moved to another edge is saved there; Reset toolbars puts it back.
        [Fact]
        public void MovedToolbarIsSavedAndResetPutsItBack()
        {
            ToolbarHelper.Instance.InitDefaultToolbarLayout();
            ToolStrip file = Field<ToolStrip>(fixture.Main, "toolStripFile");
            ToolStripPanel top = Field<ToolStripPanel>(fixture.Main, "toolStripPanelTop");
            ToolStripPanel left = Field<ToolStripPanel>(fixture.Main, "toolStripPanelLeft");
            file.Parent = null;
            left.Join(file);
            string moved = ToolbarHelper.Instance.SaveToolbarLayout();

            Invoke(CmdId.ViewResetToolbars);
            Assert.Same(top, file.Parent);

            ToolbarHelper.Instance.RestoreToolbarLayout(moved);
            Assert.Same(left, file.Parent);
            Invoke(CmdId.ViewResetToolbars);
            Assert.Same(top, file.Parent);
        }

        // A7: the chosen language is stored; switching offers a restart (declined here).
        [Fact]
        public void ChosenLanguageIsStored()
        {
            string before = CoachOpt.Settings.Language;
            try
            {
                CoachOpt.Settings.Language = "";
                string chosen = null;
                Dialogs.Answer(() => Invoke(CmdId.ViewLanguage), form =>
                {
                    ListBox list = Field<ListBox>(form, "listBoxLanguage");
                    list.SelectedIndex = list.Items.Count - 1;
                    chosen = ((FormLanguage)form).ChosenLanguage.Name;
                    Field<Button>(form, "buttonOK").PerformClick();
                }, Dialogs.Close(DialogResult.No));
                Assert.Equal(chosen, CoachOpt.Settings.Language);
                Assert.False(fixture.Main.IsDisposed);
            }
            finally
            {
                CoachOpt.Settings.Language = before;
            }
        }

        // A8: the status bar shows how many items are selected and the size of the selection.
        [Fact]
        public void StatusBarShowsSelectionCountAndSize()
        {
            AddFrames(2);
            GraphView view = AppData.DocMgr.ActiveView;
            view.SelectAll();
            Call(fixture.Main, "Application_Idle", fixture.Main, EventArgs.Empty);

            Assert.Contains("2", Field<ToolStripStatusLabel>(fixture.Main, "sbStatusLabelSelItems").Text);
            Size size = view.GetSelectionSize;
            string sizeText = Field<ToolStripStatusLabel>(fixture.Main, "sbStatusLabelSize").Text;
            Assert.Contains(size.Width.ToString(), sizeText);
            Assert.Contains(size.Height.ToString(), sizeText);

            view.DeselectAll();
            Call(fixture.Main, "Application_Idle", fixture.Main, EventArgs.Empty);
            Assert.Equal("", Field<ToolStripStatusLabel>(fixture.Main, "sbStatusLabelSize").Text);
            CloseAllWithoutSaving();
        }
    }
}
