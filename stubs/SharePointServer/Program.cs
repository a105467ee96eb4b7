/*
 * Stand-in for a SharePoint server on this machine: the SOAP 1.1 web services under
 * _vti_bin/*.asmx and _vti_adm/admin.asmx that the 002 library (ObdaRa.Shared.SharePointServices)
 * calls, served by an HTTP listener on 127.0.0.1 (port 28439 unless one is given). It holds one
 * small site in memory (three lists, two items, two users in one group) and answers each
 * operation of the table below with a body built from that site and from the request (list and
 * group names, the batch of UpdateListItems, titles, file names), in the element names and
 * namespaces of the real services. UpdateListItems changes the items it holds. An operation that
 * is not in the table, or names a list or group the site lacks, gets a SOAP fault.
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
        }

        static readonly List<SpList> lists = new List<SpList>
        {
            new SpList { Id = "{2f8a3d61-0b7e-4c55-8e1a-6d0f9b7c1a10}", Title = "Coach Documents", Template = "101" },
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

        /// <summary>One request: the service, the operation, the element that holds the arguments.</summary>
        class Call
        {
            public string Host, Service, Operation;
            public XmlElement Body;

            public XmlElement Element(string name)
            {
                // Child elements are matched by local name only, so an argument is found here
                // whatever its namespace; the real ASMX services bind an argument only when it is
                // in the service's namespace and otherwise receive it as null.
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
            { "admin.asmx GetLanguages", c => c.Result("<Languages><LCID>1033</LCID></Languages>") },
            { "Alerts.asmx GetAlerts", c => c.Result(Elements("CurrentUser", users[0][2], "AlertServerName", "127.0.0.1", "AlertServerUrl", c.Host, "AlertServerType", "STS",
                "AlertsManagementUrl", c.Host + "_layouts/MySubs.aspx", "AlertWebTitle", "Coach Site", "NewAlertUrl", c.Host + "_layouts/SubNew.aspx", "AlertWebId", webId)
                + "<Alerts>" + Join(lists, l => "<Alert>" + Elements("Id", "{a1e7" + l.Id.Substring(5), "Title", l.Title, "Active", "true", "EventType", "All",
                    "AlertForTitle", l.Title, "AlertForUrl", c.Host + "Lists/" + l.Title, "EditAlertUrl", c.Host + "_layouts/SubEdit.aspx") + "</Alert>") + "</Alerts>") },
            { "DWS.asmx CreateDws", c => c.Result(SecurityElement.Escape("<Results>" + Elements("Url", c.Host + c.Arg("name"), "DoclibUrl", "Shared Documents", "ParentWeb", c.Host) + "<FailedUsers/></Results>")) },
            { "Forms.asmx GetFormCollection", c => c.Result("<Forms>" + Join(new[] { "DispForm", "EditForm", "NewForm" },
                f => "<Form" + Attr("Type", f.Replace("Disp", "Display")) + Attr("Url", "Lists/" + c.List("listName").Title + "/" + f + ".aspx") + "/>") + "</Forms>") },
            { "Imaging.asmx ListPictureLibrary", c => c.Result(Join(lists.Where(l => l.Template == "109"), l => "<Library" + Attr("name", l.Id) + Attr("title", l.Title) + Attr("guid", l.Id) + Attr("url", l.Title) + "/>")) },
            { "Lists.asmx AddAttachment", c => c.Result(SecurityElement.Escape(c.Host + "Lists/" + c.List("listName").Title + "/Attachments/" + Item(c.List("listName"), c.Arg("listItemID"))["ID"] + "/"
                + c.Arg("fileName").Split('/', '\\').Last())) },
            { "Lists.asmx GetListCollection", c => c.Result("<Lists>" + Join(lists, l => "<List" + Attr("ID", l.Id) + Attr("Title", l.Title) + Attr("ServerTemplate", l.Template)
                + Attr("BaseType", (l.Template == "100") ? "0" : "1") + Attr("ItemCount", l.Items.Count.ToString()) + Attr("DefaultViewUrl", "/Lists/" + l.Title + "/AllItems.aspx") + "/>") + "</Lists>") },
            { "Lists.asmx UpdateListItems", UpdateListItems },
            { "Meetings.asmx CreateWorkspace", c => c.Result("<CreateWorkspace" + Attr("Url", c.Host + c.Arg("title").Replace(" ", "")) + "/>") },
            { "Permissions.asmx GetPermissionCollection", c => c.Result("<GetPermissionCollection><Permissions><Permission" + Attr("MemberID", "3") + Attr("Mask", "1011028719")
                + Attr("MemberIsUser", "False") + Attr("MemberGlobal", "True") + Attr("GroupName", groupName) + Attr("ObjectName", c.List("objectName").Title) + "/></Permissions></GetPermissionCollection>") },
            { "SiteData.asmx GetWeb", c => Elements("GetWebResult", "0") + "<sWebMetadata>" + Elements("WebID", webId, "Title", "Coach Site", "Description", "Team site of the coaches",
                "Author", users[0][2], "Language", "1033", "LastModified", modified, "LastModifiedForceRecrawl", modified, "NoIndex", "False", "ValidSecurityInfo", "true",
                "InheritedSecurity", "false", "AllowAnonymousAccess", "false", "AnonymousViewListItems", "false", "Permissions", "") + "</sWebMetadata>"
                + "<vWebs><_sWebWithTime>" + Elements("Url", c.Host + "training", "LastModified", modified) + "</_sWebWithTime></vWebs>"
                + "<vLists>" + Join(lists, l => "<_sListWithTime>" + Elements("InternalName", l.Id, "LastModified", modified, "IsEmpty", (l.Items.Count == 0) ? "true" : "false") + "</_sListWithTime>") + "</vLists>"
                + "<vFPUrls>" + Join(lists.Where(l => l.Template != "100"), l => "<_sFPUrl>" + Elements("Url", c.Host + l.Title, "LastModified", modified, "IsFolder", "true") + "</_sFPUrl>") + "</vFPUrls>"
                + Elements("strRoles", "<Roles><Role ID=\"1073741826\" Name=\"Reader\"/><Role ID=\"1073741827\" Name=\"Contributor\"/></Roles>")
                + "<vRolesUsers>" + Join(users, u => Elements("string", "<User ID=\"" + u[0] + "\" Role=\"Contributor\"/>")) + "</vRolesUsers>"
                + "<vRolesGroups>" + Elements("string", "<Group ID=\"3\" Name=\"" + groupName + "\"/>") + "</vRolesGroups>" },
            { "Sites.asmx GetSiteTemplates", c => Elements("GetSiteTemplatesResult", "0") + "<TemplateList>"
                + "<Template ID=\"1\" Title=\"Team Site\" Name=\"STS#0\" IsUnique=\"false\" IsHidden=\"false\" Description=\"A site for teams\" ImageUrl=\"/_layouts/images/stsprev.png\" IsCustom=\"false\"/>"
                + "<Template ID=\"2\" Title=\"Meeting Workspace\" Name=\"MPS#0\" IsUnique=\"false\" IsHidden=\"false\" Description=\"A site for meetings\" ImageUrl=\"/_layouts/images/mwsprev.png\" IsCustom=\"false\"/>"
                + "</TemplateList>" },
            { "UserGroup.asmx GetUserCollectionFromGroup", c => c.Result("<GetUserCollectionFromGroup><Users>" + Join(GroupUsers(c.Arg("groupName")), u => "<User" + Attr("ID", u[0]) + Attr("Sid", "")
                + Attr("Name", u[1]) + Attr("LoginName", u[2]) + Attr("Email", u[3]) + Attr("Notes", "") + Attr("IsSiteAdmin", "False") + Attr("IsDomainGroup", "False") + "/>") + "</Users></GetUserCollectionFromGroup>") },
            { "Versions.asmx GetVersions", c => c.Result("<results><list" + Attr("id", lists[0].Id) + "/><versioning enabled=\"1\"/>"
                + "<result" + Attr("version", "@2.0") + Attr("url", c.Host + c.Arg("fileName")) + Attr("created", modified) + Attr("createdBy", users[0][2]) + Attr("size", "2048") + Attr("comments", "") + "/>"
                + "<result" + Attr("version", "1.0") + Attr("url", c.Host + "_vti_history/512/" + c.Arg("fileName")) + Attr("created", modified) + Attr("createdBy", users[1][2]) + Attr("size", "1024") + Attr("comments", "") + "/></results>") },
            { "Views.asmx GetViewCollection", c => c.Result("<Views><View" + Attr("Name", "{b3c9" + c.List("listName").Id.Substring(5)) + Attr("DefaultView", "TRUE") + Attr("DisplayName", "All Items")
                + Attr("Url", "Lists/" + c.List("listName").Title + "/AllItems.aspx") + Attr("BaseViewID", "1") + Attr("Type", "HTML") + "/></Views>") },
            { "WebPartPages.asmx AddWebPart", c => c.Result(Guid.NewGuid().ToString()) },
            { "Webs.asmx GetWebCollection", c => c.Result("<Webs><Web" + Attr("Title", "Training") + Attr("Url", c.Host + "training") + "/></Webs>") },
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
            // Only the last path segment chooses the service, so every site path before _vti_bin
            // or _vti_adm reaches the same one site; the real server works out the site from the
            // path.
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
            catch (SoapFault fault)
            {
                status = 500;
                // The fault puts the message itself in faultstring and has no detail element; the
                // real services give a generic faultstring and put the error text in detail, in an
                // errorstring element.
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
            // The Batch element's OnError attribute is ignored, so every Method runs even after
            // one fails; the real service stops at the first error when OnError is Return.
            foreach (XmlElement method in c.Element("updates").GetElementsByTagName("Method"))
            {
                Dictionary<string, string> fields = method.ChildNodes.OfType<XmlElement>().ToDictionary(f => f.GetAttribute("Name"), f => f.InnerText);
                string cmd = method.GetAttribute("Cmd");
                Dictionary<string, string> item = null;
                if (cmd == "New")
                {
                    item = new Dictionary<string, string>(fields);
                    item["ID"] = (++list.LastId).ToString();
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
                        foreach (KeyValuePair<string, string> field in fields)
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

            IEnumerable<Dictionary<string, string>> rows = list.Items;
            // Only the first Eq anywhere in the query filters the rows, and And, Or and the other
            // comparison elements are ignored; the real list data retrieval service evaluates the
            // whole Where.
            XmlElement eq = dsQuery.GetElementsByTagName("Eq").OfType<XmlElement>().FirstOrDefault();
            if (eq != null)
            {
                string field = ((XmlElement)eq.GetElementsByTagName("FieldRef")[0]).GetAttribute("Name");
                string value = eq.GetElementsByTagName("Value")[0].InnerText;
                rows = rows.Where(i => i.ContainsKey(field) && i[field] == value);
            }
            return "<dsQueryResponse status=\"success\"><Rows>" + Join(rows, i => "<Row" + String.Concat(i.Select(f => Attr(f.Key, f.Value))) + "/>") + "</Rows></dsQueryResponse>";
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

        static string Row(Dictionary<string, string> item)
        {
            // The row holds only the fields the item has; rows from the real service also carry
            // the list's system fields, such as ows_Created and ows_Modified.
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
