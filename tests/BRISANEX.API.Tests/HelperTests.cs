/*
 * Checks the static helpers that sign and encode API requests against fixed expected values.
 * Covers MD5 text, HMAC signature, timestamp text, header lookup, URL joining, Base64 and RSA.
 * Only the RSA tests touch the machine, creating and deleting a named key container.
 */
using System;
using System.Net.Http;
using System.Text;
using BRISANEX.API.Base;
using Xunit;

namespace BRISANEX.API.Tests
{
    public class HelperTests
    {
        [Fact]
        public void MD5Hash_IsLowerCaseHex()
        {
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", MD5Helper.CreateMD5Hash("abc"));
        }

        [Fact]
        public void ComputeHash_IsHmacSha256KeyedWithTheUpperCasedHash()
        {
            Assert.Equal("cNkkZ7mN259ubgTC3howi9f6JdUPdIwX0feHRnin6ZU=", ASXAPIHelper.ComputeHash("secret", "GET\n2024-01-02 03:04:05Z\n/api/logins\n"));
        }

        [Fact]
        public void Timestamp_RoundTripsAndRejectsBadText()
        {
            var t = new DateTime(2024, 1, 2, 3, 4, 5, DateTimeKind.Utc);
            // The text is date, space, time to the second and a Z; ParseTimestamp returns false
            // for other layouts such as 02/01/2024.
            Assert.Equal("2024-01-02 03:04:05Z", ASXAPIHelper.TimestampAsString(t));
            DateTime parsed;
            Assert.True(ASXAPIHelper.ParseTimestamp("2024-01-02 03:04:05Z", out parsed));
            Assert.Equal(t, parsed);
            Assert.False(ASXAPIHelper.ParseTimestamp("02/01/2024", out parsed));
        }

        [Fact]
        public void GetHttpRequestHeader_GivesValueOrEmpty()
        {
            var request = new HttpRequestMessage();
            request.Headers.Add("Timestamp", "x");
            Assert.Equal("x", ASXAPIHelper.GetHttpRequestHeader(request.Headers, "Timestamp"));
            // A missing header gives an empty string, not null.
            Assert.Equal(string.Empty, ASXAPIHelper.GetHttpRequestHeader(request.Headers, "RequestIdentifier"));
        }

        [Fact]
        public void InitRequest_V4SignatureCoversRequestAndIdentifier()
        {
            string publicKey;
            RSACryptoHelper.RSAPersistKeyInCSP("BRISANEXApiTests", out publicKey);
            var request = new HttpRequestMessage(HttpMethod.Get, "http://host/Api/Logins");
            APIBase.InitRequest(request, new HttpClient(), "anna", "pw", publicKey, "1", 4);
            string date = ASXAPIHelper.GetHttpRequestHeader(request.Headers, "Timestamp");
            string id = ASXAPIHelper.GetHttpRequestHeader(request.Headers, "RequestIdentifier");
            // Rebuilds the signature from its parts. The password is upper-cased to PW and its MD5
            // text keys ComputeHash over method, timestamp, lower-cased path, an empty line and
            // the identifier, joined by newlines. The Authentication header carries the result
            // after its colon.
            string expected = ASXAPIHelper.ComputeHash(MD5Helper.CreateMD5Hash("PW"), "GET\n" + date + "\n/api/logins\n\n" + id);
            Assert.Equal(expected, ASXAPIHelper.GetHttpRequestHeader(request.Headers, "Authentication").Split(':')[1]);
            RSACryptoHelper.RSADeleteKeyInCSP("BRISANEXApiTests");
        }

        [Fact]
        public void AbsolutePath_JoinsServerUrlAndApiPath()
        {
            // Backslashes become slashes, and the path joins the base URL's own path without a
            // doubled slash.
            Assert.Equal("http://host:8080/archive/api/logins", APIBase.AbsolutePath("\\api\\logins", "http://host:8080/archive/"));
        }

        [Fact]
        public void Base64_RoundTripsUtf8()
        {
            // ä and ö take two UTF-8 bytes each, so five bytes encode to eight characters with one
            // padding sign.
            Assert.Equal("w6Rsw7Y=", "älö".UTF8ToBase64());
            Assert.Equal("älö", "w6Rsw7Y=".Base64ToUTF8());
        }

        [Fact]
        public void Rsa_PublicKeyEncryptsWhatTheContainerDecrypts()
        {
            const string container = "BRISANEXApiTests";
            string publicKey;
            Assert.Equal(0, RSACryptoHelper.RSAPersistKeyInCSP(container, out publicKey));
            var data = Encoding.UTF8.GetBytes("user:password");
            // The last argument must match on both sides; both settings are tried.
            Assert.Equal(data, RSACryptoHelper.RSADecrypt(RSACryptoHelper.RSAEncryptWithPublicKey(data, publicKey, false), container, false));
            Assert.Equal(data, RSACryptoHelper.RSADecrypt(RSACryptoHelper.RSAEncrypt(data, container, true), container, true));
            // An unreadable key gives null rather than an exception.
            Assert.Null(RSACryptoHelper.RSAEncryptWithPublicKey(data, "<Modulus>bad</Modulus>", false));
            RSACryptoHelper.RSADeleteKeyInCSP(container);
            string newKey;
            // After deletion the same container name makes a new key pair, so the keys differ.
            RSACryptoHelper.RSAPersistKeyInCSP(container, out newKey);
            Assert.NotEqual(publicKey, newKey);
            RSACryptoHelper.RSADeleteKeyInCSP(container);
        }
    }
}
