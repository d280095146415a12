/*
 * Holds the helper texts as internal string constants, visible only within this assembly and fixed
 * at compile time.
 */
namespace BRISANEX.Base
{
    /// <summary>
    /// Texts that the helpers show or return.
    /// </summary>
    internal static class Resources
    {
        internal const string an_exact_string_was_not_closed = "An exact string was not closed";
        /// <summary>
        /// Texts with {n} placeholders are format strings: string.Format needs an argument for
        /// every index used, three here for indices 0 to 2, or it throws FormatException.
        /// </summary>
        internal const string Can_not_change_the_file_0_Plea = "Can not change the file {0}. Please give the user {1} write access to it. {2}";
        internal const string Cannot_change_the_file_0_Error = "Cannot change the file {0}. Error: {1}";
        internal const string double_minus_sign_found = "Double minus sign found";
        internal const string double_quote_following_minus_s = "Double quote following a minus sign";
        internal const string Error_cannot_connect_to_the_re = "Error: cannot connect to the remote share: {0}";
        internal const string Error_Invalid_0_path = "Error: invalid share path";
        internal const string Invalid_file_size_unit = "Invalid file size unit";
        internal const string No_files_to_add = "No files to add";
        /// <summary>
        /// Needs four arguments, for indices 0 to 3; the text below it needs three.
        /// </summary>
        internal const string Unable_to_copy_file_0_to_1_Ple = "Unable to copy file {0} to {1}. Please give the user {2} access to both. {3}";
        internal const string Unable_to_copy_file_0_to_1_Err = "Unable to copy file {0} to {1}. Error: {2}";
    }
}
