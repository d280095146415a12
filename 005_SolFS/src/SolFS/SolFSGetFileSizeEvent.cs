/*
 * Callback signature returning a handle's size as an unsigned 64-bit value and a status, both by
 * reference.
 */
namespace SolFS
{
	public delegate void SolFSGetFileSizeEvent(SolFSStorage Sender, uint FileHandle, ref ulong Size, ref int Result);
}
