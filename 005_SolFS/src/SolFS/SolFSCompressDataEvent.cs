/*
 * Callback signature taking input and output byte arrays and a compression level, and returning
 * the output size and a status by reference.
 */
namespace SolFS
{
	public delegate void SolFSCompressDataEvent(SolFSStorage Sender, byte[] inData, byte[] outData, ref int OutSize, uint CompressionLevel, ref int Result);
}
