//------------------------------------------------------------------------------
// Client proxy for the Permissions service (_vti_bin/Permissions.asmx), SOAP 1.1 document/literal,
// in the form of a generated Web Reference, kept to the operations SharePoint.cs calls.
//------------------------------------------------------------------------------
namespace ObdaRa.Shared.SharePointServices.Permissions {
    using System.Xml;
    using System.Web.Services.Protocols;
    using static System.Web.Services.Description.SoapBindingUse;
    using static System.Web.Services.Protocols.SoapParameterStyle;

    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Web.Services.WebServiceBinding(Name = "PermissionsSoap", Namespace = Permissions.Ns)]
    public partial class Permissions : SoapHttpClientProtocol {
        /// <summary>
        /// Namespace of the request and response wrapper elements and the prefix of each
        /// SOAPAction, so AddPermission's action is this string followed by "AddPermission". This
        /// class and UserGroup use this directory namespace, while SiteData, Sites, Versions and
        /// Views use a different one.
        /// </summary>
        internal const string Ns = "http://schemas.microsoft.com/sharepoint/soap/directory/";

        public Permissions() {
            // The endpoint is read from the application settings once, when the proxy is
            // constructed. Assigning Url afterwards points the same instance at another address.
            this.Url = global::ObdaRa.Shared.SharePointServices.Properties.Settings.Default.SharePointServices_Permissions_Permissions;
        }

        /// <summary>
        /// Wrapped document/literal means the arguments go out as child elements of an
        /// AddPermission element, named after the C# parameters. Renaming a parameter therefore
        /// changes what is sent.
        /// </summary>
        [SoapDocumentMethod(Ns + "AddPermission", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public void AddPermission(string objectName, string objectType, string permissionIdentifier, string permissionType, int permissionMask) {
            // Invoke matches the array to the signature by position, so the order here must follow
            // the parameter list. A SOAP fault or transport failure comes back as an exception,
            // because there is no return value to carry an error.
            this.Invoke("AddPermission", new object[] { objectName, objectType, permissionIdentifier, permissionType, permissionMask });
        }

        [SoapDocumentMethod(Ns + "AddPermissionCollection", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public void AddPermissionCollection(string objectName, string objectType, XmlNode permissionsInfoXml) {
            // permissionsInfoXml is written as literal XML inside its element, not escaped into
            // text as a string argument would be.
            this.Invoke("AddPermissionCollection", new object[] { objectName, objectType, permissionsInfoXml });
        }

        [SoapDocumentMethod(Ns + "GetPermissionCollection", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetPermissionCollection(string objectName, string objectType) {
            // Index 0 of Invoke's result holds the response's return value. If it deserializes to
            // null, null is returned without error.
            return (XmlNode)this.Invoke("GetPermissionCollection", new object[] { objectName, objectType })[0];
        }

        [SoapDocumentMethod(Ns + "RemovePermission", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public void RemovePermission(string objectName, string objectType, string permissionIdentifier, string permissionType) {
            this.Invoke("RemovePermission", new object[] { objectName, objectType, permissionIdentifier, permissionType });
        }

        [SoapDocumentMethod(Ns + "RemovePermissionCollection", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public void RemovePermissionCollection(string objectName, string objectType, XmlNode memberIdsXml) {
            this.Invoke("RemovePermissionCollection", new object[] { objectName, objectType, memberIdsXml });
        }

        [SoapDocumentMethod(Ns + "UpdatePermission", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public void UpdatePermission(string objectName, string objectType, string permissionIdentifier, string permissionType, int permissionMask) {
            // Sends the same five arguments in the same order as AddPermission; only the operation
            // name and SOAPAction differ.
            this.Invoke("UpdatePermission", new object[] { objectName, objectType, permissionIdentifier, permissionType, permissionMask });
        }
    }
}
