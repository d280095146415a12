using System;
using System.IO;
using System.Linq;
using System.Runtime.Caching;
using System.Runtime.InteropServices;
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

        ADXOlFormsCollectionItem Item(string form) =>
            Get<ADXOlFormsManager>(f.Module, "BRISANEXOlFormsManager").Items.Single(i => i.FormClassName == "BRISANEX.Client.OL." + form);

        FolderClass SearchFolder => f.App.Root.Sub("BRISANEX Search");

        // The button the forms manager puts in a docked form's header.
        static void ClosePane(Form form) => form.Parent.Controls.OfType<Panel>().SelectMany(p => p.Controls.OfType<Button>()).Single().PerformClick();

        [Fact]
        public void Start_CaptionsComeFromApplicationName_AndTheSearchFolderIsMade()
        {
            Assert.Equal("BRISANEX", f.Module.AppAcronym);
            Assert.Equal("BRISANEX Search", Get<ADXCommandBarButton>(f.Module, "ASXCBBSearch").Caption);
            Assert.Equal("BRISANEX Search", Get<ADXCommandBarButton>(f.Module, "BRISANEXMainMenuSearchButton").Caption);
            Assert.Equal("Search on BRISANEX", Get<ADXOlExplorerCommandBar>(f.Module, "BRISANEXCommandBarOL").CommandBarName);
            Assert.Equal("Save mail", Get<ADXRibbonButton>(f.Module, "BRISANEXSaveMessageRButton").Caption);
            Assert.Equal("BRISANEX", Get<ADXRibbonTab>(f.Module, "BRISANEXRibbonTabSaveMessage").Caption);
            Assert.NotNull(SearchFolder);
            Assert.Equal(@"\\Mailbox\BRISANEX Search", Item("BRISANEXLogin").FolderName);
            Assert.Equal(@"\\Mailbox\BRISANEX Search", Item("BRISANEXSearch").FolderName);

            // Found again whatever its case, not made twice, and added to the favourites.
            var found = Call(f.Module, "CheckAndSetUpFolder", ComWrapper.Wrap<MAPIFolder>(f.App.Root), "brisanex search");
            Assert.Same(SearchFolder, ComWrapper.Unwrap(found));
            Assert.Single(f.App.Root.SubFolders, s => s.Name == "BRISANEX Search");
            Assert.True(SearchFolder.IsFavorite);
        }

        [Fact]
        public void OutlookObjectsReachTheAddinAsComObjects()
        {
            var explorer = f.Module.OutlookApp.ActiveExplorer();
            Assert.True(Marshal.IsComObject(f.Module.HostApplication) && Marshal.IsComObject(explorer));
            var folder = explorer.CurrentFolder;
            Assert.Equal(f.App.Explorer.CurrentFolder.FullFolderPath, folder.FullFolderPath);
            Marshal.ReleaseComObject(folder);
            Marshal.ReleaseComObject(explorer);
            Assert.Equal(f.App.Explorer.CurrentFolder.FullFolderPath, f.Module.OutlookApp.ActiveExplorer().CurrentFolder.FullFolderPath);
        }

        [Fact]
        public void SearchButtons_SelectTheFolder_AndShowTheLoginForm()
        {
            f.Module.InitANDShowBRISANEXForms(false);
            foreach (var button in new[] { "ASXCBBSearch", "BRISANEXMainMenuSearchButton" })
            {
                f.App.Explorer.CurrentFolder = f.App.Root;
                Get<ADXCommandBarButton>(f.Module, button).DoClick();
                Assert.Same(SearchFolder, f.App.Explorer.CurrentFolder);
                Assert.IsType<BRISANEXLogin>(Item("BRISANEXLogin").GetForm(f.App.Explorer));
            }
            Assert.True(f.App.Explorer.IsPaneVisible(OlPane.olPreview));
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
        public void LoginDocksTheSearchForm_ClosingItLogsOut_ClosingTheLoginSelectsTheRoot()
        {
            f.Module.InitANDShowBRISANEXForms(false);
            f.App.Explorer.CurrentFolder = SearchFolder;
            var login = Assert.IsType<BRISANEXLogin>(Item("BRISANEXLogin").GetForm(f.App.Explorer));
            Get<ComboBox>(login, "cboEndPoint").Text = f.Url;
            Get<ComboBox>(login, "cboUsername").Text = "anna";
            Get<TextBox>(login, "txtPassword").Text = "Archive#2024";
            Call(login, "btnLogin_Click", login, EventArgs.Empty);
            var search = Assert.IsType<BRISANEXSearch>(Item("BRISANEXSearch").GetForm(f.App.Explorer));
            Assert.Null(Item("BRISANEXLogin").GetForm(f.App.Explorer));

            MemoryCache.Default.Set("API_USER_SESSION_KEY", "session", DateTimeOffset.MaxValue);
            ClosePane(search);
            Assert.False(MemoryCache.Default.Contains("API_USER_SESSION_KEY"));
            Assert.Same(login, Item("BRISANEXLogin").GetForm(f.App.Explorer));
            Assert.Null(Item("BRISANEXSearch").GetForm(f.App.Explorer));

            MemoryCache.Default.Set("API_USER_SESSION_KEY", "session", DateTimeOffset.MaxValue);
            ClosePane(login);
            Assert.False(MemoryCache.Default.Contains("API_USER_SESSION_KEY"));
            Assert.Same(f.App.Root, f.App.Explorer.CurrentFolder);
        }

        [Fact]
        public void SaveMail_ShownOnlyInTheSearchFolder_MovesTheMailToThePickedFolder()
        {
            var bar = Get<ADXOlInspectorCommandBar>(f.Module, "BRISANEXOlInspSaveMessage2003");
            var tab = Get<ADXRibbonTab>(f.Module, "BRISANEXRibbonTabSaveMessage");
            var save = Get<ADXCommandBarButton>(f.Module, "BRISANEXSaveMessageButton");
            var found = SearchFolder.AddMail(new MailItemClass { Subject = "found", To = "a@example.com", HTMLBody = "<p>found</p>" });
            var inspector = f.App.OpenInspector(found);
            Assert.True(bar.Visible && tab.Visible);
            f.App.FolderPicker = () => null;
            save.DoClick();
            Assert.Same(SearchFolder, found.ParentFolder);
            var drafts = f.App.GetDefaultFolder(OlDefaultFolders.olFolderDrafts);
            f.App.FolderPicker = () => drafts;
            save.DoClick();
            Assert.Same(drafts, found.ParentFolder);
            f.App.CloseInspector(inspector);
            f.App.CloseInspector(f.App.OpenInspector(f.App.GetDefaultFolder(OlDefaultFolders.olFolderInbox).AddMail(new MailItemClass { Subject = "inbox" })));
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
