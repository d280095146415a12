/*
 * IsEmpty is true for null as well as empty, and works on null references.
 */
namespace telnorix.Base
{
    public static class StringExtension
    {
        public static bool IsEmpty(this string str)
        {
            return string.IsNullOrEmpty(str);
        }
    }
}
