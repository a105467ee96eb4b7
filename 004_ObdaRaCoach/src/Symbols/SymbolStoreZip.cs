using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Xml;

using C1.C1Zip;

using ObdaRa.Shared.Tools;
using ObdaRa.Shared.Tools.Collections;
using ObdaRa.Coach.Doc;

namespace ObdaRa.Coach.Symbols {
    /// <summary>
    /// Symbol store that uses a zip file.
    /// </summary>
    public class SymbolStoreZip : SymbolStore {
        private const string commentPrefixName = "Name: ";
        private const int maxPasswordNameLength = 60;

        private string zipFileName = string.Empty;
        private C1ZipFile zipFile;
        private int refCount;


        /// <summary>
        /// Initializes a new instance of the SymbolStoreZip class.
        /// </summary>
        /// <param name="zipFileName"></param>
        public SymbolStoreZip(string zipFileName) {
            this.zipFileName = zipFileName;
        }

        /// <summary>
        /// Compares this object to another.
        /// </summary>
        /// <param name="obj">The object to compare this object to.</param>
        /// <returns>true, if the objects are the same.</returns>
        public override bool Equals(Object obj) {
            if( obj == this )
                return true;

            SymbolStoreZip other = obj as SymbolStoreZip;
            if( other == null )
                return false;

            return String.Compare(zipFileName, other.zipFileName, true) == 0;
        }

        /// <summary>
        /// Returns the hash code.
        /// </summary>
        /// <returns>the hash code.</returns>
        public override int GetHashCode() {
            return zipFileName.ToLower().GetHashCode();
        }

        /// <summary>
        /// Opens this symbol store.
        /// </summary>
        /// <param name="forWriting">If true, this symbol store is opened for writing.</param>
        /// <returns>object used to read or write to the symbol store.</returns>
        public override SymbolStoreBatch Open(bool forWriting) {
            refCount++;

            if( zipFile == null ) {
                try {
                    C1ZipFile newZipFile = null;

                    if( refCount == 1 && File.Exists(zipFileName) && new FileInfo(zipFileName).Length > 0 ) {
                        newZipFile = new C1ZipFile();
                        newZipFile.Open(zipFileName);
                    }
                    else if( forWriting ) {
                        newZipFile = new C1ZipFile();
                        newZipFile.Create(zipFileName);
                        newZipFile.CompressionLevel = CompressionLevelEnum.BestSpeed;
                    }

                    if( newZipFile != null ) {
                        newZipFile.OpenBatch();
                        zipFile = newZipFile;
                        OnOpenStore();
                    }
                }
                catch {
                    refCount--;
                    throw;
                }
            }

            return new SymbolStoreBatch(this);
        }

        /// <summary>
        /// Closes this symbol store.
        /// </summary>
        public override void Close() {
            if( --refCount == 0 && zipFile != null ) {
                zipFile.CloseBatch();
                zipFile.Close();
                zipFile = null;
            }
        }

        /// <summary>
        /// file name used by this symbol store.
        /// </summary>
        public override string FileName {
            get { return zipFileName; }
        }

        /// <summary>
        /// true, if this symbol store is writable.
        /// </summary>
        public override bool IsWritable {
            get { return true; }
        }

        /// <summary>
        /// Reads a symbol.
        /// </summary>
        /// <param name="file">file name of the symbol.</param>
        /// <returns>stream for reading the symbol.</returns>
        public override Stream ReadSymbol(string file) {
            try {
                return OpenEntryReader(file, false);
            }
            finally {
                if( zipFile != null )
                    zipFile.Password = String.Empty;
            }
        }

        /// <summary>
        /// Writes a new symbol.
        /// </summary>
        /// <param name="dstFile">file name to use for the symbol.</param>
        /// <param name="srcStream">if not null, stream for reading the new symbol.</param>
        public override void WriteSymbol(ref string dstFile, Stream srcStream) {
            CheckWritable();

            // Determine base destination symbol file name.

            string symFileName = Path.GetFileName(dstFile);

            // If the symbol file name already exists, rename it.

            if( zipFile.Entries[symFileName] != null ) {
                AdaptedEnumerable adaptedEntries = new AdaptedEnumerable(zipFile.Entries, new EnumerationAdapter(GetZipEntryFileNameAdapter));
                NameMgr.CheckDupName(ref symFileName, true, adaptedEntries, true);
            }

            // Copy the symbol file.

            if( srcStream != null )
                WriteSymbolFile(symFileName, srcStream);

            dstFile = symFileName;
        }

        private void WriteSymbolFile(string fileName, Stream srcStream) {
            if( MustEncryptSymbols )
                zipFile.Password = MakeSymbolPassword(fileName);
            else
                zipFile.Password = String.Empty;

            try {
                // Write file.

                bool bigFile = srcStream.Length >= 16384;
                using( Stream wrStream = zipFile.Entries.OpenWriter(fileName, bigFile) )
                    SymbolStore.CopyStream(wrStream, srcStream);
            }
            finally {
                zipFile.Password = String.Empty;
            }
        }

        private static object GetZipEntryFileNameAdapter(object entry) {
            return ((C1ZipEntry)entry).FileName;
        }

        /// <summary>
        /// Deletes a symbol.
        /// </summary>
        /// <param name="file">file name of the symbol to delete.</param>
        public override void DeleteSymbol(string file) {
            CheckWritable();

            C1ZipEntry entry = zipFile.Entries[file];
            if( entry != null )
                zipFile.Entries.Remove(file);
        }

        /// <summary>
        /// Deletes symbols that are not in use.
        /// </summary>
        public override void DeleteUnusedSymbols() {
            CheckWritable();

            Hashtable filesInUse = GetFilesInUse();
            if( filesInUse == null )
                // We can't determine which files are in use.
                return;

            ArrayList unusedFileList = new ArrayList();
            foreach( C1ZipEntry entry in zipFile.Entries ) {
                string file = entry.FileName;
                if( !filesInUse.ContainsKey(file.ToLower()) && !IsTranslationFile(file) )
                    unusedFileList.Add(file);
            }

            if( unusedFileList.Count > 0 )
                zipFile.Entries.Remove((string[])unusedFileList.ToArray(typeof(string)));
        }

        /// <summary>
        /// Reads the symbol database.
        /// </summary>
        /// <returns>XmlDocument object that contains the symbol database.</returns>
        public override XmlDocument ReadIndex() {
            return CommonReadIndex(indexFileName);
        }

        /// <summary>
        /// Reads the translation index of the symbol database.
        /// </summary>
        /// <returns>XmlDocument object that contains the translated symbol database.</returns>
        public override XmlDocument ReadIndexTranslation() {
            if( zipFile == null )
                return null;

            string twoLetterLang = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            if( twoLetterLang == neutralTranslationLanguage )
                return null;

            XmlDocument symIndex = CommonReadIndex(GetTranslationFileName(twoLetterLang));
            if( symIndex == null && twoLetterLang != "en" )
                symIndex = CommonReadIndex(GetTranslationFileName("en"));

            return symIndex;
        }

        private XmlDocument CommonReadIndex(string fileName) {
            if( zipFile == null )
                return null;

            try {
                using( Stream stream = OpenEntryReader(fileName, true) ) {
                    if( stream == null )
                        return null;

                    XmlDocument xmlIndex = new XmlDocument();
                    xmlIndex.Load(stream);
                    return xmlIndex;
                }
            }
            finally {
                zipFile.Password = String.Empty;
            }
        }

        /// <summary>
        /// Writes the symbol database.
        /// </summary>
        /// <param name="index">XmlDocument object containing the symbol database.</param>
        public override void WriteIndex(XmlDocument index) {
            CheckOpen();

            string symCollName = null;
            if( MustEncryptIndex ) {
                XmlNode node = index.SelectSingleNode("/coachsym/symcoll/@code");
                if( node == null )
                    node = index.SelectSingleNode("/coachsym/symcoll/@name");

                symCollName = String.Empty;
                if( node != null )
                    symCollName = node.Value.Trim();

                zipFile.Password = MakeIndexPassword(symCollName);
            }
            else
                zipFile.Password = String.Empty;

            try {
                using( Stream stream = zipFile.Entries.OpenWriter(indexFileName, true) )
                    index.Save(stream);
            }
            finally {
                zipFile.Password = String.Empty;
            }

            if( symCollName != null )
                zipFile.Entries[indexFileName].Comment = commentPrefixName + symCollName;
        }

        /// <summary>
        /// Updates encryption inside this symbol store (if necessary), based on the symbol adminstration
        /// options.
        /// </summary>
        public override void UpdateEncryption() {
            CheckOpen();

            // Build list of symbol files to re-encrypt.

            ArrayList symbolFiles = null;
            bool updateIndex = false;

            foreach( C1ZipEntry entry in zipFile.Entries ) {
                if( String.Compare(entry.FileName, indexFileName, true) == 0 ) {
                    if( MustEncryptIndex != entry.IsEncrypted )
                        updateIndex = true;
                }
                else {
                    if( MustEncryptSymbols != entry.IsEncrypted ) {
                        if( symbolFiles == null )
                            symbolFiles = new ArrayList();
                        symbolFiles.Add(entry.FileName);
                    }
                }
            }

            if( !updateIndex && symbolFiles == null )
                return;

            // Re-encrypt symbol files.

            if( updateIndex )
                WriteIndex(ReadIndex());

            if( symbolFiles != null ) {
                using( MemoryStream memStream = new MemoryStream() ) {
                    foreach( string symFile in symbolFiles ) {
                        memStream.SetLength(0);
                        memStream.Seek(0, SeekOrigin.Begin);
                        using( Stream symStream = ReadSymbol(symFile) )
                            SymbolStore.CopyStream(memStream, symStream);

                        memStream.Seek(0, SeekOrigin.Begin);
                        WriteSymbolFile(symFile, memStream);
                    }
                }
            }
        }

        private void CheckOpen() {
            if( zipFile == null )
                throw new InvalidOperationException();
        }

        private void CheckWritable() {
            CheckOpen();
            if( !IsWritable )
                throw new InvalidOperationException();
        }

        private Stream OpenEntryReader(string file, bool isIndex) {
            if( zipFile == null )
                return null;

            C1ZipEntry entry = zipFile.Entries[file];
            if( entry == null )
                return null;

            if( entry.IsEncrypted ) {
                if( isIndex ) {
                    string comment = entry.Comment;
                    if( comment != null && comment.StartsWith(commentPrefixName) ) {
                        string symCollName = comment.Substring(commentPrefixName.Length);
                        zipFile.Password = MakeIndexPassword(symCollName);
                    }
                }
                else
                    zipFile.Password = MakeSymbolPassword(file);
            }

            return entry.OpenReader();
        }

        private string MakeIndexPassword(string symCollName) {
            if( symCollName.Length > maxPasswordNameLength )
                symCollName = symCollName.Substring(0, maxPasswordNameLength);

            return "<INDEX_PASSWORD_PREFIX>" + symCollName;
        }

        private string MakeSymbolPassword(string symFileName) {
            if( symFileName.Length > maxPasswordNameLength )
                symFileName = symFileName.Substring(0, maxPasswordNameLength);

            return "<SYMBOL_PASSWORD_PREFIX>" + symFileName;
        }
    }
}
