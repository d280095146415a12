/*
 * Encryption modes as integer values, with ecUnknown at -1 and ecNoEncryption at 0.
 */
using System.Runtime.CompilerServices;

namespace SolFS
{
	public enum SolFSEncryption
	{
		ecUnknown = -1,
		ecNoEncryption = 0,
		ecAES256_SHA256 = 1,
		ecCustom256 = 2,
		ecAES256_HMAC256 = 3
	}
}
