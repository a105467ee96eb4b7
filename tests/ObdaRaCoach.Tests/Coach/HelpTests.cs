using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ObdaRa.Coach.Frame;
using ObdaRa.Shared.License.Authorization;
using ObdaRa.Shared.Tools.ErrorHandling;
using Xunit;
using static ObdaRa.Coach.Tests.Coach.BoardHelper;

namespace ObdaRa.Coach.Tests.Coach
{
    [Collection("Coach")]
    public class HelpTests
    {
        readonly CoachFixture fixture;

        public HelpTests(CoachFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>Closes a message box and hands its text to the test.</summary>
        static Action<Form> Read(Action<string> text)
        {
            return form =>
            {
                text((string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form));
                form.DialogResult = DialogResult.OK;
            };
        }

        // L1: help contents look for the help file beside the program (not part of this build)
        // and say when it is missing; F1 keywords naming a page get the pages folder.
        [Fact]
        public void HelpContentsReportTheMissingHelpFileAndKeywordsFindPages()
        {
            string message = null;
            Assert.Empty(Dialogs.Answer(() => Invoke(CmdId.HelpIndex), Read(m => message = m)));
            Assert.Contains("coachASSIST.chm", message);

            CoachHelpProvider help = new CoachHelpProvider();
            using (Control page = new Control())
            using (Control nested = new Control())
            {
                help.SetHelpKeyword(page, "drill.htm");
                help.SetHelpKeyword(nested, @"Other\drill.htm");
                Dialogs.Answer(() =>
                {
                    Assert.Equal(@"WordDocuments\drill.htm", help.GetHelpKeyword(page));
                    Assert.Equal(@"Other\drill.htm", help.GetHelpKeyword(nested));
                });
            }
        }

        // L2: Help > Licence reaches the licence manager, which the check keeps closed here: the
        // licence window cannot be created (no WPF), the refusal is reported and no feature is
        // unlocked.
        [Fact]
        public void LicenceWindowIsRefusedAndUnlocksNothing()
        {
            Assert.Throws<TargetInvocationException>(() => fixture.Call("InitLicense"));
            string message = null;
            Assert.Empty(Dialogs.Answer(() => Invoke(CmdId.HelpLicense), Read(m => message = m)));

            Assert.Contains(new InvalidOperationException().Message, message);
            Assert.False(AuthManager.Default.IsCreated);
            Assert.Equal(0U, AuthManager.Default.Payload);
            Assert.False(CoachFeatures.IsSharePointAvailable);
        }

        // L3: an unexpected error is reported once, with the messages of the whole exception chain.
        [Fact]
        public void UnexpectedErrorIsReportedOnceWithItsCause()
        {
            string message = null;
            Assert.Empty(Dialogs.Answer(() => ErrorHandler.ReportError(new ApplicationException("L3 outer", new InvalidOperationException("L3 inner"))),
                Read(m => message = m)));
            Assert.Contains("L3 outer", message);
            Assert.Contains("L3 inner", message);
        }

        // L4: the about box shows the program's name and version and no licensed features.
        [Fact]
        public void AboutBoxShowsNameVersionAndNoFeatures()
        {
            string title = null, version = null;
            bool features = true;
            Assert.Empty(Dialogs.Answer(() => Invoke(CmdId.HelpAbout), form =>
            {
                title = Field<RichTextBox>(form, "richTextBoxTitle").Text;
                version = Field<Label>(form, "labelTitleVersionNum").Text;
                features = Field<Label>(form, "labelLicFeatures").Visible;
                form.DialogResult = DialogResult.OK;
            }));

            Assert.Contains(ObdaRa.Shared.Tools.MsgBox.Caption, title);
            Assert.StartsWith(version, System.Diagnostics.FileVersionInfo.GetVersionInfo(typeof(FormMain).Assembly.Location).ProductVersion);
            Assert.False(features);
        }
    }
}
