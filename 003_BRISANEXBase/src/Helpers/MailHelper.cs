/*
 * Tests mail-server settings by running a short session against an IMAP, POP3 or SMTP server
 * through the Chilkat library. Each method reports the outcome as an ERRORCODES value and copies
 * the library's error text. The three static methods follow the same path: unlock the component,
 * check the port, map CONNECTION_TYPE onto the library's StartTLS and SSL switches, and connect.
 * For TLS_IF_AVAIL they retry the connect once without StartTLS. Each then runs one
 * protocol-specific check. The methods share no state, and every call creates, closes and disposes
 * its own library object.
 */
using System;

namespace BRISANEX.Base.Helpers
{
  public class MailHelper
  {
    #region Enums
    
    /// <summary>
    /// Values 0 to 3 are also used as indexes into connectionTypeNames in TestSMTPConnection, so
    /// adding or reordering members must keep that array in step.
    /// </summary>
    public enum CONNECTION_TYPE {
      PLAIN = 0,
      TLS_IF_AVAIL = 1,
      TLS = 2,
      SSL = 3
    }

    /// <summary>
    /// Members of different protocols share numeric values, for example POP3_LOGIN, IMAP_LOGIN and
    /// SMTP_LOGIN are all 1. They therefore compare equal, and a switch cannot list two of them as
    /// separate cases.
    /// </summary>
    public enum AUTHENTICATION_METHOD {
      POP3_LOGIN = 1,
      POP3_APOP = 2,
      POP3_SPA = 3,
      IMAP_LOGIN = 1,
      IMAP_PLAIN = 2,
      IMAP_NTLM = 3,
      IMAP_CRAM_MD5 = 4,
      SMTP_NONE = 0,
      SMTP_LOGIN = 1,
      SMTP_PLAIN = 2,
      SMTP_NTLM = 3,
      SMTP_CRAM_MD5 = 4
    }
  
    /// <summary>
    /// Codes 1 to 3 come from argument checks made before any network step, and codes from 101 up
    /// name the library or server step that failed.
    /// </summary>
    public enum ERRORCODES
    {
      OK = 0,
      WRONG_PORT = 1,
      WRONG_CONNECTION_TYPE = 2,
      WRONG_AUTH_METHOD = 3,
      CANNOT_UNLOCK = 101,
      CANNOT_CONNECT = 102,
      CANNOT_LOGIN = 103,
      CANNOT_SELECT_MAILBOX = 104,
      CANNOT_COUNT_MSGS = 105,
      CANNOT_SEND_EMAIL = 106
    }
  
    #endregion
  
    private const int DEFAULT_CONN_TIMEOUT = 5; //  secs
    private const int DEFAULT_READ_TIMEOUT = 5; //  secs
    
    /// <summary>
    /// On success messagesCount holds the number of messages in the selected folder; on any failure
    /// it stays 0 and error receives the library's error text.
    /// </summary>
    public static MailHelper.ERRORCODES TestIMAPConnection(string server, int port, string username, string password, MailHelper.CONNECTION_TYPE connectionType, 
      MailHelper.AUTHENTICATION_METHOD authMethod, string folder, out int messagesCount, out string error, int connTimeout = DEFAULT_CONN_TIMEOUT, int readTimeout = DEFAULT_READ_TIMEOUT)
    {
      // IMAP - Internet Message Access Protocol => email retrieval
      
      Chilkat.Imap imap;
      
      bool success;
      
      ERRORCODES errorCode;
      
      imap = new Chilkat.Imap();
      
      errorCode = ERRORCODES.OK;
      error = String.Empty;
      messagesCount = 0;
      
      // A failed unlock skips every network step but still reaches the cleanup calls at the end of
      // the method.
      success = imap.UnlockComponent("YOUR-CHILKAT-IMAP-UNLOCK-CODE");
      if(!success)
      {
        errorCode = ERRORCODES.CANNOT_UNLOCK; 
      }
      else
      {
        // Only negative ports are rejected; 0 and any positive value are handed to the library as
        // given.
        if(port < 0)
        {
          errorCode = ERRORCODES.WRONG_PORT;
        }
        else
        {
          imap.Port = port;
          imap.ConnectTimeout = connTimeout;
          imap.ReadTimeout = readTimeout;
          imap.AutoFix = false;
          
          // TLS and TLS_IF_AVAIL configure the connection the same way and differ only in the
          // retry after a failed connect; an integer cast to CONNECTION_TYPE outside 0 to 3 falls
          // to default.
          switch(connectionType) 
          {
            case CONNECTION_TYPE.PLAIN:
              imap.StartTls = false;
              imap.Ssl = false;
              break;
            case CONNECTION_TYPE.TLS_IF_AVAIL:
            case CONNECTION_TYPE.TLS:
              imap.StartTls = true;
              imap.Ssl = false;
              break;
            case CONNECTION_TYPE.SSL:
              imap.StartTls = false;
              imap.Ssl = true;
              break;
            default:
              errorCode = ERRORCODES.WRONG_CONNECTION_TYPE;
              break;
          }
          
          if(errorCode == ERRORCODES.OK)
          {
            //  1. connect
            success = imap.Connect(server);
            // For TLS_IF_AVAIL a failed connect is retried once with StartTls turned off; for TLS
            // and the other types the first failure gives CANNOT_CONNECT.
            if(!success && connectionType == CONNECTION_TYPE.TLS_IF_AVAIL)
            {
              imap.StartTls = false;
              
              //  re-try: plain connection
              success = imap.Connect(server);
            }
            
            if(!success)
            {
              errorCode = ERRORCODES.CANNOT_CONNECT; 
            }
            else
            {
              //  2. login
              success = imap.Login(username, password);
              if(!success)
              {
                errorCode = ERRORCODES.CANNOT_LOGIN; 
              }
              else
              {
                //  3. open mailbox
                success = imap.SelectMailbox(folder);
                if(!success)
                {
                  errorCode = ERRORCODES.CANNOT_SELECT_MAILBOX;
                }
                else
                {
                  //  4. count messages
                  messagesCount = imap.NumMessages;
                }
              }
            }
          }
        }
      }

      // The error text is read before the logout and disconnect calls below, so it is captured at
      // the point of failure; on success error stays empty.
      if(errorCode != ERRORCODES.OK)
      {
        error = imap.LastErrorText;
      }
      
      //  logout & disconnect
      imap.Logout();
      // Logout and Disconnect run on every path, including paths that never connected, before the
      // object is disposed.
      imap.Disconnect();
      
      imap.Dispose();
      
      return errorCode;
    }


    /// <summary>
    /// Checks POP3 connection
    /// </summary>
    public static MailHelper.ERRORCODES TestPOP3Connection(string server, int port, string username, string password, MailHelper.CONNECTION_TYPE connectionType, 
      MailHelper.AUTHENTICATION_METHOD authMethod, out int messagesCount, out string error, int connTimeout = DEFAULT_CONN_TIMEOUT, int readTimeout = DEFAULT_READ_TIMEOUT)
    {
      // MailMan serves both POP3 and SMTP; this method uses only its Pop-prefixed properties and
      // the Pop3 session calls.
      Chilkat.MailMan m;
      bool success;
      
      ERRORCODES errorCode;
      
      m = new Chilkat.MailMan();
      
      errorCode = ERRORCODES.OK;
      error = String.Empty;
      messagesCount = 0;
      
      success = m.UnlockComponent("YOUR-CHILKAT-MAIL-UNLOCK-CODE");
      if(!success)
      {
        errorCode = ERRORCODES.CANNOT_UNLOCK; 
      }
      else
      {
        m.MailHost = server;
        m.PopUsername = username;
        m.PopPassword = password;
 
        // As in the IMAP test, only negative ports are rejected.
        if(port < 0)
        {
          errorCode = ERRORCODES.WRONG_PORT;
        }
        else
        {
          m.MailPort = port;
          m.ConnectTimeout = connTimeout;
          m.ReadTimeout = readTimeout;
          m.AutoFix = false;
          
          // Pop3Stls is the POP3 StartTLS switch; TLS_IF_AVAIL differs from TLS only in the retry
          // below.
          switch(connectionType) 
          {
            case CONNECTION_TYPE.PLAIN:
              m.Pop3Stls = false;
              m.PopSsl = false;
              break;
            case CONNECTION_TYPE.TLS_IF_AVAIL:
            case CONNECTION_TYPE.TLS:
              m.Pop3Stls = true;
              m.PopSsl = false;
              break;
            case CONNECTION_TYPE.SSL:
              m.Pop3Stls = false;
              m.PopSsl = true;
              break;
            default:
              errorCode = ERRORCODES.WRONG_CONNECTION_TYPE;
              break;
          }

          if(errorCode == ERRORCODES.OK)
          {
            //  1. start session
            success = m.Pop3BeginSession();
            // One retry without StartTLS for TLS_IF_AVAIL; any other failed session start gives
            // CANNOT_CONNECT.
            if(!success && connectionType == CONNECTION_TYPE.TLS_IF_AVAIL)
            {
              //  TLS support is optional
              m.Pop3Stls = false;
              
              //  re-try: plain connection
              success = m.Pop3BeginSession();
            }
            
            if(!success)
            {
              errorCode = ERRORCODES.CANNOT_CONNECT; 
            }
            else
            {
              //  2. count messages
              messagesCount = m.GetMailboxCount();
              // GetMailboxCount signals failure with -1, and that -1 is left in messagesCount. A
              // caller therefore sees -1 together with CANNOT_COUNT_MSGS, whereas failures at
              // earlier steps leave 0.
              if(messagesCount == -1) 
              {
                //  failed
                errorCode = ERRORCODES.CANNOT_COUNT_MSGS; 
              }
            }
          }
        }
      }

      // Error text is captured before the session is ended and the object disposed, which happens
      // on every path.
      if(errorCode != ERRORCODES.OK)
      {
        error = m.LastErrorText;
      }
      
      //  end session & dispose object
      m.Pop3EndSession();
      m.Dispose();

      return errorCode;
    }
  
  
    /// <summary>
    /// Checks SMTP connection
    /// </summary>
    public static MailHelper.ERRORCODES TestSMTPConnection(string server, int port, string username, string password, 
      MailHelper.CONNECTION_TYPE connectionType, MailHelper.AUTHENTICATION_METHOD authMethod, string sender, string recipient, 
      out string error, int connTimeout = DEFAULT_CONN_TIMEOUT, int readTimeout = DEFAULT_READ_TIMEOUT)
    {
      // What counts as success depends on the inputs. If sender and recipient are given, a test
      // email must be sent. Otherwise, if credentials are given, the login must verify. With
      // neither, a successful connect alone returns OK.
      Chilkat.MailMan m;
      bool success;
      
      ERRORCODES errorCode;
      
      bool verifyLogin;
      
      m = new Chilkat.MailMan();
      
      errorCode = ERRORCODES.OK;
      verifyLogin = false;
      error = String.Empty;
      
      success = m.UnlockComponent("YOUR-CHILKAT-MAIL-UNLOCK-CODE");
      if(!success)
      {
        errorCode = ERRORCODES.CANNOT_UNLOCK; 
      }
      else
      {
        m.SmtpHost = server;

        // Credentials are set only when both username and password are non-empty. Otherwise the
        // auth method is set to "NONE" and verifyLogin stays false. For example, username "a" with
        // an empty password connects without authenticating.
        if(!String.IsNullOrEmpty(username) && !String.IsNullOrEmpty(password))
        {
          m.SmtpUsername = username;
          m.SmtpPassword = password;
          
          verifyLogin = true;
        }
        else
        {
          m.SmtpAuthMethod = "NONE";
        }
        
        if(port < 0)
        {
          errorCode = ERRORCODES.WRONG_PORT;
        }
        else
        {
          m.SmtpPort = port;
          m.ConnectTimeout = connTimeout;
          m.ReadTimeout = readTimeout;
          m.AutoFix = false;

          // StartTLS and SmtpSsl are set the same way as in the IMAP and POP3 tests.
          switch(connectionType) 
          {
            case CONNECTION_TYPE.PLAIN:
              m.StartTLS = false;
              m.SmtpSsl = false;
              break;
            case CONNECTION_TYPE.TLS_IF_AVAIL:
            case CONNECTION_TYPE.TLS:
              m.StartTLS = true;
              m.SmtpSsl = false;
              break;
            case CONNECTION_TYPE.SSL:
              m.StartTLS = false;
              m.SmtpSsl = true;
              break;
            default:
              errorCode = ERRORCODES.WRONG_CONNECTION_TYPE;
              break;
          }
          
          if(errorCode == ERRORCODES.OK)
          {
            //  1. connect
            success = m.OpenSmtpConnection();
            // One retry without StartTLS for TLS_IF_AVAIL, as in the other tests.
            if(!success && connectionType == CONNECTION_TYPE.TLS_IF_AVAIL)
            {
              //  TLS support is optional
              m.StartTLS = false;
              
              //  re-try: plain connection
              success = m.OpenSmtpConnection();
            }
            
            if(!success)
            {
              errorCode = ERRORCODES.CANNOT_CONNECT; 
            }
            else if(!String.IsNullOrEmpty(sender) && !String.IsNullOrEmpty(recipient))
            {
              // connectionType has passed the switch by this point, so it is 0 to 3 and indexes
              // this array directly; TLS_IF_AVAIL (1) is printed as "TLS if available".
              string[] connectionTypeNames = new string[] { "PLAIN", "TLS if available", "TLS", "SSL" };
              
              //  2. send test email
              using(Chilkat.Email email = new Chilkat.Email())
              {
                email.From = sender;
                email.AddTo("", recipient);
                email.Subject = "SMTP test connection";
                email.Body = String.Format("SMTP test connection: OK\r\n\r\n" +
                                            "hostname : {0}\r\n" +
                                            "port : {1}\r\n" +
                                            "connection : {2}\r\n" +
                                            "username : {3}\r\n", server, port, connectionTypeNames[(int) connectionType], username);

                // When a test email is requested, sending it is the whole check: its failure gives
                // CANNOT_SEND_EMAIL and no separate login verification runs.
                success = m.SendEmail(email);
              }
              
              if(!success)
              {
                errorCode = ERRORCODES.CANNOT_SEND_EMAIL; 
              }
            }
            else if(verifyLogin)
            {
              //  2. verify login  
              success = m.VerifySmtpLogin();
              // Reached only when no test email was requested and both credentials were supplied.
              if(!success)
              {
                errorCode = ERRORCODES.CANNOT_LOGIN; 
              }
            }
          }
        }
      }

      // On success error stays empty; otherwise the library's text is copied before the connection
      // is closed.
      if(errorCode != ERRORCODES.OK)
      {
        error = m.LastErrorText;
      }
      
      //  logout & disconnect
      m.CloseSmtpConnection();
      // CloseSmtpConnection runs on every path, including paths that never connected, before
      // disposal.
      m.Dispose();
      
      return errorCode;
    }
  }
  
}
