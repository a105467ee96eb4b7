/*
 * Supplies an IDocEnv for documents being exported, pointing file names, symbols and category IDs
 * at the places the transfer data has prepared for them in the exchange file.
 */
using System.IO;

using ObdaRa.Coach.Symbols;

namespace ObdaRa.Coach.Doc
{
    public class DocEnvExport : IDocEnv
    {
        private DocTransferData m_transferData;

        public DocEnvExport(DocTransferData transferData)
        {
            m_transferData = transferData;
        }

        #region IDocEnv Members

        /// <summary>
        /// Gives the name relative to the exchange file that PrepareExportFileNames assigned.
        /// </summary>
        public string TranslateFileName(string fileName)
        {
            return m_transferData.GetExportRelFile(fileName);
        }

        public Stream TranslateFileNameToStream(string fileName)
        {
            // The exported files are written by ExportFiles, so no stream is supplied here.
            return null;
        }

        /// <summary>
        /// Gives the symbol of the export pool that PrepareExportSymbols made for this symbol.
        /// </summary>
        public Symbol TranslateSymbol(Symbol symbol)
        {
            return m_transferData.GetTargetSymbol(symbol);
        }

        /// <summary>
        /// Maps a category ID of the database to its ID in the exported category tree.
        /// </summary>
        public int TranslateCategory(int idCat)
        {
            return m_transferData.GetTargetCategory(idCat);
        }
        #endregion
    }
}
