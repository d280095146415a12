// Stand-in for Gizmox Visual WebGUI (Gizmox.WebGUI.Common): the keyed object store that a web
// session and a request context keep; a missing key reads as null.
using System.Collections.Generic;

namespace Gizmox.WebGUI.Common
{
    public class SessionState
    {
        private readonly Dictionary<string, object> _items = new Dictionary<string, object>();

        public object this[string key]
        {
            get { object value; return _items.TryGetValue(key, out value) ? value : null; }
            set { _items[key] = value; }
        }
    }
}
