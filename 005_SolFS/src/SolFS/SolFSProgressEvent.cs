/*
 * Progress callback passing an operation code with progress and total counts and a CanStop flag;
 * the handler can set Stop by reference.
 */
using System.Runtime.InteropServices;

namespace SolFS
{
	public delegate void SolFSProgressEvent(SolFSStorage Sender, uint Operation, uint Progress, uint Total, [MarshalAs(UnmanagedType.U1)] bool CanStop, ref bool Stop);
}
