/*
 * Static checks on text read only from controls whose runtime type is exactly TextBox, reporting
 * whether it parses as a number or integer or is non-empty, plus a pattern test on a plain e-mail
 * string. The methods share no state and can be called in any order. Any other control type,
 * including a TextBox subclass, gives false or -1.
 */
using System;
using Gizmox.WebGUI.Forms;
using BRISANEX.Common.Logging;
using PostSharp.Aspects;


namespace BRISANEX.Base.Helpers
{
    public class ValidationHelper
    {
        [Trail(AttributeExclude = true)]
        public static bool CheckNumber(Control ctrl)
        {
            string text = null;
            int number;
            float fnumber;

            if (ctrl.GetType() == typeof(TextBox))
                text = ((TextBox)ctrl).Text;
            if (text != null)
            {
                if (Int32.TryParse(text, out number))
                    return true;
                // The float fallback accepts decimals such as "3.5" and values beyond int range
                // such as "3000000000"; both parses use the current culture.
                if (float.TryParse(text, out fnumber))
                    return true;
            }
            return false;
        }

        [Trail(AttributeExclude = true)]
        public static bool CheckInteger(Control ctrl)
        {
            string text = null;
            int number;

            if (ctrl.GetType() == typeof(TextBox))
                text = ((TextBox)ctrl).Text;
            if (text != null && Int32.TryParse(text, out number))
                return true;

            return false;
        }


        [Trail(AttributeExclude = true)]
        public static bool CheckInteger(Control ctrl, bool positive)
        {
            string text = null;
            int number;

            if (ctrl.GetType() == typeof(TextBox))
                text = ((TextBox)ctrl).Text;
            if (text != null && Int32.TryParse(text, out number))
                if (!positive || Convert.ToInt32(text) >= 0)
                    return true;
            return false;
        }

        [Trail(AttributeExclude = true)]
        public static int CheckAndGetInteger(Control ctrl)
        {
            string text = null;
            int number;

            if (ctrl.GetType() == typeof(TextBox))
                text = ((TextBox)ctrl).Text;
            // Only strictly positive values come back, so "0" and "-5" return -1 just like text
            // that does not parse.
            if (text != null && Int32.TryParse(text, out number) && number > 0)
                return number;
            return -1; // echec 
        }

        [Trail(AttributeExclude = true)]
        public static int CheckAndGetIntegerValue(Control ctrl)
        {
            string text = null;
            int number = -1;

            if (ctrl.GetType() == typeof(TextBox))
                text = ((TextBox)ctrl).Text;
            // A failed TryParse sets number to 0, replacing the -1, so "abc" returns 0 while a
            // non-TextBox control returns -1.
            if (text != null)
                Int32.TryParse(text, out number);
            return number;
        }
        [Trail(AttributeExclude = true)]
        public static bool CheckNotEmpty(Control ctrl)
        {
            if (ctrl.GetType() == typeof(TextBox))
                return !String.IsNullOrEmpty(((TextBox)ctrl).Text);
            else
                return false;
        }

        [Trail(AttributeExclude = true)]
        public static bool CheckEmail(string inputEmail)
        {
            System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex(@"^[A-Z0-9._%+-]+@[A-Z0-9.-]+\.[A-Z]{2,4}$",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            return re.IsMatch(inputEmail);
        }


    }
}
