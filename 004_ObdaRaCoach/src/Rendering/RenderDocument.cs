/*
 * Renders a document's graph tree once, then writes the result in one of three forms: an HTML page
 * (either a single file with a folder of connected files beside it, or a zip archive holding the
 * page and that folder), image files through a RenderPackage, or an animation package made from a
 * player template with a Content.xml entry. Render must run before Export, because Export uses the
 * target and root render item that Render stores. During HTML export, exportFileName, docFileName
 * and exportZipFile are shared state. GetExportHelperFileSaveStream reads them to place each
 * helper file and to build the relative path the page uses to refer to it.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;
using ObdaRa.Coach.Animation;
using ObdaRa.Coach.Doc;
using ObdaRa.Coach.Graph;
using ObdaRa.Shared.Tools;
using ObdaRa.Shared.Tools.ErrorHandling;
using System.Drawing;
using C1.C1Zip;


namespace ObdaRa.Coach.Rendering
{
	public class RenderDocument : IDisposable
	{
		public RenderDocument( Document doc )
		{
			this.doc = doc;
		}


		/// <summary>
		/// Disposing clears the render tree and counters through Clear, so the object holds no
		/// rendered items afterwards.
		/// </summary>
		void IDisposable.Dispose()
		{
			Clear();
		}


		public int		CreatedFiles			{ get { return createdFiles; } }
		public int		RenderedItems			{ get { return renderedItems; } }

		public string	Title					{ get { return doc.Title; } }
		public string	GUID					{ get { return doc.GUID; } }
		public string	Author					{ get { return doc.Author; } }
		public string	Description				{ get { return doc.Description; } }
		public string	Copyright				{ get { return string.Empty; } }

		public AnimationData AnimationData		{ get { return doc.Animation; } }

		public string	AnimationPlayerTemplate	{ get { return animationPlayerTemplate ?? string.Empty; }
												  set { animationPlayerTemplate = value;				} }
		public bool		GenerateTestPage		{ get { return generateTestPage;						}
												  set { generateTestPage = value;						} }
		public string	TestPage				{ get { return testPage;								} }

		public bool		GroupGraphicalItems	{ get { return groupGraphicalItems;										}
												  set 
												  { 
													groupGraphicalItems = value;
												  } }

		public bool		RenderTextWithGraphics	{ get { return renderTextWithGraphics;									}
												  set 
												  { 
													renderTextWithGraphics = value;
												  } }

		public SizeF	ImageDPI		{ get { return imageDpi;											}
										  set 
										  { 
											// Changing the DPI drops the cached scale so that
											// ImageScale recomputes it on its next read; setting
											// the same value keeps the cache.
											if ( imageDpi != value )
											{
												imageDpi = value;

												imageScale = SizeF.Empty;
											}
										  } }

		public SizeF	ImageScale		{ get { InitImageScale();
											return imageScale;		} }

		public RenderTarget RenderTarget { get { return renderTarget; } }


		/// <summary>
		/// Computes the scale lazily, once per DPI value, as the requested DPI divided by the
		/// screen DPI. For example, 300 dpi on a 96 dpi screen gives 3.125 on each axis. If no DPI
		/// was set, the scale stays empty.
		/// </summary>
		private void InitImageScale()
		{
			if ( imageScale.IsEmpty == false )
				return;
			if ( imageDpi.IsEmpty )
				return;

			SizeF	imageDpiSystem;

			using ( Graphics graphics = Graphics.FromHwnd( IntPtr.Zero ) )
			{
				imageDpiSystem = new SizeF( graphics.DpiX, graphics.DpiY );
			}

			imageScale.Width	= imageDpi.Width	/ imageDpiSystem.Width;
			imageScale.Height	= imageDpi.Height	/ imageDpiSystem.Height;
		}


		/// <summary>
		/// Besides disposing the render tree, this resets GenerateTestPage to false and empties
		/// TestPage, so callers who want a test page must set GenerateTestPage after Render and
		/// before Export.
		/// </summary>
		private void Clear()
		{
			if ( rootItem != null )
			{
				rootItem.Dispose();
				rootItem = null;
			}

			createdFiles = 0;
			renderedItems = 0;

			generateTestPage = false;
			testPage = string.Empty;
		}


		public void Render( RenderTarget renderTarget )
		{
			// Every Render starts from a fresh tree. A later Export always works on the output of
			// the most recent Render.
			Clear();

			this.renderTarget = renderTarget;

			if ( renderTarget == RenderTarget.None )
				return;

			if ( renderTarget == RenderTarget.Animation )
			{
				// Animation output always overrides these options: items are not grouped, text is
				// not drawn with graphics, and images are rendered at 300 dpi.
				groupGraphicalItems		= false;
				renderTextWithGraphics	= false;

				ImageDPI = new SizeF( 300, 300 );
			}

			rootItem = new RenderItemRoot( this );

			GraphItem graphItem = doc.RootItem;

			if ( graphItem != null )
				graphItem.Render( rootItem, renderTarget );
		}


		public void Export( string fileName )
		{
			// The counters restart for each export, so repeated exports of the same render report
			// only their own files.
			createdFiles = 0;
			renderedItems = 0;

			switch ( renderTarget )
			{
				case RenderTarget.None:
					break;
				case RenderTarget.HTML:
					ExportToHTML( fileName );
					break;
				case RenderTarget.Image:
				case RenderTarget.ImageWithoutAlpha:
					ExportToImage( fileName );
					break;
				case RenderTarget.Animation:
					ExportToXAP( fileName );
					break;
			}
		}


		#region Export To Html

		/// <summary>
		/// Zip output counts as a single created file, however many entries are written into it.
		/// Single-file output leaves createdFiles at zero here.
		/// </summary>
		protected void ExportToHTML( string fileName )
		{
			exportFileName = fileName;
			exportZipFile = null;

			if ( IsExportZip() )
			{
				ExportToHTMLZip();

				createdFiles = 1;
			}
			else
			{
				ExportToHTMLFile();
			}
		}


		private void ExportToHTMLFile()
		{
			// The page keeps the chosen file name, so the connected folder is named after it plus
			// the resource suffix.
			docFileName = exportFileName;

			string	exportHelperPath = GetExportHelperPath();

			// An existing connected folder from an earlier export is removed so stale helper files
			// do not remain. Deletion can lag, so the code polls up to three times, sleeping 50,
			// 100 and 150 ms, while the folder still exists.
			if ( Directory.Exists( exportHelperPath ) )
			{
				Directory.Delete( exportHelperPath, true );

				for ( int i = 1; i <= 3 && Directory.Exists( exportHelperPath ); i++ )
				{
					Thread.Sleep( i * 50 );
				}
			}

			using ( StreamWriter writer = new StreamWriter( exportFileName ) )
			{
				ExportToHTMLWriter( writer );
			}
		}


		private void ExportToHTMLZip()
		{
			// Inside an archive, the page is named after the document title, falling back to
			// "Document", with an .htm extension.
			docFileName	= NameMgr.MakeValidFileName( doc.Title, "Document" ) + ".htm";

			exportZipFile = new C1ZipFile();

			string		archiveDirName;

			// When re-exporting into an existing archive, every entry whose lower-cased name
			// starts with the connected folder name and '/' is removed first. Other entries stay
			// untouched.
			if ( File.Exists( exportFileName ) )
			{
				exportZipFile.Open( exportFileName );

				archiveDirName = GetConnectedDirName().ToLower() + '/';

				ArrayList	archiveFilesToBeDeleted = null;

				int			zipEntryCount	= exportZipFile.Entries.Count;

				for ( int i = 0; i < zipEntryCount; i++ )
				{
					string	fileName		=  exportZipFile.Entries[ i ].FileName.ToLower();

					if ( fileName.StartsWith( archiveDirName ) == false )
						continue;
					if ( archiveFilesToBeDeleted == null )
						archiveFilesToBeDeleted = new ArrayList( zipEntryCount );

					archiveFilesToBeDeleted.Add( i );
				}

				if ( archiveFilesToBeDeleted != null )
				{
					exportZipFile.Entries.Remove( (int[])archiveFilesToBeDeleted.ToArray( typeof(int) ) );
				}
			}
			else
			{
				exportZipFile.Create( exportFileName );
			}

			// Helper files requested while the page is written go into exportZipFile through
			// TempZipFileStream. The writer must therefore finish before Close, and exportZipFile
			// is reset afterwards so IsExportZip and helper requests fall back to the file system.
			try
			{
				Stream			writeStream = exportZipFile.Entries.OpenWriter( docFileName, true );

				using ( StreamWriter writer = new StreamWriter( writeStream ) )
				{
					ExportToHTMLWriter( writer );
				}
			}
			finally
			{
				exportZipFile.Close();
				exportZipFile = null;
			}
		}


		private void ExportToHTMLWriter( StreamWriter writer )
		{
			XmlDocument	xmlDoc = new XmlDocument();

			rootItem.ExportToHTML( xmlDoc );

			xmlDoc.Save( writer );
		}

		#endregion


		#region Export To Image

		protected void ExportToImage( string fileName )
		{
			RenderPackage	package = new RenderPackage( imageDpi );

			rootItem.ExportToPackage( package );

			// SaveImages returns the number of files written, while ImageCount reports the number
			// of rendered images.
			createdFiles = package.SaveImages( fileName );

			renderedItems = package.ImageCount;
		}

		#endregion


		#region Export To XAP
		protected void ExportToXAP( string fileName )
		{
			// Without animation data, the error is reported and nothing is written, so
			// createdFiles stays zero.
			if ( doc.Animation == null )
			{
				Exception	ex1	= new Exception( ResMgr.GetString( "Messages_RenderDocument_ExportToXAP" ) );
				ErrorHandler.ReportError( ex1 );
				return;
			}

			// The player template is copied over the target and its attributes are reset, so a
			// read-only template still yields a writable package. The copy is then opened as a zip
			// to receive Content.xml.
			File.Copy( animationPlayerTemplate, fileName, true );
			File.SetAttributes( fileName, FileAttributes.Normal );

			exportFileName = fileName;

			exportZipFile = new C1ZipFile( fileName );

			docFileName = "Content.xml";

			try
			{
				Stream	writeStream = exportZipFile.Entries.OpenWriter( "Content.xml", true );

				using ( StreamWriter writer = new StreamWriter( writeStream ) )
				{
					XmlDocument	xmlDoc = new XmlDocument();

					rootItem.ExportToXAP( xmlDoc );

					xmlDoc.Save( writer );
				}
			}
			finally
			{
				exportZipFile.Close();
				exportZipFile = null;
			}

			createdFiles = 1;

			if ( generateTestPage )
			{
				CreateHtmlTestPageForAnimation( fileName );
				createdFiles++;
			}
		}


		private void CreateHtmlTestPageForAnimation( string fileNameAnimation )
		{
			string		fileName = Path.ChangeExtension( fileNameAnimation, ".html" );
			XmlDocument	doc = new XmlDocument();

			// With no resolver, the embedded page loads without fetching any external resources it
			// references.
			doc.XmlResolver = null;

			Stream		stream = ResMgr.GetObject( "AnimationPlayerTestPage.htm" ) as Stream;

			doc.Load( stream );

			XmlNamespaceManager	nsmgr = new XmlNamespaceManager( doc.NameTable );
			
			nsmgr.AddNamespace( "xhtml", "http://www.w3.org/1999/xhtml" );

			XmlElement			paramSource	= doc.SelectSingleNode( "//xhtml:param[@name='source']", nsmgr ) as XmlElement;

			// Only the file name is written, because the test page is saved next to the package
			// with the same base name and an .html extension.
			paramSource.SetAttribute( "value", Path.GetFileName( fileNameAnimation ) );

			doc.Save( fileName );

			testPage = fileName;
		}

		#endregion


		/// <summary>
		/// An open archive always means zip output. Otherwise the case-insensitive extension of the
		/// export file decides, so "OUT.ZIP" also selects zip output.
		/// </summary>
		private bool IsExportZip()
		{
			if ( exportZipFile != null )
				return true;

			if ( exportFileName == null )
				return false;

			return string.Compare( Path.GetExtension( exportFileName ), ".zip", true ) == 0;
		}


		public Stream GetExportHelperFileSaveStream( string baseName, string extension, out string refPath )
		{
			// Trailing digits are replaced by a single 1, so "Image12" and "Image" both become
			// "Image1" before the name is made valid and checked against existing names.
			baseName = baseName.TrimEnd( new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' } );
			baseName = baseName + '1';

			string		newFileName = NameMgr.MakeValidFileName( baseName, "File1" );

			newFileName = Path.ChangeExtension( newFileName, extension );

			// In zip mode, the names of entries already under the connected folder (compared
			// case-insensitively, with backslashes) are gathered for the duplicate check. The data
			// goes to a temporary file that becomes an archive entry when the stream is disposed.
			if ( exportZipFile != null )
			{
				string		archiveDirName = GetConnectedDirName() + '\\';
				int			zipEntryCount	= exportZipFile.Entries.Count;
				ArrayList	fileNames		= new ArrayList( zipEntryCount );

				for ( int i = 0; i < zipEntryCount; i++ )
				{
					string		fileName =  exportZipFile.Entries[ i ].FileName;

					fileName = fileName.Replace( '/', '\\' );

					if ( fileName.Length <= archiveDirName.Length )
						continue;

					string		fileNameBegin = fileName.Substring( 0, archiveDirName.Length );

					if ( string.Compare( fileNameBegin, archiveDirName, true ) != 0 )
						continue;

					fileNames.Add( fileName );
				}

				string		fullFileName	= archiveDirName + newFileName;

				NameMgr.CheckDupName( ref fullFileName, true, fileNames, true );

				refPath = fullFileName.Replace( '\\', '/' );

				return new TempZipFileStream( exportZipFile, refPath, Path.GetTempFileName() );
			}
			else
			{
				string[]	existingFullFileNames = null;

				string		exportHelperPath = GetExportHelperPath();

				if ( ! Directory.Exists( exportHelperPath ) )
					Directory.CreateDirectory( exportHelperPath );
				else
					existingFullFileNames =	Directory.GetFiles( exportHelperPath, "*." + extension );

				string		fullFileName = Path.Combine( exportHelperPath, newFileName );

				NameMgr.CheckDupName( ref fullFileName, true, existingFullFileNames, true );

				// The separator that follows the directory in the export path is appended, so
				// refPath becomes relative to the page. For example, with page C:\out\page.htm,
				// the file C:\out\page<suffix>\Image1.png becomes "page<suffix>/Image1.png".
				string		exportDirName = Path.GetDirectoryName( exportFileName );

				if ( exportDirName.Length > 0
					&& exportDirName[ exportDirName.Length - 1 ] != Path.DirectorySeparatorChar
					&& exportDirName[ exportDirName.Length - 1 ] != Path.AltDirectorySeparatorChar
					&& exportDirName[ exportDirName.Length - 1 ] != Path.VolumeSeparatorChar )
					exportDirName = exportDirName + exportFileName[ exportDirName.Length ];

				if ( fullFileName.StartsWith( exportDirName, StringComparison.OrdinalIgnoreCase ) )
					refPath = fullFileName.Substring( exportDirName.Length );
				else
					refPath = fullFileName;

				refPath = refPath.Replace( '\\', '/' );

				return new FileStream( fullFileName, System.IO.FileMode.Create );
			}
		}


		private string GetExportHelperPath()
		{
			string	exportPath = Path.GetDirectoryName( exportFileName );

			return Path.Combine( exportPath, GetConnectedDirName() );
		}


		/// <summary>
		/// The connected folder name is docFileName without its extension plus a suffix from the
		/// resources. Both the zip and file-system paths depend on docFileName being set first.
		/// </summary>
		private string GetConnectedDirName()
		{
			string	fileName = Path.GetFileNameWithoutExtension( docFileName );
			string	suffix = ResMgr.GetString( "UI_ConnectedFiles_Suffix" );

			return fileName + suffix;
		}


		#region TempZipFileStream

		/// <summary>
		/// A FileStream which is stored in a zip file when closing the stream.
		/// </summary>
		private class TempZipFileStream : FileStream
		{
			public TempZipFileStream( C1ZipFile zipFile, string entryName, string tempFileName )
				: base( tempFileName, FileMode.Create )
			{
				this.zipFile		= zipFile;
				this.entryName		= entryName;
				this.tempFileName	= tempFileName;
			}


			/// <summary>
			/// The file is closed by the base Dispose before it is copied into the archive. The
			/// temporary file is then deleted, and any failure to delete it is ignored. Clearing
			/// the fields makes a second Dispose do nothing.
			/// </summary>
			protected override void Dispose( bool disposing )
			{
				base.Dispose( disposing );

				if ( disposing )
				{
					if ( zipFile != null )
					{
						zipFile.Entries.Add( tempFileName, entryName );
						zipFile = null;
					}

					if ( tempFileName != null )
					{
						try
						{
							File.Delete( tempFileName );							
						}
						catch
						{
						}

						tempFileName = null;
					}
				}
			}


			private C1ZipFile	zipFile;
			private string		entryName;
			private string		tempFileName;
		}
		#endregion


		private RenderTarget	renderTarget;

		private Document		doc;
		private RenderItem		rootItem;

		private string			exportFileName;
		private string			docFileName;

		private C1ZipFile		exportZipFile;

		private int				createdFiles;
		private int				renderedItems;

		private bool			groupGraphicalItems = true;
		private bool			renderTextWithGraphics = true;
		private SizeF			imageDpi = SizeF.Empty;
		private SizeF			imageScale = SizeF.Empty;

		private string			animationPlayerTemplate = string.Empty;

		private bool			generateTestPage = true;
		private string			testPage = string.Empty;
	}
}
