/*
 * Drives the File and Edit document commands end to end and checks what they leave behind, both in
 * the open document and in the store read back from the database. Each test builds its documents
 * with StoreDoc or a File command, then runs the command inside Dialogs.Answer with one answer per
 * window it expects, in the order those windows open, and asserts that no other window appeared.
 * Every test closes the document it opened before it ends, so that no document stays open for the
 * next test. Stored nodes are looked up by name, so each test uses a name of its own.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ObdaRa.Coach.Doc;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Graph;
using Xunit;
using static ObdaRa.Coach.Tests.Coach.BoardHelper;

namespace ObdaRa.Coach.Tests.Coach
{
    /// <summary>
    /// Sharing the Coach collection keeps these tests from running in parallel with the other board
    /// tests, which drive the same application and its single active document.
    /// </summary>
    [Collection("Coach")]
    public class DocumentTests
    {
        /// <summary>
        /// Kept for the test that reaches the main window's recent-files menu.
        /// </summary>
        readonly CoachFixture fixture;

        public DocumentTests(CoachFixture fixture)
        {
            this.fixture = fixture;
            // xUnit builds a new instance for each test, so the document tree is loaded again
            // before every test.
            DocTree.Tree.Load();
        }

        /// <summary>The number of items the store holds for a document, read back from the database.</summary>
        static int StoredItems(string name, DocNodeType type)
        {
            // First takes the first match, so a name reused for another document of the same type
            // would count that document's items instead.
            DocNode node = StoredNodes()
                .First(n => n.IsDoc && n.NodeType == type && n.Name == name);
            // The cast takes the stored contents as the root GraphItem; its children are the items
            // on the board.
            return ((GraphItem)node.GetDocContents()).Children.Count;
        }

        /// <summary>Answers the save dialog: folder, type and name, then OK.</summary>
        internal static Action<Form> SaveAs(DocNode folder, DocNodeType type, string name)
        {
            return form =>
            {
                // Each control is reached through Field by its field name in the dialog.
                DocNodeTreeCombo folders = Field<DocNodeTreeCombo>(form, "m_comboFolder");
                folders.SelectedDocNode = folder;
                // Setting SelectedDocNode from code is followed by OnSelectionChangeCommitted, the
                // handler a user's pick would run, so the dialog takes up the chosen folder.
                Call(folders, "OnSelectionChangeCommitted", EventArgs.Empty);
                Field<DocTypeCombo>(form, "m_comboDocType").SelectedDocNodeType = type;
                Field<DocNodeCombo>(form, "m_comboDoc").Text = name;
                // OK closes the dialog, which lets the close command go on and store the document.
                Field<Button>(form, "m_btnOK").PerformClick();
            };
        }

        // B1: a new document is empty, unmodified and closes without a prompt.
        [Fact]
        public void FileNewOpensAnEmptyDocumentThatClosesWithoutPrompt()
        {
            // Invoke reports whether the command ran; a new document starts with an empty root and
            // no changes.
            Assert.True(Invoke(CmdId.FileNew));
            Document doc = AppData.DocMgr.ActiveDocument;
            Assert.False(doc.RootItem.HasChilds);
            Assert.False(doc.Modified);

            // No answers are given, so any prompt that opened would be cancelled and listed; the
            // empty list shows that closing asked nothing.
            Assert.Empty(Dialogs.Answer(() => Invoke(CmdId.FileClose)));
            Assert.False(AppData.DocMgr.HasOpenDoc());
        }

        // B5: an opened document saved in place holds its new item in the store.
        [Fact]
        public void FileSaveWritesTheChangedDocumentToTheStore()
        {
            // StoreDoc puts a document with one item in the root folder; opening it and adding a
            // frame gives it two.
            DocNode node = StoreDoc(DocTree.Tree.FolderContents, "B5 drill", DocNodeType.DocExercise, 1);
            Document doc = AppData.DocMgr.OpenDoc(node).Doc;
            doc.RootItem.AddObject(new GraphItemFrame { BoundingRect = new Rectangle(100, 100, 30, 30) });

            // Saving a document that already lives in the store must open no save dialog.
            Assert.Empty(Dialogs.Answer(() => Invoke(CmdId.FileSave)));
            Assert.False(doc.Modified);
            // Closing is cleanup here, so the windows it might open are not checked.
            Dialogs.Answer(() => Invoke(CmdId.FileClose));

            // One stored item plus the added frame: 1 + 1 = 2, read back from the database rather
            // than from the open document.
            Assert.Equal(2, StoredItems("B5 drill", DocNodeType.DocExercise));
        }

        // B6, B7: closing a new document with changes asks to save; Yes saves it in the folder,
        // under the name and with the type chosen in the save dialog.
        [Fact]
        public void CloseAsksToSaveAndSaveAsStoresTheDocumentUnderTheChosenName()
        {
            DocNode folder = DocTree.Tree.FolderContents.CreateFolder();
            Invoke(CmdId.FileNew);
            Document doc = AppData.DocMgr.ActiveDocument;
            doc.RootItem.AddObject(new GraphItemFrame { BoundingRect = new Rectangle(10, 10, 30, 30) });

            // The first answer cancels the save prompt, and a cancelled prompt must leave the
            // document open.
            Assert.Empty(Dialogs.Answer(() => Invoke(CmdId.FileClose), Dialogs.Close(DialogResult.Cancel)));
            Assert.True(AppData.DocMgr.HasDoc(doc));

            // Answers go to windows in the order they open: Yes on the save prompt, then SaveAs
            // fills in the save dialog that follows.
            Assert.Empty(Dialogs.Answer(() => Invoke(CmdId.FileClose), Dialogs.Close(DialogResult.Yes),
                SaveAs(folder, DocNodeType.DocExerciseTemplate, "B6 drill")));
            Assert.False(AppData.DocMgr.HasOpenDoc());
            // Single also checks that exactly one stored node carries the name.
            DocNode stored = StoredNodes().Single(n => n.Name == "B6 drill");
            Assert.Equal(DocNodeType.DocExerciseTemplate, stored.NodeType);
            Assert.Equal(folder.ID, stored.Parent.ID);
            // The new document started empty, so its only stored child is the frame added above.
            Assert.Single(((GraphItem)stored.GetDocContents()).Children);
        }

        // B3: File > Open opens the document picked in the store.
        [Fact]
        public void FileOpenOpensTheDocumentPickedInTheStore()
        {
            DocNode node = StoreDoc(DocTree.Tree.FolderContents, "B3 drill", DocNodeType.DocExercise, 2);

            Assert.Empty(Dialogs.Answer(() => Invoke(CmdId.FileOpen), form =>
            {
                // Selecting the node in the explorer list stands in for the user's pick, and OK
                // then opens it.
                Field<ListViewDocExplorer>(form, "m_lvDoc").SingleSelectedDocNode = node;
                Field<Button>(form, "m_btnOK").PerformClick();
            }));

            Document doc = AppData.DocMgr.ActiveDocument;
            Assert.Equal("B3 drill", doc.Title);
            // Two items, as StoreDoc was given 2.
            Assert.Equal(2, doc.RootItem.Children.Count);
            Dialogs.Answer(() => Invoke(CmdId.FileClose));
        }
    
        // B2: a new document from an exercise template gets a copy of the template's items.
        [Fact]
        public void FileNewExCopiesTheChosenTemplate()
        {
            DocNode template = StoreDoc(DocTree.Tree.FolderContents, "B2 template", DocNodeType.DocExerciseTemplate, 3);
            // Marks the template as accessed before the dialog opens; the answer below looks the
            // template up in the dialog's list by its text.
            template.SetLastAccess();

            Assert.Empty(Dialogs.Answer(() => Invoke(CmdId.FileNewEx), form =>
            {
                ListViewDocExplorer list = Field<ListViewDocExplorer>(form, "listViewTemplate");
                list.Items.Cast<ListViewItem>().First(i => i.Text == "B2 template").Selected = true;
                Field<RadioButton>(form, "radioButtonNewFromTemplate").Checked = true;
                Field<Button>(form, "buttonOK").PerformClick();
            }));

            Document doc = AppData.DocMgr.ActiveDocument;
            Assert.Equal(3, doc.RootItem.Children.Count);
            // A document made from a template has changes but is not stored yet, so it has no
            // folder and closing it prompts; No discards it.
            Assert.True(doc.Modified);
            Assert.Null(doc.Folder);
            Assert.Empty(Dialogs.Answer(() => Invoke(CmdId.FileClose), Dialogs.Close(DialogResult.No)));
        }

        // B4: a document opened before is listed under File > Recent and opens from there.
        [Fact]
        public void RecentMenuReopensTheLastOpenedDocument()
        {
            DocNode node = StoreDoc(DocTree.Tree.FolderContents, "B4 drill", DocNodeType.DocExercise, 1);
            AppData.DocMgr.OpenDoc(node);
            Dialogs.Answer(() => Invoke(CmdId.FileClose));

            // Rebuilds the recent-files menu through the main window's method of that name before
            // the menu is read.
            fixture.Call("UpdateFileOpenMRUMenu");
            ToolStripMenuItem recent = Field<ToolStripMenuItem>(fixture.Main, "menuItemFileRecent");
            // The document closed just above is expected as the first entry.
            ToolStripItem first = recent.DropDownItems[0];
            Assert.Contains("B4 drill", first.Text);
            first.PerformClick();

            Assert.Equal("B4 drill", AppData.DocMgr.ActiveDocument.Title);
            Dialogs.Answer(() => Invoke(CmdId.FileClose));
        }

        // B8: the properties dialog renames the document, moves it to another folder and stores
        // its author and note.
        [Fact]
        public void DocumentPropertiesRenameMoveAndDescribeTheDocument()
        {
            DocNode folder = DocTree.Tree.FolderContents.CreateFolder();
            DocNode node = StoreDoc(DocTree.Tree.FolderContents, "B8 drill", DocNodeType.DocExercise, 1);
            AppData.DocMgr.OpenDoc(node);

            Assert.Empty(Dialogs.Answer(() => Invoke(CmdId.EditDocProp), form =>
            {
                Field<TextBox>(form, "textBoxName").Text = "B8 renamed";
                Field<TextBox>(form, "textBoxAuthor").Text = "Coach B";
                Field<TextBox>(form, "textBoxNote").Text = "Warm-up";
                // The folder dialog runs after this answer returns, so that it can be answered too.
                form.BeginInvoke(new Action(() =>
                {
                    Field<Button>(form, "buttonChooseFolder").PerformClick();
                    Field<Button>(form, "buttonOK").PerformClick();
                }));
            }, form =>
            {
                TreeView tree = Field<TreeView>(form, "treeViewFolder");
                // The folder is matched by reference on each tree node's Tag; with no match, no
                // node would be selected.
                tree.SelectedNode = FindTreeNode(tree.Nodes, n => n.Tag == folder);
                Field<Button>(form, "buttonOK").PerformClick();
            }));
            Assert.Equal("B8 renamed", AppData.DocMgr.ActiveDocument.Title);
            Dialogs.Answer(() => Invoke(CmdId.FileClose));

            DocNode stored = StoredNodes().Single(n => n.Name == "B8 renamed");
            Assert.Equal(folder.Name, stored.Parent.Name);
            // Author and note are read from the stored node, so they must have been written to the
            // store and not only to the dialog.
            Assert.Equal("Coach B", stored.GetInfoString(DocNodeInfo.Author));
            Assert.Equal("Warm-up", stored.GetInfoString(DocNodeInfo.Note));
        }

        // B8: a name cleared in the properties dialog leaves the document's name as it was.
        [Fact]
        public void DocumentPropertiesKeepTheNameWhenItIsCleared()
        {
            DocNode node = StoreDoc(DocTree.Tree.FolderContents, "B8 kept", DocNodeType.DocExercise, 1);
            AppData.DocMgr.OpenDoc(node);

            Assert.Empty(Dialogs.Answer(() => Invoke(CmdId.EditDocProp), form =>
            {
                // An empty name must not be taken, so both the title and the stored node keep the
                // old name.
                Field<TextBox>(form, "textBoxName").Text = "";
                Field<Button>(form, "buttonOK").PerformClick();
            }));
            Assert.Equal("B8 kept", AppData.DocMgr.ActiveDocument.Title);
            Dialogs.Answer(() => Invoke(CmdId.FileClose));
            Assert.Contains(StoredNodes(), n => n.Name == "B8 kept");
        }

        /// <summary>
        /// Walks the tree depth first, testing each node before its children, and returns the first
        /// match, or null when none matches.
        /// </summary>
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
    
        // B9: the format chosen in page setup (landscape) is saved with the document.
        [Fact]
        public void PageSetupFormatIsSavedWithTheDocument()
        {
            DocNode node = StoreDoc(DocTree.Tree.FolderContents, "B9 drill", DocNodeType.DocExercise, 1);
            Document doc = AppData.DocMgr.OpenDoc(node).Doc;
            Assert.Empty(Dialogs.Answer(() => Invoke(CmdId.FilePageSetup), form =>
            {
                List<Control> controls = BoardHelper.AllControls(form).ToList();
                // These controls are found by their text; the mnemonic ampersand is removed before
                // comparing, and Single fails if the label is missing or appears twice.
                controls.OfType<RadioButton>().Single(r => r.Text.Replace("&", "") == "Landscape").Checked = true;
                controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
            }));
            // The document's settings change as soon as OK is clicked, before any save.
            Assert.True(doc.PageSettings.Landscape);
            Invoke(CmdId.FileSave);
            Dialogs.Answer(() => Invoke(CmdId.FileClose));

            // DocPageSettings built from the stored node reads the format back from the store, not
            // from the open document.
            Assert.True(new DocPageSettings(StoredNodes().Single(n => n.Name == "B9 drill")).Landscape);
        }
    }
}
