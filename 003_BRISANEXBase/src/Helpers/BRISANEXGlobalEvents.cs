/*
 * Publishes a menu-item load request through EventNotificationHelper as the "LoadMenuItemByID"
 * event, carrying the caller's parameters.
 */
using System.Collections.Generic;
using telnorix.Base;
using telnorix.Application.MenuBase;

namespace BRISANEX.Base.Helpers
{
    /// <summary>
    /// Raises application-wide events.
    /// </summary>
    public class BRISANEXGlobalEvents
    {
        public static void FireLoadMenuItemByID(object sender, LoadMenuParams par)
        {
            // The parameters go in a key/value pair whose key repeats the event name.
            EventNotificationHelper.FireEvent(sender, "LoadMenuItemByID", new KeyValuePair<string, object>("LoadMenuItemByID", par));
        }
    }

}
