/*
 * Tests FileHelper's write, copy and read calls with their numeric error codes and messages, and
 * DirPathHelper's URL and path building. URLs come from the request set up by WebContext.New.
 * Paths are built from the install folder, which is the parent of the test's base directory.
 * CheckAndCreatePath is checked for creating nested folders, refusing an unwritable folder and
 * rejecting an empty share.
 */
using System;
using System.IO;
using BRISANEX.Base.Helpers;
using Xunit;

namespace BRISANEX.Base.Tests
{
    public class FileAndPathTests
    {
        [Fact]
        public void FileHelper_WritesCopiesAndReads()
        {
            using (var t = new TempDir())
            {
                string err;
                // Write and copy return 0 and an empty error string on success.
                Assert.Equal(0, FileHelper.FileWriteAllText(t.File("a.txt"), "line one\nline two", out err));
                Assert.Equal(string.Empty, err);
                Assert.Equal(0, FileHelper.FileCopy(t.File("a.txt"), t.File("b.txt"), false, out err));
                Assert.Equal("line one\nline two", FileHelper.GetFileContent(t.File("b.txt")));
                // ReadFile returns bytes. 17 is "line one", a newline and "line two": 8 + 1 + 8,
                // so the newline is written as one byte and not turned into CRLF.
                Assert.Equal(17, FileHelper.ReadFile(t.File("b.txt")).Length);
                Assert.True(FileHelper.FileIsReadable(t.File("b.txt")));
                File.WriteAllText(t.File("empty.txt"), "");
                // An empty file counts as readable; a folder does not.
                Assert.True(FileHelper.FileIsReadable(t.File("empty.txt")));
                Assert.False(FileHelper.FileIsReadable(t.Path));
                // The Chinese text round-trips, so writing and reading use the same encoding and
                // that encoding covers these characters.
                FileHelper.FileWriteAllText(t.File("zh.txt"), "邮件存档", out err);
                Assert.Equal("邮件存档", FileHelper.GetFileContent(t.File("zh.txt")));
            }
        }

        [Fact]
        public void FileHelper_ReportsEachError()
        {
            using (var t = new TempDir())
            {
                string err;
                // Writing over a folder is refused (access), into a missing folder fails otherwise.
                Assert.Equal(1, FileHelper.FileWriteAllText(t.Path, "x", out err));
                Assert.StartsWith("Can not change the file " + t.Path, err);
                string missing = Path.Combine(t.Path, "no", "c.txt");
                Assert.Equal(2, FileHelper.FileWriteAllText(missing, "x", out err));
                Assert.StartsWith("Cannot change the file " + missing, err);

                File.WriteAllText(t.File("a.txt"), "a");
                File.WriteAllText(t.File("b.txt"), "b");
                // Copying onto an existing file without overwrite gives 2. With overwrite the copy
                // succeeds and b.txt takes a's content. A missing source also gives 2.
                Assert.Equal(2, FileHelper.FileCopy(t.File("a.txt"), t.File("b.txt"), false, out err));
                Assert.StartsWith("Unable to copy file " + t.File("a.txt") + " to " + t.File("b.txt"), err);
                Assert.Equal(0, FileHelper.FileCopy(t.File("a.txt"), t.File("b.txt"), true, out err));
                Assert.Equal("a", File.ReadAllText(t.File("b.txt")));
                Assert.Equal(2, FileHelper.FileCopy(t.File("none.txt"), t.File("c.txt"), true, out err));
            }
        }

        [Fact]
        public void DirPath_UrlsComeFromTheRequestOfTheWebContext()
        {
            // The base URL drops Route/App.wgx from the request URL, keeping the site and the asm
            // folder.
            WebContext.New(url: "http://archive.local/asm/Route/App.wgx");
            Assert.Equal("http://archive.local/asm/", DirPathHelper.GetBaseURL());
            Assert.Equal("http://archive.local/asm/", DirPathHelper.GetAppBaseURL());
            // GetURL appends a fixed suffix per URLtype to the base; INLINE climbs one level out
            // with ../inline/.
            Assert.Equal("http://archive.local/asm/post.default.wgx?emailaddress=$EmailAddress$", DirPathHelper.GetURL(DirPathHelper.URLtype.LOGIN));
            Assert.Equal("http://archive.local/asm/post.default.wgx?login_type=deploy&type=OLbutton", DirPathHelper.GetURL(DirPathHelper.URLtype.DEPLOYOLBUT));
            Assert.Equal("http://archive.local/asm/../inline/", DirPathHelper.GetURL(DirPathHelper.URLtype.INLINE));
        }

        [Fact]
        public void DirPath_PathsHangOffTheInstallFolder()
        {
            // Trailing separators are trimmed first, because GetParent on a path that ends in a
            // separator returns that same folder.
            string install = Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/')).FullName;
            Assert.Equal(install, DirPathHelper.getInstallPath());
            Assert.Equal(install + "\\engine\\temp", DirPathHelper.GetPath("TEMP"));
            Assert.Equal(install + "\\upload", DirPathHelper.GetPath("UPLOAD"));
            Assert.Equal(install + "\\engine\\Import", DirPathHelper.GetImportBasePath());
            Assert.Equal(install + "\\admin\\bin\\Crypt.dll", DirPathHelper.GetCryptKeysLibPath());
            // GetBaseExportPath returns an array whose second entry is the engine export folder.
            Assert.Equal(install + "\\engine\\export", DirPathHelper.GetBaseExportPath()[1]);
        }

        [Fact]
        public void CheckAndCreatePath_CreatesTheFolderAndRejectsAnEmptyShare()
        {
            using (var t = new TempDir())
            {
                string err;
                // Both levels of the relative folder are created below the share, and the test
                // file written to check access does not remain.
                Assert.True(DirPathHelper.CheckAndCreatePath(t.Path, null, null, "archive\\2024", out err));
                Assert.True(Directory.Exists(Path.Combine(t.Path, "archive", "2024")));
                Assert.False(File.Exists(Path.Combine(t.Path, "archive", "2024", "test.txt")));
                // a folder where the test file should go: the folder cannot be written
                Directory.CreateDirectory(Path.Combine(t.Path, "locked", "test.txt"));
                // A folder named test.txt takes the place of the test file, so the check reports
                // false.
                Assert.False(DirPathHelper.CheckAndCreatePath(t.Path, null, null, "locked", out err));

                // An empty share path returns false with a fixed error message.
                Assert.False(DirPathHelper.CheckAndCreatePath("", null, null, "archive", out err));
                Assert.Equal("Error: invalid share path", err);
            }
        }
    }
}
