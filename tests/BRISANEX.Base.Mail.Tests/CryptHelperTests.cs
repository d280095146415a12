/*
 * Exercises CryptHelper against the native Crypt library that Native locates. It covers
 * initialization failures, round trips of bytes and hex strings, decryption with a key list, and
 * compression. Every test except the first gets an initialized helper from Native.Crypt and
 * disposes it through using, so all calls run on a loaded library. Results are checked through the
 * ERRORCODES value each call returns and through its out buffers, including that some failed calls
 * leave the output null.
 */
using System.Linq;
using System.Text;
using BRISANEX.Base.Common;
using BRISANEX.Base.Helpers;
using Xunit;
using E = BRISANEX.Base.Helpers.CryptHelper.ERRORCODES;

namespace BRISANEX.Base.Mail.Tests
{
    public class CryptHelperTests
    {
        /// <summary>
        /// Shared key bytes. The decrypt checks pass this same array, so a round trip succeeds only
        /// with the key used to encrypt.
        /// </summary>
        private static readonly byte[] Key = Encoding.ASCII.GetBytes("archive-key-1");

        [Fact]
        public void InitializeNeedsTheLibrary()
        {
            // A null library path makes Initialize return CANNOT_FIND_DLL. A path to a file that
            // does not exist instead throws BRISANEXException, with the path in its message.
            Assert.Equal(E.CANNOT_FIND_DLL, new CryptHelper(null).Initialize());
            var ex = Assert.Throws<BRISANEXException>(() => new CryptHelper("C:\\brisanex\\missing\\Crypt.dll").Initialize());
            Assert.Equal("Cannot load C:\\brisanex\\missing\\Crypt.dll", ex.Message);
            byte[] output;
            // Encrypt on a helper built with the real library path but never initialized returns
            // NOT_INITIALIZED.
            Assert.Equal(E.NOT_INITIALIZED, new CryptHelper(Native.CryptDll).Encrypt(Key, Key, out output));
        }

        [Fact]
        public void EncryptBytesThenDecryptWithTheRightKeyOnly()
        {
            using (var crypt = Native.Crypt())
            {
                byte[] plain = Encoding.ASCII.GetBytes("From: anna@example.org\r\n\r\nhello"), coded, back;
                byte status, info;
                // The trailing 7 is a key code, and decryption must pass the same code; the check
                // with 8 below fails.
                Assert.Equal(E.OK, crypt.Encrypt(plain, Key, out coded, 7));
                // Compares the last plain.Length bytes of the output with the input, so the check
                // holds whatever the output carries in front of them.
                Assert.False(coded.Skip(coded.Length - plain.Length).SequenceEqual(plain));
                // Status reports a kind byte and an info byte, compared here with STATUS.ENCRYPTED
                // and CODEPAGES.NONE.
                Assert.Equal(E.OK, crypt.Status(coded, out status, out info));
                Assert.Equal((byte)CryptHelper.STATUS.ENCRYPTED, status);
                Assert.Equal((byte)CryptHelper.CODEPAGES.NONE, info);
                Assert.Equal(E.OK, crypt.Decrypt(coded, Key, out back, 7));
                Assert.Equal(plain, back);
                // A different key, or the right key with code 8 instead of 7, both give
                // DECODE_ERROR. Passing bytes that were never encrypted gives NOT_ENCRYPTED.
                Assert.Equal(E.DECODE_ERROR, crypt.Decrypt(coded, Encoding.ASCII.GetBytes("archive-key-2"), out back, 7));
                Assert.Equal(E.DECODE_ERROR, crypt.Decrypt(coded, Key, out back, 8));
                Assert.Equal(E.NOT_ENCRYPTED, crypt.Decrypt(plain, Key, out back, 7));
                // A two-byte key is refused with ENCODE_ERROR, and the out buffer is then null
                // instead of keeping the earlier result.
                Assert.Equal(E.ENCODE_ERROR, crypt.Encrypt(plain, Encoding.ASCII.GetBytes("ab"), out coded));
                Assert.Null(coded);
            }
        }

        [Fact]
        public void EncryptStringToHexAndBack()
        {
            using (var crypt = Native.Crypt())
            {
                string hex, back;
                // The string overloads take the key as text and return upper-case hex. The umlauts
                // check that non-ASCII text comes back unchanged.
                Assert.Equal(E.OK, crypt.Encrypt("Grüße aus Köln", "archive-key-1", out hex, 3));
                Assert.Matches("^[0-9A-F]+$", hex);
                Assert.Equal(E.OK, crypt.Decrypt(hex, "archive-key-1", out back, 3));
                Assert.Equal("Grüße aus Köln", back);
                Assert.Equal(E.DECODE_ERROR, crypt.Decrypt(hex, "other-key", out back, 3));
                // Input that is not hex is rejected with WRONG_HEX_STRING.
                Assert.Equal(E.WRONG_HEX_STRING, crypt.Decrypt("not hex", "archive-key-1", out back, 3));
            }
        }

        [Fact]
        public void DecryptWithAKeyListPicksTheKeyByCode()
        {
            using (var crypt = Native.Crypt())
            {
                byte[] coded, back;
                crypt.Encrypt(Encoding.ASCII.GetBytes("secret"), Key, out coded, 2);
                // Each KEY_ST pairs key bytes with a key code. The list overload finds the right
                // key among them for data encrypted with code 2.
                var keys = new[] { new CryptHelper.KEY_ST(Encoding.ASCII.GetBytes("old-key"), 1), new CryptHelper.KEY_ST(Key, 2) };
                try
                {
                    Assert.Equal(E.OK, crypt.Decrypt(coded, keys, out back));
                    Assert.Equal("secret", Encoding.ASCII.GetString(back));
                    // With only the code 1 entry no key fits and the result is DECODE_ERROR. An
                    // empty array gives EMPTY_KEY_ARRAY.
                    Assert.Equal(E.DECODE_ERROR, crypt.Decrypt(coded, keys.Take(1).ToArray(), out back));
                    Assert.Equal(E.EMPTY_KEY_ARRAY, crypt.Decrypt(coded, new CryptHelper.KEY_ST[0], out back));
                }
                finally
                {
                    // The keys are released with free inside finally, so they are freed even when
                    // an assertion throws.
                    foreach (var k in keys) k.free();
                }
            }
        }

        [Fact]
        public void CompressAndDecompress()
        {
            using (var crypt = Native.Crypt())
            {
                // 200 copies of the same header line give a very repetitive input, so compression
                // must shrink it below a quarter of its size.
                byte[] plain = Encoding.ASCII.GetBytes(string.Concat(Enumerable.Repeat("Subject: monthly report\r\n", 200))), packed, back;
                byte status;
                Assert.Equal(E.OK, crypt.Compress(plain, out packed));
                Assert.True(packed.Length < plain.Length / 4);
                // This Status overload returns only the kind byte, expected to be COMPRESSED.
                crypt.Status(packed, out status);
                Assert.Equal((byte)CryptHelper.STATUS.COMPRESSED, status);
                Assert.Equal(E.OK, crypt.Decompress(packed, out back));
                Assert.Equal(plain, back);
                // Decompressing bytes that were never compressed gives DECODE_ERROR and a null
                // output.
                Assert.Equal(E.DECODE_ERROR, crypt.Decompress(plain, out back));
                Assert.Null(back);
            }
        }
    }
}
