// Stand-in for the SolFS storage engine's native core (see README): the structures that the API
// reads, at the byte offsets of the 32-bit engine where the decompiled core shows them.
using System;
using System.Runtime.InteropServices;

namespace SolFS
{
    [StructLayout(LayoutKind.Explicit)]
    internal struct StorageStruct
    {
        [FieldOffset(0)] public int Handle;
        [FieldOffset(4)] public byte LastGrowPageCount; // non-zero while the storage is open
        [FieldOffset(5)] public byte ReadOnly;
        [FieldOffset(7)] public byte UseTransactions;
        [FieldOffset(8)] public byte UseAccessTime;
        [FieldOffset(10)] public char PathSeparator;
        [FieldOffset(12)] public byte CaseSensitive;
        [FieldOffset(44)] public uint AutoCompact;
        [FieldOffset(48)] public int MaxTransactionSize;
        [FieldOffset(56)] public double LastAccessTime;
        [FieldOffset(64)] public double LastWriteTime;
        [FieldOffset(704)] public short BufferSize;
    }

    internal struct StorageFileHandlerStruct
    {
        public int Handle;
    }

    // Offsets 0..47 as StorageSearch.StorageSearch2TStorageSearch writes them; the engine hands the
    // names back as full pointers at 48 and 56.
    [StructLayout(LayoutKind.Explicit, Size = 64)]
    public struct StorageSearchStruct
    {
        [FieldOffset(0)] public int SearchHandle;
        [FieldOffset(12)] public uint Attributes;
        [FieldOffset(16)] public double Creation;
        [FieldOffset(24)] public double Modification;
        [FieldOffset(32)] public double LastAccess;
        [FieldOffset(40)] public long FileSize;
        [FieldOffset(48)] public IntPtr FullName;
        [FieldOffset(56)] public IntPtr FileName;
    }
}
