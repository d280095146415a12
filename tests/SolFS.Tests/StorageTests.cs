/*
 * Exercises the SolFS storage and stream API against a storage file that each test instance
 * creates in its own temp folder. The constructor creates an open, empty storage with 512-byte
 * pages, and Dispose closes it and deletes the folder, so tests stay independent even though xUnit
 * builds a new instance for each test. Failures are checked through the ErrorCode of ESolFSError
 * via Code, while WriteFile and ReadFile wrap stream creation and whole-file transfer. Several
 * tests close the shared storage early, because opening the same path again or running file-level
 * helpers happens while it is closed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using BRISANEX.Base.Helpers;
using SolFS;
using Xunit;

namespace SolFS.Tests
{
    public class StorageTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so every instance gets a fresh
        /// folder name.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "solfs-tests-" + Guid.NewGuid().ToString("N"));
        readonly string path;
        readonly SolFSStorage st;

        public StorageTests()
        {
            Directory.CreateDirectory(dir);
            path = Path.Combine(dir, "store.sfs");
            // With false as the second argument this overload creates a new storage and fails if
            // the file exists, as the already-exists check in the opening test shows; '\\' is the
            // path separator every path here uses.
            st = new SolFSStorage(path, false, 512, false, false, '\\', "");
        }

        public void Dispose()
        {
            st.Dispose();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Assert.Throws needs exactly ESolFSError, not a subclass, and fails the test if nothing
        /// is thrown; the error code is returned for comparison.
        /// </summary>
        static int Code(Action action) => Assert.Throws<ESolFSError>(action).ErrorCode;

        void WriteFile(string name, string text)
        {
            // These flags create the file and fail if it already exists, as the stream test's
            // already-exists assertion confirms; no encryption is used.
            using (var s = new SolFSStream(st, name, true, true, true, false, false, "", SolFSEncryption.ecNoEncryption, 0))
            {
                byte[] data = Encoding.UTF8.GetBytes(text);
                s.Write(data, 0, data.Length);
            }
        }

        string ReadFile(SolFSStorage storage, string name)
        {
            // These flags open an existing file for reading only, so writing through the stream is
            // denied.
            using (var s = new SolFSStream(storage, name, false, true, false, false, false, "", SolFSEncryption.ecNoEncryption, 0))
            {
                // The whole file is read with one call sized by Length, and the assertion requires
                // that call to return every byte.
                var data = new byte[s.Length];
                Assert.Equal(data.Length, s.Read(data, 0, data.Length));
                return Encoding.UTF8.GetString(data);
            }
        }

        [Fact]
        public void StorageKeepsItsTreeAcrossCloseAndOpen()
        {
            // The constructor leaves the storage open, and Close makes it inactive while the file
            // stays recognisable as a storage.
            Assert.True(st.Active);
            st.ForceCreateDirectories("\\a\\b");
            WriteFile("\\a\\b\\note.txt", "kept");
            st.Close();
            Assert.False(st.Active);
            Assert.True(SolFSStorage.IsSolFSStorage(path));

            // Reopening an existing file through the four-argument constructor must still see the
            // nested directory and its content.
            using (var again = new SolFSStorage(path, false, false, '\\'))
                Assert.Equal("kept", ReadFile(again, "\\a\\b\\note.txt"));
            // The fifth argument opens read-only: reading works, while creating a directory fails
            // with errStorageReadOnly.
            using (var ro = new SolFSStorage(path, false, false, '\\', true))
            {
                Assert.True(ro.ReadOnly);
                Assert.Equal("kept", ReadFile(ro, "\\a\\b\\note.txt"));
                Assert.Equal(SolFSErrorCode.errStorageReadOnly, Code(() => ro.CreateDirectory("\\c")));
            }
            // Check and repair runs on the file while no handle is open, and the file stays a
            // valid storage afterwards.
            SolFSStorage.CheckAndRepair(path, 512, 0, "");
            Assert.True(SolFSStorage.IsSolFSStorage(path));
        }

        [Fact]
        public void ExtractFileStopsAtTheRegistrationKey()
        {
            WriteFile("\\mail.eml", "Subject: archived");
            // The helper opens the file itself, so the shared storage is closed first.
            st.Close();
            // Instead of throwing, the helper returns the error code, builds a message naming the
            // failing call, its code and text, and leaves the buffer null.
            int code = SolFSHelper.ExtractFile(path, "\\mail.eml", out byte[] buffer, out string error);
            Assert.Equal(SolFSErrorCode.errLicenseKeyNotSet, code);
            Assert.Equal("SolFSStorage.SetRegistrationKey() returns -34 - License key not set", error);
            Assert.Null(buffer);
        }

        [Fact]
        public void OpeningFailsForMissingForeignOrExistingStorages()
        {
            Assert.Equal(SolFSErrorCode.errFileNotFound, Code(() => new SolFSStorage(Path.Combine(dir, "none.sfs"), false, false, '\\')));
            string foreign = Path.Combine(dir, "foreign.sfs");
            File.WriteAllText(foreign, "not a storage");
            Assert.False(SolFSStorage.IsSolFSStorage(foreign));
            Assert.Equal(SolFSErrorCode.errInvalidStorageFile, Code(() => new SolFSStorage(foreign, false, false, '\\')));
            st.Close();
            // Creating over an existing file fails here, and a page size of 500 is rejected even
            // with true as the second argument, while 512 works.
            Assert.Equal(SolFSErrorCode.errFileOrDirectoryAlreadyExists, Code(() => new SolFSStorage(path, false, 512, false, false, '\\', "")));
            Assert.Equal(SolFSErrorCode.errInvalidPageSize, Code(() => new SolFSStorage(path, true, 500, false, false, '\\', "")));
        }

        [Fact]
        public void UnregisteredEngineRefusesKeysTransactionsLogoAndEncryption()
        {
            // The registration key call itself fails with the licence error, so the engine stays
            // unregistered for the checks that follow.
            var e = Assert.Throws<ESolFSError>(() => SolFSStorage.SetRegistrationKey("YOUR-SOLFS-REGISTRATION-KEY"));
            Assert.Equal(SolFSErrorCode.errLicenseKeyNotSet, e.ErrorCode);
            Assert.Equal("License key not set", e.Message);
            string other = Path.Combine(dir, "other.sfs");
            // A non-empty logo, true as the fourth argument, and encryption each fail with
            // errNotImplemented.
            Assert.Equal(SolFSErrorCode.errNotImplemented, Code(() => new SolFSStorage(other, true, 512, false, false, '\\', "logo")));
            Assert.Equal(SolFSErrorCode.errNotImplemented, Code(() => new SolFSStorage(other, true, 512, true, false, '\\', "")));
            using (var storage = new SolFSStorage { FileName = other, StorageEncryption = SolFSEncryption.ecAES256_SHA256, StoragePassword = "pw" })
            {
                Assert.Equal(SolFSErrorCode.errNotImplemented, Code(() => storage.Open(StorageOpenMode.somCreateAlways)));
                // A failed Open leaves the object usable: after encryption is switched off, the
                // same instance creates the storage.
                storage.StorageEncryption = SolFSEncryption.ecNoEncryption;
                storage.Open(StorageOpenMode.somCreateAlways);
                Assert.True(storage.Active);
            }
            st.Close();
            // Opening an existing storage with true as the second argument of the four-argument
            // overload is also refused as not implemented.
            Assert.Equal(SolFSErrorCode.errNotImplemented, Code(() => new SolFSStorage(path, true, false, '\\')));
        }

        [Fact]
        public void FilesAreWrittenReadSeekedResizedMovedAndDeleted()
        {
            st.CreateDirectory("\\docs");
            // The two-argument stream creates the file here, since it did not exist yet.
            using (var s = new SolFSStream(st, "\\docs\\f.bin"))
            {
                var data = new byte[70000];
                // The byte cast keeps the low 8 bits of i, so position 100 holds 100 and the next
                // two bytes hold 101 and 102.
                for (int i = 0; i < data.Length; i++) data[i] = (byte)i;
                s.Write(data, 0, data.Length);
                Assert.Equal(70000, s.Length);
                Assert.Equal(100, s.Seek(100, SeekOrigin.Begin));
                var part = new byte[3];
                Assert.Equal(3, s.Read(part, 0, 3));
                Assert.Equal(new byte[] { 100, 101, 102 }, part);
                // Seeking -10 from the end of 70000 bytes lands at 69990; seeking 1 past the end
                // fails instead of growing the file.
                Assert.Equal(69990, s.Seek(-10, SeekOrigin.End));
                Assert.Equal(SolFSErrorCode.errSeekBeyondEOF, Code(() => s.Seek(1, SeekOrigin.End)));
                // Shrinking to 5 pulls the position back to the new end; writing one byte there
                // grows the length to 6.
                s.SetLength(5);
                Assert.Equal(5, s.Length);
                Assert.Equal(5, s.Position);
                s.Position = 5;
                s.Write(new byte[] { 9 }, 0, 1);
                Assert.Equal(6, s.Length);
            }
            Assert.Equal(SolFSErrorCode.errFileOrDirectoryAlreadyExists,
                Code(() => new SolFSStream(st, "\\docs\\f.bin", true, true, true, false, false, "", SolFSEncryption.ecNoEncryption, 0)));
            using (var s = new SolFSStream(st, "\\docs\\f.bin", false, true, false, false, false, "", SolFSEncryption.ecNoEncryption, 0))
                Assert.Equal(SolFSErrorCode.errFileAccessDenied, Code(() => s.Write(new byte[1], 0, 1)));

            // Moving across directories removes the old path, so asking for its attributes reports
            // file not found.
            st.MoveFile("\\docs\\f.bin", "\\g.bin");
            Assert.Equal(SolFSErrorCode.errFileNotFound, Code(() => st.GetFileAttributes("\\docs\\f.bin")));
            using (var s = new SolFSStream(st, "\\g.bin", false, true, false, false, false, "", SolFSEncryption.ecNoEncryption, 0))
            {
                Assert.Equal(6, s.Length);
                // An open stream keeps the file from being deleted until the stream is disposed.
                Assert.Equal(SolFSErrorCode.errSharingViolation, Code(() => st.DeleteFile("\\g.bin")));
            }
            // A move into a directory that does not exist fails with errPathNotFound.
            Assert.Equal(SolFSErrorCode.errPathNotFound, Code(() => st.MoveFile("\\g.bin", "\\none\\g.bin")));
            st.DeleteFile("\\g.bin");
            // After deletion, opening for read and deleting again both report file not found.
            Assert.Equal(SolFSErrorCode.errFileNotFound, Code(() => ReadFile(st, "\\g.bin")));
            Assert.Equal(SolFSErrorCode.errFileNotFound, Code(() => st.DeleteFile("\\g.bin")));
        }

        [Fact]
        public void DirectoriesAreCreatedForcedAndDeleted()
        {
            st.CreateDirectory("\\x");
            Assert.Equal(SolFSErrorCode.errFileOrDirectoryAlreadyExists, Code(() => st.CreateDirectory("\\x")));
            // CreateDirectory needs the parent to exist; ForceCreateDirectories builds the whole
            // chain.
            Assert.Equal(SolFSErrorCode.errPathNotFound, Code(() => st.CreateDirectory("\\y\\z")));
            st.ForceCreateDirectories("\\x\\y\\z");
            Assert.Equal((int)SolFSFileAttribute.attrDirectory, st.GetFileAttributes("\\x\\y\\z"));
            // A directory holding a subdirectory cannot be deleted, so the deepest level goes
            // first.
            Assert.Equal(SolFSErrorCode.errDirectoryNotEmpty, Code(() => st.DeleteDirectory("\\x\\y")));
            st.DeleteDirectory("\\x\\y\\z");
            st.DeleteDirectory("\\x\\y");
            Assert.Equal(SolFSErrorCode.errPathNotFound, Code(() => st.DeleteDirectory("\\x\\y")));
            WriteFile("\\x\\f", "");
            // Forcing a directory path through an existing file fails with
            // errFileOrDirectoryAlreadyExists.
            Assert.Equal(SolFSErrorCode.errFileOrDirectoryAlreadyExists, Code(() => st.ForceCreateDirectories("\\x\\f\\g")));
            // A '*' in a name is rejected as an invalid file name.
            Assert.Equal(SolFSErrorCode.errInvalidFileName, Code(() => st.CreateDirectory("\\x\\a*")));
        }

        [Fact]
        public void AttributesAndTimesAreKept()
        {
            WriteFile("\\f", "x");
            // The file flag is kept alongside the attribute that was set, so reading back returns
            // both bits.
            st.SetFileAttributes("\\f", (int)SolFSFileAttribute.attrSecret);
            Assert.Equal((int)(SolFSFileAttribute.attrSecret | SolFSFileAttribute.attrFile), st.GetFileAttributes("\\f"));
            // An attribute bit the storage does not support is refused as not implemented.
            Assert.Equal(SolFSErrorCode.errNotImplemented, Code(() => st.SetFileAttributes("\\f", 0x10000)));

            var created = new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Local);
            st.SetFileCreationTime("\\f", created);
            st.SetFileModificationTime("\\f", created.AddDays(1));
            st.SetFileLastAccessTime("\\f", created.AddDays(2));
            // Times set through the setters read back within one millisecond.
            Assert.Equal(created, st.GetFileCreationTime("\\f"), TimeSpan.FromMilliseconds(1));
            Assert.Equal(created.AddDays(1), st.GetFileModificationTime("\\f"), TimeSpan.FromMilliseconds(1));
            Assert.Equal(created.AddDays(2), st.GetFileLastAccessTime("\\f"), TimeSpan.FromMilliseconds(1));
            // Writing through a stream sets the modification time back to the current time,
            // overriding the value set above.
            using (var s = new SolFSStream(st, "\\f"))
                s.Write(new byte[] { 1 }, 0, 1);
            Assert.True(st.GetFileModificationTime("\\f") > DateTime.Now.AddMinutes(-1));
        }

        [Fact]
        public void ExtractFileNameOfBareRootAndNestedPaths()
        {
            // The result is the last path segment, whether the path is bare, rooted or nested.
            Assert.Equal("a.txt", st.ExtractFileName("a.txt"));
            Assert.Equal("a.txt", st.ExtractFileName("\\a.txt"));
            Assert.Equal("b.txt", st.ExtractFileName("\\a\\b.txt"));
        }

        [Fact]
        public void MaxTransactionSizeSetBeforeOpenIsKept()
        {
            // The value is kept even though the storage is never opened.
            using (var storage = new SolFSStorage { MaxTransactionSize = 4096 })
                Assert.Equal(4096, storage.MaxTransactionSize);
        }

        [Fact]
        public void TagsAreSetReadAndDeletedByIdAndByName()
        {
            WriteFile("\\f", "x");
            // Raw tags are addressed by id and store the given number of bytes.
            st.SetFileTag("\\f", 7, new byte[] { 1, 2, 3 }, 3);
            Assert.Equal(new byte[] { 1, 2, 3 }, st.GetFileTag("\\f", 7));
            st.DeleteFileTag("\\f", 7);
            Assert.Equal(SolFSErrorCode.errTagNotFound, Code(() => st.GetFileTag("\\f", 7)));

            var date = new DateTime(2021, 5, 6, 7, 8, 9, DateTimeKind.Local);
            // With a null name the typed accessors address the tag by id; reading a string tag as
            // bool fails with errInvalidParameter.
            st.SetFileTagAsString("\\f", null, 10, "wide ü");
            st.SetFileTagAsNumber("\\f", null, 11, 1234567890123L);
            Assert.Equal("wide ü", st.GetFileTagAsString("\\f", null, 10));
            Assert.Equal(1234567890123L, st.GetFileTagAsNumber("\\f", null, 11));
            Assert.Equal(SolFSErrorCode.errInvalidParameter, Code(() => st.GetFileTagAsBool("\\f", null, 10)));

            // Named tags need a registered id, value type and name first; setters and getters then
            // accept the name.
            st.AddTagName(0x8001, SolFSTagValueType.tvtBoolean, "Flag");
            st.AddTagName(0x8002, SolFSTagValueType.tvtDateTime, "When");
            st.AddTagName(0x8003, SolFSTagValueType.tvtAnsiString, "Ansi");
            st.SetFileTagAsBool("\\f", "Flag", 0, true);
            st.SetFileTagAsDateTime("\\f", "When", 0, date);
            st.SetFileTagAsAnsiString("\\f", "Ansi", 0, "plain");
            // Name lookup ignores case, and the registered id reaches the same value.
            Assert.True(st.GetFileTagAsBool("\\f", "flag", 0));
            Assert.True(st.GetFileTagAsBool("\\f", null, 0x8001));
            Assert.Equal(date, st.GetFileTagAsDateTime("\\f", "When", 0), TimeSpan.FromMilliseconds(1));
            Assert.Equal("plain", st.GetFileTagAsAnsiString("\\f", "Ansi", 0));
            // A value of the wrong type for a named tag is refused, and an unregistered name
            // reports errTagNotFound.
            Assert.Equal(SolFSErrorCode.errInvalidParameter, Code(() => st.SetFileTagAsNumber("\\f", "Flag", 0, 1)));
            Assert.Equal(SolFSErrorCode.errTagNotFound, Code(() => st.SetFileTagAsNumber("\\f", "Unknown", 0, 1)));

            // Deleting by name removes the value; removing the name registration then makes
            // setting by that name fail.
            st.DeleteFileTagByName("\\f", "Flag");
            Assert.Equal(SolFSErrorCode.errTagNotFound, Code(() => st.GetFileTagAsBool("\\f", "Flag", 0)));
            st.DeleteTagName(0x8001);
            Assert.Equal(SolFSErrorCode.errTagNotFound, Code(() => st.SetFileTagAsBool("\\f", "Flag", 0, true)));
        }

        [Fact]
        public void FindListsMatchingEntriesOfADirectory()
        {
            st.CreateDirectory("\\d");
            // A directory named like a text file shows whether the search filters by entry type.
            st.CreateDirectory("\\d\\sub.txt");
            WriteFile("\\d\\a.txt", "12345");
            WriteFile("\\d\\B.TXT", "1");
            WriteFile("\\d\\c.log", "1");

            var found = new Dictionary<string, StorageSearch>();
            var search = new StorageSearch();
            StorageSearch.Init(ref search);
            // With a case-sensitive storage and only files requested, just a.txt matches: B.TXT
            // differs in case and sub.txt is a directory.
            if (st.FindFirst(ref search, "\\d\\*.txt", SolFSFileAttribute.attrFile))
            {
                // The loop stores each found entry under its short name until FindNext returns
                // false, then FindClose ends the search.
                do found[search.FileName] = search;
                while (st.FindNext(ref search));
                st.FindClose(ref search);
            }
            Assert.Equal(new[] { "a.txt" }, found.Keys);
            Assert.Equal("\\d\\a.txt", found["a.txt"].FullName);
            Assert.Equal(5, found["a.txt"].FileSize);

            // The setting is changed while open, and the storage is closed and reopened before
            // searching again.
            st.CaseSensitive = false;
            st.Close();
            st.Open(StorageOpenMode.somOpenExisting);
            int count = 0;
            // Case-insensitive and accepting any entry type, the pattern now matches a.txt, B.TXT
            // and the directory sub.txt.
            for (bool more = st.FindFirst(ref search, "\\d\\*.txt", SolFSFileAttribute.attrAnyFile); more; more = st.FindNext(ref search)) count++;
            st.FindClose(ref search);
            Assert.Equal(3, count);
            // No match returns false, while a missing directory throws errPathNotFound.
            Assert.False(st.FindFirst(ref search, "\\d\\*.doc", SolFSFileAttribute.attrAnyFile));
            Assert.Equal(SolFSErrorCode.errPathNotFound, Code(() => st.FindFirst(ref search, "\\none\\*", SolFSFileAttribute.attrAnyFile)));
        }
    }
}
