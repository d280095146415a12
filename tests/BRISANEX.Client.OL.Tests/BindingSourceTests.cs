using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BRISANEX.API.Base;
using BRISANEX.Client.OL.Properties;
using Xunit;
using Message = BRISANEX.API.Base.Message;
using static BRISANEX.Client.OL.Tests.AddinFixture;

namespace BRISANEX.Client.OL.Tests
{
    public class BindingSourceTests
    {
        static Color Pixel(Image i) => ((Bitmap)i).GetPixel(0, 0);

        [Fact]
        public void MessageBindingSource_SizesAndIcons()
        {
            var m = new Message { MsgSize = null };
            Assert.Equal("<1k", new MessageBindingSource(m).Size);
            Assert.Equal(0, m.MsgSize);
            string Size(int? bytes) => new MessageBindingSource(new Message { MsgSize = bytes }).Size;
            Assert.Equal("<1k", Size(1023));
            Assert.Equal("1k", Size(1024));
            Assert.Equal("4k", Size(5000));
            Assert.Equal("1M", Size(1024 * 1024));
            Assert.Equal("2M", Size(3000000));

            Color Priority(int p) => Pixel(new MessageBindingSource(new Message { MsgPriority = p }).Priority);
            Assert.Equal(Pixel(Resources.prio_high), Priority(1));
            Assert.Equal(Pixel(Resources.prio_high), Priority(2));
            Assert.Equal(Pixel(Resources._blank), Priority(3));
            Assert.Equal(Pixel(Resources._blank), Priority(0));
            Assert.Equal(Pixel(Resources.prio_low), Priority(4));
            Assert.Equal(Pixel(Resources.attach), Pixel(new MessageBindingSource(new Message { NrAttachments = 2 }).HasAttacments));
            Assert.Equal(Pixel(Resources._blank), Pixel(new MessageBindingSource(new Message()).HasAttacments));
            Assert.Equal(Pixel(Resources._lock), Pixel(new MessageBindingSource(new Message { MsgLocked = 1 }).IsLocked));
            Assert.Equal(Pixel(Resources._blank), Pixel(new MessageBindingSource(new Message { MsgLocked = 2 }).IsLocked));
        }

        [Fact]
        public void SearchBindingSource_Flags()
        {
            var s = new SearchBindingSource(new Search { FromOperator = 1, ToOperator = 0, SubjectOperator = null, MsgWithAttach = 0, MsgAsSpam = 1, AttachSize = "2;10;2" });
            Assert.Equal((true, false, false, true, false, false), (s.fromContains, s.fromExact, s.toContains, s.toExact, s.sbjContains, s.sbjExact));
            Assert.Equal((true, true, true, false), (s.WithAttach, s.WithoutAttach, s.Spam, s.NotSpam));
            Assert.Equal((">=", "10", Resources.KB), (s.AttachmentOperator, s.AttachmentSize, s.AttachmentUnit));
            s = new SearchBindingSource(new Search { MsgWithAttach = -1, MsgAsSpam = 0, AttachSize = "1;5;3" });
            Assert.Equal((false, true, true, true), (s.WithAttach, s.WithoutAttach, s.Spam, s.NotSpam));
            Assert.Equal(("<", "5", Resources.MB), (s.AttachmentOperator, s.AttachmentSize, s.AttachmentUnit));
            Assert.Equal(("", Resources.Bytes), (new SearchBindingSource(new Search { AttachSize = "9;;1" }).AttachmentOperator, new SearchBindingSource(new Search { AttachSize = "9;;1" }).AttachmentUnit));
            s = new SearchBindingSource();
            Assert.Equal(("", "", ""), (s.AttachmentOperator, s.AttachmentSize, s.AttachmentUnit));
        }

        [Fact]
        public void Credentials_RoundTripThroughTheEncryptedFile()
        {
            string file = Path.GetTempFileName();
            try
            {
                var list = new List<EntryPoint> { new EntryPoint { Name = "EP_1", EPUrl = "http://a/", UserLogins = { new UserLogin { Username = "u", Password = "p" } } } };
                BRISANEXUserCredentials.EncryptAndSerialize(file, list, Config.CryptKey);
                Assert.DoesNotContain("http://a/", File.ReadAllText(file));
                var back = BRISANEXUserCredentials.DecryptAndDeserialize(file, Config.CryptKey);
                Assert.Equal(("EP_1", "http://a/", "u", "p"), (back[0].Name, back[0].EPUrl, back[0].UserLogins[0].Username, back[0].UserLogins[0].Password));
                BRISANEXUserCredentials.EncryptAndSerialize(file, new UserLogin { Username = "x", Password = "y" }, Config.CryptKey);
                Assert.Equal("y", BRISANEXUserCredentials.DecryptAndDeserialize<UserLogin>(file, Config.CryptKey).Password);
            }
            finally { File.Delete(file); }
        }
    }

    [Collection("addin")]
    public class LoginAndPagingTests
    {
        readonly AddinFixture f;
        public LoginAndPagingTests(AddinFixture f) { this.f = f; }

        [Fact]
        public void Credentials_MostRecentEndPointAndUserFirst()
        {
            using (var form = f.LoginForm("", "", ""))
            {
                Call(form, "SaveCredential", "http://one/", "a", "p1");
                Call(form, "SaveCredential", "http://one/", "b", "p2");
                Call(form, "SaveCredential", "http://two/", "c", "p3");
                Call(form, "SaveCredential", "http://one/", "a", "p4");
            }
            var saved = BRISANEXUserCredentials.DecryptAndDeserialize(f.CredentialsFile, Config.CryptKey);
            Assert.Equal(new[] { "http://one/", "http://two/" }, saved.ConvertAll(e => e.EPUrl));
            Assert.Equal(new[] { "EP_1", "EP_2" }, saved.ConvertAll(e => e.Name));
            Assert.Equal(new[] { "a:p4", "b:p2" }, saved[0].UserLogins.ConvertAll(u => u.Username + ":" + u.Password));
            using (var next = new BRISANEXLogin())
            {
                var users = Get<ComboBox>(next, "cboUsername");
                Assert.Equal("a", users.SelectedItem);
                users.SelectedIndex = 1;
                Assert.Equal("p2", Get<TextBox>(next, "txtPassword").Text);
                Get<ComboBox>(next, "cboEndPoint").SelectedIndex = 1;
                Assert.Equal("c", users.SelectedItem);
                Assert.Equal("p3", Get<TextBox>(next, "txtPassword").Text);
            }
            File.Delete(f.CredentialsFile);
        }

        [Fact]
        public void Paging_FiguresAndArrows()
        {
            f.Login("bruno", "Bruno-77");
            using (var form = new BRISANEXSearch())
            {
                var perPage = Get<ComboBox>(form, "cboNumMsgsPerPage");
                Assert.Equal(10, ((NumItemPerPage)perPage.SelectedItem).Value);
                Assert.Equal(6, perPage.Items.Count);
                var args = new object[] { 2, 5, 10, 0, 0 };
                Call(form, "ManagePaging", args);
                Assert.Equal((6, 10), ((int)args[3], (int)args[4]));
                bool Enabled(string pbx) => Get<PictureBox>(form, pbx).Enabled;
                Assert.Equal((true, true, false, false), (Enabled("pbxFirst"), Enabled("pbxPrevious"), Enabled("pbxNext"), Enabled("pbxLast")));
                Assert.Equal(Resources.next_arrow_dis.GetPixel(0, 0), ((Bitmap)Get<PictureBox>(form, "pbxNext").Image).GetPixel(0, 0));
                args = new object[] { 1, 5, 11, 0, 0 };
                Call(form, "ManagePaging", args);
                Assert.Equal((1, 5), ((int)args[3], (int)args[4]));
                Assert.Equal((false, false, true, true), (Enabled("pbxFirst"), Enabled("pbxPrevious"), Enabled("pbxNext"), Enabled("pbxLast")));
                args = new object[] { 3, 5, 11, 0, 0 };
                Call(form, "ManagePaging", args);
                Assert.Equal((11, 11), ((int)args[3], (int)args[4]));
            }
            f.Login("anna", "Archive#2024");
            using (var form = new BRISANEXSearch())
            {
                var perPage = Get<ComboBox>(form, "cboNumMsgsPerPage");
                Assert.Equal(7, perPage.Items.Count);
                Assert.Equal(25, ((NumItemPerPage)perPage.SelectedItem).Value);
            }
        }
    }
}
