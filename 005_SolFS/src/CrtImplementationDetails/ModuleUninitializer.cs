using System;
using System.Security;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Threading;
using System.Runtime.ConstrainedExecution;

namespace CrtImplementationDetails
{
	// only one instance executes for the entire appdomain - this class
	// implements a singleton
	internal class ModuleUninitializer : Stack
	{
		[SecuritySafeCritical]
		internal void AddHandler(System.EventHandler handler)
		{
			bool lockTaken = false;
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{ 
				RuntimeHelpers.PrepareConstrainedRegions();
				Monitor.Enter(@lock, ref lockTaken);
				System.Runtime.CompilerServices.RuntimeHelpers.PrepareDelegate(handler);
				this.Push(handler);
			} finally {
				if (lockTaken) {
					Monitor.Exit(@lock);
				}
			}
		}

		// initialization order here is very important:
		// 1. the @lock object must be created first
		// 2. the _ModuleUninitializer (this) object must be created
		[SecurityCritical]
		static ModuleUninitializer()
		{
			@lock = new object();
			_ModuleUninitializer = new ModuleUninitializer();
		}

		static object @lock;
		internal static ModuleUninitializer _ModuleUninitializer;

		[SecuritySafeCritical]
		private ModuleUninitializer() {
			// register the handler for the process on shutdown
			// as well as the unload of the appdomain
			System.EventHandler handler = new System.EventHandler(this.SingletonDomainUnload);
			AppDomain.CurrentDomain.DomainUnload += handler;
			AppDomain.CurrentDomain.ProcessExit  += handler;
		}

		[PrePrepareMethod]
		[SecurityCritical]
		void SingletonDomainUnload(object source, EventArgs arguments)
		{
			bool lockTaken = false;
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{ 
				RuntimeHelpers.PrepareConstrainedRegions();
				Monitor.Enter(@lock, ref lockTaken);
				foreach (System.EventHandler entry in this)  {
				    entry(source, arguments);
                }
            }
            finally {
				if (lockTaken) {
					Monitor.Exit(@lock);
				}
			}
        }
    }
}
