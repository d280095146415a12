// Part of the Outlook stand-in: hands the stand-in's managed objects to the add-in as COM objects, as
// Outlook does. Each wrapper is a fresh runtime-callable wrapper over a small IUnknown made here in
// unmanaged memory (vtable pointer, GC handle of the object, reference count). Its QueryInterface
// answers IUnknown with itself and any [ComImport] interface the object implements with a copy of
// the runtime's own interface pointer for it (a copy, so that the runtime does not recognise it and
// hand the bare object back). So Marshal.ReleaseComObject works on what the add-in gets, and each
// call on it reaches the managed object.
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    public static class ComWrapper
    {
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate int QueryInterfaceCall(IntPtr self, ref Guid iid, out IntPtr result);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate int ReferenceCall(IntPtr self);

        const int E_NOINTERFACE = unchecked((int)0x80004002);
        static readonly Guid IID_IUnknown = new Guid("00000000-0000-0000-C000-000000000046");
        static readonly QueryInterfaceCall queryInterface = QueryInterface;
        static readonly ReferenceCall addRef = AddRef, release = Release;
        static readonly IntPtr vtable = Table(Marshal.GetFunctionPointerForDelegate(queryInterface),
            Marshal.GetFunctionPointerForDelegate(addRef), Marshal.GetFunctionPointerForDelegate(release));
        static readonly object counts = new object();

        /// <summary>A new COM object for the managed object (null for null).</summary>
        public static object Wrap(object target)
        {
            if (target == null) return null;
            var unknown = Table(vtable, GCHandle.ToIntPtr(GCHandle.Alloc(target)), (IntPtr)1);
            var wrapper = Marshal.GetObjectForIUnknown(unknown);
            Release(unknown);
            return wrapper;
        }

        public static T Wrap<T>(object target) where T : class => (T)Wrap(target);

        /// <summary>The managed object behind a COM object that the add-in hands back; other objects as they are.</summary>
        public static object Unwrap(object value)
        {
            if (value == null || !Marshal.IsComObject(value)) return value;
            var unknown = Marshal.GetIUnknownForObject(value);
            try { return Marshal.ReadIntPtr(unknown) == vtable ? Target(unknown) : Marshal.GetObjectForIUnknown(unknown); }
            finally { Marshal.Release(unknown); }
        }

        static IntPtr Table(params IntPtr[] entries)
        {
            var table = Marshal.AllocHGlobal(entries.Length * IntPtr.Size);
            for (int i = 0; i < entries.Length; i++) Marshal.WriteIntPtr(table, i * IntPtr.Size, entries[i]);
            return table;
        }

        static object Target(IntPtr unknown) => GCHandle.FromIntPtr(Marshal.ReadIntPtr(unknown, IntPtr.Size)).Target;

        static int QueryInterface(IntPtr self, ref Guid iid, out IntPtr result)
        {
            result = IntPtr.Zero;
            if (iid == IID_IUnknown)
            {
                AddRef(self);
                result = self;
                return 0;
            }
            var target = Target(self);
            var id = iid;
            var type = target.GetType().GetInterfaces().FirstOrDefault(i => i.IsImport && i.GUID == id);
            if (type == null) return E_NOINTERFACE;
            var own = Marshal.GetComInterfaceForObject(target, type);
            result = Table(Marshal.ReadIntPtr(own), Marshal.ReadIntPtr(own, IntPtr.Size));
            return 0;
        }

        static int AddRef(IntPtr self) => Count(self, 1);

        static int Release(IntPtr self)
        {
            int count = Count(self, -1);
            if (count == 0)
            {
                GCHandle.FromIntPtr(Marshal.ReadIntPtr(self, IntPtr.Size)).Free();
                Marshal.FreeHGlobal(self);
            }
            return count;
        }

        static int Count(IntPtr self, int change)
        {
            lock (counts)
            {
                int count = (int)Marshal.ReadIntPtr(self, 2 * IntPtr.Size) + change;
                Marshal.WriteIntPtr(self, 2 * IntPtr.Size, (IntPtr)count);
                return count;
            }
        }
    }
}
