/*
 * Appends timestamped debug lines, prefixed with class and method names, to a log file in the
 * application data folder. This happens only while the debugEnabled setting is on; otherwise each
 * call does nothing.
 */
using System;
using System.IO;
using BRISANEX.Client.OL.Properties;
using BRISANEX.API.Base;

namespace BRISANEX.Client.OL {
    public static class Log {
        
        static string LogFile {
            get {
                return Path.Combine(BRISANEXUserCredentials.ApplicationDataFolder, string.Format("{0}.log", Config.ApplicationName));
            }
        }

        
        public static void write(string className, string method, string msg) {
            if (Settings.Default.debugEnabled) {
                var line = string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}:{2} - {3}", DateTime.Now, className, method, msg);
                File.AppendAllText(LogFile, line + Environment.NewLine);
            }
        }
    }
}
