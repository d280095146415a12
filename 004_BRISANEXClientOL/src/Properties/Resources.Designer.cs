using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace BRISANEX.Client.OL.Properties {
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [DebuggerNonUserCode]
    internal class Resources {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Resources() {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager {
            get {
                if (resourceMan == null) {
                    resourceMan = new ResourceManager("BRISANEX.Client.OL.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        private static Bitmap GetBitmap(string name) {
            return (Bitmap)ResourceManager.GetObject(name, resourceCulture);
        }

        private static string GetText(string name) {
            return ResourceManager.GetString(name, resourceCulture);
        }

        internal static Bitmap _blank { get { return GetBitmap("_blank"); } }
        internal static Bitmap _lock { get { return GetBitmap("_lock"); } }
        internal static string An_exception_was_thrown { get { return GetText("An_exception_was_thrown"); } }
        internal static string BRISANEX_Search { get { return GetText("BRISANEX_Search"); } }
        internal static Bitmap attach { get { return GetBitmap("attach"); } }
        internal static string Bytes { get { return GetText("Bytes"); } }
        internal static string Email_searched_with { get { return GetText("Email_searched_with"); } }
        internal static string Errors_while_getting_data { get { return GetText("Errors_while_getting_data"); } }
        internal static Bitmap first_arrow { get { return GetBitmap("first_arrow"); } }
        internal static Bitmap first_arrow_dis { get { return GetBitmap("first_arrow_dis"); } }
        internal static string KB { get { return GetText("KB"); } }
        internal static Bitmap last_arrow { get { return GetBitmap("last_arrow"); } }
        internal static Bitmap last_arrow_dis { get { return GetBitmap("last_arrow_dis"); } }
        internal static string MB { get { return GetText("MB"); } }
        internal static string Message_already_saved { get { return GetText("Message_already_saved"); } }
        internal static string N_messages_found { get { return GetText("N_messages_found"); } }
        internal static string N_searched_mails { get { return GetText("N_searched_mails"); } }
        internal static string New_Outlook_search { get { return GetText("New_Outlook_search"); } }
        internal static Bitmap next_arrow { get { return GetBitmap("next_arrow"); } }
        internal static Bitmap next_arrow_dis { get { return GetBitmap("next_arrow_dis"); } }
        internal static string No_Capabilities { get { return GetText("No_Capabilities"); } }
        internal static string No_message_found { get { return GetText("No_message_found"); } }
        internal static string No_publick_key_error { get { return GetText("No_publick_key_error"); } }
        internal static string Not_autorized_error { get { return GetText("Not_autorized_error"); } }
        internal static string Password_is_mandatory { get { return GetText("Password_is_mandatory"); } }
        internal static Bitmap previous_arrow { get { return GetBitmap("previous_arrow"); } }
        internal static Bitmap previous_arrow_dis { get { return GetBitmap("previous_arrow_dis"); } }
        internal static Bitmap prio_high { get { return GetBitmap("prio_high"); } }
        internal static Bitmap prio_low { get { return GetBitmap("prio_low"); } }
        internal static string Save_found_mail { get { return GetText("Save_found_mail"); } }
        internal static string Save_mail { get { return GetText("Save_mail"); } }
        internal static string Search_on { get { return GetText("Search_on"); } }
        internal static string Server_not_compatible { get { return GetText("Server_not_compatible"); } }
        internal static string URL_is_malformed { get { return GetText("URL_is_malformed"); } }
        internal static string URL_is_mandatory { get { return GetText("URL_is_mandatory"); } }
        internal static string Username_is_mandatory { get { return GetText("Username_is_mandatory"); } }
        internal static string Your_Search_need_a_long_time_t { get { return GetText("Your_Search_need_a_long_time_t"); } }
    }
}
