using System;
using System.Collections.Generic;

namespace telnorix.Application.Events
{
    public delegate void GenericEventHandler(object sender, GenericEventArgs e);

    /// <summary>
    /// An application event: its type, by which subscribers are found, and named data.
    /// </summary>
    public class GenericEventArgs : EventArgs
    {
        private readonly Dictionary<string, object> _eventData = new Dictionary<string, object>();

        public GenericEventArgs(string eventType)
        {
            EventType = eventType;
        }

        public string EventType { get; private set; }

        public IDictionary<string, object> EventData { get { return _eventData; } }

        public void AddEventData(string key, object value)
        {
            _eventData[key] = value;
        }
    }
}
