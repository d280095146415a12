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

            if (cul.Name == Languages.IT.ToString())
            {
                return 2;

            }
            else if (cul.Name == Languages.FR.ToString())
            {
                return 3;

            }
            else if (cul.Name == Languages.DE.ToString())
            {
                return 4;
            }
            else
            {
                return 1;
            }

        }
    }
}
