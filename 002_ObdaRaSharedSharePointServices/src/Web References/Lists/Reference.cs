//------------------------------------------------------------------------------
// Client proxy for the Lists service (_vti_bin/Lists.asmx), SOAP 1.1 document/literal,
// in the form of a generated Web Reference, kept to the operations SharePoint.cs calls.
//------------------------------------------------------------------------------
namespace ObdaRa.Shared.SharePointServices.Lists {
    using System.Xml;
    using System.Web.Services.Protocols;
    using static System.Web.Services.Description.SoapBindingUse;
    using static System.Web.Services.Protocols.SoapParameterStyle;

    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Web.Services.WebServiceBinding(Name = "ListsSoap", Namespace = Lists.Ns)]
    public partial class Lists : SoapHttpClientProtocol {
        /// <summary>
        /// Same namespace value as the Forms and Administration proxies. Each SOAPAction is this
        /// value plus the operation name, e.g. ".../soap/GetListItems".
        /// </summary>
        internal const string Ns = "http://schemas.microsoft.com/sharepoint/soap/";

        public Lists() {
            // The endpoint comes from settings at construction. Each call uses the address in Url
            // at call time.
            this.Url = global::ObdaRa.Shared.SharePointServices.Properties.Settings.Default.SharePointServices_Lists_Lists;
        }

        [SoapDocumentMethod(Ns + "AddAttachment", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public string AddAttachment(string listName, string listItemID, string fileName, byte[] attachment) {
            // The attachment bytes are base64-encoded into the body. listItemID is a string, so an
            // item number goes as text, e.g. "7".
            return (string)this.Invoke("AddAttachment", new object[] { listName, listItemID, fileName, attachment })[0];
        }

        [SoapDocumentMethod(Ns + "AddList", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode AddList(string listName, string description, int templateID) {
            // templateID is sent as an xs:int after the name and description. The new list's
            // description is returned as an XmlNode.
            return (XmlNode)this.Invoke("AddList", new object[] { listName, description, templateID })[0];
        }

        [SoapDocumentMethod(Ns + "DeleteAttachment", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public void DeleteAttachment(string listName, string listItemID, string url) {
            // No value is returned, so Invoke's result is dropped. Failures arrive only as
            // exceptions.
            this.Invoke("DeleteAttachment", new object[] { listName, listItemID, url });
        }

        [SoapDocumentMethod(Ns + "DeleteList", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public void DeleteList(string listName) {
            // Like DeleteAttachment, this returns nothing, and a fault is thrown as a
            // SoapException.
            this.Invoke("DeleteList", new object[] { listName });
        }

        [SoapDocumentMethod(Ns + "GetAttachmentCollection", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetAttachmentCollection(string listName, string listItemID) {
            return (XmlNode)this.Invoke("GetAttachmentCollection", new object[] { listName, listItemID })[0];
        }

        [SoapDocumentMethod(Ns + "GetList", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetList(string listName) {
            // The list schema comes back as an untyped XmlNode from element 0 of the reply.
            return (XmlNode)this.Invoke("GetList", new object[] { listName })[0];
        }

        [SoapDocumentMethod(Ns + "GetListAndView", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetListAndView(string listName, string viewName) {
            return (XmlNode)this.Invoke("GetListAndView", new object[] { listName, viewName })[0];
        }

        [SoapDocumentMethod(Ns + "GetListCollection", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetListCollection() {
            // No arguments. The lists returned are those of the site at Url.
            return (XmlNode)this.Invoke("GetListCollection", new object[0])[0];
        }

        [SoapDocumentMethod(Ns + "GetListItemChanges", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetListItemChanges(string listName, XmlNode viewFields, string since, XmlNode contains) {
            // since is a string, so its format is up to the caller. viewFields and contains are
            // XML nodes written into the request as-is.
            return (XmlNode)this.Invoke("GetListItemChanges", new object[] { listName, viewFields, since, contains })[0];
        }

        [SoapDocumentMethod(Ns + "GetListItems", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetListItems(string listName, string viewName, XmlNode query, XmlNode viewFields, string rowLimit, XmlNode queryOptions) {
            // rowLimit is a string, e.g. "100", not a number. The six values are bound by
            // position, and the three XmlNode arguments go into the body unchanged.
            return (XmlNode)this.Invoke("GetListItems", new object[] { listName, viewName, query, viewFields, rowLimit, queryOptions })[0];
        }

        [SoapDocumentMethod(Ns + "UpdateList", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode UpdateList(string listName, XmlNode listProperties, XmlNode newFields, XmlNode updateFields, XmlNode deleteFields, string listVersion) {
            // listVersion is passed as text. The three field nodes and listProperties are written
            // as supplied.
            return (XmlNode)this.Invoke("UpdateList", new object[] { listName, listProperties, newFields, updateFields, deleteFields, listVersion })[0];
        }

        [SoapDocumentMethod(Ns + "UpdateListItems", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode UpdateListItems(string listName, XmlNode updates) {
            // updates takes the node Batch.GetXML returns. That node belongs to its own
            // XmlDocument and is written out as-is, so it needs no import.
            return (XmlNode)this.Invoke("UpdateListItems", new object[] { listName, updates })[0];
        }
    }
}
