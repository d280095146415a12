/*
 * Builds a language-specific file name from the current UI culture's two-letter ISO language code.
 */
using System;
using System.IO;
using System.Threading;

namespace telnorix.Base
{
    public class LocalizationHelper
    {
        public static string LocalizedFileName(string fileName)
        {
            string cultureLanguageName = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;

            // With UI culture French, "data/report.xml" becomes "report_fr.xml"; the directory
            // part is dropped.
            string localizedFileName = String.Format("{0}_{1}{2}",
                Path.GetFileNameWithoutExtension(fileName),
                cultureLanguageName,
                Path.GetExtension(fileName));
            
            return localizedFileName;
        }
    }
}
