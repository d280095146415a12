/*
 * Format option flags, typed as int unlike the uint flag groups; ffFastFormat is bit 0.
 */
namespace SolFS
{
	public struct SolFSFormatFlag
	{
		public const int ffFastFormat = 1;
	}
}
