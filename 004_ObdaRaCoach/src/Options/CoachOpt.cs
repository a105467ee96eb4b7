/*
 * Exposes the program's options as static accessors over one CoachOptSchema DataSet, which the
 * static constructor creates and hands to OptionsManager for loading and saving. Each table is
 * used as a single-row table: every row accessor first calls EnsureSingleRow and then returns row
 * 0, so a fresh or cleared schema gives a blank row instead of an empty table. The font and path
 * getters add fallbacks on top of the stored values. Fonts that are empty or invalid become a
 * shared Verdana default. File names without a folder are placed in the common app data folder and
 * may be swapped for a language-specific variant. Any column change in any table marks the options
 * as modified through OptionsManager.
 */
using System;
using System.IO;
using System.Data;
using System.Drawing;
using ObdaRa.Shared.Tools.Options;
using OptionsManager = ObdaRa.Shared.Tools.Options.OptionsManager;

namespace ObdaRa.Coach.Options
{
	/// <summary>
	/// Provides access to application options
	/// </summary>
	public class CoachOpt {
		#region construction
		/// <summary>
		/// Runs Init once before any static member is used, so every accessor sees a schema that is
		/// already registered with OptionsManager.
		/// </summary>
		static CoachOpt() {
			Init();
		}
	
		static void Init () {
			m_optSchema = new CoachOptSchema();
			OptionsManager.Options = m_optSchema;

			// Wire up the OptionsSchema object to set the m_isModified flag in
			// OptionsManager on the change of any data.
			foreach (DataTable table in m_optSchema.Tables) {
				// Only the tables present at this point are wired, and an edit through any row
				// accessor sets the modified flag before Save is called.
				table.ColumnChanged += new DataColumnChangeEventHandler(OptionsManager.DataColumnChangeSetModified);
			}
		}
    	#endregion construction

		#region file access

		public static bool Load() {
			return OptionsManager.Load();
		}

		public static bool Save() {
			return OptionsManager.Save();
		}
    
		// reinitialize all options
		public static void Clear() {
			// Empties every table, so the next accessor call creates a blank row through
			// EnsureSingleRow, and its values then come from column defaults or the getters'
			// fallbacks.
			m_optSchema.Clear();
		}
    
		#endregion file access
		#region settings


        public static CoachOptSchema.SettingsRow Settings
        {
            get { EnsureSingleRow(m_optSchema.Settings); return m_optSchema.Settings[0]; }
        }

        public static String Author
        {
            // A null stored author falls back to the Windows login name, while the setter stores
            // exactly what it is given.
            get { return Settings.Author ?? DefaultAuthor; }
            set { Settings.Author = value; }
        }

        public static String DefaultAuthor
        {
            get { return System.Environment.UserName; }
        }


		#endregion




        #region auto generated code

        public static CoachOptSchema.ConfigurationRow Configuration {
            get { EnsureSingleRow(m_optSchema.Configuration); return m_optSchema.Configuration[0]; }
        }
        
        public static CoachOptSchema.MRURow MRU {
            get { EnsureSingleRow(m_optSchema.MRU); return m_optSchema.MRU[0]; }
        }
        
        public static CoachOptSchema.LayoutRow Layout {
            get { EnsureSingleRow(m_optSchema.Layout); return m_optSchema.Layout[0]; }
        }
        
        public static CoachOptSchema.AnimationRow Animation {
            get { EnsureSingleRow(m_optSchema.Animation); return m_optSchema.Animation[0]; }
        }
        
        public static CoachOptSchema.FrameValuesRow FrameValues {
            get { EnsureSingleRow(m_optSchema.FrameValues); return m_optSchema.FrameValues[0]; }
        }
        
        public static CoachOptSchema.LabelValuesRow LabelValues {
            get { EnsureSingleRow(m_optSchema.LabelValues); return m_optSchema.LabelValues[0]; }
        }
        
        public static CoachOptSchema.TextValuesRow TextValues {
            get { EnsureSingleRow(m_optSchema.TextValues); return m_optSchema.TextValues[0]; }
        }
        
        /// <summary>
        /// A font is built only when the name is non-empty, the size is above zero and the style
        /// string is non-empty. Enum.Parse accepts combined flags such as "Bold, Italic". Any
        /// exception, such as an unknown style name, lands in the empty catch, so for example name
        /// "Arial" with size 0 yields the default Verdana font.
        /// </summary>
        public static Font LabelFont {
            get {
                Font font = null;
                try {
                    string name = LabelValues.FontName;
                    if (name.Length != 0) {
                        float emSize = LabelValues.FontSize;
                        if (emSize > 0) {
                            string stylesString = LabelValues.FontStyle;
                            if (stylesString.Length != 0) {
                                FontStyle styles = (FontStyle)Enum.Parse(typeof(FontStyle), stylesString);
                                font = new Font(name, emSize, styles);
                            }
                        }
                    }
                }
                catch { }
                if (font == null) {
                    font = DefaultLabelFont;
                }
                return font;
            }
        }
        public static Font DefaultLabelFont {
            get {
                return GetDefaultFont();
            }
        }        
        
        /// <summary>
        /// Same checks and fallback as LabelFont, applied to the TextValues row.
        /// </summary>
        public static Font TextFont {
            get {
                Font font = null;
                try {
                    string name = TextValues.FontName;
                    if (name.Length != 0) {
                        float emSize = TextValues.FontSize;
                        if (emSize > 0) {
                            string stylesString = TextValues.FontStyle;
                            if (stylesString.Length != 0) {
                                FontStyle styles = (FontStyle)Enum.Parse(typeof(FontStyle), stylesString);
                                font = new Font(name, emSize, styles);
                            }
                        }
                    }
                }
                catch {}
                if (font == null) {
                    font = DefaultTextFont;
                }
                return font;
            }
        }
        public static Font DefaultTextFont {
            get {
                return GetDefaultFont();
            }
        }        
        
        /// <summary>
        /// Created once on first use and shared by DefaultLabelFont and DefaultTextFont, so both
        /// return the same Font instance every time.
        /// </summary>
        private static Font defaultFont = null;
        private static Font GetDefaultFont() {
            if (defaultFont == null) {
                defaultFont = new Font("Verdana", 10f, FontStyle.Regular);
            }
            return defaultFont;
        }

        
        public static CoachOptSchema.PathsRow Paths {
            get { EnsureSingleRow(m_optSchema.Paths); return m_optSchema.Paths[0]; }
        }
        
        /// <summary>
        /// Typed table of the Paths row, used so the path getters can read each column's
        /// DefaultValue.
        /// </summary>
        static CoachOptSchema.PathsDataTable PathsDataTable { get { return (CoachOptSchema.PathsDataTable)Paths.Table; } }

        #endregion

        #region file and path accessors

        public static string CommonAppDataPath {
            get {
                return OptionsManager.CommonAppDataPath;
            }
        }
    
	    /// <summary>
	    /// A null or empty fileName is replaced by defaultValue unless that is null or DBNull. A
	    /// name with no directory part is rooted under CommonAppDataPath and, when makeLocalName is
	    /// true, passed through LocalizeFileName for the current UI culture. Names that already
	    /// have a folder come back unchanged. For example, "lines.xml" under a German UI becomes
	    /// CommonAppDataPath\lines_deu.xml or lines_de.xml if one of them exists, otherwise
	    /// CommonAppDataPath\lines.xml.
	    /// </summary>
	    private static string MakeAbsFileName(string fileName, object defaultValue, bool makeLocalName) {
			if ((fileName == null) || (fileName.Length == 0)) {
				if ((defaultValue != null) && (defaultValue != DBNull.Value)) {
					fileName = defaultValue.ToString();
				}
			}
			if (fileName != null && fileName.Length != 0) {
				string dirname = Path.GetDirectoryName(fileName);
				if ((dirname == null) || (dirname.Length == 0)) {
                    // in common appdata path
                    dirname = CommonAppDataPath;
					fileName = Path.Combine(dirname, fileName);
					if (makeLocalName) {
						fileName = LocalizeFileName(fileName, System.Globalization.CultureInfo.CurrentUICulture, false);
                    }
				}
			}
			return fileName;
		}
		
		/// <summary>
		/// Tries name_&lt;three-letter code&gt;ext and then name_&lt;two-letter code&gt;ext,
		/// returning the first that exists. If neither exists, evenIfNotExists selects the
		/// three-letter path for a file about to be created; otherwise the input name is returned.
		/// For English, "sym.xml" is checked as "sym_eng.xml" and then "sym_en.xml".
		/// </summary>
		private static string LocalizeFileName(string fileName, System.Globalization.CultureInfo culture, bool evenIfNotExists) {

			string folder = Path.GetDirectoryName(fileName);
			string ext = Path.GetExtension(fileName);
			string name = Path.GetFileNameWithoutExtension(fileName);
			// three letter attempt
			string langSuffix = "_" + culture.ThreeLetterISOLanguageName;
			string filename_iso3 = Path.Combine(folder, name + langSuffix + ext);
			if (File.Exists(filename_iso3)) {
				// use localized version
				return filename_iso3;
			}
			// two letter attempt
			langSuffix = "_" + culture.TwoLetterISOLanguageName;
			string filename_iso2 = Path.Combine(folder, name + langSuffix + ext);
			if (File.Exists(filename_iso2)) {
				// use localized version
				return filename_iso2;
			}
			// no localized version found
			if (evenIfNotExists) {
				// prefer iso3 varient for newly created file
				return filename_iso3;
			} else {
				// return default filename
				return fileName;
			}
		}

        public static String DbFile
        {
            // The database file is never localized, and the setter stores the raw value, so a bare
            // name stays relative and is rooted again on every read.
            get { return MakeAbsFileName(Paths.DbFile, PathsDataTable.DbFileColumn.DefaultValue, false); }
            set { Paths.DbFile = value; }
        }
        public static String DbFileDef
        {
            get { return MakeAbsFileName(null, PathsDataTable.DbFileColumn.DefaultValue, false); }
        }

        public static String OldSymLibFile
        {
            get { return MakeAbsFileName(Paths.SymLibFile, PathsDataTable.SymLibFileColumn.DefaultValue, true); }
        }
        public static String OldSymLibFileDef
        {
            // Unlike OldSymLibFile, this default is not localized.
            get { return MakeAbsFileName(null, PathsDataTable.SymLibFileColumn.DefaultValue, false); }
        }
        public static String OldSymLibFileDefEng
        {
            get { 
                string name = MakeAbsFileName(null, PathsDataTable.SymLibFileColumn.DefaultValue, false);
                // Always yields an English-suffixed path, which is the three-letter form when no
                // English file exists yet.
                name = LocalizeFileName(name, new System.Globalization.CultureInfo("en"), true);
                return name;
            }
        }

        public static String LineLibFile
        {
            get { return MakeAbsFileName(Paths.LineLibFile, PathsDataTable.LineLibFileColumn.DefaultValue, true); }
            set { Paths.LineLibFile = value; }
        }
        public static String LineLibFileDef
        {
            get { return MakeAbsFileName(null, PathsDataTable.LineLibFileColumn.DefaultValue, true); }
        }

        public static String SymCollPath
        {
            get { 
                string s = Paths.SymCollPath;
				// An empty stored path means the default, which is the common app data folder.
				if (s.Length == 0) {
					s = SymCollPathDef;
				}
				return s;
   			}
            // Storing a new path clears the session override, so SymCollPathCur follows the new
            // value.
            set { Paths.SymCollPath = value; m_symCollPathCur = null; }
        }
        public static String SymCollPathDef
        {
            get { return CommonAppDataPath; }
        }
        /// <summary>
        /// Session-only override that is not kept in the schema; null means SymCollPathCur reads
        /// the stored or default path.
        /// </summary>
        static string m_symCollPathCur = null;
        public static String SymCollPathCur {
            get {
				if (m_symCollPathCur != null) {
					return m_symCollPathCur;
				}
				return SymCollPath;
            }
            set {
				m_symCollPathCur = value;
            }
        }

        public static String ImagePath
        {
            get {
				string s = Paths.ImagePath;
				if (s.Length == 0) {
					s = ImagePathDef;
				}
				return s;
			}
            // Same pattern as SymCollPath: setting the stored path drops the session override.
            set { Paths.ImagePath = value; m_imagePathCur = null; }
        }
        public static String ImagePathDef
        {
            // Default is the user's My Pictures folder.
            get { return System.Environment.GetFolderPath(Environment.SpecialFolder.MyPictures); }
        }
        static string m_imagePathCur = null;
        public static String ImagePathCur
        {
            get
            {
				if (m_imagePathCur != null) {
					return m_imagePathCur;
				}
				return ImagePath;
            }
            set
            {
				m_imagePathCur = value;
            }
        }

        /// <summary>
        /// Has no session override; an empty stored value falls back to an Import subfolder of the
        /// common app data folder.
        /// </summary>
        public static String ImportPath
        {
            get {
				string s = Paths.ImportPath;
				if (s.Length == 0) {
					s = ImportPathDef;
				}
				return s;
   			}
            set { Paths.ImportPath = value; }
        }
        public static String ImportPathDef
        {
            get { return Path.Combine(CommonAppDataPath, "Import"); }
        }
        #endregion

		static CoachOptSchema m_optSchema;

		
        /// <summary>
        /// Wraps any DataRow as ISettings so code written against ISettings can read and write the
        /// row by column name.
        /// </summary>
        public static ISettings GetSettings(DataRow dataRow)
        {
            return new CoachOptSettingsImpl(dataRow);
        }
        
        class CoachOptSettingsImpl : ISettings
        {
            private DataRow dataRow;
            public CoachOptSettingsImpl(DataRow row) { dataRow = row; }

            #region ISettings Member
            object ISettings.this[string name] { get { return dataRow[name]; } set { dataRow[name] = value; } }
            /// <summary>
            /// Read-only lookup that returns defaultValue when the column holds DBNull.
            /// </summary>
            object ISettings.this[string name, object defaultValue] { get { return dataRow.IsNull(name) ? defaultValue : dataRow[name]; } }
            #endregion
        }

		private CoachOpt() {
			// Never called
			// simply here to block the creation of objects ion this class.
		}

        /// <summary>
        /// Adds one new row only when the table is empty and never removes extra rows, so every
        /// accessor works on row 0.
        /// </summary>
        static void EnsureSingleRow(System.Data.DataTable table) {
            if (table.Rows.Count == 0) {
                table.Rows.Add(table.NewRow());
            }
        }
		
	}
}
