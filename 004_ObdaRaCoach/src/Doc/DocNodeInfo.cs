/*
 * Names the values a document node hands out through DocNode.GetInfo and takes through SetInfo.
 * ID, Name, NodeType and ModificationTime are answered by every node; the others only by document
 * nodes, which return null for a value they do not have.
 */
namespace ObdaRa.Coach.Doc
{
	/// <summary>
	/// Information values of a <see cref="DocNode"/>.
	/// </summary>
	public enum DocNodeInfo
	{
		ID,
		Name,
		NodeType,
		/// <summary>LastWriteTime, or CreationTime when there is no LastWriteTime.</summary>
		ModificationTime,
		CreationTime,
		LastWriteTime,
		LastAccessTime,
		Author,
		Note,
		/// <summary>The category ids as a <see cref="CategoryList"/>.</summary>
		Categories,
		/// <summary>Identifier of the stored document (document.guid_doc).</summary>
		GUID,
		/// <summary>Key of the stored document (document.id_doc).</summary>
		DocID,
		/// <summary>Name of the folder that holds the document.</summary>
		DocFolderName,
		/// <summary>Names of the user folders above the document, from the top.</summary>
		DocFolderPath,
		/// <summary>The item tree of the document as an <see cref="IDocItem"/>.</summary>
		DocContents,
		DocAnimationData,
		DocPagePaperSize,
		DocPageMargins,
		DocPageLandscape,
		/// <summary>File name of a preview picture that a plugin store supplies.</summary>
		PreviewImage
	}
}
