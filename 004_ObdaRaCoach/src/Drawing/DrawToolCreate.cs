/*
 * Shared base for tools that create a new item by pressing, dragging and releasing the mouse on
 * the canvas. m_createMode tracks the gesture: OnLeftButtonDown moves it from createNone to
 * createStart, subclasses act on it in their mouse handlers and set it back to createNone, and
 * GetTrackingSize reports the dragged size only while it runs. The rectangle helpers turn a mere
 * click into a default-sized rectangle and raise tiny ones to a minimum, with GetMinSize and
 * GetDefSize as override points. The static helpers scale an inserted image down to the printable
 * page, keeping its proportions.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Graph;

namespace ObdaRa.Coach.Drawing {
   /// <summary>
   /// Base class for tools that can be used to create new graph items.
   /// </summary>
   public class DrawToolCreate : DrawTool {
      //
      // Minimum and default sizes for new drawing objects
      //
      private static readonly Size m_minSizeDef = new Size(6, 6);   // device coordinates (pixels)
      private static readonly Size m_defSize    = new Size( 50, 50);  // world coordinates
      //
      // Graph item creation status
      //
      protected ECreationMode m_createMode;

      //
      // Methods overridden from class DrawTool
      //
      // Called once after the tool is created. Do not overridde.
      public override void Init() {}

      public override void ResetInternalStatus() {
         base.ResetInternalStatus();
         m_createMode = ECreationMode.createNone;
      }

      public override void OnLeftButtonDown(GraphView view, Point point) {
         base.OnLeftButtonDown(view, point);
         //
         // Create new object only if mouse key pressed on canvas rect
         //
         Size size = view.Canvas.Size;
         // Only the right and bottom edges of the canvas are tested, and a press starts a gesture
         // only when none is already running.
         if (size.Width >= point.X && size.Height >= point.Y && 
             m_createMode == ECreationMode.createNone) {
            m_createMode = ECreationMode.createStart;
         }
      }

      // Called when the mouse cursor for this tool has to be set.
      public override void SetToolCursor() {
         FormMain.MainForm.Cursor = Cursors.Cross;
      }

      public override Size GetTrackingSize(GraphView view) {
         Size trackingSize = System.Drawing.Size.Empty;
         if (m_createMode == ECreationMode.createStart || 
             m_createMode == ECreationMode.createContinue) {
            // The drag offset is negative when dragging up or left, so each side is made positive
            // before conversion to world units.
            trackingSize         = DrawToolManager.GetCurrentDraggingOffset();
            if (trackingSize.Width  < 0) trackingSize.Width  = -trackingSize.Width;
            if (trackingSize.Height < 0) trackingSize.Height = -trackingSize.Height;
            trackingSize         = DrawMetrics.FromView(view).Device2World(trackingSize);
         }       
         return(trackingSize);
      }

      //
      // Auxiliary methods
      //
      // Adjust size of given recangle (device coords) to minimum size
      protected void AdjustRectMinSize(ref Rectangle rect) {
         // A click is first turned into the default size, so the minimum check only raises
         // rectangles that were really dragged.
         AdjustRectDefSize(ref rect);
         Size minSize = GetMinSize();
         if (rect.Width  < minSize.Width)  rect.Width  = minSize.Width;
         if (rect.Height < minSize.Height) rect.Height = minSize.Height;
      }

      // Special version for images: Keep aspect ratio
      protected void AdjustRectMinSizeImage(ref Rectangle rect) {
         Size minSize = GetMinSize();
         // Acts only when both sides are under the minimum: the longer side is set to the minimum
         // and the other is multiplied by the rounded whole-number quotient of minimum over the
         // longer side. For example, 3 x 2 with a 6 x 6 minimum gives 6 / 3 = 2, so the result is
         // 6 x 4. If the longer side is zero, only it is set to the minimum.
         if (rect.Width < minSize.Width && rect.Height < minSize.Height) {
            if (rect.Width >= rect.Height) {
               if (rect.Width > 0) {
                  double aspect = (double)minSize.Width / rect.Width;
                  rect.Height *= (int)Math.Round(aspect);
               }
               rect.Width   = minSize.Width;
            } else {
               if (rect.Height > 0) {
                  double aspect = (double)minSize.Height / rect.Height;
                  rect.Width *= (int)Math.Round(aspect);
               }
               rect.Height  = minSize.Height;
            }
         }
      }

      // Adjust size of given recangle (device coords) to default size
      // This happens if the mouse button is pressed without dragging
      private void AdjustRectDefSize(ref Rectangle rect) {
         const int clickTolerance = 2;
         // Width and height both within 2 either way, negative ones included, count as a click
         // without dragging.
         if (Math.Abs(rect.Width) <= clickTolerance && Math.Abs(rect.Height) <= clickTolerance) {
            rect.Size = GetDefSize();
         }
      }

      //
      // Override these methods if other values are needed:
      // 
      // Minimum width and height for new object (device coordinates (pixels))
      protected virtual Size GetMinSize() {
         return m_minSizeDef;
      }

      // Width and height for defaults size (world coordinates)
      // This happens if the mouse button is pressed without dragging
      protected virtual Size GetDefSize() {
         return m_defSize;
      }

      public static Rectangle LimitedBoundingRect(Size imageSize) {
         // The mouse-down position, converted to world units, becomes the centre of the returned
         // rectangle.
         Point point = DrawMetrics.FromActiveView.Device2World(DrawToolManager.GetDownPos);

         Rectangle boundingRect = new Rectangle(point, imageSize);

         Size pageSize = AppData.DocMgr.PrintablePageSize();
         float imageRatio = ((float)imageSize.Width / (float)imageSize.Height);
         float pageRatio  = ((float)pageSize.Width  / (float)pageSize.Height);
         Size imageLimited = imageSize;

         // A ratio at or below the page's means the image is relatively taller, so height is the
         // side limited to the page. For example, 2000 x 1000 on an 800 x 1000 page has ratio 2
         // against 0.8, so width is cut to 800 and height scaled to 1000 * 800 / 2000 = 400.
         if (imageRatio <= pageRatio) {  // Cut height
            if (imageSize.Height > pageSize.Height) {
               imageLimited = new Size((int)((float)imageSize.Width * (float)pageSize.Height / imageSize.Height), 
                  pageSize.Height);
               boundingRect = new Rectangle(point, imageLimited);
            }
            // Offsetting by half the final size centres the rectangle on the mouse-down point; an
            // image that already fits keeps its size and is only centred.
            boundingRect.Offset(-imageLimited.Width / 2, -imageLimited.Height / 2);
         } else {                       // Cut width
            if (imageSize.Width > pageSize.Width) {
               imageLimited = new Size(pageSize.Width, 
                  (int)((float)imageSize.Height * (float)pageSize.Width / imageSize.Width));
               boundingRect = new Rectangle(point, imageLimited);
            }
            boundingRect.Offset(-imageLimited.Width / 2, -imageLimited.Height / 2);
         }

         return boundingRect;
      }

      /// <summary>
      /// Same scaling as LimitedBoundingRect, returning just the size without placing it; images
      /// that fit the page come back unchanged.
      /// </summary>
      public static Size LimitedInsertSize(Size imageSize) {
         Size pageSize = AppData.DocMgr.PrintablePageSize();
         float imageRatio = ((float)imageSize.Width / (float)imageSize.Height);
         float pageRatio  = ((float)pageSize.Width  / (float)pageSize.Height);
         Size imageLimited = imageSize;

         if (imageRatio <= pageRatio) {  // Cut height
            if (imageSize.Height > pageSize.Height ) {
               imageLimited = new Size((int)((float)imageSize.Width * (float)pageSize.Height / imageSize.Height), 
                  pageSize.Height);
            }
         } else {                       // Cut width
            if (imageSize.Width > pageSize.Width) {
               imageLimited = new Size(pageSize.Width,
                  (int)((float)imageSize.Height * (float)pageSize.Width / imageSize.Width));
            }
         }

         return imageLimited;
      }
   }
}
