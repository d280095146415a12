/*
 * Callback signature passing a key, a data array, an object ID and a page index, and reporting
 * status through Result.
 */
namespace SolFS
{
	public delegate void SolFSCryptDataEvent(SolFSStorage Sender, byte[] key, byte[] data, uint ObjectID, uint PageIndex, ref int Result);
}
