//------------------------------------------------------------------------------
// Client proxy for the Webs service (_vti_bin/Webs.asmx), SOAP 1.1 document/literal,
// in the form of a generated Web Reference, kept to the operations SharePoint.cs calls.
//------------------------------------------------------------------------------
namespace ObdaRa.Shared.SharePointServices.Webs {
    using System.Xml;
    using System.Web.Services.Protocols;
    using static System.Web.Services.Description.SoapBindingUse;
    using static System.Web.Services.Protocols.SoapParameterStyle;

    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Web.Services.WebServiceBinding(Name = "WebsSoap", Namespace = Webs.Ns)]
    public partial class Webs : SoapHttpClientProtocol {
        /// <summary>
        /// This namespace already ends in "/", so the actions below append the operation name
        /// directly, unlike the WebPartPages proxy, which adds the separator itself.
        /// </summary>
        internal const string Ns = "http://schemas.microsoft.com/sharepoint/soap/";

        public Webs() {
            // The endpoint is read from application settings on construction, and the Url property
            // can be reassigned afterwards.
            this.Url = global::ObdaRa.Shared.SharePointServices.Properties.Settings.Default.SharePointServices_Webs_Webs;
        }

        [SoapDocumentMethod(Ns + "GetAllSubWebCollection", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetAllSubWebCollection() {
            // An empty argument array sends an empty GetAllSubWebCollection element. Element 0 of
            // the reply is the result, returned as an unparsed XmlNode.
            return (XmlNode)this.Invoke("GetAllSubWebCollection", new object[0])[0];
        }

        [SoapDocumentMethod(Ns + "GetListTemplates", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetListTemplates() {
            return (XmlNode)this.Invoke("GetListTemplates", new object[0])[0];
        }

        [SoapDocumentMethod(Ns + "GetWeb", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetWeb(string webUrl) {
            // webUrl is the only child of the wrapped request. The reply's first value is returned
            // as an XmlNode for the caller to read.
            return (XmlNode)this.Invoke("GetWeb", new object[] { webUrl })[0];
        }

        [SoapDocumentMethod(Ns + "GetWebCollection", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetWebCollection() {
            return (XmlNode)this.Invoke("GetWebCollection", new object[0])[0];
        }

        [SoapDocumentMethod(Ns + "WebUrlFromPageUrl", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public string WebUrlFromPageUrl(string pageUrl) {
            // The string result is the reply's first value, taken from element 0 of the array that
            // Invoke returns.
            return (string)this.Invoke("WebUrlFromPageUrl", new object[] { pageUrl })[0];
        }
    }
}
