using System.ComponentModel;

namespace BRISANEX.Base.Enums
{
    /// <summary>
    /// DATA_USER_ACCOUNT.INDEXING field values
    /// </summary>
    
    public enum AccountIndexingStatus
    {
        /// <summary>
        /// 0
        /// </summary>
        [Description("ID_AccountIndexingStatus_deindexed")]
        DEINDEXED = 0,

        /// <summary>
        /// 100
        /// </summary>
        [Description("ID_AccountIndexingStatus_indexed")]
        INDEXED = 100,

        /// <summary>
        /// 1
        /// </summary>
        [Description("ID_AccountIndexingStatus_indexing")]
        INDEXING = 1,

        /// <summary>
        /// 2
        /// </summary>
        [Description("ID_AccountIndexingStatus_deindexing")]
        DEINDEXING = 2

    }
}
