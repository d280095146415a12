// Stand-in for Outlook loading an Add-in Express add-in: the add-in runs in its own AppDomain whose
// configuration file is the add-in's (as Add-in Express sets it up), inside an explorer window over
// an in-memory mailbox. Usage: mono OutlookHost.exe [path/to/BRISANEX.Client.OL.dll]
using System;
using System.IO;
using System.Windows.Forms;
using Application = System.Windows.Forms.Application;
using Microsoft.Office.Interop.Outlook;

namespace OutlookHost
{
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            var addin = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                "..", "..", "..", "..", "004_BRISANEXClientOL", "bin", "Release", "BRISANEX.Client.OL.dll"));
            if (!File.Exists(addin)) { Console.Error.WriteLine("Add-in not found: " + addin); return 2; }
            if (AppDomain.CurrentDomain.IsDefaultAppDomain())
            {
                // Mono reads application-scoped settings from the entry executable's config, not from the
                // AppDomain's: the add-in's domain runs a copy of this host whose config is the add-in's.
                var run = Path.Combine(Path.GetTempPath(), "OutlookHost-" + System.Diagnostics.Process.GetCurrentProcess().Id);
                Directory.CreateDirectory(run);
                var exe = Path.Combine(run, "OutlookHost.exe");
                File.Copy(typeof(Program).Assembly.Location, exe, true);
                if (File.Exists(addin + ".config")) File.Copy(addin + ".config", exe + ".config", true);
                var setup = new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(addin), ConfigurationFile = addin + ".config" };
                var domain = AppDomain.CreateDomain("Add-in", null, setup);
                try { return domain.ExecuteAssembly(exe, new[] { addin }); }
                // The domain is not unloaded: Mono's unload breaks on COM wrappers still alive in it, and the process ends here.
                finally { try { Directory.Delete(run, true); } catch (IOException) { } }
            }
            // Mono's COM wrappers post their last release to the synchronization context they were made on;
            // a WinForms one is gone by the time the add-in's domain unloads.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            Application.EnableVisualStyles();
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            var app = new ApplicationClass("Mailbox");
            Seed(app);
            var window = new ExplorerWindow(app, addin);
            Application.ThreadException += (s, e) => window.Report(e.Exception);
            Application.Run(window);
            return 0;
        }

        static void Seed(ApplicationClass app)
        {
            var inbox = app.Root.Sub("Inbox");
            var now = DateTime.Now;
            inbox.AddMail(new MailItemClass { SenderName = "Anna Rossi", To = "me@example.com", Subject = "Quarterly report", HTMLBody = "<p>Please find the quarterly report attached.</p>", ReceivedTime = now.AddDays(-2) });
            inbox.AddMail(new MailItemClass { SenderName = "Marco Bianchi", To = "me@example.com", Subject = "Meeting on Monday", HTMLBody = "<p>Can we meet on Monday at 10?</p>", ReceivedTime = now.AddDays(-1) });
            inbox.AddMail(new MailItemClass { SenderName = "IT Service", To = "me@example.com", Subject = "Archive migration", HTMLBody = "<p>Your mailbox is now archived.</p>", ReceivedTime = now.AddHours(-3) });
            app.Root.Sub("Sent Items").AddMail(new MailItemClass { SenderName = "Me", To = "anna.rossi@example.com", Subject = "Re: Quarterly report", HTMLBody = "<p>Thanks!</p>", ReceivedTime = now.AddDays(-1) });
        }
    }
}
