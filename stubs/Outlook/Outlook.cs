// Stand-in for the Outlook object model (Microsoft.Office.Interop.Outlook): the interfaces the add-in
// calls, implemented over an in-memory mailbox (root, default folders, mail items, one explorer,
// inspectors, a folder picker). ApplicationClass is what the host (stubs/OutlookHost) creates.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlDefaultFolders { olFolderDeletedItems = 3, olFolderOutbox = 4, olFolderSentMail = 5, olFolderInbox = 6, olFolderDrafts = 16 }

    public enum OlPane { olOutlookBar = 1, olFolderList = 2, olPreview = 3, olNavigationPane = 4 }

    public interface _Application
    {
        NameSpace GetNamespace(string Type);
        Explorer ActiveExplorer();
        Inspector ActiveInspector();
        object CreateItemFromTemplate(string TemplatePath, object InFolder = null);
    }

    public interface Application : _Application { }

    public interface _NameSpace
    {
        MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType);
        MAPIFolder PickFolder();
    }

    public interface NameSpace : _NameSpace { }

    public interface MAPIFolder
    {
        string Name { get; set; }
        object Parent { get; }
        string FullFolderPath { get; }
        Folders Folders { get; }
        Items Items { get; }
        void AddToPFFavorites();
    }

    public interface Folders
    {
        int Count { get; }
        MAPIFolder Item(object Index);
        MAPIFolder Add(string Name, object Type);
    }

    public interface Items
    {
        int Count { get; }
        object Item(object Index);
    }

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

    public interface Explorer
    {
        MAPIFolder CurrentFolder { get; set; }
        void ShowPane(object Pane, bool Visible);
    }

    public interface Inspector
    {
        object CurrentItem { get; }
    }

    /// <summary>The running Outlook: one mailbox, one explorer, the inspectors opened on mail items.</summary>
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

        public NameSpace GetNamespace(string Type)
        {
            if (Type != "MAPI") throw new ArgumentException("Unknown namespace type: " + Type);
            return this;
        }

        public Explorer ActiveExplorer() => Explorer;
        public Inspector ActiveInspector() => CurrentInspector;

        // Reading an Outlook template (.oft/.msg) is not done here; no job of the add-in calls it.
        public object CreateItemFromTemplate(string TemplatePath, object InFolder = null) =>
            throw new NotSupportedException("The Outlook stand-in does not read templates: " + TemplatePath);

        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType)
        {
            switch (FolderType)
            {
                case OlDefaultFolders.olFolderInbox: return Root.Sub("Inbox");
                case OlDefaultFolders.olFolderDrafts: return Root.Sub("Drafts");
                case OlDefaultFolders.olFolderSentMail: return Root.Sub("Sent Items");
                case OlDefaultFolders.olFolderDeletedItems: return Root.Sub("Deleted Items");
                case OlDefaultFolders.olFolderOutbox: return Root.Sub("Outbox");
            }
            throw new ArgumentException("Default folder not available: " + FolderType);
        }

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
        public object Parent => (object)ParentFolder ?? _app;
        public string FullFolderPath => ParentFolder == null ? @"\\" + Name : ParentFolder.FullFolderPath + @"\" + Name;
        public Folders Folders => this;
        public Items Items => this;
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
        MAPIFolder Folders.Item(object Index) => Index is string s ? Sub(s) ?? throw new ArgumentException("Folder not found: " + s) : _folders[Convert.ToInt32(Index) - 1];
        MAPIFolder Folders.Add(string Name, object Type) => AddFolder(Name);
        int Items.Count => _mails.Count;
        object Items.Item(object Index) => _mails[Convert.ToInt32(Index) - 1];

        public override string ToString() => FullFolderPath;
    }

    public class MailItemClass : MailItem
    {
        public FolderClass ParentFolder { get; internal set; }
        internal ApplicationClass App { get; set; }

        public string Subject { get; set; }
        public string To { get; set; }
        public string SenderName { get; set; }
        public string HTMLBody { get; set; }
        public DateTime ReceivedTime { get; set; } = DateTime.Now;
        public object Parent => ParentFolder;

        public object Move(MAPIFolder DestFldr)
        {
            var dest = DestFldr as FolderClass ?? throw new ArgumentException("Not a folder of this mailbox.");
            return dest.AddMail(this);
        }

        public void Save() { }
        public void Display(object Modal = null) => App?.Display(this);
    }

    public class ExplorerClass : Explorer
    {
        readonly ApplicationClass _app;
        MAPIFolder _current;
        readonly HashSet<object> _panes = new HashSet<object> { OlPane.olFolderList, OlPane.olPreview, OlPane.olNavigationPane };

        internal ExplorerClass(ApplicationClass app) { _app = app; }

        /// <summary>The part of the explorer window where add-in forms are docked (set by the host).</summary>
        public System.Windows.Forms.Control PaneHost { get; set; }
        public event Action FolderSwitch;

        public MAPIFolder CurrentFolder
        {
            get => _current;
            set
            {
                if (!(value is FolderClass)) throw new ArgumentException("Not a folder of this mailbox.");
                if (value == _current) return;
                _current = value;
                FolderSwitch?.Invoke();
            }
        }

        public void ShowPane(object Pane, bool Visible)
        {
            if (Visible) _panes.Add(Pane); else _panes.Remove(Pane);
        }

        public bool IsPaneVisible(OlPane pane) => _panes.Contains(pane);
    }

    public class InspectorClass : Inspector
    {
        public InspectorClass(MailItemClass item) { Item = item; }
        public MailItemClass Item { get; }
        public object CurrentItem => Item;
    }
}
