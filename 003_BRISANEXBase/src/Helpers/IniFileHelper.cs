/*
 * Reads and writes Windows INI files through the kernel32 profile-string functions, and each call
 * names the file itself, so no state is kept between calls. Reads pass a space-filled string as
 * the output buffer and then cut the result at null characters.
 */
using PostSharp.Extensibility;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BRISANEX.Base.Helpers
{
    public static class IniFileHelper
    {
        [DllImport("KERNEL32.DLL", EntryPoint = "GetPrivateProfileStringW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern int GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, string lpReturnString, int nSize, string lpFilename);

        [DllImport("KERNEL32.DLL", EntryPoint = "WritePrivateProfileStringW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern int WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFilename);

        public static string GetIniFileString(string iniFile, string category, string key, string defaultValue)
        {
            string s = new string(' ', 1024);
            GetPrivateProfileString(category, key, defaultValue, s, 1024, iniFile);
            // The native call fills s in place, and anything after the first null is unused
            // buffer, so only the first piece is returned; values longer than 1023 characters come
            // back cut short.
            return s.Split('\0')[0];
        }

        public static void WriteIniFileString(string iniFile, string category, string key, string value)
        {
            WritePrivateProfileString(category, key, value, iniFile);
        }

        public static List<string> GetKeys(string iniFile, string category)
        {
            List<string> retVal;
            string s = new string(' ', 32768);
            GetPrivateProfileString(category, null, null, s, 32768, iniFile);
            retVal = new List<string>(s.Split('\0'));
            // A null key returns every key name followed by a null, plus one extra null; for keys
            // a and b, splitting gives a, b, an empty piece and the leftover spaces, and the last
            // two pieces are dropped.
            retVal.RemoveRange(retVal.Count - 2, 2);
            return retVal;
        }

        public static List<string> GetCategories(string iniFile)
        {
            List<string> retVal;
            string s = new string(' ', 65536);
            GetPrivateProfileString(null, null, null, s, 65536, iniFile);
            retVal = new List<string>(s.Split('\0'));
            // The same trimming as in GetKeys, applied to the list of section names.
            retVal.RemoveRange(retVal.Count - 2, 2);
            return retVal;
        }
    }
}
