/*
 * Loads a mail from a file through a MessageHelper set up with the crypt library path and unpack
 * method, then copies its text body, HTML body and headers into a MESSAGE. The helper's error code
 * is returned unchanged.
 */
using System.Net.Mail;
using Gizmox.WebGUI.Common;
using System.Net.Mime;


namespace BRISANEX.Base.Helpers
{
    public static class MailLoader
    {
        
        /// <summary>
        /// LoadMail takes the unpack method as a plain int, so these values are passed by casting.
        /// </summary>
        public enum UNPACK_METHOD
        {
            AspUnpack2 = 1
            ,AspUnpack = 2
        }

        public class MESSAGE
        {
            public string textBody;
            public string htmlBody;
            public string headers;
        }

        //#################################################
        // Mail from file
        public static MessageHelper.ERRORCODES LoadMail(string path, CryptHelper.KEY_ST[] keys, string cryptDllPath, int unpackMethod, out MESSAGE msg, string inlineFolder = null, string inlineURL = null, string inlinePrefix = null)
        {
            MESSAGE ret;
            MessageHelper.ERRORCODES res = MessageHelper.ERRORCODES.OK;

            // The helper is disposed when this block ends, so its properties are copied out first.
            using (MessageHelper mh = new MessageHelper(cryptDllPath, unpackMethod))
            {
                ret = null;
                
                res = mh.LoadMailInline(path, keys, inlineFolder, inlineURL, inlinePrefix);
                if(res == MessageHelper.ERRORCODES.OK)
                {
                    ret = new MESSAGE();

                    ret.textBody = mh.TextBody;
                    ret.htmlBody = mh.HtmlBody;

                    ret.headers = mh.Headers;
                }
                // On any result other than OK, msg is null.
                msg = ret;
                return res;
            }
        }
    }
}
