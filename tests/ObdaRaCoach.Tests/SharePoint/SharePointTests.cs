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
        public SharePointServerFixture() : base("SharePointServer.exe", port => port.ToString()) { }

        public string Site { get { return "http://127.0.0.1:" + Port + "/"; } }
    }

    // S1-S17: each purpose of the 002 library once, as examples/SharePointExample calls it.
    public class SharePointTests : IClassFixture<SharePointServerFixture>
    {
        readonly string site;

        public SharePointTests(SharePointServerFixture server)
        {
            site = server.Site;
            SharePoint.WebServiceSharePointHost = site;
            SharePoint.WebServiceAdminHost = site;
        }

        static string[] Values(XmlNode node, string xpath)
        {
            return SharePoint.RunXPathQuery(node, xpath).Cast<XmlNode>().Select(n => n.Value ?? n.InnerText).ToArray();
        }

        [Fact]
        public void S1_AlertsAreFlattenedUnderTheRoot()
        {
            XmlNode alerts = SharePoint.AlertsGetAlerts();

            Assert.Equal("Coach Site", Values(alerts, "/SharePoint/*[1]/@AlertWebTitle").Single());
            Assert.Equal(new[] { "Coach Documents", "Training Plans", "Team Pictures" }, Values(alerts, "/SharePoint/Alerts/*/@Title"));
        }

        [Fact]
        public void S2_S17_ListTitlesComeFromAPrefixedXPathQuery()
        {
            XmlNode lists = SharePoint.ListsGetListCollection();

            Assert.Equal(new[] { "Coach Documents", "Training Plans", "Team Pictures" }, Values(lists, "//sp:List/@Title"));
            Assert.Empty(SharePoint.RunXPathQuery(lists, "//List"));
        }

        [Fact]
        public void S3_BatchUpdatesAnItemAndAddsOne()
        {
            Batch batch = new Batch();
            batch.AddMethod("Update", new Dictionary<string, string> { { "ID", "1" }, { "Title", "Warm-up, 15 minutes" } });
            int added = batch.AddMethod("New", new Dictionary<string, string> { { "Title", "Cool-down" } });
            bool noError;

            XmlNode result = SharePoint.ListsUpdateListItems("Training Plans", batch, out noError);

            Assert.True(noError);
            Assert.Equal("Warm-up, 15 minutes", Values(result, "//sp:Result[@ID='1,Update']/z:row/@ows_Title").Single());
            Assert.Equal("3", Values(result, "//sp:Result[@ID='" + added + ",New']/z:row/@ows_ID").Single());
        }

        [Fact]
        public void S3_BatchWhoseMethodsAllFailReportsAnError()
        {
            Batch batch = new Batch();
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

            Assert.Equal("<Batch OnError=\"Continue\"><Method ID=\"1\" Cmd=\"Update\"><Field Name=\"ID\">1</Field></Method>"
                + "<Method ID=\"2\" Cmd=\"New\"><Field Name=\"Title\">&lt;b&gt;Drill &amp; run&lt;/b&gt;</Field></Method></Batch>", xml.OuterXml);
        }

        [Fact]
        public void S3_AttachmentIsAddedToTheItem()
        {
            string file = Path.Combine(Path.GetTempPath(), "drill-notes-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(file, "Two touches, then pass.");
            try
            {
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

        static XmlNode Xml(string xml)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            return document.DocumentElement;
        }

        [Fact]
        public void S6_UsersOfAGroup()
        {
            Assert.Equal(new[] { @"COACH\aberg", @"COACH\tlind" }, Values(SharePoint.UserGroupGetUserCollectionFromGroup("Coaches"), "//d:User/@LoginName"));

            SharePoint.UserGroupAddGroup("Keepers", @"COACH\aberg", "user", @"COACH\tlind", "Goalkeeper coaches");
            SharePoint.UserGroupAddUserToGroup("Keepers", "Eva Holm", @"COACH\eholm", "eholm@example.org", "");
            Assert.Equal(new[] { @"COACH\tlind", @"COACH\eholm" }, Values(SharePoint.UserGroupGetUserCollectionFromGroup("Keepers"), "//d:User/@LoginName"));

            SharePoint.UserGroupRemoveUserFromGroup("Keepers", @"COACH\eholm");
            Assert.Equal(@"COACH\tlind", Values(SharePoint.UserGroupGetUserCollectionFromGroup("Keepers"), "//d:User/@LoginName").Single());
            SharePoint.UserGroupRemoveGroup("Keepers");
            Assert.Equal("Coaches", Values(SharePoint.UserGroupGetGroupCollectionFromSite(), "//d:Group/@Name").Single());
        }

        [Fact]
        public void S7_PermissionsOfAList()
        {
            SharePoint.PermissionsAddPermission("Team Pictures", "List", @"COACH\tlind", "user", 138612833);
            Assert.Equal("138612833", Values(SharePoint.PermissionsGetPermissionCollection("Team Pictures", "List"), "//d:Permission[@UserLogin='COACH\\tlind']/@Mask").Single());

            SharePoint.PermissionsRemovePermission("Team Pictures", "List", @"COACH\tlind", "user");
            XmlNode permissions = SharePoint.PermissionsGetPermissionCollection("Team Pictures", "List");
            Assert.Equal("Coaches", Values(permissions, "//d:Permission[@ObjectName='Team Pictures']/@GroupName").Single());
            Assert.Empty(Values(permissions, "//d:Permission/@UserLogin"));
        }

        [Fact]
        public void S8_VersionsOfAFile()
        {
            XmlNode versions = SharePoint.VersionsGetVersions("Coach Documents/Season plan.uca");

            Assert.Equal(new[] { "@2.0", "1.0" }, Values(versions, "//sp:result/@version"));
        }

        [Fact]
        public void S9_ViewsOfAList()
        {
            XmlNode added = SharePoint.ViewsAddView("Training Plans", "By Title", Xml("<ViewFields><FieldRef Name=\"Title\"/></ViewFields>"),
                Xml("<Query><OrderBy><FieldRef Name=\"Title\"/></OrderBy></Query>"), Xml("<RowLimit>20</RowLimit>"), "HTML", false);
            string id = Values(added, "//sp:View/@Name").Single();
            Assert.Equal("20", Values(SharePoint.ViewsGetView("Training Plans", id), "//sp:View/sp:RowLimit").Single());

            SharePoint.ViewsDeleteView("Training Plans", id);
            Assert.Equal("Lists/Training Plans/AllItems.aspx", Values(SharePoint.ViewsGetViewCollection("Training Plans"), "//sp:View/@Url").Single());
        }

        [Fact]
        public void S10_WebPartIsAddedToAPageAndDeleted()
        {
            Guid key = SharePoint.WebPartPagesAddWebPart("default.aspx", "<WebPart xmlns=\"http://schemas.microsoft.com/WebPart/v2\"><Title>Training Plans</Title></WebPart>", 2);
            Assert.Equal("Training Plans", Values(SharePoint.WebPartPagesGetWebPartProperties("default.aspx", 2), "//w:WebPart[@ID='" + key.ToString("B") + "']/w:Title").Single());

            SharePoint.WebPartPagesDeleteWebPart("default.aspx", key, 2);
            Assert.Empty(Values(SharePoint.WebPartPagesGetWebPartProperties("default.aspx", 2), "//w:WebPart[@ID='" + key.ToString("B") + "']"));
        }

        [Fact]
        public void S11_DocumentWorkspaceHoldsItsMembersAndFolders()
        {
            XmlNode dws = Xml(SharePoint.DwsCreateDws("MatchAnalysis", "<UserInfo><item Email=\"tlind@example.org\" Name=\"Tom Lind\"/></UserInfo>", "Match analysis", ""));
            Assert.Equal(site + "MatchAnalysis", dws.SelectSingleNode("/Results/Url").InnerText);

            SharePoint.WebServiceSharePointHost = site + "MatchAnalysis/";
            SharePoint.DwsCreateFolder("Shared Documents/Set pieces");
            XmlNode data = Xml(SharePoint.DwsGetDwsData("", ""));
            Assert.Equal(@"COACH\tlind", data.SelectSingleNode("/Results/Members/Member/LoginName").InnerText);
            Assert.NotNull(data.SelectSingleNode("/Results/Folders/Folder[@Url='Shared Documents/Set pieces']"));

            SharePoint.DwsDeleteFolder("Shared Documents/Set pieces");
            SharePoint.DwsRemoveDwsUser("2");
            data = Xml(SharePoint.DwsGetDwsData("", ""));
            Assert.Null(data.SelectSingleNode("/Results/Members/Member"));
            Assert.Equal("Shared Documents", data.SelectSingleNode("/Results/Folders/Folder/@Url").Value);
        }

        [Fact]
        public void S12_MeetingWorkspaceHoldsItsMeetingsAndResponses()
        {
            Assert.Equal(site + "Teammeeting", SharePoint.MeetingsCreateWorkspace("Team meeting", "MPS#0", 1033).Attributes["Url"].Value);

            SharePoint.WebServiceSharePointHost = site + "Teammeeting/";
            DateTime start = new DateTime(2025, 3, 1, 18, 0, 0, DateTimeKind.Utc);
            SharePoint.MeetingsAddMeeting("aberg@example.org", "match-42", 0, start, "Match briefing", "Club house", start, start.AddHours(1), false);
            SharePoint.MeetingsSetAttendeeResponse("tlind@example.org", 0, "match-42", 0, start, start, 0);
            XmlNode data = Xml(SharePoint.DwsGetDwsData("", ""));
            Assert.Equal("responseAccepted", data.SelectSingleNode("/Results/Meetings/Meeting[@UID='match-42']/Attendee[@Email='tlind@example.org']/@Response").Value);

            SharePoint.MeetingsRemoveMeeting(0, "match-42", 1, start, true);
            Assert.Null(Xml(SharePoint.DwsGetDwsData("", "")).SelectSingleNode("/Results/Meetings/Meeting"));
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
            string listId = Values(SharePoint.ListsGetListCollection(), "//sp:List[@Title='Training Plans']/@ID").Single();
            XmlDocument where = new XmlDocument();
            where.LoadXml("<Eq><FieldRef Name=\"Title\"/><Value Type=\"Text\">Passing drill</Value></Eq>");

            XmlNode rows = SharePoint.ListDataRetrievalQuery("1.0", "/list[@id='" + listId + "']", where.DocumentElement);

            Assert.Equal("2", rows.SelectSingleNode("//*[local-name()='Row']/@ID").Value);
            Assert.Single(rows.SelectNodes("//*[local-name()='Row']"));
        }

        [Fact]
        public void S16_AdministrationUsesItsOwnHost()
        {
            SharePoint.WebServiceSharePointHost = "";

            Assert.Equal("1033", SharePoint.AdministrationGetLanguages().InnerText);
        }

        [Fact]
        public void ServerFaultSurfacesAsSoapException()
        {
            Exception fault = Record.Exception(() => SharePoint.UserGroupGetUserCollectionFromGroup("Referees"));

            // SoapException, or SoapHeaderException for a fault without detail.
            Assert.Equal("System.Web.Services.Protocols", fault.GetType().Namespace);
            Assert.Contains("Group cannot be found: Referees", fault.Message);
        }
    }
}
