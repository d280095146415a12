using System.ComponentModel;

namespace BRISANEX.Base.Enums
{
    /// <summary>
    /// DATA_USER_ACCOUNT.ISENABLED field values
    /// </summary>
    /// 

    public enum AccountEnabled
    {
        /// <summary>
        /// 1
        /// </summary>
        [Description("ID_AccountEnabled_enabled")]
        ENAB = 1,

        /// <summary>
        /// 0
        /// </summary>
        [Description("ID_AccountEnabled_not_enabled")]
        NOTENAB = 0
    }
}
