/*
 * Callback signature for flushing a file handle, reporting the status code through the ref Result.
 */
namespace SolFS
{
	public delegate void SolFSFlushFileEvent(SolFSStorage Sender, uint FileHandle, ref int Result);
}
