/*
 * An item of a document's item tree as the document store sees it: it has a key within its
 * document, a modified flag that a finished save clears, the root of its tree, and it passes its
 * references through an IDocEnv.
 */
namespace ObdaRa.Coach.Doc
{
	/// <summary>
	/// An item stored with a document.
	/// </summary>
	public interface IDocItem
	{
		/// <summary>Key of the item within its document (id_item).</summary>
		int DocItemID { get; set; }
		/// <summary>True if the item has changes that are not stored yet.</summary>
		bool Modified { get; set; }
		/// <summary>The item that stands for the whole document.</summary>
		IDocItem GetSerializationRoot();
		void TranslateDocEnv(IDocEnv docEnv);
	}
}
