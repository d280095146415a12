using System.ComponentModel;

namespace BRISANEX.Base.Enums
{
    /// <summary>
    /// DATA_USER_ACCOUNT.REALNAME field values
    /// </summary>
    
    public enum AdminRealname
    {
        /// <summary>
        /// 0
        /// </summary>
        [Description("ID_AdminRealname_not_configured")]
        EMPTY = 0
    }
 
}
