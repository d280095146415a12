/*
 * Callback signature passing a handle, a buffer and a byte Count, and reporting status through
 * Result.
 */
namespace SolFS
{
	public delegate void SolFSReadFileEvent(SolFSStorage Sender, uint FileHandle, byte[] buffer, uint Count, ref int Result);
}
