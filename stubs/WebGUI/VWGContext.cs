// Stand-in for Gizmox Visual WebGUI (Gizmox.WebGUI.Forms.VWGContext): the context of the current
// web request: its session, its items, UI culture, referrer and HTTP context. The web host makes
// one per request and sets Current; here the host (or a test) sets it.
using System.Globalization;
using System.Web;
using Gizmox.WebGUI.Common;

namespace Gizmox.WebGUI.Forms
{
    public class VWGContext
    {
        private readonly SessionState _items = new SessionState();

        public VWGContext()
        {
            Session = new SessionState();
            CurrentUICulture = CultureInfo.CurrentUICulture;
        }

        public static VWGContext Current { get; set; } = new VWGContext();

        public SessionState Session { get; set; }

        public object this[string key]
        {
            get { return _items[key]; }
            set { _items[key] = value; }
        }

        public CultureInfo CurrentUICulture { get; set; }

        public string Referrer { get; set; }

        public HttpContext HttpContext { get; set; }
    }
}
