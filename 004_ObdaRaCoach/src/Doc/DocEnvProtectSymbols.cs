/*
 * Document environment that passes file names and categories through unchanged but stops symbols
 * from protected libraries. TranslateSymbol throws an ApplicationException whose resource message
 * depends on whether the instance was built for pasting or duplicating.
 */
using ObdaRa.Coach.Symbols;
using ObdaRa.Shared.Tools;
using System;
using System.Text;

namespace ObdaRa.Coach.Doc
{
    /// <summary>
    /// Protect against pasting or duplicating symbols from protected symbols libraries
    /// </summary>
    public class DocEnvProtectSymbols : IDocEnv
    {
        public enum Scope
        {
            Paste,
            Duplicate,
            // The names the paste command passes for a duplicate and for a paste; the symbol check
            // treats them as Duplicate and Paste.
            KeepConstructionLines = Duplicate,
            KeepConstructionAndAnimations = Paste
        }

        #region IDocEnv Members

        private Scope scope;
        
        public DocEnvProtectSymbols ( Scope scope )
        {
            this.scope = scope;
        }

        public string TranslateFileName(string fileName)
        {
            return fileName;
        }

        public System.IO.Stream TranslateFileNameToStream(string fileName)
        {
            // No stream is supplied for any file name.
            return null;
        }

        public Symbol TranslateSymbol(Symbol symbol)
        {
            // Symbols without a library or library collection pass through; only a collection
            // whose Protection denies access causes the throw.
            if (symbol.SymbolLib != null &&
                symbol.SymbolLib.SymLibColl != null &&
                !symbol.SymbolLib.SymLibColl.Protection.CanAccess)
            {
                string s = scope == Scope.Paste ? "Messages_SymProt_CantPasteProtSym" : "Messages_SymProt_CantDuplicateProtSym";
                throw new ApplicationException(ResMgr.GetString(s));
            }
            return symbol;
        }

        public int TranslateCategory(int idCat)
        {
            return idCat;
        }

        #endregion
    }
}
