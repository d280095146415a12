/*
 * Callback signature that receives a data buffer and a hash buffer and reports a status code
 * through the ref Result.
 */
namespace SolFS
{
	public delegate void SolFSCalculateHashEvent(SolFSStorage Sender, byte[] buffer, byte[] hashBuffer, ref int Result);
}
