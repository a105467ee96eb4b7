/*
 * Places a text label beside or on its parent shape and keeps it there as the parent moves or
 * changes size. A fixed alignment puts the label at one of nine spots around the parent, leaving a
 * 4-unit gap where it sits outside. UserDefined instead shifts the label by how much the parent's
 * bounds changed since the last placement, using the snapshot held in m_rectParentBounds.
 * CalcBoundingRect does the placement and then refreshes that snapshot, so each call measures
 * change from the one before; the BoundingRect setter and OnLabelAdded also refresh it. Text is
 * measured with the active view's Graphics, and drawing cancels the DPI difference between the
 * view and the surface being drawn on.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using ObdaRa.Coach.Drawing;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Options;
using ObdaRa.Coach.Animation;

namespace ObdaRa.Coach.Graph
{
    /// <summary>
    /// Summary description for GraphItemLabel.
    /// </summary>
    [Serializable]
    public class GraphItemLabel : GraphItemSimpleText
    {
        /// <summary>
        /// Values are stored as integers under "labelalign" and read from the label position option
        /// by a cast, so the numbers must not change. A number outside this list matches no case in
        /// CalcBoundingRect and leaves the label at the parent's top-left corner.
        /// </summary>
        public enum Align
        {
            UserDefined = 0,
            TopLeft = 1,
            TopCenter = 2,
            TopRight = 3,
            MiddleLeft = 4,
            MiddleCenter = 5,
            MiddleRight = 6,
            BottomLeft = 7,
            BottomCenter = 8,
            BottomRight = 9
        }

        /// <summary>
        /// UserDefined means the label keeps its own spot and follows the parent by the shift of
        /// the parent's bounds, instead of snapping to a fixed position.
        /// </summary>
        private Align m_labelAlign = Align.UserDefined;
        /// <summary>
        /// Parent bounds at the last placement; UserDefined placement compares the parent's current
        /// bounds against this. Empty means there is no reference yet, so the next UserDefined
        /// calculation only takes a snapshot.
        /// </summary>
        private RectangleF m_rectParentBounds;

        //
        // Constructor/Destructor
        //
        public GraphItemLabel()
        {
            m_rectParentBounds = RectangleF.Empty;
        }

        protected override void InitFlags()
        {
            base.InitFlags();

            // Labels can be moved and selected but not grouped or resized; their size always comes
            // from the measured text.
            CanGroup = false;
            CanMove = true;
            CanSelect = true;
            CanResize = false;
            m_text = "";

            try
            {
                // Any exception while reading or converting the option falls back to UserDefined,
                // so creating a label does not fail on a bad setting.
                m_labelAlign = (Align)CoachOpt.LabelValues.Position;
            }
            catch
            {
                m_labelAlign = Align.UserDefined;
            }
        }

        public void OnLabelAdded()
        {
            // Called when the label is attached; records the parent's bounds so that later parent
            // moves or resizes can be applied to a UserDefined label.
            SaveParentItemBounds();
        }

        //
        // Properties
        //
        public Align TextAlign
        {
            get
            {
                return m_labelAlign;
            }
            set
            {
                // The recalculation below runs even when the value is unchanged, so assigning the
                // same fixed alignment snaps the label back into place; assigning UserDefined
                // leaves the label where it is.
                if (value != m_labelAlign)
                {
                    m_labelAlign = value;
                }

                //  If the new align value is not user defined, we need to recalc its bounding rectangle
                if (m_labelAlign != Align.UserDefined)
                    CalcBoundingRect();
            }
        }
	
        //
        // GraphItem Override
        //
        public override string Text
        {
            get
            {
                return base.Text;
            }

            set
            {
                // Only a real change remeasures, so the label's width follows the new text and
                // centred or right-aligned spots stay correct. For example, with TopCenter on a
                // 200-wide parent at x 100, the left edge moves from 170 to 160 when the text
                // grows from 60 to 80 wide.
                if (Text != value)
                {
                    base.Text = value;
                    CalcBoundingRect();

                    // If the label has changed (for example from attribute editing), update the animation window
                    if (Parent != null && Parent.Animation != null)
                        FormTimeline.Instance.UpdateTimeLine();
                }
            }
        }

        public override List<Type> ItemPanels
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Without a parent nothing opens.
        /// </summary>
        public override void ShowProperties(EditPropertiesMode mode)
        {
            // If they ask for the properties of the label, ask the parent for its properties
            // which will open 'label' properties
            if (Parent != null)
                Parent.ShowProperties(mode);
        }


        //
        // Bounding rect
        //
        public override Rectangle BoundingRect
        {
            get
            {
                //  Recalc the size of the text rectangle before returning it
                //  (some of the time we might have been clone when the graphics wasn't
                //  initialized yet)
                if (ObdaRa.Coach.Frame.AppData.ViewAct != null)
                {
                    Size size;
                    // Only the size is remeasured here; the location comes from m_rect, so the
                    // position is set by CalcBoundingRect or the setter. With no active view,
                    // m_rect is returned as it was last stored.
                    using (Graphics graphics = ObdaRa.Coach.Frame.AppData.ViewAct.GetGraphics)
                    {
                        size = graphics.MeasureString(Text, Font).ToSize();
                    }
                    m_rect = new RectangleF(m_rect.Location, size);
                }


                return Rectangle.Round(m_rect);
            }

            set
            {
                // Stored as given; the getter replaces its size with the measured text size on the
                // next read.
                m_rect = value;

                //
                // Save size of parent symbol so hints can be calculated
                //   (basic size will be de/increased by same amount)
                SaveParentItemBounds();                
            }
        }

        public override Rectangle GetUpdateRect()
        {
            // With no active view there is nothing to convert against, so an empty area is
            // returned.
            if (ObdaRa.Coach.Frame.AppData.ViewAct == null)
                return Rectangle.Empty;

            Rectangle r = DrawMetrics.FromActiveView.World2Device(BoundingRect);
            // One pixel of margin on each side keeps the edges, where DrawHandles draws its dotted
            // outline, inside the repaint area.
            r.Inflate(1, 1);
            return r;
        }


        //
        // Draw
        //
        protected override void OnDraw(DrawContext d)
        {
            //
            // Won't draw if: deleted, deep copied, VPE parent item is invisible
            if (Parent != null && Parent.ShowLabel)
            {
                //---------------------------------------
                // Multi-monitor support
                //    1. d.Graphics is scaled based on current monitor. DrawMetrics should 
                //       be scalable but currently doesn't let us(bug) so instead transform 
                //       it by scaling factor schema 
                //    2. Save off parent monitor dpi setting and current monitor dpi. Find 
                //       scaling factors by ratio of current dpi over parent dpi.
                //    3. Apply scaling factors to current scaling setting with ScaleTransform.
                float xScale = 1.0f;
                float yScale = 1.0f;
                GraphView view = AppData.ViewAct;
                if (view != null)
                {
                    // Ratio of the target surface's DPI to the view's unscaled DPI; drawing at 144
                    // DPI for a 96 DPI view gives 1.5.
                    Graphics viewGraphics = view.GetGraphicsUnscaled;
                    float currentDpiX = d.Graphics.DpiX;
                    xScale = (float)((double)currentDpiX / (double)viewGraphics.DpiX);
                    float currentDpiY = d.Graphics.DpiY;
                    yScale = (float)((double)currentDpiY / (double)viewGraphics.DpiY);
                    viewGraphics.Dispose();
                }
                // Now... apply scalings to our current d.Graphics transform
                d.Graphics.ScaleTransform(1.0f / xScale, 1.0f / yScale);
                //---------------------------------------

                if (Background != Color.Transparent)
                {
                    // Coordinates are multiplied by the scale so that, under the 1/scale
                    // transform, the fill lands at its usual place: with 1.5, a left edge at 100
                    // is passed as 150 and drawn at 100.
                    RectangleF fillRect = BoundingRect;
                    fillRect.X *= xScale;
                    fillRect.Y *= yScale;
                    fillRect.Width *= xScale;
                    fillRect.Height *= yScale;
                    using (Brush brush = new SolidBrush(Background))
                        d.Graphics.FillRectangle(brush, fillRect);
                }

                // The same compensation for the text origin, truncated to whole units.
                Point point = new Point((int)((BoundingRect.X * xScale)), (int)((BoundingRect.Y * yScale)));

                // The font goes through the reduced transform, so its drawn size shrinks by the
                // DPI ratio while its position is kept.
                using (Brush brush1 = new SolidBrush(Foreground))
                    d.Graphics.DrawString(Text, Font, brush1, point.X, point.Y);

                // Reset the transform
                d.Graphics.ScaleTransform(xScale, yScale);
            }
        }

        public override void DrawHandles(DrawContext d)
        {
            base.DrawHandles(d);

            using (Pen pen = new Pen(SystemColors.ControlText))
            {
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                // The dotted frame marks the text box on top of the standard handles, in device
                // coordinates like GetUpdateRect.
                Rectangle r = DrawMetrics.FromActiveView.World2Device(BoundingRect);
                d.Graphics.DrawRectangle(pen, r);
            }

        }

        protected override void OnMoveTo(GraphView view, Point pt, bool explicitMove)
        {
            base.OnMoveTo(view, pt, explicitMove);
            // Only a move the user makes switches the label to UserDefined, which keeps the new
            // spot; moves with explicitMove false leave the alignment as it is.
            if (explicitMove)
                TextAlign = Align.UserDefined;

        }

        protected override void OnMoveBy(GraphView view, Size delta, bool explicitMove)
        {
            base.OnMoveBy(view, delta, explicitMove);
            // Same rule as OnMoveTo for relative moves.
            if (explicitMove)
                TextAlign = Align.UserDefined;

        }

        //
        // Rotate
        //
        public override void Rotate(int angle, bool rotateChildSymbols, bool recursive)
        {
            // Labels can't be rotated
        }

        protected override void RotateLocation(int angle, PointF rotPoint)
        {
            // Labels can't be rotated
        }


        //
        // Flip
        //
        protected override void FlipChild(FlipStates flip, PointF flipPoint, int angle)
        {
            // Labels can't be flipped
        }

        /// <summary>
        /// Ignores the resize and only clears m_posChanging.
        /// </summary>
        protected override void ChangeSize(GraphView view)
        {
            // the label cannot be resized
            m_posChanging = false;
        }

        public override void BeforeRemove()
        {
            base.BeforeRemove();
        }

        public override void SetFactorPosRel()
        {
        }


        //
        // Geometry
        //
        public override bool Intersects(GraphItem item)
        {
            // Traps attempt to make hyperlinks to labels and their double-click event
            return false;
        }

        public override bool Includes(GraphItem item)
        {
            // Traps attempt to make hyperlinks to labels and their double-click event
            return false;
        }

        //
        // GraphItemSimpleText overrides
        //
        public override GraphItemLabel Label
        {
            // A label carries no label of its own: the getter returns null and the setter drops
            // the value.
            get
            {
                return null;
            }

            set
            {
            }
        }


        //
        // Serialization
        //
        protected GraphItemLabel(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Keys must match OnGetObjectData. m_rectParentBounds is not restored, so it stays
            // Empty, and the first UserDefined recalculation after loading only records the
            // parent's bounds.
            DeserializeBounds(info);
            m_text = DeserializeString(info, "labeltext", "");
            m_labelAlign = (Align)info.GetInt16("labelalign");
        }

        protected override void OnGetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.OnGetObjectData(info, context);
            SerializeBounds(info);
            info.AddValue("labeltext", Text);
            info.AddValue("labelalign", (int)TextAlign);
        }

        /// <summary>
        /// Recomputes m_rect from the parent's bounds and the measured text, then takes a new
        /// snapshot of the parent. A UserDefined label therefore follows the parent only if this
        /// runs after the parent changes. Without a parent or an active view it returns and m_rect
        /// is unchanged.
        /// </summary>
        public void CalcBoundingRect()
        {
            //-------------------------------------------
            // NOTE: The BoundingRect property will use this rect as
            //       it's derived from our existing bounding rect.
            //-------------------------------------------
            if (Parent == null || ObdaRa.Coach.Frame.AppData.ViewAct == null)
                return;

            SizeF size;
            using (Graphics graphics = ObdaRa.Coach.Frame.AppData.ViewAct.GetGraphics)
            {
                size = graphics.MeasureString(Text, Font);
            }

            RectangleF rectParent = Parent.BoundingRectF;
            // Starting value, which is kept for alignment numbers that match no case.
            PointF point = rectParent.Location;

            switch (m_labelAlign)
            {
                // Example with parent (100,100,200,50) and text 60x20: TopLeft gives (100,76),
                // TopCenter (170,76) and TopRight (240,76), each 4 above the parent.
                case Align.TopLeft:
                    point.X = rectParent.Left;
                    point.Y = rectParent.Top - size.Height - 4.0f;
                    break;

                case Align.TopCenter:
                    point.X = rectParent.Left + ((rectParent.Width - size.Width) / 2.0f);
                    point.Y = rectParent.Top - size.Height - 4.0f;
                    break;


                case Align.TopRight:
                    point.X = rectParent.Right - size.Width;
                    point.Y = rectParent.Top - size.Height - 4.0f;
                    break;

                // Side positions are centred vertically: in the same example MiddleLeft is
                // (36,115) and MiddleRight is (304,115).
                case Align.MiddleLeft:
                    point.X = rectParent.Left - size.Width - 4.0f;
                    point.Y = rectParent.Top + ((rectParent.Height - size.Height) / 2.0f);
                    break;

                // MiddleCenter, (170,115) in the example, sits on top of the parent rather than
                // beside it.
                case Align.MiddleCenter:
                    point.X = rectParent.Left + ((rectParent.Width - size.Width) / 2.0f);
                    point.Y = rectParent.Top + ((rectParent.Height - size.Height) / 2.0f);
                    break;

                case Align.MiddleRight:
                    point.X = rectParent.Right + 4.0f;
                    point.Y = rectParent.Top + ((rectParent.Height - size.Height) / 2.0f);
                    break;

                // The bottom row starts 4 below the parent: BottomLeft (100,154), BottomCenter
                // (170,154), BottomRight (240,154).
                case Align.BottomLeft:
                    point.X = rectParent.Left;
                    point.Y = rectParent.Bottom + 4.0f;
                    break;

                case Align.BottomCenter:
                    point.X = rectParent.Left + ((rectParent.Width - size.Width) / 2.0f);
                    point.Y = rectParent.Bottom + 4.0f;
                    break;

                case Align.BottomRight:
                    point.X = rectParent.Right - size.Width;
                    point.Y = rectParent.Bottom + 4.0f;
                    break;

                case Align.UserDefined:
                    //
                    //  The tricky user defined. We want to compute the user defined as a relationship
                    //  so that if the size of the parent symbol changes, the label moves with it.

                    //  If we don't have a parent rect, we can't be user defined yet
                    if (m_rectParentBounds.IsEmpty)
                    {
                        SaveParentItemBounds();

                        return;
                    }

                    //  Compute where we are relative to the pervious parent
                    PointF pt1;
                    PointF pt2;
                    // The label's current rectangle, compared with the old parent bounds to choose
                    // which parent anchor it follows.
                    RectangleF rect1 = BoundingRectF;
                    PointF pt3 = rect1.Location;

                    SizeF offset;

                    // Branch order matters: a label below the old parent follows its bottom-left
                    // corner; otherwise one above or to the left follows the top-left; otherwise
                    // one to the right follows the top-right. A label both above and to the right
                    // therefore follows the top-left. Example: old parent (100,100,200,50) and
                    // label at (120,160); when the parent's height becomes 80 the bottom-left
                    // corner moves by (0,30), so the label moves to (120,190).
                    if (rect1.Top >= m_rectParentBounds.Bottom)
                    {
                        pt1 = new PointF(m_rectParentBounds.Left, m_rectParentBounds.Bottom);
                        pt2 = new PointF(rectParent.Left, rectParent.Bottom);

                        offset = PointDiff(pt2, pt1);

                        point = PointAdd(pt3, offset);
                    }
                    else if (rect1.Bottom <= m_rectParentBounds.Top || rect1.Right <= m_rectParentBounds.Left)
                    {
                        pt1 = new PointF(m_rectParentBounds.Left, m_rectParentBounds.Top);
                        pt2 = new PointF(rectParent.Left, rectParent.Top);

                        offset = PointDiff(pt2, pt1);

                        point = PointAdd(pt3, offset);
                    }
                    else if (rect1.Left >= m_rectParentBounds.Right)
                    {
                        pt1 = new PointF(m_rectParentBounds.Right, m_rectParentBounds.Top);
                        pt2 = new PointF(rectParent.Right, rectParent.Top);

                        offset = PointDiff(pt2, pt1);

                        point = PointAdd(pt3, offset);
                    }
                    else
                    {
                        //  Center of parent
                        PointF pt4 = RectCenter(m_rectParentBounds);
                        //  Position of label relative to center
                        PointF pt5 = RectCenter(rect1);

                        // A label overlapping the old parent keeps its offset from the centre,
                        // scaled by the parent's size change. Example: old parent (100,100,200,50)
                        // has centre (200,125) and label centre (220,125), so the offset is
                        // (20,0); when the parent becomes (100,100,400,50) with centre (300,125),
                        // the offset scales to (40,0) and the label centres at (340,125).
                        offset = PointDiff(pt5, pt4);
                        offset = new SizeF(offset.Width * rectParent.Width / m_rectParentBounds.Width,
                            offset.Height * rectParent.Height / m_rectParentBounds.Height);

                        PointF pt6 = RectCenter(rectParent);
                        PointF pt7 = PointAdd(pt6, offset);

                        // Centred on the new point using the freshly measured size, so the label
                        // stays centred even when its text has changed.
                        point.X = pt7.X - size.Width / 2.0f;
                        point.Y = pt7.Y - size.Height / 2.0f;
                    }
                    break;
                    // ...of of UserDefined
            }

            // Store the placement, then refresh the snapshot so that the next call measures parent
            // change from this moment.
            m_rect = new RectangleF(point, size);

            SaveParentItemBounds();
        }

        //  PointF and SizeF are structs, so it's much easier to have a function
        //  to do the arithmetic instead of trying to integrate the math operators
        //  into the struct.

        private static PointF PointAdd(PointF point, SizeF size)
        {
            return new PointF(point.X + size.Width, point.Y + size.Height);
        }

        private static SizeF PointDiff(PointF point1, PointF point2)
        {
            // Returns point1 minus point2: (300,180) minus (300,150) gives (0,30).
            return new SizeF(point1.X - point2.X, point1.Y - point2.Y);
        }

        private static PointF RectCenter(RectangleF rect)
        {
            // Centre is top-left plus half the size: (100,100,200,50) gives (200,125).
            PointF pt = new PointF(rect.Left, rect.Top);
            pt.X += rect.Width / 2.0f;
            pt.Y += rect.Height / 2.0f;

            return pt;
        }

        /// <summary>
        /// Without a parent the snapshot becomes Empty, so the next UserDefined calculation starts
        /// over by taking a fresh snapshot.
        /// </summary>
        private void SaveParentItemBounds()
        {
            if (Parent != null)
                m_rectParentBounds = Parent.BoundingRectF;
            else
                m_rectParentBounds = RectangleF.Empty;
        }
    }
}
