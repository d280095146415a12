/*
 * Exposes a file inside a SolFSStorage as a seekable .NET Stream backed by a native stream
 * pointer. The named-file constructors hand all setup to InternalCreate. The pointer constructor
 * wraps an existing native stream and allocates a 64 KiB unmanaged buffer. Flush and the property
 * getters call CheckClosed first. Close releases the native file and the buffer, and it nulls the
 * storage and stream references.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
namespace SolFS
{
	public partial class SolFSStream : Stream
	{
		private SolFSStorage m_Storage;

		private bool m_CanRead;

		private bool m_CanWrite;

		private bool m_Closed;

		private long m_Position;

		/// <summary>
		/// Native stream handle that Flush and Close pass to native calls; Close sets it to null.
		/// </summary>
		private unsafe void* m_Stream;

		private int m_BufferSize;

		/// <summary>
		/// Unmanaged buffer from malloc. Close frees it and then nulls it so it is freed only once.
		/// </summary>
		private unsafe byte* m_Buffer;

		private Mutex m_Lock;

		public SolFSStream(SolFSStorage storage, string fileName, [MarshalAs(UnmanagedType.U1)] bool createNew, [MarshalAs(UnmanagedType.U1)] bool readEnabled, [MarshalAs(UnmanagedType.U1)] bool writeEnabled, [MarshalAs(UnmanagedType.U1)] bool shareDenyRead, [MarshalAs(UnmanagedType.U1)] bool shareDenyWrite, string password, SolFSEncryption encryption, int reserved)
		{
			// createNew is passed in three places, once negated, so the create and open flags
			// always hold opposite values.
			InternalCreate(storage, fileName, createNew, !createNew, createNew, readEnabled, writeEnabled, shareDenyRead, shareDenyWrite, password, (uint)encryption, reserved, storage.Compression, (uint)storage.CompressionLevel, 16);
		}

		public SolFSStream(SolFSStorage storage, string fileName, [MarshalAs(UnmanagedType.U1)] bool createNew, [MarshalAs(UnmanagedType.U1)] bool readEnabled, [MarshalAs(UnmanagedType.U1)] bool writeEnabled, [MarshalAs(UnmanagedType.U1)] bool shareDenyRead, [MarshalAs(UnmanagedType.U1)] bool shareDenyWrite, string password, SolFSEncryption encryption, int reserved, SolFSCompression compression, int compressionLevel, short pagesPerCluster)
		{
			// These casts wrap negative values: a compressionLevel of -1 becomes 4294967295, and a
			// pagesPerCluster of -1 becomes 65535.
			InternalCreate(storage, fileName, createNew, !createNew, createNew, readEnabled, writeEnabled, shareDenyRead, shareDenyWrite, password, (uint)encryption, reserved, compression, (uint)compressionLevel, (ushort)pagesPerCluster);
		}

		public SolFSStream(SolFSStorage storage, string fileName)
		{
			// Opens with every access and sharing flag true, takes the password, encryption and
			// compression settings from the storage, and uses 16 pages per cluster.
			InternalCreate(storage, fileName, true, true, true, true, true, true, true, storage.FilesPassword, (uint)storage.FilesEncryption, 0, storage.Compression, (uint)storage.CompressionLevel, 16);
		}

		public unsafe SolFSStream(SolFSStorage storage, void* stream)
		{
			m_Storage = storage;
			m_Closed = false;
			m_Position = 0L;
			m_CanRead = true;
			m_CanWrite = true;
			m_Stream = stream;
			m_BufferSize = 65536;
			// Allocates 65536 bytes. The pointer is stored before the null check, and a failed
			// allocation throws OutOfMemoryException.
			void* buffer = malloc((uint)m_BufferSize);
			m_Buffer = (byte*)buffer;
			if (buffer == null)
			{
				throw new OutOfMemoryException();
			}
		}

		public override unsafe void Flush()
		{
			CheckClosed();
			void* stream = m_Stream;
			// With no native pointer, Flush reports errInvalidParameter instead of calling the
			// native flush, and StorageCheck then handles that code.
			int res = ((stream == null) ? SolFSErrorCode.errInvalidParameter : TStorageFileHandlerFlush((StorageFileHandlerStruct*)stream, 0u));
			StorageCheck(res);
		}

		public override unsafe void Close()
		{
			if (!m_Closed)
			{
				SolFSStorage storage = m_Storage;
				int res = 0;
				// Skips the native close when the storage is null, closed or inactive; res stays 0
				// in that case, so no error is raised.
				if (storage != null && !storage.Closed && storage.Active)
				{
					res = StorageCloseFile(m_Stream);
				}
				m_Storage = null;
				m_Stream = null;
				byte* buffer = m_Buffer;
				if (buffer != null)
				{
					free(buffer);
					m_Buffer = null;
				}
				m_Closed = true;
				// The error check comes last, so a failed native close still clears the
				// references, frees the buffer and marks the stream closed. A repeated Close then
				// does nothing.
				StorageCheck(res);
			}
		}

		public override bool CanRead
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CheckClosed();
				return m_CanRead;
			}
		}

		public override bool CanSeek
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CheckClosed();
				// Reports seeking as supported whenever the stream is open.
				return true;
			}
		}

		public override bool CanWrite
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CheckClosed();
				return m_CanWrite;
			}
		}

		public override long Position
		{
			get
			{
				CheckClosed();
				return m_Position;
			}
			set
			{
				// Setting Position is an absolute seek, so it uses Seek's validation and errors.
				Seek(value, SeekOrigin.Begin);
			}
		}
	}
}
