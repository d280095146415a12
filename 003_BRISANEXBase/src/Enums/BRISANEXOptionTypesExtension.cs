/*
 * Maps each option enumeration member to the CLR type its stored value should be read as: either
 * int or string. The single extension method starts from string and switches on the member,
 * overwriting the type only in the listed cases. Any member that has no case therefore comes back
 * as string. The method reads no other state, so the same member always yields the same type.
 */
using System;

namespace BRISANEX.Base.Enums
{
    public static class BRISANEXOptionTypesExtension
    {
        /// <summary>
        /// Never returns null, because the local is set to typeof(string) up front and every case
        /// assigns another typeof value.
        /// </summary>
        public static Type GetOptionType(this BRISANEXOptionTypes value)
        {
            // This default is what unmatched members receive; changing it would change the result
            // for every option without its own case.
            Type type = typeof(string);
            switch (value)
            {
                case BRISANEXOptionTypes.OPT_ACC_NUM_ITEM_TO_DISPLAY:
                    type = typeof(int);
                    break;
                // String cases like this one assign the same type as the default, so removing one
                // would leave the result unchanged, while removing an int case would silently turn
                // that option into string.
                case BRISANEXOptionTypes.OPT_ACC_MSG_MULTIPART_FORMAT:
                    type = typeof(string);
                    break;
                case BRISANEXOptionTypes.OPT_ACC_SHOW_PREV_PANE_HEADER:
                    type = typeof(int);
                    break;
                case BRISANEXOptionTypes.OPT_ACC_LOCAL_DATE_FORMAT:
                    type = typeof(string);
                    break;
                case BRISANEXOptionTypes.OPT_ACC_LOCAL_NUMBER_FORMAT:
                    type = typeof(string);
                    break;
                case BRISANEXOptionTypes.OPT_ACC_LOCAL_FIRST_WEEK_DAY:
                    type = typeof(int);
                    break;
                case BRISANEXOptionTypes.OPT_ACC_SEND_FULL_HEADERS:
                    type = typeof(int);
                    break;
                case BRISANEXOptionTypes.OPT_ACC_SHOW_TIPS:
                    type = typeof(int);
                    break;
                case BRISANEXOptionTypes.OPT_ACC_LAST_TIP:
                    type = typeof(int);
                    break;
                case BRISANEXOptionTypes.OPT_ACC_VIEW_TAB_DO_GENER:
                    type = typeof(int);
                    break;
                case BRISANEXOptionTypes.OPT_ACC_VIEW_TAB_DO_ADMIN:
                    type = typeof(int);
                    break;
                case BRISANEXOptionTypes.OPT_ACC_VIEW_TAB_DO_OPTIO:
                    type = typeof(int);
                    break;
                case BRISANEXOptionTypes.OPT_ACC_BUT_ONLY_IMAGES:
                    type = typeof(int);
                    break;
                case BRISANEXOptionTypes.OPT_ACC_SHOW_SEND:
                    type = typeof(int);
                    break;
                case BRISANEXOptionTypes.OPT_ACC_SHOW_TO_INBOX:
                    type = typeof(int);
                    break;
                case BRISANEXOptionTypes.OPT_ACC_SHOW_OPEN:
                    type = typeof(int);
                    break;
                case BRISANEXOptionTypes.OPT_ACC_SHOW_PRINT:
                    type = typeof(int);
                    break;
                case BRISANEXOptionTypes.OPT_ACC_SHOW_DOWNLOAD:
                    type = typeof(int);
                    break;
                case BRISANEXOptionTypes.OPT_ACC_SHOW_HEADER:
                    type = typeof(int);
                    break;
                case BRISANEXOptionTypes.OPT_ACC_SHOW_EXPORT:
                    type = typeof(int);
                    break;
                case BRISANEXOptionTypes.OPT_ACC_ATTACHMENT_FORMAT:
                    type = typeof(string);
                    break;
                case BRISANEXOptionTypes.OPT_ACC_ENTIRE_WORD_SEARCH:
                    type = typeof(int);
                    break;
                // Example: OPT_SEARCH_COLS_WIDTH maps to string, so its value stays text, unlike
                // the neighbouring numeric options mapped to int.
                case BRISANEXOptionTypes.OPT_SEARCH_COLS_WIDTH:
                    type = typeof(string);
                    break;
                case BRISANEXOptionTypes.OPT_MOST_USED_WORDS_NUM:
                    type = typeof(int);
                    break;
                case BRISANEXOptionTypes.OPT_SHOW_MESSAGE_PREVIEW:
                    type = typeof(int);
                    break;
                case BRISANEXOptionTypes.OPT_ENABLE_EXPORT_SPLIT:
                    type = typeof(int);
                    break;
                // Both split options map to int, so a split size is expected as a whole number
                // rather than text.
                case BRISANEXOptionTypes.OPT_EXPORT_SPLIT_SIZE:
                    type = typeof(int);
                    break;
                case BRISANEXOptionTypes.OPT_LOGIN_AUDITING_NUM_RESULTS:
                    type = typeof(int);
                    break;
                case BRISANEXOptionTypes.OPT_OPT_BAD_MESSAGES_NUM_RESULTS:
                    type = typeof(int);
                    break;
                case BRISANEXOptionTypes.OPT_TOP_SENDERS_NUM:
                    type = typeof(int);
                    break;
                case BRISANEXOptionTypes.OPT_TOP_RECIPIENTS_NUM:
                    type = typeof(int);
                    break;

            }
            // Example trace: OPT_TOP_RECIPIENTS_NUM hits its case and yields typeof(int); a member
            // absent from the switch skips every case and yields typeof(string).
            return type;
        }
    }
}
