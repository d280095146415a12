// Stand-in for Add-in Express's Outlook forms (AddinExpress.OL): ADXForm/ADXOlForm (real WinForms
// forms), the forms manager and its items. The manager docks an item's form in the explorer's pane
// (ExplorerClass.PaneHost) when the current folder's path equals the item's FolderName and the item
// is enabled; with caching one instance serves all folders. The pane header carries the form's
// caption and, when asked for, a close button that raises ADXCloseButtonClick.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AddinExpress.MSO;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace AddinExpress.OL
{
    /// <summary>
    /// Forms are created by reflection from FormClassName on each folder switch that matches;
    /// docking always fills the explorer's PaneHost, and when a form is hidden it is kept for reuse
    /// unless caching is None.
    /// </summary>
    public enum ADXOlCachingStrategy { None, OneInstanceForAllFolders, OneInstanceForEachFolder }

    public enum ADXOlExplorerLayout { Unknown, WebViewPane, RightSubpane, LeftSubpane, TopSubpane, BottomSubpane, FolderView }

    public class ADXForm : Form { }

    public class ADXOlForm : ADXForm
    {
        public delegate void ADXCloseButtonClickEventHandler(object sender, ADXCloseButtonClickEventArgs e);

        public class ADXCloseButtonClickEventArgs : EventArgs
        {
            public bool CloseForm { get; set; } = true;
        }

        public event ADXCloseButtonClickEventHandler ADXCloseButtonClick;

        public object ExplorerObj { get; internal set; }

        /// <summary>Showing a docked form brings its frame to the front of the pane.</summary>
        protected override void SetVisibleCore(bool value)
        {
            if (value) Reveal();
            base.SetVisibleCore(value);
        }

        internal void Reveal()
        {
            var frame = Parent;
            if (frame?.Parent == null) return;
            foreach (Control other in frame.Parent.Controls) if (other != frame) other.Visible = false;
            frame.Visible = true;
            frame.BringToFront();
            frame.Parent.Visible = true;
            frame.Parent.BringToFront();
        }

        internal bool RaiseCloseButtonClick()
        {
            var args = new ADXCloseButtonClickEventArgs();
            ADXAddinModule.Invoke(() => ADXCloseButtonClick?.Invoke(this, args));
            return args.CloseForm;
        }
    }

    public class FolderSwitchEventArgs : EventArgs
    {
        public FolderSwitchEventArgs(object dstFolder) { DstFolder = dstFolder; }
        public object DstFolder { get; }
    }

    public class ADXOlFormsCollection : Collection<ADXOlFormsCollectionItem> { }

    public class ADXOlFormsManager : Component
    {
        public delegate void FolderSwitch_EventHandler(object sender, FolderSwitchEventArgs args);

        public ADXOlFormsManager(IContainer container) { container?.Add(this); Items = new ADXOlFormsCollection(); }

        public ADXOlFormsCollection Items { get; }
        public event FolderSwitch_EventHandler ADXFolderSwitch;

        /// <summary>
        /// SetOwner has an empty body in this stub, and the manager is hooked up only when
        /// OnConnection finds it among the module's container components; in Add-in Express,
        /// SetOwner ties the manager to its add-in module.
        /// </summary>
        public void SetOwner(ADXAddinModule owner) { }

        internal void Connect(Outlook.ApplicationClass app)
        {
            var explorer = app.Explorer;
            explorer.FolderSwitch += () =>
            {
                foreach (var item in Items) item.ApplyTo(explorer);
                ADXAddinModule.Invoke(() => ADXFolderSwitch?.Invoke(this, new FolderSwitchEventArgs(Outlook.ComWrapper.Wrap(explorer.CurrentFolder))));
            };
        }
    }

    public class ADXOlFormsCollectionItem : Component
    {
        readonly List<ADXOlForm> _instances = new List<ADXOlForm>();
        bool _enabled = true;

        public ADXOlFormsCollectionItem(IContainer container) { container?.Add(this); }

        public bool AlwaysShowHeader { get; set; }
        public ADXOlCachingStrategy Cached { get; set; }
        public bool CloseButton { get; set; }
        /// <summary>
        /// ExplorerLayout and the two state flags are stored but ignored here: the form always
        /// fills the whole pane, unlike Add-in Express, which places it by layout.
        /// </summary>
        public ADXOlExplorerLayout ExplorerLayout { get; set; }
        public string FormClassName { get; set; }
        public string FolderName { get; set; }
        public bool IsHiddenStateAllowed { get; set; } = true;
        public bool IsMinimizedStateAllowed { get; set; } = true;

        public bool Enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                if (!value) foreach (var form in _instances.ToArray()) Hide(form);
            }
        }

        public int FormInstanceCount => _instances.Count;

        public ADXOlForm FormInstances(int index) => _instances[index];

        public ADXOlForm GetForm(object explorer)
        {
            explorer = Outlook.ComWrapper.Unwrap(explorer);
            return _instances.FirstOrDefault(f => f.ExplorerObj == explorer && f.Parent != null && f.Visible);
        }

        /// <summary>Shows the form in the explorer when the item is enabled and meant for its current folder; else takes it away.</summary>
        public void ApplyTo(object explorer)
        {
            var ex = Outlook.ComWrapper.Unwrap(explorer) as Outlook.ExplorerClass;
            if (ex == null) return;
            var path = ex.CurrentFolder?.FullFolderPath;
            if (Enabled && !string.IsNullOrEmpty(FolderName) && string.Equals(path, FolderName, StringComparison.OrdinalIgnoreCase)) Show(ex);
            else foreach (var form in _instances.Where(f => f.ExplorerObj == ex).ToArray()) Hide(form);
        }

        void Show(Outlook.ExplorerClass explorer)
        {
            if (explorer?.PaneHost == null) return;
            var form = _instances.FirstOrDefault(f => f.ExplorerObj == explorer);
            if (form == null)
            {
                form = CreateForm();
                if (form == null) return;
                form.ExplorerObj = explorer;
                _instances.Add(form);
            }
            if (form.Parent == null) Dock(form, explorer.PaneHost);
            form.Show();
            form.Reveal();
        }

        ADXOlForm CreateForm()
        {
            var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(FormClassName, false)).FirstOrDefault(t => t != null);
            if (type == null) { ADXAddinModule.ErrorHandler?.Invoke(new TypeLoadException("Form class not found: " + FormClassName)); return null; }
            ADXOlForm form = null;
            ADXAddinModule.Invoke(() => form = (ADXOlForm)Activator.CreateInstance(type));
            return form;
        }

        void Dock(ADXOlForm form, Control pane)
        {
            var frame = new Panel { Dock = DockStyle.Fill };
            form.TopLevel = false;
            form.FormBorderStyle = FormBorderStyle.None;
            form.Dock = DockStyle.Fill;
            frame.Controls.Add(form);
            if (AlwaysShowHeader)
            {
                var header = new Panel { Dock = DockStyle.Top, Height = 24, BackColor = SystemColors.ActiveCaption };
                var caption = new Label { Text = form.Text, Dock = DockStyle.Fill, ForeColor = SystemColors.ActiveCaptionText, TextAlign = ContentAlignment.MiddleLeft };
                form.TextChanged += (s, e) => caption.Text = form.Text;
                header.Controls.Add(caption);
                if (CloseButton)
                {
                    var close = new Button { Text = "X", Dock = DockStyle.Right, Width = 28, FlatStyle = FlatStyle.Flat };
                    close.Click += (s, e) => { if (form.RaiseCloseButtonClick()) Hide(form); };
                    header.Controls.Add(close);
                }
                frame.Controls.Add(header);
            }
            pane.Controls.Add(frame);
        }

        void Hide(ADXOlForm form)
        {
            var frame = form.Parent;
            if (frame == null) return;
            form.Hide();
            frame.Visible = false;
            var pane = frame.Parent;
            if (pane != null && !pane.Controls.OfType<Control>().Any(c => c.Visible)) pane.Visible = false;
            // OneInstanceForEachFolder is treated the same as OneInstanceForAllFolders here: one
            // form per explorer is kept and reused, where Add-in Express keeps a separate instance
            // for each folder.
            if (Cached == ADXOlCachingStrategy.None)
            {
                _instances.Remove(form);
                pane?.Controls.Remove(frame);
                form.Dispose();
                frame.Dispose();
            }
        }
    }
}
