// Part of the archive-server stand-in: the HttpListener that answers the routes that
// BRISANEX.API.Client.REST calls. The Authentication header is RSA-decrypted with the server's
// private key, the user and password checked and the signature recomputed as APIBase makes it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using BRISANEX.API.Base;
using Newtonsoft.Json;

namespace ApiServer
{
    public class ArchiveServer : IDisposable
    {
        const string KeyContainer = "BRISANEXApiServer";
        readonly HttpListener listener = new HttpListener();
        readonly Archive archive;
        readonly Dictionary<int, Search> searches = new Dictionary<int, Search>();
        readonly Dictionary<int, DateTime> readyAt = new Dictionary<int, DateTime>();
        readonly string publicKey;
        int lastSearchId;

        public int Version { get; set; }
        // How long a new search runs before its results can be read (0: at once).
        public TimeSpan SearchDelay { get; set; }
        public string Url { get; private set; }

        public ArchiveServer(int port, string dataFolder, int version)
        {
            archive = new Archive(dataFolder);
            Version = version;
            Url = string.Format("http://127.0.0.1:{0}/", port);
            listener.Prefixes.Add(Url);
            if (RSACryptoHelper.RSAPersistKeyInCSP(KeyContainer, out publicKey) != 0)
                throw new InvalidOperationException("No RSA key pair in container " + KeyContainer);
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); } catch { return; }
                    ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        void Handle(HttpListenerContext ctx)
        {
            var res = ctx.Response;
            try
            {
                Answer(ctx.Request, res);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                res.StatusCode = 500;
            }
            try { res.Close(); } catch { }
        }

        void Answer(HttpListenerRequest req, HttpListenerResponse res)
        {
            string body = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
            string[] p = req.Url.AbsolutePath.Trim('/').Split('/');
            string route = p.Length > 1 && p[0].ToLower() == "api" ? req.HttpMethod + " " + p[1].ToLower() : "";
            if (route == "GET publickeys") { Json(res, publicKey); return; }
            if (route == "GET serverversions") { Json(res, Version); return; }
            if (route == "") { res.StatusCode = 404; return; }
            var user = Authenticate(req, body);
            if (user == null) { res.StatusCode = 401; return; }
            if (route == "GET logins") { Json(res, new User { userCanSearch = user.CanSearch, numMessagesPerPage = user.MessagesPerPage }); return; }

            int id = 0;
            if (p.Length > 2 && !int.TryParse(p[2], out id)) { res.StatusCode = 404; return; }
            string accept = string.Join(",", req.AcceptTypes ?? new string[0]);
            string action = p.Length > 3 ? p[3].ToLower() : "";
            if (route == "GET messages" && p.Length > 2)
            {
                var m = archive.Mails.FirstOrDefault(x => x.Id == id);
                if (m == null || p.Length > 4 || p.Length == 4 && action != "getfile") res.StatusCode = 404;
                else if (action == "getfile") SendFile(res, m.File, "application/octet-stream");
                else if (accept.Contains("application/vnd.ms-outlook")) SendFile(res, m.File, "application/vnd.ms-outlook");
                else Json(res, m.ToMessage());
                return;
            }
            if (route == "GET attachments" && p.Length == 3)
            {
                var mail = archive.Mails.FirstOrDefault(x => x.Attachments.Any(a => a.Id == id));
                var att = mail?.Attachments.First(a => a.Id == id);
                if (att == null) res.StatusCode = 404;
                else if (accept.Contains("application/octet-stream")) SendFile(res, att.File, "application/octet-stream");
                else Json(res, new Attachment { Id = att.Id, MessageId = mail.Id, Name = att.Name, Size = att.Size.ToString(), MediaType = att.MediaType });
                return;
            }
            if (route.EndsWith(" searches"))
            {
                if (!user.CanSearch) { res.StatusCode = 403; return; }
                AnswerSearch(req, res, user, p, id, action, body);
                return;
            }
            res.StatusCode = 404;
        }

        void AnswerSearch(HttpListenerRequest req, HttpListenerResponse res, UserRecord user, string[] p, int id, string action, string body)
        {
            if (req.HttpMethod == "POST" && p.Length == 2)
            {
                var s = JsonConvert.DeserializeObject<Search>(body);
                lock (searches)
                {
                    s.Id = ++lastSearchId;
                    s.UserId = user.Id;
                    searches[s.Id] = s;
                    readyAt[s.Id] = DateTime.UtcNow + SearchDelay;
                }
                res.StatusCode = 201;
                res.AddHeader("Location", Url + "api/searches/" + s.Id);
                return;
            }
            Search search;
            lock (searches) searches.TryGetValue(id, out search);
            if (req.HttpMethod != "GET" || search == null || search.UserId != user.Id || p.Length > 4 || p.Length == 4 && action != "messages")
            {
                res.StatusCode = 404;
                return;
            }
            if (p.Length == 3) { Json(res, search); return; }
            lock (searches)
                if (DateTime.UtcNow < readyAt[id]) { Json(res, new SearchResult { Id = id, Output = "The search is still running" }); return; }
            var found = Archive.Sort(archive.Find(search), req.QueryString["sort_column"], req.QueryString["sort_type"] == "0" ? 0 : 1).ToList();
            string range = req.QueryString["page_range"];
            if (range == null) { Json(res, found.Select(m => m.ToMessage())); return; }
            var r = range.Split('-');
            int from, to;
            if (r.Length != 2 || !int.TryParse(r[0], out from) || !int.TryParse(r[1], out to) || from < 1 || to < from)
            {
                res.StatusCode = 400;
                return;
            }
            var page = found.Skip(from - 1).Take(to - from + 1).Select(m => m.ToMessage()).ToList();
            Json(res, new SearchResult { Id = id, TotNumResult = found.Count, messagesList = new Messages { messages = page } });
        }

        // The header is "RSA(base64(user):base64(password)):signature", as APIBase.InitRequest builds it.
        UserRecord Authenticate(HttpListenerRequest req, string body)
        {
            var parts = (req.Headers["Authentication"] ?? "").Split(':');
            if (parts.Length != 2) return null;
            byte[] plain;
            try { plain = RSACryptoHelper.RSADecrypt(Convert.FromBase64String(parts[0]), KeyContainer, false); }
            catch (FormatException) { return null; }
            if (plain == null) return null;
            var cred = Encoding.UTF8.GetString(plain).Split(':');
            if (cred.Length != 2) return null;
            string name = cred[0].Base64ToUTF8(), password = cred[1].Base64ToUTF8();
            var user = archive.Users.FirstOrDefault(u => u.Name == name);
            if (user == null || user.Password != password) return null;

            string uri = req.Url.AbsolutePath.ToLower().Replace("%7c", "|");
            string stringToSign = string.Join("\n", req.HttpMethod, req.Headers["Timestamp"], uri, body);
            string reqIdentifier = req.Headers["RequestIdentifier"];
            if (!string.IsNullOrEmpty(reqIdentifier)) stringToSign = string.Join("\n", stringToSign, reqIdentifier);
            string signature = ASXAPIHelper.ComputeHash(MD5Helper.CreateMD5Hash(password.ToUpper()), stringToSign);
            return signature == parts[1] ? user : null;
        }

        static void Json(HttpListenerResponse res, object value)
        {
            var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value));
            res.ContentType = "application/json; charset=utf-8";
            res.ContentLength64 = bytes.Length;
            res.OutputStream.Write(bytes, 0, bytes.Length);
        }

        static void SendFile(HttpListenerResponse res, string path, string mediaType)
        {
            var bytes = File.ReadAllBytes(path);
            res.ContentType = mediaType;
            res.ContentLength64 = bytes.Length;
            res.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }
}
