using System;
using System.Linq;

namespace BRISANEX.Base.Enums
{
    /// <summary>
    /// System configuration table IDs
    /// </summary>
    public enum BRISANEXSysConfigTypes
    {
        #region General configuration item ID (1-599)
        /// <summary>
        /// BRISANEX status flag.
        /// </summary>
        CFG_APP_STATUS = 1,

        /// <summary>
        /// Number of messages for page
        /// </summary>
        CFG_ITEMS_FOR_PAGE = 2,

        /// <summary>
        /// Maximum number of pages displayed while navigating the page set.
        /// The page set typically consists of N pages navigable
        /// </summary>
        CFG_ITEMS_FOR_PAGING = 3,

        /// <summary>
        /// Input fields length.
        /// </summary>
        CFG_INPUT_EMAIL_LENGTH = 4,
        CFG_INPUT_SHORT_LENGTH = 5,
        CFG_INPUT_MEDIUM_LENGTH = 6,
        CFG_INPUT_LONG_LENGTH = 7,
        CFG_INPUT_PHONE_LENGTH = 8,
        CFG_INPUT_ZIPCODE_LENGTH = 9,

        /// <summary>
        /// Web session timeout.
        /// </summary>
        CFG_WA_TIMEOUT = 10,

        /// <summary>
        /// Popup cell spacing and padding.
        /// </summary>
        CFG_POPUP_CELLSPACING = 11,
        CFG_POPUP_CELLPADDING = 12,

        /// <summary>
        /// Compress and crypt message flags
        /// </summary>
        CFG_COMPRESS_MESSAGE = 17,
        CFG_CRYPT_MESSAGE = 18,

        /// <summary>
        /// Maximum number of domains displayed in the menu.
        /// </summary>
        CFG_MAX_DOMAIN_ON_MENU = 19,

        /// <summary>
        /// Year, month, day symbols.
        /// </summary>
        CFG_YEAR_SYMBOL = 20,
        CFG_MONTH_SYMBOL = 21,
        CFG_DAY_SYMBOL = 22,
        CFG_WA_VER = 27,

        /// <summary>
        /// Data User Account default options.
        /// </summary>
        CFG_MULTIPART_FORMAT = 28,
        CFG_SHOW_PREV_PANE = 29,

        /// <summary>
        /// Account max characters displayed
        /// </summary>
        CFG_ACC_MAX_CHAR_TO_VIEW = 30,
        CFG_ACC_ENDING_STRING = 31,

        /// <summary>
        /// Type of IP address.
        /// </summary>
        CFG_IP_VERSION = 32,

        /// <summary>
        /// Maximum number of messages scanned for each cluster of accounts during the string search.
        /// </summary>
        CFG_NUM_MSG_FOR_STRING_SEARCH = 33,

        /// <summary>
        /// Maximum number of messages for page.
        /// </summary>
        CFG_MAX_ITEMS_FOR_PAGE = 34,

        /// <summary>
        /// Disk space configuration items.
        /// </summary>
        CFG_DISK_SPACE = 35,
        CFG_DEF_DISK_SPACE = 36,
        CFG_MIN_DISK_SPACE = 37,

        /// <summary>
        /// File extesions for the archived emails and database backups and journaling compressed logs.
        /// </summary>
        CFG_MSG_EXTENSION = 38,

        /// <summary>
        /// Monitors repository available space status, alerting admin if necessary.
        /// </summary>
        CFG_DISK_SPACE_ALERT_ENABLED = 39,

        /// <summary>
        /// Indicates whether the archived messages from the deletd users must be deleted by the administrator.
        /// </summary>
        CFG_EMAIL_DELETION = 40,

        /// <summary>
        /// Indicates whether the SQL Server Express database size increases too much so it should be switched to full version.
        /// </summary>
        CFG_DATABASE_ALERT_SIZE = 50,
        CFG_DATABASE_ALERT_ENABLED = 51,
        CFG_DATABASE_CURRENT_SIZE = 52,
        CFG_DATABASE_TYPE = 53,
        CFG_DATABASE_STATUS = 54,
        CFG_DATABASE_ERROR_DATE = 55,
        CFG_DATABASE_ERROR_DESCRIPTION = 56,
        CFG_DATABASE_VERSION = 57,
        CFG_SQLEXEC_TIMEOUT = 58,

        /// <summary>
        /// Maximum age of log files.
        /// </summary>
        CFG_LOG_INFO_AGE = 60,

        /// <summary>
        /// Allows to set the log info level
        /// </summary>
        CFG_LOG_LEVEL = 61,

        /// <summary>
        /// Forces the logging to be done always in debug mode.
        /// </summary>
        CFG_FORCE_LOG_5 = 62,


        /// <summary>
        /// Specifies how many sub folders the system will use to store log.
        /// </summary>
        CFG_LOG_FOLDER_MULTIPLIER = 63,

        /// <summary>
        /// Specifies the maximum size in bytes of a log folder, before bundling/rotating it.
        /// </summary>
        CFG_MAX_LOG_SIZE = 64,
        /// <summary>
        /// Specifies the maximum size of a message with attachments in MegaBytes.
        /// </summary>
        CFG_MAIL_MAX_LEN = 70,


        /// <summary>
        /// Indicates whether fast search on selected field should be used.
        /// </summary>
        CFG_ENABLE_FAST_SEARCH = 71,

        /// <summary>
        /// External logging configuration.
        /// </summary>
        CFG_EXT_LOG_ENABLED = 80,
        CFG_EXT_LOG_ONE_TIME = 81,
        CFG_EXT_LOG_TIMEOUT = 82,

        /// <summary>
        /// Language configured at install time.
        /// </summary>
        CFG_INST_LANG = 90,

        /// <summary>
        /// Database backup configuration.
        /// </summary>
        CFG_ENABLE_DATABASE_BACKUP = 91,
        CFG_BACKUP_PATH = 92,
        CFG_BACKUP_SAVE_FOR = 93,
        CFG_BACKUP_FREQUENCY = 94,
        CFG_WEEKLY_BACKUP_DAYS = 95,
        CFG_BACKUP_TIME = 96,

        /// <summary>
        /// Archiving configuration.
        /// </summary>
        CFG_ARCHIVE_LATENCY = 100,
        CFG_ARCHIVE_MESSAGE_NUM = 101,
        CFG_REPOSITORY_FREE_SPACE = 102,          //it contains the available space of the hard disk

        /// <summary>
        /// Cleanup configuration.
        /// </summary>
        CFG_CLEANUP_LATENCY = 110,
        CFG_PRUNE_TIME = 111,
        CFG_RESERVATION_EXPIRY = 112,

        /// <summary>
        /// Number of days to keep statistic information (indexed words statistic)
        /// </summary>
        CFG_CLEAN_WORDS = 113,

        /// <summary>
        /// Database restart configuration.
        /// </summary>
        CFG_DB_REST_START = 114,
        CFG_DB_REST_STOP = 115,
        CFG_DB_REST_ENABLED = 116,

        /// <summary>
        /// MAIL_SEND thread latency
        /// </summary>
        CFG_EMAILER_LATENCY = 120,

        /// <summary>
        /// Indexing configuration.
        /// </summary>
        CFG_INDEXING_LATENCY = 130,

        /// <summary>
        /// Statistic configuration.
        /// </summary>
        CFG_STATISTIC_TIME = 140,
        CFG_STATISTIC_CALC_MODE = 141,
        CFG_STATISTIC_ENGINE_BLOCK = 142,
        CFG_STATISTIC_THRESHOLD_TYPE = 143,
        CFG_STATISTIC_THRESHOLD_VAL = 144,
        CFG_STATISTIC_ADMIN_BLOCK = 145,

        /// <summary>
        /// Messages import configuration.
        /// </summary>
        CFG_ENABLE_IMPORTS = 160,
        CFG_IMP_PASSWORD = 161,
        CFG_CHUNK_SIZE = 162,
        CFG_CHUNK_MSG_NUMBER = 163,


        /// <summary>
        /// Attachment strip configuration.
        /// </summary>
        CFG_ATT_STRIP_ENABLED = 170,
        CFG_ATT_STRIP_TYPE = 171,
        CFG_ATT_STRIPPED_EXT = 172,
        CFG_ATT_STRIP_BIGGER_THAN = 173,

        /// <summary>
        /// Import source folder configuration.
        /// </summary>
        CFG_IMP_FOLDER_ON_LOCAL_SYSTEM = 180,
        CFG_IMPORT_FOLDER_PATH = 181,
        CFG_IMPORT_FOLDER_LOGON = 182,
        CFG_IMPORT_FOLDER_PASSWORD = 183,

        /// <summary>
        /// Export folder configuration
        /// </summary>
        CFG_EXP_FOLDER_ON_LOCAL_SYSTEM = 190,
        CFG_EXPORT_FOLDER_PATH = 191,
        CFG_EXPORT_FOLDER_LOGON = 192,
        CFG_EXPORT_FOLDER_PASSWORD = 193,

        /// <summary>
        /// Search in message...configuration
        /// </summary>
        CFG_ENTIRE_WORD_SEARCH = 200,
        CFG_NUM_MSG_FOR_PARTIAL_WORD_SEARCH = 201,

        /// <summary>
        /// Max user words
        /// </summary>
        CFG_MAX_MOST_USER_WORDS = 203,
        /// <summary>
        /// Bad queue configuration.
        /// </summary>
        CFG_ENABLE_BAD_QUEUE = 210,
        CFG_BAD_QUEUE_DELETE_MSGS_DD = 211,

        /// <summary>
        /// Daily report configuration.
        /// </summary>
        CFG_ENABLE_DAILY_REPORT = 212,
        CFG_DAILY_REPORT_TIME = 213,
        CFG_DAILY_REPORT_EMAILS = 214,

        /// <summary>
        /// Time from installation within license activation is requested
        /// </summary>
        CFG_LICENSE_ACTIVATION_ALERT_TIME = 220,

        /// <summary>
        /// Not archiving alert configurations.
        /// </summary>
        CFG_NOT_ARCHIVING_ALERT_ENABLED = 230,
        CFG_NOT_ARCHIVING_ALERT_INTERVAL = 231,
        CFG_NOT_ARCHIVING_ALERT_LAST_SENT = 232,

        /// <summary>
        /// Refresh interval of cyclic ajax methods on Dashboard page (login page contains information on system status for not yet authenticated users)
        /// </summary>
        CFG_DASHBOARD_REFRESH_INTERVAL = 240,

        /// <summary>
        /// External engine intergation paths:
        /// Folder where the message is stored for indexing (relative path)
        /// Folder where indexer stores a message in message placement folder (changes extension to *.new)
        /// Folder where the index STATE of the message must be saved (saves changed file).
        /// </summary>
        CFG_ENGINE_QUEUE_FOLDER = 250,
        CFG_ENGINE_QUEUE_NEW_FOLDER = 251,
        CFG_ENGINE_QUEUE_CHANGE_STATUS = 252,


        /// <summary>
        /// Backup /restore intergation paths:
        /// </summary>
        CFG_BACKUP_DIR = 260,
        CFG_BACKUP_TIMEOUT = 261,
        CFG_RESTORE_TIMEOUT = 262,
        CFG_LOAD_DATA_TIMEOUT = 263,

        /// <summary>
        /// BRISANEX Status_Alert To :e-mail address.
        /// </summary>
        CFG_CFG_SYS_ALERT_TO = 270,
        
        /// <summary>
        /// CF rule alert configurations.
        /// </summary>
        CFG_CFRULE_ALERT_ENABLED = 330,
        CFG_CFRULE_DISABLED_DATE = 331,
        CFG_CFRULE_ALERT_LAST_SENT = 332,
        CFG_CFRULE_ALERT_DELAY = 333,
        CFG_CFRULE_ALERT_INTERVAL = 334,

        /// <summary>
        /// Determines the auto archiving mode: when 1 auto archiving works based on the daily file (all the accounts will be inserted in the journal at a certain time each day);
        /// when 0- works based on a log file (all the accounts each time a new file appears will be inserted in the journal).
        /// </summary>
        CFG_ARCHIVE_USING_DAILY_FILE = 400,

        /// <summary>
        /// Enables insertion of new accounts to the journal when a new email appears in the log/daily file
        /// </summary>
        CFG_ENABLE_INSERT_NEW_ACCOUNT = 410,

        /// <summary>
        /// Event log configuration
        /// </summary>
        CFG_EVENT_LOG_DESTINATION = 500,
        CFG_EVENT_LOG_INFO_AGE = 501,
        CFG_EVENT_LOG_LOGIN_ID = 502,
        CFG_EVENT_LOG_LOGOUT_ID = 503,
        CFG_EVENT_LOG_WRONG_LOGIN_ID = 504,
        CFG_EVENT_LOG_SESSION_TIMEOUT_ID = 505,

        /// <summary>
        /// SMTP server configuration.
        /// </summary>
        CFG_MAILSERVER_TYPE = 600,
        CFG_SMTP_SERVER = 601,
        CFG_SMTP_PORT = 602,
        CFG_SMTP_LOGIN = 603,
        CFG_SMTP_PASSWORD = 604,
        CFG_SMTP_CONNECTION_TYPE = 605,

        /// <summary>
        /// Journaling source folder configuration.
        /// </summary>
        CFG_JOURNALING_FOLDER_ON_LOCAL_SYSTEM = 610,
        CFG_JOURNALING_FOLDER_PATH = 611,
        CFG_JOURNALING_FOLDER_LOGON = 612,
        CFG_JOURNALING_FOLDER_PASSWORD = 613,

        /// <summary>
        /// Message unpack method configuration.
        /// </summary>
        CFG_MESSAGE_UNPACK_METHOD = 800,


        /// <summary>
        /// Engine status configaration items.
        /// </summary>
        CFG_ENGINE_STATUS = 1000,
        CFG_ENGINE_LAST_RUN = 1001,
        /// <summary>
        /// Deindexing articles configuration item.
        /// </summary>
        CFG_ENABLE_ARTICLES_DEINDEX = 1010,

        /// <summary>
        /// MDaemon Manage Correspondence Component configuration items
        /// </summary>
        CFG_MANAGE_LOCAL_MDAEMON = 3000,

        /// <summary>
        /// Product Information configuration items
        /// </summary>
        CFG_PROD_NAME = 9000,

        /// <summary>
        /// Licence Information configuration items.
        /// </summary>
        CFG_PROD_LICENCE_KEY = 10000,
        CFG_ACTIVATION_CODE = 10001,
        CFG_ACTIVATION_DATE = 10002,
        CFG_ACTIVATION_LINK = 10003,
        CFG_ACTIVATION_ALERT_EMAIL = 10004,
        CFG_DEACTIVATION_LINK = 10005,
        CFG_PROD_LICENCE_OWNER = 10010,
        CFG_MDAEMON_LICENCE_SIZE = 10020,
        CFG_MDAEMON_LICENCE_TYPE = 10030,
        CFG_MDAEMON_LICENCE_OWNER = 10040,
        CFG_ASM_VERSION = 10050,
        CFG_ASM_RELEASE_DATE = 10051,
        CFG_ASM_URL = 10060,
        CFG_INDEX = 10061,
        CFG_EXTERNAL_INDEX = 10062,

        /// <summary>
        /// Specifies WTS distributor information.
        /// </summary>
        CFG_DISTRIBUTOR_NAME = 20000,
        CFG_DISTRIBUTOR_EMAIL = 20001,
        CFG_DISTRIBUTOR_PHONE = 20002,
        CFG_DISTRIBUTOR_PURCHASE_LINK = 20003,
        CFG_CHECK_NEW_VERSION_LINK = 20010,

        CFG_END = 0,

        #endregion

    }

}
