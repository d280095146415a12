using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AddinExpress.MSO;
using ApiServer;
using Microsoft.Office.Interop.Outlook;
using Xunit;
using Exception = System.Exception;

namespace BRISANEX.Client.OL.Tests
{
    // Plays Outlook for the add-in: an explorer window with a pane, the in-memory mailbox, the
    // archive server stand-in on a free port, and an application data folder of its own.
    public sealed class AddinFixture : IDisposable
    {
        public readonly string Home = Path.Combine(Path.GetTempPath(), "brisanex-ol-" + Guid.NewGuid().ToString("N"));
        public readonly List<Exception> Errors = new List<Exception>();
        public readonly ArchiveServer Server;
        public readonly string Data;
        public readonly ApplicationClass App = new ApplicationClass("Mailbox");
        public readonly Form Explorer = new Form();
        public readonly AddinModule Module;

        readonly string configHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        // Mono's COM wrappers post their last release to the synchronization context they were made on;
        // a WinForms one is gone by the time the test domain unloads.
        static AddinFixture() { WindowsFormsSynchronizationContext.AutoInstall = false; }

        public AddinFixture()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Home);
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "stubs", "ApiServer", "data"))) dir = dir.Parent;
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Data = Path.Combine(dir.FullName, "stubs", "ApiServer", "data");
            Server = new ArchiveServer(port, Data, 4);
            Server.Start();
            var pane = new Panel { Dock = DockStyle.Fill };
            Explorer.Controls.Add(pane);
            App.Explorer.PaneHost = pane;
            Explorer.Show();
            ADXAddinModule.ErrorHandler = Errors.Add;
            Module = new AddinModule();
            Module.OnConnection(ComWrapper.Wrap(App));
            Module.OnStartupComplete();
        }

        public string Url => Server.Url;

        public void Dispose()
        {
            Server.Dispose();
            Explorer.Dispose();
            Marshal.FinalReleaseComObject(Module.HostApplication);
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", configHome);
            try { Directory.Delete(Home, true); } catch (IOException) { }
        }

        public static T Get<T>(object o, string field) =>
            (T)o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        public static object Call(object o, string method, params object[] args)
        {
            try { return o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).Invoke(o, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        public string CredentialsFile => Path.Combine(BRISANEXUserCredentials.ApplicationDataFolder, "BRISANEX.Client.OL.cfg");

        // A login form on a first start (no remembered credentials), filled in as a user would.
        public BRISANEXLogin LoginForm(string url, string user, string password)
        {
            File.Delete(CredentialsFile);
            var form = new BRISANEXLogin();
            Get<ComboBox>(form, "cboEndPoint").Text = url;
            Get<ComboBox>(form, "cboUsername").Text = user;
            Get<TextBox>(form, "txtPassword").Text = password;
            return form;
        }

        // Logs in through the login form.
        public void Login(string user, string password)
        {
            using (var form = LoginForm(Url, user, password))
                Call(form, "btnLogin_Click", form, EventArgs.Empty);
            Assert.Equal(user, Module.User);
        }
    }

    [CollectionDefinition("addin")]
    public class AddinCollection : ICollectionFixture<AddinFixture> { }
}
