/*
 * Runs each SharePoint web-service wrapper once against a local server process that holds one
 * small site. The fixture starts that process once for the whole class. The test constructor
 * points both static hosts of SharePoint at it before every test. Most results are XML nodes, read
 * through RunXPathQuery with namespace prefixes such as sp, z, d and y, and flattened to strings
 * by Values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using ObdaRa.Shared.SharePointServices;
using Xunit;

namespace ObdaRa.Coach.Tests.SharePointServices
{
    /// <summary>The SharePoint stand-in of stubs/SharePointServer (one small site in memory).</summary>
    public sealed class SharePointServerFixture : StandInServer
    {
        /// <summary>
        /// The port is the server's only command-line argument.
        /// </summary>
        public SharePointServerFixture() : base("SharePointServer.exe", port => port.ToString()) { }

        /// <summary>
        /// Ends with a slash, because tests append paths such as "MatchAnalysis" straight to it.
        /// </summary>
        public string Site { get { return "http://127.0.0.1:" + Port + "/"; } }
    }

    // S1-S17: each purpose of the 002 library once, as examples/SharePointExample calls it.
    public class SharePointTests : IClassFixture<SharePointServerFixture>
    {
        readonly string site;

        public SharePointTests(SharePointServerFixture server)
        {
            site = server.Site;
            // xUnit builds a new test class instance per test, so these statics are set again
            // before each one; this undoes S16's clearing of the SharePoint host.
            SharePoint.WebServiceSharePointHost = site;
            SharePoint.WebServiceAdminHost = site;
        }

        static string[] Values(XmlNode node, string xpath)
        {
            // Attribute nodes give their Value; element nodes have a null Value, so their
            // InnerText is used.
            return SharePoint.RunXPathQuery(node, xpath).Cast<XmlNode>().Select(n => n.Value ?? n.InnerText).ToArray();
        }

        [Fact]
        public void S1_AlertsAreFlattenedUnderTheRoot()
        {
            XmlNode alerts = SharePoint.AlertsGetAlerts();

            // Takes the first child of the root, whatever its name.
            Assert.Equal("Coach Site", Values(alerts, "/SharePoint/*[1]/@AlertWebTitle").Single());
            Assert.Equal(new[] { "Coach Documents", "Training Plans", "Team Pictures" }, Values(alerts, "/SharePoint/Alerts/*/@Title"));
        }

        [Fact]
        public void S2_S17_ListTitlesComeFromAPrefixedXPathQuery()
        {
            XmlNode lists = SharePoint.ListsGetListCollection();

            Assert.Equal(new[] { "Coach Documents", "Training Plans", "Team Pictures" }, Values(lists, "//sp:List/@Title"));
            // An unprefixed name only matches elements in no namespace, so the same query without
            // sp finds nothing.
            Assert.Empty(SharePoint.RunXPathQuery(lists, "//List"));
        }

        [Fact]
        public void S3_BatchUpdatesAnItemAndAddsOne()
        {
            Batch batch = new Batch();
            batch.AddMethod("Update", new Dictionary<string, string> { { "ID", "1" }, { "Title", "Warm-up, 15 minutes" } });
            // AddMethod returns the ID it gave the method, which the result is looked up by below.
            int added = batch.AddMethod("New", new Dictionary<string, string> { { "Title", "Cool-down" } });
            bool noError;

            XmlNode result = SharePoint.ListsUpdateListItems("Training Plans", batch, out noError);

            Assert.True(noError);
            // Each Result's ID is the method ID and command joined by a comma, e.g. "1,Update".
            Assert.Equal("Warm-up, 15 minutes", Values(result, "//sp:Result[@ID='1,Update']/z:row/@ows_Title").Single());
            // The new item gets list ID "3", after the items already in Training Plans.
            Assert.Equal("3", Values(result, "//sp:Result[@ID='" + added + ",New']/z:row/@ows_ID").Single());
        }

        [Fact]
        public void S3_BatchWhoseMethodsAllFailReportsAnError()
        {
            Batch batch = new Batch();
            // Deletes an item ID the list does not have, so the only method fails and noError is
            // false.
            batch.AddMethod("Delete", new Dictionary<string, string> { { "ID", "99" } });
            bool noError;

            XmlNode result = SharePoint.ListsUpdateListItems("Training Plans", batch, out noError);

            Assert.False(noError);
            Assert.Equal("0x81020016", Values(result, "//sp:ErrorCode").Single());
        }

        [Fact]
        public void S3_BatchXmlIsTheCamlTheListServiceTakes()
        {
            Batch batch = new Batch();
            batch.AddMethod("Update", new Dictionary<string, string> { { "ID", "1" } });
            batch.AddMethod("New", new Dictionary<string, string> { { "Title", "<b>Drill & run</b>" } });

            XmlNode xml = batch.GetXML();

            // Method IDs count from 1 in the order added, and field text is XML-escaped, so the
            // markup stays text inside the Field.
            Assert.Equal("<Batch OnError=\"Continue\"><Method ID=\"1\" Cmd=\"Update\"><Field Name=\"ID\">1</Field></Method>"
                + "<Method ID=\"2\" Cmd=\"New\"><Field Name=\"Title\">&lt;b&gt;Drill &amp; run&lt;/b&gt;</Field></Method></Batch>", xml.OuterXml);
        }

        [Fact]
        public void S3_AttachmentIsAddedToTheItem()
        {
            // A unique name per run keeps tests from sharing a file; it is deleted in the finally
            // block even when the assert fails.
            string file = Path.Combine(Path.GetTempPath(), "drill-notes-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(file, "Two touches, then pass.");
            try
            {
                // The attachment URL is the site, the list, the item ID and the bare file name.
                Assert.Equal(site + "Lists/Training Plans/Attachments/1/" + Path.GetFileName(file), SharePoint.ListsAddAttachment("Training Plans", "1", file));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void S4_SiteTemplatesAndWebs()
        {
            Assert.Equal(new[] { "STS#0", "MPS#0" }, Values(SharePoint.SitesGetSiteTemplates(1033), "/SharePoint/Templates/*/@Name"));
            Assert.Equal("Training", Values(SharePoint.WebsGetWebCollection(), "//sp:Web/@Title").Single());
        }

        [Fact]
        public void S5_SiteDataOfTheWebIsGatheredIntoOneDocument()
        {
            XmlNode web = SharePoint.SiteDataGetWeb();

            Assert.Equal("Coach Site", Values(web, "/SharePoint/*[1]/@Title").Single());
            Assert.Equal(3, SharePoint.RunXPathQuery(web, "/SharePoint/Lists/*").Count);
            Assert.Equal("Coaches", Values(web, "/SharePoint/GroupsPerSite/Group/@Name").Single());
        }

        [Fact]
        public void S6_UsersOfAGroup()
        {
            Assert.Equal(new[] { @"COACH\aberg", @"COACH\tlind" }, Values(SharePoint.UserGroupGetUserCollectionFromGroup("Coaches"), "//d:User/@LoginName"));
        }

        [Fact]
        public void S7_PermissionsOfAList()
        {
            XmlNode permissions = SharePoint.PermissionsGetPermissionCollection("Coach Documents", "List");

            Assert.Equal("Coaches", Values(permissions, "//d:Permission[@ObjectName='Coach Documents']/@GroupName").Single());
        }

        [Fact]
        public void S8_VersionsOfAFile()
        {
            XmlNode versions = SharePoint.VersionsGetVersions("Coach Documents/Season plan.uca");

            // The expected order has the entry with the leading @ first, before the older "1.0".
            Assert.Equal(new[] { "@2.0", "1.0" }, Values(versions, "//sp:result/@version"));
        }

        [Fact]
        public void S9_ViewsOfAList()
        {
            Assert.Equal("Lists/Training Plans/AllItems.aspx", Values(SharePoint.ViewsGetViewCollection("Training Plans"), "//sp:View[@DisplayName='All Items']/@Url").Single());
        }

        [Fact]
        public void S10_AddedWebPartGetsAKey()
        {
            Guid key = SharePoint.WebPartPagesAddWebPart("default.aspx", "<WebPart xmlns=\"http://schemas.microsoft.com/WebPart/v2\"><Title>Training Plans</Title></WebPart>", 2);

            Assert.NotEqual(Guid.Empty, key);
        }

        [Fact]
        public void S11_S12_WorkspacesAreCreatedAtTheirAddress()
        {
            XmlDocument dws = new XmlDocument();
            // DwsCreateDws returns XML as a string, so it is parsed before querying.
            dws.LoadXml(SharePoint.DwsCreateDws("MatchAnalysis", "", "Match analysis", ""));

            Assert.Equal(site + "MatchAnalysis", dws.SelectSingleNode("/Results/Url").InnerText);
            // The workspace address is the title with its space removed: "Team meeting" becomes
            // "Teammeeting".
            Assert.Equal(site + "Teammeeting", SharePoint.MeetingsCreateWorkspace("Team meeting", "MPS#0", 1033).Attributes["Url"].Value);
        }

        [Fact]
        public void S13_S14_PictureLibrariesAndForms()
        {
            Assert.Equal("Team Pictures", Values(SharePoint.ImagingListPictureLibrary(), "//y:Library/@title").Single());
            Assert.Equal(new[] { "DisplayForm", "EditForm", "NewForm" }, Values(SharePoint.FormsGetFormCollection("Training Plans"), "//sp:Form/@Type"));
        }

        [Fact]
        public void S15_ListDataQueryKeepsTheRowsOfItsWhereClause()
        {
            // The list's ID is read from the collection, because the query path selects the list
            // by ID, not by title.
            string listId = Values(SharePoint.ListsGetListCollection(), "//sp:List[@Title='Training Plans']/@ID").Single();
            XmlDocument where = new XmlDocument();
            where.LoadXml("<Eq><FieldRef Name=\"Title\"/><Value Type=\"Text\">Passing drill</Value></Eq>");

            XmlNode rows = SharePoint.ListDataRetrievalQuery("1.0", "/list[@id='" + listId + "']", where.DocumentElement);

            // local-name() matches Row in whatever namespace the server puts it; one row, with ID
            // 2, meets the Title condition.
            Assert.Equal("2", rows.SelectSingleNode("//*[local-name()='Row']/@ID").Value);
            Assert.Single(rows.SelectNodes("//*[local-name()='Row']"));
        }

        [Fact]
        public void S16_AdministrationUsesItsOwnHost()
        {
            // With the SharePoint host cleared, the call can only succeed through
            // WebServiceAdminHost.
            SharePoint.WebServiceSharePointHost = "";

            Assert.Equal("1033", SharePoint.AdministrationGetLanguages().InnerText);
        }

        [Fact]
        public void ServerFaultSurfacesAsSoapException()
        {
            // Record.Exception returns the exception instead of throwing, so its type and message
            // can be checked; the server has no group called Referees.
            Exception fault = Record.Exception(() => SharePoint.UserGroupGetUserCollectionFromGroup("Referees"));

            // SoapException, or SoapHeaderException for a fault without detail.
            Assert.Equal("System.Web.Services.Protocols", fault.GetType().Namespace);
            // The server's fault text is carried through in the exception message.
            Assert.Contains("Group cannot be found: Referees", fault.Message);
        }
    }
}
