//------------------------------------------------------------------------------
// Client proxy for the Administration service (_vti_adm/admin.asmx), SOAP 1.1 document/literal,
// in the form of a generated Web Reference, kept to the operations SharePoint.cs calls.
//------------------------------------------------------------------------------
namespace ObdaRa.Shared.SharePointServices.Administration {
    using System.Xml;
    using System.Web.Services.Protocols;
    using static System.Web.Services.Description.SoapBindingUse;
    using static System.Web.Services.Protocols.SoapParameterStyle;

    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Web.Services.WebServiceBinding(Name = "AdminSoap", Namespace = Admin.Ns)]
    public partial class Admin : SoapHttpClientProtocol {
        /// <summary>
        /// Namespace of the wrapped request and reply elements and prefix of every SOAPAction.
        /// Appending the operation name gives the action, e.g. Ns + "CreateSite" is
        /// ".../sharepoint/soap/CreateSite", so the trailing slash is needed.
        /// </summary>
        internal const string Ns = "http://schemas.microsoft.com/sharepoint/soap/";

        /// <summary>
        /// The endpoint is read from application settings once, at construction. Url can still be
        /// set afterwards to aim the proxy at another server before a call.
        /// </summary>
        public Admin() {
            this.Url = global::ObdaRa.Shared.SharePointServices.Properties.Settings.Default.SharePointServices_Administration_Admin;
        }

        [SoapDocumentMethod(Ns + "CreateSite", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public string CreateSite(string Url, string Title, string Description, int Lcid, string WebTemplate, string OwnerLogin, string OwnerName, string OwnerEmail, string PortalUrl, string PortalName) {
            // Invoke looks the operation up by this method's name and binds the array to its
            // parameters by position, so the ten values must stay in signature order. Element 0 of
            // the returned array is the reply value.
            return (string)this.Invoke("CreateSite", new object[] { Url, Title, Description, Lcid, WebTemplate, OwnerLogin, OwnerName, OwnerEmail, PortalUrl, PortalName })[0];
        }

        [SoapDocumentMethod(Ns + "DeleteSite", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public void DeleteSite(string Url) {
            // The operation has no return value, so the array Invoke returns is dropped. A SOAP
            // fault in the reply still surfaces as a SoapException.
            this.Invoke("DeleteSite", new object[] { Url });
        }

        [SoapDocumentMethod(Ns + "GetLanguages", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetLanguages() {
            return (XmlNode)this.Invoke("GetLanguages", new object[0])[0];
        }

        [SoapDocumentMethod(Ns + "RefreshConfigCache", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public void RefreshConfigCache(System.Guid VirtualServerId, bool AdminGroupChanged) {
            // The Guid is written in its string form and the bool as xs:boolean inside the wrapped
            // RefreshConfigCache element.
            this.Invoke("RefreshConfigCache", new object[] { VirtualServerId, AdminGroupChanged });
        }
    }
}
