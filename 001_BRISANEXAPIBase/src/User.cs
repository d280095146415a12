/*
 * Holds whether a user may search and how many messages fill a page.
 */
namespace BRISANEX.API.Base
{
    public class User
    {
        public bool userCanSearch { get; set; }

        public int numMessagesPerPage { get; set; }
    }
}
