/*
 * Provides the abstract base for every diagram item: a tree node whose child list is also its
 * drawing order, with world bounds, an unrotated real size around a rotation center, and resize or
 * rotation grips. Interactive edits run in three steps: BeginPosChange copies the bounds into a
 * tracking rectangle, MoveBy, MoveTo or MoveHandleTo change only that rectangle, and EndPosChange
 * or CancelPosChange commit or restore it, recursing through children. Serialization writes items
 * with their children, categories and animation, and Clone reuses it in clone mode to copy a
 * subtree. UpdateGroup re-parents items by overlap, and drawing applies rotation, flip and
 * animation offsets as GDI+ transforms around each item.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using ObdaRa.Shared.Tools.ErrorHandling;
using ObdaRa.Shared.Utils;
using ObdaRa.Coach.Options;
using ObdaRa.Coach.Animation;
using ObdaRa.Coach.Doc;
using ObdaRa.Coach.Database;
using ObdaRa.Coach.Graph.Pages;
using ObdaRa.Coach.Drawing;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Rendering;
using ObdaRa.Coach.Utils;


namespace ObdaRa.Coach.Graph
{
    /// <summary>
    /// Subclasses supply SupportsAnimation and override the virtual hooks such as InitFlags and
    /// OnDraw. The keys written by OnGetObjectData are the same ones the protected serialization
    /// constructor reads back, so serializable subclasses chain to both.
    /// </summary>
    [Serializable()]
    public abstract class GraphItem : ISerializable, IDeserializationCallback, IDocItem, IGraphItem, ICloneable, ISupportsAnimation
    {
        /// <summary>
        /// A square resize grip. Its Point is an anchor on the item's outline, and the two
        /// alignments decide on which side of that anchor the square sits. LockRect records which
        /// edges of the tracking rectangle a drag of this grip may move.
        /// </summary>
        public class ItemHandle
        {
            public enum HAlignment
            {
                Left,
                Center,
                Right
            }

            public enum VAlignment
            {
                Top,
                Center,
                Bottom
            }

            #region member variables ------------------------------------------------
            private Point h_point;
            private Rectangle h_rect;
            private HAlignment h_HAlig;
            private VAlignment h_VAlig;

            protected Cursor h_cursor = Cursors.Default;
            /// <summary>
            /// Used as four flags, not as geometry. A component equal to 1 marks X (left edge), Y
            /// (top edge), Width (right edge) or Height (bottom edge) as movable by MoveHandleTo.
            /// Rectangle.Empty leaves every edge locked.
            /// </summary>
            protected Rectangle h_lockRect;
            protected bool h_viewable = true;
            #endregion

            #region properties ------------------------------------------------------
            public Point Point
            {
                get
                {
                    return h_point;
                }
                // Re-derives the square from the new anchor using the current alignments. Example
                // with a 6x6 square: anchor (100, 50) with Right and Bottom puts the square at
                // (94, 44), so it lies outside the item's top-left corner. Center on both axes
                // would put it at (97, 47).
                set
                {
                    h_point = value;
                    switch (h_HAlig)
                    {
                        case HAlignment.Center:
                            h_rect.X = h_point.X - h_rect.Width / 2;
                            break;
                        case HAlignment.Left:
                            h_rect.X = h_point.X;
                            break;
                        case HAlignment.Right:
                            h_rect.X = h_point.X - h_rect.Width;
                            break;
                    }
                    switch (h_VAlig)
                    {
                        case VAlignment.Center:
                            h_rect.Y = h_point.Y - h_rect.Height / 2;
                            break;
                        case VAlignment.Top:
                            h_rect.Y = h_point.Y;
                            break;
                        case VAlignment.Bottom:
                            h_rect.Y = h_point.Y - h_rect.Height;
                            break;
                    }
                }
            }

	        public Rectangle Rectangle
	        {
		        get{return h_rect;}
	        }

            public HAlignment HorizontalAlignment
            {
                get
                {
                    return h_HAlig;
                }
                // Repositions the square around the stored anchor before storing the new
                // alignment. Changing the alignment therefore shifts the square without moving the
                // anchor.
                set
                {
                    switch (value)
                    {
                        case HAlignment.Center:
                            h_rect.X = h_point.X - h_rect.Width / 2;
                            break;
                        case HAlignment.Left:
                            h_rect.X = h_point.X;
                            break;
                        case HAlignment.Right:
                            h_rect.X = h_point.X - h_rect.Width;
                            break;
                    }
                    h_HAlig = value;
                }
            }

            public VAlignment VerticalAlignment
            {
                get
                {
                    return h_VAlig;
                }
                set
                {
                    
                    switch (value)
                    {
                        case VAlignment.Center:
                            h_rect.Y = h_point.Y - h_rect.Height / 2;
                            break;
                        case VAlignment.Top:
                            h_rect.Y = h_point.Y;
                            break;
                        case VAlignment.Bottom:
                            h_rect.Y = h_point.Y - h_rect.Height;
                            break;
                    }
                    h_VAlig = value;
                }
            }

            public Cursor CurrentCursor
            {
                get
                {
                    return h_cursor;
                }
                set
                {
                    h_cursor = value;
                }
            }

            public Rectangle LockRect
            {
            	get {return h_lockRect;}
            }
            
            public void UnlockX()
            {
            	h_lockRect.X = 1;            	
            }
            public void UnlockY()
            {
            	h_lockRect.Y = 1;            	
            }            
            public void UnlockWidth()
            {
            	h_lockRect.Width = 1;            	
            }
            public void UnlockHeight()
            {
            	h_lockRect.Height = 1;            	
            }
            
            public bool Viewable
            {
                get
                {
                    return h_viewable;
                }
                set
                {
                    h_viewable = value;
                }
            }
            #endregion

            #region constructors -----------------------------------------------------
            /// <summary>
            /// The square starts with its top-left corner at pos, which matches the default
            /// Left/Top alignment values. Setting the alignments afterwards re-places the square
            /// around the anchor.
            /// </summary>
            public ItemHandle(Point pos, Size siz)
            {
                h_point = pos;
                h_rect = new Rectangle(h_point, siz);
                h_cursor = Cursors.Default;
                h_lockRect = Rectangle.Empty;
            }

            public ItemHandle()
            {
                h_point = Point.Empty;
                h_rect = Rectangle.Empty;
                h_cursor = Cursors.Default;
                h_lockRect = Rectangle.Empty;

            }
            #endregion

            /// <summary>
            /// Truncates the point to whole pixels and tests it against the square grown by one
            /// pixel on every side. Example: a 6x6 grip at (94,44) accepts x from 93 up to but not
            /// including 101. Grips that are not viewable never hit.
            /// </summary>
            public bool HitTest(PointF point)
            {
                if (Viewable)
                {         	
                    Rectangle r = h_rect;
                    r.Inflate(1, 1);
                    Point p = new Point((int)point.X, (int)point.Y);
                    return r.Contains(p);
                }
                return false;
            }
        } // class Handle
        /// <summary>
        /// The same anchor-and-alignment square as ItemHandle, used for the four rotation grips. It
        /// also stores an angle and a rotation point, and its hit test works on float coordinates
        /// without truncating them.
        /// </summary>
        protected class RotateHandle
        {
            public enum HAlignment
            {
                Left,
                Center,
                Right
            }

            public enum VAlignment
            {
                Top,
                Center,
                Buttom
            }

            #region member variables ------------------------------------------------
            private Point h_point;
            private PointF h_rotPoint;
            private float h_angle;
            private Rectangle h_rect;
            private HAlignment h_HAlig;
            private VAlignment h_VAlig;

            protected Cursor h_cursor = Cursors.Default;
            protected bool h_viewable = true;
            #endregion

            #region properties ------------------------------------------------------
            public Point Point
            {
                get
                {
                    return h_point;
                }
                set
                {
                    h_point = value;
                    switch (h_HAlig)
                    {
                        case HAlignment.Center:
                            h_rect.X = h_point.X - h_rect.Width / 2;
                            break;
                        case HAlignment.Left:
                            h_rect.X = h_point.X;
                            break;
                        case HAlignment.Right:
                            h_rect.X = h_point.X - h_rect.Width;
                            break;
                    }
                    switch (h_VAlig)
                    {
                        case VAlignment.Center:
                            h_rect.Y = h_point.Y - h_rect.Height / 2;
                            break;
                        case VAlignment.Top:
                            h_rect.Y = h_point.Y;
                            break;
                        case VAlignment.Buttom:
                            h_rect.Y = h_point.Y - h_rect.Height;
                            break;
                    }
                }
            }

            public PointF RotatePoint
            {
            	get{return h_rotPoint;}
                set
                {
                    h_rotPoint = value;
                }
            }
            
            public float Angle
            {
            	get{return h_angle;}
                set
                {
                    h_angle = value;
                }
            }
            
	        public Rectangle Rectangle
	        {
		        get{return h_rect;}
	        }

            public HAlignment HorizontalAlignment
            {
                get
                {
                    return h_HAlig;
                }
                set
                {
                    switch (value)
                    {
                        case HAlignment.Center:
                            h_rect.X = h_point.X - h_rect.Width / 2;
                            break;
                        case HAlignment.Left:
                            h_rect.X = h_point.X;
                            break;
                        case HAlignment.Right:
                            h_rect.X = h_point.X - h_rect.Width;
                            break;
                    }
                    h_HAlig = value;
                }
            }

            public VAlignment VerticalAlignment
            {
                get
                {
                    return h_VAlig;
                }
                set
                {

                    switch (value)
                    {
                        case VAlignment.Center:
                            h_rect.Y = h_point.Y - h_rect.Height / 2;
                            break;
                        case VAlignment.Top:
                            h_rect.Y = h_point.Y;
                            break;
                        case VAlignment.Buttom:
                            h_rect.Y = h_point.Y - h_rect.Height;
                            break;
                    }
                    h_VAlig = value;
                }
            }

            public Cursor CurrentCursor
            {
                get
                {
                    return h_cursor;
                }
                set
                {
                    h_cursor = value;
                }
            }

            public bool Viewable
            {
                get
                {
                    return h_viewable;
                }
                set
                {
                    h_viewable = value;
                }
            }
            #endregion

            #region constructors -----------------------------------------------------
            public RotateHandle(Point pos, Size siz)
            {
                h_point = pos;
                h_rect = new Rectangle(h_point, siz);
                h_cursor = Cursors.Default;
            }

            /// <summary>
            /// Builds a zero-size square at the origin; new Size(h_point) turns the point (0,0)
            /// into a 0x0 size.
            /// </summary>
            public RotateHandle()
            {
                h_point = new Point(0, 0);
                h_rect = new Rectangle(h_point, new Size(h_point));
                h_cursor = Cursors.Default;
            }
            #endregion

            /// <summary>
            /// Converts the square to floats and grows it by one unit on each side before the
            /// containment test. Grips that are not viewable always return false.
            /// </summary>
            public bool HitTest(PointF pt)
            {
                if (Viewable)
                {
                    RectangleF rect = h_rect;
                    rect.Inflate(1, 1);
                    return rect.Contains(pt);
                }
                return false;
            }
        } // class Handle

        #region ID and member variables --------------------------------------------
        /// <summary>
        /// Document-assigned identifier, set through IDocItem.DocItemID. It is written as 0 in
        /// clone mode, so a copy carries no id, and ToString shows it only when it is non-zero.
        /// </summary>
        protected int m_idItem;
    	/// <summary>
    	/// The item's own change flag. The public Modified property also reports the animation's
    	/// flag.
    	/// </summary>
    	private bool m_modified;
        protected GraphItem m_parent;
        /// <summary>
        /// Children in drawing order: index 0 is drawn first and later entries paint over it. Each
        /// child's index here is written as its zorder when saving.
        /// </summary>
        protected List<GraphItem> m_children = new List<GraphItem>();
        /// <summary>
        /// Null when the item has no categories; loading leaves it null when the stored list is
        /// empty.
        /// </summary>
        private CategoryList m_categories;

		/// <summary>
		/// Shared by all items, so at most one menu built by ShowContextMenu stays alive. The next
		/// call disposes it before building a new one.
		/// </summary>
		private static ContextMenuStrip lastContextMenu;
        #endregion

        #region Basic parameters -----------------------------------------------------
        /// <summary>
        /// Only meaningful while loading. It holds the saved index in the parent's list, which
        /// SortedInsertChild uses to put the child back at the same position.
        /// </summary>
        protected int m_zorder;
        /// <summary>
        /// Loop limits for scanning the handle arrays in GetHandleAt: eight resize grips and four
        /// rotation grips.
        /// </summary>
        protected int m_maxHandles = 8;
        protected int m_maxRHandles = 4;

        private GraphItemLabel m_label;
        private bool m_showLabel;
        private EHandleViewMode m_viewMode;

        protected ItemHandle[] m_handles;
        protected RotateHandle[] m_rHandles;

        /// <summary>
        /// World-space bounds. For a rotated item this is the axis-aligned envelope of the rotated
        /// shape, not the shape's own rectangle.
        /// </summary>
        protected RectangleF m_rect;
        /// <summary>
        /// Unrotated width and height, which together with m_rotPoint define the shape.
        /// SetBoundingRect keeps it equal to m_rect only while the item is not rotated.
        /// </summary>
        private SizeF m_realSize;
        /// <summary>
        /// Bounds captured when a move, resize or clip begins, so that CancelPosChange can restore
        /// them.
        /// </summary>
        protected Rectangle m_saveRect;
        /// <summary>
        /// Working bounds during an interactive edit. Moves and handle drags change only this
        /// rectangle until EndPosChange commits it.
        /// </summary>
        protected Rectangle m_trackingRect;
        protected System.Drawing.Size m_InsertSize = Size.Empty;
        /// <summary>
        /// Grip size in device pixels. GetUpdateRect and GetUpdateRegion also use it as a margin,
        /// so repaints cover the grips that sit outside the bounds.
        /// </summary>
        protected Size m_sizeHandle = new Size(6,6);
        /// <summary>
        /// Smallest width and height a handle drag may produce. For containers it is recomputed by
        /// SetMinSizeFromChildBounds when a child is attached.
        /// </summary>
        protected Size m_sizeMin = new Size(6,6);

        /// <summary>
        /// Ratio of new to old width and height from the last resize. A child that was not resized
        /// itself reads its parent's value, so it scales by the same amount.
        /// </summary>
        protected SizeF m_scaleFactor = new SizeF();
        /// <summary>
        /// Center of this item as a fraction of the parent's bounds, for example (0.5, 0.5) for a
        /// child centered in its parent. It is used to place the child again after the parent
        /// changes size.
        /// </summary>
        protected PointF m_factorPosRel = new PointF();
        #endregion

        #region Behavior flags
        /// <summary>
        /// Per-type capability flags, normally set by subclasses in InitFlags. CanSelect, CanMove
        /// and CanResize additionally return false for an item without a parent.
        /// </summary>
        protected bool m_allowSelect = true;
        protected bool m_allowMove = true;
        protected bool m_allowResize = true;
        protected bool m_allowGroup = true;
        protected bool m_allowRotate = false;
        protected bool m_allowFlip = false;
        protected bool m_allowEditSize = false;
        protected bool m_resizeChildren = false;
        protected bool m_canBeGroup = false;
        protected bool m_isGroup = false;
        #endregion

        #region Object state --------------------------------------------------------
        /// <summary>
        /// Rotation in whole degrees; RotateBy normalizes it to 0–359. It is applied to GDI+ as a
        /// negative angle, so positive values turn counter-clockwise on screen.
        /// </summary>
        protected int m_angle = 0;
        /// <summary>
        /// Rotation center in world coordinates. For an unrotated item it is the center of m_rect.
        /// </summary>
        protected PointF m_rotPoint = new PointF();
        /// <summary>
        /// Where the rotated top-left corner of the unrotated shape lies inside m_rect, as
        /// fractions of its width and height. LocationRotated turns it back into a point for
        /// GetRealItemSize.
        /// </summary>
        protected PointF m_factorRotLocRel = new PointF();
        /// <summary>
        /// Horizontal and vertical mirror bits. Every flip toggles them with XOR, so flipping twice
        /// restores the original state.
        /// </summary>
        private FlipStates m_flipStates = 0;
        #endregion

        #region Element state -------------------------------------------------------
        /// <summary>
        /// True between BeginPosChange and the matching end or cancel action.
        /// </summary>
        protected bool m_posChanging;
        protected bool m_AspectRatioChanged;
        private AnimationItem m_aniseq = null; // if not null, the item has an animation sequence
        #endregion

        #region Draw support --------------------------------------------------------
        protected Cursor m_cursor = Cursors.Default;
        protected Color m_foreground = Color.Black;
        protected Color m_background = Color.Transparent;
        protected int m_width = 1;
        protected bool m_keepAspectRatio = true;
        /// <summary>
        /// Width divided by height, for example 2.0 for a 100x50 item. Aspect-locked handle drags
        /// use it to derive the dependent dimension.
        /// </summary>
        private float m_aspectRatio = 1.0f;
        #endregion

        #region Common methods ------------------------------------------------------
        /// <summary>
        /// Runs InitFlags so subclasses can set their capability flags. The serialization
        /// constructor chains here and then calls InitFlags again after reading the stored values.
        /// </summary>
        public GraphItem()
		{
            InitFlags();
		}

	    protected virtual void InitFlags()
	    {	        
	    }

        /// <summary>
        /// Measures this item's center relative to the parent's top-left corner and divides it by
        /// the parent's size. Example: child (50,20,20,20) has center (60,30); in parent
        /// (0,0,200,100) that gives (0.3, 0.3). Without a parent nothing changes.
        /// </summary>
        public virtual void SetFactorPosRel()
        {
            if (Parent == null) return;
            RectangleF rectChild = BoundingRectF;
            RectangleF rectParent = Parent.BoundingRectF;
            float centerChild_X = rectChild.X + rectChild.Width/2 - rectParent.X;
            float centerChild_Y = rectChild.Y + rectChild.Height/2 - rectParent.Y;
            FactorPosRel = new PointF(centerChild_X / rectParent.Width, centerChild_Y/rectParent.Height);            
        }
       
        /// <summary>
        /// Finds the non-label child with the smallest area and scales this item's minimum size by
        /// that child's min-to-actual ratio, so a proportional shrink stops when that child reaches
        /// its own minimum. Ties keep the earlier child. Example: a 40x20 child with MinSize 6x6
        /// gives factors 0.15 and 0.3, so a 200x100 container gets MinSize 30x30. If no child is
        /// smaller than the container, MinSize is unchanged.
        /// </summary>
        private void SetMinSizeFromChildBounds()
        {
            long childArea;
            long minArea    = (this.BoundingRect.Width * this.BoundingRect.Height);
            GraphItem minChild = this;
            foreach (GraphItem child in Children)
            {
                if (!(child is GraphItemLabel))
                {
                    childArea = child.BoundingRect.Width * child.BoundingRect.Height;
                    if (childArea < minArea)
                    {
                        minArea = childArea;
                        minChild = child;
                    }
                }
            }
            if (minChild != this)
            {
                float factorWidth  = (float)minChild.MinSize.Width / (float)minChild.BoundingRect.Width;
                float factorHeight = (float)minChild.MinSize.Height / (float)minChild.BoundingRect.Height;
                MinSize = new Size((int)(BoundingRect.Width * factorWidth), (int)(BoundingRect.Height * factorHeight));
            }            
        }
        #endregion

        #region Serialization support ------------------------------------------------
        /// <summary>
        /// Restores the fields shared by all items. In clone mode the children list comes from the
        /// stream. In a normal load the list stays empty, and each child re-attaches itself through
        /// its saved parent link in OnDeserialization, using zorder to keep its place. Categories
        /// are rebuilt against the document environment passed as the streaming context and are
        /// dropped when none remain.
        /// </summary>
        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand,Flags=System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        protected GraphItem(SerializationInfo info, StreamingContext context): this()
        {            
            m_idItem = DeserializeInt0(info, "id_item");
            m_parent = (GraphItem)info.GetValue("parent_item", typeof(GraphItem));
            m_zorder = DeserializeInt0(info, "zorder");
            // The flag is stored as 1 or 0; a missing or null value reads as 0, which means
            // hidden.
            m_showLabel = DeserializeInt0(info, "showlabel") == 1;
            if(IsCloningMode(context))
            {
                m_children = (info.GetValue("children", typeof(List<GraphItem>)) as List<GraphItem>);
            }
            ICollection cats = (info.GetValue("list_cat", typeof(ICollection)) as ICollection);
            if(cats != null)
            {
                CategoryList catList = new CategoryList(cats, context.Context as IDocEnv);
                if(catList.Count > 0)
                    m_categories = catList;
            }          
            // Re-runs InitFlags now that the stored values are in place; the chained constructor
            // ran it before anything was read.
            InitFlags();
            if(!IsCloningMode(context))
            {
                // The animation is only read outside clone mode, which matches OnGetObjectData
                // writing it only outside clone mode.
                DeserializeAniSeq(info);
            }
        }

        /// <summary>
        /// Any failure to read the key, such as a stream without it, leaves the item without an
        /// animation instead of failing the load. Types that do not support animation never read
        /// the key.
        /// </summary>
        private void DeserializeAniSeq(SerializationInfo info)
        {
            // if we have no animation, then simply get rid of the parameter
            m_aniseq = null;
            if (SupportsAnimation)
            {
                try
                {
                    m_aniseq = info.GetValue("aniseq", typeof(System.Object)) as AnimationItem;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// True when the formatter was created with the Clone state, as Clone does.
        /// </summary>
        protected static bool IsCloningMode(StreamingContext context)
        {
            return ((context.State & StreamingContextStates.Clone) != 0);
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            OnGetObjectData(info, context);
        }

        /// <summary>
        /// Writes the shared keys. In clone mode the id is 0, the parent is null and the children
        /// are deep copies, so the copy is a detached subtree. Otherwise the real parent and
        /// children are written. Categories are translated to the target document environment and
        /// written as null when empty. Overrides add their own keys alongside these.
        /// </summary>
        protected virtual void OnGetObjectData(SerializationInfo info, StreamingContext context)
        {            
            bool isCloning = IsCloningMode(context);
            info.AddValue("id_item", isCloning ? 0 : m_idItem);
            info.AddValue("parent_item", isCloning ? null : m_parent);

            List<GraphItem> childList = null;
            bool hasChildren = m_children != null && m_children.Count > 0;
            if (hasChildren)
            {
                if (isCloning)
                    childList = CloneHelpers.CloneList(m_children);
                else
                    childList = m_children;
            }
            else
                childList = null;
            info.AddValue("children", childList);

            // The stored zorder is this item's index in the parent's list, so the third child
            // stores 2. A missing parent, or an item not found in the list, stores 0.
            int order = 0;
            if (m_parent != null)
                order = m_parent.Children.IndexOf(this);
            if (order < 0)
                order = 0;
            info.AddValue("zorder", order);
            info.AddValue("showlabel", m_showLabel ? 1 : 0);

            ICollection cats = null;
            if (m_categories != null)
            {
                cats = m_categories.TranslateCategories(context.Context as IDocEnv);
                if (cats.Count == 0)
                    cats = null;
            }
            info.AddValue("list_cat", cats);     
            if (!isCloning)
            {
                SerializeAniSeq(info);
            }
        }

        /// <summary>
        /// Writes the key only for types that support animation; the reader's try/catch covers its
        /// absence for the others.
        /// </summary>
        private void SerializeAniSeq(SerializationInfo info)
        {
            if(SupportsAnimation)
            {                        
                info.AddValue("aniseq", m_aniseq);
            }
        }

        /// <summary>
        /// Lets this item's animation and then every descendant, depth first, finish loading.
        /// </summary>
        public void DeserializationComplete()
        {
            if (Animation != null)
            {
                Animation.DeserializationComplete();
            }
            if (m_children != null)
            {
                foreach (GraphItem child in m_children)
                    child.DeserializationComplete();
            }
        }

        /// <summary>
        /// Runs after the formatter has built the object graph. It clears Modified, re-links any
        /// children already in m_children to this item, and hands this item to its parent, which
        /// inserts it by zorder and records it as the label or a group member. The root also
        /// finishes every descendant's animation. Size grips are rebuilt last from the restored
        /// bounds.
        /// </summary>
        void IDeserializationCallback.OnDeserialization(object sender)
        {
        	Modified = false;
            
            if (m_children != null)
            {
                foreach (object child in m_children)
                {
                    GraphItem item = child as GraphItem;
                    if(item != null)
                        item.Parent = this;
                }
            }
            if (m_parent != null)
                m_parent.OnDeserializedChild(this);

            if (IsRootItem)
            {
                foreach (GraphItem item in ChildrenRecursive)
                {
                    if (item.Animation != null)
                    {
                        item.Animation.DeserializationComplete();
                    }
                }
            }

            InitSizeHandles();
        }
        #endregion

        #region Children Management -------------------------------------------------
        /// <summary>
        /// Inserts the child at its saved position and records its relative center. A label child
        /// becomes this item's label and is told to place itself. Any other child marks this item
        /// as a group, which also turns on ResizeChildren.
        /// </summary>
        protected virtual void OnDeserializedChild(GraphItem child)
        {
            SortedInsertChild(child);
            child.SetFactorPosRel();
            
            if (child is GraphItemLabel)
            {
                m_label = (GraphItemLabel)child;
                m_label.OnLabelAdded();
            }
            else
            {
                IsGroup = true;
            }
        }

        /// <summary>
        /// Inserts the child before the first child with a larger saved zorder, so children that
        /// arrive in any order end up sorted. Example: existing zorders 0, 1 and 3 put a child with
        /// zorder 2 at index 2. The method returns early if the same object is already in the list.
        /// </summary>
        private void SortedInsertChild(GraphItem child)
        {
            int count = Children.Count;
            int i;
            for (i = 0; i < count; i++)
            {
                GraphItem list_child = m_children[i];

                // check for already a child with same ID
                if (list_child == child)
                    return;

                if (list_child.m_zorder > child.m_zorder)
                    break;
            }
            if (i >= count)
                m_children.Add(child);
            else
                m_children.Insert(i, child);
        }
        #endregion  Children Management -------------------------------------------------

        #region IDocItem Interface --------------------------------------------------
        /// <summary>
        /// Returns the topmost ancestor; an item without a parent returns itself.
        /// </summary>
        IDocItem IDocItem.GetSerializationRoot()
        {
            GraphItem root = this;
            while (root.m_parent != null)
                root = root.m_parent;
            return root;
        }

        void IDocItem.TranslateDocEnv(IDocEnv docEnv)
        {
            OnTranslateDocEnv(docEnv);
        }

        /// <summary>
        /// Re-maps categories into the given document environment and recurses through all
        /// children. Items without categories skip the re-mapping, but their children are still
        /// translated.
        /// </summary>
        protected virtual void OnTranslateDocEnv(IDocEnv docEnv)
        {
            if (m_categories != null)
                m_categories = m_categories.TranslateCategories(docEnv);
            if (m_children != null)
            {
                foreach (GraphItem child in m_children)
                    child.OnTranslateDocEnv(docEnv);
            }
        }

        public int DocItemID
        {
            get { return m_idItem; }
            set
            {
                m_idItem = value;
                // Lets subclasses react to a newly assigned id; the base hook does nothing.
                OnSetDocItemID(value);
            }
        }

        protected virtual void OnSetDocItemID(int newID)
        {
        }
        #endregion IDocItem ---------------------------------------------------------

        #region IGraphItem Interface ------------------------------------------------
		#region Modifed vs Dirty -------------------------------------------------
	    // SetDirty has unusual semantics:
	    //   (1) Sets the item and all its children Modified.
	    //   (2) Does not check existing state.
	    //       It's possible to set the item Modified, then clear its Dirty, and then
	    //       call SetDirty.  The result is a "purely" dirty item -- one that is
	    //       dirty but not Modified.
	    //   (3) Cascades to the item's own children; it does not cascade to its parent.
	    //       It will not cause the parent to become dirty.  This module depends
	    //       on that to create its "purely" dirty items.
	    //       
	    //   This cannot be done by writing the public properties Modified and Dirty,
	    //   because that would cause a cascade to the parent (and because the semantics
	    //   of Dirty property do not match SetDirty.
	    //
	    #endregion

	    // "Modified" is the public part of the coin; the private part is m_modified.
	    // "Modified" is everything that's changed.
        public bool Modified
        {
        	// Also true when only the animation has changed, so animation edits count without
        	// touching m_modified.
        	get
        	{
        		return m_modified || (m_aniseq != null && m_aniseq.Modified);
    		}
        	set
        	{
        		// Notifies the document manager only when the item's own flag actually changes.
        		// Clearing the flag also clears the animation's flag, so one assignment resets
        		// both. Setting it to true leaves the animation's flag as it is.
        		if (m_modified != value)
	        	{
	        		m_modified = value;
	        		AppData.DocMgr.UpdateModified();
	        	}
	        	if (!value && m_aniseq != null && m_aniseq.Modified)
	        	{
	        		m_aniseq.Modified = false;
	        	}
        	}
        }
        
	    // "Dirty" combines significant changes, but not insigificant changes.
	    // Significant changes exist when there's something to be written to the database.
	    // Insignificant changes are modifications to the database, but data not 
	    // contained in databse.
	    public bool IsDirty()
	    {
        	// Checks the item's own flag, then its children recursively, then the animation.
        	// Unlike Modified it looks down the tree, so an item whose only change is in a
        	// descendant is dirty but not Modified.
        	if (m_modified)
        		return true;
        	if (m_children != null)
        	{
        		foreach (GraphItem u in m_children)
        		{
		            if (u != null && u.IsDirty())
		                return true;
		        }
		    }
        	if (m_aniseq != null && m_aniseq.Modified)
        		return true;
		    return false;
	    }
        
        // Makes the item and all its children dirty; ignores the current items state.
        // See comments above regarding "purely" dirty items.
        public void SetDirty()
        {
            // Goes through the property so the document manager hears about this item; descendants
            // are flagged directly below.
            Modified = true;
            SetDirtyRecursive();
        }

        /// <summary>
        /// Writes m_modified on each descendant directly and bypasses the property setter. No
        /// document-manager notification is sent per child, and the children's animation flags are
        /// left as they are.
        /// </summary>
        private void SetDirtyRecursive()
        {
            if (m_children != null)
            {
                foreach (GraphItem u in m_children)
                {
                    if (u != null)
                    {
                        u.m_modified = true;
                        u.SetDirtyRecursive();
                    }
                }
            }
        }
        #endregion -----------------------------------------------------------------

        #region Deserialization support -------------------------------------------------
        /// <summary>
        /// Reads a key as an object and unboxes it, turning a stored null into 0. The stored value
        /// has to be a boxed int for the cast to succeed, and a missing key makes GetValue throw.
        /// </summary>
        protected int DeserializeInt0(SerializationInfo info, string name)
        {
            int i = 0;
            object o = info.GetValue(name, typeof(object));
            if (o != null)
                i = (int)o;
            return i;
        }

        /// <summary>
        /// Returns defaultValue when the key is missing, holds null, or cannot be read as a string;
        /// every exception is swallowed.
        /// </summary>
        protected string DeserializeString(SerializationInfo info, string key, string defaultValue)
        {
            string value = defaultValue;
            try
            {
                if (info.GetValue(key, typeof(object)) != null)
                    value = info.GetString(key);
            }
            catch
            {
            }

            return value;
        }

        /// <summary>
        /// Same pattern for a value stored as a 16-bit integer, which is widened to int; any
        /// failure yields defaultValue.
        /// </summary>
        protected int DeserializeInt16(SerializationInfo info, string key, int defaultValue)
        {
            int value = defaultValue;
            try
            {
                if (info.GetValue(key, typeof(object)) != null)
                    value = (int)info.GetInt16(key);
            }
            catch
            {
            }

            return value;
        }

        /// <summary>
        /// Colors are stored as packed ARGB integers. A missing or unreadable key yields
        /// defaultColor.
        /// </summary>
        protected Color DeserializeColor(SerializationInfo info, string name, Color defaultColor)
        {
            try
            {
                int argb = info.GetInt32(name);
                return Color.FromArgb(argb);
            }

            catch
            {
                return defaultColor;
            }
        }

        /// <summary>
        /// Reads the four pos_* keys written by SerializeItemRect straight into m_rect. This
        /// bypasses SetBoundingRect, so the real size and rotation center are not updated here. A
        /// missing key throws.
        /// </summary>
        protected void DeserializeBounds(SerializationInfo info)
        {
            m_rect.Location    = new Point(info.GetInt32("pos_left"), info.GetInt32("pos_top"));
            m_rect.Size        = new Size(info.GetInt32("pos_width"), info.GetInt32("pos_height"));
        }

        /// <summary>
        /// Reuses pos_width and pos_height, which SerializeRotatableBounds fills with the unrotated
        /// size, as the real size.
        /// </summary>
        protected void DeserializeItemRealSize(SerializationInfo info)
        {
            m_realSize = new SizeF(info.GetInt32("pos_width"), info.GetInt32("pos_height"));
        }

        /// <summary>
        /// Stores the saved center directly, without the animation-path shift that the
        /// RotationCenter setter performs.
        /// </summary>
        protected void DeserializeItemRotationPoint(SerializationInfo info)
        {
            m_rotPoint.X = info.GetInt32("rotate_x");
            m_rotPoint.Y = info.GetInt32("rotate_y");
        }

        /// <summary>
        /// Rebuilds the bounds as the real-size rectangle centered on the restored rotation point,
        /// and derives the aspect ratio from the real size. Example: real size 80x40 around
        /// (100,100) gives bounds (60,80,80,40) and a ratio of 2.0.
        /// </summary>
        protected void SetRotatedBoundsAfterDeserialize()
        {
            AspectRatio = RealSize.Width / RealSize.Height;

            float left = RealSize.Width / 2;
            float top = RealSize.Height / 2;
            BoundingRectF = new RectangleF(m_rotPoint.X - left, m_rotPoint.Y - top, RealSize.Width, RealSize.Height);
        }

        protected void DeserializeRotationAngle(SerializationInfo info)
        {
            m_angle = info.GetInt32("angle");
        }

        protected void SerializeItemRotationPoint(SerializationInfo info)
        {
            SerializeItemRotationPoint(info, m_rotPoint);
        }

        protected void SerializeItemRotationPoint(SerializationInfo info, PointF rotPoint)
        {
            info.AddValue("rotate_x", rotPoint.X);
            info.AddValue("rotate_y", rotPoint.Y);
        }

        /// <summary>
        /// Keeps only the two lowest bits of the stored value as the flip state.
        /// </summary>
        protected void DeserializeItemFlip(SerializationInfo info)
        {
            int i = info.GetInt32("flip");
            m_flipStates = (FlipStates)(i & 0x03);
        }

        protected void SerializeItemFlip(SerializationInfo info)
        {
            info.AddValue("flip", (int)m_flipStates);
        }

        /// <summary>
        /// Saves the rounded integer bounds, not the float rectangle.
        /// </summary>
        protected void SerializeBounds(SerializationInfo info)
        {
            SerializeItemRect(info, BoundingRect);
        }

        protected void SerializeItemRect(SerializationInfo info, Rectangle rect)
        {
            info.AddValue("pos_left", rect.X);
            info.AddValue("pos_top", rect.Y);
            info.AddValue("pos_width", rect.Width);
            info.AddValue("pos_height", rect.Height);
        }

        /// <summary>
        /// Saves a rotated item as its angle, center and unrotated size. pos_left and pos_top are
        /// written as 0 because the center carries the position. The matching readers are
        /// DeserializeRotationAngle, DeserializeItemRotationPoint, DeserializeItemRealSize and
        /// SetRotatedBoundsAfterDeserialize.
        /// </summary>
        protected void SerializeRotatableBounds(SerializationInfo info)
        {
            info.AddValue("angle", m_angle);
            info.AddValue("rotate_x", m_rotPoint.X);
            info.AddValue("rotate_y", m_rotPoint.Y);
            info.AddValue("pos_left", 0);
            info.AddValue("pos_top", 0);
            info.AddValue("pos_width", BoundingRectNoneRotated.Width);
            info.AddValue("pos_height", BoundingRectNoneRotated.Height);
        }
        #endregion Deserialization support

        #region Context Menu --------------------------------------------------------
        /// <summary>
        /// Builds the same pre and post items as the context menu, with useForContext false. It
        /// adds no separator between the two groups and none of the default menu entries.
        /// </summary>
        public ToolStripItem[] CreateEditMenuItems()
        {
            var items = new List<ToolStripItem>();
            items.AddRange(CreatePreContextMenuItems(false));
            items.AddRange(CreatePostContextMenuItems(false));
            return items.ToArray();
        }

	    /// <summary>
	    /// Point passed to the most recent ShowContextMenu call, before any keyboard estimate or
	    /// scroll adjustment is applied.
	    /// </summary>
	    public Point LastContextMenuPos = Point.Empty;
	    /// <summary>
	    /// Starts from the application's default menu and inserts the pre items at the top,
	    /// followed by a separator if there were any. The post items are appended after a
	    /// separator, which is added only when at least one post item exists.
	    /// </summary>
	    private ContextMenuStrip CreateContextMenu()
        {
            ContextMenuStrip menuContext = AppData.MainForm.CreateDefaultContextMenu();
            int index = 0;

            foreach (var item in CreatePreContextMenuItems(true))
            {
                menuContext.Items.Insert(index++, item);
            }
            if (index > 0)
                menuContext.Items.Insert(index, new ToolStripSeparator());

            bool first = true;
            foreach (var item in CreatePostContextMenuItems(true))
            {
                if (first)
                {
                    menuContext.Items.Add(new ToolStripSeparator());
                    first = false;
                }
                menuContext.Items.Add(item);
            }
            return menuContext;
        }

        /// <summary>
        /// Disposes the previously shown menu first, then builds a new one. For keyboard invocation
        /// the position becomes the item's center in device coordinates. The scroll offset is then
        /// added, and the point is converted from control to main-form client coordinates.
        /// Ownership passes to lastContextMenu only after Show succeeds; otherwise the finally
        /// block disposes the menu, including after a reported exception.
        /// </summary>
        public void ShowContextMenu(Control control, Point point, bool byKey)
        {
            LastContextMenuPos = point;

            if (lastContextMenu != null)
            {
                lastContextMenu.Dispose();
                lastContextMenu = null;
            }

            ContextMenuStrip menuContext = CreateContextMenu();
            try
            {
                if (byKey)
                {
                    // context menu by keyboard (have to estimate location)
                    Rectangle rc = BoundingRect;
                    DrawMetrics m = DrawMetrics.FromView(control as GraphView);
                    if (m != null)
                        rc = m.World2Device(rc);
                    point = rc.Location;
                    // Example: device bounds (100,40,60,20) place the menu at (130,50).
                    point.Offset(rc.Width / 2, rc.Height / 2);
                }
                if (control is ScrollableControl)
                {
                    Point scroll = ((ScrollableControl)control).AutoScrollPosition;
                    point.Offset(scroll.X, scroll.Y);
                }

                Form form = FormMain.MainForm;
                if (form != null)
                {
                    if (control != null)
                        point = control.PointToScreen(point);
                    point = form.PointToClient(point);

                    menuContext.Show(control, point);
                    lastContextMenu = menuContext;
                    menuContext = null;
                }
            }
            catch (Exception exc)
            {
                ErrorHandler.ReportError(exc);
            }
            finally
            {
                if (menuContext != null)
                    menuContext.Dispose();
            }
        }

        /// <summary>
        /// Subclasses return items for the top of the menu; the base returns none, so no leading
        /// separator appears.
        /// </summary>
        protected virtual IEnumerable<ToolStripItem> CreatePreContextMenuItems(bool useForContext)
        {
            return new ToolStripItem[] { };
        }

        /// <summary>
        /// Yields items lazily in a fixed order: layer menu, then the aspect-ratio toggle. Group
        /// options follow only for items that can be groups, and clipping only for clippable items.
        /// Rotate and flip menus appear when supported, with one shared separator after them, and
        /// Properties comes last. Check states are read from the item's properties at enumeration
        /// time.
        /// </summary>
        protected virtual IEnumerable<ToolStripItem> CreatePostContextMenuItems(bool useForContext)
        {
            yield return AppData.CmdMgr.CreateMenuItem(CmdId.EditLayerMenu);
            yield return new ToolStripSeparator();
            yield return AppData.CmdMgr.CreateMenuItem(CmdId.EditKeepAspectRatio, this.KeepAspectRatio);
            if (CanBeGroup)
            {
                yield return AppData.CmdMgr.CreateMenuItem(CmdId.EditIsGroup, CmdIsGroup);
                yield return AppData.CmdMgr.CreateMenuItem(CmdId.EditResizeChildren, this.ResizeChildren);
                yield return new ToolStripSeparator();
            }
            if (CanBeClipped)
            {
                yield return AppData.CmdMgr.CreateMenuItem(CmdId.EditImageIsClipped, IsClipped);
                yield return new ToolStripSeparator();
            }
            if (CanRotate)
            {
                yield return AppData.CmdMgr.CreateMenuItem(CmdId.EditRotateItemMenu);
            }
            if (CanFlip)
            {
                yield return AppData.CmdMgr.CreateMenuItem(CmdId.EditFlipItemMenu);
            }
            if (CanRotate || CanFlip)
                yield return new ToolStripSeparator();
            yield return AppData.CmdMgr.CreateMenuItem(CmdId.EditProperties);
        }
        #endregion Context Menu -----------------------------------------------------

        #region Children Management -------------------------------------------------
        /// <summary>
        /// Creates the list on demand because clone-mode loading sets it to null when no children
        /// were written. It returns a read-only view over the live list, so the view reflects later
        /// changes and cannot be enumerated while the list changes.
        /// </summary>
        public ReadOnlyCollection<GraphItem> Children
        {
            get 
            {
                if (m_children == null)
                    m_children = new List<GraphItem>();
                return m_children.AsReadOnly(); 
            }
        }

        /// <summary>
        /// Builds a new pre-order snapshot in which each child is followed by its own descendants,
        /// so [A [A1], B] gives A, A1, B. Because it is a copy, callers may change the tree while
        /// iterating it.
        /// </summary>
        public ReadOnlyCollection<GraphItem> ChildrenRecursive
        {
            get
            {
                List<GraphItem> list = new List<GraphItem>();
                foreach (GraphItem item in Children)
                {
                    list.Add(item);
                    list.AddRange(item.ChildrenRecursive);
                }
                return list.AsReadOnly();
            }
        }

        /// <summary>
        /// Ignores labels, so an item whose only child is its label reports false.
        /// </summary>
        public bool HasChilds
        {
            get
            {
                bool haschilds = false;

                foreach (GraphItem item in Children)
                {
                    if (!(item is GraphItemLabel))
                    {
                        haschilds = true;
                        break;
                    }
                }
                return haschilds;
            }
        }

        public void RemoveObject(GraphItem item)
        {
            RemoveObject(item, false);
        }
     
        /// <summary>
        /// Does nothing for null or for an item that is not a direct child. With keepChilds, the
        /// removed item's non-label children first move up to this item. The array copy is needed
        /// because each AddObject takes the child out of the removed item's list, which would
        /// otherwise change during enumeration. Setting item.Parent to null afterwards finds the
        /// item already gone and only detaches it.
        /// </summary>
        public void RemoveObject(GraphItem item, bool keepChilds)
        {
            if (item == null)
                return;
            if (!Children.Contains(item))
                return;
            if (keepChilds)
            {
                System.Collections.ArrayList childarray = new System.Collections.ArrayList(item.Children);
                foreach (GraphItem itemgraph in childarray)
                {
                    if (!(itemgraph is GraphItemLabel))
                        AddObject(itemgraph);
                }
            }
            m_children.Remove(item);
            item.Parent = null;
            Modified = true;
        }

        /// <summary>
        /// Ignores a label added to a label and an item already in the list. Otherwise it appends
        /// the item on top of the drawing order and sets its Parent, which detaches it from any
        /// previous parent. The Parent setter calls AddObject again, and the Contains test turns
        /// that call into a no-op.
        /// </summary>
        public void AddObject(GraphItem item)
        {            
            if ((this is GraphItemLabel) && item is GraphItemLabel)
                return;
            
            if (!m_children.Contains(item))
            {
                m_children.Add(item);
                item.Parent = this;
                Modified = true;
            }
        }
        #endregion  Children Management -------------------------------------------------

        /// <summary>
        /// Integer view of m_rect, rounded per component. The setter goes through SetBoundingRect,
        /// like BoundingRectF.
        /// </summary>
        public virtual Rectangle BoundingRect
        {
            get { return Rectangle.Round(m_rect); }
            set { SetBoundingRect(value); }
        }

        public virtual RectangleF BoundingRectF
        {
			get { return m_rect; }
			set { SetBoundingRect(value); }
		}

		/// <summary>
		/// Stores the bounds. For an unrotated item it also makes the real size equal to the bounds
		/// and moves the rotation center to their middle, which shifts any animation path by the
		/// same amount. For a rotated item the rectangle is only the envelope, so the real size and
		/// center are left alone.
		/// </summary>
		private void SetBoundingRect(RectangleF rect)
        {
            m_rect = rect;
            if (!IsRotated)
            {
                m_realSize = new SizeF(m_rect.Width, m_rect.Height);
                RotationCenter = new PointF(m_rect.X + m_rect.Width / 2, m_rect.Y + m_rect.Height / 2);
            }
        }

        /// <summary>
        /// For a rotated item, rebuilds the unrotated rectangle from the real size around the
        /// rotation center; otherwise it returns the bounds themselves.
        /// </summary>
        public virtual Rectangle BoundingRectNoneRotated
        {
            get { return IsRotated ? Rectangle.Round(GetBoundsNoneRotated(RealSize)) : BoundingRect; }
        }

        public virtual RectangleF BoundingRectFNoneRotated
        {
            get { return IsRotated ? GetBoundsNoneRotated(RealSize) : BoundingRectF; }
        }

        /// <summary>
        /// Unions this item's bounds with every descendant's, recursively. When this item's
        /// rectangle has no width or height, the first child's rectangle replaces it instead of
        /// being unioned, so a zero-size container does not pull the result toward its own
        /// position.
        /// </summary>
        public Rectangle GetBoundingRectWithChildren()
        {
            RectangleF rect = BoundingRectF;
            foreach (GraphItem child in this.Children)
            {
                RectangleF childrect = child.GetBoundingRectWithChildren();
                if (rect.IsEmpty)
                    rect = childrect;
                else
                    rect = RectangleF.Union(rect, childrect);
            }
            return Rectangle.Round(rect);
        }

        /// <summary>
        /// Type name plus id, for example "GraphItemLine [12]"; items with id 0 show only the type
        /// name.
        /// </summary>
        public override string ToString()
        {
            string s = GetType().Name;
            if(m_idItem != 0)
                s += string.Format(" [{0:D}]", m_idItem);
            return s;
        }

        // Getter and setter functions ------------------------------------------------
        #region  Getter and setter functions

        public virtual bool KeepAspectRatio
        {
            // Forced to true while the item is rotated, so aspect-locked resizing applies to
            // rotated items whatever the stored flag says.
            get { return IsRotated ? true : m_keepAspectRatio; }
            set { m_keepAspectRatio = value; }
        }

        public float AspectRatio
        {
            get { return m_aspectRatio; }
            set { m_aspectRatio = value; }
        }

        /// <summary>
        /// Width over height of InsertSize as floats. With an empty InsertSize this is 0/0, which
        /// is NaN.
        /// </summary>
        public float AspectRatioInsertSize
        {
            get { return (float)m_InsertSize.Width / (float)m_InsertSize.Height; }
        }

        public Size InsertSize 
        {
            get { return m_InsertSize; }
            set { m_InsertSize = value; }
        }

        public virtual Size OriginalSize
        {
            get { return Size.Empty; }
        }

        public Size MinSize
        {
            get { return m_sizeMin; }
            set { m_sizeMin = value; }
        }

        public SizeF ScaleFactor
        {
            get { return m_scaleFactor; }
            set { m_scaleFactor = value; }
        }

        public PointF FactorPosRel
        {
            get { return m_factorPosRel; }
            set { m_factorPosRel = value; }
        }

        public PointF RotationCenter
        {
            get { return m_rotPoint; }
            // Setting a different center shifts the item's animation path by the same amount,
            // rounded to whole units, so the path travels with the item. Example: moving from
            // (50,50) to (60,45.4) calls Animation.MoveBy with (10,-5). Setting an equal value
            // does nothing.
            protected set 
            {
                if (m_rotPoint != value)
                {
                    if (Animation != null)
                    {
                        Animation.MoveBy(AppData.ViewAct, Size.Round(new SizeF(value.X - m_rotPoint.X, value.Y - m_rotPoint.Y)));
                    }
                    m_rotPoint = value;
                }
            }
        }

        /// <summary>
        /// Reports 0 for types that cannot rotate, even if m_angle holds a value.
        /// </summary>
        public int RotationAngle { get { return CanRotate ? m_angle : 0; } }

        /// <summary>
        /// Turns the stored fractions back into a point inside the current bounds. Example: bounds
        /// (0,0,120,80) and factors (0.25, 0) give (30, 0).
        /// </summary>
        public PointF LocationRotated
        {
            get
            {
                if (CanRotate)
                {
                    return new PointF(m_rect.X + m_factorRotLocRel.X * m_rect.Width, m_rect.Y + m_factorRotLocRel.Y * m_rect.Height);
                }
        		return new PointF(1, 1);
            }
        }

        /// <summary>
        /// Reads and writes the tracking rectangle, not the committed bounds, so its value reflects
        /// an edit in progress between BeginPosChange and EndPosChange.
        /// </summary>
        public Point Location 
        {
            get { return m_trackingRect.Location; }
		    set { m_trackingRect.Location = value; } 
        }

        public FlipStates FlipStates
        {
            get { return m_flipStates; }
        }

        /// <summary>
        /// An item without a parent, such as the root, is never selectable. A label follows its
        /// parent's ShowLabel flag instead of its own select flag.
        /// </summary>
        public bool CanSelect
        {
            get
            {
                if (Parent == null)
                    return false;
                if (this is GraphItemLabel)
                    return Parent.ShowLabel;
                else
                    return m_allowSelect;
            }
            set { m_allowSelect = value; }
        }

        /// <summary>
        /// Requires both the move and select flags. It reads the raw select flag rather than
        /// CanSelect, so the label rule in CanSelect does not apply here.
        /// </summary>
        public bool CanMove
        {
            get
            {
                if (Parent == null)
                    return false;
                return m_allowMove && m_allowSelect;
            }
            set { m_allowMove = value; }
        }

        /// <summary>
        /// Uses CanSelect, so a label is resizable only while its parent shows it.
        /// </summary>
        public bool CanResize
        {
            get
            {
                if (Parent == null)
                    return false;
                return m_allowResize && CanSelect;
            }
            set { m_allowResize = value; }
        }

        public bool CanEditSize { get { return CanResize && m_allowEditSize; } }

        /// <summary>
        /// While the flag is off, any assignment is accepted; once it is on, only a group can
        /// switch it off. Because IsGroup also forces it on, a non-group that once turned it on
        /// keeps it.
        /// </summary>
        public virtual bool ResizeChildren
        {
            get { return m_resizeChildren; }
            set
            {
                if (!m_resizeChildren || IsGroup)
                    m_resizeChildren = value;
            }
        }

        public bool CanRotate { get { return m_allowRotate; } }

        public bool IsRotated { get { return m_allowRotate && m_angle != 0; } }

        public bool CanFlip { get { return m_allowFlip; } }
        /// <summary>
        /// True if any bit of flip is set, so passing both bits asks whether the item is mirrored
        /// in either direction.
        /// </summary>
        public bool IsFlipped(FlipStates flip) { return ((m_flipStates & flip) != 0); }

        public bool CanGroup
        {
            get { return m_allowGroup; }
		    set { m_allowGroup = value; } 
        } 

        public bool CanBeGroup
        {
			get { return m_canBeGroup; } 
            set { m_canBeGroup = value; } 
        } 

        public virtual bool IsAlwaysGroup { get { return false; } }

        /// <summary>
        /// Turning grouping on also turns on child resizing; turning it off leaves ResizeChildren
        /// as it was.
        /// </summary>
        public bool IsGroup
        {
            get { return m_isGroup; }
            set 
            {
                m_isGroup = value;
                if (m_isGroup)
                    m_resizeChildren = true;
            }
        }

        /// <summary>
        /// Command-level toggle. It applies only a real change that CanSetGroupFlag allows, then
        /// regroups the tree around this item with UpdateGroup(true).
        /// </summary>
        public virtual bool CmdIsGroup
        {
            get { return IsGroup; }
            set
            {
                if (IsGroup != value && CanSetGroupFlag(value))
                {
                    IsGroup = value;
                    UpdateGroup(true);
                }
            }
        }

        /// <summary>
        /// Refuses to make a group of an item that cannot be one, and to ungroup an item that is
        /// always a group. Every other request is allowed, including ungrouping an ordinary group.
        /// </summary>
        bool CanSetGroupFlag(bool isGroup)
        {
            if (!CanBeGroup && isGroup)
                return false;
            if (IsAlwaysGroup && !isGroup)
                return false;
            return true;
        }

        /// <summary>
        /// Moves the item between parents in one step. It leaves the old parent's list, joins the
        /// new one, and points the animation path at the new parent. It then recomputes the
        /// relative center and, unless the new parent is the active document's root, updates that
        /// parent's minimum size. changingParent stops the re-entry caused when RemoveObject and
        /// AddObject set Parent back. Setting null only detaches.
        /// </summary>
        public virtual GraphItem Parent
        {
            set 
            {
                if (m_parent != value && !changingParent)
                {
                    changingParent = true;
                    if (m_parent != null)
                        m_parent.RemoveObject(this);
                    m_parent = value;
                    if (m_parent != null)
                    {
                        m_parent.AddObject(this);
                        if (Animation != null)
                        {
                            Animation.UpdateAnimationPathParent(m_parent);
                        }
                        SetFactorPosRel();
                        if (AppData.ViewAct != null)
                        {
                            if (AppData.ViewAct.Doc != null)
                            {
                                if (m_parent != AppData.ViewAct.Doc.RootItem)
                                {
                                    m_parent.SetMinSizeFromChildBounds();
                                }
                            }
                        }
                    }

                    Modified = true;
                    changingParent = false;        
                }
            }
            get { return m_parent; }
        }

        /// <summary>
        /// Overridden to return true by the document's top item; RootItem, Includes and
        /// HitTestSmallestItem look for it.
        /// </summary>
        protected virtual bool IsRootItem { get { return false; } }

        /// <summary>
        /// Walks up from this item, itself included, to the first item that reports IsRootItem. It
        /// returns null for a detached subtree.
        /// </summary>
        public GraphItem RootItem
        {
            get
            {
                GraphItem item = this;
                while (item != null)
                {
                    if (item.IsRootItem)
                        return item;
                    item = item.m_parent;
                }
                return null;
            }
        }

        public virtual GraphItemLabel Label 
        {
            get { return m_label; }
            // Assigning a label adds it as a child and tells it to place itself; assigning null
            // removes the previous label from the children.
            set 
            {
                if (m_label != value)
                {
                    GraphItemLabel oldLabel = m_label;
                    m_label = value;
                    if (m_label != null)
                    {
                        AddObject(m_label);
                        m_label.OnLabelAdded();
                    }
                    else
                    {
                        RemoveObject(oldLabel);
                    }
                }
            }
        }

        public bool ShowLabel 
        {
            get { return m_showLabel; }
            set { m_showLabel = value; }
        }

        /// <summary>
        /// Switching modes rebuilds the grips for the new mode: size grips for normal and clip
        /// mode, rotation grips for rotate mode.
        /// </summary>
        public EHandleViewMode HandleViewMode
        {
            get { return m_viewMode; }
            set 
            { 
                if (m_viewMode != value) 
                { 
                    m_viewMode = value;
                    InitHandles();
                } 
            }
        }

        public virtual bool IsClipped     // used for image items, masked items
        {
            get { return false; }
            set { ; }
        }

        public virtual bool CanBeClipped  // used for image items, masked items
        {
            get { return false; }
        }

        public CategoryList CategoryList
        {
            get { return m_categories; }
            set { m_categories = value; }
        }

        public virtual Color Foreground
        {
            get { return m_foreground; }
            set { m_foreground = value; }
        }

        public virtual Color Background
        {
            get { return m_background; }
            set { m_background = value; }
        }

        public virtual int ObjWidth
        {
            get { return m_width; }
            set { m_width = value; }
        }

        /// <summary>
        /// Lists property-page types for the edit dialog. The label page is always included,
        /// categories only when the database is open, and the size, rotation and flip pages
        /// according to the item's capabilities. A new list is returned on every call.
        /// </summary>
        public virtual List<Type> ItemPanels
        {
            get
            {
                List<Type> l = new List<Type>();
                l.Add(typeof(TPageLabel));
                if (AppDatabase.Db.IsOpen())
                    l.Add(typeof(TPageCategory));
                if (CanEditSize)
                    l.Add(typeof(TPageSize));
                if (CanRotate)
                    l.Add(typeof(TPageRotation));
                if(CanFlip)
                    l.Add(typeof(TPageFlip));
                return l;
            }
        }

        /// <summary>
        /// Removes the category id from this item and all its descendants, so no item keeps a
        /// reference to the deleted category.
        /// </summary>
        public void OnDeletedCategory(int idCat)
        {
            if (m_categories != null)
                m_categories.Remove(idCat);
            if (m_children != null)
            {
                foreach (GraphItem item in m_children)
                    item.OnDeletedCategory(idCat);
            }
        }
        #endregion

        // Estimate/Calculate positions, realsize, bounds
        #region Draw support -------------------------------------------------------
        public virtual void Draw(DrawContext d)
        {
            // A frame number of 0 or more means a video frame is being drawn. An animated item
            // hidden at that frame is skipped together with its children. An item with a path is
            // drawn offset from its rotation center to the path position for that frame. Example:
            // center (100,100) and path position (130,90) translate the graphics by (30,-10).
            float animationMoveByX = 0;
            float animationMoveByY = 0;
            if (d.VideoFrameNr >= 0)
            {
                if (Animation != null)
                {
                    // handle hide / show
                    if (!Animation.GetItemVisibleAt(d.VideoFrameNr))
                        return;

                    // determine where the given item should be, based on animation path
                    if (Animation.HasAnimationPath)
                    {
                        PointF center = Animation.GetPosAt(d.VideoFrameNr);
                        animationMoveByX = center.X - RotationCenter.X;
                        animationMoveByY = center.Y - RotationCenter.Y;

                        // The translation stays in place while DrawChildren runs, so children move
                        // with the animated parent.
                        if (animationMoveByX != 0 || animationMoveByY != 0)
                        {
                            Matrix matrix = d.Graphics.Transform;
                            matrix.Translate(animationMoveByX, animationMoveByY);
                            d.Graphics.Transform = matrix;
                        }
                    }
                }
            }

            DrawSelf(d);
            DrawChildren(d);

            // cleanup after video frame
            if (animationMoveByX != 0 || animationMoveByY != 0)
            {
                // Undoes the offset so that siblings drawn afterwards with the same Graphics are
                // not shifted.
                Matrix matrix = d.Graphics.Transform;
                matrix.Translate(-animationMoveByX, -animationMoveByY);
                d.Graphics.Transform = matrix;
            }
        }

        /// <summary>
        /// Applies the rotation about a captured copy of the center and then the flip, draws, and
        /// undoes both in reverse order around the same point. InitHandles runs here, so grip
        /// positions follow every repaint.
        /// </summary>
        protected virtual void DrawSelf(DrawContext d)
        {
            PointF rotPoint = m_rotPoint;
		    DrawRotateBegin(d.Graphics, rotPoint);
            DrawFlipBegin(d.Graphics);
                InitHandles();
                OnDraw(d);
            DrawFlipEnd(d.Graphics);
    	    DrawRotateEnd(d.Graphics, rotPoint);
        }

        /// <summary>
        /// Draws children in list order, so later children paint over earlier ones. An exception
        /// from one child is swallowed, so the remaining children still draw.
        /// </summary>
        protected void DrawChildren(DrawContext d)
        {
            foreach (GraphItem item in Children)
            {
                try
                {
                    item.Draw(d);
                }
                catch
                {
                }
            }
            return;
        }

        private void InitHandles()
        {
            switch (m_viewMode)
            {
                case EHandleViewMode.viewHandle:
                case EHandleViewMode.viewClipHandle:
                    InitSizeHandles();
                    break;

                case EHandleViewMode.viewRotateHandle:
                    InitRotationHandles();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Rotates the current transform about the given point. For an unrotated item both the
        /// begin and the end call leave the transform untouched.
        /// </summary>
        protected virtual void DrawRotateGraphics(Graphics g, PointF translatePoint, int angle)
        {
            if (IsRotated)
            {
                Matrix m = g.Transform;
                m.RotateAt(angle, translatePoint);
                g.Transform = m;
            }
        }

        /// <summary>
        /// Uses the negated angle; DrawRotateEnd applies the opposite rotation about the same
        /// point, which restores the transform.
        /// </summary>
        private void DrawRotateBegin(Graphics g, PointF translatePoint)
        {
            DrawRotateGraphics(g, translatePoint, -m_angle);
        }

        private void DrawRotateEnd(Graphics g, PointF translatePoint)
        {
            DrawRotateGraphics(g, translatePoint, m_angle);
        }

        protected virtual void DrawFlipGraphics(Graphics g, FlipStates flip)
        {
            // Mirrors the transform about the item's bounds through ImageHelper; the end call
            // passes the same flags again.
            if (flip != 0)
                g.Transform = ImageHelper.FlipTransformMatrix(g.Transform, ((flip & FlipStates.Horz) != 0), ((flip & FlipStates.Vert) != 0), 0, BoundingRectF);
        }

        private void DrawFlipBegin(Graphics g)
        {
            DrawFlipGraphics(g, m_flipStates);
        }

        private void DrawFlipEnd(Graphics g)
        {
            DrawFlipGraphics(g, m_flipStates);
        }

        /// <summary>
        /// Placeholder drawing for an item that cannot draw normally. It fills the unrotated bounds
        /// with the tooltip color and puts an error icon in the top-left corner. The message is
        /// drawn with an identity transform, so the menu font keeps its screen size, inside a box
        /// centered on the device-space rotation center and scaled by the current zoom.
        /// </summary>
        protected void DrawInvalidItem(DrawContext d, string msg)
        {
            Graphics g = d.Graphics;
            Rectangle rect = BoundingRectNoneRotated;
            g.FillRectangle(SystemBrushes.Info, rect);
            using (Image icon = SystemIcons.Error.ToBitmap())
                g.DrawImage(icon, new Rectangle(rect.X, rect.Y, 16, 16));
            if (msg != null && msg.Length > 0)
            {
                Matrix oldMatrix = g.Transform;
                PointF rotPoint = DrawMetrics.FromGraphics(g).World2Device(m_rotPoint);
                SizeF rectSize = rect.Size;
                // Measures the zoom by transforming a horizontal vector 100 units long. If it maps
                // from (0,0) to (200,0), the factor is 2 and an 80x40 item gets a 160x80 text box.
                // Rotation does not change the vector's length.
                PointF[] points = new PointF[] { PointF.Empty, new PointF(100, 0) };
                oldMatrix.TransformPoints(points);
                float deltaX = points[1].X - points[0].X;
                float deltaY = points[1].Y - points[0].Y;
                double length = Math.Sqrt(deltaX * deltaX + deltaY * deltaY);
                float factor = (float)(length / 100.0);
                rectSize.Width *= factor;
                rectSize.Height *= factor;
                RectangleF textRect = new RectangleF(rotPoint.X - rectSize.Width / 2, rotPoint.Y - rectSize.Height / 2, rectSize.Width, rectSize.Height);

                Matrix identity = new Matrix();
                // Switches to an identity transform so the text box is positioned in device
                // pixels; the old matrix is restored afterwards.
                g.Transform = identity;
                StringFormat sf = new StringFormat();
                try
                {
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Center;
                    g.DrawString(msg, SystemInformation.MenuFont, SystemBrushes.ControlText, textRect, sf);
                }
                finally
                {
                    if (sf != null)
                        sf.Dispose();
                }
                g.Transform = oldMatrix;
                identity.Dispose();
            }
            return;
        }

        protected virtual void OnDraw(DrawContext d) { return; }

        /// <summary>
        /// Draws the grips for the current mode in device coordinates after rebuilding them from
        /// the current bounds. Size grips are black, or colored with a black outline while the
        /// item's animation is selected in the timeline. A size grip is added at the bottom-right
        /// when a subclass reports content larger than its bounds. Rotation grips are blue, and
        /// three concentric circles of radius 5, 3 and 1 mark the rotation center.
        /// </summary>
        public virtual void DrawHandles(DrawContext d)
        {
            Graphics g = d.Graphics;
            PointF rotPoint = DrawMetrics.FromGraphics(g).World2Device(m_rotPoint);
            switch (m_viewMode)
            {
                case EHandleViewMode.viewHandle:
                case EHandleViewMode.viewClipHandle:
					//X,Y,Width, Height are updated when Item is in viewmode handles
                    if (CanResize)
                    {
                        InitSizeHandles();
                        Brush handleBrush = Brushes.Black;
                        Pen outlineHandlePen = null;
                        if (FormTimeline.Instance.IsAnimationItemSelected(Animation))
                        {
                            handleBrush = new SolidBrush(Color.FromArgb(CoachOpt.Animation.TimelineItemSelectColor));
                            outlineHandlePen = Pens.Black;
                        }

                        foreach (ItemHandle h in m_handles)
                        {
                            if (h.Viewable)
                            {
                                g.FillRectangle(handleBrush, h.Rectangle);
                                if (outlineHandlePen != null)
                                {
                                    g.DrawRectangle(outlineHandlePen, h.Rectangle);
                                }
                            }
                        }
                        if (handleBrush != Brushes.Black)
                            handleBrush.Dispose();
                        if (IsContentTooBigForBoundingRect())
                            DrawSizeGrip(g);
                    }
                    break;
                case EHandleViewMode.viewRotateHandle:
                    //ignore positions, set them to where I need them
                    if (CanRotate)
                    {
                        InitRotationHandles();
                        // if element is rotated we have to redraw the handles that they fit to the real element
                        if (IsRotated)
                        {
                            // Turns the transform about the device-space center by the item's
                            // angle so the corner grips line up with the rotated shape; the
                            // matching block after the circles turns it back.
                            g.TranslateTransform(rotPoint.X, rotPoint.Y);
                            g.RotateTransform(-m_angle);
                            g.TranslateTransform(-rotPoint.X, -rotPoint.Y);
                        }

                        foreach (RotateHandle h in m_rHandles)
                        {
                            //draw the handles
                            if (h.Viewable)
                            {
                                g.FillRectangle(Brushes.Blue, h.Rectangle);
                            }
                        }
                        //draw the transfromation center
                        g.DrawArc(Pens.Black, m_rotPoint.X - 5f, m_rotPoint.Y - 5f, 10f, 10f, 0.0f, 360f);
                        g.DrawArc(Pens.Black, m_rotPoint.X - 3f, m_rotPoint.Y - 3f, 6f, 6f, 0.0f, 360f);
                        g.DrawArc(Pens.Black, m_rotPoint.X - 1f, m_rotPoint.Y - 1f, 2f, 2f, 0.0f, 360f);

                        if (IsRotated)
                        {
                            g.TranslateTransform(rotPoint.X, rotPoint.Y);
                            g.RotateTransform(m_angle);
                            g.TranslateTransform(-rotPoint.X, -rotPoint.Y);
                        }
					}
                    break;
            }
        }

        public virtual void DrawHover(DrawContext d)
        {
            ;
        }

        protected virtual bool IsContentTooBigForBoundingRect()
        {
            return false;
        }

        /// <summary>
        /// Draws the standard Windows size grip inside the bottom-right corner of the device-space
        /// bounds. The grip is 16 pixels, or the bounds' shorter side if that is smaller, so a
        /// 40x10 device rectangle gets a 10-pixel grip.
        /// </summary>
        private void DrawSizeGrip(Graphics graphics)
        {
            const int maxSizeGripSize = 16;
            int gripSize = maxSizeGripSize;
            Rectangle rect = DrawMetrics.FromActiveView.World2Device(BoundingRect);
            int minLen = Math.Min(rect.Width, rect.Height);
            gripSize = Math.Min(minLen, gripSize);
            Rectangle gripRect = new Rectangle(rect.Right - gripSize, rect.Bottom - gripSize + 1, gripSize, gripSize);
            ControlPaint.DrawSizeGrip(graphics, Color.Transparent, gripRect);
        }

        /// <summary>
        /// The update rectangle shrunk by one pixel and converted back to world coordinates, which
        /// amounts to the bounds plus the grip margin.
        /// </summary>
        public Rectangle SelectionRect
        {
            get
            {
                Rectangle selRect = GetUpdateRect();
                selRect.Inflate(-1, -1);
                return DrawMetrics.FromActiveView.Device2World(selRect); 
            }
        }

        /// <summary>
        /// Device-space tracking rectangle grown by one pixel in width and height.
        /// </summary>
        public Rectangle TrackingRect
        {
            get 
            {
                Rectangle rect = DrawMetrics.FromActiveView.World2Device(m_trackingRect);
                rect.Width += 1;
                rect.Height += 1;
                return rect;
            }
        }
 
        public Size TrackingSize
        {
			get {return m_trackingRect.Size;}
		}
        #endregion ---------------------------------------------------------

        #region RealSize and BoundingRect Management ---------------------------
        // Real size is a size not yet adjusted according to the 
        // items rotation angle.
        protected SizeF RealSize { get { return m_realSize; } set { m_realSize = value; } }

        // This is used to calculate the "dirty" rectangle, the rectangle of the handles, 
        // and the tracking rectangle.  The purpose of the dirty rectangle is to tell 
        // the core to flush its info for a given rectangle.  So, once this rectangle is
        // completely invalidated, the core will redraw it.  This is used to undraw the 
        // a handle, and therefore includes the control handle rectangle.
        //
        // The term "dirty" is being used as in "The screen is dirty and it needs to be cleaned up."
        public virtual Rectangle GetUpdateRect()
        {
            // Example: a 100x50 device rectangle with 6x6 grips grows by 7 pixels on each side,
            // giving 114x64.
            Rectangle rect = DrawMetrics.FromActiveView.World2Device(BoundingRect);
            rect.Inflate(m_sizeHandle.Width + 1, m_sizeHandle.Height + 1);
            return rect;
        }

        // Only returns the rectangle that's used for the handles.
        // Used to only draw the handles
        public virtual Region GetUpdateRegion()
        {
            // Builds a ring from one pixel inside the bounds to the grip size plus two pixels
            // outside, so 6x6 grips give a band reaching 8 pixels out. In rotate mode the
            // parameterless Region is returned, which GDI+ creates as infinite, so the whole area
            // counts as affected.
            Region region = new Region();
            switch (m_viewMode)
            {
                case EHandleViewMode.viewHandle:
                case EHandleViewMode.viewClipHandle:
                    //Step 1 get the Updaterect
                    Rectangle outerRect = DrawMetrics.FromActiveView.World2Device(BoundingRect);
                    Rectangle innerRect = outerRect;
                    outerRect.Inflate(m_sizeHandle.Width + 2, m_sizeHandle.Height + 2);
                    innerRect.Inflate(-1, -1);
                    region = new Region(outerRect);
                    region.Exclude(innerRect);
                    break;
                case EHandleViewMode.viewRotateHandle:
                    break;
            }

            return region;
        }
        #endregion RealSize and BoundingRect Management ------------------------------------------

        #region Render ---------------------------------------------------------------------------
        /// <summary>
        /// Asks the parent render item for a graphics item. Only when that is a different item is
        /// it initialized with id, title, categories, bounds and opacity. For the animation target,
        /// the animation data is attached. This item then draws itself into the render item, and
        /// each child renders with it as parent.
        /// </summary>
        public virtual RenderItem Render(RenderItem renderParent, RenderTarget renderTarget)
        {
            RenderItemGraphics renderItem = renderParent.GetGraphicsItem();
            if (renderItem != renderParent)
				InitRenderItem(renderItem);            

            if (renderTarget == RenderTarget.Animation)
            {
                // add animation
                renderItem.Animation = RenderItemAnimation.CreateFromGraphItem(this);
            }

            RenderGraphics(renderItem);
            RenderChildren(renderItem, renderTarget);
			return renderItem;
		}

        /// <summary>
        /// Copies the id, the label text, every category still found in the category tree, the
        /// bounds, and the opacity for items that implement transparency and are transparent.
        /// Unknown category ids are skipped.
        /// </summary>
        protected void InitRenderItem(RenderItem renderItem)
        {
            renderItem.ItemID = m_idItem;
            if (Label != null) 
                renderItem.Title = Label.Text;
            if (m_categories != null)
            {
                foreach (int catid in m_categories)
                {
                    Category cat = CategoryTree.DbTree.FindCategoryById(catid);
                    if (cat != null)
                        renderItem.SetCategory(cat);
                }
            }

            InitRenderItemBounds(renderItem);
            ISupportsTransparency tpitem = this as ISupportsTransparency;
            if (tpitem != null && tpitem.IsTransparent)
                renderItem.SetOpacity(tpitem.Transparency);
            return;
		}

        /// <summary>
        /// When the render item groups its contents, adds every descendant's bounds recursively so
        /// the render item covers the whole group.
        /// </summary>
        private void InitRenderItemBounds(RenderItem renderItem)
        {
            SetRenderItemBounds(renderItem);
            if (renderItem.GroupItems)
            {
                foreach (GraphItem item in Children)
                    item.InitRenderItemBounds(renderItem);
            }
            return;
        }

        protected virtual void SetRenderItemBounds(RenderItem renderItem)
        {
            renderItem.AddItemBounds(BoundingRect);
            return;
        }

        /// <summary>
        /// Draws only this item, with no children and no animation offset, using the export draw
        /// target into the graphics the render item supplies. A null graphics skips drawing.
        /// </summary>
        protected void RenderGraphics(RenderItemGraphics renderItem)
        {
            using (Graphics g = renderItem.GetGraphics())
            {
                if (g != null)
                {
                    DrawContext d = new DrawContext(g, DrawTarget.Export);
                    DrawSelf(d);
                }
			}
			return;
		}

        protected void RenderChildren(RenderItem renderItem, RenderTarget renderTarget)
        {
            foreach (GraphItem item in Children)
                item.Render(renderItem, renderTarget);
            return;
		}
        #endregion  Render ---------------------------------------------------------------------------

        #region Mouse Handling and event actions ------------------------------------------------
        /// <summary>
        /// Returns 1 or 0 for hits on the body. For the resize and rotate modes it returns a
        /// one-based grip number from GetHandleAt, with 0 meaning none. Hover and action hits test
        /// the bounds only; select, move and menu hits go through the overridable HitItem and
        /// depend on selectability or the current selection.
        /// </summary>
        public virtual int HitTest(GraphView view, Point logPoint, HitMode hitMode)
        {
            //ignore hit rectangle, same rectangle for resizing, moving etc.
            switch (hitMode)
            {
                case HitMode.HitForHover:
                case HitMode.HitForAction:
                    return (BoundingRect.Contains(logPoint)) ? 1 : 0;

                case HitMode.HitForSelect:
                case HitMode.HitForSelectExtend:
                case HitMode.HitForSelectAnimation:
                    if (CanSelectInView(view))
                        return HitItem(logPoint) ? 1 : 0;
                    break;

                case HitMode.HitForMove:
                    if (CanMove && view.IsSelected(this))
                        return HitItem(logPoint) ? 1 : 0;
                    break;

                case HitMode.HitForRotate:
                    if (CanRotate && view.IsSelected(this))
                        return GetHandleAt(logPoint);
                    break;

                case HitMode.HitForResize:
                    if (CanResize && view.IsSelected(this))
                        return GetHandleAt(logPoint);
                    break;

                case HitMode.HitForMenu:
                    if (view.IsSelected(this))
                        return HitItem(logPoint) ? 1 : 0;                    
                    break;
            }
            return 0;
        }

        // HitTestSmallestItem used with conjunction with a HitMode allows us to select all items that are in a given region, not just the 'top' item.
        // When hit testing a region, presumably, you don't remove the items that are in the way from the reigon, you just select the elements 
        // underneath.
        // View is not used in this function, but could be in descendend classes.
        public virtual void HitTestSmallestItem(GraphView view, Point logPoint, HitMode hitMode, ref GraphItem smallestItem)
        {
            // Walks the whole subtree and keeps the hit item with the smallest bounds area; hits
            // for animation selection only consider items that support animation. On equal areas
            // the later item wins, and a root item is always replaced. A hit line is taken at once
            // and ends this item's walk, so its own children are not tested. Example: a 100x100
            // item and its 20x20 child both hit, and the child is kept.
            if (hitMode != HitMode.HitForSelectAnimation || SupportsAnimation)
            {
                if (HitTest(view, logPoint, hitMode) > 0)
                {
                    // if we are pointing to a line, 
                    // consider only the line (we split a line into three parts (start, shaft and end)),
                    // and we don't want to account for the other parts of the line when calculating the mincut
                    if (this is GraphItemLine)
                    {
                        smallestItem = this;
                        return;
                    }
                    else if (smallestItem != null && !smallestItem.IsRootItem && (BoundingRect.Width * BoundingRect.Height) > (smallestItem.BoundingRect.Width * smallestItem.BoundingRect.Height))
                    {
                        //Do nothing leave smallest item as is
                    }
                    else
                        smallestItem = this;
                }
            }            
            foreach (GraphItem child in Children)
                child.HitTestSmallestItem(view, logPoint, hitMode, ref smallestItem);

            return;
        }

        /// <summary>
        /// Default body test against the bounds; subclasses narrow it to their drawn shape.
        /// </summary>
        protected virtual bool HitItem(Point logPoint)
        {
            return BoundingRect.Contains(logPoint);
        }

        /// <summary>
        /// Takes a zero-based index into the array for the current mode; that array has to be built
        /// already.
        /// </summary>
        public virtual Point GetHandle(int handle)
        {
            switch (m_viewMode)
            {
                case EHandleViewMode.viewHandle:
                case EHandleViewMode.viewClipHandle:
                    return m_handles[handle].Point;
                case EHandleViewMode.viewRotateHandle:
                    return m_rHandles[handle].Point;
                default:
                    return Point.Empty;
            }
        }

        /// <summary>
        /// Converts the world point to device pixels, because grips are stored in device
        /// coordinates. It returns the first grip hit as a one-based number, so that 0 can mean no
        /// grip.
        /// </summary>
        protected virtual int GetHandleAt(Point logPoint)
        {
            Point pt = DrawMetrics.FromActiveView.World2Device(logPoint);
            switch (m_viewMode)
            {
                case EHandleViewMode.viewHandle:
				case EHandleViewMode.viewClipHandle:
					if (m_handles != null)
					{
						for (int handle = 0; handle < m_maxHandles; handle++)
						{
							if (m_handles[handle].HitTest(pt))
								return handle + 1;
						}
					}
                    return 0;
                case EHandleViewMode.viewRotateHandle:
                    if (m_handles != null)
                    {
                        for (int handle = 0; handle < m_maxRHandles; handle++)
                        {
                            if (m_rHandles[handle].HitTest(pt))
                                return handle + 1;
                        }
                    }
                    return 0;
                default:
                    return 0;
            }
        }

        protected virtual Rectangle GetHandleRect(int Handle)
        {
            switch (m_viewMode)
            {
                case EHandleViewMode.viewHandle:
                case EHandleViewMode.viewClipHandle:
                    return m_handles[Handle].Rectangle;
                case EHandleViewMode.viewRotateHandle:
                    return m_rHandles[Handle].Rectangle;
                default:
                    return Rectangle.Empty;
            }
        }

        /// <summary>
        /// Band from one pixel inside to one pixel outside the device tracking rectangle.
        /// </summary>
        public virtual Region GetTrackingRegion()
        {
            Rectangle inner = TrackingRect;
            inner.Inflate(-1, -1);
            Rectangle outer = TrackingRect;
            outer.Inflate(1, 1);
            Region region = new Region(outer);
            region.Exclude(inner);
            return region;
        }

		/// <summary>
		/// Moves each edge of the tracking rectangle that the grip's LockRect unlocks to the mouse
		/// position, clamping it to MinSize. The handle index is zero-based, unlike GetHandleAt's
		/// result. Aspect locking is off in clip mode; when it is on, the dependent dimension
		/// follows from AspectRatio, anchored so the opposite corner stays put. A free drag in
		/// normal mode stores the new proportions as the aspect ratio, and clip mode lets the
		/// subclass limit the rectangle.
		/// </summary>
		public virtual void MoveHandleTo(int handle, Point mousePos) //by mouse
        {
             float aspectRatioHelp = AspectRatio;
             bool locked = false;
             if (m_viewMode != EHandleViewMode.viewClipHandle)
                 locked = KeepAspectRatio && aspectRatioHelp > 0;

            switch (m_viewMode)
            {
                case EHandleViewMode.viewHandle:
                case EHandleViewMode.viewClipHandle:
                        Rectangle lock_rect = m_handles[handle].LockRect;
                        // Left edge. Example: tracking X 100 and width 50 (right edge 150) with
                        // mouse X 120 give X 120 and width 30. With aspect ratio 2.0 and height
                        // 25, the height becomes 15 and Y moves down by 10, keeping the bottom
                        // fixed. A mouse closer than MinSize to the right edge pins the width at
                        // the minimum.
                        if (lock_rect.X == 1)
                        {
                            int iWid = m_trackingRect.Right - mousePos.X;
                            if (iWid < MinSize.Width)
                            {
                                m_trackingRect.X = m_trackingRect.Right - MinSize.Width;                                
                                iWid = MinSize.Width; //take minimum size
                            }
                            else
                                m_trackingRect.X = mousePos.X;

                            m_trackingRect.Width = iWid;
                            if (locked)
                            {
                                int high = (int)(iWid / aspectRatioHelp) - m_trackingRect.Height;
                                m_trackingRect.Height += high;
                                m_trackingRect.Y -= high;
                            }
                        }
                        lock_rect = m_handles[handle].LockRect;
                        // Top edge: the height is measured up from the fixed bottom. A locked
                        // ratio sets the width from the new height, growing to the right.
                        if (lock_rect.Y == 1)
                        {
                            int iHei = m_trackingRect.Bottom - mousePos.Y;
                            if (iHei < MinSize.Height)
                            {
                                m_trackingRect.Y = m_trackingRect.Bottom - MinSize.Height;
                                iHei = MinSize.Height; 
                            }
                            else
                                m_trackingRect.Y = mousePos.Y;

                            m_trackingRect.Height = iHei;
                            if (locked)
                                m_trackingRect.Width = (int)(iHei * aspectRatioHelp);
                        }
                        lock_rect = m_handles[handle].LockRect;
                        // Right edge: the width is measured from the fixed left edge. A locked
                        // ratio sets the height, growing downward.
                        if (lock_rect.Width == 1)
                        {
                            int iWid = mousePos.X - m_trackingRect.Left;
                            if (iWid < MinSize.Width)
                                iWid = MinSize.Width;                                
                            m_trackingRect.Width = iWid;
                            if (locked)
                                m_trackingRect.Height = (int)(iWid / aspectRatioHelp);
                        }
                        // Bottom edge: the height is measured from the fixed top. A locked ratio
                        // changes the width and shifts X by the same amount, so the right edge
                        // stays fixed.
                        if (m_handles[handle].LockRect.Height == 1)
                        {
                            int iHei = mousePos.Y - m_trackingRect.Top;
                            if (iHei < MinSize.Height)
                                iHei = MinSize.Height;
                            m_trackingRect.Height = iHei;
                            if (locked)
                            {
                                int wid = (int)(iHei * aspectRatioHelp) - m_trackingRect.Width;
                                m_trackingRect.Width += wid;
                                m_trackingRect.X -= wid;
                            }
                        }
                        // Example: a free drag to 60x30 stores an aspect ratio of 2.0; a zero
                        // height leaves the ratio unchanged.
                        if (this.m_viewMode == EHandleViewMode.viewHandle && !KeepAspectRatio)
                        {
                            if (m_trackingRect.Height != 0)
                                AspectRatio = (float)m_trackingRect.Width / (float)m_trackingRect.Height;
                        }
                        if (m_viewMode == EHandleViewMode.viewClipHandle)
                        {
                            OnLimitClippingRect(ref m_trackingRect);
                        }
                        InitSizeHandles();
                        break;
               	case EHandleViewMode.viewRotateHandle:
			        break;
            }
            Modified = true;
		}

        protected virtual void OnLimitClippingRect(ref Rectangle trackingRect)
        {
        }

		//newSize is size by View
        public virtual void ReSizeItemBottomRight(Size newSize) // by cursor
        {
			// Sets the tracking size directly, keeping the top-left corner, and takes the new
			// proportions as the aspect ratio.
			m_trackingRect.Width  = newSize.Width;
			m_trackingRect.Height = newSize.Height;

			AspectRatio   = (float)newSize.Width / (float)newSize.Height;            
            InitSizeHandles();
            Modified = true;            
		}

        public void MoveTo(GraphView view, Point pt)
        {
            OnMoveTo(view, pt, true);
        }

        /// <summary>
        /// Places the tracking rectangle at pt and moves each movable child to the same offset from
        /// pt that it had from this item's committed top-left corner. Example: item at (10,10),
        /// child at (30,40) and target (100,100) give the child target (120,130).
        /// </summary>
        protected virtual void OnMoveTo(GraphView view, Point pt, bool explicitMove)
        {
            Point ptAnchor;
            Point offset;
            Point ptChild;
            m_trackingRect.Location = pt;
            ptAnchor = BoundingRect.Location;

            foreach (GraphItem child in Children)
            {
                if (child.CanMove)
                {
                    offset = new Point(child.BoundingRect.Location.X - ptAnchor.X, child.BoundingRect.Location.Y - ptAnchor.Y);
                    ptChild = new Point(offset.X + pt.X, offset.Y + pt.Y);
                    child.OnMoveTo(view, ptChild, false);
                }
            }
            Modified = true;
        }   
        
        public void MoveBy(GraphView view, Size delta)
        {
            OnMoveBy(view, delta, true);
        }

        protected virtual void OnMoveBy(GraphView view, Size delta, bool explicitMove)
        {
            // Shifts the tracking rectangle, then pushes it back when it would start left of or
            // above 0. The adjusted delta is passed to movable children so they keep their place
            // relative to this item.
            m_trackingRect.Offset(new Point(delta));

            //If the item is still not on the document (negative coords) we move it back up
            Rectangle brect = m_trackingRect;
            bool moveBackOnToDoc = false;
            Size moveBy = new Size(0, 0);
            if (brect.X < 0)
            {
                moveBy = new Size(-brect.X, 0);
                moveBackOnToDoc = true;
            }
            if (brect.Y < 0)
            {
                moveBy = new Size(moveBy.Width, -brect.Y);
                moveBackOnToDoc = true;
            }
            if (moveBackOnToDoc)
            {
                m_trackingRect.Offset(new Point(moveBy.Width, moveBy.Height));
                delta.Width += moveBy.Width;
                delta.Height += moveBy.Height;
            }

            foreach (GraphItem child in Children)
            {
                if (child.CanMove)
                {
                    child.OnMoveBy(view, delta, false);
                }
            }
        }

        /// <summary>
        /// Wraps MoveBy in a begin/commit pair, so the bounds, center, grips and relative position
        /// are all updated in one call.
        /// </summary>
        public void EditMoveBy(GraphView view, Size delta)
        {
            BeginPosChange(view, EPosChangeAction.changeBeginMove);
            MoveBy(view, delta);
            EndPosChange(view, EPosChangeAction.changeEndMove, this);
        }

        private bool CanSelectInView(GraphView view)
        {
            if (!CanSelect)
                return false;
            if (Parent != null)
                return true;
            return !view.IsSelected(Parent);
        }

		// ShowCoordinates(e,obj,m_trackingRect.Location);
        public virtual void BeginPosChange(GraphView view, EPosChangeAction action)
        {
            // Children start before the item itself, so every descendant has its own snapshot
            // before any tracking rectangle moves.
            foreach (GraphItem item in Children)
            {
                item.BeginPosChange(view, action);
            }
            OnPosChange(view, action, null);
        }

        /// <summary>
        /// Repaints the old area, centers the rotation point on the tracking rectangle, rebuilds
        /// the grips and commits through OnPosChange, before the children commit in turn. Centering
        /// first moves any animation path by the same delta, and SetBoundingRect then finds the
        /// center already in place.
        /// </summary>
        public virtual void EndPosChange(GraphView view, EPosChangeAction action, object sender)
        {
            view.Repaint(GetUpdateRect());
            SetRotationPoint(m_trackingRect);
            InitSizeHandles();
            OnPosChange(view, action, sender);
            foreach (GraphItem item in Children)
            {
                item.EndPosChange(view, action, sender);
            }
        }

        public virtual void CancelPosChange(GraphView view)
        {
            // Children are restored before the item, mirroring BeginPosChange.
            foreach (GraphItem item in Children)
            {
                item.CancelPosChange(view);
            }
            OnPosChange(view, EPosChangeAction.changeCancel, null);
        }

        /// <summary>
        /// Begin actions copy the committed bounds into both the tracking and the saved rectangle.
        /// Ending a move commits the tracking rectangle and refreshes the relative center for items
        /// not directly under the root. Ending a size or clip action delegates to ChangeSize or
        /// ChangeClipping, repaints and moves the label. Cancel restores the saved bounds.
        /// </summary>
        public virtual void OnPosChange(GraphView view, EPosChangeAction posaction, object info)
        {
            switch (posaction)
            {
                case EPosChangeAction.changeBeginMove:
                    m_posChanging = true;
                    m_trackingRect = m_saveRect = BoundingRect;
                    break;
                case EPosChangeAction.changeEndMove:
                    m_posChanging = false;
                    BoundingRect = m_trackingRect;
                    // Repaints a second time after the commit, to cover the new position.
                    view.Repaint(GetUpdateRect());
                    if (this.Parent != this.RootItem)
                        SetFactorPosRel();
                    Modified = true;
                    break;

                case EPosChangeAction.changeBeginSize:
                case EPosChangeAction.changeBeginClip:
                    m_posChanging = true;
                    m_trackingRect = m_saveRect = BoundingRect;
                    break;
                case EPosChangeAction.changeEndSize:
                case EPosChangeAction.changeEndClip:
                    if (posaction == EPosChangeAction.changeEndSize)
                        ChangeSize(view);
                    else
                        ChangeClipping(view, m_trackingRect);
                    //call InitSizeHandles() is unneeded
                    view.Repaint(GetUpdateRect());
                    RefreshLabelPosition(view);
                    m_posChanging = false;
                    Modified = true;
                    break;

                case EPosChangeAction.changeCancel:
                    m_posChanging = false;
                    BoundingRect = m_saveRect;
                    break;
            }
        }

        public virtual void OnSelectPrepareMove() // called view OnLButtonDown, when selected item is prepared for moving
        {
            ;
        }

        /// <summary>
        /// The item being resized commits its tracking rectangle, centers itself on it and scales
        /// its real size. A child whose own rectangle did not change is only resized when the
        /// current selection resizes children. It then scales its real size by the parent's factor,
        /// re-centers from its relative position in the parent's unrotated bounds, and rebuilds its
        /// bounds from center and size.
        /// </summary>
        protected virtual void ChangeSize(GraphView view)
        {
			UpdateScaleFactor(view);
            if (!IsEqual(m_trackingRect))
            {
                // Written straight to m_rect, bypassing SetBoundingRect, so the real size is
                // scaled below rather than overwritten with the envelope.
                m_rect = m_trackingRect;
                SetRotationPoint(BoundingRectF);
                UpdateAspectRatio();
                ScaleItemRealSize();
            }
            else if (view.GetSelection.ResizeChildren)
            {
                ScaleItemRealSize();
                ResetRotationPointFromFactorPosRel();
                if (IsRotated)
                    BoundingRectF = GetBoundsRotated(BoundingRectFNoneRotated);
                else
                    SetBoundsFromRotatePointAndRealSize();
            }
        }
        protected virtual void ChangeClipping(GraphView view, Rectangle trackingRect)
        {
            return;
        }

        /// <summary>
        /// Example: center (100,60) and real size 40x20 give bounds (80,50,40,20).
        /// </summary>
        public void SetBoundsFromRotatePointAndRealSize()
        {
            float left = m_rotPoint.X - m_realSize.Width / 2;
            float top = m_rotPoint.Y - m_realSize.Height / 2;
            float width = m_realSize.Width;
            float height = m_realSize.Height;
            BoundingRectF = new RectangleF(left, top, width, height);
        }

        /// <summary>
        /// Example: factors (0.25,0.5) in parent bounds (0,0,400,200) put the center at (100,100)
        /// before the bounds are rebuilt.
        /// </summary>
        public void SetBoundsFromRotatePointAndFactorPosRel(Rectangle parentBounds)
        {
            RotationCenter = new PointF(parentBounds.X + (float)FactorPosRel.X * parentBounds.Width, parentBounds.Y + (float)FactorPosRel.Y * parentBounds.Height);
            SetBoundsFromRotatePointAndRealSize();
        }

        /// <summary>
        /// Example: a selected 100x50 item dragged to 200x50 gets factor (2,1). Integer tracking
        /// sizes are divided by float bounds, so the ratio keeps its fraction.
        /// </summary>
        private void UpdateScaleFactor(GraphView view)
        {
			if (this == view.GetSelection || (view.GetSelection is GraphItemSelectionNet))
			{
				// It's being explicitly resized, or we are in the selection net, which is resizing since resize children is true
				// in this case factor is current size / orginal size
	            ScaleFactor = new SizeF(m_trackingRect.Width / m_rect.Width, m_trackingRect.Height / m_rect.Height);
			}
			else
			{
				// the parent must have been explicitly resized, because this does not have tracking info
				// so, ask the parent about the factor it used
	            ScaleFactor = Parent.ScaleFactor;
			}
        }

        private void ScaleItemRealSize()
        {
            SizeF oldSize = RealSize;
            RealSize = ScaleSize(oldSize, ScaleFactor);
        }

        /// <summary>
        /// Uses the parent's unrotated bounds. It does nothing without a parent or when those
        /// bounds have no area.
        /// </summary>
        private void ResetRotationPointFromFactorPosRel()
        {
            if (Parent == null)
                return;
            RectangleF parentBounds = Parent.BoundingRectFNoneRotated;
            if (parentBounds.IsEmpty)
                return;
            RotationCenter = new PointF(parentBounds.X + (float)FactorPosRel.X * parentBounds.Width, parentBounds.Y + (float)FactorPosRel.Y * parentBounds.Height);
        }

        protected SizeF ScaleSize(SizeF size, SizeF factor)
        {
            SizeF result = new SizeF(size.Width, size.Height);
            result.Width *= factor.Width;
            result.Height *= factor.Height;
            return result;
        }

        public void UpdateAspectRatio()
        {
            AspectRatio = m_rect.Width / m_rect.Height;
        }

        #region Grouping

        // UpdateGroup is called:
        // when an object is first created
        // when either the item or one of its children changes size
        //    which is called by:
        //       when a line is passed through the member
        //       when scenario is opened and obj is loaded (by DeserializationComplete)
        // to reset which object holds it
        public void UpdateGroup(bool updateChildren)
        {
            // Ignore the member label object ....
            // Members (characters) are considered invisible.
            if (this is GraphItemLabel)
                return;
            
            // This function will do all the reparenting.

            GraphItem root = RootItem;
            if (root == null)
                return;

            // Asks the root for the group that best overlaps this item. AddObject to that group
            // also detaches the item from its previous parent, and a null result leaves the parent
            // unchanged.
            GraphItem parent = root.FindPotentialParentFor(this);
            if (parent != null)
                parent.AddObject(this);

            if (updateChildren)
            {
                // all the other children of the root are "potential children" of this item

                ArrayList children = root.FindPotentialChildren(this);

                // "actual children" are no longer potential (because they're already in our children list)
                // unless we're a group (you should never remove descendends of groups.)
                foreach (GraphItem child in Children)
                {
                    // An overlapping child of a group stays where it is. Any other current child
                    // joins the potential children in the queue, and each queued item then chooses
                    // its own best parent without recursing further.
                    if (IsGroup && Intersects(child))
                        children.Remove(child);
                    else if (!children.Contains(child))
                        children.Add(child);
                }

                foreach (object oChild in children)
                {           
                    GraphItem gbmChild = oChild as GraphItem;
                    gbmChild.UpdateGroup(false);
                }
            }

            GraphView lastView = AppData.ViewAct;
            if (lastView != null)
                lastView.Repaint(GetUpdateRect()); // need this to make parent draw child 
        }

        // FindPotentialParentFor lives with the parent.
        // It recurses through its children, looking for a better parent than itself.
        // Its possible for it to return null, which means that there is no better parent than this item.
        private GraphItem FindPotentialParentFor(GraphItem item)
        {
            // Non-groups end the search. A candidate found deeper in the tree replaces this item,
            // so the innermost overlapping group wins, and among the children's candidates
            // IsBetterParent decides.
            if (item == null || item == this || !IsGroup)
                return null;
            
            GraphItem best = null;
            if (IsPotentialParentFor(item))
                best = this;

            GraphItem childBest = null;
            foreach (GraphItem child in Children)
            {
                GraphItem cand = child.FindPotentialParentFor(item);
                if (cand != null && item.IsBetterParent(childBest, cand))
                    childBest = cand;
            }

            if (childBest != null)
                best = childBest;

            return best;
        }

        /// <summary>
        /// Rejects this item when it lies inside item's own subtree, which would create a cycle. It
        /// also rejects it when it does not overlap item, or when it lies entirely inside item.
        /// </summary>
        private bool IsPotentialParentFor(GraphItem item)
        {
            if (!IsGroup)
                return false;
            
            if (IsDescendingFrom(item))
                return false;

            if (!Intersects(item))
                return false;        
    
            if (item.Includes(this))
                return false;

            return true;
        }

        /// <summary>
        /// Prefers the item's current parent, so the item does not hop between groups that overlap
        /// it. Otherwise the candidate with the larger overlap area wins. Example: overlaps of 40
        /// and 60 square units choose the 60 one, and a tie keeps the old candidate.
        /// </summary>
        private bool IsBetterParent(GraphItem oldParent, GraphItem newParent)
        {
            if (newParent == null)
                return false;

            if (oldParent == null)
                return true;

            if (oldParent == m_parent)
                return false;

            if (newParent == m_parent)
                return true;

            Rectangle childRect = BoundingRect;
            Rectangle oldIntersect = oldParent.BoundingRect;
            Rectangle newIntersect = newParent.BoundingRect;
            oldIntersect.Intersect(childRect);
            newIntersect.Intersect(childRect);

            if (newIntersect.Width * newIntersect.Height > oldIntersect.Width * oldIntersect.Height)
                return true;

            return false;
        }
 
        // FindPotentialChildren loops through each one of the children of this object
        // and calls GetPotentialChildren.
        private ArrayList FindPotentialChildren(GraphItem item)
        {
            ArrayList listItem = new ArrayList();

            foreach (GraphItem child in Children)
                item.GetPotentialChildren(child, listItem);

            return listItem;
        }

        // GetPotentialChildren is a potential child of "this" object, which is being called on grandchild of to-be-parent
        // Which means it is not a child object, but rather an object that should become a child of the to be parent object
        // which is represented by the object that is calling this method
        // GetPotentialChild loops through all its descendents (depth first) and if it happend to be the item that is being updated
        // or that potential child intersects with that parent object, but does not include it (see IntersectItem for more details)
        // add it to the list of potential children.  If not, it may or my not have potential children.
        private void GetPotentialChildren(GraphItem potentialChild, ArrayList listItem)
        {
            // A match is not descended into, so only the topmost overlapping item of each branch
            // is listed.
            if (potentialChild != this && potentialChild.Intersects(this) && !potentialChild.Includes(this))
            { 
                listItem.Add(potentialChild); 
                return;
            }

            foreach (GraphItem child in potentialChild.Children)
                GetPotentialChildren(child, listItem);
        }

        /// <summary>
        /// True when this item is item itself or anywhere in item's subtree, searched depth first.
        /// </summary>
        private bool IsDescendingFrom(GraphItem item)
        {
            if (item == this)
                return true;

            foreach (GraphItem child in item.Children)
            {
                if (IsDescendingFrom(child))
                    return true;
            }
            return false;
        }
                
        #endregion

        private bool IsEqual(Rectangle rect)
        {
            return BoundingRect.Equals(rect);
        }

        // Function that returns cursor to be used where mouse is pointing
        public virtual Cursor GetHandleCursor(int Handle)
        {
            // Clip mode and unknown modes use the default cursor; the index is zero-based.
            switch (m_viewMode)
            {
                case EHandleViewMode.viewHandle:
                    return m_handles[Handle].CurrentCursor;
                case EHandleViewMode.viewRotateHandle:
                    return m_rHandles[Handle].CurrentCursor;
                case EHandleViewMode.viewClipHandle:
                default:
                    return Cursors.Default;
            }
        }

        /// <summary>
        /// Collects items whose whole bounds lie inside logRect. Labels are skipped together with
        /// everything below them.
        /// </summary>
        public void ObjectAt(RectangleF logRect, ref List<GraphItem> listObj)
        {
            if (this is GraphItemLabel) return;

            if (logRect.Contains(BoundingRect))
                listObj.Add(this);

            foreach (GraphItem child in Children)
                child.ObjectAt(logRect, ref listObj);
        }

        // Intersects determines if the two objects intersect by more than just their parent apex
        public virtual bool Intersects(GraphItem item)
        {
            Rectangle itemBound = item.BoundingRect;
            Rectangle bound = this.BoundingRect;

            // Rectangles that only touch along an edge do not count, because
            // Rectangle.IntersectsWith requires a shared area.
            return bound.IntersectsWith(itemBound);
        }

        //includes determines if "this" encompasses the given item.
        public virtual bool Includes(GraphItem item)
        {
            // The root is never considered included. For other items, containment includes shared
            // edges.
            if (item.IsRootItem)
                return false;

            return BoundingRect.Contains(item.BoundingRect);
        }
        
        /// <summary>
        /// True when at least one point lies inside the bounds; an empty array gives false.
        /// </summary>
        private bool ContainsOnePoint(Point[] pArray)
        {
            if (pArray.Length == 0)
                return false;

            Rectangle bounds = BoundingRect;
            foreach (Point p in pArray)
            {
                if (bounds.Contains(p))
                    return true;
            }
            return false;
        }

        // Size Handle initialization
        protected void InitSizeHandles()
        {
            // Grips are laid out in device pixels when a view is active and in world units
            // otherwise. Clip mode never locks the aspect ratio.
            Rectangle rectDevice = BoundingRect;
            if(AppData.ViewAct != null)
                rectDevice = DrawMetrics.FromActiveView.World2Device(BoundingRect);
            bool keepAspectRatio = m_viewMode != EHandleViewMode.viewClipHandle && KeepAspectRatio;
            m_handles = GetSizeHandles(m_sizeHandle, rectDevice, keepAspectRatio).ToArray();
        }


        /// <summary>
        /// Builds eight grips clockwise from the top-left corner: 0 top-left, 1 top-center, 2
        /// top-right, 3 right-middle, 4 bottom-right, 5 bottom-center, 6 bottom-left, 7
        /// left-middle. The alignments push every grip outside the bounds. Edge grips unlock their
        /// own edge. A corner unlocks both of its edges when free, but only one when the ratio is
        /// kept, and MoveHandleTo derives the other from the aspect ratio.
        /// </summary>
        public static List<ItemHandle> GetSizeHandles(Size sizeHandle, Rectangle boundsDevice, bool keepAspectRatio)
        {
            List<ItemHandle> list = new List<ItemHandle>();
            ItemHandle handle;

            // Example: device bounds (100,100,60,40) with 6x6 grips put this grip's square at
            // (94,94), just outside the corner.
            handle = new ItemHandle(boundsDevice.Location, sizeHandle);
            handle.HorizontalAlignment = ItemHandle.HAlignment.Right;
            handle.VerticalAlignment = ItemHandle.VAlignment.Bottom;
            handle.CurrentCursor = Cursors.SizeNWSE;
            handle.UnlockX();
            if (!keepAspectRatio)
                handle.UnlockY();
            list.Add(handle);

            Point loc = boundsDevice.Location;
            handle = new ItemHandle(new Point(loc.X + boundsDevice.Width / 2, boundsDevice.Location.Y), sizeHandle);
            handle.HorizontalAlignment = ItemHandle.HAlignment.Center;
            handle.VerticalAlignment = ItemHandle.VAlignment.Bottom;
            handle.CurrentCursor = Cursors.SizeNS;
            handle.UnlockY();
            list.Add(handle);

            loc = boundsDevice.Location;
            handle = new ItemHandle(new Point(loc.X + boundsDevice.Width, boundsDevice.Location.Y), sizeHandle);
            handle.HorizontalAlignment = ItemHandle.HAlignment.Left;
            handle.VerticalAlignment = ItemHandle.VAlignment.Bottom;
            handle.CurrentCursor = Cursors.SizeNESW;
            handle.UnlockY();
            if (!keepAspectRatio)
                handle.UnlockWidth();
            list.Add(handle);

            loc = boundsDevice.Location;
            handle = new ItemHandle(new Point(loc.X + boundsDevice.Width, boundsDevice.Location.Y + boundsDevice.Height / 2), sizeHandle);
            handle.HorizontalAlignment = ItemHandle.HAlignment.Left;
            handle.VerticalAlignment = ItemHandle.VAlignment.Center;
            handle.CurrentCursor = Cursors.SizeWE;
            handle.UnlockWidth();
            list.Add(handle);

            loc = boundsDevice.Location;
            handle = new ItemHandle(new Point(loc.X + boundsDevice.Width, boundsDevice.Location.Y + boundsDevice.Height), sizeHandle);
            handle.HorizontalAlignment = ItemHandle.HAlignment.Left;
            handle.VerticalAlignment = ItemHandle.VAlignment.Top;
            handle.CurrentCursor = Cursors.SizeNWSE;
            handle.UnlockWidth();
            if (!keepAspectRatio)
                handle.UnlockHeight();
            list.Add(handle);

            loc = boundsDevice.Location;
            handle = new ItemHandle(new Point(loc.X + boundsDevice.Width / 2, boundsDevice.Location.Y + boundsDevice.Height), sizeHandle);
            handle.HorizontalAlignment = ItemHandle.HAlignment.Center;
            handle.VerticalAlignment = ItemHandle.VAlignment.Top;
            handle.CurrentCursor = Cursors.SizeNS;
            handle.UnlockHeight();
            list.Add(handle);

            loc = boundsDevice.Location;
            handle = new ItemHandle(new Point(loc.X, boundsDevice.Location.Y + boundsDevice.Height), sizeHandle);
            handle.HorizontalAlignment = ItemHandle.HAlignment.Right;
            handle.VerticalAlignment = ItemHandle.VAlignment.Top;
            handle.CurrentCursor = Cursors.SizeNESW;
            handle.UnlockHeight();
            if (!keepAspectRatio)
                handle.UnlockX();
            list.Add(handle);

            loc = boundsDevice.Location;
            handle = new ItemHandle(new Point(loc.X, boundsDevice.Location.Y + boundsDevice.Height / 2), sizeHandle);
            handle.HorizontalAlignment = ItemHandle.HAlignment.Right;
            handle.VerticalAlignment = ItemHandle.VAlignment.Center;
            handle.CurrentCursor = Cursors.SizeWE;
            handle.UnlockX();
            list.Add(handle);

            return list;
        }

        /// <summary>
        /// Puts the rotation center in the middle of the given bounds. Going through RotationCenter
        /// shifts any animation path along with it.
        /// </summary>
        protected virtual void SetRotationPoint(RectangleF bounds)
        {
            RotationCenter = new PointF(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
        }

		// boundsNoneRotated relative to m_rotPoint
        protected RectangleF GetBoundsRotated(RectangleF boundsNoneRotated)
        {
	        // Rotates the four corners about the rotation center by the item's angle, as it is
	        // drawn, and returns their axis-aligned envelope truncated to whole units. Example: a
	        // 100x50 rectangle at 90 degrees becomes a 50x100 envelope around the same center; at
	        // 45 degrees it becomes about 106x106.
	        PointF[] points = new PointF[4];
	        points[0].X = boundsNoneRotated.X;
	        points[0].Y = boundsNoneRotated.Y;
	        points[1].X = boundsNoneRotated.Right;
	        points[1].Y = boundsNoneRotated.Y;
	        points[2].X = boundsNoneRotated.Right;
	        points[2].Y = boundsNoneRotated.Bottom;
	        points[3].X = boundsNoneRotated.X;
	        points[3].Y = boundsNoneRotated.Bottom;
	
	        using (Matrix matrix = new Matrix())
	        {
		        matrix.RotateAt(-m_angle, m_rotPoint);
		        matrix.TransformPoints(points);
		
		        float left=points[0].X;
		        float right=points[0].X;
	            float top=points[0].Y;
		        float bottom=points[0].Y;
		        for(int i = 1; i < 4; i++)
		        {
		            left   = Math.Min(points[i].X, left);
		            top    = Math.Min(points[i].Y, top);
			  
			        right  = Math.Max(points[i].X, right);
			        bottom = Math.Max(points[i].Y, bottom);
		        }
		        return new Rectangle((int)left, (int)top, (int)(right-left),(int)(bottom-top));
	        }
        }

        private RectangleF GetBoundsNoneRotated(SizeF realItemSize)
	    {
		    // The real-size rectangle centered on the rotation center.
		    return new RectangleF(m_rotPoint.X - realItemSize.Width / 2, m_rotPoint.Y - realItemSize.Height / 2, realItemSize.Width, realItemSize.Height);
	    }

        /// <summary>
        /// Recovers the unrotated size from the envelope. Right angles keep or swap width and
        /// height. Other angles divide the rotated top-left corner's offset from an envelope edge
        /// by the sine of the matching angle, and the aspect ratio gives the other dimension.
        /// Example at 30 degrees: a corner 50 units below the top gives width 50 / sin 30° = 100,
        /// and ratio 2 gives height 50. Angles outside 0–359 give an empty size.
        /// </summary>
        protected SizeF GetRealItemSize()
        {
            if (RotationAngle == 0 || RotationAngle == 180)
                return m_rect.Size;
            
            else if (RotationAngle == 90 || RotationAngle == 270)
            {
                return new SizeF(m_rect.Height, m_rect.Width);
            }

            float realWidth = 0;
            float realHeight = 0;
            float aspect = AspectRatio;

            if (RotationAngle > 0 && RotationAngle < 90)
            {
                PointF rotPoint = LocationRotated;
                realWidth = (float)((rotPoint.Y - BoundingRectF.Y) / Math.Sin(Helpers.Grad2Rad(RotationAngle)));
                realHeight = realWidth / aspect;
            }
            else if (RotationAngle > 90 && RotationAngle < 180)
            {
                PointF rotPoint = LocationRotated;
                realWidth = (float)((rotPoint.X - BoundingRectF.X) / Math.Sin(Helpers.Grad2Rad(RotationAngle - 90)));
                realHeight = realWidth / aspect;
            }
            else if (RotationAngle > 180 && RotationAngle < 270)
            {
                PointF rotPoint = LocationRotated;
                realHeight = (float)((rotPoint.Y - BoundingRectF.Y) / Math.Sin(Helpers.Grad2Rad(270 - RotationAngle)));
                realWidth = realHeight * aspect;
            }
            else if (RotationAngle > 270 && RotationAngle < 360)
            {
                realHeight = (float)((LocationRotated.X - BoundingRectF.X) / Math.Sin(Helpers.Grad2Rad(360 - RotationAngle)));
                realWidth = realHeight * aspect;
            }
            return new SizeF(realWidth, realHeight);
        }

        /// <summary>
        /// In resize mode, widens or heightens the bounds so that width over height matches
        /// AspectRatioOrg again, keeping the center. Example: 100x100 with original ratio 2.0
        /// becomes 200x100 shifted 50 left, and 200x50 becomes 200x100 shifted 25 up. With downsize
        /// set, or with equal ratios, the bounds are unchanged.
        /// </summary>
        public void ScaleCompensation(float AspectRatioAct, float AspectRatioOrg, bool downsize)
        {
            Rectangle brect = BoundingRect;
            int wid = brect.Width;
            int hei = brect.Height;
            int widOfs = 0;
            int heiOfs = 0;
            if (downsize) //for original size
            {
                if (AspectRatioAct > AspectRatioOrg) //symbol too high
                {
                    return;
                }
                else if (AspectRatioAct < AspectRatioOrg) //symbol too broad
                {
                    return;
                }
            }
            else //resize => ratio has correct size
            {
                if (AspectRatioAct > AspectRatioOrg) //symbol to high
                {
                    //symbol should be wider
                    //calculate height
                    heiOfs = (int)(brect.Width / AspectRatioOrg - brect.Height);
                    hei += heiOfs;
                    wid = (int)(hei * AspectRatioOrg);
                    widOfs = wid - brect.Width;
                }
                else if (AspectRatioAct < AspectRatioOrg) //symbol too broad
                {
                    //calculate width
                    widOfs = (int)(brect.Height * AspectRatioOrg - brect.Width);
                    wid += widOfs;
                    hei = (int)(wid / AspectRatioOrg);
                    heiOfs = hei - brect.Height;
                }
                BoundingRect = new Rectangle(brect.X - widOfs / 2, brect.Y - heiOfs / 2, wid, hei);
            }
        }

        /// <summary>
        /// Places four grips just outside the corners, in the order top-left, top-right,
        /// bottom-right, bottom-left. They use the world bounds directly, without the device
        /// conversion the size grips go through.
        /// </summary>
        protected void InitRotationHandles()
        {
            m_rHandles = new RotateHandle[m_maxRHandles];
            m_rHandles[0] = new RotateHandle(BoundingRect.Location, m_sizeHandle);
            m_rHandles[0].HorizontalAlignment = RotateHandle.HAlignment.Right;
            m_rHandles[0].VerticalAlignment = RotateHandle.VAlignment.Buttom;

            m_rHandles[1] = new RotateHandle(new Point(BoundingRect.Location.X + BoundingRect.Width, BoundingRect.Location.Y), m_sizeHandle);
            m_rHandles[1].HorizontalAlignment = RotateHandle.HAlignment.Left;
            m_rHandles[1].VerticalAlignment = RotateHandle.VAlignment.Buttom;

            m_rHandles[2] = new RotateHandle(new Point(BoundingRect.Location.X + BoundingRect.Width, BoundingRect.Location.Y + BoundingRect.Height), m_sizeHandle);
            m_rHandles[2].HorizontalAlignment = RotateHandle.HAlignment.Left;
            m_rHandles[2].VerticalAlignment = RotateHandle.VAlignment.Top;

            m_rHandles[3] = new RotateHandle(new Point(BoundingRect.Location.X, BoundingRect.Location.Y + BoundingRect.Height), m_sizeHandle);
            m_rHandles[3].HorizontalAlignment = RotateHandle.HAlignment.Right;
            m_rHandles[3].VerticalAlignment = RotateHandle.VAlignment.Top;
        }
        #endregion

        #region Object methods ------------------------------------------------------

        public virtual Cursor GetObjectCursor() { return m_cursor; }

        /// <summary>
        /// Deletes the animation and marks the parent modified; the item must still have a parent
        /// when this is called.
        /// </summary>
        public virtual void BeforeRemove()
        {
            if (Animation != null)
            {
                Animation.Delete();
            }
            Parent.Modified = true;
        }
		
	    public void UpdateLabelPosition()
        {
            GraphItemLabel label = Label;
            if (label != null)
                label.CalcBoundingRect();
        }

        /// <summary>
        /// Repaints the label's old area, recomputes its position, then repaints the new area. Both
        /// repaints are skipped while the label is hidden.
        /// </summary>
        private void RefreshLabelPosition(GraphView view)
        {
        	GraphItemLabel label = Label;
        	if (label != null)
			{
				if (ShowLabel)
					view.Repaint(label.GetUpdateRect()); 
				label.CalcBoundingRect();
	        	if (ShowLabel)
				    view.Repaint(label.GetUpdateRect());
			} 
	        return;
		}

        public void RepaintItem(GraphView view)
        {
            view.Repaint(GetUpdateRect());
        }

		/// <summary>
		/// Sets an absolute angle without moving children or turning child symbols.
		/// </summary>
		public void Rotate(int angle)
        {
            Rotate(angle, false, false);
        }

        /// <summary>
        /// Example: an angle of 350 rotated by 20 becomes 10, and the children are moved around
        /// this item's center.
        /// </summary>
        public virtual void RotateBy(int angle, bool rotateChildSymbols)
        {
            int normalizedAngle = NormalizeAngle(m_angle + angle);
            Rotate(normalizedAngle, rotateChildSymbols, true);
        }

        /// <summary>
        /// Example: -30 gives 330, 450 gives 90, and 360 gives 0.
        /// </summary>
        public static int NormalizeAngle(int angle)
		{
            int normalizedAngle = angle;
		    while (normalizedAngle < 0)
		    	normalizedAngle += 360;
		    normalizedAngle = normalizedAngle % 360;
		    return normalizedAngle;
		}
        
        /// <summary>
        /// Acts only on rotatable items. It derives the unrotated rectangle from the real size,
        /// recomputing the real size first when it is empty. It sets the angle, replaces the
        /// bounds, tracking and saved rectangles with the rotated envelope, and records where the
        /// rotated top-left corner lies. With recursive set, each rotatable descendant swings
        /// around this center by the angle difference. Lines, and other symbols when asked, also
        /// turn non-recursively, since the descendant list already covers deeper levels.
        /// </summary>
        public virtual void Rotate(int angle, bool rotateChildSymbols, bool recursive)
        {
            // rotate the item by angle
            // recursively call rotate to rotate the children and its children

            int oldAngle;
            PointF rotLoc;

            if (CanRotate)
            {
                // calculate the real unrotated bounding rectangle from the rotated one
                if (RealSize == SizeF.Empty)
                    RealSize = GetRealItemSize();
                RectangleF noneRotatedBounds = GetBoundsNoneRotated(RealSize);
                rotLoc = new PointF(noneRotatedBounds.X, noneRotatedBounds.Y);

                // backup old angle
                oldAngle = m_angle;
                m_angle = angle;

                // set new bounding rect based on angle
                BoundingRectF = GetBoundsRotated(noneRotatedBounds);
                // also update the backup rect
                m_trackingRect = m_saveRect = BoundingRect;
                
                // calculate new factor of rotation location
                PointF point = RotatePoint(rotLoc, m_angle, m_rotPoint);
                // Fractions inside the new envelope, read back through LocationRotated when the
                // real size has to be recovered.
                m_factorRotLocRel.X = (point.X - m_rect.X) / m_rect.Width;
                m_factorRotLocRel.Y = (point.Y - m_rect.Y) / m_rect.Height;

                // recursively call this function to rotate all children
                int deltaAngle = angle - oldAngle;
                if (recursive)
                {
                    foreach (GraphItem child in this.ChildrenRecursive)
                    {
                        if (child.CanRotate)
                        {
                            child.RotateLocation(deltaAngle, m_rotPoint);
                            if (rotateChildSymbols ||  child is GraphItemLine)
                                child.Rotate(child.RotationAngle + deltaAngle, rotateChildSymbols, false);
                        }
                    }
                }

                AspectRatio = m_rect.Width / m_rect.Height;
                UpdateLabelPosition();

                Modified = true;
            }
        }

        /// <summary>
        /// Rotates by -angle to match how items are drawn. Example: (10,0) about the origin at 90
        /// degrees gives (0,-10), which is upward on screen.
        /// </summary>
        protected static PointF RotatePoint(PointF rotLoc, int angle, PointF rotCenter)
        {
            PointF[] p = { rotLoc };

            using (Matrix matrix1 = new Matrix())
            {
                matrix1.RotateAt(-angle, rotCenter);
                matrix1.TransformPoints(p);
            }

            return p[0];
        }

        /// <summary>
        /// Moves only the item's center around another point and leaves its own angle unchanged.
        /// The bounds are rebuilt from the new center, and the relative position in the parent is
        /// refreshed.
        /// </summary>
        protected virtual void RotateLocation(int angle, PointF rotPoint)
        {
            RotationCenter = RotatePoint(m_rotPoint, angle, rotPoint);
            if (IsRotated)
            {
                BoundingRectF = GetBoundsRotated(BoundingRectNoneRotated);                
            }
            else
            {
                SetBoundsFromRotatePointAndRealSize();            
            }

            // also update the backup rect
            m_trackingRect = m_saveRect = BoundingRect;

            AspectRatio = m_rect.Width / m_rect.Height;
            UpdateLabelPosition();
            SetFactorPosRel();
            Modified = true;
        }

        /// <summary>
        /// Toggles this item's mirror flags. With recursive set, it then mirrors each descendant's
        /// position about this item's rotation center, in the item's rotated frame. A zero flag or
        /// a non-flippable item leaves everything unchanged.
        /// </summary>
        public void Flip(FlipStates flip, bool recursive)
        {
            if (!CanFlip || flip == 0)
                return;
            FlipItem(flip);

            // flip all children
            if (recursive)
            {
                foreach (GraphItem child in this.ChildrenRecursive)
                    child.FlipChild(flip, m_rotPoint, m_angle);
            }

            Modified = true;
        }

        protected virtual void FlipItem(FlipStates flip)
        {
            UpdateFlipStates(flip);
        }

        protected void UpdateFlipStates(FlipStates flip)
        {
            m_flipStates ^= flip;
        }

        /// <summary>
        /// Un-rotates the center into the flipping item's frame, mirrors it about flipPoint, and
        /// rotates it back. Example without rotation: a horizontal flip about X 100 moves a center
        /// at 130 to 70, so a 20-wide rectangle's left edge goes from 120 to 60. Children that
        /// cannot flip still move, but keep their flags.
        /// </summary>
        protected virtual void FlipChild(FlipStates flip, PointF flipPoint, int angle)
        {
            // rotate view center point by -angle
            RectangleF rect = BoundingRectF;
            PointF center = new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
            if (angle != 0)
            {
                center = RotatePoint(center, -angle, flipPoint);
            }

            // flip horz or vert point
            if ((flip & FlipStates.Horz) != 0)
            {
                center.X = 2f * flipPoint.X - center.X;
            }
            if ((flip & FlipStates.Vert) != 0)
            {
                center.Y = 2f * flipPoint.Y - center.Y;
            }

            // rotate point by angle
            if (angle != 0)
            {
                center = RotatePoint(center, angle, flipPoint);
            }

            // apply new center point to rect
            if (angle != 0 || (flip & FlipStates.Horz) != 0)
                rect.X = center.X - rect.Width / 2;
            if (angle != 0 || (flip & FlipStates.Vert) != 0)
                rect.Y = center.Y - rect.Height / 2;

            BoundingRectF = rect;
            SetRotationPoint(BoundingRectF);

            SetFactorPosRel();
            UpdateLabelPosition();

            if (CanFlip)
                UpdateFlipStates(flip);

            Modified = true;
        }
        #endregion

        #region Item general commands -----------------------------------------------------------
        public void ShowProperties()
        {
            ShowProperties(EditPropertiesMode.Normal);
        }

        /// <summary>
        /// Opens the edit dialog with this item's property pages. If the pages cannot be added, the
        /// dialog is not shown.
        /// </summary>
        public virtual void ShowProperties(EditPropertiesMode mode)
        {
            using (new BusyClass())
            using(FormEdit form = new FormEdit(mode))
            {
                if (!form.AddPages(ItemPanels))
                    return;

                form.GetProperty(this);
                form.ShowDialog();
            }
        }

        /// <summary>
        /// Default action of an item; subclasses may replace it.
        /// </summary>
        public virtual void Action()
        {
            ShowProperties();
        }

        /// <summary>
        /// Z-order commands act on the parent's list; an item without a parent reports false.
        /// </summary>
        public bool MoveUp()
        {
            return (Parent != null && Parent.MoveUp(this));
        }

        public bool MoveDown()
        {
            return (Parent != null && Parent.MoveDown(this));
        }

        public bool MoveTop()
        {
            return (Parent != null && Parent.MoveTop(this));
        }

        public bool MoveBottom()
        {
            return (Parent != null && Parent.MoveBottom(this));
        }

        /// <summary>
        /// Swaps the item one step back in drawing order. Both the item and the neighbor now at
        /// index+1 are marked modified, because their saved zorder is their list index. Example:
        /// [A,B,C] with C gives [A,C,B], marking C and B. The first child cannot move down.
        /// </summary>
        private bool MoveDown(GraphItem item)
        {
            int index = Children.IndexOf(item);
            if (index <= 0)
                return false;
            --index;
            m_children.Remove(item);
            m_children.Insert(index, item);

            GraphView view = AppData.DocMgr.ActiveView;
            if (view != null)
                view.Repaint(item.GetUpdateRect());

            item.Modified = true;
            Children[index + 1].Modified = true;
            return true;
        }

        /// <summary>
        /// Moves the item one step forward. The last child cannot move up, and both the item and
        /// the neighbor it passed are marked modified.
        /// </summary>
        private bool MoveUp(GraphItem item)
        {
            int index = Children.IndexOf(item);
            if (index < 0 || index >= (Children.Count - 1))
                return false;
            ++index;
            m_children.Remove(item);
            m_children.Insert(index, item);

            GraphView view = AppData.DocMgr.ActiveView;
            if (view != null)
                view.Repaint(item.GetUpdateRect());

            item.Modified = true;
            Children[index - 1].Modified = true;
            return true;
        }

        /// <summary>
        /// Moves the item to index 0, drawn first. Every child from 0 up to the old index has
        /// shifted, so all of them are marked modified.
        /// </summary>
        private bool MoveBottom(GraphItem item)
        {
            int index = Children.IndexOf(item);
            if (index <= 0)
                return false;

            m_children.Remove(item);
            m_children.Insert(0, item);

            GraphView view = AppData.DocMgr.ActiveView;
            if (view != null)
                view.Repaint(item.GetUpdateRect());

            for (; index >= 0; --index)
                Children[index].Modified = true;

            return true;
        }

        /// <summary>
        /// Appends the item at the end, so it is drawn last. Every child from the old index to the
        /// end is marked modified.
        /// </summary>
        private bool MoveTop(GraphItem item)
        {
            int index = Children.IndexOf(item);
            if (index < 0 || index >= (Children.Count - 1))
                return false;
            m_children.Remove(item);
            m_children.Add(item);

            GraphView view = AppData.DocMgr.ActiveView;
            if (view != null)
                view.Repaint(item.GetUpdateRect());

            do
                Children[index].Modified = true;
            while (++index < Children.Count);

            return true;
        }

        /// <summary>
        /// Stores a detached deep copy under the type's full name, with auto-conversion allowed, so
        /// later edits to the original do not change what was copied.
        /// </summary>
        protected void SetClipBoardDataGraphItem(IDataObject dataObject)
        {
            if (dataObject == null)
                return;

            dataObject.SetData(typeof(GraphItem).FullName, true, Clone());
            return;
        }

        public virtual void SetClipBoardData(IDataObject dataObject)
        {
            if (dataObject == null)
                return;

            SetClipBoardDataGraphItem(dataObject);
            return;
        }

        protected void SetClipBoardDataRenderedImage(IDataObject dataObject)
        {
            SetClipBoardDataBitmap(dataObject);
            return;
        }

        /// <summary>
        /// Creates an EMF+ dual metafile referenced to the main window's device context and sized
        /// to the bounds plus one pixel. It draws the item and its children into it in pixel units,
        /// then passes it to the clipboard helper.
        /// </summary>
        private void SetClipBoardDataMetafile(IDataObject dataObject)
        {
            Form mainForm = FormMain.MainForm;
            Metafile metaFile;
            using (Graphics g = mainForm.CreateGraphics())
            {
                Rectangle rect = BoundingRect;
                rect.Width += 1;
                rect.Height += 1;

                IntPtr hDC = g.GetHdc();
                metaFile = new Metafile(hDC, rect, MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
                g.ReleaseHdc(hDC);
            }
            using (Graphics g = Graphics.FromImage(metaFile))
            {
                g.PageUnit = GraphicsUnit.Pixel;
                g.SmoothingMode = SmoothingMode.HighQuality;
                DrawContext d = new DrawContext(g, DrawTarget.Clipboard, DrawDevice.Metafile, DrawFlags.Normal);
                Draw(d);
            }
            Helpers.PutEnhMetafileOnClipboard(mainForm.Handle, metaFile);
            return;
        }

        /// <summary>
        /// Uses DrawToBitmap with the clipboard target, so the bitmap has a white background and
        /// includes children.
        /// </summary>
        private void SetClipBoardDataBitmap(IDataObject dataObject)
        {
            Bitmap bitmap = DrawToBitmap(DrawTarget.Clipboard, DrawFlags.Normal, false);
            dataObject.SetData(DataFormats.Bitmap, bitmap);
            return;
        }

        /// <summary>
        /// Sizes the bitmap to the bounds, with or without children, plus 2 pixels, tripled for
        /// export. It maps world coordinates so that the bounds' top-left corner lands at pixel
        /// (0,0). Example: bounds (40,30,100,50) give 102x52 pixels, or 306x156 for export, with
        /// the 3x scale applied after the shift.
        /// </summary>
        public Bitmap DrawToBitmap(DrawTarget drawTarget, DrawFlags drawFlags, bool selfOnly)
        {
            Rectangle visibleClipBounds = selfOnly ? BoundingRect : GetBoundingRectWithChildren(); 
            visibleClipBounds.Width += 2;
            visibleClipBounds.Height += 2;
            bool adjusting = (drawTarget == DrawTarget.Export);
            if (adjusting)
            {
                visibleClipBounds.Width *= 3;
                visibleClipBounds.Height *= 3;
            }

            Bitmap bitmap = new Bitmap(visibleClipBounds.Width, visibleClipBounds.Height, PixelFormat.Format32bppArgb);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                DrawContext d = new DrawContext(graphics, drawTarget, DrawDevice.Image, drawFlags);
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                graphics.InterpolationMode = InterpolationMode.Default;
                graphics.CompositingQuality = CompositingQuality.Default;
                using (Matrix xform = new Matrix())                    
                {
                    if (adjusting)
                        xform.Scale(3, 3);
                    xform.Translate(-visibleClipBounds.Left, -visibleClipBounds.Top);
                    graphics.Transform = xform;
                    if (drawTarget == DrawTarget.Clipboard)    // have to fill background on metafiles.
                        graphics.Clear(Color.White);    // or white color blends.

                    if (selfOnly)
                        DrawSelf(d);
                    else
                        Draw(d);
                }
            }

            return bitmap;
        }

        /// <summary>
        /// Re-entry guard for the Parent setter; it is true only while that setter is running.
        /// </summary>
        private bool changingParent;
    	#endregion ---------------------------------------------------------------------------

    	#region ISupportsAnimation members
        /// <summary>
        /// Decides per type whether the Animation property and the aniseq key are used.
        /// </summary>
        public abstract bool SupportsAnimation { get; }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Deep-copies the item and its subtree by serializing it and deserializing it again with a
        /// clone-state context. The copy has id 0, no parent, cloned children and no animation.
        /// </summary>
        public object Clone()
        {
            if (AppData.DocMgr.ActiveDocument != null)
            {
                AppData.DocMgr.ActiveDocument.GetOrigianlDocImportEnv();
            }

            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Context = new StreamingContext(StreamingContextStates.Clone);
            using (MemoryStream memoryStream = new MemoryStream())
            {
                formatter.Serialize(memoryStream, this);
                memoryStream.Seek(0, SeekOrigin.Begin);
                return formatter.Deserialize(memoryStream);
            }
        }

        #endregion


        #region -- Animation ------------------------------


        /// <summary>
        /// Returns null and ignores assignments for types that do not support animation, whatever
        /// m_aniseq holds.
        /// </summary>
        public AnimationItem Animation
        {
            get 
            {
                if(!SupportsAnimation)
                    return null;
                return m_aniseq;
            }
            set 
            {
                if(SupportsAnimation)
                    m_aniseq = value;
            }
        }

        /// <summary>
        /// Draws only this item to a bitmap and fits it into a width x height icon, keeping its
        /// proportions and centering it in an area two pixels smaller. Example: a 64x32 drawing in
        /// a 34x34 icon uses factor 0.5, giving 32x16 drawn at (0,8).
        /// </summary>
        public Image GetIcon(int width, int height)
        {
            Bitmap drawing = DrawToBitmap(DrawTarget.Bitmap, DrawFlags.Normal, true);            
            Bitmap icon = new Bitmap(width, height);
            width -= 2;
            height -= 2;
            
            using (Graphics g = Graphics.FromImage(icon))
            {
                float factor = 1;

                if (drawing.Width > width)
                {
                    factor = width / (float)drawing.Width;
                }

                if (drawing.Height * factor > height)
                {
                    factor = height / (float)drawing.Height;
                }

                float offsetX = (width - drawing.Width * factor) / 2f;
                float offsetY = (height - drawing.Height * factor) / 2f;
                g.DrawImage(drawing, new RectangleF(offsetX, offsetY, drawing.Width * factor, drawing.Height * factor));                     
            }
            drawing.Dispose();
            return icon;
        }

		#endregion
	}
}
