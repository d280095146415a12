/*
 * Pairs a public byte buffer with a FileStream as plain fields, without behavior.
 */
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.IO;

using SolFS;

public class StreamHelper
{
	public byte[] m_Buffer;
	public System.IO.FileStream m_Stream;
}
