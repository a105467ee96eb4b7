/*
 * Stand for the enums of the ComponentOne PDF library (namespace C1.C1Pdf) that the PDF export
 * passes to C1PdfDocument.
 */
namespace C1.C1Pdf
{
    /// <summary>How C1PdfDocument.DrawImage fits an image into its rectangle.</summary>
    public enum ImageSizeModeEnum
    {
        /// <summary>As large as fits, keeping the image's proportions.</summary>
        Scale
    }

    /// <summary>Icon of a file attachment; the name is the PDF icon name.</summary>
    public enum AttachmentIconEnum
    {
        Paperclip
    }
}
