/*
 * File attribute bit flags. Each named value from 1 to 4096 is a single distinct bit, so values
 * can be OR-ed together. attrAnyFile sets all 32 bits, so masking with it keeps every attribute.
 */
namespace SolFS
{
	public struct SolFSFileAttribute
	{
		public const uint attrFile = 1u;

		public const uint attrDirectory = 2u;

		public const uint attrDataTree = 4u;

		public const uint attrCompressed = 8u;

		public const uint attrEncrypted = 16u;

		public const uint attrSymLink = 32u;

		public const uint attrSecret = 4096u;

		public const uint attrAnyFile = 4294967295u;
	}
}
