// Stand-in for Chilkat.Crypt2 (hashes and HMACs of strings), handed on to System.Security.Cryptography.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Chilkat
{
    /// <summary>
    /// Any EncodingMode other than hex gives base64 in this stub, while Chilkat's Crypt2 also
    /// honours its other encoding names, such as base32 or url.
    /// </summary>
    public class Crypt2 : LicensedComponent
    {
        private byte[] _hmacKey = new byte[0];

        public string HashAlgorithm { get; set; } = "sha1";
        public string EncodingMode { get; set; } = "base64";
        public string Charset { get; set; } = "utf-8";

        private string Algorithm { get { return HashAlgorithm.Replace("-", "").ToUpperInvariant(); } }

        public string HashStringENC(string str)
        {
            using (var h = System.Security.Cryptography.HashAlgorithm.Create(Algorithm))
                return h == null ? null : Encode(h.ComputeHash(Bytes(str)));
        }

        public void SetHmacKeyEncoded(string key, string encoding)
        {
            _hmacKey = Decode(key, encoding);
        }

        public string HmacStringENC(string str)
        {
            using (var h = HMAC.Create("HMAC" + Algorithm))
            {
                if (h == null) return null;
                h.Key = _hmacKey;
                return Encode(h.ComputeHash(Bytes(str)));
            }
        }

        private byte[] Bytes(string s)
        {
            return Encoding.GetEncoding(Charset.Equals("utf8", StringComparison.OrdinalIgnoreCase) ? "utf-8" : Charset).GetBytes(s ?? "");
        }

        private string Encode(byte[] b)
        {
            return EncodingMode.Equals("hex", StringComparison.OrdinalIgnoreCase) ? BitConverter.ToString(b).Replace("-", "") : Convert.ToBase64String(b);
        }

        private static byte[] Decode(string s, string encoding)
        {
            if (!encoding.Equals("hex", StringComparison.OrdinalIgnoreCase)) return Convert.FromBase64String(s);
            byte[] b = new byte[s.Length / 2];
            for (int i = 0; i < b.Length; i++) b[i] = Convert.ToByte(s.Substring(2 * i, 2), 16);
            return b;
        }
    }
}
