/*
 * Supplies the IDocEnv lookups used while an import is prepared from a DocTransferData source.
 * File names and category ids pass through unchanged. File contents are opened as streams from the
 * transfer data's import source, and each symbol is replaced by the transfer data's source symbol.
 */
using System.IO;
using ObdaRa.Shared.Tools;
using ObdaRa.Shared.Tools.ErrorHandling;
using ObdaRa.Coach.Options;
using ObdaRa.Coach.Symbols;
using ObdaRa.Coach.Frame;

namespace ObdaRa.Coach.Doc
{
    class DocEnvPrepareImport : IDocEnv
    {
        DocTransferData m_transferData;

        public DocEnvPrepareImport(DocTransferData transferData)
        {
            m_transferData = transferData;
        }

        #region Implement IDocEnv Interface

        public string TranslateFileName(string fileName)
        {
            return fileName;
        }

        public Stream TranslateFileNameToStream(string fileName)
        {
            return m_transferData.OpenImportSourceFileStream(fileName);
        }

        public Symbol TranslateSymbol(Symbol symbol)
        {
            return m_transferData.GetSourceSymbol(symbol);
        }

        public int TranslateCategory(int idCat)
        {
            return idCat;
        }

        #endregion
    }
}
