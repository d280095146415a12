/*
 * Compression modes as integer values, with crUnknown at -1 below crNoCompression at 0.
 */
using System.Runtime.CompilerServices;

namespace SolFS
{
	public enum SolFSCompression
	{
		crUnknown = -1,
		crNoCompression = 0,
		crDefault = 1,
		crCustom = 2,
		crZLib = 3,
		crRLE = 4
	}
}
