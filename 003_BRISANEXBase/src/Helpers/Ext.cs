using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BRISANEX.Base.Helpers
{
    public static class Ext
    {
        private const long OneKb = 1024;
        private const long OneMb = OneKb * 1024;
        private const long OneGb = OneMb * 1024;
        private const long OneTb = OneGb * 1024;

        /// <summary>
        /// Transforms an Integer value to a formatted string size information (with unit)
        /// </summary>
        /// <param name="value">The value to transform</param>
        /// <param name="decimalPlaces">The decimal places to format (default 0)</param>
        /// <returns>The formatted size string</returns>
        public static string ToPrettySize(this int value, int decimalPlaces = 0)
        {
            return ToPrettySize((long)value, decimalPlaces);
        }

        /// <summary>
        /// Transforms a long value to a formatted string size information (with unit)
        /// </summary>
        /// <param name="value">The value to transform</param>
        /// <param name="decimalPlaces">The decimal places to format (default 0)</param>
        /// <returns>The formatted size string</returns>
        public static string ToPrettySize(this long value, int decimalPlaces = 0)
        {
            return ToPrettySize((double)value, decimalPlaces);
        }

        /// <summary>
        /// Transforms a double value to a formatted string size information (with unit)
        /// </summary>
        /// <param name="value">The value to transform</param>
        /// <param name="decimalPlaces">The decimal places to format (default 0)</param>
        /// <returns>The formatted size string</returns>
        public static string ToPrettySize(this double value, int decimalPlaces = 0)
        {
            var tb = Math.Round(value / OneTb, decimalPlaces);
            var gb = Math.Round(value / OneGb, decimalPlaces);
            var mb = Math.Round(value / OneMb, decimalPlaces);
            var kb = Math.Round(value / OneKb, decimalPlaces);

            var size = tb >= 1 ? string.Format("{0} TB", tb) :
                        gb >= 1 ? string.Format("{0} GB", gb) :
                        mb >= 1 ? string.Format("{0} MB", mb) :
                        kb >= 1 ? string.Format("{0} KB", kb) :
                        string.Format("{0} B", Math.Round(value, decimalPlaces));

            return size;
        }

        /// <summary>
        /// Adds the item unless the list holds it already.
        /// </summary>
        public static void AddUnique<T>(this List<T> list, T item)
        {
            if (!list.Contains(item))
            {
                list.Add(item);
            }
        }

        /// <summary>
        /// Replaces the characters that a Windows file name cannot hold with '_'.
        /// </summary>
        public static string CleanFilename(this string fileName)
        {
            var invalid = Path.GetInvalidFileNameChars().Concat("<>:\"/\\|?*");
            return invalid.Aggregate(fileName, (name, c) => name.Replace(c, '_'));
        }

        /// <summary>
        /// True when both are null, or when one starts with the other (an empty string matches only an empty one).
        /// </summary>
        public static bool StartEq(this string value, string other, StringComparison comparison)
        {
            if (value == null || other == null)
            {
                return value == other;
            }
            if (value.Length == 0 || other.Length == 0)
            {
                return value.Length == other.Length;
            }
            return value.StartsWith(other, comparison) || other.StartsWith(value, comparison);
        }
    }
}
