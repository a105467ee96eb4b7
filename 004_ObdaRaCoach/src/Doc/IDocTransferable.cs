/*
 * A document that can be moved into another store: its references are run through an IDocEnv and
 * it is written to a target store and folder.
 */
namespace ObdaRa.Coach.Doc
{
	/// <summary>
	/// A document that takes part in a copy, export or import.
	/// </summary>
	public interface IDocTransferable
	{
		/// <summary>The item tree of the document, or null.</summary>
		IDocItem DocItem { get; }
		void TranslateDocEnv(IDocEnv docEnv);
		/// <summary>Writes the document to docDSTarget; targetFolder is null to keep the folder
		/// the document has.</summary>
		void Transfer(IDocDS docDSTarget, IDocEnv docEnv, DocNode targetFolder);
	}
}
