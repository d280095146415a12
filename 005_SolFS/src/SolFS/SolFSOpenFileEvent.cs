/*
 * Callback signature for opening a file by name; the handle and the ReadOnly flag come back by
 * reference, and IsJournalFile is marshaled as one byte.
 */
using System.Runtime.InteropServices;

namespace SolFS
{
	public delegate void SolFSOpenFileEvent(SolFSStorage Sender, string FileName, ref uint FileHandle, ref bool ReadOnly, [MarshalAs(UnmanagedType.U1)] bool IsJournalFile, ref int Result);
}
