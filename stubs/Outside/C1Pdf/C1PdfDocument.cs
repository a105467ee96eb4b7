/*
 * Stands for C1PdfDocument of the ComponentOne PDF library (namespace C1.C1Pdf), which no
 * registry here serves: the members the PDF export calls (pages, images, file attachments),
 * handed on to PDFsharp. Positions and sizes are in points from the top left of the page.
 * A new document has one page; each page takes PageSize and Landscape as they are when something
 * is first drawn on it, when the next page is started or when the document is saved.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Annotations;

namespace C1.C1Pdf
{
    public class C1PdfDocument : IDisposable
    {
        private PdfDocument document;
        private PdfPage page;
        private XGraphics graphics;

        public C1PdfDocument()
        {
            XSize size = PageSizeConverter.ToSize(PdfSharp.PageSize.A4);
            PageSize = new SizeF((float)size.Width, (float)size.Height);
            Clear();
        }

        /// <summary>Paper size in points of the pages started from now on.</summary>
        public SizeF PageSize { get; set; }

        /// <summary>Turns the pages started from now on so that they are wider than high.</summary>
        public bool Landscape { get; set; }

        /// <summary>Document information written with the file.</summary>
        public PdfDocumentInfo DocumentInfo { get; private set; }

        /// <summary>Starts again with an empty document of one page.</summary>
        public void Clear()
        {
            EndPage();
            document = new PdfDocument();
            DocumentInfo = new PdfDocumentInfo();
            page = null;
        }

        public void NewPage()
        {
            CurrentPage();
            EndPage();
            page = null;
        }

        /// <summary>
        /// Draws image into rect with the given alignment; Scale keeps the image's proportions and
        /// makes it as large as fits.
        /// </summary>
        public void DrawImage(Image image, RectangleF rect, ContentAlignment align, ImageSizeModeEnum mode)
        {
            double width = rect.Width;
            double height = rect.Height;
            if( mode == ImageSizeModeEnum.Scale && image.Width > 0 && image.Height > 0 ) {
                double scale = Math.Min(rect.Width / image.Width, rect.Height / image.Height);
                width = image.Width * scale;
                height = image.Height * scale;
            }

            double x = rect.X;
            double y = rect.Y;
            if( (align & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0 )
                x += (rect.Width - width) / 2;
            else if( (align & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0 )
                x += rect.Width - width;
            if( (align & (ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight)) != 0 )
                y += (rect.Height - height) / 2;
            else if( (align & (ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight)) != 0 )
                y += rect.Height - height;

            // PDFsharp takes the picture as a PNG stream, which it reads before this returns.
            using( MemoryStream stream = new MemoryStream() ) {
                image.Save(stream, ImageFormat.Png);
                stream.Position = 0;
                using( XImage ximage = XImage.FromStream(stream) )
                    CurrentGraphics().DrawImage(ximage, x, y, width, height);
            }
        }

        /// <summary>
        /// Embeds the file fileName in the document, shown as a file-attachment annotation with
        /// icon and color in rect of the current page.
        /// </summary>
        public void AddAttachment(string fileName, RectangleF rect, AttachmentIconEnum icon, Color color)
        {
            byte[] data = File.ReadAllBytes(fileName);
            string name = Path.GetFileName(fileName);
            PdfPage current = CurrentPage();

            // The embedded file stream, its file specification and the annotation pointing to it
            // (PDF 1.3 file attachments), made of PDFsharp's low-level objects.
            PdfDictionary fileStream = new PdfDictionary(document);
            fileStream.Elements.SetName("/Type", "/EmbeddedFile");
            PdfDictionary fileParams = new PdfDictionary(document);
            fileParams.Elements.SetInteger("/Size", data.Length);
            fileParams.Elements.SetDateTime("/ModDate", File.GetLastWriteTime(fileName));
            fileStream.Elements.SetObject("/Params", fileParams);
            fileStream.CreateStream(data);
            document.Internals.AddObject(fileStream);

            PdfDictionary embedded = new PdfDictionary(document);
            embedded.Elements.SetReference("/F", fileStream);
            embedded.Elements.SetReference("/UF", fileStream);

            PdfDictionary fileSpec = new PdfDictionary(document);
            fileSpec.Elements.SetName("/Type", "/Filespec");
            fileSpec.Elements.SetString("/F", name);
            fileSpec.Elements["/UF"] = new PdfString(name, PdfStringEncoding.Unicode);
            fileSpec.Elements.SetObject("/EF", embedded);
            document.Internals.AddObject(fileSpec);

            FileAttachmentAnnotation annotation = new FileAttachmentAnnotation(document);
            annotation.Elements.SetName("/Name", "/" + icon.ToString());
            annotation.Elements.SetReference("/FS", fileSpec);
            annotation.Contents = name;
            annotation.Color = XColor.FromArgb(color.R, color.G, color.B);
            // The annotation rectangle counts from the bottom left of the page.
            double pageHeight = current.Height.Point;
            annotation.Rectangle = new PdfRectangle(new XPoint(rect.Left, pageHeight - rect.Bottom),
                                                    new XPoint(rect.Right, pageHeight - rect.Top));
            current.Annotations.Add(annotation);
        }

        public void Save(string fileName)
        {
            CurrentPage();
            EndPage();
            document.Info.Creator = DocumentInfo.Creator;
            document.Save(fileName);
        }

        public void Dispose()
        {
            EndPage();
            if( document != null ) {
                document.Dispose();
                document = null;
            }
        }

        private PdfPage CurrentPage()
        {
            if( page == null ) {
                page = document.AddPage();
                double width = PageSize.Width;
                double height = PageSize.Height;
                if( Landscape && width < height ) {
                    double swap = width;
                    width = height;
                    height = swap;
                }
                page.Width = XUnit.FromPoint(width);
                page.Height = XUnit.FromPoint(height);
            }
            return page;
        }

        private XGraphics CurrentGraphics()
        {
            if( graphics == null )
                graphics = XGraphics.FromPdfPage(CurrentPage());
            return graphics;
        }

        private void EndPage()
        {
            if( graphics != null ) {
                graphics.Dispose();
                graphics = null;
            }
        }

        private class FileAttachmentAnnotation : PdfAnnotation
        {
            public FileAttachmentAnnotation(PdfDocument document)
                : base(document)
            {
                Elements.SetName("/Subtype", "/FileAttachment");
            }
        }
    }

    /// <summary>Document information of a C1PdfDocument.</summary>
    public class PdfDocumentInfo
    {
        /// <summary>Name of the program that made the document.</summary>
        public string Creator { get; set; }
    }
}
