/*
 * Maps the current Visual WebGUI context's UI culture to a numeric language ID by matching its
 * two-letter ISO code against Languages member names, falling back to EN.
 */
namespace BRISANEX.Base.Enums
{
    /// <summary>
    /// Supported languages
    /// </summary>
    public static class LocalLanguage
    {
        /// <summary>
        /// Returns the language id; IT:2 FR:3 DE:4 other 1
        /// </summary>
        public static int GetLangID()
        {
            var cul = Gizmox.WebGUI.Forms.VWGContext.Current.CurrentUICulture;

            // Comparison is ordinal and case-insensitive, so "it" from the culture matches the
            // member name IT.
            if (string.Equals(cul.TwoLetterISOLanguageName, Languages.IT.ToString(), System.StringComparison.OrdinalIgnoreCase))
            {
                return (int)Languages.IT;

            }
            else if (string.Equals(cul.TwoLetterISOLanguageName, Languages.FR.ToString(), System.StringComparison.OrdinalIgnoreCase))
            {
                return (int)Languages.FR;

            }
            else if (string.Equals(cul.TwoLetterISOLanguageName, Languages.DE.ToString(), System.StringComparison.OrdinalIgnoreCase))
            {
                return (int)Languages.DE;
            }
            else
            {
                // Any other culture, English included, lands here.
                return (int)Languages.EN;
            }

        }
    }
}
