/*
 * IDocEnv used when documents are loaded from the database. File names beginning with the
 * install-dir prefix are rewritten to the application's install folder, and symbols are looked up
 * in the database symbol pool. No streams are supplied, and category ids pass through unchanged.
 */
using System;
using System.IO;
using ObdaRa.Shared.Tools;
using ObdaRa.Shared.Tools.ErrorHandling;
using ObdaRa.Coach.Options;
using ObdaRa.Coach.Symbols;
using System.Windows;
using ObdaRa.Coach.Frame;

namespace ObdaRa.Coach.Doc
{
    class DocEnvLoadDb : IDocEnv
    {
        private const string prefixInstallDir = @"%INSTALLDIR%";
        private string installDir = null;
        /// <summary>
        /// Computed on first use and cached for the life of this object.
        /// </summary>
        private string InstallDir
        {
            get {
                if (installDir == null) {
                    installDir = GetInstallDir();
                }
                return installDir;
            }
        }

        private string GetInstallDir()
        {
            string installDir = AppDomain.CurrentDomain.BaseDirectory;
            // Strips one trailing separator, then drops a final bin folder. For example,
            // D:\Coach\bin\ becomes D:\Coach\bin and then D:\Coach, while D:\Coach\ becomes
            // D:\Coach.
            if (installDir.Length > 0 && installDir[installDir.Length - 1] == Path.DirectorySeparatorChar) {
                installDir = installDir.Substring(0, installDir.Length - 1);
            }

            if (string.Equals(Path.GetFileName(installDir), "bin", StringComparison.OrdinalIgnoreCase)) {
                installDir = Path.GetDirectoryName(installDir);
            }

            return installDir;
        }

        #region Implement IDocEnv Interface

        public string TranslateFileName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName)) {
                return fileName;
            }

            // The prefix is replaced only when a separator follows it. %INSTALLDIR%\sym\a.png
            // becomes the install folder plus \sym\a.png, while %INSTALLDIR% on its own is left as
            // is.
            if (fileName.StartsWith(prefixInstallDir + Path.DirectorySeparatorChar)) {
                fileName = InstallDir + fileName.Substring(prefixInstallDir.Length);
            }

            return fileName;
        }

        Stream IDocEnv.TranslateFileNameToStream(string fileName)
        {
            return null;
        }

        public Symbol TranslateSymbol(Symbol symbol)
        {
            // The symbol is matched by its collection id and its id, so only those two fields of
            // the argument are read.
            return SymbolManager.Instance.DbSymCollPool.FindSymbol(symbol.SymCollId, symbol.Id);
        }

        int IDocEnv.TranslateCategory(int idCat)
        {
            return idCat;
        }

        #endregion
    }
}
