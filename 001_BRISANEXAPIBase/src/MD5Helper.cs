using System;
using System.Security.Cryptography;
using System.Text;
using PostSharp.Aspects;
using PostSharp.Extensibility;
using PostSharp.Aspects.Dependencies;

namespace BRISANEX.API.Base
{
	public class MD5Helper
	{
		public static string CreateMD5Hash(string input)
		{
			try
			{
				// Create a new instance of the MD5 object.
				using (MD5 md5Hash = MD5.Create())
				{
					// Convert the input string to a byte array and compute the hash.
					byte[] data = md5Hash.ComputeHash(ASCIIEncoding.ASCII.GetBytes(input));

					// Create a new Stringbuilder to collect the bytes
					// and create a string.
					StringBuilder sBuilder = new StringBuilder();

					// Loop through each byte of the hashed data 
					// and format each one as a hexadecimal string.
					for (int i = 0; i < data.Length; i++)
					{
						sBuilder.Append(data[i].ToString("x2"));
					}

					// Return the hexadecimal string.
					return sBuilder.ToString();
				}
			}
			catch
			{
				throw;
			}
		}
	}
}
