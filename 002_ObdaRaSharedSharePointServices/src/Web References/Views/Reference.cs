//------------------------------------------------------------------------------
// Client proxy for the Views service (_vti_bin/Views.asmx), SOAP 1.1 document/literal,
// in the form of a generated Web Reference, kept to the operations SharePoint.cs calls.
//------------------------------------------------------------------------------
namespace ObdaRa.Shared.SharePointServices.Views {
    using System.Xml;
    using System.Web.Services.Protocols;
    using static System.Web.Services.Description.SoapBindingUse;
    using static System.Web.Services.Protocols.SoapParameterStyle;

    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Web.Services.WebServiceBinding(Name = "ViewsSoap", Namespace = Views.Ns)]
    public partial class Views : SoapHttpClientProtocol {
        /// <summary>
        /// This namespace matches the one in SiteData, Sites and Versions, and it forms each
        /// SOAPAction as this string plus the operation name.
        /// </summary>
        internal const string Ns = "http://schemas.microsoft.com/sharepoint/soap/";

        public Views() {
            // The endpoint comes from the application settings at construction time; change Url to
            // target another address.
            this.Url = global::ObdaRa.Shared.SharePointServices.Properties.Settings.Default.SharePointServices_Views_Views;
        }

        [SoapDocumentMethod(Ns + "AddView", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode AddView(string listName, string viewName, XmlNode viewFields, XmlNode query, XmlNode rowLimit, string type, bool makeViewDefault) {
            // viewFields, query and rowLimit are embedded as literal XML, while type is escaped
            // text. makeViewDefault is serialized as the XML boolean true or false.
            return (XmlNode)this.Invoke("AddView", new object[] { listName, viewName, viewFields, query, rowLimit, type, makeViewDefault })[0];
        }

        [SoapDocumentMethod(Ns + "DeleteView", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public void DeleteView(string listName, string viewName) {
            // DeleteView returns nothing, so failures appear only as exceptions from Invoke.
            this.Invoke("DeleteView", new object[] { listName, viewName });
        }

        [SoapDocumentMethod(Ns + "GetView", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetView(string listName, string viewName) {
            // Sends the list and view names and returns the response node, which may be null.
            return (XmlNode)this.Invoke("GetView", new object[] { listName, viewName })[0];
        }

        [SoapDocumentMethod(Ns + "GetViewCollection", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetViewCollection(string listName) {
            // Needs only the list name and returns that node as received.
            return (XmlNode)this.Invoke("GetViewCollection", new object[] { listName })[0];
        }

        [SoapDocumentMethod(Ns + "GetViewHtml", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetViewHtml(string listName, string viewName) {
            // Has the same arguments as GetView; only the operation name sent differs.
            return (XmlNode)this.Invoke("GetViewHtml", new object[] { listName, viewName })[0];
        }

        [SoapDocumentMethod(Ns + "UpdateView", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode UpdateView(string listName, string viewName, XmlNode viewProperties, XmlNode query, XmlNode viewFields, XmlNode aggregations, XmlNode formats, XmlNode rowLimit) {
            // Argument order differs from AddView: viewFields comes fifth here but third there.
            // Each array must follow its own method's signature.
            return (XmlNode)this.Invoke("UpdateView", new object[] { listName, viewName, viewProperties, query, viewFields, aggregations, formats, rowLimit })[0];
        }

        [SoapDocumentMethod(Ns + "UpdateViewHtml", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode UpdateViewHtml(string listName, string viewName, XmlNode viewProperties, XmlNode toolbar, XmlNode viewHeader, XmlNode viewBody, XmlNode viewFooter, XmlNode viewEmpty, XmlNode rowLimitExceeded, XmlNode query, XmlNode viewFields, XmlNode aggregations, XmlNode formats, XmlNode rowLimit) {
            // Fourteen arguments are sent, positioned exactly as declared. Every XmlNode among
            // them is embedded as literal XML, while listName and viewName are escaped text.
            return (XmlNode)this.Invoke("UpdateViewHtml", new object[] { listName, viewName, viewProperties, toolbar, viewHeader, viewBody, viewFooter, viewEmpty, rowLimitExceeded, query, viewFields, aggregations, formats, rowLimit })[0];
        }
    }
}
