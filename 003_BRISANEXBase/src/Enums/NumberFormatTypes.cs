using System.ComponentModel;

namespace BRISANEX.Base.Enums
{
    /// <summary>
    /// OPT_ACC_LOCAL_NUMBER_FORMAT values: group and decimal separators, shown as a sample.
    /// </summary>
    public enum NumberFormatTypes
    {
        [Description("1,234.56")]
        CommaDot = 1,
        [Description("1.234,56")]
        DotComma = 2,
        [Description("1 234,56")]
        SpaceComma = 3,
        [Description("1'234.56")]
        ApostropheDot = 4
    }
}
