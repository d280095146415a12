/*
 * Wraps the server's HTTP API as blocking static calls. Each method joins a relative path to the
 * server URL with APIBase.AbsolutePath, has APIBase.InitRequest prepare the request, and waits on
 * the send task. It then turns the response into an int code, a deserialized object or a stream
 * task, with failure text in an errorMsg out/ref parameter. GetPublicKey and GetServerVersion pass
 * no username, password or key. The other calls take a publicKey string and a serverVersion int,
 * the same types those two produce. Each call builds its own HttpClient, so calls share no state,
 * and only three methods catch exceptions thrown while sending.
 */
using BRISANEX.API.Base;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Text;
using System.Web.Script.Serialization;

namespace BRISANEX.API.Client
{
    /// <summary>
    /// Holds only static methods and no fields, so nothing carries over from one call to the next;
    /// the caller passes url, credentials and versions every time.
    /// </summary>
    public class REST
    {
        //
        // Enumerations
        //
        #region ENUMERATIONS
        public enum ERRCodes
        {
            /// <summary>
            /// ERR_OK is pinned to 0 and each later member takes the next integer in declaration
            /// order, so ERR_EXCEPTION is 1 and ERR_NOT_FOUND is 6; callers receive these as plain
            /// ints, so reordering or inserting members changes the numbers they compare against.
            /// </summary>
            [Description("Success")]
            ERR_OK = 0,
            [Description("Exception error")]
            ERR_EXCEPTION,
            [Description("Generic error")]
            ERR_GENERIC,
            [Description("Error getting public key from server")]
            ERR_NO_PUBLICKEY,
            [Description("Internal server error")]
            ERR_INTERNAL_SERVER_ERROR,
            [Description("User is not authorized")]
            ERR_UNAUTHORIZED,
            [Description("Server not found")]
            ERR_NOT_FOUND
        }
        #endregion

        //
        // Server operations
        //
        #region SERVER OPERATIONS

        /// <summary>
        /// Get public key
        /// </summary>
        /// <param name="url">server url</param>
        /// <param name="clientRevision">Client revision</param>
        /// <param name="publicKey">[OUTPUT] Public key</param>
        /// <param name="errorMsg">[OUTPUT] Description of error</param>
        /// <returns></returns>
        public static int GetPublicKey(string url, string clientRevision, out string publicKey, out string errorMsg)
        {
            // Relative path; AbsolutePath combines it with the url argument.
            string requestUri = "api/publickeys";

            //
            // Init variables
            //
            HttpClient client = APIBase.InitHttpClient();
            // Both out parameters are set before the first return, so every early exit leaves
            // publicKey empty rather than unassigned.
            errorMsg = string.Empty;
            publicKey = string.Empty;

            //
            // Setup request
            //
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, APIBase.AbsolutePath(requestUri, url));
            // The three nulls take the places of username, password and public key, which later
            // calls fill in.
            APIBase.InitRequest(request, client, null, null, null, clientRevision);

            HttpResponseMessage response = default(HttpResponseMessage);
            try
            {
                // Blocking on Result wraps a send failure in an AggregateException, whose own
                // message is generic; the loop below walks into the inner exceptions to reach the
                // real cause.
                response = client.SendAsync(request).Result;
            }
            catch (Exception ex)
            {
                StringBuilder sb = new StringBuilder();
                // Joins the message of each exception in the InnerException chain with newlines,
                // outermost first; an AggregateException wrapping an HttpRequestException that
                // wraps a socket error yields three lines. The walk stops at the first null
                // exception or null Message.
                while (ex != null && ex.Message != null)
                {
                    if (sb.Length > 0) sb.Append("\n");
                    sb.Append(ex.Message);
                    ex = ex.InnerException;
                }
                errorMsg = sb.ToString();
                // Means the server was never reached or the send failed, as opposed to a status
                // code coming back.
                return ((int)ERRCodes.ERR_EXCEPTION);
            }

            // True for any 2xx status; every other status falls through to the code mapping at the
            // end.
            if (response.IsSuccessStatusCode)
            {
                //
                // retrieve public key
                //
                try
                {
                    // The body is read as a serialized string value through the formatter
                    // extension ReadAsAsync; a body that cannot be read that way throws, which the
                    // catch below turns into ERR_NO_PUBLICKEY.
                    publicKey = response.Content.ReadAsAsync<string>().Result;
                    return (int)ERRCodes.ERR_OK;
                }
                catch (Exception ex)
                {
                    StringBuilder sb = new StringBuilder();
                    while (ex != null && ex.Message != null)
                    {
                        if (sb.Length > 0) sb.Append("\n");
                        sb.Append(ex.Message);
                        ex = ex.InnerException;
                    }
                    errorMsg = sb.ToString();
                    // Separates a server that answered with an unreadable key (3) from one that
                    // could not be reached (1).
                    return ((int)ERRCodes.ERR_NO_PUBLICKEY);
                }
            }

            // Uses the enum name of the status, such as "InternalServerError"; a status with no
            // named member prints as its number.
            errorMsg = response.StatusCode.ToString();
            // Only 500 gets its own code here; 401 and 404 both come back as ERR_GENERIC, unlike
            // in APILogin.
            return (response.StatusCode == HttpStatusCode.InternalServerError) ? (int)ERRCodes.ERR_INTERNAL_SERVER_ERROR : (int)ERRCodes.ERR_GENERIC;
        }

        /// <summary>
        /// Get server version
        /// </summary>
        /// <param name="url">server url</param>
        /// <param name="clientVersion">client version</param>
        /// <param name="errorMsg">[OUTPUT] Description of error</param>
        /// <returns></returns>
        public static int GetServerVersion(string url, string clientVersion, ref string errorMsg)
        {
            // The ref value passed in is discarded at once, so a leftover message from an earlier
            // call cannot leak through.
            errorMsg = string.Empty;
            // This fallback of 1 is returned when sending throws and also when the status is not
            // 2xx. In the second case errorMsg stays empty, so a caller cannot tell that failure
            // from a server that really reports version 1.
            int serverVersion = 1;

            string requestUri = "api/serverversions";
            // Unlike GetPublicKey, client creation, URL building and InitRequest are also inside
            // the try, so exceptions from any of them end up in errorMsg.
            try
            {
                //
                // Init variables
                //
                HttpClient client = APIBase.InitHttpClient();

                //
                // Setup request
                //
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, APIBase.AbsolutePath(requestUri, url));
                // clientVersion goes in the slot GetPublicKey uses for its clientRevision
                // argument.
                APIBase.InitRequest(request, client, null, null, null, clientVersion);
                HttpResponseMessage response = client.SendAsync(request).Result;
                if (response.IsSuccessStatusCode)
                {
                    // The body is read as a bare integer.
                    serverVersion = response.Content.ReadAsAsync<int>().Result;
                }
            }
            catch (Exception ex)
            {
                StringBuilder sb = new StringBuilder();
                while (ex != null && ex.Message != null)
                {
                    if (sb.Length > 0) sb.Append("\n");
                    sb.Append(ex.Message);
                    ex = ex.InnerException;
                }
                // The version stays at its default of 1 when this catch runs.
                errorMsg = sb.ToString();
            }
            return serverVersion;
        }

        #endregion

        //
        // User operations
        //
        #region USER OPERATIONS

        /// <summary>
        /// Send login request to server
        /// </summary>
        /// <param name="url">server url</param>
        /// <param name="username">username</param>
        /// <param name="password">password</param>
        /// <param name="publicKey">public key generated with username, password and time</param>
        /// <param name="clientVersion">client version</param>
        /// <param name="serverVersion">server version</param>
        /// <param name="loggedUser">[OUTPUT] Logged user when login successful</param>
        /// <param name="errorMsg">[OUTPUT] Description of error</param>
        /// <returns></returns>
        public static int APILogin(string url, string username, string password, string publicKey, string clientVersion, int serverVersion, ref User loggedUser, ref string errorMsg)
        {
            // Sent as a GET; the credentials go only through InitRequest, not in a request body.
            string requestUri = "api/logins";

            //
            // Init variables
            //
            HttpClient client = APIBase.InitHttpClient();
            errorMsg = string.Empty;
            // Cleared before the request, so every failure path returns with loggedUser null.
            loggedUser = null;

            //
            // Setup request
            //
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, APIBase.AbsolutePath(requestUri, url));
            // Passes the credentials, the key and serverVersion in the same order used by the
            // message, search and attachment calls below.
            APIBase.InitRequest(request, client, username, password, publicKey, clientVersion, serverVersion);

            HttpResponseMessage response = default(HttpResponseMessage);
            try
            {
                // Send failures are caught the same way as in GetPublicKey and return
                // ERR_EXCEPTION.
                response = client.SendAsync(request).Result;
            }
            catch (Exception ex)
            {
                StringBuilder sb = new StringBuilder();
                while (ex != null && ex.Message != null)
                {
                    if (sb.Length > 0) sb.Append("\n");
                    sb.Append(ex.Message);
                    ex = ex.InnerException;
                }
                errorMsg = sb.ToString();
                return ((int)ERRCodes.ERR_EXCEPTION);
            }

            if (response.IsSuccessStatusCode)
            {
                //
                // retrieve logged user
                //
                loggedUser = response.Content.ReadAsAsync<User>().Result;

                return ((int)ERRCodes.ERR_OK);
            }
            else
            {
                errorMsg = response.StatusCode.ToString();
                // 401 maps to ERR_UNAUTHORIZED (5), 404 to ERR_NOT_FOUND (6), and everything else,
                // including 500, to ERR_GENERIC (2). errorMsg holds the status name set just
                // above.
                return response.StatusCode == HttpStatusCode.Unauthorized ? (int)ERRCodes.ERR_UNAUTHORIZED : response.StatusCode == HttpStatusCode.NotFound ? (int)ERRCodes.ERR_NOT_FOUND : (int)ERRCodes.ERR_GENERIC;
            }
        }
        #endregion

        //
        // Messages operations
        //
        #region MESSAGE OPERATIONS

        /// <summary>
        /// Get message file by id
        /// </summary>
        /// <param name="url">server url</param>
        /// <param name="username">username</param>
        /// <param name="password">password</param>
        /// <param name="publicKey">public key generated with username, password and time</param>
        /// <param name="msgId">Message id</param>
        /// <param name="clientVersion">client version</param>
        /// <param name="serverVersion">server version</param>
        /// <param name="errorMsg">[OUTPUT] Description of error</param>
        /// <returns></returns>
        public static Task<Stream> GetMessageFile(string url, string username, string password, string publicKey, string clientVersion, int msgId, ref string errorMsg, int serverVersion = 1)
        {
            // Stays null on every failure; callers must check for null before awaiting.
            Task<Stream> returnValue = default(Task<Stream>);

            HttpClient client = APIBase.InitHttpClient();
            // Stays null for version 1, so InitRequest receives no media type on that path.
            string mediaType = null;
            errorMsg = string.Empty;
            string requestUri;
            // Version 1 uses a dedicated route, so msgId 42 gives "api/messages/42/getfile". Any
            // other version asks "api/messages/42" for an Outlook message type, which is the path
            // GetMessageById uses without a media type.
            if (serverVersion == 1)
                requestUri = string.Format("api/messages/{0}/getfile", msgId);
            else
            {
                requestUri = string.Format("api/messages/{0}", msgId);
                mediaType = "application/vnd.ms-outlook";
            }

            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, APIBase.AbsolutePath(requestUri, url));
            // The extra mediaType argument is what makes the same message path return a file
            // instead of the Message object.
            APIBase.InitRequest(request, client, username, password, publicKey, clientVersion, serverVersion, mediaType);

            // No try here: send exceptions, unwrapped by nothing, propagate to the caller.
            HttpResponseMessage response = client.SendAsync(request).Result;
            if (response.IsSuccessStatusCode)
            {
                if (serverVersion != 1)
                {
                    // The null-conditional makes a response with no Content-Type compare as null,
                    // which never equals the requested type. That response then takes the error
                    // branch, and errorMsg reads "Unexpected content type ()".
                    if (response.Content.Headers.ContentType?.MediaType != mediaType)
                    {
                        errorMsg = string.Format("Unexpected content type ({0})", response.Content.Headers.ContentType);
                        returnValue = null;
                    }
                    else
                        returnValue = response.Content.ReadAsStreamAsync();
                }
                else
                    returnValue = response.Content.ReadAsStreamAsync();
            }
            else
            {
                // Combines the numeric status and reason phrase, for example "404 (Not Found)";
                // the message, search and attachment calls all use this same format.
                errorMsg = string.Format("{0} ({1})", (int)response.StatusCode, response.ReasonPhrase);
                returnValue = null;
            }

            return (returnValue);
        }

        /// <summary>
        /// Get message by id
        /// </summary>
        /// <param name="url">server url</param>
        /// <param name="username">username</param>
        /// <param name="password">password</param>
        /// <param name="publicKey">public key generated with username, password and time</param>
        /// <param name="msgId">Message id</param>
        /// <param name="clientVersion">client version</param>
        /// <param name="serverVersion">server version</param>
        /// <param name="errorMsg">[OUTPUT] Description of error</param>
        /// <returns></returns>
        public static Message GetMessageById(string url, string username, string password, string publicKey, int msgId, string clientVersion, int serverVersion, out string errorMsg)
        {
            HttpClient client = APIBase.InitHttpClient();
            errorMsg = string.Empty;

            // Returned as null whenever the status is not 2xx.
            Message retrievedMessage = null;
            // Same path as version-2 GetMessageFile; the absence of a media type in InitRequest is
            // the only difference in the request.
            string requestUri = string.Format("api/messages/{0}", msgId);

            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, APIBase.AbsolutePath(requestUri, url));
            APIBase.InitRequest(request, client, username, password, publicKey, clientVersion, serverVersion);

            HttpResponseMessage response = client.SendAsync(request).Result;
            if (response.IsSuccessStatusCode)
            {
                // Deserialized as a Message; a body that cannot be read that way throws to the
                // caller.
                retrievedMessage = response.Content.ReadAsAsync<Message>().Result;
            }
            else
            {
                errorMsg = string.Format("{0} ({1})", (int)response.StatusCode, response.ReasonPhrase);
            }

            return retrievedMessage;
        }

        /// <summary>
        /// Get a page of search results
        /// </summary>
        /// <param name="url">server url</param>
        /// <param name="username">username</param>
        /// <param name="password">password</param>
        /// <param name="publicKey">public key generated with username, password and time</param>
        /// <param name="srcId">search id</param>
        /// <param name="page_range">range as 4-10</param>
        /// <param name="sortColumn">column name</param>
        /// <param name="sortDirection">direction as 0 – ascending or 1 – descending.</param>
        /// <param name="clientVersion">client version</param>
        /// <param name="serverVersion">server version</param>
        /// <param name="errorMsg">[OUTPUT] Description of error</param>
        /// <returns></returns>
        public static SearchResult GetSearchResult(string url, string username, string password, string publicKey, int srcId, string page_range, string sortColumn, int sortDirection, string clientVersion, int serverVersion, ref string errorMsg)
        {
            HttpClient client = APIBase.InitHttpClient();
            errorMsg = string.Empty;

            SearchResult retrievedResult = null;
            // Values are inserted as given. srcId 7, page_range "4-10", sortColumn "date" and
            // sortDirection 1 give
            // "api/searches/7/messages?page_range=4-10&sort_column=date&sort_type=1".
            string requestUri = string.Format("api/searches/{0}/messages?page_range={1}&sort_column={2}&sort_type={3}", srcId, page_range, sortColumn, sortDirection);

            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, APIBase.AbsolutePath(requestUri, url));
            APIBase.InitRequest(request, client, username, password, publicKey, clientVersion, serverVersion);

            HttpResponseMessage response = client.SendAsync(request).Result;
            if (response.IsSuccessStatusCode)
            {
                // The whole page comes back as one SearchResult object, not a list of messages.
                retrievedResult = response.Content.ReadAsAsync<SearchResult>().Result;
            }
            else
            {
                errorMsg = string.Format("{0} ({1})", (int)response.StatusCode, response.ReasonPhrase);
            }

            return retrievedResult;
        }

        /// <summary>
        /// Get messages by search id
        /// </summary>
        /// <param name="url">server url</param>
        /// <param name="username">username</param>
        /// <param name="password">password</param>
        /// <param name="publicKey">public key generated with username, password and time</param>
        /// <param name="srcId">search id</param>
        /// <param name="clientVersion">client version</param>
        /// <param name="serverVersion">server version</param>
        /// <param name="errorMsg">[OUTPUT] Description of error</param>
        /// <returns></returns>
        public static IEnumerable<Message> GetSearchMessages(string url, string username, string password, string publicKey, int srcId, string clientVersion, int serverVersion, out string errorMsg)
        {
            HttpClient client = APIBase.InitHttpClient();
            errorMsg = string.Empty;

            IEnumerable<Message> retrievedMessages = null;
            // Same path as GetSearchResult without the paging and sort query, so it asks for the
            // unpaged message list.
            string requestUri = string.Format("api/searches/{0}/messages", srcId);

            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, APIBase.AbsolutePath(requestUri, url));
            APIBase.InitRequest(request, client, username, password, publicKey, clientVersion, serverVersion);

            HttpResponseMessage response = client.SendAsync(request).Result;
            if (response.IsSuccessStatusCode)
            {
                // Read as a sequence of Message objects; null is returned on a non-2xx status.
                retrievedMessages = response.Content.ReadAsAsync<IEnumerable<Message>>().Result;
            }
            else
            {
                errorMsg = string.Format("{0} ({1})", (int)response.StatusCode, response.ReasonPhrase);
            }

            return retrievedMessages;
        }
        #endregion

        //
        // Search and attachment operations
        //
        #region SEARCH AND ATTACHMENT OPERATIONS

        /// <summary>
        /// Get search info
        /// </summary>
        /// <param name="url">server url</param>
        /// <param name="username">username</param>
        /// <param name="password">password</param>
        /// <param name="publicKey">public key generated with username, password and time</param>
        /// <param name="srcId">search id</param>
        /// <param name="clientVersion">client version</param>
        /// <param name="serverVersion">server version</param>
        /// <param name="errorMsg">[OUTPUT] Description of error</param>
        /// <returns></returns>
        public static Search GetSearch(string url, string username, string password, string publicKey, int srcId, string clientVersion, int serverVersion, out string errorMsg)
        {
            HttpClient client = APIBase.InitHttpClient();
            errorMsg = string.Empty;

            // Starts as an empty Search rather than null, so on failure the caller still gets an
            // object and must look at errorMsg to notice the error.
            Search retrievedSearch = new Search();
            string requestUri = string.Format("api/searches/{0}", srcId);

            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, APIBase.AbsolutePath(requestUri, url));
            APIBase.InitRequest(request, client, username, password, publicKey, clientVersion, serverVersion);

            HttpResponseMessage response = client.SendAsync(request).Result;
            if (response.IsSuccessStatusCode)
            {
                // Replaced by the deserialized Search only on a 2xx status.
                retrievedSearch = response.Content.ReadAsAsync<Search>().Result;
            }
            else
            {
                errorMsg = string.Format("{0} ({1})", (int)response.StatusCode, response.ReasonPhrase);
            }

            return retrievedSearch;
        }

        /// <summary>
        /// create new search
        /// </summary>
        /// <param name="url">server url</param>
        /// <param name="username">username</param>
        /// <param name="password">password</param>
        /// <param name="publicKey">public key generated with username, password and time</param>
        /// <param name="newSearch">Search</param>
        /// <param name="clientVersion">client version</param>
        /// <param name="serverVersion">server version</param>
        /// <param name="errorMsg">[OUTPUT] Description of error</param>
        /// <returns></returns>
        public static int CreateSearch(string url, string username, string password, string publicKey, Search newSearch, string clientVersion, int serverVersion, ref string errorMsg)
        {
            // Stays 0 when the request fails or the new id cannot be parsed from the response.
            int returnValue = 0;

            HttpClient client = APIBase.InitHttpClient();
            errorMsg = string.Empty;

            string requestUri = "api/searches";
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, APIBase.AbsolutePath(requestUri, url));
            // The Search object is serialized to JSON with JavaScriptSerializer before the request
            // is prepared.
            string jsonSearch = new JavaScriptSerializer().Serialize(newSearch);
            // The body is attached before InitRequest runs; only this method sends a body, as a
            // POST.
            request.Content = new StringContent(jsonSearch, Encoding.UTF8, "application/json");
            APIBase.InitRequest(request, client, username, password, publicKey, clientVersion, serverVersion);

            HttpResponseMessage response = client.SendAsync(request).Result;
            if (response.IsSuccessStatusCode)
            {
                // The new id comes from the last path segment of the Location header.
                // "/api/searches/15" splits into "", "api", "searches", "15" and yields 15; a
                // trailing slash or a query string makes the last segment unparsable and leaves 0.
                string[] strdirs = response.Headers.Location.PathAndQuery.Split('/');
                if (strdirs != null && strdirs.Length >= 1)
                    Int32.TryParse(strdirs[strdirs.Length - 1], out returnValue);
            }
            else
            {
                // The error branch leaves returnValue at 0, the same value an unparsable id gives,
                // so errorMsg is the only way to tell them apart.
                errorMsg = string.Format("{0} ({1})", (int)response.StatusCode, response.ReasonPhrase);
            }

            return (returnValue);
        }

        /// <summary>
        /// Get attachment by id
        /// </summary>
        /// <param name="url">server url</param>
        /// <param name="username">username</param>
        /// <param name="password">password</param>
        /// <param name="publicKey">public key generated with username, password and time</param>
        /// <param name="attId">Attachment id</param>
        /// <param name="clientVersion">client version</param>
        /// <param name="serverVersion">server version</param>
        /// <param name="errorMsg">[OUTPUT] Description of error</param>
        /// <returns></returns>
        public static Attachment GetAttachmentById(string url, string username, string password, string publicKey, int attId, string clientVersion, int serverVersion, out string errorMsg)
        {
            HttpClient client = APIBase.InitHttpClient();
            errorMsg = string.Empty;

            // Returned as null whenever the status is not 2xx.
            Attachment retrievedAttachment = null;
            // The same path serves GetAttachmentFile, which differs only by requesting a binary
            // media type.
            string requestUri = string.Format("api/attachments/{0}", attId);

            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, APIBase.AbsolutePath(requestUri, url));
            APIBase.InitRequest(request, client, username, password, publicKey, clientVersion, serverVersion);

            HttpResponseMessage response = client.SendAsync(request).Result;
            if (response.IsSuccessStatusCode)
            {
                // Deserialized as an Attachment; a body that cannot be read that way throws to the
                // caller.
                retrievedAttachment = response.Content.ReadAsAsync<Attachment>().Result;
            }
            else
            {
                errorMsg = string.Format("{0} ({1})", (int)response.StatusCode, response.ReasonPhrase);
            }

            return retrievedAttachment;
        }

        /// <summary>
        /// Get attachment file by id
        /// </summary>
        /// <param name="url">server url</param>
        /// <param name="username">username</param>
        /// <param name="password">password</param>
        /// <param name="publicKey">public key generated with username, password and time</param>
        /// <param name="attId">attachment id</param>
        /// <param name="clientVersion">client version</param>
        /// <param name="serverVersion">server version</param>
        /// <param name="errorMsg">[OUTPUT] Description of error</param>
        /// <returns></returns>
        public static Task<Stream> GetAttachmentFile(string url, string username, string password, string publicKey, int attId, string clientVersion, int serverVersion, out string errorMsg)
        {
            Task<Stream> returnValue = default(Task<Stream>);

            HttpClient client = APIBase.InitHttpClient();
            errorMsg = string.Empty;
            string requestUri = string.Format("api/attachments/{0}", attId);

            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, APIBase.AbsolutePath(requestUri, url));
            // Requests application/octet-stream, which is what makes this path return file bytes
            // instead of the Attachment object.
            APIBase.InitRequest(request, client, username, password, publicKey, clientVersion, serverVersion, "application/octet-stream");

            HttpResponseMessage response = client.SendAsync(request).Result;
            if (response.IsSuccessStatusCode)
            {
                // Unlike version-2 GetMessageFile, the returned Content-Type is not checked; any
                // 2xx body is handed back as a stream task.
                returnValue = response.Content.ReadAsStreamAsync();
            }
            else
            {
                errorMsg = string.Format("{0} ({1})", (int)response.StatusCode, response.ReasonPhrase);
                // Null signals failure; errorMsg carries the "code (reason)" text.
                returnValue = null;
            }

            return (returnValue);
        }
        #endregion
    }
}
