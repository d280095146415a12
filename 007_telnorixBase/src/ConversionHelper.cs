/*
 * Converts between strings, UTF-8 bytes and hex text, with ByteArrayToHexString and
 * HexStringToByteArray reversing each other for even-length hex input.
 */
using System;
using System.Text;

namespace telnorix.Base
{
    public class ConversionHelper
    {
        public static byte[] StringToByteArray(String strToConvert)
        {
            UTF8Encoding enc = new UTF8Encoding();
            return enc.GetBytes(strToConvert);
        }

        public static String ByteArrayToString(byte[] byteArray)
        {
            UTF8Encoding enc = new UTF8Encoding();
            return enc.GetString(byteArray);
        }

        public static string ByteArrayToHexString(byte[] byteArray)
        {
            // BitConverter gives dash-separated uppercase pairs, so {0x1A, 0xFF} becomes "1A-FF"
            // and then "1AFF".
            return BitConverter.ToString(byteArray).Replace("-", "");
        }

        // http://stackoverflow.com/questions/321370/convert-hex-string-to-byte-array
        public static byte[] HexStringToByteArray(String hex)
        {
            int nChars = hex.Length;
          
            byte[] bytes = new byte[nChars / 2];
          
            // Each pair of characters becomes one byte, so the input must hold an even number of
            // hex digits with no separators; either letter case is accepted.
            for (int i = 0; i < nChars; i += 2)
            {
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
            }
            
            return bytes;
        }
    }

}
