/*
 * Wraps a line object so it behaves as a graph item that can be selected, moved, resized, rotated
 * and flipped. It can optionally be tied to an animation sequence whose path endpoints follow the
 * line. All geometry lives in the wrapped line's points: bounding rectangles, hit tests and handle
 * indices are read straight from it. Each move, resize, rotation or flip ends in
 * UpdateAfterPosChange, which recomputes the rotation point and the parent-relative position,
 * repositions the label and marks the item modified. Position changes arrive through OnPosChange
 * as begin/end pairs: the line's PosChanging and MovingHandle flags are set at begin and cleared
 * at end or cancel. Serialization stores the line as an XML string under the key "line".
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using ObdaRa.Shared;
using ObdaRa.Coach.Drawing;
using ObdaRa.Coach.Doc;
using ObdaRa.Coach.Graph.KontextMenu.PageControls;
using ObdaRa.Coach.Properties;
using ObdaRa.Coach.Rendering;
using ObdaRa.Coach.Animation;
using ObdaRa.Coach.Frame;
using ObdaRa.Shared.Controls;
using System.Windows.Forms;

namespace ObdaRa.Coach.Graph
{
	[Serializable] public class GraphItemLine : GraphItem
	{
        /// <summary>
        /// Created lazily by the GraphLine and Foreground accessors. BoundingRect and GetUpdateRect
        /// return an empty rectangle while it is null instead of creating it.
        /// </summary>
        private ObdaRa.Coach.Line.Line m_line;
        /// <summary>
        /// When set, the line acts as an animation path. Endpoint handle moves and whole-line moves
        /// are reported to it, video frames may hide the line, and removing the item deletes the
        /// sequence.
        /// </summary>
        private ObdaRa.Coach.Animation.AnimationSequence m_aniseq;

        #region Public Properties
        /// <summary>
        /// The getter creates an empty line on first use, so HitItem, GetHandleAt and the draw
        /// methods always get an instance.
        /// </summary>
        public ObdaRa.Coach.Line.Line GraphLine
        {
            get
            {
                if (m_line == null)
                    m_line = new ObdaRa.Coach.Line.Line();
                return m_line;
            }
            set { m_line = value; }
        }

        /// <summary>
        /// Bounds come directly from the line's points; a null line gives Rectangle.Empty without
        /// creating one.
        /// </summary>
        public override Rectangle BoundingRect
        {
            get
            {
                if (m_line == null)
                    return Rectangle.Empty;
                return m_line.GetBoundingRect();
            }
        }

        public override Rectangle BoundingRectNoneRotated
        {
            get
            {	// no rotation for lines
                // Rotation is applied to the line's points themselves, so the unrotated bounds are
                // the same rectangle as the rotated ones.
                return BoundingRect;
            }
        }

        public override RectangleF BoundingRectF
        {
            get
            {
                if (m_line == null)
                    return Rectangle.Empty;
                return m_line.GetBoundingRect();
            }
        }

        public override RectangleF BoundingRectFNoneRotated
        {
            get
            {	// no rotation for lines
                return BoundingRect;
            }
        }

        private void SetRotationPointLine()
        {
            // The line's own center point is used as the pivot; it is not derived from a bounds
            // rectangle.
            m_rotPoint = m_line.GetCenterPoint();
        }

        /// <summary>
        /// The bounds argument is ignored; the pivot always comes from the line.
        /// </summary>
        protected override void SetRotationPoint(RectangleF bounds)
        {
            SetRotationPointLine();
        }

        public override Color Foreground
        {
            get
            {
                if (m_line == null)
                    m_line = new ObdaRa.Coach.Line.Line();
                // Colour is kept in the line's property bag, so the cast relies on the Color entry
                // holding a Color value.
                return (Color)m_line.Props[ObdaRa.Coach.Line.LnProps.Color];
            }
            set 
            {   // Note: We can not call flip view to reset formatting cause this routine is called
                //  when reading XML doc
                if (m_line == null)
                    m_line = new ObdaRa.Coach.Line.Line();
                m_line.Props[ObdaRa.Coach.Line.LnProps.Color] = value; 
            }
        }

        public override List<Type> ItemPanels
        {
            get
            {
                List<Type> pages;
                // With an animation sequence attached, the base pages are dropped and only the
                // line page is offered. Otherwise the line page is appended to the base list.
                if (AnimationSequence == null)
                    pages = base.ItemPanels;
                else
                    pages = new List<Type>();
                pages.Add(typeof(ObdaRa.Coach.Graph.Pages.TPageLine));
                return pages;
            }
        }

        public AnimationSequence AnimationSequence
        {
            get { return m_aniseq; }
            set { m_aniseq = value; }
        }

        #endregion
        public GraphItemLine()
		{
            InitFlags();
		}

        protected override void InitFlags()
        {
            m_allowMove = true;
            m_allowResize = true;
            m_allowSelect = true;
            m_allowRotate = true;
            m_allowFlip = true;
            // When resizing - keep aspect ratio - with this on we can constrain the handles to 90 degree movements
            // and end up with horizontal and vertical lines
            m_keepAspectRatio = false;
            m_background = Color.Transparent;
        }
        
        protected override bool HitItem(Point logPoint)
        {
            // Any non-negative hit-test result counts as a hit, whether it is on the line body or
            // on a point handle.
            return (GraphLine.HitTest(logPoint) >= 0);
        }

        protected override int GetHandleAt(Point pt)
        {
            // The hit-test result is passed on unchanged as the handle index.
            return GraphLine.HitTest(pt);
        }

		public override void MoveHandleTo(int handle, Point point) 
		{ 
			// The base override never enables start/end point moves.
			MoveHandleTo(handle, point, false);
		}
		public void MoveHandleTo(int handle, Point point, bool enableStartEndMove) 
        { 
            // The third argument is the inverse of KeepAspectRatio, so it is true with the flags
            // set by InitFlags.
            GraphLine.MoveHandleTo(handle, point, !KeepAspectRatio, enableStartEndMove);

            if (AnimationSequence != null)
            {
                // Only the endpoint handles matter to the animation path. For example, with 4
                // points, handle 0 reports the first point and handle 3 the last, while handles 1
                // and 2 report nothing. With a single point only the first branch runs.
                if (handle == 0)
                {
                    AnimationSequence.OnAnimationPathFirstPointChanged(m_line.Coord.FirstPoint);
                }
                else if (handle == (m_line.Coord.Count - 1))
                {
                    AnimationSequence.OnAnimationPathLastPointChanged(m_line.Coord.LastPoint);
                }
            }
            UpdateAfterPosChange(); 
        }
        
        public override void OnSelectPrepareMove() 
        { 
            GraphLine.PrepareMoveHandle(); 
        }

        /// <summary>
        /// FactorPosRel must be refreshed after the points change, because it is computed from the
        /// current first point.
        /// </summary>
        void UpdateAfterPosChange()
        {
            SetRotationPointLine();
            SetFactorPosRel();
            UpdateLabelPosition();
            Modified = true;
        }

        public override System.Windows.Forms.Cursor GetHandleCursor(int Handle)
        {
            return Cursors.Cross;
        }
		
		protected override void OnDraw(DrawContext d)
		{
            // While rendering video, the path is skipped entirely on frames where the sequence
            // says it is not visible.
            if (m_aniseq != null && d.IsDrawingToVideoFrame && !m_aniseq.PathVisibleAt(d.VideoFrameNr))
            {
                return;
            }

            // The line is highlighted only when its sequence is selected in the timeline, and
            // never in external drawing.
            bool highlight = m_aniseq != null && !d.IsDrawingExternal 
                && FormTimeline.Instance.IsAnimationSequenceSelected(m_aniseq);
            GraphLine.OnDraw(d.Graphics, highlight);
		}

        public override void DrawHandles(DrawContext d)
        {
            bool highlight = m_aniseq != null && !d.IsDrawingExternal                 
                && FormTimeline.Instance.IsAnimationSequenceSelected(m_aniseq);
            GraphLine.DrawHandles(d.Graphics, highlight);
        }

        protected override void DrawRotateGraphics(Graphics g, PointF translatePoint, int angle)
        {	// nothing to do
        }

        protected override void DrawFlipGraphics(Graphics g, FlipStates flip)
        {	// nothing to do
        }

        public override Rectangle GetUpdateRect()
        {	// add in the handle width
            if (m_line == null)
                return Rectangle.Empty;
            // Note HandleWidth was being calculated for Rectangles
            int hWidth = (int)(m_line.Props[ObdaRa.Coach.Line.LnProps.HandleWidth]);
            Rectangle r = m_line.GetUpdateRect();
            // The line's world rectangle is converted to device units first, so the handle width
            // added next is in pixels and the handles drawn around the points are included in the
            // repaint.
            r = DrawMetrics.FromActiveView.World2Device(r);
            r.Inflate(hWidth, hWidth);
            return r;
        }

        public override System.Drawing.Region GetUpdateRegion()
        {
            return new System.Drawing.Region(GetUpdateRect());
        }

		public override void SetClipBoardData(System.Windows.Forms.IDataObject dataObject)
		{
			base.SetClipBoardData(dataObject);
            SetClipBoardDataRenderedImage(dataObject);
		}

        public override void SetFactorPosRel()
        {	
            // Top-level items have no parent-relative position, so nothing is stored for them.
            if (Parent is GraphItemRoot || GraphLine == null)
                return;
            Point pt = GraphLine.Coord.FirstPoint;
            Rectangle rParent = Parent.BoundingRect;
            // The first point is stored as a fraction of the parent's bounds. Example: parent at
            // (100,50) sized 200x100 with first point (150,100) gives (0.25, 0.5).
            FactorPosRel = new PointF((float)(pt.X - rParent.X) / (float)rParent.Width, 
                        (float)(pt.Y - rParent.Y) / (float)rParent.Height);
        }

        public override void OnPosChange(GraphView view, EPosChangeAction posaction, object info)
        {	// Received notification that we need to change postion
            // This should be done as the result of the rubber band getting moved
            // Add the delta amount from rubber band change to all the points	    
            switch (posaction)
	        {
                case EPosChangeAction.changeBeginMove:
                    // MovingHandle false marks a whole-item move, as opposed to the handle drag
                    // started by changeBeginSize.
                    m_posChanging = true; m_line.PosChanging = true; m_line.MovingHandle = false; // flag so we won't scale to zoom
                    // m_trackingRect should be the updated bounding rect
                    m_trackingRect = m_saveRect = BoundingRect;
                    break;

	        	case EPosChangeAction.changeEndMove:
                    m_posChanging = false; m_line.PosChanging = false;
                    
                    // build a new tracking rect when moving
                    Point delta = new Point(m_trackingRect.X - BoundingRect.X, m_trackingRect.Y - BoundingRect.Y);
                    for (int i = 0; i < m_line.Coord.Count; i++)
                    {
                        Point p = m_line.Coord.GetPoint(i);
                        p.X += delta.X; p.Y += delta.Y;
                        m_line.SetPoint(i, p, false);
                    }

                    // The sequence is not notified when it is itself the info object that
                    // triggered the change, so a change it started is not echoed back to it.
                    if(AnimationSequence != null && AnimationSequence != (object)info)
                    {
                        AnimationSequence.OnAnimationPathFirstPointChanged(m_line.Coord.FirstPoint);
                        AnimationSequence.OnAnimationPathLastPointChanged(m_line.Coord.LastPoint);
                    }

                    UpdateAfterPosChange();
					// Now repaint or refresh
					view.Repaint(GetUpdateRect());  // Note - could also call DrawOneItem()
                    break;

                case EPosChangeAction.changeBeginSize:
                    m_posChanging = true; m_line.PosChanging = true; m_line.MovingHandle = true; // flag so we won't scale to zoom
                    break;

	        	case EPosChangeAction.changeEndSize:
                    m_posChanging = false; m_line.PosChanging = false; m_line.MovingHandle = false;
                    // Refitting happens only for a child of a real parent that is not the current
                    // selection, and only when that parent resizes its children.
                    if (!(Parent is GraphItemRoot) && this != view.GetSelection && Parent.ResizeChildren)
                        ChangeLineSize(); // not a child - resize so always fits in group
                    UpdateAfterPosChange();
                    // else - a child so leave the line fixed in place - will be resized by the rubber band
					// Now repaint or refresh
					view.Repaint(GetUpdateRect());  // Note - could also call DrawOneItem()
                    break;

                case EPosChangeAction.changeCancel:
                    m_posChanging = false; m_line.PosChanging = false; m_line.MovingHandle = false;
                    break;

                case EPosChangeAction.changeBeginClip:
                case EPosChangeAction.changeEndClip:
                    break;
	        } 
        }

        /// <summary>
        /// Moves the first point to the origin, scales the whole line by the parent's scale factor,
        /// then moves it to the parent-relative origin taken from FactorPosRel. Example: parent at
        /// (0,0) sized 200x100, factor (0.25,0.5) and scale (2,1) put the first point at (50,50),
        /// and a point 10 units right of it ends up 20 units right.
        /// </summary>
        void ChangeLineSize()
        {
            Rectangle rc = Parent.BoundingRect;
            SizeF sz = Parent.ScaleFactor;
            Point origin = new Point(rc.X + (int)((float)rc.Width * FactorPosRel.X),
                rc.Y + (int)((float)rc.Height * FactorPosRel.Y));
            using (Matrix m = new Matrix())
            {
                Point pt = Point.Empty;
                pt = m_line.Coord.FirstPoint;
                m.Reset();
                m.Translate(-pt.X, -pt.Y);
                m_line.TransformPoints(m);
                m.Reset();
                m.Scale(sz.Width, sz.Height);
                m_line.TransformPoints(m);
                m.Reset();
                m.Translate(origin.X, origin.Y);
                m_line.TransformPoints(m);
            }
        }

		public override void Rotate(int angle, bool rotateChildSymbols, bool recursive)
		{   // Lines NEED to rotate about first point as unit first, then about it's bounding rect
            //  Since the points we get are for each axis instead of a total length and width 
            //  as rectangles have (passed in variable, not class data)
			int ang = NormalizeAngle(angle - m_angle);
            SetRotationPointLine();
            m_line.RotateLineAround(ang, m_rotPoint);
            m_angle = angle;
            UpdateAfterPosChange();
		}

		protected override void RotateLocation(int angle, PointF rotPoint)
		{	// rotate the position of the line about the point passed in
            // Only the line's position changes here, not its shape: its center is rotated about
            // rotPoint, and the whole line is moved by the center's displacement.
            SetRotationPointLine();
			PointF ptFirst = m_rotPoint;
            m_rotPoint = RotatePoint(m_rotPoint, angle, rotPoint);
            Size size = new Size((int)(m_rotPoint.X - ptFirst.X), (int)(m_rotPoint.Y - ptFirst.Y));

            GraphView docView = AppData.ViewAct;
            // Without an active view the line is not moved, but the item is still refreshed and
            // marked modified.
            if (docView != null)
                EditMoveBy(docView, size);

            UpdateAfterPosChange();
		}

		protected override void FlipItem(FlipStates flip)
		{
            if (m_line == null) // nothing to flip
                return;

			UpdateFlipStates(flip);
            // Call our line's flip method
            m_line.Flip((flip & FlipStates.Horz) != 0, (flip & FlipStates.Vert) != 0, 0);

            UpdateAfterPosChange();
		}

		protected override void FlipChild(FlipStates flip, PointF flipPoint, int angle)
		{
            if (m_line == null) // nothing to flip
                return;

			// The line flips around itself; the following steps move it so it mirrors about
			// flipPoint instead.
			UpdateFlipStates(flip);
            // Call our line's flip method
            m_line.Flip ((flip & FlipStates.Horz) != 0, (flip & FlipStates.Vert) != 0, angle);
            //Now move the line so the first handle is back where we started flipping from
            Rectangle rc = m_line.GetBoundingRectFromHandles();
            Point ptCenter = new Point(rc.X + rc.Width/2, rc.Y + rc.Height/2);
            PointF pt = new PointF((float)ptCenter.X, (float)ptCenter.Y);
            // The center is first rotated back into the unrotated frame, mirrored there, then
            // rotated forward again. This makes the mirror axis follow the item's angle.
            if(angle != 0)
                pt = RotatePoint(pt, -angle, flipPoint);
            if ((flip & FlipStates.Horz) != 0)
                pt.X = 2.0f * flipPoint.X - pt.X;
            if ((flip & FlipStates.Vert) != 0)
                pt.Y = 2.0f * flipPoint.Y - pt.Y;
            if(angle != 0)
                pt = RotatePoint(pt, angle, flipPoint);
            Point ptNew = Point.Round(pt);
            int offx  = ptNew.X - ptCenter.X;
            int offy  = ptNew.Y - ptCenter.Y;
            m_line.TranslatePoints(offx, offy);
            UpdateAfterPosChange();
        }

        // General serialization

        protected GraphItemLine(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The angle is read only when cloning, matching OnGetObjectData, which writes it only
            // then.
            if (IsCloningMode(context))
            {
                m_angle = info.GetInt32("angle");
            }
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(info.GetString("line"));
            // The line is rebuilt from the first node of the stored XML string written by
            // OnGetObjectData.
            ObdaRa.Coach.Line.Line line = new ObdaRa.Coach.Line.Line(xmlDoc.FirstChild);
            if (line == null)
                return;
            GraphLine = line;
            xmlDoc = null;
            // Flags are set again after deserialization because they are not read from the stream.
            InitFlags();
        }

        protected override void OnGetObjectData(SerializationInfo info, StreamingContext context)
        {
            ObdaRa.Coach.Line.Line line = GraphLine;
            if (line == null)
                return;
            base.OnGetObjectData(info, context);
            // The bounds are written as separate position values for system serialization; the
            // line's points themselves travel in the XML.
            Rectangle rcBounds = BoundingRect;
            // support for system serialization
            info.AddValue("pos_left",   rcBounds.X);
            info.AddValue("pos_top",	rcBounds.Y);
            info.AddValue("pos_width",	rcBounds.Width);
            info.AddValue("pos_height", rcBounds.Height);
            if (IsCloningMode(context))
            {
                info.AddValue("angle", m_angle);
            }
            // The line is serialized to a node of a fresh document and stored as its outer XML
            // string. If no node is produced, no "line" value is written.
            XmlNode xmlNode = line.GetXMLNode(new XmlDocument());
            if (xmlNode != null)
                info.AddValue("line", xmlNode.OuterXml);
        }

        public override bool SupportsAnimation
        {
            get { return false; }
        }

        public override void BeforeRemove()
        {
            base.BeforeRemove();

            if (AnimationSequence != null)
            {
                // The sequence is deleted together with the line that carries its path.
                AnimationSequence.Delete();
            }
        }

        protected override void OnSetDocItemID(int newID)
        {
            if (AnimationSequence != null)
            {
                // Keeps the sequence's path id equal to this item's document id.
                AnimationSequence.IdPath = newID;
            }
        }
        protected override IEnumerable<ToolStripItem> CreatePostContextMenuItems(bool useForContext)
        {
            if (useForContext && DrawMetrics.FromActiveView != null)
            {
                GraphView viewAct = AppData.ViewAct;
                // The cursor is turned into client coordinates, corrected for scrolling, then
                // mapped to world units so it matches the line's point coordinates.
                Point pt = viewAct.PointToClient(Cursor.Position);
                Point ptScroll = viewAct.AutoScrollPosition;
                // AutoScrollPosition reports negative offsets, so subtracting them adds the
                // scrolled distance.
                pt.Offset(-ptScroll.X, -ptScroll.Y);
                Point ptWorld = DrawMetrics.FromActiveView.Device2World(pt);
                int result = m_line.HitTest(ptWorld);
                // A hit result of 0 offers adding a point, and a result above 0 offers deleting
                // the point under the cursor.
                if (result == 0)
                {
                    // line is editable
                    yield return AppData.CmdMgr.CreateMenuItem(CmdId.EditLineAddPoint);
                }
                if (result > 0)
                {
                    // Point 'pt' is on an existing handle
                    // Therefore: Activate 'Delete point'
                    yield return AppData.CmdMgr.CreateMenuItem(CmdId.EditLineDeletePoint);
                }
            }
            ObdaRa.Coach.Line.LnType ltype = m_line.Type.Type;
            if (ltype == ObdaRa.Coach.Line.LnType.Straight || ltype == ObdaRa.Coach.Line.LnType.Curve)
            {
                // The curve toggle is offered only for straight or curved lines, and it is checked
                // when the line is a curve.
                yield return AppData.CmdMgr.CreateMenuItem(CmdId.EditLineToggleCurve, ltype == ObdaRa.Coach.Line.LnType.Curve);
            }
            // The separator and the properties entry are always appended, even when the context
            // menu part is skipped.
            yield return new ToolStripSeparator();
            yield return AppData.CmdMgr.CreateMenuItem(CmdId.EditProperties);
        }
    }
}
