// Stand-in for Outlook's inspector window on a mail item, with the add-in's inspector command bars
// and ribbon tabs, shown as the add-in leaves their Visible flags when the inspector activates.
using System;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using AddinExpress.MSO;
using Microsoft.Office.Interop.Outlook;

namespace OutlookHost
{
    class InspectorWindow : Form
    {
        readonly ApplicationClass _app;
        readonly InspectorClass _inspector;
        readonly ADXAddinModule _module;
        readonly ToolStrip _bars = new ToolStrip();
        readonly ToolStrip _ribbon = new ToolStrip { BackColor = SystemColors.ControlLight };

        public InspectorWindow(ApplicationClass app, InspectorClass inspector, ADXAddinModule module)
        {
            _app = app;
            _inspector = inspector;
            _module = module;
            var mail = inspector.Item;
            Text = mail.Subject + " - Message (stand-in)";
            Size = new Size(700, 480);
            var header = new Label { Dock = DockStyle.Top, Height = 80, Padding = new Padding(6) };
            void ShowHeader() => header.Text = $"From: {mail.SenderName}\nTo: {mail.To}\nSubject: {mail.Subject}\nReceived: {mail.ReceivedTime:g}    Folder: {mail.ParentFolder?.FullFolderPath}";
            ShowHeader();
            // The HTML body is not rendered: each tag becomes a space and the text is shown plain,
            // unlike Outlook, which displays the formatted message.
            var body = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, Text = Regex.Replace(mail.HTMLBody ?? "", "<[^>]+>", " ").Trim() };
            Controls.Add(body);
            Controls.Add(header);
            Controls.Add(_bars);
            Controls.Add(_ribbon);
            var menu = new MenuStrip();
            menu.Items.Add("&Move to Folder...", null, (s, e) => MoveTo(_app.PickFolder()));
            Controls.Add(menu);
            BuildBars();
            // Outlook raises the inspector's Activate each time its window comes to the front.
            void Reactivate() { _app.ActivateInspector(_inspector); BuildBars(); ShowHeader(); }
            Activated += (s, e) => Reactivate();
            void MoveTo(MAPIFolder folder) { if (folder != null) { mail.Move(folder); Reactivate(); } }
            FormClosed += (s, e) => _app.CloseInspector(_inspector);
        }

        void BuildBars()
        {
            _bars.Items.Clear();
            _ribbon.Items.Clear();
            if (_module == null) return;
            foreach (var bar in _module.ComponentsOf<ADXOlInspectorCommandBar>().Where(b => b.Visible))
            {
                _bars.Items.Add(new ToolStripLabel(bar.CommandBarName) { ForeColor = SystemColors.GrayText });
                foreach (var button in bar.Controls.OfType<ADXCommandBarButton>().Where(b => b.Visible))
                    _bars.Items.Add(new ToolStripButton(button.Caption, button.GetImage(), (s, e) => button.DoClick()));
            }
            // A tab for either the read or the compose ribbon appears on every inspector, and its
            // buttons have no images; Outlook shows a tab only on the kinds of inspector its
            // Ribbons flags name.
            foreach (var tab in _module.ComponentsOf<ADXRibbonTab>().Where(t => t.Visible && (t.Ribbons & (ADXRibbons.msrOutlookMailRead | ADXRibbons.msrOutlookMailCompose)) != 0))
            {
                _ribbon.Items.Add(new ToolStripLabel($"[{tab.Caption}]") { Font = new Font(Font, FontStyle.Bold) });
                foreach (var group in tab.Controls.OfType<ADXRibbonGroup>().Where(g => g.Visible))
                    foreach (var button in group.Controls.OfType<ADXRibbonButton>().Where(b => b.Visible))
                        _ribbon.Items.Add(new ToolStripButton(button.Caption, null, (s, e) => button.DoClick()));
            }
            _bars.Visible = _bars.Items.Count > 0;
            _ribbon.Visible = _ribbon.Items.Count > 0;
        }
    }

    /// <summary>Outlook's "Select Folder" dialog.</summary>
    static class FolderPicker
    {
        public static MAPIFolder Pick(IWin32Window owner, FolderClass root)
        {
            using (var form = new Form { Text = "Select Folder", Size = new Size(320, 400), StartPosition = FormStartPosition.CenterParent })
            {
                var tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
                tree.Nodes.Add(ExplorerWindow.FolderNode(root));
                tree.ExpandAll();
                MAPIFolder picked = null;
                tree.AfterSelect += (s, e) => picked = e.Node?.Tag as MAPIFolder;
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
                var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
                buttons.Controls.Add(ok);
                buttons.Controls.Add(cancel);
                form.Controls.Add(tree);
                form.Controls.Add(buttons);
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                return form.ShowDialog(owner) == DialogResult.OK ? picked : null;
            }
        }
    }
}
