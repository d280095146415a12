/*
 * Find-file option bits that combine with OR; ffEmulateFAT uses bit 15 (32768), well above the low
 * bits 1, 2 and 4.
 */
namespace SolFS
{
	public struct SolFSFindFileFlag
	{
		public const uint ffNeedFullName = 1u;

		public const uint ffNeedFileTimes = 2u;

		public const uint ffNeedFileSize = 4u;

		public const uint ffEmulateFAT = 32768u;
	}
}
