using System.ComponentModel;

namespace BRISANEX.Base.Enums
{
    /// <summary>
    /// DATA_USER_ACCOUNT.ACCTYPE field values
    /// </summary>
    /// 

    public enum AccountTypes
    {
        /// <summary>
        /// 1
        /// </summary>
        [Description("ID_AccountTypes_normal_account")]
        NORMAL = 1,

        /// <summary>
        /// 2
        /// </summary>
        [Description("ID_AccountTypes_list")]
        LIST = 2,

        /// <summary>
        /// 3
        /// </summary>
        [Description("ID_AccountTypes_gateway_account")]
        GATEWAY = 3
    }
}
