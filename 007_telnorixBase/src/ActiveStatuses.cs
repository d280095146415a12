using System;
using System.ComponentModel;

namespace telnorix.Base
{
    /// <summary>
    /// Enum Type used to determine the filter for active and inactive entities
    /// </summary>
    public enum ActiveStatuses
    {
        [Description("ActiveStatuses_All")]
        All = 0,
        [Description("ActiveStatuses_Act")]
        Active = 1,
        [Description("ActiveStatuses_Inact")]
        Inactive = 2,
    }
}
