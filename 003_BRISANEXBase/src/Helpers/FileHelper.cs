/*
 * Wraps file writes and copies so that failures come back as a code and a formatted message
 * instead of exceptions: 0 for success, 1 for denied access, 2 for any other error. ReadFile loads
 * a whole file into a byte array, and GetFileContent decodes that array as UTF-8. FileIsReadable
 * checks whether a file can be opened by reading one line. The methods share no state.
 */
using BRISANEX.Base.Common;
using System;
using System.IO;
using System.Security;
using System.Security.Principal;

namespace BRISANEX.Base.Helpers
{
    public static class FileHelper
    {
        /// <summary>
        /// 储存一个文件的内容。
        /// </summary>
        /// <param name="filepath">文件的路径。</param>
        /// <param name="content">文件的内容。</param>
        /// <param name="errMsg">错误信息。</param>
        /// <returns>正常返回0，否则返回错误代码。</returns>
        public static int FileWriteAllText(string filepath, string content, out string errMsg)
        {
            // errMsg starts empty, so callers see an empty message whenever the result is 0.
            int result = 0; errMsg = string.Empty;
            try
            {
                System.IO.File.WriteAllText(filepath, content);
            }
            catch (UnauthorizedAccessException ex)
            {
                // The current Windows account name goes into the message so the user can see which
                // identity lacked permission.
                string userName = WindowsIdentity.GetCurrent().Name;
                errMsg = string.Format(Resources.Can_not_change_the_file_0_Plea, filepath, userName, ex.Message);
                result = 1;
            }
            catch (Exception ex)
            {
                // Any other failure, such as a missing directory, gives code 2 with the path and
                // the exception text.
                errMsg = string.Format(Resources.Cannot_change_the_file_0_Error, filepath, ex.Message);
                result = 2;
            }
            return result;
        }

        /// <summary>
        /// An existing dst with overwrite false makes File.Copy throw an IOException, which returns
        /// code 2.
        /// </summary>
        public static int FileCopy(string src, string dst, bool overwrite, out string errMsg)
        {
            int result = 0; errMsg = string.Empty;

            try
            {
                System.IO.File.Copy(src, dst, overwrite);
            }
            catch (UnauthorizedAccessException ex)
            {
                var userName = WindowsIdentity.GetCurrent().Name;
                errMsg = string.Format(Resources.Unable_to_copy_file_0_to_1_Ple, src, dst, userName, ex.Message);
                result = 1;
            }
            catch (Exception ex)
            {
                errMsg = string.Format(Resources.Unable_to_copy_file_0_to_1_Err, src, dst, ex.Message);
                result = 2;
            }
            return result;
        }

        /// <summary>
        /// 读取文件中的所有内容为字符串。
        /// </summary>
        /// <param name="filePath">文件的路径。</param>
        /// <returns>返回文件的所有内容。</returns>
        public static string GetFileContent(string filePath)
        {
            // The bytes are always decoded as UTF-8, whatever encoding the file actually uses.
            return System.Text.Encoding.UTF8.GetString(ReadFile(filePath));
        }

        /// <summary>
        /// 读取文件中的内容保存为字节数组。
        /// </summary>
        /// <param name="filePath">文件的路径。</param>
        /// <returns>返回文件的所有内容。</returns>
        public static byte[] ReadFile(string filePath)
        {
            byte[] bytes; int total, n;

            using (var inputFile = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                total = (int)inputFile.Length;
                bytes = new byte[total];
                int index = 0;
                // Read may return fewer bytes than requested, so index advances until Read returns
                // 0; for example, a 10-byte file read as 6 bytes and then 4 ends with index 10.
                while ((n = inputFile.Read(bytes, index, total - index)) > 0)
                {
                    index += n;
                }
            }

            return bytes;
        }

        public static bool FileIsReadable(string filePath)
        {
            try
            {
                // An empty file still returns true, since ReadLine gives null without throwing;
                // only failures to open or read return false.
                using (var sr = new StreamReader(filePath))
                {
                    sr.ReadLine();
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
