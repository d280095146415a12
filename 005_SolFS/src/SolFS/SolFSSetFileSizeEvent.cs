/*
 * Callback signature for setting a handle's size to an unsigned 64-bit NewSize, reporting status
 * through Result.
 */
namespace SolFS
{
	public delegate void SolFSSetFileSizeEvent(SolFSStorage Sender, uint FileHandle, ulong NewSize, ref int Result);
}
