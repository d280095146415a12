/*
 * Tests how menu definitions are loaded from TestMenu.xml, from a localized file or from a
 * resource, how entries are linked, how IDs are looked up and how menus are translated. The helper
 * classes supply the pieces the controller and menus work with: a module type, a security handler
 * that allows everything, a custom creator that fills placeholders, a resource-backed translation
 * source and a minimal menu with its items. Most loading tests compare the result with
 * AssertFullTree, which fixes the expected IDs, names and children. WithCulture sets the UI
 * culture so that culture-dependent loading can be tested.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Xml;
using telnorix.Application.Interfaces;
using telnorix.Application.MenuBase.Common;
using telnorix.Application.MenuBase.Controllers;
using telnorix.Application.MenuBase.Definition;
using telnorix.Application.MenuBase.Events;
using telnorix.Application.MenuBase.Interfaces;
using telnorix.Application.SecurityBase;
using telnorix.Base.Interfaces;
using Xunit;

namespace telnorix.Application.MenuBase.Tests
{
    /// <summary>
    /// An empty type that serves as the module class resolved from the definitions.
    /// </summary>
    public class TestModule { }

    public class TestSecurityHandler : IAppMenuSecurityHandler
    {
        /// <summary>
        /// Allows every entry, so no menu entry is removed for security reasons.
        /// </summary>
        public bool IsObjectAllowedForCurrentUser(IAppMenuEntryDefinition menuDefinition) { return true; }
        public void ResetSecurityHandler() { }
    }

    public class TestMenuCreator : IAppCustomMenuCreator
    {
        public List<IAppMenuEntryDefinition> GenerateMenuDefinition()
        {
            // The document entry gets name/value pairs; the unpaired trailing "Odd" has no value,
            // and the test below expects only Path to become a property.
            return new List<IAppMenuEntryDefinition>
            {
                new AppMenuEntryDefinitionGeneric { ID = "MNU_Recent1", Name = "Recent 1" },
                new MenuEntryDocumentDefinition("report.pdf", "pdf.png", typeof(TestModule), new[] { "Path", "c:\\report.pdf", "Odd" }),
            };
        }
    }

    // Fallback translations of the menus, from the test assembly's resource
    public class MenuTranslations : ILocalizableResource
    {
        /// <summary>
        /// The resource set of the test assembly, also used as the source of the menu XML by the
        /// resource-based controller.
        /// </summary>
        internal static readonly ResourceManager Resources = new ResourceManager("telnorix.Application.MenuBase.Tests.TestResources", typeof(MenuTranslations).Assembly);
        public string GetLocalizedString(string stringID, CultureInfo culture) { return Resources.GetString(stringID, culture); }
        public Assembly HostAssembly { get { return typeof(MenuTranslations).Assembly; } }
        public bool FallbackContainer { get { return true; } }
    }

    class TestMenuItem : IAppMenuItem
    {
        public IAppMenuEntryDefinition MenuEntryDefinition { get; set; }
        public bool Enabled { get; set; }
        public string Text { get; set; }
        public IAppMenu Parent { get { return null; } }
        public IAppModuleVisual LinkedModule { get; set; }
        public string MenuItemID { get { return MenuEntryDefinition.ID; } }
        public IEnumerable<IAppMenuItem> ChildMenuItems
        {
            // New items with text "?" are built on every get, so text set on children is not kept
            // between calls.
            get { return MenuEntryDefinition.ChildMenus.Select(d => new TestMenuItem { MenuEntryDefinition = d, Text = "?" }).ToList(); }
        }
    }

    class TestMenu : IAppMenu
    {
        public List<IAppMenuItem> Items = new List<IAppMenuItem>();
        public Type DefaultMenuHandler { get; set; }
        public IAppModuleVisual Host { get; set; }
        public bool AutoHideModules { get; set; }
        public bool AutoDisableIfNoModule { get; set; }
        public IEnumerable<IAppMenuItem> ChildMenuItems { get { return Items; } }
        public void InitMenu(List<IAppMenuEntryDefinition> menuDefinition)
        {
            // Every top-level definition starts with text "?", so translating the menu visibly
            // changes each item.
            Items = menuDefinition.Select(d => (IAppMenuItem)new TestMenuItem { MenuEntryDefinition = d, Text = "?" }).ToList();
        }
        public bool DetachModule(IAppModuleVisual module) { return false; }
        /// <summary>
        /// Both events ignore subscribers, so nothing is raised from this menu.
        /// </summary>
        public event AppMenuEventHandler MenuItemClick { add { } remove { } }
        public event AppMenuEventHandler MenuItemAdded { add { } remove { } }
        /// <summary>
        /// Returns the first item the activator accepts, else the first item, or null when the menu
        /// is empty.
        /// </summary>
        public IAppMenuItem ActivateMenuItem(MenuItemActivator activator) { return Items.FirstOrDefault(i => activator(i)) ?? Items.FirstOrDefault(); }
    }

    public class MenuDefinitionTests
    {
        static string MenuFile { get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestMenu.xml"); } }

        static T WithCulture<T>(string culture, Func<T> action)
        {
            // The finally block restores the previous UI culture even when the action throws, so
            // other tests see the original culture.
            CultureInfo old = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
            try { return action(); }
            finally { Thread.CurrentThread.CurrentUICulture = old; }
        }

        static void AssertFullTree(List<IAppMenuEntryDefinition> menu)
        {
            // Four top-level entries are expected; MNU_Open appears both here and under MNU_File.
            Assert.Equal(new[] { "MNU_File", "MNU_Tools", "MNU_Open", "MNU_Broken" }, menu.Select(m => m.ID));
            IAppMenuEntryDefinition file = menu[0];
            // placeholder with creator is replaced by the created entries; placeholder without children is dropped
            Assert.Equal(new[] { "MNU_Open", "MNU_Recent1", "report.pdf" }, file.ChildMenus.Select(m => m.Name == "report.pdf" ? m.Name : m.ID));
            // A child's full name starts with its parent's name followed by " - ".
            Assert.StartsWith("Datei - ", file.ChildMenus[0].FullName);
            // The Tools entry gets its children from the custom creator: the generic entry and the
            // document entry.
            Assert.Equal(new[] { "Recent 1", "report.pdf" }, menu[1].ChildMenus.Select(m => m.Name));
            Assert.False(menu[3].HasChildMenus);
        }

        [Fact]
        public void LoadsMenuFromFileIntoTree()
        {
            var controller = new AppMenuDefinitionController("TestMenu.xml");
            List<IAppMenuEntryDefinition> menu = controller.InitMenuConfiguration();

            AssertFullTree(menu);
            // The handler type is created from the menu definition, and it must be the test
            // handler.
            Assert.IsType<TestSecurityHandler>(controller.SecurityHandler);
            IAppMenuEntryDefinition open = menu[0].ChildMenus[0];
            // Roles, module type, icon and properties of the first entry come from its definition.
            Assert.Equal(new[] { "Admin", "User" }, open.Roles);
            Assert.Equal(typeof(TestModule), open.ModuleClassType);
            Assert.Equal("open.png", open.IconName);
            Assert.True(open.PropertyExists("Icon"));
            Assert.Equal("Datei", menu[0].Name);
            Assert.Equal("Quick open", menu[2].Name);
            Assert.Equal("Open", open.Name);
            Assert.Equal("Open", controller.GetMenuEntryDefinitionByID("MNU_Open").Name);
            // The child list is changed through the getter and assigned back through the concrete
            // type; a single child afterwards shows the entry had no children before.
            open.ChildMenus.Add(menu[3]);
            ((AppMenuEntryDefinitionXml)open).ChildMenus = open.ChildMenus;
            Assert.Same(menu[3], Assert.Single(open.ChildMenus));
        }

        [Fact]
        public void LoadsLocalizedFileOrFallsBackToPlainFile()
        {
            // Under de-DE the localized file is loaded, with one entry; under fr-FR none is found
            // and the plain file gives the full tree.
            var de = WithCulture("de-DE", () => new AppMenuDefinitionController(MenuFile, true).InitMenuConfiguration());
            Assert.Equal("Datei", Assert.Single(de).Name);
            var fr = WithCulture("fr-FR", () => new AppMenuDefinitionController(MenuFile, true).InitMenuConfiguration());
            AssertFullTree(fr);
        }

        [Fact]
        public void LoadsMenuFromResource()
        {
            // The resource variant must build the same tree, and the localized resource under
            // de-DE yields one entry with ID MNU_Datei.
            AssertFullTree(new AppMenuDefinitionController(MenuTranslations.Resources, "TestMenu.xml").InitMenuConfiguration());
            var de = WithCulture("de-DE", () => new AppMenuDefinitionController(MenuTranslations.Resources, "TestMenu.xml", true).InitMenuConfiguration());
            Assert.Equal("MNU_Datei", Assert.Single(de).ID);
            // A resource name that does not exist fails already in the constructor, not when the
            // menu is initialized.
            Assert.Throws<ArgumentException>(() => new AppMenuDefinitionController(MenuTranslations.Resources, "Missing.xml"));
        }

        [Theory]
        [InlineData("<MainMenu><MenuItem Ref='MNU_Nope' Name='X'/></MainMenu>", "MNU_Nope referenced by X")]
        [InlineData("<MainMenu><MenuItem Name='NoId'/></MainMenu>", "NoId")]
        public void RejectsBrokenDefinitions(string xml, string message)
        {
            // Each broken definition is written to a temp file; the error message must name the
            // faulty reference and its referencing entry, or the entry lacking an ID.
            string path = Path.GetTempFileName();
            File.WriteAllText(path, xml);
            var controller = new AppMenuDefinitionController(path);
            Assert.Contains(message, Assert.Throws<ArgumentException>(() => controller.InitMenuConfiguration()).Message);
            File.Delete(path);
        }

        [Fact]
        public void FindsEntryById()
        {
            var controller = new AppMenuDefinitionController("TestMenu.xml");
            // Lookup by ID finds a placeholder without creator even though it does not appear in
            // the built tree.
            var exit = (AppMenuEntryDefinitionXml)controller.GetMenuEntryDefinitionByID("MNU_Exit");
            Assert.Equal("Exit", exit.Name);
            Assert.True(exit.IsPlaceholder);
            Assert.Null(exit.CustomMenuCreator);
            // Unknown and null IDs both return null rather than throwing.
            Assert.Null(controller.GetMenuEntryDefinitionByID("MNU_Nope"));
            Assert.Null(controller.GetMenuEntryDefinitionByID(null));
        }

        [Theory]
        [InlineData("<MainMenu DefaultAccesMode='Allow'/>", ObjectAccessMode.Allow)]
        [InlineData("<MainMenu DefaultAccesMode='Other'/>", ObjectAccessMode.Deny)]
        [InlineData("<MainMenu/>", ObjectAccessMode.Deny)]
        public void ReadsDefaultAccessMode(string xml, ObjectAccessMode expected)
        {
            // Only the exact value Allow gives Allow; any other value, or no attribute, gives
            // Deny, and without a handler entry the handler is null.
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            var root = new AppMenuRootDefinitionXml(doc.DocumentElement);
            Assert.Equal(expected, root.DefaultAccessMode);
            Assert.Null(root.SecurityHandler);
        }

        [Fact]
        public void TranslatesMenuRecursively()
        {
            var menu = new TestMenu();
            menu.InitMenu(new AppMenuDefinitionController("TestMenu.xml").InitMenuConfiguration());
            // Translation replaces the "?" text of every top-level item.
            MenuHelper.TranslateMenu(menu);
            Assert.Equal(new[] { "Datei", "Tools", "Quick open", "Broken" }, menu.ChildMenuItems.Select(i => i.Text));
        }

        [Fact]
        public void GenericAndDocumentDefinitionsAsMenusReadThem()
        {
            // The type is resolved from the full name; a name that cannot be resolved gives null
            // instead of throwing.
            var generic = new AppMenuEntryDefinitionGeneric { Name = "Mod", ModuleClassName = typeof(TestModule).FullName };
            Assert.Equal(typeof(TestModule), generic.ModuleClassType);
            generic.ModuleClassName = "No.Such.Type";
            Assert.Null(generic.ModuleClassType);
            Assert.False(generic.HasProperties || generic.HasRoles || generic.HasChildMenus);

            // The document entry stores only the short type name and still resolves the type,
            // keeps one property and gets a non-empty ID.
            var doc = (MenuEntryDocumentDefinition)new TestMenuCreator().GenerateMenuDefinition()[1];
            Assert.Equal("TestModule", doc.ModuleClassName);
            Assert.Equal(typeof(TestModule), doc.ModuleClassType);
            Assert.Equal("pdf.png", doc.IconName);
            Assert.Equal("c:\\report.pdf", doc.Properties["Path"]);
            Assert.Single(doc.Properties);
            Assert.NotEmpty(doc.ID);
        }
    }
}
