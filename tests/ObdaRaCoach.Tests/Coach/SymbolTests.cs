using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using C1.C1Zip;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Graph;
using ObdaRa.Coach.Options;
using ObdaRa.Coach.Symbols;
using Xunit;

namespace ObdaRa.Coach.Tests.Coach
{
    /// <summary>
    /// Symbols (jobs D1-D4, D6, D7): placed from the toolbars and the palette, and managed on the
    /// Symbols page of File > Settings. Collections made here are deleted again through the page.
    /// Also the helpers that drive an options page, used by LineTests and PluginTests.
    /// </summary>
    [Collection("Coach")]
    public class SymbolTests
    {
        readonly CoachFixture fixture;

        public SymbolTests(CoachFixture fixture)
        {
            this.fixture = fixture;
        }

        // D1: a symbol is placed from its toolbar button and from the palette.
        [Fact]
        public void SymbolFromTheToolbarAndFromThePaletteLandsOnTheBoard()
        {
            GraphView view = BoardHelper.NewBoard();
            try
            {
                SymToolStrip toolbar = BoardHelper.AllControls(fixture.Main).OfType<SymToolStrip>().Single(s => s.Text == "Basic symbols");
                Button(toolbar, "Player").PerformClick();
                BoardHelper.Click(new Point(60, 60));

                AppData.CmdMgr.InvokeCommand(CmdId.ViewSymPal);
                SymToolStrip palette = BoardHelper.AllControls(FormSymPal.Instance).OfType<SymToolStrip>().Single();
                Button(palette, "Ball").PerformClick();
                BoardHelper.Click(new Point(160, 60));

                GraphItemSymbol[] placed = view.Doc.RootItem.Children.OfType<GraphItemSymbol>().ToArray();
                Assert.Equal(new[] { "Player", "Ball" }, placed.Select(s => s.Symbol.Name));
                Assert.NotNull(placed[1].Symbol.GetImage());
                Assert.Same(placed[1], view.GetSelection);
            }
            finally
            {
                FormSymPal.Instance.ShowPalette(false);
                BoardHelper.CloseBoard();
            }
        }

        // D2: View > Symbol palette and View > Symbol toolbars show and hide them, and the options
        // remember it.
        [Fact]
        public void PaletteAndSymbolToolbarsShowAndHide()
        {
            AppData.CmdMgr.InvokeCommand(CmdId.ViewSymPal);
            Assert.True(FormSymPal.Instance.IsPaletteShown);
            Assert.True(CoachOpt.Layout.SymPalVisible);
            Assert.Equal(new[] { "Basic symbols" }, BoardHelper.AllControls(FormSymPal.Instance).OfType<TabPage>().Select(t => t.Text));
            AppData.CmdMgr.InvokeCommand(CmdId.ViewSymPal);
            Assert.False(FormSymPal.Instance.IsPaletteShown);
            Assert.False(CoachOpt.Layout.SymPalVisible);

            AppData.CmdMgr.InvokeCommand(CmdId.ViewSymToolbars);
            Assert.Empty(BoardHelper.AllControls(fixture.Main).OfType<SymToolStrip>());
            Assert.False(CoachOpt.Layout.SymToolbarsVisible);
            AppData.CmdMgr.InvokeCommand(CmdId.ViewSymToolbars);
            Assert.Equal(5, BoardHelper.AllControls(fixture.Main).OfType<SymToolStrip>().Single().Items.Count);
            Assert.True(CoachOpt.Layout.SymToolbarsVisible);
        }

        // D3: a new collection with a new library is stored (database row and package), and
        // deleting it removes both.
        [Fact]
        public void NewCollectionAndLibraryAreStoredAndDeletedAgain()
        {
            NewCollection("Drills", "Obstacles");

            SymbolLibCollection stored = StoredCollection("Drills");
            Assert.Equal(Path.Combine(CoachOpt.SymCollPath, "SymColl_Drills.zip"), stored.FileName);
            Assert.Equal(new[] { "Obstacles" }, SymbolLibCollection.CreateFromZip(stored.FileName).SymLibs.Cast<SymbolLib>().Select(l => l.Name));

            DeleteCollection("Drills");

            Assert.Null(StoredCollection("Drills"));
            Assert.False(File.Exists(stored.FileName));
        }

        // D4: two picture files become symbols of a library, added at once from the pick list, and
        // get a toolbar button each.
        [Fact]
        public void SymbolsAddedFromImageFilesGoIntoThePackageAndTheToolbar()
        {
            string folder = PictureFolder("cone", "hurdle");
            NewCollection("Drills", "Obstacles");
            try
            {
                Assert.Empty(InOptions(OptionPanel.Symbol, page =>
                {
                    Select(page, "All sports\\Drills\\Obstacles");
                    Press(page, "tbbSymNew");
                },
                ChooseFile(folder, "\"cone.png\" \"hurdle.png\""),
                Fill(form => { }, "buttonAdd")));

                SymbolLib library = SymbolLibCollection.CreateFromZip(StoredCollection("Drills").FileName).GetLibraryByName("Obstacles");
                Assert.Equal(new[] { "cone", "hurdle" }, library.Symbols.Cast<Symbol>().Select(s => s.Name).OrderBy(n => n));
                Assert.All(library.Symbols.Cast<Symbol>(), s => Assert.Equal(new Size(12, 12), s.GetImage().Size));
                Assert.Equal(2, BoardHelper.AllControls(fixture.Main).OfType<SymToolStrip>().Single(s => s.Text == "Obstacles").Items.Count);
            }
            finally
            {
                DeleteCollection("Drills");
            }
        }

        // D6: a collection exported to a file comes back by import, as a new collection with its
        // library and symbol, after the original has gone.
        [Fact]
        public void ExportedCollectionIsImportedBack()
        {
            string folder = PictureFolder("cone", "hurdle");
            string file = Path.Combine(fixture.Root, "drills-export.zip");
            NewCollection("Drills", "Obstacles");
            Assert.Empty(InOptions(OptionPanel.Symbol, page =>
            {
                Select(page, "All sports\\Drills\\Obstacles");
                Press(page, "tbbSymNew");
                Select(page, "All sports\\Drills");
                Press(page, "tbbExport");
            },
            ChooseFile(folder, "\"cone.png\" \"hurdle.png\""),
            Fill(form => { }, "buttonAdd"),
            ChooseFile(file),
            Dialogs.Close(DialogResult.OK)));
            DeleteCollection("Drills");

            try
            {
                Assert.Empty(InOptions(OptionPanel.Symbol, page => Press(page, "tbbImport"), ChooseFile(file)));

                SymbolLibCollection imported = StoredCollection("Drills");
                Assert.Equal(Path.Combine(CoachOpt.SymCollPath, "SymColl_Drills.zip"), imported.FileName);
                Symbol cone = SymbolLibCollection.CreateFromZip(imported.FileName).FindSymbolByName("Obstacles", "cone");
                Assert.NotNull(cone.GetImage());
            }
            finally
            {
                DeleteCollection("Drills");
            }
        }

        // D6: importing a collection that is there already adds nothing and lists what it skipped.
        [Fact]
        public void ImportOfACollectionThereAlreadyListsTheSkippedSymbols()
        {
            string file = Path.Combine(fixture.Root, "standard-export.zip");
            Assert.Empty(InOptions(OptionPanel.Symbol, page =>
            {
                Select(page, "All sports\\Standard symbols");
                Press(page, "tbbExport");
            },
            ChooseFile(file),
            Dialogs.Close(DialogResult.OK)));

            string message = null;
            Assert.Empty(InOptions(OptionPanel.Symbol, page => Press(page, "tbbImport"),
                ChooseFile(file),
                form => { message = (string)BoardHelper.Field(form, "msgbox_text"); form.DialogResult = DialogResult.OK; }));

            Assert.EndsWith(string.Join(Environment.NewLine, "Basic symbols", "\tPlayer", "\tOpponent", "\tBall", "\tCone", "\tGoal"), message);
            SymCollPool pool = new SymCollPool();
            pool.LoadDb();
            SymbolLibCollection stored = pool.AllSymLibColl.Cast<SymbolLibCollection>().Single();
            Assert.Equal(5, SymbolLibCollection.CreateFromZip(stored.FileName).GetLibraryByName("Basic symbols").Symbols.Count);
        }

        // D7: a collection with an edit password is locked (no longer editable) and unlocked again
        // with the password; a wrong one is refused.
        [Fact]
        public void PasswordLocksAndUnlocksACollection()
        {
            Assert.Empty(InOptions(OptionPanel.Symbol, page => Press(page, "tbbColNew"),
                Fill(form => Type(form, "textBoxName", "Team"), "buttonPwdEdit", "buttonOK"),
                Fill(form => { Type(form, "textBoxNewPwd", "coach"); Type(form, "textBoxRepeatNewPwd", "coach"); }, "buttonOK")));
            try
            {
                Assert.True(StoredCollection("Team").Protection.CanEdit);
                Assert.True(SymbolLibCollection.CreateFromZip(StoredCollection("Team").FileName).Protection.IsProtectedFor(SymbolProtectionScope.Edit));

                Assert.Empty(InOptions(OptionPanel.Symbol, page =>
                {
                    Select(page, "All sports\\Team");
                    Press(page, "tbbLock");
                }));
                Assert.False(StoredCollection("Team").Protection.CanEdit);

                string refused = null;
                Assert.Empty(InOptions(OptionPanel.Symbol, page =>
                {
                    Select(page, "All sports\\Team");
                    Press(page, "tbbUnlock");
                },
                Later(form =>
                {
                    Type(form, "textBoxNewPwd", "wrong");
                    Press(form, "buttonOK");
                    Type(form, "textBoxNewPwd", "coach");
                    Press(form, "buttonOK");
                }),
                form => { refused = (string)BoardHelper.Field(form, "msgbox_text"); form.DialogResult = DialogResult.OK; }));
                Assert.Equal(ObdaRa.Shared.Tools.ResMgr.GetString("Messages_SymPwd_MismatchPwd"), refused);
                Assert.True(StoredCollection("Team").Protection.CanEdit);
            }
            finally
            {
                DeleteCollection("Team");
            }
        }

        // D6: a package whose library name holds an apostrophe is read with its translation, and a
        // copy of the library still saves the untranslated name.
        [Fact]
        public void LibraryNameWithAnApostropheIsTranslated()
        {
            SymbolLib library = TranslatedPackage("Drills", "Coach's drills").SymLibs.Cast<SymbolLib>().Single();
            Assert.Equal("Coach's drills (en)", library.Name);

            XmlDocument index = new XmlDocument();
            index.LoadXml("<coachsym />");
            library.Clone(false).Save(index.DocumentElement, null);
            Assert.Equal("Coach's drills", ((XmlElement)index.DocumentElement.FirstChild).GetAttribute("name"));
        }

        // D6: a package whose collection name holds an apostrophe is read with its translation.
        [Fact]
        public void CollectionNameWithAnApostropheIsTranslated()
        {
            Assert.Equal("Coach's set (en)", TranslatedPackage("Coach's set", "Drills").Name);
        }

        #region Helpers (also used by LineTests and PluginTests)

        /// <summary>
        /// File > Settings on one page: once the dialog shows, the steps run there as the user's
        /// clicks, then OK is pressed; the windows the steps open get the answers in turn. Returns
        /// the windows no answer was left for.
        /// </summary>
        internal static List<string> InOptions(OptionPanel page, Action<COptionPanel> steps, params Action<Form>[] answers)
        {
            Exception failure = null;
            List<Action<Form>> all = new List<Action<Form>>();
            all.Add(form =>
            {
                ToolBar bar = (ToolBar)BoardHelper.Field(form, "m_tbPanels");
                Call(form, "m_tbPanels_ButtonClick", bar, new ToolBarButtonClickEventArgs(bar.Buttons.Cast<ToolBarButton>().First(b => (OptionPanel)b.Tag == page)));
                COptionPanel panel = ((Panel)BoardHelper.Field(form, "panelOptionsPaneContainer")).Controls.OfType<COptionPanel>().Single();
                form.BeginInvoke((Action)(() =>
                {
                    try
                    {
                        steps(panel);
                        Call(form, "buttonOK_Click", null, EventArgs.Empty);
                    }
                    catch (Exception e)
                    {
                        failure = e;
                    }
                    if (form.Visible)
                    {
                        panel.IsModified = false;
                        form.DialogResult = DialogResult.Cancel;
                    }
                }));
            });
            all.AddRange(answers);
            List<string> unexpected = Dialogs.Answer(() => AppData.CmdMgr.InvokeCommand(CmdId.EditOptions), all.ToArray());
            if (failure != null)
                throw new InvalidOperationException("The steps on the options page failed.", failure);
            return unexpected;
        }

        /// <summary>Presses a button of the page's command bar.</summary>
        internal static void Press(COptionPanel page, string button)
        {
            Call(page, "tbCmds_ButtonClick", BoardHelper.Field(page, "tbCmds"), new ToolBarButtonClickEventArgs((ToolBarButton)BoardHelper.Field(page, button)));
        }

        /// <summary>Selects the node of the page's tree whose path is given.</summary>
        internal static void Select(COptionPanel page, string path)
        {
            TreeView tree = (TreeView)BoardHelper.Field(page, "m_libTreeView");
            tree.SelectedNode = Nodes(tree.Nodes).Single(n => n.FullPath == path);
        }

        static IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes)
        {
            return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Nodes(n.Nodes)));
        }

        /// <summary>
        /// Fills a dialog, then presses its buttons (fields) one after the other; see Later.
        /// </summary>
        internal static Action<Form> Fill(Action<Form> fill, params string[] buttons)
        {
            return Later(form =>
            {
                fill(form);
                foreach (string button in buttons)
                    Press(form, button);
            });
        }

        /// <summary>
        /// Works a dialog once the answer has returned, so that a window the steps open gets the
        /// next answer. A dialog on which the steps fail is cancelled.
        /// </summary>
        internal static Action<Form> Later(Action<Form> steps)
        {
            return form => form.BeginInvoke((Action)(() =>
            {
                try
                {
                    steps(form);
                }
                catch
                {
                    form.DialogResult = DialogResult.Cancel;
                }
            }));
        }

        internal static void Press(Form form, string button)
        {
            ((Button)BoardHelper.Field(form, button)).PerformClick();
        }

        /// <summary>
        /// Answers a file dialog as a user would: goes into the folder ("Look in"), then types the
        /// name(s) and presses Open/Save. (Mono's dialog refuses any name while its current
        /// folder, at first the Desktop, does not exist.)
        /// </summary>
        internal static Action<Form> ChooseFile(string folder, string names)
        {
            return Later(form =>
            {
                object dialog = BoardHelper.Field(form, "owner");
                object view = BoardHelper.Field(dialog, "mwfFileView");
                view.GetType().GetMethod("ChangeDirectory", new[] { typeof(object), typeof(string) }).Invoke(view, new object[] { null, folder });
                ((ComboBox)BoardHelper.Field(dialog, "fileNameComboBox")).Text = names;
                ((Button)BoardHelper.Field(dialog, "openSaveButton")).PerformClick();
            });
        }

        internal static Action<Form> ChooseFile(string file)
        {
            return ChooseFile(Path.GetDirectoryName(file), Path.GetFileName(file));
        }

        internal static void Type(Form form, string textBox, string text)
        {
            ((Control)BoardHelper.Field(form, textBox)).Text = text;
        }

        internal static object Call(object owner, string method, params object[] args)
        {
            return owner.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(owner, args);
        }

        static ToolStripButton Button(ToolStrip strip, string text)
        {
            return strip.Items.OfType<ToolStripButton>().Single(b => b.Text == text);
        }

        /// <summary>The collection of that name as stored in the database now.</summary>
        static SymbolLibCollection StoredCollection(string name)
        {
            SymCollPool pool = new SymCollPool();
            pool.LoadDb();
            return pool.AllSymLibColl.Cast<SymbolLibCollection>().SingleOrDefault(c => c.Name == name);
        }

        /// <summary>
        /// A package with one empty library and an English translation of both names, read back
        /// while the program runs in English.
        /// </summary>
        SymbolLibCollection TranslatedPackage(string collection, string library)
        {
            string file = Path.Combine(fixture.Root, "translated-" + Guid.NewGuid().ToString("N") + ".zip");
            C1ZipFile zip = new C1ZipFile();
            zip.Create(file);
            using (StreamWriter writer = new StreamWriter(zip.Entries.OpenWriter("index.xml", true)))
                writer.Write("<coachsym><symcoll id=\"7\" code=\"Tr\" name=\"" + collection + "\" /><symlib name=\"" + library + "\" /></coachsym>");
            using (StreamWriter writer = new StreamWriter(zip.Entries.OpenWriter("translation.en.xml", true)))
                writer.Write("<coachsym><symcoll orgName=\"" + collection + "\" name=\"" + collection + " (en)\" /><symlib orgName=\"" + library + "\" name=\"" + library + " (en)\" /></coachsym>");
            zip.Close();

            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en");
            try
            {
                return SymbolLibCollection.CreateFromZip(file);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = culture;
            }
        }

        /// <summary>A folder with a 12x12 picture for each name.</summary>
        string PictureFolder(params string[] names)
        {
            string folder = Path.Combine(fixture.Root, "pictures-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            using (Bitmap bitmap = new Bitmap(12, 12))
            {
                foreach (string name in names)
                    bitmap.Save(Path.Combine(folder, name + ".png"), System.Drawing.Imaging.ImageFormat.Png);
            }
            return folder;
        }

        /// <summary>Settings > Symbols: a new collection with one new library, then OK.</summary>
        internal static void NewCollection(string collection, string library)
        {
            Assert.Empty(InOptions(OptionPanel.Symbol, page =>
            {
                Press(page, "tbbColNew");
                Press(page, "tbbLibNew");
            },
            Fill(form => Type(form, "textBoxName", collection), "buttonOK"),
            Fill(form => Type(form, "textBoxName", library), "buttonOK")));
        }

        /// <summary>Settings > Symbols: deletes the collection and, on OK, its package file.</summary>
        internal static void DeleteCollection(string collection)
        {
            Assert.Empty(InOptions(OptionPanel.Symbol, page =>
            {
                Select(page, "All sports\\" + collection);
                Press(page, "tbbDelete");
            },
            Dialogs.Close(DialogResult.Yes),
            Dialogs.Close(DialogResult.Yes)));
        }

        #endregion
    }
}
