/*
 * Keeps lists of entry points with their user logins, or any XML-serializable object, as
 * DES-encrypted XML files, and provides the per-user AppData folder used for such files. Each
 * write and read chains a FileStream through a CryptoStream into an XmlSerializer. A file can only
 * be read back with the same encryptionKey. The List<EntryPoint> pair reuses one cached
 * serializer, while the generic pair builds a serializer for T on every call.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System.Xml.Serialization;

namespace BRISANEX.Client.OL
{
    public static class BRISANEXUserCredentials
    {
        /// <summary>
        /// Returns application data path (example: C:\Users\[user]\AppData\Roaming\BRISANEX.Client.OL) and make sure the folder exists
        /// </summary>
        public static string ApplicationDataFolder
        {
            get
            {
                // Combines Roaming AppData with Config.ApplicationName and creates the folder
                // whenever it is missing, so callers can write into it directly.
                string appDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Config.ApplicationName);

                if (!Directory.Exists(appDataFolder))
                    Directory.CreateDirectory(appDataFolder);

                return appDataFolder;
            }
        }
        public static void EncryptAndSerialize(string filename, List<EntryPoint> obj, string encryptionKey)
        {
            // The fixed 8-byte ASCII string is the DES key and encryptionKey is the IV. DES needs
            // 8 bytes for each, and Encoding.ASCII gives one byte per character, so encryptionKey
            // must be 8 characters long or creating the transform throws.
            ICryptoTransform transform = new DESCryptoServiceProvider().CreateEncryptor(Encoding.ASCII.GetBytes("64bitPas"), Encoding.ASCII.GetBytes(encryptionKey));
            // FileMode.Create replaces any existing file. Disposing the CryptoStream writes the
            // final padded block.
            using (FileStream fileStream = File.Open(filename, FileMode.Create))
            using (CryptoStream cryptoStream = new CryptoStream(fileStream, transform, CryptoStreamMode.Write))
            {
                EntryPointsSerializer.Serialize(cryptoStream, obj);
            }
        }

        /// <summary>
        /// Reverses EncryptAndSerialize with the same key and IV. It needs the encryptionKey used
        /// when the file was written.
        /// </summary>
        public static List<EntryPoint> DecryptAndDeserialize(string filename, string encryptionKey)
        {
            ICryptoTransform transform = new DESCryptoServiceProvider().CreateDecryptor(Encoding.ASCII.GetBytes("64bitPas"), Encoding.ASCII.GetBytes(encryptionKey));
            using (FileStream fileStream = File.Open(filename, FileMode.Open))
            using (CryptoStream cryptoStream = new CryptoStream(fileStream, transform, CryptoStreamMode.Read))
            {
                return (List<EntryPoint>)EntryPointsSerializer.Deserialize(cryptoStream);
            }
        }

        /// <summary>
        /// Same format as the list overload, for any type XmlSerializer supports. A new serializer
        /// is built on each call.
        /// </summary>
        public static void EncryptAndSerialize<T>(string filename, T obj, string encryptionKey)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));

            ICryptoTransform transform = new DESCryptoServiceProvider().CreateEncryptor(Encoding.ASCII.GetBytes("64bitPas"), Encoding.ASCII.GetBytes(encryptionKey));
            using (FileStream fileStream = File.Open(filename, FileMode.Create))
            using (CryptoStream cryptoStream = new CryptoStream(fileStream, transform, CryptoStreamMode.Write))
            {
                serializer.Serialize(cryptoStream, obj);
            }
        }

        public static T DecryptAndDeserialize<T>(string filename, string encryptionKey)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));

            ICryptoTransform transform = new DESCryptoServiceProvider().CreateDecryptor(Encoding.ASCII.GetBytes("64bitPas"), Encoding.ASCII.GetBytes(encryptionKey));
            using (FileStream fileStream = File.Open(filename, FileMode.Open))
            using (CryptoStream cryptoStream = new CryptoStream(fileStream, transform, CryptoStreamMode.Read))
            {
                return (T)serializer.Deserialize(cryptoStream);
            }
        }

        /// <summary>
        /// Cached serializer for List&lt;EntryPoint&gt;, created the first time
        /// EntryPointsSerializer is read.
        /// </summary>
        static XmlSerializer _EntryPointsSerializer;

        static XmlSerializer EntryPointsSerializer
        {
            get
            {
                if (_EntryPointsSerializer == null)
                    _EntryPointsSerializer = new XmlSerializer(typeof(List<EntryPoint>), new Type[] { typeof(EntryPoint) });

                return _EntryPointsSerializer;
            }
        }
    }

    public class EntryPoint
    {
        public string Name { get; set; }
        public string EPUrl { get; set; }
        /// <summary>
        /// XmlSerializer also writes and reads public fields. It starts as an empty list, so an
        /// entry point without logins still has one.
        /// </summary>
        public List<UserLogin> UserLogins = new List<UserLogin>();
    }

    public class UserLogin
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
