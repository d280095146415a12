// Stand-in for Chilkat.MailMan (POP3 and SMTP sessions), handed on to MailKit.
using System;
using System.Threading;
using MailKit;
using MailKit.Net.Pop3;
using MailKit.Net.Smtp;
using MailKit.Security;

namespace Chilkat
{
    public class MailMan : LicensedComponent, IDisposable
    {
        private Pop3Client _pop;
        private SmtpClient _smtp;

        public string MailHost { get; set; }
        public int MailPort { get; set; }
        public string PopUsername { get; set; }
        public string PopPassword { get; set; }
        public bool PopSsl { get; set; }
        public bool Pop3Stls { get; set; }
        public string SmtpHost { get; set; }
        public int SmtpPort { get; set; }
        public string SmtpUsername { get; set; }
        public string SmtpPassword { get; set; }
        /// <summary>
        /// Only the value NONE is heeded, in SendEmail; any other value leaves the choice of
        /// mechanism to MailKit, while Chilkat uses the named method, such as LOGIN or CRAM-MD5.
        /// </summary>
        public string SmtpAuthMethod { get; set; } = string.Empty;
        public bool SmtpSsl { get; set; }
        public bool StartTLS { get; set; }
        public int ConnectTimeout { get; set; } = 30;
        public int ReadTimeout { get; set; } = 30;
        /// <summary>
        /// AutoFix is never read in this stub, so the SSL settings are not fitted to the port,
        /// while Chilkat's AutoFix turns SSL on for SMTP port 465 and POP3 port 995.
        /// </summary>
        public bool AutoFix { get; set; } = true;

        internal static void Open(IMailService client, string host, int port, bool ssl, bool startTls, int connectTimeout, int readTimeout)
        {
            client.Timeout = readTimeout * 1000;
            var options = ssl ? SecureSocketOptions.SslOnConnect : startTls ? SecureSocketOptions.StartTls : SecureSocketOptions.None;
            using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(connectTimeout)))
                client.Connect(host, port, options, cts.Token);
        }

        internal static void Close(IMailService client)
        {
            try
            {
                if (client != null && client.IsConnected) client.Disconnect(true);
            }
            catch (Exception)
            {
            }
        }

        public bool Pop3BeginSession()
        {
            Close(_pop);
            _pop = new Pop3Client();
            try
            {
                Open(_pop, MailHost, MailPort, PopSsl, Pop3Stls, ConnectTimeout, ReadTimeout);
                _pop.Authenticate(PopUsername, PopPassword);
                return true;
            }
            catch (Exception ex)
            {
                return Fail("Pop3BeginSession", ex);
            }
        }

        public int GetMailboxCount()
        {
            try
            {
                if (_pop == null || !_pop.IsAuthenticated) throw new InvalidOperationException("no POP3 session");
                return _pop.GetMessageCount();
            }
            catch (Exception ex)
            {
                Fail("GetMailboxCount", ex);
                return -1;
            }
        }

        public bool Pop3EndSession()
        {
            Close(_pop);
            return true;
        }

        public bool OpenSmtpConnection()
        {
            Close(_smtp);
            _smtp = new SmtpClient();
            try
            {
                Open(_smtp, SmtpHost, SmtpPort, SmtpSsl, StartTLS, ConnectTimeout, ReadTimeout);
                return true;
            }
            catch (Exception ex)
            {
                return Fail("OpenSmtpConnection", ex);
            }
        }

        public bool VerifySmtpLogin()
        {
            try
            {
                if (_smtp == null || !_smtp.IsConnected) Open(_smtp = new SmtpClient(), SmtpHost, SmtpPort, SmtpSsl, StartTLS, ConnectTimeout, ReadTimeout);
                _smtp.Authenticate(SmtpUsername, SmtpPassword);
                return true;
            }
            catch (Exception ex)
            {
                return Fail("VerifySmtpLogin", ex);
            }
        }

        public bool SendEmail(Email email)
        {
            try
            {
                if (_smtp == null || !_smtp.IsConnected) Open(_smtp = new SmtpClient(), SmtpHost, SmtpPort, SmtpSsl, StartTLS, ConnectTimeout, ReadTimeout);
                if (!_smtp.IsAuthenticated && !"NONE".Equals(SmtpAuthMethod, StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(SmtpUsername))
                    _smtp.Authenticate(SmtpUsername, SmtpPassword);
                _smtp.Send(email.Message);
                return true;
            }
            catch (Exception ex)
            {
                return Fail("SendEmail", ex);
            }
        }

        public bool CloseSmtpConnection()
        {
            Close(_smtp);
            return true;
        }

        public void Dispose()
        {
            _pop?.Dispose();
            _smtp?.Dispose();
        }
    }
}
