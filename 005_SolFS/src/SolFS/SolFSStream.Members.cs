/*
 * Exposes a file inside a SolFSStorage as a Stream. InternalCreate opens or creates the native
 * file and allocates a 64 KiB unmanaged transfer buffer. Read and Write move data between the
 * caller's array and the native file through that buffer in chunks no larger than it, advancing
 * m_Position. Seek and SetLength also keep m_Position in range.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace SolFS
{
	public partial class SolFSStream
	{
		private unsafe void InternalCreate(SolFSStorage storage, string fileName, bool createNew, bool openExisting, bool truncateExisting, bool readEnabled, bool writeEnabled, bool shareDenyRead, bool shareDenyWrite, string password, uint encryption, int reserved, SolFSCompression compression, uint compressionLevel, ushort pagesPerCluster)
		{
			void* file = null;
			fixed (char* name = fileName, pw = password)
			{
				uint pwLen = (uint)(password ?? "").Length;
				// createNew selects StorageCreateFileCompressed, which also receives openExisting
				// and truncateExisting. Otherwise StorageOpenFile is used. The instance fields are
				// set only after this call.
				StorageCheck(createNew
					? StorageCreateFileCompressed(storage.getHandle(), name, readEnabled, writeEnabled, shareDenyRead, shareDenyWrite, encryption, pw, pwLen, (uint)compression, compressionLevel, pagesPerCluster, &file, openExisting, truncateExisting)
					: StorageOpenFile(storage.getHandle(), name, readEnabled, writeEnabled, shareDenyRead, shareDenyWrite, pw, pwLen, &file));
			}
			m_Storage = storage;
			m_Closed = false;
			m_Position = 0L;
			m_CanRead = readEnabled;
			m_CanWrite = writeEnabled;
			m_Stream = file;
			m_Lock = new Mutex();
			m_BufferSize = 65536;
			m_Buffer = (byte*)malloc((uint)m_BufferSize);
		}

		private void CheckClosed()
		{
			if (m_Closed) StorageCheck(SolFSErrorCode.errHandleClosed);
		}

		public override unsafe long Length
		{
			get
			{
				CheckClosed();
				long size;
				StorageCheck(StorageGetFileSize(m_Stream, &size));
				return size;
			}
		}

		public override unsafe int Read(byte[] buffer, int offset, int count)
		{
			CheckClosed();
			int total = 0;
			while (total < count)
			{
				uint read;
				StorageCheck(StorageReadFile(m_Stream, m_Position, m_Buffer, (uint)Math.Min(count - total, m_BufferSize), &read));
				// A zero-byte read means end of file, so the loop stops and returns fewer bytes
				// than requested. For example, with count 100000 the reads are 65536 and then
				// 34464.
				if (read == 0) break;
				Marshal.Copy((IntPtr)m_Buffer, buffer, offset + total, (int)read);
				total += (int)read;
				m_Position += read;
			}
			return total;
		}

		public override unsafe void Write(byte[] buffer, int offset, int count)
		{
			CheckClosed();
			for (int done = 0; done < count;)
			{
				int chunk = Math.Min(count - done, m_BufferSize);
				Marshal.Copy(buffer, offset + done, (IntPtr)m_Buffer, chunk);
				StorageCheck(StorageWriteFile(m_Stream, m_Position, m_Buffer, (uint)chunk));
				done += chunk;
				m_Position += chunk;
			}
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			CheckClosed();
			// For example, SeekOrigin.End with offset -10 on a 100-byte file gives 90. Results
			// below 0 or past Length go to StorageCheck with errSeekBeyondEOF.
			long position = origin == SeekOrigin.Begin ? offset : origin == SeekOrigin.Current ? m_Position + offset : Length + offset;
			if (position < 0 || position > Length) StorageCheck(SolFSErrorCode.errSeekBeyondEOF);
			m_Position = position;
			return position;
		}

		public override unsafe void SetLength(long value)
		{
			CheckClosed();
			StorageCheck(StorageSetFileSize(m_Stream, (uint)value));
			// Shrinking the file pulls the position back to the new end.
			if (m_Position > value) m_Position = value;
		}
	}
}
