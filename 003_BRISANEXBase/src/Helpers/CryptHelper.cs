/*
 * Loads a native library at run time and uses it to encrypt, decrypt, compress and decompress byte
 * buffers, and to report a buffer's status, with string and hex-string overloads layered on top.
 * Callers construct an instance with the library path, call Initialize to load it, run the
 * operations, and call Dispose to unload it. Each operation returns NOT_INITIALIZED until
 * Initialize has succeeded. Each native export is looked up lazily by a property that caches the
 * delegate. The operations call the native function in a loop that grows an unmanaged output
 * buffer until the result fits, copy the result into a managed array and free the buffer.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using BRISANEX.Base.Common;

namespace BRISANEX.Base.Helpers
{
    #region CLASS : CryptHelper
    /// <summary>
    /// Dll function call: DllImport.
    /// </summary>
    public class CryptHelper : IDisposable
    {
        #region Constructor / Destructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <seealso cref="CryptHelper(string)"/>
        public CryptHelper() : this("Crypt.dll")
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="cryptDllPath">crypt dll path</param>
        /// <seealso cref="CryptHelper()"/>
        public CryptHelper(string cryptDllPath)
        {
            // Stays false until Initialize succeeds, and every public operation checks it first.
            _initialized = false;
            _disposed = false;
            // Zero is the "not loaded" value that the lazy export properties and Dispose test
            // before using the handle.
            _hCryptLibrary = 0;

            // The delegates start null and are resolved on first use by the matching property, so
            // the constructor never touches the native library.
            _Buffer_Encode = null;
            _Buffer_Decode = null;
            _Buffer_Status = null;

            // The path is only stored here. A null path makes Initialize return CANNOT_FIND_DLL,
            // and a path that fails to load makes Initialize throw.
            _cryptDllPath = cryptDllPath;
        }
        #endregion

        #region Delegates

        /// <summary>
        /// Buffer and key go in as byte arrays with explicit lengths. Output is an unmanaged buffer
        /// supplied by the caller, IntPtr.Zero on the first call. Outlen is passed by reference,
        /// and the callers read it back as the size to allocate or the size produced.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int BUFFER_ENCODE_FUNC(
              byte[] buffer
            , uint buflen
            , byte[] key
            , uint keylen
            , uint keycode
            , byte encodeinfo
            , IntPtr output
            , ref uint outlen);

        /// <summary>
        /// Returns zero on success and fills a status byte, compared against STATUS, and a
        /// code-page byte, which the string Decrypt casts to CODEPAGES.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int BUFFER_STATUS_FUNC(
              byte[] buffer
            , uint buflen
            , out byte status
            , out byte encodeinfo
            );

        /// <summary>
        /// Key structure (dll)
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct KEY_ST
        {
            /// <summary>
            /// Points to unmanaged memory holding the key bytes. Sequential layout keeps the field
            /// order key, len, code as the struct is handed to the native decode call.
            /// </summary>
            public IntPtr key;
            public uint len;
            public uint code;

            /// <summary>
            /// Allocates unmanaged memory the size of the key and copies the key into it, so the
            /// struct owns that memory until free is called. Because KEY_ST is a struct, copies
            /// share the same pointer: free exactly one copy, and expect other copies to keep the
            /// old pointer afterwards.
            /// </summary>
            public KEY_ST(byte[] key, uint code)
            {
                this.key = Marshal.AllocHGlobal(key.Length);
                Marshal.Copy(key, 0, this.key, key.Length);
                this.len = (uint)key.Length;
                this.code = code;
            }

            public void free()
            {
                // The zero check makes a second free on the same copy do nothing.
                if (this.key != IntPtr.Zero) { Marshal.FreeHGlobal(this.key); this.key = IntPtr.Zero; }
                this.len = 0;
                this.code = 0;
            }
        }

        /// <summary>
        /// Takes a reference to a KEY_ST plus a key count. Outlen is out, so the native side has to
        /// set it on every call, including the too-small reply that drives the retry loop.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int BUFFER_DECODE_FUNC(
              byte[] buffer
            , uint buflen
            , ref KEY_ST key
            , uint keynum
            , IntPtr output
            , out uint outlen);

        /// <summary>
        /// Compress and decompress use the same output protocol as encode, without a key, so the
        /// same too-small retry applies.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int BUFFER_COMPRESS_FUNC(
              byte[] buffer
            , uint buflen
            , IntPtr output
            , ref uint outlen);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int BUFFER_DECOMPRESS_FUNC(
              byte[] buffer
            , uint buflen
            , IntPtr output
            , ref uint outlen);
        #endregion

        #region Function Pointer Members

        /// <summary>
        /// Cached delegate. It stays null until a lookup succeeds, so a failed lookup is tried
        /// again on the next access.
        /// </summary>
        private BUFFER_ENCODE_FUNC _Buffer_Encode;
        /// <summary>
        /// Returns null while no library is loaded or when the export is absent, and every caller
        /// turns null into CANNOT_LOAD_FUNCTION.
        /// </summary>
        private BUFFER_ENCODE_FUNC Buffer_Encode
        {
            get
            {
                if (_Buffer_Encode == null)
                {
                    if (_hCryptLibrary == 0) return null;

                    IntPtr procAddr = GetProcAddress(_hCryptLibrary, "EVNEVEL_CRYPT_buffer_encode");
                    if (procAddr == IntPtr.Zero) return null;

                    _Buffer_Encode = (BUFFER_ENCODE_FUNC)Marshal.GetDelegateForFunctionPointer(
                        procAddr, typeof(BUFFER_ENCODE_FUNC));
                }

                return _Buffer_Encode;
            }
        }

        /// <summary>
        /// Same lazy lookup and caching as Buffer_Encode, for the status export.
        /// </summary>
        private BUFFER_STATUS_FUNC _Buffer_Status;
        private BUFFER_STATUS_FUNC Buffer_Status
        {
            get
            {
                if (_Buffer_Status == null)
                {
                    if (_hCryptLibrary == 0) return null;

                    IntPtr procAddr = GetProcAddress(_hCryptLibrary, "EVNEVEL_CRYPT_buffer_status");
                    if (procAddr == IntPtr.Zero) return null;

                    _Buffer_Status = (BUFFER_STATUS_FUNC)Marshal.GetDelegateForFunctionPointer(
                        procAddr, typeof(BUFFER_STATUS_FUNC));
                }

                return _Buffer_Status;
            }
        }

        /// <summary>
        /// Same lazy lookup as Buffer_Encode, for the decode export used by all three Decrypt
        /// overloads.
        /// </summary>
        private BUFFER_DECODE_FUNC _Buffer_Decode;
        private BUFFER_DECODE_FUNC Buffer_Decode
        {
            get
            {
                if (_Buffer_Decode == null)
                {
                    if (_hCryptLibrary == 0) return null;

                    IntPtr procAddr = GetProcAddress(_hCryptLibrary, "EVNEVEL_CRYPT_buffer_decode");
                    if (procAddr == IntPtr.Zero) return null;

                    _Buffer_Decode = (BUFFER_DECODE_FUNC)Marshal.GetDelegateForFunctionPointer(
                        procAddr, typeof(BUFFER_DECODE_FUNC));
                }

                return _Buffer_Decode;
            }
        }

        /// <summary>
        /// Same lazy lookup as Buffer_Encode, for the compress export.
        /// </summary>
        private BUFFER_COMPRESS_FUNC _Buffer_Compress;
        private BUFFER_COMPRESS_FUNC Buffer_Compress
        {
            get
            {
                if (_Buffer_Compress == null)
                {
                    if (_hCryptLibrary == 0) return null;

                    IntPtr procAddr = GetProcAddress(_hCryptLibrary, "EVNEVEL_CRYPT_buffer_compress");
                    if (procAddr == IntPtr.Zero) return null;

                    _Buffer_Compress = (BUFFER_COMPRESS_FUNC)Marshal.GetDelegateForFunctionPointer(
                        procAddr, typeof(BUFFER_COMPRESS_FUNC));
                }

                return _Buffer_Compress;
            }
        }

        /// <summary>
        /// Same lazy lookup as Buffer_Encode, for the decompress export.
        /// </summary>
        private BUFFER_DECOMPRESS_FUNC _Buffer_Decompress;
        private BUFFER_DECOMPRESS_FUNC Buffer_Decompress
        {
            get
            {
                if (_Buffer_Decompress == null)
                {
                    if (_hCryptLibrary == 0) return null;

                    IntPtr procAddr = GetProcAddress(_hCryptLibrary, "EVNEVEL_CRYPT_buffer_decompress");
                    if (procAddr == IntPtr.Zero) return null;

                    _Buffer_Decompress = (BUFFER_DECOMPRESS_FUNC)Marshal.GetDelegateForFunctionPointer(
                        procAddr, typeof(BUFFER_DECOMPRESS_FUNC));
                }

                return _Buffer_Decompress;
            }
        }

        #endregion

        #region API Functions

        /// <summary>
        /// Win32 loader entry point. The path is marshalled as an ANSI string, and the returned
        /// module handle is kept as an int, where zero means failure.
        /// </summary>
        [DllImport("kernel32.dll")]
        static private extern int LoadLibrary(
            [MarshalAs(UnmanagedType.LPStr)]string lpLibFileName
        );

        /// <summary>
        /// Export names are passed as ANSI strings; a missing export yields IntPtr.Zero, which the
        /// lazy properties turn into null.
        /// </summary>
        [DllImport("kernel32.dll")]
        static private extern IntPtr GetProcAddress(
            int hModule, 
            [MarshalAs(UnmanagedType.LPStr)]string lpProcName
        );

        /// <summary>
        /// Called only from Dispose, to unload the module loaded by Initialize.
        /// </summary>
        [DllImport("kernel32.dll")]
        static private extern bool FreeLibrary(int hModule);

        #endregion

        /// <summary>
        /// Library initialization.
        /// </summary>
        public ERRORCODES Initialize()
        {
            ERRORCODES rc = ERRORCODES.OK;

            // A null path is reported as an error code, while a load failure just below is
            // reported by throwing BRISANEXException, so callers must handle both.
            if (_cryptDllPath == null) return ERRORCODES.CANNOT_FIND_DLL;

            _hCryptLibrary = LoadLibrary(_cryptDllPath);
            if (_hCryptLibrary == 0) 
                throw new BRISANEXException(string.Format("Cannot load {0}", _cryptDllPath));
            // Set only after a non-zero handle is obtained. The operations check this flag, and
            // the export properties check the handle.
            _initialized = true;

            return rc;
        }

        /// <summary>
        /// Status.
        /// </summary>
        public enum STATUS
        {
            /// <summary>
            /// Values of the status byte from the native status call; the byte-key and string
            /// Decrypt overloads go on only for ENCRYPTED.
            /// </summary>
            NONE = 0,
            ENCRYPTED = 1,
            COMPRESSED = 2
        }

        /// <summary>
        /// Code Pages.
        /// </summary>
        /// Refer to https://msdn.microsoft.com/en-us/library/db3w5be1(v=vs.110).aspx
        public enum CODEPAGES
        {
            /// <summary>
            /// NONE and WESTERN_EUROPEAN share value 0, so both select Windows-1252 in the string
            /// overloads. The value is handed to the native encoder as a single byte.
            /// </summary>
            NONE = 0,
            WESTERN_EUROPEAN = 0,
            UTF8 = 1
        }

        /// <summary>
        /// Response codes from CRYPT dll.
        /// </summary>
        public enum CRYPTRETCODES
        {
            /// <summary>
            /// Only OK and OUTPUT_BUFFER_TOO_SMALL are tested by name. Any other native return is
            /// folded into a generic ERRORCODES value, and the native code is not passed on.
            /// </summary>
            OK = 0,
            NOT_ENCODED = 1,
            WRONG_KEY = 2,
            NOT_COMPRESSED = 3,
            OUTPUT_BUFFER_TOO_SMALL = 4
        }

        /// <summary>
        /// Error codes for CryptHelper.
        /// </summary>
        public enum ERRORCODES
        {
            /// <summary>
            /// Returned by the public methods in place of exceptions. The exceptions are that
            /// Initialize throws when loading fails and that null arrays or keys throw when their
            /// Length is read.
            /// </summary>
            OK = 0,
            CANNOT_LOAD_DLL = 1,
            CANNOT_LOAD_FUNCTION = 2,
            UNSUPPORTED_ENCODING = 3,
            WRONG_HEX_STRING = 4,
            CANNOT_GET_STATUS_INFO = 5,
            DECODE_ERROR = 6,
            WRONG_ENCODING = 7,
            CANNOT_GETBYTES = 8,
            NOT_ENCRYPTED = 9,
            NOT_INITIALIZED = 10,
            EMPTY_KEY_ARRAY = 11, // key array is empty (zero length)
            ENCODE_ERROR = 12,
            /// <summary>
            /// Returned by Initialize when no library path was given.
            /// </summary>
            CANNOT_FIND_DLL = 999
        }

        /// <summary>
        /// Encrypt array.
        /// </summary>
        /// <param name="inputArray">It is a byte array.</param>
        /// <param name="keyArray">key is a string. key is a sequence of characters in single byte character set with a length at least three.</param>
        /// <param name="outputArray">It is a byte array.</param>
        /// <param name="keycode">keycode>=0. If keycode is specified, `key` must be same as when `buffer_encode' function was used.</param>
        /// <param name="encodeinfo">codepage info</param>
        /// <returns>error code</returns>
        public ERRORCODES Encrypt(byte[] inputArray, byte[] keyArray, out byte[] outputArray, uint keycode = 0, CODEPAGES encodeinfo = CODEPAGES.NONE)
        {
            ERRORCODES rc = ERRORCODES.OK;

            // The output remains null on every failure path.
            outputArray = null;
            if (!_initialized) { rc = ERRORCODES.NOT_INITIALIZED; goto RetPoint; }

            // Reading the property resolves and caches the export on first use.
            if (Buffer_Encode == null) { rc = ERRORCODES.CANNOT_LOAD_FUNCTION; goto RetPoint; }
            // Starting with length 0 and no buffer lets the first native call report how many
            // bytes it needs.
            uint length = 0;
            IntPtr output = IntPtr.Zero;
            int err;
            // Example: if the ciphertext needs 48 bytes, the first call returns
            // OUTPUT_BUFFER_TOO_SMALL with length set to 48, the loop allocates 48 bytes, and the
            // second call returns OK with length 48. The previous buffer is freed before each new
            // allocation.
            while ((err = Buffer_Encode(
                    inputArray,
                    (uint)inputArray.Length,
                    keyArray,
                    (uint)keyArray.Length,
                    keycode,
                    (byte)encodeinfo,
                    output,
                    ref length)) == (int)CRYPTRETCODES.OUTPUT_BUFFER_TOO_SMALL)
            {
                if (output != IntPtr.Zero) Marshal.FreeHGlobal(output);
                output = Marshal.AllocHGlobal((int)length);
            }

            // The buffer is freed on this path as well, so no unmanaged memory outlives the call.
            if (err != (int)CRYPTRETCODES.OK)
            {
                if (output != IntPtr.Zero) Marshal.FreeHGlobal(output);
                rc = ERRORCODES.ENCODE_ERROR; goto RetPoint;
            }

            // After the OK call, length is the produced size, so exactly that many bytes are
            // copied before the unmanaged buffer is released.
            outputArray = new byte[length];
            Marshal.Copy(output, outputArray, 0, (int)length);
            Marshal.FreeHGlobal(output);

            RetPoint:

            return rc;
        }

        /// <summary>
        ///  Encrypt hex string.
        /// </summary>
        /// <param name="inputArray">input array</param>
        /// <param name="keyArray">key array</param>
        /// <param name="outputHexString">hex string</param>
        /// <param name="keycode">keycode>=0. If keycode is specified, `key` must be same as when `buffer_encode' function was used.</param>
        /// <param name="encodeinfo">codepage info</param>
        public ERRORCODES Encrypt(byte[] inputArray, byte[] keyArray, out string outputHexString, uint keycode = 0, CODEPAGES encodeinfo = CODEPAGES.NONE)
        {
            ERRORCODES rc = ERRORCODES.OK;

            // Failure yields an empty string rather than null.
            outputHexString = string.Empty;
            if (!_initialized) { rc = ERRORCODES.NOT_INITIALIZED; goto RetPoint; }

            byte[] outputArray = null;
            rc = ERRORCODES.OK;

            // The byte overload repeats the initialization check and performs the native call and
            // buffer handling.
            rc = Encrypt(inputArray, keyArray, out outputArray, keycode, encodeinfo);

            if (rc == ERRORCODES.OK)
            {
                // SoapHexBinary writes two hex digits per byte, so the bytes 0x0A, 0xFF, 0x10
                // become "0AFF10".
                var h = new System.Runtime.Remoting.Metadata.W3cXsd2001.SoapHexBinary(outputArray);
                outputHexString = h.ToString();
            }

            RetPoint:

            return rc;
        }

        /// <summary>
        /// Encrypt string.
        /// </summary>
        /// <param name="inputString">input string</param>
        /// <param name="keyString">key string</param>
        /// <param name="outputHexString">output hex string</param>
        /// <param name="keycode">keycode>=0. If keycode is specified, `key` must be same as when `buffer_encode' function was used.</param>
        /// <param name="encodeinfo">codepage info (currently, only none and UTF-8)</param>
        public ERRORCODES Encrypt(string inputString, string keyString, out string outputHexString, uint keycode = 0, CODEPAGES encodeinfo = CODEPAGES.UTF8)
        {
            ERRORCODES rc = ERRORCODES.OK;

            outputHexString = string.Empty;
            // The check runs before the encoding lookup, so an uninitialized instance reports
            // NOT_INITIALIZED even for an unsupported code page.
            if (!_initialized) { rc = ERRORCODES.NOT_INITIALIZED; goto RetPoint; }

            Encoding encoding = null;
            try
            {
                // The code page decides how both the text and the key become bytes. Exception
                // fallbacks make GetBytes throw on a character the code page cannot represent,
                // where it would otherwise substitute one.
                switch (encodeinfo)
                {
                    case CODEPAGES.NONE:
                        // Windows-1252 is single-byte, so a key of n characters becomes n bytes.
                        // Under UTF-8 a non-ASCII character takes two to four bytes, which changes
                        // the key length sent to the native side.
                        encoding = Encoding.GetEncoding("Windows-1252", new EncoderExceptionFallback(), new DecoderExceptionFallback()); // single byte code page
                        break;
                    case CODEPAGES.UTF8:
                        encoding = Encoding.GetEncoding("utf-8", new EncoderExceptionFallback(), new DecoderExceptionFallback());
                        break;
                    default:
                        rc = ERRORCODES.UNSUPPORTED_ENCODING; goto RetPoint;
                }
            }
            catch
            {
                // GetEncoding throws when the code page is unavailable on the running platform,
                // and that case is reported the same way as an unknown CODEPAGES value.
                rc = ERRORCODES.UNSUPPORTED_ENCODING; goto RetPoint;
            }

            byte[] bInput = null;
            byte[] bKey = null;

            try
            {
                // A null string, or a character outside the code page, throws here and becomes
                // CANNOT_GETBYTES. For example, a CJK character cannot be encoded in Windows-1252.
                bInput = encoding.GetBytes(inputString);
            }
            catch
            {
                rc = ERRORCODES.CANNOT_GETBYTES; goto RetPoint;
            }

            try
            {
                // The key goes through the same encoding as the text, so it is subject to the same
                // rule about unrepresentable characters.
                bKey = encoding.GetBytes(keyString);
            }
            catch
            {
                rc = ERRORCODES.CANNOT_GETBYTES; goto RetPoint;
            }

            // The code-page value is passed on to the native encoder. The string Decrypt later
            // picks its encoding from the encodeinfo byte that the status call reports for the
            // ciphertext.
            rc = Encrypt(bInput, bKey, out outputHexString, keycode, encodeinfo);

        RetPoint:

            return rc;
        }

        /// <summary>
        /// Status.
        /// </summary>
        /// <param name="inputArray">It is a byte array.</param>
        /// <param name="status">status</param>
        /// <param name="encodeinfo">encodeinfo</param>
        public ERRORCODES Status(byte[] inputArray, out byte status, out byte encodeinfo)
        {
            ERRORCODES rc = ERRORCODES.OK;

            // Both outputs are zeroed first, so callers see 0 (STATUS.NONE) on early failures.
            status = 0;
            encodeinfo = 0;

            if (!_initialized) { rc = ERRORCODES.NOT_INITIALIZED; goto RetPoint; }

            if (Buffer_Status == null) { rc = ERRORCODES.CANNOT_LOAD_FUNCTION; goto RetPoint; }

            // Any non-zero native return becomes CANNOT_GET_STATUS_INFO; inputArray must be
            // non-null because its Length is read.
            if (Buffer_Status(
                    inputArray,
                    (uint)inputArray.Length,
                    out status,
                    out encodeinfo) != 0)
            {
                rc = ERRORCODES.CANNOT_GET_STATUS_INFO; goto RetPoint;
            }

            RetPoint:

            return rc;
        }

        /// <summary>
        ///  Status.
        /// </summary>
        /// <param name="inputArray">It is a byte array.</param>
        /// <param name="status">status</param>
        public ERRORCODES Status(byte[] inputArray, out byte status)
        {
            ERRORCODES rc = ERRORCODES.OK;

            status = 0;
            // Receives the code-page byte the native call requires, which this overload then
            // discards. The byte-key Decrypt uses this overload only to confirm the buffer is
            // encrypted.
            byte encodeinfo = 0;

            if (!_initialized) { rc = ERRORCODES.NOT_INITIALIZED; goto RetPoint; }

            if (Buffer_Status == null) { rc = ERRORCODES.CANNOT_LOAD_FUNCTION; goto RetPoint; }

            if (Buffer_Status(
                    inputArray,
                    (uint)inputArray.Length,
                    out status,
                    out encodeinfo) != 0)
            {
                rc = ERRORCODES.CANNOT_GET_STATUS_INFO; goto RetPoint;
            }

            RetPoint:

            return rc;
        }

        /// <summary>
        /// Decrypt with a key array.
        /// </summary>
        /// <param name="inputArray">input array</param>
        /// <param name="keys">key array</param>
        /// <param name="outputArray">output array</param>
        public ERRORCODES Decrypt(byte[] inputArray, KEY_ST[] keys, out byte[] outputArray)
        {
            ERRORCODES rc = ERRORCODES.OK;

            outputArray = null;
            if (!_initialized) { rc = ERRORCODES.NOT_INITIALIZED; goto RetPoint; }

            if (Buffer_Decode == null) { rc = ERRORCODES.CANNOT_LOAD_FUNCTION; goto RetPoint; }
            // A null or empty key array is rejected before the native call, because that call
            // needs a reference to keys[0].
            if (keys == null || keys.Length == 0) { rc = ERRORCODES.EMPTY_KEY_ARRAY; goto RetPoint; }

            uint length = 0;
            IntPtr output = IntPtr.Zero;

            int err;

            // keys[0] is passed by reference with the array length as the count. This method never
            // frees the keys, so the caller keeps ownership of their unmanaged memory and must
            // free each one.
            while ((err = Buffer_Decode(
                    inputArray,
                    (uint)inputArray.Length,
                    ref keys[0],
                    (uint)keys.Length,
                    output,
                    out length)) == (int)CRYPTRETCODES.OUTPUT_BUFFER_TOO_SMALL)
            {
                if (output != IntPtr.Zero) Marshal.FreeHGlobal(output);
                output = Marshal.AllocHGlobal((int)length);
            }

            // An OK result with length 0 yields an empty array, and the copy is skipped because
            // there are no bytes to copy.
            rc = ERRORCODES.OK;
            switch (err)
            {
                case (int)CRYPTRETCODES.OK:
                    outputArray = new byte[length];
                    if (length > 0)
                        Marshal.Copy(output, outputArray, 0, (int)length);
                    break;
                default:
                    rc = ERRORCODES.DECODE_ERROR;
                    break;
            }

            // Runs on both success and decode failure, after any copy has finished.
            if (output != IntPtr.Zero) Marshal.FreeHGlobal(output);

            RetPoint:

            return rc;
        }

        /// <summary>
        /// Decrypt.
        /// </summary>
        /// <param name="inputArray">input array</param>
        /// <param name="keyArray">key array</param>
        /// <param name="outputArray">output array</param>
        /// <param name="keycode">keycode>=0. If keycode is specified, `key` must be same as when `buffer_encode' function was used.</param>
        public ERRORCODES Decrypt(byte[] inputArray, byte[] keyArray, out byte[] outputArray, uint keycode = 0)
        {
            ERRORCODES rc = ERRORCODES.OK;

            outputArray = null;
            if (!_initialized) { rc = ERRORCODES.NOT_INITIALIZED; goto RetPoint; }

            if (Buffer_Decode == null) { rc = ERRORCODES.CANNOT_LOAD_FUNCTION; goto RetPoint; }

            byte status;
            // The status check comes before the key is built, so no unmanaged key memory is
            // allocated when the buffer is not encrypted.
            if (Status(inputArray, out status) != ERRORCODES.OK) { rc = ERRORCODES.CANNOT_GET_STATUS_INFO; goto RetPoint; }

            if (status != (byte)STATUS.ENCRYPTED) { rc = ERRORCODES.NOT_ENCRYPTED; goto RetPoint; }

            // Builds the single key by hand instead of with the KEY_ST constructor. The key memory
            // belongs to this method and is freed before it returns.
            KEY_ST[] keys = new KEY_ST[1];
            keys[0].key = Marshal.AllocHGlobal(keyArray.Length);
            Marshal.Copy(keyArray, 0, keys[0].key, keyArray.Length);
            keys[0].len = (uint)keyArray.Length;
            keys[0].code = keycode;

            uint length = 0;
            IntPtr output = IntPtr.Zero;
            int err;
            // The count is fixed at 1 because only one key was built.
            while ((err = Buffer_Decode(
                    inputArray,
                    (uint)inputArray.Length,
                    ref keys[0],
                    1,
                    output,
                    out length)) == (int)CRYPTRETCODES.OUTPUT_BUFFER_TOO_SMALL)
            {
                if (output != IntPtr.Zero) Marshal.FreeHGlobal(output);
                output = Marshal.AllocHGlobal((int)length);
            }

            rc = ERRORCODES.OK;
            switch (err)
            {
                case (int)CRYPTRETCODES.OK:
                    outputArray = new byte[length];
                    if (length > 0)
                        Marshal.Copy(output, outputArray, 0, (int)length);
                    break;
                default:
                    rc = ERRORCODES.DECODE_ERROR;
                    break;
            }

            if (output != IntPtr.Zero) Marshal.FreeHGlobal(output);
            // Freed after the native call. The early returns above all leave before this
            // allocation.
            Marshal.FreeHGlobal(keys[0].key);
            keys = null;

            RetPoint:

            return rc;
        }

        /// <summary>
        /// Decrypt.
        /// </summary>
        /// <param name="inputHexString">input hex string</param>
        /// <param name="keyString">key string</param>
        /// <param name="outputString">output string</param>
        /// <param name="keycode">keycode>=0. If keycode is specified, `key` must be same as when `buffer_encode' function was used.</param>
        public ERRORCODES Decrypt(string inputHexString, string keyString, out string outputString, uint keycode = 0)
        {
            ERRORCODES rc = ERRORCODES.OK;

            outputString = string.Empty;
            if (!_initialized) { rc = ERRORCODES.NOT_INITIALIZED; goto RetPoint; }

            byte status;
            byte encodeinfo;

            byte[] bInput;
            try
            {
                // Parse throws on text that is not a valid hex string, which becomes
                // WRONG_HEX_STRING. For example, "A1B2" gives the two bytes 0xA1, 0xB2.
                var h = System.Runtime.Remoting.Metadata.W3cXsd2001.SoapHexBinary.Parse(inputHexString);
                bInput = h.Value;
            }
            catch
            {
                rc = ERRORCODES.WRONG_HEX_STRING; goto RetPoint;
            }

            // Calls the status export directly. One call both confirms the data is encrypted and
            // supplies the code page used for the key and the plaintext.
            if (Buffer_Status(
                    bInput,
                    (uint)bInput.Length,
                    out status,
                    out encodeinfo) != 0)
            {
                rc = ERRORCODES.CANNOT_GET_STATUS_INFO; goto RetPoint;
            }

            if (status != (byte)STATUS.ENCRYPTED) { rc = ERRORCODES.NOT_ENCRYPTED; goto RetPoint; }

            Encoding encoding = null;
            try
            {
                // The code page comes from the ciphertext's status, not from the caller, so the
                // key string and the plaintext are converted with that code page. A byte other
                // than 0 or 1 gives UNSUPPORTED_ENCODING.
                switch ((CODEPAGES)encodeinfo)
                {
                    case CODEPAGES.NONE:
                        encoding = Encoding.GetEncoding("Windows-1252", new EncoderExceptionFallback(), new DecoderExceptionFallback()); // single byte code page
                        break;
                    case CODEPAGES.UTF8:
                        encoding = Encoding.GetEncoding("utf-8", new EncoderExceptionFallback(), new DecoderExceptionFallback());
                        break;
                    default:
                        rc = ERRORCODES.UNSUPPORTED_ENCODING; goto RetPoint;
                }
            }
            catch
            {
                rc = ERRORCODES.UNSUPPORTED_ENCODING; goto RetPoint;
            }

            byte[] bKey = null;
            try
            {
                // Characters the reported code page cannot represent throw here, exactly as in the
                // string Encrypt.
                bKey = encoding.GetBytes(keyString);
            }
            catch
            {
                rc = ERRORCODES.CANNOT_GETBYTES; goto RetPoint;
            }

            // This key memory is released at FreePoint on every path that reaches the native call.
            KEY_ST[] keys = new KEY_ST[1];
            keys[0].key = Marshal.AllocHGlobal(bKey.Length);
            Marshal.Copy(bKey, 0, keys[0].key, bKey.Length);
            keys[0].len = (uint)bKey.Length;
            keys[0].code = keycode;

            byte[] outputArray = null;
            uint length = 0;
            IntPtr output = IntPtr.Zero;
            int err;
            while ((err = Buffer_Decode(
                    bInput,
                    (uint)bInput.Length,
                    ref keys[0],
                    1,
                    output,
                    out length)) == (int)CRYPTRETCODES.OUTPUT_BUFFER_TOO_SMALL)
            {
                if (output != IntPtr.Zero) Marshal.FreeHGlobal(output);
                output = Marshal.AllocHGlobal((int)length);
            }

            rc = ERRORCODES.OK;
            switch (err)
            {
                case (int)CRYPTRETCODES.OK:
                    // A zero length produces an empty string without calling GetString.
                    if (length > 0)
                    {
                        outputArray = new byte[length];
                        Marshal.Copy(output, outputArray, 0, (int)length);
                        try
                        {
                            // The exception decoder fallback makes invalid byte sequences throw
                            // instead of turning into replacement characters, so they surface as
                            // WRONG_ENCODING rather than as altered text.
                            outputString = encoding.GetString(outputArray);
                        }
                        catch
                        {
                            // Jumps to FreePoint, past the break, so the output buffer and the key
                            // are still released.
                            rc = ERRORCODES.WRONG_ENCODING; goto FreePoint;
                        }
                    }
                    else
                    {
                        outputString = "";
                    }
                    break;
                default:
                    rc = ERRORCODES.DECODE_ERROR;
                    break;
            }

            // The success, decode-error and wrong-encoding paths all meet here. Failures before
            // the key allocation jump to RetPoint and skip these frees.
            FreePoint:

            if (output != IntPtr.Zero) Marshal.FreeHGlobal(output);
            Marshal.FreeHGlobal(keys[0].key);

            RetPoint:

            return rc;
        }

        /// <summary>
        /// Compress.
        /// </summary>
        /// <param name="inputArray">input array</param>
        /// <param name="outputArray">output array</param>
        public ERRORCODES Compress(byte[] inputArray, out byte[] outputArray)
        {
            ERRORCODES rc = ERRORCODES.OK;

            outputArray = null;
            if (!_initialized) { rc = ERRORCODES.NOT_INITIALIZED; goto RetPoint; }

            // Reading the property resolves and caches the compress export on first use.
            if (Buffer_Compress == null) { rc = ERRORCODES.CANNOT_LOAD_FUNCTION; goto RetPoint; }

            uint length = 0;
            IntPtr output = IntPtr.Zero;
            int err;
            // Same grow-and-retry protocol as Encrypt, without a key: the first call with no
            // buffer reports the size needed.
            while ((err = Buffer_Compress(
                    inputArray,
                    (uint)inputArray.Length,
                    output,
                    ref length)) == (int)CRYPTRETCODES.OUTPUT_BUFFER_TOO_SMALL)
            {
                if (output != IntPtr.Zero) Marshal.FreeHGlobal(output);
                output = Marshal.AllocHGlobal((int)length);
            }

            if (err != (int)CRYPTRETCODES.OK)
            {
                if (output != IntPtr.Zero) Marshal.FreeHGlobal(output);
                // A compression failure is reported as ENCODE_ERROR, the value Encrypt also uses
                // for native failures.
                rc = ERRORCODES.ENCODE_ERROR; goto RetPoint;
            }

            outputArray = new byte[length];
            Marshal.Copy(output, outputArray, 0, (int)length);
            Marshal.FreeHGlobal(output);

            RetPoint:

            return rc;
        }

        /// <summary>
        /// Decompress.
        /// </summary>
        /// <param name="inputArray">input array</param>
        /// <param name="outputArray">output array</param>
        public ERRORCODES Decompress(byte[] inputArray, out byte[] outputArray)
        {
            ERRORCODES rc = ERRORCODES.OK;

            outputArray = null;
            if (!_initialized) { rc = ERRORCODES.NOT_INITIALIZED; goto RetPoint; }

            // Reading the property resolves and caches the decompress export on first use.
            if (Buffer_Decompress == null) { rc = ERRORCODES.CANNOT_LOAD_FUNCTION; goto RetPoint; }

            uint length = 0;
            IntPtr output = IntPtr.Zero;
            int err;
            // The same retry loop, so an expanded result of any size is obtained by a second call
            // with a buffer of the reported length.
            while ((err = Buffer_Decompress(
                    inputArray,
                    (uint)inputArray.Length,
                    output,
                    ref length)) == (int)CRYPTRETCODES.OUTPUT_BUFFER_TOO_SMALL)
            {
                if (output != IntPtr.Zero) Marshal.FreeHGlobal(output);
                output = Marshal.AllocHGlobal((int)length);
            }

            if (err != (int)CRYPTRETCODES.OK)
            {
                if (output != IntPtr.Zero) Marshal.FreeHGlobal(output);
                // A decompression failure is reported as DECODE_ERROR, the value the Decrypt
                // overloads also use.
                rc = ERRORCODES.DECODE_ERROR; goto RetPoint;
            }

            outputArray = new byte[length];
            Marshal.Copy(output, outputArray, 0, (int)length);
            Marshal.FreeHGlobal(output);

            RetPoint:

            return rc;
        }

        #region IDisposable Members

        /// <summary>
        /// Dispose.
        /// </summary>
        /// <seealso cref="Dispose(bool)"/>
        public void Dispose()
        {
            // Passes true to mark a direct call. The flag is not otherwise consulted, because only
            // the library handle is released.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disose to clean up unmanaged resources.
        /// </summary>
        /// <param name="disposing">If disposing equals true, the method 
        /// has been called directly or indirectly by a user's code. 
        /// Managed and unmanaged resources can be disposed.
        /// If disposing equals false, the method has been called by the 
        /// runtime from inside the finalizer and you should not reference 
        /// other objects. Only unmanaged resources can be disposed.</param>
        /// <seealso cref="Dispose()"/>
        protected virtual void Dispose(bool disposing)
        {
            {
                // The flag ensures repeated Dispose calls unload the library only once.
                if (!_disposed)
                {
                    // dispose
                    if (_hCryptLibrary != 0)
                    {
                        FreeLibrary(_hCryptLibrary);
                        // Zeroing the handle makes a later lookup of an export not yet resolved
                        // return null.
                        _hCryptLibrary = 0;
                    }

                    _disposed = true;
                }
            }
        }

        #endregion IDisposable Members

        #region Fields / Properties
        /// <summary>
        /// Set only by Initialize; Dispose does not reset it.
        /// </summary>
        private bool _initialized;
        private bool _disposed;
        /// <summary>
        /// Module handle from LoadLibrary, held as an int. Zero means not loaded, and that is the
        /// value the lazy properties and Dispose test.
        /// </summary>
        private int _hCryptLibrary;
        /// <summary>
        /// Path of the native crypt library passed to LoadLibrary.
        /// </summary>
        private string _cryptDllPath;
        #endregion Fields / Properties
    }
    #endregion CLASS : CryptHelper
}
