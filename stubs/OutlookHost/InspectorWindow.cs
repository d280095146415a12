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
            var header = new Label
            {
                Dock = DockStyle.Top, Height = 80, Padding = new Padding(6),
                Text = $"From: {mail.SenderName}\nTo: {mail.To}\nSubject: {mail.Subject}\nReceived: {mail.ReceivedTime:g}    Folder: {mail.ParentFolder?.FullFolderPath}"
            };
            var body = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, Text = Regex.Replace(mail.HTMLBody ?? "", "<[^>]+>", " ").Trim() };
            Controls.Add(body);
            Controls.Add(header);
            Controls.Add(_bars);
            Controls.Add(_ribbon);
            BuildBars();
            Activated += (s, e) => { if (_app.CurrentInspector != _inspector) { _app.ActivateInspector(_inspector); BuildBars(); } };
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

    /// <summary>Outlook's "Select Folder" dialog and a one-line prompt.</summary>
    static class FolderPicker
    {
        public static MAPIFolder Pick(IWin32Window owner, FolderClass root)
        {
            using (var form = new Form { Text = "Select Folder", Size = new Size(320, 400), StartPosition = FormStartPosition.CenterParent })
            {
                var tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
                tree.Nodes.Add(Node(root));
                tree.ExpandAll();
                MAPIFolder picked = null;
                tree.AfterSelect += (s, e) => picked = e.Node?.Tag as MAPIFolder;
                AddButtons(form, tree);
                return form.ShowDialog(owner) == DialogResult.OK ? picked : null;
            }
        }

        public static string Prompt(IWin32Window owner, string title, string text)
        {
            using (var form = new Form { Text = title, Size = new Size(380, 140), StartPosition = FormStartPosition.CenterParent })
            {
                var box = new TextBox { Dock = DockStyle.Top };
                form.Controls.Add(box);
                form.Controls.Add(new Label { Text = text, Dock = DockStyle.Top });
                AddButtons(form, null);
                return form.ShowDialog(owner) == DialogResult.OK ? box.Text.Trim() : null;
            }
        }

        static void AddButtons(Form form, Control main)
        {
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            if (main != null) form.Controls.Add(main);
            form.Controls.Add(buttons);
            form.AcceptButton = ok;
            form.CancelButton = cancel;
        }

        static TreeNode Node(FolderClass folder)
        {
            var node = new TreeNode(folder.Name) { Tag = folder };
            foreach (var sub in folder.SubFolders) node.Nodes.Add(Node(sub));
            return node;
        }
    }
}
