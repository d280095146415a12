// Stand-in for Chilkat.Imap, handed on to MailKit.
using System;
using MailKit;
using MailKit.Net.Imap;

namespace Chilkat
{
    public class Imap : LicensedComponent, IDisposable
    {
        private readonly ImapClient _client = new ImapClient();
        private IMailFolder _selected;

        public int Port { get; set; } = 143;
        public bool Ssl { get; set; }
        public bool StartTls { get; set; }
        public int ConnectTimeout { get; set; } = 30;
        public int ReadTimeout { get; set; } = 30;
        /// <summary>
        /// AutoFix is never read in this stub, so Ssl is not switched on for port 993 as Chilkat's
        /// AutoFix does.
        /// </summary>
        public bool AutoFix { get; set; } = true;
        public int NumMessages { get { return _selected?.Count ?? 0; } }

        public bool Connect(string domainName)
        {
            try
            {
                MailMan.Close(_client);
                MailMan.Open(_client, domainName, Port, Ssl, StartTls, ConnectTimeout, ReadTimeout);
                return true;
            }
            catch (Exception ex)
            {
                return Fail("Connect", ex);
            }
        }

        public bool Login(string login, string password)
        {
            try
            {
                _client.Authenticate(login, password);
                return true;
            }
            catch (Exception ex)
            {
                return Fail("Login", ex);
            }
        }

        public bool SelectMailbox(string mailbox)
        {
            try
            {
                _selected = _client.GetFolder(mailbox);
                _selected.Open(FolderAccess.ReadWrite);
                return true;
            }
            catch (Exception ex)
            {
                _selected = null;
                return Fail("SelectMailbox", ex);
            }
        }

        public bool Logout()
        {
            _selected = null;
            // Logout here also closes the connection, so Connect is needed again before Login; in
            // Chilkat, Logout ends the session and Disconnect closes the connection.
            MailMan.Close(_client);
            return true;
        }

        public bool Disconnect()
        {
            MailMan.Close(_client);
            return true;
        }

        public void Dispose()
        {
            _client.Dispose();
        }
    }
}
