/*
 * Shared helpers for the mail tests. Native locates the Crypt library next to the test assembly,
 * returns initialized CryptHelper instances and builds the sample message. TempDir gives each user
 * a unique temporary folder that is deleted on dispose. The assembly attribute turns off parallel
 * test execution.
 */
using System;
using System.IO;
using System.Text;
using BRISANEX.Base.Helpers;
using MimeKit;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BRISANEX.Base.Mail.Tests
{
    internal static class Native
    {
        public static readonly string Dir = Path.GetDirectoryName(typeof(Native).Assembly.Location);

        /// <summary>The Crypt library stand-in, given as a Windows path as the product's settings give it.</summary>
        public static readonly string CryptDll = Path.Combine(Dir, "native", "Crypt.dll").Replace('/', '\\');

        public static CryptHelper Crypt()
        {
            // Asserts that Initialize returned OK, so a test fails right here if the library
            // cannot be loaded. The caller owns the returned helper.
            var crypt = new CryptHelper(CryptDll);
            Assert.Equal(CryptHelper.ERRORCODES.OK, crypt.Initialize());
            return crypt;
        }

        /// <summary>A message with text and HTML bodies, an inline logo and an attached report, in CRLF form.</summary>
        public static byte[] Eml()
        {
            var body = new BodyBuilder { TextBody = "Quarterly numbers attached.", HtmlBody = "<p>Numbers</p><img src=\"cid:logo@brisanex\">" };
            // The logo becomes a linked resource with Content-Id logo@brisanex, which the HTML
            // body refers to through cid:.
            body.LinkedResources.Add("logo.png", new byte[] { 137, 80, 78, 71, 13, 10 }).ContentId = "logo@brisanex";
            body.Attachments.Add("report.txt", Encoding.ASCII.GetBytes("total=42"), new ContentType("text", "plain"));
            var m = new MimeMessage { Subject = "Q1 report", Body = body.ToMessageBody() };
            m.From.Add(MailboxAddress.Parse("anna@example.org"));
            m.To.Add(MailboxAddress.Parse("ben@example.org"));
            var options = FormatOptions.Default.Clone();
            // Dos newlines make the written message use CRLF, which the tests rely on when
            // matching strings such as the Subject header line.
            options.NewLineFormat = NewLineFormat.Dos;
            using (var ms = new MemoryStream())
            {
                m.WriteTo(options, ms);
                return ms.ToArray();
            }
        }
    }

    public sealed class TempDir : IDisposable
    {
        /// <summary>
        /// A Guid in N format gives each instance its own folder name.
        /// </summary>
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "brisanex-mail-" + Guid.NewGuid().ToString("N"));
        public TempDir() { Directory.CreateDirectory(Path); }
        public string File(string name) { return System.IO.Path.Combine(Path, name); }
        /// <summary>
        /// Delete failures are swallowed so that cleanup does not throw out of Dispose.
        /// </summary>
        public void Dispose() { try { Directory.Delete(Path, true); } catch { } }
    }
}
