using System;
using System.IO;
using System.Linq;
using System.Runtime.Caching;
using System.Windows.Forms;
using AddinExpress.MSO;
using AddinExpress.OL;
using BRISANEX.Client.OL.Properties;
using Microsoft.Office.Interop.Outlook;
using Xunit;
using static BRISANEX.Client.OL.Tests.AddinFixture;

namespace BRISANEX.Client.OL.Tests
{
    [Collection("addin")]
    public class AddinJobTests
    {
        readonly AddinFixture f;
        public AddinJobTests(AddinFixture f) { this.f = f; }

        [Fact]
        public void Start_CaptionsComeFromApplicationName_AndTheSearchFolderIsMade()
        {
            Assert.Equal("BRISANEX", f.Module.AppAcronym);
            Assert.Equal("BRISANEX Search", Get<ADXCommandBarButton>(f.Module, "ASXCBBSearch").Caption);
            Assert.Equal("BRISANEX Search", Get<ADXCommandBarButton>(f.Module, "BRISANEXMainMenuSearchButton").Caption);
            Assert.Equal("Search on BRISANEX", Get<ADXOlExplorerCommandBar>(f.Module, "BRISANEXCommandBarOL").CommandBarName);
            Assert.Equal("Save mail", Get<ADXRibbonButton>(f.Module, "BRISANEXSaveMessageRButton").Caption);
            Assert.Equal("BRISANEX", Get<ADXRibbonTab>(f.Module, "BRISANEXRibbonTabSaveMessage").Caption);
            // InitForms stops in GetRootFolder, which releases the Inbox as a COM object.
            Assert.Contains(f.Errors, e => e is ArgumentException && e.Message.Contains("Com object"));

            var root = f.App.Root.AddFolder("Store " + Guid.NewGuid().ToString("N"));
            AssertStopsAtComRelease(() => Call(f.Module, "CheckAndSetUpFolder", root, "BRISANEX Search"));
            var made = root.Sub("BRISANEX Search");
            Assert.NotNull(made);
            AssertStopsAtComRelease(() => Call(f.Module, "CheckAndSetUpFolder", root, "brisanex search"));
            Assert.Single(root.SubFolders);
            Assert.True(made.IsFavorite);
        }

        [Fact]
        public void SearchButton_StopsAtComRelease_AndTheFolderShowsTheLoginForm()
        {
            AssertStopsAtComRelease(() => Call(f.Module, "ASXCBBSearch_Click", (object)null));
            AssertStopsAtComRelease(() => Call(f.Module, "BRISANEXMainMenuSearchButton_Click", (object)null));

            var folder = f.App.Root.Sub("BRISANEX Search") ?? f.App.Root.AddFolder("BRISANEX Search");
            var manager = Get<ADXOlFormsManager>(f.Module, "BRISANEXOlFormsManager");
            foreach (var item in manager.Items) item.FolderName = folder.FullFolderPath;
            var login = manager.Items.First(i => i.FormClassName == "BRISANEX.Client.OL.BRISANEXLogin");
            login.Enabled = true;
            f.App.Explorer.CurrentFolder = folder;
            Call(f.Module, "ShowForm", manager.Items.IndexOf(login));
            Assert.IsType<BRISANEXLogin>(login.GetForm(f.App.Explorer));
            Assert.True(f.App.Explorer.IsPaneVisible(OlPane.olPreview));
            f.App.Explorer.CurrentFolder = f.App.Root;
        }

        [Fact]
        public void Login_ShowsEachMessage()
        {
            string Attempt(string url, string user, string password)
            {
                using (var form = f.LoginForm(url, user, password))
                {
                    Call(form, "btnLogin_Click", form, EventArgs.Empty);
                    return Get<Label>(form, "lblResult").Text;
                }
            }
            Assert.Equal(Resources.URL_is_mandatory, Attempt("", "anna", "x"));
            Assert.Equal(Resources.URL_is_malformed, Attempt("ftp://127.0.0.1/", "anna", "x"));
            Assert.Equal(Resources.URL_is_malformed, Attempt("no url", "anna", "x"));
            Assert.Equal(Resources.Username_is_mandatory, Attempt(f.Url, "", "x"));
            Assert.Equal(Resources.Password_is_mandatory, Attempt(f.Url, "anna", ""));
            Assert.Equal(Resources.Not_autorized_error, Attempt(f.Url, "anna", "wrong"));
            Assert.Equal("User carla has no permission to search", Attempt(f.Url, "carla", "Carla.99"));
            Assert.NotEqual("", Attempt("http://127.0.0.1:1/", "anna", "x"));
            f.Server.Version = 2;
            try { Assert.StartsWith("The server is not compatible with this client, rev. 1 (", Attempt(f.Url, "anna", "Archive#2024")); }
            finally { f.Server.Version = 4; }
            Assert.False(File.Exists(f.CredentialsFile));
        }

        [Fact]
        public void Login_SavesCredentials_EmptiesTemp_KeepsSession_AndRemembersThemOnNextStart()
        {
            var temp = Directory.CreateDirectory(Path.Combine(BRISANEXUserCredentials.ApplicationDataFolder, "temp")).FullName;
            File.WriteAllText(Path.Combine(temp, "old.msg"), "x");
            f.Login("anna", "Archive#2024");
            Assert.Empty(Directory.GetFiles(temp, "*.msg"));
            Assert.Equal(f.Url, f.Module.APIUrl);
            Assert.Equal("Archive#2024", f.Module.Password);
            Assert.Equal(25, f.Module.UserNumMessagesPerPage);
            Assert.True(f.Module.UserCanSearch);
            Assert.Equal(4, f.Module.ServerVersion);
            Assert.False(string.IsNullOrEmpty(f.Module.PublicKey));

            using (var next = new BRISANEXLogin())
            {
                Assert.Equal(f.Url, Get<ComboBox>(next, "cboEndPoint").SelectedItem);
                Assert.Equal("anna", Get<ComboBox>(next, "cboUsername").SelectedItem);
                Assert.Equal("Archive#2024", Get<TextBox>(next, "txtPassword").Text);
                Call(next, "BRISANEXLogin_Load", next, EventArgs.Empty);
                Assert.Equal("rev. 1 ( 18 Dec 2026 )", Get<Label>(next, "lblSVNRev").Text);
            }
        }

        [Fact]
        public void Logout_ClosingEitherPaneClearsTheSession()
        {
            f.Login("anna", "Archive#2024");
            using (var login = new BRISANEXLogin())
            {
                MemoryCache.Default.Set("API_USER_SESSION_KEY", "session", DateTimeOffset.MaxValue);
                AssertStopsAtComRelease(() => Call(login, "BRISANEXLogin_ADXCloseButtonClick", login, new ADXOlForm.ADXCloseButtonClickEventArgs()));
                Assert.False(MemoryCache.Default.Contains("API_USER_SESSION_KEY"));
            }
            using (var search = new BRISANEXSearch())
            {
                MemoryCache.Default.Set("API_USER_SESSION_KEY", "session", DateTimeOffset.MaxValue);
                AssertStopsAtComRelease(() => Call(search, "BRISANEXSearch_ADXCloseButtonClick", search, new ADXOlForm.ADXCloseButtonClickEventArgs()));
                Assert.False(MemoryCache.Default.Contains("API_USER_SESSION_KEY"));
            }
        }

        [Fact]
        public void SaveMail_ControlsShowOnlyInTheSearchFolder_AndSavingStopsAtComRelease()
        {
            var folder = f.App.Root.Sub("BRISANEX Search") ?? f.App.Root.AddFolder("BRISANEX Search");
            var bar = Get<ADXOlInspectorCommandBar>(f.Module, "BRISANEXOlInspSaveMessage2003");
            var tab = Get<ADXRibbonTab>(f.Module, "BRISANEXRibbonTabSaveMessage");
            var found = folder.AddMail(new MailItemClass { Subject = "found", To = "a@example.com" });
            var inspector = f.App.OpenInspector(found);
            Assert.True(bar.Visible && tab.Visible);
            AssertStopsAtComRelease(() => Call(f.Module, "BRISANEXSaveMessageButton_Click", (object)null));
            f.App.CloseInspector(inspector);
            var inbox = (FolderClass)f.App.GetDefaultFolder(OlDefaultFolders.olFolderInbox);
            f.App.CloseInspector(f.App.OpenInspector(inbox.AddMail(new MailItemClass { Subject = "inbox" })));
            Assert.False(bar.Visible || tab.Visible);
        }

        [Fact]
        public void DebugLog_WritesLinesOnlyWhileEnabled()
        {
            string log = Path.Combine(BRISANEXUserCredentials.ApplicationDataFolder, "BRISANEX.Client.OL.log");
            File.Delete(log);
            new BRISANEXLogin().Dispose();
            Assert.False(File.Exists(log));
            Settings.Default["debugEnabled"] = true;
            try { new BRISANEXLogin().Dispose(); }
            finally { Settings.Default["debugEnabled"] = false; }
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d BRISANEXLogin:InitData - Init login form\r?\n$", File.ReadAllText(log));
        }
    }
}
