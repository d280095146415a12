/*
 * Event type codes, each tagged with an ID string through DescriptionAttribute and grouped by
 * numeric range: 400s for storage and database sizes, 10000 for the database status reset, and
 * 20000s for login and session events.
 */
using System.ComponentModel;

namespace BRISANEX.Base.Enums
{
    public enum BRISANEXEventTypes
    {
        [Description("ID_EventTypes_Repository_size")]
        REPOSITORY_SIZE = 400,
        [Description("ID_EventTypes_Repository_free_space")]
        REPOSITORY_FREE_SPACE = 401,
        [Description("ID_EventTypes_Database_size")]
        DATABASE_SIZE = 410,

        [Description("ID_EventTypes_Reset_database_status")]
        RESET_DATABASE_STATUS = 10000,

        /// <summary>
        /// The login and session codes step by 10, from 20000 to 20030.
        /// </summary>
        [Description("ID_EventTypes_User_logged_in")]
        USER_LOGIN = 20000,
        [Description("ID_EventTypes_User_logged_out")]
        USER_LOGOUT = 20010,
        [Description("ID_EventTypes_Login_failed")]
        LOGIN_FAILED = 20020,
        [Description("ID_EventTypes_Session_expired")]
        SESSION_EXPIRED = 20030
    }
}
