//------------------------------------------------------------------------------
// Client proxy for the Document Workspace service (_vti_bin/DWS.asmx), SOAP 1.1 document/literal,
// in the form of a generated Web Reference, kept to the operations SharePoint.cs calls.
//------------------------------------------------------------------------------
namespace ObdaRa.Shared.SharePointServices.DocumentWorkspace {
    using System.Web.Services.Protocols;
    using static System.Web.Services.Description.SoapBindingUse;
    using static System.Web.Services.Protocols.SoapParameterStyle;

    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Web.Services.WebServiceBinding(Name = "DwsSoap", Namespace = Dws.Ns)]
    public partial class Dws : SoapHttpClientProtocol {
        /// <summary>
        /// The SOAPAction of each operation is this value plus the operation name, e.g.
        /// ".../soap/dws/CreateDws". The trailing slash is part of that join.
        /// </summary>
        internal const string Ns = "http://schemas.microsoft.com/sharepoint/soap/dws/";

        public Dws() {
            // The endpoint comes from settings at construction. Each call acts on whatever address
            // Url holds at that moment.
            this.Url = global::ObdaRa.Shared.SharePointServices.Properties.Settings.Default.SharePointServices_DocumentWorkspace_Dws;
        }

        [SoapDocumentMethod(Ns + "CanCreateDwsUrl", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public string CanCreateDwsUrl(string url) {
            // Every operation of this proxy returns a single string. Invoke's element 0 is that
            // text, and the proxy does not parse it, so any XML inside reaches the caller unread.
            return (string)this.Invoke("CanCreateDwsUrl", new object[] { url })[0];
        }

        [SoapDocumentMethod(Ns + "CreateDws", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public string CreateDws(string name, string users, string title, string documents) {
            // The four strings are bound by position: name, users, title, documents. Reordering
            // the array without the signature silently swaps values on the wire.
            return (string)this.Invoke("CreateDws", new object[] { name, users, title, documents })[0];
        }

        [SoapDocumentMethod(Ns + "CreateFolder", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public string CreateFolder(string url) {
            // The url argument names the folder. Which workspace it is resolved against is not
            // carried in the request body.
            return (string)this.Invoke("CreateFolder", new object[] { url })[0];
        }

        [SoapDocumentMethod(Ns + "DeleteDws", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public string DeleteDws() {
            // No arguments are sent, so the only target the request carries is the endpoint
            // address. Url must point at the intended workspace before this call.
            return (string)this.Invoke("DeleteDws", new object[0])[0];
        }

        [SoapDocumentMethod(Ns + "DeleteFolder", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public string DeleteFolder(string url) {
            return (string)this.Invoke("DeleteFolder", new object[] { url })[0];
        }

        [SoapDocumentMethod(Ns + "FindDwsDoc", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public string FindDwsDoc(string id) {
            // id is sent as a string, so no numeric check happens on the client.
            return (string)this.Invoke("FindDwsDoc", new object[] { id })[0];
        }

        [SoapDocumentMethod(Ns + "GetDwsData", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public string GetDwsData(string document, string lastUpdate) {
            // lastUpdate is a string, not a DateTime, so its format is exactly what the caller
            // passes.
            return (string)this.Invoke("GetDwsData", new object[] { document, lastUpdate })[0];
        }

        [SoapDocumentMethod(Ns + "GetDwsMetaData", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public string GetDwsMetaData(string document, string id, bool minimal) {
            // minimal is written as xs:boolean "true" or "false" after document and id.
            return (string)this.Invoke("GetDwsMetaData", new object[] { document, id, minimal })[0];
        }

        [SoapDocumentMethod(Ns + "RemoveDwsUser", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public string RemoveDwsUser(string id) {
            // id is passed through as text. Its meaning is left to the service.
            return (string)this.Invoke("RemoveDwsUser", new object[] { id })[0];
        }

        [SoapDocumentMethod(Ns + "RenameDws", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public string RenameDws(string title) {
            // Only the new title is sent. The workspace renamed is the one at Url.
            return (string)this.Invoke("RenameDws", new object[] { title })[0];
        }

        [SoapDocumentMethod(Ns + "UpdateDwsData", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public string UpdateDwsData(string updates, string meetingInstance) {
            // Both arguments are plain strings, so any XML placed in updates is escaped as text
            // and not inserted as elements.
            return (string)this.Invoke("UpdateDwsData", new object[] { updates, meetingInstance })[0];
        }
    }
}
