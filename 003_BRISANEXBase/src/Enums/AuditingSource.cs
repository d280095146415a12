using System.ComponentModel;

namespace BRISANEX.Base.Enums
{
    /// <summary>
    /// Types of operations allowed for users with ASM_AUDITING
    /// </summary>
    
    public enum AuditingSource
    {
        [Description("")]
        NONE = 0,

        /// <summary>
        /// message preview
        /// </summary>
        [Description("ID_AuditingSource_preview")]
        PREVIEW = 1,

        /// <summary>
        /// message attachments view
        /// </summary>
        [Description("ID_AuditingSource_open")]
        OPEN = 2,

        /// <summary>
        /// message print
        /// </summary>
        [Description("ID_AuditingSource_print")]
        PRINT = 3
    }
}
