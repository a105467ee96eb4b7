using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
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

        static XmlNode Caml(string xml)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            return document.DocumentElement;
        }

        /// <summary>Uploads the bytes through a local file, as ImagingUpload takes them.</summary>
        static void Upload(string list, string folder, string name, byte[] bytes)
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            File.WriteAllBytes(file, bytes);
            try
            {
                SharePoint.ImagingUpload(list, folder, file, name, false);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void S1_DeletedAlertIsGoneFromTheAlerts()
        {
            XmlNode alerts = SharePoint.AlertsGetAlerts();
            string unknown = "{00000000-0000-0000-0000-000000000001}";

            XmlNode failures = SharePoint.AlertsDeleteAlerts(new[] { Values(alerts, "/SharePoint/Alerts/*[@Title='Team Pictures']/@Id").Single(), unknown });

            Assert.Equal("Coach Site", Values(alerts, "/SharePoint/*[1]/@AlertWebTitle").Single());
            Assert.Equal(unknown, Values(failures, "/SharePoint/AlertsFailures/*/@ID").Single());
            Assert.Equal(new[] { "Coach Documents", "Training Plans" }, Values(SharePoint.AlertsGetAlerts(), "/SharePoint/Alerts/*/@Title").Take(2));
            Assert.DoesNotContain("Team Pictures", Values(SharePoint.AlertsGetAlerts(), "/SharePoint/Alerts/*/@Title"));
        }

        [Fact]
        public void S2_S17_AddedUpdatedAndDeletedListShowsInTheListQueries()
        {
            SharePoint.ListsAddList("Match Reports", "Reports", 100);
            SharePoint.ListsUpdateList("Match Reports", Caml("<List Description=\"Reports of the matches\"/>"),
                Caml("<Fields><Method ID=\"1\"><Field Type=\"Number\" DisplayName=\"Goals\"/></Method></Fields>"), null, null, "");
            XmlNode lists = SharePoint.ListsGetListCollection();

            Assert.Equal(new[] { "Coach Documents", "Training Plans", "Team Pictures" }, Values(lists, "//sp:List/@Title").Take(3));
            Assert.Contains("Match Reports", Values(lists, "//sp:List/@Title"));
            Assert.Empty(SharePoint.RunXPathQuery(lists, "//List"));
            Assert.Equal("Reports of the matches", Values(SharePoint.ListsGetListAndView("Match Reports", ""), "//sp:List/@Description").Single());
            Assert.Contains("Goals", Values(SharePoint.ListsGetList("Match Reports"), "//sp:Field/@Name"));
            SharePoint.ListsDeleteList("Match Reports");
            Assert.DoesNotContain("Match Reports", Values(SharePoint.ListsGetListCollection(), "//sp:List/@Title"));
        }

        [Fact]
        public void S3_BatchUpdatesAnItemAndAddsOne()
        {
            Batch batch = new Batch();
            batch.AddMethod("Update", new Dictionary<string, string> { { "ID", "1" }, { "Title", "Warm-up, 15 minutes" } });
            int added = batch.AddMethod("New", new Dictionary<string, string> { { "Title", "Cool-down" } });
            string since = DateTime.UtcNow.AddMinutes(-1).ToString("yyyy-MM-ddTHH:mm:ssZ");
            bool noError;

            XmlNode result = SharePoint.ListsUpdateListItems("Training Plans", batch, out noError);

            Assert.True(noError);
            Assert.Equal("Warm-up, 15 minutes", Values(result, "//sp:Result[@ID='1,Update']/z:row/@ows_Title").Single());
            Assert.Equal("3", Values(result, "//sp:Result[@ID='" + added + ",New']/z:row/@ows_ID").Single());
            Assert.Equal(new[] { "1", "3" }, Values(SharePoint.ListsGetListItemChanges("Training Plans", null, since, null), "//z:row/@ows_ID"));
            Assert.Equal("3", Values(SharePoint.ListsGetListItems("Training Plans", "", Caml("<Query><Where><Eq><FieldRef Name=\"Title\"/><Value Type=\"Text\">Cool-down</Value></Eq></Where></Query>"),
                null, "", null), "//z:row/@ows_ID").Single());
            Assert.Equal(new[] { "2", "3" }, Values(SharePoint.ListsGetListItems("Training Plans", "", Caml("<Query><Where><Neq><FieldRef Name=\"ID\"/><Value Type=\"Counter\">1</Value></Neq></Where></Query>"),
                null, "", null), "//z:row/@ows_ID"));
            Assert.Equal(new[] { "1", "3" }, Values(SharePoint.ListsGetListItems("Training Plans", "", Caml("<Query><Where><Or><Eq><FieldRef Name=\"ID\"/><Value Type=\"Counter\">1</Value></Eq>"
                + "<Gt><FieldRef Name=\"ID\"/><Value Type=\"Counter\">2</Value></Gt></Or></Where></Query>"), null, "", null), "//z:row/@ows_ID"));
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
        public void S3_BatchWithOneFailingMethodReportsAnError()
        {
            Batch batch = new Batch();
            batch.AddMethod("Update", new Dictionary<string, string> { { "ID", "1" } });
            batch.AddMethod("Delete", new Dictionary<string, string> { { "ID", "99" } });
            bool noError;

            XmlNode result = SharePoint.ListsUpdateListItems("Training Plans", batch, out noError);

            Assert.False(noError);
            Assert.Equal(new[] { "0x00000000", "0x81020016" }, Values(result, "//sp:ErrorCode"));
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
        public void S3_AttachmentIsKeptUntilDeleted()
        {
            string file = Path.Combine(Path.GetTempPath(), "drill-notes-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(file, "Two touches, then pass.");
            try
            {
                string url = SharePoint.ListsAddAttachment("Training Plans", "1", file);

                Assert.Equal(site + "Lists/Training Plans/Attachments/1/" + Path.GetFileName(file), url);
                Assert.Contains(url, Values(SharePoint.ListsGetAttachmentCollection("Training Plans", "1"), "//sp:Attachment"));
                Assert.Contains(url, Values(SharePoint.SiteDataGetAttachments("Training Plans", "1"), "/SharePoint/Attachments/Attachment/@Name"));
                SharePoint.ListsDeleteAttachment("Training Plans", "1", url);
                Assert.DoesNotContain(url, Values(SharePoint.ListsGetAttachmentCollection("Training Plans", "1"), "//sp:Attachment"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void S4_CreatedSiteIsAmongTheWebs()
        {
            SharePoint.AdministrationCreateSite(site + "u17", "Under 17", "The under-17 team", "STS#0", @"COACH\aberg", "Anna Berg", "aberg@example.org", "", "");

            Assert.Equal(new[] { "STS#0", "MPS#0" }, Values(SharePoint.SitesGetSiteTemplates(1033), "/SharePoint/Templates/*/@Name"));
            Assert.Equal(new[] { "Training", "Under 17" }, Values(SharePoint.WebsGetWebCollection(), "//sp:Web/@Title").Where(t => t != "Under 19"));
            Assert.Equal(new[] { "Coach Site", "Training", "Under 17" }, Values(SharePoint.WebsGetAllSubWebCollection(), "//sp:Web/@Title").Where(t => t != "Under 19"));
            Assert.Equal("The under-17 team", Values(SharePoint.WebsGetWeb(site + "u17"), "//sp:Web/@Description").Single());
            Assert.Equal(site + "u17", SharePoint.WebsWebUrlFromPageUrl(site + "u17/default.aspx"));
            Assert.Equal(site, SharePoint.WebsWebUrlFromPageUrl(site + "Lists/Training Plans/AllItems.aspx"));
            Assert.Equal(new[] { "custlist", "doclib", "piclib" }, Values(SharePoint.WebsGetListTemplates(), "//sp:ListTemplate/@Name"));
        }

        [Fact]
        public void S5_SiteDataShowsWhatWasWritten()
        {
            DateTime start = DateTime.Now.AddSeconds(-1);
            SharePoint.ListsAddList("Scouting", "Players to watch", 101);
            Upload("Scouting", "", "lena.txt", Encoding.UTF8.GetBytes("Keeper, strong in the air."));
            SharePoint.ListsUpdateList("Scouting", null, Caml("<Fields><Method ID=\"1\"><Field Type=\"Text\" DisplayName=\"Position\"/></Method></Fields>"), null, null, "");
            Batch batch = new Batch();
            batch.AddMethod("Update", new Dictionary<string, string> { { "ID", "1" }, { "Position", "Keeper" } });
            bool noError;
            SharePoint.ListsUpdateListItems("Scouting", batch, out noError);
            SharePoint.UserGroupAddRole("Analyst", "Can view and comment", 138612833);

            string id = Values(SharePoint.SiteDataGetListCollection(), "/SharePoint/Lists/*[@Title='Scouting']/@InternalName").Single();
            Assert.Contains("Position", Values(SharePoint.SiteDataGetList(id), "/SharePoint/Properties/*/@Name"));
            XmlDocument items = new XmlDocument();
            items.LoadXml(SharePoint.SiteDataGetListItems(id, "<Where><Eq><FieldRef Name=\"Position\"/><Value Type=\"Text\">Keeper</Value></Eq></Where>", "<FieldRef Name=\"FileLeafRef\"/>", 10));
            Assert.Equal("lena.txt", items.SelectSingleNode("//*[local-name()='row']/@ows_FileLeafRef").Value);
            Assert.Equal(site + "Scouting/lena.txt", Values(SharePoint.SiteDataEnumerateFolder(site + "Scouting"), "/SharePoint/Folders/*/@Url").Single());
            Assert.Equal(new[] { site, site + "training" }, SharePoint.SiteDataGetSiteAndWeb(site + "training/default.aspx"));
            Assert.Contains(site + "training", Values(SharePoint.SiteDataGetSite(), "/SharePoint/Webs/*/@Url"));
            XmlNode web = SharePoint.SiteDataGetWeb();
            Assert.Equal("Coach Site", Values(web, "/SharePoint/*[1]/@Title").Single());
            Assert.Contains(id, Values(web, "/SharePoint/Lists/*/@InternalName"));
            Assert.True(DateTime.Parse(Values(web, "/SharePoint/Lists/*[@InternalName='" + id + "']/@LastModified").Single()) >= start);
            Assert.True(DateTime.Parse(Values(web, "/SharePoint/*[1]/@LastModified").Single()) >= start);
            Assert.Equal("Coaches", Values(web, "/SharePoint/GroupsPerSite/Group/@Name").Single());
            Assert.Equal(new[] { "Reader", "Contributor", "Analyst" }, Values(web, "/SharePoint/Roles/Roles/Role/@Name"));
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

            SharePoint.PermissionsAddPermission("Coach Site", "Web", @"COACH\aberg", "user", 1011028719);
            Assert.Equal("1011028719", Values(SharePoint.PermissionsGetPermissionCollection("Coach Site", "Web"), "//d:Permission[@UserLogin='COACH\\aberg']/@Mask").Single());
        }

        [Fact]
        public void S8_RestoredVersionIsTheCurrentOne()
        {
            const string file = "Coach Documents/Season plan.uca";
            Assert.Equal(new[] { "@2.0", "1.0" }, Values(SharePoint.VersionsGetVersions(file), "//sp:result/@version"));
            DateTime start = DateTime.Now.AddSeconds(-1);

            SharePoint.VersionsRestoreVersion(file, "1.0");
            SharePoint.VersionsDeleteVersion(file, "2.0");

            Assert.Equal(new[] { "@3.0", "1.0" }, Values(SharePoint.VersionsGetVersions(file), "//sp:result/@version"));
            Assert.True(DateTime.Parse(Values(SharePoint.VersionsGetVersions(file), "//sp:result[@version='@3.0']/@created").Single()) >= start);
            XmlNode download = SharePoint.ImagingDownload("Coach Documents", "", new[] { "Season plan.uca" }, 0, true);
            Assert.Equal("Season plan, first draft", Encoding.UTF8.GetString(Convert.FromBase64String(Values(download, "//y:File").Single())));
            SharePoint.VersionsDeleteAllVersions(file);
            Assert.Equal("@3.0", Values(SharePoint.VersionsGetVersions(file), "//sp:result/@version").Single());
        }

        [Fact]
        public void S9_ViewsOfAList()
        {
            XmlNode added = SharePoint.ViewsAddView("Training Plans", "By Title", Xml("<ViewFields><FieldRef Name=\"Title\"/></ViewFields>"),
                Xml("<Query><Where><Eq><FieldRef Name=\"Title\"/><Value Type=\"Text\">Passing drill</Value></Eq></Where><OrderBy><FieldRef Name=\"Title\"/></OrderBy></Query>"),
                Xml("<RowLimit>20</RowLimit>"), "HTML", false);
            string id = Values(added, "//sp:View/@Name").Single();
            Assert.Equal("20", Values(SharePoint.ViewsGetView("Training Plans", id), "//sp:View/sp:RowLimit").Single());
            Assert.Equal("2", Values(SharePoint.ListsGetListItems("Training Plans", id, null, null, "", null), "//z:row/@ows_ID").Single());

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
            XmlNode dws = Xml(SharePoint.DwsCreateDws("MatchAnalysis", "<UserInfo><item Email=\"tlind@example.org\" Name=\"Tom Lind\"/></UserInfo>", "Match analysis",
                "<Documents><item ID=\"1\" Name=\"Corners.uca\"/></Documents>"));
            Assert.Equal(site + "MatchAnalysis", dws.SelectSingleNode("/Results/Url").InnerText);

            SharePoint.WebServiceSharePointHost = site + "MatchAnalysis/";
            Assert.Equal("Shared Documents/Corners.uca", Xml(SharePoint.DwsGetDwsMetaData("Shared Documents/Corners.uca", "1", true)).SelectSingleNode("/Results/DocUrl").InnerText);
            Assert.Contains("Document cannot be found", Record.Exception(() => SharePoint.DwsGetDwsMetaData("Shared Documents/Penalties.uca", "2", true))?.Message);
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
            Assert.Contains("Site template cannot be found: NOPE#9", Record.Exception(() => SharePoint.MeetingsCreateWorkspace("Board meeting", "NOPE#9", 1033))?.Message);
            Assert.Contains("language 9999", Record.Exception(() => SharePoint.MeetingsCreateWorkspace("Board meeting", "MPS#0", 9999))?.Message);
            Assert.Equal("1033", SharePoint.MeetingsGetMeetingsInformation(2, 9999).SelectSingleNode("//*[local-name()='LCID']").InnerText);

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
        public void S13_UploadedPictureComesBackFromTheDownload()
        {
            string folder = Values(SharePoint.ImagingCreateNewFolder("Team Pictures", ""), "//y:Folder/@name").Single();
            SharePoint.ImagingRename("Team Pictures", "", (XmlElement)Caml("<rename><file oldFileName=\"" + folder + "\" newFileName=\"Kick-off\"/></rename>"));
            Upload("Team Pictures", "Kick-off", "red.png", new byte[] { 137, 80, 78, 71, 1 });
            Upload("Team Pictures", "Kick-off", "blue.png", new byte[] { 137, 80, 78, 71, 2 });

            SharePoint.ImagingDelete("Team Pictures", "Kick-off", new[] { "red.png" });

            XmlNode download = SharePoint.ImagingDownload("Team Pictures", "Kick-off", new[] { "blue.png" }, 0, true);
            Assert.Equal(new byte[] { 137, 80, 78, 71, 2 }, Convert.FromBase64String(Values(download, "//y:File").Single()));
            Assert.Equal(new[] { "blue.png" }, Values(SharePoint.ImagingGetListItems("Team Pictures", "Kick-off"), "//z:row/@ows_FileLeafRef"));
            string id = Values(SharePoint.ImagingGetItemsXMLData("Team Pictures", "Kick-off", new[] { "blue.png" }), "//z:row/@ows_ID").Single();
            Assert.Equal("blue.png", Values(SharePoint.ImagingGetItemsByIds("Team Pictures", new[] { UInt32.Parse(id) }), "//z:row/@ows_FileLeafRef").Single());
            Assert.Equal("Team Pictures", Values(SharePoint.ImagingCheckSubwebAndList(site + "Team Pictures/Kick-off"), "//y:Result/@ListTitle").Single());
            Assert.Equal("Team Pictures", Values(SharePoint.ImagingListPictureLibrary(), "//y:Library/@title").Single());
        }

        [Fact]
        public void S14_FormsShowTheFieldsOfTheirList()
        {
            SharePoint.ListsAddList("Injuries", "", 100);
            SharePoint.ListsUpdateList("Injuries", null, Caml("<Fields><Method ID=\"1\"><Field Type=\"DateTime\" DisplayName=\"Back on\"/></Method></Fields>"), null, null, "");

            XmlNode form = SharePoint.FormsGetForm("Injuries", "Lists/Injuries/EditForm.aspx");

            Assert.Equal("EditForm", Values(form, "//sp:Form/@Type").Single());
            Assert.Equal(new[] { "ID", "Title", "Back on" }, Values(form, "//sp:Field/@Name"));
            Assert.Equal(new[] { "DisplayForm", "EditForm", "NewForm" }, Values(SharePoint.FormsGetFormCollection("Injuries"), "//sp:Form/@Type"));
        }

        [Fact]
        public void S15_ListDataQueryKeepsTheRowsOfItsWhereClause()
        {
            string listId = Values(SharePoint.ListsGetListCollection(), "//sp:List[@Title='Training Plans']/@ID").Single();
            XmlDocument where = new XmlDocument();
            where.LoadXml("<Or><Eq><FieldRef Name=\"ID\"/><Value Type=\"Counter\">9</Value></Eq><Eq><FieldRef Name=\"Title\"/><Value Type=\"Text\">Passing drill</Value></Eq></Or>");

            XmlNode rows = SharePoint.ListDataRetrievalQuery("1.0", "/list[@id='" + listId + "']", where.DocumentElement);

            Assert.Equal("2", rows.SelectSingleNode("//*[local-name()='Row']/@ID").Value);
            Assert.Single(rows.SelectNodes("//*[local-name()='Row']"));
            string data = SharePoint.WebPartPagesGetXmlDataFromDataSource("<Query><List>Training Plans</List><Where>" + where.OuterXml + "</Where></Query>");
            Assert.Equal("2", Values(Xml(data), "/Rows/Row/@ID").Single());
        }

        [Fact]
        public void S16_AdministrationUsesItsOwnHostToCreateAndDeleteSites()
        {
            SharePoint.WebServiceSharePointHost = "";
            Assert.Equal("1033", SharePoint.AdministrationGetLanguages().InnerText);

            Assert.Equal(site + "u19", SharePoint.AdministrationCreateSite(site + "u19", "Under 19", "", "MPS#0", @"COACH\tlind", "Tom Lind", "tlind@example.org", "", ""));
            SharePoint.AdministrationRefreshConfigCache(Guid.NewGuid().ToString(), "False");
            SharePoint.WebServiceSharePointHost = site;
            Assert.Contains(site + "u19", Values(SharePoint.SiteDataGetSite(), "/SharePoint/Webs/*/@Url"));
            SharePoint.AdministrationDeleteSite(site + "u19");
            Assert.DoesNotContain("Under 19", Values(SharePoint.WebsGetWebCollection(), "//sp:Web/@Title"));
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
