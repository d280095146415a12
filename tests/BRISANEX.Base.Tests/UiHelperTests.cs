using System.Drawing;
using BRISANEX.Base.Common;
using BRISANEX.Base.Enums;
using BRISANEX.Base.Helpers;
using BRISANEX.Base.Interfaces;
using Gizmox.WebGUI.Forms;
using Xunit;

namespace BRISANEX.Base.Tests
{
    public class UiHelperTests
    {
        private class Options : IUserOptions
        {
            public NumberFormatTypes AccLocalNumberFormat_Typed { get; set; }
        }

        private static Binding Bound(Control parent, Control c, object tag)
        {
            c.Tag = tag;
            parent.Controls.Add(c);
            return c.DataBindings.Add("Text", new object(), "Amount");
        }

        [Fact]
        public void NumberFormat_AppliesToTaggedBoundTextBoxesAndLabels_AlsoNested()
        {
            var form = new Control();
            var three = Bound(form, new TextBox(), "num3");
            var deflt = Bound(form, new Label(), "num");
            var other = Bound(form, new TextBox(), "date");
            var group = new Control();
            form.Controls.Add(group);
            var nested = Bound(group, new TextBox(), "num0");
            var notText = Bound(form, new Control(), "num1");

            BRISANEXUiHelper.ApplyNumberFormat(form, new Options { AccLocalNumberFormat_Typed = NumberFormatTypes.DotComma }, "num");

            Assert.Equal("N3", three.FormatString);
            Assert.Equal("1.234,500", string.Format(three.FormatInfo, "{0:" + three.FormatString + "}", 1234.5));
            Assert.Equal("N2", deflt.FormatString);
            Assert.Equal("N0", nested.FormatString);
            Assert.Null(other.FormatString);
            Assert.Null(notText.FormatString);

            BRISANEXUiHelper.ApplyNumberFormat(form, new Options { AccLocalNumberFormat_Typed = NumberFormatTypes.SpaceComma }, "num", 1);
            Assert.Equal("N1", deflt.FormatString);
            Assert.Equal("1 234,5", string.Format(deflt.FormatInfo, "{0:" + deflt.FormatString + "}", 1234.5));
        }

        [Fact]
        public void TextHeight_GrowsWithWrappingAndExtraPercentage()
        {
            var font = new Font(FontFamily.GenericSansSerif, 10f);
            string text = "An archived message whose subject is long enough to wrap onto several lines";
            int oneLine = BRISANEXUiHelper.GetTextHeight("Subject", font, 1000, 0);
            Assert.True(oneLine > 0);
            Assert.True(BRISANEXUiHelper.GetTextHeight(text, font, 80, 0) > 2 * oneLine);
            Assert.InRange(BRISANEXUiHelper.GetTextHeight("Subject", font, 1000, 100), 2 * oneLine, 2 * oneLine + 2);
        }

        [Fact]
        public void HtmlBox_TemplatesCarryTheControlFontAndColour()
        {
            var box = new Label { Font = new Font(FontFamily.GenericSansSerif, 10.5f) };
            var h = new HTMBoxHelper(box, "#ffffff");
            string style = "background-color:#ffffff;font-family:" + h.FontFamily + ";font-size:10.5pt;";

            Assert.Equal("10.5pt", h.FontSize);
            Assert.Equal("<HTML><document><body style='margin:0px;padding:5px;" + style + "'>hello</body></document></HTML>", string.Format(h.BaseHTML, "hello"));
            Assert.Equal(string.Format(h.BaseHTML, ""), h.EmptyHTML);
            Assert.Equal("<HTML><document><script>go()</script><body style='" + style + "'>hi</body></document></HTML>", string.Format(h.ScriptHTML, "go()", "hi"));
            Assert.Contains("overflow:hidden;'>hi</body>", string.Format(h.ScriptHTMLNoScroll, "go()", "hi"));
        }
    }
}
