/*
 * Drives the exchange commands through their real dialogs: exporting chosen documents to an
 * exchange file, importing such a file into a chosen folder, and exporting and importing the
 * folder structure as XML. Each test first puts documents or folders in the store with the
 * BoardHelper store helpers. It then runs a command inside Dialogs.Answer, whose handlers fill the
 * windows the command opens through their named fields and press their buttons. Finally it checks
 * the written file or the store. Clicks that open further windows are posted with BeginInvoke, so
 * the next handler can answer those windows while the first one is still open.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using ObdaRa.Coach.Doc;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Graph;
using ObdaRa.Coach.Options;
using Xunit;
using static ObdaRa.Coach.Tests.Coach.BoardHelper;

namespace ObdaRa.Coach.Tests.Coach
{
    /// <summary>
    /// Tests of the "Coach" collection share one CoachFixture and are not run in parallel, which
    /// these tests need because they all work on the program's static state (DocTree, AppData,
    /// CoachOpt).
    /// </summary>
    [Collection("Coach")]
    public class ExchangeTests
    {
        /// <summary>
        /// Supplies Root, the folder in which every test writes its exchange and XML files.
        /// </summary>
        readonly CoachFixture fixture;

        public ExchangeTests(CoachFixture fixture)
        {
            this.fixture = fixture;
            // xUnit builds a new instance for each test, so the document tree is loaded before
            // every test body, before StoreDoc and StoreFolder add to FolderContents.
            DocTree.Tree.Load();
            // The file dialogs start in the last export folder.
            CoachOpt.Paths.ExportPath = fixture.Root;
        }

        /// <summary>The documents an exchange file holds, read as the import reads them.</summary>
        static string[] DocumentsIn(string file)
        {
            // The file is parsed with the import's own reader and wrapped as a folder, so the
            // check sees what an import would see. The names are sorted, so the result does not
            // depend on the order in which the export wrote the documents.
            DocDSXml xml = DocTransferData.ReadImportDoc(file);
            return new DocNodeFolderExtDS(xml).DescendantDocuments.Cast<DocNode>().Select(d => d.Name).OrderBy(n => n).ToArray();
        }

        /// <summary>
        /// Walks the control tree depth first, yielding each child before that child's own
        /// descendants.
        /// </summary>
        static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in AllControls(child))
                    yield return grandChild;
            }
        }

        /// <summary>Answers a file dialog: types the file name and presses its Open or Save button.</summary>
        static Action<Form> ChooseFile(string file)
        {
            return form =>
            {
                // The file-name box is taken to be the first control whose type is exactly
                // ComboBox with DropDown style; subclasses are skipped by the exact type check.
                // First throws when no box matches, and the cast throws when the dialog has no
                // accept button; either way the test fails.
                AllControls(form).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown && c.GetType() == typeof(ComboBox)).Text = file;
                ((Button)form.AcceptButton).PerformClick();
            };
        }

        /// <summary>Presses a button once the answer has returned, so the windows it opens can be answered too.</summary>
        static void Later(Form form, Button button)
        {
            // Posting the click lets the current handler return first. A direct PerformClick would
            // open the next modal window inside this handler, before the next handler could answer
            // it.
            form.BeginInvoke(new Action(button.PerformClick));
        }

        static string[] FolderNames(XmlNode folders)
        {
            // The relative "folder" path matches only direct child elements, so nested folders are
            // not included.
            return folders.SelectNodes("folder").Cast<XmlElement>().Select(e => e.GetAttribute("name_folder")).ToArray();
        }

        // I2: the open documents and one added from the store are exported with their contents.
        [Fact]
        public void ExportWritesTheChosenDocumentsToAnExchangeFile()
        {
            DocNode open = StoreDoc(DocTree.Tree.FolderContents, "I2 open", DocNodeType.DocExercise, 2);
            StoreDoc(DocTree.Tree.FolderContents, "I2 added", DocNodeType.DocExercise, 1);
            // Opening this document makes it one of the open documents the export starts with; "I2
            // added" stays closed and has to be picked in the explorer.
            AppData.DocMgr.OpenDoc(open);
            string file = Path.Combine(fixture.Root, "I2.uca");

            // The export form gets the file name at once, but Add and OK are posted. The explorer
            // that Add opens is then answered by the second handler before OK writes the file.
            Assert.Empty(Dialogs.Answer(() => Invoke(CmdId.FileExport), form =>
            {
                Field<TextBox>(form, "ctrl_Filename").Text = file;
                form.BeginInvoke(new Action(() =>
                {
                    Field<Button>(form, "buttonAdd").PerformClick();
                    Field<Button>(form, "ctrl_ButtonOk").PerformClick();
                }));
            }, explorer =>
            {
                ListViewDocExplorer list = Field<ListViewDocExplorer>(explorer, "m_lvDoc");
                // Any preselected entries are cleared, so only "I2 added" is added.
                list.SelectedItems.Clear();
                list.Items.Cast<ListViewItem>().First(i => i.Text == "I2 added").Selected = true;
                Field<Button>(explorer, "m_btnOK").PerformClick();
            }));
            // Closes the opened document so it does not carry over into later tests.
            Dialogs.Answer(() => Invoke(CmdId.FileClose));

            // Both names appear in sorted order, because DocumentsIn sorts them.
            Assert.Equal(new[] { "I2 added", "I2 open" }, DocumentsIn(file));
        }

        // I1: an exchange file is imported into the chosen folder and the imported document opened.
        [Fact]
        public void ImportStoresTheDocumentsInTheChosenFolderAndOpensThem()
        {
            DocNode source = StoreDoc(DocTree.Tree.FolderContents, "I1 drill", DocNodeType.DocExercise, 3);
            string file = Path.Combine(fixture.Root, "I1.uca");
            // The file is written directly through DocTransfer, so this test exercises the import
            // dialog only.
            Assert.True(new DocTransfer(source).Export(file));
            DocNode target = StoreFolder(DocTree.Tree.FolderContents, "I1 target");

            Assert.Empty(Dialogs.Answer(() => Invoke(CmdId.FileImport), ChooseFile(file), form =>
            {
                // The target node is found by reference to the DocNode held in its Tag;
                // FindTreeNode returns null when no node matches.
                ComboBoxTreeTarget(form).SelectedNode = FindTreeNode(ComboBoxTreeTarget(form).TreeView.Nodes, n => n.Tag == target);
                // OK is posted, so the window it opens is answered by the last handler with Yes.
                Later(form, Field<Button>(form, "ctrl_ButtonOk"));
            }, Dialogs.Close(DialogResult.Yes)));

            Document doc = AppData.DocMgr.ActiveDocument;
            Assert.Equal("I1 drill", doc.Title);
            Assert.Equal(3, doc.RootItem.Children.Count);
            Dialogs.Answer(() => Invoke(CmdId.FileClose));
            // Single demands exactly one "I1 drill" whose parent is the target; the source copy
            // sits under FolderContents and does not match.
            DocNode imported = StoredNodes().Single(n => n.Name == "I1 drill" && n.Parent.Name == "I1 target");
            // The stored copy holds the same three children as the opened document.
            Assert.Equal(3, ((GraphItem)imported.GetDocContents()).Children.Count);
        }

        // I1: importing a document that exists in the target asks first; No keeps the store as it is.
        [Fact]
        public void ImportOverExistingDocumentAsksAndNoKeepsIt()
        {
            DocNode target = StoreFolder(DocTree.Tree.FolderContents, "I1 existing");
            DocNode source = StoreDoc(target, "I1 kept", DocNodeType.DocExercise, 2);
            string file = Path.Combine(fixture.Root, "I1 kept.uca");
            Assert.True(new DocTransfer(source).Export(file));

            Assert.Empty(Dialogs.Answer(() => Invoke(CmdId.FileImport), ChooseFile(file), form =>
            {
                ComboBoxTreeTarget(form).SelectedNode = FindTreeNode(ComboBoxTreeTarget(form).TreeView.Nodes, n => n.Tag == target);
                form.BeginInvoke(new Action(() =>
                {
                    Field<Button>(form, "ctrl_ButtonOk").PerformClick();
                    // Once OK and the No answer have returned, the import form is given Cancel so
                    // that it closes.
                    form.DialogResult = DialogResult.Cancel;
                }));
            }, Dialogs.Close(DialogResult.No)));

            // Still exactly one "I1 kept", so answering No created no second copy.
            Assert.Single(StoredNodes(), n => n.Name == "I1 kept");
            Assert.False(AppData.DocMgr.HasOpenDoc());
        }

        static ObdaRa.Shared.Controls.ComboBoxTree ComboBoxTreeTarget(Form form)
        {
            return Field<ObdaRa.Shared.Controls.ComboBoxTree>(form, "comboBoxTargetFolder");
        }

        /// <summary>
        /// Pre-order depth-first search that returns the first matching node, or null when none
        /// matches.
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

        // I3: the folder structure is exported to an XML file.
        [Fact]
        public void FolderStructureIsExported()
        {
            DocNode parent = StoreFolder(DocTree.Tree.FolderContents, "I3 parent");
            StoreFolder(parent, "I3 child");
            string file = Path.Combine(fixture.Root, "I3 folders.xml");

            Assert.Empty(Dialogs.Answer(() => Invoke(CmdId.FileExportFolder), form =>
            {
                Field<TextBox>(form, "textBoxFile").Text = file;
                Later(form, Field<Button>(form, "buttonOK"));
            }, Dialogs.Close(DialogResult.OK)));

            // "//folder" matches folders at any depth. Single needs exactly one named "I3 parent",
            // and FolderNames then reads only its direct children.
            XmlElement parentElt = new DocDSXml(file).ReadFolders().SelectNodes("//folder").Cast<XmlElement>().Single(e => e.GetAttribute("name_folder") == "I3 parent");
            Assert.Equal(new[] { "I3 child" }, FolderNames(parentElt));
        }

        // I4: the folders of a structure file that the store lacks are created.
        [Fact]
        public void FolderStructureIsImported()
        {
            DocNode parent = StoreFolder(DocTree.Tree.FolderContents, "I4 parent");
            StoreFolder(parent, "I4 child");
            string file = Path.Combine(fixture.Root, "I4 folders.xml");
            Dialogs.Answer(() => Invoke(CmdId.FileExportFolder), form =>
            {
                Field<TextBox>(form, "textBoxFile").Text = file;
                Later(form, Field<Button>(form, "buttonOK"));
            }, Dialogs.Close(DialogResult.OK));
            // With the parent gone from the store, the import has to create the parent and the
            // child again.
            parent.Delete();
            Assert.DoesNotContain(StoredNodes(), n => n.Name == "I4 parent");

            Assert.Empty(Dialogs.Answer(() => Invoke(CmdId.FileImportFolder), form =>
            {
                TextBox box = Field<TextBox>(form, "textBoxFile");
                box.Text = file;
                // Setting Text does not raise Validated. Invoking the protected OnValidated raises
                // it as if focus had left the box, so the form's handlers see the typed path
                // before OK.
                typeof(Control).GetMethod("OnValidated", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { EventArgs.Empty });
                Later(form, Field<Button>(form, "buttonOK"));
            }, Dialogs.Close(DialogResult.OK)));

            // The child must be recreated under a parent of the same name.
            Assert.Contains(StoredNodes(), n => n.Name == "I4 child" && n.Parent.Name == "I4 parent");
        }
    }
}
