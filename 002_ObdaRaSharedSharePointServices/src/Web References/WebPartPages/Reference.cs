//------------------------------------------------------------------------------
// Client proxy for the Web Part Pages service (_vti_bin/WebPartPages.asmx), SOAP 1.1 document/literal,
// in the form of a generated Web Reference, kept to the operations SharePoint.cs calls.
//------------------------------------------------------------------------------
namespace ObdaRa.Shared.SharePointServices.WebPartPages {
    using System.Xml;
    using System.Web.Services.Protocols;
    using static System.Web.Services.Description.SoapBindingUse;
    using static System.Web.Services.Protocols.SoapParameterStyle;

    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Web.Services.WebServiceBinding(Name = "WebPartPagesWebServiceSoap", Namespace = WebPartPagesWebService.Ns)]
    public partial class WebPartPagesWebService : SoapHttpClientProtocol {
        /// <summary>
        /// The service namespace serves three roles. It prefixes every SOAP action, with a "/"
        /// added before the operation name. It is the namespace of each wrapped request and
        /// response element. Through the XmlType attribute on Storage, it is also the namespace in
        /// which the Storage values are written.
        /// </summary>
        internal const string Ns = "http://microsoft.com/sharepoint/webpartpages";

        public WebPartPagesWebService() {
            // The endpoint comes from the application settings, so each new proxy starts at the
            // configured address; a caller can set Url afterwards to target another site.
            this.Url = global::ObdaRa.Shared.SharePointServices.Properties.Settings.Default.SharePointServices_WebPartPages_WebPartPagesWebService;
        }

        /// <summary>
        /// The action header becomes Ns + "/AddWebPart". Wrapped literal style puts the three
        /// arguments as child elements, named after the parameters, inside an AddWebPart element.
        /// </summary>
        [SoapDocumentMethod(Ns + "/AddWebPart", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public System.Guid AddWebPart(string pageUrl, string webPartXml, Storage storage) {
            // The name passed to Invoke must equal this method's name, because Invoke finds the
            // SOAP metadata by it. Element 0 of the result array is the return value, here cast to
            // Guid.
            return (System.Guid)this.Invoke("AddWebPart", new object[] { pageUrl, webPartXml, storage })[0];
        }

        [SoapDocumentMethod(Ns + "/DeleteWebPart", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public void DeleteWebPart(string pageUrl, System.Guid storageKey, Storage storage) {
            // The operation has no return value, so the array that Invoke returns is ignored.
            this.Invoke("DeleteWebPart", new object[] { pageUrl, storageKey, storage });
        }

        [SoapDocumentMethod(Ns + "/GetWebPart", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public string GetWebPart(string pageurl, System.Guid storageKey, Storage storage) {
            // The parameter name becomes the XML element name, so this one is sent as "pageurl" in
            // lower case, unlike "pageUrl" in the other operations.
            return (string)this.Invoke("GetWebPart", new object[] { pageurl, storageKey, storage })[0];
        }

        [SoapDocumentMethod(Ns + "/GetWebPartCrossPageCompatibility", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public string GetWebPartCrossPageCompatibility(string sourcePageUrl, string sourcePageContents, string targetPageUrl, string targetPageContents, string providerPartID, string lcid) {
            // The six arguments are serialized in array order. lcid travels as a string, not a
            // number.
            return (string)this.Invoke("GetWebPartCrossPageCompatibility", new object[] { sourcePageUrl, sourcePageContents, targetPageUrl, targetPageContents, providerPartID, lcid })[0];
        }

        [SoapDocumentMethod(Ns + "/GetWebPartPageConnectionInfo", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public string GetWebPartPageConnectionInfo(string sourcePageUrl, string sourcePageContents, string providerPartID, string lcid) {
            return (string)this.Invoke("GetWebPartPageConnectionInfo", new object[] { sourcePageUrl, sourcePageContents, providerPartID, lcid })[0];
        }

        [SoapDocumentMethod(Ns + "/GetWebPartPageDocument", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public string GetWebPartPageDocument(string documentName) {
            return (string)this.Invoke("GetWebPartPageDocument", new object[] { documentName })[0];
        }

        /// <summary>
        /// The result is handed back as a raw XmlNode rather than a typed object, so callers read
        /// its structure themselves.
        /// </summary>
        [SoapDocumentMethod(Ns + "/GetWebPartProperties", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetWebPartProperties(string pageUrl, Storage storage) {
            return (XmlNode)this.Invoke("GetWebPartProperties", new object[] { pageUrl, storage })[0];
        }

        [SoapDocumentMethod(Ns + "/GetXmlDataFromDataSource", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public string GetXmlDataFromDataSource(string queryXml) {
            return (string)this.Invoke("GetXmlDataFromDataSource", new object[] { queryXml })[0];
        }

        [SoapDocumentMethod(Ns + "/RenderWebPartForEdit", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public string RenderWebPartForEdit(string webPartXml) {
            return (string)this.Invoke("RenderWebPartForEdit", new object[] { webPartXml })[0];
        }

        /// <summary>
        /// Like GetWebPart and DeleteWebPart, this takes the storage key of an existing part
        /// together with the page URL and the storage kind.
        /// </summary>
        [SoapDocumentMethod(Ns + "/SaveWebPart", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public void SaveWebPart(string pageUrl, System.Guid storageKey, string webPartXml, Storage storage) {
            this.Invoke("SaveWebPart", new object[] { pageUrl, storageKey, webPartXml, storage });
        }
    }

    /// <summary>
    /// The values are written by member name, so renaming a member changes the text sent to the
    /// service.
    /// </summary>
    [System.Xml.Serialization.XmlType(Namespace = WebPartPagesWebService.Ns)]
    public enum Storage {
        /// <summary>
        /// None is the first member and so the default value of a Storage field.
        /// </summary>
        None,
        Personal,
        Shared,
    }
}
