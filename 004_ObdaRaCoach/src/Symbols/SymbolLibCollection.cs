/*
 * Holds a set of symbol libraries together with the collection's own settings (id, code, name,
 * sport, protection, active and import flags), and moves them between a symbol store and a
 * database row. Loading goes from Load or LoadFromDb to LoadFromStore, which registers the store,
 * reads its index and translation index, and builds one SymbolLib for each symlib element. Saving
 * goes from SaveDb to SaveToZip or SaveToStore, which rebuild the index from memory and write it
 * only when something changed. Both paths share the symbolStore field, which is replaced after a
 * completed load or zip save and also by the FileName setter. Name resolution prefers the
 * translated name, then the stored name, then a default derived from the code.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using ObdaRa.Coach.Doc;
using ObdaRa.Coach.Options;
using ObdaRa.Coach.Sports;
using ObdaRa.Shared.DBToolKits.OleDb;
using ObdaRa.Shared.Tools;
using ObdaRa.Shared.Tools.Collections;

namespace ObdaRa.Coach.Symbols
{
    public class SymbolLibCollection : ISymLibColl, IEnumerable, ICloneable
    {
        /// <summary>
        /// Libraries in index order; Add and Clone set each library's back reference to this
        /// collection, and LoadFromStore passes it to the SymbolLib constructor.
        /// </summary>
        private ArrayList symLibList = new ArrayList();
        
        /// <summary>
        /// Where symbols are read and written; starts as the shared external store and is replaced
        /// by a load, a zip save or the FileName setter.
        /// </summary>
        private SymbolStore symbolStore;
        private int idSymColl;
        private string codeSymColl = String.Empty;
        private string nameSymColl = String.Empty;
        /// <summary>
        /// Translated name taken from the translation index; Name prefers it, and setting a
        /// different Name clears it so the old translation no longer masks the new name.
        /// </summary>
        private string nameSymCollTrans = String.Empty;
        private Sport sport = Sport.Empty;
        private bool isActive;
        private bool isImport;
        private bool isModified;
        /// <summary>
        /// Gates IsActive and decides, through MustSaveUserIndexInDb, whether the index is also
        /// kept in the database row.
        /// </summary>
        private SymbolProtection symbolProtection;

        /// <summary>
        /// Initializes a new instance of the <see cref="SymbolLibCollection "/> class.
        /// </summary>
        public SymbolLibCollection()
		{
            symbolStore = SymbolStoreFile.ExternalSymbolStore;
            symbolProtection = SymbolProtection.Empty;
        }

        /// <summary>
        /// Copies the settings of srcColl but not its libraries, which Clone adds afterwards;
        /// protection is cloned so the copy can be unlocked on its own, while the store is the same
        /// object.
        /// </summary>
        public SymbolLibCollection(SymbolLibCollection srcColl)
        {
            symbolStore = srcColl.symbolStore;
            symbolProtection = (SymbolProtection)srcColl.symbolProtection.Clone();
            idSymColl = srcColl.idSymColl;
            codeSymColl = srcColl.codeSymColl;
            nameSymColl = srcColl.nameSymColl;
            nameSymCollTrans = srcColl.nameSymCollTrans;
            sport = srcColl.sport;
            isActive = srcColl.isActive;
            isImport = srcColl.isImport;
            isModified = srcColl.isModified;
        }

        /// <summary>
        /// Builds a collection from a zip package without any index from the database.
        /// </summary>
        public static SymbolLibCollection CreateFromZip(string zipFileName)
        {
            SymbolLibCollection symColl = new SymbolLibCollection();
            symColl.LoadFromZip(zipFileName, null);
            return symColl;
        }

        /// <summary>
        /// Deep copy: each library is cloned and re-parented to the new collection, so no cloned
        /// library points back at the source.
        /// </summary>
        public object Clone()
        {
            SymbolLibCollection cloneSymColl = new SymbolLibCollection(this);
            foreach (SymbolLib symLib in symLibList)
            {
                SymbolLib cloneSymLib = (SymbolLib)symLib.Clone();
                cloneSymLib.SymLibColl = cloneSymColl;
                cloneSymColl.symLibList.Add(cloneSymLib);
            }
            return cloneSymColl;
        }

        public SymbolStore Store
        {
            get { return this.symbolStore; }
        }

        /// <summary>
        /// The extension is compared in lower case, so ".ZIP" also opens a zip store; any other
        /// name is handed to SymbolStoreFile.
        /// </summary>
        public void Load(string fileName)
        {
            string fileExt = Path.GetExtension(fileName).ToLower();
            if (fileExt == ".zip")
            {
                LoadFromZip(fileName, null);
            }
            else
            {
                LoadFromStore(new SymbolStoreFile(fileName), null);
            }
        }

        public void LoadFromZip(string zipFileName)
        {
            LoadFromZip(zipFileName, null);
        }

        /// <summary>
        /// indexFromDb is the index kept in the database row, or null when loading straight from a
        /// file.
        /// </summary>
        private void LoadFromZip(string zipFileName, XmlDocument indexFromDb)
        {
            LoadFromStore(new SymbolStoreZip(zipFileName), indexFromDb);
        }

        private void LoadFromStore(SymbolStore store, XmlDocument indexFromDb)
        {
            // Register package of symbols.
            SymbolManager.Instance.RegisterBatchStore(store);
            // Opens the store for reading; the returned object is disposed when the block ends,
            // even if reading throws.
            using (store.Open(false))
            {
                // Load index file.
                XmlDocument xmlDocSymIndex = store.ReadIndex();
                // A store without an index leaves the collection empty but is still adopted as its
                // store.
                if (xmlDocSymIndex != null)
                {
                    XmlDocument mergedIndex = null;
                    if (indexFromDb != null)
                    {
                        // Merge index.xml with index from database,
                        // which may contain user index in addition to symsource's index.
                        mergedIndex = SymbolIndexManager.Instance.MergeIndex(xmlDocSymIndex, indexFromDb);
                    }
                    XmlDocument translationIndex = store.ReadIndexTranslation();
                    // The index must have a coachsym root, because the lines below use it without
                    // a check.
                    XmlNode xmlEltCoachSym = xmlDocSymIndex.SelectSingleNode("coachsym");

                    XmlElement xmlEltSymColl = (XmlElement)xmlEltCoachSym.SelectSingleNode("symcoll");
                    // The symcoll element is optional; without it the id, code, name, sport and
                    // protection keep their current values.
                    if (xmlEltSymColl != null)
                    {
                        XmlAttribute xmlAttrId = xmlEltSymColl.GetAttributeNode("id");
                        if (xmlAttrId != null)
                        {
                            // XmlConvert throws FormatException if the id is not an integer.
                            this.idSymColl = XmlConvert.ToInt32(xmlAttrId.Value);
                        }

                        codeSymColl = xmlEltSymColl.GetAttribute("code");
                        this.nameSymColl = xmlEltSymColl.GetAttribute("name");
                        // GetAttribute returns an empty string for a missing attribute, so absent
                        // code or name become empty and the sport is built from an empty string.
                        this.sport = new Sport(xmlEltSymColl.GetAttribute("sport"));
                        this.symbolProtection = SymbolProtection.Load(xmlEltSymColl);

                        if (translationIndex != null)
                        {
                            // Look for sym collection translation.
                            XmlElement xmlEltSymCollTrans = null;
                            foreach (XmlElement xmlEltCandidate in translationIndex.SelectNodes("/coachsym/symcoll"))
                            {
                                if (xmlEltCandidate.HasAttribute("orgName")
                                    && xmlEltCandidate.GetAttribute("orgName") == this.nameSymColl)
                                {
                                    xmlEltSymCollTrans = xmlEltCandidate;
                                    break;
                                }
                            }
                            if (xmlEltSymCollTrans != null)
                            {
                                this.nameSymCollTrans = xmlEltSymCollTrans.GetAttribute("name");
                            }
                        }
                    }

                    // Each symlib element becomes a SymbolLib that reads its own symbols and
                    // translations from the same store.
                    foreach (XmlElement xmlEltSymLib in xmlEltCoachSym.SelectNodes("symlib"))
                    {
                        SymbolLib symLib = new SymbolLib(xmlEltSymLib, translationIndex, this, store);
                        symLibList.Add(symLib);
                    }
                }
            }
            // Reached only when reading completed, so a failed read leaves the previous store in
            // place.
            this.symbolStore = store;
        }

        /// <summary>
        /// Reads one symcoll row, turning DBNull into an empty string, 0, false, Sport.Empty or a
        /// null index, then loads the zip the row names. The finally block applies the row even
        /// when loading throws: id and the active and import flags always come from the row, while
        /// code, name and sport replace the index values only under the conditions checked there.
        /// </summary>
        public void LoadFromDb(DataRow row)
        {
            // id_symcoll must not be DBNull; Convert.ToInt32 throws InvalidCastException on it.
            int idSymColl = Convert.ToInt32(row["id_symcoll"]);
            
            string symCollCode = string.Empty;
            object tmp = row["code_symcoll"];
            if (tmp != DBNull.Value)
            {
                symCollCode = (string)tmp;
            }

            string symCollName = string.Empty;
            tmp = row["name_symcoll"];
            if (tmp != DBNull.Value)
            {
                symCollName = (string)tmp;
            }

            // Read as the location code that MakeFullFileName turns into a full path.
            int locationFile = 0;
            tmp = row["location_symcoll"];
            if (tmp != DBNull.Value)
            {
                locationFile = Convert.ToInt32(tmp);
            }

            string fileName = string.Empty;
            tmp = row["filename"];
            if (tmp != DBNull.Value)
            {
                fileName = (string)tmp;
            }

            bool isActive = false;
            tmp = row["active"];
            if (tmp != DBNull.Value)
            {
                isActive = Convert.ToBoolean(tmp);
            }

            bool isImportBool = false;
            tmp = row["import"];
            if (tmp != DBNull.Value)
            {
                isImportBool = Convert.ToBoolean(tmp);
            }

            Sport sport = Sport.Empty;
            tmp = row["sport"];
            if (tmp != DBNull.Value)
            {
                sport = new Sport((string)tmp);
            }

            string unlockPwd = string.Empty;
            tmp = row["unlockpwd"];
            if (tmp != DBNull.Value)
            {
                unlockPwd = (string)tmp;
            }

            // Unparsable stored XML is dropped, so the load continues with only the index inside
            // the zip.
            XmlDocument indexFromDb = null;
            tmp = row["indexfile"];
            if (tmp != DBNull.Value)
            {
                try
                {
                    string indexfile = (string)tmp;
                    indexFromDb = new XmlDocument();
                    indexFromDb.LoadXml(indexfile);
                }
                catch (Exception)
                {
                    indexFromDb = null;
                }
            }

            try
            {
                // An empty file name aborts the load, but the finally block still copies the row
                // values.
                if (fileName == null || fileName.Length == 0)
                {
                    throw new ArgumentNullException("filename");
                }
                string actualFileName = MakeFullFileName(locationFile, fileName);
                LoadFromZip(actualFileName, indexFromDb);
                // Runs after LoadFromZip so the stored hash is applied to the protection just read
                // from the index.
                symbolProtection.UnlockProtectionByHash(unlockPwd);
            }
            finally
            {
                this.idSymColl = idSymColl;
                if (symCollCode.Length != 0)
                {
                    this.codeSymColl = symCollCode;
                }
                // With a code present, an empty row name clears the stored name so Name falls back
                // to the default; e.g. code DefFreehand with a blank name yields the text found by
                // GetDefaultName.
                if (symCollName.Length != 0 || this.codeSymColl.Length != 0)
                {
                    this.nameSymColl = symCollName;
                }
                this.isActive = isActive;
                this.isImport = isImportBool;
                // A sport from the index wins; the row's sport is used only when the index gave
                // none.
                if (this.sport.IsEmpty)
                {
                    this.sport = sport;
                }
            }
        }

        public void SaveToZip(string zipFileName)
        {
            SaveToZip(zipFileName, false);
        }

        /// <summary>
        /// Saves into a new zip store, adopts it, and returns the written index so SaveDb can store
        /// it in the row.
        /// </summary>
        private XmlDocument SaveToZip(string zipFileName, bool saveDb)
        {
            SymbolStoreZip store = new SymbolStoreZip(zipFileName);
            XmlDocument result = SaveToStore(store, saveDb);
            this.symbolStore = store;
            return result;
        }
        
        /// <summary>
        /// Rebuilds the whole index from memory and returns it. The symcoll element is added only
        /// when there is an id above 0, a code, a name, a sport or a protection, so a plain
        /// collection yields just coachsym with symlib children. The index is written and
        /// encryption updated only if a library reports a change or the store reports a changed
        /// index; otherwise the store's index is left as it was.
        /// </summary>
        private XmlDocument SaveToStore(SymbolStore store, bool saveDb)
        {
            if (!store.IsWritable)
            {
                // Read-only stores throw before anything is opened.
                throw new InvalidOperationException();
            }
            using (store.Open(true))
            {
                XmlDocument xmlDocSymIndex = new XmlDocument();
                xmlDocSymIndex.AppendChild(xmlDocSymIndex.CreateXmlDeclaration("1.0", null, null));

                XmlElement xmlEltRoot = xmlDocSymIndex.CreateElement("coachsym");
                xmlDocSymIndex.AppendChild(xmlEltRoot);
                if (idSymColl > 0
                    || this.codeSymColl.Length != 0 || this.nameSymColl.Length != 0
                    || !this.sport.IsEmpty || !this.symbolProtection.IsEmpty)
                {
                    XmlElement xmlEltSymColl = xmlDocSymIndex.CreateElement("symcoll");
                    xmlEltRoot.AppendChild(xmlEltSymColl);

                    if (idSymColl > 0)
                    {
                        xmlEltSymColl.SetAttribute("id", XmlConvert.ToString(idSymColl));
                    }
                    if (codeSymColl.Length != 0)
                    {
                        xmlEltSymColl.SetAttribute("code", codeSymColl);
                    }
                    if (this.nameSymColl.Length != 0)
                    {
                        xmlEltSymColl.SetAttribute("name", this.nameSymColl);
                    }
                    if (!this.sport.IsEmpty)
                    {
                        xmlEltSymColl.SetAttribute("sport", this.sport.Code);
                    }
                    this.symbolProtection.Save(xmlEltSymColl);
                }

                bool bSaveIndex = false;
                // Called with the index that already holds the symcoll element and before any
                // library saves its symbols.
                store.InitProtection(xmlDocSymIndex);
                foreach (SymbolLib symLib in symLibList)
                {
                    if (symLib.Save(xmlEltRoot, store))
                    {
                        bSaveIndex = true;
                    }
                }

                // The database flag is true only for a database save of a collection that is
                // accessible but not editable; it is passed on to the store's change check.
                bool saveUserIndexInDb = saveDb && MustSaveUserIndexInDb;
                if (bSaveIndex || store.IsModifiedIndex(xmlDocSymIndex, saveUserIndexInDb))
                {
                    store.WriteIndex(xmlDocSymIndex);
                    store.UpdateEncryption();
                }

                return xmlDocSymIndex;
            }
        }

        // User index must be saved in db if user editing disabled.
        private bool MustSaveUserIndexInDb
        {
            // Access is also required, so a collection that cannot be accessed never keeps its
            // index in the database.
            get { return symbolProtection.CanAccess && !symbolProtection.CanEdit; }
        }

        /// <summary>
        /// Writes the collection to its store, then inserts or updates its symcoll row. Without a
        /// file name a new zip is generated from Name. An id of 0 marks a new row and takes
        /// MAX(id_symcoll)+1, or 1 on an empty table; e.g. a maximum of 7 gives 8. The id is
        /// assigned before the store is saved so it is written into the symcoll element of the
        /// index.
        /// </summary>
        public void SaveDb()
        {
            string fullFileName = symbolStore.FileName;
            // An empty FileName means no package yet, so a file name is generated and a new zip
            // store is created below.
            bool isNew = fullFileName.Length == 0;
            if (isNew)
            {
                fullFileName = GenerateStoreFileName();
            }
            int location;
            string fileName;
            // A file directly in CommonAppDataPath is stored as location 1 with its bare name; any
            // other file is stored as location 0 with its full path.
            SplitFullFileName(fullFileName, out location, out fileName);
            SqlQuery query = new SqlQuery();
            query.SetParam("name_symcoll", this.nameSymColl);
            query.SetParam("code_symcoll", this.codeSymColl);
            query.SetParam("location_symcoll", location);
            query.SetParam("filename", fileName);
            // Flags are stored as 0 or 1.
            query.SetParam("active", Convert.ToInt16(this.isActive));
            query.SetParam("import", Convert.ToInt16(this.isImport));
            query.SetParam("sport", this.sport.Code);
            query.SetParam("unlockpwd", this.symbolProtection.UnlockProtectionHash);
                
            bool isAdd = idSymColl == 0;
            if (isAdd)
            {
                // Get ID from the DB for addition.
                query.Execute("SELECT MAX(id_symcoll) FROM symcoll");
                if (query[0, 0] == DBNull.Value)
                {
                    idSymColl = 1;
                }
                else
                {
                    idSymColl = Convert.ToInt32(query[0, 0]) + 1;
                }
            }

            // Save to zip file.
            XmlDocument xmlDocSymIndex;
            if (isNew)
            {
                xmlDocSymIndex = SaveToZip(fullFileName, true);
            }
            else
            {
                xmlDocSymIndex = SaveToStore(symbolStore, true);
            }

            // Set user index as param.
            string sIndexfile = null;
            // The indexfile column is set to null unless the index must be kept in the database.
            if (MustSaveUserIndexInDb)
            {
                sIndexfile = xmlDocSymIndex.OuterXml;
            }
            query.SetParam("indexfile", sIndexfile);

            // Save to db.
            if (isAdd)
            {
                query.SetParam("id_symcoll", this.idSymColl);
                query.Execute("INSERT INTO symcoll "
                    + "(id_symcoll, name_symcoll, code_symcoll, location_symcoll, filename, "
                    + "active, import, sport, unlockpwd, indexfile) "
                    + "VALUES "
                    + "(:id_symcoll, :name_symcoll, :code_symcoll, :location_symcoll, :filename, "
                    + ":active, :import, :sport, :unlockpwd, :indexfile)");
            }
            else
            {
                query.SetParam("id_symcoll", this.idSymColl);
                query.Execute("UPDATE symcoll SET name_symcoll=:name_symcoll, code_symcoll=:code_symcoll, "
                    + "location_symcoll=:location_symcoll, filename=:filename, "
                    + "active=:active, import=:import, sport=:sport, unlockpwd=:unlockpwd, indexfile=:indexfile "
                    + "WHERE id_symcoll=:id_symcoll");
            }
        }

        /// <summary>
        /// Deletes unused symbols from a writable store; a read-only store is left untouched.
        /// </summary>
        public void CompactStore()
        {
            if (!symbolStore.IsWritable)
            {
                return;
            }
            using (symbolStore.Open(true))
            {
                symbolStore.DeleteUnusedSymbols();
            }
        }

        /// <summary>
        /// Calls are compiled in only when DEBUG is defined; writes the store's index to
        /// Index/&lt;package name&gt;/index.xml beside the package, and returns quietly when there
        /// is no index or the file name has no directory.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        internal void DebugDumpIndex()
        {
            using (symbolStore.Open(false))
            {
                XmlDocument xmlDocSymIndex = symbolStore.ReadIndex();
                if (xmlDocSymIndex == null)
                {
                    return;
                }
                string symLibPath = Path.GetDirectoryName(this.FileName);
                if (symLibPath.Length == 0)
                {
                    return;
                }
                symLibPath = Path.Combine(symLibPath, "Index");
                if (!Directory.Exists(symLibPath))
                {
                    Directory.CreateDirectory(symLibPath);
                }
                symLibPath = Path.Combine(symLibPath, Path.GetFileNameWithoutExtension(this.FileName));
                if (!Directory.Exists(symLibPath))
                {
                    Directory.CreateDirectory(symLibPath);
                }
                symLibPath = Path.Combine(symLibPath, "index.xml");
                xmlDocSymIndex.Save(symLibPath);
            }
        }

        /// <summary>
        /// Location 1 resolves the name under CoachOpt.CommonAppDataPath; any other value uses
        /// fileName as given.
        /// </summary>
        private string MakeFullFileName(int location, string fileName)
        {
            if (location == 1)
            {
                return Path.Combine(CoachOpt.CommonAppDataPath, fileName);
            }
            else
            {
                return fileName;
            }
        }

        /// <summary>
        /// Inverse of MakeFullFileName; the directory comparison ignores case, and files in
        /// subfolders of CommonAppDataPath keep their full path as location 0.
        /// </summary>
        private void SplitFullFileName(string fullFileName, out int location, out string fileName)
        {
            if (String.Compare(Path.GetDirectoryName(fullFileName), CoachOpt.CommonAppDataPath, true) == 0)
            {
                location = 1;
                fileName = Path.GetFileName(fullFileName);
            }
            else
            {
                location = 0;
                fileName = fullFileName;
            }
        }

        private string GenerateStoreFileName()
        {
            return GenerateSymCollFileName(this.Name);
        }

        /// <summary>
        /// Builds SymCollPath/SymColl_&lt;name&gt;.zip from the trimmed name with spaces turned
        /// into underscores and passed through NameMgr.MakeValidFileName; if that leaves nothing,
        /// the result is SymColl.zip. E.g. " My Set " gives SymColl_My_Set.zip. When the folder
        /// exists, NameMgr.CheckDupName is given the existing zip files so that the name can be
        /// adjusted.
        /// </summary>
        public static string GenerateSymCollFileName(string nameSymColl)
        {
            string symCollPath = CoachOpt.SymCollPath;
            StringBuilder fileName = new StringBuilder("SymColl");
            string name = NameMgr.MakeValidFileName(nameSymColl.Trim().Replace(' ', '_'), String.Empty);
            if (name.Length != 0)
            {
                fileName.Append('_').Append(name);
            }
            fileName.Append(".zip");
            string symCollFileName = Path.Combine(symCollPath, fileName.ToString());
            if (Directory.Exists(symCollPath))
            {
                NameMgr.CheckDupName(ref symCollFileName, true, Directory.GetFiles(symCollPath, "*.zip"), true);
            }
            return symCollFileName;
        }

        public int Id
        {
            get { return idSymColl; }
            set { idSymColl = value; }
        }

        /// <summary>
        /// Symbol collection name and code.
        /// </summary>
        /// <remarks>
        ///                        Name         Code
        ///      builtin collection builtin      null
        ///        third party coll user name    null
        /// symbol mgr new collect New Sym Coll 2Default <- "Added" automatically
        /// when save to db on import column 1 code from SYMBOL TEMPLATES
        ///      db new collection blank        DefFreehand
        /// </remarks>
        public string Name
        {
            get 
            {
                // Falls back in order: translated name, stored name, then the default derived from
                // the code.
                if (this.nameSymCollTrans.Length != 0)
                {
                    return this.nameSymCollTrans;
                }
                else if (this.nameSymColl.Length != 0)
                {
                    return this.nameSymColl;
                }
                else
                {
                    return this.GetDefaultName(false);
                }
            }
            set
            {
                // Null, empty or the default name clear both names so the default keeps following
                // the code; setting the current stored name again keeps its translation.
                if (value == null || value.Length == 0 || value == GetDefaultName(false))
                {
                    this.nameSymColl = string.Empty;
                    this.nameSymCollTrans = string.Empty;
                }
                else if (this.nameSymColl != value)
                {
                    this.nameSymColl = value;
                    this.nameSymCollTrans = string.Empty;
                }
            }
        }

        /// <summary>
        /// A code that starts with Def and contains _Sport_ after its first character gives the
        /// sport-default text followed by the sport's name; any other code is looked up as
        /// UI_SymColl_ plus the code with its first letter upper-cased, e.g. freehand gives
        /// UI_SymColl_Freehand. If the result is empty, generateNew selects the new-collection
        /// text, otherwise the raw code, which is empty when there is no code.
        /// </summary>
        public string GetDefaultName(bool generateNew)
        {
            string name = String.Empty;
            if (this.codeSymColl.Length != 0)
            {
                if (this.codeSymColl.StartsWith("Def") && this.codeSymColl.IndexOf("_Sport_") > 0)
                {
                    name = ResMgr.GetString("UI_SymColl_DefSport") + ' ' + this.sport.Name;
                }
                else
                {
                    name = ResMgr.FindString("UI_SymColl_" + Char.ToUpper(this.codeSymColl[0])
                        + this.codeSymColl.Substring(1));
                }
            }
            if (name.Length == 0)
            {
                if (generateNew)
                {
                    name = ResMgr.GetString("UI_SymColl_NewSymColl");
                }
                else
                {
                    name = this.codeSymColl;
                }
            }
            return name;
        }

        public bool HasCode
        {
            get { return this.codeSymColl.Length != 0; }
        }

        public string FileName
        {
            get { return symbolStore.FileName; }
            set
            {
                string fileName = (value != null) ? value : String.Empty;
                // The case-insensitive comparison keeps the current store when only the letter
                // case differs; a different non-empty name always creates a zip store, null or
                // empty returns to the external store, and libraries are not reloaded.
                if (String.Compare(symbolStore.FileName, fileName, true) != 0)
                {
                    if (fileName.Length == 0)
                    {
                        symbolStore = SymbolStoreFile.ExternalSymbolStore;
                    }
                    else
                    {
                        symbolStore = new SymbolStoreZip(fileName);
                    }
                }
            }
        }

        public Sport Sport
        {
            get { return this.sport; }
            set
            {
                // Null is stored as Sport.Empty, so the sport field is never null for the Equals
                // and IsEmpty calls elsewhere.
                if (value != null)
                {
                    this.sport = value;
                }
                else
                {
                    this.sport = Sport.Empty;
                }
            }
        }

        public bool IsActive
        {
            // A collection whose protection denies access always reports inactive, whatever the
            // stored flag.
            get { return isActive && symbolProtection.CanAccess; }
            set { isActive = value; }
        }

        public bool IsImport
        {
            get { return isImport; }
            set { isImport = value; }
        }

        public bool IsModified
        {
            get { return isModified; }
            set { isModified = value; }
        }

        /// <summary>
        /// Matches by code when this collection has one, otherwise by displayed Name, and also
        /// requires equal sport and matching protection.
        /// </summary>
        public bool MatchesCodeOrNameAndProtection(SymbolLibCollection symColl)
        {
            if (!MatchesCodeOrName(symColl)) return false;
            return IsEqualSportAndProtection(symColl);
        }

        private bool MatchesCodeOrName(SymbolLibCollection symColl)
        {
            // Only this collection's code decides which rule applies; the comparison is ordinal
            // and case-sensitive.
            if (this.codeSymColl.Length != 0)
            {
                return this.codeSymColl == symColl.codeSymColl;
            }
            return this.Name == symColl.Name;
        }

        public bool MatchesFileName(SymbolLibCollection symColl)
        {
            // File names are compared without regard to case.
            return String.Compare(FileName, symColl.FileName, true) == 0;
        }

        public bool MatchesFileName(string fileName)
        {
            return String.Compare(this.FileName, fileName, true) == 0;
        }

        #region ISymLibColl Members (Collection related methods)

        public IList SymLibs
        {
            // Returns the live list, so items added through it skip the back reference that Add
            // sets.
            get { return symLibList; }
        }

        public bool HasSymLibs
        {
            get { return symLibList.Count > 0; }
        }

        public IEnumerator GetEnumerator()
        {
            return symLibList.GetEnumerator();
        }

        public IEnumerable ActiveSymLibs
        {
            // Each enumeration lazily walks the live list and yields only libraries whose IsActive
            // is true.
            get { return new EnumActiveSymLibs(symLibList); }
        }

        /// <summary>
        /// Acts as both the enumerable and its enumerator; GetEnumerator returns a fresh instance,
        /// so repeated or nested loops keep separate positions.
        /// </summary>
        private class EnumActiveSymLibs : IEnumerable, IEnumerator
        {
            ArrayList symLibList = null;
            int currentIndex = 0;

            public EnumActiveSymLibs(ArrayList symLibs)
            {
                this.symLibList = symLibs;
                this.currentIndex = -1;
            }

            public IEnumerator GetEnumerator()
            {
                return new EnumActiveSymLibs(this.symLibList);
            }

            public void Reset()
            {
                this.currentIndex = -1;
            }

            public object Current 
            {
                get
                {
                    // Valid only after MoveNext returned true; at -1 or past the end the ArrayList
                    // indexer throws.
                    return this.symLibList[this.currentIndex];
                }
            }

            /// <summary>
            /// Skips inactive libraries; e.g. with active flags [false, true], the first call stops
            /// at index 1 and the second ends at index 2 and returns false.
            /// </summary>
            public bool MoveNext()
            {
                do
                {
                    this.currentIndex++;
                }
                while (currentIndex < this.symLibList.Count && !((SymbolLib)this.symLibList[currentIndex]).IsActive);
                return this.currentIndex < this.symLibList.Count;
            }

            
        }

        public bool ContainsLibraryName(string name)
        {
            return GetLibraryByName(name) != null;
        }

        /// <summary>
        /// Compares with the displayed, possibly translated, name using case-sensitive equality;
        /// the first match wins.
        /// </summary>
        public SymbolLib GetLibraryByName(string name)
        {
            foreach (SymbolLib symLib in this.SymLibs)
            {
                if (symLib.Name.Equals(name))
                {
                    return symLib;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches the libraries in order and returns the first symbol with that id, or null.
        /// </summary>
        public Symbol FindSymbolById(int symID)
        {
            Symbol symbol = null;
            foreach (SymbolLib symLib in SymLibs)
            {
                symbol = symLib.FindById(symID);
                if (symbol != null)
                {
                    break;
                }
            }
            return symbol;
        }

        public Symbol FindSymbolByName(string symLibName, string symName)
        {
            SymbolLib symLib = this.GetLibraryByName(symLibName);
            if (symLib != null)
            {
                return symLib.FindByName(symName);
            }
            return null;
        }

        public void Add(SymbolLib symLib)
        {
            // Sets the back reference before adding; duplicates are not checked.
            symLib.SymLibColl = this;
            symLibList.Add(symLib);
        }

        public void Clear()
        {
            // Only empties the list; removed libraries keep their back reference.
            symLibList.Clear();
        }

        #endregion

        public void ResetAllSymIds()
        {
            foreach (SymbolLib symLib in symLibList)
            {
                symLib.ResetAllSymIds();
            }
        }

        public void InitAllSymIds()
        {
            foreach (SymbolLib symLib in symLibList)
            {
                symLib.InitAllSymIds();
            }
        }

        /// <summary>
        /// Returns one more than the largest symbol id across all libraries, so 1 for an empty
        /// collection; e.g. ids 3 and 9 give 10. Nothing is reserved, so two calls with no new
        /// symbol between them return the same value.
        /// </summary>
        public int RequestSymId()
        {
            int maxId = 0;
            foreach (SymbolLib symLib in symLibList)
            {
                foreach (Symbol sym in symLib.Symbols)
                {
                    maxId = Math.Max(maxId, sym.Id);
                }
            }
            return maxId + 1;
        }

        public SymbolProtection Protection
        {
            get { return this.symbolProtection; }
            set
            {
                // The new protection is adopted only if it does not match the current one, so an
                // equivalent value keeps the existing object.
                if (!this.symbolProtection.Matches(value))
                {
                    this.symbolProtection = value;
                }
            }
        }

        /// <summary>
        /// Requires equal sport and matching protection; that is enough for an unprotected
        /// collection, while a protected one must also match by code or name.
        /// </summary>
        public bool MatchesProtection(SymbolLibCollection symColl)
        {
            if (!IsEqualSportAndProtection(symColl)) return false;
            return this.symbolProtection.IsEmpty || MatchesCodeOrName(symColl);
        }

        public bool MatchesSport(SymbolLibCollection symColl)
        {
            // Compares only the sports, through Sport.Equals.
            return this.sport.Equals(symColl.sport);
        }

        private bool IsEqualSportAndProtection(SymbolLibCollection symColl)
        {
            return this.sport.Equals(symColl.sport)
                && this.symbolProtection.Matches(symColl.symbolProtection);
        }
    }
}
