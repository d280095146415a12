/*
 * Callback signature for closing a file handle; both the handle and the status code are passed by
 * reference.
 */
namespace SolFS
{
	public delegate void SolFSCloseFileEvent(SolFSStorage Sender, ref uint FileHandle, ref int Result);
}
