/*
 * The surroundings of a document while it is loaded, saved, copied or transferred: file names,
 * symbols and category ids that a document refers to are passed through it, so that they point
 * into the environment on the other side. An environment that has nothing to change returns the
 * value it was given.
 */
using System.IO;

using ObdaRa.Coach.Symbols;

namespace ObdaRa.Coach.Doc
{
	/// <summary>
	/// Translation of the references of a document.
	/// </summary>
	public interface IDocEnv
	{
		string TranslateFileName(string fileName);
		/// <summary>The contents of a referenced file as a stream, or null if the environment
		/// has none; the caller then uses TranslateFileName.</summary>
		Stream TranslateFileNameToStream(string fileName);
		Symbol TranslateSymbol(Symbol symbol);
		/// <summary>The category id in the other environment; 0 drops the category.</summary>
		int TranslateCategory(int idCat);
	}
}
