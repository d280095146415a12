/*
 * Supplies one constant string through a static method, returning the same literal on each call.
 */
using PostSharp.Aspects;

namespace BRISANEX.Base.Helpers
{
    public class CryptKeyString
    {
        public static string GetValue()
        {
            return "PLACEHOLDER_KEY_";
        }
    }
}
