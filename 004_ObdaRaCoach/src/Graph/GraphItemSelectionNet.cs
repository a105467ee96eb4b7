/*
 * Represents a multi-selection as a GraphItem whose children are the selected items. Its bounds
 * are the union of the children's bounds, grown by one pixel. Group and resize flags read as true
 * if any child has them set, and setting them writes the value to every child. The panel list is
 * derived from all the children's panel lists, which FormEdit can use to build its tabs, and
 * FormEdit applies and loads page values per child. Removing the net removes its children from
 * their parents. On screen it draws only a dotted frame, but to the clipboard it draws the
 * children.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Resources;

using ObdaRa.Coach.Drawing;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Graph.Pages;
using ObdaRa.Coach.Utils;


namespace ObdaRa.Coach.Graph
{
	// Ein Selection-Net gibt dem entsprechenden Graph einen Ereignisrahmen auf
	// Selection-netze gibt es in Form von Selection-graphs (etwa wenn mehrere Items selektiert werden)
    [Serializable]
	public class GraphItemSelectionNet : GraphItem
	{   
        public GraphItemSelectionNet()
        {
		    this.m_allowSelect  = true;
		    this.m_allowMove    = true;   
            this.m_allowResize  = false;		// können kombinierte Items derzeit noch nicht (ResizeChildren)
            this.m_allowRotate  = true;
            this.m_allowFlip    = true;       
            this.m_canBeGroup   = true;
            this.m_isGroup      = false;

			this.m_resizeChildren = false;
        }

        /// <summary>
        /// If both arguments are the same item, the net ends up with a single child, because
        /// SelectItem ignores duplicates.
        /// </summary>
        public static GraphItemSelectionNet Create(GraphItem item_1st, GraphItem item_2nd)
        {
            GraphItemSelectionNet tmpNet = new GraphItemSelectionNet();

            tmpNet.SelectItem(item_1st);
            tmpNet.SelectItem(item_2nd);

            return tmpNet;
        }

        public void SelectItem(GraphItem gi)
        {
            // A net that contained itself would make BoundingRect call BoundsOfChildren on itself
            // without end.
            if (gi == this)
            {
                return;
            }

            if (!this.m_children.Contains(gi))
            {
                this.m_children.Add(gi);
            }
        }

        public bool DeselectItem(GraphItem gi)
        {
            // Returns false when the item wasn't a child.
            return this.m_children.Remove(gi);
        }

        private Rectangle BoundsOfChildren()
        {
            Rectangle result = Rectangle.Empty;
            Rectangle boundingRect = Rectangle.Empty;

            foreach (GraphItem gi in this.Children)
            {
                // Rectangle.Empty serves as the "nothing yet" sentinel. For example, children
                // (0,0,10,10) and (20,5,10,10) give a union of (0,0,30,15), which becomes
                // (-1,-1,32,17) after inflating. A child whose rectangle equals Empty leaves the
                // sentinel unchanged, so the next child starts the union afresh.
                if (boundingRect == result)
                {
                    boundingRect = gi.BoundingRect;                    
                }
                else
                {
                    boundingRect = Rectangle.Union(boundingRect, gi.BoundingRect);
                }
            }

            // A net with no children returns Empty and is not inflated.
            if (boundingRect != result)
            {
                boundingRect.Inflate(1, 1);
            }

            return boundingRect;
        }

        private Rectangle BoundsNoneRotatedOfChildren()
        {
            Rectangle result = Rectangle.Empty;
            Rectangle boundingRectNoneRotated = Rectangle.Empty;

            foreach (GraphItem gi in this.Children)
            {
                // Uses the same sentinel and one-pixel inflation as BoundsOfChildren, but with the
                // children's unrotated rectangles.
                if (boundingRectNoneRotated == result)
                {
                    boundingRectNoneRotated = gi.BoundingRectNoneRotated;
                }
                else
                {
                    boundingRectNoneRotated = Rectangle.Union(boundingRectNoneRotated, gi.BoundingRectNoneRotated);
                }
            }

            if (boundingRectNoneRotated != result)
            {
                boundingRectNoneRotated.Inflate(1, 1);
            }

            return boundingRectNoneRotated;
        }

        public override Rectangle BoundingRectNoneRotated
        {
            get
            {
                return this.BoundsNoneRotatedOfChildren();
            }
        }

        public override Rectangle BoundingRect
        {
            get
            {
                return this.BoundsOfChildren();
            }
        }

        public override bool CmdIsGroup
        {
            get
            {
                // With no children this is false. Setting the value writes it to every child.
                foreach (GraphItem gi in this.m_children)
                {
                    if (gi.CmdIsGroup)
                    {
                        return true;
                    }
                }
                return false;
            }
            set
            {
                // Update all Children with Settings from Selection
                foreach (GraphItem gi in this.m_children)
                {
                    gi.CmdIsGroup = value;
                }
            }
        }

        public override bool ResizeChildren
        {
            get
            {
                foreach (GraphItem gi in this.m_children)
                {
                    if (gi.ResizeChildren)
                    {
                        return true;
                    }
                }
                return false;
            }
            set
            {
                // Update all Children with Settings from Selection
                foreach (GraphItem gi in this.m_children)
                {
                    gi.ResizeChildren = value;
                }
            }
        }

        public override List<Type> ItemPanels
        {
            get
            {
                // Collects one panel-type list per child, in child order, and returns whatever
                // Helpers.SchnittMengeOfList derives from them.
                List<List<Type>> tmpList = new List<List<Type>>();
                foreach (GraphItem gi in this.m_children)
                {
                    tmpList.Add(gi.ItemPanels);
                }

                return Helpers.SchnittMengeOfList<Type>(tmpList);
            }
        }

        public override void BeforeRemove()
        {
            base.BeforeRemove();

            foreach (GraphItem gi in this.m_children)
            {
                // Each child is removed from its own parent, which must be non-null, so removing
                // the selection removes the selected items.
                gi.Parent.RemoveObject(gi);
            }
        }

        public override void Draw(ObdaRa.Coach.Drawing.DrawContext d)
        {
            // Clipboard output contains only the children, without the dotted frame.
            if (d.IsDrawingToClipboard)
            {
                this.DrawChildren(d);
                return;
            }
            DrawSelf(d);
        }

        protected override void OnDraw(ObdaRa.Coach.Drawing.DrawContext d)
        {
            this.DrawSurroundingRectangle(d.Graphics);
        }

        private void DrawSurroundingRectangle(Graphics g)
        {
            // A pen width of 0 draws one pixel wide whatever the Graphics transform is. The pen is
            // disposed after each draw.
            using (Pen p = new Pen(SystemColors.ControlText, 0))
            {
                p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                p.DashOffset = 6.0f;

                // The bounds are recomputed from the children on every draw, so the frame follows
                // moved children without extra state.
                Rectangle rect = this.BoundingRect;
                g.DrawRectangle(p, rect);
            }
        }

        /// <summary>
        /// The deserialization constructor adds nothing beyond the base state.
        /// </summary>
        protected GraphItemSelectionNet(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public override void SetClipBoardData(System.Windows.Forms.IDataObject dataObject)
        {
            base.SetClipBoardData(dataObject);
            // Adds a rendered image to whatever data the base class put into the clipboard object.
            this.SetClipBoardDataRenderedImage(dataObject);
        }

        /// <summary>
        /// Selected lines can be merged into one: when a line is among the selected items, the
        /// merge comes first, then the items that every item offers.
        /// </summary>
        protected override IEnumerable<ToolStripItem> CreatePostContextMenuItems(bool useForContext)
        {
            if (this.m_children.Exists(gi => gi is GraphItemLine))
            {
                yield return AppData.CmdMgr.CreateMenuItem(CmdId.EditLineMergeLine);
                yield return new ToolStripSeparator();
            }
            foreach (ToolStripItem item in base.CreatePostContextMenuItems(useForContext))
                yield return item;
        }

        public override bool SupportsAnimation
        {
            get
            {
                return false;
            }
        }
    }

}
