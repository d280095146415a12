/*
 * Defines a search record, an error with an integer code, and a copy of the record into a native
 * StorageSearchStruct.
 */
using System;

namespace SolFS
{
	public struct StorageSearch
	{
		unsafe internal char* FullNameHolder;
		unsafe internal char* FileNameHolder;
		unsafe public void* SearchHandle;
		public string FullName;
		public string FileName;
		public uint Attributes;
		public DateTime Creation;
		public DateTime Modification;
		public DateTime LastAccess;
		public long FileSize;

		/// <summary>
		/// Resets only the handle, native name pointers and name strings; attributes, dates and
		/// size keep their values.
		/// </summary>
		unsafe public static void Init(ref StorageSearch value)
		{
			value.SearchHandle = null;
			value.FullNameHolder = null;
			value.FileNameHolder = null;
			value.FullName = null;
			value.FileName = null;
		}

		/// <summary>
		/// Pointers go to offsets 0, 4 and 8 as 32-bit ints, attributes to 12, dates as OLE
		/// Automation doubles to 16, 24 and 32, and size as 64-bit to 40.
		/// </summary>
		unsafe public static void StorageSearch2TStorageSearch(StorageSearch source, StorageSearchStruct* dest)
		{
			*((int*)dest) = (int)source.SearchHandle;
			*((int*)((byte*)dest + 12)) = (int)source.Attributes;
			*((double*)((byte*)dest + 16)) = source.Creation.ToOADate();
			*((double*)((byte*)dest + 24)) = source.Modification.ToOADate();
			*((double*)((byte*)dest + 32)) = source.LastAccess.ToOADate();
			*((int*)((byte*)dest + 8)) = (int)source.FileNameHolder;
			*((int*)((byte*)dest + 4)) = (int)source.FullNameHolder;
			*((long*)((byte*)dest + 40)) = source.FileSize;
		}
	}

	public class ESolFSError : Exception
	{
		protected int FErrorCode;

		public ESolFSError(string Message, int ErrorCode)
			:
		base(Message)
		{
			FErrorCode = ErrorCode;
		}

		public ESolFSError(string Message)
			:
		base(Message)
		{
			FErrorCode = -1;
		}

		public int ErrorCode
		{ get { return FErrorCode; } }
	}
}
