// Stand-in for Add-in Express's command bars, buttons, popups and ribbon controls (AddinExpress.MSO).
// They hold what the add-in sets; the host renders them and calls DoClick when the user clicks.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AddinExpress.MSO
{
    /// <summary>
    /// Every property here is just stored for the host to read, so setting Visible, Enabled,
    /// UpdateCounter or Temporary changes nothing by itself; clicks reach the add-in only through
    /// DoClick, which runs the handler inside ADXAddinModule.Invoke, so an exception it throws goes
    /// to ErrorHandler.
    /// </summary>
    [Flags]
    public enum ADXOlExplorerItemTypes { olMailItem = 1, olAppointmentItem = 2, olContactItem = 4, olTaskItem = 8, olJournalItem = 16, olNoteItem = 32, olPostItem = 64, olDistributionListItem = 128 }

    [Flags]
    public enum ADXOlInspectorItemTypes { olMailItem = 1, olAppointmentItem = 2, olContactItem = 4, olTaskItem = 8, olJournalItem = 16, olNoteItem = 32, olPostItem = 64, olDistributionListItem = 128 }

    public enum ADXOLItemTypeAction { None, Hide, Disable }

    public enum ADXMsoButtonStyle { adxMsoButtonAutomatic, adxMsoButtonIcon, adxMsoButtonCaption, adxMsoButtonIconAndCaption }

    [Flags]
    public enum ADXRibbons { msrOutlookExplorer = 1, msrOutlookMailRead = 2, msrOutlookMailCompose = 4 }

    /// <summary>
    /// This interface declares no members, so a ribbon click gives the handler an empty control
    /// object, unlike Office's IRibbonControl, which exposes Id, Context and Tag.
    /// </summary>
    public interface IRibbonControl { }

    public class ADXCommandBarControlCollection : Collection<ADXCommandBarControl> { }

    public abstract class ADXCommandBar : Component
    {
        protected ADXCommandBar(IContainer container) { container?.Add(this); }
        public string CommandBarName { get; set; }
        public string CommandBarTag { get; set; }
        public ADXCommandBarControlCollection Controls { get; } = new ADXCommandBarControlCollection();
        public bool Temporary { get; set; }
        public int UpdateCounter { get; set; }
        public bool Visible { get; set; } = true;
    }

    public class ADXOlExplorerCommandBar : ADXCommandBar
    {
        public ADXOlExplorerCommandBar(IContainer container) : base(container) { }
        public ADXOlExplorerItemTypes ItemTypes { get; set; }
    }

    public class ADXOlInspectorCommandBar : ADXCommandBar
    {
        public ADXOlInspectorCommandBar(IContainer container) : base(container) { }
    }

    public class ADXOlExplorerMainMenu : ADXCommandBar
    {
        public ADXOlExplorerMainMenu(IContainer container) : base(container) { }
        public bool UseForRibbon { get; set; }
    }

    public abstract class ADXCommandBarControl : Component
    {
        protected ADXCommandBarControl(IContainer container) { container?.Add(this); }
        public string Caption { get; set; }
        public string ControlTag { get; set; }
        public int Id { get; set; } = 1;
        public int BeforeID { get; set; }
        public bool Temporary { get; set; }
        public int UpdateCounter { get; set; }
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;
        public ADXOlExplorerItemTypes OlExplorerItemTypes { get; set; }
        public ADXOlInspectorItemTypes OlInspectorItemTypes { get; set; }
        public ADXOLItemTypeAction OlItemTypeAction { get; set; }
    }

    public class ADXCommandBarButton : ADXCommandBarControl
    {
        public ADXCommandBarButton(IContainer container) : base(container) { }
        public int Image { get; set; } = -1;
        public ImageList ImageList { get; set; }
        public Color ImageTransparentColor { get; set; }
        public ADXMsoButtonStyle Style { get; set; }
        public event ADXClick_EventHandler Click;

        /// <summary>The icon the button shows, from its image list (null when none).</summary>
        public Image GetImage() => ImageList != null && Image >= 0 && Image < ImageList.Images.Count ? ImageList.Images[Image] : null;

        public void DoClick() => ADXAddinModule.Invoke(() => Click?.Invoke(this));
    }

    public class ADXCommandBarPopup : ADXCommandBarControl
    {
        public ADXCommandBarPopup(IContainer container) : base(container) { }
        public ADXCommandBarControlCollection Controls { get; } = new ADXCommandBarControlCollection();
    }

    public class ADXRibbonControlCollection : Collection<ADXRibbonControl> { }

    public abstract class ADXRibbonControl : Component
    {
        protected ADXRibbonControl(IContainer container) { container?.Add(this); }
        public string Id { get; set; }
        public string Caption { get; set; }
        public bool Visible { get; set; } = true;
        public ADXRibbons Ribbons { get; set; }
        public Color ImageTransparentColor { get; set; }
        public ADXRibbonControlCollection Controls { get; } = new ADXRibbonControlCollection();
    }

    public class ADXRibbonTab : ADXRibbonControl { public ADXRibbonTab(IContainer container) : base(container) { } }

    public class ADXRibbonGroup : ADXRibbonControl { public ADXRibbonGroup(IContainer container) : base(container) { } }

    public class ADXRibbonButton : ADXRibbonControl
    {
        public ADXRibbonButton(IContainer container) : base(container) { }
        public event ADXRibbonOnAction_EventHandler OnClick;

        /// <summary>Clicked on the ribbon (the host calls it).</summary>
        public void DoClick() => ADXAddinModule.Invoke(() => OnClick?.Invoke(this, new RibbonControl(), false));

        class RibbonControl : IRibbonControl { }
    }
}
