using System;
using System.Data.Common;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ObdaRa.Coach.Controls;
using ObdaRa.Coach.Database;
using ObdaRa.Coach.Doc;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Graph;
using ObdaRa.Coach.Options;
using ObdaRa.Coach.Sports;
using ObdaRa.Shared.Tools.Options;
using Xunit;
using static ObdaRa.Coach.Tests.Coach.BoardHelper;

namespace ObdaRa.Coach.Tests.Coach
{
    [Collection("Coach")]
    public class OptionsTests
    {
        readonly CoachFixture fixture;

        public OptionsTests(CoachFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>The option page of the open options dialog, chosen through its toolbar button.</summary>
        static COptionPanel Page(Form options, string buttonField)
        {
            ToolBar bar = Field<ToolBar>(options, "m_tbPanels");
            Call(bar, "OnButtonClick", new ToolBarButtonClickEventArgs(Field<ToolBarButton>(options, buttonField)));
            return Field<Panel>(options, "panelOptionsPaneContainer").Controls.OfType<COptionPanel>().Single(p => p.Visible);
        }

        static string OptionsFile
        {
            get { return Path.Combine(OptionsManager.CommonAppDataPath, OptionsManager.FileName); }
        }

        static object Scalar(string sql, params object[] values)
        {
            using (DbCommand cmd = AppDatabase.Db.CreateCommand())
            {
                cmd.CommandText = sql;
                for (int i = 0; i < values.Length; i++)
                    AppDatabase.CreateAndAppendParam(cmd, "@p" + i, values[i]);
                return cmd.ExecuteScalar();
            }
        }

        // K1, K2: Apply saves the changed paths into the options file; OK closes the dialog.
        [Fact]
        public void PathsAreValidatedAndSavedWithApply()
        {
            string before = CoachOpt.ImagePath;
            string images = Path.Combine(fixture.Root, "K2 images");
            string import = Path.Combine(fixture.Root, "K2 import");
            Directory.CreateDirectory(images);
            File.Delete(OptionsFile);
            try
            {
                Assert.Empty(Dialogs.Answer(() => Invoke(CmdId.EditOptions), form =>
                {
                    COptionPanel paths = Page(form, "m_tbbPaths");
                    Field<TextBox>(paths, "textBoxImagePath").Text = images;
                    Field<TextBox>(paths, "textBoxImportPath").Text = import;
                    Field<Button>(form, "buttonApply").PerformClick();
                    Assert.False(paths.IsModified);
                    Field<Button>(form, "buttonOK").PerformClick();
                }));

                Assert.Equal(images, CoachOpt.ImagePath);
                Assert.Equal(import, CoachOpt.ImportPath);
                Assert.Contains("K2 images", File.ReadAllText(OptionsFile));
            }
            finally
            {
                CoachOpt.ImagePath = before;
            }
        }

        // K1: on a machine without the data folder yet, the options are still saved at exit.
        [Fact]
        public void OptionsAreSavedWhereTheDataFolderDoesNotExistYet()
        {
            FieldInfo dataPath = typeof(OptionsManager).GetField("m_appDataPath", BindingFlags.NonPublic | BindingFlags.Static);
            dataPath.SetValue(null, Path.Combine(fixture.Root, "K1 new data"));
            try
            {
                OptionsManager.Modified = true;
                fixture.Call("SaveOptions");
                Assert.True(File.Exists(OptionsFile));
            }
            finally
            {
                dataPath.SetValue(null, fixture.DataPath);
            }
        }

        // K2: a folder that must exist but does not is refused and the page stays changed.
        [Fact]
        public void MissingImageFolderIsRefused()
        {
            string before = CoachOpt.ImagePath;
            bool modified = false;
            Assert.Empty(Dialogs.Answer(() => Invoke(CmdId.EditOptions), form =>
            {
                COptionPanel paths = Page(form, "m_tbbPaths");
                Field<TextBox>(paths, "textBoxImagePath").Text = Path.Combine(fixture.Root, "K2 missing");
                form.BeginInvoke(new Action(() =>
                {
                    Field<Button>(form, "buttonApply").PerformClick();
                    modified = paths.IsModified;
                    Field<TextBox>(paths, "textBoxImagePath").Text = before;
                    paths.IsModified = false;
                    Field<Button>(form, "buttonCancel").PerformClick();
                }));
            }, Dialogs.Close(DialogResult.OK)));

            Assert.True(modified);
            Assert.Equal(before, CoachOpt.ImagePath);
        }

        // K3: the defaults page sets author and frame width that new documents and frames use.
        [Fact]
        public void DefaultsApplyToNewContent()
        {
            string author = CoachOpt.Settings.Author;
            int width = CoachOpt.FrameValues.FrameWidth;
            try
            {
                Assert.Empty(Dialogs.Answer(() => Invoke(CmdId.EditOptions), form =>
                {
                    COptionPanel defaults = Page(form, "m_tbbDefaults");
                    Field<TextBox>(defaults, "textBoxAuthor").Text = "K3 Coach";
                    Field<NumericUpDown>(defaults, "borderWidth").Value = width + 3;
                    Field<Button>(form, "buttonOK").PerformClick();
                }));

                Assert.Equal(width + 3, new GraphItemFrame().ObjWidth);
                Assert.Equal("K3 Coach", new DocNodeDoc(DocNodeType.DocExercise, "K3").GetInfoString(DocNodeInfo.Author));
            }
            finally
            {
                CoachOpt.Settings.Author = author;
                CoachOpt.FrameValues.FrameWidth = width;
            }
        }

        // K2, K3: when a later page cancels Apply, the pages saved before it still reach the
        // options file.
        [Fact]
        public void ApplyCancelledByALaterPageStillSavesTheEarlierPages()
        {
            string author = CoachOpt.Settings.Author;
            bool saved = false;
            SymbolTests.NewCollection("Drills", "Obstacles");
            File.Delete(OptionsFile);
            try
            {
                Assert.Empty(Dialogs.Answer(() => Invoke(CmdId.EditOptions), form =>
                {
                    Field<TextBox>(Page(form, "m_tbbDefaults"), "textBoxAuthor").Text = "K3 Coach";
                    COptionPanel symbols = Page(form, "m_tbbSymbols");
                    form.BeginInvoke(new Action(() =>
                    {
                        SymbolTests.Select(symbols, "All sports\\Drills");
                        SymbolTests.Press(symbols, "tbbDelete");
                        Field<Button>(form, "buttonApply").PerformClick();
                        saved = File.Exists(OptionsFile) && File.ReadAllText(OptionsFile).Contains("K3 Coach");
                        Field<Button>(form, "buttonCancel").PerformClick();
                    }));
                }, Dialogs.Close(DialogResult.Yes), Dialogs.Close(DialogResult.Cancel), Dialogs.Close(DialogResult.No)));

                Assert.True(saved);
            }
            finally
            {
                CoachOpt.Settings.Author = author;
                SymbolTests.DeleteCollection("Drills");
            }
        }

        // K4: choosing a sport stores it and switches off the symbol collections of other sports.
        [Fact]
        public void ChosenSportDeactivatesCollectionsOfOtherSports()
        {
            string before = CoachOpt.Settings.ActiveSport;
            Scalar("INSERT INTO symcoll (id_symcoll, code_symcoll, name_symcoll, location_symcoll, filename, active, sport) VALUES (@p0, @p1, @p2, 1, @p3, 1, @p4)",
                90, "K4_Soccer", "K4 soccer", "K4.zip", "Soccer");
            try
            {
                Assert.Empty(Dialogs.Answer(() => Invoke(CmdId.FileConfigSport), form =>
                {
                    ComboBox sports = Field<ComboBox>(form, "comboBoxSport");
                    sports.SelectedItem = sports.Items.Cast<Sport>().Single(s => s.Code == "Golf");
                    Field<Button>(form, "buttonOK").PerformClick();
                }));

                Assert.Equal("Golf", CoachOpt.Settings.ActiveSport);
                Assert.Equal(0L, Convert.ToInt64(Scalar("SELECT active FROM symcoll WHERE id_symcoll = 90")));
                Assert.Equal(1L, Convert.ToInt64(Scalar("SELECT active FROM symcoll WHERE id_symcoll = 1")));
            }
            finally
            {
                Scalar("DELETE FROM symcoll WHERE id_symcoll = 90");
                CoachOpt.Settings.ActiveSport = before;
            }
        }

        // K6: the object tree lists the items of the active document.
        [Fact]
        public void ObjectTreeListsTheItemsOfTheActiveDocument()
        {
            Invoke(CmdId.FileNew);
            Document doc = AppData.DocMgr.ActiveDocument;
            doc.RootItem.AddObject(new GraphItemFrame { BoundingRect = new Rectangle(10, 10, 30, 30) });
            doc.RootItem.AddObject(new GraphItemFrame { BoundingRect = new Rectangle(50, 10, 30, 30) });

            Assert.True(Invoke(CmdId.EditObjects));
            FormOverviewObjects overview = FormOverviewObjects.GetInstance();
            try
            {
                Assert.True(overview.Visible);
                Assert.Equal(doc.RootItem.Children, Field<TreeView>(overview, "treeViewObjects").Nodes.Cast<TreeNode>().Select(n => n.Tag).OfType<GraphItem>());
            }
            finally
            {
                overview.Close();
                Dialogs.Answer(() => Invoke(CmdId.FileClose), Dialogs.Close(DialogResult.No));
            }
        }
    }
}
