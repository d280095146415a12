/*
 * Wraps a native storage handle held in m_Storage as a Component. Settings are kept in managed
 * fields, and file, directory, attribute, time and tag operations are forwarded to External calls.
 * Every constructor calls Init to reset settings and callbacks, then stores the caller's options
 * and, depending on the overload, calls Create, Open, OpenReadOnly, CreateCB or OpenCB. Most
 * operations first call CheckClosed and CheckActive. They then marshal string arguments to BSTRs
 * (or to an ANSI HGLOBAL buffer), pass the native result code to External.StorageCheck, and
 * release the unmanaged memory in a finally block. Some properties read or write the native
 * StorageStruct while m_Active is set and otherwise touch only the cached field. Close takes
 * m_Lock so that reading and clearing the handle happen together.
 */
using System;
using System.Collections;
using System.Text;
using SolFS.Internal;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace SolFS
{
    public partial class SolFSStorage : Component
    {

        //<declarations>
        public static Hashtable Storages = new Hashtable();
        public static int StorageCurHash = 1;
        /// <summary>
        /// Static field initializer, so this instance exists before any constructor of this type
        /// runs and is shared by every storage object.
        /// </summary>
        public static SolFSInit _Init = new SolFSInit();
        Hashtable m_ErrorMessages;
        /// <summary>
        /// Native storage handle; null means no storage is open. Close sets it back to null, and
        /// the property accessors that dereference it report a null handle to StorageCheck as
        /// errInvalidParameter instead of touching memory.
        /// </summary>
        unsafe protected void* m_Storage;
        /// <summary>
        /// Created by Init. Close holds it while it reads and clears m_Storage, so two threads
        /// calling Close cannot both see a non-null handle and close it twice.
        /// </summary>
        protected System.Threading.Mutex m_Lock;
        protected int thisHashInt;
        /// <summary>
        /// Cleared by Close. It decides whether Buffering, MaxTransactionSize, AutoCompact and the
        /// ReadOnly getter go to the native struct or only to their cached fields.
        /// </summary>
        protected bool m_Active;
        /// <summary>
        /// Cached buffer setting, 1 after Init. While active, the setter also narrows it to short
        /// and writes it to StorageStruct.BufferSize.
        /// </summary>
        protected int m_Buffering;
        /// <summary>
        /// Cache that the MaxTransactionSize getter overwrites with the native value on every call
        /// while active.
        /// </summary>
        protected int m_MaxTransactionSize;

        /// <summary>
        /// Exposed through Closed. Unlike m_Active, a plain Close leaves it alone; only FinalClose
        /// sets it, and Init resets it.
        /// </summary>
        protected bool m_Closed;
        /// <summary>
        /// The settings below are cached in managed fields. Most of their setters call
        /// CheckNotActive before assigning, so they describe how the next Create or Open should
        /// behave.
        /// </summary>
        protected Boolean m_ReadOnly;
        protected Boolean m_FixedSize;
        protected Boolean m_UseTransactions;
        protected Boolean m_UseAccessTime;
        protected Boolean m_CaseSensitive;
        /// <summary>
        /// Backslash after Init. The path helpers (LastPathSeparator, AddLastPathSeparator and the
        /// Extract methods) split on this character rather than on the platform separator.
        /// </summary>
        protected char m_PathSeparator;
        protected String m_FileName;
        protected String m_Logo;
        protected String m_FilesPassword;
        protected String m_StoragePassword;
        protected SolFSEncryption m_FilesEncryption;
        protected SolFSEncryption m_StorageEncryption;
        protected SolFSCompression m_Compression;
        /// <summary>
        /// 25 after Init. The AutoCompact getter reads the native value instead, so this cache is
        /// what the setter leaves behind, not what the getter returns.
        /// </summary>
        protected uint m_AutoCompact;
        /// <summary>
        /// 512 after Init; CheckAndRepair passes it on as an int.
        /// </summary>
        protected uint m_PageSize;
        protected uint m_CompressionLevel;
        protected uint m_MaxPageCount;

        /// <summary>
        /// File I/O callbacks. IsCB treats the ten fields from FOnCreateFile to FOnWriteFile as one
        /// group, and both callback constructors assign all ten.
        /// </summary>
        protected SolFSCreateFileEvent FOnCreateFile;
        protected SolFSOpenFileEvent FOnOpenFile;
        protected SolFSCloseFileEvent FOnCloseFile;
        protected SolFSFlushFileEvent FOnFlushFile;
        protected SolFSDeleteFileEvent FOnDeleteFile;
        protected SolFSGetFileSizeEvent FOnGetFileSize;
        protected SolFSSetFileSizeEvent FOnSetFileSize;
        protected SolFSSeekFileEvent FOnSeekFile;
        protected SolFSReadFileEvent FOnReadFile;
        protected SolFSWriteFileEvent FOnWriteFile;
        /// <summary>
        /// Hash and encryption callbacks, tested together by IsEncryptionCB.
        /// </summary>
        protected SolFSCalculateHashEvent FOnCalculateHash;
        protected SolFSValidateHashEvent FOnValidateHash;
        protected SolFSCryptDataEvent FOnEncryptData;
        protected SolFSCryptDataEvent FOnDecryptData;
        /// <summary>
        /// Compression callbacks, tested together by IsCompressionCB.
        /// </summary>
        protected SolFSCompressDataEvent FOnCompressData;
        protected SolFSDecompressDataEvent FOnDecompressData;
        /// <summary>
        /// Progress callback. Init does not reset it, and its property setter, unlike the other
        /// callbacks, does not call CheckNotActive.
        /// </summary>
        protected SolFSProgressEvent FOnProgress;
        //</declarations>

        #region private methods
        protected string getSeparatorString ()
        {
            // Built on each call, so it follows any later PathSeparator change;
            // AddLastPathSeparator uses it for both the empty-input result and the EndsWith test.
            return new string(m_PathSeparator, 1);
        }

        /// <summary>
        /// The order matters. Close releases the native handle under the lock, DeleteFromList runs
        /// next, and m_Closed is set last. If either earlier call throws, Closed still reports
        /// false.
        /// </summary>
        protected virtual void FinalClose()
        {
            Close();
            DeleteFromList();
            m_Closed = true;
        }

        /// <summary>
        /// Returns true as soon as any one of the ten file callbacks is set. The progress,
        /// encryption and compression callbacks do not count here. The U1 attribute marshals the
        /// result as a single byte for native callers.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected bool IsCB()
        {
            if (FOnCreateFile == null && FOnOpenFile == null && FOnDeleteFile == null && FOnCloseFile == null && FOnFlushFile == null && FOnSeekFile == null && FOnGetFileSize == null && FOnSetFileSize == null && FOnReadFile == null && FOnWriteFile == null)
                return false;
            return true;
        }

        /// <summary>
        /// True when at least one of the four hash or encryption callbacks is assigned, regardless
        /// of which one.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected bool IsEncryptionCB()
        {
            if (FOnCalculateHash == null && FOnValidateHash == null && FOnEncryptData == null && FOnDecryptData == null)
                return false;
            return true;
        }

        /// <summary>
        /// True when either compression callback is assigned; both may be set independently.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected bool IsCompressionCB()
        {
            if (FOnCompressData == null && FOnDecompressData == null)
                return false;
            return true;
        }
        #endregion

        #region static methods
        /// <summary>
        /// Converts the key to ASCII bytes, where characters outside ASCII become the encoder's
        /// replacement byte. It copies exactly Key.Length bytes into a malloc'ed buffer and hands
        /// the pointer to StorageSetRegistrationKey. A null Key throws at Key.Length before
        /// anything is allocated.
        /// </summary>
        unsafe public static void SetRegistrationKey(string Key) 
        {
            int len;
            sbyte *keys;
            byte[] newKey;

            len = Key.Length;
            newKey = new byte [len];
            Encoding.ASCII.GetBytes(Key, 0, len, newKey, 0);

		    // Allocated before the try, so the finally always frees a block that exists, even when
		    // the native call or the handling of its result throws.
		    keys = (sbyte*)External.malloc((UInt32)len);
		    try
		    {
                IntPtr ip = new IntPtr((void*)keys);
                Marshal.Copy(newKey, 0, ip, len);
                
                External.oh (External.StorageSetRegistrationKey ((byte*)keys));
		    }
            finally
            {
                External.free((void*)keys);
            }
        }

        /// <summary>
        /// Returns a fixed constant and makes no native call, so it works with no storage open.
        /// </summary>
        public static int GetVersion()
        {
            return 0x04000000;
        }
        #endregion

        #region new methods
        /// <summary>
        /// Calls CheckClosed and CheckNotActive, then delegates to the IsSolFSStorage(string)
        /// overload with the cached m_FileName. FileName must therefore be set before calling.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public Boolean IsSolFSStorage()
        {
            CheckClosed();
            CheckNotActive();
            return IsSolFSStorage(m_FileName);
        }

        /// <summary>
        /// Passes the cached file name, page size and storage password. FileName, PageSize and
        /// StoragePassword should be set before the call, which is made after CheckNotActive.
        /// </summary>
        public void CheckAndRepair(int Flags)
        {
            CheckClosed();
            CheckNotActive();
            CheckAndRepair(m_FileName, (int)m_PageSize, Flags, m_StoragePassword); 
        }
        #endregion 

        /// <summary>
        /// Creates a fresh m_Lock, restores every setting to its default, clears the handle and
        /// sets every callback except FOnProgress to null. Each constructor calls it first, so the
        /// assignments that follow in the constructor override these defaults.
        /// </summary>
        public unsafe void Init()
        {
            m_Lock = new System.Threading.Mutex();

            m_ReadOnly = false;
            m_UseTransactions = false;
            m_UseAccessTime = false;
            m_PathSeparator = '\\';
            m_FileName = string.Empty;
            m_Logo = string.Empty;
            m_FilesPassword = string.Empty;
            m_StoragePassword = string.Empty;
            m_FilesEncryption = SolFSEncryption.ecNoEncryption;
            m_StorageEncryption = SolFSEncryption.ecNoEncryption;
            m_Compression = SolFSCompression.crNoCompression;
            m_AutoCompact = 25;
            m_Buffering = 1;
            m_PageSize = 512;
            m_CompressionLevel = 0;
            m_FixedSize = false;
            m_CaseSensitive = true;
            m_MaxPageCount = 0;

            m_Closed = false;
            thisHashInt = -1;
            m_Storage = null;

            FOnCreateFile = null;
            FOnOpenFile = null;
            FOnCloseFile = null;
            FOnFlushFile = null;
            FOnDeleteFile = null;
            FOnGetFileSize = null;
            FOnSetFileSize = null;
            FOnSeekFile = null;
            FOnReadFile = null;
            FOnWriteFile = null;

            FOnCalculateHash = null;
            FOnValidateHash = null;
            FOnEncryptData = null;
            FOnDecryptData = null;
            FOnCompressData = null;
            FOnDecompressData = null;
        }

        /// <summary>
        /// Creates a new storage through callbacks. After Init it stores the transaction,
        /// access-time and separator options and the ten file callbacks. All of these are assigned
        /// before CheckCB and CreateCB run, so both see the supplied values. File name, overwrite
        /// flag, page size and logo go straight to CreateCB and are not cached here.
        /// </summary>
        public SolFSStorage(string fileName, [MarshalAs(UnmanagedType.U1)] Boolean overwrite, int pageSize, [MarshalAs(UnmanagedType.U1)] Boolean useTransactions, [MarshalAs(UnmanagedType.U1)]Boolean useAccessTime, [MarshalAs(UnmanagedType.U2)] char pathSeparator, string logo, SolFSCreateFileEvent OnCreateFile, SolFSOpenFileEvent OnOpenFile, SolFSCloseFileEvent OnCloseFile, SolFSFlushFileEvent OnFlushFile, SolFSDeleteFileEvent OnDeleteFile, SolFSGetFileSizeEvent OnGetFileSize, SolFSSetFileSizeEvent OnSetFileSize, SolFSSeekFileEvent OnSeekFile, SolFSReadFileEvent OnReadFile, SolFSWriteFileEvent OnWriteFile)
        {
            Init();

            m_UseTransactions = useTransactions;
            m_UseAccessTime = useAccessTime;
            m_PathSeparator = pathSeparator;
            
            FOnCreateFile = OnCreateFile;
            FOnOpenFile = OnOpenFile;
            FOnCloseFile = OnCloseFile;
            FOnFlushFile = OnFlushFile;
            FOnDeleteFile = OnDeleteFile;
            FOnGetFileSize = OnGetFileSize;
            FOnSetFileSize = OnSetFileSize;
            FOnSeekFile = OnSeekFile;
            FOnReadFile = OnReadFile;
            FOnWriteFile = OnWriteFile;

            CheckCB();
            CreateCB(fileName, overwrite, pageSize, logo);
        }

        /// <summary>
        /// Opens an existing storage through callbacks. The readOnly flag goes into m_ReadOnly, and
        /// the callbacks are stored before CheckCB and OpenCB run, so both see them.
        /// </summary>
        public SolFSStorage(string fileName, [MarshalAs(UnmanagedType.U1)]Boolean useTransactions, [MarshalAs(UnmanagedType.U1)]Boolean useAccessTime, [MarshalAs(UnmanagedType.U2)] char pathSeparator, [MarshalAs(UnmanagedType.U1)]Boolean readOnly, SolFSCreateFileEvent OnCreateFile, SolFSOpenFileEvent OnOpenFile, SolFSCloseFileEvent OnCloseFile, SolFSFlushFileEvent OnFlushFile, SolFSDeleteFileEvent OnDeleteFile, SolFSGetFileSizeEvent OnGetFileSize, SolFSSetFileSizeEvent OnSetFileSize, SolFSSeekFileEvent OnSeekFile, SolFSReadFileEvent OnReadFile, SolFSWriteFileEvent OnWriteFile)
        {
            Init();

            m_UseTransactions = useTransactions;
            m_UseAccessTime = useAccessTime;
            m_PathSeparator = pathSeparator;
            m_ReadOnly = readOnly;

            FOnCreateFile = OnCreateFile;
            FOnOpenFile = OnOpenFile;
            FOnCloseFile = OnCloseFile;
            FOnFlushFile = OnFlushFile;
            FOnDeleteFile = OnDeleteFile;
            FOnGetFileSize = OnGetFileSize;
            FOnSetFileSize = OnSetFileSize;
            FOnSeekFile = OnSeekFile;
            FOnReadFile = OnReadFile;
            FOnWriteFile = OnWriteFile;

            CheckCB();
            OpenCB(fileName);
        }

        /// <summary>
        /// Creates a storage without callbacks. The options are cached first, then Create receives
        /// the file name, overwrite flag, page size and logo directly.
        /// </summary>
        public SolFSStorage(string fileName, [MarshalAs(UnmanagedType.U1)]Boolean overwrite, int pageSize, [MarshalAs(UnmanagedType.U1)]Boolean useTransactions, [MarshalAs(UnmanagedType.U1)]Boolean useAccessTime, [MarshalAs(UnmanagedType.U2)] char pathSeparator, string logo)
        {
            Init();

            m_UseTransactions = useTransactions;
            m_UseAccessTime = useAccessTime;
            m_PathSeparator = pathSeparator;

            Create(fileName, overwrite, pageSize, logo);
        }

        /// <summary>
        /// openReadOnly only selects OpenReadOnly instead of Open; this overload leaves m_ReadOnly
        /// at the false that Init set.
        /// </summary>
        public SolFSStorage(string fileName, [MarshalAs(UnmanagedType.U1)]Boolean useTransactions, [MarshalAs(UnmanagedType.U1)]Boolean useAccessTime, [MarshalAs(UnmanagedType.U2)] char pathSeparator, [MarshalAs(UnmanagedType.U1)]Boolean openReadOnly)
        {
            Init();

            m_UseTransactions = useTransactions;
            m_UseAccessTime = useAccessTime;
            m_PathSeparator = pathSeparator;

            m_Closed = false;
            thisHashInt = -1;            
            
            if (openReadOnly) OpenReadOnly(fileName);
            else Open(fileName);
        }

        /// <summary>
        /// Opens an existing storage with Open after caching the transaction, access-time and
        /// separator options; there is no read-only choice here.
        /// </summary>
        public SolFSStorage(string fileName, [MarshalAs(UnmanagedType.U1)]Boolean useTransactions, [MarshalAs(UnmanagedType.U1)]Boolean useAccessTime, [MarshalAs(UnmanagedType.U2)] char pathSeparator)
        {
            Init();

            m_UseTransactions = useTransactions;
            m_UseAccessTime = useAccessTime;
            m_PathSeparator = pathSeparator;

            Open(fileName);
        }

        /// <summary>
        /// Designer constructor. It sets only the defaults and adds this component to the
        /// container, which then disposes it together with its other components. A null container
        /// throws at Add, after Init has already run.
        /// </summary>
        public SolFSStorage(IContainer container)
        {
            Init();
            container.Add(this);
        }

        /// <summary>
        /// Leaves the object with defaults and no native handle. Properties such as FileName,
        /// PageSize and StoragePassword can then be set while it is not active.
        /// </summary>
        public SolFSStorage()
        {
            Init();
        }

        /// <summary>
        /// The handle is copied to a local and cleared only after StorageClose returns, so if
        /// StorageClose throws, m_Storage and m_Active keep their values. A second call finds null
        /// and only takes and releases the lock. m_Closed is not touched here.
        /// </summary>
        unsafe public virtual void Close()
        {
            m_Lock.WaitOne();
            try
            {
                void* st = m_Storage; 
                if (st != null)
                {
                    External.StorageClose(st);
                    m_Storage = null;
                    m_Active = false;
                }

            }
            finally { m_Lock.ReleaseMutex(); }
        }

        /// <summary>
        /// True only after FinalClose; Close by itself leaves it false.
        /// </summary>
        public Boolean Closed
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_Closed; }
        }

        /// <summary>
        /// The A and W variants both forward to DeleteFile, so the same BSTR (UTF-16) marshaling is
        /// used whichever one is called.
        /// </summary>
        public void DeleteFileA(string fileName)
        {
            DeleteFile(fileName);
        }

        public void DeleteFileW(string fileName)
        {
            DeleteFile(fileName);
        }

        /// <summary>
        /// This shows the pattern most operations below share. It guards, converts the managed
        /// string to a BSTR so the native side gets a UTF-16 pointer, makes the call, and frees the
        /// BSTR in finally even when StorageCheck throws. A null fileName reaches the native call
        /// as a null pointer.
        /// </summary>
        unsafe public void DeleteFile(string fileName)
        {
            CheckClosed();
            CheckActive();

            char* fileName2 = null;

            if (fileName != null)
                fileName2 = (char*)Marshal.StringToBSTR(fileName);

            try
            {
                External.StorageCheck(External.StorageDeleteFile(m_Storage, fileName2));
            }
            finally
            {
                IntPtr t = new IntPtr(fileName2);
                Marshal.FreeBSTR(t);
            }
        }

        /// <summary>
        /// Both variants forward to MoveFile with the same two names.
        /// </summary>
        public void MoveFileA(string oldFileName, string newFileName)
        {
            MoveFile(oldFileName, newFileName);
        }

        public void MoveFileW(string oldFileName, string newFileName)
        {
            MoveFile(oldFileName, newFileName);
        }

        /// <summary>
        /// Both variants forward to CreateDirectory.
        /// </summary>
        public void CreateDirectoryA(string directory)
        {
            CreateDirectory(directory);
        }

        public void CreateDirectoryW(string directory)
        {
            CreateDirectory(directory);
        }

        /// <summary>
        /// Creates a single directory using the same guard, BSTR, StorageCheck and free sequence as
        /// DeleteFile.
        /// </summary>
        unsafe public void CreateDirectory(string directory)
        {
            CheckClosed();
            CheckActive();

            char* directory2 = null;

            if (directory != null)
                directory2 = (char*)Marshal.StringToBSTR(directory);

            try
            {
                External.StorageCheck(External.StorageCreateDirectory(m_Storage, directory2));
            }
            finally
            {
                IntPtr t = new IntPtr(directory2);
                Marshal.FreeBSTR(t);
            }
        }

        /// <summary>
        /// Removes a directory with the same marshaling as CreateDirectory; the native result goes
        /// through StorageCheck before the BSTR is freed.
        /// </summary>
        unsafe public void DeleteDirectory(string directory)
        {
            CheckClosed();
            CheckActive();

            char* directory2 = null;

            if (directory != null)
                directory2 = (char*)Marshal.StringToBSTR(directory);

            try
            {
                External.StorageCheck(External.StorageDeleteDirectory(m_Storage, directory2));
            }
            finally
            {
                IntPtr t = new IntPtr(directory2);
                Marshal.FreeBSTR(t);
            }
        }

        /// <summary>
        /// Same marshaling as CreateDirectory, but calls the separate StorageForceCreateDirectories
        /// entry with the whole path in one string.
        /// </summary>
        unsafe public void ForceCreateDirectories(string path)
        {
            CheckClosed();
            CheckActive();

            char* path2 = null;

            if (path != null)
                path2 = (char*)Marshal.StringToBSTR(path);

            try
            {
                External.StorageCheck(External.StorageForceCreateDirectories(m_Storage, path2));
            }
            finally
            {
                IntPtr t = new IntPtr(path2);
                Marshal.FreeBSTR(t);
            }
        }

        /// <summary>
        /// Both variants forward to GetFileAttributes.
        /// </summary>
        public int GetFileAttributesA(String fileName)
        {
            return GetFileAttributes(fileName);
        }

        public int GetFileAttributesW(String fileName)
        {
            return GetFileAttributes(fileName);
        }

        /// <summary>
        /// Both variants forward to SetFileAttributes with the attribute bits unchanged.
        /// </summary>
        public void SetFileAttributesA(String fileName, int attributes)
        {
            SetFileAttributes(fileName, attributes);
        }

        public void SetFileAttributesW(String fileName, int attributes)
        {
            SetFileAttributes(fileName, attributes);
        }

        /// <summary>
        /// The attributes are reinterpreted as uint, so a negative int keeps its bit pattern: -1
        /// becomes 0xFFFFFFFF. The finally frees the BSTR only when one was allocated.
        /// </summary>
        unsafe public void SetFileAttributes(String fileName, int attributes)
        {
            CheckClosed(); CheckActive();

            char* fileName2 = null;

            if (fileName != null)
                fileName2 = (char*)Marshal.StringToBSTR(fileName);

            try
            {
                External.StorageCheck(External.StorageSetFileAttributes(m_Storage, fileName2, (uint)attributes));
            }
            finally
            {
                if (fileName2 != null)
                {
                    IntPtr t = new IntPtr(fileName2);
                    Marshal.FreeBSTR(t);
                }
            }
        }

        /// <summary>
        /// Copies the first TagDataSize bytes of TagData into an unmanaged block, then converts the
        /// file name. The nested try blocks free the BSTR first and the block last, each even on
        /// failure. Marshal.Copy throws before the native call if TagData holds fewer than
        /// TagDataSize bytes. TagID is cast to ushort, which in an unchecked context keeps the low
        /// 16 bits, so 65537 becomes 1.
        /// </summary>
        unsafe public void SetFileTag(string fileName, int TagID, byte[] TagData, int TagDataSize)
        {
            CheckClosed();
            CheckActive();

            char* fileName2;
            // Allocated outside the outer try, so the outer finally frees it whether the copy, the
            // string conversion or the native call fails.
            sbyte* TagData2 = (sbyte*)External.malloc((UInt32)TagDataSize);
            try
            {
                Marshal.Copy(TagData, 0, new IntPtr(TagData2), TagDataSize);

                fileName2 = null;

                if (fileName != null)
                {
                    fileName2 = (char*)Marshal.StringToBSTR(fileName);
                }
                try
                {

                    External.StorageCheck(External.StorageSetFileTag(m_Storage, fileName2, (ushort)TagID, TagData2, (uint)TagDataSize));
                }
                finally
                {
                    if (fileName2 != null)
                    {
                        IntPtr t = new IntPtr(fileName2);
                        Marshal.FreeBSTR(t);
                    }
                }
            }
            finally
            {
                External.free(TagData2);
            }
        }

        /// <summary>
        /// Removes a tag by its numeric ID, narrowed to ushort like in SetFileTag; the name BSTR is
        /// freed only if one was created.
        /// </summary>
        unsafe public void DeleteFileTag(string fileName, int TagID)
        {
            CheckClosed();
            CheckActive();

            char* fileName2 = null;

            if (fileName != null)
                fileName2 = (char*)Marshal.StringToBSTR(fileName);

            try
            {
                External.StorageCheck(External.StorageDeleteFileTag(m_Storage, fileName2, (ushort)TagID));
            }
            finally
            {
                if (fileName2 != null)
                {
                    IntPtr t = new IntPtr(fileName2);
                    Marshal.FreeBSTR(t);
                }
            }
        }

        /// <summary>
        /// Converts the time to UTC and then to an OLE Automation date, a double counting days,
        /// before passing it. LastAccessTime and LastWriteTime reverse this with FromOADate and
        /// ToLocalTime. A DateTime of Kind Unspecified is treated as local by ToUniversalTime.
        /// </summary>
        unsafe public void SetFileCreationTime(String fileName, DateTime Value)
        {
            CheckClosed(); CheckActive();

            double time = Value.ToUniversalTime().ToOADate();

            char* fileName2 = null;

            if (fileName != null)
                fileName2 = (char*)Marshal.StringToBSTR(fileName);

            try
            {
                External.StorageCheck(External.StorageSetFileCreationTime(m_Storage, fileName2, time));
            }
            finally
            {
                IntPtr t = new IntPtr(fileName2);
                Marshal.FreeBSTR(t);
            }
        }

        /// <summary>
        /// Same UTC to OLE Automation conversion as SetFileCreationTime, sent to the
        /// modification-time entry.
        /// </summary>
        unsafe public void SetFileModificationTime(String fileName, DateTime Value)
        {
            CheckClosed(); CheckActive();

            double time = Value.ToUniversalTime().ToOADate();

            char* fileName2 = null;

            if (fileName != null)
                fileName2 = (char*)Marshal.StringToBSTR(fileName);

            try
            {
                External.StorageCheck(External.StorageSetFileModificationTime(m_Storage, fileName2, time));
            }
            finally
            {
                IntPtr t = new IntPtr(fileName2);
                Marshal.FreeBSTR(t);
            }
        }

        /// <summary>
        /// Same conversion again, sent to the last-access entry.
        /// </summary>
        unsafe public void SetFileLastAccessTime(String fileName, DateTime Value)
        {
            CheckClosed(); CheckActive();

            double time = Value.ToUniversalTime().ToOADate();

            char* fileName2 = null;

            if (fileName != null)
                fileName2 = (char*)Marshal.StringToBSTR(fileName);

            try
            {
                External.StorageCheck(External.StorageSetFileLastAccessTime(m_Storage, fileName2, time));
            }
            finally
            {
                IntPtr t = new IntPtr(fileName2);
                Marshal.FreeBSTR(t);
            }
        }

        /// <summary>
        /// Index of the last separator, or -1 when there is none or fileName is null. With the
        /// default separator, a\b\c gives 3. The Extract methods below build their results from
        /// this index.
        /// </summary>
        public int LastPathSeparator(string fileName)
        {
            if (fileName == null)
                return -1;
            return fileName.LastIndexOf(m_PathSeparator);
        }

        /// <summary>
        /// Null or empty input yields just the separator. Input that already ends with it is
        /// returned as is, since String.Clone returns the same instance. Otherwise one separator is
        /// appended, so dir becomes dir\.
        /// </summary>
        public String AddLastPathSeparator(string fileName)
        {
            if (fileName == null || fileName.Length == 0)
                return getSeparatorString();
            if (fileName.EndsWith(getSeparatorString()))
                return ((string)fileName.Clone());
            StringBuilder sb = new StringBuilder(fileName);
            sb.Append(m_PathSeparator);
            return sb.ToString();
        }

        /// <summary>
        /// Returns the text before the last separator, without the separator: a\b\c gives a\b. A
        /// separator only at index 0 (as in \c), or no separator at all, gives an empty string.
        /// </summary>
        public string ExtractFileDir(string fileName)
        {
            int pos = LastPathSeparator(fileName);
            if (pos != -1 && pos != 0)
                return fileName.Substring(0, pos);
            return string.Empty;
        }

        /// <summary>
        /// Like ExtractFileDir but keeps the trailing separator: a\b\c gives a\b\. Input such as
        /// \c, with its only separator at index 0, still gives an empty string.
        /// </summary>
        public string ExtractFilePath(string fileName)
        {
            int pos = LastPathSeparator(fileName);
            if (pos != -1 && pos != 0)
                return fileName.Substring(0, pos + 1);
            return string.Empty;
        }

        /// <summary>
        /// Returns the text after the last separator: a\b\c gives c, and a\b\ gives an empty
        /// string. A name without any separator is returned whole, and null gives an empty string.
        /// </summary>
        public string ExtractFileName(string fileName)
        {
            int pos = LastPathSeparator(fileName);
            if (pos != -1)
                return fileName.Substring(pos + 1, fileName.Length - pos - 1);
            return fileName ?? string.Empty;
        }

        /// <summary>
        /// Registers a tag ID with a value type and a name. Both the ID and the enum value are
        /// narrowed to ushort before the call.
        /// </summary>
        unsafe public void AddTagName(int tagID, SolFSTagValueType tagValueType, string tagName)
        {
            CheckClosed();
            CheckActive();

            char* tagName2 = null;

            if (tagName != null)
                tagName2 = (char*)Marshal.StringToBSTR(tagName);

            try
            {
                External.StorageCheck(External.StorageAddTagName(m_Storage, (ushort)tagID, (ushort)tagValueType, tagName2));
            }
            finally
            {
                IntPtr t = new IntPtr(tagName2);
                Marshal.FreeBSTR(t);
            }
        }

        /// <summary>
        /// Unlike the other calls, this passes the StorageStruct pointer to TStorageDeleteTagName
        /// directly. When the handle is null, it hands errInvalidParameter to StorageCheck instead
        /// of calling native code.
        /// </summary>
        unsafe public void DeleteTagName(int tagID)
        {
            CheckClosed();
            CheckActive();

            void* st = m_Storage; 
            int res;
            if (st == null)
                res = SolFSErrorCode.errInvalidParameter;
            else
                res = External.TStorageDeleteTagName((StorageStruct*)st, (ushort)tagID);
            
            External.StorageCheck(res);
        }

        /// <summary>
        /// The tag is addressed by name and ID together. Either string may be null and is then
        /// passed as a null pointer; both BSTRs are released in finally.
        /// </summary>
        unsafe public void SetFileTagAsBool(String fileName, String tagName, int tagID, [MarshalAs(UnmanagedType.U1)]Boolean value)
        {
            CheckClosed(); CheckActive();

            char* tagName2 = null;
            char* fileName2 = null;

            if (fileName != null)
                fileName2 = (char*)Marshal.StringToBSTR(fileName);
            if (tagName != null)
                tagName2 = (char*)Marshal.StringToBSTR(tagName);

            try
            {
                External.StorageCheck(External.StorageSetFileTagAsBool(m_Storage, fileName2, tagName2, (ushort)tagID, value));
            }
            finally
            {
                IntPtr t = new IntPtr(fileName2);
                Marshal.FreeBSTR(t);
                t = new IntPtr(tagName2);
                Marshal.FreeBSTR(t);
            }
        }

        /// <summary>
        /// Three BSTRs are made, for file name, tag name and value, and all three are released in
        /// finally after StorageCheck.
        /// </summary>
        unsafe public void SetFileTagAsString(string fileName, string tagName, int tagID, string value)
        {
            CheckClosed(); CheckActive();

            char* fileName2 = null;
            char* tagName2 = null;
            char* value2 = null;

            if (fileName != null)
                fileName2 = (char*)Marshal.StringToBSTR(fileName);
            if (tagName != null)
                tagName2 = (char*)Marshal.StringToBSTR(tagName);
            if (value != null)
                value2 = (char*)Marshal.StringToBSTR(value);

            try
            {
                External.StorageCheck(External.StorageSetFileTagAsString(m_Storage, fileName2, tagName2, (ushort)tagID, value2));
            }
            finally
            {
                IntPtr t = new IntPtr(fileName2);
                Marshal.FreeBSTR(t);
                t = new IntPtr(tagName2);
                Marshal.FreeBSTR(t);
                t = new IntPtr(value2);
                Marshal.FreeBSTR(t);
            }
        }
        /// <summary>
        /// Unlike the names, the value is converted to a zero-terminated string in the system ANSI
        /// code page and held in HGLOBAL memory. That is why it is freed with FreeHGlobal rather
        /// than FreeBSTR. Characters the code page cannot hold may be replaced during the
        /// conversion.
        /// </summary>
        unsafe public void SetFileTagAsAnsiString(string fileName, string tagName, int tagID, string value)
        {
            CheckClosed(); CheckActive();

            char* fileName2 = null;
            char* tagName2 = null;
            byte* value2 = null;

            if (fileName != null)
                fileName2 = (char*)Marshal.StringToBSTR(fileName);
            if (tagName != null)
                tagName2 = (char*)Marshal.StringToBSTR(tagName);
            if (value != null)
                value2 = (byte*)Marshal.StringToHGlobalAnsi(value);

            try
            {
                External.StorageCheck(External.StorageSetFileTagAsAnsiString(m_Storage, fileName2, tagName2, (ushort)tagID, value2));
            }
            finally
            {
                IntPtr t = new IntPtr(fileName2);
                Marshal.FreeBSTR(t);
                t = new IntPtr(tagName2);
                Marshal.FreeBSTR(t);
                t = new IntPtr(value2);
                Marshal.FreeHGlobal(t);
            }
        }

        /// <summary>
        /// The value gets the same UTC and OLE Automation conversion as the file time setters
        /// before it is passed.
        /// </summary>
        unsafe public void SetFileTagAsDateTime(string fileName, string tagName, int tagID, DateTime value)
        {
            CheckClosed(); CheckActive();

            char* fileName2 = null;
            char* tagName2 = null;
            double val2;

            DateTime d = value.ToUniversalTime();
            val2 = d.ToOADate();

            if (fileName != null)
                fileName2 = (char*)Marshal.StringToBSTR(fileName);
            if (tagName != null)
                tagName2 = (char*)Marshal.StringToBSTR(tagName);

            try
            {
                External.StorageCheck(External.StorageSetFileTagAsDateTime(m_Storage, fileName2, tagName2, (ushort)tagID, val2));
            }
            finally
            {
                IntPtr t = new IntPtr(fileName2);
                Marshal.FreeBSTR(t);
                t = new IntPtr(tagName2);
                Marshal.FreeBSTR(t);
            }
        }

        /// <summary>
        /// The long value is passed as is; only the two strings are marshaled.
        /// </summary>
        unsafe public void SetFileTagAsNumber(string fileName, string tagName, int tagID, long value)
        {
            CheckClosed(); CheckActive();

            char* fileName2 = null;
            char* tagName2 = null;

            if (fileName != null)
                fileName2 = (char*)Marshal.StringToBSTR(fileName);
            if (tagName != null)
                tagName2 = (char*)Marshal.StringToBSTR(tagName);

            try
            {
                External.StorageCheck(External.StorageSetFileTagAsNumber(m_Storage, fileName2, tagName2, (ushort)tagID, value));
            }
            finally
            {
                IntPtr t = new IntPtr(fileName2);
                Marshal.FreeBSTR(t);
                t = new IntPtr(tagName2);
                Marshal.FreeBSTR(t);
            }
        }

        /// <summary>
        /// Deletes by file name and tag name only; no ID is involved, unlike DeleteFileTag.
        /// </summary>
        unsafe public void DeleteFileTagByName(string fileName, string tagName)
        {
            CheckClosed(); CheckActive();

            char* fileName2 = null;
            char* tagName2 = null;

            if (fileName != null)
                fileName2 = (char*)Marshal.StringToBSTR(fileName);
            if (tagName != null)
                tagName2 = (char*)Marshal.StringToBSTR(tagName);

            try
            {
                External.StorageCheck(External.StorageDeleteFileTagByName(m_Storage, fileName2, tagName2));
            }
            finally
            {
                IntPtr t = new IntPtr(fileName2);
                Marshal.FreeBSTR(t);
                t = new IntPtr(tagName2);
                Marshal.FreeBSTR(t);
            }
        }

        #region properties
        /// <summary>
        /// Reflects m_Active, which Close clears; it does not check the native handle itself.
        /// </summary>
        public Boolean Active
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_Active; }
        }

        /// <summary>
        /// The setter always updates the cache first. Only while active does it also write the
        /// native BufferSize, narrowed to short, so 40000 would wrap to -25536, and there it
        /// reports 0 as errInvalidParameter. While not active, any value is just cached.
        /// </summary>
        public virtual unsafe int Buffering
        {
            get { return m_Buffering; }
            set
            {
                    int res;
                    m_Buffering = value;
                    if (m_Active)
                    {
                        void* st = m_Storage;
                        if (st == null)
                            res = SolFSErrorCode.errInvalidParameter;
                        else if (value == 0)
                            res = SolFSErrorCode.errInvalidParameter;
                        else
                        {
                            (*(StorageStruct*)st).BufferSize = (short)value;
                            res = 0;
                        }
                        External.StorageCheck(res);
                    }
            }
        }

        /// <summary>
        /// While active, the getter reads the native value and writes it back into the cache, so it
        /// reports what the native side holds rather than what was last assigned. While inactive,
        /// it returns the cache. The uint casts keep the bit pattern either way.
        /// </summary>
        public virtual unsafe int MaxTransactionSize
        {
            get
            {
                uint retValue = (uint)m_MaxTransactionSize;
                if (m_Active)
                {
                    void* st = m_Storage;
                    int res;
                    if (st == null)
                        res = SolFSErrorCode.errInvalidParameter;
                    else
                    {
                        retValue = (uint)(*(StorageStruct*)st).MaxTransactionSize;
                        res = 0;
                    }
                    External.StorageCheck(res);
                }
                m_MaxTransactionSize = (int)retValue;
                return (int)retValue;
            }

            set { 
                int res;
                m_MaxTransactionSize = value;
                    if (m_Active)
                    {
                        void* st = m_Storage;
                        if (st == null)
                            res = SolFSErrorCode.errInvalidParameter;
                        else
                        {
                            (*(StorageStruct*)st).MaxTransactionSize = value;
                            res = 0;
                        }
                        External.StorageCheck(res);
                }
            }
        }

        /// <summary>
        /// Returns the cached flag, false after Init, not a native value; this file has no setter
        /// for it.
        /// </summary>
        public virtual bool FixedSize
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get 
            {
                CheckClosed();
                return m_FixedSize;
            }
        }

        /// <summary>
        /// Cached only. The setter calls CheckClosed but not CheckNotActive, so it can be changed
        /// while a storage is open.
        /// </summary>
        public virtual Boolean CaseSensitive
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get {return m_CaseSensitive;}
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                CheckClosed();
                m_CaseSensitive = value;
            }
        }

        /// <summary>
        /// The getter requires an active storage and reads the native value. The setter works in
        /// either state: when active it writes the native struct first and then the cache, so a
        /// StorageCheck that throws leaves the cache unchanged.
        /// </summary>
        public virtual unsafe uint AutoCompact
        {
            get 
            {
                CheckClosed(); CheckActive();
                uint retValue = 0;
                void* st = m_Storage; 
                int res;
                if (st == null)
                    res = SolFSErrorCode.errInvalidParameter;
                else
                {
                    retValue = (*(StorageStruct*)st).AutoCompact;
                    res = 0;
                }
                External.StorageCheck(res);
                return retValue;
            }
            set
            {
                int res;
                CheckClosed();
                if (m_Active)
                {
                    void* st = m_Storage; 
                    if (st == null)
                        res = SolFSErrorCode.errInvalidParameter;
                    else 
                    {
                        (*(StorageStruct*)st).AutoCompact = value;
                        res = 0;
                    }
                    External.StorageCheck(res);
                }
                m_AutoCompact = value;
            }
        }

        /// <summary>
        /// Cached only, and unlike StorageEncryption it can be changed while active.
        /// </summary>
        public SolFSCompression Compression
        {
            get { return m_Compression; }
            set
            {
                CheckClosed();
                m_Compression = value;
            }
        }

        /// <summary>
        /// Stored as uint, so a negative value survives the round trip: -1 is kept as 0xFFFFFFFF
        /// and read back as -1.
        /// </summary>
        public int CompressionLevel
        {
            get { return (int)m_CompressionLevel; }
            set
            {
                CheckClosed();
                m_CompressionLevel = (uint)value;
            }
        }

        /// <summary>
        /// The setter skips CheckNotActive, unlike StorageEncryption, so it can change while a
        /// storage is open.
        /// </summary>
        public SolFSEncryption FilesEncryption
        {
            get { return m_FilesEncryption; }
            set
            {
                CheckClosed();
                m_FilesEncryption = value;
            }
        }

        /// <summary>
        /// Can only be changed after CheckNotActive, like the other settings used when a storage is
        /// created or opened.
        /// </summary>
        public SolFSEncryption StorageEncryption
        {
            get { return m_StorageEncryption; }
            set
            {
                CheckClosed();
                CheckNotActive();
                m_StorageEncryption = value;
            }
        }

        /// <summary>
        /// Null is stored as an empty string, so the getter never returns null. Clone returns the
        /// same string instance.
        /// </summary>
        public String FileName
        {
            get { return m_FileName; }

            set
            {
                CheckClosed();
                CheckNotActive();
                if (value != null)
                    m_FileName = (string)value.Clone();
                else
                    m_FileName = string.Empty;
            }
        }

        /// <summary>
        /// Reads the native OLE Automation date and converts it to local time. With a null handle,
        /// StorageCheck receives errInvalidParameter and localValue remains 0.0. Only CheckActive
        /// is called here, not CheckClosed.
        /// </summary>
        unsafe public DateTime LastAccessTime
        {
            get
            {
                CheckActive();
                void* st = m_Storage; 
                double localValue = 0.0;
                int res;
                if (st == null)
                    res = SolFSErrorCode.errInvalidParameter;
                else
                {
                    localValue = (*(StorageStruct*)st).LastAccessTime;
                    res = 0;
                }
                External.StorageCheck(res);
                return DateTime.FromOADate(localValue).ToLocalTime();
            }
        }

        /// <summary>
        /// Same conversion as LastAccessTime, applied to the native LastWriteTime field.
        /// </summary>
        unsafe public DateTime LastWriteTime
        {
            get
            {
                CheckActive();
                void* st = m_Storage; 
                double localValue = 0.0;
                int res;
                if (st == null)
                    res = SolFSErrorCode.errInvalidParameter;
                else
                {
                    localValue = (*(StorageStruct*)st).LastWriteTime;
                    res = 0;
                }
                External.StorageCheck(res);
                return DateTime.FromOADate(localValue).ToLocalTime();
            }
        }

        /// <summary>
        /// Null becomes an empty string, and changes go through CheckClosed and CheckNotActive.
        /// </summary>
        public String Logo
        {
            get { return m_Logo; }
            set
            {
                CheckClosed();
                CheckNotActive();
                if (value != null)
                    m_Logo = (string)value.Clone();
                else
                    m_Logo = string.Empty;
            }
        }

        /// <summary>
        /// Cast to uint on assignment, so a negative value wraps. CheckAndRepair later passes it
        /// back as an int.
        /// </summary>
        public int PageSize { get { return (int)m_PageSize; } set { CheckClosed(); CheckNotActive(); m_PageSize = (uint)value; } }

        /// <summary>
        /// Null becomes an empty string. The setter skips CheckNotActive, so it may change while
        /// active.
        /// </summary>
        public string FilesPassword 
        { 
            get { return m_FilesPassword; } 

            set 
            { 
                CheckClosed();
                if (value != null)
                    m_FilesPassword = (string)value.Clone();
                else
                    m_FilesPassword = string.Empty;
            } 
        }

        /// <summary>
        /// Null becomes an empty string. CheckAndRepair passes this cached value to the native
        /// call.
        /// </summary>
        public string StoragePassword 
        { 
            get { return m_StoragePassword; }

            set
            {
                CheckClosed();
                CheckNotActive();
                if (value != null)
                    m_StoragePassword = (string)value.Clone();
                else
                    m_StoragePassword = string.Empty;
            }
        }

        /// <summary>
        /// The setter calls CheckNotActive. The path helpers read the field on every call, so a
        /// change takes effect in them immediately.
        /// </summary>
        public char PathSeparator
        {
            [return: MarshalAs(UnmanagedType.U2)]
            get { return m_PathSeparator; }
            [param: MarshalAs(UnmanagedType.U2)]
            set
            {
                CheckClosed();
                CheckNotActive();
                m_PathSeparator = value;
            }
        }

        /// <summary>
        /// The getter does not return m_ReadOnly. While active, it reads the native flag, reporting
        /// errStorageNotActive when LastGrowPageCount is 0. While inactive, it returns false even
        /// if ReadOnly was set. The setter changes only the cache.
        /// </summary>
        unsafe public virtual bool ReadOnly
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get 
             { 
                int res;
                Boolean result = false;
                    CheckClosed();
                    if (m_Active)
                    {
                        void* st = m_Storage; 
                        if (st == null)
                            res = SolFSErrorCode.errInvalidParameter;
                        else
                        {
                            res = 0;
                            if ((*(StorageStruct*)st).LastGrowPageCount == 0)
                                res = SolFSErrorCode.errStorageNotActive;
                            else
                                result = (*(StorageStruct*)st).ReadOnly != 0;
                        }
                        External.StorageCheck(res);
                    }

                    return result;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set { CheckClosed(); CheckNotActive(); m_ReadOnly = value; }
        }

        /// <summary>
        /// Cached flag; the setter calls CheckClosed and CheckNotActive.
        /// </summary>
        public Boolean UseAccessTime
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_UseAccessTime; }

            [param: MarshalAs(UnmanagedType.U1)]
            set { CheckClosed(); CheckNotActive(); m_UseAccessTime = value; }
        }

        /// <summary>
        /// Cached flag; the constructors also set it directly after Init.
        /// </summary>
        public Boolean UseTransactions
        {
            [return: MarshalAs(UnmanagedType.U1)]
             get { return m_UseTransactions; }

            [param: MarshalAs(UnmanagedType.U1)]
            set { CheckClosed(); CheckNotActive(); m_UseTransactions = value; }
        }

        /// <summary>
        /// Each file callback setter calls CheckNotActive before replacing its field; the getters
        /// return the field unchanged.
        /// </summary>
        public SolFSCreateFileEvent OnFileCreate
        {
            get { return FOnCreateFile; }
            set { CheckNotActive(); FOnCreateFile = value; }
        }

        public SolFSOpenFileEvent OnFileOpen
        {
            get { return FOnOpenFile; }
            set { CheckNotActive(); FOnOpenFile = value; }
        }

        public SolFSCloseFileEvent OnFileClose
        {
            get { return FOnCloseFile; }
            set { CheckNotActive(); FOnCloseFile = value; }
        }

        public SolFSFlushFileEvent OnFileFlush
        {
            get { return FOnFlushFile; }
            set { CheckNotActive(); FOnFlushFile = value; }
        }

        public SolFSDeleteFileEvent OnFileDelete
        {
            get { return FOnDeleteFile; }
            set { CheckNotActive(); FOnDeleteFile = value; }
        }

        public SolFSGetFileSizeEvent OnFileGetSize
        {
            get { return FOnGetFileSize; }
            set { CheckNotActive(); FOnGetFileSize = value; }
        }

        public SolFSSetFileSizeEvent OnFileSetSize
        {
            get { return FOnSetFileSize; }
            set { CheckNotActive(); FOnSetFileSize = value; }
        }

        public SolFSSeekFileEvent OnFileSeek
        {
            get { return FOnSeekFile; }
            set { CheckNotActive(); FOnSeekFile = value; }
        }

        public SolFSReadFileEvent OnFileRead
        {
            set { CheckNotActive(); FOnReadFile = value; }
            get { return FOnReadFile; }
        }

        public SolFSWriteFileEvent OnFileWrite
        {
            get { return FOnWriteFile; }
            set { CheckNotActive(); FOnWriteFile = value; }
        }

        /// <summary>
        /// The hash and encryption callback setters also call CheckNotActive before assigning.
        /// </summary>
        public SolFSCalculateHashEvent OnHashCalculate
        {
            get { return FOnCalculateHash; }
            set { CheckNotActive(); FOnCalculateHash = value; }
        }

        public SolFSValidateHashEvent OnHashValidate
        {
            get { return FOnValidateHash; }
            set { CheckNotActive(); FOnValidateHash = value; }
        }

        public SolFSCryptDataEvent OnDataEncrypt
        {
            get { return FOnEncryptData; }
            set { CheckNotActive(); FOnEncryptData = value; }
        }

        public SolFSCryptDataEvent OnDataDecrypt
        {
            get { return FOnDecryptData; }
            set { CheckNotActive(); FOnDecryptData = value; }
        }

        /// <summary>
        /// The compression callback setters follow the same CheckNotActive rule.
        /// </summary>
        public SolFSCompressDataEvent OnDataCompress
        {
            get { return FOnCompressData; }
            set { CheckNotActive(); FOnCompressData = value; }
        }

        public SolFSDecompressDataEvent OnDataDecompress
        {
            get { return FOnDecompressData; }
            set { CheckNotActive(); FOnDecompressData = value; }
        }

        /// <summary>
        /// The only callback that can be replaced without CheckNotActive.
        /// </summary>
        public SolFSProgressEvent OnProgress
        {
            get { return FOnProgress; }
            set { FOnProgress = value; }
        }

        /// <summary>
        /// Raw native pointer, null when no storage is open. It stays owned by this object, and
        /// Close may release it while a caller still holds the copy.
        /// </summary>
        unsafe public void* getHandle()
        {
            return m_Storage;
        }


        #endregion

        /// <summary>
        /// Removes this object from the finalization queue, then calls Dispose(false), the disposal
        /// path that does not release managed resources.
        /// </summary>
        public void SuppressFinalizeAndDispose()
        {
            GC.SuppressFinalize(this);
            Dispose(false);
        }

    }
}
