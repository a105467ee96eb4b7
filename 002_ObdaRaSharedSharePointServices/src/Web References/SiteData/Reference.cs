//------------------------------------------------------------------------------
// Client proxy for the Site Data service (_vti_bin/SiteData.asmx), SOAP 1.1 document/literal,
// in the form of a generated Web Reference, kept to the operations SharePoint.cs calls.
//------------------------------------------------------------------------------
namespace ObdaRa.Shared.SharePointServices.SiteData {
    using System.Xml.Serialization;
    using System.Web.Services.Protocols;
    using static System.Web.Services.Description.SoapBindingUse;
    using static System.Web.Services.Protocols.SoapParameterStyle;

    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Web.Services.WebServiceBinding(Name = "SiteDataSoap", Namespace = SiteData.Ns)]
    public partial class SiteData : SoapHttpClientProtocol {
        /// <summary>
        /// The data classes below also use this as their XmlType namespace, so their fields are
        /// filled only from elements in this namespace.
        /// </summary>
        internal const string Ns = "http://schemas.microsoft.com/sharepoint/soap/";

        public SiteData() {
            // The endpoint is taken from the application settings at construction time. The Url
            // property can be reassigned per instance afterwards.
            this.Url = global::ObdaRa.Shared.SharePointServices.Properties.Settings.Default.SharePointServices_SiteData_SiteData;
        }

        /// <summary>
        /// For operations with out parameters, Invoke returns the operation's return value at index
        /// 0, followed by each out value in declaration order. The methods below unpack their
        /// results in that order.
        /// </summary>
        [SoapDocumentMethod(Ns + "EnumerateFolder", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public uint EnumerateFolder(string strFolderUrl, out _sFPUrl[] vUrls) {
            object[] results = this.Invoke("EnumerateFolder", new object[] { strFolderUrl });
            // A null element deserializes to null and casts without error, so vUrls may be null
            // rather than empty.
            vUrls = (_sFPUrl[])results[1];
            // The uint result is passed back unread; no code value is checked here.
            return (uint)results[0];
        }

        [SoapDocumentMethod(Ns + "GetAttachments", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public uint GetAttachments(string strListName, string strItemId, out string[] vAttachments) {
            object[] results = this.Invoke("GetAttachments", new object[] { strListName, strItemId });
            vAttachments = (string[])results[1];
            return (uint)results[0];
        }

        [SoapDocumentMethod(Ns + "GetList", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public uint GetList(string strListName, out _sListMetadata sListMetadata, out _sProperty[] vProperties) {
            object[] results = this.Invoke("GetList", new object[] { strListName });
            // sListMetadata is at index 1 and vProperties at index 2, matching their order in the
            // signature.
            sListMetadata = (_sListMetadata)results[1];
            vProperties = (_sProperty[])results[2];
            return (uint)results[0];
        }

        [SoapDocumentMethod(Ns + "GetListCollection", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public uint GetListCollection(out _sList[] vLists) {
            // The operation takes no arguments, so an empty array is passed and the wrapper
            // element is sent with no children.
            object[] results = this.Invoke("GetListCollection", new object[0]);
            vLists = (_sList[])results[1];
            return (uint)results[0];
        }

        [SoapDocumentMethod(Ns + "GetListItems", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public string GetListItems(string strListName, string strQuery, string strViewFields, uint uRowLimit) {
            // strQuery and strViewFields are strings, so any markup they hold is escaped as text
            // rather than embedded as XML. The result is the raw response string and is not parsed
            // here.
            return (string)this.Invoke("GetListItems", new object[] { strListName, strQuery, strViewFields, uRowLimit })[0];
        }

        [SoapDocumentMethod(Ns + "GetSite", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public uint GetSite(out _sSiteMetadata sSiteMetadata, out _sWebWithTime[] vWebs, out string strUsers, out string strGroups, out string[] vGroups) {
            // Six results come back: the return value at index 0, then the five out values at
            // indexes 1 to 5.
            object[] results = this.Invoke("GetSite", new object[0]);
            sSiteMetadata = (_sSiteMetadata)results[1];
            vWebs = (_sWebWithTime[])results[2];
            strUsers = (string)results[3];
            strGroups = (string)results[4];
            vGroups = (string[])results[5];
            return (uint)results[0];
        }

        [SoapDocumentMethod(Ns + "GetSiteAndWeb", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public uint GetSiteAndWeb(string strUrl, out string strSite, out string strWeb) {
            object[] results = this.Invoke("GetSiteAndWeb", new object[] { strUrl });
            strSite = (string)results[1];
            strWeb = (string)results[2];
            return (uint)results[0];
        }

        [SoapDocumentMethod(Ns + "GetWeb", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public uint GetWeb(out _sWebMetadata sWebMetadata, out _sWebWithTime[] vWebs, out _sListWithTime[] vLists, out _sFPUrl[] vFPUrls, out string strRoles, out string[] vRolesUsers, out string[] vRolesGroups) {
            // Eight results come back: the return value at index 0 and the seven outs at indexes 1
            // to 7. Adding or reordering an out parameter shifts every index below.
            object[] results = this.Invoke("GetWeb", new object[0]);
            sWebMetadata = (_sWebMetadata)results[1];
            vWebs = (_sWebWithTime[])results[2];
            vLists = (_sListWithTime[])results[3];
            vFPUrls = (_sFPUrl[])results[4];
            strRoles = (string)results[5];
            vRolesUsers = (string[])results[6];
            vRolesGroups = (string[])results[7];
            return (uint)results[0];
        }
    }

    /// <summary>
    /// XmlSerializer fills each public field from the child element of the same name. A missing
    /// element leaves the default, for example LastModified as DateTime.MinValue and IsFolder as
    /// false.
    /// </summary>
    [XmlType(Namespace = SiteData.Ns)]
    public class _sFPUrl {
        public string Url;
        public System.DateTime LastModified;
        public bool IsFolder;
    }

    [XmlType(Namespace = SiteData.Ns)]
    public class _sListMetadata {
        public string Title;
        public string Description;
        public string BaseType;
        public string BaseTemplate;
        public string DefaultViewUrl;
        public System.DateTime LastModified;
        public string Permissions;
        public bool InheritedSecurity;
        public bool AllowAnonymousAccess;
        public bool AnonymousViewListItems;
        /// <summary>
        /// ReadSecurity is kept as the integer received, with no mapping to named values.
        /// </summary>
        public int ReadSecurity;
    }

    [XmlType(Namespace = SiteData.Ns)]
    public class _sProperty {
        public string Name;
        public string Title;
        public string Type;
    }

    [XmlType(Namespace = SiteData.Ns)]
    public class _sList {
        public string InternalName;
        public string Title;
        public string Description;
        public string BaseType;
        public string BaseTemplate;
        public string DefaultViewUrl;
        /// <summary>
        /// LastModified is a string here, unlike the DateTime fields in the other classes, so no
        /// date conversion happens when a _sList is read.
        /// </summary>
        public string LastModified;
        public string PermId;
        public bool InheritedSecurity;
        public bool AllowAnonymousAccess;
        public bool AnonymousViewListItems;
        public int ReadSecurity;
    }

    [XmlType(Namespace = SiteData.Ns)]
    public class _sSiteMetadata {
        public System.DateTime LastModified;
        public System.DateTime LastModifiedForceRecrawl;
        public string SmallSite;
        public string PortalUrl;
        public string UserProfileGUID;
        /// <summary>
        /// A missing ValidSecurityInfo element reads as false, the bool default.
        /// </summary>
        public bool ValidSecurityInfo;
    }

    [XmlType(Namespace = SiteData.Ns)]
    public class _sWebWithTime {
        public string Url;
        public System.DateTime LastModified;
    }

    [XmlType(Namespace = SiteData.Ns)]
    public class _sWebMetadata {
        public string WebID;
        public string Title;
        public string Description;
        public string Author;
        /// <summary>
        /// Language is an unsigned 32-bit value, so a negative number in the response fails
        /// deserialization.
        /// </summary>
        public uint Language;
        public System.DateTime LastModified;
        public System.DateTime LastModifiedForceRecrawl;
        public string NoIndex;
        public bool ValidSecurityInfo;
        public bool InheritedSecurity;
        public bool AllowAnonymousAccess;
        public bool AnonymousViewListItems;
        public string Permissions;
    }

    [XmlType(Namespace = SiteData.Ns)]
    public class _sListWithTime {
        public string InternalName;
        public System.DateTime LastModified;
        /// <summary>
        /// IsEmpty defaults to false when the response omits the element.
        /// </summary>
        public bool IsEmpty;
    }
}
