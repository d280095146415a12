/*
 * Wraps one native storage handle. Create, Open(string) and OpenReadOnly store the name and
 * options on the instance and then call Open(mode), which creates or opens the native storage
 * under m_Lock, applies or checks the password, copies the instance settings into the native
 * structure and registers the instance in Storages. Every file-level method first requires the
 * storage to be not closed and active. It then pins its string arguments, passes m_Storage to the
 * matching External call and hands the result code to External.StorageCheck. Native times arrive
 * as OLE Automation doubles and are returned as local DateTime values. The Find methods copy a
 * native search record into and out of StorageSearch.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using SolFS.Internal;

namespace SolFS
{
    public partial class SolFSStorage
    {
        /// <summary>
        /// Each guard passes one fixed error code to External.StorageCheck when its flag forbids
        /// the call. Open(mode) uses CheckClosed and CheckNotActive. The file methods use
        /// CheckClosed and then CheckActive.
        /// </summary>
        protected void CheckClosed()
        {
            if (m_Closed) External.StorageCheck(SolFSErrorCode.errHandleClosed);
        }

        protected void CheckActive()
        {
            if (!m_Active) External.StorageCheck(SolFSErrorCode.errStorageNotActive);
        }

        protected void CheckNotActive()
        {
            if (m_Active) External.StorageCheck(SolFSErrorCode.errStorageActive);
        }

        protected void CheckCB()
        {
            if (!IsCB()) External.StorageCheck(SolFSErrorCode.errInvalidParameter);
        }

        // The stand-in engine keeps a storage in a file of its own only: no storage through file callbacks.
        protected void CreateCB(string fileName, bool overwrite, int pageSize, string logo)
        {
            FileName = fileName;
            External.StorageCheck(SolFSErrorCode.errNotImplemented);
        }

        protected void OpenCB(string fileName)
        {
            FileName = fileName;
            External.StorageCheck(SolFSErrorCode.errNotImplemented);
        }

        /// <summary>
        /// Undoes the registration made by Open(mode). Resetting thisHashInt to -1 makes a second
        /// call do nothing and lets a later Open register the instance under a new key.
        /// </summary>
        protected void DeleteFromList()
        {
            if (thisHashInt != -1) Storages.Remove(thisHashInt);
            thisHashInt = -1;
        }

        protected override void Dispose(bool disposing)
        {
            if (!m_Closed) FinalClose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Open(mode) takes no file name, page size or logo, so these are stored on the instance
        /// first. overwrite=true maps to somCreateAlways, which lets the native create replace an
        /// existing storage. overwrite=false maps to somCreateNew.
        /// </summary>
        public void Create(string fileName, [MarshalAs(UnmanagedType.U1)] bool overwrite, int pageSize, string logo)
        {
            FileName = fileName;
            PageSize = pageSize;
            Logo = logo;
            Open(overwrite ? StorageOpenMode.somCreateAlways : StorageOpenMode.somCreateNew);
        }

        public void Open(string fileName)
        {
            FileName = fileName;
            Open(StorageOpenMode.somOpenExisting);
        }

        /// <summary>
        /// The flag is set before Open so that the non-create branch of Open(mode) calls
        /// StorageOpenReadOnly. Nothing here resets it afterwards.
        /// </summary>
        public void OpenReadOnly(string fileName)
        {
            m_ReadOnly = true;
            Open(fileName);
        }

        unsafe public void Open(StorageOpenMode mode)
        {
            // Opening an already active instance is rejected before the mutex is taken.
            CheckClosed();
            CheckNotActive();
            m_Lock.WaitOne();
            try
            {
                void* st = null;
                int res;
                // The mode decides between native create and open. somCreateNew and
                // somCreateAlways always create. somOpenAlways creates only when no file exists at
                // m_FileName and otherwise opens it.
                bool create = mode == StorageOpenMode.somCreateNew || mode == StorageOpenMode.somCreateAlways || (mode == StorageOpenMode.somOpenAlways && !File.Exists(m_FileName));
                bool valid = true;
                uint encryption;
                // An empty logo is pinned as a null pointer rather than as an empty string.
                fixed (char* name = m_FileName, logo = m_Logo.Length > 0 ? m_Logo : null, pw = m_StoragePassword)
                {
                    if (create)
                        res = External.StorageCreate(name, mode == StorageOpenMode.somCreateAlways, m_PageSize, logo, &st, m_PathSeparator, m_UseTransactions, m_UseAccessTime);
                    else if (m_ReadOnly)
                        res = External.StorageOpenReadOnly(name, &st, m_PathSeparator, m_UseTransactions, m_UseAccessTime);
                    else
                        res = External.StorageOpen(name, &st, m_PathSeparator, m_UseTransactions, m_UseAccessTime);
                    // A storage that has just been created gets its encryption and password set.
                    // An existing one has the password checked instead, which reports through
                    // valid.
                    if (res == 0)
                        res = create ? External.StorageSetEncryption(st, (uint)m_StorageEncryption, null, 0, pw, (uint)m_StoragePassword.Length)
                            : External.StorageCheckPassword(st, pw, (uint)m_StoragePassword.Length, &valid, &encryption);
                }
                // A successful native call with a rejected password is turned into
                // errInvalidPassword, so it takes the same failure path as a native error.
                if (res == 0 && !valid) res = SolFSErrorCode.errInvalidPassword;
                // When any step after the native open fails, the handle obtained so far is closed
                // so it is not left open.
                if (res != 0 && st != null) External.StorageClose(st);
                External.StorageCheck(res);
                // Case sensitivity, auto-compact, buffering and the maximum transaction size are
                // applied to the native structure only after open and password both succeeded.
                // m_Buffering is narrowed to short here.
                External.StorageSetCaseSensitive(st, m_CaseSensitive);
                (*(StorageStruct*)st).AutoCompact = m_AutoCompact;
                (*(StorageStruct*)st).BufferSize = (short)m_Buffering;
                (*(StorageStruct*)st).MaxTransactionSize = m_MaxTransactionSize;
                // m_Storage and m_Active are set last, so a failed open leaves the instance
                // inactive.
                m_Storage = st;
                m_Active = true;
                // The instance is registered only on its first successful open. StorageCurHash++
                // hands out a new key each time, so instances never share a key. Reopening after a
                // close keeps the old key unless DeleteFromList ran.
                if (thisHashInt == -1)
                {
                    thisHashInt = StorageCurHash++;
                    Storages[thisHashInt] = this;
                }
            }
            finally { m_Lock.ReleaseMutex(); }
        }

        /// <summary>
        /// A static check on a file path that needs no open instance. It returns true only when the
        /// native validation reports 0.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public static bool IsSolFSStorage(string fileName)
        {
            fixed (char* name = fileName)
                return External.StorageIsValidStorage(name) == 0;
        }

        /// <summary>
        /// A null password pins as a null pointer, and `?? ""` makes its length 0 instead of
        /// throwing.
        /// </summary>
        unsafe public static void CheckAndRepair(string fileName, int pageSize, int flags, string password)
        {
            fixed (char* name = fileName, pw = password)
                External.StorageCheck(External.StorageCheckAndRepair(name, (uint)pageSize, (uint)flags, pw, (uint)(password ?? "").Length));
        }

        unsafe public int GetFileAttributes(string fileName)
        {
            CheckClosed(); CheckActive();
            uint attributes;
            fixed (char* name = fileName)
                External.StorageCheck(External.StorageGetFileAttributes(m_Storage, name, &attributes));
            // The native unsigned attribute bits are reinterpreted as an int.
            return (int)attributes;
        }

        unsafe public void MoveFile(string oldFileName, string newFileName)
        {
            CheckClosed(); CheckActive();
            fixed (char* oldName = oldFileName, newName = newFileName)
                External.StorageCheck(External.StorageMoveFile(m_Storage, oldName, newName));
        }

        unsafe public DateTime GetFileCreationTime(string fileName)
        {
            CheckClosed(); CheckActive();
            double value;
            fixed (char* name = fileName)
                External.StorageCheck(External.StorageGetFileCreationTime(m_Storage, name, &value));
            // FromOADate yields an unspecified-kind DateTime, which ToLocalTime treats as UTC
            // before converting it to local time.
            return DateTime.FromOADate(value).ToLocalTime();
        }

        unsafe public DateTime GetFileModificationTime(string fileName)
        {
            CheckClosed(); CheckActive();
            double value;
            fixed (char* name = fileName)
                External.StorageCheck(External.StorageGetFileModificationTime(m_Storage, name, &value));
            return DateTime.FromOADate(value).ToLocalTime();
        }

        unsafe public DateTime GetFileLastAccessTime(string fileName)
        {
            CheckClosed(); CheckActive();
            double value;
            fixed (char* name = fileName)
                External.StorageCheck(External.StorageGetFileLastAccessTime(m_Storage, name, &value));
            return DateTime.FromOADate(value).ToLocalTime();
        }

        /// <summary>
        /// Uses two native calls. The first reports the tag size, the array is allocated at that
        /// size, and the second fills it, possibly updating size.
        /// </summary>
        unsafe public byte[] GetFileTag(string fileName, int TagID)
        {
            CheckClosed(); CheckActive();
            bool exists;
            uint size;
            fixed (char* name = fileName)
            {
                External.StorageCheck(External.StorageGetFileTagInfo(m_Storage, name, (ushort)TagID, &exists, &size));
                byte[] data = new byte[size];
                fixed (byte* d = data)
                    External.StorageCheck(External.StorageGetFileTag(m_Storage, name, (ushort)TagID, d, &size));
                return data;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public bool GetFileTagAsBool(string fileName, string tagName, int tagID)
        {
            CheckClosed(); CheckActive();
            bool value;
            fixed (char* name = fileName, tag = tagName)
                External.StorageCheck(External.StorageGetFileTagAsBool(m_Storage, name, tag, (ushort)tagID, &value));
            return value;
        }

        unsafe public long GetFileTagAsNumber(string fileName, string tagName, int tagID)
        {
            CheckClosed(); CheckActive();
            long value;
            fixed (char* name = fileName, tag = tagName)
                External.StorageCheck(External.StorageGetFileTagAsNumber(m_Storage, name, tag, (ushort)tagID, &value));
            return value;
        }

        unsafe public DateTime GetFileTagAsDateTime(string fileName, string tagName, int tagID)
        {
            CheckClosed(); CheckActive();
            double value;
            fixed (char* name = fileName, tag = tagName)
                External.StorageCheck(External.StorageGetFileTagAsDateTime(m_Storage, name, tag, (ushort)tagID, &value));
            return DateTime.FromOADate(value).ToLocalTime();
        }

        unsafe public string GetFileTagAsString(string fileName, string tagName, int tagID)
        {
            CheckClosed(); CheckActive();
            char* value;
            fixed (char* name = fileName, tag = tagName)
                External.StorageCheck(External.StorageGetFileTagAsString(m_Storage, name, tag, (ushort)tagID, &value));
            // The native side returns a string buffer it allocated. It is copied into a managed
            // string and then released with External.free in the finally block, even if the copy
            // throws.
            try { return new string(value); }
            finally { External.free(value); }
        }

        unsafe public string GetFileTagAsAnsiString(string fileName, string tagName, int tagID)
        {
            CheckClosed(); CheckActive();
            byte* value;
            fixed (char* name = fileName, tag = tagName)
                External.StorageCheck(External.StorageGetFileTagAsAnsiString(m_Storage, name, tag, (ushort)tagID, &value));
            // Same copy-then-free pattern as the wide version, but the buffer is read as an ANSI
            // string.
            try { return Marshal.PtrToStringAnsi((IntPtr)value); }
            finally { External.free(value); }
        }

        /// <summary>
        /// Returns false when the native search reports errNoMoreFiles. Otherwise it fills search,
        /// whose SearchHandle must be passed back to FindNext and FindClose.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public bool FindFirst(ref StorageSearch search, string mask, uint attributes)
        {
            CheckClosed(); CheckActive();
            StorageSearchStruct s;
            int res;
            fixed (char* m = mask)
                res = External.StorageFindFirst(m_Storage, &s, m, attributes);
            return FindResult(ref search, &s, res);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public bool FindNext(ref StorageSearch search)
        {
            CheckClosed(); CheckActive();
            StorageSearchStruct s;
            // The native call needs the search state, including its handle, so the managed record
            // is converted back into a native struct first.
            StorageSearch.StorageSearch2TStorageSearch(search, &s);
            return FindResult(ref search, &s, External.StorageFindNext(m_Storage, &s));
        }

        unsafe public void FindClose(ref StorageSearch search)
        {
            CheckClosed(); CheckActive();
            StorageSearchStruct s;
            StorageSearch.StorageSearch2TStorageSearch(search, &s);
            External.StorageCheck(External.StorageFindClose(m_Storage, &s));
            // After the native close, the record is reset so its stale handle is not reused.
            StorageSearch.Init(ref search);
        }

        unsafe bool FindResult(ref StorageSearch search, StorageSearchStruct* s, int res)
        {
            // errNoMoreFiles ends a search without error and leaves search unchanged. Any other
            // nonzero code goes to StorageCheck.
            if (res == SolFSErrorCode.errNoMoreFiles)
                return false;
            External.StorageCheck(res);
            search.SearchHandle = (void*)s->SearchHandle;
            // The names are copied out of native memory into managed strings, so search does not
            // keep pointers into the native struct.
            search.FullName = new string((char*)s->FullName);
            search.FileName = new string((char*)s->FileName);
            search.Attributes = s->Attributes;
            search.Creation = DateTime.FromOADate(s->Creation).ToLocalTime();
            search.Modification = DateTime.FromOADate(s->Modification).ToLocalTime();
            search.LastAccess = DateTime.FromOADate(s->LastAccess).ToLocalTime();
            search.FileSize = s->FileSize;
            return true;
        }
    }
}
