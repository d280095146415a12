/*
 * Callback signature that fills an output array from an input array and returns the output size
 * and a status by reference.
 */
namespace SolFS
{
	public delegate void SolFSDecompressDataEvent(SolFSStorage Sender, byte[] inData, byte[] outData, ref int OutSize, ref int Result);
}
