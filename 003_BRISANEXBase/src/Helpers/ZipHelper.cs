/*
 * Builds zip archives from a list of files and turns an existing zip into a self-extracting
 * executable, using the Chilkat Zip component. Each method reports its outcome as an ERRORCODES
 * value and puts message text in the error out parameter. Each method creates and unlocks its own
 * Zip instance, then runs its steps in order. It stops at the first failure and copies the
 * component's LastErrorText into error. The methods share no state, so createSelfExtract needs a
 * zip already on disk, such as one written by zip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Chilkat;
using telnorix.Application;
using PostSharp.Aspects;
using SmartInspect;
using BRISANEX.Base;
using System.Diagnostics;
using PostSharp.Serialization;

namespace BRISANEX.Base.Helpers
{
    /// <summary>
    /// Package Management Helper
    /// </summary>
    [LogExceptions]
    public class ZipHelper
    {

        #region Constants


        #endregion Constants

        #region Enums
        /// <summary>
        /// Process execution error codes
        /// </summary>
        public enum ERRORCODES
        {
            OK = 0,                     // No error
            CANNOT_UNLOCK_CHILKAT = 101,// Cannot unlock chilkat (no licence)
            CANNOT_CREATE_ZIP=102,      // Cannot create zipfile
            CANNOT_APPEND_FILE=103,     // Cannot append file to zipfile
            CANNOT_WRITE_ZIP=104,       // Cannot close zip and write it
            NO_FILES_TO_ADD=105,        // No files to append to zip
            /// <summary>
            /// The 2xx codes come only from createSelfExtract; apart from 101, which both methods
            /// can return, the 1xx codes come only from zip.
            /// </summary>
            CANNOT_OPEN_ZIP=201,        // Cannot open zip file
            CANNOT_CREATE_AUTOEXE=202,  // Cannot create autorun exe
        }
        #endregion Enums



        #region Public methods

        /// <summary>
        /// Zip some files into a zip file
        /// </summary>
        /// <param name="files">Files to zip</param>
        /// <param name="zipfile">Zip file to create</param>
        /// <param name="error">Error message if any</param>
        /// <returns></returns>
        public static ERRORCODES zip(List<string> files, string zipfile, out string error)
        {
            ERRORCODES result = ERRORCODES.OK;
            bool success;
            // An empty list is rejected before any component is created. In that case error holds
            // the localized resource text rather than component text.
            if (files.Count == 0)
            {
                error = Resources.No_files_to_add;
                result = ERRORCODES.NO_FILES_TO_ADD;
                return result;
            }
            Zip z = new Chilkat.Zip();
            // Cleared here because C# requires every path to assign the out parameter; the
            // empty-list branch above assigns its own text.
            error = string.Empty;
            success = z.UnlockComponent("CHILKAT_UNLOCK_CODE_PLACEHOLDER");
            if (success != true)
            {
                error = z.LastErrorText;
                result = ERRORCODES.CANNOT_UNLOCK_CHILKAT;
            }
            else
            {
                success = z.NewZip(zipfile);
                if (success != true)
                {
                    error = z.LastErrorText;
                    result = ERRORCODES.CANNOT_CREATE_ZIP;
                } // Cannot create archive
                else
                {
                    // Files are appended in list order. The first failure returns
                    // CANNOT_APPEND_FILE at once, and the archive is not written.
                    foreach (string s in files)
                    {
                        success = z.AppendOneFileOrDir(s, false);
                        if (success != true)
                        {
                            error = z.LastErrorText;
                            result = ERRORCODES.CANNOT_APPEND_FILE;
                            return result;
                        }
                        // Cannot add file
                    }
                    // Write zip
                    success = z.WriteZipAndClose();
                    // The archive is written only after every file has been appended, and OK comes
                    // back only if this write succeeds.
                    if (success != true)
                    {
                        error = z.LastErrorText;
                        result = ERRORCODES.CANNOT_WRITE_ZIP;
                    }
                    else
                    {
                        result = ERRORCODES.OK;
                    }
                }
            }
            return result;

        }

        /// <summary>
        /// Opens zipFile, sets startFile as the file to run after extraction, and writes an
        /// executable next to the zip. On success selfExtractFile receives the executable's path;
        /// on failure it stays empty.
        /// </summary>
        public static ERRORCODES createSelfExtract(string zipFile,string startFile, out string selfExtractFile, out string error)
        {
            ERRORCODES result = ERRORCODES.OK;
            Zip z = new Chilkat.Zip();
            error = string.Empty;
            bool success;
            selfExtractFile = string.Empty;
            success = z.UnlockComponent("CHILKAT_UNLOCK_CODE_PLACEHOLDER");
            if (success != true)
            {
                error = z.LastErrorText;
                result = ERRORCODES.CANNOT_UNLOCK_CHILKAT;
            }
            else
            {
                success = z.OpenZip(zipFile);
                if (success != true)
                {
                    error = z.LastErrorText;
                    result = ERRORCODES.CANNOT_OPEN_ZIP;
                } // Invalid package file
                else
                {

                    // These settings configure the executable written below, so they must be set
                    // before WriteExe.
                    z.AutoRun = startFile;
                    z.AutoTemp = true;
                    z.ExeSilentProgress = true;
                    z.ExeNoInterface = true;
                    z.ExeFinishNotifier = true;
                    // The check is case-sensitive. For example, "setup.zip" becomes "setup.exe",
                    // while "data.pkg" and "SETUP.ZIP" become "data.pkg.exe" and "SETUP.ZIP.exe".
                    if (zipFile.EndsWith(".zip"))
                    {
                        selfExtractFile = zipFile.Substring(0, zipFile.Length - 4) + ".exe";
                    }
                    else
                    {
                        selfExtractFile = zipFile + ".exe";
                    }
                    success = z.WriteExe(selfExtractFile);
                    if (success != true)
                    {
                        error = z.LastErrorText;
                        // The path is cleared so that callers checking it see no executable. The
                        // zip is closed on both the failure and the success branch.
                        selfExtractFile = string.Empty;
                        z.CloseZip();
                        result = ERRORCODES.CANNOT_CREATE_AUTOEXE;
                    }
                    else
                    {
                        z.CloseZip();

                        result = ERRORCODES.OK;
                    }
                    // Package operation passed
                }
            }
            return result;
        }

        #endregion Public methods

    }
}
