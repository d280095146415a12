/*
 * Tests the ID, name, property and module-type rules of BrisanexMenuEntryDefinition, the defaults
 * that the LoadMenuParams constructors fill in, and extension methods on the option, role,
 * user-match, status and size enums. TestTranslations supplies the one translation, Search for
 * MENU_SEARCH. Menu entry names use that translation while UseTranslationHelper is on.
 */
using System;
using System.Globalization;
using System.Reflection;
using BRISANEX.Base.Common;
using BRISANEX.Base.Enums;
using BRISANEX.Base.Helpers;
using telnorix.Base.Interfaces;
using Xunit;

namespace BRISANEX.Base.Tests
{
    /// <summary>The application's translations, as the service locator finds them.</summary>
    public class TestTranslations : ILocalizableResource
    {
        /// <summary>
        /// Returns Search for MENU_SEARCH and null for any other ID, so the name tests can tell a
        /// found translation from a missing one.
        /// </summary>
        public string GetLocalizedString(string stringID, CultureInfo culture) { return stringID == "MENU_SEARCH" ? "Search" : null; }
        public Assembly HostAssembly { get { return GetType().Assembly; } }
        public bool FallbackContainer { get { return true; } }
    }

    public class MenuAndEnumTests
    {
        [Fact]
        public void MenuEntry_IdOrder_LocalizationNumericGuidString()
        {
            var guid = Guid.NewGuid();
            // ID comes from the highest-priority source that is set. LocalizationID comes first,
            // then NumericID, then GuidID, the last two prefixed with RootID, and finally the
            // plain ID.
            var d = new BrisanexMenuEntryDefinition { RootID = "M" };
            d.ID = "plain";
            Assert.Equal("plain", d.ID);
            d.GuidID = guid;
            Assert.Equal("M" + guid, d.ID);
            d.NumericID = 12;
            Assert.Equal("M12", d.ID);
            d.LocalizationID = "MENU_SEARCH";
            Assert.Equal("MENU_SEARCH", d.ID);
            // Setting ID directly clears NumericID and GuidID. Once LocalizationID is also null,
            // the plain value is returned again.
            d.LocalizationID = null;
            d.ID = "again";
            Assert.Null(d.NumericID);
            Assert.Null(d.GuidID);
            Assert.Equal("again", d.ID);
        }

        [Fact]
        public void MenuEntry_NameIsTheTranslationOfTheId_ElseTheStoredName()
        {
            var d = new BrisanexMenuEntryDefinition { LocalizationID = "MENU_SEARCH", Name = "stored" };
            Assert.Equal("Search", d.Name);
            Assert.Equal("Search", d.FullName);
            // Turning off UseTranslationHelper returns the stored Name. A LocalizationID with no
            // translation also falls back to it.
            d.UseTranslationHelper = false;
            Assert.Equal("stored", d.Name);
            var missing = new BrisanexMenuEntryDefinition { LocalizationID = "MENU_NONE", Name = "stored" };
            Assert.Equal("stored", missing.Name);
        }

        [Fact]
        public void MenuEntry_PropertiesAreSetInPairs_ModuleTypeResolvesFromItsName()
        {
            var d = new BrisanexMenuEntryDefinition();
            Assert.False(d.HasProperties);
            // Name and value are set as a pair: a value is stored under the last name given, and a
            // second value without a new name is dropped, so mode ends up as grid with one entry.
            d.PropertyName = "mode";
            d.PropertyValue = "list";
            d.PropertyValue = "dropped";
            d.PropertyName = "mode";
            d.PropertyValue = "grid";
            Assert.Single(d.Properties);
            Assert.Equal("grid", d.Properties["mode"]);
            Assert.True(d.PropertyExists("mode"));

            // ModuleClassType resolves both an assembly-qualified name and a name without an
            // assembly. An unknown type gives null rather than an exception.
            d.ModuleClassName = "BRISANEX.Base.Helpers.ParserHelper, BRISANEX.Base";
            Assert.Equal(typeof(ParserHelper), d.ModuleClassType);
            d.ModuleClassName = "BRISANEX.Base.Helpers.ObjectCopier";
            Assert.Equal(typeof(ObjectCopier), d.ModuleClassType);
            d.ModuleClassName = "No.Such.Module";
            Assert.Null(d.ModuleClassType);

            // HasChildMenus is false for a null list.
            d.ChildMenus = null;
            Assert.False(d.HasChildMenus);
        }

        [Fact]
        public void LoadMenuParams_ConstructorsChainTheirDefaults()
        {
            // The parameterless constructor gives menu NONE, type 0, no forced generation and
            // LaunchModule true.
            var p = new LoadMenuParams();
            Assert.Equal(BRISANEXMenuIDS.NONE, p.MenuID);
            Assert.Equal(0, p.TypeID);
            Assert.False(p.ForceMenuGeneration);
            Assert.True(p.LaunchModule);

            p = new LoadMenuParams(BRISANEXMenuIDS.STATISTICS, 5, true, false);
            Assert.Equal(BRISANEXMenuIDS.STATISTICS, p.MenuID);
            Assert.Equal(5, p.TypeID);
            Assert.True(p.ForceMenuGeneration);
            Assert.False(p.LaunchModule);

            p = new LoadMenuParams(BRISANEXMenuIDS.SEARCH, true);
            Assert.Equal(0, p.TypeID);
            Assert.True(p.ForceMenuGeneration);
            Assert.True(p.LaunchModule);

            // A null menu ID becomes NONE.
            p = new LoadMenuParams(null, true, false);
            Assert.Equal(BRISANEXMenuIDS.NONE, p.MenuID);
            Assert.False(p.LaunchModule);
        }

        [Fact]
        public void EnumExtensions()
        {
            // GetOptionType maps each option to its value type, and an undefined value such as 999
            // gets string.
            Assert.Equal(typeof(int), BRISANEXOptionTypes.OPT_ACC_NUM_ITEM_TO_DISPLAY.GetOptionType());
            Assert.Equal(typeof(string), BRISANEXOptionTypes.OPT_SEARCH_COLS_WIDTH.GetOptionType());
            Assert.Equal(typeof(string), ((BRISANEXOptionTypes)999).GetOptionType());

            // IsDomainUser is true for User and DomainAdministrator and false for
            // SystemAdministrator and ExternalUser.
            Assert.True(BRISANEXRoleTypes.User.IsDomainUser());
            Assert.True(BRISANEXRoleTypes.DomainAdministrator.IsDomainUser());
            Assert.False(BRISANEXRoleTypes.SystemAdministrator.IsDomainUser());
            Assert.False(BRISANEXRoleTypes.ExternalUser.IsDomainUser());

            // TargetField gives the field name for each match target, or an empty string for an
            // undefined value.
            Assert.Equal("acc_email_address", UserMatchTargetTypes.Mailbox.TargetField());
            Assert.Equal("acc_realname", UserMatchTargetTypes.RealName.TargetField());
            Assert.Equal(string.Empty, ((UserMatchTargetTypes)9).TargetField());

            // GetDescription returns the description text, which for AccountStatus is a resource
            // ID. Multiplier for MB is 1048576 = 1024 × 1024.
            Assert.Equal("ID_AccountStatus_archived", AccountStatus.ARCH.GetDescription());
            Assert.Equal("KB", FileSizeUnitTypes.KB.GetDescription());
            Assert.Equal(1048576m, FileSizeUnitTypes.MB.Multiplier());
        }
    }
}
