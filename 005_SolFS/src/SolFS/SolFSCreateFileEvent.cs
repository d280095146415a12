/*
 * Callback signature for creating a file by name that returns a handle by reference; both bool
 * flags are marshaled as one-byte values.
 */
using System.Runtime.InteropServices;

namespace SolFS
{
	public delegate void SolFSCreateFileEvent(SolFSStorage Sender, string FileName, ref uint FileHandle, [MarshalAs(UnmanagedType.U1)] bool Overwrite, [MarshalAs(UnmanagedType.U1)] bool IsJournalFile, ref int Result);
}
