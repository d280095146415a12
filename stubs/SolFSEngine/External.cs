// Stand-in for the SolFS storage engine's native core (see README): the entry points that the
// managed API calls, over a storage file holding a tree of directories and files with their data,
// attributes, times and tags, and the storage's password. Unregistered, as the engine's KeyFlags say:
// no transactions, no logo, no encryption; no key is ever accepted.
global using static SolFS.Internal.External;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace SolFS.Internal
{
    internal static unsafe class External
    {
        internal static uint KeyFlags = 1u;
        static readonly object Sync = new object();
        static readonly Dictionary<int, Store> Stores = new Dictionary<int, Store>();
        static readonly Dictionary<int, Handle> Files = new Dictionary<int, Handle>();
        static readonly Dictionary<int, Search> Searches = new Dictionary<int, Search>();
        static int NextId = 1;
        const uint AttrFile = 1u, AttrDirectory = 2u;
        const ushort TypeRaw = 0, TypeBool = 1, TypeString = 2, TypeDate = 3, TypeNumber = 4, TypeAnsi = 100;
        static readonly string[] Messages = { "", "Invalid storage file", "Invalid page size", "Storage file corrupted",
            "Too many transactions commiting", "File or directory already exists", "Exists active transactions",
            "Tag already exists in file", "File not found", "Path not found", "Sharing violation", "Seek beyond EOF",
            "No more files", "Invalid file name", "Storage is active", "Storage is not active", "Invalid password",
            "Storage is read-only", "No encryption handlers", "Out of memory", "Link destination not found",
            "File is not a symbolic link", "Buffer too small", "Bad compressed data", "Invalid parameter", "Storage full",
            "Interrupted by user", "Tag not found", "Directory not empty", "Handle closed", "Invalid stream handle",
            "File access denied", "No compression handlers", "Not implemented", "License key not set",
            "Driver not installed", "License key expired", "Storage created by a newer version" };

        static External()
        {
            for (int i = 1; i < Messages.Length; i++) ErrorHandlerHelper.g_ErrorMessages[-i] = Messages[i];
        }

        class Node
        {
            public string Name;
            public uint Attributes;
            public double Creation, Modification, LastAccess;
            public byte[] Data = new byte[0];
            public List<Node> Children = new List<Node>();
            public SortedDictionary<ushort, KeyValuePair<ushort, byte[]>> Tags = new SortedDictionary<ushort, KeyValuePair<ushort, byte[]>>();
            public Node Parent;
            public int OpenCount;
            public bool IsDirectory => (Attributes & AttrDirectory) != 0;
        }

        class Store
        {
            public StorageStruct* Struct;
            public FileStream File;
            public uint PageSize;
            public string Logo, Password = "";
            public uint Encryption;
            public Node Root;
            public SortedDictionary<ushort, KeyValuePair<ushort, string>> TagNames = new SortedDictionary<ushort, KeyValuePair<ushort, string>>();
            public bool Dirty;
            public bool ReadOnly => Struct->ReadOnly != 0;
            public bool CaseSensitive => Struct->CaseSensitive != 0;
        }

        class Handle { public Store Store; public Node Node; public bool Read, Write; public StorageFileHandlerStruct* Struct; }

        class Search { public List<Node> Found; public int Index; public IntPtr FullName, FileName; public Store Store; }

        class StorageError : Exception { public int Code; public StorageError(int code) { Code = code; } }

        static double Now() => DateTime.UtcNow.ToOADate();

        #region C runtime and error helpers
        internal static void* malloc(uint size) => (void*)Marshal.AllocHGlobal((int)size);

        internal static void free(void* p) { if (p != null) Marshal.FreeHGlobal((IntPtr)p); }

        internal static void StorageCheck(int result)
        {
            if (result == 0) return;
            string message = ErrorHandlerHelper.g_ErrorMessages[result] as string ?? "SolFS error " + result;
            throw new ESolFSError(message, result);
        }

        // The name SolFSStorage.SetRegistrationKey (a licence check, left as it is) calls.
        internal static void oh(int result) => StorageCheck(result);

        static string Str(char* s) => s == null ? null : new string(s);

        static string Str(char* s, uint length) => s == null ? "" : new string(s, 0, (int)length);

        static int Run(Func<int> action)
        {
            lock (Sync)
            {
                try { return action(); }
                catch (StorageError e) { return e.Code; }
                catch (FileNotFoundException) { return SolFSErrorCode.errFileNotFound; }
                catch (DirectoryNotFoundException) { return SolFSErrorCode.errPathNotFound; }
                catch (UnauthorizedAccessException) { return SolFSErrorCode.errFileAccessDenied; }
                catch (IOException) { return SolFSErrorCode.errSharingViolation; }
                catch (ArgumentException) { return SolFSErrorCode.errInvalidParameter; }
            }
        }

        static Store GetStore(void* storage)
        {
            if (storage == null || !Stores.TryGetValue(((StorageStruct*)storage)->Handle, out Store st)) throw new StorageError(SolFSErrorCode.errInvalidParameter);
            return st;
        }

        static Store Writable(void* storage)
        {
            Store st = GetStore(storage);
            if (st.ReadOnly) throw new StorageError(SolFSErrorCode.errStorageReadOnly);
            return st;
        }

        static Handle GetHandle(void* file)
        {
            if (file == null || !Files.TryGetValue(((StorageFileHandlerStruct*)file)->Handle, out Handle h)) throw new StorageError(SolFSErrorCode.errInvalidStreamHandle);
            return h;
        }
        #endregion

        #region storage file
        /// <summary>
        /// Each save rewrites the whole storage file from the in-memory tree. PageSize is only
        /// checked and stored, and nothing is laid out in pages of that size, unlike SolFS, whose
        /// storage file is built of pages of the chosen size.
        /// </summary>
        static void Save(Store st)
        {
            if (st.ReadOnly) return;
            st.File.SetLength(0);
            var w = new BinaryWriter(st.File, Encoding.UTF8);
            w.Write(Encoding.ASCII.GetBytes("SolFSstb"));
            w.Write(st.PageSize);
            w.Write(st.Logo ?? "");
            w.Write(st.Encryption);
            w.Write(st.Password);
            w.Write(st.TagNames.Count);
            foreach (var t in st.TagNames) { w.Write(t.Key); w.Write(t.Value.Key); w.Write(t.Value.Value); }
            WriteNode(w, st.Root);
            w.Flush();
            st.File.Flush();
            st.Dirty = false;
            st.Struct->LastWriteTime = Now();
        }

        static void WriteNode(BinaryWriter w, Node n)
        {
            w.Write(n.Name); w.Write(n.Attributes); w.Write(n.Creation); w.Write(n.Modification); w.Write(n.LastAccess);
            w.Write(n.Tags.Count);
            foreach (var t in n.Tags) { w.Write(t.Key); w.Write(t.Value.Key); w.Write(t.Value.Value.Length); w.Write(t.Value.Value); }
            if (n.IsDirectory) { w.Write(n.Children.Count); foreach (Node c in n.Children) WriteNode(w, c); }
            else { w.Write(n.Data.Length); w.Write(n.Data); }
        }

        static void Load(Store st, Stream s)
        {
            try
            {
                var r = new BinaryReader(s, Encoding.UTF8);
                // A file loads only if it starts with this stub's own signature and follows its
                // own layout. Storages written by the real SolFS engine therefore fail here with
                // errInvalidStorageFile, and files written here cannot be read by that engine.
                if (Encoding.ASCII.GetString(r.ReadBytes(8)) != "SolFSstb") throw new StorageError(SolFSErrorCode.errInvalidStorageFile);
                st.PageSize = r.ReadUInt32();
                st.Logo = r.ReadString();
                st.Encryption = r.ReadUInt32();
                st.Password = r.ReadString();
                for (int i = r.ReadInt32(); i > 0; i--)
                {
                    ushort id = r.ReadUInt16(), type = r.ReadUInt16();
                    st.TagNames[id] = new KeyValuePair<ushort, string>(type, r.ReadString());
                }
                st.Root = ReadNode(r, null);
                if (s.Position != s.Length) throw new StorageError(SolFSErrorCode.errStorageFileCorrupted);
            }
            catch (EndOfStreamException) { throw new StorageError(SolFSErrorCode.errStorageFileCorrupted); }
        }

        static Node ReadNode(BinaryReader r, Node parent)
        {
            var n = new Node { Parent = parent, Name = r.ReadString(), Attributes = r.ReadUInt32(), Creation = r.ReadDouble(), Modification = r.ReadDouble(), LastAccess = r.ReadDouble() };
            for (int i = r.ReadInt32(); i > 0; i--)
            {
                ushort id = r.ReadUInt16(), type = r.ReadUInt16();
                n.Tags[id] = new KeyValuePair<ushort, byte[]>(type, r.ReadBytes(r.ReadInt32()));
            }
            if (n.IsDirectory) for (int i = r.ReadInt32(); i > 0; i--) n.Children.Add(ReadNode(r, n));
            else n.Data = r.ReadBytes(r.ReadInt32());
            return n;
        }

        static int NewStore(char* FileName, void** Storage, char PathSeparator, bool UseTransactions, bool UseAccessTime, bool readOnly, Func<Store, int> action)
        {
            if (FileName == null || Storage == null) return SolFSErrorCode.errInvalidParameter;
            var st = new Store();
            st.Struct = (StorageStruct*)malloc((uint)sizeof(StorageStruct));
            *st.Struct = default(StorageStruct);
            st.Struct->PathSeparator = PathSeparator;
            st.Struct->UseTransactions = (byte)(UseTransactions ? 1 : 0);
            st.Struct->UseAccessTime = (byte)(UseAccessTime ? 1 : 0);
            st.Struct->ReadOnly = (byte)(readOnly ? 1 : 0);
            st.Struct->CaseSensitive = 1;
            st.Struct->BufferSize = 1;
            int result = Run(() => action(st));
            if (result != 0)
            {
                st.File?.Dispose();
                free(st.Struct);
                return result;
            }
            st.Struct->Handle = NextId++;
            st.Struct->LastGrowPageCount = 1;
            st.Struct->LastAccessTime = Now();
            Stores[st.Struct->Handle] = st;
            *Storage = st.Struct;
            return 0;
        }

        internal static int StorageCreate(char* FileName, bool Overwrite, uint PageSize, char* Logo, void** Storage, char PathSeparator, bool UseTransactions, bool UseAccessTime)
        {
            if (UseTransactions || Logo != null)
            {
                if (KeyFlags == 1u)
                    return SolFSErrorCode.errNotImplemented;
            }
            if (PageSize < 512 || PageSize > 65536 || (PageSize & (PageSize - 1)) != 0) return SolFSErrorCode.errInvalidPageSize;
            return NewStore(FileName, Storage, PathSeparator, UseTransactions, UseAccessTime, false, st =>
            {
                string path = Str(FileName);
                if (!Overwrite && System.IO.File.Exists(path)) return SolFSErrorCode.errFileOrDirectoryAlreadyExists;
                st.File = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
                st.PageSize = PageSize;
                st.Logo = Str(Logo);
                double now = Now();
                st.Root = new Node { Name = "", Attributes = AttrDirectory, Creation = now, Modification = now, LastAccess = now };
                Save(st);
                return 0;
            });
        }

        static int Open(char* FileName, void** Storage, char PathSeparator, bool UseTransactions, bool UseAccessTime, bool readOnly)
        {
            if (UseTransactions && KeyFlags == 1u)
                return SolFSErrorCode.errNotImplemented;
            return NewStore(FileName, Storage, PathSeparator, UseTransactions, UseAccessTime, readOnly, st =>
            {
                st.File = new FileStream(Str(FileName), FileMode.Open, readOnly ? FileAccess.Read : FileAccess.ReadWrite, readOnly ? FileShare.Read : FileShare.None);
                Load(st, st.File);
                st.Struct->LastWriteTime = System.IO.File.GetLastWriteTimeUtc(Str(FileName)).ToOADate();
                return 0;
            });
        }

        internal static int StorageOpen(char* FileName, void** Storage, char PathSeparator, bool UseTransactions, bool UseAccessTime)
            => Open(FileName, Storage, PathSeparator, UseTransactions, UseAccessTime, false);

        internal static int StorageOpenReadOnly(char* FileName, void** Storage, char PathSeparator, bool UseTransactions, bool UseAccessTime)
            => Open(FileName, Storage, PathSeparator, UseTransactions, UseAccessTime, true);

        internal static int StorageClose(void* Storage) => Run(() =>
        {
            Store st = GetStore(Storage);
            foreach (var h in new List<KeyValuePair<int, Handle>>(Files))
                if (h.Value.Store == st) { Files.Remove(h.Key); free(h.Value.Struct); }
            foreach (var s in new List<KeyValuePair<int, Search>>(Searches))
                if (s.Value.Store == st) EndSearch(s.Key);
            try { if (st.Dirty) Save(st); }
            finally
            {
                st.File.Dispose();
                Stores.Remove(st.Struct->Handle);
                free(st.Struct);
            }
            return 0;
        });

        internal static int StorageIsValidStorage(char* FileName) => Run(() =>
        {
            using (var f = new FileStream(Str(FileName), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                Load(new Store(), f);
            return 0;
        });

        // Reads the whole storage back and writes it again in a consistent form.
        internal static int StorageCheckAndRepair(char* FileName, uint PageSize, uint Flags, char* Password, uint PasswordLen) => Run(() =>
        {
            var st = new Store { Struct = (StorageStruct*)malloc((uint)sizeof(StorageStruct)) };
            try
            {
                *st.Struct = default(StorageStruct);
                using (st.File = new FileStream(Str(FileName), FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    Load(st, st.File);
                    Save(st);
                }
            }
            finally { free(st.Struct); }
            return 0;
        });

        internal static int StorageSetRegistrationKey(byte* Key) => -34;

        internal static int StorageSetCaseSensitive(void* Storage, bool Value)
        {
            if (Storage == null)
                return SolFSErrorCode.errInvalidParameter;
            ((StorageStruct*)Storage)->CaseSensitive = (byte)(Value ? 1 : 0);
            return 0;
        }

        internal static int StorageSetEncryption(void* Storage, uint Encryption, char* OldPassword, uint OldPasswordLen, char* NewPassword, uint NewPasswordLen)
        {
            if (Encryption != 0u && KeyFlags == 1u)
                return SolFSErrorCode.errNotImplemented;
            return Run(() =>
            {
                Store st = Writable(Storage);
                if (st.Password != Str(OldPassword, OldPasswordLen)) return SolFSErrorCode.errInvalidPassword;
                st.Encryption = Encryption;
                st.Password = Str(NewPassword, NewPasswordLen);
                Save(st);
                return 0;
            });
        }

        internal static int StorageCheckPassword(void* Storage, char* Password, uint PasswordLen, bool* Valid, uint* ActualEncryption) => Run(() =>
        {
            Store st = GetStore(Storage);
            *Valid = st.Password == Str(Password, PasswordLen);
            *ActualEncryption = st.Encryption;
            return 0;
        });
        #endregion

        #region paths and directories
        static List<string> Split(Store st, string path)
        {
            if (path == null) throw new StorageError(SolFSErrorCode.errInvalidParameter);
            var parts = new List<string>();
            var sb = new StringBuilder();
            foreach (char c in path + st.Struct->PathSeparator)
            {
                if (c == st.Struct->PathSeparator || c == '\\' || c == '/' || c == ':')
                {
                    if (sb.Length > 0) parts.Add(sb.ToString());
                    sb.Clear();
                }
                else if (c == '*' || c == '?' || c < ' ') throw new StorageError(SolFSErrorCode.errInvalidFileName);
                else sb.Append(c);
            }
            return parts;
        }

        static Node Child(Store st, Node dir, string name) =>
            dir.Children.Find(c => string.Equals(c.Name, name, st.CaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase));

        static Node Find(Store st, string path)
        {
            Node n = st.Root;
            foreach (string part in Split(st, path))
            {
                n = n.IsDirectory ? Child(st, n, part) : null;
                if (n == null) return null;
            }
            return n;
        }

        static Node Existing(Store st, char* path)
        {
            Node n = Find(st, Str(path));
            if (n == null) throw new StorageError(SolFSErrorCode.errFileNotFound);
            return n;
        }

        // The directory that holds the path's last name, and that name.
        static Node ParentOf(Store st, string path, out string name)
        {
            List<string> parts = Split(st, path);
            if (parts.Count == 0) throw new StorageError(SolFSErrorCode.errInvalidFileName);
            name = parts[parts.Count - 1];
            Node dir = st.Root;
            for (int i = 0; i < parts.Count - 1; i++)
            {
                dir = Child(st, dir, parts[i]);
                if (dir == null || !dir.IsDirectory) throw new StorageError(SolFSErrorCode.errPathNotFound);
            }
            return dir;
        }

        static Node Add(Store st, Node dir, string name, uint attributes)
        {
            double now = Now();
            var n = new Node { Name = name, Attributes = attributes, Parent = dir, Creation = now, Modification = now, LastAccess = now };
            dir.Children.Add(n);
            dir.Modification = now;
            return n;
        }

        internal static int StorageCreateDirectory(void* Storage, char* Directory) => Run(() =>
        {
            Store st = Writable(Storage);
            Node dir = ParentOf(st, Str(Directory), out string name);
            if (Child(st, dir, name) != null) return SolFSErrorCode.errFileOrDirectoryAlreadyExists;
            Add(st, dir, name, AttrDirectory);
            Save(st);
            return 0;
        });

        internal static int StorageForceCreateDirectories(void* Storage, char* Path) => Run(() =>
        {
            Store st = Writable(Storage);
            Node dir = st.Root;
            foreach (string part in Split(st, Str(Path)))
            {
                Node next = Child(st, dir, part) ?? Add(st, dir, part, AttrDirectory);
                if (!next.IsDirectory) return SolFSErrorCode.errFileOrDirectoryAlreadyExists;
                dir = next;
            }
            Save(st);
            return 0;
        });

        static int Delete(void* Storage, char* name, bool directory) => Run(() =>
        {
            Store st = Writable(Storage);
            Node n = Find(st, Str(name));
            if (n == null || n == st.Root || n.IsDirectory != directory) return directory ? SolFSErrorCode.errPathNotFound : SolFSErrorCode.errFileNotFound;
            if (n.Children.Count > 0) return SolFSErrorCode.errDirectoryNotEmpty;
            if (n.OpenCount > 0) return SolFSErrorCode.errSharingViolation;
            n.Parent.Children.Remove(n);
            n.Parent.Modification = Now();
            Save(st);
            return 0;
        });

        internal static int StorageDeleteDirectory(void* Storage, char* Directory) => Delete(Storage, Directory, true);

        internal static int StorageDeleteFile(void* Storage, char* FileName) => Delete(Storage, FileName, false);

        internal static int StorageMoveFile(void* Storage, char* OldFileName, char* NewFileName) => Run(() =>
        {
            Store st = Writable(Storage);
            Node n = Existing(st, OldFileName);
            Node dir = ParentOf(st, Str(NewFileName), out string name);
            if (Child(st, dir, name) != null) return SolFSErrorCode.errFileOrDirectoryAlreadyExists;
            for (Node d = dir; d != null; d = d.Parent)
                if (d == n) return SolFSErrorCode.errInvalidParameter;
            if (n.OpenCount > 0) return SolFSErrorCode.errSharingViolation;
            n.Parent.Children.Remove(n);
            n.Parent.Modification = Now();
            n.Name = name;
            n.Parent = dir;
            dir.Children.Add(n);
            Save(st);
            return 0;
        });

        internal static int StorageGetFileAttributes(void* Storage, char* FileName, uint* Attributes) => Run(() =>
        {
            *Attributes = Existing(GetStore(Storage), FileName).Attributes;
            return 0;
        });

        internal static int StorageSetFileAttributes(void* Storage, char* FileName, uint Attributes)
        {
            if ((Attributes & 4294901760u) != 0u && KeyFlags == 1u)
                return SolFSErrorCode.errNotImplemented;
            return Run(() =>
            {
                Store st = Writable(Storage);
                Node n = Existing(st, FileName);
                n.Attributes = (Attributes & ~(AttrFile | AttrDirectory)) | (n.Attributes & (AttrFile | AttrDirectory));
                Save(st);
                return 0;
            });
        }

        // which: 1 creation, 2 modification, 4 last access
        static int GetTime(void* Storage, char* FileName, double* Time, int which) => Run(() =>
        {
            Node n = Existing(GetStore(Storage), FileName);
            *Time = which == 1 ? n.Creation : which == 2 ? n.Modification : n.LastAccess;
            return 0;
        });

        static int SetTime(void* Storage, char* FileName, double Time, int which) => Run(() =>
        {
            Store st = Writable(Storage);
            Node n = Existing(st, FileName);
            if (which == 1) n.Creation = Time; else if (which == 2) n.Modification = Time; else n.LastAccess = Time;
            Save(st);
            return 0;
        });

        internal static int StorageGetFileCreationTime(void* Storage, char* FileName, double* Time) => GetTime(Storage, FileName, Time, 1);
        internal static int StorageGetFileModificationTime(void* Storage, char* FileName, double* Time) => GetTime(Storage, FileName, Time, 2);
        internal static int StorageGetFileLastAccessTime(void* Storage, char* FileName, double* Time) => GetTime(Storage, FileName, Time, 4);
        internal static int StorageSetFileCreationTime(void* Storage, char* FileName, double NewTime) => SetTime(Storage, FileName, NewTime, 1);
        internal static int StorageSetFileModificationTime(void* Storage, char* FileName, double NewTime) => SetTime(Storage, FileName, NewTime, 2);
        internal static int StorageSetFileLastAccessTime(void* Storage, char* FileName, double NewTime) => SetTime(Storage, FileName, NewTime, 4);
        #endregion

        #region tags
        static void SetTag(Store st, Node n, ushort id, ushort type, byte[] data)
        {
            n.Tags[id] = new KeyValuePair<ushort, byte[]>(type, data);
            Save(st);
        }

        internal static int StorageSetFileTag(void* Storage, char* FileName, ushort TagID, void* TagData, uint TagDataSize) => Run(() =>
        {
            Store st = Writable(Storage);
            var data = new byte[TagDataSize];
            if (TagDataSize > 0) Marshal.Copy((IntPtr)TagData, data, 0, (int)TagDataSize);
            SetTag(st, Existing(st, FileName), TagID, TypeRaw, data);
            return 0;
        });

        internal static int StorageGetFileTagInfo(void* Storage, char* FileName, ushort TagID, bool* TagExists, uint* TagDataSize) => Run(() =>
        {
            bool exists = Existing(GetStore(Storage), FileName).Tags.TryGetValue(TagID, out var tag);
            *TagExists = exists;
            *TagDataSize = exists ? (uint)tag.Value.Length : 0u;
            return 0;
        });

        internal static int StorageGetFileTag(void* Storage, char* FileName, ushort TagID, void* TagData, uint* TagDataSize) => Run(() =>
        {
            if (!Existing(GetStore(Storage), FileName).Tags.TryGetValue(TagID, out var tag)) return SolFSErrorCode.errTagNotFound;
            if (*TagDataSize < tag.Value.Length) { *TagDataSize = (uint)tag.Value.Length; return SolFSErrorCode.errBufferTooSmall; }
            if (tag.Value.Length > 0) Marshal.Copy(tag.Value, 0, (IntPtr)TagData, tag.Value.Length);
            *TagDataSize = (uint)tag.Value.Length;
            return 0;
        });

        internal static int StorageDeleteFileTag(void* Storage, char* FileName, ushort TagID) => Run(() =>
        {
            Store st = Writable(Storage);
            if (!Existing(st, FileName).Tags.Remove(TagID)) return SolFSErrorCode.errTagNotFound;
            Save(st);
            return 0;
        });

        internal static int StorageAddTagName(void* Storage, ushort TagID, ushort TagValueType, char* TagName) => Run(() =>
        {
            Store st = Writable(Storage);
            string name = Str(TagName);
            if (string.IsNullOrEmpty(name) || TagID == 0) return SolFSErrorCode.errInvalidParameter;
            foreach (var t in st.TagNames)
                if (t.Key == TagID || string.Equals(t.Value.Value, name, StringComparison.OrdinalIgnoreCase)) return SolFSErrorCode.errFileOrDirectoryAlreadyExists;
            st.TagNames[TagID] = new KeyValuePair<ushort, string>(TagValueType, name);
            Save(st);
            return 0;
        });

        internal static int TStorageDeleteTagName(StorageStruct* Self, ushort TagID) => Run(() =>
        {
            Store st = Writable(Self);
            if (!st.TagNames.Remove(TagID)) return SolFSErrorCode.errTagNotFound;
            Save(st);
            return 0;
        });

        // A typed tag is named by TagName when given (its id and type come from AddTagName), else by TagID.
        static ushort TagId(Store st, char* TagName, ushort TagID, ushort type)
        {
            string name = Str(TagName);
            if (!string.IsNullOrEmpty(name))
            {
                foreach (var t in st.TagNames)
                    if (string.Equals(t.Value.Value, name, StringComparison.OrdinalIgnoreCase))
                    {
                        if (t.Value.Key != type) throw new StorageError(SolFSErrorCode.errInvalidParameter);
                        return t.Key;
                    }
                throw new StorageError(SolFSErrorCode.errTagNotFound);
            }
            if (TagID == 0) throw new StorageError(SolFSErrorCode.errInvalidParameter);
            if (st.TagNames.TryGetValue(TagID, out var named) && named.Key != type) throw new StorageError(SolFSErrorCode.errInvalidParameter);
            return TagID;
        }

        static int SetTyped(void* Storage, char* FileName, char* TagName, ushort TagID, ushort type, byte[] data) => Run(() =>
        {
            Store st = Writable(Storage);
            SetTag(st, Existing(st, FileName), TagId(st, TagName, TagID, type), type, data);
            return 0;
        });

        static byte[] GetTyped(void* Storage, char* FileName, char* TagName, ushort TagID, ushort type)
        {
            Store st = GetStore(Storage);
            if (!Existing(st, FileName).Tags.TryGetValue(TagId(st, TagName, TagID, type), out var tag)) throw new StorageError(SolFSErrorCode.errTagNotFound);
            if (tag.Key != type) throw new StorageError(SolFSErrorCode.errInvalidParameter);
            return tag.Value;
        }

        internal static int StorageDeleteFileTagByName(void* Storage, char* FileName, char* TagName) => Run(() =>
        {
            Store st = Writable(Storage);
            Node n = Existing(st, FileName);
            string name = Str(TagName);
            foreach (var t in st.TagNames)
                if (string.Equals(t.Value.Value, name, StringComparison.OrdinalIgnoreCase) && n.Tags.Remove(t.Key))
                {
                    Save(st);
                    return 0;
                }
            return SolFSErrorCode.errTagNotFound;
        });

        internal static int StorageSetFileTagAsBool(void* Storage, char* FileName, char* TagName, ushort TagID, bool Value)
            => SetTyped(Storage, FileName, TagName, TagID, TypeBool, new[] { (byte)(Value ? 1 : 0) });

        internal static int StorageSetFileTagAsNumber(void* Storage, char* FileName, char* TagName, ushort TagID, long Value)
            => SetTyped(Storage, FileName, TagName, TagID, TypeNumber, BitConverter.GetBytes(Value));

        internal static int StorageSetFileTagAsDateTime(void* Storage, char* FileName, char* TagName, ushort TagID, double Value)
            => SetTyped(Storage, FileName, TagName, TagID, TypeDate, BitConverter.GetBytes(Value));

        internal static int StorageSetFileTagAsString(void* Storage, char* FileName, char* TagName, ushort TagID, char* Value)
            => SetTyped(Storage, FileName, TagName, TagID, TypeString, Encoding.Unicode.GetBytes(Str(Value) ?? ""));

        internal static int StorageSetFileTagAsAnsiString(void* Storage, char* FileName, char* TagName, ushort TagID, byte* Value)
            => SetTyped(Storage, FileName, TagName, TagID, TypeAnsi, Value == null ? new byte[0] : Encoding.Default.GetBytes(Marshal.PtrToStringAnsi((IntPtr)Value)));

        internal static int StorageGetFileTagAsBool(void* Storage, char* FileName, char* TagName, ushort TagID, bool* Value)
            => Run(() => { *Value = GetTyped(Storage, FileName, TagName, TagID, TypeBool)[0] != 0; return 0; });

        internal static int StorageGetFileTagAsNumber(void* Storage, char* FileName, char* TagName, ushort TagID, long* Value)
            => Run(() => { *Value = BitConverter.ToInt64(GetTyped(Storage, FileName, TagName, TagID, TypeNumber), 0); return 0; });

        internal static int StorageGetFileTagAsDateTime(void* Storage, char* FileName, char* TagName, ushort TagID, double* Value)
            => Run(() => { *Value = BitConverter.ToDouble(GetTyped(Storage, FileName, TagName, TagID, TypeDate), 0); return 0; });

        // The value comes back in memory from malloc, for the caller to free.
        internal static int StorageGetFileTagAsString(void* Storage, char* FileName, char* TagName, ushort TagID, char** Value)
            => Run(() => { *Value = (char*)Marshal.StringToHGlobalUni(Encoding.Unicode.GetString(GetTyped(Storage, FileName, TagName, TagID, TypeString))); return 0; });

        internal static int StorageGetFileTagAsAnsiString(void* Storage, char* FileName, char* TagName, ushort TagID, byte** Value)
            => Run(() => { *Value = (byte*)Marshal.StringToHGlobalAnsi(Encoding.Default.GetString(GetTyped(Storage, FileName, TagName, TagID, TypeAnsi))); return 0; });
        #endregion

        #region search
        static void EndSearch(int id)
        {
            Search s = Searches[id];
            Marshal.FreeHGlobal(s.FullName);
            Marshal.FreeHGlobal(s.FileName);
            Searches.Remove(id);
        }

        static string FullName(Store st, Node n) =>
            n.Parent == null ? "" : FullName(st, n.Parent) + st.Struct->PathSeparator + n.Name;

        static int Next(int id, StorageSearchStruct* Search)
        {
            Search s = Searches[id];
            Marshal.FreeHGlobal(s.FullName);
            Marshal.FreeHGlobal(s.FileName);
            s.FullName = s.FileName = IntPtr.Zero;
            if (s.Index >= s.Found.Count) return SolFSErrorCode.errNoMoreFiles;
            Node n = s.Found[s.Index++];
            s.FullName = Marshal.StringToHGlobalUni(FullName(s.Store, n));
            s.FileName = Marshal.StringToHGlobalUni(n.Name);
            *Search = new StorageSearchStruct
            {
                SearchHandle = id, Attributes = n.Attributes, Creation = n.Creation, Modification = n.Modification,
                LastAccess = n.LastAccess, FileSize = n.Data.Length, FullName = s.FullName, FileName = s.FileName
            };
            return 0;
        }

        // Mask: a directory path and a last name with * and ? wildcards ("*.*" matches every name).
        internal static int StorageFindFirst(void* Storage, StorageSearchStruct* Search, char* Mask, uint Attributes) => Run(() =>
        {
            Store st = GetStore(Storage);
            string mask = Str(Mask) ?? "";
            int cut = Math.Max(Math.Max(mask.LastIndexOf(st.Struct->PathSeparator), mask.LastIndexOf('\\')), mask.LastIndexOf('/'));
            Node dir = Find(st, mask.Substring(0, cut + 1));
            if (dir == null || !dir.IsDirectory) return SolFSErrorCode.errPathNotFound;
            string pattern = mask.Substring(cut + 1);
            if (pattern == "" || pattern == "*.*") pattern = "*";
            var regex = new Regex("^" + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$",
                st.CaseSensitive ? RegexOptions.Singleline : RegexOptions.Singleline | RegexOptions.IgnoreCase);
            var search = new Search { Store = st, Found = dir.Children.FindAll(c => (c.Attributes & Attributes) != 0 && regex.IsMatch(c.Name)) };
            int id = NextId++;
            Searches[id] = search;
            int result = Next(id, Search);
            if (result != 0) EndSearch(id);
            return result;
        });

        internal static int StorageFindNext(void* Storage, StorageSearchStruct* Search) => Run(() =>
        {
            if (!Searches.ContainsKey(Search->SearchHandle)) return SolFSErrorCode.errInvalidParameter;
            int result = Next(Search->SearchHandle, Search);
            return result;
        });

        internal static int StorageFindClose(void* Storage, StorageSearchStruct* Search) => Run(() =>
        {
            if (!Searches.ContainsKey(Search->SearchHandle)) return SolFSErrorCode.errInvalidParameter;
            EndSearch(Search->SearchHandle);
            return 0;
        });
        #endregion

        #region files
        static int NewHandle(Store st, Node n, bool read, bool write, void** File)
        {
            if (n.IsDirectory) return SolFSErrorCode.errFileNotFound;
            var h = new Handle { Store = st, Node = n, Read = read, Write = write };
            h.Struct = (StorageFileHandlerStruct*)malloc((uint)sizeof(StorageFileHandlerStruct));
            h.Struct->Handle = NextId++;
            Files[h.Struct->Handle] = h;
            n.OpenCount++;
            if (st.Struct->UseAccessTime != 0 && !st.ReadOnly) { n.LastAccess = Now(); st.Dirty = true; }
            *File = h.Struct;
            return 0;
        }

        /// <summary>
        /// ShareDenyRead, ShareDenyWrite, Password, Compression, CompressionLevel and
        /// PagesPerCluster are ignored in this stub. Data is kept uncompressed, and share modes
        /// never make an open fail. SolFS, by contrast, compresses the file's data as asked and
        /// enforces the share modes.
        /// </summary>
        internal static int StorageCreateFileCompressed(void* Storage, char* FileName, bool ReadEnabled, bool WriteEnabled,
            bool ShareDenyRead, bool ShareDenyWrite, uint Encryption, char* Password, uint PasswordLen, uint Compression,
            uint CompressionLevel, uint PagesPerCluster, void** File, bool OpenExisting, bool TruncateExisting)
        {
            if (Encryption != uint.MaxValue && Encryption != 0u && KeyFlags == 1u)
                return SolFSErrorCode.errNotImplemented;
            return Run(() =>
            {
                Store st = Writable(Storage);
                Node dir = ParentOf(st, Str(FileName), out string name);
                Node n = Child(st, dir, name);
                if (n != null && !OpenExisting) return SolFSErrorCode.errFileOrDirectoryAlreadyExists;
                if (n != null && n.IsDirectory) return SolFSErrorCode.errFileOrDirectoryAlreadyExists;
                if (n == null) n = Add(st, dir, name, AttrFile);
                else if (TruncateExisting)
                {
                    if (n.OpenCount > 0) return SolFSErrorCode.errSharingViolation;
                    n.Data = new byte[0];
                    n.Modification = Now();
                }
                Save(st);
                return NewHandle(st, n, ReadEnabled, WriteEnabled, File);
            });
        }

        /// <summary>
        /// ShareDenyRead, ShareDenyWrite and Password are ignored here, so any number of handles
        /// can open the same file at once. SolFS refuses an open that conflicts with the share mode
        /// of a handle already open on that file.
        /// </summary>
        internal static int StorageOpenFile(void* Storage, char* FileName, bool ReadEnabled, bool WriteEnabled,
            bool ShareDenyRead, bool ShareDenyWrite, char* Password, uint PasswordLen, void** File) => Run(() =>
        {
            Store st = WriteEnabled ? Writable(Storage) : GetStore(Storage);
            return NewHandle(st, Existing(st, FileName), ReadEnabled, WriteEnabled, File);
        });

        internal static int StorageCloseFile(void* File) => Run(() =>
        {
            Handle h = GetHandle(File);
            Files.Remove(h.Struct->Handle);
            free(h.Struct);
            h.Node.OpenCount--;
            if (h.Store.Dirty) Save(h.Store);
            return 0;
        });

        internal static int TStorageFileHandlerFlush(StorageFileHandlerStruct* Self, uint Flags) => Run(() =>
        {
            Handle h = GetHandle(Self);
            if (h.Store.Dirty) Save(h.Store);
            return 0;
        });

        internal static int StorageGetFileSize(void* File, long* Size) => Run(() =>
        {
            *Size = GetHandle(File).Node.Data.Length;
            return 0;
        });

        internal static int StorageSetFileSize(void* File, uint FileSize) => Run(() =>
        {
            Handle h = GetHandle(File);
            if (!h.Write) return SolFSErrorCode.errFileAccessDenied;
            byte[] data = h.Node.Data;
            Array.Resize(ref data, (int)FileSize);
            h.Node.Data = data;
            h.Node.Modification = Now();
            h.Store.Dirty = true;
            return 0;
        });

        internal static int StorageReadFile(void* File, long Position, void* Buffer, uint Count, uint* Read) => Run(() =>
        {
            Handle h = GetHandle(File);
            if (!h.Read) return SolFSErrorCode.errFileAccessDenied;
            int n = (int)Math.Max(0, Math.Min(Count, h.Node.Data.Length - Position));
            if (n > 0) Marshal.Copy(h.Node.Data, (int)Position, (IntPtr)Buffer, n);
            *Read = (uint)n;
            return 0;
        });

        internal static int StorageWriteFile(void* File, long Position, void* Buffer, uint Count) => Run(() =>
        {
            Handle h = GetHandle(File);
            if (!h.Write) return SolFSErrorCode.errFileAccessDenied;
            byte[] data = h.Node.Data;
            if (Position + Count > data.Length) Array.Resize(ref data, (int)(Position + Count));
            Marshal.Copy((IntPtr)Buffer, data, (int)Position, (int)Count);
            h.Node.Data = data;
            h.Node.Modification = Now();
            h.Store.Dirty = true;
            return 0;
        });
        #endregion
    }
}
