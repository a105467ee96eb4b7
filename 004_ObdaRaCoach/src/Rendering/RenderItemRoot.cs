/*
 * Turns a render document into two XML outputs. The first is an XHTML page whose head holds the
 * title, generator and category metadata and whose body is filled by the child items. The second
 * is an animation description with metadata, the viewport rectangle, the child items and a sparse
 * per-frame section. Link and video lookups go through the base class. Asking for a link item also
 * records that the page needs an extra style block, so GetLinkItem must be called before
 * ExportToHTML for that block to appear. Both exports append their root to the writer, so the
 * writer must not already have a document element.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Xml;

using Microsoft.Win32;

using ObdaRa.Coach.Animation;
using ObdaRa.Coach.Drawing;
using ObdaRa.Shared.Tools;
using ObdaRa.Coach.Properties;
using ObdaRa.Coach.Utils;
using C1.C1Zip;

namespace ObdaRa.Coach.Rendering
{
    /// <summary>
    /// Summary description for RenderItemRoot.
    /// </summary>
    public class RenderItemRoot : RenderItem
    {
        public RenderItemRoot(RenderDocument renderDoc) : base(renderDoc)
        {}

        // for later to determine what files to create
        bool hasLinkItem= false;

        public override RenderItemLink GetLinkItem()
        {
            hasLinkItem= true;
            return base.GetLinkItem ();
        }

        public override RenderItemVideo GetVideoItem ()
        {
            // virtual function 
            return base.GetVideoItem();
        }

        public override XmlElement ExportToHTML (XmlDocument writer)
        {
            // With no resolver, the document does not fetch or parse the external XHTML 1.1 DTD
            // named in the doctype below; the doctype is only written out.
            writer.XmlResolver = null;
            XmlDocumentType docType= writer.CreateDocumentType ("html", "-//W3C//DTD XHTML 1.1//EN", "http://www.w3.org/TR/xhtml11/DTD/xhtml11.dtd", null);
            writer.AppendChild (docType);

            XmlElement xel= writer.CreateElement ("html");
            // must look that is the same html like google chrome saves
            xel.SetAttribute ("xmlns", "http://www.w3.org/1999/xhtml");
            // The category namespace is declared only for a category prefix; without one the
            // root keeps just the XHTML namespace, as the category elements use none.
            if (itemCategoryNamespacePrefix.Length > 0)
                xel.SetAttribute ("xmlns:" + itemCategoryNamespacePrefix, itemCategoryNamespace);
            writer.AppendChild (xel);

            XmlElement xelHead= writer.CreateElement ("head");
            xel.AppendChild (xelHead);
            
            XmlElement xelContentType;
            xelContentType= writer.CreateElement ("meta");
            xelContentType.SetAttribute ("http-equiv", "Content-Type");
            xelContentType.SetAttribute ("content", "text/html; charset=utf-8");
            xelHead.AppendChild (xelContentType);

            XmlElement xelMeta;
            xelMeta= writer.CreateElement ("meta");
            xelMeta.SetAttribute ("name", "generator");
            xelMeta.SetAttribute ("content", Application.ProductName);
            xelHead.AppendChild (xelMeta);

            XmlElement xelTitle= writer.CreateElement ("title");
            xelTitle.InnerText = RenderDoc.Title;
            xelHead.AppendChild (xelTitle);

            if (hasLinkItem)
                {
                    XmlElement xelStyle = writer.CreateElement ("style");
                    xelStyle.SetAttribute ("type", "text/css");
                    string sStyle= @"img { border: 0; }";
                    // The CSS text is stored as a comment node inside the style element, so it is
                    // written between comment markers rather than as plain element text.
                    xelStyle.AppendChild (writer.CreateComment (sStyle));
                    xelHead.AppendChild (xelStyle);
                }

            // create categories in HEAD
            ExportDocHeaderCategories (writer, xelHead);

            XmlElement xelBody= writer.CreateElement ("body");
            xel.AppendChild (xelBody);

            // this fills <item> <categorynamespace:ctgrName1> <iteminfo1> ..
            ExportItemCategories (writer, xelBody);
            // Category info is appended to the body before the child items, so it comes first in
            // document order.
            ExportChildrenToHTML (writer, xelBody);

            return xel;
        }

        public override void ExportToPackage (RenderPackage package)
        {
            // Packaging adds nothing at the root level; each child decides what goes into the
            // package.
            ExportChildrenToPackage (package);
        }

        public override XmlNode ExportToXAP (XmlDocument writer)
        {
            // root
            XmlElement root = writer.CreateElement("coach_animation");
            root.SetAttribute("xmlns", "http://www.vendor.example/CoachAnimationContent.xsd");
            writer.AppendChild (root);

            // meta data
            XmlElement xelMeta = writer.CreateElement ("meta");
            root.AppendChild (xelMeta);

            XmlElement xelMetaEntry = writer.CreateElement ("author");
            xelMetaEntry.InnerText = this.RenderDoc.Author;
            xelMeta.AppendChild (xelMetaEntry);

            if (this.RenderDoc.Copyright != string.Empty) {
                xelMetaEntry = writer.CreateElement ("copyright");
                xelMetaEntry.InnerText = this.RenderDoc.Copyright;
                xelMeta.AppendChild (xelMetaEntry);
            }

            if (this.RenderDoc.Description != string.Empty) {
                xelMetaEntry = writer.CreateElement ("description");
                xelMetaEntry.InnerText = this.RenderDoc.Description;
                xelMeta.AppendChild (xelMetaEntry);
            }

            xelMetaEntry = writer.CreateElement ("createdate");
            // The sortable "s" format gives local time as year-month-dayThour:minute:second with
            // no time-zone offset.
            xelMetaEntry.InnerText = DateTime.Now.ToString("s");
            xelMeta.AppendChild (xelMetaEntry);

            // level on content
            XmlElement content = writer.CreateElement("content");
            root.AppendChild (content);

            XmlElement viewport = writer.CreateElement ("viewport");
            
            // The animation's viewport rectangle is stored as attributes of this element.
            RenderItem.SetRectAttributesAtXml (viewport, this.RenderDoc.AnimationData.ViewPort);
            content.AppendChild (viewport);

            XmlElement items = writer.CreateElement("items");
            content.AppendChild (items);
            ExportChildrenToXAP(writer, items);

            // frames level
            XmlElement frames = writer.CreateElement("frames");
            // fps and lastframe let a reader relate the sparse frame numbers below to playback
            // time.
            frames.SetAttribute("fps",
                this.RenderDoc.AnimationData.FPS.ToString());
            frames.SetAttribute("lastframe",
                this.RenderDoc.AnimationData.LengthFrames.ToString());
            root.AppendChild(frames);

            // Now export all frame. Every frame could be empty and could
            // be not exported. This means the coach plugin automaticaly
            // cover the distance between two drawn frames.
            for (int i= 0; i <= this.RenderDoc.AnimationData.LengthFrames; i++) {
                XmlElement frame = writer.CreateElement("frame");
                ExportChildrenAnimationToXAP (writer, frame, i);
                if (frame.HasChildNodes) {
                    frame.SetAttribute ("nr", i.ToString());
                    frames.AppendChild (frame);
                }
            }

            return root;
        }
    }
}
