using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace BRISANEX.Base.Helpers
{
    /// <summary>
    /// Connects to a network share with a user and password (Windows networking, mpr.dll).
    /// </summary>
    public static class ShareHelper
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class NETRESOURCE
        {
            public int dwScope;
            public int dwType = 1; // RESOURCETYPE_DISK
            public int dwDisplayType;
            public int dwUsage;
            public string lpLocalName;
            public string lpRemoteName;
            public string lpComment;
            public string lpProvider;
        }

        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetAddConnection2(NETRESOURCE netResource, string password, string userName, int flags);

        /// <summary>
        /// Returns 0 when connected, else the system error code (-1 when Windows networking cannot be reached) with its text.
        /// </summary>
        public static int Connect(string sharePath, string userName, string password, out string errMsg)
        {
            int ret;
            errMsg = string.Empty;
            try
            {
                ret = WNetAddConnection2(new NETRESOURCE { lpRemoteName = sharePath }, password, userName, 0);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return -1;
            }
            if (ret != 0)
            {
                errMsg = new Win32Exception(ret).Message;
            }
            return ret;
        }
    }
}
