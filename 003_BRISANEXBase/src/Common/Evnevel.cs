/*
 * Picks a release-notes web address for a product code from the current user interface language,
 * with one set for Italian and another for every other language.
 */
using System;
using Gizmox.WebGUI.Common;
using Gizmox.WebGUI.Forms;

namespace BRISANEX.Base.Common
{
    public static class Evnevel
    {
        public static string GetReleaseNotesLink(string product)
        {
            string link;
            // Only the lowercased two-letter language counts, so it-IT and it-CH both take the
            // Italian branch.
            string cultureCode = VWGContext.Current.CurrentUICulture.TwoLetterISOLanguageName.ToLower();
            if (cultureCode == "it")
            {
                // Codes match case-sensitively, so any code other than exactly ASM or ASE, null
                // included, yields an empty string.
                if (product == "ASM")
                    link = "http://www.distributor.example/Ita/PRODOTTI/EMAIL-FAX-SMS/Archive-Server-for-MDaemon.htm";
                else if (product == "ASE")
                    link = "http://www.distributor.example/Ita/PRODOTTI/GROUPWARE-E-GESTIONE-EMAIL/Archive-Server-for-Email.htm";
                else
                    link = string.Empty;
            }
            else
            {
                if (product == "ASM")
                    link = "http://www.distributor.example/Eng/Products/Archive-Server-for-MDaemon/Descrizione.htm";
                else if (product == "ASE")
                    link = "http://www.distributor.example/Eng/PRODUCTS/Archive-Server-for-Email.htm";
                else
                    link = string.Empty;
            }
            return link;
        }
    }
}
