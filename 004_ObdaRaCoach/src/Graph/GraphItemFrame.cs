/*
 * Defines two drawable diagram shapes, a rectangle frame and an ellipse derived from it, each
 * filled with a background colour and outlined with a foreground colour of a given pen width.
 * Transparency is not stored separately: it is the alpha channel of the background colour, and the
 * foreground is kept opaque. Deserialization restores colours and width first, then the unrotated
 * geometry, and applies the stored angle last. Both shapes draw in the item's unrotated bounds,
 * shrinking the outline rectangle for thick pens so the stroke stays inside those bounds.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Windows.Forms;
using ObdaRa.Coach.Drawing;
using ObdaRa.Coach.Graph.Pages;
using ObdaRa.Coach.Utils;
using ObdaRa.Shared;

namespace ObdaRa.Coach.Graph {
    /// <summary>
    /// Rectangle shape; every colour and transparency change goes through m_background and
    /// m_foreground, which OnDraw and serialization read directly.
    /// </summary>
    [Serializable]
    public class GraphItemFrame : GraphItem, ISupportsTransparency {
        /// <summary>
        /// Transparency is set last because it rewrites the alpha of the background just assigned
        /// and forces the foreground to full opacity.
        /// </summary>
        public GraphItemFrame() {
            Foreground = Color.FromArgb(Options.CoachOpt.FrameValues.ForeColor);
            ObjWidth = Options.CoachOpt.FrameValues.FrameWidth;
            Background = Color.FromArgb(Options.CoachOpt.FrameValues.BackColor);
            Transparency = Options.CoachOpt.FrameValues.Transparency;
        }

        protected override void InitFlags() {
            base.InitFlags();
            m_canBeGroup = true;
            m_allowRotate = true;
            m_allowFlip = true;
            m_allowResize = true;
            m_allowEditSize = true;
            m_keepAspectRatio = false;
        }

        #region Transparency
        /// <summary>
        /// Extends the base panel list, so the frame gets the colour and transparency pages in
        /// addition to those of GraphItem.
        /// </summary>
        public override List<Type> ItemPanels {
            get {
                List<Type> panels = base.ItemPanels;
                panels.Add(typeof(TPageColor));
                panels.Add(typeof(TPageTransparency));
                return panels;
            }
        }

        /// <summary>
        /// The value is the background alpha: 0 is fully see-through and 255 opaque, so higher
        /// values mean less transparency. Setting it keeps the RGB part, e.g. background
        /// (255,10,20,30) with Transparency = 128 becomes (128,10,20,30), while the outline is
        /// forced back to alpha 255.
        /// </summary>
        public byte Transparency {
            get {
                return Background.A;
            }
            set {
                int val = value;
                Background = Color.FromArgb(val, Background);
                Foreground = Color.FromArgb(255, Foreground);
            }
        }

        public bool IsTransparent {
            get {
                return (Background.A < 255);
            }
        }

        bool ISupportsTransparency.SupportsTransparency {
            get { return true; }
        }
        #endregion

        #region Serialization
        /// <summary>
        /// Colours and width come first, then rotation point and real size, so the rotated bounds
        /// are rebuilt from unrotated geometry before the angle is read and finally applied through
        /// Rotate.
        /// </summary>
        protected GraphItemFrame(SerializationInfo info, StreamingContext context)
            : base(info, context) {
            DeserializeFrameSettings(info);
            DeserializeItemRotationPoint(info);
            DeserializeItemRealSize(info);
            SetRotatedBoundsAfterDeserialize();
            DeserializeRotationAngle(info);
            Rotate(m_angle);
        }

        /// <summary>
        /// The option colours are passed as defaults for the colour keys; the keys must match those
        /// written in OnGetObjectData.
        /// </summary>
        private void DeserializeFrameSettings(SerializationInfo info) {
            m_foreground = DeserializeColor(info, "colorframe", Color.FromArgb(Options.CoachOpt.FrameValues.ForeColor));
            m_background = DeserializeColor(info, "colorfill", Color.FromArgb(Options.CoachOpt.FrameValues.BackColor));
            m_width = DeserializeInt0(info, "widthframe");
        }

        /// <summary>
        /// Colours are stored as ARGB integers, so the background alpha, and with it the
        /// transparency, survives a save and load.
        /// </summary>
        protected override void OnGetObjectData(SerializationInfo info, StreamingContext context) {
            base.OnGetObjectData(info, context);
            info.AddValue("colorframe", m_foreground.ToArgb());
            info.AddValue("colorfill", m_background.ToArgb());
            info.AddValue("widthframe", m_width);
            SerializeRotatableBounds(info);
        }
        #endregion

        #region Clipboard
        /// <summary>
        /// Besides the base clipboard formats, a rendered image of the item is added.
        /// </summary>
        public override void SetClipBoardData(IDataObject dataObject) {
            base.SetClipBoardData(dataObject);
            SetClipBoardDataRenderedImage(dataObject);
        }
        #endregion

        #region Drawing
        /// <summary>
        /// Fills first and outlines on top; m_foreground is forced opaque on every draw, so only
        /// the fill can be see-through.
        /// </summary>
        protected override void OnDraw(DrawContext d) {
            Rectangle rect = BoundingRectNoneRotated;

            // Draw an opaque frame
            m_foreground = Color.FromArgb(255, m_foreground);
            SolidBrush brush = new SolidBrush(m_background);
            Pen pen = new Pen(m_foreground, m_width);
            d.Graphics.FillRectangle(brush, rect);
            // A width of 0 draws no outline, only the fill.
            if (m_width > 0) {
                if (m_width > 1) {
                    // We have to do this because DrawRectangle (a GDI function) draws a
                    // rectangle that is 1 wider and taller than the width/height specified
                    // (in whole unit pixels). The left and top edges appear to be drawn on the
                    // correct pixels but the right and bottom appear to be drawn on the next pixel.
                    // The line width of 1 has a special case of drawing only on the pixel and not
                    // adjacent pixels.
                    int adjX = (int)(m_width / 2 + .5F);
                    // Example: a width of 4 gives adjX = 4 / 2 = 2, so the rectangle moves 2
                    // pixels right and down and shrinks by 4, keeping the 4 pixel pen centred on a
                    // line that stays inside the bounds.
                    rect.X += adjX;
                    rect.Y += adjX;
                    rect.Width -= m_width;
                    rect.Height -= m_width;
                }
                d.Graphics.DrawRectangle(pen, rect);
            }

            if (brush != null) {
                brush.Dispose();
                brush = null;
            }
            if (pen != null) {
                pen.Dispose();
                pen = null;
            }
        }

        public override bool SupportsAnimation {
            get {
                return true;
            }
        }
        #endregion
    }

    /// <summary>
    /// Ellipse variant that shares colours, transparency, panels and serialization with the frame
    /// and differs only in its outline shape and fixed aspect ratio.
    /// </summary>
    [Serializable]
    public class GraphItemCircle : GraphItemFrame {
        public GraphItemCircle() {
        }

        protected override void InitFlags() {
            base.InitFlags();
            // Keeps width and height in proportion when resizing, so a circle stays a circle.
            m_keepAspectRatio = true;
        }

        /// <summary>
        /// Has no fields of its own; the frame constructor restores everything.
        /// </summary>
        protected GraphItemCircle(SerializationInfo info, StreamingContext context)
            : base(info, context) {
        }

        #region Drawing
        /// <summary>
        /// Unlike the frame, reads the Foreground property and does not force its alpha here; the
        /// Transparency setter is what keeps it opaque.
        /// </summary>
        protected override void OnDraw(DrawContext d) {
            Brush brush = new SolidBrush(m_background);
            Pen pen = new Pen(Foreground, m_width);
            Rectangle rect = BoundingRectNoneRotated;

            d.Graphics.FillEllipse(brush, rect);

            // A separate copy is insetted so the fill above still covers the full bounds while
            // only the outline is shrunk.
            Rectangle rect2 = new Rectangle(rect.X, rect.Y, rect.Width, rect.Height);
            if (m_width > 0) {
                if (m_width > 1) {
                    // We have to do this because DrawEllipse (a GDI function) draws a rectangle
                    // that is 1 wider and taller than the width/height specified
                    // (in whole unit pixels). The left and top edges appear to be drawn on the
                    // correct pixels but the right and bottom appear to be drawn on the next pixel.
                    // The line width of 1 has a special case of drawing only on the pixel and not
                    // adjacent pixels.
                    int adjX = (int)(m_width / 2 + .5F);
                    rect2.X += adjX;
                    rect2.Y += adjX;
                    rect2.Width -= m_width;
                    rect2.Height -= m_width;
                }
                d.Graphics.DrawEllipse(pen, rect2);
            }

            if (brush != null) {
                brush.Dispose();
                brush = null;
            }
            if (pen != null) {
                pen.Dispose();
                pen = null;
            }
        }
        #endregion
    }

}
