using System;
using System.Collections.Generic;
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
using Xunit;
using static ObdaRa.Coach.Tests.Coach.BoardHelper;

namespace ObdaRa.Coach.Tests.Coach
{
    [Collection("Coach")]
    public class StoreTests
    {
        readonly CoachFixture fixture;

        public StoreTests(CoachFixture fixture)
        {
            this.fixture = fixture;
            DocTree.Tree.Load();
        }

        /// <summary>The folders and documents the program's store tree shows now.</summary>
        static List<DocNode> ShownNodes()
        {
            DocTree.Tree.Load();
            return DocTree.Tree.FolderContents.GetDescendants(DocFilter.FilterAll).Cast<DocNode>().ToList();
        }

        /// <summary>
        /// Opens the store through File > Open and runs the steps once the window is up (so the
        /// windows they open can be answered by the further answers), then cancels it.
        /// </summary>
        internal static List<string> InExplorer(Action<Form> steps, params Action<Form>[] answers)
        {
            Action<Form> explorer = form => form.BeginInvoke(new Action(() =>
            {
                try
                {
                    steps(form);
                }
                finally
                {
                    form.DialogResult = DialogResult.Cancel;
                }
            }));
            return Dialogs.Answer(() => Invoke(CmdId.FileOpen), new[] { explorer }.Concat(answers).ToArray());
        }

        internal static void Place(Form explorer, DocNodeType place)
        {
            ToolBar places = Field<ToolBar>(explorer, "m_tbPlaces");
            ToolBarButton button = places.Buttons.Cast<ToolBarButton>().First(b => place.Equals(b.Tag));
            Call(places, "OnButtonClick", new ToolBarButtonClickEventArgs(button));
        }

        static void Command(Form explorer, string buttonField)
        {
            ToolBar commands = Field<ToolBar>(explorer, "m_tbCmd");
            Call(commands, "OnButtonClick", new ToolBarButtonClickEventArgs(Field<ToolBarButton>(explorer, buttonField)));
        }

        static ListViewDocExplorer List(Form explorer)
        {
            return Field<ListViewDocExplorer>(explorer, "m_lvDoc");
        }

        static string[] Listed(Form explorer)
        {
            return List(explorer).Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
        }

        static string[] ListedDocuments(Form explorer)
        {
            return List(explorer).Items.Cast<ListViewItem>().Where(i => ((DocNode)i.Tag).IsDoc).Select(i => i.Text).ToArray();
        }

        internal static void Select(Form explorer, string name)
        {
            ListViewDocExplorer list = List(explorer);
            list.SelectedItems.Clear();
            list.Items.Cast<ListViewItem>().First(i => i.Text == name).Selected = true;
        }

        /// <summary>Opens the folder selected in the list, as a double click does.</summary>
        static void Enter(Form explorer, string folder)
        {
            Select(explorer, folder);
            Call(explorer, "ProcessDefaultAction", true);
        }

        /// <summary>Types a new label for the list item, as the list's label editor hands it over.</summary>
        static void Label(Form explorer, string name, string label)
        {
            ListViewDocExplorer list = List(explorer);
            int index = list.Items.Cast<ListViewItem>().First(i => i.Text == name).Index;
            Call(list, "OnAfterLabelEdit", new LabelEditEventArgs(index, label));
        }

        static TreeNode FindTreeNode(TreeNodeCollection nodes, Func<TreeNode, bool> match)
        {
            foreach (TreeNode node in nodes)
            {
                if (match(node))
                    return node;
                TreeNode found = FindTreeNode(node.Nodes, match);
                if (found != null)
                    return found;
            }
            return null;
        }

        // H1: the store lists its folders and documents by place (Contents, Recent: last used
        // first, All), by document type, and previews the selected document.
        [Fact]
        public void BrowsingListsPlacesTypesAndPreview()
        {
            DocNode folder = StoreFolder(DocTree.Tree.FolderContents, "H1 folder");
            DocNode drill = StoreDoc(folder, "H1 drill", DocNodeType.DocExercise, 1);
            StoreDoc(folder, "H1 template", DocNodeType.DocExerciseTemplate, 1);
            drill.SetLastAccess();
            string[] contents = null, recent = null, all = null, templates = null, inFolder = null, afterUp = null;
            DocNode previewed = null;

            Assert.Empty(InExplorer(form =>
            {
                DocTypeCombo types = Field<DocTypeCombo>(form, "m_comboDocType");
                types.SelectedDocNodeType = DocNodeType.Doc;
                Call(types, "OnSelectionChangeCommitted", EventArgs.Empty);
                Place(form, DocNodeType.FolderContents);
                contents = Listed(form);
                Place(form, DocNodeType.FolderRecent);
                recent = Listed(form);
                Place(form, DocNodeType.FolderAll);
                all = Listed(form);
                types.SelectedDocNodeType = DocNodeType.DocExerciseTemplate;
                Call(types, "OnSelectionChangeCommitted", EventArgs.Empty);
                templates = Listed(form);
                types.SelectedDocNodeType = DocNodeType.Doc;
                Call(types, "OnSelectionChangeCommitted", EventArgs.Empty);

                Place(form, DocNodeType.FolderContents);
                Enter(form, "H1 folder");
                inFolder = Listed(form);
                Field<MenuItem>(form, "m_mitemCmdViewPreviewDoc").PerformClick();
                Select(form, "H1 drill");
                Call(form, "UpdatePreviewDocFromSel");
                previewed = Field<DocNode>(form, "m_previewDocNode");
                Command(form, "m_tbbCmdUp");
                afterUp = Listed(form);
                Field<MenuItem>(form, "m_mitemCmdViewDetails").PerformClick();
            }));

            Assert.Contains("H1 folder", contents);
            Assert.DoesNotContain("H1 drill", contents);
            Assert.Equal("H1 drill", recent[0]);
            Assert.Contains("H1 drill", all);
            Assert.Contains("H1 template", all);
            Assert.Contains("H1 template", templates);
            Assert.DoesNotContain("H1 drill", templates);
            Assert.Equal(new[] { "H1 drill", "H1 template" }, inFolder.OrderBy(n => n));
            Assert.Equal("H1 drill", previewed.Name);
            Assert.Equal(contents, afterUp);
        }

        // H2: in the store a new folder is named, a document renamed and another deleted; a
        // document that is open cannot be deleted.
        [Fact]
        public void FoldersAndDocumentsAreCreatedRenamedAndDeleted()
        {
            DocNode folder = StoreFolder(DocTree.Tree.FolderContents, "H2 folder");
            StoreDoc(folder, "H2 drill", DocNodeType.DocExercise, 1);
            StoreDoc(folder, "H2 old", DocNodeType.DocExercise, 1);
            DocNode open = StoreDoc(folder, "H2 open", DocNodeType.DocExercise, 1);
            AppData.DocMgr.OpenDoc(open);

            Assert.Empty(InExplorer(form =>
            {
                Place(form, DocNodeType.FolderContents);
                Enter(form, "H2 folder");
                Command(form, "m_tbbCmdNewFolder");
                Label(form, List(form).SelectedItems[0].Text, "H2 sub");
                Select(form, "H2 drill");
                Field<MenuItem>(form, "m_mitemLvDocRename").PerformClick();
                Label(form, "H2 drill", "H2 renamed");
                Select(form, "H2 old");
                Command(form, "m_tbbCmdDelete");
                Select(form, "H2 open");
                Command(form, "m_tbbCmdDelete");
            }, Dialogs.Close(DialogResult.Yes), Dialogs.Close(DialogResult.Yes), Dialogs.Close(DialogResult.OK)));
            Dialogs.Answer(() => Invoke(CmdId.FileClose));

            string[] stored = StoredNodes().Where(n => n.Parent.Name == "H2 folder").Select(n => n.Name).OrderBy(n => n).ToArray();
            Assert.Equal(new[] { "H2 open", "H2 renamed", "H2 sub" }, stored);
        }

        // H3: documents are copied and moved between folders with copy, cut and paste.
        [Fact]
        public void DocumentsAreCopiedAndMovedBetweenFolders()
        {
            DocNode source = StoreFolder(DocTree.Tree.FolderContents, "H3 source");
            StoreFolder(DocTree.Tree.FolderContents, "H3 target");
            StoreDoc(source, "H3 copied", DocNodeType.DocExercise, 1);
            StoreDoc(source, "H3 moved", DocNodeType.DocExercise, 1);

            Assert.Empty(InExplorer(form =>
            {
                Place(form, DocNodeType.FolderContents);
                Enter(form, "H3 source");
                Select(form, "H3 copied");
                Field<MenuItem>(form, "m_mitemLvDocCopy").PerformClick();
                Command(form, "m_tbbCmdUp");
                Enter(form, "H3 target");
                Field<MenuItem>(form, "m_mitemLvDocPaste").PerformClick();
                Command(form, "m_tbbCmdBack");
                Enter(form, "H3 source");
                Select(form, "H3 moved");
                Field<MenuItem>(form, "m_mitemLvDocCut").PerformClick();
                Command(form, "m_tbbCmdUp");
                Select(form, "H3 target");
                Field<MenuItem>(form, "m_mitemLvDocPaste").PerformClick();
            }));

            List<DocNode> stored = StoredNodes();
            Assert.Equal(new[] { "H3 copied" }, stored.Where(n => n.IsDoc && n.Parent.Name == "H3 source").Select(n => n.Name));
            Assert.Equal(new[] { "H3 copied", "H3 moved" }, stored.Where(n => n.IsDoc && n.Parent.Name == "H3 target").Select(n => n.Name).OrderBy(n => n));
        }

        // H3: a folder pasted into its own subfolder is not copied there.
        [Fact]
        public void FolderIsNotCopiedIntoItsOwnSubfolder()
        {
            DocNode outer = StoreFolder(DocTree.Tree.FolderContents, "H3 outer");
            StoreFolder(outer, "H3 inner");

            Assert.Empty(InExplorer(form =>
            {
                Place(form, DocNodeType.FolderContents);
                Select(form, "H3 outer");
                Field<MenuItem>(form, "m_mitemLvDocCopy").PerformClick();
                Enter(form, "H3 outer");
                Select(form, "H3 inner");
                Field<MenuItem>(form, "m_mitemLvDocPaste").PerformClick();
            }));

            List<DocNode> stored = StoredNodes();
            Assert.Single(stored, n => n.Name == "H3 outer");
            Assert.Single(stored, n => n.Name == "H3 inner");
        }

        // H4: the folder tree adds a folder, renames one and deletes one in a single save.
        [Fact]
        public void FolderTreeEditsAreSavedTogether()
        {
            DocNode parent = StoreFolder(DocTree.Tree.FolderContents, "H4 parent");
            DocNode renamed = StoreFolder(DocTree.Tree.FolderContents, "H4 old name");
            DocNode deleted = StoreFolder(DocTree.Tree.FolderContents, "H4 deleted");

            Assert.Empty(InExplorer(form => Command(form, "m_tbbCmdOpenFolder"), tree =>
            {
                TreeView view = Field<TreeView>(tree, "treeViewFolder");
                view.SelectedNode = FindTreeNode(view.Nodes, n => n.Tag == parent);
                Field<Button>(tree, "buttonNew").PerformClick();
                LabelNode(view, view.SelectedNode, "H4 child");
                LabelNode(view, FindTreeNode(view.Nodes, n => n.Tag == renamed), "H4 new name");
                view.SelectedNode = FindTreeNode(view.Nodes, n => n.Tag == deleted);
                tree.BeginInvoke(new Action(() =>
                {
                    Field<Button>(tree, "buttonDelete").PerformClick();
                    Field<Button>(tree, "buttonOK").PerformClick();
                }));
            }, Dialogs.Close(DialogResult.Yes)));

            List<DocNode> stored = StoredNodes();
            Assert.Contains(stored, n => n.Name == "H4 child" && n.Parent.Name == "H4 parent");
            Assert.Contains(stored, n => n.Name == "H4 new name");
            Assert.DoesNotContain(stored, n => n.Name == "H4 old name" || n.Name == "H4 deleted");
        }

        // H4: a folder deleted in the folder tree and brought back with Undo stays stored when
        // another edit is saved afterwards.
        [Fact]
        public void FolderTreeUndoKeepsTheDeletedFolder()
        {
            DocNode undone = StoreFolder(DocTree.Tree.FolderContents, "H4 undone");
            StoreFolder(DocTree.Tree.FolderContents, "H4 before undo");

            Assert.Empty(InExplorer(form => Command(form, "m_tbbCmdOpenFolder"), tree =>
            {
                TreeView view = Field<TreeView>(tree, "treeViewFolder");
                view.SelectedNode = FindTreeNode(view.Nodes, n => n.Tag == undone);
                tree.BeginInvoke(new Action(() =>
                {
                    Field<Button>(tree, "buttonDelete").PerformClick();
                    Field<Button>(tree, "buttonUndo").PerformClick();
                    LabelNode(view, FindTreeNode(view.Nodes, n => n.Text == "H4 before undo"), "H4 after undo");
                    Field<Button>(tree, "buttonOK").PerformClick();
                }));
            }, Dialogs.Close(DialogResult.Yes), Dialogs.Close(DialogResult.Yes)));

            List<DocNode> stored = StoredNodes();
            Assert.Contains(stored, n => n.Name == "H4 after undo");
            Assert.Contains(stored, n => n.Name == "H4 undone");
        }

        static void LabelNode(TreeView view, TreeNode node, string label)
        {
            NodeLabelEditEventArgs args = new NodeLabelEditEventArgs(node, label);
            Call(view, "OnAfterLabelEdit", args);
            if (!args.CancelEdit)
                node.Text = label;
        }

        // H5: a search by name and type lists the hits in the search folder; clearing empties it.
        [Fact]
        public void SearchListsMatchingDocuments()
        {
            DocNode folder = StoreFolder(DocTree.Tree.FolderContents, "H5 folder");
            StoreDoc(folder, "H5 match one", DocNodeType.DocExercise, 1);
            StoreDoc(folder, "H5 match two", DocNodeType.DocExerciseTemplate, 1);
            StoreDoc(folder, "H5 other", DocNodeType.DocExercise, 1);
            string[] found = null, cleared = null;

            Assert.Empty(InExplorer(form =>
            {
                Command(form, "m_tbbCmdSearch");
                found = ListedDocuments(form);
                Field<MenuItem>(form, "m_mitemLvDocClearSearchResult").PerformClick();
                cleared = ListedDocuments(form);
            }, search =>
            {
                Field<Button>(search, "buttonReset").PerformClick();
                Field<TextBox>(search, "textBoxName").Text = "match";
                Field<DocTypeCombo>(search, "comboDocType").SelectedDocNodeType = DocNodeType.DocExercise;
                Field<Button>(search, "buttonFind").PerformClick();
            }));

            Assert.Equal(new[] { "H5 match one" }, found);
            Assert.Empty(cleared);
        }
    
        static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in AllControls(child))
                    yield return grandChild;
            }
        }

        /// <summary>Answers a file dialog: types the file name and presses its Open button.</summary>
        static Action<Form> ChooseFile(string file)
        {
            return form =>
            {
                AllControls(form).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown && c.GetType() == typeof(ComboBox)).Text = file;
                ((Button)form.AcceptButton).PerformClick();
            };
        }

        /// <summary>A copy of the shipped database with its version set back.</summary>
        string ShippedDatabase(string name, int version)
        {
            string file = Path.Combine(fixture.Root, name);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "coach.s3db"), file, true);
            if (version != 8)
                Execute(file, "UPDATE sysinfo SET val_int_sys = @version WHERE id_sys = 1", version);
            return file;
        }

        static object Execute(string file, string sql, params object[] values)
        {
            DbProviderFactory provider = DbProviderFactories.GetFactory("System.Data.SQLite");
            using (DbConnection cnx = provider.CreateConnection())
            {
                cnx.ConnectionString = "Data Source=" + file;
                cnx.Open();
                using (DbCommand cmd = cnx.CreateCommand())
                {
                    cmd.CommandText = sql;
                    for (int i = 0; i < values.Length; i++)
                    {
                        DbParameter param = cmd.CreateParameter();
                        param.ParameterName = i == 0 ? "@version" : "@p" + i;
                        param.Value = values[i];
                        cmd.Parameters.Add(param);
                    }
                    return cmd.ExecuteScalar();
                }
            }
        }

        // H6: a category added in the category tree is saved, given to a document in its
        // properties, and taken from the document again when the category is deleted.
        [Fact]
        public void CategoriesAreAddedAssignedAndDeleted()
        {
            Assert.Empty(Dialogs.Answer(() => Invoke(CmdId.EditCategoryTree), form =>
            {
                TreeView tree = Field<TreeView>(form, "treeViewCat");
                tree.SelectedNode = tree.Nodes[0];
                Field<Button>(form, "buttonNew").PerformClick();
                LabelNode(tree, tree.SelectedNode, "H6 Passing");
                TextBox code = Field<TextBox>(form, "textBoxCode");
                code.Text = "H6P";
                Call(code, "OnValidating", new System.ComponentModel.CancelEventArgs());
                Field<Button>(form, "buttonOK").PerformClick();
            }));
            CategoryTree.DbTree.Reload();
            Category category = CategoryTree.DbTree.Root.Children.Cast<Category>().Single(c => c.Name == "H6 Passing");
            Assert.Equal("H6P", category.Code);

            DocNode node = StoreDoc(DocTree.Tree.FolderContents, "H6 drill", DocNodeType.DocExercise, 1);
            AppData.DocMgr.OpenDoc(node);
            Assert.Empty(Dialogs.Answer(() => Invoke(CmdId.EditDocProp), form =>
            {
                Field<CategoryPicker>(form, "categoryPicker").SetCategoryList(new CategoryList { category.Id });
                Field<Button>(form, "buttonOK").PerformClick();
            }));
            Dialogs.Answer(() => Invoke(CmdId.FileClose));
            Assert.Equal(new object[] { category.Id }, StoredNodes().Single(n => n.Name == "H6 drill").GetCategories().Cast<object>());

            Assert.Empty(Dialogs.Answer(() => Invoke(CmdId.EditCategoryTree), form =>
            {
                TreeView tree = Field<TreeView>(form, "treeViewCat");
                tree.SelectedNode = FindTreeNode(tree.Nodes, n => n.Text == "H6 Passing");
                Field<Button>(form, "buttonDelete").PerformClick();
                Field<Button>(form, "buttonOK").PerformClick();
            }));
            CategoryTree.DbTree.Reload();
            Assert.DoesNotContain(CategoryTree.DbTree.Root.Children.Cast<Category>(), c => c.Name == "H6 Passing");
            CategoryList left = StoredNodes().Single(n => n.Name == "H6 drill").GetCategories();
            Assert.True(left == null || left.Count == 0);
        }

        // H7: another database is chosen (only with no document open); its documents are shown,
        // and choosing the first one again brings the store back.
        [Fact]
        public void AnotherDatabaseIsChosenAndTheStoreFollows()
        {
            string current = CoachOpt.DbFile;
            string other = ShippedDatabase("other.s3db", 8);
            Execute(other, "INSERT INTO folder (id_folder, parent_folder, name_folder) VALUES (@version, 0, @p1)", 1, "H7 other folder");

            Invoke(CmdId.FileNew);
            Assert.False(Invoke(CmdId.DBSelect));
            Dialogs.Answer(() => Invoke(CmdId.FileClose));

            try
            {
                Assert.Empty(Dialogs.Answer(() => Invoke(CmdId.DBSelect), ChooseFile(other)));
                Assert.Equal(other, CoachOpt.DbFile);
                Assert.Contains(ShownNodes(), n => n.Name == "H7 other folder");
            }
            finally
            {
                Assert.Empty(Dialogs.Answer(() => Invoke(CmdId.DBSelect), ChooseFile(current)));
            }
            Assert.Equal(current, CoachOpt.DbFile);
            Assert.DoesNotContain(ShownNodes(), n => n.Name == "H7 other folder");
        }

        // H8: a version 5 database is upgraded to version 8 after the user agrees, with a backup
        // of the old file kept beside it; a board stored there with a symbol and a picture opens
        // with both, unflipped and opaque.
        [Fact]
        public void OlderDatabaseIsUpgradedWithABackup()
        {
            string current = CoachOpt.DbFile;
            string picture = Path.Combine(fixture.Root, "h8.png");
            using (Bitmap bitmap = new Bitmap(40, 30))
                bitmap.Save(picture);
            NewBoard();
            PlaceSymbol(new Point(60, 60));
            Assert.Empty(Dialogs.Answer(() => Invoke(CmdId.IDTool_Image), BoardHelper.ChooseFile(picture)));
            Click(new Point(200, 200));
            Assert.Empty(Dialogs.Answer(() => Invoke(CmdId.FileSaveAs), DocumentTests.SaveAs(DocTree.Tree.FolderContents, DocNodeType.DocExercise, "H8 board")));
            Assert.Empty(Dialogs.Answer(() => Invoke(CmdId.FileClose)));

            // The database as version 5 had it: the columns and tables of v6.sql and v7.sql taken out.
            string old = Path.Combine(fixture.Root, "old.s3db");
            File.Copy(current, old, true);
            foreach (string table in new[] { "graphitempicture", "graphitemsymbol" })
                foreach (string column in new[] { "transparency", "clip_x", "clip_y", "clip_width", "clip_height", "flip" })
                    Execute(old, "ALTER TABLE " + table + " DROP COLUMN " + column);
            Execute(old, "ALTER TABLE graphitemsymbol DROP COLUMN own_color_subst");
            Execute(old, "DROP TABLE graphitemvideo");
            Execute(old, "ALTER TABLE symcoll DROP COLUMN unlockpwd");
            Execute(old, "ALTER TABLE symcoll DROP COLUMN indexfile");
            Execute(old, "UPDATE sysinfo SET val_int_sys = @version WHERE id_sys = 1", 5);
            List<GraphItem> items;
            try
            {
                Assert.Empty(Dialogs.Answer(() => Invoke(CmdId.DBSelect), ChooseFile(old),
                    form => form.BeginInvoke(new Action(() => Field<Button>(form, "buttonOK").PerformClick())), Dialogs.Close(DialogResult.OK)));
                Assert.Equal(old, CoachOpt.DbFile);
                DocNode board = StoredNodes().Single(n => n.Name == "H8 board");
                Assert.Empty(Dialogs.Answer(() => AppData.DocMgr.OpenDoc(board)));
                items = AppData.DocMgr.ActiveDocument.RootItem.Children.ToList();
            }
            finally
            {
                CloseBoard();
                Assert.Empty(Dialogs.Answer(() => Invoke(CmdId.DBSelect), ChooseFile(current)));
            }

            Assert.Equal(new[] { typeof(GraphItemSymbol), typeof(GraphItemPicture) }, items.Select(i => i.GetType()));
            Assert.All(items.Cast<GraphItemImage>(), i => Assert.True(i.Transparency == 255 && i.FlipStates == FlipStates.Unflipped));
            Assert.Equal(8L, Convert.ToInt64(Execute(old, "SELECT val_int_sys FROM sysinfo WHERE id_sys = 1")));
            Assert.Equal("DefV2_Sport_Golf", Execute(old, "SELECT code_symcoll FROM symcoll WHERE sport = 'Golf'"));
            string backup = Path.Combine(fixture.Root, "old_v5.s3db");
            Assert.Equal(5L, Convert.ToInt64(Execute(backup, "SELECT val_int_sys FROM sysinfo WHERE id_sys = 1")));
        }

        // H8: an upgrade the user declines leaves the file and the current store as they were.
        [Fact]
        public void DeclinedUpgradeKeepsTheCurrentDatabase()
        {
            string current = CoachOpt.DbFile;
            string old = ShippedDatabase("declined.s3db", 7);
            Assert.Empty(Dialogs.Answer(() => Invoke(CmdId.DBSelect), ChooseFile(old), Dialogs.Close(DialogResult.Cancel)));
            Assert.Equal(current, CoachOpt.DbFile);
            Assert.Equal(7L, Convert.ToInt64(Execute(old, "SELECT val_int_sys FROM sysinfo WHERE id_sys = 1")));
        }
    }
}
