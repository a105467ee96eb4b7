/*
 * Supplies an IDocEnv for documents being imported, resolving file names, symbols and category IDs
 * through the transfer data so that they refer to the target environment.
 */
using System.IO;
using System.Windows.Forms;

using ObdaRa.Coach.Symbols;

namespace ObdaRa.Coach.Doc
{
    public class DocEnvImport : IDocEnv
    {
        private DocTransferData m_transferData;

        public DocEnvImport(DocTransferData transferData)
        {
            m_transferData = transferData;
        }

        #region IDocEnv Members

        public string TranslateFileName(string fileName)
        {
            return m_transferData.GetImportAbsFile(fileName);
        }

        public Stream TranslateFileNameToStream(string fileName)
        {
            // NOTE use the string version of this function. Don't call 
            // this function directly.
            return null;
        }

        public Symbol TranslateSymbol(Symbol symbol)
        {
            // A symbol of the program's own collections (placed after the file was opened) is
            // kept; a key of the file may stand for another symbol.
            if (SymbolManager.Instance.DbSymCollPool.FindSymbol(symbol.SymCollId, symbol.Id) == symbol)
                return symbol;
            return m_transferData.GetTargetSymbol(symbol);
        }

        /// <summary>
        /// Maps a category ID from the imported data to the target's category ID.
        /// </summary>
        public int TranslateCategory(int idCat)
        {
            return m_transferData.GetTargetCategory(idCat);
        }
        #endregion
    }
}
