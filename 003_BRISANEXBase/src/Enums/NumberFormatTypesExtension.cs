using System.Globalization;

namespace BRISANEX.Base.Enums
{
    public static class NumberFormatTypesExtension
    {
        /// <summary>
        /// A culture whose number format uses the separators of the sample.
        /// </summary>
        public static CultureInfo GetFormatCulture(this NumberFormatTypes value)
        {
            var sample = value.GetDescription();
            var culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            culture.NumberFormat.NumberGroupSeparator = sample.Substring(1, 1);
            culture.NumberFormat.NumberDecimalSeparator = sample.Substring(5, 1);
            return culture;
        }

        /// <summary>
        /// The format string for a number with group separators and the given decimals.
        /// </summary>
        public static string GetFormat(this NumberFormatTypes value, int decimals)
        {
            return "N" + decimals;
        }
    }
}
