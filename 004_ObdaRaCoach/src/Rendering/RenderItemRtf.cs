/*
 * Carries the rich text of a text item into the export tree when text is not drawn with the
 * graphics. For HTML the RTF is converted by Rtf2XHtml and placed in a positioned div of the
 * item's size, so the text stays text in the page. Image and animation exports draw text as
 * graphics and get no such item; should one be there, it adds nothing of its own and only hands
 * on to its children.
 */
using System;
using System.Xml;
using ObdaRa.Shared.Tools.Conversion;

namespace ObdaRa.Coach.Rendering
{
	public class RenderItemRtf : RenderItem
	{
		private string rtf = String.Empty;

		public RenderItemRtf(RenderItem parentItem)
			: base(parentItem)
		{
		}

		public void SetRtf(string rtf)
		{
			this.rtf = (rtf == null) ? String.Empty : rtf;
		}

		/// <summary>
		/// Returns null for text without visible content and no children, so an empty text box
		/// leaves nothing in the page.
		/// </summary>
		public override XmlElement ExportToHTML(XmlDocument writer)
		{
			Rtf2XHtml converter = null;
			bool hasText = false;
			if (this.rtf.Length > 0)
			{
				converter = new Rtf2XHtml(this.rtf, false);
				hasText = !converter.IsEmpty;
			}
			if (!hasText && !HasChildren)
			{
				return null;
			}

			XmlElement el = writer.CreateElement("div");
			el.SetAttribute("style", FormatHTMLStyleAttribute(true, false));
			ExportItemCategories(writer, el);

			if (hasText)
			{
				XmlNode textNode = converter.XHtmlNode;
				if (textNode != null)
				{
					el.AppendChild(writer.ImportNode(textNode, true));
				}
			}

			ExportChildrenToHTML(writer, el);
			return el;
		}

		public override void ExportToPackage(RenderPackage package)
		{
			ExportChildrenToPackage(package);
		}

		public override XmlNode ExportToXAP(XmlDocument writer)
		{
			if (!HasChildren)
			{
				return null;
			}
			XmlDocumentFragment childrenEl = writer.CreateDocumentFragment();
			ExportChildrenToXAP(writer, childrenEl);
			return childrenEl;
		}
	}
}
