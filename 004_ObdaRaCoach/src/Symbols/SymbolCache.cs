/*
 * Keeps the images read for symbols, so a symbol's image is read from its store only once. The
 * cache is keyed by the symbol itself (Symbol.Equals and GetHashCode: id or name and store).
 * Clear drops every image, for example after the toolbars and the palette are built at startup;
 * Compact keeps only the images of the symbols that open documents still use. Dropped images are
 * not disposed, because a control may still show one.
 */
using System.Collections;
using System.Drawing;

namespace ObdaRa.Coach.Symbols
{
	#region SymbolCache
	public class SymbolCache
	{
		#region Instance
		public static SymbolCache Instance
		{
			get {
				if (instance == null)
					instance = new SymbolCache();
				return instance;
			}
		}
		#endregion

		/// <summary>
		/// Null for a symbol without a cached image; assigning null removes the entry.
		/// </summary>
		public Image this[Symbol symbol]
		{
			get { return (Image) images[symbol]; }
			set
			{
				if (value == null)
					images.Remove(symbol);
				else
					images[symbol] = value;
			}
		}

		public void Clear()
		{
			images.Clear();
		}

		/// <summary>
		/// Removes every image whose symbol is not a key of symbolsUsed.
		/// </summary>
		public void Compact(Hashtable symbolsUsed)
		{
			ArrayList unused = new ArrayList();
			foreach (object symbol in images.Keys)
			{
				if (!symbolsUsed.ContainsKey(symbol))
					unused.Add(symbol);
			}
			foreach (object symbol in unused)
				images.Remove(symbol);
		}

		#region private members
		private static SymbolCache instance;

		private Hashtable images = new Hashtable();

		private SymbolCache()
		{
		}
		#endregion
	}
	#endregion
}
