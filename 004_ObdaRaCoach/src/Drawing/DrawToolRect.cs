/*
 * On mouse release after a drag, either adds a new group or frame item over the dragged rectangle
 * or crops the selected image to it, depending on the shape the tool was created with. It relies
 * on the base class having set createStart on mouse-down. It draws a focus rectangle while the
 * drag runs and always returns to createNone on release.
 */
using System;
using System.Drawing;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Graph;

namespace ObdaRa.Coach.Drawing {
   /// <summary>
   /// Tool to create a frame or a group object.
   /// </summary>
   public class DrawToolRect: DrawToolCreate {

      public DrawToolRect(EDrawShape shape, CmdId cmd) {
         Init(shape, cmd);
      }

      // Called once after the tool is created. Do not overridde.
      public override void Init() {
         // Clears DrawToolManager.Permanent whenever this tool is initialised.
         DrawToolManager.Permanent = false;
      }

      // 
      // Methods overriden from class DrawTool
      //
      public override void OnLeftButtonUp(GraphView view, Point point) {
         if (m_createMode == ECreationMode.createStart) {
            //
            // Test if the tracking square is within the project panel
            //
            Size viewSize = view.Canvas.Size;
            Rectangle myWorkspaceRect = new Rectangle(0, 0, viewSize.Width, viewSize.Height);
            // The device-coordinate rectangle is kept for the canvas containment test and for
            // repainting; the world-coordinate copy, raised to default or minimum size, becomes
            // the new item's bounds.
            Rectangle trackingRectBase = DrawToolManager.GetTrackingRect(point);
            Rectangle trackingRect = DrawMetrics.FromView(view).Device2World(trackingRectBase);
            AdjustRectMinSize(ref trackingRect);
            // A drag that leaves the canvas cancels creation and only repaints the tracking
            // rectangle, inflated by one pixel to cover its outline.
            if (!myWorkspaceRect.Contains(DrawToolManager.GetTrackingRect(point))) {
               //
               // Rectangle is outside project panel -> Cancel create
               //
               m_createMode = ECreationMode.createCancel;
               Rectangle updateRect = trackingRectBase; updateRect.Inflate(1, 1);
               view.Repaint(updateRect);
               //
            } else {
               //
               // Create and add graph item
               //
               switch (m_drawShape) {
                  case EDrawShape.drawGroup:
                  case EDrawShape.drawFrame:
                     // The undo state is saved before the item is added, so undo returns to the
                     // page without it.
                     AppData.UndoManagerAct.AddState();
                     GraphItem graph;
                     if (m_drawShape == EDrawShape.drawGroup)
                        graph = new GraphItemGroup();
                     else
                        graph = new GraphItemFrame();
                     graph.BoundingRect = trackingRect;
                     // Width over height of the adjusted rectangle; AdjustRectMinSize has already
                     // raised the height to at least the minimum.
                     graph.AspectRatio = (float)trackingRect.Width / (float)trackingRect.Height;
                     view.Doc.RootItem.AddObject(graph);
                     graph.UpdateGroup(true);
                     view.Select(graph, false);
                     //
                     view.UpdateSize();

                     view.Repaint(graph.GetUpdateRect());
                     break;
                  case EDrawShape.drawCutoff:
                     // Cropping applies only when the current selection is an image.
                     if (view.GetSelection is GraphItemImage) {
                        GraphItemImage image = view.GetSelection as GraphItemImage;
                        trackingRectBase = DrawToolManager.GetTrackingRect();
                        Rectangle cutoff = DrawMetrics.FromView(view).Device2World(trackingRectBase);
                        Rectangle update = trackingRectBase;
                        update.Offset(-1, -1);
                        update.Inflate(2, 2);
                        // The repaint region joins the image's current area with a rectangle grown
                        // around the tracking rectangle, so both the image and the rubber-band
                        // outline are redrawn.
                        Region repaint = new Region(image.GetUpdateRect());
                        try {
                           repaint.Union(update);
                           // An image that is already clipped isn't cropped again, and the undo
                           // state is saved only when a crop happens.
                           if (!image.IsClipped) {
                              AppData.UndoManagerAct.AddState();
                              image.ClipImage(cutoff);
                              //
                              view.Repaint(repaint);
                              view.UpdateCanvas();
                           }
                        } finally {
                           if (repaint != null) repaint.Dispose();
                        }
                     }
                     view.Repaint(DrawToolManager.GetTrackingRect());
                     break;
                  default:
                     break;
               }
            }
         }
         // Every release ends the gesture, whether it created, cropped, cancelled or was never
         // started.
         m_createMode = ECreationMode.createNone;
         base.OnLeftButtonUp(view, point);
      }

      // Called when the mouse moves.
      public override void OnMouseMove(GraphView view, Point point) {
         if (m_createMode == ECreationMode.createStart) {
            DrawToolManager.DrawFocusRectangle(view, point);
         }
         base.OnMouseMove(view, point);
      }

      public override void ResetInternalStatus() {
         base.ResetInternalStatus();
         m_createMode = ECreationMode.createNone;
      }
   }
}
