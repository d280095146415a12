using System.Collections.Generic;
using Gizmox.WebGUI.Common;
using Gizmox.WebGUI.Forms;
using telnorix.Base;
using telnorix.Application.Events;

namespace BRISANEX.Base.Helpers
{
    /// <summary>
    /// Helper class to fire custom event
    /// </summary>
    public class EventNotificationHelper
    {

        /// <summary>
        /// FireEvent Method
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="eventId">eventId id</param>
        /// <param name="eventArg">key value pairs</param>
        public static void FireEvent(object sender, string eventId,params KeyValuePair<string, object>[] eventArg)
        {
            GenericEventArgs args = new telnorix.Application.Events.GenericEventArgs(eventId);
            if (eventArg != null)
            {

                foreach (KeyValuePair<string, object> pair in eventArg)
                {
                    args.AddEventData(pair.Key, pair.Value);

                }
            }
            BRISANEX.Base.Common.BRISANEXEventHandler.Dispatcher.DispatchEvents(sender, args);
        }

    }
}
