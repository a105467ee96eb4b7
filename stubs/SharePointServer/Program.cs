/*
 * Stand-in for a SharePoint server on this machine: the SOAP 1.1 web services under
 * _vti_bin/*.asmx and _vti_adm/admin.asmx that the 002 library (ObdaRa.Shared.SharePointServices)
 * calls, served by an HTTP listener on 127.0.0.1 (port 28439 unless one is given). It holds one
 * small site in memory (lists with their fields, items and attachment bytes, the folders and files
 * of the libraries with each file's versions, one alert per list, the root web and the sub-webs
 * that CreateSite adds, site and list templates, users, groups and roles, the web's permissions,
 * each list's permissions and views, the web parts of its page default.aspx, and the document and
 * meeting workspaces made below it with their members, folders, documents, list data, meetings and
 * attendees' responses)
 * and answers each operation of the table below with a body built from that site and from the
 * request, in the element names and namespaces of the real services. The writes change the site
 * and the reads show it; a workspace's services answer at its own address. An operation that is
 * not in the table, or names a list, item, file, folder, version, web, page, user, group, role,
 * view, web part or workspace the site lacks, gets a SOAP fault.
 * Usage: SharePointServer [port]; under Mono: mono SharePointServer.exe [port]. Ctrl+C ends it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Xml;

namespace SharePointServer
{
    static class Program
    {
        const int defaultPort = 28439;
        const string soapNs = "http://schemas.microsoft.com/sharepoint/soap/";
        const string modified = "2024-05-06T10:00:00Z";
        const string webId = "{6c0c7b55-51f0-4a4e-9a2b-3f1d2e8c0a01}";

        /// <summary>The message namespace of each service, by the file name of its path.</summary>
        static readonly Dictionary<string, string> namespaces = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "admin.asmx", soapNs }, { "Alerts.asmx", soapNs + "2002/1/alerts/" }, { "DspSts.asmx", "http://schemas.microsoft.com/sharepoint/dsp" },
            { "DWS.asmx", soapNs + "dws/" }, { "Forms.asmx", soapNs }, { "Imaging.asmx", soapNs + "ois/" }, { "Lists.asmx", soapNs },
            { "Meetings.asmx", soapNs + "meetings/" }, { "Permissions.asmx", soapNs + "directory/" }, { "SiteData.asmx", soapNs },
            { "Sites.asmx", soapNs }, { "UserGroup.asmx", soapNs + "directory/" }, { "Versions.asmx", soapNs },
            { "Views.asmx", soapNs }, { "WebPartPages.asmx", "http://microsoft.com/sharepoint/webpartpages" }, { "Webs.asmx", soapNs },
        };

        /// <summary>What a list and the web share: the title, the time of the last write that changed it, and the permissions on it.</summary>
        class SpObject
        {
            public string Title, Modified = modified;
            public List<Permission> Permissions = new List<Permission> { new Permission { Type = "group", MemberId = "3", Mask = "1011028719" } };
        }

        class SpList : SpObject
        {
            public string Id, Template;
            public List<Dictionary<string, string>> Items = new List<Dictionary<string, string>>();
            public int LastId;
            public List<SpView> Views = new List<SpView> { NewView("All Items", "HTML", true) };
            public string Description = "";
            public bool AlertDeleted;
            public Dictionary<string, string> Fields = new Dictionary<string, string> { { "ID", "Counter" }, { "Title", "Text" } };
            // Attachment bytes by "item ID/file name"; the versions of each file (the last one current) by its item ID.
            public Dictionary<string, byte[]> Attachments = new Dictionary<string, byte[]>();
            public Dictionary<string, SortedDictionary<int, byte[]>> Versions = new Dictionary<string, SortedDictionary<int, byte[]>>();
            // The upload time of each version by "item ID/version"; the seeded ones at the site's time.
            public Dictionary<string, string> Uploaded = new Dictionary<string, string>();
        }

        static readonly List<SpList> lists = new List<SpList>
        {
            new SpList { Id = "{2f8a3d61-0b7e-4c55-8e1a-6d0f9b7c1a10}", Title = "Coach Documents", Template = "101", LastId = 1,
                Items = { new Dictionary<string, string> { { "ID", "1" }, { "Title", "Season plan" }, { "FileLeafRef", "Season plan.uca" }, { "FileDirRef", "" }, { "FSObjType", "0" } } },
                Versions = { { "1", new SortedDictionary<int, byte[]> { { 1, Encoding.UTF8.GetBytes("Season plan, first draft") }, { 2, Encoding.UTF8.GetBytes("Season plan") } } } } },
            new SpList { Id = "{9b1e4c72-3a5d-4f60-b2c8-1e7d5a9f2b20}", Title = "Training Plans", Template = "100", LastId = 2, Items =
            {
                new Dictionary<string, string> { { "ID", "1" }, { "Title", "Warm-up" } },
                new Dictionary<string, string> { { "ID", "2" }, { "Title", "Passing drill" } },
            } },
            new SpList { Id = "{4d7c2b83-6e1f-4a90-a3d5-8c2b6e0f3c30}", Title = "Team Pictures", Template = "109" },
        };

        // ID, name, login, e-mail, notes of each user of the site; groups, roles and workspaces hold these rows.
        static readonly List<string[]> users = new List<string[]> { new[] { "1", "Anna Berg", @"COACH\aberg", "aberg@example.org", "" }, new[] { "2", "Tom Lind", @"COACH\tlind", "tlind@example.org", "" } };

        /// <summary>A group of the site: its owner (a user's or a group's ID) and its members.</summary>
        class SpGroup
        {
            public string Id, Name, Description, OwnerId;
            public bool OwnerIsUser;
            public List<string[]> Users = new List<string[]>();
        }

        /// <summary>A role of the web (a permission level): its mask, and the users and groups that hold it.</summary>
        class SpRole
        {
            public string Id, Name, Description, Mask;
            public List<string[]> Users = new List<string[]>();
            public List<SpGroup> Groups = new List<SpGroup>();
        }

        static readonly List<SpGroup> groups = new List<SpGroup>
        {
            new SpGroup { Id = "3", Name = "Coaches", Description = "The coaches of the club", OwnerId = "1", OwnerIsUser = true, Users = { users[0], users[1] } },
        };
        static readonly List<SpRole> roles = new List<SpRole>
        {
            new SpRole { Id = "1073741826", Name = "Reader", Description = "Can view only", Mask = "138612833" },
            new SpRole { Id = "1073741827", Name = "Contributor", Description = "Can view, add, update and delete", Mask = "1011028719", Users = { users[0], users[1] }, Groups = { groups[0] } },
        };
        // Users and groups share one series of IDs; roles have their own.
        static int lastMemberId = 3, lastRoleId = 1073741827;

        /// <summary>A permission on a list or the web: the member's kind ("user", "group" or "role"), its ID and its mask.</summary>
        class Permission
        {
            public string Type, MemberId, Mask;
        }

        /// <summary>
        /// A view of a list: its page's file name, its attributes (Name is its ID) and its parts (Query,
        /// ViewFields, RowLimit, the HTML parts …) as XML, by element name.
        /// </summary>
        class SpView
        {
            public string File;
            public Dictionary<string, string> Attrs = new Dictionary<string, string>();
            public Dictionary<string, string> Parts = new Dictionary<string, string>();
        }

        static readonly string[] viewParts = { "Query", "ViewFields", "RowLimit", "Aggregations", "Formats" };
        static readonly string[] htmlParts = { "Toolbar", "ViewHeader", "ViewBody", "ViewFooter", "ViewEmpty", "RowLimitExceeded" };

        /// <summary>The site's web part pages by their address below the site, each with its web parts' XML by storage key.</summary>
        static readonly Dictionary<string, Dictionary<Guid, string>> pages = new Dictionary<string, Dictionary<Guid, string>>(StringComparer.OrdinalIgnoreCase)
        {
            { "default.aspx", new Dictionary<Guid, string>() },
        };

        /// <summary>
        /// A document or meeting workspace below the site: its address (ending in "/"), title, members,
        /// folders of Shared Documents, documents (ID, name), the items of its lists and its meetings.
        /// </summary>
        class SpWorkspace
        {
            public string Url, Title;
            public bool IsMeeting;
            public List<string[]> Members = new List<string[]>();
            public List<string> Folders = new List<string> { "Shared Documents" };
            public List<string[]> Documents = new List<string[]>();
            public Dictionary<string, List<Dictionary<string, string>>> Data = new Dictionary<string, List<Dictionary<string, string>>>
            {
                { "Tasks", new List<Dictionary<string, string>>() }, { "Links", new List<Dictionary<string, string>>() },
            };
            public int LastId;
            public List<SpMeeting> Meetings = new List<SpMeeting>();
        }

        /// <summary>A meeting: its fields (UID, InstanceID, Title, Location, Start, End, Sequence, Organizer) and each attendee's response by e-mail.</summary>
        class SpMeeting
        {
            public Dictionary<string, string> Fields = new Dictionary<string, string>();
            public Dictionary<string, string> Responses = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public bool Removed;
        }

        static readonly List<SpWorkspace> workspaces = new List<SpWorkspace>();

        // Site-relative URL, title and description of the site's root web and of each sub-web, with the sub-web's time of creation (CreateSite adds one, DeleteSite removes it).
        static readonly string[] rootWeb = { "", "Coach Site", "Team site of the coaches" };
        static readonly List<string[]> webs = new List<string[]> { new[] { "training", "Training", "Training sessions of the team", modified } };
        // The root web's last change (a write to its lists or sub-webs) and its own permissions.
        static readonly SpObject web = new SpObject { Title = rootWeb[1] };

        // ID, title, name, description, image of each site template, and type, name, title of each list template (language 1033).
        static readonly string[][] siteTemplates = { new[] { "1", "Team Site", "STS#0", "A site for teams", "stsprev.png" }, new[] { "2", "Meeting Workspace", "MPS#0", "A site for meetings", "mwsprev.png" } };
        static readonly string[][] listTemplates = { new[] { "100", "custlist", "Custom List" }, new[] { "101", "doclib", "Document Library" }, new[] { "109", "piclib", "Picture Library" } };

        /// <summary>One request: the service, the operation, the element that holds the arguments.</summary>
        class Call
        {
            public string Host, Service, Operation;
            /// <summary>The web the request went to: its path below the site, "" for the site itself.</summary>
            public string Web;
            public XmlElement Body;

            public XmlElement Element(string name)
            {
                return Body.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == name);
            }

            public string Arg(string name)
            {
                XmlElement e = Element(name);
                return (e == null) ? "" : e.InnerText;
            }

            /// <summary>The list named by the argument, by title or ID; a fault if the site lacks it.</summary>
            public SpList List(string name)
            {
                string key = Arg(name);
                SpList list = lists.FirstOrDefault(l => String.Equals(l.Title, key, StringComparison.OrdinalIgnoreCase) || String.Equals(l.Id, key, StringComparison.OrdinalIgnoreCase));
                if (list == null)
                    throw new SoapFault("List does not exist: " + key);
                return list;
            }

            /// <summary>Wraps content in the operation's Result element.</summary>
            public string Result(string content)
            {
                return "<" + Operation + "Result>" + content + "</" + Operation + "Result>";
            }
        }

        class SoapFault : Exception
        {
            public SoapFault(string message) : base(message) { }
        }

        /// <summary>
        /// "service operation" -> the content of the operation's response element. Alerts get IDs of
        /// their own, made from their list's ID.
        /// </summary>
        static readonly Dictionary<string, Func<Call, string>> answers = new Dictionary<string, Func<Call, string>>(StringComparer.OrdinalIgnoreCase)
        {
            { "admin.asmx CreateSite", CreateSite },
            { "admin.asmx DeleteSite", c => webs.Remove(Web(c, c.Arg("Url"))) ? Changed(web) : throw new SoapFault("The root web is not a site of its own: " + c.Arg("Url")) },
            { "admin.asmx GetLanguages", c => c.Result("<Languages><LCID>1033</LCID></Languages>") },
            { "admin.asmx RefreshConfigCache", c => Guid.TryParse(c.Arg("VirtualServerId"), out Guid id) ? "" : throw new SoapFault("Not a virtual server ID: " + c.Arg("VirtualServerId")) },
            { "Alerts.asmx DeleteAlerts", c => c.Result(Join(Args(c, "IDs"), DeleteAlert)) },
            { "Alerts.asmx GetAlerts", c => c.Result(Elements("CurrentUser", users[0][2], "AlertServerName", "127.0.0.1", "AlertServerUrl", c.Host, "AlertServerType", "STS",
                "AlertsManagementUrl", c.Host + "_layouts/MySubs.aspx", "AlertWebTitle", "Coach Site", "NewAlertUrl", c.Host + "_layouts/SubNew.aspx", "AlertWebId", webId)
                + "<Alerts>" + Join(lists.Where(l => !l.AlertDeleted), l => "<Alert>" + Elements("Id", AlertId(l), "Title", l.Title, "Active", "true", "EventType", "All",
                    "AlertForTitle", l.Title, "AlertForUrl", c.Host + "Lists/" + l.Title, "EditAlertUrl", c.Host + "_layouts/SubEdit.aspx") + "</Alert>") + "</Alerts>") },
            { "DWS.asmx CanCreateDwsUrl", c => c.Result(SecurityElement.Escape(Elements("Result", FreeUrl(c, c.Arg("url"))))) },
            { "DWS.asmx CreateDws", CreateDws },
            { "DWS.asmx CreateFolder", DwsFolder },
            { "DWS.asmx DeleteDws", c => { workspaces.Remove(Workspace(c)); return c.Result(dwsDone); } },
            { "DWS.asmx DeleteFolder", DwsFolder },
            { "DWS.asmx FindDwsDoc", c => { SpWorkspace ws = Workspace(c); return c.Result(SecurityElement.Escape(Elements("Result", c.Host + ws.Url + "Shared Documents/"
                + Named(ws.Documents, d => d[0], c.Arg("id"), "Document")[1]))); } },
            { "DWS.asmx GetDwsData", c => c.Result(SecurityElement.Escape(DwsData(c, Workspace(c)))) },
            { "DWS.asmx GetDwsMetaData", c => { SpWorkspace ws = Workspace(c); return c.Result(SecurityElement.Escape("<Results>" + Elements("SubscribeUrl", c.Host + ws.Url + "_layouts/SubNew.aspx",
                "WorkspaceType", ws.IsMeeting ? "MWS" : "DWS", "Title", ws.Title, "DocUrl", DwsDocument(c, ws), "Minimal", c.Arg("minimal")) + ((c.Arg("minimal") == "true") ? "" : DwsData(c, ws)) + "</Results>")); } },
            { "DWS.asmx RemoveDwsUser", c => { SpWorkspace ws = Workspace(c); ws.Members.Remove(Named(ws.Members, u => u[0], c.Arg("id"), "User")); return c.Result(dwsDone); } },
            { "DWS.asmx RenameDws", c => { Workspace(c).Title = c.Arg("title"); return c.Result(dwsDone); } },
            { "DWS.asmx UpdateDwsData", UpdateDwsData },
            { "Forms.asmx GetForm", c => c.Result(Form(c, c.List("listName"))) },
            { "Forms.asmx GetFormCollection", c => c.Result("<Forms>" + Join(Forms(c.List("listName")), f => "<Form" + Attr("Type", f[0]) + Attr("Url", f[1]) + "/>") + "</Forms>") },
            { "Imaging.asmx CheckSubwebAndList", c =>
                {
                    SpList list = Locate(c, c.Arg("strUrl"), out string path);
                    return c.Result("<Result" + Attr("WebUrl", c.Host) + Attr("ListId", list.Id) + Attr("ListTitle", list.Title) + Attr("Folder", Folder(list, path)) + "/>");
                } },
            { "Imaging.asmx CreateNewFolder", CreateNewFolder },
            { "Imaging.asmx Delete", DeleteFiles },
            { "Imaging.asmx Download", c =>
                {
                    SpList list = c.List("strListName");
                    string folder = Folder(list, c.Arg("strFolder"));
                    if (c.Arg("type") != "0" && c.Arg("fFetchOriginalIfNotAvailable") != "true")
                        throw new SoapFault("The stand-in keeps the original pictures only, no type " + c.Arg("type"));
                    return c.Result("<Files>" + Join(Args(c, "itemFileNames"), n => "<File" + Attr("name", n) + ">" + Convert.ToBase64String(Current(list, FileItem(list, folder, n))) + "</File>") + "</Files>");
                } },
            { "Imaging.asmx GetItemsByIds", c => c.Result(Data(Args(c, "ids").Select(id => Item(c.List("strListName"), id)), null, "")) },
            { "Imaging.asmx GetItemsXMLData", c => c.Result(Data(Args(c, "itemFileNames").Select(n => FileItem(c.List("strListName"), Folder(c.List("strListName"), c.Arg("strFolder")), n)), null, "")) },
            { "Imaging.asmx GetListItems", c => c.Result(Data(Children(c.List("strListName"), Folder(c.List("strListName"), c.Arg("strFolder"))), null, "")) },
            { "Imaging.asmx ListPictureLibrary", c => c.Result(Join(lists.Where(l => l.Template == "109"), l => "<Library" + Attr("name", l.Id) + Attr("title", l.Title) + Attr("guid", l.Id) + Attr("url", l.Title) + "/>")) },
            { "Imaging.asmx Rename", Rename },
            { "Imaging.asmx Upload", Upload },
            { "Lists.asmx AddAttachment", AddAttachment },
            { "Lists.asmx AddList", AddList },
            { "Lists.asmx DeleteAttachment", c => c.List("listName").Attachments.Remove(Item(c.List("listName"), c.Arg("listItemID"))["ID"] + "/" + c.Arg("url").Split('/').Last())
                ? Changed(c.List("listName")) : throw new SoapFault("Attachment does not exist: " + c.Arg("url")) },
            { "Lists.asmx DeleteList", c => { lists.Remove(c.List("listName")); return Changed(web); } },
            { "Lists.asmx GetAttachmentCollection", c => c.Result("<Attachments>" + Join(AttachmentUrls(c, c.List("listName"), c.Arg("listItemID")), u => Elements("Attachment", u)) + "</Attachments>") },
            { "Lists.asmx GetList", c => c.Result(ListXml(c.List("listName"), true)) },
            { "Lists.asmx GetListAndView", c => c.Result("<ListAndView>" + ListXml(c.List("listName"), true) + ViewXml(c.List("listName"), View(c.List("listName"), c), viewParts) + "</ListAndView>") },
            { "Lists.asmx GetListCollection", c => c.Result("<Lists>" + Join(lists, l => ListXml(l, false)) + "</Lists>") },
            { "Lists.asmx GetListItemChanges", c => c.Result("<listitems>" + Data(Where(c.List("listName").Items.Where(i => (c.Arg("since") == "" || Time(Modified(i)) >= Time(c.Arg("since")))), c.Element("contains")),
                c.Element("viewFields"), "") + "</listitems>") },
            { "Lists.asmx GetListItems", ListItems },
            { "Lists.asmx UpdateList", UpdateList },
            { "Lists.asmx UpdateListItems", UpdateListItems },
            { "Meetings.asmx AddMeeting", AddMeeting },
            { "Meetings.asmx AddMeetingFromICal", AddMeeting },
            { "Meetings.asmx CreateWorkspace", CreateWorkspace },
            { "Meetings.asmx DeleteWorkspace", c => { workspaces.Remove(MeetingWorkspace(c)); return ""; } },
            { "Meetings.asmx GetMeetingWorkspaces", c => c.Result("<MeetingWorkspaces>" + Join(workspaces.Where(w => w.IsMeeting && w.Url.StartsWith(c.Web, StringComparison.OrdinalIgnoreCase) && w.Url != c.Web),
                w => "<Workspace" + Attr("Url", c.Host + w.Url.TrimEnd('/')) + Attr("Title", w.Title) + "/>") + "</MeetingWorkspaces>") },
            { "Meetings.asmx GetMeetingsInformation", MeetingsInformation },
            { "Meetings.asmx RemoveMeeting", c => { Meeting(c, c.Arg("uid"), false).Removed = true; return ""; } },
            { "Meetings.asmx RestoreMeeting", c => { Meeting(c, c.Arg("uid"), true).Removed = false; return ""; } },
            { "Meetings.asmx SetAttendeeResponse", c => { Meeting(c, c.Arg("uid"), false).Responses[c.Arg("attendeeEmail")] = c.Arg("response"); return ""; } },
            { "Meetings.asmx SetWorkspaceTitle", c => { MeetingWorkspace(c).Title = c.Arg("title"); return ""; } },
            { "Meetings.asmx UpdateMeeting", UpdateMeeting },
            { "Meetings.asmx UpdateMeetingFromICal", UpdateMeeting },
            { "Permissions.asmx AddPermission", c => ChangePermission(c, "Add", c.Arg("permissionType"), c.Arg("permissionIdentifier"), c.Arg("permissionMask")) },
            { "Permissions.asmx AddPermissionCollection", c => Join(Entries(c, "permissionsInfoXml", "PermissionMask"), e => ChangePermission(c, "Add", e.LocalName,
                e.GetAttribute((e.LocalName == "User") ? "LoginName" : e.LocalName + "Name"), e.GetAttribute("PermissionMask"))) },
            { "Permissions.asmx GetPermissionCollection", c => { SpObject target = PermissionTarget(c); return Wrap(c, "<Permissions>" + Join(target.Permissions, p => PermissionXml(target, p)) + "</Permissions>"); } },
            { "Permissions.asmx RemovePermission", c => ChangePermission(c, "Remove", c.Arg("permissionType"), c.Arg("permissionIdentifier"), "") },
            { "Permissions.asmx RemovePermissionCollection", c => Join(Listed(c, "memberIdsXml", "ID"), id => ChangePermission(c, "Remove", null, id, "")) },
            { "Permissions.asmx UpdatePermission", c => ChangePermission(c, "Update", c.Arg("permissionType"), c.Arg("permissionIdentifier"), c.Arg("permissionMask")) },
            { "SiteData.asmx EnumerateFolder", c =>
                {
                    SpList list = Locate(c, c.Arg("strFolderUrl"), out string path);
                    return Elements("EnumerateFolderResult", "0") + "<vUrls>" + Join(Children(list, Folder(list, path)), i => "<_sFPUrl>" + Elements("Url", c.Host + list.Title + "/" + FilePath(i),
                        "LastModified", Modified(i), "IsFolder", (Field(i, "FSObjType") == "1") ? "true" : "false") + "</_sFPUrl>") + "</vUrls>";
                } },
            { "SiteData.asmx GetAttachments", c => Elements("GetAttachmentsResult", "0") + "<vAttachments>" + Join(AttachmentUrls(c, c.List("strListName"), c.Arg("strItemId")), u => Elements("string", u)) + "</vAttachments>" },
            { "SiteData.asmx GetList", c => Elements("GetListResult", "0") + "<sListMetadata>" + ListMetadata(c.List("strListName"), "Permissions", "") + "</sListMetadata>"
                + "<vProperties>" + Join(c.List("strListName").Fields, f => "<_sProperty>" + Elements("Name", f.Key, "Title", f.Key, "Type", f.Value) + "</_sProperty>") + "</vProperties>" },
            { "SiteData.asmx GetListCollection", c => Elements("GetListCollectionResult", "0") + "<vLists>"
                + Join(lists, l => "<_sList>" + Elements("InternalName", l.Id) + ListMetadata(l, "PermId", l.Id) + "</_sList>") + "</vLists>" },
            { "SiteData.asmx GetListItems", c => Elements("GetListItemsResult", "<xml>" + Data(Where(c.List("strListName").Items, Xml(c.Arg("strQuery"))), Xml(c.Arg("strViewFields")), c.Arg("uRowLimit")) + "</xml>") },
            { "SiteData.asmx GetSite", c => Elements("GetSiteResult", "0") + "<sSiteMetadata>" + Elements("LastModified", web.Modified, "LastModifiedForceRecrawl", web.Modified, "SmallSite", "true",
                "PortalUrl", "", "UserProfileGUID", "", "ValidSecurityInfo", "true") + "</sSiteMetadata><vWebs>" + WebsWithTime(c) + "</vWebs>"
                + Elements("strUsers", Join(users, u => "<User" + Attr("ID", u[0]) + Attr("LoginName", u[2]) + "/>"), "strGroups", Join(groups, g => "<Group" + Attr("ID", g.Id) + Attr("Name", g.Name) + "/>"))
                + "<vGroups>" + Join(groups, g => Elements("string", "<Group" + Attr("ID", g.Id) + ">" + Join(g.Users, u => "<Member" + Attr("ID", u[0]) + "/>") + "</Group>")) + "</vGroups>" },
            { "SiteData.asmx GetSiteAndWeb", c => Elements("GetSiteAndWebResult", "0", "strSite", c.Host, "strWeb", c.Host + WebOf(c, c.Arg("strUrl"))[0]) },
            { "SiteData.asmx GetWeb", c => Elements("GetWebResult", "0") + "<sWebMetadata>" + Elements("WebID", webId, "Title", "Coach Site", "Description", "Team site of the coaches",
                "Author", users[0][2], "Language", "1033", "LastModified", web.Modified, "LastModifiedForceRecrawl", web.Modified, "NoIndex", "False", "ValidSecurityInfo", "true",
                "InheritedSecurity", "false", "AllowAnonymousAccess", "false", "AnonymousViewListItems", "false", "Permissions", "") + "</sWebMetadata>"
                + "<vWebs>" + WebsWithTime(c) + "</vWebs>"
                + "<vLists>" + Join(lists, l => "<_sListWithTime>" + Elements("InternalName", l.Id, "LastModified", l.Modified, "IsEmpty", (l.Items.Count == 0) ? "true" : "false") + "</_sListWithTime>") + "</vLists>"
                + "<vFPUrls>" + Join(lists.Where(l => l.Template != "100"), l => "<_sFPUrl>" + Elements("Url", c.Host + l.Title, "LastModified", l.Modified, "IsFolder", "true") + "</_sFPUrl>") + "</vFPUrls>"
                + Elements("strRoles", "<Roles>" + Join(roles, r => "<Role" + Attr("ID", r.Id) + Attr("Name", r.Name) + "/>") + "</Roles>")
                + "<vRolesUsers>" + Join(roles.SelectMany(r => r.Users.Select(u => "<User" + Attr("ID", u[0]) + Attr("Role", r.Name) + "/>")), a => Elements("string", a)) + "</vRolesUsers>"
                + "<vRolesGroups>" + Join(WebGroups(), g => Elements("string", "<Group" + Attr("ID", g.Id) + Attr("Name", g.Name) + "/>")) + "</vRolesGroups>" },
            { "Sites.asmx GetSiteTemplates", c => Elements("GetSiteTemplatesResult", (c.Arg("LCID") == "1033") ? "0" : throw new SoapFault("No site templates in language " + c.Arg("LCID")))
                + "<TemplateList>" + Join(siteTemplates, t => "<Template" + Attr("ID", t[0]) + Attr("Title", t[1]) + Attr("Name", t[2]) + Attr("IsUnique", "false") + Attr("IsHidden", "false")
                + Attr("Description", t[3]) + Attr("ImageUrl", "/_layouts/images/" + t[4]) + Attr("IsCustom", "false") + "/>") + "</TemplateList>" },
            { "UserGroup.asmx AddGroup", AddGroup },
            { "UserGroup.asmx AddGroupToRole", c => Add(Role(c.Arg("roleName")).Groups, new[] { Group(c.Arg("groupName")) }) },
            { "UserGroup.asmx AddRole", c => Add(roles, new[] { new SpRole { Name = NewName(roles, r => r.Name, c.Arg("roleName"), "Role"), Description = c.Arg("description"),
                Mask = c.Arg("permissionMask"), Id = (++lastRoleId).ToString() } }) },
            { "UserGroup.asmx AddUserCollectionToGroup", c => Add(Group(c.Arg("groupName")).Users, UsersInfo(c)) },
            { "UserGroup.asmx AddUserCollectionToRole", c => Add(Role(c.Arg("roleName")).Users, UsersInfo(c)) },
            { "UserGroup.asmx AddUserToGroup", c => Add(Group(c.Arg("groupName")).Users, new[] { SiteUser(c.Arg("userName"), c.Arg("userLoginName"), c.Arg("userEmail"), c.Arg("userNotes")) }) },
            { "UserGroup.asmx AddUserToRole", c => Add(Role(c.Arg("roleName")).Users, new[] { SiteUser(c.Arg("userName"), c.Arg("userLoginName"), c.Arg("userEmail"), c.Arg("userNotes")) }) },
            { "UserGroup.asmx GetAllUserCollectionFromWeb", c => Users(c, users.Where(u => roles.Any(r => r.Users.Contains(u) || r.Groups.Any(g => g.Users.Contains(u))))) },
            { "UserGroup.asmx GetGroupCollection", c => Groups(c, Listed(c, "groupNamesXml", "GroupName").Select(Group)) },
            { "UserGroup.asmx GetGroupCollectionFromRole", c => Groups(c, Role(c.Arg("roleName")).Groups) },
            { "UserGroup.asmx GetGroupCollectionFromSite", c => Groups(c, groups) },
            { "UserGroup.asmx GetGroupCollectionFromUser", c => { string[] user = User(c.Arg("userLoginName")); return Groups(c, groups.Where(g => g.Users.Contains(user))); } },
            { "UserGroup.asmx GetGroupCollectionFromWeb", c => Groups(c, WebGroups()) },
            { "UserGroup.asmx GetGroupInfo", c => Wrap(c, GroupXml(Group(c.Arg("groupName")))) },
            { "UserGroup.asmx GetRoleCollection", c => Roles(c, Listed(c, "roleNamesXml", "RoleName").Select(Role)) },
            { "UserGroup.asmx GetRoleCollectionFromGroup", c => { SpGroup group = Group(c.Arg("groupName")); return Roles(c, roles.Where(r => r.Groups.Contains(group))); } },
            { "UserGroup.asmx GetRoleCollectionFromUser", c => { string[] user = User(c.Arg("userLoginName")); return Roles(c, roles.Where(r => r.Users.Contains(user))); } },
            { "UserGroup.asmx GetRoleCollectionFromWeb", c => Roles(c, roles) },
            { "UserGroup.asmx GetRoleInfo", c => Wrap(c, RoleXml(Role(c.Arg("roleName")))) },
            { "UserGroup.asmx GetUserCollection", c => Users(c, Listed(c, "userLoginNamesXml", "LoginName").Select(User)) },
            { "UserGroup.asmx GetUserCollectionFromGroup", c => Users(c, Group(c.Arg("groupName")).Users) },
            { "UserGroup.asmx GetUserCollectionFromRole", c => Users(c, Role(c.Arg("roleName")).Users) },
            { "UserGroup.asmx GetUserCollectionFromSite", c => Users(c, users) },
            { "UserGroup.asmx GetUserCollectionFromWeb", c => Users(c, users.Where(u => roles.Any(r => r.Users.Contains(u)))) },
            { "UserGroup.asmx GetUserInfo", c => Wrap(c, UserXml(User(c.Arg("userLoginName")))) },
            { "UserGroup.asmx GetUserLoginFromEmail", c => Wrap(c, Join(Listed(c, "emailXml", "Email").Select(e => Named(users, u => u[3], e, "User")),
                u => "<User" + Attr("Email", u[3]) + Attr("Login", u[2]) + Attr("DisplayName", u[1]) + Attr("SiteUser", "1") + "/>")) },
            { "UserGroup.asmx RemoveGroup", c => { SpGroup group = Group(c.Arg("groupName")); roles.ForEach(r => r.Groups.Remove(group)); return Remove(groups, new[] { group }); } },
            { "UserGroup.asmx RemoveGroupFromRole", c => Remove(Role(c.Arg("roleName")).Groups, new[] { Group(c.Arg("groupName")) }) },
            { "UserGroup.asmx RemoveRole", c => Remove(roles, new[] { Role(c.Arg("roleName")) }) },
            { "UserGroup.asmx RemoveUserCollectionFromGroup", c => Remove(Group(c.Arg("groupName")).Users, Listed(c, "userLoginNamesXml", "LoginName").Select(User)) },
            { "UserGroup.asmx RemoveUserCollectionFromRole", c => Remove(Role(c.Arg("roleName")).Users, Listed(c, "userLoginNamesXml", "LoginName").Select(User)) },
            { "UserGroup.asmx RemoveUserCollectionFromSite", c => RemoveFromSite(Listed(c, "userLoginNamesXml", "LoginName").Select(User)) },
            { "UserGroup.asmx RemoveUserFromGroup", c => Remove(Group(c.Arg("groupName")).Users, new[] { User(c.Arg("userLoginName")) }) },
            { "UserGroup.asmx RemoveUserFromRole", c => Remove(Role(c.Arg("roleName")).Users, new[] { User(c.Arg("userLoginName")) }) },
            { "UserGroup.asmx RemoveUserFromSite", c => RemoveFromSite(new[] { User(c.Arg("userLoginName")) }) },
            { "UserGroup.asmx RemoveUserFromWeb", c => { string[] user = User(c.Arg("userLoginName")); roles.ForEach(r => r.Users.Remove(user)); return ""; } },
            { "UserGroup.asmx UpdateGroupInfo", UpdateGroupInfo },
            { "UserGroup.asmx UpdateRoleInfo", c => { SpRole role = Role(c.Arg("oldRoleName")); role.Name = NewName(roles.Where(r => r != role), r => r.Name, c.Arg("roleName"), "Role");
                role.Description = c.Arg("description"); role.Mask = c.Arg("permissionMask"); return ""; } },
            { "UserGroup.asmx UpdateUserInfo", c => { string[] user = User(c.Arg("userLoginName")); user[1] = c.Arg("userName"); user[3] = c.Arg("userEmail"); user[4] = c.Arg("userNotes"); return ""; } },
            { "Versions.asmx DeleteAllVersions", c => Versions(c, v => v.Keys.Take(v.Count - 1).ToList().ForEach(k => v.Remove(k))) },
            { "Versions.asmx DeleteVersion", c => Versions(c, v => v.Remove(Version(c, v, false))) },
            { "Versions.asmx GetVersions", c => Versions(c, v => { }) },
            { "Versions.asmx RestoreVersion", c => Versions(c, v => v.Add(v.Keys.Last() + 1, v[Version(c, v, true)])) },
            { "Views.asmx AddView", AddView },
            { "Views.asmx DeleteView", c => { SpList list = c.List("listName"); return Remove(list.Views, new[] { View(list, c) }); } },
            { "Views.asmx GetView", c => { SpList list = c.List("listName"); return c.Result(ViewXml(list, View(list, c), viewParts)); } },
            { "Views.asmx GetViewCollection", c => { SpList list = c.List("listName"); return c.Result("<Views>" + Join(list.Views, v => ViewXml(list, v, new string[0])) + "</Views>"); } },
            { "Views.asmx GetViewHtml", c => { SpList list = c.List("listName"); return c.Result(ViewXml(list, View(list, c), viewParts.Concat(htmlParts))); } },
            { "Views.asmx UpdateView", c => UpdateView(c, viewParts) },
            { "Views.asmx UpdateViewHtml", c => UpdateView(c, viewParts.Concat(htmlParts)) },
            { "WebPartPages.asmx AddWebPart", c => { Dictionary<Guid, string> page = PartPage(c, "pageUrl"); Guid key = Guid.NewGuid(); page.Add(key, Parse(c.Arg("webPartXml")).DocumentElement.OuterXml);
                return c.Result(key.ToString()); } },
            { "WebPartPages.asmx DeleteWebPart", c => { Dictionary<Guid, string> page = PartPage(c, "pageUrl"); page.Remove(PartKey(page, c.Arg("storageKey"))); return ""; } },
            { "WebPartPages.asmx GetWebPart", c => { Dictionary<Guid, string> page = PartPage(c, "pageurl"); return c.Result(SecurityElement.Escape(page[PartKey(page, c.Arg("storageKey"))])); } },
            { "WebPartPages.asmx GetWebPartCrossPageCompatibility", c => c.Result(SecurityElement.Escape(Consumers(c, PartPage(c, "sourcePageUrl"), PartPage(c, "targetPageUrl")))) },
            { "WebPartPages.asmx GetWebPartPageConnectionInfo", c => c.Result(SecurityElement.Escape(Consumers(c, PartPage(c, "sourcePageUrl"), PartPage(c, "sourcePageUrl")))) },
            { "WebPartPages.asmx GetWebPartPageDocument", c => c.Result(SecurityElement.Escape("<html><body>" + Join(PartPage(c, "documentName"), p => PartXml(p.Key, p.Value)) + "</body></html>")) },
            { "WebPartPages.asmx GetWebPartProperties", c => c.Result("<WebParts>" + Join(PartPage(c, "pageUrl"), p => PartXml(p.Key, p.Value)) + "</WebParts>") },
            { "WebPartPages.asmx GetXmlDataFromDataSource", DataSourceRows },
            { "WebPartPages.asmx RenderWebPartForEdit", c => c.Result(SecurityElement.Escape("<div" + Attr("class", "ms-WPBody") + ">" + SecurityElement.Escape(PartTitle(c.Arg("webPartXml"))) + "</div>")) },
            { "WebPartPages.asmx SaveWebPart", c => { Dictionary<Guid, string> page = PartPage(c, "pageUrl"); page[PartKey(page, c.Arg("storageKey"))] = Parse(c.Arg("webPartXml")).DocumentElement.OuterXml;
                return ""; } },
            { "Webs.asmx GetAllSubWebCollection", c => c.Result("<Webs>" + Join(new[] { rootWeb }.Concat(webs), w => WebXml(c, w)) + "</Webs>") },
            { "Webs.asmx GetListTemplates", c => c.Result("<ListTemplates>" + Join(listTemplates, t => "<ListTemplate" + Attr("Name", t[1]) + Attr("DisplayName", t[2]) + Attr("Type", t[0])
                + Attr("BaseType", BaseType(t[0])) + "/>") + "</ListTemplates>") },
            { "Webs.asmx GetWeb", c => c.Result(WebXml(c, Web(c, c.Arg("webUrl")))) },
            { "Webs.asmx GetWebCollection", c => c.Result("<Webs>" + Join(webs, w => WebXml(c, w)) + "</Webs>") },
            { "Webs.asmx WebUrlFromPageUrl", c => c.Result(SecurityElement.Escape(c.Host + WebOf(c, Page(c, c.Arg("pageUrl")))[0])) },
            { "DspSts.asmx queryRequest", Query },
        };

        static void Main(string[] args)
        {
            int port = (args.Length > 0) ? Int32.Parse(args[0]) : defaultPort;
            string prefix = "http://127.0.0.1:" + port + "/";

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("SharePoint server stand-in on {0} ({1} operations).", prefix, answers.Count);

            for (;;)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Handle(context, prefix);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex.Message);
                }
            }
        }

        static void Handle(HttpListenerContext context, string host)
        {
            HttpListenerRequest request = context.Request;
            Call call = new Call { Host = host, Service = request.Url.Segments.Last() };
            // The action is "<namespace><operation>", quoted; the operation is the part after the last slash.
            call.Operation = (request.Headers["SOAPAction"] ?? "").Trim('"').Split('/').Last();

            int status = 200;
            string content;
            string ns;
            try
            {
                if (!namespaces.TryGetValue(call.Service, out ns))
                    throw new SoapFault("No such service: " + request.Url.AbsolutePath);
                XmlDocument envelope = new XmlDocument();
                envelope.Load(request.InputStream);
                XmlElement body = envelope.DocumentElement.ChildNodes.OfType<XmlElement>().First(e => e.LocalName == "Body");
                call.Body = body.ChildNodes.OfType<XmlElement>().First();
                string path = Uri.UnescapeDataString(request.Url.AbsolutePath);
                call.Web = (path.LastIndexOf("/_vti_") > 0) ? path.Substring(1, path.LastIndexOf("/_vti_")) : "";

                Func<Call, string> answer;
                if (!answers.TryGetValue(call.Service + " " + call.Operation, out answer))
                    throw new SoapFault("The stand-in does not answer " + call.Operation + " of " + call.Service);
                // The response element is named after the operation: "XResponse", or for a "XRequest" message "XResponse" too.
                string responseName = (call.Operation.EndsWith("Request") ? call.Operation.Substring(0, call.Operation.Length - 7) : call.Operation) + "Response";
                content = "<" + responseName + " xmlns=\"" + ns + "\">" + answer(call) + "</" + responseName + ">";
            }
            catch (Exception fault)
            {
                status = 500;
                content = "<soap:Fault><faultcode>soap:Server</faultcode><faultstring>" + SecurityElement.Escape(fault.Message) + "</faultstring></soap:Fault>";
            }
            Console.WriteLine("{0} {1} -> {2}", request.Url.AbsolutePath, call.Operation, status);

            byte[] bytes = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\""
                + " xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body>" + content + "</soap:Body></soap:Envelope>");
            HttpListenerResponse response = context.Response;
            response.StatusCode = status;
            response.ContentType = "text/xml; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        /// <summary>
        /// Carries out each Method of the batch on the list's items (New adds one with the next ID,
        /// Update sets the fields given, Delete removes it) and answers each with a Result holding
        /// the error code and the item's row as it now stands.
        /// </summary>
        static string UpdateListItems(Call c)
        {
            SpList list = c.List("listName");
            StringBuilder results = new StringBuilder("<Results>");
            foreach (XmlElement method in c.Element("updates").GetElementsByTagName("Method"))
            {
                Dictionary<string, string> fields = method.ChildNodes.OfType<XmlElement>().ToDictionary(f => f.GetAttribute("Name"), f => f.InnerText);
                string cmd = method.GetAttribute("Cmd");
                Dictionary<string, string> item = null;
                if (cmd == "New")
                {
                    item = new Dictionary<string, string>(fields);
                    item["ID"] = (++list.LastId).ToString();
                    item["Modified"] = Now();
                    list.Items.Add(item);
                }
                else if (fields.ContainsKey("ID"))
                    item = list.Items.FirstOrDefault(i => i["ID"] == fields["ID"]);

                results.Append("<Result" + Attr("ID", method.GetAttribute("ID") + "," + cmd) + ">");
                if (item == null || (cmd != "New" && cmd != "Update" && cmd != "Delete"))
                {
                    results.Append("<ErrorCode>0x81020016</ErrorCode><ErrorText>Item does not exist or the command is unknown.</ErrorText>");
                }
                else
                {
                    if (cmd == "Update")
                        foreach (KeyValuePair<string, string> field in fields.Concat(new[] { new KeyValuePair<string, string>("Modified", Now()) }))
                            item[field.Key] = field.Value;
                    else if (cmd == "Delete")
                        list.Items.Remove(item);
                    Changed(list);
                    results.Append("<ErrorCode>0x00000000</ErrorCode>" + Row(item));
                }
                results.Append("</Result>");
            }
            return c.Result(results.Append("</Results>").ToString());
        }

        /// <summary>
        /// The list data retrieval query: the rows of the list that dsQuery's select names
        /// ("/list[@id='…']"), kept to those for which its Where holds.
        /// </summary>
        static string Query(Call c)
        {
            XmlElement dsQuery = c.Element("dsQuery");
            string select = dsQuery.GetAttribute("select");
            int start = select.IndexOf('\'') + 1;
            SpList list = lists.FirstOrDefault(l => start > 0 && select.IndexOf(l.Id, start, StringComparison.OrdinalIgnoreCase) == start);
            if (list == null)
                throw new SoapFault("List does not exist: " + select);

            return "<dsQueryResponse status=\"success\"><Rows>" + Join(Where(list.Items, dsQuery), i => "<Row" + String.Concat(i.Select(f => Attr(f.Key, f.Value))) + "/>") + "</Rows></dsQueryResponse>";
        }

        static string[] Args(Call c, string name)
        {
            XmlElement e = c.Element(name);
            return (e == null) ? new string[0] : e.ChildNodes.OfType<XmlElement>().Select(i => i.InnerText).ToArray();
        }

        static string AlertId(SpList list)
        {
            return "{a1e7" + list.Id.Substring(5);
        }

        /// <summary>Deletes the alert with the ID; a DeleteFailure when the site has no such alert.</summary>
        static string DeleteAlert(string id)
        {
            SpList list = lists.FirstOrDefault(l => !l.AlertDeleted && AlertId(l) == id);
            if (list == null)
                return "<DeleteFailure>" + Elements("ID", id, "Error", "Alert does not exist.") + "</DeleteFailure>";
            list.AlertDeleted = true;
            return "";
        }

        /// <summary>Adds a sub-web at the URL, which must be free, from a known site template; answers with its URL.</summary>
        static string CreateSite(Call c)
        {
            string url = Relative(c, c.Arg("Url"));
            if (url == "" || webs.Any(w => w[0] == url))
                throw new SoapFault("A site exists at " + c.Arg("Url"));
            if (!siteTemplates.Any(t => t[2] == c.Arg("WebTemplate")))
                throw new SoapFault("Site template does not exist: " + c.Arg("WebTemplate"));
            Changed(web);
            webs.Add(new[] { url, c.Arg("Title"), c.Arg("Description"), web.Modified });
            return c.Result(SecurityElement.Escape(c.Host + url));
        }

        /// <summary>The address relative to the site, unescaped, without outer slashes; a fault for an address on another host.</summary>
        static string Relative(Call c, string url)
        {
            if (url.Contains("://") && !url.StartsWith(c.Host, StringComparison.OrdinalIgnoreCase))
                throw new SoapFault("Not on this site: " + url);
            return Uri.UnescapeDataString(url.StartsWith(c.Host, StringComparison.OrdinalIgnoreCase) ? url.Substring(c.Host.Length) : url).Trim('/');
        }

        /// <summary>The web (root or sub-web) whose address the address lies in.</summary>
        static string[] WebOf(Call c, string url)
        {
            string path = Relative(c, url);
            return webs.Where(w => path == w[0] || path.StartsWith(w[0] + "/")).OrderByDescending(w => w[0].Length).FirstOrDefault() ?? rootWeb;
        }

        /// <summary>The web at exactly the address; a fault when it names none.</summary>
        static string[] Web(Call c, string url)
        {
            string[] web = WebOf(c, url);
            if (Relative(c, url) != web[0])
                throw new SoapFault("Web does not exist: " + url);
            return web;
        }

        /// <summary>The address when it names a page of the site: a web's default.aspx, or a list, its form or view page or one of its files.</summary>
        static string Page(Call c, string url)
        {
            string[] web = WebOf(c, url);
            string path = Relative(c, url).Substring(web[0].Length).Trim('/');
            if (path == "default.aspx")
                return url;
            if (web != rootWeb)
                throw new SoapFault("Page does not exist: " + url);
            SpList list = Locate(c, path, out path);
            if (path != "" && !list.Views.Any(v => v.File == path) && !Forms(list).Any(f => f[1].EndsWith("/" + path)))
                FileItem(list, path);
            return url;
        }

        static string WebXml(Call c, string[] web)
        {
            return "<Web" + Attr("Title", web[1]) + Attr("Url", c.Host + web[0]) + Attr("Description", web[2]) + Attr("Language", "1033") + "/>";
        }

        static string WebsWithTime(Call c)
        {
            return Join(webs, w => "<_sWebWithTime>" + Elements("Url", c.Host + w[0], "LastModified", w[3]) + "</_sWebWithTime>");
        }

        /// <summary>Type and URL of the display, edit and new form of the list.</summary>
        static IEnumerable<string[]> Forms(SpList list)
        {
            return new[] { "DispForm", "EditForm", "NewForm" }.Select(f => new[] { f.Replace("Disp", "Display"), "Lists/" + list.Title + "/" + f + ".aspx" });
        }

        /// <summary>The form of the list at formUrl with the fields it shows; a fault when the list has no such form.</summary>
        static string Form(Call c, SpList list)
        {
            string[] form = Forms(list).FirstOrDefault(f => f[1] == Relative(c, c.Arg("formUrl")));
            if (form == null)
                throw new SoapFault("Form does not exist: " + c.Arg("formUrl"));
            return "<Form" + Attr("Type", form[0]) + Attr("Url", form[1]) + ">" + FieldsXml(list) + "</Form>";
        }

        /// <summary>The list that an address names (its title may follow "Lists/"), and the path after the title; a fault if it names none.</summary>
        static SpList Locate(Call c, string url, out string path)
        {
            string rest = Relative(c, url);
            rest = rest.StartsWith("Lists/") ? rest.Substring(6) : rest;
            SpList list = lists.FirstOrDefault(l => rest == l.Title || rest.StartsWith(l.Title + "/"));
            if (list == null)
                throw new SoapFault("List does not exist: " + url);
            path = rest.Substring(list.Title.Length).Trim('/');
            return list;
        }

        static string Field(Dictionary<string, string> item, string name)
        {
            string value;
            return item.TryGetValue(name, out value) ? value : "";
        }

        /// <summary>Path of a file or folder item inside its library ("" for an item that is neither).</summary>
        static string FilePath(Dictionary<string, string> item)
        {
            return (Field(item, "FileDirRef") + "/" + Field(item, "FileLeafRef")).Trim('/');
        }

        /// <summary>The file or folder at the path inside the list; a fault if the list lacks it.</summary>
        static Dictionary<string, string> FileItem(SpList list, string path)
        {
            Dictionary<string, string> item = list.Items.FirstOrDefault(i => Field(i, "FileLeafRef") != "" && FilePath(i) == path.Trim('/'));
            if (item == null)
                throw new SoapFault("File does not exist: " + list.Title + "/" + path);
            return item;
        }

        static Dictionary<string, string> FileItem(SpList list, string folder, string name)
        {
            return FileItem(list, folder + "/" + name);
        }

        /// <summary>The folder path, "" for the list's root; a fault when the list has no such folder.</summary>
        static string Folder(SpList list, string folder)
        {
            folder = folder.Trim('/');
            if (folder != "" && Field(FileItem(list, folder), "FSObjType") != "1")
                throw new SoapFault("Not a folder: " + folder);
            return folder;
        }

        static IEnumerable<Dictionary<string, string>> Children(SpList list, string folder)
        {
            return list.Items.Where(i => Field(i, "FileLeafRef") != "" && Field(i, "FileDirRef") == folder);
        }

        /// <summary>The versions of a file; a fault for a folder or a plain item.</summary>
        static SortedDictionary<int, byte[]> FileVersions(SpList list, Dictionary<string, string> item)
        {
            SortedDictionary<int, byte[]> versions;
            if (!list.Versions.TryGetValue(item["ID"], out versions))
                throw new SoapFault("Not a file: " + FilePath(item));
            return versions;
        }

        static byte[] Current(SpList list, Dictionary<string, string> item)
        {
            return FileVersions(list, item).Last().Value;
        }

        /// <summary>Adds a file (with its bytes as version 1) or, for no bytes, a folder.</summary>
        static Dictionary<string, string> AddFile(SpList list, string folder, string name, byte[] bytes)
        {
            Dictionary<string, string> item = new Dictionary<string, string> { { "ID", (++list.LastId).ToString() }, { "Title", name }, { "FileLeafRef", name },
                { "FileDirRef", folder }, { "FSObjType", (bytes == null) ? "1" : "0" }, { "Modified", Now() } };
            list.Items.Add(item);
            if (bytes != null)
                list.Versions[item["ID"]] = new SortedDictionary<int, byte[]> { { 1, bytes } };
            FileChanged(list, item);
            return item;
        }

        /// <summary>Marks the list, and the file or folder with a file's newest version, as written now.</summary>
        static void FileChanged(SpList list, Dictionary<string, string> item)
        {
            Changed(list);
            item["Modified"] = list.Modified;
            if (list.Versions.ContainsKey(item["ID"]))
                list.Uploaded[item["ID"] + "/" + list.Versions[item["ID"]].Keys.Last()] = list.Modified;
        }

        /// <summary>Adds a folder "New Folder" (numbered when the name is taken) to the parent folder, as the picture library does.</summary>
        static string CreateNewFolder(Call c)
        {
            SpList list = c.List("strListName");
            string parent = Folder(list, c.Arg("strParentFolder"));
            string name = "New Folder";
            for (int n = 1; Children(list, parent).Any(i => i["FileLeafRef"] == name); n++)
                name = "New Folder" + n;
            return c.Result("<Folder" + Attr("name", name) + Attr("url", list.Title + "/" + FilePath(AddFile(list, parent, name, null))) + "/>");
        }

        /// <summary>Removes the named files and folders (a folder with all it holds) from the folder.</summary>
        static string DeleteFiles(Call c)
        {
            SpList list = c.List("strListName");
            string folder = Folder(list, c.Arg("strFolder"));
            foreach (string name in Args(c, "itemFileNames"))
            {
                string path = FilePath(FileItem(list, folder, name));
                list.Items.RemoveAll(i => FilePath(i) == path || (Field(i, "FileDirRef") + "/").StartsWith(path + "/"));
                Changed(list);
            }
            return c.Result("<results>" + Join(Args(c, "itemFileNames"), n => "<result" + Attr("name", n) + Attr("deleted", "true") + "/>") + "</results>");
        }

        /// <summary>
        /// Renames the files and folders that the request's elements with oldFileName and newFileName attributes name in the folder
        /// (the paths below a folder follow it); a fault when the folder lacks one or the new name is taken.
        /// </summary>
        static string Rename(Call c)
        {
            SpList list = c.List("strListName");
            string folder = Folder(list, c.Arg("strFolder"));
            StringBuilder results = new StringBuilder("<results>");
            foreach (XmlElement file in c.Element("request").SelectNodes(".//*[@oldFileName]"))
            {
                Dictionary<string, string> item = FileItem(list, folder, file.GetAttribute("oldFileName"));
                string oldPath = FilePath(item), name = file.GetAttribute("newFileName");
                if (Children(list, folder).Any(i => i["FileLeafRef"] == name))
                    throw new SoapFault("A file of this name exists: " + name);
                item["FileLeafRef"] = name;
                foreach (Dictionary<string, string> inside in list.Items.Where(i => (Field(i, "FileDirRef") + "/").StartsWith(oldPath + "/")))
                    inside["FileDirRef"] = FilePath(item) + Field(inside, "FileDirRef").Substring(oldPath.Length);
                Changed(list);
                results.Append("<result" + Attr("oldFileName", file.GetAttribute("oldFileName")) + Attr("newFileName", name) + "/>");
            }
            return c.Result(results.Append("</results>").ToString());
        }

        /// <summary>Stores the bytes as a new file in the folder, or as the next version of the file when it exists and may be overwritten.</summary>
        static string Upload(Call c)
        {
            SpList list = c.List("strListName");
            string folder = Folder(list, c.Arg("strFolder")), name = c.Arg("fileName");
            byte[] bytes = Convert.FromBase64String(c.Arg("bytes"));
            Dictionary<string, string> item = Children(list, folder).FirstOrDefault(i => i["FileLeafRef"] == name);
            if (item == null)
                item = AddFile(list, folder, name, bytes);
            else if (c.Arg("fOverWriteIfExist") == "true")
                FileVersions(list, item).Add(FileVersions(list, item).Keys.Last() + 1, bytes);
            else
                throw new SoapFault("A file of this name exists: " + name);
            FileChanged(list, item);
            return c.Result("<Upload" + Attr("url", c.Host + list.Title + "/" + FilePath(item)) + Attr("version", FileVersions(list, item).Keys.Last() + ".0") + "/>");
        }

        /// <summary>Keeps the bytes as an attachment of the item under the name as it arrives; answers with its address.</summary>
        static string AddAttachment(Call c)
        {
            SpList list = c.List("listName");
            string key = Item(list, c.Arg("listItemID"))["ID"] + "/" + c.Arg("fileName");
            if (list.Attachments.ContainsKey(key))
                throw new SoapFault("The item has an attachment of this name: " + key);
            list.Attachments[key] = Convert.FromBase64String(c.Arg("attachment"));
            Changed(list);
            return c.Result(SecurityElement.Escape(AttachmentUrl(c, list, key)));
        }

        static string AttachmentUrl(Call c, SpList list, string key)
        {
            return c.Host + "Lists/" + list.Title + "/Attachments/" + key;
        }

        static IEnumerable<string> AttachmentUrls(Call c, SpList list, string itemId)
        {
            string prefix = Item(list, itemId)["ID"] + "/";
            return list.Attachments.Keys.Where(k => k.StartsWith(prefix)).Select(k => AttachmentUrl(c, list, k)).ToList();
        }

        /// <summary>Adds an empty list of a known template under a title no list has; answers with the list.</summary>
        static string AddList(Call c)
        {
            if (lists.Any(l => String.Equals(l.Title, c.Arg("listName"), StringComparison.OrdinalIgnoreCase)))
                throw new SoapFault("A list with this title exists: " + c.Arg("listName"));
            if (!listTemplates.Any(t => t[0] == c.Arg("templateID")))
                throw new SoapFault("List template does not exist: " + c.Arg("templateID"));
            SpList list = new SpList { Id = Guid.NewGuid().ToString("B"), Title = c.Arg("listName"), Template = c.Arg("templateID"), Description = c.Arg("description") };
            lists.Add(list);
            Changed(list);
            return c.Result(ListXml(list, true));
        }

        /// <summary>
        /// Sets the Title and Description that listProperties gives, adds the fields of newFields (by Name or DisplayName), sets the
        /// types of updateFields and removes deleteFields; answers with the list as it now stands.
        /// </summary>
        static string UpdateList(Call c)
        {
            SpList list = c.List("listName");
            XmlElement properties = (XmlElement)c.Element("listProperties")?.SelectSingleNode("*");
            list.Title = (properties != null && properties.HasAttribute("Title")) ? properties.GetAttribute("Title") : list.Title;
            list.Description = (properties != null && properties.HasAttribute("Description")) ? properties.GetAttribute("Description") : list.Description;
            foreach (string change in new[] { "newFields", "updateFields", "deleteFields" })
            {
                foreach (XmlElement field in (c.Element(change) ?? Xml("")).SelectNodes(".//*[local-name()='Field']"))
                {
                    string name = field.HasAttribute("Name") ? field.GetAttribute("Name") : field.GetAttribute("DisplayName");
                    if ((change == "newFields") == list.Fields.ContainsKey(name))
                        throw new SoapFault((change == "newFields") ? "The list has a field " + name : "Field does not exist: " + name);
                    if (change == "deleteFields")
                        list.Fields.Remove(name);
                    else
                        list.Fields[name] = field.GetAttribute("Type");
                }
            }
            Changed(list);
            return c.Result("<Results>" + ListXml(list, true) + "</Results>");
        }

        static string BaseType(string template)
        {
            return (template == "100") ? "0" : "1";
        }

        static string ListXml(SpList l, bool fields)
        {
            return "<List" + Attr("ID", l.Id) + Attr("Title", l.Title) + Attr("Description", l.Description) + Attr("ServerTemplate", l.Template) + Attr("BaseType", BaseType(l.Template))
                + Attr("ItemCount", l.Items.Count.ToString()) + Attr("DefaultViewUrl", "/Lists/" + l.Title + "/AllItems.aspx") + (fields ? ">" + FieldsXml(l) + "</List>" : "/>");
        }

        static string FieldsXml(SpList l)
        {
            return "<Fields>" + Join(l.Fields, f => "<Field" + Attr("Name", f.Key) + Attr("DisplayName", f.Key) + Attr("Type", f.Value) + "/>") + "</Fields>";
        }

        /// <summary>The metadata elements that SiteData's list structures share, with the permission element named.</summary>
        static string ListMetadata(SpList l, string permissionName, string permission)
        {
            return Elements("Title", l.Title, "Description", l.Description, "BaseType", BaseType(l.Template), "BaseTemplate", l.Template, "DefaultViewUrl", "/Lists/" + l.Title + "/AllItems.aspx",
                "LastModified", l.Modified, permissionName, permission, "InheritedSecurity", "true", "AllowAnonymousAccess", "false", "AnonymousViewListItems", "false", "ReadSecurity", "1");
        }

        /// <summary>The rows for which the CAML's Where (or a Contains given on its own) holds; all rows when it has neither.</summary>
        static IEnumerable<Dictionary<string, string>> Where(IEnumerable<Dictionary<string, string>> rows, XmlNode caml)
        {
            XmlElement test = (XmlElement)caml?.SelectSingleNode(".//*[local-name()='Where']/* | *[local-name()='Contains']");
            return rows.Where(i => test == null || Holds(test, i));
        }

        /// <summary>Whether a CAML test holds for the row; numbers are compared as numbers when both sides are numbers.</summary>
        static bool Holds(XmlElement test, Dictionary<string, string> row)
        {
            List<XmlElement> parts = test.ChildNodes.OfType<XmlElement>().ToList();
            string field = Field(row, test.SelectSingleNode("*[local-name()='FieldRef']/@Name")?.Value ?? "");
            string value = test.SelectSingleNode("*[local-name()='Value']")?.InnerText ?? "";
            double x, y;
            System.Globalization.CultureInfo invariant = System.Globalization.CultureInfo.InvariantCulture;
            int order = (Double.TryParse(field, System.Globalization.NumberStyles.Float, invariant, out x) && Double.TryParse(value, System.Globalization.NumberStyles.Float, invariant, out y))
                ? x.CompareTo(y) : String.CompareOrdinal(field, value);
            return test.LocalName switch
            {
                "And" => parts.All(p => Holds(p, row)), "Or" => parts.Any(p => Holds(p, row)),
                "Eq" => order == 0, "Neq" => order != 0, "Gt" => order > 0, "Lt" => order < 0, "Geq" => order >= 0, "Leq" => order <= 0,
                "Contains" => field.Contains(value), "BeginsWith" => field.StartsWith(value, StringComparison.Ordinal), "IsNull" => field == "", "IsNotNull" => field != "",
                _ => throw new SoapFault("The query holds an unknown test: " + test.LocalName),
            };
        }

        /// <summary>
        /// The list's items as listitems, kept by the query, cut to the row limit and to the view fields; the view (the
        /// default one when none is named) gives its Query, ViewFields and RowLimit where the call gives none.
        /// </summary>
        static string ListItems(Call c)
        {
            SpList list = c.List("listName");
            SpView view = View(list, c);
            Func<string, XmlNode> part = name =>
            {
                XmlElement given = c.Element(Char.ToLowerInvariant(name[0]) + name.Substring(1));
                return (given != null && given.InnerXml.Trim() != "") ? given : view.Parts.ContainsKey(name) ? Xml(view.Parts[name]) : null;
            };
            return c.Result("<listitems" + Attr("View", view.Attrs["Name"]) + ">" + Data(Where(list.Items, part("Query")), part("ViewFields"), part("RowLimit")?.InnerText) + "</listitems>");
        }

        /// <summary>The rows as rs:data, the first rowLimit (a number above 0) of them, with only ID and the fields viewFields names if it names any.</summary>
        static string Data(IEnumerable<Dictionary<string, string>> rows, XmlNode viewFields, string rowLimit)
        {
            string[] names = (viewFields == null) ? new string[0] : viewFields.SelectNodes(".//*[local-name()='FieldRef']/@Name").Cast<XmlNode>().Select(n => n.Value).ToArray();
            int limit;
            List<Dictionary<string, string>> kept = rows.Take((Int32.TryParse(rowLimit, out limit) && limit > 0) ? limit : Int32.MaxValue).ToList();
            return "<rs:data xmlns:rs=\"urn:schemas-microsoft-com:rowset\"" + Attr("ItemCount", kept.Count.ToString()) + ">"
                + Join(kept, i => Row(i.Where(f => names.Length == 0 || f.Key == "ID" || names.Contains(f.Key)))) + "</rs:data>";
        }

        /// <summary>A CAML fragment sent as text, under one element.</summary>
        static XmlElement Xml(string fragment)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml("<Fragment>" + fragment + "</Fragment>");
            return document.DocumentElement;
        }

        static string Now()
        {
            return DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ");
        }

        /// <summary>Marks the list (or the web) and the web it is in as written now; answers "", as a write without result does.</summary>
        static string Changed(SpObject changed)
        {
            changed.Modified = web.Modified = Now();
            return "";
        }

        /// <summary>When the item was last changed (the seeded ones at the site's time).</summary>
        static string Modified(Dictionary<string, string> item)
        {
            return (Field(item, "Modified") == "") ? modified : item["Modified"];
        }

        static DateTime Time(string text)
        {
            return DateTime.Parse(text, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal);
        }

        /// <summary>
        /// Makes the change to the versions of the file that fileName names (the last version is the current one; a new one is uploaded now)
        /// and answers with the versions as they now stand, the current one first and marked "@".
        /// </summary>
        static string Versions(Call c, Action<SortedDictionary<int, byte[]>> change)
        {
            string path;
            SpList list = Locate(c, c.Arg("fileName"), out path);
            Dictionary<string, string> item = FileItem(list, path);
            SortedDictionary<int, byte[]> versions = FileVersions(list, item);
            int last = versions.Keys.Last();
            change(versions);
            if (versions.Keys.Last() != last)
                FileChanged(list, item);
            return c.Result("<results><list" + Attr("id", list.Id) + "/><versioning enabled=\"1\"/>" + Join(versions.Reverse(), v => "<result"
                + Attr("version", ((v.Key == versions.Keys.Last()) ? "@" : "") + v.Key + ".0") + Attr("url", c.Host + ((v.Key == versions.Keys.Last()) ? "" : "_vti_history/" + (512 * v.Key) + "/") + list.Title + "/" + path)
                + Attr("created", list.Uploaded.TryGetValue(item["ID"] + "/" + v.Key, out string time) ? time : modified) + Attr("createdBy", users[0][2]) + Attr("size", v.Value.Length.ToString()) + Attr("comments", "") + "/>") + "</results>");
        }

        /// <summary>The version that fileVersion names ("2.0" or "@2.0"); a fault when the file lacks it, or when it is the current one and current is false.</summary>
        static int Version(Call c, SortedDictionary<int, byte[]> versions, bool current)
        {
            string label = c.Arg("fileVersion").TrimStart('@');
            int number;
            if (!label.EndsWith(".0") || !Int32.TryParse(label.Substring(0, label.Length - 2), out number) || !versions.ContainsKey(number) || (!current && number == versions.Keys.Last()))
                throw new SoapFault("Version cannot be used here: " + c.Arg("fileVersion"));
            return number;
        }

        static Dictionary<string, string> Item(SpList list, string id)
        {
            Dictionary<string, string> item = list.Items.FirstOrDefault(i => i["ID"] == id);
            if (item == null)
                throw new SoapFault("Item does not exist: " + id);
            return item;
        }

        /// <summary>The entry whose key is the name, compared without case; a fault if there is none.</summary>
        static T Named<T>(IEnumerable<T> entries, Func<T, string> key, string name, string what) where T : class
        {
            T entry = entries.FirstOrDefault(e => String.Equals(key(e), name, StringComparison.OrdinalIgnoreCase));
            if (entry == null)
                throw new SoapFault(what + " cannot be found: " + name);
            return entry;
        }

        /// <summary>The name for a new or renamed entry; a fault if it is empty or another entry has it.</summary>
        static string NewName<T>(IEnumerable<T> others, Func<T, string> key, string name, string what)
        {
            if (String.IsNullOrEmpty(name) || others.Any(e => String.Equals(key(e), name, StringComparison.OrdinalIgnoreCase)))
                throw new SoapFault(what + " name is empty or taken: " + name);
            return name;
        }

        static string[] User(string login)
        {
            return Named(users, u => u[2], login, "User");
        }

        static SpGroup Group(string name)
        {
            return Named(groups, g => g.Name, name, "Group");
        }

        static SpRole Role(string name)
        {
            return Named(roles, r => r.Name, name, "Role");
        }

        /// <summary>The site's user with this login, added to the site first if it is new.</summary>
        static string[] SiteUser(string name, string login, string email, string notes)
        {
            string[] user = users.FirstOrDefault(u => String.Equals(u[2], login, StringComparison.OrdinalIgnoreCase));
            if (user == null)
            {
                user = new[] { (++lastMemberId).ToString(), name, NewName(users, u => u[2], login, "User"), email, notes };
                users.Add(user);
            }
            return user;
        }

        /// <summary>The groups that hold a role of the web.</summary>
        static IEnumerable<SpGroup> WebGroups()
        {
            return groups.Where(g => roles.Any(r => r.Groups.Contains(g)));
        }

        /// <summary>The elements of an XML argument that carry the attribute, e.g. each User with a LoginName.</summary>
        static IEnumerable<XmlElement> Entries(Call c, string arg, string attribute)
        {
            XmlElement e = c.Element(arg);
            return (e == null) ? new XmlElement[0] : e.GetElementsByTagName("*").OfType<XmlElement>().Where(x => x.HasAttribute(attribute)).ToList();
        }

        /// <summary>The values of the attribute on the elements of an XML argument.</summary>
        static IEnumerable<string> Listed(Call c, string arg, string attribute)
        {
            return Entries(c, arg, attribute).Select(e => e.GetAttribute(attribute));
        }

        /// <summary>The users that usersInfoXml lists (Name, LoginName, Email, Notes), as users of the site.</summary>
        static IEnumerable<string[]> UsersInfo(Call c)
        {
            return Entries(c, "usersInfoXml", "LoginName").Select(e => SiteUser(e.GetAttribute("Name"), e.GetAttribute("LoginName"), e.GetAttribute("Email"), e.GetAttribute("Notes")));
        }

        /// <summary>Adds each entry that the list lacks (all are looked up first, so a fault changes nothing).</summary>
        static string Add<T>(List<T> list, IEnumerable<T> entries)
        {
            foreach (T entry in entries.ToList())
                if (!list.Contains(entry))
                    list.Add(entry);
            return "";
        }

        /// <summary>Removes each entry (all are looked up first, so a fault changes nothing).</summary>
        static string Remove<T>(List<T> list, IEnumerable<T> entries)
        {
            foreach (T entry in entries.ToList())
                list.Remove(entry);
            return "";
        }

        /// <summary>Removes the users from the site, its groups, roles and workspaces.</summary>
        static string RemoveFromSite(IEnumerable<string[]> gone)
        {
            foreach (string[] user in gone.ToList())
            {
                users.Remove(user);
                groups.ForEach(g => g.Users.Remove(user));
                roles.ForEach(r => r.Users.Remove(user));
                workspaces.ForEach(w => w.Members.Remove(user));
            }
            return "";
        }

        /// <summary>Wraps content in an element named after the operation, inside its Result element.</summary>
        static string Wrap(Call c, string content)
        {
            return c.Result("<" + c.Operation + ">" + content + "</" + c.Operation + ">");
        }

        static string Users(Call c, IEnumerable<string[]> list)
        {
            return Wrap(c, "<Users>" + Join(list, UserXml) + "</Users>");
        }

        static string Groups(Call c, IEnumerable<SpGroup> list)
        {
            return Wrap(c, "<Groups>" + Join(list, GroupXml) + "</Groups>");
        }

        static string Roles(Call c, IEnumerable<SpRole> list)
        {
            return Wrap(c, "<Roles>" + Join(list, RoleXml) + "</Roles>");
        }

        static string UserXml(string[] u)
        {
            return "<User" + Attr("ID", u[0]) + Attr("Sid", "") + Attr("Name", u[1]) + Attr("LoginName", u[2]) + Attr("Email", u[3]) + Attr("Notes", u[4])
                + Attr("IsSiteAdmin", "False") + Attr("IsDomainGroup", "False") + "/>";
        }

        static string GroupXml(SpGroup g)
        {
            return "<Group" + Attr("ID", g.Id) + Attr("Name", g.Name) + Attr("Description", g.Description) + Attr("OwnerID", g.OwnerId) + Attr("OwnerIsUser", g.OwnerIsUser ? "True" : "False") + "/>";
        }

        static string RoleXml(SpRole r)
        {
            return "<Role" + Attr("ID", r.Id) + Attr("Name", r.Name) + Attr("Description", r.Description) + Attr("Type", "Custom") + Attr("PermissionMask", r.Mask) + "/>";
        }

        /// <summary>Sets the group's owner from ownerIdentifier: a user's login, or a group's name when ownerType is not "user".</summary>
        static void SetOwner(SpGroup group, Call c)
        {
            bool user = String.Equals(c.Arg("ownerType"), "user", StringComparison.OrdinalIgnoreCase);
            group.OwnerId = user ? User(c.Arg("ownerIdentifier"))[0] : Group(c.Arg("ownerIdentifier")).Id;
            group.OwnerIsUser = user;
        }

        /// <summary>Adds a group with its owner and its default user as first member.</summary>
        static string AddGroup(Call c)
        {
            SpGroup group = new SpGroup { Name = NewName(groups, g => g.Name, c.Arg("groupName"), "Group"), Description = c.Arg("description"), Users = { User(c.Arg("defaultUserLoginName")) } };
            SetOwner(group, c);
            group.Id = (++lastMemberId).ToString();
            groups.Add(group);
            return "";
        }

        static string UpdateGroupInfo(Call c)
        {
            SpGroup group = Group(c.Arg("oldGroupName"));
            string name = NewName(groups.Where(g => g != group), g => g.Name, c.Arg("groupName"), "Group");
            SetOwner(group, c);
            group.Name = name;
            group.Description = c.Arg("description");
            return "";
        }

        /// <summary>What the call's permissions are on: the list that objectName names, or for objectType "Web" the web; the stand-in keeps no others.</summary>
        static SpObject PermissionTarget(Call c)
        {
            if (String.Equals(c.Arg("objectType"), "Web", StringComparison.OrdinalIgnoreCase))
                return web;
            if (!String.Equals(c.Arg("objectType"), "List", StringComparison.OrdinalIgnoreCase))
                throw new SoapFault("The stand-in keeps permissions of lists and the web only, not of a " + c.Arg("objectType"));
            return c.List("objectName");
        }

        /// <summary>
        /// Adds, updates or removes (cmd) the permission of a member on the list or web the call names: a user
        /// by login, a group or a role by name, or, when type is null, any member by ID. A fault if the
        /// member is unknown, or its permission exists (Add) or is missing (Update, Remove).
        /// </summary>
        static string ChangePermission(Call c, string cmd, string type, string member, string mask)
        {
            SpObject target = PermissionTarget(c);
            type = (type == null) ? null : type.ToLowerInvariant();
            string id = (type == null) ? member : (type == "user") ? User(member)[0] : (type == "group") ? Group(member).Id : Role(member).Id;
            Permission permission = target.Permissions.FirstOrDefault(p => (type == null || p.Type == type) && p.MemberId == id);
            if ((permission == null) != (cmd == "Add"))
                throw new SoapFault(((cmd == "Add") ? "Permission exists already: " : "Permission cannot be found: ") + member + " on " + target.Title);
            if (cmd == "Add")
                target.Permissions.Add(new Permission { Type = type, MemberId = id, Mask = mask });
            else if (cmd == "Update")
                permission.Mask = mask;
            else
                target.Permissions.Remove(permission);
            return "";
        }

        /// <summary>A permission as the service lists it, named by its member's login, group or role name; "" once the member is gone.</summary>
        static string PermissionXml(SpObject target, Permission p)
        {
            string[] user = users.FirstOrDefault(u => p.Type == "user" && u[0] == p.MemberId);
            SpGroup group = groups.FirstOrDefault(g => p.Type == "group" && g.Id == p.MemberId);
            SpRole role = roles.FirstOrDefault(r => p.Type == "role" && r.Id == p.MemberId);
            if (user == null && group == null && role == null)
                return "";
            return "<Permission" + Attr("MemberID", p.MemberId) + Attr("Mask", p.Mask) + Attr("MemberIsUser", (user != null) ? "True" : "False") + Attr("MemberGlobal", (group != null) ? "True" : "False")
                + ((user != null) ? Attr("UserLogin", user[2]) : (group != null) ? Attr("GroupName", group.Name) : Attr("RoleName", role.Name)) + Attr("ObjectName", target.Title) + "/>";
        }

        static SpView NewView(string displayName, string type, bool isDefault)
        {
            SpView view = new SpView { File = displayName.Replace(" ", "") + ".aspx" };
            view.Attrs["Name"] = "{" + Guid.NewGuid().ToString().ToUpperInvariant() + "}";
            view.Attrs["DisplayName"] = displayName;
            view.Attrs["Type"] = type;
            view.Attrs["BaseViewID"] = "1";
            if (isDefault)
                view.Attrs["DefaultView"] = "TRUE";
            return view;
        }

        /// <summary>The view the call names (viewName, its ID; the default view when empty); a fault if the list lacks it.</summary>
        static SpView View(SpList list, Call c)
        {
            string name = c.Arg("viewName");
            SpView view = list.Views.FirstOrDefault(v => String.Equals(v.Attrs["Name"], name, StringComparison.OrdinalIgnoreCase) || (name == "" && v.Attrs.ContainsKey("DefaultView")));
            if (view == null)
                throw new SoapFault("View does not exist: " + name);
            return view;
        }

        /// <summary>
        /// Sets on the view each part the call sends (an argument whose element is named in parts) and
        /// the attributes of viewProperties' View element; DefaultView="TRUE" makes it the list's default.
        /// A part sent in no namespace is kept without its xmlns="", so that the answer gives it the service's.
        /// </summary>
        static void SetView(SpList list, SpView view, Call c, IEnumerable<string> parts)
        {
            foreach (XmlElement part in c.Body.ChildNodes.OfType<XmlElement>().Select(a => a.ChildNodes.OfType<XmlElement>().FirstOrDefault()).Where(e => e != null))
            {
                if (parts.Contains(part.LocalName))
                    view.Parts[part.LocalName] = part.OuterXml.Replace(" xmlns=\"\"", "");
                else if (part.LocalName == "View")
                    foreach (XmlAttribute a in part.Attributes)
                        if (a.Name != "Name" && a.Name != "DefaultView" && !a.Name.StartsWith("xmlns"))
                            view.Attrs[a.Name] = a.Value;
            }
            if (c.Arg("makeViewDefault") == "true" || c.Body.GetElementsByTagName("*").OfType<XmlElement>().Any(e => e.LocalName == "View" && e.GetAttribute("DefaultView") == "TRUE"))
            {
                list.Views.ForEach(v => v.Attrs.Remove("DefaultView"));
                view.Attrs["DefaultView"] = "TRUE";
            }
        }

        /// <summary>Adds a view named viewName (its display name) with the parts sent, and answers with it.</summary>
        static string AddView(Call c)
        {
            SpList list = c.List("listName");
            SpView view = NewView(NewName(list.Views, v => v.Attrs["DisplayName"], c.Arg("viewName"), "View"), c.Arg("type"), false);
            list.Views.Add(view);
            SetView(list, view, c, viewParts);
            return c.Result(ViewXml(list, view, viewParts));
        }

        static string UpdateView(Call c, IEnumerable<string> parts)
        {
            SpList list = c.List("listName");
            SpView view = View(list, c);
            SetView(list, view, c, parts);
            return c.Result(ViewXml(list, view, parts));
        }

        /// <summary>A view with its attributes, its page's address and those of its parts that are named.</summary>
        static string ViewXml(SpList list, SpView view, IEnumerable<string> parts)
        {
            return "<View" + String.Concat(view.Attrs.Select(a => Attr(a.Key, a.Value))) + Attr("Url", "Lists/" + list.Title + "/" + view.File) + ">"
                + Join(parts.Where(view.Parts.ContainsKey), p => view.Parts[p]) + "</View>";
        }

        /// <summary>XML text of a string argument; a fault if it is not well-formed.</summary>
        static XmlDocument Parse(string xml)
        {
            XmlDocument document = new XmlDocument();
            try
            {
                document.LoadXml(xml);
            }
            catch (XmlException ex)
            {
                throw new SoapFault("The XML is not well-formed: " + ex.Message);
            }
            return document;
        }

        /// <summary>The web part page the argument names, by its address below the site or in full.</summary>
        static Dictionary<Guid, string> PartPage(Call c, string arg)
        {
            string url = c.Arg(arg);
            Dictionary<Guid, string> page;
            if (!pages.TryGetValue((url.StartsWith(c.Host, StringComparison.OrdinalIgnoreCase) ? url.Substring(c.Host.Length) : url).TrimStart('/'), out page))
                throw new SoapFault("Page does not exist: " + url);
            return page;
        }

        /// <summary>The storage key of a web part on the page; a fault if the page lacks it.</summary>
        static Guid PartKey(Dictionary<Guid, string> page, string key)
        {
            Guid id;
            if (!Guid.TryParse(key, out id) || !page.ContainsKey(id))
                throw new SoapFault("Web part does not exist: " + key);
            return id;
        }

        /// <summary>A web part's XML with its storage key as ID.</summary>
        static string PartXml(Guid key, string xml)
        {
            XmlDocument part = Parse(xml);
            part.DocumentElement.SetAttribute("ID", key.ToString("B"));
            return part.DocumentElement.OuterXml;
        }

        static string PartTitle(string xml)
        {
            XmlElement title = Parse(xml).GetElementsByTagName("*").OfType<XmlElement>().FirstOrDefault(e => e.LocalName == "Title");
            return (title == null) ? "" : title.InnerText;
        }

        /// <summary>
        /// The connections a provider web part (providerPartID, a key on the source page) can make: one
        /// for each other web part of the target page.
        /// </summary>
        static string Consumers(Call c, Dictionary<Guid, string> source, Dictionary<Guid, string> target)
        {
            Guid provider = PartKey(source, c.Arg("providerPartID"));
            return "<Connections" + Attr("ProviderPartID", provider.ToString("B")) + ">" + Join(target.Where(p => p.Key != provider),
                p => "<Consumer" + Attr("ID", p.Key.ToString("B")) + Attr("Title", PartTitle(p.Value)) + "/>") + "</Connections>";
        }

        /// <summary>The items of the list that the data source query names (by title or ID), kept by its Where, as Rows.</summary>
        static string DataSourceRows(Call c)
        {
            string query = c.Arg("queryXml");
            SpList list = lists.FirstOrDefault(l => query.IndexOf(l.Title, StringComparison.OrdinalIgnoreCase) >= 0 || query.IndexOf(l.Id, StringComparison.OrdinalIgnoreCase) >= 0);
            if (list == null)
                throw new SoapFault("The data source names no list of the site");
            return c.Result(SecurityElement.Escape("<Rows>" + Join(Where(list.Items, Parse(query)), i => "<Row" + String.Concat(i.Select(f => Attr(f.Key, f.Value))) + "/>") + "</Rows>"));
        }

        // A document workspace operation's answer on success.
        static readonly string dwsDone = SecurityElement.Escape("<Result/>");

        /// <summary>The workspace the request went to; a fault if the web is none.</summary>
        static SpWorkspace Workspace(Call c)
        {
            return Named(workspaces, w => w.Url, c.Web, "Workspace");
        }

        static SpWorkspace MeetingWorkspace(Call c)
        {
            SpWorkspace ws = Workspace(c);
            if (!ws.IsMeeting)
                throw new SoapFault("Not a meeting workspace: " + c.Host + c.Web);
            return ws;
        }

        /// <summary>Adds a workspace named name below the web of the request; a fault if that web exists.</summary>
        static SpWorkspace NewWorkspace(Call c, string name, string title, bool meeting)
        {
            SpWorkspace ws = new SpWorkspace { Url = NewName(workspaces, w => w.Url, (name == "") ? "" : c.Web + name + "/", "Workspace"), Title = title, IsMeeting = meeting };
            workspaces.Add(ws);
            return ws;
        }

        /// <summary>The address asked for, or the first free one made from it by a number.</summary>
        static string FreeUrl(Call c, string url)
        {
            string free = url;
            for (int i = 1; workspaces.Any(w => String.Equals(w.Url, c.Web + free + "/", StringComparison.OrdinalIgnoreCase)); i++)
                free = url + i;
            return free;
        }

        /// <summary>The elements inside the root of a string argument's XML (none for "").</summary>
        static List<XmlElement> Items(string xml)
        {
            return (xml == "") ? new List<XmlElement>() : Parse(xml).DocumentElement.ChildNodes.OfType<XmlElement>().ToList();
        }

        /// <summary>
        /// Creates a document workspace with the users (UserInfo items, by e-mail) that are users of the
        /// site, the others answered as failed, and the documents (items with ID and Name).
        /// </summary>
        static string CreateDws(Call c)
        {
            List<XmlElement> members = Items(c.Arg("users")), documents = Items(c.Arg("documents"));
            SpWorkspace ws = NewWorkspace(c, c.Arg("name"), c.Arg("title"), false);
            List<string> failed = new List<string>();
            foreach (XmlElement member in members)
            {
                string[] user = users.FirstOrDefault(u => String.Equals(u[3], member.GetAttribute("Email"), StringComparison.OrdinalIgnoreCase));
                if (user == null)
                    failed.Add(member.GetAttribute("Email"));
                else
                    ws.Members.Add(user);
            }
            ws.Documents.AddRange(documents.Select(d => new[] { d.GetAttribute("ID"), d.GetAttribute("Name") }));
            return c.Result(SecurityElement.Escape("<Results>" + Elements("Url", c.Host + ws.Url.TrimEnd('/'), "DoclibUrl", "Shared Documents", "ParentWeb", c.Host + c.Web)
                + "<FailedUsers>" + Join(failed, e => "<User" + Attr("Email", e) + "/>") + "</FailedUsers></Results>"));
        }

        /// <summary>
        /// Creates (CreateFolder) or deletes with its subfolders (DeleteFolder) the folder url of the
        /// workspace; its parent must exist, and it must not exist (create) or must (delete).
        /// </summary>
        static string DwsFolder(Call c)
        {
            SpWorkspace ws = Workspace(c);
            string url = c.Arg("url").Trim('/');
            bool create = c.Operation == "CreateFolder";
            if (ws.Folders.Contains(url) == create || !ws.Folders.Contains(url.Substring(0, Math.Max(0, url.LastIndexOf('/')))))
                throw new SoapFault((create ? "Folder exists already or has no parent: " : "Folder cannot be found: ") + url);
            if (create)
                ws.Folders.Add(url);
            else
                ws.Folders.RemoveAll(f => f == url || f.StartsWith(url + "/"));
            return c.Result(dwsDone);
        }

        /// <summary>
        /// A workspace's data: title, members, the items of its lists, its folders and documents, and its
        /// meetings with the attendees' responses. A document the call names must be one of its documents.
        /// </summary>
        static string DwsData(Call c, SpWorkspace ws)
        {
            DwsDocument(c, ws);
            return "<Results>" + Elements("Title", ws.Title, "LastUpdate", modified)
                + "<Members>" + Join(ws.Members, u => "<Member>" + Elements("ID", u[0], "Name", u[1], "LoginName", u[2], "Email", u[3]) + "</Member>") + "</Members>"
                + Join(ws.Data, l => "<List" + Attr("Name", l.Key) + ">" + Join(l.Value, Row) + "</List>")
                + "<Folders>" + Join(ws.Folders, f => "<Folder" + Attr("Url", f) + "/>") + "</Folders>"
                + "<Documents>" + Join(ws.Documents, d => "<Document" + Attr("ID", d[0]) + Attr("Url", "Shared Documents/" + d[1]) + "/>") + "</Documents>"
                + "<Meetings>" + Join(ws.Meetings.Where(m => !m.Removed), m => "<Meeting" + String.Concat(m.Fields.Select(f => Attr(f.Key, f.Value))) + ">"
                    + Join(m.Responses, r => "<Attendee" + Attr("Email", r.Key) + Attr("Response", r.Value) + "/>") + "</Meeting>") + "</Meetings></Results>";
        }

        /// <summary>The document the call names ("Shared Documents/" and its name, or ""); a fault if the workspace lacks it.</summary>
        static string DwsDocument(Call c, SpWorkspace ws)
        {
            string document = c.Arg("document");
            return (document == "") ? "" : "Shared Documents/" + Named(ws.Documents, d => "Shared Documents/" + d[1], document, "Document")[1];
        }

        /// <summary>
        /// Carries out the batch on the workspace's lists: each Method names its list (SetList) and, by
        /// SetVar, its command (Cmd: Save or Delete), its item (ID: New or a number) and the fields
        /// (named after the last "#"); answers with a Result per method holding the item's ID.
        /// </summary>
        static string UpdateDwsData(Call c)
        {
            SpWorkspace ws = Workspace(c);
            StringBuilder results = new StringBuilder("<Results>");
            foreach (XmlElement method in Parse(c.Arg("updates")).GetElementsByTagName("Method"))
            {
                XmlElement setList = method.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == "SetList");
                List<Dictionary<string, string>> items;
                if (setList == null || !ws.Data.TryGetValue(setList.InnerText, out items))
                    throw new SoapFault("List does not exist: " + ((setList == null) ? "" : setList.InnerText));
                Dictionary<string, string> fields = new Dictionary<string, string> { { "Cmd", "" }, { "ID", "" } };
                foreach (XmlElement setVar in method.ChildNodes.OfType<XmlElement>().Where(e => e.LocalName == "SetVar"))
                    fields[setVar.GetAttribute("Name").Split('#').Last()] = setVar.InnerText;
                string cmd = fields["Cmd"], id = fields["ID"];
                fields.Remove("Cmd");
                fields.Remove("ID");
                Dictionary<string, string> item = (id == "New") ? new Dictionary<string, string> { { "ID", (++ws.LastId).ToString() } } : items.FirstOrDefault(i => i["ID"] == id);
                if (item == null || (cmd != "Save" && cmd != "Delete"))
                    throw new SoapFault("Item does not exist or the command is unknown: " + id + " " + cmd);
                if (cmd == "Delete")
                    items.Remove(item);
                else if (id == "New")
                    items.Add(item);
                foreach (KeyValuePair<string, string> field in fields)
                    item[field.Key] = field.Value;
                results.Append("<Result" + Attr("ID", method.GetAttribute("ID")) + Attr("Code", "0") + ">" + Elements("ID", item["ID"]) + "</Result>");
            }
            return c.Result(SecurityElement.Escape(results.Append("</Results>").ToString()));
        }

        /// <summary>The meeting of the workspace with this UID, among the removed ones or the others.</summary>
        static SpMeeting Meeting(Call c, string uid, bool removed)
        {
            return Named(MeetingWorkspace(c).Meetings.Where(m => m.Removed == removed), m => m.Fields["UID"], uid, "Meeting");
        }

        /// <summary>
        /// The meeting fields the call sends: its arguments (AddMeeting, UpdateMeeting) or the first value
        /// of each property of its iCalendar text (null where it has none); Attendees holds the attendees'
        /// e-mails, one a line.
        /// </summary>
        static Dictionary<string, string> MeetingFields(Call c)
        {
            if (!c.Operation.EndsWith("FromICal"))
                return new Dictionary<string, string> { { "UID", c.Arg("uid") }, { "Title", c.Arg("title") }, { "Location", c.Arg("location") },
                    { "Start", c.Arg("utcDateStart") }, { "End", c.Arg("utcDateEnd") }, { "Sequence", c.Arg("sequence") }, { "Attendees", "" } };
            string[] properties = { "UID", "SUMMARY", "LOCATION", "DTSTART", "DTEND", "SEQUENCE", "ATTENDEE" };
            string[] fields = { "UID", "Title", "Location", "Start", "End", "Sequence", "Attendees" };
            Dictionary<string, string> ical = properties.ToDictionary(p => p, p => (string)null);
            foreach (string line in c.Arg("icalText").Split('\n'))
            {
                int colon = line.IndexOf(':');
                string property = (colon > 0) ? line.Substring(0, colon).Split(';')[0].ToUpperInvariant() : "", value = line.Substring(colon + 1).Trim();
                if (property == "ATTENDEE")
                    ical[property] += value.Substring(value.IndexOf(':') + 1) + "\n";
                else if (ical.ContainsKey(property) && ical[property] == null)
                    ical[property] = value;
            }
            return Enumerable.Range(0, fields.Length).ToDictionary(i => fields[i], i => ical[properties[i]]);
        }

        /// <summary>Sets the meeting's fields that are given; each new attendee gets an empty response.</summary>
        static void SetMeeting(SpMeeting meeting, Dictionary<string, string> fields)
        {
            foreach (KeyValuePair<string, string> field in fields.Where(f => f.Key != "Attendees" && f.Value != null))
                meeting.Fields[field.Key] = field.Value;
            if (fields.ContainsKey("Attendees") && fields["Attendees"] != null)
                foreach (string attendee in fields["Attendees"].Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
                    if (!meeting.Responses.ContainsKey(attendee))
                        meeting.Responses[attendee] = "";
        }

        /// <summary>Adds a meeting (AddMeeting, AddMeetingFromICal) of an organizer who is a user of the site to the meeting workspace.</summary>
        static string AddMeeting(Call c)
        {
            SpWorkspace ws = MeetingWorkspace(c);
            Dictionary<string, string> fields = MeetingFields(c);
            SpMeeting meeting = new SpMeeting { Fields = { { "UID", NewName(ws.Meetings, m => m.Fields["UID"], fields["UID"], "Meeting") }, { "InstanceID", (ws.Meetings.Count + 1).ToString() },
                { "Organizer", Named(users, u => u[3], c.Arg("organizerEmail"), "User")[3] }, { "Title", "" } } };
            SetMeeting(meeting, fields);
            ws.Meetings.Add(meeting);
            return c.Result("<" + c.Operation + Attr("Url", c.Host + ws.Url + "default.aspx?InstanceID=" + meeting.Fields["InstanceID"]) + Attr("HostTitle", meeting.Fields["Title"])
                + Attr("UniquePermissions", "False") + "/>");
        }

        /// <summary>Changes a meeting (UpdateMeeting, UpdateMeetingFromICal, which keeps the attendees when told to ignore them).</summary>
        static string UpdateMeeting(Call c)
        {
            Dictionary<string, string> fields = MeetingFields(c);
            if (c.Arg("ignoreAttendees") == "true")
                fields.Remove("Attendees");
            SetMeeting(Meeting(c, fields["UID"], false), fields);
            return (c.Operation == "UpdateMeeting") ? "" : c.Result("<UpdateMeetingFromICal><AttendeeUpdateStatus" + Attr("Code", "0") + Attr("Detail", "") + Attr("ManageUserPage", "") + "/></UpdateMeetingFromICal>");
        }

        /// <summary>Adds a meeting workspace named after its title from a template of the site in its language; answers with its address.</summary>
        static string CreateWorkspace(Call c)
        {
            Named(siteTemplates, t => t[2], c.Arg("templateName"), "Site template");
            if (c.Arg("lcid") != "1033")
                throw new SoapFault("No site templates in language " + c.Arg("lcid"));
            return c.Result("<CreateWorkspace" + Attr("Url", c.Host + NewWorkspace(c, c.Arg("title").Replace(" ", ""), c.Arg("title"), true).Url.TrimEnd('/')) + "/>");
        }

        /// <summary>What requestFlags asks for: 1 whether workspaces can be made, 2 the site's languages, 4 the templates, 8 the status of the meeting workspace.</summary>
        static string MeetingsInformation(Call c)
        {
            uint flags = UInt32.Parse(c.Arg("requestFlags"));
            return c.Result("<MeetingsInformation>" + (((flags & 1) != 0) ? Elements("AllowCreate", "True") : "")
                + (((flags & 2) != 0) ? "<ListTemplateLanguages>" + Elements("LCID", "1033") + "</ListTemplateLanguages>" : "")
                + (((flags & 4) != 0) ? "<ListTemplates><Template" + Attr("Name", "MPS#0") + Attr("Title", "Meeting Workspace") + Attr("Id", "2") + "/></ListTemplates>" : "")
                + (((flags & 8) != 0) ? "<WorkspaceStatus" + Attr("UniquePermissions", "False") + Attr("MeetingCount", MeetingWorkspace(c).Meetings.Count(m => !m.Removed).ToString())
                    + Attr("AnonymousAccess", "False") + Attr("AllowAuthenticatedUsers", "False") + "/>" : "") + "</MeetingsInformation>");
        }

        static string Row(IEnumerable<KeyValuePair<string, string>> item)
        {
            return "<z:row xmlns:z=\"#RowsetSchema\"" + String.Concat(item.Select(f => Attr("ows_" + f.Key, f.Value))) + "/>";
        }

        static string Attr(string name, string value)
        {
            return " " + name + "=\"" + SecurityElement.Escape(value) + "\"";
        }

        /// <summary>Elements from name, value pairs, the values escaped as text.</summary>
        static string Elements(params string[] namesAndValues)
        {
            StringBuilder s = new StringBuilder();
            for (int i = 0; i < namesAndValues.Length; i += 2)
                s.Append("<" + namesAndValues[i] + ">" + SecurityElement.Escape(namesAndValues[i + 1]) + "</" + namesAndValues[i] + ">");
            return s.ToString();
        }

        static string Join<T>(IEnumerable<T> items, Func<T, string> toXml)
        {
            return String.Concat(items.Select(toXml));
        }
    }
}
