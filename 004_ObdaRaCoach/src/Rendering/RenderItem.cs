/*
 * Forms the base of a tree of exportable items. Each item belongs to one RenderDocument, and items
 * made with a parent attach themselves to that parent's child list. Bounds grow by union as
 * drawing is added. Each item writes itself to HTML, a package or XAP XML through the abstract
 * Export methods, and the protected ExportChildren helpers recurse into the children in the order
 * they were added. A private ItemCategory type turns document categories and the document GUID
 * into category elements for the export.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Xml;
using ObdaRa.Coach.Doc;

namespace ObdaRa.Coach.Rendering
{
	/// <summary>
	/// Base class for items that can be exported and rendered. 
	/// </summary>
	public abstract class RenderItem : IDisposable
	{
		/// <summary> use for serializable RenderItems usind XmlSerializer </summary>
		public static string XmlItemIdPrefix = "gi";

		/// <summary>
		/// The prefix is empty, so every withNamespace test below is false and category elements
		/// are created without a namespace.
		/// </summary>
		protected const string itemCategoryNamespacePrefix = "";
		protected const string itemCategoryNamespace = "urn:schemas-example-vendor:coachASSIST-export-categories";
		private RenderDocument renderDoc;
		private RenderItem parentItem = null;
		private List<RenderItem> children = null;
		private Rectangle bounds = Rectangle.Empty;
		private string title = String.Empty;
		/// <summary>
		/// The value 255 means fully opaque; only other values add opacity output to HTML and XAP.
		/// </summary>
		protected byte opacity = 255;
		private List<ItemCategory> itemCategories = null;
		protected int itemID;
		protected RenderItemAnimation animation;
		
		protected RenderItem(RenderDocument renderDoc)
		{
			this.renderDoc = renderDoc;
		}
		
		/// <summary>
		/// Registering with the parent here means that every item made by the Get*Item factories
		/// below is already part of the parent's export and Dispose walks.
		/// </summary>
		protected RenderItem(RenderItem parentItem)
		{
			this.renderDoc = parentItem.RenderDoc;
			this.parentItem = parentItem;
			this.parentItem.AddChild(this);
		}

		#region IDisposable Members

		/// <summary>
		/// Disposes this item through OnDispose first and then each child recursively, so a whole
		/// tree is released from its root.
		/// </summary>
		public void Dispose()
		{
			try
			{
				//first dispose self
				OnDispose();
				//then childs
				if (children != null)
				{
					foreach (RenderItem child in children)
					{
						child.Dispose();
					}
					children = null;
				}
			}
			catch
			{
			}
		}

		protected virtual void OnDispose()
		{
		}

		#endregion


		protected RenderDocument RenderDoc
		{
			get { return this.renderDoc; }
		}

		public virtual bool GroupItems
		{
			get { return false; }
		}

		public virtual bool RenderTextWithGraphics
		{
			get { return false; }
		}
		
		public Rectangle Bounds
		{
			get { return this.bounds; }
		}
		
		/// <summary>
		/// The bounds size times the document's ImageScale; an empty scale leaves it unscaled. For
		/// example, 200x100 bounds at scale 0.5x0.5 give 100x50.
		/// </summary>
		public SizeF ScaledSize
		{
			get
			{
				SizeF ret = this.bounds.Size;
				SizeF imagScale = renderDoc.ImageScale;
				if (!imagScale.IsEmpty)
				{
					ret.Width *= imagScale.Width;
					ret.Height *= imagScale.Height;
				}
				return ret;
			}
		}
		
		/// <summary>
		/// The first call takes the rectangle as it is, and later calls grow the bounds to cover
		/// both. For example, (0,0,10,10) plus (20,5,10,10) gives (0,0,30,15).
		/// </summary>
		public void AddItemBounds(Rectangle bounds)
		{
			if (this.bounds.IsEmpty)
			{
				this.bounds = bounds;
			}
			else
			{
				this.bounds = Rectangle.Union(this.bounds, bounds);
			}
			// Subclasses react to size changes here, for example by dropping a bitmap of the old
			// size.
			OnItemBoundsChanged();
		}
		
		protected virtual void OnItemBoundsChanged()
		{
		}
		
		/// <summary>
		/// Gives the location relative to the parent's top-left corner, because children are
		/// exported inside the parent's positioned element. A child at (110,60) under a parent at
		/// (100,50) gives (10,10).
		/// </summary>
		private Point RelativePos
		{
			get
			{
				Point pt = this.bounds.Location;
				if (parentItem != null)
				{
					pt.Offset(-parentItem.bounds.Left, -parentItem.bounds.Top);
				}
				return pt;
			}
		}

		public string Title
		{
			get { return this.title; }
			set
			{
				if (value == null) this.title = String.Empty;
				else
				{
					string tmpTitle = value;
					//if the title is too long, cut it off at 255 characters, too new lines
					int newLinePos = tmpTitle.IndexOfAny(new char[] { '\r', '\n' });
					// The title is cut at the first line break, or at 255 characters if it is
					// longer or has no break. "Abc\r\ndef" becomes "Abc", a 300-character line
					// keeps 255 characters, and a break at position 400 still cuts at 255.
					if ((newLinePos > 255) || ((newLinePos < 0) && (tmpTitle.Length > 255)))
					{
						newLinePos = 255;
					}
					if (newLinePos >= 0) { tmpTitle = tmpTitle.Substring(0, newLinePos); }
					this.title = tmpTitle.Trim();
				}
			}
		}
		
		public int ItemID
		{
			get { return this.itemID; }
			set { itemID = value; }
		}
	
		public void SetOpacity(byte opacity)
		{
			this.opacity = opacity;
		}

		public RenderItemAnimation Animation
		{
			get { return animation; }
			set { animation = value; }
		}

		protected bool HasItemCategories
		{
			get
			{
				return (itemCategories != null) && (itemCategories.Count > 0);
			}
		}

		/// <summary>
		/// Searches depth-first and returns true as soon as this item or any descendant has a
		/// category.
		/// </summary>
		protected bool HasAnyItemCategories()
		{
			if (HasItemCategories)
			{
				return true;
			}
			if (children != null)
			{
				foreach (RenderItem child in children)
				{
					if (child.HasAnyItemCategories())
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns false when the category can't be exported. Because Compare ignores the value, a
		/// category with the same scope and name replaces the older entry and moves to the end of
		/// the list.
		/// </summary>
		public bool SetCategory(Category cat)
		{
			ItemCategory itemCat = ItemCategory.FromCategory(cat);
			if (itemCat == null)
			{
				//category is not valid for export
				return false;
			}
			
			// -- Is that category already in our categories list?
			int index = this.FindItemCategoryIndex(itemCat);
			if (index >= 0)
			{
				//it is already in, add again to put to end of list, so it can override old category
				itemCategories.RemoveAt(index);
			}
			
			if (itemCategories == null)
			{
				itemCategories = new List<ItemCategory>();
			}

			itemCategories.Add(itemCat);
			return true;
		}

		private int FindItemCategoryIndex(ItemCategory itemCat)
		{
			if (itemCategories == null)
			{
				return -1;
			}
			for (int i = 0; i < itemCategories.Count; i++)
			{
				ItemCategory cat = itemCategories[i];
				if (cat.Compare(itemCat))
				{
					return i;
				}
			}
			return -1;
		}

		private void AddChild(RenderItem item)
		{
			if (children == null)
			{
				children = new List<RenderItem>();
			}
			this.children.Add(item);
		}

		protected bool HasChildren
		{
			get { return ((children != null) && (children.Count > 0)); }
		}
		
		/// <summary>
		/// Each call creates a new child of this item, so repeated calls add further children
		/// rather than returning an existing one.
		/// </summary>
		public virtual RenderItemGraphics GetGraphicsItem()
		{
			return (new RenderItemGraphics(this));
		}
		
		public RenderItemRtf GetRtfItem()
		{
			return (new RenderItemRtf(this));
		}
		
		public virtual RenderItemLink GetLinkItem()
		{
			return (new RenderItemLink(this));
		}
		
		public virtual RenderItemVideo GetVideoItem()
		{
			return (new RenderItemVideo(this));
		}

		/// <summary>
		/// A child that returns null from ExportToHTML, such as a graphics item with no image yet,
		/// is left out.
		/// </summary>
		protected virtual void ExportChildrenToHTML(XmlDocument writer, XmlElement parent)
		{
			if (children != null)
			{
				XmlElement childEl;
				foreach (RenderItem child in children)
				{
					childEl = child.ExportToHTML(writer);
					if (childEl != null)
					{
						parent.AppendChild(childEl);
					}
				}
			}
		}

		protected void ExportChildrenToPackage(RenderPackage package)
		{
			if (children != null)
			{
				foreach (RenderItem child in children)
				{
					child.ExportToPackage(package);
				}
			}
		}

		protected void ExportChildrenToXAP(XmlDocument writer, XmlNode parent)
		{
			if (children != null)
			{
				XmlNode childEl;
				foreach (RenderItem child in children)
				{
					childEl = child.ExportToXAP(writer);
					if (childEl != null)
					{
						parent.AppendChild(childEl);
					}
				}
			}
		}

		protected void ExportChildrenAnimationToXAP(XmlDocument writer, XmlElement parent, int framenr)
		{
			if (children != null)
			{
				foreach (RenderItem child in children)
				{
					child.ExportAnimationToXAP(writer, parent, framenr);
				}
			}
		}

		/// <summary>
		/// Appends this item's fragment for the frame before the children's fragments, so frame XML
		/// follows the tree in pre-order; items without animation add nothing but still recurse.
		/// </summary>
		protected void ExportAnimationToXAP(XmlDocument writer, XmlElement parent, int framenr)
		{
			if (this.Animation != null)
			{
				XmlDocumentFragment animationEl = this.Animation.GetFrameAsXml(framenr, writer);
				if (animationEl != null)
				{
					parent.AppendChild(animationEl);
				}
			}
			ExportChildrenAnimationToXAP(writer, parent, framenr);
		}

		protected void ExportDocHeaderCategories(XmlDocument writer, XmlElement parent)
		{
			// An empty document GUID gives no category element.
			ItemCategory docCat = ItemCategory.FromDocGUID(renderDoc.GUID);
			if (docCat != null)
			{
				parent.AppendChild(docCat.GetAsXml(writer, (itemCategoryNamespacePrefix.Length > 0)));
			}
		}

		protected void ExportItemCategories(XmlDocument writer, XmlElement parent)
		{
			if (itemCategories != null)
			{
				foreach (ItemCategory itemCat in itemCategories)
				{
					parent.AppendChild(itemCat.GetAsXml(writer, (itemCategoryNamespacePrefix.Length > 0)));
				}
			}
		}

		/// <summary>
		/// Left and top come from RelativePos, and the size is optional. The opacity value is
		/// formatted with invariant culture so the decimal point stays a dot. For example, opacity
		/// 128 gives 0.50196, written as "opacity: 0.50; filter:alpha(opacity=50);".
		/// </summary>
		protected string FormatHTMLStyleAttribute(bool includingSize, bool withStyleAttribute)
		{
			Point pt = this.RelativePos;
			StringBuilder result = new StringBuilder();
			if (withStyleAttribute)
			{
				result.Append("style=\"");
			}
			result.AppendFormat("position: absolute; left: {0:D}px; top: {1:D}px; ", pt.X, pt.Y);
			if (includingSize)
			{
				result.AppendFormat("width: {0:D}px; height: {1:D}px; ", this.bounds.Width, this.bounds.Height);
			}
			if (this.opacity != 255)
			{
				double unitOpacity = (this.opacity / 255.0);
				int percentOpacity = (int)Math.Round(unitOpacity * 100.0);
				result.AppendFormat(NumberFormatInfo.InvariantInfo, "opacity: {0:F2}; filter:alpha(opacity={1});", unitOpacity, percentOpacity);
			}
			if (withStyleAttribute)
			{
				result.Append('\"');
			}
			return result.ToString();
		}

		public static void SetSizeAttributesAtXml(XmlElement el, Size size)
		{
			el.SetAttribute("width", size.Width.ToString());
			el.SetAttribute("height", size.Height.ToString());
		}

		/// <summary>
		/// XmlConvert writes the floats culture-independently, so 1.5 is always "1.5".
		/// </summary>
		public static void SetSizeAttributesAtXml(XmlElement el, SizeF size)
		{
			el.SetAttribute("width", XmlConvert.ToString(size.Width));
			el.SetAttribute("height", XmlConvert.ToString(size.Height));
		}

		public static void SetPosAttributesAtXml(XmlElement el, Point pos)
		{
			el.SetAttribute("left", pos.X.ToString());
			el.SetAttribute("top", pos.Y.ToString());
		}

		public static void SetPosAttributesAtXml(XmlElement el, PointF pos)
		{
			el.SetAttribute("left", XmlConvert.ToString(pos.X));
			el.SetAttribute("top", XmlConvert.ToString(pos.Y));
		}

		public static void SetRectAttributesAtXml(XmlElement el, Rectangle rect)
		{
			RenderItem.SetPosAttributesAtXml(el, rect.Location);
			RenderItem.SetSizeAttributesAtXml(el, rect.Size);
		}

		public static void SetRectAttributesAtXml(XmlElement el, RectangleF rect)
		{
			RenderItem.SetPosAttributesAtXml(el, rect.Location);
			RenderItem.SetSizeAttributesAtXml(el, rect.Size);
		}

		public abstract XmlElement ExportToHTML(XmlDocument writer);
		
		public abstract void ExportToPackage(RenderPackage package);
		
		public abstract XmlNode ExportToXAP(XmlDocument writer);
		
		private class ItemCategory
		{
			private string scope;
			private string name;
			private string val;

			/// <summary>
			/// Only fixed categories with a code qualify. Walking up the parents, the first
			/// ancestor coded "docPart" must be found, and above it an ancestor coded "web". The
			/// result uses scope "web", name "docPart" and the category's own code as the value;
			/// any other chain gives null.
			/// </summary>
			public static ItemCategory FromCategory(Category category)
			{
				if (!category.IsFixed)
				{
					return null;
				}
				if (category.Code.Length == 0)
				{
					return null;
				}

				Category partCat = null;
				Category classCat = null;
				// The loop stops once both ancestors are found or the root is passed; the "web"
				// search starts only after "docPart" has been found, so a "web" ancestor below
				// "docPart" does not count.
				for (Category parCat = category.Parent; (parCat != null) && ((partCat == null) || (classCat == null)); parCat = parCat.Parent)
				{
					if (partCat == null)
					{
						if (parCat.Code == "docPart")
						{
							partCat = parCat;
						}
					}
					else if (classCat == null)
					{
						if (parCat.Code == "web")
						{
							classCat = parCat;
						}
					}
				}
				if ((partCat == null) || (classCat == null))
				{
					return null;
				}

				return new ItemCategory(classCat.Code, partCat.Code, category.Code);
			}

			public static ItemCategory FromDocGUID(string guidDoc)
			{
				if (guidDoc.Length == 0)
				{
					return null;
				}

				return new ItemCategory("web", "docId", guidDoc);
			}

			/// <summary>
			/// An empty scope is stored as null, so GetAsXml omits the scope attribute and Compare
			/// treats empty and null the same.
			/// </summary>
			private ItemCategory(string scope, string name, string val)
			{
				if ((scope != null) && (scope.Length == 0))
				{
					this.scope = null;
				}
				else
				{
					this.scope = scope;
				}
				this.name = name;
				this.val = val;
			}

			/// <summary>
			/// Two categories match on scope and name alone; a different value still counts as the
			/// same entry.
			/// </summary>
			public bool Compare(ItemCategory itemCat)
			{
				if (itemCat == null)
				{
					return false;
				}
				if (itemCat.scope != this.scope)
				{
					return false;
				}
				if (itemCat.name != this.name)
				{
					return false;
				}

				return true;
			}

			public XmlElement GetAsXml(XmlDocument writer, bool withNamespace)
			{
				XmlElement el = null;
				if (withNamespace && itemCategoryNamespacePrefix.Length > 0)
				{
					el = writer.CreateElement(itemCategoryNamespacePrefix, "category", itemCategoryNamespace);
				}
				else
				{
					el = writer.CreateElement("category");
				}
				if (this.scope != null)
				{
					el.SetAttribute("scope", this.scope);
				}
				el.SetAttribute("name", this.name);
				el.SetAttribute("value", this.val);
				return el;
			}
		}
	}
}
