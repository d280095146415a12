/*
 * Tests loading, saving and attachment extraction through MessageHelper and MailLoader, using one
 * generated message in two forms. The constructor writes it as a plain .eml file and as an
 * archived file that is compressed and then encrypted with key code 5. Each test reads these files
 * through a key list whose code 5 entry holds the right key. Dispose frees the keys and deletes
 * the temporary folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using BRISANEX.Base.Helpers;
using Xunit;
using E = BRISANEX.Base.Helpers.MessageHelper.ERRORCODES;

namespace BRISANEX.Base.Mail.Tests
{
    public sealed class MessageHelperTests : IDisposable
    {
        private static readonly byte[] Key = Encoding.ASCII.GetBytes("archive-key-1");
        private readonly TempDir _tmp = new TempDir();
        /// <summary>
        /// The code 1 entry holds a wrong key, so decoding succeeds only through the code 5 entry.
        /// Tests that pass only the first entry therefore expect failure.
        /// </summary>
        private readonly CryptHelper.KEY_ST[] _keys = { new CryptHelper.KEY_ST(Encoding.ASCII.GetBytes("old-key"), 1), new CryptHelper.KEY_ST(Key, 5) };
        private readonly byte[] _eml = Native.Eml();
        private readonly string _plainPath, _archivedPath;

        public MessageHelperTests()
        {
            // The engine temp folder is created up front because archived messages are decoded
            // into a file there. One test checks that this file is removed afterwards.
            Directory.CreateDirectory(DirPathHelper.GetPath("TEMP"));
            _plainPath = _tmp.File("20120329195931-260.eml");
            File.WriteAllBytes(_plainPath, _eml);
            // archived form: compressed, then encrypted with key code 5
            byte[] packed, coded;
            using (var crypt = Native.Crypt())
            {
                // The bytes are compressed first and the packed bytes encrypted second, with key
                // code 5 matching the second entry in _keys.
                crypt.Compress(_eml, out packed);
                crypt.Encrypt(packed, Key, out coded, 5);
            }
            _archivedPath = _tmp.File("20120329195931-261.asmsg");
            File.WriteAllBytes(_archivedPath, coded);
        }

        public void Dispose()
        {
            foreach (var k in _keys) k.free();
            _tmp.Dispose();
        }

        [Fact]
        public void LoadPlainMessage()
        {
            using (var mh = new MessageHelper(Native.CryptDll))
            {
                // A plain .eml loads with OK even though keys are supplied.
                Assert.Equal(E.OK, mh.LoadMailMessage(_plainPath, _keys));
                Assert.Contains("Subject: Q1 report\r\n", mh.Headers);
                // Headers holds only the header block, so the body text must not appear in it.
                Assert.DoesNotContain("Quarterly", mh.Headers);
                Assert.Equal("Quarterly numbers attached.", mh.TextBody.Trim());
                Assert.Contains("cid:logo@brisanex", mh.HtmlBody);
                // Attachments lists report.txt alone; the linked logo is not counted.
                Assert.Equal(new[] { "report.txt" }, mh.Attachments);
                // RFC822Content returns the raw message bytes unchanged.
                Assert.Equal(_eml, mh.RFC822Content);
                // the hash needs Chilkat's Crypt2, whose unlock (a licence check) refuses here
                Assert.Null(mh.Hash);
            }
        }

        /// <summary>
        /// Runs once per unpack method, and both must give the same result.
        /// </summary>
        [Theory]
        [InlineData((int)MailLoader.UNPACK_METHOD.AspUnpack2)]
        [InlineData((int)MailLoader.UNPACK_METHOD.AspUnpack)]
        public void LoadArchivedMessageWithInlineContent(int unpackMethod)
        {
            string inline = _tmp.File("inline");
            Directory.CreateDirectory(inline);
            MailLoader.MESSAGE msg;
            // The last three arguments are the folder for inline parts, the URL prefix written
            // into the HTML, and a prefix added to each saved inline file name.
            Assert.Equal(E.OK, MailLoader.LoadMail(_archivedPath, _keys, Native.CryptDll, unpackMethod, out msg, inline, "/temp/", "_X_"));
            Assert.Equal("Quarterly numbers attached.", msg.textBody.Trim());
            // The cid reference to the logo is rewritten to the prefixed URL of the saved file.
            Assert.Contains("<img src=\"/temp/_X_logo.png\">", msg.htmlBody);
            Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10 }, File.ReadAllBytes(Path.Combine(inline, "_X_logo.png")));
            Assert.StartsWith("From: anna@example.org", msg.headers);
            Assert.False(File.Exists(Path.Combine(DirPathHelper.GetPath("TEMP"), Path.GetFileName(_archivedPath))), "the decoded temp file is removed");
        }

        [Fact]
        public void SaveRawMessage()
        {
            string destination = _tmp.File("raw.eml");
            // destination is passed by ref, so the helper may change it. After decoding, the file
            // it names must hold the original message bytes.
            Assert.Equal(E.OK, new MessageHelper(Native.CryptDll).SaveMailMessage(_archivedPath, _keys, ref destination));
            Assert.Equal(_eml, File.ReadAllBytes(destination));
        }

        [Fact]
        public void SaveAttachmentByNameAndByIndex()
        {
            string folder = _tmp.File("att"), saved;
            Directory.CreateDirectory(folder);
            var mh = new MessageHelper(Native.CryptDll);
            // Both the attached report and the linked logo can be saved by name. The saved path is
            // the folder, a backslash and the file name.
            Assert.Equal(E.OK, mh.SaveAttachment(_archivedPath, _keys, "report.txt", "report.txt", "text/plain", folder, out saved));
            Assert.Equal(folder + "\\report.txt", saved);
            Assert.Equal("total=42", File.ReadAllText(saved));
            Assert.Equal(E.OK, mh.SaveAttachment(_archivedPath, _keys, "logo.png", "logo.png", "image/png", folder, out saved));
            Assert.Equal(6, File.ReadAllBytes(saved).Length);
            Assert.Equal(E.CANNOT_FIND_ATTACHMENT, mh.SaveAttachment(_archivedPath, _keys, "budget.xls", "budget.xls", "application/vnd.ms-excel", folder, out saved));
            // Deletes the earlier copy so that the read after the index-based save shows that
            // save's own output.
            File.Delete(Path.Combine(folder, "report.txt"));
            // Indexes count attachments from 0, and only index 0 is found; 1 gives
            // CANNOT_FIND_ATTACHMENT.
            Assert.Equal(E.OK, mh.SaveAttachment(_plainPath, _keys, 0u, folder, out saved));
            Assert.Equal("total=42", File.ReadAllText(saved));
            Assert.Equal(E.CANNOT_FIND_ATTACHMENT, mh.SaveAttachment(_plainPath, _keys, 1u, folder, out saved));
        }

        [Fact]
        public void MessagesThatCannotBeRead()
        {
            var mh = new MessageHelper(Native.CryptDll);
            // Three inputs each return CANNOT_GET_MESSAGE, and IsLoaded stays false afterwards:
            // only the wrong key, a helper built without the Crypt library path, and a file that
            // does not exist.
            Assert.Equal(E.CANNOT_GET_MESSAGE, mh.LoadMailMessage(_archivedPath, _keys.Take(1).ToArray()));
            Assert.Equal(E.CANNOT_GET_MESSAGE, new MessageHelper().LoadMailMessage(_plainPath, _keys));
            Assert.Equal(E.CANNOT_GET_MESSAGE, mh.LoadMailMessage(_tmp.File("missing.eml"), _keys));
            Assert.False(mh.IsLoaded);
        }

        [Fact]
        public void MessageInSolFSStorageStopsAtTheRegistrationKey()
        {
            // The path runs through a storage folder that was never created, so loading fails.
            // Extracting from the container file directly fails at SetRegistrationKey, with a
            // nonzero code that the error text repeats.
            string storage = _tmp.Path.Replace('/', '\\') + "\\Backup-0001-0001";
            string path = storage + "\\Sent\\Central\\2012\\03\\29\\20120329195931-262.asmsg";
            Assert.Equal(E.CANNOT_GET_MESSAGE, new MessageHelper(Native.CryptDll).LoadMailMessage(path, _keys));
            byte[] buffer;
            string error;
            int code = SolFSHelper.ExtractFile(storage + "\\Sent\\Central\\2012\\03.asmst", "29\\20120329195931-262.asmsg", out buffer, out error);
            Assert.NotEqual(0, code);
            Assert.StartsWith("SolFSStorage.SetRegistrationKey() returns " + code + " - ", error);
            Assert.Null(buffer);
        }
    }
}
