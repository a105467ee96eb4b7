/*
 * Maps each drawing-tool command to a chooser whose PreHandler makes the matching DrawTool current
 * in DrawToolManager when the command fires. InitCommands builds one chooser per command and
 * registers its PreHandler with the application's CmdManager. A chooser is either a specialised
 * subclass or a ChooseDefaultTool made by ChooseToolFactory. Every override first calls the base
 * PreHandler to reset the tool, then sets DrawToolManager.Tool and, for some tools, Permanent, and
 * returns true. The image, link and video choosers also ask for a file and store its path as the
 * tool's ObjectData; if the dialog is cancelled they switch to the select tool.
 */
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using ObdaRa.Shared.Tools;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Controls;
using ObdaRa.Coach.Options;

namespace ObdaRa.Coach.Drawing
{
	public class ChooseTools
	{
        public ChooseTools() { }

        /// <summary>
        /// Reads AppData.CmdMgr at the time of the call, so that manager has to be set up first.
        /// Each chooser's CmdID is the key its PreHandler is registered under.
        /// </summary>
        public static void InitCommands()
        {
            List<ChooseTool> lst = new List<ChooseTool>
            {
                new ChooseRichTextTool(), 
                new ChooseImageTool(),
                new ChooseLinkTool(),
                new ChooseVideoTool(),
                ChooseToolFactory.CreateTool(CmdId.IDTool_Circle),
                new ChooseImageClipTool(),
                ChooseToolFactory.CreateTool(CmdId.IDTool_Group),
                ChooseToolFactory.CreateTool(CmdId.IDTool_Frame),
                ChooseToolFactory.CreateTool(CmdId.IDTool_Line),
                ChooseToolFactory.CreateTool(CmdId.IDTool_Select),
                ChooseToolFactory.CreateTool(CmdId.IDTool_Symbol),
                ChooseToolFactory.CreateTool(CmdId.IDTool_ColorSubst),
                ChooseToolFactory.CreateTool(CmdId.IDTool_ViewPort),
                ChooseToolFactory.CreateTool(CmdId.IDTool_Animation),
            };

            CmdManager cmdManager = AppData.CmdMgr;
            foreach (ChooseTool cht in lst) {
                cmdManager.RegisterCmd(cht.CmdID, new CmdHandlerEx<CmdId>(cht.PreHandler));
            }
        }
	}

    public abstract class ChooseTool
    {
        /// <summary>
        /// Stays IDTool_Select until a subclass constructor or ChooseToolFactory assigns the
        /// chooser's own command.
        /// </summary>
        CmdId _cmdID = CmdId.IDTool_Select;

        public ChooseTool() { }

        public CmdId CmdID
        {
            get { return _cmdID; }
            set { _cmdID = value; }
        }

        /// <summary>
        /// Looked up again from DrawToolManager by CmdID on every access, so it follows whatever
        /// tool the manager holds for that command.
        /// </summary>
        public DrawTool Tool
        {
            get { return DrawToolManager.FindTool(CmdID); }
        }

        /// <summary>
        /// The id argument is not used; the chooser always acts on its own CmdID. Overrides call
        /// this first so the tool starts from a reset state before it becomes current.
        /// </summary>
        public virtual bool PreHandler(CmdId id, object data)
        {
            if (Tool != null)
                Tool.ResetInternalStatus();
            return false; // allow normal processing
        }
    }

    public class ChooseRichTextTool : ChooseTool
    {
        public ChooseRichTextTool()
        {
            CmdID = CmdId.IDTool_RichText;
        }

        public override bool PreHandler(CmdId id, object data)
        {
            base.PreHandler(id, data);

            DrawToolManager.Tool = Tool;
            // Permanent is forced off here. The clip chooser forces it on, and the image chooser
            // takes it from the Shift key.
            DrawToolManager.Permanent = false;

            return true; // don't continue processing
        }
    }

    public class ChooseImageClipTool : ChooseTool
    {
        public ChooseImageClipTool()
        {
            CmdID = CmdId.IDTool_ClipImage;
        }

        public override bool PreHandler(CmdId id, object data)
        {
            base.PreHandler(id, data);

            DrawToolManager.Tool = Tool;
            DrawToolManager.Permanent = true;

            return true; // don't continue processing
        }
    }

    public class ChooseImageTool : ChooseTool
    {
        public ChooseImageTool()
        {
            CmdID = CmdId.IDTool_Image;
        }

        public override bool PreHandler(CmdId id, object data)
        {
            base.PreHandler(id, data);

            DrawToolManager.Tool = Tool;
            // True only when Shift is the sole modifier held. Shift alone gives true; Shift plus
            // Ctrl gives false; no key gives false.
            DrawToolManager.Permanent = (Control.ModifierKeys == Keys.Shift);

            // When no tool is registered for this command, the file dialog is skipped but the
            // command is still claimed.
            if (DrawToolManager.Tool != null) {
               ImageOpenFileDialog imageOpener = ImageOpenFileDialog.CreateImageOpenFileDialog(); 
               DialogResult result = imageOpener.ShowDialog();
               
               if (result == DialogResult.OK) {
                   DrawToolManager.Tool.ObjectData = imageOpener.FileName;
               } else {
                   // Cancelling leaves no file to place, so the select tool is made current
                   // instead of this tool.
                   DrawToolManager.SetSelectTool();
               }
            }

            return true; // don't continue processing
        }

    }

    public class ChooseLinkTool : ChooseTool
    {
        public ChooseLinkTool()
        {
            CmdID = CmdId.IDTool_Link;
        }

        public override bool PreHandler(CmdId id, object data)
        {
            base.PreHandler(id, data);

            // Permanent is not touched here, so it keeps whatever value the previously chosen tool
            // left.
            DrawToolManager.Tool = Tool;

            if (DrawToolManager.Tool != null) {
                OpenFileDialog dlgFileOpen = new OpenFileDialog();
                dlgFileOpen.Multiselect = false;
                dlgFileOpen.CheckPathExists = true;
                dlgFileOpen.CheckFileExists = true;
                dlgFileOpen.ValidateNames = true;
                // The start folder is shared with the video chooser through CoachOpt.ImagePathCur.
                // On OK it is updated to the picked file's folder.
                dlgFileOpen.InitialDirectory = CoachOpt.ImagePathCur;
                dlgFileOpen.Filter = ResMgr.GetString("UI_FilterList_ExtLink");

                DialogResult result = dlgFileOpen.ShowDialog();
                if (result == DialogResult.OK) {
                    DrawToolManager.Tool.ObjectData = dlgFileOpen.FileName;
                    CoachOpt.ImagePathCur = Path.GetDirectoryName(dlgFileOpen.FileName);
                } else {
                    DrawToolManager.SetSelectTool();
                }
                dlgFileOpen.Dispose();
            }

            return true; // don't continue processing
        }
    }

    public class ChooseVideoTool : ChooseTool
    {
        public ChooseVideoTool()
        {
            CmdID = CmdId.IDTool_Video;
        }

        public override bool PreHandler(CmdId id, object data)
        {
            base.PreHandler(id, data);

            DrawToolManager.Tool = Tool;

            if (DrawToolManager.Tool != null) {
                OpenFileDialog dlgFileOpen = new OpenFileDialog();
                dlgFileOpen.Multiselect = false;
                dlgFileOpen.CheckPathExists = true;
                dlgFileOpen.CheckFileExists = true;
                dlgFileOpen.ValidateNames = true;
                dlgFileOpen.InitialDirectory = CoachOpt.ImagePathCur;
                // Same flow as the link chooser; only the filter resource differs.
                dlgFileOpen.Filter = ResMgr.GetString("UI_FilterList_Video");

                DialogResult result = dlgFileOpen.ShowDialog();
                if (result == DialogResult.OK) {
                    DrawToolManager.Tool.ObjectData = dlgFileOpen.FileName;
                    CoachOpt.ImagePathCur = Path.GetDirectoryName(dlgFileOpen.FileName);
                } else {
                    DrawToolManager.SetSelectTool();
                }
                dlgFileOpen.Dispose();
            }

            return true; // don't continue processing
        }
    }

    public class ChooseDefaultTool : ChooseTool
    {
        public override bool PreHandler(CmdId id, object data)
        {
            base.PreHandler(id, data);

            DrawToolManager.Tool = Tool;
            DrawToolManager.Permanent = (Control.ModifierKeys == Keys.Shift);
            // data is the command's argument and becomes the tool's ObjectData as is, with no file
            // dialog.
            DrawToolManager.Tool.ObjectData = data;

            return true; // don't continue processing
        }
    }

    public class ChooseToolFactory
    {
        /// <summary>
        /// Every tool built here has ChooseDefaultTool behaviour; only the command id differs.
        /// </summary>
        public static ChooseTool CreateTool(CmdId CommandID)
        {
            ChooseTool cht = new ChooseDefaultTool();
            cht.CmdID = CommandID;
            return cht;
        }
    }
}
