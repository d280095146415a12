// Stand-in for Gurock SmartInspect: SiAuto.Main writes plain log lines to the file that the
// SMARTINSPECT_LOG environment variable names, or to stderr when it is not set.
using System;
using System.IO;

namespace Gurock.SmartInspect
{
    public class Session
    {
        private static readonly object Sync = new object();

        public void LogError(string fmt, params object[] args) { Write("Error", string.Format(fmt, args)); }
        public void LogDebug(string fmt, params object[] args) { Write("Debug", string.Format(fmt, args)); }
        public void LogException(Exception e) { Write("Exception", e == null ? "" : e.ToString()); }

        private static void Write(string level, string text)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + level + "] " + text;
            string path = Environment.GetEnvironmentVariable("SMARTINSPECT_LOG");
            lock (Sync)
            {
                if (string.IsNullOrEmpty(path)) Console.Error.WriteLine(line);
                else File.AppendAllText(path, line + Environment.NewLine);
            }
        }
    }

    public static class SiAuto
    {
        public static readonly Session Main = new Session();
    }
}
