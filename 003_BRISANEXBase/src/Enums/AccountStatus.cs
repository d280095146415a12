using System.ComponentModel;

namespace BRISANEX.Base.Enums
{
    /// <summary>
    /// DATA_USER_ACCOUNT.STATUS field values
    /// </summary>

    public enum AccountStatus
    {

        /// <summary>
        /// 0
        /// </summary>
        [Description("ID_AccountStatus_archived")]
        ARCH = 0,

        /// <summary>
        /// 1
        /// </summary>
        [Description("ID_AccountStatus_not_archived")]
        NOARCH = 1,

        /// <summary>
        /// 2
        /// </summary>
        [Description("ID_AccountStatus_active")]
        ACT = 2,

        /// <summary>
        /// 3
        /// </summary>
        [Description("ID_AccountStatus_deleted")]
        DEL = 3,
    }
}
