using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ObdaRa.Coach.Doc;
using ObdaRa.Coach.Drawing;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Graph;
using ObdaRa.Coach.Symbols;
using Xunit;

namespace ObdaRa.Coach.Tests.Coach
{
    /// <summary>
    /// A new document in the active view, and the user's mouse gestures on it, made through the
    /// program's own commands and draw tools.
    /// </summary>
    public static class BoardHelper
    {
        /// <summary>File > New; returns the new active view.</summary>
        public static GraphView NewBoard()
        {
            Assert.Empty(Dialogs.Answer(() => AppData.CmdMgr.InvokeCommand(CmdId.FileNew)));
            Assert.NotNull(AppData.ViewAct);
            return AppData.ViewAct;
        }

        /// <summary>Closes the active view's document without saving it.</summary>
        public static void CloseBoard()
        {
            while (AppData.ViewAct != null)
            {
                if (AppData.ViewAct.Doc.Modified)
                    Dialogs.Answer(() => AppData.CmdMgr.InvokeCommand(CmdId.FileClose), Dialogs.Close(DialogResult.No));
                else
                    Dialogs.Answer(() => AppData.CmdMgr.InvokeCommand(CmdId.FileClose));
            }
            DrawToolManager.SetSelectTool();
        }

        /// <summary>Chooses a tool and drags with it from one point to another (view coordinates).</summary>
        public static GraphItem Draw(CmdId tool, Point from, Point to)
        {
            AppData.CmdMgr.InvokeCommand(tool);
            Drag(from, to);
            return AppData.ViewAct.GetSelection;
        }

        static int lastPress;

        /// <summary>
        /// Presses at one point, moves and releases at another. Lets the window repaint first (the
        /// handles of a selected item exist once drawn) and waits the double-click time after the
        /// last press, as a user's separate clicks do.
        /// </summary>
        public static void Drag(Point from, Point to)
        {
            Application.DoEvents();
            int wait = SystemInformation.DoubleClickTime + 20 - (Environment.TickCount - lastPress);
            if (wait > 0)
                System.Threading.Thread.Sleep(wait);
            lastPress = Environment.TickCount;
            GraphView view = AppData.ViewAct;
            DrawToolManager.Tool.OnLeftButtonDown(view, from);
            DrawToolManager.Tool.OnMouseMove(view, new Point((from.X + to.X) / 2, (from.Y + to.Y) / 2));
            DrawToolManager.Tool.OnMouseMove(view, to);
            DrawToolManager.Tool.OnLeftButtonUp(view, to);
        }

        public static void Click(Point point)
        {
            Drag(point, point);
        }

        public static void Key(Keys keys)
        {
            AppData.ViewAct.Canvas.HandleKeyDown(new KeyEventArgs(keys));
        }

        /// <summary>
        /// Hands the WM_KEYDOWN of a key to the program's message filter, as the message loop does
        /// while the user holds its modifiers in the main window: the window gets the X input focus
        /// (as a window manager gives it) and Mono's keyboard state holds the modifiers meanwhile.
        /// </summary>
        public static bool FilterKey(Keys keys)
        {
            Assembly forms = typeof(Form).Assembly;
            object driver = forms.GetType("System.Windows.Forms.XplatUI").GetField("driver", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            object hwnd = forms.GetType("System.Windows.Forms.Hwnd").GetMethod("ObjectFromHandle").Invoke(null, new object[] { AppData.MainForm.Handle });
            driver.GetType().GetMethod("XSetInputFocus", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] {
                Field(driver, "DisplayHandle"), Field(hwnd, "whole_window"), Enum.ToObject(forms.GetType("System.Windows.Forms.RevertTo"), 2), IntPtr.Zero });
            for (int i = 0; i < 50 && Form.ActiveForm != AppData.MainForm; i++)
            {
                System.Threading.Thread.Sleep(20);
                Application.DoEvents();
            }
            byte[] state = Field<byte[]>(Field(driver, "Keyboard"), "key_state_table");
            state[(int)Keys.ShiftKey] = (byte)((keys & Keys.Shift) != 0 ? 0x80 : 0);
            state[(int)Keys.ControlKey] = (byte)((keys & Keys.Control) != 0 ? 0x80 : 0);
            try
            {
                Message message = Message.Create(AppData.ViewAct.Canvas.Handle, 0x0100, (IntPtr)(int)(keys & Keys.KeyCode), IntPtr.Zero);
                return new ObdaRa.Coach.Utils.OwnMessageFilter().PreFilterMessage(ref message);
            }
            finally
            {
                state[(int)Keys.ShiftKey] = 0;
                state[(int)Keys.ControlKey] = 0;
            }
        }

        /// <summary>
        /// Clicks the first button (or the named symbol's) of the shipped symbol toolbar, then the board.
        /// </summary>
        public static GraphItemSymbol PlaceSymbol(Point point, string name = null)
        {
            SymToolStrip strip = AllControls(AppData.MainForm).OfType<SymToolStrip>().First();
            strip.Items.OfType<ToolStripButton>().First(b => b.Tag is Symbol && (name == null || ((Symbol)b.Tag).Name == name)).PerformClick();
            Click(point);
            return (GraphItemSymbol)AppData.ViewAct.GetSelection;
        }

        /// <summary>
        /// Answers a file dialog as a user would: goes to the file's folder in the dialog's file
        /// view (its start folder, the Desktop, is missing here), types the file name and presses
        /// Open/Save.
        /// </summary>
        public static Action<Form> ChooseFile(string path)
        {
            return form =>
            {
                object dialog = Field(form, "owner");
                object fileView = Field(dialog, "mwfFileView");
                ComboBox name = (ComboBox)Field(dialog, "fileNameComboBox");
                Button open = (Button)Field(dialog, "openSaveButton");
                Later(delegate
                {
                    fileView.GetType().GetMethod("ChangeDirectory", new[] { typeof(object), typeof(string) })
                        .Invoke(fileView, new object[] { null, Path.GetDirectoryName(path) });
                    name.Text = Path.GetFileName(path);
                    open.PerformClick();
                });
            };
        }

        /// <summary>
        /// Runs a user's action on a window a moment after the answer that found it has returned,
        /// once the window is up (Mono closes a dialog opened while its owner is still coming up).
        /// </summary>
        public static void Later(Action action)
        {
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += delegate
            {
                timer.Dispose();
                action();
            };
            timer.Start();
        }

        /// <summary>Clicks a named button of a window a moment later.</summary>
        public static void Press(Form form, string buttonName)
        {
            Button button = (Button)AllControls(form).First(c => c.Name == buttonName);
            Later(button.PerformClick);
        }

        public static object Field(object target, string name)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
                if (f != null)
                    return f.GetValue(target);
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        public static T Field<T>(object target, string name)
        {
            return (T)Field(target, name);
        }

        /// <summary>Calls a method of the object's class or of a base class, as the control itself would.</summary>
        public static object Call(object owner, string name, params object[] args)
        {
            for (Type t = owner.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo method = t.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly, null, args.Select(a => a.GetType()).ToArray(), null);
                if (method != null)
                    return method.Invoke(owner, args);
            }
            throw new MissingMethodException(owner.GetType().Name, name);
        }

        /// <summary>Runs a command as its menu entry or toolbar button does.</summary>
        public static bool Invoke(CmdId id)
        {
            return AppData.CmdMgr.InvokeCommand(id);
        }

        /// <summary>A document of the store with the given number of frames.</summary>
        public static DocNode StoreDoc(DocNode folder, string name, DocNodeType type, int frames)
        {
            DocNode node = folder.CreateDoc(type, name);
            GraphItemRoot root = new GraphItemRoot();
            for (int i = 0; i < frames; i++)
                root.AddObject(new GraphItemFrame { BoundingRect = new Rectangle(20 + 60 * i, 20, 50, 40) });
            root.GenerateChildIDs();
            node.SetInfo(DocNodeInfo.DocContents, root);
            node.Save();
            node.SetInfo(DocNodeInfo.DocContents, null);
            return node;
        }

        /// <summary>A new folder of the store under parent.</summary>
        public static DocNode StoreFolder(DocNode parent, string name)
        {
            DocNode folder = parent.CreateFolder();
            folder.UpdateName(ref name);
            return folder;
        }

        /// <summary>The folders and documents of the store, read back from the database.</summary>
        public static System.Collections.Generic.List<DocNode> StoredNodes()
        {
            DocTree.Tree.Free();
            DocTree.Tree.Load();
            return DocTree.Tree.FolderContents.GetDescendants(DocFilter.FilterAll).Cast<DocNode>().ToList();
        }

        public static System.Collections.Generic.IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control child in AllControls(c))
                    yield return child;
            }
        }
    }
}
