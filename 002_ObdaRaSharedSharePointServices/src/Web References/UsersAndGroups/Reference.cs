//------------------------------------------------------------------------------
// Client proxy for the Users and Groups service (_vti_bin/UserGroup.asmx), SOAP 1.1 document/literal,
// in the form of a generated Web Reference, kept to the operations SharePoint.cs calls.
//------------------------------------------------------------------------------
namespace ObdaRa.Shared.SharePointServices.UsersAndGroups {
    using System.Xml;
    using System.Web.Services.Protocols;
    using static System.Web.Services.Description.SoapBindingUse;
    using static System.Web.Services.Protocols.SoapParameterStyle;

    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Web.Services.WebServiceBinding(Name = "UserGroupSoap", Namespace = UserGroup.Ns)]
    public partial class UserGroup : SoapHttpClientProtocol {
        /// <summary>
        /// This directory namespace is the same one the Permissions proxy uses. It forms each
        /// SOAPAction here; for example, AddGroup's action is this string followed by "AddGroup".
        /// </summary>
        internal const string Ns = "http://schemas.microsoft.com/sharepoint/soap/directory/";

        public UserGroup() {
            // The endpoint comes from the application settings at construction time, and the Url
            // property can be changed afterwards for one instance.
            this.Url = global::ObdaRa.Shared.SharePointServices.Properties.Settings.Default.SharePointServices_UsersAndGroups_UserGroup;
        }

        /// <summary>
        /// With the wrapped style, each argument becomes a child element named after its C#
        /// parameter. The five names here must stay as they are for the request to keep its shape.
        /// </summary>
        [SoapDocumentMethod(Ns + "AddGroup", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public void AddGroup(string groupName, string ownerIdentifier, string ownerType, string defaultUserLoginName, string description) {
            // The array order must match the signature, because Invoke pairs values with
            // parameters by position. A void operation reports failure only by throwing, for
            // example a SoapException on a SOAP fault.
            this.Invoke("AddGroup", new object[] { groupName, ownerIdentifier, ownerType, defaultUserLoginName, description });
        }

        /// <summary>
        /// Only two arguments go out, the role name followed by the group name, so swapping them
        /// silently sends each name in the other's element.
        /// </summary>
        [SoapDocumentMethod(Ns + "AddGroupToRole", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public void AddGroupToRole(string roleName, string groupName) {
            this.Invoke("AddGroupToRole", new object[] { roleName, groupName });
        }

        [SoapDocumentMethod(Ns + "AddRole", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public void AddRole(string roleName, string description, int permissionMask) {
            // permissionMask is an int and is serialized as a signed decimal number. A mask with
            // the top bit set goes out as a negative value.
            this.Invoke("AddRole", new object[] { roleName, description, permissionMask });
        }

        [SoapDocumentMethod(Ns + "AddUserCollectionToGroup", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public void AddUserCollectionToGroup(string groupName, XmlNode usersInfoXml) {
            // usersInfoXml is embedded as literal XML inside its element; its content is sent as
            // given and is not checked here.
            this.Invoke("AddUserCollectionToGroup", new object[] { groupName, usersInfoXml });
        }

        [SoapDocumentMethod(Ns + "AddUserCollectionToRole", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public void AddUserCollectionToRole(string roleName, XmlNode usersInfoXml) {
            // Has the same shape as AddUserCollectionToGroup, with a role name in place of the
            // group name.
            this.Invoke("AddUserCollectionToRole", new object[] { roleName, usersInfoXml });
        }

        [SoapDocumentMethod(Ns + "AddUserToGroup", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public void AddUserToGroup(string groupName, string userName, string userLoginName, string userEmail, string userNotes) {
            // All five values are strings, and a null one is sent in whatever form the serializer
            // uses for null strings; nothing is validated here.
            this.Invoke("AddUserToGroup", new object[] { groupName, userName, userLoginName, userEmail, userNotes });
        }

        [SoapDocumentMethod(Ns + "AddUserToRole", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public void AddUserToRole(string roleName, string userName, string userLoginName, string userEmail, string userNotes) {
            // Takes the same argument list as AddUserToGroup, led by a role name instead of a
            // group name.
            this.Invoke("AddUserToRole", new object[] { roleName, userName, userLoginName, userEmail, userNotes });
        }

        [SoapDocumentMethod(Ns + "GetAllUserCollectionFromWeb", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetAllUserCollectionFromWeb() {
            // The operation takes no arguments, so an empty array is passed. Index 0 of the result
            // is the returned XML, or null if none came back.
            return (XmlNode)this.Invoke("GetAllUserCollectionFromWeb", new object[0])[0];
        }

        [SoapDocumentMethod(Ns + "GetGroupCollection", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetGroupCollection(XmlNode groupNamesXml) {
            // The lookup names are passed as an XmlNode, so their markup is embedded rather than
            // escaped. The returned node is handed back without inspection.
            return (XmlNode)this.Invoke("GetGroupCollection", new object[] { groupNamesXml })[0];
        }

        [SoapDocumentMethod(Ns + "GetGroupCollectionFromRole", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetGroupCollectionFromRole(string roleName) {
            // A single role name goes out as a string, and the returned XmlNode is passed through
            // as received.
            return (XmlNode)this.Invoke("GetGroupCollectionFromRole", new object[] { roleName })[0];
        }

        [SoapDocumentMethod(Ns + "GetGroupCollectionFromSite", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetGroupCollectionFromSite() {
            // Sends no arguments and returns whatever node the response carries.
            return (XmlNode)this.Invoke("GetGroupCollectionFromSite", new object[0])[0];
        }

        [SoapDocumentMethod(Ns + "GetGroupCollectionFromUser", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetGroupCollectionFromUser(string userLoginName) {
            // userLoginName is sent as text and not checked, so an empty string is sent as is.
            return (XmlNode)this.Invoke("GetGroupCollectionFromUser", new object[] { userLoginName })[0];
        }

        [SoapDocumentMethod(Ns + "GetGroupCollectionFromWeb", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetGroupCollectionFromWeb() {
            // Works like GetGroupCollectionFromSite, with only the operation name changed.
            return (XmlNode)this.Invoke("GetGroupCollectionFromWeb", new object[0])[0];
        }

        [SoapDocumentMethod(Ns + "GetGroupInfo", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetGroupInfo(string groupName) {
            // A single name goes out, and the result at index 0 is cast to XmlNode; a null result
            // returns null.
            return (XmlNode)this.Invoke("GetGroupInfo", new object[] { groupName })[0];
        }

        [SoapDocumentMethod(Ns + "GetRoleCollection", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetRoleCollection(XmlNode roleNamesXml) {
            // roleNamesXml is embedded as XML, in the same way as groupNamesXml in
            // GetGroupCollection.
            return (XmlNode)this.Invoke("GetRoleCollection", new object[] { roleNamesXml })[0];
        }

        [SoapDocumentMethod(Ns + "GetRoleCollectionFromGroup", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetRoleCollectionFromGroup(string groupName) {
            return (XmlNode)this.Invoke("GetRoleCollectionFromGroup", new object[] { groupName })[0];
        }

        [SoapDocumentMethod(Ns + "GetRoleCollectionFromUser", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetRoleCollectionFromUser(string userLoginName) {
            // Has the same shape as GetGroupCollectionFromUser, differing only in the operation
            // name.
            return (XmlNode)this.Invoke("GetRoleCollectionFromUser", new object[] { userLoginName })[0];
        }

        [SoapDocumentMethod(Ns + "GetRoleCollectionFromWeb", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetRoleCollectionFromWeb() {
            return (XmlNode)this.Invoke("GetRoleCollectionFromWeb", new object[0])[0];
        }

        [SoapDocumentMethod(Ns + "GetRoleInfo", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetRoleInfo(string roleName) {
            return (XmlNode)this.Invoke("GetRoleInfo", new object[] { roleName })[0];
        }

        [SoapDocumentMethod(Ns + "GetUserCollection", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetUserCollection(XmlNode userLoginNamesXml) {
            // The login names are sent as literal XML, not as a string array.
            return (XmlNode)this.Invoke("GetUserCollection", new object[] { userLoginNamesXml })[0];
        }

        [SoapDocumentMethod(Ns + "GetUserCollectionFromGroup", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetUserCollectionFromGroup(string groupName) {
            return (XmlNode)this.Invoke("GetUserCollectionFromGroup", new object[] { groupName })[0];
        }

        [SoapDocumentMethod(Ns + "GetUserCollectionFromRole", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetUserCollectionFromRole(string roleName) {
            return (XmlNode)this.Invoke("GetUserCollectionFromRole", new object[] { roleName })[0];
        }

        [SoapDocumentMethod(Ns + "GetUserCollectionFromSite", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetUserCollectionFromSite() {
            // The GetUserCollectionFrom... and GetAllUserCollectionFromWeb calls that take no
            // arguments differ only in the operation name they send.
            return (XmlNode)this.Invoke("GetUserCollectionFromSite", new object[0])[0];
        }

        [SoapDocumentMethod(Ns + "GetUserCollectionFromWeb", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetUserCollectionFromWeb() {
            return (XmlNode)this.Invoke("GetUserCollectionFromWeb", new object[0])[0];
        }

        [SoapDocumentMethod(Ns + "GetUserInfo", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetUserInfo(string userLoginName) {
            // The login name goes out as text, and the XmlNode result is returned unchanged.
            return (XmlNode)this.Invoke("GetUserInfo", new object[] { userLoginName })[0];
        }

        [SoapDocumentMethod(Ns + "GetUserLoginFromEmail", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetUserLoginFromEmail(XmlNode emailXml) {
            // emailXml is sent as an XML fragment rather than a string, so the addresses must
            // already be wrapped in markup before this call.
            return (XmlNode)this.Invoke("GetUserLoginFromEmail", new object[] { emailXml })[0];
        }

        [SoapDocumentMethod(Ns + "RemoveGroup", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public void RemoveGroup(string groupName) {
            // Nothing is returned, so success is known only from the absence of an exception.
            this.Invoke("RemoveGroup", new object[] { groupName });
        }

        [SoapDocumentMethod(Ns + "RemoveGroupFromRole", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public void RemoveGroupFromRole(string roleName, string groupName) {
            this.Invoke("RemoveGroupFromRole", new object[] { roleName, groupName });
        }

        [SoapDocumentMethod(Ns + "RemoveRole", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public void RemoveRole(string roleName) {
            this.Invoke("RemoveRole", new object[] { roleName });
        }

        [SoapDocumentMethod(Ns + "RemoveUserCollectionFromGroup", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public void RemoveUserCollectionFromGroup(string groupName, XmlNode userLoginNamesXml) {
            // userLoginNamesXml is embedded as literal XML, matching the input form of
            // GetUserCollection.
            this.Invoke("RemoveUserCollectionFromGroup", new object[] { groupName, userLoginNamesXml });
        }

        [SoapDocumentMethod(Ns + "RemoveUserCollectionFromRole", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public void RemoveUserCollectionFromRole(string roleName, XmlNode userLoginNamesXml) {
            this.Invoke("RemoveUserCollectionFromRole", new object[] { roleName, userLoginNamesXml });
        }

        [SoapDocumentMethod(Ns + "RemoveUserCollectionFromSite", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public void RemoveUserCollectionFromSite(XmlNode userLoginNamesXml) {
            // Takes only the XML list, with no group or role name in front of it.
            this.Invoke("RemoveUserCollectionFromSite", new object[] { userLoginNamesXml });
        }

        [SoapDocumentMethod(Ns + "RemoveUserFromGroup", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public void RemoveUserFromGroup(string groupName, string userLoginName) {
            // The group name is sent first and the login name second, in signature order.
            this.Invoke("RemoveUserFromGroup", new object[] { groupName, userLoginName });
        }

        [SoapDocumentMethod(Ns + "RemoveUserFromRole", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public void RemoveUserFromRole(string roleName, string userLoginName) {
            this.Invoke("RemoveUserFromRole", new object[] { roleName, userLoginName });
        }

        [SoapDocumentMethod(Ns + "RemoveUserFromSite", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public void RemoveUserFromSite(string userLoginName) {
            // Sends only the login name; RemoveUserFromWeb has the same shape.
            this.Invoke("RemoveUserFromSite", new object[] { userLoginName });
        }

        [SoapDocumentMethod(Ns + "RemoveUserFromWeb", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public void RemoveUserFromWeb(string userLoginName) {
            this.Invoke("RemoveUserFromWeb", new object[] { userLoginName });
        }

        [SoapDocumentMethod(Ns + "UpdateGroupInfo", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public void UpdateGroupInfo(string oldGroupName, string groupName, string ownerIdentifier, string ownerType, string description) {
            // oldGroupName and groupName are sent as two separate elements, with oldGroupName
            // first. Positions must match the signature, or the two names trade places on the
            // wire.
            this.Invoke("UpdateGroupInfo", new object[] { oldGroupName, groupName, ownerIdentifier, ownerType, description });
        }

        [SoapDocumentMethod(Ns + "UpdateRoleInfo", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public void UpdateRoleInfo(string oldRoleName, string roleName, string description, int permissionMask) {
            // permissionMask is serialized as a signed int here too, as it is in AddRole.
            this.Invoke("UpdateRoleInfo", new object[] { oldRoleName, roleName, description, permissionMask });
        }

        [SoapDocumentMethod(Ns + "UpdateUserInfo", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public void UpdateUserInfo(string userLoginName, string userName, string userEmail, string userNotes) {
            // All four values go out as strings in signature order, with the login name first.
            this.Invoke("UpdateUserInfo", new object[] { userLoginName, userName, userEmail, userNotes });
        }
    }
}
