/*
 * Callback signature that checks a buffer against a hash buffer and returns a Valid flag and a
 * status code by reference.
 */
namespace SolFS
{
	public delegate void SolFSValidateHashEvent(SolFSStorage Sender, byte[] buffer, byte[] hashBuffer, ref bool Valid, ref int Result);
}
