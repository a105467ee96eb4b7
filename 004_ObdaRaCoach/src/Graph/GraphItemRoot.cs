/*
 * Acts as the invisible top-level group of a drawing: it cannot be selected, moved or resized, and
 * it holds all other items as children. Its bounds are the union of its children's bounds, and it
 * claims to intersect and include every item. Each render first gives a document ID to every
 * descendant that lacks one, then renders the children straight into the parent render item and
 * returns that parent.
 */
using System;
using System.Collections.Generic;
using ObdaRa.Coach.Rendering;
using System.Drawing;
using MyDoc = ObdaRa.Coach.Doc;
using System.Runtime.Serialization;
using ObdaRa.Shared.Tools;

namespace ObdaRa.Coach.Graph
{
	[Serializable()]
	public class GraphItemRoot : GraphItem
	{
		public GraphItemRoot()
		{
		}

		protected override void InitFlags()
		{
			m_allowSelect = false;
			m_allowResize = false;
			m_allowMove = false;
			m_canBeGroup = true;
			m_isGroup = true;
			m_allowGroup = false;
		}

		protected GraphItemRoot(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{

		}

		protected override void OnGetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.OnGetObjectData(info, context);
		}

		protected override bool IsRootItem
		{
			get	{	return		true;	}
		}

		public override Rectangle BoundingRect
		{
			get 
			{
				// Starting from Rectangle.Empty makes the union always reach the origin: one child
				// at (10,10) with size 5x5 gives (0,0) with size 15x15, and no children give
				// Empty.
				Rectangle rectangle = Rectangle.Empty;
				foreach (GraphItem child in Children)
				{
					if (child == null)
					{
						continue;
					}
					rectangle = Rectangle.Union(rectangle, child.BoundingRect);
				}
				return rectangle;
			}
		}

		public override bool Intersects(GraphItem item)
		{
			return true;
		}

		public override bool Includes( GraphItem item)
		{
			return true;
		}

		public override RenderItem Render(RenderItem renderParent, RenderTarget renderTarget)
		{
			GenerateChildIDs();

			RenderChildren(renderParent, renderTarget);
			return renderParent;
		}

		public override bool SupportsAnimation
		{
			get { return false; }
		}

		/// <summary>
		/// New IDs continue after the largest existing one, so IDs already assigned are never
		/// changed. The zero items are collected first because the maximum must be known before any
		/// are numbered. Example: root 1 and descendants with IDs 3, 0, 7, 0 give the two
		/// unnumbered items 8 and 9. A root ID of 0 is first raised to 1, so generated IDs start at
		/// 2 or higher.
		/// </summary>
		public void GenerateChildIDs()
		{
			if (m_idItem == 0)
			{
				m_idItem = 1;
			}
			int nCurrDocItemID = m_idItem;
			List<MyDoc.IDocItem> docItemToGenerateList = new List<MyDoc.IDocItem>();
			foreach (MyDoc.IDocItem item in ChildrenRecursive)
			{
				if (item.DocItemID == 0)
				{
					docItemToGenerateList.Add(item);
					continue;
				}
				if (item.DocItemID > nCurrDocItemID)
				{
					nCurrDocItemID = item.DocItemID;
				}
			}
			foreach(MyDoc.IDocItem item2 in docItemToGenerateList)
			{
				item2.DocItemID = ++nCurrDocItemID;
			}
		}
    }
}
