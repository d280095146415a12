/*
 * Builds file-system paths and web URLs for the application from two roots: the parent of the
 * hosting folder (getInstallPath) and the current request URL. Most path methods chain from the
 * install root to the engine folder and then to subfolders such as temp, export, Import and
 * badmsgs, while library paths go through admin\bin. The URL methods read the request through
 * VWGContext.Current, so they need an active request context. CheckAndCreatePath can connect to a
 * network share with a decrypted password, then writes and deletes a test file in the target
 * directory. Every public method carries the ExceptionHandler aspect and rethrows what it catches.
 */
using PostSharp.Aspects;
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using Gizmox.WebGUI.Forms;
namespace BRISANEX.Base.Helpers
{
    public static class DirPathHelper
    {
        /// <summary>
        /// Values start at 1 and act only as selectors for GetURL, which adds a suffix for each of
        /// these five cases.
        /// </summary>
        public enum URLtype { LOGIN = 1, ADDBOOKMARK, DEPLOYOLBUT, SENDUPLOADER, INLINE };

        [ExceptionHandler]
        public static string getInstallPath()
        {
            string ret;
            try
            {
                ret = string.Empty;
                try
                {
                    // AppDomainAppId is non-null under ASP.NET hosting, so the physical
                    // application root is used there; otherwise the process base directory is
                    // used.
                    if (HttpRuntime.AppDomainAppId != null)
                        ret = HttpRuntime.AppDomainAppPath;
                    else
                        ret = AppDomain.CurrentDomain.BaseDirectory;

                    // Trailing separators are trimmed so GetParent goes up one level: for
                    // "C:\App\web\" untrimmed, GetParent gives "C:\App\web", but trimmed it gives
                    // "C:\App".
                    ret = ret.TrimEnd('\\', '/');
                    // At a drive root GetParent returns null, so FullName throws; the inner catch
                    // turns that into an empty string, and dependent paths then begin with a bare
                    // backslash, as in "\engine".
                    ret = Directory.GetParent(ret).FullName;
                }
                catch { ret = string.Empty; }
            }
            catch { throw; }

            return ret;
        }

        [ExceptionHandler]
        public static string GetAppBaseURL()
        {
            string ret;
            try
            {
                string url = VWGContext.Current.Referrer;
                Uri requestUrl = VWGContext.Current.HttpContext.Request.Url;
                string[] routes = requestUrl.ToString().Split(new string[] { "Route" }, StringSplitOptions.None);
                string route = routes[0];
                string[] segments = requestUrl.Segments;
                ret = string.Format("{0}://{1}/{2}", requestUrl.Scheme, requestUrl.Host, segments[1]);
            }
            catch { throw; }

            return ret;
        }

        [ExceptionHandler]
        public static string GetBaseURL()
        {
            string ret;
            try
            {
                string url = VWGContext.Current.Referrer;
                Uri requestUrl = VWGContext.Current.HttpContext.Request.Url;
                string[] routes = requestUrl.ToString().Split(new string[] { "Route" }, StringSplitOptions.None);
                string route = routes[0];
                ret = route;
            }
            catch { throw; }

            return ret;
        }

        [ExceptionHandler]
        public static string getDBErrorLogPath()
        {
            string ret;
            try
            {
                // A fixed absolute path, not derived from the install root.
                ret = "C:\\db_error.log";
            }
            catch { throw; }

            return ret;
        }

        [ExceptionHandler]
        public static string GetWorldClientTemplatePath()
        {
            string ret;
            try
            {
                // The trailing backslash lets callers append a file name directly.
                ret = string.Format("{0}\\html\\worldclient\\", DirPathHelper.getInstallPath());
            }
            catch { throw; }

            return ret;
        }

        [ExceptionHandler]
        public static string GetLibrariesPath()
        {
            string ret;
            try
            {
                ret = string.Format("{0}\\admin\\bin", DirPathHelper.getInstallPath());
            }
            catch { throw; }

            return ret;
        }
        [ExceptionHandler]
        public static string GetCryptKeysLibPath()
        {
            string ret;
            try
            {
                // Resolves to install root\admin\bin\Crypt.dll, the library CheckAndCreatePath
                // loads through CryptHelper.
                ret = string.Format("{0}\\Crypt.dll", DirPathHelper.GetLibrariesPath());
            }
            catch { throw; }

            return ret;
        }

        [ExceptionHandler]
        public static string GetBRISANEXKeysLibPath()
        {
            string ret;
            try
            {
                ret = string.Format("{0}\\Keys.dll", DirPathHelper.GetLibrariesPath());
            }
            catch { throw; }

            return ret;
        }

        [ExceptionHandler]
        public static String GetPath(String pathType)
        {
            String ret;
            try
            {
                if (pathType == "AccountExcelDNL")
                {
                    ret = String.Format("{0}\\temp", GetEngineBasePath());
                }
                else if (pathType == "ExportExcelDNL")
                {
                    ret = String.Format("{0}\\temp", GetEngineBasePath());
                }
                else if (pathType == "LoginAuditingExcelDNL")
                {
                    ret = String.Format("{0}\\temp", GetEngineBasePath());
                }
                else if (pathType == "INLINE")
                {
                    ret = String.Format("{0}\\temp", GetEngineBasePath());
                }
                else if (pathType == "ATTACH")
                {
                    ret = String.Format("{0}\\temp", GetEngineBasePath());
                }
                else if (pathType == "TEMP")
                {
                    ret = String.Format("{0}\\temp", GetEngineBasePath());
                }
                else if (pathType == "UPLOAD")
                {
                    ret = String.Format("{0}\\upload", getInstallPath());
                }
                else
                {
                    ret = String.Format("{0}\\temp", GetEngineBasePath());
                }
            }
            catch (Exception ex)
            {
                throw;
            }

            return ret;
        }

        [ExceptionHandler]
        public static Dictionary<Int32, String> GetBaseExportPath()
        {
            Dictionary<Int32, String> ret;
            try
            {
                ret = new Dictionary<Int32, String>();
                // Key 1 holds the engine export folder; keys 2 and 3 exist but map to empty
                // strings.
                ret.Add(1, String.Format("{0}\\export", GetEngineBasePath()));
                ret.Add(2, "");
                ret.Add(3, "");
            }
            catch { throw; }

            return ret;
        }

        #region Account vars

        [ExceptionHandler]
        public static bool CheckAndCreatePath(string share_path, string share_name, string share_pwd, string dir_path, out string errMsg)
        {
            bool ret;
            try
            {
                errMsg = string.Empty;

                // An empty share path fails at once with a resource message and no I/O.
                if (string.IsNullOrEmpty(share_path))
                {
                    errMsg = Resources.Error_Invalid_0_path;
                    return false;
                }

                // A share connection is made only when a user name is supplied; otherwise
                // share_path is used as given.
                if (!string.IsNullOrEmpty(share_name))
                {
                    CryptHelper.ERRORCODES err = CryptHelper.ERRORCODES.OK;

                    string _pwd = string.Empty;
                    // The helper is disposed before connecting; if Initialize does not return OK,
                    // Decrypt is skipped and _pwd stays empty.
                    using (var _crypt = new CryptHelper(DirPathHelper.GetCryptKeysLibPath()))
                    {
                        err = _crypt.Initialize();
                        if (err == CryptHelper.ERRORCODES.OK)
                            err = _crypt.Decrypt(share_pwd, CryptKeyString.GetValue(), out _pwd, 0u);
                    }

                    // Any non-zero code is failure, and ShareHelper's message is wrapped in the
                    // resource format.
                    var retCode = ShareHelper.Connect(share_path, share_name, _pwd, out errMsg);
                    if (retCode != 0)
                    {
                        errMsg = string.Format(Resources.Error_cannot_connect_to_the_re, errMsg);
                        return false;
                    }
                }

                // The parameter is rebased onto the share: "\\srv\data" with "acc1" becomes
                // "\\srv\data\acc1".
                dir_path = string.Format(@"{0}\{1}", share_path, dir_path);

                //Try to write to directory
                string _test = string.Format(@"{0}\test.txt", dir_path);
                var ret_var = 0;
                try
                {
                    // The first write checks an existing directory; only if it fails is the
                    // directory created and the write retried, and a second failure returns false
                    // with FileHelper's errMsg.
                    ret_var = FileHelper.FileWriteAllText(_test, "Test", out errMsg);

                    if (ret_var != 0)
                    {
                        Directory.CreateDirectory(dir_path);
                        ret_var = FileHelper.FileWriteAllText(_test, "Test", out errMsg);
                        if (ret_var != 0)
                            return false;
                    }
                }
                catch (Exception ex)
                {
                    errMsg = ex.Message;
                    return false;
                }
                finally
                {
                    // The finally block also runs on the early returns, so the test file is
                    // removed whenever it exists.
                    if (File.Exists(_test))
                        File.Delete(_test);
                }

                ret = true;
            }
            catch { throw; }

            return ret;
        }

        #endregion Account vars

        [ExceptionHandler]
        public static string GetURL(URLtype URLtype)
        {
            string ret;
            try
            {
                ret = GetBaseURL();

                // An unlisted value leaves the base URL unchanged.
                switch (URLtype)
                {
                    case URLtype.LOGIN:
                        // The $EmailAddress$ token stays literal in the returned string.
                        ret += "post.default.wgx?emailaddress=$EmailAddress$";
                        break;
                    case URLtype.ADDBOOKMARK:
                        ret += "post.default.wgx?emailaddress=$EmailAddress$&addbookmark=1";
                        break;
                    case URLtype.DEPLOYOLBUT:
                        ret += "post.default.wgx?login_type=deploy&type=OLbutton";
                        break;
                    case URLtype.SENDUPLOADER:
                        ret += "post.default.wgx?login_type=deploy&type=MailUploader";
                        break;
                    case URLtype.INLINE:
                        ret += "../inline/";
                        break;
                }
            }
            catch { throw; }

            return ret;
        }

        [ExceptionHandler]
        public static String GetEngineBasePath()
        {
            String ret;
            try
            {
                // Root of the engine folder, from which the temp, export, Import and badmsgs paths
                // are built.
                ret = string.Format("{0}\\engine", DirPathHelper.getInstallPath());
            }
            catch { throw; }

            return ret;
        }

        [ExceptionHandler]
        public static String GetImportBasePath()
        {
            String ret;
            try
            {
                ret = string.Format("{0}\\Import", GetEngineBasePath());
            }
            catch { throw; }

            return ret;
        }

        [ExceptionHandler]
        public static String GetBadMessagesBasePath()
        {
            String ret;
            try
            {
                ret = string.Format("{0}\\badmsgs", GetEngineBasePath());
            }
            catch { throw; }

            return ret;
        }
    }
}
