/*
 * Exports a linked graphic to HTML. It copies the linked file into an export helper file, then
 * wraps the graphic's HTML in an anchor that points at the copy and opens in a new window. The
 * copy is made before the base graphic is rendered, so it happens even when the base export yields
 * nothing.
 */
using System;
using System.IO;
using System.Xml;

using System.Drawing.Drawing2D;


namespace ObdaRa.Coach.Rendering
{
    /// <summary>
    /// Graphic render item that links to a file.
    /// </summary>
    
    // -------------------------------------------------------------------------
    public class RenderItemLink : RenderItemGraphics
    {
        /// <summary>
        /// Path of the linked file, opened for reading during export, so SetLink must be called
        /// before ExportToHTML.
        /// </summary>
        private string url;
        public RenderItemLink(RenderItem parentItem)
            : base(parentItem)
        {
            
        }

        public void SetLink(string url)
        {
            this.url = url;
        }
        public override XmlElement ExportToHTML(XmlDocument writer)
        {
            string newFile;
            // The copy keeps the linked file's name and extension, and newFile receives the name
            // used as the href.
            using (Stream newStream = RenderDoc.GetExportHelperFileSaveStream(Path.GetFileNameWithoutExtension(url), Path.GetExtension(url), out newFile))
            using (FileStream fin1 = File.OpenRead(url))
                fin1.CopyTo(newStream);
            XmlElement a = writer.CreateElement("a");

            a.SetAttribute("href", Uri.EscapeUriString( newFile));
            a.SetAttribute("target", "_blank");

            // An img can sit directly inside the anchor, while other elements get the anchor
            // nested inside them, around their img child.
            XmlElement node = base.ExportToHTML(writer);
            if (node == null)
                return null;
            if (node.Name == "img")
            {
                string imgStyle = node.GetAttribute("style") + "; display:block;";
                // The image's inline style moves to the anchor, which becomes the returned
                // element.
                node.RemoveAttribute("style");
                a.SetAttribute("style", imgStyle);
                a.AppendChild(node);
                node = a;
            }
            else
            {
                // tables and absolute divs don't work within anchor tag, so instead we move the img child of the tag (categories precede it) into the a tag and put the a tag inside the tag
                XmlElement child = node.RemoveChild(node["img"]) as XmlElement;
                a.AppendChild(child);
                node.AppendChild(a);
            }
            return node;
        }

    }
}
