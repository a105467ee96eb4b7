/*
 * Keeps application options in a DataSet that the caller supplies through Options, and stores them
 * as XML in a product folder under common application data. Load replaces the DataSet contents
 * from the file. Save writes the file only when Modified is set. Callers can attach
 * DataColumnChangeSetModified to column-change events so that any edit sets that flag.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;

namespace ObdaRa.Shared.Tools.Options
{
	public class OptionsManager
	{
		private OptionsManager()
		{
		}


		static OptionsManager()
		{
			m_fileName = string.Empty;
		}


		public static DataSet Options
		{
			set
			{
				m_options = value;
			}
		}


		public static string FileName
		{
			get
			{
				// An empty name falls back to the executable's name with an .xml extension, so
				// assigning an empty string restores the default.
				if ( m_fileName.Length == 0 )
					m_fileName = Path.GetFileNameWithoutExtension( Application.ExecutablePath ) + ".xml";
				return m_fileName;
			}
			set
			{
				m_fileName = value;
			}
		}


		public static string CommonAppDataPath
		{
			get
			{
				// The folder is chosen once and cached. The older vendor folder is used only when
				// it exists and the newer one does not; otherwise the newer folder is returned,
				// even if it does not exist yet.
				if ( m_appDataPath == null )
				{
					string	specialPath = Environment.GetFolderPath( Environment.SpecialFolder.CommonApplicationData );
					string	ccPath		= Path.Combine( specialPath, @"Example Vendor Legacy Ltd" );
					string	appPath		= Path.Combine( ccPath, Application.ProductName );

					string	cccPath		= Path.Combine( specialPath, @"Example Vendor" );
					string	sharedPath	= Path.Combine( cccPath, Application.ProductName );

					if ( Directory.Exists( appPath ) && ! Directory.Exists( sharedPath ) )
						m_appDataPath = appPath;
					else
						m_appDataPath = sharedPath;
				}
				return m_appDataPath;
			}
		}


		private static string PathName
		{
			get
			{
				return Path.Combine( CommonAppDataPath, FileName );
			}
		}


		public static bool Modified
		{
			get
			{
				return m_modified;
			}
			set
			{
				m_modified = value;
			}
		}


		public static DataColumnChangeEventHandler DataColumnChangeSetModified
		{
			get
			{
				// One cached handler is handed out, so the same delegate can be both attached and
				// detached.
				if ( m_setModifiedHandler == null )
					m_setModifiedHandler = new DataColumnChangeEventHandler( DataColumnSetModified );
				return m_setModifiedHandler;
			}
		}


		public static bool Load()
		{
			string	pathName = PathName;
			
			// A missing file returns false before the DataSet is checked. Only when the file
			// exists is an unset DataSet an error.
			if ( pathName.Length == 0 || ! File.Exists( pathName ) )
				return false;

			if ( m_options == null )
				throw new InvalidOperationException();

			m_options.Clear();
			m_options.ReadXml( pathName );
			Modified = false;

			return true;
		}


		/// <summary>
		/// Returns false when no DataSet is set. An unmodified DataSet counts as success without
		/// writing anything.
		/// </summary>
		public static bool Save()
		{
			if ( m_options == null )
				return false;

			if ( Modified )
			{
				string	pathName = PathName;
				
				if ( pathName.Length == 0 )
					return false;

				Directory.CreateDirectory( Path.GetDirectoryName( pathName ) );
				m_options.WriteXml( pathName );
				Modified = false;
			}
			
			return true;
		}


		private static void DataColumnSetModified( object sender, DataColumnChangeEventArgs e )
		{
			Modified = true;
		}


		private static DataSet	m_options;
		private static string	m_fileName;
		private static string	m_appDataPath;

		private static bool		m_modified;

		private static DataColumnChangeEventHandler	m_setModifiedHandler;
    }
}
