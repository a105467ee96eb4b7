using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using ObdaRa.Coach.Animation;
using ObdaRa.Coach.Doc;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Graph;
using ObdaRa.Coach.Options;
using ObdaRa.Coach.Plugins;
using ObdaRa.Coach.Symbols;
using Xunit;

namespace ObdaRa.Coach.Tests.Coach
{
    /// <summary>
    /// The plug-in jobs with the example plug-in (examples/ExamplePlugin), which the fixture puts
    /// on PluginPath1: finding and licence-filtering the plug-ins (P1) and each type the program
    /// hosts (P2): the document store (H9), the symbol plug-in (D5), the video export (J6), and
    /// their settings (K5).
    /// </summary>
    [Collection("Coach")]
    public class PluginTests
    {
        /// <summary>The licence feature bit of the document store (CoachFeatures: SharePoint).</summary>
        const long StoreFeature = 0x1000;

        readonly CoachFixture fixture;

        public PluginTests(CoachFixture fixture)
        {
            this.fixture = fixture;
        }

        // P1, P2: the plug-ins found on PluginPath1 are listed by type; the document store, which
        // needs a licence feature bit, only with a payload that holds that bit, and only then the
        // document explorer shows its folder.
        [Fact]
        public void PluginsAreFoundAndFilteredByTheLicencePayload()
        {
            try
            {
                PluginManager.FilterPlugins(~StoreFeature & 0xFFFF);
                Assert.Equal(new[] { "Marker", "Motion JPEG Video" }, PluginManager.AllPlugins.Select(p => p.Name).OrderBy(n => n));
                Assert.False(PluginManager.HasFileSourcePlugins);
                Assert.Null(StoreFolder());

                PluginManager.FilterPlugins(StoreFeature);
                Assert.Equal("Folder Store", PluginManager.FileSourcePlugins.Single().Name);
                Assert.Equal("Marker", PluginManager.SymbolPlugins.Single().Name);
                Assert.Equal("Motion JPEG Video", PluginManager.VideoExportPlugins.Single().Name);
                Assert.True(PluginManager.HasVideoExportPlugins);
                Assert.NotNull(StoreFolder());
            }
            finally
            {
                PluginManager.FilterPlugins(0);
                StoreFolder();
            }
        }

        // H9: a board saved into the plug-in's document store lands in its folder (document,
        // preview, PDF), and the PDF the program offers to open stays; File > Save stores a change
        // there through the save dialog, as for every external document, and leaves the board
        // unmodified; a document of the database copied into the store keeps its frames, in its
        // PDF too; both open again from the store; a document of the store copied into the
        // database keeps its frames and symbols. A symbol placed on a board opened from the store
        // is kept by File > Save; copying into the database over a document of the same name asks.
        [Fact]
        public void BoardSavedInThePluginStoreOpensAgainFromIt()
        {
            string folder = Path.Combine(fixture.Root, "store-" + Guid.NewGuid().ToString("N"));
            PluginManager.FilterPlugins(StoreFeature);
            ICAFileSourcePlugin store = PluginManager.FileSourcePlugins.Single();
            string settings = store.Config.ConfigString;
            store.Config.ConfigString = "StoreFolder=" + Uri.EscapeDataString(folder);
            try
            {
                DocNode storeFolder = StoreFolder();
                BoardHelper.NewBoard();
                BoardHelper.Draw(CmdId.IDTool_Frame, new Point(200, 150), new Point(260, 200));
                BoardHelper.Draw(CmdId.IDTool_Frame, new Point(300, 150), new Point(360, 200));
                BoardHelper.PlaceSymbol(new Point(60, 60));
                Func<string[]> programPdfs = () => Directory.GetFiles(Path.GetTempPath(), "ucaFolderStore.*H9 drill.pdf");
                string[] oldPdfs = programPdfs();
                Assert.Empty(Dialogs.Answer(() => AppData.CmdMgr.InvokeCommand(CmdId.FileSaveAs), form =>
                {
                    DocNodeTreeCombo folders = (DocNodeTreeCombo)BoardHelper.Field(form, "m_comboFolder");
                    folders.SelectedDocNode = storeFolder;
                    SymbolTests.Call(folders, "OnSelectionChangeCommitted", EventArgs.Empty);
                    ((DocNodeCombo)BoardHelper.Field(form, "m_comboDoc")).Text = "H9 drill";
                    // Saving also makes the store's PDF, and the program offers to open it (No).
                    form.BeginInvoke((Action)(() => ((Button)BoardHelper.Field(form, "m_btnOK")).PerformClick()));
                },
                Dialogs.Close(DialogResult.No)));
                byte[] storedPdf = File.ReadAllBytes(Path.Combine(folder, StoredId(folder, "H9 drill") + ".pdf"));
                string programPdf = programPdfs().Except(oldPdfs).FirstOrDefault(f => File.ReadAllBytes(f).SequenceEqual(storedPdf));
                Assert.NotNull(programPdf);
                File.Delete(programPdf);
                BoardHelper.PlaceSymbol(new Point(160, 60));
                // The save dialog comes up on the stored document: OK, replace it (Yes), PDF (No).
                Assert.Empty(Dialogs.Answer(() => AppData.CmdMgr.InvokeCommand(CmdId.FileSave),
                    form => form.BeginInvoke((Action)(() => ((Button)BoardHelper.Field(form, "m_btnOK")).PerformClick())),
                    Dialogs.Close(DialogResult.Yes), Dialogs.Close(DialogResult.No)));
                Assert.False(AppData.DocMgr.ActiveDocument.Modified);
                Assert.Empty(Dialogs.Answer(() => AppData.CmdMgr.InvokeCommand(CmdId.FileClose)));

                string id = StoredId(folder, "H9 drill");
                Assert.True(File.Exists(Path.Combine(folder, id + ".uca")));
                Assert.True(File.Exists(Path.Combine(folder, id + ".png")));
                Assert.StartsWith("%PDF", File.ReadAllText(Path.Combine(folder, id + ".pdf")));
                Func<string[]> symbols = () => AppData.DocMgr.ActiveDocument.RootItem.Children.OfType<GraphItemSymbol>().Select(s => s.Symbol?.Name).ToArray();
                Func<int> frames = () => AppData.DocMgr.ActiveDocument.RootItem.Children.OfType<GraphItemFrame>().Count();
                OpenFromStore("H9 drill");
                Assert.Equal(new[] { "Player", "Player" }, symbols());
                // A symbol placed on the board opened from the store stays through File > Save.
                BoardHelper.PlaceSymbol(new Point(260, 60), "Opponent");
                Assert.Empty(Dialogs.Answer(() => AppData.CmdMgr.InvokeCommand(CmdId.FileSave),
                    form => form.BeginInvoke((Action)(() => ((Button)BoardHelper.Field(form, "m_btnOK")).PerformClick())),
                    Dialogs.Close(DialogResult.Yes), Dialogs.Close(DialogResult.No)));
                Assert.Equal(new[] { "Player", "Player", "Opponent" }, symbols());
                BoardHelper.CloseBoard();
                OpenFromStore("H9 drill");
                Assert.Equal(new[] { "Player", "Player", "Opponent" }, symbols());
                BoardHelper.CloseBoard();

                Assert.Empty(CopyInExplorer("H9 drill", DocNodeType.FolderExtDS, DocNodeType.FolderContents));
                OpenFromStore("H9 drill", DocTree.Tree.FolderContents);
                Assert.Equal(2, frames());
                Assert.Equal(new[] { "Player", "Player", "Opponent" }, symbols());
                // A second copy asks before it replaces the copy changed in the database: No keeps
                // it, Yes replaces it.
                BoardHelper.Draw(CmdId.IDTool_Frame, new Point(200, 260), new Point(260, 310));
                Assert.Empty(Dialogs.Answer(() => AppData.CmdMgr.InvokeCommand(CmdId.FileSave)));
                BoardHelper.CloseBoard();
                Assert.Empty(CopyInExplorer("H9 drill", DocNodeType.FolderExtDS, DocNodeType.FolderContents, Dialogs.Close(DialogResult.No)));
                OpenFromStore("H9 drill", DocTree.Tree.FolderContents);
                Assert.Equal(3, frames());
                BoardHelper.CloseBoard();
                Assert.Empty(CopyInExplorer("H9 drill", DocNodeType.FolderExtDS, DocNodeType.FolderContents, Dialogs.Close(DialogResult.Yes)));
                OpenFromStore("H9 drill", DocTree.Tree.FolderContents);
                Assert.Equal(2, frames());
                Assert.Empty(Dialogs.Answer(() => AppData.CmdMgr.InvokeCommand(CmdId.FileClose)));

                BoardHelper.StoreDoc(DocTree.Tree.FolderContents, "H9 copied", DocNodeType.DocExercise, 2);
                Assert.Empty(CopyInExplorer("H9 copied", DocNodeType.FolderContents, DocNodeType.FolderExtDS, Dialogs.Close(DialogResult.No)));
                string page = Path.Combine(fixture.Root, "h9-copied");
                OutputTests.Run("pdftoppm", "-png", "-r", "96", "-singlefile", Path.Combine(folder, StoredId(folder, "H9 copied") + ".pdf"), page);
                using (Bitmap bitmap = new Bitmap(page + ".png"))
                    Assert.Contains(Enumerable.Range(0, bitmap.Width).SelectMany(x => Enumerable.Range(0, bitmap.Height).Select(y => bitmap.GetPixel(x, y))), c => c.GetBrightness() < 0.9);
                OpenFromStore("H9 copied");
                Assert.Equal(2, AppData.DocMgr.ActiveDocument.RootItem.Children.OfType<GraphItemFrame>().Count());
            }
            finally
            {
                BoardHelper.CloseBoard();
                store.Config.ConfigString = settings;
                PluginManager.FilterPlugins(0);
                StoreFolder();
            }
        }

        /// <summary>The document explorer's Copy on the named document of one place and Paste in another.</summary>
        static System.Collections.Generic.List<string> CopyInExplorer(string name, DocNodeType from, DocNodeType to, params Action<Form>[] answers)
        {
            return StoreTests.InExplorer(form =>
            {
                StoreTests.Place(form, from);
                StoreTests.Select(form, name);
                ((MenuItem)BoardHelper.Field(form, "m_mitemLvDocCopy")).PerformClick();
                StoreTests.Place(form, to);
                ((MenuItem)BoardHelper.Field(form, "m_mitemLvDocPaste")).PerformClick();
            }, answers);
        }

        /// <summary>The id of the document of that name in the folder store's index.</summary>
        static string StoredId(string folder, string name)
        {
            XmlDocument index = new XmlDocument();
            index.Load(Path.Combine(folder, "store.xml"));
            return ((XmlElement)index.SelectSingleNode("/store/document[@name='" + name + "']")).GetAttribute("id");
        }

        /// <summary>File > Open on the document of that name in the folder store (or the folder given).</summary>
        static void OpenFromStore(string name, DocNode folder = null)
        {
            Assert.Empty(Dialogs.Answer(() => AppData.CmdMgr.InvokeCommand(CmdId.FileOpen), form =>
            {
                DocNode doc = (folder ?? DocTree.Tree.GetFolderForPlugin("Folder Store")).GetChildren(DocFilter.FilterAll).Cast<DocNode>().Single(n => n.Name == name);
                ((ListViewDocExplorer)BoardHelper.Field(form, "m_lvDoc")).SingleSelectedDocNode = doc;
                ((Button)BoardHelper.Field(form, "m_btnOK")).PerformClick();
            }));
        }

        // D5: the symbol plug-in's button on the Symbols page makes a symbol (a marker with the
        // label typed into the plug-in's window) that is added to the selected library.
        [Fact]
        public void SymbolPluginCreatesASymbolInTheSelectedLibrary()
        {
            SymbolTests.NewCollection("Markers", "Team");
            try
            {
                Assert.Empty(SymbolTests.InOptions(OptionPanel.Symbol, page =>
                {
                    SymbolTests.Select(page, "All sports\\Markers\\Team");
                    ToolBar commands = (ToolBar)BoardHelper.Field(page, "tbCmds");
                    ToolBarButton plugin = commands.Buttons.Cast<ToolBarButton>().Single(b => b.Tag is Type);
                    Assert.StartsWith("Marker (", plugin.Text);
                    SymbolTests.Call(page, "tbCmds_ButtonClick", commands, new ToolBarButtonClickEventArgs(plugin));
                },
                SymbolTests.Later(form =>
                {
                    form.Controls.OfType<TextBox>().Single().Text = "7";
                    ((Button)form.AcceptButton).PerformClick();
                }),
                SymbolTests.Fill(form => { }, "buttonOK")));

                SymCollPool pool = new SymCollPool();
                pool.LoadDb();
                SymbolLibCollection stored = pool.AllSymLibColl.Cast<SymbolLibCollection>().Single(c => c.Name == "Markers");
                Symbol marker = SymbolLibCollection.CreateFromZip(stored.FileName).FindSymbolByName("Team", "7");
                Assert.NotNull(marker.GetImage());
                Assert.Equal(new[] { "7" }, BoardHelper.AllControls(fixture.Main).OfType<SymToolStrip>().Single(s => s.Text == "Team").Items.Cast<ToolStripItem>().Select(i => i.Text));
            }
            finally
            {
                SymbolTests.DeleteCollection("Markers");
            }
        }

        // J6: File > Export > Video hands the animation's frames to the video plug-in, which writes
        // them as an AVI file with one frame per animation frame.
        [Fact]
        public void AnimationIsExportedAsVideoThroughThePlugin()
        {
            string file = Path.Combine(fixture.Root, "drill.avi");
            GraphView view = BoardHelper.NewBoard();
            try
            {
                BoardHelper.PlaceSymbol(new Point(60, 60));
                AppData.CmdMgr.InvokeCommand(CmdId.IDTool_Animation);
                // The first path of an item opens the path's properties.
                Assert.Empty(Dialogs.Answer(() => BoardHelper.Drag(new Point(76, 76), new Point(300, 200)), Dialogs.Close(DialogResult.Cancel)));
                int frames = view.Doc.Animation.LengthFrames;
                Assert.True(frames > 1);

                Assert.Empty(Dialogs.Answer(() => AppData.CmdMgr.InvokeCommand(CmdId.FileExportVideo), SymbolTests.Later(form =>
                {
                    Assert.Equal("Motion JPEG Video", ((ComboBox)BoardHelper.Field(form, "comboBoxPlugin")).Text);
                    SymbolTests.Type(form, "textBoxFile", file);
                    SymbolTests.Press(form, "buttonCreate");
                    SymbolTests.Press(form, "buttonClose");
                })));

                byte[] avi = File.ReadAllBytes(file);
                Assert.Equal("AVI ", Encoding.ASCII.GetString(avi, 8, 4));
                Assert.Equal(frames, BitConverter.ToInt32(avi, 48));
                byte[][] pictures = Frames(avi);
                Assert.Equal(frames, pictures.Length);
                Assert.NotEqual(pictures.First(), pictures.Last());
            }
            finally
            {
                FormTimeline.Instance.ShowForm(false);
                BoardHelper.CloseBoard();
            }
        }

        // K5: a setting changed on the Plugins page of File > Settings is kept by the plug-in, also
        // for a new plug-in object (as the Symbols page makes one for each symbol).
        [Fact]
        public void PluginSettingChangedInTheOptionsIsKept()
        {
            ICAPlugin marker = PluginManager.SymbolPlugins.Single();
            int size = MarkerSize(marker);
            DocTree.Tree.Load();
            try
            {
                SetMarkerSize(40);

                Assert.Equal(40, MarkerSize(marker));
                Assert.Equal(40, MarkerSize((ICAPlugin)Activator.CreateInstance(marker.GetType())));
            }
            finally
            {
                SetMarkerSize(size);
            }
        }

        /// <summary>The data of the frame chunks ("00dc") of the AVI file's movi list.</summary>
        static byte[][] Frames(byte[] avi)
        {
            int pos = Encoding.ASCII.GetString(avi).IndexOf("movi") + 4;
            System.Collections.Generic.List<byte[]> frames = new System.Collections.Generic.List<byte[]>();
            while (Encoding.ASCII.GetString(avi, pos, 4) == "00dc")
            {
                int size = BitConverter.ToInt32(avi, pos + 4);
                frames.Add(avi.Skip(pos + 8).Take(size).ToArray());
                pos += 8 + size + size % 2;
            }
            return frames.ToArray();
        }

        /// <summary>Settings > Plugins: the marker size typed into the Marker plug-in's grid, OK.</summary>
        static void SetMarkerSize(int size)
        {
            Assert.Empty(SymbolTests.InOptions(OptionPanel.Plugin, page =>
            {
                TabPage tab = BoardHelper.AllControls(page).OfType<TabPage>().Single(t => t.Text == "Marker");
                PropertyGrid grid = tab.Controls.OfType<PropertyGrid>().Single();
                PropertyDescriptor property = TypeDescriptor.GetProperties(grid.SelectedObject)["SizeInPixels"];
                object old = property.GetValue(grid.SelectedObject);
                property.SetValue(grid.SelectedObject, size);
                SymbolTests.Call(grid, "OnPropertyValueChanged", new PropertyValueChangedEventArgs(grid.SelectedGridItem, old));
            }));
        }

        static int MarkerSize(ICAPlugin marker)
        {
            string setting = marker.Config.ConfigString.Split(';').Single(s => s.StartsWith("SizeInPixels="));
            return int.Parse(setting.Substring("SizeInPixels=".Length));
        }

        /// <summary>
        /// The document explorer's folder of the document store, from the tree built afresh as
        /// after a start (or null).
        /// </summary>
        static DocNode StoreFolder()
        {
            DocTree.Tree.Free();
            DocTree.Tree.Load();
            return DocTree.Tree.GetFolderForPlugin("Folder Store");
        }
    }
}
