/*
 * Wraps an object whose single method removes itself from garbage-collector finalization.
 */
using System;
using System.Security.Permissions;
using System.Runtime.ConstrainedExecution;

namespace SolFS
{
	public class SolFSInit
	{
		public SolFSInit()
		{
		}

		public void SuppressFinalize()
		{		
				GC.SuppressFinalize(this);
		}
	}
}
