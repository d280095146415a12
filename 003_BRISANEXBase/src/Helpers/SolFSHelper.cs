/*
 * Reads one file's bytes out of a SolFS storage file. ExtractFile is the public entry point: it
 * sets the library's registration key, opens an existing storage through _OpenStorage, reads the
 * requested path through _ExtractFile with an empty password, then closes the storage. Every step
 * reports through an int result and an error string: 0 means success, a SolFS error code is passed
 * through unchanged, and any other exception maps to a negative ERROR value. The first non-zero
 * result stops the chain and is returned.
 */
using System;
using PostSharp;
using PostSharp.Aspects;
using PostSharp.Extensibility;

using SolFS;

namespace BRISANEX.Base.Helpers
{
    /// <summary>
    /// Load API cho giai nen noi dung file tai lieu
    /// </summary>
    public class SolFSHelper
    {
        /// <summary>
        /// Returns 0 with the file's bytes in buffer on success. buffer stays null when the file is
        /// empty or any step fails, and error is filled only on failure.
        /// </summary>
        public static int ExtractFile(string storagePath, string filePath, out byte[] buffer, out string error)
        {
            error = string. Empty;
            buffer = null;
            int nError = 0;
            try
            {
                // The key is set before any storage is opened, so a failure here returns before
                // _OpenStorage runs.
                SolFSStorage.SetRegistrationKey("YOUR-SOLFS-REGISTRATION-KEY");
            }
            catch (ESolFSError se)
            {
                error = String.Format("SolFSStorage.SetRegistrationKey() returns {0} - {1}", se.ErrorCode, se.Message);
                return se.ErrorCode;
            }
            catch (Exception ex)
            {
                error = String.Format("SolFSStorage.SetRegistrationKey() unknow exception {0} - {1}",
                                            (int)ERROR.UNKNOWN_ERROR_IN_REGISTRATION, ex.Message);
                return (int)ERROR.UNKNOWN_ERROR_IN_REGISTRATION;
            }

            //Tien hanh mo kho
            SolFSStorage st;
           // Passing false means a missing or unreadable storage is reported with the SolFS error
           // code instead of being created.
           nError = _OpenStorage(storagePath, false, out st, out error);
            if (0 != nError)
                return nError;

            //Giai nen fil
            nError = _ExtractFile(st, filePath, out buffer, "", out error);
            // Errors from Close are ignored, so the result from _ExtractFile is the one returned.
            try { st.Close(); }
            catch { }
            return nError;
        }

        /// <summary>
        /// Sets the path separator, transactions, access-time and case-sensitivity options on st
        /// before opening it. When opening an existing storage raises a SolFS error and
        /// createIfNotExist is true, it retries as a new storage with 512-byte pages. Otherwise the
        /// library's error code is returned.
        /// </summary>
        private static int _OpenStorage(string storagePath, bool createIfNotExist, out SolFSStorage st, out string error)
        {
            st = new SolFSStorage();
            error = string.Empty;
            //Mo kho
            try
            {
                st.FileName = storagePath;
                st.PathSeparator = '\\';
                st.UseTransactions = true;
                st.UseAccessTime = false;
                st.CaseSensitive = false;
                st.Open(StorageOpenMode.somOpenExisting);
            }
            catch (ESolFSError se)
            {
                if (createIfNotExist)
                {
                    //Create new Storage
                    try
                    {
                        st.PageSize = 512;
                        st.Logo = null;
                        st.Open(StorageOpenMode.somCreateNew);
                    }
                    catch (ESolFSError se1)
                    {
                        error = String.Format("SolFSStorage.Open() returns {0} - {1}", se1.ErrorCode, se1.Message);
                        return se1.ErrorCode;
                    }
                    catch (Exception ex1)
                    {
                        error = String.Format("SolFSStorage.Open() unknown error {0} - {1}",
                                                    (int)ERROR.UNKNOWN_ERROR_IN_CREATE_STORAGE,
                                                    ex1.Message);
                        return (int)ERROR.UNKNOWN_ERROR_IN_CREATE_STORAGE;
                    }
                }
                else
                {
                    error = String.Format("SolFSStorage.Open() returns {0} - {1}", se.ErrorCode, se.Message);
                    return se.ErrorCode;
                }
            }
            catch (Exception ex)
            {
                error = String.Format("SolFSStorage.Open() unknown error {0} - {1}",
                                            (int)ERROR.UNKNOWN_ERROR_IN_OPEN_STORAGE,
                                            ex.Message);
                return (int)ERROR.UNKNOWN_ERROR_IN_OPEN_STORAGE;
            }

            // Reached only when Open succeeded in one of the two branches, because every failure
            // path returns earlier.
            st.AutoCompact = 0;
            return 0;
        }
        /// <summary>
        /// Ham giai nen noi dung file tu kho tai lieu SolFS
        /// </summary>
        /// <param name="st">File kho tai lieu</param>
        /// <param name="filePath">Duong dan file can lay ra</param>
        /// <param name="buffer">noi dung file</param>
        /// <param name="password">Mat khau kho</param>
        /// <param name="error">Thuc the loi</param>
        /// <returns>0 if ok</returns>
        private static int _ExtractFile(SolFSStorage st, string filePath, out byte[] buffer, string password, out string error)
        {
            error = string.Empty;
            buffer = null;
            SolFSStream inputStream = null;
            try
            {
                bool bAppend = false;
                bool bCreate = true;
                bool bTransaction = false;
                bool bDryRun = false;
                bool bExclusive = false;
                string streamPassword = password;
                SolFSEncryption encryptionType = SolFSEncryption.ecNoEncryption;
                int keySize = 0;
                inputStream = new SolFSStream(st, filePath, bAppend, bCreate, bTransaction, bDryRun, bExclusive,
                    streamPassword, encryptionType, keySize);

                // A zero-length file skips allocation, so buffer stays null while the method still
                // returns 0.
                if (inputStream.Length > 0)
                {
                    buffer = new byte[inputStream.Length];
                    // Reads the whole stream in one call, with the length cast to int.
                    inputStream.Read(buffer, 0, (int)inputStream.Length);
                }
                inputStream.Close();
            }
            catch (ESolFSError se)
            {
                error = String.Format("_ExtractFile() returns {0} - {1}", se.ErrorCode, se.Message);
                return se.ErrorCode;
            }
            catch (Exception ex)
            {
                error = String.Format("_ExtractFile() error {0} - {1}", (int)ERROR.UNKNOWN_ERROR_IN_READ_FILE, ex.Message);
                return (int)ERROR.UNKNOWN_ERROR_IN_READ_FILE;
            }
            finally
            {
                // Closes the stream also when the constructor or Read throws. A failure in this
                // second Close is swallowed, so it cannot replace the code already chosen.
                try { if (inputStream != null) inputStream.Close(); }
                catch { }
            }

            return 0;

        }

        /// <summary>
        /// Negative codes for exceptions that are not ESolFSError, one for each step: registration,
        /// open, create and read.
        /// </summary>
        private enum ERROR : int
        {
            UNKNOWN_ERROR_IN_REGISTRATION = -1000,
            UNKNOWN_ERROR_IN_OPEN_STORAGE = -1001,
            UNKNOWN_ERROR_IN_CREATE_STORAGE = -1002,
            UNKNOWN_ERROR_IN_READ_FILE = -1003,
        }
    }
}
