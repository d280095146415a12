/*
 * Sets number formats on data-bound TextBox and Label controls from the user's options, and
 * measures how tall wrapped text draws. ApplyNumberFormat walks the control tree recursively and
 * reads each matching control's decimal count from its Tag after the prefix. GetTextHeight
 * measures on a small throwaway bitmap surface.
 */
using System;
using Gizmox.WebGUI.Common;
using Gizmox.WebGUI.Forms;
using BRISANEX.Base.Interfaces;
using BRISANEX.Base.Enums;
using System.Drawing;

namespace BRISANEX.Base.Helpers
{
    public static class BRISANEXUiHelper
    {
        public static void ApplyNumberFormat(Control control, IUserOptions userOptions, string tagPrefix, int defDecimals = 2)
        {
            foreach (Control ctrl in control.Controls)
            {
                var textBox = ctrl as TextBox;
                var label = ctrl as Label;

                if (textBox != null || label != null)
                {
                    if (ctrl.Tag != null && ctrl.Tag.ToString().StartsWith(tagPrefix))
                    {
                        var binding = ctrl.DataBindings["Text"];
                        if (binding != null)
                        {
                            // A Tag of prefix plus "3" leaves "3", so three decimals are used.
                            var decimals = ctrl.Tag.ToString().Replace(tagPrefix, string.Empty);                            

                            binding.FormatInfo = userOptions.AccLocalNumberFormat_Typed.GetFormatCulture();

                            int count;
                            // A Tag that is only the prefix, or that has non-numeric text after
                            // it, falls back to defDecimals.
                            if (!int.TryParse(decimals, out count))
                            {
                                count = defDecimals;
                            }

                            binding.FormatString = userOptions.AccLocalNumberFormat_Typed.GetFormat(count);
                        }
                    }
                }

                // Recursion runs for every child, matched or not, so controls nested inside
                // containers are reached too.
                if (ctrl.Controls.Count > 0)
                {
                    ApplyNumberFormat(ctrl, userOptions, tagPrefix, defDecimals);
                }
            }
        }

        public static int GetTextHeight(string inText, Font inFont, int ActualWidth, int inExtraPercentage)
        {
            using (Bitmap metrics = new Bitmap(10, 10))
            {
                using (Graphics graphics = Graphics.FromImage(metrics))
                {
                    // Measuring with a font one size unit larger pads the result.
                    using (Font measureFont = new Font(inFont.FontFamily, inFont.Size + 1f, inFont.Style))
                    {
                        SizeF textSize = graphics.MeasureString(inText, measureFont, ActualWidth);
                        // An extra 20 percent gives 1.2, so a measured height of 50 returns 60;
                        // the int cast truncates.
                        var extraPercentage = (100 + inExtraPercentage) / 100f;
                        return (int)((textSize.Height) * extraPercentage);
                    }
                }
            }
        }
    }
}
