/*
 * Example for the SharePoint web-service library (002): calls it once for each of its purposes
 * against the site whose address is the first argument (by default the stand-in of
 * stubs/SharePointServer on http://127.0.0.1:28439/) and prints what each call returns.
 * Usage: SharePointExample [site address ending in /]; under Mono: mono SharePointExample.exe.
 * The exit code is the number of calls that failed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using ObdaRa.Shared.SharePointServices;

namespace SharePointExample
{
    static class Program
    {
        /// <summary>
        /// Run adds one for each call that throws, and Main returns the total as the exit code.
        /// </summary>
        static int failures;

        static int Main(string[] args)
        {
            // The same address is used for both the site host and the admin host, so the
            // administration call goes to the same server.
            string site = (args.Length > 0) ? args[0] : "http://127.0.0.1:28439/";
            SharePoint.WebServiceSharePointHost = site;
            SharePoint.WebServiceAdminHost = site;
            Console.WriteLine("Site: " + site);

            // Run executes each call inside a try, so a failure is printed and counted while the
            // later calls still run.
            Run("S1 alerts: AlertsGetAlerts", () => SharePoint.AlertsGetAlerts());

            XmlNode lists = null;
            // The lambda stores its result in lists as a side effect; S15 and S17 query that
            // result, so this call must run before them.
            Run("S2 lists: ListsGetListCollection", () => lists = SharePoint.ListsGetListCollection());

            Run("S3 list items: ListsUpdateListItems(Batch)", () =>
            {
                Batch batch = new Batch();
                // Both methods go out in one call; noError comes back as an out parameter and is
                // printed along with the result XML.
                batch.AddMethod("Update", new Dictionary<string, string> { { "ID", "1" }, { "Title", "Warm-up, 15 minutes" } });
                batch.AddMethod("New", new Dictionary<string, string> { { "Title", "Cool-down" } });
                bool noError;
                XmlNode result = SharePoint.ListsUpdateListItems("Training Plans", batch, out noError);
                return "noError=" + noError + " " + result.OuterXml;
            });
            Run("S3 attachments: ListsAddAttachment", () =>
            {
                // A fixed name in the temp folder is rewritten on every run, so the attachment
                // always has content and the name drill-notes.txt.
                string file = Path.Combine(Path.GetTempPath(), "drill-notes.txt");
                File.WriteAllText(file, "Two touches, then pass.");
                return SharePoint.ListsAddAttachment("Training Plans", "1", file);
            });

            // 1033 is the locale ID of English (United States).
            Run("S4 sites: SitesGetSiteTemplates", () => SharePoint.SitesGetSiteTemplates(1033));
            Run("S4 webs: WebsGetWebCollection", () => SharePoint.WebsGetWebCollection());
            Run("S5 site data: SiteDataGetWeb", () => SharePoint.SiteDataGetWeb());
            Run("S6 users and groups: UserGroupGetUserCollectionFromGroup", () => SharePoint.UserGroupGetUserCollectionFromGroup("Coaches"));
            Run("S7 permissions: PermissionsGetPermissionCollection", () => SharePoint.PermissionsGetPermissionCollection("Coach Documents", "List"));
            Run("S8 versions: VersionsGetVersions", () => SharePoint.VersionsGetVersions("Coach Documents/Season plan.uca"));
            Run("S9 views: ViewsGetViewCollection", () => SharePoint.ViewsGetViewCollection("Training Plans"));
            // Storage 2 is Shared: the part is added for every user of the page.
            Run("S10 web parts: WebPartPagesAddWebPart", () => SharePoint.WebPartPagesAddWebPart("default.aspx",
                "<WebPart xmlns=\"http://schemas.microsoft.com/WebPart/v2\"><Title>Training Plans</Title></WebPart>", 2));
            Run("S11 document workspaces: DwsCreateDws", () => SharePoint.DwsCreateDws("MatchAnalysis", "", "Match analysis", ""));
            Run("S12 meetings: MeetingsCreateWorkspace", () => SharePoint.MeetingsCreateWorkspace("Team meeting", "MPS#0", 1033));
            Run("S13 imaging: ImagingListPictureLibrary", () => SharePoint.ImagingListPictureLibrary());
            Run("S14 forms: FormsGetFormCollection", () => SharePoint.FormsGetFormCollection("Training Plans"));
            Run("S15 list data retrieval: ListDataRetrievalQuery", () =>
            {
                // Takes the ID attribute of the Training Plans list from the S2 result; [0] throws
                // when no such list exists, and Run counts that as a failure.
                string listId = SharePoint.RunXPathQuery(lists, "//sp:List[@Title='Training Plans']/@ID")[0].Value;
                XmlDocument where = new XmlDocument();
                where.LoadXml("<Eq><FieldRef Name=\"Title\"/><Value Type=\"Text\">Passing drill</Value></Eq>");
                // The list ID is placed into the query path, and the CAML Eq element built above
                // is passed as the where clause.
                return SharePoint.ListDataRetrievalQuery("1.0", "/list[@id='" + listId + "']", where.DocumentElement);
            });
            Run("S16 administration: AdministrationGetLanguages", () => SharePoint.AdministrationGetLanguages());
            Run("S17 XPath query: RunXPathQuery(lists, //sp:List/@Title)", () =>
            {
                List<string> titles = new List<string>();
                foreach (XmlNode title in SharePoint.RunXPathQuery(lists, "//sp:List/@Title"))
                    titles.Add(title.Value);
                // The titles are joined by " | ", so no match prints an empty result.
                return String.Join(" | ", titles);
            });

            Console.WriteLine(failures + " call(s) failed.");
            return failures;
        }

        /// <summary>
        /// XmlNode results are printed as OuterXml and others through Convert.ToString, which turns
        /// null into an empty string.
        /// </summary>
        static void Run(string purpose, Func<object> call)
        {
            try
            {
                object result = call();
                XmlNode node = result as XmlNode;
                Console.WriteLine(purpose + " -> " + ((node != null) ? node.OuterXml : Convert.ToString(result)));
            }
            catch (Exception ex)
            {
                // Only the exception type name and message are printed, not the stack trace.
                failures++;
                Console.WriteLine(purpose + " FAILED: " + ex.GetType().Name + ": " + ex.Message);
            }
        }
    }
}
