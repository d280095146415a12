using System;
using System.Linq;
using System.Text;
using System.Net;

namespace BRISANEX.Base.Helpers
{
    public class IPConversionHelper
    {
        /// <summary>
        /// conversion function between ip adress to hex 
        /// </summary>
        /// <param name="dottedAddress">ip to conert ex. 255.255.255.255 </param> 
        /// <returns>string</returns>
        public static string DottedtoHex(string dottedAddress)
        {
            string result = string.Empty;
            try
            {
                IPAddress ipaddress = IPAddress.Parse(dottedAddress);
                result = BitConverter.ToString(ipaddress.GetAddressBytes()).Replace("-", "");
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// conversion function between hex to ip adress 
        /// </summary>
        /// <param name="hex">hex to conert adress </param> 
        /// <returns>string</returns>
        public static string HexToDotted(string hex)
        {
            string result = string.Empty;
            try
            {
                IPAddress ip = new IPAddress(stringToByteArray(hex));
                result = ip.ToString();
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// convert byte array to string 
        /// </summary>
        /// <param name="array">the bytestring to convert </param> 
        /// <returns>string</returns>
        private static string byteArrayToString(byte[] array)
        {
            StringBuilder hex = new StringBuilder(array.Length);
            foreach (byte b in array)
            {
                hex.Append(b.ToString("X2"));
            }
            return hex.ToString();
        }

        /// <summary>
        /// convert a string in to bytearray 
        /// </summary>
        /// <param name="text">the text to convert </param> 
        /// <returns>byte array</returns>
        private static byte[] stringToByteArray(string text)
        {
            byte[] b = new byte[text.Length / 2];
            for (int i = 0; i < text.Length; i += 2)
            {
                b[i / 2] = byte.Parse(text[i].ToString() + text[i + 1].ToString(),
                  System.Globalization.NumberStyles.HexNumber);
            }

            return b;
        }
    }
}
