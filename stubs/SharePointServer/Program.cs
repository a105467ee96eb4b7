/*
 * Stand-in for a SharePoint server on this machine: the SOAP 1.1 web services under
 * _vti_bin/*.asmx and _vti_adm/admin.asmx that the 002 library (ObdaRa.Shared.SharePointServices)
 * calls, served by an HTTP listener on 127.0.0.1 (port 28439 unless one is given). It holds one
 * small site in memory (lists with their fields, items and attachment bytes, the folders and files
 * of the libraries with each file's versions, one alert per list, the root web and the sub-webs
 * that CreateSite adds, site and list templates, two users in one group) and answers each
 * operation of the table below with a body built from that site and from the request, in the
 * element names and namespaces of the real services. The writes change the site and the reads
 * show it; a GET of an attachment's or a file's address gives its bytes. An operation that is not
 * in the table, or names a list, item, file, folder, version, web, page or group the site lacks,
 * gets a SOAP fault.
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

        class SpList
        {
            public string Id, Title, Template;
            public List<Dictionary<string, string>> Items = new List<Dictionary<string, string>>();
            public int LastId;
            public string Description = "";
            public bool AlertDeleted;
            public Dictionary<string, string> Fields = new Dictionary<string, string> { { "ID", "Counter" }, { "Title", "Text" } };
            // Attachment bytes by "item ID/file name"; the versions of each file (the last one current) by its item ID.
            public Dictionary<string, byte[]> Attachments = new Dictionary<string, byte[]>();
            public Dictionary<string, SortedDictionary<int, byte[]>> Versions = new Dictionary<string, SortedDictionary<int, byte[]>>();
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

        // ID, name, login, e-mail of each user; every user is in the one group "Coaches" (ID 3).
        static readonly string[][] users = { new[] { "1", "Anna Berg", @"COACH\aberg", "aberg@example.org" }, new[] { "2", "Tom Lind", @"COACH\tlind", "tlind@example.org" } };
        const string groupName = "Coaches";

        // Site-relative URL, title and description of the site's root web and of each sub-web (CreateSite adds one, DeleteSite removes it).
        static readonly string[] rootWeb = { "", "Coach Site", "Team site of the coaches" };
        static readonly List<string[]> webs = new List<string[]> { new[] { "training", "Training", "Training sessions of the team" } };

        // ID, title, name, description, image of each site template, and type, name, title of each list template (language 1033).
        static readonly string[][] siteTemplates = { new[] { "1", "Team Site", "STS#0", "A site for teams", "stsprev.png" }, new[] { "2", "Meeting Workspace", "MPS#0", "A site for meetings", "mwsprev.png" } };
        static readonly string[][] listTemplates = { new[] { "100", "custlist", "Custom List" }, new[] { "101", "doclib", "Document Library" }, new[] { "109", "piclib", "Picture Library" } };

        /// <summary>One request: the service, the operation, the element that holds the arguments.</summary>
        class Call
        {
            public string Host, Service, Operation;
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
        /// "service operation" -> the content of the operation's response element. Alerts and views
        /// get IDs of their own, made from their list's ID.
        /// </summary>
        static readonly Dictionary<string, Func<Call, string>> answers = new Dictionary<string, Func<Call, string>>(StringComparer.OrdinalIgnoreCase)
        {
            { "admin.asmx CreateSite", CreateSite },
            { "admin.asmx DeleteSite", c => webs.Remove(Web(c, c.Arg("Url"))) ? "" : throw new SoapFault("The root web is not a site of its own: " + c.Arg("Url")) },
            { "admin.asmx GetLanguages", c => c.Result("<Languages><LCID>1033</LCID></Languages>") },
            { "admin.asmx RefreshConfigCache", c => Guid.TryParse(c.Arg("VirtualServerId"), out Guid id) ? "" : throw new SoapFault("Not a virtual server ID: " + c.Arg("VirtualServerId")) },
            { "Alerts.asmx DeleteAlerts", c => c.Result(Join(Args(c, "IDs"), DeleteAlert)) },
            { "Alerts.asmx GetAlerts", c => c.Result(Elements("CurrentUser", users[0][2], "AlertServerName", "127.0.0.1", "AlertServerUrl", c.Host, "AlertServerType", "STS",
                "AlertsManagementUrl", c.Host + "_layouts/MySubs.aspx", "AlertWebTitle", "Coach Site", "NewAlertUrl", c.Host + "_layouts/SubNew.aspx", "AlertWebId", webId)
                + "<Alerts>" + Join(lists.Where(l => !l.AlertDeleted), l => "<Alert>" + Elements("Id", AlertId(l), "Title", l.Title, "Active", "true", "EventType", "All",
                    "AlertForTitle", l.Title, "AlertForUrl", c.Host + "Lists/" + l.Title, "EditAlertUrl", c.Host + "_layouts/SubEdit.aspx") + "</Alert>") + "</Alerts>") },
            { "DWS.asmx CreateDws", c => c.Result(SecurityElement.Escape("<Results>" + Elements("Url", c.Host + c.Arg("name"), "DoclibUrl", "Shared Documents", "ParentWeb", c.Host) + "<FailedUsers/></Results>")) },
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
                ? "" : throw new SoapFault("Attachment does not exist: " + c.Arg("url")) },
            { "Lists.asmx DeleteList", c => { lists.Remove(c.List("listName")); return ""; } },
            { "Lists.asmx GetAttachmentCollection", c => c.Result("<Attachments>" + Join(AttachmentUrls(c, c.List("listName"), c.Arg("listItemID")), u => Elements("Attachment", u)) + "</Attachments>") },
            { "Lists.asmx GetList", c => c.Result(ListXml(c.List("listName"), true)) },
            { "Lists.asmx GetListAndView", c => c.Result("<ListAndView>" + ListXml(c.List("listName"), true) + "<View" + Attr("Name", View(c.List("listName"), c.Arg("viewName"))[0])
                + Attr("DefaultView", "TRUE") + Attr("DisplayName", "All Items") + Attr("Url", View(c.List("listName"), "")[1]) + "/></ListAndView>") },
            { "Lists.asmx GetListCollection", c => c.Result("<Lists>" + Join(lists, l => ListXml(l, false)) + "</Lists>") },
            { "Lists.asmx GetListItemChanges", c => c.Result("<listitems>" + Data(Where(c.List("listName").Items.Where(i => (c.Arg("since") == "" || Time(Modified(i)) >= Time(c.Arg("since")))), c.Element("contains")),
                c.Element("viewFields"), "") + "</listitems>") },
            { "Lists.asmx GetListItems", c => c.Result("<listitems" + Attr("View", View(c.List("listName"), c.Arg("viewName"))[0]) + ">"
                + Data(Where(c.List("listName").Items, c.Element("query")), c.Element("viewFields"), c.Arg("rowLimit")) + "</listitems>") },
            { "Lists.asmx UpdateList", UpdateList },
            { "Lists.asmx UpdateListItems", UpdateListItems },
            { "Meetings.asmx CreateWorkspace", c => c.Result("<CreateWorkspace" + Attr("Url", c.Host + c.Arg("title").Replace(" ", "")) + "/>") },
            { "Permissions.asmx GetPermissionCollection", c => c.Result("<GetPermissionCollection><Permissions><Permission" + Attr("MemberID", "3") + Attr("Mask", "1011028719")
                + Attr("MemberIsUser", "False") + Attr("MemberGlobal", "True") + Attr("GroupName", groupName) + Attr("ObjectName", c.List("objectName").Title) + "/></Permissions></GetPermissionCollection>") },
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
            { "SiteData.asmx GetSite", c => Elements("GetSiteResult", "0") + "<sSiteMetadata>" + Elements("LastModified", modified, "LastModifiedForceRecrawl", modified, "SmallSite", "true",
                "PortalUrl", "", "UserProfileGUID", "", "ValidSecurityInfo", "true") + "</sSiteMetadata><vWebs>" + WebsWithTime(c) + "</vWebs>"
                + Elements("strUsers", Join(users, u => "<User" + Attr("ID", u[0]) + Attr("LoginName", u[2]) + "/>"), "strGroups", "<Group ID=\"3\" Name=\"" + groupName + "\"/>")
                + "<vGroups>" + Elements("string", "<Group ID=\"3\">" + Join(users, u => "<Member" + Attr("ID", u[0]) + "/>") + "</Group>") + "</vGroups>" },
            { "SiteData.asmx GetSiteAndWeb", c => Elements("GetSiteAndWebResult", "0", "strSite", c.Host, "strWeb", c.Host + WebOf(c, c.Arg("strUrl"))[0]) },
            { "SiteData.asmx GetWeb", c => Elements("GetWebResult", "0") + "<sWebMetadata>" + Elements("WebID", webId, "Title", "Coach Site", "Description", "Team site of the coaches",
                "Author", users[0][2], "Language", "1033", "LastModified", modified, "LastModifiedForceRecrawl", modified, "NoIndex", "False", "ValidSecurityInfo", "true",
                "InheritedSecurity", "false", "AllowAnonymousAccess", "false", "AnonymousViewListItems", "false", "Permissions", "") + "</sWebMetadata>"
                + "<vWebs>" + WebsWithTime(c) + "</vWebs>"
                + "<vLists>" + Join(lists, l => "<_sListWithTime>" + Elements("InternalName", l.Id, "LastModified", modified, "IsEmpty", (l.Items.Count == 0) ? "true" : "false") + "</_sListWithTime>") + "</vLists>"
                + "<vFPUrls>" + Join(lists.Where(l => l.Template != "100"), l => "<_sFPUrl>" + Elements("Url", c.Host + l.Title, "LastModified", modified, "IsFolder", "true") + "</_sFPUrl>") + "</vFPUrls>"
                + Elements("strRoles", "<Roles><Role ID=\"1073741826\" Name=\"Reader\"/><Role ID=\"1073741827\" Name=\"Contributor\"/></Roles>")
                + "<vRolesUsers>" + Join(users, u => Elements("string", "<User ID=\"" + u[0] + "\" Role=\"Contributor\"/>")) + "</vRolesUsers>"
                + "<vRolesGroups>" + Elements("string", "<Group ID=\"3\" Name=\"" + groupName + "\"/>") + "</vRolesGroups>" },
            { "Sites.asmx GetSiteTemplates", c => Elements("GetSiteTemplatesResult", (c.Arg("LCID") == "1033") ? "0" : throw new SoapFault("No site templates in language " + c.Arg("LCID")))
                + "<TemplateList>" + Join(siteTemplates, t => "<Template" + Attr("ID", t[0]) + Attr("Title", t[1]) + Attr("Name", t[2]) + Attr("IsUnique", "false") + Attr("IsHidden", "false")
                + Attr("Description", t[3]) + Attr("ImageUrl", "/_layouts/images/" + t[4]) + Attr("IsCustom", "false") + "/>") + "</TemplateList>" },
            { "UserGroup.asmx GetUserCollectionFromGroup", c => c.Result("<GetUserCollectionFromGroup><Users>" + Join(GroupUsers(c.Arg("groupName")), u => "<User" + Attr("ID", u[0]) + Attr("Sid", "")
                + Attr("Name", u[1]) + Attr("LoginName", u[2]) + Attr("Email", u[3]) + Attr("Notes", "") + Attr("IsSiteAdmin", "False") + Attr("IsDomainGroup", "False") + "/>") + "</Users></GetUserCollectionFromGroup>") },
            { "Versions.asmx DeleteAllVersions", c => Versions(c, v => v.Keys.Take(v.Count - 1).ToList().ForEach(k => v.Remove(k))) },
            { "Versions.asmx DeleteVersion", c => Versions(c, v => v.Remove(Version(c, v, false))) },
            { "Versions.asmx GetVersions", c => Versions(c, v => { }) },
            { "Versions.asmx RestoreVersion", c => Versions(c, v => v.Add(v.Keys.Last() + 1, v[Version(c, v, true)])) },
            { "Views.asmx GetViewCollection", c => c.Result("<Views><View" + Attr("Name", "{b3c9" + c.List("listName").Id.Substring(5)) + Attr("DefaultView", "TRUE") + Attr("DisplayName", "All Items")
                + Attr("Url", "Lists/" + c.List("listName").Title + "/AllItems.aspx") + Attr("BaseViewID", "1") + Attr("Type", "HTML") + "/></Views>") },
            { "WebPartPages.asmx AddWebPart", c => c.Result(Guid.NewGuid().ToString()) },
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
            // A GET fetches the bytes of an attachment or of a library file's current version, as a browser does.
            if (request.HttpMethod == "GET")
            {
                byte[] file = null;
                try
                {
                    file = FileBytes(new Call { Host = host }, request.Url.AbsolutePath);
                }
                catch (SoapFault)
                {
                }
                Console.WriteLine("GET {0} -> {1}", request.Url.AbsolutePath, (file == null) ? 404 : 200);
                Send(context.Response, (file == null) ? 404 : 200, "application/octet-stream", file ?? new byte[0]);
                return;
            }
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

            Send(context.Response, status, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\""
                + " xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body>" + content + "</soap:Body></soap:Envelope>"));
        }

        static void Send(HttpListenerResponse response, int status, string contentType, byte[] bytes)
        {
            response.StatusCode = status;
            response.ContentType = contentType;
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
                    results.Append("<ErrorCode>0x00000000</ErrorCode>" + Row(item));
                }
                results.Append("</Result>");
            }
            return c.Result(results.Append("</Results>").ToString());
        }

        /// <summary>
        /// The list data retrieval query: the rows of the list that dsQuery's select names
        /// ("/list[@id='…']"), kept to those whose field equals the value when the Where holds an Eq.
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

        /// <summary>The bytes of the attachment (".../Attachments/ID/name") or library file at the address; a fault if the site lacks it.</summary>
        static byte[] FileBytes(Call c, string url)
        {
            string path;
            SpList list = Locate(c, url, out path);
            byte[] bytes;
            if (path.StartsWith("Attachments/"))
                return list.Attachments.TryGetValue(path.Substring(12), out bytes) ? bytes : throw new SoapFault("Attachment does not exist: " + url);
            return Current(list, FileItem(list, path));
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
            webs.Add(new[] { url, c.Arg("Title"), c.Arg("Description") });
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
            if (path != "" && path != "AllItems.aspx" && !Forms(list).Any(f => f[1].EndsWith("/" + path)))
                FileItem(list, path);
            return url;
        }

        static string WebXml(Call c, string[] web)
        {
            return "<Web" + Attr("Title", web[1]) + Attr("Url", c.Host + web[0]) + Attr("Description", web[2]) + Attr("Language", "1033") + "/>";
        }

        static string WebsWithTime(Call c)
        {
            return Join(webs, w => "<_sWebWithTime>" + Elements("Url", c.Host + w[0], "LastModified", modified) + "</_sWebWithTime>");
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
            return item;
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
            return c.Result("<Upload" + Attr("url", c.Host + list.Title + "/" + FilePath(item)) + Attr("version", FileVersions(list, item).Keys.Last() + ".0") + "/>");
        }

        /// <summary>Keeps the bytes as an attachment of the item under the file's name; answers with its address.</summary>
        static string AddAttachment(Call c)
        {
            SpList list = c.List("listName");
            string key = Item(list, c.Arg("listItemID"))["ID"] + "/" + c.Arg("fileName").Split('/', '\\').Last();
            if (list.Attachments.ContainsKey(key))
                throw new SoapFault("The item has an attachment of this name: " + key);
            list.Attachments[key] = Convert.FromBase64String(c.Arg("attachment"));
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
                "LastModified", modified, permissionName, permission, "InheritedSecurity", "true", "AllowAnonymousAccess", "false", "AnonymousViewListItems", "false", "ReadSecurity", "1");
        }

        /// <summary>ID and page of the list's one view, All Items, when the name is empty or that ID; a fault otherwise.</summary>
        static string[] View(SpList list, string name)
        {
            string id = "{b3c9" + list.Id.Substring(5);
            if (name != "" && !String.Equals(name, id, StringComparison.OrdinalIgnoreCase))
                throw new SoapFault("View does not exist: " + name);
            return new[] { id, "Lists/" + list.Title + "/AllItems.aspx" };
        }

        /// <summary>The rows whose field equals (Eq) or holds (Contains) the value when the CAML holds either, else all rows.</summary>
        static IEnumerable<Dictionary<string, string>> Where(IEnumerable<Dictionary<string, string>> rows, XmlNode caml)
        {
            XmlNode test = caml?.SelectSingleNode(".//*[local-name()='Eq' or local-name()='Contains']");
            if (test == null)
                return rows;
            string field = test.SelectSingleNode("*[local-name()='FieldRef']/@Name").Value;
            string value = test.SelectSingleNode("*[local-name()='Value']").InnerText;
            return rows.Where(i => (test.LocalName == "Eq") ? Field(i, field) == value : Field(i, field).Contains(value));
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
        /// Makes the change to the versions of the file that fileName names (the last version is the current one) and answers with
        /// the versions as they now stand, the current one first and marked "@".
        /// </summary>
        static string Versions(Call c, Action<SortedDictionary<int, byte[]>> change)
        {
            string path;
            SpList list = Locate(c, c.Arg("fileName"), out path);
            SortedDictionary<int, byte[]> versions = FileVersions(list, FileItem(list, path));
            change(versions);
            return c.Result("<results><list" + Attr("id", list.Id) + "/><versioning enabled=\"1\"/>" + Join(versions.Reverse(), v => "<result"
                + Attr("version", ((v.Key == versions.Keys.Last()) ? "@" : "") + v.Key + ".0") + Attr("url", c.Host + ((v.Key == versions.Keys.Last()) ? "" : "_vti_history/" + (512 * v.Key) + "/") + list.Title + "/" + path)
                + Attr("created", modified) + Attr("createdBy", users[0][2]) + Attr("size", v.Value.Length.ToString()) + Attr("comments", "") + "/>") + "</results>");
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

        static IEnumerable<string[]> GroupUsers(string name)
        {
            if (!String.Equals(name, groupName, StringComparison.OrdinalIgnoreCase))
                throw new SoapFault("Group cannot be found: " + name);
            return users;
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
