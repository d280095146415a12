/*
 * Holds one query-search flag, value 1, for recursing into subdirectories.
 */
namespace SolFS
{
	public struct SolFSFindByQueryFlag
	{
		public const uint fqfRecurseSubdirectories = 1u;
	}
}
