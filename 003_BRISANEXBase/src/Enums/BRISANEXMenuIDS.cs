/*
 * Menu item identifiers in which top-level entries take small numbers and most sub-entries add two
 * digits to their parent's number; for example, JOURNALING = 18 has JOURNALINGNEW through
 * JOURNALINGERRORS as 1801 to 1804, and STATISTICS = 16 has 1601 to 1603.
 */
namespace BRISANEX.Base.Enums
{
    public enum BRISANEXMenuIDS
    {

        #region Administrator menu id

        HOME = 1,

        MYACCOUNT = 3,
        MYACCOUNTGENERAL = 301,     //My BRISANEX general settings
        MYACCOUNTPW = 303,     //My BRISANEX password settings

        ABOUTGENERAL = 4,

        CONFIGURATION = 5,

        SYSTEM = 6,
        SYSTEMGENERAL = 601,
        SYSTEMARCHIVE = 602,
        SYSTEMMDAEMON = 605,

        DOMAINS = 7,
        DOMAINSLIST = 701,
        DOMAINGENERAL = 702,
        DOMAINADMINISTRATOR = 703,
        DOMAINOPTION = 704,
        DOMAINSUSERS = 705,     //External users list
        DOMAINSWTS = 707,
        DOMAINSARCHIVINGRULE = 710,

        /// <summary>
        /// DELETEDDOMAINS takes 750 inside the DOMAINS 7xx block, and its entries 751 to 753 follow
        /// it directly rather than forming a 750xx range.
        /// </summary>
        DELETEDDOMAINS = 750,
        DELETEDDOMAINSLIST = 751,
        DELETEDDOMAINSGENERAL = 752,
        DELETEDDOMAINSUSER = 753,

        LOGINAUDITING = 8,
        LOGINAUDITINGSEARCH = 801,

        REGISTERLICENSE = 9,

        //Domain Admin menu
        ADMINDOMAIN = 11,
        AUDITING = 12,
        OPTIONS = 13,
        OPTIONSPERSONALSETTINGS = 1301,
        SEARCH = 14,
        SEARCHNEW = 15,
        STATISTICS = 16,
        STATISTICSSYSTEM = 1601,
        STATISTICSDOMAINS = 1602,
        STATISTICSUSERS = 1603,
        LOGOUT = 17,
        JOURNALING = 18,
        JOURNALINGNEW = 1801,
        JOURNALINGLIST = 1802,
        JOURNALINGCONFIG = 1803,
        JOURNALINGERRORS = 1804,
        DOMAINNEW = 19,

        /// <summary>
        /// NONE is -1, so it is distinct from every other value, all of which are positive.
        /// </summary>
        NONE = -1,

        /// <summary>
        /// SEARCHSAVED = 141 adds one digit to SEARCH = 14 instead of the two-digit suffix the
        /// other sub-entries use.
        /// </summary>
        SEARCHSAVED = 141,
        #endregion
    }
}
