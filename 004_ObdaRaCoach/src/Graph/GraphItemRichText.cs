/*
 * Keeps a diagram item's text as RTF and as plain text. Each form is cached in a field and rebuilt
 * on demand from the other through a RichTextBoxEx control borrowed from AppData.RTMgr and
 * released after use. EditMode decides how the item is drawn: outside edit mode it renders its own
 * text, and in edit mode the manager's in-place editor shows the text while only a light border is
 * painted. Serialization, rendering and clipboard export all read the same RichText and PlainText
 * properties.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Windows.Forms;

using ObdaRa.Shared.Tools;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Rendering;
using ObdaRa.Coach.Drawing;
using ObdaRa.Coach.RichText;

using Rectangle = System.Drawing.Rectangle;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using Graphics = System.Drawing.Graphics;
using Region = System.Drawing.Region;

namespace ObdaRa.Coach.Graph
{
	[Serializable]
	public class GraphItemRichText : GraphItem
	{
		private bool						m_editMode;
		/// <summary>
		/// Set by the last OnDraw when the text did not fit BoundingRect, and reported through
		/// IsContentTooBigForBoundingRect.
		/// </summary>
		private bool						m_contentTooBig;

		/// <summary>
		/// A null field means that form has not been derived yet, and its getter rebuilds it from
		/// the other field.
		/// </summary>
		private string						m_richText;
		private string						m_plainText;

		public bool EditMode
		{
			get
			{
				return m_editMode;
			}
			set
			{
				// Only a real change opens or hides the editor, so assigning the current value
				// again does nothing.
				if (value != m_editMode)
				{
					m_editMode = value;
					if (m_editMode)
						AppData.RTMgr.EditRichTextBoxEx(this);
					else
						AppData.RTMgr.HideRichTextBoxEx();
				}
			}
		}

		public Rectangle BorderRect
		{
			get
			{
				// GetUpdateRect is inflated by 2, so shrinking by 1 leaves the border 1 unit
				// outside the item's bounds.
				Rectangle rect = DrawMetrics.FromActiveView.Device2World(GetUpdateRect());
				rect.Inflate(-1, -1);
				return rect;
			}
		}

		public Region BorderRegion
		{
			get
			{
				// Builds a ring 2 units wide on each side of BorderRect: the outer rectangle minus
				// the inner one, both in device coordinates.
				Rectangle rcInner = BorderRect;
				rcInner.Inflate(-2, -2);
				Rectangle rcOuter = BorderRect;
				rcOuter.Inflate(2, 2);
				Rectangle dvcRectOuter = DrawMetrics.FromActiveView.World2Device(rcOuter);
				Rectangle dvcRectInner = DrawMetrics.FromActiveView.World2Device(rcInner);
				Region region = new Region(dvcRectOuter);
				region.Exclude(dvcRectInner);
				return region;
			}
		}

		public String RichText
		{
			get
			{
				// Example: with only plain text "Hi" set, the first read loads "Hi" into the
				// control and caches its Rtf, and later reads return that cache until a setter
				// clears it.
				if (m_richText == null)
				{
					// An empty result is returned without being cached.
					if (m_plainText == null || m_plainText.Length == 0)
						return String.Empty;
					RichTextBoxEx ctrl = GetRtfCtrl(false);
					ctrl.Text = m_plainText;
					m_richText = ctrl.Rtf;
					ReleaseRtfCtrl();
				}
				return m_richText;
			}
			set
			{
				// Null is stored as empty, so Modified is raised only when the stored text
				// actually differs.
				String richText = (value != null) ? value : String.Empty;
				if (m_richText != richText)
				{
					m_richText = richText;
					// Dropping the plain form makes PlainText derive it again from the new RTF.
					m_plainText = null;
					Modified = true;
				}
			}
		}

		public String PlainText
		{
			get
			{
				if (m_plainText == null)
				{
					if (m_richText == null || m_richText.Length == 0)
						return String.Empty;
					RichTextBoxEx ctrl = GetRtfCtrl(false);
					ctrl.Rtf = m_richText;
					m_plainText = ctrl.Text;
					ReleaseRtfCtrl();
				}
				return m_plainText;
			}
			set
			{
				String plainText = (value != null) ? value : String.Empty;
				if (m_plainText != plainText)
				{
					m_plainText = plainText;
					m_richText = null;
					Modified = true;
				}
			}
		}

		/// <summary>
		/// Stores both forms as given, with no conversion, so the caller must pass a matching pair.
		/// Modified is raised only when the RTF changes.
		/// </summary>
		public void SetRichText(String richText, String plainText)
		{
			if (m_richText != richText)
			{
				m_richText = richText;
				Modified = true;
			}
			m_plainText = plainText;
		}

		public GraphItemRichText()
		{
			Init();
		}

		private void Init()
		{
			m_background = Color.Transparent;
			m_keepAspectRatio = false;
			m_editMode = false;
			m_contentTooBig = false;
			MinSize = new Size(16, 16);
			m_richText = null;
			m_plainText = null;
		}

		public override void BeforeRemove()
		{
			base.BeforeRemove ();
			AppData.RTMgr.OnRemoveRichTextItem(this);
		}

		private RichTextBoxEx GetRtfCtrl(bool initFromItem)
		{
			return AppData.RTMgr.GetRtfCtrl(this, initFromItem);
		}

		private void ReleaseRtfCtrl()
		{
			AppData.RTMgr.ReleaseRtfCtrl(this);
		}

		/// <summary>
		/// RTF takes priority over plain text. If neither is set, the localized initial text is
		/// stored and selected so that typing replaces it.
		/// </summary>
		public void InitRtfCtrlText(RichTextBoxEx ctrl)
		{
			if (m_richText != null)
			{
				ctrl.Rtf = m_richText;
				return;
			}
			if (m_plainText != null)
			{
				ctrl.Text = m_plainText;
				return;
			}
			m_plainText = ResMgr.GetString("UI_RichText_InitialText");
			ctrl.Text = m_plainText;
			ctrl.SelectAll();
		}

		public void PerformPaste()
		{
			RichTextBoxEx ctrl = GetRtfCtrl(false);
			// Clearing first leaves only the clipboard content in the control, and both forms are
			// then read from the control.
			ctrl.Clear();
			ctrl.Paste();
			SetRichText(ctrl.Rtf, ctrl.Text);
			ReleaseRtfCtrl();
		}

		public void DrawBorderRect(Graphics graphics)
		{
			using (Pen pen = new Pen(Color.LightGray))
				graphics.DrawRectangle(pen, BorderRect);
		}

		protected override void OnDraw(DrawContext d)
		{
			if (EditMode)
			{
				if (!Options.CoachOpt.Settings.RichTextDlgMode)
					DrawBorderRect(d.Graphics);
				return;
			}

			Rectangle rect = BoundingRect;
			// Passing true lets the manager fill the control from this item before rendering.
			bool success = GetRtfCtrl(true).RenderRange(d.Graphics, rect);
			m_contentTooBig = !success;
			ReleaseRtfCtrl();
		}

		protected override bool IsContentTooBigForBoundingRect()
		{
			return m_contentTooBig;
		}

		public override Rectangle GetUpdateRect()
		{
			Rectangle outerRect = base.GetUpdateRect();
			// The 2 extra units make repaints cover the border, which is drawn outside the bounds.
			outerRect.Inflate(+2, +2);
			return outerRect;
		}

		public override void DrawHandles(DrawContext d)
		{
			if (EditMode)
				return;
			base.DrawHandles (d);
			using (Pen p = new Pen(Color.Gray))
			{
				p.DashStyle = DashStyle.Dot;
				p.DashOffset = 2;
				p.Width = 0;
				d.Graphics.DrawRectangle(p, DrawMetrics.FromActiveView.World2Device(BoundingRect));
			}
		}

		public override RenderItem Render(RenderItem renderParent, RenderTarget renderTarget)
		{
			RenderItem renderChild = null;
			// Parents that draw text as graphics, and animations, get the base rendering. All
			// other parents get an RTF render item that carries RichText.
			if (renderParent.RenderTextWithGraphics || renderTarget == RenderTarget.Animation)
			{
				renderChild = base.Render(renderParent, renderTarget);
			}
			else
			{
				RenderItemRtf renderRtf = renderParent.GetRtfItem();
				InitRenderItem(renderRtf);
				renderRtf.SetRtf(RichText);
				renderChild = renderRtf;
			}
			return renderChild;
		}

		// --- event handlers ---

		protected void m_contextMenu_OnEdit(Object sender, EventArgs e)
		{
			EditMode = true;
		}

		public override void Action()
		{
			EditMode = true;
		}

		private void OnRTBoxExInvalidated(Object sender, InvalidateEventArgs e)
		{
			// Repaints the border on the active view after the editor control is invalidated,
			// unless no view is active or dialog mode is on.
			if (AppData.ViewAct == null)
				return;
			if (Options.CoachOpt.Settings.RichTextDlgMode)
				return;
			using (Graphics graphics = AppData.ViewAct.GetGraphics)
				DrawBorderRect(graphics);
		}

		private void OnRTBoxExSelectionChanged(Object sender, EventArgs e)
		{
			AppData.RTMgr.RichTextToolsRefresh();
		}

		protected GraphItemRichText(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			Init();
			DeserializeBounds(info);
			m_richText = info.GetString("richtext");
			String abstractText = info.GetString("abstract");
			m_plainText = (abstractText != null && abstractText.Length < 255) ? abstractText : null;
		}

		protected override void OnGetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.OnGetObjectData(info, context);
			SerializeBounds(info);
			info.AddValue("richtext", RichText);
			String plainText = PlainText;
			// Example: a 300-character text is saved as its first 252 characters plus "...", which
			// is 255 characters. The deserializing constructor loads this value into m_plainText
			// only when it is shorter than 255 characters.
			if (plainText.Length > 255)
				plainText = plainText.Substring(0, 252) + "...";
			info.AddValue("abstract", plainText);
		}

		// dataObject can be null
		public override void SetClipBoardData(IDataObject dataObject)
		{
			if (dataObject == null)
				return;
			base.SetClipBoardData(dataObject);
			// Clipboard formats are added in this order: the base data, a rendered image, then RTF
			// and plain text.
			SetClipBoardDataRenderedImage(dataObject);
			dataObject.SetData(DataFormats.Rtf, RichText);
			dataObject.SetData(DataFormats.Text, PlainText);
		}

		public override bool SupportsAnimation
		{
			get
			{
				return true;
			}
		}	// End Property SupportsAnimation
	}
}
