/*
 * Collects the files, symbols and category ids that documents refer to, maps each one to a target,
 * and moves them between the database side and an external exchange file. That file is either an
 * XML file with a side folder named after it, or a .uca/.zip archive that holds the XML and the
 * files. During export, TranslateFileName, TranslateSymbol and TranslateCategory record
 * references, also per DocContext document. PrepareExportFileNames then assigns target paths, and
 * ExportFiles, PrepareExportSymbols/ExportSymbols, ExportCategories and ExportMainData write the
 * results. Import runs the mirror steps, and GetImportAbsFile, GetTargetSymbol and
 * GetTargetCategory answer lookups from the filled maps. An archive is opened or created on first
 * use and shared by all steps until Close, which also deletes temporary symbol collection files.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using C1.C1Zip;

using ObdaRa.Coach.Options;
using ObdaRa.Coach.Symbols;
using ObdaRa.Coach.Utils;

using ObdaRa.Shared.Tools;
using ObdaRa.Shared.Tools.Collections;
using ObdaRa.Shared.Tools.ErrorHandling;

using Symbol = ObdaRa.Coach.Symbols.Symbol;

namespace ObdaRa.Coach.Doc
{
	/// <summary>Holds data for external file transfer (copy/export/import) to database</summary>
	public class DocTransferData : IDocEnv
        {
            /// <summary>StringDictionary of source and target files</summary>
            /// <remarks><para>Key is normalized absolute filename of transfer source</para><para>Value is normalized absolute filename of transfer target</para></remarks>
            private StringDictionary m_filemap;
            /// <summary>
            /// Maps SymbolKey to SymbolPair, so each distinct symbol key has one source/target
            /// pair; a later TranslateSymbol with the same key replaces the pair and drops any
            /// target already found.
            /// </summary>
            private Hashtable m_symbolmap;
            /// <summary>
            /// Maps a source category id to null while it is only recorded, to the target Category
            /// after TransferCategories, or to an int; GetTargetCategory and TranslateCategory
            /// handle all three value kinds.
            /// </summary>
            private Hashtable m_catmap;
            /// <summary>
            /// Path of the external exchange file; its extension picks archive or plain mode, and
            /// its name without extension names the side folder, the archive subfolder and the main
            /// XML entry.
            /// </summary>
            private string m_extFile;
            /// <summary>
            /// Archive for the current transfer, created or opened on first need and then reused by
            /// every zip step until Close.
            /// </summary>
            private C1ZipFile m_extZipFile;
            /// <summary>
            /// Per document (keyed by the DocContext value) a StringDictionary of the file names it
            /// referenced, used only for per-document counts and listings.
            /// </summary>
            private Hashtable m_docFilenameMap;
            /// <summary>
            /// Per document a Hashtable from SymbolKey to the Symbol it referenced, filled
            /// alongside m_symbolmap.
            /// </summary>
            private Hashtable m_docSymbolMap;
            /// <summary>
            /// Pool of the symbols to export, built by PrepareExportSymbols and written by
            /// ExportSymbols; null when nothing is to be exported.
            /// </summary>
            private SymCollPool m_symCollPool;
            /// <summary>
            /// Temporary files holding symbol collections extracted from an import archive; Close
            /// deletes them.
            /// </summary>
            private ArrayList m_tempSymCollFiles;
            private IDocTransferable m_currentDoc;

            /// <summary>
            /// Starts with empty maps; the archive, export pool and temporary file list stay null
            /// until a transfer step needs them.
            /// </summary>
            public DocTransferData()
            {
                m_filemap = new StringDictionary();
                m_symbolmap = new Hashtable();
                m_catmap = new Hashtable();
                m_docFilenameMap = new Hashtable();
                m_docSymbolMap = new Hashtable();

                m_extFile = null;
                m_extZipFile = null;

                m_symCollPool = null;
                m_tempSymCollFiles = null;
            }


            #region SET

            /// <summary>Prepares to start a new transfer by resetting the data</summary>
            public void Clear()
            {
                // Close runs first so an open archive is released and temporary files are deleted
                // before the state that tracks them is dropped.
                Close();
                m_filemap.Clear();
                m_symbolmap.Clear();
                m_catmap.Clear();
                m_docFilenameMap.Clear();
                m_docSymbolMap.Clear();

                m_extFile = null;
                m_symCollPool = null;
                m_tempSymCollFiles = null;
            }


            /// <summary>Close the transfer process and cleanup any data</summary>
            /// <remarks>Called after transfer is complete</remarks>
            public void Close()
            {
                // Closing the archive is what finishes and releases it; setting it to null makes
                // the next zip step open or create it again.
                if (m_extZipFile != null)
                {
                    m_extZipFile.Close();
                    m_extZipFile = null;
                }

                if (m_tempSymCollFiles != null)
                {
                    foreach (string fileName in m_tempSymCollFiles)
                    {
                        SafeDeleteFile(fileName);
                    }
                    m_tempSymCollFiles = null;
                }
            }
            /// <summary>
            /// Deletes the file if present and ignores any failure, so cleanup never interrupts a
            /// transfer or Close.
            /// </summary>
            private void SafeDeleteFile(string fileName)
            {
                if (File.Exists(fileName))
                {
                    try { File.Delete(fileName); }
                    catch { }
                }
            }

            #endregion SET


            #region GET

            /// <summary>Gets all transfer file source paths</summary>
            public IEnumerable TransferFiles { get { return m_filemap.Keys; } }

            /// <summary>Gets transfer source/target StringDictionary</summary>
            public StringDictionary TransferFileHash { get { return m_filemap; } set { m_filemap = value; } }

            /// <summary>Gets all transfer file target paths</summary>
            public IEnumerable TargetFiles { get { return m_filemap.Values; } }

            /// <summary>Gets all transfer symbol source </summary>
            public IEnumerable TransferSymbols
            {
                // Yields each pair's SrcSymbol by adapting the enumeration of m_symbolmap values,
                // so no separate list is built.
                get { return new AdaptedEnumerable(m_symbolmap.Values, new EnumerationAdapter(SymbolPairSrcEnumerationAdapter)); }
            }
            /// <summary>Gets all transfer symbol targets </summary>
            public IEnumerable TargetSymbols
            {
                // Same as TransferSymbols but yields TargetSymbol, which stays null for pairs
                // whose symbol has not yet been transferred to a pool.
                get { return new AdaptedEnumerable(m_symbolmap.Values, new EnumerationAdapter(SymbolPairTargetEnumerationAdapter)); }
            }
            private object SymbolPairSrcEnumerationAdapter(object currentObject)
            {
                return ((SymbolPair)currentObject).SrcSymbol;
            }
            private object SymbolPairTargetEnumerationAdapter(object currentObject)
            {
                return ((SymbolPair)currentObject).TargetSymbol;
            }

            /// <summary>Gets whether there are any symbols to transfer</summary>
            public bool HasSymbols { get { return (m_symbolmap.Count != 0); } }
            /// <summary>Gets whether there are any files to transfer</summary>
            public bool HasFiles { get { return (m_filemap.Count != 0); } }

            #endregion GET


            #region File Exchange (IDocEnv functions)

            /// <summary>
            /// Must be set before any path, archive or XML step, since they all derive names from
            /// this path.
            /// </summary>
            public void SetExternalFile(string extFile)
            {
                m_extFile = extFile;
            }
            /// <summary>
            /// For "C:\out\Job.xml" this gives "Job", the name of the side folder and of the
            /// archive subfolder.
            /// </summary>
            public string ExternalSubDirName
            {
                get { return Path.GetFileNameWithoutExtension(m_extFile); }
            }
            /// <summary>
            /// Gives the relative name written for a file on export: the target's file name under
            /// the external file's base name. For source "D:\plans\plan.pdf" with target
            /// "C:\out\Job\plan.pdf" and external file "C:\out\Job.xml", the result is
            /// "Job\plan.pdf". Names without a target (before PrepareExportFileNames, or never
            /// translated) come back unchanged.
            /// </summary>
            public string GetExportRelFile(string fileName)
            {
                if (m_filemap.ContainsKey(fileName))
                {
                    string tgtName = m_filemap[fileName];
                    if ((tgtName != null) && (tgtName.Length > 0))
                    {
                        string baseName = Path.GetFileName(tgtName);
                        string xmlNameBase = Path.GetFileNameWithoutExtension(m_extFile);
                        fileName = Path.Combine(xmlNameBase, baseName);
                    }
                }
                return fileName;
            }
            /// <summary>
            /// Returns the import target assigned by PrepareImportFileNames for a recorded source
            /// name, or the name itself when it is unknown or has no target yet.
            /// </summary>
            public string GetImportAbsFile(string fileName)
            {
                if (m_filemap.ContainsKey(fileName))
                {
                    string tgtName = m_filemap[fileName];
                    if ((tgtName != null) && (tgtName.Length > 0))
                    {
                        fileName = tgtName;
                    }
                }
                return fileName;
            }

            /// <summary>
            /// Returns a reader on the archive entry for a recorded source name, or null in plain
            /// mode, for unknown names or when the entry is missing. The stream belongs to the
            /// caller.
            /// </summary>
            public Stream OpenImportSourceFileStream(string fileName)
            {
                Stream stream = null;
                if (m_filemap.ContainsKey(fileName) && OpenExternalZipFile())
                {
                    string tgtName = m_filemap[fileName];
                    if (tgtName != null)
                    {

                        // Zip entry names use forward slashes, so the recorded name "Job\plan.pdf"
                        // is looked up as "Job/plan.pdf".
                        C1ZipEntry entry = m_extZipFile.Entries[fileName.Replace('\\', '/')];
                        if (entry != null)
                        {
                            stream = entry.OpenReader();
                        }
                    }
                }
                return stream;
            }

            /// <summary>
            /// Prefers the source recorded for this key; after PrepareImportSymbols that is the
            /// symbol loaded from the archive. It falls back to the symbol passed in, so the result
            /// is never null for a non-null argument.
            /// </summary>
            public Symbol GetSourceSymbol(Symbol symbol)
            {
                Symbol gotSymbol = null;
                SymbolKey key = symbol.Key;
                if (m_symbolmap.ContainsKey(key))
                {
                    gotSymbol = ((SymbolPair)m_symbolmap[key]).SrcSymbol;
                    if (gotSymbol != null)
                    {
                        return gotSymbol;
                    }
                }
                return symbol;
            }
            /// <summary>
            /// Unlike GetSourceSymbol there is no fallback: this gives null for unknown keys and
            /// for pairs that TransferSymbolsToSymCollPool has not resolved.
            /// </summary>
            public Symbol GetTargetSymbol(Symbol symbol)
            {
                Symbol gotSymbol = null;
                SymbolKey key = symbol.Key;
                if (m_symbolmap.ContainsKey(key))
                {
                    gotSymbol = ((SymbolPair)m_symbolmap[key]).TargetSymbol;
                }
                return gotSymbol;
            }

            /// <summary>
            /// Id 0 always maps to 0. Unrecorded ids and ids still mapped to null come back
            /// unchanged, a Category gives its Id, and any other value is read as an int. For
            /// example, if 5 was mapped to a Category with Id 12, the result is 12, while an
            /// unrecorded 7 stays 7.
            /// </summary>
            public int GetTargetCategory(int idCat)
            {
                if (idCat == 0) return 0;

                // Unlike TranslateCategory this only reads the map, so lookups during import never
                // add ids.
                if (!m_catmap.Contains(idCat)) return idCat;
                object obj = m_catmap[idCat];
                if (obj == null) return idCat;

                if (obj is Category) return ((Category)obj).Id;

                return (int)obj;
            }
            #endregion File Exchange


            #region Translation of filenames, symbols, categories (export)

            /// <summary>
            /// Per-document records are kept only while a caller has set DocContext; otherwise only
            /// the global maps are filled.
            /// </summary>
            private bool HasDocContext { get { return DocContext != null; } }

            /// <summary>
            /// Records a referenced file with no target yet and returns the name unchanged. Calling
            /// it again for a name that PrepareExportFileNames already handled resets that target
            /// to null, so all translation has to happen before targets are prepared.
            /// </summary>
            public string TranslateFileName(string fileName)
            {
                m_filemap[fileName] = null;

                if (HasDocContext)
                {
                    if (!m_docFilenameMap.ContainsKey(DocContext))
                    {
                        m_docFilenameMap[DocContext] = new StringDictionary();
                    }
                    // The pattern check both casts the per-document entry and skips it if it holds
                    // anything other than a StringDictionary.
                    if (m_docFilenameMap[DocContext] is StringDictionary dict)
                    {
                        dict[fileName] = fileName;
                    }
                }

                return fileName;
            }

            /// <summary>
            /// Always gives null; this environment serves file contents only through
            /// OpenImportSourceFileStream.
            /// </summary>
            Stream IDocEnv.TranslateFileNameToStream(string fileName)
            {
                return null;
            }

            /// <summary>
            /// Records the symbol as the source of a new pair, with the target filled later, and
            /// returns it unchanged so the caller keeps writing the original symbol.
            /// </summary>
            public Symbol TranslateSymbol(Symbol symbol)
            {
                SymbolPair symbolPair = new SymbolPair(symbol);
                m_symbolmap[symbol.Key] = symbolPair;

                if (HasDocContext)
                {
                    if (!m_docSymbolMap.ContainsKey(DocContext))
                    {
                        m_docSymbolMap[DocContext] = new Hashtable();
                    }
                    Hashtable hash = (Hashtable)m_docSymbolMap[DocContext];
                    hash[symbol.Key] = symbol;
                }

                return symbol;
            }

            /// <summary>
            /// Id 0 is never recorded. The first time an id is seen it is added with a null value
            /// and returned as is. Once TransferCategories has replaced the map, the mapped
            /// category's Id is returned, and ids it dropped are recorded afresh.
            /// </summary>
            public int TranslateCategory(int idCat)
            {
                if (idCat == 0) return 0;

                if (!m_catmap.Contains(idCat))
                {
                    m_catmap[idCat] = null;
                    return idCat;
                }
                object obj = m_catmap[idCat];
                if (obj == null) return idCat;

                if (obj is Category) return ((Category)obj).Id;

                return (int)obj;
            }

            #endregion Translation of filenames, symbols, categories (export)


            #region Import/Export Directors and external Zip file

            // directory for export/import transfer files during export/import depending on external filename extension

            private string GetExportFileDirName()
            {
                // Export files go in a folder next to the external file: "C:\out\Job.xml" gives
                // "C:\out\Job".
                string xmlDir = Path.GetDirectoryName(m_extFile);
                string xmlName = Path.GetFileNameWithoutExtension(m_extFile);
                return Path.Combine(xmlDir, xmlName);
            }
            private string GetExportFileDir()
            {
                string inxpDir = GetExportFileDirName();
                // The folder is created on demand, so callers that only need the name use
                // GetExportFileDirName and create nothing.
                if (!Directory.Exists(inxpDir)) Directory.CreateDirectory(inxpDir);
                return inxpDir;
            }
            private string GetImportFileDirName()
            {
                // Import files go under CoachOpt.ImportPath in a folder named after the external
                // file, for example ImportPath\Job for "Job.uca".
                string xmlName = Path.GetFileNameWithoutExtension(m_extFile);
                return Path.Combine(CoachOpt.ImportPath, xmlName);
            }
            private string GetImportFileDir()
            {
                string inxpDir = GetImportFileDirName();
                if (!Directory.Exists(inxpDir)) Directory.CreateDirectory(inxpDir);
                return inxpDir;
            }

            public bool IsExternalZipFile()
            {
                // An archive already held counts as zip mode whatever m_extFile now says.
                if (m_extZipFile != null) return true;
                return IsZipFile(m_extFile);
            }
            private static bool IsZipFile(string fileName)
            {
                if (fileName == null) return false;
                string extName = Path.GetExtension(fileName);
                // The comparison ignores case, so ".UCA" and ".Zip" also select archive mode;
                // every other extension, including ".xml", means plain mode.
                return (string.Compare(extName, ".uca", true) == 0) || (string.Compare(extName, ".zip", true) == 0);
            }
            /// <summary>
            /// Used on export: creates a new archive at m_extFile on first call. Returns false in
            /// plain mode, which is how callers choose between the archive and the side folder.
            /// </summary>
            private bool InitExternalZipFile()
            {
                if (!IsExternalZipFile()) return false;
                if (m_extZipFile == null)
                {
                    C1ZipFile zipFile = new C1ZipFile();
                    zipFile.Create(m_extFile);
                    m_extZipFile = zipFile;
                }
                return true;
            }
            /// <summary>
            /// Used on import: opens the existing archive at m_extFile on first call. Because both
            /// this method and InitExternalZipFile cache into m_extZipFile, whichever runs first
            /// decides whether the archive was created or opened.
            /// </summary>
            private bool OpenExternalZipFile()
            {
                if (!IsExternalZipFile()) return false;
                if (m_extZipFile == null)
                {
                    C1ZipFile zipFile = new C1ZipFile();
                    zipFile.Open(m_extFile);
                    m_extZipFile = zipFile;
                }
                return true;
            }

            /// <summary>
            /// Loads the document data of an exchange file. An archive is read from its main XML
            /// entry, and any other path is passed straight to DocDSXml. For archives, null means
            /// either no XML entry (after telling the user) or an error that was reported; the
            /// archive is always disposed before returning.
            /// </summary>
            public static DocDSXml ReadImportDoc(string fileName)
            {
                if (IsZipFile(fileName))
                {
                    using (C1ZipFile zipFile = new C1ZipFile())
                    {
                        try
                        {
                            zipFile.Open(fileName);
                            C1ZipEntry entry = FindXmlZipEntry(zipFile, fileName);
                            if (entry == null)
                            {

                                MsgBox.Show(ResMgr.GetString("Messages_FormImport_InvalidFile", fileName));
                                return null;

                            }
                            using (Stream stream = entry.OpenReader())
                            {
                                XmlDocument xmlDoc = new XmlDocument();
                                // With no resolver, Load does not fetch external DTDs or entities
                                // referenced in the archive's XML.
                                xmlDoc.XmlResolver = null;
                                xmlDoc.Load(stream);
                                return new DocDSXml(xmlDoc);
                            }
                        }
                        catch (Exception ex)
                        {
                            ErrorHandler.ReportError(ex);
                        }
                    }
                    return null;
                }
                return new DocDSXml(fileName);
            }

            /// <summary>
            /// Prefers the entry named after the archive, so "Job.uca" looks for "Job.xml", which
            /// is what ExportMainData writes. Otherwise it takes the first ".xml" entry in archive
            /// order, matching the extension without regard to case, and gives null if there is
            /// none.
            /// </summary>
            private static C1ZipEntry FindXmlZipEntry(C1ZipFile zipFile, string fileName)
            {
                string baseName = Path.GetFileNameWithoutExtension(fileName) + ".xml";
                C1ZipEntry entry = zipFile.Entries[baseName];
                if (entry == null)
                {
                    foreach (C1ZipEntry entryT in zipFile.Entries)
                    {
                        if (string.Compare(Path.GetExtension(entryT.FileName), ".xml", true) == 0)
                        {
                            entry = entryT;
                            break;
                        }
                    }
                }
                return entry;
            }

            #endregion Import/Export Directors and external Zip file


            #region File State Specific


            // Import and Export filename transforms

            public void PrepareExportFileNames()
            {
                // Has to run after all TranslateFileName calls and before GetExportRelFile and
                // ExportFiles, which rely on the targets it assigns.
                PrepareTransferFileNames(GetExportFileDirName());
            }
            public void PrepareImportFileNames()
            {
                PrepareTransferFileNames(GetImportFileDirName());
            }

            /// <summary>
            /// Gives every recorded source a target in targetDir, keeping only its file name. Each
            /// candidate is passed to NameMgr.CheckDupName along with the targets already chosen,
            /// so sources with the same file name from different folders, such as "C:\a\plan.pdf"
            /// and "D:\b\plan.pdf", are kept apart. The map is rebuilt rather than edited in place
            /// because it is enumerated while targets are computed.
            /// </summary>
            private void PrepareTransferFileNames(string targetDir)
            {
                if (m_filemap.Count == 0) return;
                StringDictionary targetMap = new StringDictionary();
                ArrayList arrFiles = new ArrayList(m_filemap.Count);

                foreach (string fileName in m_filemap.Keys)
                {
                    string baseName = Path.GetFileName(fileName);
                    string targetName = Path.Combine(targetDir, baseName);
                    NameMgr.CheckDupName(ref targetName, true, arrFiles, true);
                    targetMap[fileName] = targetName;
                    arrFiles.Add(targetName);
                }

                m_filemap = targetMap;
            }

            // Import file transfers

            /// <summary>Imports all transfer files previously discovered and stores them into m_filemap hash of source and target files</summary>
            public bool ImportFiles()
            {
                // Nothing recorded counts as success. The method returns false only when the user
                // cancels an archive import.
                if (m_filemap == null || m_filemap.Count <= 0) return true;

                if (IsExternalZipFile()) return ImportFilesZip();

                // The directory has to exist before the shell copy writes into it.
                GetImportFileDir();  // initialize import directory
                // Missing sources are reported but do not stop the import, so the result is still
                // true.
                ArrayList notFoundFiles = TransferFilesCopy();
                if (notFoundFiles != null)
                {
                    TransferFilesNotFound(notFoundFiles, true);
                }
                return true;
            }

            /// <summary>
            /// Extracts each recorded entry to its target, asking before overwriting an existing
            /// file. Yes replaces the file, No skips it, and Cancel stops at once and gives false,
            /// leaving files already extracted in place. Entries absent from the archive are
            /// skipped without a message.
            /// </summary>
            private bool ImportFilesZip()
            {
                // If the external file is not an archive there is nothing to extract, and this
                // counts as success.
                if (!OpenExternalZipFile()) return true;

                GetImportFileDir();  // initialize import directory
                foreach (string srcName in m_filemap.Keys)
                {
                    string targetName = m_filemap[srcName];
                    if (targetName != null)
                    {
                        C1ZipEntry entry = m_extZipFile.Entries[srcName.Replace('\\', '/')];
                        if (entry != null)
                        {
                            if (File.Exists(targetName))
                            {
                                // The question shows the existing file's name, path and last write
                                // time next to the archive entry's name and date so the user can
                                // compare them.
                                string msgText = ResMgr.GetString("Messages_FormImport_AskReplaceFile", Path.GetFileName(targetName), targetName, File.GetLastWriteTime(targetName).ToString("F"), srcName, entry.Date.ToString("F"));
                                DialogResult dr = MsgBox.Show(msgText, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
                                if (dr == DialogResult.Cancel) return false;
                                if (dr == DialogResult.No) continue;
                            }
                            m_extZipFile.Entries.Extract(entry.FileName, targetName);
                        }
                    }
                }
                return true;
            }


            // Export file transfers

            /// <summary>Exports all transfer files from the m_filemap source to target fields</summary>
            public void ExportFiles()
            {
                // Assumes PrepareExportFileNames has run, so every source has its target.
                if (m_filemap == null || m_filemap.Count <= 0) return;

                ArrayList notFoundFiles;
                if (IsExternalZipFile())
                {
                    notFoundFiles = ExportFilesZip();
                }
                else
                {
                    GetExportFileDir();  // initialize export directory
                    notFoundFiles = TransferFilesCopy();
                }
                // A null list means every source file existed.
                if (notFoundFiles != null)
                {
                    TransferFilesNotFound(notFoundFiles, false);
                }
            }

            /// <summary>
            /// Queues every existing source to its target in one shell copy, parented to the active
            /// form, and runs it only if at least one file was queued. Missing sources are
            /// collected and returned, or null if none were missing.
            /// </summary>
            private ArrayList TransferFilesCopy()
            {
                ShellFileOperation operation = new ShellFileOperation();
                operation.Parent = Form.ActiveForm;
                operation.Func = ShellFileOperation.FO_Func.FO_COPY;

                ArrayList fileNotFoundList = null;
                bool isCopied = false;

                foreach (DictionaryEntry de in m_filemap)
                {
                    string fileName = (string)de.Key;
                    if (File.Exists(fileName))
                    {
                        operation.AddFromTo((string)de.Key, (string)de.Value);
                        isCopied = true;
                    }
                    else
                    {
                        // track file not found for error message
                        if (fileNotFoundList == null) fileNotFoundList = new ArrayList();
                        fileNotFoundList.Add(fileName);
                    }
                }

                if (isCopied)
                {
                    operation.Execute();
                }

                // Unlock Copied Files if Protected or ReadOnly
                foreach (string targetName in m_filemap.Values)
                {
                    if (File.Exists(targetName))
                    {
                        FileAttributes attr = File.GetAttributes(targetName);
                        // remove "ReadOnly" attribute if its set, yank that security
                        if ((attr & FileAttributes.ReadOnly) != 0)
                        {
                            File.SetAttributes(targetName, attr & ~FileAttributes.ReadOnly);
                        }
                    }
                }

                return fileNotFoundList;
            }

            /// <summary>
            /// Adds each existing source to the archive under its relative name from
            /// GetExportRelFile, for example "Job\plan.pdf", which is the same name
            /// OpenImportSourceFileStream and ImportFilesZip look up. Missing sources are returned,
            /// or null if none were missing.
            /// </summary>
            private ArrayList ExportFilesZip()
            {
                InitExternalZipFile();

                ArrayList fileNotFoundList = null;
                foreach (string srcName in m_filemap.Keys)
                {
                    if (File.Exists(srcName))
                    {
                        string targetName = GetExportRelFile(srcName);
                        m_extZipFile.Entries.Add(srcName, targetName);
                    }
                    else
                    {
                        if (fileNotFoundList == null) fileNotFoundList = new ArrayList();
                        fileNotFoundList.Add(srcName);
                    }
                }
                return fileNotFoundList;
            }

            /// <summary>
            /// Lists at most 20 missing files in one message, one per line. For 23 missing files
            /// the message shows the first 20 and then a "..." line.
            /// </summary>
            private void TransferFilesNotFound(IList filesNotFound, bool isImport)
            {
                StringBuilder sbld = new StringBuilder();
                int count = Math.Min(filesNotFound.Count, 20);
                for (int i = 0; i < count; i++)
                {
                    string fileName = (string)filesNotFound[i];
                    if (sbld.Length > 0) sbld.Append(Environment.NewLine);
                    sbld.Append(fileName);
                }
                if (filesNotFound.Count > count)
                {
                    sbld.Append(Environment.NewLine).Append("...");
                }
                MsgBox.Show(
                    ResMgr.GetString(isImport ? "Messages_FormImport_ImportFilesNotFound" : "Messages_FormExport_ExportFilesNotFound",
                    sbld.ToString()));
            }

            #endregion File State Specific


            #region XML Export

            /// <summary>
            /// Archive mode writes the XML as a UTF-8 entry named after the archive ("Job.uca"
            /// gives "Job.xml"), the name FindXmlZipEntry looks for first; disposing the writer
            /// also closes the entry stream. Plain mode saves straight to m_extFile.
            /// </summary>
            public void ExportMainData(XmlDocument xmlDoc)
            {
                if (InitExternalZipFile())
                {
                    string baseName = Path.GetFileNameWithoutExtension(m_extFile) + ".xml";
                    Stream stream = m_extZipFile.Entries.OpenWriter(baseName, true);
                    using (StreamWriter sw = new StreamWriter(stream, System.Text.Encoding.UTF8))
                    {
                        xmlDoc.Save(sw);
                    }
                }
                else
                {
                    xmlDoc.Save(m_extFile);
                }
            }

            #endregion XML Export


            #region Symbols

            /// <summary>
            /// Replaces the recorded source symbols with the ones stored in the import archive, so
            /// the later transfer copies the archive's definitions. It only looks inside the
            /// subfolder named after the main XML entry.
            /// </summary>
            public void PrepareImportSymbols()
            {
                if (m_symbolmap == null || m_symbolmap.Count == 0) return;

                // Plain XML imports carry no symbol collections to load, so the recorded symbols
                // stay as they are.
                if (!OpenExternalZipFile()) return;

                C1ZipEntry xmlEntry = FindXmlZipEntry(m_extZipFile, m_extFile);
                if (xmlEntry == null) return;
                string fileName = Path.GetFileNameWithoutExtension(xmlEntry.FileName);

                int count = m_extZipFile.Entries.Count;
                for (int i = 0; i < count; i++)
                {
                    C1ZipEntry entry = m_extZipFile.Entries[i];
                    if (string.Compare(Path.GetDirectoryName(entry.FileName), fileName, true) == 0)
                    {
                        // UnnumberName is applied first because ExportSymbols numbers the entry
                        // names from the second collection on, so every collection file is matched
                        // against ExportSymCollName.
                        string baseName = NameMgr.UnnumberName(Path.GetFileName(entry.FileName), true);
                        if (string.Compare(baseName, DocEnvExternal.ExportSymCollName, true) == 0)
                        {
                            if (m_tempSymCollFiles == null) m_tempSymCollFiles = new ArrayList();
                            // Each collection goes to its own temporary file; they are kept in
                            // m_tempSymCollFiles because the pool loaded below reads them, and
                            // Close deletes them.
                            string tempFile = Path.GetTempFileName();
                            m_tempSymCollFiles.Add(tempFile);
                            m_extZipFile.Entries.Extract(i, tempFile);
                        }
                    }
                }

                if (m_tempSymCollFiles == null) return;

                SymCollPool symCollPool = new SymCollPool();
                symCollPool.LoadExternal(m_tempSymCollFiles);

                // Only symbols whose key is already in m_symbolmap are taken; all other symbols in
                // the archive are ignored.
                foreach (SymbolLibCollection symLibColl in symCollPool.AllSymLibColl)
                {
                    foreach (SymbolLib symLib in symLibColl.SymLibs)
                    {
                        foreach (Symbol symbol in symLib.Symbols)
                        {
                            SymbolKey key = symbol.Key;
                            if (m_symbolmap.ContainsKey(key))
                            {
                                SymbolPair symbolPair = (SymbolPair)m_symbolmap[key];
                                symbolPair.SrcSymbol = symbol;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Merges the recorded source symbols into the database pool and saves it only when
            /// something was added.
            /// </summary>
            public void ImportSymbols()
            {
                if (m_symbolmap == null || m_symbolmap.Count == 0) return;
                SymCollPool symCollPool = SymbolManager.Instance.DbSymCollPool;
                if (TransferSymbolsToSymCollPool(symCollPool, true))
                {
                    symCollPool.SaveDb();
                }
            }

            /// <summary>
            /// For each pair, finds or creates a matching target symbol in symCollPool and stores
            /// it as the pair's TargetSymbol. The lookup widens step by step: an exact match, then
            /// on import a symbol, library or collection match, and on export a collection match.
            /// Whatever is still missing is created: the collection as a copy of the source
            /// collection, then a library of the same name, then a clone of the symbol. Returns
            /// true if anything was added.
            /// </summary>
            private bool TransferSymbolsToSymCollPool(SymCollPool symCollPool, bool isImport)
            {
                bool isModified = false;
                foreach (SymbolPair symbolPair in m_symbolmap.Values)
                {
                    Symbol srcSymbol = symbolPair.SrcSymbol;

                    // Symbols outside a library or collection cannot be placed, so their pair
                    // keeps its current target.
                    if (srcSymbol.SymbolLib == null || srcSymbol.SymbolLib.SymLibColl == null) continue;

                    SymbolLib srcSymbolLib = srcSymbol.SymbolLib;
                    SymbolLibCollection srcSymLibColl = srcSymbolLib.SymLibColl;
                    
                    // check findings up the command chain and create if there nothing found
                    
                    SymbolLibCollection tgtSymLibColl = null;
                    SymbolLib tgtSymbolLib = null;
                    Symbol tgtSymbol = symCollPool.FindMatchingSymbol(srcSymbol);
                    if (tgtSymbol == null)
                    {
                        if (isImport)
                        {
                            tgtSymbol = symCollPool.FindMatchingSymbolForImport(srcSymbol);
                            if (tgtSymbol == null)
                            {
                                tgtSymbolLib = symCollPool.FindMatchingSymLibForImport(srcSymbolLib);
                                if (tgtSymbolLib == null)
                                {
                                    tgtSymLibColl = symCollPool.FindMatchingSymCollForImport(srcSymLibColl);
                                }
                            }
                        }
                        else
                        {
                            tgtSymLibColl = symCollPool.FindMatchingSymCollForExport(srcSymLibColl);
                        }

                        // if nothing found, create Library Collection, if needed, and the Library
                        if (tgtSymbol == null)
                        {
                            if (tgtSymbolLib == null)
                            {
                                if (tgtSymLibColl == null)
                                {
                                    tgtSymLibColl = new SymbolLibCollection(srcSymLibColl);
                                    // An empty FileName leaves the new collection without a file
                                    // of its own.
                                    tgtSymLibColl.FileName = string.Empty;
                                    tgtSymLibColl.IsImport = isImport;
                                    
                                    symCollPool.AddSymLibColl(tgtSymLibColl);
                                    if (isImport)
                                    {
                                        tgtSymLibColl.Id = 0;   // will be recalculated when the database is generated
                                    }
                                    else
                                    {
                                        // Export collections get a new id from the pool at once.
                                        tgtSymLibColl.Id = symCollPool.RequestSymCollId();
                                    }
                                    tgtSymLibColl.IsModified = true;
                                    isModified = true;
                                }
                                else
                                {
                                    // With an existing collection, the library is looked up by the
                                    // source library's name and created below only if absent.
                                    tgtSymbolLib = tgtSymLibColl.GetLibraryByName(srcSymbolLib.Name);
                                }

                                if (tgtSymbolLib == null)
                                {
                                    tgtSymbolLib = new SymbolLib(srcSymbolLib.Name);
                                    tgtSymLibColl.Add(tgtSymbolLib);
                                    tgtSymLibColl.IsModified = true;
                                    isModified = true;
                                }
                            }

                            // Reached with a library from FindMatchingSymLibForImport or one found
                            // or created above; the symbol is looked up by name before cloning to
                            // avoid a second copy.
                            tgtSymbol = tgtSymbolLib.FindByName(srcSymbol.Name);
                            if (tgtSymbol == null)
                            {
                                tgtSymbol = (Symbol)srcSymbol.Clone();
                                tgtSymbolLib.Add(tgtSymbol);
                                // The clone receives its own id in the target library.
                                tgtSymbol.InitId(true);
                                // set the library collection flags
                                if (tgtSymLibColl == null)
                                {
                                    // When the library came from FindMatchingSymLibForImport no
                                    // collection was looked up, so the library's own collection is
                                    // the one to flag.
                                    tgtSymLibColl = tgtSymbolLib.SymLibColl;
                                }
                                tgtSymLibColl.IsModified = true;
                                isModified = true;
                            }
                        }
                    }
                    symbolPair.TargetSymbol = tgtSymbol;
                }

                return isModified;
            }

            /// <summary>
            /// Builds a fresh pool that holds only the referenced symbols for ExportSymbols. It
            /// must run after translation and before ExportSymbols; with nothing recorded the pool
            /// is cleared, and ExportSymbols then does nothing.
            /// </summary>
            public void PrepareExportSymbols()
            {
                if (m_symbolmap == null || m_symbolmap.Count == 0)
                {
                    m_symCollPool = null;
                    return;
                }

                m_symCollPool = new SymCollPool();
                // The return value is not needed: the pool is new, so anything in it is to be
                // written.
                TransferSymbolsToSymCollPool(m_symCollPool, false);

            }

            /// <summary>
            /// Writes each collection of the export pool as its own file. In archive mode each one
            /// goes through a single temporary file into entries under "Job\" named after
            /// ExportSymCollName, renumbered from the second on. In plain mode the files go to the
            /// side folder, named after ExportSymCollName and checked against the folder's existing
            /// files.
            /// </summary>
            public void ExportSymbols()
            {
                if (m_symCollPool == null || m_symCollPool.IsEmpty) return;

                bool isZip = InitExternalZipFile();

                string symCollFile;
                string symCollDir = null;
                string symCollSub = null;

                if (isZip)
                {
                    string xmlName = Path.GetFileNameWithoutExtension(m_extFile);
                    symCollSub = Path.Combine(xmlName, DocEnvExternal.ExportSymCollName);
                    symCollFile = Path.GetTempFileName();
                }
                else
                {
                    symCollDir = GetExportFileDir();
                    symCollFile = Path.Combine(symCollDir, DocEnvExternal.ExportSymCollName);
                }

                try
                {
                    int iZip = 0;
                    foreach (SymbolLibCollection symLibColl in m_symCollPool.AllSymLibColl)
                    {
                        iZip++;
                        if (isZip)
                        {
                            // The temporary file is reused; from the second collection on the
                            // previous contents are deleted before saving. Each earlier collection
                            // was already added to the archive.
                            if (iZip > 1)
                            {
                                SafeDeleteFile(symCollFile);
                            }
                        }
                        else
                        {
                            // Checking against the files already in the folder gives each
                            // collection a distinct file, since the same starting name is used
                            // every time.
                            NameMgr.CheckDupName(ref symCollFile, true, Directory.GetFiles(symCollDir), true);
                        }
                        symLibColl.SaveToZip(symCollFile);

                        if (isZip)
                        {
                            if (iZip > 1)
                            {
                                // RenumberName derives the next name from the previous one, so the
                                // entries form a numbered series that PrepareImportSymbols matches
                                // again through UnnumberName.
                                symCollSub = NameMgr.RenumberName(symCollSub, true);
                            }
                            m_extZipFile.Entries.Add(symCollFile, symCollSub);
                        }
                    }
                }
                finally
                {
                    // Only the temporary file is removed; in plain mode the written files are the
                    // export output.
                    if (isZip)
                    {
                        SafeDeleteFile(symCollFile);
                    }
                }
            }
            #endregion Symbols


            #region Category

            /// <summary>
            /// The source tree is rebuilt from the external file's document data, so the file is
            /// read again here. Nothing changes if it cannot be read or no category was recorded.
            /// </summary>
            public void ImportCategories()
            {
                if (m_catmap.Count == 0) return;

                DocDSXml docDS = ReadImportDoc(m_extFile);
                if (docDS == null) return;
                CategoryTree catTreeSrc = new CategoryTree(docDS);
                CategoryTree catTreeDst = CategoryTree.DbTree;
                TransferCategories(catTreeSrc, catTreeDst);
            }

            /// <summary>
            /// Copies the recorded categories from the database tree into the tree of the exported
            /// data set dsTarget.
            /// </summary>
            public void ExportCategories(IDocDS dsTarget)
            {
                if (m_catmap.Count == 0) return;

                CategoryTree catTreeSrc = CategoryTree.DbTree;
                CategoryTree catTreeDst = new CategoryTree(dsTarget);
                TransferCategories(catTreeSrc, catTreeDst);
            }

            /// <summary>Transfers categories (for both import and export) into the target tree for the documents</summary>
            private void TransferCategories(CategoryTree catTreeSrc, CategoryTree catTreeDst)
            {
                // Each recorded id that exists in the source tree is imported into the target tree
                // and mapped to the resulting Category, and the target tree is saved once at the
                // end. Ids missing from the source, or that the target does not import, drop out
                // of the new map, so GetTargetCategory later returns them unchanged.
                catTreeSrc.Load();
                catTreeDst.Load();
                Hashtable newCatMap = new Hashtable(m_catmap.Count);
                foreach (int catIdSrc in m_catmap.Keys)
                {
                    Category catSrc = catTreeSrc.FindCategoryById(catIdSrc);
                    if (catSrc != null)
                    {
                        Category catTgt = catTreeDst.ImportCategory(catSrc);
                        if (catTgt != null)
                        {
                            newCatMap[catIdSrc] = catTgt;
                        }
                    }
                }
                catTreeDst.Save();
                m_catmap = newCatMap;
            }
            #endregion Category


            #region Optional PerDocument Options

            /// <summary>
            /// Gives the StringDictionary of file names recorded for this document, whose
            /// enumeration yields DictionaryEntry items, or null if the document recorded none.
            /// </summary>
            public IEnumerable GetTransferFiles(IDocTransferable doc)
            {
                return GetTransferDataBase(doc, m_docFilenameMap);
            }

            /// <summary>
            /// Gives the Hashtable of SymbolKey to Symbol recorded for this document, or null if
            /// there is none.
            /// </summary>
            public IEnumerable GetTransferSymbols(IDocTransferable doc)
            {
                return GetTransferDataBase(doc, m_docSymbolMap);
            }
            private IEnumerable GetTransferDataBase(IDocTransferable doc, Hashtable map)
            {
                IEnumerable data = null;
                if (map.ContainsKey(doc))
                {
                    data = map[doc] as IEnumerable;
                }
                return data;
            }
            /// <summary>
            /// Counts by enumerating, because IEnumerable has no Count; null counts as 0.
            /// </summary>
            private static int IEnumerableCount(IEnumerable list)
            {
                int count = 0;
                if (list != null)
                {
                    IEnumerator iter = list.GetEnumerator();
                    while (iter.MoveNext())
                    {
                        count++;
                    }
                }
                return count;
            }

            #endregion Optional PerDocument Options


            #region Central DocTransferable mediator plugin

            /// <summary>
            /// Set by the caller before a document's references are translated so they are also
            /// recorded per document; while it is null only the global maps are filled.
            /// </summary>
            public IDocTransferable DocContext
            {
                get { return m_currentDoc; }
                set { m_currentDoc = value; }
            }

            /// <summary>
            /// A document with no entry, or whose entry is not enumerable, counts as 0.
            /// </summary>
            private int CountTransferBase(IDocTransferable doc, Hashtable hash)
            {
                int count = 0;
                if (hash.ContainsKey(doc))
                {
                    IEnumerable data = hash[doc] as IEnumerable;
                    count = IEnumerableCount(data);
                }
                return count;
            }

            public int CountTransferFiles(IDocTransferable doc)
            {
                return CountTransferBase(doc, m_docFilenameMap);
            }
            /// <summary>
            /// Despite its name this counts the symbols recorded for the document, not files.
            /// </summary>
            public int CountSymbolFiles(IDocTransferable doc)
            {
                return CountTransferBase(doc, m_docSymbolMap);
            }
            public bool HasExternalFiles()
            {
                // True when files or symbols are recorded and the transfer uses plain XML, in
                // which case they travel in the side folder beside the XML file.
                return ((m_filemap.Count > 0 || m_symbolmap.Count > 0) && !IsExternalZipFile());
            }
            /// <summary>
            /// Drops only the per-document records; the document's files and symbols stay in the
            /// global maps and are still transferred.
            /// </summary>
            public virtual void Remove(DocNode doc)
            {
                m_docFilenameMap.Remove(doc);
                m_docSymbolMap.Remove(doc);
            }

            /// <summary>
            /// Returns, in list order, the documents of the list that still hang in a tree. A
            /// document is transferred together with its parent folders (SaveTo writes the folder
            /// path with it), so a node that was taken out of its tree is left out.
            /// </summary>
            public static ArrayList FindSelectedDocsWithParents(IList docs)
            {
                ArrayList result = new ArrayList(docs.Count);
                foreach (object obj in docs)
                {
                    DocNode doc = obj as DocNode;
                    if (doc != null && doc.IsDoc && doc.Parent != null)
                    {
                        result.Add(doc);
                    }
                }
                return result;
            }
            #endregion Central DocTransferable mediator plugin


            /// <summary>
            /// Links a symbol as found in the source with the symbol it maps to in the target pool;
            /// the target stays null until TransferSymbolsToSymCollPool resolves it.
            /// </summary>
            class SymbolPair
            {
                private Symbol srcSymbol;
                private Symbol targetSymbol;

                public SymbolPair()
                {
                    srcSymbol = null;
                    targetSymbol = null;
                }
                public SymbolPair(Symbol srcSymbol)
                {
                    this.srcSymbol = srcSymbol;
                    targetSymbol = null;
                }
                public SymbolPair(Symbol srcSymbol, Symbol targetSymbol)
                {
                    this.srcSymbol = srcSymbol;
                    this.targetSymbol = targetSymbol;
                }

                public Symbol SrcSymbol { get { return srcSymbol; } set { srcSymbol = value; } }
                public Symbol TargetSymbol { get { return targetSymbol; } set { targetSymbol = value; } }
            }
        }
}
