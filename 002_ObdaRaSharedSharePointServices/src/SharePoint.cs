/*
 * Wraps the server's SOAP services in static methods. Each method builds a new service client,
 * points it at a host prefix plus a fixed service path, attaches credentials, makes one call,
 * disposes the client and returns the result. All methods share one set of static settings in the
 * application domain: two host prefixes, a user name, password and domain, and a flag that picks
 * the process identity instead. Every call reads these settings afresh. Results that come back as
 * typed arrays or structures are copied into small XML documents under a common root, and
 * RunXPathQuery queries any returned node with the service namespaces already bound.
 */
using System;

namespace ObdaRa.Shared.SharePointServices
{
 /// <summary>
 /// Has only static members, and the private constructor below keeps it from being instantiated.
 /// All configuration lives in static fields, so every caller in the application domain sees the
 /// same settings.
 /// </summary>
 public class SharePoint
  {
    // 1. Class constants

    const string AlertsServiceName = "_vti_bin/Alerts.asmx";
    /// <summary>
    /// Service paths are relative and have no leading slash. Each method appends one directly to
    /// SharePointHost, so a host ending in "/team/" makes the Forms client target
    /// "…/team/_vti_bin/Forms.asmx", while a host without the trailing slash would run the two
    /// parts together.
    /// </summary>
    const string FormsServiceName = "_vti_bin/Forms.asmx";
    const string ImagingServiceName = "_vti_bin/Imaging.asmx";
    const string ListsServiceName = "_vti_bin/Lists.asmx";
    const string MeetingsServiceName = "_vti_bin/Meetings.asmx";
    const string PermissionsServiceName = "_vti_bin/Permissions.asmx";
    const string SiteDataServiceName = "_vti_bin/SiteData.asmx";
    const string SitesServiceName = "_vti_bin/Sites.asmx";
    const string UserGroupServiceName = "_vti_bin/UserGroup.asmx";
    const string VersionsServiceName = "_vti_bin/Versions.asmx";
    const string ViewsServiceName = "_vti_bin/Views.asmx";
    const string WebPartPagesServiceName = "_vti_bin/WebPartPages.asmx";
    const string WebsServiceName = "_vti_bin/Webs.asmx";
    const string DwsServiceName = "_vti_bin/DWS.asmx";
    /// <summary>
    /// Has the same path as UserGroupServiceName. The UserGroup methods further down write this
    /// path as a literal and use neither constant, so editing either constant does not move those
    /// calls.
    /// </summary>
    const string UsersAndGroupsServiceName = "_vti_bin/UserGroup.asmx";
    /// <summary>
    /// Shares its path with DataRetrievalServiceName. ListDataRetrievalQuery also writes this path
    /// as a literal instead of reading either constant.
    /// </summary>
    const string ListsDataServiceName = "_vti_bin/DspSts.asmx";
    const string DataRetrievalServiceName = "_vti_bin/DspSts.asmx";
    /// <summary>
    /// The only path under a different folder, and the only one joined to AdminHost instead of
    /// SharePointHost, so the administration methods can reach a separate host from every other
    /// call.
    /// </summary>
    const string AdminServiceName = "_vti_adm/admin.asmx";

    /// <summary>
    /// Element names used when this class builds its own result documents. Each one names the
    /// container element that groups one kind of repeated entry under the root.
    /// </summary>
    const string AlertsFailureName = "AlertsFailures";
    const string AlertsNodeName = "Alerts";
    const string SiteTemplateNodeName = "Templates";
    const string FoldersNodeName = "Folders";
    const string PropertiesNodeName = "Properties";
    const string ListsNodeNodeName = "Lists";
    const string WebsNodeName = "Webs";
    /// <summary>
    /// Every document made by CreateXmlDocument has a root element with this name, so XPath over
    /// those results starts at "/SharePoint/…" whatever the service returned.
    /// </summary>
    const string RootElementName = "SharePoint";
    const string GroupsNodeName = "GroupsPerSite";
    const string UsersOfGroupsNodeName = "UsersOfGroups";
    const string RolesNodeName = "Roles";
    const string RolesUserNodeName = "RolesUsers";
    const string AttachmentsNodeName = "Attachments";
    const string AttachmentNodeName = "Attachment";
    /// <summary>
    /// SiteDataGetAttachments puts each attachment string into an attribute with this name, giving
    /// entries like &lt;Attachment Name="a.txt"/&gt;.
    /// </summary>
    const string AttachmentNameAttribute = "Name";

    /// <summary>
    /// RunXPathQuery registers each prefix/URI pair below, so callers can write queries with these
    /// prefixes whatever prefixes the returned XML declares itself. XPath matches by namespace URI,
    /// not by the prefix text in the document.
    /// </summary>
    const string SharePointNamespacePrefix = "sp";
    const string SharePointNamespaceURI = "http://schemas.microsoft.com/sharepoint/soap/";
    const string ListItemsNamespacePrefix = "z";
    /// <summary>
    /// List row elements in this namespace are selected with a prefixed query such as "//z:row". A
    /// plain "//row" finds nothing, because unprefixed names in XPath mean no namespace.
    /// </summary>
    const string ListItemsNamespaceURI = "#RowsetSchema";
    const string PictureLibrariesNamespacePrefix = "y";
    const string PictureLibrariesNamespaceURI = "http://schemas.microsoft.com/sharepoint/soap/ois/";
    const string WebPartsNamespacePrefix = "w";
    const string WebPartsNamespaceURI = "http://schemas.microsoft.com/WebPart/v2";
    const string DirectoryNamespacePrefix = "d";
    const string DirectoryNamespaceURI = "http://schemas.microsoft.com/sharepoint/soap/directory/";

    /// <summary>
    /// Blocks instances, since nothing in the class uses instance state.
    /// </summary>
    private SharePoint()
    {
    }

    // 2. Class Variables

    static string UserName = "";
    /// <summary>
    /// The name, password and domain make up the explicit credential used when useCurUser is false.
    /// They are plain static strings, shared by every thread and caller in the application domain,
    /// with no locking around reads or writes.
    /// </summary>
    static string Password = "";
    static string Domain = "";
    /// <summary>
    /// Prefix for the administration service only. It must end with a path separator because it is
    /// joined directly to AdminServiceName with no separator added.
    /// </summary>
    static string AdminHost = "";
    /// <summary>
    /// Prefix for every other service. It starts empty, so a method called before it is set gets
    /// only the bare relative service path as its Url.
    /// </summary>
    static string SharePointHost = "";
    /// <summary>
    /// Starts true. Until a caller sets WebServiceUseCurrentUser to false, methods that read
    /// LoginCredential ignore the stored name and password.
    /// </summary>
    static bool useCurUser = true;


    // 3. Class Properties

    public static string WebServiceUserName
    {
      get { return UserName; }
      set { UserName = value; }
    }
    /// <summary>
    /// Only takes effect on calls that build a NetworkCredential. That happens through
    /// LoginCredential when the current-user flag is off.
    /// </summary>
    public static string WebServicePassword
    {
      get { return Password; }
      set { Password = value; }
    }
    public static string WebServiceDomain
    {
      get { return Domain; }
      set { Domain = value; }
    }
    /// <summary>
    /// Writes straight through to AdminHost. No client is kept between calls, so a change applies
    /// from the next administration call onward.
    /// </summary>
    public static string WebServiceAdminHost
    {
      get { return AdminHost; }
      set { AdminHost = value; }
    }
    /// <summary>
    /// Changing this between two calls points the second call at a different site, because each
    /// method joins the current value at call time.
    /// </summary>
    public static string WebServiceSharePointHost
    {
      get { return SharePointHost; }
      set { SharePointHost = value; }
    }
    /// <summary>
    /// Chooses between the process identity and the stored name, password and domain. It is read on
    /// every call through LoginCredential, never cached.
    /// </summary>
    public static bool WebServiceUseCurrentUser
    {
      get { return useCurUser; }
      set { useCurUser = value; }
    }
    /// <summary>
    /// Evaluated on each access, so every service method uses whatever settings are current when it
    /// runs. Changing the flag or the stored strings affects the next call without any reset.
    /// </summary>
    public static System.Net.ICredentials LoginCredential
    {
      get
      {
        if (useCurUser)
        {
          // Uses the security context the code runs under, so the stored user name, password and
          // domain play no part in this branch.
          return System.Net.CredentialCache.DefaultCredentials;
        }
        else
        {
          // Builds a new credential object on every access from the three stored strings. Empty
          // strings pass through unchanged, and the fields start out empty.
          return new System.Net.NetworkCredential(UserName, Password, Domain);
        }
      }
    }

    // 4. Class Methods

    public static System.Xml.XmlNodeList RunXPathQuery(System.Xml.XmlNode XmlNodeToQuery, string XPathQuery)
    {
      // Queries a copy: the node's markup is reparsed into a new document, so returned nodes
      // belong to that copy and changing them leaves the caller's node untouched. The node must
      // serialize to exactly one root element, because LoadXml rejects several top-level elements
      // or bare text.
      System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
      // With no resolver set, external DTDs and entities referenced in the markup are not fetched
      // while it is reparsed.
      xmlDocument.XmlResolver = null;
      xmlDocument.LoadXml(XmlNodeToQuery.OuterXml);

      // The manager is built on the copy's name table so that its prefixes resolve against names
      // in the new document when SelectNodes runs.
      System.Xml.XmlNamespaceManager nsManager = new System.Xml.XmlNamespaceManager(xmlDocument.NameTable);
      nsManager.AddNamespace(SharePointNamespacePrefix, SharePointNamespaceURI);
      nsManager.AddNamespace(ListItemsNamespacePrefix, ListItemsNamespaceURI);
      nsManager.AddNamespace(PictureLibrariesNamespacePrefix, PictureLibrariesNamespaceURI);
      nsManager.AddNamespace(WebPartsNamespacePrefix, WebPartsNamespaceURI);
      nsManager.AddNamespace(DirectoryNamespacePrefix, DirectoryNamespaceURI);
      // Lets queries reach XSL elements embedded in results through the usual xsl prefix.
      nsManager.AddNamespace("xsl", "http://www.w3.org/1999/XSL/Transform");

      // A query that uses a prefix not registered above throws an XPath exception. A valid query
      // that matches nothing returns an empty list, not null.
      return xmlDocument.SelectNodes(XPathQuery, nsManager);
    }

    // 5. Class Web Service Methods

    // 5.01 Administration

    public static string AdministrationCreateSite(string AbsoluteUrl, string Title, string Description, string WebTemplate, string OwnerLogin, string OwnerName, string OwnerEmail, string PortalUrl, string PortalName)
    {
      // Creates a site through the administration service at AdminHost and returns the service's
      // string reply unchanged.
      Administration.Admin aService = new Administration.Admin();
      aService.Credentials = LoginCredential;
      aService.Url = AdminHost + AdminServiceName;

      // The fourth argument is always the fixed number 1033, so callers cannot choose it through
      // this method.
      string retVal = aService.CreateSite(AbsoluteUrl, Title, Description, 1033, WebTemplate, OwnerLogin, OwnerName, OwnerEmail, PortalUrl, PortalName);
      // The reply is already held in retVal before disposal, so disposing the client does not
      // affect what is returned. Every method below follows the same order.
      aService.Dispose();

      return retVal;
    }

    /// <summary>
    /// Deletes the site at AbsoluteUrl through the administration service. Nothing is returned, and
    /// nothing here catches an error from the call, so it propagates to the caller.
    /// </summary>
    public static void AdministrationDeleteSite(string AbsoluteUrl)
    {
      Administration.Admin aService = new Administration.Admin();
      aService.Credentials = LoginCredential;
      aService.Url = AdminHost + AdminServiceName;

      aService.DeleteSite(AbsoluteUrl);

      aService.Dispose();
    }

    /// <summary>
    /// Returns the administration service's language list node as received, without copying it into
    /// a local document.
    /// </summary>
    public static System.Xml.XmlNode AdministrationGetLanguages()
    {
      Administration.Admin aService = new Administration.Admin();
      aService.Credentials = LoginCredential;
      aService.Url = AdminHost + AdminServiceName;

      System.Xml.XmlNode returnNode = aService.GetLanguages();
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Both arguments arrive as strings and are parsed here, before the service is contacted.
    /// </summary>
    public static void AdministrationRefreshConfigCache(string VirtualServerId, string AdminGroupChanged)
    {
      Administration.Admin aService = new Administration.Admin();
      aService.Credentials = LoginCredential;
      aService.Url = AdminHost + AdminServiceName;

      // new Guid throws FormatException for text not in a GUID form. Convert.ToBoolean accepts
      // only "True" or "False" in any letter case, gives false for null, and throws
      // FormatException otherwise. Either failure happens before the service call is made.
      aService.RefreshConfigCache(new Guid(VirtualServerId), Convert.ToBoolean(AdminGroupChanged));
      aService.Dispose();
    }

    // 5.02 Alerts

    private static System.Xml.XmlDocument CreateXmlDocument()
    {
      // Starts a result document that holds only the root element, so every built result has the
      // same outer shape whatever the service sent back.
      System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
      System.Xml.XmlElement RootElement = xmlDoc.CreateElement(RootElementName);
      xmlDoc.AppendChild(RootElement);

      return xmlDoc;
    }
    
    /// <summary>
    /// Appends an empty element and returns it so callers can fill it. The element is created by
    /// the parent's owner document, which AppendChild requires, so ParentElement must already
    /// belong to a document.
    /// </summary>
    private static System.Xml.XmlElement AddChildElement(System.Xml.XmlElement ParentElement, string ElementName)
    {
      System.Xml.XmlElement aChildElement = ParentElement.OwnerDocument.CreateElement(ElementName);
      ParentElement.AppendChild(aChildElement);

      return aChildElement;
    }

    /// <summary>
    /// Flattens one object into XML: a new child of ParentElement named after the object, with one
    /// attribute per public field holding that field's value as text. Only fields are read, so data
    /// exposed solely through properties does not appear.
    /// </summary>
    private static System.Xml.XmlNode StringValueOfObject(System.Xml.XmlElement ParentElement, object Object)
    {
      // The element name comes from ToString(). For a type that doesn't override it, this is the
      // full type name, such as "Ns.Alert", which is a legal XML name because dots are allowed.
      // Object must not be null, since ToString is called on it.
      System.Xml.XmlElement aChildElement = AddChildElement(ParentElement, Object.ToString());
      System.Xml.XmlAttribute aAttribute;

      // GetFields() with no binding flags returns public fields, static ones included. Private and
      // protected fields are skipped.
      foreach (System.Reflection.FieldInfo member in Object.GetType().GetFields())
      {
        aAttribute = ParentElement.OwnerDocument.CreateAttribute(member.Name);
        aChildElement.Attributes.Append(aAttribute);
        // Convert.ToString turns a null field value into an empty string. A field holding an array
        // becomes its type name, not its items, so repeated data has to be expanded separately.
        aAttribute.InnerText = Convert.ToString(member.GetValue(Object));
      }

      // Returns the parent, not the new child. The callers in this class ignore the return value.
      return ParentElement;
    }

    /// <summary>
    /// Builds a document whose root holds the AlertInfo object's fields as one element, followed by
    /// an Alerts container with one element per alert. For two alerts the root therefore has two
    /// children and the container has two.
    /// </summary>
    public static System.Xml.XmlNode AlertsGetAlerts()
    {
      Alerts.Alerts aService = new Alerts.Alerts();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + AlertsServiceName;

      Alerts.AlertInfo alertInfo = aService.GetAlerts();

      System.Xml.XmlDocument retVal = CreateXmlDocument();
      StringValueOfObject(retVal.DocumentElement, alertInfo);

      System.Xml.XmlElement aChildElement = AddChildElement(retVal.DocumentElement, AlertsNodeName);
      foreach (Alerts.Alert alert in alertInfo.Alerts)
      {
        StringValueOfObject(aChildElement, alert);
      }

      aService.Dispose();

      return retVal;
    }

    /// <summary>
    /// Asks the service to delete the given ids and reports only the failures. The result root
    /// holds an AlertsFailures element with one child per DeleteFailure returned, so an empty array
    /// gives an empty container.
    /// </summary>
    public static System.Xml.XmlNode AlertsDeleteAlerts(string[] Ids)
    {
      Alerts.Alerts aService = new Alerts.Alerts();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + AlertsServiceName;

      Alerts.DeleteFailure[] failures = aService.DeleteAlerts(Ids);

      System.Xml.XmlDocument retVal = CreateXmlDocument();

      // The container is added before the loop, so it exists even with no failures and callers can
      // always select it and count its children.
      System.Xml.XmlElement aChildElement = AddChildElement(retVal.DocumentElement, AlertsFailureName);
      foreach (Alerts.DeleteFailure failure in failures)
      {
        StringValueOfObject(aChildElement, failure);
      }

      aService.Dispose();

      return retVal;
    }

    // 5.03 Forms

    public static System.Xml.XmlNode FormsGetForm(string ListName, string FormUrl)
    {
      // Fetches one form of the named list and returns the service's node as received.
      Forms.Forms aService = new Forms.Forms();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + FormsServiceName;

      //Get form
      System.Xml.XmlNode returnNode = aService.GetForm(ListName, FormUrl);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Returns the list's form collection node unchanged. Like the other pass-through methods it
    /// adds no root element, so queries run against the service's own structure and namespaces.
    /// </summary>
    public static System.Xml.XmlNode FormsGetFormCollection(string ListName)
    {
      Forms.Forms aService = new Forms.Forms();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + FormsServiceName;

      //Get form collection
      System.Xml.XmlNode returnNode = aService.GetFormCollection(ListName);
      aService.Dispose();

      return returnNode;
    }

    // 5.05 Webs

    public static System.Xml.XmlNode WebsGetAllSubWebCollection()
    {
      // Invoke Webs web service
      Webs.Webs aService = new Webs.Webs();
      // Every Webs method builds its own client against SharePointHost, so the host setting in
      // force at call time decides which site is asked.
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + WebsServiceName;

      System.Xml.XmlNode returnNode = aService.GetAllSubWebCollection();
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Returns the list template node of the web at SharePointHost as received.
    /// </summary>
    public static System.Xml.XmlNode WebsGetListTemplates()
    {
      Webs.Webs aService = new Webs.Webs();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + WebsServiceName;

      System.Xml.XmlNode returnNode = aService.GetListTemplates();
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// WebUrl is passed through untouched and is not joined to SharePointHost, which only locates
    /// the service.
    /// </summary>
    public static System.Xml.XmlNode WebsGetWeb(string WebUrl)
    {
      Webs.Webs aService = new Webs.Webs();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + WebsServiceName;

      System.Xml.XmlNode returnNode = aService.GetWeb(WebUrl);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Returns the web collection node without building a local document.
    /// </summary>
    public static System.Xml.XmlNode WebsGetWebCollection()
    {
      Webs.Webs aService = new Webs.Webs();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + WebsServiceName;

      System.Xml.XmlNode returnNode = aService.GetWebCollection();
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Returns a plain string, the only Webs wrapper here that returns no node.
    /// </summary>
    public static string WebsWebUrlFromPageUrl(string PageUrl)
    {
      Webs.Webs aService = new Webs.Webs();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + WebsServiceName;

      string retString = aService.WebUrlFromPageUrl(PageUrl);
      aService.Dispose();

      return retString;
    }

    // 5.07 Versions

    public static System.Xml.XmlNode VersionsDeleteAllVersions(string FileName)
    {
      // Invoke Versions web service
      Versions.Versions aService = new Versions.Versions();
      // Versions wrappers pass FileName unchanged and return the service's reply node without
      // inspecting it.
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + VersionsServiceName;

      System.Xml.XmlNode returnNode = aService.DeleteAllVersions(FileName);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Removes the single version named by VersionName from FileName's history.
    /// </summary>
    public static System.Xml.XmlNode VersionsDeleteVersion(string FileName, string VersionName)
    {
      // Invoke Versions web service
      Versions.Versions aService = new Versions.Versions();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + VersionsServiceName;

      System.Xml.XmlNode returnNode = aService.DeleteVersion(FileName, VersionName);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Returns the version list for FileName as the service's node.
    /// </summary>
    public static System.Xml.XmlNode VersionsGetVersions(string FileName)
    {
      // Invoke Versions web service
      Versions.Versions aService = new Versions.Versions();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + VersionsServiceName;

      System.Xml.XmlNode returnNode = aService.GetVersions(FileName);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Restores VersionName of FileName and returns the reply node without checking it.
    /// </summary>
    public static System.Xml.XmlNode VersionsRestoreVersion(string FileName, string VersionName)
    {
      // Invoke Versions web service
      Versions.Versions aService = new Versions.Versions();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + VersionsServiceName;

      System.Xml.XmlNode returnNode = aService.RestoreVersion(FileName, VersionName);
      aService.Dispose();

      return returnNode;
    }

    // 5.08 Sites

    public static System.Xml.XmlNode SitesGetSiteTemplates(uint LCID)
    {
      // Invoke Sites web service
      Sites.Sites aService = new Sites.Sites();
      // LCID selects the language whose site templates are listed.
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + SitesServiceName;

      // Declared without a value; the out parameter of GetSiteTemplates fills it.
      Sites.Template[] templates;
      // Any return value of GetSiteTemplates is discarded; only the out array is used.
      aService.GetSiteTemplates(LCID, out templates);

      System.Xml.XmlDocument retVal = CreateXmlDocument();

      System.Xml.XmlElement aChildElement = AddChildElement(retVal.DocumentElement, SiteTemplateNodeName);
      // Each template becomes one child of the Templates container, so the container's child count
      // equals the array length.
      foreach (Sites.Template template in templates)
      {
        StringValueOfObject(aChildElement, template);
      }

      aService.Dispose();

      return retVal;
    }

    //5.09 Document Workspace

    public static string DwsCanCreateDwsUrl(string Url)
    {
      // Invoke DocumentWorkspace web service
      DocumentWorkspace.Dws aService = new DocumentWorkspace.Dws();
      // Returns the service's string reply for Url as is. All Dws wrappers return raw strings, not
      // nodes, so callers parse them if needed.
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + DwsServiceName;

      string returnString = aService.CanCreateDwsUrl(Url);
      aService.Dispose();

      return returnString;
    }

    /// <summary>
    /// Users and Documents are forwarded as strings. No XML is built or checked on this side.
    /// </summary>
    public static string DwsCreateDws(string Name, string Users, string Title, string Documents)
    {
      // Invoke DocumentWorkspace web service
      DocumentWorkspace.Dws aService = new DocumentWorkspace.Dws();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + DwsServiceName;

      string returnString = aService.CreateDws(Name, Users, Title, Documents);
      aService.Dispose();

      return returnString;
    }

    /// <summary>
    /// Creates a folder at FolderUrl and returns the reply string.
    /// </summary>
    public static string DwsCreateFolder(string FolderUrl)
    {
      // Invoke DocumentWorkspace web service
      DocumentWorkspace.Dws aService = new DocumentWorkspace.Dws();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + DwsServiceName;

      string returnString = aService.CreateFolder(FolderUrl);
      aService.Dispose();

      return returnString;
    }

    /// <summary>
    /// Takes no argument; the workspace affected is whatever SharePointHost points at when the
    /// method is called.
    /// </summary>
    public static string DwsDeleteDws()
    {
      // Invoke DocumentWorkspace web service
      DocumentWorkspace.Dws aService = new DocumentWorkspace.Dws();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + DwsServiceName;

      string returnString = aService.DeleteDws();
      aService.Dispose();

      return returnString;
    }

    /// <summary>
    /// Deletes the folder at FolderUrl and returns the reply string unparsed.
    /// </summary>
    public static string DwsDeleteFolder(string FolderUrl)
    {
      // Invoke DocumentWorkspace web service
      DocumentWorkspace.Dws aService = new DocumentWorkspace.Dws();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + DwsServiceName;

      string returnString = aService.DeleteFolder(FolderUrl);
      aService.Dispose();

      return returnString;
    }

    /// <summary>
    /// Looks up DocumentId and returns the reply string.
    /// </summary>
    public static string DwsFindDwsDoc(string DocumentId)
    {
      // Invoke DocumentWorkspace web service
      DocumentWorkspace.Dws aService = new DocumentWorkspace.Dws();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + DwsServiceName;

      string returnString = aService.FindDwsDoc(DocumentId);
      aService.Dispose();

      return returnString;
    }

    /// <summary>
    /// LastUpdate is forwarded as a string, and its format is not checked here.
    /// </summary>
    public static string DwsGetDwsData(string DocumentUrl, string LastUpdate)
    {
      // Invoke DocumentWorkspace web service
      DocumentWorkspace.Dws aService = new DocumentWorkspace.Dws();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + DwsServiceName;

      string returnString = aService.GetDwsData(DocumentUrl, LastUpdate);
      aService.Dispose();

      return returnString;
    }

    /// <summary>
    /// Minimal is the only argument among the Dws wrappers that is not a string; it is forwarded
    /// unchanged.
    /// </summary>
    public static string DwsGetDwsMetaData(string DocumentUrl, string DocumentId, bool Minimal)
    {
      // Invoke DocumentWorkspace web service
      DocumentWorkspace.Dws aService = new DocumentWorkspace.Dws();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + DwsServiceName;

      string returnString = aService.GetDwsMetaData(DocumentUrl, DocumentId, Minimal);
      aService.Dispose();

      return returnString;
    }

    /// <summary>
    /// Removes the user UserId and returns the reply string as is.
    /// </summary>
    public static string DwsRemoveDwsUser(string UserId)
    {
      // Invoke DocumentWorkspace web service
      DocumentWorkspace.Dws aService = new DocumentWorkspace.Dws();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + DwsServiceName;

      string returnString = aService.RemoveDwsUser(UserId);
      aService.Dispose();

      return returnString;
    }

    /// <summary>
    /// Like DwsDeleteDws, targets the workspace at SharePointHost; only the new Title is sent.
    /// </summary>
    public static string DwsRenameDws(string Title)
    {
      // Invoke DocumentWorkspace web service
      DocumentWorkspace.Dws aService = new DocumentWorkspace.Dws();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + DwsServiceName;

      string returnString = aService.RenameDws(Title);
      aService.Dispose();

      return returnString;
    }

    /// <summary>
    /// Updates and MeetingInstance go through as strings, unvalidated.
    /// </summary>
    public static string DwsUpdateDwsData(string Updates, string MeetingInstance)
    {
      // Invoke DocumentWorkspace web service
      DocumentWorkspace.Dws aService = new DocumentWorkspace.Dws();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + DwsServiceName;

      string returnString = aService.UpdateDwsData(Updates, MeetingInstance);
      aService.Dispose();

      return returnString;
    }

    // 5.10 Permissions

    public static void PermissionsAddPermission(string ObjectName, string ObjectType, string PermissionIdentitifer, string PermissionType, int PermissionMask)
    {
      // Invoke PermissionsService
      Permissions.Permissions aService = new Permissions.Permissions();
      // The mask is passed as an int with no bit checks here. Void Permissions wrappers give no
      // confirmation beyond returning without an exception.
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + PermissionsServiceName;

      aService.AddPermission(ObjectName, ObjectType, PermissionIdentitifer, PermissionType, PermissionMask);
      aService.Dispose();

      return;
    }

    /// <summary>
    /// PermissionInfoXml is sent as the node given, neither copied nor validated.
    /// </summary>
    public static void PermissionsAddPermissionCollection(string ObjectName, string ObjectType, System.Xml.XmlNode PermissionInfoXml)
    {
      // Invoke PermissionsService
      Permissions.Permissions aService = new Permissions.Permissions();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + PermissionsServiceName;

      aService.AddPermissionCollection(ObjectName, ObjectType, PermissionInfoXml);
      aService.Dispose();

      return;
    }

    /// <summary>
    /// Returns the permission collection node for ObjectName of ObjectType as received.
    /// </summary>
    public static System.Xml.XmlNode PermissionsGetPermissionCollection(string ObjectName, string ObjectType)
    {
      // Invoke PermissionsService
      Permissions.Permissions aService = new Permissions.Permissions();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + PermissionsServiceName;

      System.Xml.XmlNode returnNode = aService.GetPermissionCollection(ObjectName, ObjectType);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Unlike add and update, removal takes no mask; the identifier and type name what to remove.
    /// </summary>
    public static void PermissionsRemovePermission(string ObjectName, string ObjectType, string PermissionIdentifier, string PermissionType)
    {
      // Invoke PermissionsService
      Permissions.Permissions aService = new Permissions.Permissions();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + PermissionsServiceName;

      aService.RemovePermission(ObjectName, ObjectType, PermissionIdentifier, PermissionType);
      aService.Dispose();

      return;
    }

    /// <summary>
    /// MemberIdsXml names the members whose permissions are removed in one call.
    /// </summary>
    public static void PermissionsRemovePermissionCollection(string ObjectName, string ObjectType, System.Xml.XmlNode MemberIdsXml)
    {
      // Invoke PermissionsService
      Permissions.Permissions aService = new Permissions.Permissions();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + PermissionsServiceName;

      aService.RemovePermissionCollection(ObjectName, ObjectType, MemberIdsXml);
      aService.Dispose();
      
      return;
    }

    /// <summary>
    /// Takes the same arguments in the same order as PermissionsAddPermission; the two differ only
    /// in the service operation they call.
    /// </summary>
    public static void PermissionsUpdatePermission(string ObjectName, string ObjectType, string PermissionIdentifier, string PermissionType, int PermissionMask)
    {
      // Invoke PermissionsService
      Permissions.Permissions aService = new Permissions.Permissions();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + PermissionsServiceName;

      aService.UpdatePermission(ObjectName, ObjectType, PermissionIdentifier, PermissionType, PermissionMask);
      aService.Dispose();

      return;
    }

    // 5.11 SiteData

    public static System.Xml.XmlNode SiteDataEnumerateFolder(string FolderUrl)
    {
      // Invoke SiteData web service
      SiteData.SiteData aService = new SiteData.SiteData();
      // Builds a document with one element per _sFPUrl under a Folders container.
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + SiteDataServiceName;

      SiteData._sFPUrl[] folders;
      // Only the out array is kept; any return value of EnumerateFolder is discarded.
      aService.EnumerateFolder(FolderUrl, out folders);

      System.Xml.XmlDocument retVal = CreateXmlDocument();

      System.Xml.XmlElement aChildElement = AddChildElement(retVal.DocumentElement, FoldersNodeName);
      // A null array leaves the Folders element empty instead of throwing, so a null reply and an
      // empty folder look the same to callers.
      if (folders != null)
      {
        foreach (SiteData._sFPUrl folder in folders)
        {
          StringValueOfObject(aChildElement, folder);
        }
      }

      aService.Dispose();

      return retVal;
    }

    /// <summary>
    /// Builds &lt;SharePoint&gt;&lt;Attachments&gt;&lt;Attachment
    /// Name="…"/&gt;…&lt;/Attachments&gt;&lt;/SharePoint&gt; from the attachment strings. Two
    /// strings give two Attachment elements, in array order.
    /// </summary>
    public static System.Xml.XmlNode SiteDataGetAttachments(string ListName, string ItemId)
    {
      // Invoke SiteData web service
      SiteData.SiteData aService = new SiteData.SiteData();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + SiteDataServiceName;

      string[] attachments;
      aService.GetAttachments(ListName, ItemId, out attachments);

      System.Xml.XmlDocument retVal = CreateXmlDocument();

      System.Xml.XmlElement aChildElement = AddChildElement(retVal.DocumentElement, AttachmentsNodeName);
      // A null array gives an empty Attachments element.
      if (attachments != null)
      {
        System.Xml.XmlElement attachmentElement;
        System.Xml.XmlAttribute aAttribute;

        foreach (string attachment in attachments)
        {
          // Created by the shared owner document so that it can be appended to aChildElement.
          attachmentElement = aChildElement.OwnerDocument.CreateElement(AttachmentNodeName);
          aChildElement.AppendChild(attachmentElement);
          aAttribute = aChildElement.OwnerDocument.CreateAttribute(AttachmentNameAttribute);
          attachmentElement.Attributes.Append(aAttribute);
          // InnerText escapes markup characters, so a name containing & or < is stored as text,
          // not parsed.
          aAttribute.InnerText = attachment;
        }
      }

      aService.Dispose();

      return retVal;
    }

    /// <summary>
    /// GetList returns metadata and properties through out parameters. The metadata object is
    /// flattened onto the root first, then each property goes under a Properties container.
    /// </summary>
    public static System.Xml.XmlNode SiteDataGetList(string ListName)
    {
      // Invoke SiteData web service
      SiteData.SiteData aService = new SiteData.SiteData();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + SiteDataServiceName;

      SiteData._sListMetadata listMeta;
      SiteData._sProperty[] properties;
      aService.GetList(ListName, out listMeta, out properties);

      System.Xml.XmlDocument retVal = CreateXmlDocument();
      // Placing the metadata first makes its element precede Properties among the root's children.
      StringValueOfObject(retVal.DocumentElement, listMeta);

      System.Xml.XmlElement aChildElement = AddChildElement(retVal.DocumentElement, PropertiesNodeName);
      foreach (SiteData._sProperty property in properties)
      {
        StringValueOfObject(aChildElement, property);
      }

      aService.Dispose();

      return retVal;
    }

    /// <summary>
    /// Builds one element per _sList under a Lists container; a null array gives an empty
    /// container.
    /// </summary>
    public static System.Xml.XmlNode SiteDataGetListCollection()
    {
      // Invoke SiteData web service
      SiteData.SiteData aService = new SiteData.SiteData();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + SiteDataServiceName;

      SiteData._sList[] lists;
      aService.GetListCollection(out lists);

      System.Xml.XmlDocument retVal = CreateXmlDocument();

      System.Xml.XmlElement aChildElement = AddChildElement(retVal.DocumentElement, ListsNodeNodeName);
      if (lists != null)
      {
        foreach (SiteData._sList list in lists)
        {
          StringValueOfObject(aChildElement, list);
        }
      }

      aService.Dispose();

      return retVal;
    }

    /// <summary>
    /// Unlike the other SiteData wrappers, returns the service's string reply. QueryWhereClauseXml
    /// and ViewFieldsXml are passed as strings and RowLimit as a uint.
    /// </summary>
    public static string SiteDataGetListItems(string ListGUID, string QueryWhereClauseXml, string ViewFieldsXml, uint RowLimit)
    {
      // Invoke SiteData web service
      SiteData.SiteData aService = new SiteData.SiteData();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + SiteDataServiceName;

      string returnString = aService.GetListItems(ListGUID, QueryWhereClauseXml, ViewFieldsXml, RowLimit);
      aService.Dispose();

      return returnString;
    }

    /// <summary>
    /// Gathers site metadata, webs, groups and group memberships into one document: the metadata
    /// element first, then Webs, GroupsPerSite and UsersOfGroups containers, in that order.
    /// </summary>
    public static System.Xml.XmlNode SiteDataGetSite()
    {
      SiteData.SiteData aService = new SiteData.SiteData();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + SiteDataServiceName;

      SiteData._sSiteMetadata siteMeta;
      SiteData._sWebWithTime[] webs;
      string users, groups;
      string[] usersofgroups;
      // All five values come back through out parameters of a single call.
      aService.GetSite(out siteMeta, out webs, out users, out groups, out usersofgroups);

      System.Xml.XmlDocument retVal = CreateXmlDocument();
      StringValueOfObject(retVal.DocumentElement, siteMeta);

      // All three containers are added before any is filled, so their order under the root stays
      // fixed whichever values are empty.
      System.Xml.XmlElement aWebsElement = AddChildElement(retVal.DocumentElement, WebsNodeName);
      System.Xml.XmlElement aGroupsElement = AddChildElement(retVal.DocumentElement, GroupsNodeName);
      System.Xml.XmlElement aUsersOfGroupsElement = AddChildElement(retVal.DocumentElement, UsersOfGroupsNodeName);

      // A null webs array leaves the Webs container empty.
      if (webs != null)
      {
        foreach (SiteData._sWebWithTime web in webs)
        {
          StringValueOfObject(aWebsElement, web);
        }
      }

      // groups is parsed as markup, not stored as text. It must be a well-formed fragment, and
      // setting InnerXml replaces anything already in the element.
      aGroupsElement.InnerXml = groups;

      foreach(string x in usersofgroups)
      {
        // Each += serializes the current content, appends the next string and reparses the whole.
        // With strings A and B, A must parse on its own and then A+B must parse, or the append
        // throws.
        aUsersOfGroupsElement.InnerXml += x;
      }

      aService.Dispose();
      return retVal;
    }

    /// <summary>
    /// Returns the two out values as a two-item array: index 0 holds the site string, index 1 the
    /// web string.
    /// </summary>
    public static string[] SiteDataGetSiteAndWeb(string Url)
    {
      // Invoke SiteData web service
      SiteData.SiteData aService = new SiteData.SiteData();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + SiteDataServiceName;

      string strSite, strWeb;
      aService.GetSiteAndWeb(Url, out strSite, out strWeb);
      // The client is disposed before the array is built, since the out values are already held in
      // local strings.
      aService.Dispose();

      string[] returnNode = new string[2];
      returnNode[0] = strSite;
      returnNode[1] = strWeb;

      return returnNode;
    }

    /// <summary>
    /// Like SiteDataGetSite but for one web: the metadata element comes first, then Webs, Lists,
    /// Folders, GroupsPerSite, Roles and RolesUsers containers. All are created in that order
    /// before any is filled.
    /// </summary>
    public static System.Xml.XmlNode SiteDataGetWeb()
    {
      // Invoke SiteData web service
      SiteData.SiteData aService = new SiteData.SiteData();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + SiteDataServiceName;

      SiteData._sWebMetadata webMeta;
      SiteData._sWebWithTime[] webs;
      SiteData._sListWithTime[] lists;
      SiteData._sFPUrl[] fpUrls;
      string roles;
      string[] acls, groups;
      // Seven values arrive through out parameters of one call.
      aService.GetWeb(out webMeta, out webs, out lists, out fpUrls, out roles, out acls, out groups);

      System.Xml.XmlDocument retVal = CreateXmlDocument();
      StringValueOfObject(retVal.DocumentElement, webMeta);

      System.Xml.XmlElement aWebsElement = AddChildElement(retVal.DocumentElement, WebsNodeName);
      System.Xml.XmlElement aListsElement = AddChildElement(retVal.DocumentElement, ListsNodeNodeName);
      System.Xml.XmlElement aFoldersElement = AddChildElement(retVal.DocumentElement, FoldersNodeName);
      System.Xml.XmlElement aGroupsElement = AddChildElement(retVal.DocumentElement, GroupsNodeName);
      System.Xml.XmlElement aRolesElement = AddChildElement(retVal.DocumentElement, RolesNodeName);
      System.Xml.XmlElement aRolesUsersElement = AddChildElement(retVal.DocumentElement, RolesUserNodeName);

      // Each array is expanded only when it is not null; a null array leaves its container empty.
      if (webs != null)
      {
        foreach (SiteData._sWebWithTime web in webs)
        {
          StringValueOfObject(aWebsElement, web);
        }
      }
      if (lists != null)
      {
        foreach (SiteData._sListWithTime list in lists)
        {
          StringValueOfObject(aListsElement, list);
        }
      }
      if (fpUrls != null)
      {
        foreach (SiteData._sFPUrl fpUrl in fpUrls)
        {
          StringValueOfObject(aFoldersElement, fpUrl);
        }
      }

      aRolesElement.InnerXml = roles;

      foreach(string acl in acls)
      {
        aRolesUsersElement.InnerXml += acl;
      }

      // Each group string is appended as markup to GroupsPerSite, with the same reparse-on-append
      // behaviour described in SiteDataGetSite.
      foreach(string group in groups)
      {
        aGroupsElement.InnerXml += group;
      }

      aService.Dispose();

      return retVal;
    }

    // 5.12 Imaging

    public static System.Xml.XmlNode ImagingCheckSubwebAndList(string Url)
    {
      // Invoke Imaging web service
      Imaging.Imaging aService = new Imaging.Imaging();
      // Imaging wrappers pass their arguments through and return the service's node; only
      // ImagingUpload reads a local file.
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + ImagingServiceName;

      System.Xml.XmlNode returnNode = aService.CheckSubwebAndList(Url);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Creates a folder in ListName under ParentFolder and returns the reply node.
    /// </summary>
    public static System.Xml.XmlNode ImagingCreateNewFolder(string ListName, string ParentFolder)
    {
      // Invoke Imaging web service
      Imaging.Imaging aService = new Imaging.Imaging();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + ImagingServiceName;

      System.Xml.XmlNode returnNode = aService.CreateNewFolder(ListName, ParentFolder);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// ItemFileNames lists the files to delete within Folder, and the array goes through as given.
    /// </summary>
    public static System.Xml.XmlNode ImagingDelete(string ListName, string Folder, string[] ItemFileNames)
    {
      // Invoke Imaging web service
      Imaging.Imaging aService = new Imaging.Imaging();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + ImagingServiceName;

      System.Xml.XmlNode returnNode = aService.Delete(ListName, Folder, ItemFileNames);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// DownloadType is an unsigned number forwarded unchanged, together with the
    /// FetchOriginalIfTypeNotAvailable flag.
    /// </summary>
    public static System.Xml.XmlNode ImagingDownload(string ListName, string Folder, string[] ItemFileNames, uint DownloadType, bool FetchOriginalIfTypeNotAvailable)
    {
      // Invoke Imaging web service
      Imaging.Imaging aService = new Imaging.Imaging();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + ImagingServiceName;

      System.Xml.XmlNode returnNode = aService.Download(ListName, Folder, ItemFileNames, DownloadType, FetchOriginalIfTypeNotAvailable);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Ids are forwarded as uint values.
    /// </summary>
    public static System.Xml.XmlNode ImagingGetItemsByIds(string ListName, uint[] Ids)
    {
      // Invoke Imaging web service
      Imaging.Imaging aService = new Imaging.Imaging();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + ImagingServiceName;

      System.Xml.XmlNode returnNode = aService.GetItemsByIds(ListName, Ids);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Returns the XML data of the named items in Folder.
    /// </summary>
    public static System.Xml.XmlNode ImagingGetItemsXMLData(string ListName, string Folder, string[] ItemFileNames)
    {
      // Invoke Imaging web service
      Imaging.Imaging aService = new Imaging.Imaging();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + ImagingServiceName;

      System.Xml.XmlNode returnNode = aService.GetItemsXMLData(ListName, Folder, ItemFileNames);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Returns the items of ListName within Folder.
    /// </summary>
    public static System.Xml.XmlNode ImagingGetListItems(string ListName, string Folder)
    {
      // Invoke Imaging web service
      Imaging.Imaging aService = new Imaging.Imaging();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + ImagingServiceName;

      System.Xml.XmlNode returnNode = aService.GetListItems(ListName, Folder);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Takes no arguments and lists the picture libraries of the site at SharePointHost.
    /// </summary>
    public static System.Xml.XmlNode ImagingListPictureLibrary()
    {
      // Invoke Imaging web service
      Imaging.Imaging aService = new Imaging.Imaging();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + ImagingServiceName;

      System.Xml.XmlNode returnNode = aService.ListPictureLibrary();
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Request is an element the caller builds, sent as is.
    /// </summary>
    public static System.Xml.XmlNode ImagingRename(string ListName, string Folder, System.Xml.XmlElement Request)
    {
      // Invoke Imaging web service
      Imaging.Imaging aService = new Imaging.Imaging();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + ImagingServiceName;

      System.Xml.XmlNode returnNode = aService.Rename(ListName, Folder, Request);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Reads the whole local file into memory and sends it as one byte array, so the file must fit
    /// in memory.
    /// </summary>
    public static System.Xml.XmlNode ImagingUpload(string ListName, string Folder, string SourceFileName, string DestinationFileName, bool OverwriteIfExists)
    {
      // Invoke Imaging web service
      Imaging.Imaging aService = new Imaging.Imaging();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + ImagingServiceName;

      // FileMode.Open throws if SourceFileName does not exist. The file is opened before the
      // service call, so a missing file means no request is sent.
      System.IO.FileStream aFileStream = new System.IO.FileStream(SourceFileName, System.IO.FileMode.Open);
      // The buffer is sized to the full stream length, so the entire file is held at once.
      byte[] body = new byte[aFileStream.Length];
      aFileStream.Read(body, 0, body.Length);
      aFileStream.Close();

      // DestinationFileName is the name used on the server; SourceFileName only locates the local
      // file.
      System.Xml.XmlNode returnNode = aService.Upload(ListName, Folder, body, DestinationFileName, OverwriteIfExists);
      aService.Dispose();

      return returnNode;
    }

    // 5.13 ListData_JSPDataRetrieval

    public static System.Xml.XmlNode ListDataRetrievalQuery(string ServiceVersion, string DataItemToQuery, System.Xml.XmlNode WhereClause)
    {
      // Builds a query for the data retrieval adapter. Header values are set on the adapter first,
      // then the request body is assembled, and only then is Query called.
      ListDataRetrieval.StsAdapter adapter = new ListDataRetrieval.StsAdapter();
      adapter.Credentials = LoginCredential;
      // This literal path equals ListsDataServiceName and DataRetrievalServiceName.
      adapter.Url = SharePointHost + "_vti_bin/DspSts.asmx";

      ListDataRetrieval.Versions aVersions = new ListDataRetrieval.Versions();
      // A one-item version array holding ServiceVersion.
      aVersions.version = new string[]{ServiceVersion};
      // Header values are assigned to the adapter, not passed to Query, so they must be in place
      // before the call below.
      adapter.versions = aVersions;

      ListDataRetrieval.RequestHeader aHeader = new ListDataRetrieval.RequestHeader();
      // Marks the request as a content query.
      aHeader.document = ListDataRetrieval.DocumentType.content;
      aHeader.method = ListDataRetrieval.MethodType.query;
      adapter.request = aHeader;

      ListDataRetrieval.QueryRequest query = new ListDataRetrieval.QueryRequest();

      ListDataRetrieval.DSQuery dsQuery = new ListDataRetrieval.DSQuery();
      // DataItemToQuery fills select as given, with no checks on this side.
      dsQuery.select = DataItemToQuery;
      query.dsQuery = dsQuery;

      ListDataRetrieval.DspQuery dspQuery = new ListDataRetrieval.DspQuery();
      dspQuery.Where = WhereClause;
      // Reaches the DSQuery through query.dsQuery, the same object assigned above, and attaches
      // WhereClause inside a DspQuery.
      query.dsQuery.Query = dspQuery;

      System.Xml.XmlNode retNode;
      // Returns the adapter's node unchanged.
      retNode = adapter.Query(query);

      adapter.Dispose();
      return retNode;
    }

    // 5.17 Views

    public static System.Xml.XmlNode ViewsAddView(string ListName, string ViewName, System.Xml.XmlNode ViewFields, System.Xml.XmlNode Query, System.Xml.XmlNode RowLimit, string Type, bool MakeViewDefault)
    {
      // Invoke Views web service
      Views.Views aService = new Views.Views();
      // ViewFields, Query and RowLimit are nodes the caller builds, sent without checks;
      // MakeViewDefault is forwarded with them.
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + ViewsServiceName;

      System.Xml.XmlNode returnNode = aService.AddView(ListName, ViewName, ViewFields, Query, RowLimit, Type, MakeViewDefault);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// ViewGUID is passed as a string; no GUID parsing happens here.
    /// </summary>
    public static void ViewsDeleteView(string ListName, string ViewGUID)
    {
      // Invoke Views web service
      Views.Views aService = new Views.Views();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + ViewsServiceName;

      aService.DeleteView(ListName, ViewGUID);
      aService.Dispose();
    }

    /// <summary>
    /// Returns the view definition node as received.
    /// </summary>
    public static System.Xml.XmlNode ViewsGetView(string ListName, string ViewGUID)
    {
      // Invoke Views web service
      Views.Views aService = new Views.Views();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + ViewsServiceName;

      System.Xml.XmlNode returnNode = aService.GetView(ListName, ViewGUID);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Returns all views of ListName as one node.
    /// </summary>
    public static System.Xml.XmlNode ViewsGetViewCollection(string ListName)
    {
      // Invoke Views web service
      Views.Views aService = new Views.Views();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + ViewsServiceName;

      System.Xml.XmlNode returnNode = aService.GetViewCollection(ListName);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Returns the view, including its HTML parts, as one node.
    /// </summary>
    public static System.Xml.XmlNode ViewsGetViewHtml(string ListName, string ViewGUID)
    {
      // Invoke Views web service
      Views.Views aService = new Views.Views();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + ViewsServiceName;

      System.Xml.XmlNode returnNode = aService.GetViewHtml(ListName, ViewGUID);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// The node arguments are forwarded in the declared order. Because they share one type,
    /// swapping two at a call site compiles and sends the wrong part.
    /// </summary>
    public static System.Xml.XmlNode ViewsUpdateView(string ListName, string ViewGUID, System.Xml.XmlNode ViewProperties, System.Xml.XmlNode Query, System.Xml.XmlNode ViewFields, System.Xml.XmlNode Aggregations, System.Xml.XmlNode Formats, System.Xml.XmlNode RowLimit)
    {
      // Invoke Views web service
      Views.Views aService = new Views.Views();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + ViewsServiceName;

      System.Xml.XmlNode returnNode = aService.UpdateView(ListName, ViewGUID, ViewProperties, Query, ViewFields, Aggregations, Formats, RowLimit);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Fourteen arguments are forwarded in declared order to UpdateViewHtml. Most are XmlNode, so a
    /// misordered call compiles and sends the wrong parts.
    /// </summary>
    public static System.Xml.XmlNode ViewsUpdateViewHtml(string ListName, string ViewGUID, System.Xml.XmlNode ViewProperties, System.Xml.XmlNode Toolbar, System.Xml.XmlNode ViewHeader, System.Xml.XmlNode ViewBody, System.Xml.XmlNode ViewFooter, System.Xml.XmlNode ViewEmpty, System.Xml.XmlNode RowLimitExceed, System.Xml.XmlNode Query, System.Xml.XmlNode ViewFields, System.Xml.XmlNode Aggregations, System.Xml.XmlNode Formats, System.Xml.XmlNode RowLimit)
    {
      // Invoke Views web service
      Views.Views aService = new Views.Views();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + ViewsServiceName;

      System.Xml.XmlNode returnNode = aService.UpdateViewHtml(ListName, ViewGUID, ViewProperties, Toolbar, ViewHeader, ViewBody, ViewFooter, ViewEmpty, RowLimitExceed, Query, ViewFields, Aggregations, Formats, RowLimit);
      aService.Dispose();

      return returnNode;
    }




    /// <summary>
    /// Storage is taken as a uint and cast to WebPartPages.Storage; the cast does not check that
    /// the number names a defined member.
    /// </summary>
    public static System.Guid WebPartPagesAddWebPart(string PageUrl, string WebPartXml, uint Storage)
    {
      // Invoke WebParts web service
      WebPartPages.WebPartPagesWebService aService = new WebPartPages.WebPartPagesWebService();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + WebPartPagesServiceName;

      // Returns the Guid the service gives back for the new part.
      System.Guid returnGuid = aService.AddWebPart(PageUrl, WebPartXml, (WebPartPages.Storage)Storage);
      aService.Dispose();

      return returnGuid;
    }

    /// <summary>
    /// StorageKey identifies the part to delete on PageUrl.
    /// </summary>
    public static void WebPartPagesDeleteWebPart(string PageUrl, System.Guid StorageKey, uint Storage)
    {
      // Invoke WebParts web service
      WebPartPages.WebPartPagesWebService aService = new WebPartPages.WebPartPagesWebService();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + WebPartPagesServiceName;

      aService.DeleteWebPart(PageUrl, StorageKey, (WebPartPages.Storage)Storage);
      aService.Dispose();
    }

    /// <summary>
    /// Returns the part's XML as a string.
    /// </summary>
    public static string WebPartPagesGetWebPart(string PageUrl, System.Guid StorageKey, uint Storage)
    {
      // Invoke WebParts web service
      WebPartPages.WebPartPagesWebService aService = new WebPartPages.WebPartPagesWebService();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + WebPartPagesServiceName;

      string returnString = aService.GetWebPart(PageUrl, StorageKey, (WebPartPages.Storage)Storage);
      aService.Dispose();

      return returnString;
    }

    /// <summary>
    /// Forwards both pages' URLs and contents with the provider part ID and LCID, all as strings.
    /// </summary>
    public static string WebPartPagesGetWebPartCrossPageCompatibility(string SourcePageUrl, string SourcePageContents, string TargetPageUrl, string TargetPageContents, string ProviderPartID, string LCID)
    {
      // Invoke WebParts web service
      WebPartPages.WebPartPagesWebService aService = new WebPartPages.WebPartPagesWebService();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + WebPartPagesServiceName;

      string returnString = aService.GetWebPartCrossPageCompatibility(SourcePageUrl, SourcePageContents, TargetPageUrl, TargetPageContents, ProviderPartID, LCID);
      aService.Dispose();

      return returnString;
    }

    /// <summary>
    /// The wrapper's name differs from the operation it calls, GetWebPartPageConnectionInfo.
    /// </summary>
    public static string WebPartPagesGetWebPartConnectionInfo(string SourcePageUrl, string SourcePageContents, string ProviderPartID, string LCID)
    {
      // Invoke WebParts web service
      WebPartPages.WebPartPagesWebService aService = new WebPartPages.WebPartPagesWebService();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + WebPartPagesServiceName;

      string returnString = aService.GetWebPartPageConnectionInfo(SourcePageUrl, SourcePageContents, ProviderPartID, LCID);
      aService.Dispose();

      return returnString;
    }

    /// <summary>
    /// Returns the page document as a string.
    /// </summary>
    public static string WebPartPagesGetWebPartPageDocument(string PageUrl)
    {
      // Invoke WebParts web service
      WebPartPages.WebPartPagesWebService aService = new WebPartPages.WebPartPagesWebService();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + WebPartPagesServiceName;

      string returnString = aService.GetWebPartPageDocument(PageUrl);
      aService.Dispose();

      return returnString;
    }

    /// <summary>
    /// Returns the properties node for PageUrl under the given storage value.
    /// </summary>
    public static System.Xml.XmlNode WebPartPagesGetWebPartProperties(string PageUrl, uint Storage)
    {
      // Invoke WebParts web service
      WebPartPages.WebPartPagesWebService aService = new WebPartPages.WebPartPagesWebService();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + WebPartPagesServiceName;

      System.Xml.XmlNode returnNode = aService.GetWebPartProperties(PageUrl, (WebPartPages.Storage)Storage);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// QueryXml goes through as a string.
    /// </summary>
    public static string WebPartPagesGetXmlDataFromDataSource(string QueryXml)
    {
      // Invoke WebParts web service
      WebPartPages.WebPartPagesWebService aService = new WebPartPages.WebPartPagesWebService();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + WebPartPagesServiceName;

      string returnString = aService.GetXmlDataFromDataSource(QueryXml);
      aService.Dispose();

      return returnString;
    }

    /// <summary>
    /// Returns the rendered string for WebPartXml.
    /// </summary>
    public static string WebPartPagesRenderWebPartForEdit(string WebPartXml)
    {
      // Invoke WebParts web service
      WebPartPages.WebPartPagesWebService aService = new WebPartPages.WebPartPagesWebService();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + WebPartPagesServiceName;

      string returnString = aService.RenderWebPartForEdit(WebPartXml);
      aService.Dispose();

      return returnString;
    }

    /// <summary>
    /// Saves WebPartXml under StorageKey and returns nothing.
    /// </summary>
    public static void WebPartPagesSaveWebPart(string PageUrl, System.Guid StorageKey, string WebPartXml, uint Storage)
    {
      // Invoke WebParts web service
      WebPartPages.WebPartPagesWebService aService = new WebPartPages.WebPartPagesWebService();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + WebPartPagesServiceName;

      aService.SaveWebPart(PageUrl, StorageKey, WebPartXml, (WebPartPages.Storage)Storage);
      aService.Dispose();
    }

    // 5.17 Meetings

    public static System.Xml.XmlNode MeetingsAddMeeting(string OrganizerEmail, string MeetingID, uint Sequence, DateTime DateStamp, string Title, string Location, DateTime StartDate, DateTime EndDate, bool NonGeorgian)
    {
      // Invoke Meetings web service
      Meetings.Meetings aService = new Meetings.Meetings();
      // DateTime values are forwarded as they are; no time zone conversion is done here.
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + MeetingsServiceName;

      System.Xml.XmlNode returnNode = aService.AddMeeting(OrganizerEmail, MeetingID, Sequence, DateStamp, Title, Location, StartDate, EndDate, NonGeorgian);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Reads the iCal text from a local file and sends the file's contents, not its name.
    /// </summary>
    public static System.Xml.XmlNode MeetingsAddMeetingFromICal(string OrganizerEmail, string ICalFileName)
    {
      // Invoke Meetings web service
      Meetings.Meetings aService = new Meetings.Meetings();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + MeetingsServiceName;

      // The true argument enables detection of a byte order mark; without one, the reader decodes
      // as UTF-8.
      System.IO.StreamReader aReader = new System.IO.StreamReader(ICalFileName, true);
      string iCal = aReader.ReadToEnd();
      // The reader is closed before the service call, so the file is released before any request
      // goes out.
      aReader.Close();

      System.Xml.XmlNode returnNode = aService.AddMeetingFromICal(OrganizerEmail, iCal);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// The time zone argument is a freshly constructed Meetings.TimeZoneInf with whatever values
    /// its constructor leaves, not one taken from the machine.
    /// </summary>
    public static System.Xml.XmlNode MeetingsCreateWorkspace(string Title, string TemplateName, uint LCID)
    {
      // Invoke Meetings web service
      Meetings.Meetings aService = new Meetings.Meetings();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + MeetingsServiceName;

      System.Xml.XmlNode returnNode = aService.CreateWorkspace(Title, TemplateName, LCID, new Meetings.TimeZoneInf());
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Deletes the workspace at SharePointHost; no argument names it.
    /// </summary>
    public static void MeetingsDeleteWorkspace()
    {
      // Invoke Meetings web service
      Meetings.Meetings aService = new Meetings.Meetings();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + MeetingsServiceName;

      aService.DeleteWorkspace();
      aService.Dispose();
    }

    /// <summary>
    /// The flag is forwarded to GetMeetingWorkspaces unchanged.
    /// </summary>
    public static System.Xml.XmlNode MeetingsGetMeetingWorkspaces(bool RecurringMeetingWorkspace)
    {
      // Invoke Meetings web service
      Meetings.Meetings aService = new Meetings.Meetings();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + MeetingsServiceName;

      System.Xml.XmlNode returnNode = aService.GetMeetingWorkspaces(RecurringMeetingWorkspace);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// RequestFlag and LCID are forwarded as uint values.
    /// </summary>
    public static System.Xml.XmlNode MeetingsGetMeetingsInformation(uint RequestFlag, uint LCID)
    {
      // Invoke Meetings web service
      Meetings.Meetings aService = new Meetings.Meetings();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + MeetingsServiceName;

      System.Xml.XmlNode returnNode = aService.GetMeetingsInformation(RequestFlag, LCID);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// RecurrenceID, Sequence, DateStamp and CancelMeeting are forwarded as given.
    /// </summary>
    public static void MeetingsRemoveMeeting(uint RecurrenceID, string MeetingGUID, uint Sequence, DateTime DateStamp, bool CancelMeeting)
    {
      // Invoke Meetings web service
      Meetings.Meetings aService = new Meetings.Meetings();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + MeetingsServiceName;

      aService.RemoveMeeting(RecurrenceID, MeetingGUID, Sequence, DateStamp, CancelMeeting);
      aService.Dispose();
    }

    /// <summary>
    /// Only MeetingID is sent.
    /// </summary>
    public static void MeetingsRestoreMeeting(string MeetingID)
    {
      // Invoke Meetings web service
      Meetings.Meetings aService = new Meetings.Meetings();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + MeetingsServiceName;

      aService.RestoreMeeting(MeetingID);
      aService.Dispose();
    }

    /// <summary>
    /// AttendeeResponse is cast from uint to Meetings.AttendeeResponse with no range check.
    /// </summary>
    public static void MeetingsSetAttendeeResponse(string AttendeeEmail, uint RecurrenceId, string MeetingID, uint Sequence, DateTime OrganizerCriticalChange, DateTime AttendeeCriticalChange, uint AttendeeResponse)
    {
      // Invoke Meetings web service
      Meetings.Meetings aService = new Meetings.Meetings();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + MeetingsServiceName;

      aService.SetAttendeeResponse(AttendeeEmail, RecurrenceId, MeetingID, Sequence, OrganizerCriticalChange, AttendeeCriticalChange, (Meetings.AttendeeResponse)AttendeeResponse);
      aService.Dispose();
    }

    /// <summary>
    /// Retitles the workspace at SharePointHost.
    /// </summary>
    public static void MeetingsSetWorkspaceTitle(string Title)
    {
      // Invoke Meetings web service
      Meetings.Meetings aService = new Meetings.Meetings();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + MeetingsServiceName;

      aService.SetWorkspaceTitle(Title);
      aService.Dispose();
    }

    /// <summary>
    /// Sends the same meeting fields as MeetingsAddMeeting except the organizer email.
    /// </summary>
    public static void MeetingsUpdateMeeting(string MeetingID, uint Sequence, DateTime DateStamp, string Title, string Location, DateTime StartDate, DateTime EndDate, bool NonGeorgian)
    {
      // Invoke Meetings web service
      Meetings.Meetings aService = new Meetings.Meetings();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + MeetingsServiceName;

      aService.UpdateMeeting(MeetingID, Sequence, DateStamp, Title, Location, StartDate, EndDate, NonGeorgian);
      aService.Dispose();
    }

    /// <summary>
    /// Reads the whole iCal file as text, the same way MeetingsAddMeetingFromICal does, and sends
    /// it with IgnoreAttendees.
    /// </summary>
    public static System.Xml.XmlNode MeetingsUpdateMeetingFromICal(string ICalFileName, bool IgnoreAttendees)
    {
      // Invoke Meetings web service
      Meetings.Meetings aService = new Meetings.Meetings();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + MeetingsServiceName;

      System.IO.StreamReader aReader = new System.IO.StreamReader(ICalFileName, true);
      string ical = aReader.ReadToEnd();
      aReader.Close();

      System.Xml.XmlNode returnNode = aService.UpdateMeetingFromICal(ical, IgnoreAttendees);
      aService.Dispose();

      return returnNode;
    }

    // 5.18 Lists
    public static string ListsAddAttachment(string ListName, string ListItemID, string FileName)
    {
      // Invoke Lists web service
      Lists.Lists aService = new Lists.Lists();
      // Every Lists wrapper targets SharePointHost joined to the Lists service path.
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + ListsServiceName;

      // The whole file is read into memory before the call, and a missing file throws here before
      // any request is made.
      System.IO.FileStream aFileStream = new System.IO.FileStream(FileName, System.IO.FileMode.Open);
      byte[] body = new byte[aFileStream.Length];
      aFileStream.Read(body, 0, body.Length);
      aFileStream.Close();

      // The file's name without its folder is passed as the attachment name; the reply string is
      // returned as is.
      string returnString = aService.AddAttachment(ListName, ListItemID, System.IO.Path.GetFileName(FileName), body);
      aService.Dispose();

      return returnString;
    }

    /// <summary>
    /// TemplateID is forwarded as an int.
    /// </summary>
    public static System.Xml.XmlNode ListsAddList(string ListName, string Desctiption, int TemplateID)
    {
      // Invoke Lists web service
      Lists.Lists aService = new Lists.Lists();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + ListsServiceName;

      System.Xml.XmlNode returnNode = aService.AddList(ListName, Desctiption, TemplateID);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// AttachmentUrl names the attachment to remove from ListItemID.
    /// </summary>
    public static void ListsDeleteAttachment(string ListName, string ListItemID, string AttachmentUrl)
    {
      // Invoke Lists web service
      Lists.Lists aService = new Lists.Lists();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + ListsServiceName;

      aService.DeleteAttachment(ListName, ListItemID, AttachmentUrl);
      aService.Dispose();
    }

    /// <summary>
    /// Deletes ListName and returns nothing.
    /// </summary>
    public static void ListsDeleteList(string ListName)
    {
      // Invoke Lists web service
      Lists.Lists aService = new Lists.Lists();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + ListsServiceName;

      aService.DeleteList(ListName);
      aService.Dispose();
    }

    /// <summary>
    /// Returns the service's attachment node for one item, whereas SiteDataGetAttachments builds
    /// its own document.
    /// </summary>
    public static System.Xml.XmlNode ListsGetAttachmentCollection(string ListName, string ListItemID)
    {
      // Invoke Lists web service
      Lists.Lists aService = new Lists.Lists();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + ListsServiceName;

      System.Xml.XmlNode returnNode = aService.GetAttachmentCollection(ListName, ListItemID);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Returns the list schema node as received.
    /// </summary>
    public static System.Xml.XmlNode ListsGetList(string ListName)
    {
      // Invoke Lists web service
      Lists.Lists aService = new Lists.Lists();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + ListsServiceName;

      System.Xml.XmlNode returnNode = aService.GetList(ListName);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// ViewName picks the view returned together with the list.
    /// </summary>
    public static System.Xml.XmlNode ListsGetListAndView(string ListName, string ViewName)
    {
      // Invoke Lists web service
      Lists.Lists aService = new Lists.Lists();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + ListsServiceName;

      System.Xml.XmlNode returnNode = aService.GetListAndView(ListName, ViewName);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Returns all lists of the web at SharePointHost.
    /// </summary>
    public static System.Xml.XmlNode ListsGetListCollection()
    {
      // Invoke Lists web service
      Lists.Lists aService = new Lists.Lists();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + ListsServiceName;

      System.Xml.XmlNode returnNode = aService.GetListCollection();
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Since is a string forwarded unchanged, and Contains is a node forwarded as given.
    /// </summary>
    public static System.Xml.XmlNode ListsGetListItemChanges(string ListName, System.Xml.XmlNode ViewFields, string Since, System.Xml.XmlNode Contains)
    {
      // Invoke Lists web service
      Lists.Lists aService = new Lists.Lists();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + ListsServiceName;

      System.Xml.XmlNode returnNode = aService.GetListItemChanges(ListName, ViewFields, Since, Contains);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// RowLimit is a string here, unlike SiteDataGetListItems, which takes a uint.
    /// </summary>
    public static System.Xml.XmlNode ListsGetListItems(string ListName, string ViewGUID, System.Xml.XmlNode Query, System.Xml.XmlNode ViewFields, string RowLimit, System.Xml.XmlNode QueryOptions)
    {
      // Invoke Lists web service
      Lists.Lists aService = new Lists.Lists();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + ListsServiceName;

      System.Xml.XmlNode returnNode = aService.GetListItems(ListName, ViewGUID, Query, ViewFields, RowLimit, QueryOptions);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// ListVersion is forwarded as a string.
    /// </summary>
    public static System.Xml.XmlNode ListsUpdateList(string ListName, System.Xml.XmlNode ListProperties, System.Xml.XmlNode NewFields, System.Xml.XmlNode UpdateFields, System.Xml.XmlNode DeleteFields, string ListVersion)
    {
      // Invoke Lists web service
      Lists.Lists aService = new Lists.Lists();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + ListsServiceName;

      System.Xml.XmlNode returnNode = aService.UpdateList(ListName, ListProperties, NewFields, UpdateFields, DeleteFields, ListVersion);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Updates is sent as is, and the reply node is returned unparsed.
    /// </summary>
    public static System.Xml.XmlNode ListsUpdateListItems(string ListName, System.Xml.XmlNode Updates)
    {
      // Invoke Lists web service
      Lists.Lists aService = new Lists.Lists();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + ListsServiceName;

      System.Xml.XmlNode returnNode = aService.UpdateListItems(ListName, Updates);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Overload taking a Batch: the result of its GetXML() call goes to the node-based overload
    /// above, and noError is derived from the reply text.
    /// </summary>
    public static System.Xml.XmlNode ListsUpdateListItems(string ListName, Batch updates, out bool noError)
    {
      System.Xml.XmlNode result = ListsUpdateListItems(ListName, updates.GetXML());
      // True when at least one row carries the success code and no row carries another code, so
      // one failed row among successful ones counts as an error. The success code is matched as
      // plain text; the same code written with different spacing or letter case would not match.
      noError = result.InnerXml.Contains("<ErrorCode>0x00000000</ErrorCode>")
        && result.SelectNodes(".//*[local-name()='ErrorCode'][. != '0x00000000']").Count == 0;
      return result;
    }

    // 5.19 UserGroup

    public static void UserGroupAddGroup(string GroupName, string OwnerIdentifier, string OwnerType, string DefaultUserLoginName, string Description)
    {
      // Invoke _vti_bin/UserGroup.asmx web service
      UsersAndGroups.UserGroup aService = new UsersAndGroups.UserGroup();
      // The UserGroup wrappers use a literal service path equal to UserGroupServiceName.
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + "_vti_bin/UserGroup.asmx";

      aService.AddGroup(GroupName, OwnerIdentifier, OwnerType, DefaultUserLoginName, Description);
      aService.Dispose();
    }

    /// <summary>
    /// Adds GroupName to RoleName.
    /// </summary>
    public static void UserGroupAddGroupToRole(string RoleName, string GroupName)
    {
      // Invoke _vti_bin/UserGroup.asmx web service
      UsersAndGroups.UserGroup aService = new UsersAndGroups.UserGroup();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + "_vti_bin/UserGroup.asmx";

      aService.AddGroupToRole(RoleName, GroupName);
      aService.Dispose();
    }

    /// <summary>
    /// PermissionMask is forwarded as an int.
    /// </summary>
    public static void UserGroupAddRole(string RoleName, string Description, int PermissionMask)
    {
      // Invoke _vti_bin/UserGroup.asmx web service
      UsersAndGroups.UserGroup aService = new UsersAndGroups.UserGroup();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + "_vti_bin/UserGroup.asmx";

      aService.AddRole(RoleName, Description, PermissionMask);
      aService.Dispose();
    }

    /// <summary>
    /// UserInfo is a node the caller builds, listing the users to add to GroupName.
    /// </summary>
    public static void UserGroupAddUserCollectionToGroup(string GroupName, System.Xml.XmlNode UserInfo)
    {
      // Invoke _vti_bin/UserGroup.asmx web service
      UsersAndGroups.UserGroup aService = new UsersAndGroups.UserGroup();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + "_vti_bin/UserGroup.asmx";

      aService.AddUserCollectionToGroup(GroupName, UserInfo);
      aService.Dispose();
    }

    /// <summary>
    /// The same as the group version, but adds the listed users to RoleName.
    /// </summary>
    public static void UserGroupAddUserCollectionToRole(string RoleName, System.Xml.XmlNode UserInfo)
    {
      // Invoke _vti_bin/UserGroup.asmx web service
      UsersAndGroups.UserGroup aService = new UsersAndGroups.UserGroup();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + "_vti_bin/UserGroup.asmx";

      aService.AddUserCollectionToRole(RoleName, UserInfo);
      aService.Dispose();
    }

    /// <summary>
    /// Adds one user to GroupName, with name, login, email and notes as strings.
    /// </summary>
    public static void UserGroupAddUserToGroup(string GroupName, string UserName, string UserLoginName, string UserEmail, string UserNotes)
    {
      // Invoke _vti_bin/UserGroup.asmx web service
      UsersAndGroups.UserGroup aService = new UsersAndGroups.UserGroup();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + "_vti_bin/UserGroup.asmx";

      aService.AddUserToGroup(GroupName, UserName, UserLoginName, UserEmail, UserNotes);
      aService.Dispose();
    }

    /// <summary>
    /// Adds one user to RoleName, with the same string arguments as the group version.
    /// </summary>
    public static void UserGroupAddUserToRole(string RoleName, string UserName, string UserLoginName, string UserEmail, string UserNotes)
    {
      // Invoke _vti_bin/UserGroup.asmx web service
      UsersAndGroups.UserGroup aService = new UsersAndGroups.UserGroup();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + "_vti_bin/UserGroup.asmx";

      aService.AddUserToRole(RoleName, UserName, UserLoginName, UserEmail, UserNotes);
      aService.Dispose();
    }

    /// <summary>
    /// Returns the users of the web at SharePointHost as a node.
    /// </summary>
    public static System.Xml.XmlNode UserGroupGetAllUserCollectionFromWeb()
    {
      // Invoke _vti_bin/UserGroup.asmx web service
      UsersAndGroups.UserGroup aService = new UsersAndGroups.UserGroup();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + "_vti_bin/UserGroup.asmx";

      System.Xml.XmlNode returnNode = aService.GetAllUserCollectionFromWeb();
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// GroupNames is a node listing the groups requested.
    /// </summary>
    public static System.Xml.XmlNode UserGroupGetGroupCollection(System.Xml.XmlNode GroupNames)
    {
      // Invoke _vti_bin/UserGroup.asmx web service
      UsersAndGroups.UserGroup aService = new UsersAndGroups.UserGroup();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + "_vti_bin/UserGroup.asmx";

      System.Xml.XmlNode returnNode = aService.GetGroupCollection(GroupNames);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Returns the groups in RoleName.
    /// </summary>
    public static System.Xml.XmlNode UserGroupGetGroupCollectionFromRole(string RoleName)
    {
      // Invoke _vti_bin/UserGroup.asmx web service
      UsersAndGroups.UserGroup aService = new UsersAndGroups.UserGroup();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + "_vti_bin/UserGroup.asmx";

      System.Xml.XmlNode returnNode = aService.GetGroupCollectionFromRole(RoleName);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Returns the groups of the site at SharePointHost.
    /// </summary>
    public static System.Xml.XmlNode UserGroupGetGroupCollectionFromSite()
    {
      // Invoke _vti_bin/UserGroup.asmx web service
      UsersAndGroups.UserGroup aService = new UsersAndGroups.UserGroup();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + "_vti_bin/UserGroup.asmx";

      System.Xml.XmlNode returnNode = aService.GetGroupCollectionFromSite();
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Returns the groups that UserLoginName belongs to.
    /// </summary>
    public static System.Xml.XmlNode UserGroupGetGroupCollectionFromUser(string UserLoginName)
    {
      // Invoke _vti_bin/UserGroup.asmx web service
      UsersAndGroups.UserGroup aService = new UsersAndGroups.UserGroup();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + "_vti_bin/UserGroup.asmx";

      System.Xml.XmlNode returnNode = aService.GetGroupCollectionFromUser(UserLoginName);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Returns the groups of the web at SharePointHost.
    /// </summary>
    public static System.Xml.XmlNode UserGroupGetGroupCollectionFromWeb()
    {
      // Invoke _vti_bin/UserGroup.asmx web service
      UsersAndGroups.UserGroup aService = new UsersAndGroups.UserGroup();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + "_vti_bin/UserGroup.asmx";

      System.Xml.XmlNode returnNode = aService.GetGroupCollectionFromWeb();
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Returns details of one group.
    /// </summary>
    public static System.Xml.XmlNode UserGroupGetGroupInfo(string GroupName)
    {
      // Invoke _vti_bin/UserGroup.asmx web service
      UsersAndGroups.UserGroup aService = new UsersAndGroups.UserGroup();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + "_vti_bin/UserGroup.asmx";

      System.Xml.XmlNode returnNode = aService.GetGroupInfo(GroupName);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// RoleNames is a node listing the roles requested.
    /// </summary>
    public static System.Xml.XmlNode UserGroupGetRoleCollection(System.Xml.XmlNode RoleNames)
    {
      // Invoke _vti_bin/UserGroup.asmx web service
      UsersAndGroups.UserGroup aService = new UsersAndGroups.UserGroup();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + "_vti_bin/UserGroup.asmx";

      System.Xml.XmlNode returnNode = aService.GetRoleCollection(RoleNames);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Returns the roles assigned to GroupName.
    /// </summary>
    public static System.Xml.XmlNode UserGroupGetRoleCollectionFromGroup(string GroupName)
    {
      // Invoke _vti_bin/UserGroup.asmx web service
      UsersAndGroups.UserGroup aService = new UsersAndGroups.UserGroup();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + "_vti_bin/UserGroup.asmx";

      System.Xml.XmlNode returnNode = aService.GetRoleCollectionFromGroup(GroupName);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Returns the roles held by UserLoginName.
    /// </summary>
    public static System.Xml.XmlNode UserGroupGetRoleCollectionFromUser(string UserLoginName)
    {
      // Invoke _vti_bin/UserGroup.asmx web service
      UsersAndGroups.UserGroup aService = new UsersAndGroups.UserGroup();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + "_vti_bin/UserGroup.asmx";

      System.Xml.XmlNode returnNode = aService.GetRoleCollectionFromUser(UserLoginName);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Returns the roles of the web at SharePointHost.
    /// </summary>
    public static System.Xml.XmlNode UserGroupGetRoleCollectionFromWeb()
    {
      // Invoke _vti_bin/UserGroup.asmx web service
      UsersAndGroups.UserGroup aService = new UsersAndGroups.UserGroup();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + "_vti_bin/UserGroup.asmx";

      System.Xml.XmlNode returnNode = aService.GetRoleCollectionFromWeb();
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Returns details of one role.
    /// </summary>
    public static System.Xml.XmlNode UserGroupGetRoleInfo(string RoleName)
    {
      // Invoke _vti_bin/UserGroup.asmx web service
      UsersAndGroups.UserGroup aService = new UsersAndGroups.UserGroup();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + "_vti_bin/UserGroup.asmx";

      System.Xml.XmlNode returnNode = aService.GetRoleInfo(RoleName);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// UserLonginNames is a node listing the logins to look up.
    /// </summary>
    public static System.Xml.XmlNode UserGroupGetUserCollection(System.Xml.XmlNode UserLonginNames)
    {
      // Invoke _vti_bin/UserGroup.asmx web service
      UsersAndGroups.UserGroup aService = new UsersAndGroups.UserGroup();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + "_vti_bin/UserGroup.asmx";

      System.Xml.XmlNode returnNode = aService.GetUserCollection(UserLonginNames);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Returns the users in RoleName.
    /// </summary>
    public static System.Xml.XmlNode UserGroupGetUserCollectionFromRole(string RoleName)
    {
      // Invoke _vti_bin/UserGroup.asmx web service
      UsersAndGroups.UserGroup aService = new UsersAndGroups.UserGroup();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + "_vti_bin/UserGroup.asmx";

      System.Xml.XmlNode returnNode = aService.GetUserCollectionFromRole(RoleName);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Returns the users in GroupName.
    /// </summary>
    public static System.Xml.XmlNode UserGroupGetUserCollectionFromGroup(string GroupName)
    {
      // Invoke _vti_bin/UserGroup.asmx web service
      UsersAndGroups.UserGroup aService = new UsersAndGroups.UserGroup();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + "_vti_bin/UserGroup.asmx";

      System.Xml.XmlNode returnNode = aService.GetUserCollectionFromGroup(GroupName);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Returns the users of the site at SharePointHost.
    /// </summary>
    public static System.Xml.XmlNode UserGroupGetUserCollectionFromSite()
    {
      // Invoke _vti_bin/UserGroup.asmx web service
      UsersAndGroups.UserGroup aService = new UsersAndGroups.UserGroup();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + "_vti_bin/UserGroup.asmx";

      System.Xml.XmlNode returnNode = aService.GetUserCollectionFromSite();
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Returns the users of the web at SharePointHost.
    /// </summary>
    public static System.Xml.XmlNode UserGroupGetUserCollectionFromWeb()
    {
      // Invoke _vti_bin/UserGroup.asmx web service
      UsersAndGroups.UserGroup aService = new UsersAndGroups.UserGroup();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + "_vti_bin/UserGroup.asmx";

      System.Xml.XmlNode returnNode = aService.GetUserCollectionFromWeb();
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Returns details of one login.
    /// </summary>
    public static System.Xml.XmlNode UserGroupGetUserInfo(string UserLoginName)
    {
      // Invoke _vti_bin/UserGroup.asmx web service
      UsersAndGroups.UserGroup aService = new UsersAndGroups.UserGroup();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + "_vti_bin/UserGroup.asmx";

      System.Xml.XmlNode returnNode = aService.GetUserInfo(UserLoginName);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Email is a node; the reply maps each address to a login.
    /// </summary>
    public static System.Xml.XmlNode UserGroupGetUserLoginFromEmail(System.Xml.XmlNode Email)
    {
      // Invoke _vti_bin/UserGroup.asmx web service
      UsersAndGroups.UserGroup aService = new UsersAndGroups.UserGroup();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + "_vti_bin/UserGroup.asmx";

      System.Xml.XmlNode returnNode = aService.GetUserLoginFromEmail(Email);
      aService.Dispose();

      return returnNode;
    }

    /// <summary>
    /// Removes GroupName and returns nothing.
    /// </summary>
    public static void UserGroupRemoveGroup(string GroupName)
    {
      // Invoke _vti_bin/UserGroup.asmx web service
      UsersAndGroups.UserGroup aService = new UsersAndGroups.UserGroup();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + "_vti_bin/UserGroup.asmx";

      aService.RemoveGroup(GroupName);
      aService.Dispose();
    }

    /// <summary>
    /// Removes RoleName and returns nothing.
    /// </summary>
    public static void UserGroupRemoveRole(string RoleName)
    {
      // Invoke _vti_bin/UserGroup.asmx web service
      UsersAndGroups.UserGroup aService = new UsersAndGroups.UserGroup();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + "_vti_bin/UserGroup.asmx";

      aService.RemoveRole(RoleName);
      aService.Dispose();
    }

    /// <summary>
    /// Takes the group out of the role; both names are forwarded.
    /// </summary>
    public static void UserGroupRemoveGroupFromRole(string RoleName, string GroupName)
    {
      // Invoke _vti_bin/UserGroup.asmx web service
      UsersAndGroups.UserGroup aService = new UsersAndGroups.UserGroup();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + "_vti_bin/UserGroup.asmx";

      aService.RemoveGroupFromRole(RoleName, GroupName);
      aService.Dispose();
    }

    /// <summary>
    /// UserLoginNames is a node listing the logins removed from GroupName in one call.
    /// </summary>
    public static void UserGroupRemoveUserCollectionFromGroup(string GroupName, System.Xml.XmlNode UserLoginNames)
    {
      // Invoke _vti_bin/UserGroup.asmx web service
      UsersAndGroups.UserGroup aService = new UsersAndGroups.UserGroup();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + "_vti_bin/UserGroup.asmx";

      aService.RemoveUserCollectionFromGroup(GroupName, UserLoginNames);
      aService.Dispose();
    }

    /// <summary>
    /// The role counterpart of the group removal above.
    /// </summary>
    public static void UserGroupRemoveUserCollectionFromRole(string RoleName, System.Xml.XmlNode UserLoginNames)
    {
      // Invoke _vti_bin/UserGroup.asmx web service
      UsersAndGroups.UserGroup aService = new UsersAndGroups.UserGroup();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + "_vti_bin/UserGroup.asmx";

      aService.RemoveUserCollectionFromRole(RoleName, UserLoginNames);
      aService.Dispose();
    }

    /// <summary>
    /// Removes every listed login from the site in one call.
    /// </summary>
    public static void UserGroupRemoveUserCollectionFromSite(System.Xml.XmlNode UserLoginNames)
    {
      // Invoke _vti_bin/UserGroup.asmx web service
      UsersAndGroups.UserGroup aService = new UsersAndGroups.UserGroup();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + "_vti_bin/UserGroup.asmx";

      aService.RemoveUserCollectionFromSite(UserLoginNames);
      aService.Dispose();
    }

    /// <summary>
    /// Removes one login from GroupName.
    /// </summary>
    public static void UserGroupRemoveUserFromGroup(string GroupName, string UserLoginName)
    {
      // Invoke _vti_bin/UserGroup.asmx web service
      UsersAndGroups.UserGroup aService = new UsersAndGroups.UserGroup();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + "_vti_bin/UserGroup.asmx";

      aService.RemoveUserFromGroup(GroupName, UserLoginName);
      aService.Dispose();
    }

    /// <summary>
    /// Removes one login from RoleName.
    /// </summary>
    public static void UserGroupRemoveUserFromRole(string RoleName, string UserLoginName)
    {
      // Invoke _vti_bin/UserGroup.asmx web service
      UsersAndGroups.UserGroup aService = new UsersAndGroups.UserGroup();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + "_vti_bin/UserGroup.asmx";

      aService.RemoveUserFromRole(RoleName, UserLoginName);
      aService.Dispose();
    }

    /// <summary>
    /// Removes one login from the site.
    /// </summary>
    public static void UserGroupRemoveUserFromSite(string UserLoginName)
    {
      // Invoke _vti_bin/UserGroup.asmx web service
      UsersAndGroups.UserGroup aService = new UsersAndGroups.UserGroup();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + "_vti_bin/UserGroup.asmx";

      aService.RemoveUserFromSite(UserLoginName);
      aService.Dispose();
    }

    /// <summary>
    /// Removes one login from the web.
    /// </summary>
    public static void UserGroupRemoveUserFromWeb(string UserLoginName)
    {
      // Invoke _vti_bin/UserGroup.asmx web service
      UsersAndGroups.UserGroup aService = new UsersAndGroups.UserGroup();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + "_vti_bin/UserGroup.asmx";

      aService.RemoveUserFromWeb(UserLoginName);
      aService.Dispose();
    }

    /// <summary>
    /// Renames the group via OldGroupName and NewGroupName, and sets owner and description in the
    /// same call.
    /// </summary>
    public static void UserGroupUpdateGroupInfo(string OldGroupName, string NewGroupName, string OwnerIdentifier, string OwnerType, string Description)
    {
      // Invoke _vti_bin/UserGroup.asmx web service
      UsersAndGroups.UserGroup aService = new UsersAndGroups.UserGroup();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + "_vti_bin/UserGroup.asmx";

      aService.UpdateGroupInfo(OldGroupName, NewGroupName, OwnerIdentifier, OwnerType, Description);
      aService.Dispose();
    }

    /// <summary>
    /// Renames the role and sets its description and int mask in one call.
    /// </summary>
    public static void UserGroupUpdateRoleInfo(string OldRoleName, string NewRoleName, string Description, int PermissionMask)
    {
      // Invoke _vti_bin/UserGroup.asmx web service
      UsersAndGroups.UserGroup aService = new UsersAndGroups.UserGroup();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + "_vti_bin/UserGroup.asmx";

      aService.UpdateRoleInfo(OldRoleName, NewRoleName, Description, PermissionMask);
      aService.Dispose();
    }

    /// <summary>
    /// Updates the name, email and notes stored for UserLoginName.
    /// </summary>
    public static void UserGroupUpdateUserInfo(string UserLoginName, string UserName, string UserEmail, string UserNotes)
    {
      // Invoke _vti_bin/UserGroup.asmx web service
      UsersAndGroups.UserGroup aService = new UsersAndGroups.UserGroup();
      aService.Credentials = LoginCredential;
      aService.Url = SharePointHost + "_vti_bin/UserGroup.asmx";

      aService.UpdateUserInfo(UserLoginName, UserName, UserEmail, UserNotes);
      aService.Dispose();
    }
  }
}
