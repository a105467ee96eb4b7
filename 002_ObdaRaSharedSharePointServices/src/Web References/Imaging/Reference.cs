//------------------------------------------------------------------------------
// Client proxy for the Imaging service (_vti_bin/Imaging.asmx), SOAP 1.1 document/literal,
// in the form of a generated Web Reference, kept to the operations SharePoint.cs calls.
//------------------------------------------------------------------------------
namespace ObdaRa.Shared.SharePointServices.Imaging {
    using System.Xml;
    using System.Web.Services.Protocols;
    using static System.Web.Services.Description.SoapBindingUse;
    using static System.Web.Services.Protocols.SoapParameterStyle;

    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Web.Services.WebServiceBinding(Name = "ImagingSoap", Namespace = Imaging.Ns)]
    public partial class Imaging : SoapHttpClientProtocol {
        /// <summary>
        /// SOAPAction values are built from this namespace plus the operation name, e.g.
        /// ".../soap/ois/Upload".
        /// </summary>
        internal const string Ns = "http://schemas.microsoft.com/sharepoint/soap/ois/";

        public Imaging() {
            // The endpoint comes from settings at construction. Every call goes to the address in
            // Url at call time.
            this.Url = global::ObdaRa.Shared.SharePointServices.Properties.Settings.Default.SharePointServices_Imaging_Imaging;
        }

        [SoapDocumentMethod(Ns + "CheckSubwebAndList", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode CheckSubwebAndList(string strUrl) {
            // Each operation here returns the reply as an untyped XmlNode, taken from element 0 of
            // Invoke's result.
            return (XmlNode)this.Invoke("CheckSubwebAndList", new object[] { strUrl })[0];
        }

        [SoapDocumentMethod(Ns + "CreateNewFolder", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode CreateNewFolder(string strListName, string strParentFolder) {
            // Both names are sent as plain strings. The reply node is returned without checking.
            return (XmlNode)this.Invoke("CreateNewFolder", new object[] { strListName, strParentFolder })[0];
        }

        [SoapDocumentMethod(Ns + "Delete", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode Delete(string strListName, string strFolder, string[] itemFileNames) {
            // itemFileNames becomes one element with a string child per name. An empty array sends
            // an empty element.
            return (XmlNode)this.Invoke("Delete", new object[] { strListName, strFolder, itemFileNames })[0];
        }

        [SoapDocumentMethod(Ns + "Download", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode Download(string strListName, string strFolder, string[] itemFileNames, uint type, bool fFetchOriginalIfNotAvailable) {
            // type is a uint, so a negative value cannot be passed. The five values must stay in
            // signature order, since Invoke binds by position.
            return (XmlNode)this.Invoke("Download", new object[] { strListName, strFolder, itemFileNames, type, fFetchOriginalIfNotAvailable })[0];
        }

        [SoapDocumentMethod(Ns + "GetItemsByIds", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetItemsByIds(string strListName, uint[] ids) {
            // Each id is written as an xs:unsignedInt child of the ids element.
            return (XmlNode)this.Invoke("GetItemsByIds", new object[] { strListName, ids })[0];
        }

        [SoapDocumentMethod(Ns + "GetItemsXMLData", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetItemsXMLData(string strListName, string strFolder, string[] itemFileNames) {
            // Takes the same list, folder and file-name arguments as Delete. The reply is the XML
            // data node.
            return (XmlNode)this.Invoke("GetItemsXMLData", new object[] { strListName, strFolder, itemFileNames })[0];
        }

        [SoapDocumentMethod(Ns + "GetListItems", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetListItems(string strListName, string strFolder) {
            // strFolder is passed as text alongside the list name. No path handling happens on the
            // client.
            return (XmlNode)this.Invoke("GetListItems", new object[] { strListName, strFolder })[0];
        }

        [SoapDocumentMethod(Ns + "ListPictureLibrary", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode ListPictureLibrary() {
            // No arguments. The service decides what the reply lists.
            return (XmlNode)this.Invoke("ListPictureLibrary", new object[0])[0];
        }

        [SoapDocumentMethod(Ns + "Rename", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode Rename(string strListName, string strFolder, XmlElement request) {
            // request is an XmlElement, so its markup is written into the body as-is. String
            // parameters, by contrast, are escaped.
            return (XmlNode)this.Invoke("Rename", new object[] { strListName, strFolder, request })[0];
        }

        [SoapDocumentMethod(Ns + "Upload", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode Upload(string strListName, string strFolder, byte[] bytes, string fileName, bool fOverWriteIfExist) {
            // The bytes are base64-encoded into the request, which grows it by about a third and
            // holds it all in memory. For example, a 3,000,000-byte file becomes 4,000,000
            // characters of text.
            return (XmlNode)this.Invoke("Upload", new object[] { strListName, strFolder, bytes, fileName, fOverWriteIfExist })[0];
        }
    }
}
