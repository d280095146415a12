/*
 * Builds and authenticates outgoing HTTP requests. It creates the client, joins a base URL to an
 * API path and fills in the request headers. InitRequest sets the Accept header on the client and
 * stamps a UTC timestamp. For server version 4 it also adds a request identifier and an optional
 * client revision. When both credentials are given, it adds an Authentication header that pairs
 * RSA-encrypted credentials with an HMAC signature of the request. The signature covers the
 * method, timestamp, path, body and identifier, so the URI and content must be set before
 * InitRequest runs.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography.X509Certificates;
using PostSharp.Aspects;
using PostSharp.Extensibility;
using PostSharp.Aspects.Dependencies;

namespace BRISANEX.API.Base
{
	public static class APIBase
	{
		public static HttpClient InitHttpClient()
		{
			try
			{
				// A one-hour timeout replaces the 100-second default, so long-running calls are
				// not cut off.
				return new HttpClient() { Timeout = new TimeSpan(1, 0, 0) };
			}
			catch
			{
				throw;
			}
			finally
			{
			}
		}

		public static string AbsolutePath(string apiPath, string url)
		{
			try
			{
				// For example, url "root\svc\" and apiPath "/items" become "root/svc" and "items",
				// joined as "root/svc/items" with exactly one slash.
				url = url.Replace('\\', '/').TrimEnd('/');
				apiPath = apiPath.Replace('\\', '/').TrimStart('/');
				return string.Format("{0}/{1}", url, apiPath);
			}
			catch
			{
				throw;
			}
			finally
			{
				
			}
		}

		static void SetAcceptHeader(HttpClient client, string acceptRespType)
		{
			try
			{
				if (string.IsNullOrEmpty(acceptRespType))
				{
					acceptRespType = "application/json";
				}
				// The Accept header lives on the client, not the request, so it is cleared first
				// to stop values piling up across calls.
				client.DefaultRequestHeaders.Accept.Clear();
				client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(acceptRespType));
			}
			catch
			{
				throw;
			}
			finally
			{
			}
		}

		public static void InitRequest(HttpRequestMessage request, HttpClient client, string username, string password, string publicKey, string clientRev, int serverVersion = 1, string acceptRespType = null)
		{
			try
			{
				SetAcceptHeader(client, acceptRespType);

				var reqDate = ASXAPIHelper.TimestampAsString(DateTime.UtcNow);

				request.Headers.Add("Timestamp", reqDate);

				string reqIdentifier = string.Empty;
				// For other versions the identifier stays empty, which makes
				// CalculateRequestSignature leave it out of the signed text.
				if (serverVersion == 4)
				{
					//RequestIdentifier is a must for API Server v4
					reqIdentifier = Guid.NewGuid().ToString();

					request.Headers.Add("RequestIdentifier", reqIdentifier);

					if (!string.IsNullOrEmpty(clientRev))
					{
						request.Headers.Add("ClientRevision", clientRev);
					}
				}

				// If either credential is null, no Authentication header is added.
				if (username != null && password != null)
				{
					var reqSignature = CalculateRequestSignature(request, reqDate, password, reqIdentifier);

					var authInfoBuilder = new StringBuilder();
					// Each part is Base64-encoded before joining, so a colon inside either value
					// cannot be confused with the separator.
					authInfoBuilder.AppendFormat("{0}:{1}", username.UTF8ToBase64(), password.UTF8ToBase64()); //Username:Password

					// The header value becomes this ciphertext, a colon, then the signature.
					var encryptedAuthInfo = Convert.ToBase64String(RSACryptoHelper.RSAEncryptWithPublicKey(Encoding.UTF8.GetBytes(authInfoBuilder.ToString()), publicKey, false));

					var authHeaderValue = string.Format("{0}:{1}", encryptedAuthInfo, reqSignature);

					request.Headers.Add("Authentication", authHeaderValue);
				}
			}
			catch
			{
				throw;
			}
			finally
			{
			}
		}

		private static string CalculateRequestSignature(HttpRequestMessage request, string reqDate, string password, string reqIdentifier)
		{
			try
			{
				var requestPayload = string.Empty;
				if (request.Content != null)
				{
					// The body is read as text so it can be signed; with no content, an empty
					// string takes its place.
					requestPayload = request.Content.ReadAsStringAsync().Result;
				}

				//API Server v3 generate signature server side using lower case URI
				var uri = request.RequestUri.AbsolutePath.ToLower();

				// For example, "/a%7Cb" is lowercased to "/a%7cb" and then becomes "/a|b", so this
				// check catches both letter cases.
				if (uri.Contains("%7c"))
				{
					//API Server v3 generate signature server side using %7C instead
					const string encodedPipe = "%7c";
					const string replaceWith = "|";
					uri = uri.Replace(encodedPipe, replaceWith);
				}

				// For a GET with no body this gives four newline-separated lines, the last one
				// empty.
				var stringToSign = string.Join("\n", request.Method, reqDate, uri, requestPayload);

				if (!string.IsNullOrEmpty(reqIdentifier))
				{
					//RequestIdentifier is a must for API Server v4
					stringToSign = string.Join("\n", stringToSign, reqIdentifier);
				}

				// The password is uppercased and hashed to lowercase hex, and ComputeHash
				// uppercases that hex again to form the HMAC key.
				var md5HashedPassword = MD5Helper.CreateMD5Hash(password.ToUpper());

				return ASXAPIHelper.ComputeHash(md5HashedPassword, stringToSign);
			}
			catch
			{
				throw;
			}
			finally
			{
				
			}
		}

		public static string UTF8ToBase64(this string input)
		{
			try
			{
				return Convert.ToBase64String(Encoding.UTF8.GetBytes(input));
			}
			catch
			{
				throw;
			}
		}

		public static string Base64ToUTF8(this string input)
		{
			try
			{
				return Encoding.UTF8.GetString(Convert.FromBase64String(input));
			}
			catch
			{
				throw;
			}
		}
	}
}
