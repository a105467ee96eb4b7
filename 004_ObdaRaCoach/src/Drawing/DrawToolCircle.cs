/*
 * Creates a round GraphItemCircle from a square dragged out from the mouse-down point. While
 * creation is in its start mode, each mouse move redraws the dotted square through
 * DrawToolManager, and GetTrackingSize reports its size in world units. On release the square is
 * converted from device to world coordinates and added to the document root as one undoable step.
 * A drag whose rectangle leaves the canvas is cancelled instead.
 */
using System;
using System.Drawing;

using ObdaRa.Coach.Graph;
using ObdaRa.Coach.Frame;
using System.Windows.Forms;

namespace ObdaRa.Coach.Drawing
{
	public class DrawToolCircle : DrawToolCreate
	{
        public DrawToolCircle(EDrawShape shape, CmdId cmd)
		{
			Init(shape, cmd);
		}

        public override void Init()
        {
            // Clears the shared Permanent flag when the tool is registered.
            DrawToolManager.Permanent = false;
        }

		//-----------------------------------------------------------------------
		//		OnLeftButtonUp
		//-----------------------------------------------------------------------

		public override void OnLeftButtonUp(GraphView view, Point point)
		{
			// Only a drag that started creation with this tool produces an item; the mode is reset
			// to createNone afterwards in every case.
			if (m_createMode == ECreationMode.createStart)
			{
                Size size = view.Canvas.Size;
                Rectangle rectClient = new Rectangle(0, 0, size.Width, size.Height);
				Rectangle rect = DrawToolManager.GetTrackingSquare(point);

				Rectangle rectDoc = DrawMetrics.FromView(view).Device2World(rect);

				AdjustRectMinSize(ref rectDoc);

                // Containment uses the plain rectangle to the release point, not the square. If
                // any part lies outside the canvas, creation is cancelled and the outline erased,
                // inflated by 1 pixel to cover the pen.
                if (!rectClient.Contains(DrawToolManager.GetTrackingRect(point)))
                {
                    //create cancel
                    m_createMode = ECreationMode.createCancel;

                    Rectangle rectRepaint = rect;
                    rectRepaint.Inflate(1, 1);
                    view.Repaint(rectRepaint);
                }
                else
                {
				GraphItemCircle item;				
				switch(m_drawShape)
				{
				case EDrawShape.drawFrame:				
					// The undo state is saved before the item is added, so one undo removes the
					// circle.
					AppData.UndoManagerAct.AddState();  // should save the state before nofiying the change

					item = new GraphItemCircle();
					item.BoundingRect = rectDoc;
					// An aspect ratio of 1 keeps the item round.
					item.AspectRatio = 1.0f;

					view.Doc.RootItem.AddObject(item);			// need to add because there is no MouseMove event
					item.UpdateGroup(false);						// force metafile update
					view.Select(item, false);
														  
					view.UpdateSize();

                    view.Repaint(item.GetUpdateRect());
					break;
				}
                }
			}
            m_createMode = ECreationMode.createNone;
			base.OnLeftButtonUp(view, point);
		}

		//-----------------------------------------------------------------------
		//		OnMouseMove
		//-----------------------------------------------------------------------

		public override void OnMouseMove(GraphView view, Point point)
		{
			if (m_createMode == ECreationMode.createStart)
				DrawToolManager.DrawFocusSquare(view, point);
			base.OnMouseMove(view, point);
		}

		//-----------------------------------------------------------------------
		//		GetTrackingSize
		//-----------------------------------------------------------------------

		public override Size GetTrackingSize(GraphView view)
		{
			Size size = Size.Empty;
			// Size.Empty when not creating; otherwise the current square's size converted to world
			// units.
			if (m_createMode == ECreationMode.createStart)
			{
				size = DrawToolManager.GetTrackingSquare().Size;
				size = DrawMetrics.FromView(view).Device2World(size);
			}
			return size;
		}
	}
}
