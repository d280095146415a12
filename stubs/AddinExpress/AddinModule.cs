// Stand-in for Add-in Express's add-in module (AddinExpress.MSO.ADXAddinModule), its delegates and
// enums, and ADXOutlookAppEvents. The host (stubs/OutlookHost) plays Outlook: it calls OnConnection
// and OnStartupComplete; exceptions thrown by add-in handlers are handed to ErrorHandler.
using System;
using System.ComponentModel;
using System.Linq;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace AddinExpress.MSO
{
    public delegate void ADXEvents_EventHandler(object sender, EventArgs e);
    public delegate void ADXClick_EventHandler(object sender);
    public delegate void ADXRibbonOnAction_EventHandler(object sender, IRibbonControl control, bool pressed);
    public delegate void ADXOlInspector_EventHandler(object sender, object inspector, string folderName);
    public delegate void ADXOlExplorer_EventHandler(object sender, object explorer);

    public enum ADXOfficeHostApp { ohaOutlook = 8 }

    public class ADXOlExplorerBeforeFolderSwitchEventArgs : EventArgs { }

    public class ADXAddinModule : Component
    {
        static ADXAddinModule _current;
        public static ADXAddinModule CurrentInstance => _current;

        /// <summary>Where exceptions from add-in handlers go (Add-in Express shows them); default: stderr.</summary>
        public static Action<Exception> ErrorHandler { get; set; } = ex => Console.Error.WriteLine("Add-in error: " + ex);

        public ADXAddinModule() { _current = this; }

        public object HostApplication { get; private set; }
        public ADXOfficeHostApp SupportedApps { get; set; }
        public string AddinName { get; set; }
        public string Description { get; set; }

        public event ADXEvents_EventHandler AddinInitialize;
        public event ADXEvents_EventHandler AddinStartupComplete;

        public virtual IContainer GetContainer() => null;
        public virtual void UninstallControls() { }

        // COM registration (regasm) has no meaning here: there is no registry for Outlook to read.
        public static void ADXRegister(Type t) { }
        public static void ADXUnregister(Type t) { }

        public T[] ComponentsOf<T>() => GetContainer()?.Components.OfType<T>().ToArray() ?? new T[0];

        /// <summary>Outlook loaded the add-in: hook the components to the application, raise AddinInitialize.</summary>
        public void OnConnection(object application)
        {
            _current = this;
            HostApplication = application;
            var app = Outlook.ComWrapper.Unwrap(application) as Outlook.ApplicationClass;
            if (app != null)
            {
                foreach (var events in ComponentsOf<ADXOutlookAppEvents>()) events.Connect(app);
                foreach (var manager in ComponentsOf<AddinExpress.OL.ADXOlFormsManager>()) manager.Connect(app);
            }
            Raise(AddinInitialize);
        }

        public void OnStartupComplete() => Raise(AddinStartupComplete);

        void Raise(ADXEvents_EventHandler handler) => Invoke(() => handler?.Invoke(this, EventArgs.Empty));

        /// <summary>Runs an add-in handler; an exception it throws is reported, as Add-in Express does.</summary>
        public static void Invoke(Action handler)
        {
            try { handler(); }
            catch (Exception ex) { ErrorHandler?.Invoke(ex); }
        }
    }

    public class ADXOutlookAppEvents : Component
    {
        public ADXOutlookAppEvents() { }
        public ADXOutlookAppEvents(IContainer container) { container?.Add(this); }

        public event ADXOlInspector_EventHandler InspectorActivate;
        public event ADXOlExplorer_EventHandler ExplorerFolderSwitch;

        internal void Connect(Outlook.ApplicationClass app)
        {
            var explorer = app.Explorer;
            explorer.FolderSwitch += () => ADXAddinModule.Invoke(() => ExplorerFolderSwitch?.Invoke(this, Outlook.ComWrapper.Wrap(explorer)));
            app.InspectorActivated += inspector => ADXAddinModule.Invoke(() =>
                InspectorActivate?.Invoke(this, Outlook.ComWrapper.Wrap(inspector), inspector.Item.ParentFolder?.FullFolderPath ?? string.Empty));
        }
    }
}

namespace AddinExpress.Extensions
{
    /// <summary>Add-in Express's extension namespace; nothing in it is called by the add-in.</summary>
    public static class ADXExtensions { }
}
