/*
 * Tag value types with non-sequential numbers: tvtAnsiString is 100, apart from the others at 1 to
 * 4.
 */
using System.Runtime.CompilerServices;

namespace SolFS
{
	public enum SolFSTagValueType
	{
		tvtAnsiString = 100,
		tvtNumber = 4,
		tvtDateTime = 3,
		tvtString = 2,
		tvtBoolean = 1
	}
}
