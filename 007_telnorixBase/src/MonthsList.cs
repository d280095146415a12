/*
 * Months numbered 1 to 12 to match DateTime.Month, plus AllMonths at 0; each member carries a
 * Description key string rather than display text.
 */
using System.ComponentModel;

namespace telnorix.Base
{
    public enum MonthsList
    {
        [Description("MonthsEnum_All")]
        AllMonths = 0,
        [Description("MonthsEnum_Jan")]
        January = 1,
        [Description("MonthsEnum_Feb")]
        February = 2,
        [Description("MonthsEnum_Mar")]
        March = 3,
        [Description("MonthsEnum_Apr")]
        April = 4,
        [Description("MonthsEnum_May")]
        May = 5,
        [Description("MonthsEnum_Jun")]
        June = 6,
        [Description("MonthsEnum_Jul")]
        July = 7,
        [Description("MonthsEnum_Aug")]
        August = 8,
        [Description("MonthsEnum_Sep")]
        September = 9,
        [Description("MonthsEnum_Oct")]
        October = 10,
        [Description("MonthsEnum_Nov")]
        November = 11,
        [Description("MonthsEnum_Dec")]
        December = 12,
    }
}
