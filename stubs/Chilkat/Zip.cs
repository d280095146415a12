// Stand-in for Chilkat.Zip, handed on to System.IO.Compression. A self-extracting "exe" here is a
// POSIX sh script with the zip appended (no Windows extractor stub exists on this platform).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Chilkat
{
    public class Zip : LicensedComponent
    {
        private string _zipPath;
        private readonly List<KeyValuePair<string, string>> _entries = new List<KeyValuePair<string, string>>();

        public string AutoRun { get; set; } = string.Empty;
        public bool AutoTemp { get; set; }
        public bool ExeSilentProgress { get; set; }
        public bool ExeNoInterface { get; set; }
        public bool ExeFinishNotifier { get; set; }

        public bool NewZip(string zipPath)
        {
            _zipPath = zipPath;
            _entries.Clear();
            return true;
        }

        public bool AppendOneFileOrDir(string fileOrDirPath, bool saveExtraPath)
        {
            string full = Path.GetFullPath(fileOrDirPath.Replace('\\', Path.DirectorySeparatorChar));
            string name = saveExtraPath ? full.TrimStart(Path.DirectorySeparatorChar) : Path.GetFileName(full);
            if (File.Exists(full))
                _entries.Add(new KeyValuePair<string, string>(name, full));
            else if (Directory.Exists(full))
                foreach (string f in Directory.GetFiles(full, "*", SearchOption.AllDirectories))
                    _entries.Add(new KeyValuePair<string, string>(Path.Combine(name, f.Substring(full.Length + 1)), f));
            else
                return Fail("AppendOneFileOrDir", new FileNotFoundException("not found: " + fileOrDirPath));
            return true;
        }

        public bool WriteZipAndClose()
        {
            try
            {
                using (ZipArchive z = ZipFile.Open(_zipPath, ZipArchiveMode.Create))
                    foreach (var e in _entries) z.CreateEntryFromFile(e.Value, e.Key.Replace('\\', '/'));
                _entries.Clear();
                return true;
            }
            catch (Exception ex)
            {
                return Fail("WriteZipAndClose", ex);
            }
        }

        public bool OpenZip(string zipPath)
        {
            try
            {
                // Only the path is kept and the archive's entries are not loaded, so a later
                // WriteZipAndClose writes a new zip with just the appended files; Chilkat's
                // OpenZip loads the existing entries into the object.
                using (ZipFile.OpenRead(zipPath)) _zipPath = zipPath;
                return true;
            }
            catch (Exception ex)
            {
                return Fail("OpenZip", ex);
            }
        }

        public bool WriteExe(string exePath)
        {
            try
            {
                byte[] zip = File.ReadAllBytes(_zipPath);
                var sh = new StringBuilder("#!/bin/sh\nset -e\n");
                sh.Append(AutoTemp ? "d=$(mktemp -d)\n" : "d=$(pwd)\n");
                sh.AppendFormat("tail -c {0} \"$0\" > \"$d/.sfx.zip\"\n", zip.Length);
                sh.AppendFormat("unzip {0}-o \"$d/.sfx.zip\" -d \"$d\"\nrm \"$d/.sfx.zip\"\n", ExeSilentProgress ? "-q " : "");
                if (!string.IsNullOrEmpty(AutoRun)) sh.AppendFormat("(cd \"$d\" && sh \"./{0}\")\n", AutoRun);
                if (ExeFinishNotifier && !ExeNoInterface) sh.Append("echo \"Extracted to $d\"\n");
                sh.Append("exit 0\n");
                using (FileStream fs = File.Create(exePath))
                {
                    byte[] head = Encoding.ASCII.GetBytes(sh.ToString());
                    fs.Write(head, 0, head.Length);
                    fs.Write(zip, 0, zip.Length);
                }
                return true;
            }
            catch (Exception ex)
            {
                return Fail("WriteExe", ex);
            }
        }

        public void CloseZip()
        {
            _zipPath = null;
            _entries.Clear();
        }
    }
}
