/*
 * Logs to the SmartInspect main session: the message as an error, passed as a format argument so
 * its braces are not read as placeholders, then the exception when one is given.
 */
using System;
using Gurock.SmartInspect;

namespace telnorix.Base
{
    /// <summary>
    /// Central place to log errors
    /// </summary>
    public class ErrorHandler
    {
        public static void LogError(Exception e)
        {
            LogError(e == null ? String.Empty : e.Message, e);
        }

        public static void LogError(string message, Exception e)
        {
            SiAuto.Main.LogError("{0}", message);
            if (e != null)
                SiAuto.Main.LogException(e);
        }
    }
}
