/*
 * Typed DataSet behind CoachOpt and the options file. Every table holds a single row (CoachOpt adds
 * it when the table is empty), and the column defaults are the values of a first start: a new row
 * gets them, and so does a column the options file does not contain. CoachOpt reads some defaults
 * directly (the Paths file names, and FormPanelDefaults the colours, frame width, transparency and
 * label position), so their types must stay as declared here. Settings.Author has no default and
 * reads as null when unset; the other getters throw StrongTypingException on DBNull, as generated
 * typed DataSets do.
 */
using System;
using System.Data;

namespace ObdaRa.Coach.Options
{
    [System.ComponentModel.DesignerCategory("code")]
    public partial class CoachOptSchema : DataSet
    {
        /// <summary>
        /// Each table field is set once in InitClass and refers to the same instance that is added
        /// to Tables, so the typed property and a lookup through Tables by name reach one object.
        /// The fields stay null until InitClass has run.
        /// </summary>
        private SettingsDataTable tableSettings;
        private ConfigurationDataTable tableConfiguration;
        private MRUDataTable tableMRU;
        private LayoutDataTable tableLayout;
        private AnimationDataTable tableAnimation;
        private FrameValuesDataTable tableFrameValues;
        private LabelValuesDataTable tableLabelValues;
        private TextValuesDataTable tableTextValues;
        private PathsDataTable tablePaths;

        /// <summary>
        /// The parameterless constructor is the only one, so every instance starts with all nine
        /// tables and their columns already in place. Rows are added later by the caller.
        /// </summary>
        public CoachOptSchema()
        {
            // BeginInit and EndInit bracket the setup, so the DataSet finishes its initialisation
            // once, after all tables are present, and not after each Add.
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }

        /// <summary>
        /// Returns the table itself, not a row. Callers reach the single settings row through the
        /// typed indexer, as Settings[0], once a row exists.
        /// </summary>
        public SettingsDataTable Settings
        {
            get { return this.tableSettings; }
        }

        /// <summary>
        /// Same pattern as Settings: the typed table, whose only row is reached with index 0.
        /// </summary>
        public ConfigurationDataTable Configuration
        {
            get { return this.tableConfiguration; }
        }

        /// <summary>
        /// Typed access to the MRU table; its row holds the remembered folders, documents and zoom
        /// read by the MRURow properties.
        /// </summary>
        public MRUDataTable MRU
        {
            get { return this.tableMRU; }
        }

        /// <summary>
        /// Typed access to the Layout table, whose row keeps toolbar and panel placement as strings
        /// and a double for the preview zoom.
        /// </summary>
        public LayoutDataTable Layout
        {
            get { return this.tableLayout; }
        }

        /// <summary>
        /// Typed access to the Animation table and its two int colour columns.
        /// </summary>
        public AnimationDataTable Animation
        {
            get { return this.tableAnimation; }
        }

        /// <summary>
        /// Typed access to the FrameValues table; besides the row, this table also exposes its
        /// columns so their DefaultValue can be read without a row.
        /// </summary>
        public FrameValuesDataTable FrameValues
        {
            get { return this.tableFrameValues; }
        }

        /// <summary>
        /// Typed access to the LabelValues table, which exposes only its Position column besides
        /// the row indexer.
        /// </summary>
        public LabelValuesDataTable LabelValues
        {
            get { return this.tableLabelValues; }
        }

        /// <summary>
        /// Typed access to the TextValues table; unlike LabelValues it has no colour or position
        /// columns, only the three font columns.
        /// </summary>
        public TextValuesDataTable TextValues
        {
            get { return this.tableTextValues; }
        }

        /// <summary>
        /// Typed access to the Paths table, which exposes its three file-name columns so the
        /// default file names can be read from the schema itself.
        /// </summary>
        public PathsDataTable Paths
        {
            get { return this.tablePaths; }
        }

        /// <summary>
        /// Builds the schema: names the DataSet, then creates each typed table and adds it to
        /// Tables. It runs once, from the constructor, between BeginInit and EndInit.
        /// </summary>
        private void InitClass()
        {
            // DataSetName is the root element name when the DataSet is written as XML, so changing
            // it changes the options file format.
            this.DataSetName = "CoachOptSchema";
            // Namespace qualifies the elements written to and read from the options file, so it is
            // part of the file format just like the table and column names.
            this.Namespace = "http://tempuri.org/CoachOptSchema.xsd";
            // Tables are added in a fixed order, and WriteXml writes the rows table by table in
            // this collection order, so reordering these pairs changes the layout of the saved
            // file but not its content.
            this.tableSettings = new SettingsDataTable();
            this.Tables.Add(this.tableSettings);
            this.tableConfiguration = new ConfigurationDataTable();
            this.Tables.Add(this.tableConfiguration);
            this.tableMRU = new MRUDataTable();
            this.Tables.Add(this.tableMRU);
            this.tableLayout = new LayoutDataTable();
            this.Tables.Add(this.tableLayout);
            this.tableAnimation = new AnimationDataTable();
            this.Tables.Add(this.tableAnimation);
            this.tableFrameValues = new FrameValuesDataTable();
            this.Tables.Add(this.tableFrameValues);
            this.tableLabelValues = new LabelValuesDataTable();
            this.Tables.Add(this.tableLabelValues);
            this.tableTextValues = new TextValuesDataTable();
            this.Tables.Add(this.tableTextValues);
            this.tablePaths = new PathsDataTable();
            this.Tables.Add(this.tablePaths);
        }

        /// <summary>
        /// Typed read of a column, failing on DBNull the way generated typed rows do.
        /// </summary>
        private static T GetValue<T>(DataRow row, DataColumn column)
        {
            // Reads the value through the DataRow indexer, which returns it boxed as object. The
            // cast to T either passes the reference through or unboxes it, and unboxing only works
            // when T is exactly the column's DataType. A byte column must therefore be read as
            // GetValue<byte>, and a float column as GetValue<float>.
            try
            {
                // For a value type, casting DBNull.Value to T fails with InvalidCastException. For
                // string it fails the same way, because DBNull is not a string. That makes this
                // cast the DBNull test, without a separate IsNull call.
                return (T)row[column];
            }
            catch (InvalidCastException e)
            {
                // The message names both the column and its table. Example: when Settings.Language
                // holds DBNull, Language throws StrongTypingException with "The value for column
                // 'Language' in table 'Settings' is DBNull." The InvalidCastException is kept as
                // the inner exception.
                throw new StrongTypingException(String.Format("The value for column '{0}' in table '{1}' is DBNull.", column.ColumnName, column.Table.TableName), e);
            }
        }

        /// <summary>
        /// Program settings.
        /// </summary>
        public partial class SettingsDataTable : DataTable
        {
            /// <summary>
            /// The column fields are internal so that SettingsRow can look up values by DataColumn
            /// instead of by name. They are assigned in InitClass and must never be replaced
            /// afterwards, because every row reads through them.
            /// </summary>
            internal DataColumn columnAuthor;
            internal DataColumn columnLanguage;
            internal DataColumn columnActiveSport;
            internal DataColumn columnExportImageDpi;
            internal DataColumn columnPreviewSymbolReplaceColors;
            internal DataColumn columnPreviewSymbolStretch;
            internal DataColumn columnRichTextDlgMode;
            internal DataColumn columnSharePointPlugin;
            internal DataColumn columnShowGroupBorder;
            internal DataColumn columnSymbolSubstNewColor;

            /// <summary>
            /// The table name is set before the columns are built. It is also the element name of
            /// each row in the options file, so it must match the name used in saved files.
            /// </summary>
            public SettingsDataTable()
            {
                this.TableName = "Settings";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            /// <summary>
            /// Casts the untyped row to SettingsRow. The cast always holds, because
            /// NewRowFromBuilder creates every row of this table. With no rows, Rows[index] throws
            /// IndexOutOfRangeException, so index 0 works only after a row has been added.
            /// </summary>
            public SettingsRow this[int index]
            {
                get { return (SettingsRow)this.Rows[index]; }
            }

            /// <summary>
            /// Creates the ten Settings columns. Each column with a DefaultValue hands that value
            /// to every new row, so a freshly added row reads 150 from ExportImageDpi and "" from
            /// the string columns without any assignment.
            /// </summary>
            private void InitClass()
            {
                // Author is the only column in this file with no DefaultValue, so a new row holds
                // DBNull in it. That is why the Author getter checks IsNull instead of going
                // through GetValue.
                this.columnAuthor = new DataColumn("Author", typeof(string), null, MappingType.Element);
                this.Columns.Add(this.columnAuthor);
                this.columnLanguage = new DataColumn("Language", typeof(string), null, MappingType.Element);
                // An empty string, not DBNull, is the default, so the Language getter returns ""
                // on a fresh row instead of throwing.
                this.columnLanguage.DefaultValue = "";
                this.Columns.Add(this.columnLanguage);
                this.columnActiveSport = new DataColumn("ActiveSport", typeof(string), null, MappingType.Element);
                this.columnActiveSport.DefaultValue = "";
                this.Columns.Add(this.columnActiveSport);
                // Declared as int, so ExportImageDpi must read it with GetValue<int>. A new row
                // gets 150.
                this.columnExportImageDpi = new DataColumn("ExportImageDpi", typeof(int), null, MappingType.Element);
                this.columnExportImageDpi.DefaultValue = 150;
                this.Columns.Add(this.columnExportImageDpi);
                // The boolean columns default to fixed true or false values, so their getters
                // never meet DBNull unless a caller stores it explicitly.
                this.columnPreviewSymbolReplaceColors = new DataColumn("PreviewSymbolReplaceColors", typeof(bool), null, MappingType.Element);
                this.columnPreviewSymbolReplaceColors.DefaultValue = true;
                this.Columns.Add(this.columnPreviewSymbolReplaceColors);
                this.columnPreviewSymbolStretch = new DataColumn("PreviewSymbolStretch", typeof(bool), null, MappingType.Element);
                this.columnPreviewSymbolStretch.DefaultValue = false;
                this.Columns.Add(this.columnPreviewSymbolStretch);
                this.columnRichTextDlgMode = new DataColumn("RichTextDlgMode", typeof(bool), null, MappingType.Element);
                this.columnRichTextDlgMode.DefaultValue = true;
                this.Columns.Add(this.columnRichTextDlgMode);
                // A string column defaulting to "", like the other string columns of this table
                // besides Author.
                this.columnSharePointPlugin = new DataColumn("SharePointPlugin", typeof(string), null, MappingType.Element);
                this.columnSharePointPlugin.DefaultValue = "";
                this.Columns.Add(this.columnSharePointPlugin);
                this.columnShowGroupBorder = new DataColumn("ShowGroupBorder", typeof(bool), null, MappingType.Element);
                this.columnShowGroupBorder.DefaultValue = false;
                this.Columns.Add(this.columnShowGroupBorder);
                this.columnSymbolSubstNewColor = new DataColumn("SymbolSubstNewColor", typeof(string), null, MappingType.Element);
                this.columnSymbolSubstNewColor.DefaultValue = "";
                this.Columns.Add(this.columnSymbolSubstNewColor);
            }

            /// <summary>
            /// DataTable calls this factory for every new row, including rows created by NewRow and
            /// rows loaded from XML. That is why all rows in the table are SettingsRow instances
            /// and the indexer cast is valid.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new SettingsRow(builder);
            }

            /// <summary>
            /// DataTable uses this type when it creates arrays of rows, for example for Select, so
            /// such arrays hold SettingsRow instances.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(SettingsRow);
            }
        }

        public partial class SettingsRow : DataRow
        {
            /// <summary>
            /// The row keeps its own table in typed form, so each property can reach the internal
            /// column fields without casting on every access.
            /// </summary>
            private SettingsDataTable tableSettings;

            internal SettingsRow(DataRowBuilder rb) : base(rb)
            {
                // The base constructor has already bound the row to its table through the builder.
                // The table is always a SettingsDataTable here, because only that table's factory
                // creates SettingsRow.
                this.tableSettings = (SettingsDataTable)this.Table;
            }

            public string Author
            {
                // Returns null for DBNull instead of throwing. This getter is the only one in the
                // file that tolerates a missing value, which matches Author having no column
                // default.
                get { return this.IsNull(this.tableSettings.columnAuthor) ? null : (string)this[this.tableSettings.columnAuthor]; }
                // Setters write straight through the DataRow indexer. The row then changes state,
                // for example to Modified, as any DataRow does when a value is written.
                set { this[this.tableSettings.columnAuthor] = value; }
            }

            public string Language
            {
                // Goes through GetValue, so a stored DBNull raises StrongTypingException. A fresh
                // row returns "", the column default.
                get { return GetValue<string>(this, this.tableSettings.columnLanguage); }
                set { this[this.tableSettings.columnLanguage] = value; }
            }

            public string ActiveSport
            {
                get { return GetValue<string>(this, this.tableSettings.columnActiveSport); }
                set { this[this.tableSettings.columnActiveSport] = value; }
            }

            public int ExportImageDpi
            {
                // Unboxes the stored int. Example: a new row holds 150 and returns 150. A value
                // read from the file replaces that default.
                get { return GetValue<int>(this, this.tableSettings.columnExportImageDpi); }
                set { this[this.tableSettings.columnExportImageDpi] = value; }
            }

            public bool PreviewSymbolReplaceColors
            {
                // A bool column read with GetValue<bool>. It defaults to true, so a first start
                // reads true.
                get { return GetValue<bool>(this, this.tableSettings.columnPreviewSymbolReplaceColors); }
                set { this[this.tableSettings.columnPreviewSymbolReplaceColors] = value; }
            }

            public bool PreviewSymbolStretch
            {
                // Defaults to false; read with GetValue<bool>, which requires the column to stay
                // typeof(bool).
                get { return GetValue<bool>(this, this.tableSettings.columnPreviewSymbolStretch); }
                set { this[this.tableSettings.columnPreviewSymbolStretch] = value; }
            }

            public bool RichTextDlgMode
            {
                // Defaults to true, like PreviewSymbolReplaceColors.
                get { return GetValue<bool>(this, this.tableSettings.columnRichTextDlgMode); }
                set { this[this.tableSettings.columnRichTextDlgMode] = value; }
            }

            public string SharePointPlugin
            {
                get { return GetValue<string>(this, this.tableSettings.columnSharePointPlugin); }
                set { this[this.tableSettings.columnSharePointPlugin] = value; }
            }

            public bool ShowGroupBorder
            {
                // Defaults to false. If the stored value is DBNull, it throws
                // StrongTypingException, as every GetValue getter does.
                get { return GetValue<bool>(this, this.tableSettings.columnShowGroupBorder); }
                set { this[this.tableSettings.columnShowGroupBorder] = value; }
            }

            public string SymbolSubstNewColor
            {
                // Returns the stored string as is; the default is "".
                get { return GetValue<string>(this, this.tableSettings.columnSymbolSubstNewColor); }
                set { this[this.tableSettings.columnSymbolSubstNewColor] = value; }
            }
        }

        /// <summary>
        /// What has been configured once.
        /// </summary>
        public partial class ConfigurationDataTable : DataTable
        {
            /// <summary>
            /// The single column of this table; ConfigurationRow reads it through this field.
            /// </summary>
            internal DataColumn columnConfigSport;

            public ConfigurationDataTable()
            {
                this.TableName = "Configuration";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public ConfigurationRow this[int index]
            {
                get { return (ConfigurationRow)this.Rows[index]; }
            }

            private void InitClass()
            {
                // A bool with default false, so a new Configuration row reads ConfigSport as false
                // until a caller sets it.
                this.columnConfigSport = new DataColumn("ConfigSport", typeof(bool), null, MappingType.Element);
                this.columnConfigSport.DefaultValue = false;
                this.Columns.Add(this.columnConfigSport);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ConfigurationRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(ConfigurationRow);
            }
        }

        public partial class ConfigurationRow : DataRow
        {
            private ConfigurationDataTable tableConfiguration;

            /// <summary>
            /// Same typed-table cache as the other rows; the cast holds because only
            /// ConfigurationDataTable creates this row type.
            /// </summary>
            internal ConfigurationRow(DataRowBuilder rb) : base(rb)
            {
                this.tableConfiguration = (ConfigurationDataTable)this.Table;
            }

            public bool ConfigSport
            {
                // Reads the bool through GetValue; false on a fresh row.
                get { return GetValue<bool>(this, this.tableConfiguration.columnConfigSport); }
                set { this[this.tableConfiguration.columnConfigSport] = value; }
            }
        }

        /// <summary>
        /// Most recently used choices.
        /// </summary>
        public partial class MRUDataTable : DataTable
        {
            /// <summary>
            /// Eleven columns. Nine of them are strings defaulting to "", NewDocFromTemplate is a
            /// bool and Zoom is an int.
            /// </summary>
            internal DataColumn columnDoc;
            internal DataColumn columnDocTemplate;
            internal DataColumn columnDocType;
            internal DataColumn columnDocExplorerViewMode;
            internal DataColumn columnFolder;
            internal DataColumn columnImportFolder;
            internal DataColumn columnNewDocFromTemplate;
            internal DataColumn columnExportImageFormat;
            internal DataColumn columnLineTreeNodePath;
            internal DataColumn columnSymTreeNodePath;
            internal DataColumn columnZoom;

            public MRUDataTable()
            {
                this.TableName = "MRU";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public MRURow this[int index]
            {
                get { return (MRURow)this.Rows[index]; }
            }

            private void InitClass()
            {
                // Empty-string defaults mean a fresh MRU row reads "" for Doc rather than DBNull,
                // so callers get a string they can test for emptiness.
                this.columnDoc = new DataColumn("Doc", typeof(string), null, MappingType.Element);
                this.columnDoc.DefaultValue = "";
                this.Columns.Add(this.columnDoc);
                this.columnDocTemplate = new DataColumn("DocTemplate", typeof(string), null, MappingType.Element);
                this.columnDocTemplate.DefaultValue = "";
                this.Columns.Add(this.columnDocTemplate);
                this.columnDocType = new DataColumn("DocType", typeof(string), null, MappingType.Element);
                this.columnDocType.DefaultValue = "";
                this.Columns.Add(this.columnDocType);
                this.columnDocExplorerViewMode = new DataColumn("DocExplorerViewMode", typeof(string), null, MappingType.Element);
                this.columnDocExplorerViewMode.DefaultValue = "";
                this.Columns.Add(this.columnDocExplorerViewMode);
                this.columnFolder = new DataColumn("Folder", typeof(string), null, MappingType.Element);
                this.columnFolder.DefaultValue = "";
                this.Columns.Add(this.columnFolder);
                this.columnImportFolder = new DataColumn("ImportFolder", typeof(string), null, MappingType.Element);
                this.columnImportFolder.DefaultValue = "";
                this.Columns.Add(this.columnImportFolder);
                // The only bool column of the MRU table, defaulting to false.
                this.columnNewDocFromTemplate = new DataColumn("NewDocFromTemplate", typeof(bool), null, MappingType.Element);
                this.columnNewDocFromTemplate.DefaultValue = false;
                this.Columns.Add(this.columnNewDocFromTemplate);
                this.columnExportImageFormat = new DataColumn("ExportImageFormat", typeof(string), null, MappingType.Element);
                this.columnExportImageFormat.DefaultValue = "";
                this.Columns.Add(this.columnExportImageFormat);
                this.columnLineTreeNodePath = new DataColumn("LineTreeNodePath", typeof(string), null, MappingType.Element);
                this.columnLineTreeNodePath.DefaultValue = "";
                this.Columns.Add(this.columnLineTreeNodePath);
                this.columnSymTreeNodePath = new DataColumn("SymTreeNodePath", typeof(string), null, MappingType.Element);
                this.columnSymTreeNodePath.DefaultValue = "";
                this.Columns.Add(this.columnSymTreeNodePath);
                // Zoom is an int with default 100, so a fresh row reads 100 from Zoom.
                this.columnZoom = new DataColumn("Zoom", typeof(int), null, MappingType.Element);
                this.columnZoom.DefaultValue = 100;
                this.Columns.Add(this.columnZoom);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new MRURow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(MRURow);
            }
        }

        public partial class MRURow : DataRow
        {
            private MRUDataTable tableMRU;

            /// <summary>
            /// Caches the table as MRUDataTable so the properties below can use its internal column
            /// fields.
            /// </summary>
            internal MRURow(DataRowBuilder rb) : base(rb)
            {
                this.tableMRU = (MRUDataTable)this.Table;
            }

            public string Doc
            {
                // A string read with GetValue<string>; a fresh row returns "".
                get { return GetValue<string>(this, this.tableMRU.columnDoc); }
                set { this[this.tableMRU.columnDoc] = value; }
            }

            public string DocTemplate
            {
                get { return GetValue<string>(this, this.tableMRU.columnDocTemplate); }
                set { this[this.tableMRU.columnDocTemplate] = value; }
            }

            public string DocType
            {
                get { return GetValue<string>(this, this.tableMRU.columnDocType); }
                set { this[this.tableMRU.columnDocType] = value; }
            }

            public string DocExplorerViewMode
            {
                get { return GetValue<string>(this, this.tableMRU.columnDocExplorerViewMode); }
                set { this[this.tableMRU.columnDocExplorerViewMode] = value; }
            }

            public string Folder
            {
                get { return GetValue<string>(this, this.tableMRU.columnFolder); }
                set { this[this.tableMRU.columnFolder] = value; }
            }

            public string ImportFolder
            {
                get { return GetValue<string>(this, this.tableMRU.columnImportFolder); }
                set { this[this.tableMRU.columnImportFolder] = value; }
            }

            public bool NewDocFromTemplate
            {
                // Unboxes the bool; false unless set.
                get { return GetValue<bool>(this, this.tableMRU.columnNewDocFromTemplate); }
                set { this[this.tableMRU.columnNewDocFromTemplate] = value; }
            }

            public string ExportImageFormat
            {
                get { return GetValue<string>(this, this.tableMRU.columnExportImageFormat); }
                set { this[this.tableMRU.columnExportImageFormat] = value; }
            }

            public string LineTreeNodePath
            {
                get { return GetValue<string>(this, this.tableMRU.columnLineTreeNodePath); }
                set { this[this.tableMRU.columnLineTreeNodePath] = value; }
            }

            public string SymTreeNodePath
            {
                get { return GetValue<string>(this, this.tableMRU.columnSymTreeNodePath); }
                set { this[this.tableMRU.columnSymTreeNodePath] = value; }
            }

            public int Zoom
            {
                // Unboxes the int default of 100 on a fresh row. The column must stay typeof(int)
                // for GetValue<int>.
                get { return GetValue<int>(this, this.tableMRU.columnZoom); }
                set { this[this.tableMRU.columnZoom] = value; }
            }
        }

        /// <summary>
        /// Window and toolbar layout.
        /// </summary>
        public partial class LayoutDataTable : DataTable
        {
            /// <summary>
            /// Seven columns: five strings defaulting to "", SymToolbarsVisible as bool true,
            /// SymPalVisible as bool false, and PreviewZoom as a double.
            /// </summary>
            internal DataColumn columnToolbarLayout;
            internal DataColumn columnSymToolbarsVisible;
            internal DataColumn columnSymPalVisible;
            internal DataColumn columnSymPalPos;
            internal DataColumn columnTimelinePos;
            internal DataColumn columnPreviewPos;
            internal DataColumn columnPreviewZoom;

            public LayoutDataTable()
            {
                this.TableName = "Layout";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public LayoutRow this[int index]
            {
                get { return (LayoutRow)this.Rows[index]; }
            }

            private void InitClass()
            {
                this.columnToolbarLayout = new DataColumn("ToolbarLayout", typeof(string), null, MappingType.Element);
                this.columnToolbarLayout.DefaultValue = "";
                this.Columns.Add(this.columnToolbarLayout);
                this.columnSymToolbarsVisible = new DataColumn("SymToolbarsVisible", typeof(bool), null, MappingType.Element);
                // The two visibility flags start with different values: SymToolbarsVisible true
                // and SymPalVisible false.
                this.columnSymToolbarsVisible.DefaultValue = true;
                this.Columns.Add(this.columnSymToolbarsVisible);
                this.columnSymPalVisible = new DataColumn("SymPalVisible", typeof(bool), null, MappingType.Element);
                this.columnSymPalVisible.DefaultValue = false;
                this.Columns.Add(this.columnSymPalVisible);
                this.columnSymPalPos = new DataColumn("SymPalPos", typeof(string), null, MappingType.Element);
                this.columnSymPalPos.DefaultValue = "";
                this.Columns.Add(this.columnSymPalPos);
                this.columnTimelinePos = new DataColumn("TimelinePos", typeof(string), null, MappingType.Element);
                this.columnTimelinePos.DefaultValue = "";
                this.Columns.Add(this.columnTimelinePos);
                this.columnPreviewPos = new DataColumn("PreviewPos", typeof(string), null, MappingType.Element);
                this.columnPreviewPos.DefaultValue = "";
                this.Columns.Add(this.columnPreviewPos);
                // PreviewZoom is the only double column in the file, with default 0.0. Its getter
                // therefore uses GetValue<double>, and a float or int stored here would not unbox
                // as double.
                this.columnPreviewZoom = new DataColumn("PreviewZoom", typeof(double), null, MappingType.Element);
                this.columnPreviewZoom.DefaultValue = 0.0;
                this.Columns.Add(this.columnPreviewZoom);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new LayoutRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(LayoutRow);
            }
        }

        public partial class LayoutRow : DataRow
        {
            private LayoutDataTable tableLayout;

            internal LayoutRow(DataRowBuilder rb) : base(rb)
            {
                // Typed table cache for the Layout properties.
                this.tableLayout = (LayoutDataTable)this.Table;
            }

            public string ToolbarLayout
            {
                // Returns the stored string; "" on a fresh row.
                get { return GetValue<string>(this, this.tableLayout.columnToolbarLayout); }
                set { this[this.tableLayout.columnToolbarLayout] = value; }
            }

            public bool SymToolbarsVisible
            {
                get { return GetValue<bool>(this, this.tableLayout.columnSymToolbarsVisible); }
                set { this[this.tableLayout.columnSymToolbarsVisible] = value; }
            }

            public bool SymPalVisible
            {
                get { return GetValue<bool>(this, this.tableLayout.columnSymPalVisible); }
                set { this[this.tableLayout.columnSymPalVisible] = value; }
            }

            public string SymPalPos
            {
                get { return GetValue<string>(this, this.tableLayout.columnSymPalPos); }
                set { this[this.tableLayout.columnSymPalPos] = value; }
            }

            public string TimelinePos
            {
                get { return GetValue<string>(this, this.tableLayout.columnTimelinePos); }
                set { this[this.tableLayout.columnTimelinePos] = value; }
            }

            public string PreviewPos
            {
                get { return GetValue<string>(this, this.tableLayout.columnPreviewPos); }
                set { this[this.tableLayout.columnPreviewPos] = value; }
            }

            public double PreviewZoom
            {
                // Unboxes the double; a fresh row reads 0.0.
                get { return GetValue<double>(this, this.tableLayout.columnPreviewZoom); }
                set { this[this.tableLayout.columnPreviewZoom] = value; }
            }
        }

        /// <summary>
        /// Colours of the animation timeline.
        /// </summary>
        public partial class AnimationDataTable : DataTable
        {
            internal DataColumn columnTimelineItemColor;
            internal DataColumn columnTimelineItemSelectColor;

            public AnimationDataTable()
            {
                this.TableName = "Animation";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            /// <summary>
            /// Exposes the column itself, not a value, so its DataType and DefaultValue can be read
            /// without any row.
            /// </summary>
            public DataColumn TimelineItemColorColumn
            {
                get { return this.columnTimelineItemColor; }
            }

            public DataColumn TimelineItemSelectColorColumn
            {
                get { return this.columnTimelineItemSelectColor; }
            }

            public AnimationRow this[int index]
            {
                get { return (AnimationRow)this.Rows[index]; }
            }

            private void InitClass()
            {
                // Both Animation colours are int columns with negative defaults; they hold the
                // values exactly as written here.
                this.columnTimelineItemColor = new DataColumn("TimelineItemColor", typeof(int), null, MappingType.Element);
                this.columnTimelineItemColor.DefaultValue = -12156236; // SteelBlue
                this.Columns.Add(this.columnTimelineItemColor);
                this.columnTimelineItemSelectColor = new DataColumn("TimelineItemSelectColor", typeof(int), null, MappingType.Element);
                this.columnTimelineItemSelectColor.DefaultValue = -47872; // OrangeRed
                this.Columns.Add(this.columnTimelineItemSelectColor);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new AnimationRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(AnimationRow);
            }
        }

        public partial class AnimationRow : DataRow
        {
            private AnimationDataTable tableAnimation;

            internal AnimationRow(DataRowBuilder rb) : base(rb)
            {
                // Typed table cache for the two Animation colour properties.
                this.tableAnimation = (AnimationDataTable)this.Table;
            }

            public int TimelineItemColor
            {
                // Unboxes the stored int; a fresh row returns the column default.
                get { return GetValue<int>(this, this.tableAnimation.columnTimelineItemColor); }
                set { this[this.tableAnimation.columnTimelineItemColor] = value; }
            }

            public int TimelineItemSelectColor
            {
                get { return GetValue<int>(this, this.tableAnimation.columnTimelineItemSelectColor); }
                set { this[this.tableAnimation.columnTimelineItemSelectColor] = value; }
            }
        }

        /// <summary>
        /// Defaults of new rectangles and circles.
        /// </summary>
        public partial class FrameValuesDataTable : DataTable
        {
            internal DataColumn columnForeColor;
            internal DataColumn columnBackColor;
            internal DataColumn columnFrameWidth;
            internal DataColumn columnTransparency;

            public FrameValuesDataTable()
            {
                this.TableName = "FrameValues";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            /// <summary>
            /// Like the other column accessors, this returns the DataColumn, so code outside can
            /// read DefaultValue from the schema without a row. The header relies on this to keep
            /// the declared column types stable.
            /// </summary>
            public DataColumn ForeColorColumn
            {
                get { return this.columnForeColor; }
            }

            public DataColumn BackColorColumn
            {
                get { return this.columnBackColor; }
            }

            public DataColumn FrameWidthColumn
            {
                get { return this.columnFrameWidth; }
            }

            public DataColumn TransparencyColumn
            {
                get { return this.columnTransparency; }
            }

            public FrameValuesRow this[int index]
            {
                get { return (FrameValuesRow)this.Rows[index]; }
            }

            private void InitClass()
            {
                // The two colour columns are int and the frame width is int with default 1; only
                // Transparency is declared as byte.
                this.columnForeColor = new DataColumn("ForeColor", typeof(int), null, MappingType.Element);
                this.columnForeColor.DefaultValue = -16777216; // Black
                this.Columns.Add(this.columnForeColor);
                this.columnBackColor = new DataColumn("BackColor", typeof(int), null, MappingType.Element);
                this.columnBackColor.DefaultValue = -1; // White
                this.Columns.Add(this.columnBackColor);
                this.columnFrameWidth = new DataColumn("FrameWidth", typeof(int), null, MappingType.Element);
                this.columnFrameWidth.DefaultValue = 1;
                this.Columns.Add(this.columnFrameWidth);
                // Declared as byte, so stored values lie between 0 and 255, and the getter must
                // use GetValue<byte>.
                this.columnTransparency = new DataColumn("Transparency", typeof(byte), null, MappingType.Element);
                // The explicit byte cast makes the boxed default a byte, matching the column type,
                // for code that reads DefaultValue and casts it to byte.
                this.columnTransparency.DefaultValue = ((byte)(128)); // alpha of the fill: half transparent
                this.Columns.Add(this.columnTransparency);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new FrameValuesRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(FrameValuesRow);
            }
        }

        public partial class FrameValuesRow : DataRow
        {
            private FrameValuesDataTable tableFrameValues;

            internal FrameValuesRow(DataRowBuilder rb) : base(rb)
            {
                // Typed table cache for the FrameValues properties.
                this.tableFrameValues = (FrameValuesDataTable)this.Table;
            }

            public int ForeColor
            {
                get { return GetValue<int>(this, this.tableFrameValues.columnForeColor); }
                set { this[this.tableFrameValues.columnForeColor] = value; }
            }

            public int BackColor
            {
                get { return GetValue<int>(this, this.tableFrameValues.columnBackColor); }
                set { this[this.tableFrameValues.columnBackColor] = value; }
            }

            public int FrameWidth
            {
                // Unboxes the int; a fresh row returns 1.
                get { return GetValue<int>(this, this.tableFrameValues.columnFrameWidth); }
                set { this[this.tableFrameValues.columnFrameWidth] = value; }
            }

            public byte Transparency
            {
                // Unboxes a byte; a fresh row returns 128. Reading it as int through GetValue
                // would fail at the unboxing step.
                get { return GetValue<byte>(this, this.tableFrameValues.columnTransparency); }
                set { this[this.tableFrameValues.columnTransparency] = value; }
            }
        }

        /// <summary>
        /// Defaults of new labels.
        /// </summary>
        public partial class LabelValuesDataTable : DataTable
        {
            /// <summary>
            /// Six columns: Position and the two colours are int, FontName and FontStyle are
            /// strings, and FontSize is a float.
            /// </summary>
            internal DataColumn columnPosition;
            internal DataColumn columnForeColor;
            internal DataColumn columnBackColor;
            internal DataColumn columnFontName;
            internal DataColumn columnFontSize;
            internal DataColumn columnFontStyle;

            public LabelValuesDataTable()
            {
                this.TableName = "LabelValues";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            /// <summary>
            /// Of the six LabelValues columns, only Position is exposed as a DataColumn, for
            /// reading its default.
            /// </summary>
            public DataColumn PositionColumn
            {
                get { return this.columnPosition; }
            }

            public LabelValuesRow this[int index]
            {
                get { return (LabelValuesRow)this.Rows[index]; }
            }

            private void InitClass()
            {
                // An int default of 8, stored and returned unchanged by the Position getter.
                this.columnPosition = new DataColumn("Position", typeof(int), null, MappingType.Element);
                this.columnPosition.DefaultValue = 8; // GraphItemLabel.Align.BottomCenter
                this.Columns.Add(this.columnPosition);
                this.columnForeColor = new DataColumn("ForeColor", typeof(int), null, MappingType.Element);
                this.columnForeColor.DefaultValue = -16777216; // Black
                this.Columns.Add(this.columnForeColor);
                this.columnBackColor = new DataColumn("BackColor", typeof(int), null, MappingType.Element);
                this.columnBackColor.DefaultValue = 16777215; // Transparent
                this.Columns.Add(this.columnBackColor);
                this.columnFontName = new DataColumn("FontName", typeof(string), null, MappingType.Element);
                this.columnFontName.DefaultValue = ""; // empty: CoachOpt.DefaultLabelFont
                this.Columns.Add(this.columnFontName);
                // A float column with default 0F, read with GetValue<float>; the F suffix keeps
                // the default boxed as a float.
                this.columnFontSize = new DataColumn("FontSize", typeof(float), null, MappingType.Element);
                this.columnFontSize.DefaultValue = 0F;
                this.Columns.Add(this.columnFontSize);
                // FontStyle is kept as a string defaulting to "", not as a typed style value.
                this.columnFontStyle = new DataColumn("FontStyle", typeof(string), null, MappingType.Element);
                this.columnFontStyle.DefaultValue = "";
                this.Columns.Add(this.columnFontStyle);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new LabelValuesRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(LabelValuesRow);
            }
        }

        public partial class LabelValuesRow : DataRow
        {
            private LabelValuesDataTable tableLabelValues;

            internal LabelValuesRow(DataRowBuilder rb) : base(rb)
            {
                // Typed table cache for the LabelValues properties.
                this.tableLabelValues = (LabelValuesDataTable)this.Table;
            }

            public int Position
            {
                // Unboxes the int; a fresh row returns 8.
                get { return GetValue<int>(this, this.tableLabelValues.columnPosition); }
                set { this[this.tableLabelValues.columnPosition] = value; }
            }

            public int ForeColor
            {
                get { return GetValue<int>(this, this.tableLabelValues.columnForeColor); }
                set { this[this.tableLabelValues.columnForeColor] = value; }
            }

            public int BackColor
            {
                get { return GetValue<int>(this, this.tableLabelValues.columnBackColor); }
                set { this[this.tableLabelValues.columnBackColor] = value; }
            }

            public string FontName
            {
                get { return GetValue<string>(this, this.tableLabelValues.columnFontName); }
                set { this[this.tableLabelValues.columnFontName] = value; }
            }

            public float FontSize
            {
                // Returns the stored float; 0 on a fresh row.
                get { return GetValue<float>(this, this.tableLabelValues.columnFontSize); }
                set { this[this.tableLabelValues.columnFontSize] = value; }
            }

            public string FontStyle
            {
                get { return GetValue<string>(this, this.tableLabelValues.columnFontStyle); }
                set { this[this.tableLabelValues.columnFontStyle] = value; }
            }
        }

        /// <summary>
        /// Defaults of new text boxes.
        /// </summary>
        public partial class TextValuesDataTable : DataTable
        {
            /// <summary>
            /// The same three font columns as LabelValues, with the same types and defaults; only
            /// the note on FontName differs.
            /// </summary>
            internal DataColumn columnFontName;
            internal DataColumn columnFontSize;
            internal DataColumn columnFontStyle;

            public TextValuesDataTable()
            {
                this.TableName = "TextValues";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public TextValuesRow this[int index]
            {
                get { return (TextValuesRow)this.Rows[index]; }
            }

            private void InitClass()
            {
                this.columnFontName = new DataColumn("FontName", typeof(string), null, MappingType.Element);
                this.columnFontName.DefaultValue = ""; // empty: CoachOpt.DefaultTextFont
                this.Columns.Add(this.columnFontName);
                // A float column with default 0F, read through GetValue<float> like the label font
                // size.
                this.columnFontSize = new DataColumn("FontSize", typeof(float), null, MappingType.Element);
                this.columnFontSize.DefaultValue = 0F;
                this.Columns.Add(this.columnFontSize);
                this.columnFontStyle = new DataColumn("FontStyle", typeof(string), null, MappingType.Element);
                this.columnFontStyle.DefaultValue = "";
                this.Columns.Add(this.columnFontStyle);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new TextValuesRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(TextValuesRow);
            }
        }

        public partial class TextValuesRow : DataRow
        {
            private TextValuesDataTable tableTextValues;

            internal TextValuesRow(DataRowBuilder rb) : base(rb)
            {
                // Typed table cache for the TextValues properties.
                this.tableTextValues = (TextValuesDataTable)this.Table;
            }

            public string FontName
            {
                get { return GetValue<string>(this, this.tableTextValues.columnFontName); }
                set { this[this.tableTextValues.columnFontName] = value; }
            }

            public float FontSize
            {
                // Unboxes the float; a fresh row returns 0.
                get { return GetValue<float>(this, this.tableTextValues.columnFontSize); }
                set { this[this.tableTextValues.columnFontSize] = value; }
            }

            public string FontStyle
            {
                get { return GetValue<string>(this, this.tableTextValues.columnFontStyle); }
                set { this[this.tableTextValues.columnFontStyle] = value; }
            }
        }

        /// <summary>
        /// Files and folders; a bare file name lies in CommonAppDataPath.
        /// </summary>
        public partial class PathsDataTable : DataTable
        {
            /// <summary>
            /// Eight string columns. The three file names have non-empty defaults; the five
            /// remaining columns default to "".
            /// </summary>
            internal DataColumn columnDbFile;
            internal DataColumn columnLineLibFile;
            internal DataColumn columnSymLibFile;
            internal DataColumn columnSymCollPath;
            internal DataColumn columnImagePath;
            internal DataColumn columnImportPath;
            internal DataColumn columnExportPath;
            internal DataColumn columnExportFolderFile;

            public PathsDataTable()
            {
                this.TableName = "Paths";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            /// <summary>
            /// Exposes the column so the default file name can be read from the schema, independent
            /// of what the options file holds.
            /// </summary>
            public DataColumn DbFileColumn
            {
                get { return this.columnDbFile; }
            }

            public DataColumn LineLibFileColumn
            {
                get { return this.columnLineLibFile; }
            }

            public DataColumn SymLibFileColumn
            {
                get { return this.columnSymLibFile; }
            }

            public PathsRow this[int index]
            {
                get { return (PathsRow)this.Rows[index]; }
            }

            private void InitClass()
            {
                // The three file-name defaults are bare names without a folder.
                this.columnDbFile = new DataColumn("DbFile", typeof(string), null, MappingType.Element);
                this.columnDbFile.DefaultValue = "coach.s3db";
                this.Columns.Add(this.columnDbFile);
                this.columnLineLibFile = new DataColumn("LineLibFile", typeof(string), null, MappingType.Element);
                this.columnLineLibFile.DefaultValue = "lines.xml";
                this.Columns.Add(this.columnLineLibFile);
                this.columnSymLibFile = new DataColumn("SymLibFile", typeof(string), null, MappingType.Element);
                this.columnSymLibFile.DefaultValue = "sym.xml"; // single-file symbol library of old versions
                this.Columns.Add(this.columnSymLibFile);
                this.columnSymCollPath = new DataColumn("SymCollPath", typeof(string), null, MappingType.Element);
                this.columnSymCollPath.DefaultValue = "";
                this.Columns.Add(this.columnSymCollPath);
                this.columnImagePath = new DataColumn("ImagePath", typeof(string), null, MappingType.Element);
                this.columnImagePath.DefaultValue = "";
                this.Columns.Add(this.columnImagePath);
                this.columnImportPath = new DataColumn("ImportPath", typeof(string), null, MappingType.Element);
                this.columnImportPath.DefaultValue = "";
                this.Columns.Add(this.columnImportPath);
                this.columnExportPath = new DataColumn("ExportPath", typeof(string), null, MappingType.Element);
                this.columnExportPath.DefaultValue = "";
                this.Columns.Add(this.columnExportPath);
                // ExportFolderFile, like the four path columns above it, defaults to "", so a
                // first start reads empty strings for them.
                this.columnExportFolderFile = new DataColumn("ExportFolderFile", typeof(string), null, MappingType.Element);
                this.columnExportFolderFile.DefaultValue = "";
                this.Columns.Add(this.columnExportFolderFile);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new PathsRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(PathsRow);
            }
        }

        public partial class PathsRow : DataRow
        {
            private PathsDataTable tablePaths;

            internal PathsRow(DataRowBuilder rb) : base(rb)
            {
                // Typed table cache for the Paths properties.
                this.tablePaths = (PathsDataTable)this.Table;
            }

            public string DbFile
            {
                // Returns the stored string; a fresh row returns the default file name from the
                // column.
                get { return GetValue<string>(this, this.tablePaths.columnDbFile); }
                set { this[this.tablePaths.columnDbFile] = value; }
            }

            public string LineLibFile
            {
                get { return GetValue<string>(this, this.tablePaths.columnLineLibFile); }
                set { this[this.tablePaths.columnLineLibFile] = value; }
            }

            public string SymLibFile
            {
                get { return GetValue<string>(this, this.tablePaths.columnSymLibFile); }
                set { this[this.tablePaths.columnSymLibFile] = value; }
            }

            public string SymCollPath
            {
                // Returns "" on a fresh row; a value read from the options file replaces it.
                get { return GetValue<string>(this, this.tablePaths.columnSymCollPath); }
                set { this[this.tablePaths.columnSymCollPath] = value; }
            }

            public string ImagePath
            {
                get { return GetValue<string>(this, this.tablePaths.columnImagePath); }
                set { this[this.tablePaths.columnImagePath] = value; }
            }

            public string ImportPath
            {
                get { return GetValue<string>(this, this.tablePaths.columnImportPath); }
                set { this[this.tablePaths.columnImportPath] = value; }
            }

            public string ExportPath
            {
                get { return GetValue<string>(this, this.tablePaths.columnExportPath); }
                set { this[this.tablePaths.columnExportPath] = value; }
            }

            public string ExportFolderFile
            {
                get { return GetValue<string>(this, this.tablePaths.columnExportFolderFile); }
                // Returns the stored string; the default is "". Like every getter here except
                // Author, it throws StrongTypingException when the value is DBNull.
                set { this[this.tablePaths.columnExportFolderFile] = value; }
            }
        }
    }
}
