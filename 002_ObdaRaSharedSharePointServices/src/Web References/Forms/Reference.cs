//------------------------------------------------------------------------------
// Client proxy for the Forms service (_vti_bin/Forms.asmx), SOAP 1.1 document/literal,
// in the form of a generated Web Reference, kept to the operations SharePoint.cs calls.
//------------------------------------------------------------------------------
namespace ObdaRa.Shared.SharePointServices.Forms {
    using System.Xml;
    using System.Web.Services.Protocols;
    using static System.Web.Services.Description.SoapBindingUse;
    using static System.Web.Services.Protocols.SoapParameterStyle;

    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Web.Services.WebServiceBinding(Name = "FormsSoap", Namespace = Forms.Ns)]
    public partial class Forms : SoapHttpClientProtocol {
        /// <summary>
        /// Same namespace value as the Lists and Administration proxies. The SOAPAction is this
        /// value plus the operation name, e.g. ".../soap/GetForm".
        /// </summary>
        internal const string Ns = "http://schemas.microsoft.com/sharepoint/soap/";

        public Forms() {
            // The endpoint is taken from settings when the proxy is built. Change Url to address
            // another site.
            this.Url = global::ObdaRa.Shared.SharePointServices.Properties.Settings.Default.SharePointServices_Forms_Forms;
        }

        [SoapDocumentMethod(Ns + "GetForm", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetForm(string listName, string formUrl) {
            // The reply is handed back as an untyped XmlNode, so callers read form data with DOM
            // or XPath calls. listName and formUrl are sent in that order.
            return (XmlNode)this.Invoke("GetForm", new object[] { listName, formUrl })[0];
        }

        [SoapDocumentMethod(Ns + "GetFormCollection", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetFormCollection(string listName) {
            // Like GetForm, the collection is returned as raw XML rather than typed objects.
            return (XmlNode)this.Invoke("GetFormCollection", new object[] { listName })[0];
        }
    }
}
