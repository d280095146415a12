// Stand-in for the Outlook object model (Microsoft.Office.Interop.Outlook): the interfaces the add-in
// calls, implemented over an in-memory mailbox (root, default folders, mail items, one explorer,
// inspectors, a folder picker). ApplicationClass is what the host (stubs/OutlookHost) creates. The
// interfaces carry Outlook's interface IDs; what the add-in gets through them is a fresh COM object
// (ComWrapper) at each call, and what it hands back is unwrapped.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlDefaultFolders { olFolderDeletedItems = 3, olFolderOutbox = 4, olFolderSentMail = 5, olFolderInbox = 6, olFolderDrafts = 16 }

    public enum OlPane { olOutlookBar = 1, olFolderList = 2, olPreview = 3, olNavigationPane = 4 }

    [ComImport, Guid("00063001-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _Application
    {
        NameSpace GetNamespace(string Type);
        Explorer ActiveExplorer();
        Inspector ActiveInspector();
        object CreateItemFromTemplate(string TemplatePath, object InFolder = null);
    }

    [ComImport, Guid("0006F03A-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Application : _Application { }

    [ComImport, Guid("00063002-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _NameSpace
    {
        MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType);
        MAPIFolder PickFolder();
    }

    [ComImport, Guid("0006308B-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface NameSpace : _NameSpace { }

    [ComImport, Guid("00063006-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface MAPIFolder
    {
        string Name { get; set; }
        object Parent { get; }
        string FullFolderPath { get; }
        Folders Folders { get; }
        Items Items { get; }
        void AddToPFFavorites();
    }

    [ComImport, Guid("00063040-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Folders
    {
        int Count { get; }
        MAPIFolder Item(object Index);
        MAPIFolder Add(string Name, object Type);
    }

    [ComImport, Guid("00063041-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Items
    {
        int Count { get; }
        object Item(object Index);
    }

    [ComImport, Guid("00063034-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface MailItem
    {
        string Subject { get; set; }
        string To { get; set; }
        string SenderName { get; set; }
        string HTMLBody { get; set; }
        DateTime ReceivedTime { get; }
        object Parent { get; }
        object Move(MAPIFolder DestFldr);
        void Save();
        void Display(object Modal = null);
    }

    [ComImport, Guid("00063003-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Explorer
    {
        MAPIFolder CurrentFolder { get; set; }
        void ShowPane(object Pane, bool Visible);
    }

    [ComImport, Guid("00063005-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Inspector
    {
        object CurrentItem { get; }
    }

    /// <summary>The running Outlook: one mailbox, one explorer, the inspectors opened on mail items.</summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    public class ApplicationClass : Application, NameSpace
    {
        public FolderClass Root { get; }
        public ExplorerClass Explorer { get; }
        public InspectorClass CurrentInspector { get; private set; }
        /// <summary>Shows Outlook's "Select Folder" dialog; null when cancelled.</summary>
        public Func<MAPIFolder> FolderPicker { get; set; }
        public event Action<InspectorClass> InspectorActivated;

        public ApplicationClass(string mailboxName)
        {
            Root = new FolderClass(this, mailboxName, null);
            foreach (var name in new[] { "Inbox", "Drafts", "Sent Items", "Deleted Items", "Outbox" }) Root.AddFolder(name);
            Explorer = new ExplorerClass(this) { CurrentFolder = Root.Sub("Inbox") };
        }

        NameSpace _Application.GetNamespace(string Type) =>
            Type == "MAPI" ? ComWrapper.Wrap<NameSpace>(this) : throw new ArgumentException("Unknown namespace type: " + Type);

        Explorer _Application.ActiveExplorer() => ComWrapper.Wrap<Explorer>(Explorer);
        Inspector _Application.ActiveInspector() => ComWrapper.Wrap<Inspector>(CurrentInspector);

        // Reading an Outlook template (.oft/.msg) is not done here; no job of the add-in calls it.
        object _Application.CreateItemFromTemplate(string TemplatePath, object InFolder) =>
            throw new NotSupportedException("The Outlook stand-in does not read templates: " + TemplatePath);

        MAPIFolder _NameSpace.GetDefaultFolder(OlDefaultFolders FolderType) => ComWrapper.Wrap<MAPIFolder>(GetDefaultFolder(FolderType));
        MAPIFolder _NameSpace.PickFolder() => ComWrapper.Wrap<MAPIFolder>(PickFolder());

        public FolderClass GetDefaultFolder(OlDefaultFolders FolderType)
        {
            switch (FolderType)
            {
                case OlDefaultFolders.olFolderInbox: return Root.Sub("Inbox");
                case OlDefaultFolders.olFolderDrafts: return Root.Sub("Drafts");
                case OlDefaultFolders.olFolderSentMail: return Root.Sub("Sent Items");
                case OlDefaultFolders.olFolderDeletedItems: return Root.Sub("Deleted Items");
                case OlDefaultFolders.olFolderOutbox: return Root.Sub("Outbox");
            }
            // Only the five folders made in the constructor can be had here and any other value
            // throws, whereas Outlook also returns its other default folders, such as the calendar
            // or contacts.
            throw new ArgumentException("Default folder not available: " + FolderType);
        }

        /// <summary>
        /// With no FolderPicker set this gives null at once without showing a dialog; null is also
        /// what Outlook returns when its dialog is cancelled.
        /// </summary>
        public MAPIFolder PickFolder() => FolderPicker?.Invoke();

        /// <summary>Opens (or re-activates) an inspector on the item, as double-clicking it in Outlook does.</summary>
        public InspectorClass OpenInspector(MailItemClass item)
        {
            CurrentInspector = new InspectorClass(item);
            ActivateInspector(CurrentInspector);
            return CurrentInspector;
        }

        public void ActivateInspector(InspectorClass inspector)
        {
            CurrentInspector = inspector;
            InspectorActivated?.Invoke(inspector);
        }

        public void CloseInspector(InspectorClass inspector)
        {
            if (CurrentInspector == inspector) CurrentInspector = null;
        }

        internal void Display(MailItemClass item) => OpenInspector(item);
    }

    [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    public class FolderClass : MAPIFolder, Folders, Items
    {
        readonly ApplicationClass _app;
        readonly List<FolderClass> _folders = new List<FolderClass>();
        readonly List<MailItemClass> _mails = new List<MailItemClass>();
        public FolderClass ParentFolder { get; }
        public bool IsFavorite { get; private set; }
        public IReadOnlyList<FolderClass> SubFolders => _folders;
        public IReadOnlyList<MailItemClass> Mails => _mails;

        internal FolderClass(ApplicationClass app, string name, FolderClass parent)
        {
            _app = app;
            Name = name;
            ParentFolder = parent;
        }

        public string Name { get; set; }
        object MAPIFolder.Parent => ComWrapper.Wrap((object)ParentFolder ?? _app);
        public string FullFolderPath => ParentFolder == null ? @"\\" + Name : ParentFolder.FullFolderPath + @"\" + Name;
        Folders MAPIFolder.Folders => ComWrapper.Wrap<Folders>(this);
        Items MAPIFolder.Items => ComWrapper.Wrap<Items>(this);
        /// <summary>
        /// Only sets a flag, and for any folder; Outlook instead adds a public folder to its
        /// Favorites folder.
        /// </summary>
        public void AddToPFFavorites() => IsFavorite = true;

        public FolderClass Sub(string name) => _folders.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));

        public FolderClass AddFolder(string name)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("The folder name is empty.");
            if (Sub(name) != null) throw new InvalidOperationException($"Cannot create the folder. A folder named '{name}' already exists.");
            var folder = new FolderClass(_app, name, this);
            _folders.Add(folder);
            return folder;
        }

        public MailItemClass AddMail(MailItemClass mail)
        {
            mail.ParentFolder?._mails.Remove(mail);
            mail.ParentFolder = this;
            mail.App = _app;
            _mails.Add(mail);
            return mail;
        }

        int Folders.Count => _folders.Count;
        MAPIFolder Folders.Item(object Index) =>
            ComWrapper.Wrap<MAPIFolder>(Index is string s ? Sub(s) ?? throw new ArgumentException("Folder not found: " + s) : _folders[Convert.ToInt32(Index) - 1]);
        /// <summary>
        /// The Type argument is ignored and a plain folder is always made, where Outlook makes a
        /// folder of the given kind, such as contacts or calendar.
        /// </summary>
        MAPIFolder Folders.Add(string Name, object Type) => ComWrapper.Wrap<MAPIFolder>(AddFolder(Name));
        int Items.Count => _mails.Count;
        object Items.Item(object Index) => ComWrapper.Wrap(_mails[Convert.ToInt32(Index) - 1]);

        public override string ToString() => FullFolderPath;
    }

    [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    public class MailItemClass : MailItem
    {
        public FolderClass ParentFolder { get; internal set; }
        internal ApplicationClass App { get; set; }

        public string Subject { get; set; }
        public string To { get; set; }
        public string SenderName { get; set; }
        public string HTMLBody { get; set; }
        public DateTime ReceivedTime { get; set; } = DateTime.Now;
        object MailItem.Parent => ComWrapper.Wrap(ParentFolder);

        public object Move(MAPIFolder DestFldr) =>
            (ComWrapper.Unwrap(DestFldr) as FolderClass ?? throw new ArgumentException("Not a folder of this mailbox.")).AddMail(this);

        object MailItem.Move(MAPIFolder DestFldr) => ComWrapper.Wrap(Move(DestFldr));

        /// <summary>
        /// An empty body: the item already lives in its in-memory folder, whereas Outlook writes
        /// the item to the store here.
        /// </summary>
        public void Save() { }
        /// <summary>
        /// Modal is ignored, and an item never added to a folder has no App and shows nothing;
        /// Outlook opens an inspector for any item, modally when Modal is true.
        /// </summary>
        public void Display(object Modal = null) => App?.Display(this);
    }

    [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    public class ExplorerClass : Explorer
    {
        readonly ApplicationClass _app;
        MAPIFolder _current;
        readonly HashSet<object> _panes = new HashSet<object> { OlPane.olFolderList, OlPane.olPreview, OlPane.olNavigationPane };

        internal ExplorerClass(ApplicationClass app) { _app = app; }

        /// <summary>The part of the explorer window where add-in forms are docked (set by the host).</summary>
        public System.Windows.Forms.Control PaneHost { get; set; }
        public event Action FolderSwitch;

        MAPIFolder Explorer.CurrentFolder { get => ComWrapper.Wrap<MAPIFolder>(_current); set => CurrentFolder = value; }

        public MAPIFolder CurrentFolder
        {
            get => _current;
            set
            {
                value = (MAPIFolder)ComWrapper.Unwrap(value);
                if (!(value is FolderClass)) throw new ArgumentException("Not a folder of this mailbox.");
                if (value == _current) return;
                _current = value;
                FolderSwitch?.Invoke();
            }
        }

        // An enum passed as object reaches a COM object as its number.
        public void ShowPane(object Pane, bool Visible)
        {
            var pane = (OlPane)Convert.ToInt32(Pane);
            if (Visible) _panes.Add(pane); else _panes.Remove(pane);
        }

        public bool IsPaneVisible(OlPane pane) => _panes.Contains(pane);
    }

    [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    public class InspectorClass : Inspector
    {
        public InspectorClass(MailItemClass item) { Item = item; }
        public MailItemClass Item { get; }
        object Inspector.CurrentItem => ComWrapper.Wrap(Item);
    }
}
