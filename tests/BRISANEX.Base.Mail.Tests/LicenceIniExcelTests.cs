/*
 * Checks that the mail and zip helpers stop at their component unlock step, reporting
 * CANNOT_UNLOCK codes together with the component's error text. It also checks that IniFileHelper
 * reads, writes and lists keys and sections. The mail checks call static methods that return a
 * code and fill out parameters, while the zip and INI checks work inside a TempDir. The last test
 * starts the ExcelHelper engine and releases its COM object.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using BRISANEX.Base.Excel;
using BRISANEX.Base.Helpers;
using Xunit;
using M = BRISANEX.Base.Helpers.MailHelper;

namespace BRISANEX.Base.Mail.Tests
{
    public class MailAndZipLicenceTests
    {
        [Fact]
        public void MailServerTestsStopAtTheUnlockCheck()
        {
            int count;
            string error;
            // The IMAP test stops at the unlock, and the error text names the unlock code that was
            // refused.
            Assert.Equal(M.ERRORCODES.CANNOT_UNLOCK, M.TestIMAPConnection("localhost", 143, "anna", "pw", M.CONNECTION_TYPE.TLS_IF_AVAIL, M.AUTHENTICATION_METHOD.IMAP_LOGIN, "INBOX", out count, out error));
            Assert.Equal("Imap.UnlockComponent: the unlock code \"YOUR-CHILKAT-IMAP-UNLOCK-CODE\" is not a valid licence; the component stays locked.", error);
            Assert.Equal(M.ERRORCODES.CANNOT_UNLOCK, M.TestPOP3Connection("localhost", 110, "anna", "pw", M.CONNECTION_TYPE.PLAIN, M.AUTHENTICATION_METHOD.POP3_LOGIN, out count, out error));
            Assert.StartsWith("MailMan.UnlockComponent:", error);
            Assert.Equal(M.ERRORCODES.CANNOT_UNLOCK, M.TestSMTPConnection("localhost", 25, "", "", M.CONNECTION_TYPE.SSL, M.AUTHENTICATION_METHOD.SMTP_NONE, "anna@example.org", "ben@example.org", out error));
            Assert.StartsWith("MailMan.UnlockComponent:", error);
            // count comes from the POP3 call, which leaves it at 0 when it stops at the unlock.
            Assert.Equal(0, count);
        }

        [Fact]
        public void ZipAndSelfExtractStopAtTheUnlockCheck()
        {
            using (var tmp = new TempDir())
            {
                string error, exe;
                // An empty file list reports NO_FILES_TO_ADD with its own message rather than the
                // unlock failure, so the file list is checked first.
                Assert.Equal(ZipHelper.ERRORCODES.NO_FILES_TO_ADD, ZipHelper.zip(new List<string>(), tmp.File("p.zip"), out error));
                Assert.Equal("No files to add", error);
                File.WriteAllText(tmp.File("setup.cmd"), "echo setup");
                Assert.Equal(ZipHelper.ERRORCODES.CANNOT_UNLOCK_CHILKAT, ZipHelper.zip(new List<string> { tmp.File("setup.cmd") }, tmp.File("p.zip"), out error));
                Assert.StartsWith("Zip.UnlockComponent:", error);
                // A failed unlock leaves no zip file behind.
                Assert.False(File.Exists(tmp.File("p.zip")));
                Assert.Equal(ZipHelper.ERRORCODES.CANNOT_UNLOCK_CHILKAT, ZipHelper.createSelfExtract(tmp.File("p.zip"), "setup.cmd", out exe, out error));
                // On failure createSelfExtract hands back an empty string for the executable path,
                // not null.
                Assert.Equal(string.Empty, exe);
            }
        }
    }

    public class IniAndExcelTests
    {
        [Fact]
        public void IniFileStringsKeysAndCategories()
        {
            using (var tmp = new TempDir())
            {
                // The file mixes a comment line, a quoted value with a trailing space and a blank
                // line, so the first read checks that quotes and padding are stripped.
                File.WriteAllText(tmp.File("app.ini"), "; archive settings\r\n[Paths]\r\nTemp = \"C:\\temp\" \r\n\r\n[Mail]\r\nServer=mail.example.org\r\n");
                // Slashes become backslashes so the helper receives a Windows-style path.
                string ini = tmp.File("app.ini").Replace('/', '\\');
                // Section and key names match without regard to case: paths and TEMP find Paths
                // and Temp.
                Assert.Equal("C:\\temp", IniFileHelper.GetIniFileString(ini, "paths", "TEMP", "x"));
                Assert.Equal("none", IniFileHelper.GetIniFileString(ini, "Mail", "User", "none"));
                IniFileHelper.WriteIniFileString(ini, "Mail", "Port", "143");
                // Writing an existing key replaces its value in place, so Server stays ahead of
                // the newly added Port. The new Crypt section is appended after the existing
                // sections.
                IniFileHelper.WriteIniFileString(ini, "Mail", "Server", "imap.example.org");
                IniFileHelper.WriteIniFileString(ini, "Crypt", "Library", "C:\\brisanex\\Crypt.dll");
                Assert.Equal("imap.example.org", IniFileHelper.GetIniFileString(ini, "Mail", "Server", ""));
                Assert.Equal(new[] { "Server", "Port" }, IniFileHelper.GetKeys(ini, "Mail"));
                Assert.Empty(IniFileHelper.GetKeys(ini, "Nothing"));
                Assert.Equal(new[] { "Paths", "Mail", "Crypt" }, IniFileHelper.GetCategories(ini));
                // A missing file yields the default value instead of throwing.
                Assert.Equal("none", IniFileHelper.GetIniFileString(tmp.File("missing.ini"), "Mail", "Server", "none"));
            }
        }

        [Fact]
        public void ExcelEngineStarts()
        {
            var excel = new ExcelHelper();
            excel.Initialize();
            Assert.True(Marshal.IsComObject(excel.engine));
            // ReleaseComObject returns the wrapper's remaining reference count, so 0 means nothing
            // else held the engine.
            Assert.Equal(0, Marshal.ReleaseComObject(excel.engine));
        }
    }
}
