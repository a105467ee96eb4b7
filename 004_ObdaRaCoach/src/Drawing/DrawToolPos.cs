/*
 * Inserts one item on left-button release, chosen by the shape the tool was built with: a link,
 * picture, symbol or video taken from ObjectData. Init marks the tool as not permanent, and the
 * tracking size is empty, so nothing is dragged out. Each action records an undo state before
 * changing the document, then adds the item to the root item, selects it, updates the view size
 * and repaints the item's area. Pictures and videos are checked first; an invalid one shows a
 * message and returns to the select tool without touching undo history.
 */
using System.Text;
using System.Drawing;
using System.IO;

using ObdaRa.Shared.Tools;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Graph;
using ObdaRa.Coach.Symbols;

namespace ObdaRa.Coach.Drawing
{
    public class DrawToolPos : DrawToolCreate
    {
        public DrawToolPos(EDrawShape shape, CmdId cmd)
        {
            Init(shape, cmd);
        }

        public override void Init()
        { 
            DrawToolManager.Permanent = false; 
        }
        /// <summary>
        /// Returns an empty size for every view, so the tracked area never depends on mouse
        /// movement.
        /// </summary>
        public override Size GetTrackingSize(GraphView view) 
        {
            return Size.Empty;
        }

        public override void OnLeftButtonUp(GraphView view, Point point)
        {
            base.OnLeftButtonUp(view, point);

            // Only the far edges are checked: a release to the right of or below the canvas size
            // inserts nothing.
            Size viewSize = view.Canvas.Size;
            if (viewSize.Width < point.X || viewSize.Height < point.Y)
                return;

            switch (m_drawShape)
            {
                // Line shapes place nothing from this tool.
                case EDrawShape.drawLine:
                case EDrawShape.drawLineDef:
                    break;

                case EDrawShape.drawLink:
                    ActionInsertLink(view);
                    break;

                case EDrawShape.drawImage:
                    ActionInsertImage(view);
                    break;

                case EDrawShape.drawSymbol:
                    ActionInsertSymbol(view);
                    break;

                case EDrawShape.drawVideo:
                    ActionInsertVideo(view);
                    break;
            }
        }

        private void ActionInsertLink(GraphView view)
        {
            if (ObjectData != null)
            {
                AppData.UndoManagerAct.AddState();

                GraphItemLinkExt item = new GraphItemLinkExt();

                // Centres a 32x32 box on the world position of the button press, not the release:
                // a press at (100,100) gives a box from (84,84) to (116,116).
                Size insSize = new Size(32, 32);
                Point pt = DrawMetrics.FromActiveView.Device2World(DrawToolManager.GetDownPos);
                Rectangle rc = new Rectangle(pt, insSize);
                rc.Offset(-insSize.Width / 2, -insSize.Height / 2);
                item.BoundingRect = rc;

                // A non-string ObjectData leaves URL null through the as cast.
                item.URL = ObjectData as string;
                view.Doc.RootItem.AddObject(item);

                // Add a label
                item.Label = new GraphItemLabel();
                // The label is formatted from only the file-name part of the URL.
                item.Label.Text = ResMgr.GetString("UI_Link_Label", new object[] { Path.GetFileName(item.URL) });
                item.Label.TextAlign = GraphItemLabel.Align.BottomCenter;
                item.ShowLabel = true;
                item.UpdateGroup(false);

                view.Select(item, false);
                view.UpdateSize();
                view.Repaint(item.GetUpdateRect());
                view.Repaint(item.Label.GetUpdateRect());
            }
        }
        
        private void ActionInsertSymbol(GraphView view)
        {
            AppData.UndoManagerAct.AddState();

            GraphItemSymbol item = new GraphItemSymbol();
            Symbol symbol = ObjectData as Symbol;

            // A zero width or height falls back to the default insert size; an insert size of
            // 64x32 gives an aspect ratio of 2.0.
            Size symSize = symbol.InsertSize;
            if (symSize.Width == 0 || symSize.Height == 0)
                symSize = Symbol.DefaultInsertSize;
            item.AspectRatio = (float)symSize.Width / (float)symSize.Height;
            
            Rectangle rc = LimitedBoundingRect(symSize);
            // A negative coordinate is shifted so the edge lands at 1: X of -10 moves right by 11.
            if (rc.X < 0) rc.Offset(-rc.X + 1, 0);
            if (rc.Y < 0) rc.Offset(0, -rc.Y + 1);
            AdjustRectMinSizeImage(ref rc);

            item.BoundingRect = rc;
            // InsertSize keeps the final size after limiting, shifting and minimum-size
            // adjustment.
            item.InsertSize = rc.Size;
            item.SetSymbol(symbol);
            int angle = symbol.Angle;
            if (angle != 0)
                item.Rotate(angle);

            // Flip flags combine, so a symbol flipped both ways passes Horz and Vert in a single
            // Flip call.
            FlipStates flip = FlipStates.Unflipped;
            if (symbol.FlipHorz)
                flip |= FlipStates.Horz;
            if (symbol.FlipVert)
                flip |= FlipStates.Vert;
            if (flip != FlipStates.Unflipped)
                item.Flip(flip, false);

            // The symbol is added to the document only after its geometry, rotation and flip are
            // set.
            view.Doc.RootItem.AddObject(item);
            item.UpdateGroup(true);
            view.Select(item, false);
            view.UpdateSize();
            view.Repaint(item.GetUpdateRect());
        }

        private void ActionInsertImage(GraphView view)
        {
            if (ObjectData != null)
            {
                GraphItemPicture item = new GraphItemPicture();

                item.FileName = ObjectData as string;
                // Validity is tested before AddState, so a rejected file leaves the undo history
                // unchanged.
                if (!item.HasValidImage)
                { 
                    // not supported image format
                    // can happen if a bitmap was copied from an email message but not saved
                    MsgBox.ShowRes("Messages_Image_InvalidFormat");
                    DrawToolManager.SetSelectTool();
                    return;
                }

                AppData.UndoManagerAct.AddState();

                view.Doc.RootItem.AddObject(item);

                // The ratio comes from the image's size, so an 800x600 image gives about 1.33.
                item.AspectRatio = (float)item.Image.Size.Width / (float)item.Image.Size.Height;
                
                Rectangle rc = LimitedBoundingRect(item.Image.Size);
                if (rc.X < 0) rc.Offset(-rc.X + 1, 0);
                if (rc.Y < 0) rc.Offset(0, -rc.Y + 1);
                AdjustRectMinSizeImage(ref rc);

                item.BoundingRect = rc;
                item.InsertSize = rc.Size;
                item.UpdateGroup(true);
                view.Select(item, false);
                view.UpdateSize();
                view.Repaint(item.GetUpdateRect());
            }
        }

        private void ActionInsertVideo(GraphView view)
        {
            if (ObjectData != null)
            {
                GraphItemVideo item = new GraphItemVideo();
                Point pt = DrawMetrics.FromActiveView.Device2World(DrawToolManager.GetDownPos);

                item.Location = pt;
                item.URL = ObjectData as string;
                // The preview is built before the validity test, which reads HasValidVideo
                // afterwards.
                item.InitPreviewImage();

                if (!item.HasValidVideo)
                {
                    // not supported video format or video does not exist
                    MsgBox.ShowRes("Messages_Video_InvalidFormat");
                    DrawToolManager.SetSelectTool();
                    return;
                }

                AppData.UndoManagerAct.AddState();

                item.Location = pt;
                // The box starts at the press point instead of being centred, and uses the preview
                // size or 32x32 when there is no preview.
                item.BoundingRect = new Rectangle(pt, item.PreviewImage != null ? item.PreviewImage.Size : new Size(32, 32));

                view.Doc.RootItem.AddObject(item);
                item.UpdateGroup(false);
                view.Select(item, false);
                view.UpdateSize();
                view.Repaint(item.GetUpdateRect());
            }
        }
    } // class DrawToolPos
}
