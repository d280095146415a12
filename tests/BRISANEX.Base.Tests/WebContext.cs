using System;
using System.Globalization;
using System.IO;
using System.Web;
using Gizmox.WebGUI.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BRISANEX.Base.Tests
{
    /// <summary>A fresh web request context, as the web host gives each request.</summary>
    internal static class WebContext
    {
        public static VWGContext New(string culture = "en", string url = "http://archive.local/asm/Route/App.wgx")
        {
            var ctx = new VWGContext
            {
                CurrentUICulture = new CultureInfo(culture),
                HttpContext = new HttpContext(new HttpRequest("App.wgx", url, ""), new HttpResponse(TextWriter.Null))
            };
            VWGContext.Current = ctx;
            return ctx;
        }
    }

    /// <summary>A temporary folder deleted after the test.</summary>
    public sealed class TempDir : IDisposable
    {
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "brisanex-" + Guid.NewGuid().ToString("N"));
        public TempDir() { Directory.CreateDirectory(Path); }
        public string File(string name) { return System.IO.Path.Combine(Path, name); }
        public void Dispose() { try { Directory.Delete(Path, true); } catch { } }
    }
}
