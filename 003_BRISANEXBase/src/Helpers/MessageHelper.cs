/*
 * Loads stored mail messages that may be encrypted, compressed or held inside a SolFS container,
 * and exposes their parts through properties computed on first read. A load goes through
 * _LoadMailMessage, which clears cached state and calls _GetMessageFile. That method reads the
 * file or extracts it with SolFSHelper, removes encryption and compression layers with
 * CryptHelper, and writes an unpacked copy when needed; the result is then parsed into the shared
 * Chilkat Email object. TextBody, HtmlBody, Headers, Attachments and Hash compute their values
 * after a load and keep them in fields. The SaveAttachment overloads reload only when the path
 * differs from the loaded one, while SaveMailMessage writes the unpacked bytes without touching
 * the loaded state.
 */
using System;
using System.Linq;
using System.Text;
using Chilkat;

namespace BRISANEX.Base.Helpers
{
    /// <summary>
    /// Summary description for MessageHelper.
    /// </summary>
    /// <example>
    /// Load complete message w/o attachments/inline content
    /// <code>
    ///     string path = "G:\\Backup-0001-0001.asmst\\Sent\\Central\\2012\\03\\29\\20120329195931-260.asmsg";
    ///     CryptHelper.KEY_ST[] keys = 
    ///         {
    ///             new CryptHelper.KEY_ST(
    ///                 "<key>", 
    ///                 "<iv>", 
    ///                 "<key-id>", 
    ///                 "<key-hash>"
    ///             )
    ///         };
    ///     MessageHelper messageHelper = new MessageHelper();
    ///     MessageHelper.ERRORCODES errorCode = messageHelper.LoadMailMessage(path, keys);
    ///     if(errorCode == MessageHelper.ERRORCODES.OK)
    ///     {
    ///         string headers = messageHelper.Headers;
    ///         string textBody = messageHelper.TextBody;
    ///         string htmlBody = messageHelper.HtmlBody;
    ///         string[] attachments = messageHelper.Attachments;
    ///     }
    /// </code>
    /// Load complete message w/ attachments/inline content
    /// Important to set right parameters
    /// <code>
    ///     string path = "G:\\Backup-0001-0001.asmst\\Sent\\Central\\2012\\03\\29\\20120329195931-260.asmsg";
    ///     CryptHelper.KEY_ST[] keys = 
    ///         {
    ///             new CryptHelper.KEY_ST(
    ///                 "<key>", 
    ///                 "<iv>", 
    ///                 "<key-id>", 
    ///                 "<key-hash>"
    ///             )
    ///         };
    ///     string inlineFolder = "g:\\TEMP2\\", inlinePrefix = "_X_", inlineURL = "/temp/";
    ///     MessageHelper messageHelper = new MessageHelper();
    ///     MessageHelper.ERRORCODES errorCode = messageHelper.LoadMailInline(path, keys, inlineFolder, inlineURL, inlinePrefix);
    ///     if(errorCode == MessageHelper.ERRORCODES.OK)
    ///     {
    ///         string headers = messageHelper.Headers;
    ///         string textBody = messageHelper.TextBody;
    ///         string htmlBody = messageHelper.HtmlBody;
    ///         string[] attachments = messageHelper.Attachments;
    ///     }
    /// </code>
    /// </example>
    public class MessageHelper : IDisposable
    {
        /// <summary>
        /// Result codes for the public load and save methods, with OK as zero. _LoadMailMessage
        /// reports every failure from _GetMessageFile as CANNOT_GET_MESSAGE, so decrypt, decompress
        /// and write failures reach callers under their own codes only from SaveMailMessage.
        /// </summary>
        public enum ERRORCODES : int
        {
            OK = 0,
            CANNOT_READ_FILE = 1,
            CANNOT_LOAD_MESSAGE = 2,
            UNKNOWN_MESSAGE_STATUS = 3,
            CANNOT_DECRYPT = 4,
            CANNOT_DECOMPRESS = 5,
            CANNOT_WRITE_FILE = 6,
            CANNOT_GET_MESSAGE = 7,
            CANNOT_INITALIZE_CRYPT_LIBRARY = 8,
            CANNOT_LOAD_CHILKAT = 9,
            CANNOT_SAVE_ATTACHMENT = 10,
            CANNOT_FIND_ATTACHMENT = 11,
        };

        #region Private Properties
        /// <summary>
        /// Created once in the constructor and reused by every load; LoadEml replaces its content,
        /// and the lazy getters read from it.
        /// </summary>
        private Email _email;
        private MailMan _mailman;

        /// <summary>
        /// Cleared at the start of each load and set only after LoadEml succeeds; while it is false
        /// the getters return their fields without computing anything.
        /// </summary>
        private bool _isLoaded;
        /// <summary>
        /// The path given to the last successful load; both SaveAttachment overloads compare
        /// against it, ignoring case, to decide whether to reload.
        /// </summary>
        private string _path;
        private string _textBody;
        private string _htmlBody;
        private string _headers;
        private string[] _attachments;
        private string _hash;
        /// <summary>
        /// Holds the final bytes after all decrypt and decompress steps; Headers parses its header
        /// block from these bytes rather than from the parsed Email.
        /// </summary>
        private byte[] _rfc822Content;

        /// <summary>
        /// Stored by each load; HtmlBody tries unpacking only when all three are non-null, so loads
        /// made by LoadMailMessage or by a SaveAttachment reload get the stored HTML body.
        /// </summary>
        private string _inlineFolder;
        private string _inlineURL;
        private string _inlinePrefix;

        /// <summary>
        /// Compared with MailLoader.UNPACK_METHOD.AspUnpack in HtmlBody; any other value takes the
        /// AspUnpack2 branch.
        /// </summary>
        private int _unpackMethod;

        private bool _disposed;
        /// <summary>
        /// Passed to every CryptHelper created in _GetMessageFile.
        /// </summary>
        private string _cryptDllPath;
        #endregion

        #region Public Properties
        /// <summary>
        /// Message is loaded
        /// </summary>
        /// <remarks>
        /// The property is <c>Read-only</c>.
        /// </remarks>
        public bool IsLoaded
        {
            get
            {
                return _isLoaded;
            }
        }
        /// <summary>
        /// Message text body
        /// </summary>
        /// <remarks>
        /// The property is <c>Read-only</c>.
        /// </remarks>
        public string TextBody
        {
            get
            {
                // Filled once per load: each load resets _textBody to null, and the first read
                // after a successful load caches the Email's plain-text body.
                if (_textBody == null 
                    && _isLoaded 
                    && _email != null)
                {
                    _textBody = _email.GetPlainTextBody();
                }

                return _textBody;
            }
        }
        /// <summary>
        /// Message html body
        /// </summary>
        /// <remarks>
        /// The property is <c>Read-only</c>.
        /// </remarks>
        public string HtmlBody
        {
            get
            {
                if (_htmlBody == null 
                    && _isLoaded 
                    && _email != null)
                {
                    // LoadMailInline's default null prefix fails this check, so inline unpacking
                    // is skipped and the stored HTML body is used.
                    if(_inlineFolder != null 
                        && _inlineURL != null 
                        && _inlinePrefix != null)
                    {
                        // it's set to unpack, so try that first:
                        if (_unpackMethod == (int)MailLoader.UNPACK_METHOD.AspUnpack)
                        {
                            // use AspUnpack first:
                            if (_email.AspUnpack(_inlinePrefix, _inlineFolder, _inlineURL, true)) //rewriteURLs => true
                            {
                                try
                                {
                                    // The page is read back from the inline folder as
                                    // {prefix}Email.html, e.g. folder C:\inline and prefix _X_
                                    // give C:\inline\_X_Email.html; any read error is swallowed,
                                    // leaving _htmlBody null for the fallback below.
                                    _htmlBody = System.IO.File.ReadAllText(
                                        string.Format("{0}\\{1}Email.html",
                                            _inlineFolder,
                                            _inlinePrefix));
                                    // Every occurrence of the prefix gets the URL put in front,
                                    // e.g. with prefix _X_ and URL /temp/ a reference _X_logo.png
                                    // becomes /temp/_X_logo.png, so links point at the web
                                    // location of the unpacked files.
                                    _htmlBody = _htmlBody.Replace(_inlinePrefix, _inlineURL + _inlinePrefix);
                                }
                                catch
                                {
                                }
                            }
                        }
                        else
                        {
                            // Use AspUnpack2
                            byte[] bytes = _email.AspUnpack2(_inlinePrefix, _inlineFolder, _inlineURL, true);
                            if (bytes != null)
                            {
                                // AspUnpack2 hands the HTML back as bytes, decoded here as UTF-8;
                                // a null result falls through to the fallback.
                                System.Text.UTF8Encoding e = new System.Text.UTF8Encoding();
                                _htmlBody = e.GetString(bytes);
                            }
                        }
                    }

                    // Fallback when unpacking is off or produced nothing: the HTML body as stored
                    // in the message.
                    if (_htmlBody == null)
                    {
                        _htmlBody = _email.GetHtmlBody();
                    }
                }

                return _htmlBody;
            }
        }
        /// <summary>
        /// Headers
        /// </summary>
        /// <remarks>
        /// The property is <c>Read-only</c>.
        /// </remarks>
        public string Headers
        {
            get
            {
                // Headers come from the raw unpacked bytes, not the parsed Email, so they appear
                // as written in the message data.
                if (_headers == null 
                    && _isLoaded 
                    && _rfc822Content != null)
                {
                    byte[] headers;
                    // GetHeaders copies the bytes before the first CR LF CR LF marker; its return
                    // value is not used.
                    GetHeaders(_rfc822Content, out headers);
                    if (headers != null)
                    {
                        // ASCII decoding turns any byte above 0x7F into '?', so raw 8-bit header
                        // text is not kept as written.
                        ASCIIEncoding e = new ASCIIEncoding();
                        _headers = e.GetString(headers);
                    }
                    else
                    {
                        // No marker found: an empty string is cached, so later reads skip the
                        // search.
                        _headers = string.Empty;
                    }
                }
                return _headers;
            }
        }
        /// <summary>
        /// Message attachment filenames if any (only filenames)
        /// </summary>
        /// <remarks>
        /// The property is <c>Read-only</c>.
        /// </remarks>
        public string[] Attachments
        {
            get
            {
                // Filled once per load with one entry per attachment in the Email's order; these
                // are the filenames as the Email reports them, not the cleaned names
                // SaveAttachment matches against.
                if (_attachments == null && _isLoaded)
                {
                    _attachments = new string[_email.NumAttachments];
                    for (int i = 0; i < _email.NumAttachments; i++)
                    {
                        _attachments[i] = _email.GetAttachmentFilename(i);
                    }
                }
                return _attachments;
            }
        }
        /// <summary>
        /// Hash
        /// </summary>
        /// <remarks>
        /// The property is <c>Read-only</c>.
        /// </remarks>
        public string Hash
        {
            get
            {
                if (_hash == null && _isLoaded)
                {
                    // Hash reads the Email's own HTML and text bodies, not HtmlBody, so inline
                    // unpacking and URL rewriting do not change it.
                    _hash = CalculateHash(_email);
                }
                return _hash;
            }
        }

        /// <summary>
        /// Builds a two-step digest of the bodies: the hex MD5 of HTML body plus text body becomes
        /// the key of an HMAC-SHA1 over the same string, returned as hex. Returns null if the
        /// Crypt2 unlock fails or the MD5 step yields null.
        /// </summary>
        private static string CalculateHash(Email email)
        {
            string hash = null;
            Crypt2 crypt = new Crypt2();
            bool unlock = crypt.UnlockComponent("CRYPT_UNLOCK_CODE_PLACEHOLDER");
            if (unlock)
            {
                crypt.HashAlgorithm = "md5";
                crypt.EncodingMode = "hex";
                crypt.Charset = "utf8";
                // The HTML body comes first in the concatenation; the same bodies in the other
                // order would give a different hash.
                string data = string.Concat(email.GetHtmlBody(), email.GetPlainTextBody());

                string strKey1 = crypt.HashStringENC(data);

                if (strKey1 != null)
                {
                    crypt.HashAlgorithm = "sha-1";
                    // The key is passed as hex, so the HMAC uses the 16 raw MD5 bytes rather than
                    // the 32-character string.
                    crypt.SetHmacKeyEncoded(strKey1, "hex");
                    hash = crypt.HmacStringENC(data);
                }
            }

            return hash;
        }

        /// <summary>
        /// RFC822 Content
        /// </summary>
        /// <remarks>
        /// The property is <c>Read-only</c>.
        /// </remarks>
        public byte[] RFC822Content { get { return _rfc822Content; } }
        /// <summary>
        /// Copies the bytes before the header terminator into headers, leaving headers null when
        /// FindAInB returns -1. For content A CR LF CR LF B the marker starts at index 1, so
        /// headers is the single byte A and the blank line itself is excluded.
        /// </summary>
        private int GetHeaders(byte[] content, out byte[] headers)
        {
            int result = 0;
            byte[] endLines = new byte[] { 0x0d, 0x0a, 0x0d, 0x0a };
            int length = FindAInB(ref endLines, ref content);

            headers = null;
            if (length > -1)
            {
                // found endlines marker, copy ...
                headers = new byte[length];
                for (int i = 0; i < length; i++)
                {
                    headers[i] = content[i];
                }
            }

            return result;
        }

        // find array in array
        private int FindAInB(ref byte[] arrayA, ref byte[] arrayB)
        {
            // Returns the index in arrayB where a run matching arrayA begins, or -1. currentA
            // counts bytes matched so far, and result records the run's start, set only when that
            // start is below arrayB.Length - arrayA.Length.
            int result = -1;
            int currentA = 0;
            for (int i = 0; i < arrayB.Length; i++)
            {
                if (arrayA[currentA] == arrayB[i])
                {
                    // if first match, set result:
                    if (result == -1 && i < arrayB.Length - arrayA.Length)
                    {
                        result = i;
                    }
                    currentA++;
                    if (currentA == arrayA.Length)
                    {
                        break;
                    }
                }
                else
                {
                    // On a mismatch after a partial run, i moves back by the matched count so
                    // that, after the loop's increment, scanning resumes one byte past where the
                    // run began; e.g. a run starting at 1 that fails at 3 with currentA 2 resumes
                    // at 2 and compares it against arrayA[0].
                    i -= currentA;
                    currentA = 0;
                    result = -1;
                }
            }
            return result;
        }
        #endregion
        #region Constructor / Destructor
        /// <summary>
        /// Constructor
        /// </summary>
        public MessageHelper(string cryptDllPath = null, int unpackMethod = (int)MailLoader.UNPACK_METHOD.AspUnpack2)
        {
            // Starts with nothing loaded; unpackMethod defaults to AspUnpack2, so HtmlBody uses
            // the byte-returning unpack unless AspUnpack is passed in.
            _disposed = false;
            _isLoaded = false;
            _path = null;
            _email = null;
            _rfc822Content = null;
            _textBody = null;
            _htmlBody = null;

            _cryptDllPath = cryptDllPath;

            _unpackMethod = unpackMethod;

            _mailman = new MailMan();
            _mailman.UnlockComponent("MAIL_UNLOCK_CODE_PLACEHOLDER");
            // The single Email instance used by every load and property; it is released only
            // through Dispose.
            _email = new Email();
        }
        /// <summary>
        /// Destructor
        /// </summary>
        public void Dispose()
        {
            // Dispose(true) releases the Chilkat objects, and the _disposed flag makes repeated
            // calls do nothing.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                // The Chilkat objects are released only on the explicit Dispose path, not when
                // disposing is false.
                if (disposing)
                {
                    _email.Dispose();
                    _mailman.Dispose();
                }
                this._disposed = true;
            }
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Load secure message file w/o inline path settings
        /// </summary>
        /// <param name="path">Message file location</param>
        /// <param name="keys">Decryption keys</param>
        /// <returns>
        /// <see cref="ERRORCODES"/> with OK if successful or Error code if not
        /// </returns>
        public ERRORCODES LoadMailMessage(string path, CryptHelper.KEY_ST[] keys)
        {
            // Passes no inline settings, so HtmlBody after this load returns the message's stored
            // HTML body.
            return _LoadMailMessage(
                path: path,
                keys: keys,
                inlineFolder: null,
                inlineURL: null,
                inlinePrefix: null
                );
        }
        /// <summary>
        /// Load secure message file w/inline path settings
        /// </summary>
        /// <param name="path">Message file location</param>
        /// <param name="keys">Decryption keys</param>
        /// <param name="inlineFolder">Destination folder for inline files</param>
        /// <param name="inlineURL">URL to map inline files</param>
        /// <param name="inlinePrefix">Prefix for inline files</param>
        /// <returns>
        /// <see cref="ERRORCODES"/> with OK if successful or Error code if not
        /// </returns>
        public ERRORCODES LoadMailInline(string path, CryptHelper.KEY_ST[] keys, string inlineFolder, string inlineURL, string inlinePrefix = null)
        {
            // HtmlBody unpacks only when all three inline values are non-null; with the default
            // null prefix it falls back to the stored HTML body.
            return _LoadMailMessage(
                path: path,
                keys: keys,
                inlineFolder: inlineFolder,
                inlineURL: inlineURL,
                inlinePrefix: inlinePrefix
                );
        }
        /// <summary>
        /// Save secure raw message file
        /// </summary>
        /// <param name="path">Message file location</param>
        /// <param name="keys">Decryption keys</param>
        /// <param name="destination">Destination filename for raw message, specify folder only to save it in the folder</param>
        /// <returns>
        /// <see cref="ERRORCODES"/> with OK if successful or Error code if not
        /// </returns>
        public ERRORCODES SaveMailMessage(string path, CryptHelper.KEY_ST[] keys, ref string destination)
        {
            byte[] content;

            // Runs only the read, unpack and write steps, leaving the loaded message and its
            // cached values untouched. A non-null destination, even an empty one, gets the bytes
            // written (empty is replaced by a temp path). A null destination becomes a temp path
            // when unpacking happened, or path itself with nothing written when the file was
            // already plain.
            return _GetMessageFile(
                path: path,
                keys: keys,
                messageFile: ref destination,
                content: out content
                );
        }
        /// <summary>
        /// Save secure attachment
        /// </summary>
        /// <param name="path">Message file location</param>
        /// <param name="keys">Decryption keys</param>
        /// <param name="attachmentName">Attachment name</param>
        /// <param name="attachmentFilename">Attachment filename</param>
        /// <param name="attachmentType">Attachment content type</param>
        /// <param name="destinationFolder">Destination folder to save the attachment</param>
        /// <param name="savedAttachmentFile">Destination file after saving the attachment</param>
        /// <returns>
        /// <see cref="ERRORCODES"/> with OK if successful or Error code if not
        /// </returns>
        public ERRORCODES SaveAttachment(
            string path,
            CryptHelper.KEY_ST[] keys,
            string attachmentName,
            string attachmentFilename,
            string attachmentType,
            string destinationFolder,
            out string savedAttachmentFile
             )
        {
            #region savedAttachmentFile
            ERRORCODES e = ERRORCODES.OK;
            savedAttachmentFile = string.Empty;
            #endregion
            #region Load Mail Message (save status)
            // Reloads only when nothing is loaded or the path differs ignoring case; keys are not
            // compared, and a reload passes no inline settings, replacing any set by
            // LoadMailInline.
            if (!_isLoaded || !path.Equals(_path, StringComparison.OrdinalIgnoreCase))
            {
                e = _LoadMailMessage(
                    path: path,
                    keys: keys,
                    inlineFolder: null,
                    inlineURL: null,
                    inlinePrefix: null
                    );
                if (e != ERRORCODES.OK)
                {
                    return e;
                }
            }
            if (!_isLoaded)
            {
                return ERRORCODES.CANNOT_LOAD_MESSAGE;
            }
            #endregion
            #region Search Attachments
            bool attachmentFound = false;
            for (int i = 0; i < _email.NumAttachments; i++)
            {
                string attFilename = _email.GetAttachmentFilename(i);
                if (attFilename != null)
                {
                    // Names are cleaned with CleanFilename before matching, but the saved path
                    // below uses the uncleaned name.
                    attFilename = attFilename.CleanFilename();
                }

                string attContentType = _email.GetAttachmentContentType(i);

                // Matches when the requested name agrees with the cleaned filename through
                // StartEq, or when both the requested filename and content type agree; the first
                // match ends the search.
                if (attachmentName.StartEq(attFilename, StringComparison.OrdinalIgnoreCase)
                    || (attachmentFilename.StartEq(attFilename, StringComparison.OrdinalIgnoreCase)
                        && attachmentType.StartEq(attContentType, StringComparison.OrdinalIgnoreCase)))
                {
                    if (_email.SaveAttachedFile(i, destinationFolder))
                    {
                        // The reported path is built from the folder and the Email's filename, not
                        // returned by the save call.
                        savedAttachmentFile = string.Format("{0}\\{1}", destinationFolder, _email.GetAttachmentFilename(i));
                        e = ERRORCODES.OK;
                    }
                    else
                    {
                        e = ERRORCODES.CANNOT_SAVE_ATTACHMENT;
                    }
                    attachmentFound = true;
                    break;
                }
            }
            #endregion
            #region Search Related Items
            // Related items are searched only when no attachment matched, and use plain
            // case-insensitive equality on the filename instead of StartEq.
            if (!attachmentFound)
            {
                for (int i = 0; i < _email.NumRelatedItems; i++)
                {
                    string relFilename = _email.GetRelatedFilename(i);
                    string relContentType = _email.GetRelatedContentType(i);

                    if (attachmentName.Equals(relFilename, StringComparison.OrdinalIgnoreCase)
                        || (attachmentFilename.Equals(relFilename, StringComparison.OrdinalIgnoreCase)
                            && attachmentType.Equals(relContentType, StringComparison.OrdinalIgnoreCase)))
                    {
                        if (_email.SaveRelatedItem(i, destinationFolder))
                        {
                            savedAttachmentFile = string.Format("{0}\\{1}", destinationFolder, _email.GetRelatedFilename(i));
                            e = ERRORCODES.OK;
                        }
                        else
                        {
                            e = ERRORCODES.CANNOT_SAVE_ATTACHMENT;
                        }
                        attachmentFound = true;
                        break;
                    }
                }
            }
            #endregion
            #region Last step: Save
            // A match whose save failed keeps CANNOT_SAVE_ATTACHMENT; only finding no match at all
            // gives CANNOT_FIND_ATTACHMENT.
            if (!attachmentFound)
            {
                e = ERRORCODES.CANNOT_FIND_ATTACHMENT;
            }
            #endregion

            return e;
        }
        /// <summary>
        /// Save secure attachment by index
        /// </summary>
        /// <param name="path">Message file location</param>
        /// <param name="keys">Decryption keys</param>
        /// <param name="index">Attachment index (zero-based)</param>
        /// <param name="destinationFolder">Destination folder to save the attachment</param>
        /// <param name="savedAttachmentFile">Destination file after saving the attachment</param>
        /// <returns>
        /// <see cref="ERRORCODES"/> with OK if successful or Error code if not
        /// </returns>
        public ERRORCODES SaveAttachment(
            string path,
            CryptHelper.KEY_ST[] keys,
            uint index,
            string destinationFolder,
            out string savedAttachmentFile
             )
        {
            #region savedAttachmentFile
            ERRORCODES e = ERRORCODES.OK;
            savedAttachmentFile = string.Empty;
            #endregion
            #region Load Mail Message (save status)
            if (!_isLoaded || !path.Equals(_path, StringComparison.OrdinalIgnoreCase))
            {
                e = _LoadMailMessage(
                    path: path,
                    keys: keys,
                    inlineFolder: null,
                    inlineURL: null,
                    inlinePrefix: null
                    );
                if (e != ERRORCODES.OK)
                {
                    return e;
                }
            }
            if (!_isLoaded)
            {
                return ERRORCODES.CANNOT_LOAD_MESSAGE;
            }
            #endregion
            #region Check Index
            // The uint index and int bound are compared as long: with 0 attachments the bound is
            // -1 and every index is rejected, while with 3 attachments index 2 passes and 3 is
            // rejected.
            if (index > _email.NumAttachments - 1)
            {
                return ERRORCODES.CANNOT_FIND_ATTACHMENT;
            }
            #endregion
            #region Save Attachment
            // Only attachments are reachable by index; related items cannot be saved through this
            // overload.
            if (_email.SaveAttachedFile((int)index, destinationFolder))
            {
                savedAttachmentFile = string.Format("{0}\\{1}", destinationFolder, _email.GetAttachmentFilename((int)index));
                e = ERRORCODES.OK;
            }
            else
            {
                e = ERRORCODES.CANNOT_SAVE_ATTACHMENT;
            }

            #endregion

            return e;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Resets state first, so a failed load leaves IsLoaded false and the bodies, attachment
        /// list, hash and raw content cleared. messageFile starts null, so _GetMessageFile either
        /// writes a temp copy or hands back path itself.
        /// </summary>
        private ERRORCODES _LoadMailMessage(string path, CryptHelper.KEY_ST[] keys, string inlineFolder, string inlineURL, string inlinePrefix)
        {
            ERRORCODES e = ERRORCODES.OK;
            string messageFile;
            _isLoaded = false;
            _path = null;
            _textBody = null;
            _htmlBody = null;

            _inlineFolder = inlineFolder;
            _inlineURL = inlineURL;
            _inlinePrefix = inlinePrefix;

            _attachments = null;
            _hash = null;
            _rfc822Content = null;

            messageFile = null;

            e = _GetMessageFile(path, keys, ref messageFile, out _rfc822Content);

            if (e != ERRORCODES.OK)
            {
                // The specific cause from _GetMessageFile is replaced by this single code.
                return ERRORCODES.CANNOT_GET_MESSAGE;
            }

            // Load decrypted/decompressed file:
            bool success = _email.LoadEml(messageFile);
            if (!success)
            {
                _Log(_email.LastErrorText);
                // On a parse failure the temp copy is deleted, but never the source file, which
                // the path comparison excludes; delete errors are ignored.
                try { if (!messageFile.Equals(path, StringComparison.OrdinalIgnoreCase)) System.IO.File.Delete(messageFile); } catch { }
                return ERRORCODES.CANNOT_LOAD_CHILKAT;
            }
            _email.Charset = "utf-8";
            // _path and _isLoaded are set only here, after parsing succeeded.
            _path = path;
            _isLoaded = true;
            // The temp copy is removed once parsed, and delete errors are ignored.
            if (!messageFile.Equals(path, StringComparison.OrdinalIgnoreCase))
            {
                // delete temp file:
                try
                {
                    System.IO.File.Delete(messageFile);
                }
                catch
                {
                }
            }

            return e;
        }
        /// <summary>
        /// Produces the fully unpacked bytes of a message. It reads path directly or extracts it
        /// from a SolFS container, removes encryption and compression layers one at a time, then
        /// decides which file LoadEml should read. messageFile is both the requested output file on
        /// entry and the file holding the unpacked bytes on return.
        /// </summary>
        private ERRORCODES _GetMessageFile(string path, CryptHelper.KEY_ST[] keys, ref string messageFile, out byte[] content)
        {
            ERRORCODES e = ERRORCODES.OK;

            byte[] buffer = null;
            bool unpacked = false;
            content = null;

            e = _ReadFile(path, out buffer, _READAS.PLAIN);

            // When the file cannot be read, path is treated as an item in a SolFS container. All
            // parts but the last two, plus .asmst, name the container, and the last two name the
            // item, e.g. D:\a\b\c\d\e.msg gives container D:\a\b\c.asmst and item d\e.msg; fewer
            // than six parts is rejected.
            if (e != ERRORCODES.OK)
            {
                // message not found, so try SolFSNet:
                path = path.Replace('/', '\\');
                string[] pathParts = path.Split('\\');
                if (pathParts.Length < 6)
                {
                    return ERRORCODES.CANNOT_LOAD_MESSAGE;
                }

                string solFSPath = string.Concat(string.Join("\\", pathParts.Take(pathParts.Length - 2)), ".asmst");
                string solFSRoot = string.Join("\\", pathParts.Skip(pathParts.Length - 2));
                string solFSMimeType = null;
                int solFSError = SolFSHelper.ExtractFile(solFSPath, solFSRoot, out buffer, out solFSMimeType);
                if (solFSError != 0)
                {
                    return ERRORCODES.CANNOT_LOAD_MESSAGE;
                }

                // Extracted bytes exist only in memory, so unpacked forces a file to be written
                // below for LoadEml.
                unpacked = true; // content is unpacked but not decrypted or decompressed
            }

            if (buffer == null || buffer.Length == 0)
            {
                return ERRORCODES.CANNOT_LOAD_MESSAGE;
            }

            // Get the crypt library ready ...:
            using (CryptHelper crypt = new CryptHelper(_cryptDllPath))
            {
                byte status = 0;
                byte[] plain;
                CryptHelper.ERRORCODES ce = CryptHelper.ERRORCODES.OK;

                ce = crypt.Initialize();
                if (ce != CryptHelper.ERRORCODES.OK)
                {
                    return ERRORCODES.CANNOT_INITALIZE_CRYPT_LIBRARY;
                }

                // Each pass asks CryptHelper for the buffer's status and removes one layer, so
                // nested layers such as compressed data inside encryption take several passes. The
                // loop ends when Status reports 0 or returns an error, leaving buffer as it is.
                while (crypt.Status(buffer, out status) == CryptHelper.ERRORCODES.OK && status != 0)
                {
                    switch (status)
                    {
                        case (byte)CryptHelper.STATUS.ENCRYPTED:
                            // decrypt
                            ce = crypt.Decrypt(buffer, keys, out plain);
                            if (ce != CryptHelper.ERRORCODES.OK)
                            {
                                return ERRORCODES.CANNOT_DECRYPT;
                            }
                            unpacked = true;
                            break;
                        case (byte)CryptHelper.STATUS.COMPRESSED:
                            // decompress
                            ce = crypt.Decompress(buffer, out plain);
                            if (ce != CryptHelper.ERRORCODES.OK)
                            {
                                return ERRORCODES.CANNOT_DECOMPRESS;
                            }
                            unpacked = true;
                            break;
                        default:
                            // unknown
                            return ERRORCODES.UNKNOWN_MESSAGE_STATUS;
                    }
                    // The output of each step becomes the input of the next Status check.
                    buffer = plain;
                }
            }

            // Save decrypted file:
            if (unpacked || messageFile != null || messageFile == string.Empty)
            {
                if (messageFile == null || messageFile == string.Empty)
                {
                    // The temp name is the TEMP folder from DirPathHelper plus the source file's
                    // name, e.g. a source ending in x.msg is written as TEMP\x.msg.
                    messageFile = string.Format("{0}\\{1}", DirPathHelper.GetPath("TEMP"), System.IO.Path.GetFileName(path));
                }
                try
                {
                    System.IO.File.WriteAllBytes(messageFile, buffer);
                }
                catch (Exception)
                {
                    return ERRORCODES.CANNOT_WRITE_FILE;
                }
            }
            else
            {
                // No copy needed: LoadEml reads the original file, and _LoadMailMessage skips
                // deleting it because messageFile equals path.
                messageFile = path;
            }

            // content is set only here on success; every early return leaves it null.
            content = buffer;

            return ERRORCODES.OK;
        }
        private ERRORCODES _ReadFile(string filename, out byte[] buffer, _READAS mode)
        {
            buffer = null;
            // Any read exception gives CANNOT_READ_FILE with buffer null, which _GetMessageFile
            // takes as the cue to try the SolFS container.
            try
            {
                buffer = System.IO.File.ReadAllBytes(filename);
            }
            catch
            {
                return ERRORCODES.CANNOT_READ_FILE;
            }

            return ERRORCODES.OK;
        }
        #endregion
        #region Private Methods
        private void _Log(string s)
        {
        }
        #endregion
        #region Private Definition
        private enum _READAS
        {
            CRYPT = 0,
            DECRYPY = 1,
            PLAIN = 2,
        };
        #endregion
    }
}
