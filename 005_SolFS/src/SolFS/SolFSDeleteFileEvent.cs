/*
 * Callback signature for deleting a file by name, reporting the status code through the ref
 * Result.
 */
namespace SolFS
{
	public delegate void SolFSDeleteFileEvent(SolFSStorage Sender, string FileName, ref int Result);
}
