/*
 * Collects diagnostic text about the machine and the running process, and opens the support page
 * or the remote-maintenance page in the browser. The static constructor looks up a browser control
 * type and a licence manager by name through reflection and creates performance counters; every
 * failure there is swallowed and leaves a null that the later getters check. Init must run before
 * OpenSupport: it stores the product name and starts a background thread that builds the system
 * report and URL-encodes it. OpenSupport then either starts the default browser with a query
 * string or, when extra details are wanted and possible, navigates a browser control with the
 * report as form POST data.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.IO;
using System.Management;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Net.NetworkInformation;

namespace ObdaRa.Shared.Tools.Utils
{
	public static class SupportRequest
	{
        /// <summary>
        /// The {0} placeholder receives the two-letter UI language, which the open methods limit to
        /// de or en.
        /// </summary>
        private static string baseurlSupport = "http://www.vendor-support.example/{0}/sport/service-und-support/fernwartung/supportanfrage.php";
        private static string baseurlRemoteMaintenance = "http://www.vendor-support.example/{0}/sport/service-und-support/fernwartung/index.php";
		
        /// <summary>
        /// Maps WMI class names to the properties read from every instance of that class. Adding a
        /// class or a property here extends the report with no further code.
        /// </summary>
        private static Dictionary<string, string[]> sysinfoKeys = new Dictionary<string, string[]>
        {
            { "Win32_ComputerSystem", new string[] { "Manufacturer", "Model"
                , "SystemType", "TotalPhysicalMemory" } },
            { "Win32_OperatingSystem", new string[] { "Caption"
                , "OSArchitecture", "Locale", "ServicePackMajorVersion"
                , "ServicePackMinorVersion", "FreePhysicalMemory"
                , "FreeVirtualMemory" } },
            { "Win32_Processor", new string[] { "Name" } },
            { "Win32_SoundDevice", new string[] { "Name" } },
            { "Win32_VideoController", new string[] { "Name"
                , "VideoModeDescription", "DriverVersion" } },
            { "Win32_LogicalDisk", new string[] { "Name", "Description"
                , "Filesystem", "FreeSpace", "Compressed" } }
        };

		private static string prodname = String.Empty;
		/// <summary>
		/// Empty until the background thread started by Init finishes. sysInfoEncoded is the
		/// URL-encoded form, computed once so that OpenSupport does not encode the whole report
		/// again.
		/// </summary>
		private static string sysInfo = String.Empty;
        private static string errorInfo = String.Empty;
        private static string additionalInfo = String.Empty;
        private static string sysInfoEncoded = String.Empty;

        /// <summary>
        /// When set, the report also lists the DirectShow filters in each category, which requires
        /// COM enumeration of the system devices.
        /// </summary>
        private static bool listDSFilters = false;

        private static Type typeWebBrowser = null;
        /// <summary>
        /// Resolved in the static constructor. It is null when neither browser type is loaded or
        /// the type lacks the four-argument Navigate overload; in that case OpenSupport never posts
        /// data.
        /// </summary>
        private static MethodInfo miWebBrowserNavigate = null;

        private static object authMgr = null;
        private static PropertyInfo propSerialNr = null;
        
        private static PerformanceCounter cpuCounter;
        private static PerformanceCounter ramCounter;

        /// <summary>
        /// Starts as true and is lowered only by Init after it reads the installed Internet
        /// Explorer version; if that read fails, it stays true.
        /// </summary>
        private static bool installedIESupportsNavigateWithPost = true;

		[DllImport( "wininet.dll" )]
		private extern static bool InternetGetConnectedState( out int Description, int ReservedValue );
        
        /// <summary>
        /// Characters that UrlEncode escapes one to one; a space becomes a plus sign, as in form
        /// encoding.
        /// </summary>
        private static Dictionary<char, string> urlEncodeReservedHash = new Dictionary<char, string>
        {
            { ' ', "+" }, { '!', "%21" }, { '*', "%2A" }, { '\'', "%27" }, { '(', "%28" }, { ')', "%29" }, { ';', "%3B" }, { ':', "%3A" }, { '@', "%40" }, { '&', "%26" }, { '=', "%3D" }, { '+', "%2B" }, { '$', "%24" }, { ',', "%2C" }, { '/', "%2F" }, { '?', "%3F" }, { '#', "%23" }, { '[', "%5B" }, { ']', "%5D" }, { '%', "%25" }
        };

		/// <summary>
		/// The two try blocks are separate, so a failure in the reflection lookups does not stop
		/// the counters from being created, and the reverse. Only assemblies already loaded when
		/// the class is first used are searched.
		/// </summary>
		static SupportRequest()
		{
            try
            {
                GetWebBrowserType();
                GetAuthMgr();
            }
            catch {}

            try
            {
                ramCounter = new PerformanceCounter("Memory", "Available MBytes");
                cpuCounter = new PerformanceCounter("Processor", "% Processor Time", "_Total");
            }
            catch {}
		}

        /// <summary>
        /// Builds the report on a background thread so the caller does not wait for slow WMI
        /// queries; a background thread does not keep the process alive. The Internet Explorer
        /// check passes only for major version 7 or higher, and a missing file or variable keeps
        /// the default of true.
        /// </summary>
        public static void Init( string prodname, bool listDSFilters)
		{
			SupportRequest.prodname = prodname;
            SupportRequest.listDSFilters = listDSFilters;

            new Thread(new ThreadStart(InitSysInfo)) { IsBackground = true }.Start();

            try
            {
                FileVersionInfo iefvi = FileVersionInfo.GetVersionInfo( Path.Combine( Environment.GetEnvironmentVariable( "ProgramFiles" ), "Internet Explorer\\iexplore.exe" ) );
                installedIESupportsNavigateWithPost = iefvi.ProductMajorPart > 6;
            }
            catch
            {
            }
		}

        /// <summary>
        /// Builds one section per WMI class: the class name, a ruler line, then a "Name: value"
        /// line for each non-null property of each instance, with a blank line after every
        /// instance. Each class and each property has its own try block, so a failing query or a
        /// missing property drops only that part. The outer catch leaves sysInfo empty if anything
        /// else fails.
        /// </summary>
        private static void InitSysInfo()
        {
            try
            {
                Stopwatch st=new Stopwatch();
                st.Start();
                Trace.WriteLine( "InitSysInfo" );
                StringBuilder sb = new StringBuilder();
                ManagementObjectSearcher mos;
                object obj;

                foreach( string key in sysinfoKeys.Keys )
                {
                    sb.AppendLine( key );
                    sb.AppendLine( "~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~" );

                    try
                    {
                        using( mos = new ManagementObjectSearcher( "select * from " + key ) )
                        using( ManagementObjectCollection moc = mos.Get() )
                        foreach( ManagementObject mo in moc )
                        {
                            foreach( string val in sysinfoKeys[key] )
                            {
                                try
                                {
                                    obj = mo[val];
                                    if( obj != null )
                                    {
                                        sb.Append( val );
                                        sb.Append( ": " );
                                        sb.AppendLine( obj.ToString() );
                                    }
                                }
                                catch
                                { }
                            }
                            sb.AppendLine();
                            mo.Dispose();
                        }
                    }
                    catch
                    {
                    }
                }

                sb.AppendLine( "Current App" );
                sb.AppendLine( "~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~" );
                sb.AppendFormat( ".Net Version: ");
                sb.AppendLine( Environment.Version.ToString() );
                sb.Append("Startup Args: ");
                sb.AppendLine( String.Join( " ", Environment.GetCommandLineArgs() ) );
                sb.AppendLine();

                if( listDSFilters )
                {
                    sb.AppendLine( "Installed DirectShow Filters" );
                    sb.AppendLine( "~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~" );
                    DirectShowHelper.GetInstalledFilters( sb );
                }

                sysInfo = sb.ToString();

                sysInfoEncoded = UrlEncode( sysInfo );
                Trace.WriteLine( String.Format( "InitSysInfo fertig ({0} ms)", st.ElapsedMilliseconds ) );
            }
            catch { }
        }

        /// <summary>
        /// Prefers the WPF WebBrowser and falls back to the Windows Forms one. Both offer
        /// Navigate(string, string, byte[], string), which takes the URL, the target frame, the
        /// POST body and extra headers.
        /// </summary>
        private static void GetWebBrowserType()
        {
            typeWebBrowser = GetTypeFromOpenAssemblies( "System.Windows.Controls.WebBrowser" );

            if( typeWebBrowser == null )
                     typeWebBrowser = GetTypeFromOpenAssemblies( "System.Windows.Forms.WebBrowser" );

            if( typeWebBrowser == null )
                return;

            miWebBrowserNavigate = typeWebBrowser.GetMethod( "Navigate", new Type[] { typeof( string ), typeof( string ), typeof( byte[] ), typeof( string ) } );
        }

        /// <summary>
        /// Reads the static Default property of the AuthManager type, passing null as the target,
        /// to get the instance whose SerialNumber is read later. propSerialNr and authMgr stay null
        /// when the type or its Default property is not found.
        /// </summary>
        private static void GetAuthMgr()
        {
            Type typeAuthMgr = GetTypeFromOpenAssemblies( "ObdaRa.Shared.License.Authorization.AuthManager" );

            if( typeAuthMgr == null )
            {
                Trace.WriteLine( "AuthMgr konnte nicht gefunden werden." );
                return;
            }

            PropertyInfo piDefault = typeAuthMgr.GetProperty( "Default" );

            if( piDefault == null )
                return;

            propSerialNr = typeAuthMgr.GetProperty( "SerialNumber" );

            authMgr = piDefault.GetValue( null, null );
        }

        /// <summary>
        /// Read on each access from the licence manager found at start-up; it is empty when that
        /// manager was not found, and OpenSupport then sends Demo.
        /// </summary>
        public static string SerialNr
        {
            get
            {
                if( authMgr == null || propSerialNr == null )
                    return String.Empty;
                
                return (string)propSerialNr.GetValue( authMgr, null );;
            }
        }

        /// <summary>
        /// Always empty, so OpenSupport never adds the regnr parameter.
        /// </summary>
        public static string RegNr
        {
            get
            {
                return String.Empty;
            }
        }

        public static string ErrorInfo
        {
            get
            {
                return errorInfo;
            }
            set
            {
                errorInfo = value;
            }
        }

        public static string AdditionalInfo
        {
            get
            {
                return additionalInfo;
            }
            set
            {
                additionalInfo = value;
            }
        }

        public static string SysInfo
        {
            get
            {
                return sysInfo;
            }
        }

        /// <summary>
        /// On a newly created rate counter such as processor time, the first NextValue call returns
        /// 0, because a rate needs two samples; later calls report usage since the previous call.
        /// </summary>
        public static string CurrentCpuUsage
        {
            get
            {
                if( cpuCounter == null )
                    return string.Empty;

                return cpuCounter.NextValue().ToString() + "%";
            }
        }

        /// <summary>
        /// Returns the counter's value, which is in megabytes, with the suffix Mb; it is empty when
        /// the counter could not be created.
        /// </summary>
        public static string AvailableRAM
        {
            get
            {
                if( ramCounter == null )
                    return String.Empty;

                return ramCounter.NextValue().ToString() + "Mb";
            }
        }

        /// <summary>
        /// Any UI language other than German or English falls back to English, so a French UI opens
        /// the en page.
        /// </summary>
        public static void OpenRemoteMaintenance()
        {
            string culture = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;

            if( culture != "de" && culture != "en" )
                culture = "en";

            string url = String.Format( baseurlRemoteMaintenance, culture );

            Process.Start( url );
        }

        /// <summary>
        /// The query always carries prod, version and sernr; the report is sent only as POST data.
        /// Three cases fall back to a plain browser start with just the query: no extra details
        /// wanted, no usable Navigate method, or an Internet Explorer older than version 7.
        /// Otherwise the body holds sysinfo (empty if the background thread has not finished) and,
        /// when non-empty, error and infos, all URL-encoded and sent as UTF-8.
        /// </summary>
        public static void OpenSupport( bool sendExtraInfos )
        {
            string culture = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            if( culture != "de" && culture != "en" )
                culture = "en";

            StringBuilder sb = new StringBuilder( String.Format( baseurlSupport, culture ) );
            
            sb.AppendFormat( "?prod={0}", prodname );
            sb.AppendFormat("&version={0}", Assembly.GetEntryAssembly().GetName().Version.ToString());

            string sernr = String.IsNullOrEmpty(SerialNr) ? "Demo" : SerialNr;
            sb.AppendFormat("&sernr={0}", sernr);

            if( !String.IsNullOrEmpty( RegNr ) )
                sb.AppendFormat( "&regnr={0}", RegNr );

            if( !sendExtraInfos || miWebBrowserNavigate == null || !installedIESupportsNavigateWithPost )
            {
                Process.Start( sb.ToString() );
                return;
            }

            StringBuilder postData = new StringBuilder();
            postData.Append( "sysinfo=" );
            postData.Append( sysInfoEncoded );

            if( !String.IsNullOrEmpty( errorInfo ) )
            {
                postData.Append( "&error=" );
                postData.Append( UrlEncode( errorInfo ) );
            }

            if( !String.IsNullOrEmpty( additionalInfo ) )
            {
                postData.Append( "&infos=" );
                postData.Append( UrlEncode( additionalInfo ) );
            }

            byte[] post = Encoding.UTF8.GetBytes( postData.ToString() );
            
            // If the control cannot be created, the failure is traced and the plain query-string
            // start is used instead, so the user still reaches the page.
            object wbrowser=null;
            try
            {
                wbrowser = Activator.CreateInstance( typeWebBrowser );
            }
            catch( Exception ex )
            {
                Trace.WriteLine( String.Format( "OpenSupport: Can't Create WebBrowser ({0})", typeWebBrowser.ToString() ) );
                Trace.WriteLine( ex.ToString () );
            }
            if( wbrowser == null )
            {
                Process.Start( sb.ToString() );
                return;
            }

            // The header declares the body as form-encoded, which matches how UrlEncode built it;
            // the _blank target sends the navigation to a new window.
            object[] oParams = new object[] { sb.ToString(), "_blank", post, "Content-Type: application/x-www-form-urlencoded\r\n" };
			miWebBrowserNavigate.Invoke( wbrowser, oParams );
		}

        /// <summary>
        /// Fills in the error and extra details for a single request: the exception chain becomes
        /// the error text, and current CPU usage and free RAM are appended to any additional info
        /// already set. Both fields are cleared once OpenSupport returns, so they do not carry over
        /// into a later request.
        /// </summary>
        public static void OpenSupport( Exception ex )
        {
            errorInfo = GetExceptionMessageForLog( ex );

            StringBuilder sb = new StringBuilder( additionalInfo );
            if( sb.Length > 0 )
                sb.AppendLine();

            sb.Append( "CurrentCpuUsage: " );
            sb.AppendLine( CurrentCpuUsage );
            sb.Append( "AvailableRam: " );
            sb.AppendLine( AvailableRAM );

            additionalInfo = sb.ToString();
            
            OpenSupport( true );

            errorInfo = String.Empty;
            additionalInfo = String.Empty;
        }
        
        /// <summary>
        /// Walks the exception and every inner exception. For each one it writes the message, or
        /// one line per OleDbError with native code, source and SQL state, then the HRESULT in hex
        /// for an ExternalException and the stack trace if present. A blank line separates the
        /// entries, and each inner one is prefixed with "InnerException: ". An ErrorCode of -1
        /// prints as "ErrorCode: 0xffffffff".
        /// </summary>
        public static string GetExceptionMessageForLog( Exception ex )
        {
            StringBuilder sb=new StringBuilder();

            while( ex != null )
            {
                if( ex is System.Data.OleDb.OleDbException )
                {
                    System.Data.OleDb.OleDbException oleException = (System.Data.OleDb.OleDbException)ex;

                    foreach( System.Data.OleDb.OleDbError oleError in oleException.Errors )
                    {
                        sb.AppendFormat( "{0} (Native: {1}, Source: {2}, State: {3})", oleError.Message, oleError.NativeError, oleError.Source, oleError.SQLState );
                        sb.AppendLine();
                    }
                }
                else
                {
                    sb.AppendLine(ex.Message);
                }

                if( ex is ExternalException )
                {
                    sb.AppendFormat( "ErrorCode: 0x{0:x}", ((ExternalException)ex).ErrorCode );
                    sb.AppendLine();
                }

                if( !String.IsNullOrEmpty( ex.StackTrace ) )
                {
                    sb.AppendLine( "StackTrace:" );
                    sb.AppendLine( ex.StackTrace );
                }

                sb.AppendLine();

                ex = ex.InnerException;
                if( ex != null )
                    sb.Append( "InnerException: " );
            }

            return sb.ToString();
        }

		/// <summary>
		/// Encodes the UTF-8 bytes one at a time. Bytes in the reserved table use its escape, bytes
		/// from 128 to 254 become % plus two uppercase hex digits, and all others, newlines
		/// included, pass through unchanged. For example, "a b&amp;ä" becomes "a+b%26%C3%A4". A
		/// null input returns null.
		/// </summary>
		public static string UrlEncode(string s)
        {
            if( s == null )
                return null;
            
            Stopwatch sw = new Stopwatch();
            sw.Start();
            Trace.WriteLine( String.Format( "UrlEncode String({0} Zeichen)", s.Length ) );
			StringBuilder result = new StringBuilder();
			char c;
			foreach(byte b in Encoding.UTF8.GetBytes(s))
			{
				c=(char)b;
				if( urlEncodeReservedHash.ContainsKey( c ) )
					result.Append( urlEncodeReservedHash[c] );
				else if( c>127 && c<255 )
				{
					result.Append( '%' );
					result.AppendFormat("{0:X}", (short)c );
                }
                else
                    result.Append(c);
			}

            Trace.WriteLine( String.Format( "UrlEncode String fertig ({0} ms)", sw.ElapsedMilliseconds ) );
			return result.ToString();
		}

        /// <summary>
        /// Returns the first match in load order among the assemblies already in the current
        /// AppDomain and never loads new ones. An exception while searching is swallowed, and null
        /// is returned.
        /// </summary>
        public static Type GetTypeFromOpenAssemblies( string typeName )
        {
            Type type = null;
            try
            {
                foreach( Assembly a in AppDomain.CurrentDomain.GetAssemblies() )
                {
                    type = a.GetType( typeName );
                    if( type != null )
                        break;
                }
            }
            catch
            {
            }

            return type;
        }

        /// <summary>
        /// Runs the managed network check first and calls the Win32 check only when some network
        /// interface is up; the connection-type flags that the Win32 call returns are ignored.
        /// </summary>
        public static bool IsConnectedToInternet
        {
            get
            {
                bool result = NetworkInterface.GetIsNetworkAvailable();
                if( result )
                {
                    int d;
                    try
                    {
                        result = InternetGetConnectedState( out d, 0 );
                    }
                    catch( DllNotFoundException )
                    {
                        // Without wininet (outside Windows) the connection cannot be confirmed.
                        result = false;
                    }
                }

                return result;
            }
        }

        public static bool CanSendError
        {
            get
            {
                return installedIESupportsNavigateWithPost && IsConnectedToInternet;
            }
        }
    }

    internal static class DirectShowHelper
    {
        /// <summary>
        /// Holds the friendly name of one DirectShow filter; ordering by name lets
        /// GetInstalledFilters keep each category's list sorted.
        /// </summary>
        public class FilterInfo : IComparable<FilterInfo>
        {
            public readonly string Name;

            internal FilterInfo( IMoniker moniker )
            {
                Name = GetName( moniker );
            }

            /// <summary>
            /// Binds the moniker to its property bag and reads FriendlyName; a non-zero HRESULT, a
            /// null value or any exception gives an empty name. The bag is released in finally on
            /// every path, so no COM reference is kept.
            /// </summary>
            private string GetName( IMoniker moniker )
            {
                object bagObj = null;
                IPropertyBag bag = null;
                try
                {
                    Guid bagId = typeof( IPropertyBag ).GUID;
                    moniker.BindToStorage( null, null, ref bagId, out bagObj );
                    bag = (IPropertyBag)bagObj;

                    object val = "";
                    int hr = bag.Read( "FriendlyName", ref val, IntPtr.Zero );

                    if( hr != 0 )
                        return string.Empty;

                    string ret = (string)val;
                    if( ret == null )
                        ret = string.Empty;

                    return ret;
                }
                catch( Exception )
                {
                    return string.Empty;
                }
                finally
                {
                    bag = null;
                    if( bagObj != null )
                    {
                        Marshal.ReleaseComObject( bagObj );
                        bagObj = null;
                    }
                }
            }

            public override string ToString()
            {
                return Name;
            }

            public int CompareTo( FilterInfo other )
            {
                return Name.CompareTo( other.Name );
            }
        }

        /// <summary>
        /// The device categories listed in the report, keyed by the label printed above each block.
        /// </summary>
        public static Dictionary<string, Guid> FilterCategories = new Dictionary<string, Guid>
        {
            { "AudioInputDevice", new Guid(0x33D9A762, 0x90C8, 0x11D0, 0xBD, 0x43, 0x00, 0xA0, 0xC9, 0x11, 0xCE, 0x86) },
            { "VideoInputDevice", new Guid(0x860BB310, 0x5D01, 0x11D0, 0xBD, 0x3B, 0x00, 0xA0, 0xC9, 0x11, 0xCE, 0x86) },
            { "VideoCompressorCategory", new Guid(0x33D9A760, 0x90C8, 0x11D0, 0xBD, 0x43, 0x00, 0xA0, 0xC9, 0x11, 0xCE, 0x86) },
            { "AudioCompressorCategory", new Guid(0x33D9A761, 0x90C8, 0x11D0, 0xBD, 0x43, 0x00, 0xA0, 0xC9, 0x11, 0xCE, 0x86) },
            { "LegacyAmFilterCategory", new Guid(0x083863F1, 0x70DE, 0x11D0, 0xBD, 0x40, 0x00, 0xA0, 0xC9, 0x11, 0xCE, 0x86) },
            { "MediaEncoderCategory", new Guid(0x7D22E920, 0x5CA9, 0x4787, 0x8c, 0x2b, 0xa6, 0x77, 0x9b, 0xd1, 0x17, 0x81) },
            { "MediaMultiplexerCategory", new Guid(0x236C7DE9, 0xADCE, 0x4736, 0xBF, 0x72, 0xBA, 0xB3, 0x4E, 0x39, 0x21, 0x96) },
        };

        /// <summary>
        /// Creates the system device enumerator, then for each category reads monikers one at a
        /// time until Next returns non-zero or no moniker. Each filter is inserted at its
        /// BinarySearch position, so the list stays sorted and duplicate names end up next to each
        /// other; each moniker is released after its name is read. A failure in one category keeps
        /// what was gathered there, and categories with no filters are left out.
        /// </summary>
        public static void GetInstalledFilters( StringBuilder str )
        {
            IMoniker[] moniker = new IMoniker[1];
            object obj = Activator.CreateInstance( Type.GetTypeFromCLSID( SystemDeviceEnum ) );
            ICreateDevEnum enumDev = obj as ICreateDevEnum;
            IEnumMoniker enumMon = null;
            List<FilterInfo> alFilterInfo;
            Guid guid;
            int hr;
            int iInsert;
            FilterInfo filterInfo;

            foreach( var filterCat in FilterCategories )
            {
                alFilterInfo = new List<FilterInfo>();
                try
                {
                    guid = filterCat.Value;
                    hr = enumDev.CreateClassEnumerator( ref guid, out enumMon, 0 );

                    // CreateClassEnumerator returns a non-zero success code and no enumerator when
                    // a category is empty, so only 0 goes on to enumerate.
                    if( hr == 0 )
                    {
                        while( true )
                        {
                            hr = enumMon.Next( 1, moniker, IntPtr.Zero );
                            if( hr != 0 || moniker[0] == null )
                                break;

                            filterInfo = new FilterInfo( moniker[0] );
                            iInsert = alFilterInfo.BinarySearch( filterInfo );
                            // BinarySearch returns the bitwise complement of the insertion point
                            // when the name is not present; ~ turns it back into that index.
                            if( iInsert < 0 )
                                iInsert = ~iInsert;
                            alFilterInfo.Insert( iInsert, filterInfo );
                            Marshal.ReleaseComObject( moniker[0] );
                            moniker[0] = null;
                        }
                    }
                }
                catch
                {
                }
                finally
                {
                    if( enumMon != null )
                        Marshal.ReleaseComObject( enumMon );
                    enumMon = null;
                }

                if( alFilterInfo.Count > 0 )
                {
                    str.AppendLine( filterCat.Key );
                    str.AppendLine( "--------------------" );
                    foreach( FilterInfo filter in alFilterInfo )
                        str.AppendLine( filter.ToString() );
                    str.AppendLine();
                }
            }

            Marshal.ReleaseComObject( obj );
        }

        public static readonly Guid SystemDeviceEnum = new Guid( 0x62BE5D10, 0x60EB, 0x11d0, 0xBD, 0x3B, 0x00, 0xA0, 0xC9, 0x11, 0xCE, 0x86 );

        [ComImport]
        [InterfaceType( ComInterfaceType.InterfaceIsIUnknown )]
        [Guid( "29840822-5B84-11D0-BD3B-00A0C911CE86" )]
        internal interface ICreateDevEnum 
        {
            /// <summary>
            /// PreserveSig makes these COM methods return their HRESULT as an int instead of
            /// throwing, which is why callers compare hr with 0.
            /// </summary>
            [PreserveSig]
            int CreateClassEnumerator( [In]  ref Guid type, [Out] out IEnumMoniker enumMoniker, [In]  int flags );
        }

        [ComImport]
        [InterfaceType( ComInterfaceType.InterfaceIsIUnknown )]
        [Guid( "55272A00-42CB-11CE-8135-00AA004BB851" )]
        internal interface IPropertyBag
        {
            [PreserveSig]
            int Read(
                [In, MarshalAs( UnmanagedType.LPWStr )] string propertyName,
                [In, Out, MarshalAs( UnmanagedType.Struct )] ref object pVar,
                [In] IntPtr pErrorLog
                );

            [PreserveSig]
            int Write(
                [In, MarshalAs( UnmanagedType.LPWStr )] string propertyName,
                [In, MarshalAs( UnmanagedType.Struct )] ref object pVar
                );
        }
    }
}
