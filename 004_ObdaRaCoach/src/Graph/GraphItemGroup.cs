/*
 * Draws a group item as a light-gray dashed rectangle and flags it as a rotatable, resizable,
 * flippable group with no fixed aspect ratio. The serialization constructor restores the rotation
 * point, the real size and the bounds, then reads the angle and reapplies it through Rotate.
 * OnGetObjectData adds the rotatable bounds after the base data. OnDraw and DrawHover draw the
 * unrotated bounding rectangle, while DrawHandles first converts BoundingRect to device
 * coordinates.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.Serialization;

using ObdaRa.Coach.Rendering;
using ObdaRa.Coach.Drawing;

namespace ObdaRa.Coach.Graph
{
    [Serializable]
    public class GraphItemGroup : GraphItem
    {
        public GraphItemGroup(): base() { }

        #region Protected Methods

        /// <summary>
        /// Initializes the flags.
        /// </summary>
        protected override void InitFlags()
        {
            // Base flags are set first so that the group values below override them.
            base.InitFlags();
            this.m_canBeGroup = true;
            this.m_isGroup = true;
            this.m_allowRotate = true;
            this.m_allowFlip = true;
            this.m_allowResize = true;
            this.m_allowEditSize = true;
            this.m_keepAspectRatio = false;
        }

        #endregion

        protected GraphItemGroup(SerializationInfo info, StreamingContext context) :
            base(info, context) {
            DeserializeItemRotationPoint(info);
            DeserializeItemRealSize(info);
            // Rotate runs last, once the rotation point, size and bounds are back in place, so the
            // stored angle is applied to the restored geometry.
            SetRotatedBoundsAfterDeserialize();
            DeserializeRotationAngle(info);
            Rotate(m_angle);
        }

        protected override void OnGetObjectData(SerializationInfo info, StreamingContext context) {
            base.OnGetObjectData(info, context);
            // Base data is written first, in the same order as the constructor, which restores
            // rotation data only after the base constructor has run.
            SerializeRotatableBounds(info);
        }

        public override bool IsAlwaysGroup {
            get { return true; }
        }

        protected override void OnDraw(DrawContext d)
        {
            if (d.MustDrawGroupBorder(false))
            {
                using (Pen pen = CreateBorderPen())
                {
                    d.Graphics.DrawRectangle(pen, this.BoundingRectNoneRotated);
                }
            }
        }

        public override void DrawHandles(DrawContext d) {
            if (d.MustDrawGroupBorder(true)) {
                using (Pen pen = CreateBorderPen()) {
                    Rectangle deviceRect = DrawMetrics.FromActiveView.World2Device(BoundingRect);
                    d.Graphics.DrawRectangle(pen, deviceRect);
                }
            }
            // The border is drawn before base.DrawHandles so that the handles paint over it.
            base.DrawHandles(d);
        }

        public override void DrawHover(DrawContext d) {
            if (d.MustDrawGroupBorder(true)) {
                using (Pen pen = CreateBorderPen()) {
                    d.Graphics.DrawRectangle(pen, this.BoundingRectNoneRotated);
                }
            }
        }

        private Pen CreateBorderPen() {
            // A width of 0 makes GDI+ draw a one-pixel line whatever the graphics transform is.
            return new Pen(Color.LightGray, 0F) { DashStyle = DashStyle.Dash };
        }

        protected override void SetRenderItemBounds(RenderItem renderItem)
        {
            // Do nothing, because a group does not have any bounds itself
        }

        public override bool SupportsAnimation
        {
            get { return false; }
        }
    }
}
