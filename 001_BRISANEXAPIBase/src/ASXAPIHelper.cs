/*
 * Holds the primitives that request signing relies on. These are an HMAC-SHA256 over a message, a
 * single-header lookup, and timestamp formatting and parsing in the "u" pattern, which both sides
 * must share.
 */
using System;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Linq;
using PostSharp.Aspects;
using PostSharp.Extensibility;
using PostSharp.Aspects.Dependencies;

namespace BRISANEX.API.Base
{
	public static class ASXAPIHelper
	{
		public static string ComputeHash(string hashedPassword, string message)
		{
			try
			{
				// The key is the UTF-8 bytes of the uppercased hash; the 32-byte MAC comes back as
				// a 44-character Base64 string.
				using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(hashedPassword.ToUpper())))
				{
					return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(message)));
				}
			}
			catch
			{
				throw;
			}
		}

		public static string GetHttpRequestHeader(HttpHeaders headers, string headerName)
		{
			try
			{
				// A missing header yields an empty string, but SingleOrDefault throws if the
				// header holds several values.
				if (!headers.Contains(headerName)) return string.Empty;
				else return headers.GetValues(headerName).SingleOrDefault();
			}
			catch
			{
				throw;
			}
		}

		public static bool ParseTimestamp(string timestampString, out DateTime timestamp)
		{
			try
			{
				// This returns false on malformed input rather than throwing, and
				// AdjustToUniversal yields a UTC value.
				return DateTime.TryParseExact(timestampString, "u", null, System.Globalization.DateTimeStyles.AdjustToUniversal, out timestamp);
			}
			catch
			{
				throw;
			}
		}

		public static string TimestampAsString(DateTime timestamp)
		{
			try
			{
				// "u" appends Z without converting the time, so callers must pass a UTC value, as
				// InitRequest does.
				return timestamp.ToString("u");
			}
			catch
			{
				throw;
			}
		}
	}
}
