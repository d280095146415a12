/*
 * Storage open modes numbered 0 to 3: create-new, create-always, open-existing and open-always.
 */
using System.Runtime.CompilerServices;

namespace SolFS
{
	public enum StorageOpenMode
	{
		somCreateNew = 0,
		somCreateAlways = 1,
		somOpenExisting = 2,
		somOpenAlways = 3
	}
}
