/*
 * Windows Forms control that paints a Document and sends input to DrawToolManager.Tool. A paint
 * scales by the zoom, then draws dashed page-break lines, the viewport frame under the content
 * unless the viewport tool is active, the document, and the hover item and selection handles, with
 * the handles drawn unscaled. With the viewport tool active, the frame and a dimmed outside area
 * are drawn on top instead. Mouse and key input goes to the tool only when the parent form is a
 * GraphView. Paired flags make sure a button or key release reaches the tool only after its press
 * was seen. Ctrl with the wheel, plus or minus becomes a zoom command.
 */
namespace ObdaRa.Coach.Drawing
{
	using System;
	using System.ComponentModel;
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
	using ObdaRa.Coach.Doc;
	using ObdaRa.Coach.Frame;
	using ObdaRa.Coach.Graph;
	using ObdaRa.Coach.Options;
	using ObdaRa.Coach.Utils;

	/// <summary>
	/// Drawing surface that displays a document and forwards input to the current draw tool.
	/// </summary>
	public class Canvas : ContainerControl
	{
		#region Protected data

		/// <summary>
		/// Disposed in Dispose.
		/// </summary>
		private Container components;
		/// <summary>
		/// Document being shown, set by SetDocument and never disposed here; while it is null,
		/// OnPaint draws nothing.
		/// </summary>
		[SuppressMessage("Microsoft.Security", "CA2213:DisposableFieldsShouldBeDisposed", Justification = "m_doc is owned by the Document Manager.")]
		private Document m_doc;
		/// <summary>
		/// Scale factor, where 1.0 is 100%; the constructor seeds it from the MRU percentage.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1500:VariableNamesShouldNotMatchFieldNames", MessageId = "m_zoom")]
		protected float m_zoom = 1.0F;
		/// <summary>
		/// Last mouse position in client coordinates, updated on every move. It is used as the
		/// double-click point because OnDoubleClick gets no coordinates.
		/// </summary>
		protected Point m_mouseLastDown = new Point(0);
		/// <summary>
		/// Set on a press inside a GraphView and cleared on release or Escape, so a release whose
		/// press happened elsewhere never reaches the tool.
		/// </summary>
		private bool hasMouseDownOccured;
		/// <summary>
		/// Set by any key other than Escape; a key release is passed to the tool only while this is
		/// set.
		/// </summary>
		private bool hasKeyDownOccurred;

		#endregion

		#region Startup / Shutdown

		public Canvas()
		{
			InitializeComponent();

			ChooseTools.InitCommands();

			// UserPaint with AllPaintingInWmPaint and DoubleBuffer routes all painting through
			// OnPaint into an off-screen buffer, and ResizeRedraw repaints the whole control on
			// resize.
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.Selectable, false);
			this.SetStyle(ControlStyles.ContainerControl, true);
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			this.SetStyle(ControlStyles.EnableNotifyMessage, true);

			this.MouseEnter += new EventHandler(Canvas_MouseEnter);
			this.MouseLeave += new EventHandler(Canvas_MouseLeave);

			// For example, a stored zoom of 150 becomes 1.5.
			m_zoom = CoachOpt.MRU.Zoom / 100.0f;
		}

		private void InitializeComponent()
		{
			this.BackColor = Color.White;
			this.ImeMode = ImeMode.NoControl;
			this.Name = "Canvas";
			this.Size = new Size(2048, 2048);
		}

		public void SetDocument(Document doc)
		{
			m_doc = doc;
			// Before the handle exists there is nothing to invalidate, and the first paint shows
			// the new document anyway.
			if (this.IsHandleCreated)
			{
				this.Invalidate();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Implementation

		//**************************************************************************
		//
		// Get the current view as a 'GraphView'
		//
		//**************************************************************************
		private GraphView GetGraphView
		{
			get
			{
				// Null when the canvas sits on any other form; the input handlers then ignore the
				// event.
				return this.ParentForm as GraphView;
			}
		}

		//**************************************************************************
		//
		// Zoom
		//   Public property to get/set the current zoom level
		//
		//**************************************************************************
		[Browsable(false)]
		public float Zoom
		{
			get
			{
				return m_zoom;
			}
			set
			{
				// Setting the same value does nothing. Otherwise, a view resizes for the new scale
				// and repaints; without a view, only this control is invalidated.
				if (m_zoom != value)
				{
					m_zoom = value;

					if (this.IsHandleCreated)
					{
						GraphView view = this.GetGraphView;
						if (view != null)
						{
							view.UpdateSize();
							view.Repaint();
						}
						else
						{
							this.Invalidate();
						}
					}
				}
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			// Nothing is drawn in design mode
			if (this.DesignMode)
			{
				return;
			}

			// Determine if there is a document to display
			if (e.ClipRectangle.IsEmpty || m_doc == null)
			{
				// No draw area or doc view to display...
				return;
			}

			// An exception thrown while drawing is caught and its message painted in dark red, so
			// one paint failure does not escape OnPaint.
			try
			{
				// Setup the drawing context
				e.Graphics.ScaleTransform(m_zoom, m_zoom);
				e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
				// Page lines come first so the document content draws over them.
				this.DrawPageBorders(e.Graphics);

				// Outside the viewport tool, the frame is drawn in light gray beneath the content;
				// with the tool active, it is drawn last, in black, with the outside dimmed.
				if (!DrawToolManager.Tool.IsCurrentCmd(CmdId.IDTool_ViewPort))
				{
					this.DrawViewPortBorders(e.Graphics, false);
				}

				DrawContext dc = new DrawContext(e.Graphics);
				m_doc.Draw(dc);

				GraphView view = this.GetGraphView;
				// Hover highlighting and handles appear only in the active view.
				if ((view != null) && (view == AppData.ViewAct))
				{
					view.DrawHoverItem(dc);

					if (view.GetCountSelect > 0)
					{
						// Undoes the zoom so handles keep a fixed on-screen size; for example, at
						// zoom 2, scaling by 0.5 and then by 2 restores the transform for the
						// later viewport drawing.
						e.Graphics.ScaleTransform(1.0F / m_zoom, 1.0F / m_zoom);
						foreach (GraphItem i in view.GetSelectedItems)
						{
							i.DrawHandles(dc);
						}
						e.Graphics.ScaleTransform(m_zoom, m_zoom);
					}
				}

				if (DrawToolManager.Tool.IsCurrentCmd(CmdId.IDTool_ViewPort))
				{
					this.DrawViewPortBorders(e.Graphics, true);
				}
			}
			catch (Exception ex)
			{
				e.Graphics.DrawString(ex.Message, this.Font, Brushes.DarkRed, this.ClientRectangle);
			}
		}

		private void DrawPageBorders(Graphics g)
		{
			// Pages tile from the world origin; a zero or negative page size means no page lines.
			Size pastedPageSize = m_doc.PrintablePageSize;
			if ((pastedPageSize.Width <= 0) || (pastedPageSize.Height <= 0))
			{
				return;
			}

			// A pen width of 0 draws one-pixel lines whatever the scale.
			using (Pen p = new Pen(Color.LightGray, 0))
			{
				p.DashStyle = DashStyle.Dash;

				GraphView graphView = this.GetGraphView;
				Size extentSize;
				if (graphView != null)
				{
					// The control's device size, converted to world units, gives the extent the
					// lines must cover.
					extentSize = DrawMetrics.FromView(graphView).Device2World(this.Size);
				}
				else
				{
					extentSize = DrawMetrics.FromGraphics(g).Device2World(this.Size);
				}

				// draw vertical lines
				for (int x = pastedPageSize.Width; x < extentSize.Width; x += pastedPageSize.Width)
				{
					Point top = new Point(x, 0);
					Point bottom = new Point(x, extentSize.Height);
					g.DrawLine(p, top, bottom);
				}

				// draw horizontal lines
				for (int y = pastedPageSize.Height; y < extentSize.Height; y += pastedPageSize.Height)
				{
					Point left = new Point(0, y);
					Point right = new Point(extentSize.Width, y);
					g.DrawLine(p, left, right);
				}
			}
		}

		// Draw a checkered border around the view port.
		private void DrawViewPortBorders(Graphics g, bool above)
		{
			// Without an animation there is no viewport to frame.
			if (m_doc.Animation == null)
			{
				return;
			}

			Color color = above ? Color.Black : Color.LightGray;
			using (Pen p = new Pen(color, 3.0F))
			{
				p.DashStyle = DashStyle.Dot;
				// The compound array splits the 3-wide pen into two thin strips, 0 to 0.25 and
				// 0.75 to 1, with a gap between; with the dot style, this gives the checkered
				// border.
				p.CompoundArray = new float[] { 0.0F, 0.25F, 0.75F, 1.0F };
				g.DrawRectangle(p, m_doc.Animation.ViewPort);
			}

			if (above)
			{
				Rectangle viewPort = m_doc.Animation.ViewPort;

				GraphView graphView = this.GetGraphView;
				Size extentSize;
				if (graphView != null)
				{
					extentSize = DrawMetrics.FromView(graphView).Device2World(this.Size);
				}
				else
				{
					extentSize = DrawMetrics.FromGraphics(g).Device2World(this.Size);
				}

				// Alpha 128 dims everything outside the viewport to about half strength.
				using (SolidBrush sb = new SolidBrush(Color.FromArgb(128, Color.Black)))
				{
					// The top and left strips are skipped when the viewport touches the origin;
					// the right and bottom strips are always drawn, from the viewport edge out to
					// the extent.
					if (viewPort.Top > 0)
					{
						Rectangle top = new Rectangle(0, 0, extentSize.Width, viewPort.Top);
						g.FillRectangle(sb, top);
					}

					if (viewPort.Left > 0)
					{
						Rectangle left = new Rectangle(0, 0, viewPort.Left, extentSize.Height);
						g.FillRectangle(sb, left);
					}

					{
						Rectangle right = new Rectangle(viewPort.Right, 0, extentSize.Width - viewPort.Right, extentSize.Height);
						g.FillRectangle(sb, right);
					}

					{
						Rectangle bottom = new Rectangle(0, viewPort.Bottom, extentSize.Width, extentSize.Height - viewPort.Bottom);
						g.FillRectangle(sb, bottom);
					}
				}

				// Handles are drawn last, so the shading never covers them.
				m_doc.Animation.DrawViewPortHandles(g);
			}
		}

		//**************************************************************************
		//
		// Canvas_MouseEnter
		//
		//  Called when the mouse enters the canvas
		//**************************************************************************
		private void Canvas_MouseEnter(object sender, System.EventArgs e)
		{
			// The symbols window hosts a canvas outside a GraphView and keeps its own cursor.
			if (this.GetGraphView != null)
			{
				// Force to enable the tool cursor because it was grayed out by the tooltip of the tools
				DrawToolManager.Tool.SetToolCursor();
			}
		}

		//**************************************************************************
		//
		// Canvas_MouseLeave
		// 
		//  Called when the mouse leaves the canvas
		//**************************************************************************
		private void Canvas_MouseLeave(object sender, System.EventArgs e)
		{
			if (this.GetGraphView != null)
			{
				// Force to use the default cursor so that the tooltips can be displayed
				DrawToolManager.Tool.SetDefaultCursor();
			}
		}

		//**************************************************************************
		//
		// OnMouseDown
		//
		//  Capture the window if this isn't a global tool
		//**************************************************************************
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			// If window does not have the input focus give it
			// This will cause an OnMouseLeave and the Tips list will be displayed
			// That's ok because we will be resetting the cursor in the next statement
			this.Focus();

			// Focus is taken even when no GraphView hosts the canvas; only the tool calls depend
			// on one.
			GraphView view = this.GetGraphView;
			if (view == null)
			{
				// the Canvas is not inside a GraphView
				// Used by the symbols' window so just return
				return;
			}

			// Set only once a GraphView is known, so OnMouseUp forwards releases for presses that
			// reached a tool.
			this.hasMouseDownOccured = true;
			Point point = new Point(e.X, e.Y);

			// NOTE: point is in view coordinates
			// Call the tool mouse down event and passing in the point
			if (e.Button == MouseButtons.Left)
			{
				DrawToolManager.Tool.OnLeftButtonDown(view, point);
			}

			// Middle and extra buttons reach neither tool handler.
			if (e.Button == MouseButtons.Right)
			{
				DrawToolManager.Tool.OnRightButtonDown(view, point);
			}
		}

		//**************************************************************************
		//
		// OnMouseUp
		//
		//**************************************************************************
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			if (this.hasMouseDownOccured)
			{
				GraphView view = this.GetGraphView;
				if (view != null)
				{
					// Call the tool mouse up event and passing in the point
					Point point = new Point(e.X, e.Y);
					if (e.Button == MouseButtons.Left)
					{
						DrawToolManager.Tool.OnLeftButtonUp(view, point);
					}
					else if (e.Button == MouseButtons.Right)
					{
						DrawToolManager.Tool.OnRightButtonUp(view, point);
					}

					// The flag is cleared only when a view exists, the same condition under which
					// it was set.
					this.hasMouseDownOccured = false;
				}
			}
		}

		//**************************************************************************
		//
		// OnMouseMove
		//
		//**************************************************************************
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			GraphView view = this.GetGraphView;
			if (view == null)
			{
				return;
			}

			// Save off last mouse point for subsequent double click event
			this.m_mouseLastDown = new Point(e.X, e.Y);

			// Call the tool mouse move event and passing in the point
			DrawToolManager.Tool.OnMouseMove(view, this.m_mouseLastDown);

			// Update the hover highlighting
			if (view != null)
			{
				// Runs after the tool so hover highlighting reflects the tool's latest changes.
				view.CheckHoverItem(this.m_mouseLastDown);
			}
		}

		//**************************************************************************
		//
		// OnDoubleClick
		//
		//**************************************************************************
		protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick(e);

			GraphView view = this.GetGraphView;
			if (view != null)
			{
				// Call the tool double click event and passing in the point
				// NOTE: double click point is tricky and m_mouseLastDown is used instead
				DrawToolManager.Tool.OnLeftButtonDblClk(view, this.m_mouseLastDown);
			}
		}

		//**************************************************************************
		//
		// OnMouseWheel
		//
		//**************************************************************************
		[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods")]
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			this.HandleMouseWheel(e);
		}

		public void HandleMouseWheel(MouseEventArgs e)
		{
			// Requires Control alone, so Ctrl+Shift with the wheel does nothing; a delta of 0 is
			// also ignored.
			if (Control.ModifierKeys == Keys.Control)
			{
				if (e.Delta > 0)
				{
					AppData.CmdMgr.InvokeCommand(CmdId.ViewZoomIn);
				}
				else if (e.Delta < 0)
				{
					AppData.CmdMgr.InvokeCommand(CmdId.ViewZoomOut);
				}
			}
		}

		//**************************************************************************
		//
		// OnKeyDown
		//
		//**************************************************************************
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			this.HandleKeyDown(e);
		}

		public void HandleKeyDown(KeyEventArgs e)
		{
			// Escape cancels the current tool operation
			GraphView view = this.GetGraphView;
			// Escape clears both flags so the matching releases are not forwarded, cancels the
			// tool, returns to the select tool and repaints.
			if ((view != null) && (e.KeyCode == Keys.Escape))
			{
				this.hasMouseDownOccured = false;
				this.hasKeyDownOccurred = false;

				DrawToolManager.Tool.OnCancel(view);
				DrawToolManager.SetSelectTool();
				view.Repaint();
				return;
			}

			this.hasKeyDownOccurred = true;
			// Ctrl with numpad plus or Oemplus zooms in. Plain numpad plus passes the outer test,
			// fails the Control test and falls through to the tool.
			if ((e.KeyCode == Keys.Add) || (e.KeyCode == Keys.Oemplus && e.Modifiers == Keys.Control))
			{
				if (e.Modifiers == Keys.Control)
				{
					AppData.CmdMgr.InvokeCommand(CmdId.ViewZoomIn);
					return;
				}
			}

			// Minus works the same way, but only Ctrl with exactly that modifier zooms out; other
			// combinations go to the tool.
			if ((e.KeyCode == Keys.Subtract) || (e.KeyCode == Keys.OemMinus))
			{
				if (e.Modifiers == Keys.Control)
				{
					AppData.CmdMgr.InvokeCommand(CmdId.ViewZoomOut);
					return;
				}
			}

			// pass on cursor keys
			if (view != null)
			{
				// Any key not used for zooming, arrow keys included, goes to the active tool.
				DrawToolManager.Tool.OnKeyDown(view, e);
			}
		}

		//**************************************************************************
		//
		// OnKeyUp
		//
		//**************************************************************************
		[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods")]
		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
			this.HandleKeyUp(e);
		}

		public void HandleKeyUp(KeyEventArgs e)
		{
			// Only a release whose press was seen goes to the tool; the flag is then cleared
			// whether or not a view exists.
			if (this.hasKeyDownOccurred)
			{
				GraphView view = this.GetGraphView;
				if (view != null)
				{
					DrawToolManager.Tool.OnKeyUp(view, e);
				}

				this.hasKeyDownOccurred = false;
			}
		}

		//**************************************************************************
		//
		// IsInputKey
		//
		//**************************************************************************
		protected override bool IsInputKey(Keys keyData)
		{
			// Returning true makes Windows Forms deliver Tab, the arrow keys and Shift to
			// OnKeyDown instead of using them for focus navigation.
			bool result = true;

			switch (keyData)
			{
			case Keys.Tab:
			case Keys.Left:
			case Keys.Up:
			case Keys.Right:
			case Keys.Down:
			case Keys.Shift:
				break;
			default:
				result = base.IsInputKey(keyData);
				break;
			}

			return result;
		}

		#endregion

		#region Unused code

		public void Canvas_KeyPress(object param1, System.Windows.Forms.KeyPressEventArgs e)
		{
		}

		#endregion
	}
}
