/*
 * Tests the item properties dialog, the item label, the double-click action and the item context
 * menu. xUnit builds a new instance for each test. The constructor opens a new board and draws one
 * frame from (20,20) to (100,80), and Dispose closes the board, so no test sees another test's
 * items. The tests act on the frame without selecting it first. Dialog tabs are found by the
 * runtime type name of each TabPage, and controls by their Name, across all nested controls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ObdaRa.Coach.Drawing;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Graph;
using Xunit;

namespace ObdaRa.Coach.Tests.Coach
{
    /// <summary>The item properties dialog, labels, default action and context menus: jobs C9 to C12.</summary>
    [Collection("Coach")]
    public class ItemPropertiesTests : IDisposable
    {
        readonly CoachFixture fixture;
        readonly GraphView view;
        readonly GraphItem frame;

        public ItemPropertiesTests(CoachFixture fixture)
        {
            this.fixture = fixture;
            // The board must be open before Draw, since the frame is placed on the active view.
            view = BoardHelper.NewBoard();
            // The frame is the board's first child, which the undo check reads back as
            // Children[0].
            frame = BoardHelper.Draw(CmdId.IDTool_Frame, new Point(20, 20), new Point(100, 80));
        }

        public void Dispose()
        {
            // Runs after every test, so the next test again starts with a single frame.
            BoardHelper.CloseBoard();
        }

        static T Control<T>(Control parent, string name) where T : Control
        {
            // Searches all descendants by Name; First throws when the name is missing, and the
            // cast throws when the control has another type.
            return (T)BoardHelper.AllControls(parent).First(c => c.Name == name);
        }

        static TabPage ShowPage(Form form, string pageType)
        {
            TabControl tabs = BoardHelper.AllControls(form).OfType<TabControl>().First();
            // Pages are matched by class name (for example "TPageSize") rather than by caption,
            // and selecting the tab brings that page to the front before its controls are used.
            tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().First(p => p.GetType().Name == pageType);
            return tabs.SelectedTab;
        }

        // C9: the Size page sets the width; OK applies it as one undo step.
        [Fact]
        public void SizePageChangesTheWidthUndoably()
        {
            // Kept whole, so the undo check compares the full rectangle and not only the width.
            Rectangle before = frame.BoundingRect;
            Assert.Empty(Dialogs.Answer(() => AppData.CmdMgr.InvokeCommand(CmdId.EditProperties), form =>
            {
                NumericUpDown width = Control<NumericUpDown>(ShowPage(form, "TPageSize"), "ctrl_textBoxWidth");
                // A width of w becomes 2w, for example 60 becomes 120.
                width.Value = before.Width * 2;
                BoardHelper.Press(form, "buttonOK");
            }));
            Assert.Equal(before.Width * 2, frame.BoundingRect.Width);

            AppData.CmdMgr.InvokeCommand(CmdId.EditUndo);
            // Undo has to bring back the exact original rectangle, which shows that the change was
            // recorded as a single step.
            Assert.Equal(before, view.Doc.RootItem.Children[0].BoundingRect);
        }

        // C9: every kind of item opens the dialog with all its pages, its own page among them,
        // and OK closes it.
        [Fact]
        public void EveryItemKindShowsAllItsPages()
        {
            // A 20×20 PNG serves as the file for the image, link and video tools alike.
            string file = Path.Combine(fixture.Root, "page.png");
            using (Bitmap bitmap = new Bitmap(20, 20))
                bitmap.Save(file);
            List<GraphItem> items = new List<GraphItem> { frame };
            items.Add(BoardHelper.Draw(CmdId.IDTool_Circle, new Point(150, 20), new Point(190, 60)));
            items.Add(BoardHelper.PlaceSymbol(new Point(300, 60)));
            items.Add(LineTests.DrawLine((ToolStripButton)BoardHelper.Field(fixture.Main, "tbButtonDrawLine"), new Point(20, 300), new Point(200, 300)));
            foreach (CmdId tool in new[] { CmdId.IDTool_Image, CmdId.IDTool_Link, CmdId.IDTool_Video })
            {
                // Each tool first opens a file dialog, answered with the PNG, and then places its
                // item at the click. With four items already drawn, the image goes to x=500, the
                // link to 600 and the video to 700.
                Dialogs.Answer(() => AppData.CmdMgr.InvokeCommand(tool), BoardHelper.ChooseFile(file));
                BoardHelper.Click(new Point(100 + 100 * items.Count, 200));
                // The item just placed is the current selection.
                items.Add(view.GetSelection);
            }
            // The group rectangle from (5,5) to (120,100) encloses the frame drawn from (20,20) to
            // (100,80).
            items.Add(BoardHelper.Draw(CmdId.IDTool_Group, new Point(5, 5), new Point(120, 100)));
            // Entry i is the page the i-th item must show. The frame and the circle both expect
            // TPageColor, and the group expects TPageSize.
            string[] own = { "TPageColor", "TPageColor", "TPageSymbol", "TPageLine", "TPageFilename", "TPageLinkExt", "TPageVideo", "TPageSize" };

            foreach (GraphItem item in items)
            {
                view.Select(item, false);
                List<string> pages = new List<string>();
                Assert.Empty(Dialogs.Answer(() => AppData.CmdMgr.InvokeCommand(CmdId.EditProperties), form =>
                {
                    TabControl tabs = BoardHelper.AllControls(form).OfType<TabControl>().First();
                    foreach (TabPage page in tabs.TabPages)
                    {
                        // Each tab is selected in turn and its class name is recorded in tab
                        // order.
                        tabs.SelectedTab = page;
                        pages.Add(page.GetType().Name);
                    }
                    BoardHelper.Press(form, "buttonOK");
                }));
                // The pages must match the item's ItemPanels both in name and in order.
                Assert.Equal(item.ItemPanels.Select(t => t.Name), pages);
                // IndexOf gives the item's position in items, which lines up with the own array.
                Assert.Contains(own[items.IndexOf(item)], pages);
            }
        }

        // C10: key B opens the Label page; the text shows as the item's label.
        [Fact]
        public void LabelKeyGivesTheItemAVisibleLabel()
        {
            Assert.Empty(Dialogs.Answer(() => BoardHelper.Key(Keys.B), form =>
            {
                TabControl tabs = BoardHelper.AllControls(form).OfType<TabControl>().First();
                Assert.Equal("TPageLabel", tabs.SelectedTab.GetType().Name);
                Control<TextBox>(tabs.SelectedTab, "ctrl_textBoxName").Text = "Goalkeeper";
                Control<CheckBox>(tabs.SelectedTab, "ctrl_checkBoxVisible").Checked = true;
                BoardHelper.Press(form, "buttonOK");
            }));
            Assert.Equal("Goalkeeper", frame.Label.Text);
            Assert.True(frame.ShowLabel);
        }

        // C11: a double click on an item runs its default action, the properties dialog.
        [Fact]
        public void DoubleClickOpensThePropertiesDialog()
        {
            Point point = new Point(20, 50);
            List<string> opened = new List<string>();
            // (20,50) lies on the frame's left edge, which runs from y=20 to 80. Each opened form
            // is recorded and cancelled, so exactly one FormEdit proves that a single dialog
            // opened.
            Assert.Empty(Dialogs.Answer(() => DrawToolManager.Tool.OnLeftButtonDblClk(view, point), form =>
            {
                opened.Add(form.GetType().Name);
                form.DialogResult = DialogResult.Cancel;
            }));
            Assert.Equal(new[] { "FormEdit" }, opened);
        }

        // C12: a right click on the item shows its menu; its entries run their commands.
        [Fact]
        public void ContextMenuOfAnItemRunsItsCommands()
        {
            Point point = new Point(20, 50);
            // Pressing and releasing the right button at the same point opens the menu, which the
            // frame keeps in its lastContextMenu field.
            DrawToolManager.Tool.OnRightButtonDown(view, point);
            DrawToolManager.Tool.OnRightButtonUp(view, point);
            ContextMenuStrip menu = (ContextMenuStrip)BoardHelper.Field(frame, "lastContextMenu");
            Assert.True(menu.Visible);
            // Menu entries are identified by their Tag strings, so the check does not depend on
            // the displayed text.
            ToolStripMenuItem layer = menu.Items.OfType<ToolStripMenuItem>().First(i => (string)i.Tag == "EditLayerMenu");
            Assert.Contains("EditLayerTop", layer.DropDownItems.Cast<ToolStripItem>().Select(i => i.Tag as string));
            bool keep = frame.KeepAspectRatio;
            menu.Items.OfType<ToolStripMenuItem>().First(i => (string)i.Tag == "EditKeepAspectRatio").PerformClick();
            // One click on the entry has to flip the flag.
            Assert.NotEqual(keep, frame.KeepAspectRatio);
        }
    }
}
