/*
 * Calls the REST client end to end against the shared archive server, with anna's credentials, the
 * fixture's public key, revision 1234 and server version 4 unless a test varies them. Results are
 * checked against the server's data folder. A failure shows as an ERRCodes value, a zero id or a
 * null object, with error holding text such as "404 (Not Found)".
 */
using System;
using System.IO;
using System.Linq;
using BRISANEX.API.Base;
using BRISANEX.API.Client;
using Xunit;

namespace BRISANEX.API.Tests
{
    [Collection("server")]
    public class RestTests
    {
        /// <summary>
        /// The password is checked with case: changing only its first letter is rejected further
        /// down.
        /// </summary>
        const string Rev = "1234", Anna = "anna", AnnaPassword = "Archive#2024";
        readonly ApiServerFixture f;

        public RestTests(ApiServerFixture fixture)
        {
            f = fixture;
        }

        /// <summary>
        /// Each read takes a port that FreePort has just released, so nothing listens there and
        /// every call fails to connect.
        /// </summary>
        static string UnknownServer => "http://127.0.0.1:" + ApiServerFixture.FreePort() + "/";

        /// <summary>
        /// CreateSearch returns the new id, or 0 when refused, so id &gt; 0 means success and error
        /// becomes the assert message.
        /// </summary>
        int NewSearch(Search search)
        {
            string error = "";
            int id = REST.CreateSearch(f.Url, Anna, AnnaPassword, f.PublicKey, search, Rev, 4, ref error);
            Assert.True(id > 0, error);
            return id;
        }

        [Fact]
        public void GetPublicKey_GivesTheServersRsaPublicKey()
        {
            string key, error;
            Assert.Equal((int)REST.ERRCodes.ERR_OK, REST.GetPublicKey(f.Url, Rev, out key, out error));
            // The key is RSA XML text, the form later calls take as publicKey.
            Assert.StartsWith("<Modulus>", key);
            Assert.Contains("<Exponent>", key);
        }

        [Fact]
        public void UnknownServer_GivesTheExceptionCodeAndMessage()
        {
            string key, error = "";
            Assert.Equal((int)REST.ERRCodes.ERR_EXCEPTION, REST.GetPublicKey(UnknownServer, Rev, out key, out error));
            Assert.NotEmpty(error);
            User user = null;
            Assert.Equal((int)REST.ERRCodes.ERR_EXCEPTION, REST.APILogin(UnknownServer, Anna, AnnaPassword, f.PublicKey, Rev, 4, ref user, ref error));
            error = "";
            // GetServerVersion has no error code: on failure it returns 1 and sets error, cleared
            // first so the check proves this call wrote it.
            Assert.Equal(1, REST.GetServerVersion(UnknownServer, Rev, ref error));
            Assert.NotEmpty(error);
        }

        [Fact]
        public void GetServerVersion_GivesTheVersionTheServerReports()
        {
            string error = "";
            Assert.Equal(4, REST.GetServerVersion(f.Url, Rev, ref error));
            // Version lives on the shared server, so finally puts back 4 even if the assert fails;
            // other tests in the collection expect 4.
            f.Server.Version = 2;
            try
            {
                Assert.Equal(2, REST.GetServerVersion(f.Url, Rev, ref error));
            }
            finally
            {
                f.Server.Version = 4;
            }
        }

        /// <summary>
        /// Login succeeds for server versions 3 and 4 alike; the search right and page size come
        /// from the server data.
        /// </summary>
        [Theory]
        [InlineData(3)]
        [InlineData(4)]
        public void APILogin_SignedRequestLogsTheUserIn(int serverVersion)
        {
            User user = null;
            string error = "";
            Assert.Equal((int)REST.ERRCodes.ERR_OK, REST.APILogin(f.Url, Anna, AnnaPassword, f.PublicKey, Rev, serverVersion, ref user, ref error));
            Assert.True(user.userCanSearch);
            Assert.Equal(25, user.numMessagesPerPage);
        }

        [Fact]
        public void APILogin_WrongPasswordIsUnauthorized()
        {
            User user = null;
            string error = "";
            // The user stays null and error holds the reason text.
            Assert.Equal((int)REST.ERRCodes.ERR_UNAUTHORIZED, REST.APILogin(f.Url, Anna, "archive#2024", f.PublicKey, Rev, 4, ref user, ref error));
            Assert.Null(user);
            Assert.Equal("Unauthorized", error);
        }

        [Fact]
        public void UserWithoutSearchCapability_LogsInButCannotCreateSearch()
        {
            User user = null;
            string error = "";
            Assert.Equal((int)REST.ERRCodes.ERR_OK, REST.APILogin(f.Url, "carla", "Carla.99", f.PublicKey, Rev, 4, ref user, ref error));
            Assert.False(user.userCanSearch);
            // carla logs in, but CreateSearch answers 0 with the HTTP status text, so NewSearch
            // cannot be used here.
            Assert.Equal(0, REST.CreateSearch(f.Url, "carla", "Carla.99", f.PublicKey, new Search(), Rev, 4, ref error));
            Assert.Equal("403 (Forbidden)", error);
        }

        [Fact]
        public void CreateSearch_StoresTheSearchThatGetSearchReturns()
        {
            // AttachSize travels as text and comes back unchanged, and DateFrom must come back
            // equal. UserId is filled in as 1 for searches anna creates.
            var created = new Search { Name = "Lima", Subject = "Lima", SubjectOperator = 1, DateFrom = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc), AttachSize = "2;1;2" };
            int id = NewSearch(created);
            string error;
            var got = REST.GetSearch(f.Url, Anna, AnnaPassword, f.PublicKey, id, Rev, 4, out error);
            Assert.Equal(id, got.Id);
            Assert.Equal("Lima", got.Subject);
            Assert.Equal(created.DateFrom, got.DateFrom);
            Assert.Equal("2;1;2", got.AttachSize);
            Assert.Equal(1, got.UserId);
        }

        [Fact]
        public void UnknownSearch_GivesNotFound()
        {
            string error;
            REST.GetSearch(f.Url, Anna, AnnaPassword, f.PublicKey, 99999, Rev, 4, out error);
            Assert.Equal("404 (Not Found)", error);
            error = "";
            // GetSearchResult returns null for an unknown id, with the same 404 text.
            Assert.Null(REST.GetSearchResult(f.Url, Anna, AnnaPassword, f.PublicKey, 99999, "1-10", "colDate", 1, Rev, 4, ref error));
            Assert.Equal("404 (Not Found)", error);
        }

        [Fact]
        public void GetSearchResult_PagesAndSortsByGridColumn()
        {
            int id = NewSearch(new Search());
            string error = "";
            // An empty Search matches all ten messages. Range 1-4 means positions one to four,
            // counted from 1. Direction 1 on colDate puts the newest first: 12, 11, 9, 8.
            var result = REST.GetSearchResult(f.Url, Anna, AnnaPassword, f.PublicKey, id, "1-4", "colDate", 1, Rev, 4, ref error);
            Assert.Equal(10, result.TotNumResult);
            Assert.Equal(new[] { 12, 11, 9, 8 }, result.messagesList.messages.Select(m => m.Id));
            var newest = result.messagesList.messages[0];
            Assert.Equal(new DateTime(2026, 3, 1, 8, 0, 0), newest.Date);
            // Priority, lock flag and attachment count come back as numbers: 5, 1 and 1 for
            // message 12.
            Assert.Equal(new[] { 5, 1, 1 }, new[] { newest.MsgPriority, newest.MsgLocked, newest.NrAttachments });
            // With only ten results, 9-12 gives just the last two: messages 2 and 4 under
            // colSubject, direction 0.
            result = REST.GetSearchResult(f.Url, Anna, AnnaPassword, f.PublicKey, id, "9-12", "colSubject", 0, Rev, 4, ref error);
            Assert.Equal(new[] { 2, 4 }, result.messagesList.messages.Select(m => m.Id));
        }

        [Fact]
        public void GetSearchMessages_GivesTheMessagesThatMatchTheSearch()
        {
            // Subject and Body together narrow the result to message 7 alone.
            int id = NewSearch(new Search { Subject = "Invoice 2025-118", SubjectOperator = 0, Body = "attached" });
            string error;
            var messages = REST.GetSearchMessages(f.Url, Anna, AnnaPassword, f.PublicKey, id, Rev, 4, out error);
            Assert.Equal(new[] { 7 }, messages.Select(m => m.Id));
        }

        [Fact]
        public void GetMessageById_GivesTheMessageOrNotFound()
        {
            string error;
            var message = REST.GetMessageById(f.Url, Anna, AnnaPassword, f.PublicKey, 7, Rev, 4, out error);
            Assert.Equal("Invoice 2025-118", message.Subject);
            Assert.Equal("supplier@acme.example.org", message.From);
            Assert.Null(REST.GetMessageById(f.Url, Anna, AnnaPassword, f.PublicKey, 999, Rev, 4, out error));
            Assert.Equal("404 (Not Found)", error);
        }

        [Theory]
        [InlineData(1)]
        [InlineData(4)]
        public void GetMessageFile_DownloadsTheMsgFile(int serverVersion)
        {
            string error = "";
            // GetMessageFile takes rev before the id and the server version last. Its task's
            // stream, read through Result, must match the file on disk for versions 1 and 4.
            var task = REST.GetMessageFile(f.Url, Anna, AnnaPassword, f.PublicKey, Rev, 7, ref error, serverVersion);
            var bytes = new MemoryStream();
            task.Result.CopyTo(bytes);
            Assert.Equal(File.ReadAllBytes(Path.Combine(f.DataFolder, "files", "7.msg")), bytes.ToArray());
            Assert.Equal(new byte[] { 0xD0, 0xCF, 0x11, 0xE0 }, bytes.ToArray().Take(4));
            // An unknown id gives a null task rather than a faulted one, and sets error.
            Assert.Null(REST.GetMessageFile(f.Url, Anna, AnnaPassword, f.PublicKey, Rev, 999, ref error, serverVersion));
            Assert.Equal("404 (Not Found)", error);
        }

        [Fact]
        public void GetAttachmentById_GivesTheAttachment()
        {
            string error;
            var attachment = REST.GetAttachmentById(f.Url, Anna, AnnaPassword, f.PublicKey, 3, Rev, 4, out error);
            Assert.Equal("invoice-2025-118.txt", attachment.Name);
            Assert.Equal(7, attachment.MessageId);
            Assert.Equal("text/plain", attachment.MediaType);
            // Size is text equal to the attachment file's length in bytes on disk.
            Assert.Equal(new FileInfo(Path.Combine(f.DataFolder, "attachments", attachment.Name)).Length.ToString(), attachment.Size);
        }

        [Fact]
        public void GetAttachmentFile_DownloadsTheAttachment()
        {
            string error;
            var task = REST.GetAttachmentFile(f.Url, Anna, AnnaPassword, f.PublicKey, 3, Rev, 4, out error);
            var bytes = new MemoryStream();
            task.Result.CopyTo(bytes);
            Assert.Equal(File.ReadAllBytes(Path.Combine(f.DataFolder, "attachments", "invoice-2025-118.txt")), bytes.ToArray());
            // Attachment 99 does not exist: null task and the 404 text.
            Assert.Null(REST.GetAttachmentFile(f.Url, Anna, AnnaPassword, f.PublicKey, 99, Rev, 4, out error));
            Assert.Equal("404 (Not Found)", error);
        }
    }
}
