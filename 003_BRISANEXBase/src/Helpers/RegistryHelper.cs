/*
 * Wraps reads and writes of the Windows registry in static calls that report failure as false or
 * null. Each method catches exceptions raised inside its try block instead of passing them on.
 * Methods that open a key close it in a finally block, so the handle is released whether the call
 * succeeds or fails. Apart from ReadRegistry, which takes its hive as an argument, every path is
 * resolved under HKEY_LOCAL_MACHINE.
 */
using Microsoft.Win32;
using PostSharp.Aspects;
using telnorix.Application.Aspects;

namespace BRISANEX.Base.Helpers
{
    public static class RegistryHelper
    {
        [LogMethod()]
        public static bool CheckRegistry(string path)
        {
            // Starts as null so the finally block can tell whether a key was actually opened.
            RegistryKey key = null;
            try
            {
                key = Registry.LocalMachine.OpenSubKey(path);
                // OpenSubKey returns null for a missing key, while a denied open throws and lands
                // in the catch, so both cases yield false.
                if (key == null)
                {
                    return false;
                }

                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (key != null)
                {
                    key.Close();
                }
            }
        }

        [LogMethod()]
        public static string ReadRegistry(RegistryKey hive, string path, string key)
        {
            RegistryKey rKey = null;
            try
            {
                rKey = hive.OpenSubKey(path);
                
                // If the subkey or the value is missing, rKey or GetValue is null and this
                // dereference throws; the catch then returns null, the same result as an empty
                // value.
                var value = rKey.GetValue(key).ToString();
                if (string.IsNullOrEmpty(value))
                {
                    return null;
                }
                return value;
            }
            catch
            {
                return null;
            }
            finally
            {
                if (rKey != null)
                {
                    rKey.Close();
                }
            }
        }

        [LogMethod()]
        public static bool EditRegistry(string path, string key, string value)
        {
            RegistryKey rKey = null;
            try
            {
                rKey = Registry.LocalMachine.OpenSubKey(path, true);
                
                //Aplicar privilégios...
                var rs = rKey.GetAccessControl(System.Security.AccessControl.AccessControlSections.Access);
                // Group and owner become the Administrators account, and inherited rules stay in
                // effect, before the value is written.
                rs.SetGroup(new System.Security.Principal.NTAccount("Administrators"));
                rs.SetOwner(new System.Security.Principal.NTAccount("Administrators"));
                rs.SetAccessRuleProtection(false, false);
                rKey.SetAccessControl(rs);
                
                // Stored as a DWord, so the string must convert to a 32-bit integer such as "1";
                // otherwise SetValue throws and the method returns false.
                rKey.SetValue(key, value, RegistryValueKind.DWord);
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (rKey != null)
                {
                    rKey.Close();
                }
            }
        }

        [LogMethod()]
        public static bool WriteRegistry(string path, string key, string value)
        {
            RegistryKey rKey = null;
            try
            {
                // CreateSubKey creates any missing keys along the path or opens the existing one;
                // it is closed at once and reopened writable.
                Registry.LocalMachine.CreateSubKey(path).Close();
                rKey = Registry.LocalMachine.OpenSubKey(path, true);
                // No value kind is given, so the string is stored as a string value.
                rKey.SetValue(key, value);
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (rKey != null)
                {
                    rKey.Close();
                }
            }
        }

        [LogMethod()]
        public static bool DeleteRegistry(string path)
        {
            try
            {
                // Deleting a key that has subkeys, or one that does not exist, throws and returns
                // false.
                Registry.LocalMachine.DeleteSubKey(path);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
