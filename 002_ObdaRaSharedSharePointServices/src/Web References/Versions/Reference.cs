//------------------------------------------------------------------------------
// Client proxy for the Versions service (_vti_bin/Versions.asmx), SOAP 1.1 document/literal,
// in the form of a generated Web Reference, kept to the operations SharePoint.cs calls.
//------------------------------------------------------------------------------
namespace ObdaRa.Shared.SharePointServices.Versions {
    using System.Xml;
    using System.Web.Services.Protocols;
    using static System.Web.Services.Description.SoapBindingUse;
    using static System.Web.Services.Protocols.SoapParameterStyle;

    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Web.Services.WebServiceBinding(Name = "VersionsSoap", Namespace = Versions.Ns)]
    public partial class Versions : SoapHttpClientProtocol {
        /// <summary>
        /// This is the same namespace string that SiteData, Sites and Views use.
        /// </summary>
        internal const string Ns = "http://schemas.microsoft.com/sharepoint/soap/";

        public Versions() {
            // The endpoint is read from the application settings when the proxy is constructed and
            // can be reassigned through Url.
            this.Url = global::ObdaRa.Shared.SharePointServices.Properties.Settings.Default.SharePointServices_Versions_Versions;
        }

        [SoapDocumentMethod(Ns + "DeleteAllVersions", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode DeleteAllVersions(string fileName) {
            // This delete returns the response's XmlNode instead of void; a null result comes back
            // as null.
            return (XmlNode)this.Invoke("DeleteAllVersions", new object[] { fileName })[0];
        }

        [SoapDocumentMethod(Ns + "DeleteVersion", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode DeleteVersion(string fileName, string fileVersion) {
            // fileName and fileVersion are both sent as strings in that order, so no numeric form
            // is enforced on the version here.
            return (XmlNode)this.Invoke("DeleteVersion", new object[] { fileName, fileVersion })[0];
        }

        [SoapDocumentMethod(Ns + "GetVersions", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetVersions(string fileName) {
            // fileName is sent as text, and the returned node is passed through without
            // inspection.
            return (XmlNode)this.Invoke("GetVersions", new object[] { fileName })[0];
        }

        [SoapDocumentMethod(Ns + "RestoreVersion", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode RestoreVersion(string fileName, string fileVersion) {
            // Takes the same two arguments as DeleteVersion, in the same order, and returns the
            // response node.
            return (XmlNode)this.Invoke("RestoreVersion", new object[] { fileName, fileVersion })[0];
        }
    }
}
