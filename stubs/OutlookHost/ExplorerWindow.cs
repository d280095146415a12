// Stand-in for Outlook's explorer window: folder list, mail list, the pane where Add-in Express docks
// the add-in's forms, the add-in's command bars and main-menu entries, and a list of the exceptions
// that add-in handlers throw (also written to stderr). Loads the add-in module and raises its
// initialize and startup-complete events.
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AddinExpress.MSO;
using AddinExpress.OL;
using Microsoft.Office.Interop.Outlook;
using Exception = System.Exception;

namespace OutlookHost
{
    class ExplorerWindow : Form
    {
        readonly ApplicationClass _app;
        readonly TreeView _folders = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
        /// <summary>
        /// MultiSelect is off, so only one mail can be selected and opened at a time, where
        /// Outlook's mail list lets several be selected.
        /// </summary>
        readonly ListView _mails = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false };
        readonly Panel _pane = new Panel { Dock = DockStyle.Fill, Visible = false };
        readonly TextBox _errors = new TextBox { Dock = DockStyle.Bottom, Height = 90, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, ForeColor = Color.DarkRed };
        readonly MenuStrip _menu = new MenuStrip();
        readonly ToolStrip _bars = new ToolStrip();
        readonly ToolStripStatusLabel _status = new ToolStripStatusLabel();
        ADXAddinModule _module;

        public ExplorerWindow(ApplicationClass app, string addinPath)
        {
            _app = app;
            Text = "Outlook (stand-in)";
            Size = new Size(1200, 800);
            _mails.Columns.Add("From", 160);
            _mails.Columns.Add("Subject", 320);
            _mails.Columns.Add("Received", 140);
            _mails.DoubleClick += (s, e) => OpenSelected();
            _mails.ContextMenuStrip = new ContextMenuStrip();
            _mails.ContextMenuStrip.Items.Add("Open", null, (s, e) => OpenSelected());

            var view = new Panel { Dock = DockStyle.Fill };
            view.Controls.Add(_mails);
            view.Controls.Add(_pane);
            var split = new SplitContainer { Dock = DockStyle.Fill, FixedPanel = FixedPanel.Panel1 };
            split.Panel1.Controls.Add(_folders);
            split.Panel2.Controls.Add(view);
            var statusStrip = new StatusStrip();
            statusStrip.Items.Add(_status);

            var file = new ToolStripMenuItem("&File");
            file.DropDownItems.Add("E&xit", null, (s, e) => Close());
            _menu.Items.Add(file);
            Controls.Add(split);
            Controls.Add(_errors);
            Controls.Add(_bars);
            Controls.Add(_menu);
            Controls.Add(statusStrip);
            MainMenuStrip = _menu;

            _folders.AfterSelect += (s, e) => { if (e.Node?.Tag is FolderClass f && f != _app.Explorer.CurrentFolder) _app.Explorer.CurrentFolder = f; };
            _app.Explorer.FolderSwitch += ShowCurrentFolder;
            _app.InspectorActivated += inspector => ShowCurrentFolder();
            _app.Explorer.PaneHost = _pane;
            _app.FolderPicker = () => FolderPicker.Pick(this, _app.Root);
            ADXAddinModule.ErrorHandler = Report;
            FillFolders();
            ShowCurrentFolder();
            Load += (s, e) => { split.SplitterDistance = 220; LoadAddin(addinPath); };
        }

        void LoadAddin(string path)
        {
            try
            {
                // The module is the first exported type in the file that derives from
                // ADXAddinModule; Outlook instead finds an add-in through its COM registration.
                var type = Assembly.LoadFrom(path).GetExportedTypes().First(t => typeof(ADXAddinModule).IsAssignableFrom(t));
                _module = (ADXAddinModule)Activator.CreateInstance(type);
            }
            catch (Exception ex) { Report(ex); return; }
            _module.OnConnection(ComWrapper.Wrap(_app));
            BuildCommandBars();
            _module.OnStartupComplete();
            FillFolders();
        }

        /// <summary>
        /// Runs once, after connection: each visible bar and button is copied with its Enabled
        /// value at that moment, so later changes the add-in makes to Visible or Enabled are not
        /// shown, whereas Outlook's controls follow them.
        /// </summary>
        void BuildCommandBars()
        {
            foreach (var bar in _module.ComponentsOf<ADXOlExplorerCommandBar>().Where(b => b.Visible))
            {
                _bars.Items.Add(new ToolStripLabel(bar.CommandBarName) { ForeColor = SystemColors.GrayText });
                foreach (var button in bar.Controls.OfType<ADXCommandBarButton>().Where(b => b.Visible))
                    _bars.Items.Add(new ToolStripButton(button.Caption, button.GetImage(), (s, e) => button.DoClick())
                    { DisplayStyle = ToolStripItemDisplayStyle.ImageAndText, Enabled = button.Enabled });
            }
            foreach (var menu in _module.ComponentsOf<ADXOlExplorerMainMenu>().Where(b => b.Visible))
                foreach (var popup in menu.Controls.OfType<ADXCommandBarPopup>())
                {
                    // Id 30007 is Outlook's built-in Tools menu; the add-in adds its entry into it.
                    var caption = !string.IsNullOrEmpty(popup.Caption) ? popup.Caption : popup.Id == 30007 ? "&Tools" : menu.CommandBarName;
                    var item = new ToolStripMenuItem(caption);
                    foreach (var button in popup.Controls.OfType<ADXCommandBarButton>().Where(b => b.Visible))
                        item.DropDownItems.Add(button.Caption, button.GetImage(), (s, e) => button.DoClick());
                    _menu.Items.Add(item);
                }
        }

        void FillFolders()
        {
            _folders.BeginUpdate();
            _folders.Nodes.Clear();
            _folders.Nodes.Add(FolderNode(_app.Root));
            _folders.ExpandAll();
            _folders.EndUpdate();
            SelectNode(_folders.Nodes);
        }

        internal static TreeNode FolderNode(FolderClass folder)
        {
            var node = new TreeNode(folder.Name) { Tag = folder };
            foreach (var sub in folder.SubFolders) node.Nodes.Add(FolderNode(sub));
            return node;
        }

        bool SelectNode(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Tag == _app.Explorer.CurrentFolder) { _folders.SelectedNode = node; return true; }
                if (SelectNode(node.Nodes)) return true;
            }
            return false;
        }

        void ShowCurrentFolder()
        {
            var folder = (FolderClass)_app.Explorer.CurrentFolder;
            if (!SelectNode(_folders.Nodes)) FillFolders();
            _mails.Items.Clear();
            foreach (var mail in folder.Mails)
                _mails.Items.Add(new ListViewItem(new[] { mail.SenderName, mail.Subject, mail.ReceivedTime.ToString("g") }) { Tag = mail });
            Text = folder.Name + " - Outlook (stand-in)";
            _status.Text = folder.FullFolderPath;
        }

        MailItemClass Selected => _mails.SelectedItems.Count == 1 ? (MailItemClass)_mails.SelectedItems[0].Tag : null;

        void OpenSelected()
        {
            if (Selected == null) return;
            var inspector = _app.OpenInspector(Selected);
            new InspectorWindow(_app, inspector, _module).Show(this);
        }

        /// <summary>An exception from an add-in handler: listed in the window and written to stderr.</summary>
        public void Report(Exception ex)
        {
            Console.Error.WriteLine("Add-in exception: " + ex);
            var frame = ex.StackTrace?.Split('\n').FirstOrDefault(l => l.Contains("BRISANEX")) ?? "";
            _errors.AppendText($"{DateTime.Now:HH:mm:ss} {ex.GetType().Name}: {ex.Message.Replace("\n", " ")} {frame.Trim()}\r\n");
        }
    }
}
