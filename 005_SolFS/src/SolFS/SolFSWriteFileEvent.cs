/*
 * Callback signature passing a handle, a buffer and a byte Count to write, and reporting status
 * through Result.
 */
namespace SolFS
{
	public delegate void SolFSWriteFileEvent(SolFSStorage Sender, uint FileHandle, byte[] buffer, uint Count, ref int Result);
}
