using System.Collections;

namespace ObdaRa.Coach.Symbols
{
	/// <summary>
	/// A collection of symbol libraries: the libraries in order, the active ones, and lookups of
	/// libraries and symbols.
	/// </summary>
	public interface ISymLibColl : IEnumerable
	{
		IList SymLibs { get; }
		bool HasSymLibs { get; }
		IEnumerable ActiveSymLibs { get; }

		bool ContainsLibraryName(string name);
		SymbolLib GetLibraryByName(string name);
		Symbol FindSymbolById(int symID);
		Symbol FindSymbolByName(string symLibName, string symName);

		void Add(SymbolLib symLib);
		void Clear();
	}
}
