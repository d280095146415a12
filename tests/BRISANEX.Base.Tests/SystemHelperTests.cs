using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BRISANEX.Base.Common;
using BRISANEX.Base.Helpers;
using Gizmox.WebGUI.Forms;
using Microsoft.Win32;
using Xunit;

namespace BRISANEX.Base.Tests
{
    public class SystemHelperTests
    {
        [Fact]
        public void Registry_WriteCheckReadDelete()
        {
            // Mono keeps LocalMachine in a folder tree (/etc/mono/registry); it has no registry ACLs.
            string parent = "SOFTWARE\\BRISANEX.Tests";
            string path = parent + "\\" + Guid.NewGuid().ToString("N");
            try
            {
                Assert.False(RegistryHelper.CheckRegistry(path));
                Assert.True(RegistryHelper.WriteRegistry(path, "Repository", "D:\\archive"));
                Assert.True(RegistryHelper.CheckRegistry(path));
                Assert.Equal("D:\\archive", RegistryHelper.ReadRegistry(Registry.LocalMachine, path, "Repository"));
                Assert.Null(RegistryHelper.ReadRegistry(Registry.LocalMachine, path, "Missing"));
                // EditRegistry sets the key's ACL first: Mono cannot, so it reports false and changes nothing.
                Assert.False(RegistryHelper.EditRegistry(path, "Repository", "1"));
                Assert.Equal("D:\\archive", RegistryHelper.ReadRegistry(Registry.LocalMachine, path, "Repository"));
                Assert.True(RegistryHelper.DeleteRegistry(path));
                Assert.False(RegistryHelper.CheckRegistry(path));
                Assert.False(RegistryHelper.DeleteRegistry(path));
            }
            finally
            {
                try { Registry.LocalMachine.DeleteSubKeyTree(parent); } catch { }
            }
        }

        [Fact]
        public void SqlParameter_IsAddedAsInput()
        {
            var list = new List<SqlParameter>();
            SQLHelper.AddParameter("@acc_id", SqlDbType.Int, 42, list);
            var p = Assert.Single(list);
            Assert.Equal("@acc_id", p.ParameterName);
            Assert.Equal(SqlDbType.Int, p.SqlDbType);
            Assert.Equal(ParameterDirection.Input, p.Direction);
            Assert.Equal(42, p.Value);
        }

        [Fact]
        public void ObjectCopier_MakesADeepCopy_RefusesTheUnserializable()
        {
            var menu = new BrisanexMenuEntryDefinition { RootID = "M", NumericID = 7, UseTranslationHelper = false };
            menu.PropertyName = "mode";
            menu.PropertyValue = "list";
            menu.ChildMenus.Add(new BrisanexMenuEntryDefinition { ID = "child" });

            var copy = menu.Clone();
            Assert.NotSame(menu, copy);
            Assert.Equal("M7", copy.ID);
            Assert.Equal("list", copy.Properties["mode"]);
            Assert.NotSame(menu.Properties, copy.Properties);
            Assert.Equal("child", copy.ChildMenus[0].ID);

            Assert.Null(ObjectCopier.Clone<BrisanexMenuEntryDefinition>(null));
            Assert.Throws<ArgumentException>(() => new EntityCount().Clone());
        }

        [Fact]
        public void Validation_ChecksTextBoxContent()
        {
            Func<string, TextBox> box = s => new TextBox { Text = s };
            Assert.True(ValidationHelper.CheckNumber(box("12")));
            Assert.True(ValidationHelper.CheckNumber(box("1e3")));
            Assert.False(ValidationHelper.CheckNumber(box("abc")));
            Assert.False(ValidationHelper.CheckNumber(new Label { Text = "12" }));

            Assert.True(ValidationHelper.CheckInteger(box("-4")));
            Assert.False(ValidationHelper.CheckInteger(box("4.5")));
            Assert.True(ValidationHelper.CheckInteger(box("4"), true));
            Assert.False(ValidationHelper.CheckInteger(box("-4"), true));
            Assert.True(ValidationHelper.CheckInteger(box("-4"), false));

            Assert.Equal(7, ValidationHelper.CheckAndGetInteger(box("7")));
            Assert.Equal(-1, ValidationHelper.CheckAndGetInteger(box("0")));
            Assert.Equal(-3, ValidationHelper.CheckAndGetIntegerValue(box("-3")));
            Assert.Equal(-1, ValidationHelper.CheckAndGetIntegerValue(new Label { Text = "5" }));

            Assert.True(ValidationHelper.CheckNotEmpty(box("x")));
            Assert.False(ValidationHelper.CheckNotEmpty(box("")));
            Assert.False(ValidationHelper.CheckNotEmpty(new Label { Text = "x" }));

            Assert.True(ValidationHelper.CheckEmail("john.doe@example.com"));
            Assert.False(ValidationHelper.CheckEmail("john.doe@example"));
            Assert.False(ValidationHelper.CheckEmail("john doe@example.com"));
        }
    }
}
