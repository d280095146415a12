using System;
using System.ComponentModel;

namespace telnorix.Base
{
    /// <summary>
    /// Enum type used to decide what type of DateRange to use in a datetime filter 
    /// </summary>
	public enum DateRanges
	{
		[Description("DateRange_Any")] AnyDate = 0,
		[Description("DateRange_Before")] BeforeDate = 1,
		[Description("DateRange_After")] AfterDate = 2,
		[Description("DateRange_Between")] BetweenDates = 3,
    }
}
