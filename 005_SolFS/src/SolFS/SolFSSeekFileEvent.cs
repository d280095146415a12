/*
 * Callback signature for seeking a handle by a signed 64-bit Offset from an Origin code, reporting
 * status through Result.
 */
namespace SolFS
{
	public delegate void SolFSSeekFileEvent(SolFSStorage Sender, uint FileHandle, long Offset, ushort Origin, ref int Result);
}
