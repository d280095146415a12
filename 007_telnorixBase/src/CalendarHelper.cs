using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Text;

namespace telnorix.Base
{
    public class CalendarHelper
    {
        #region WPF Support
        /// <summary>
        /// Get the List of Months in the current culture thread language
        /// </summary>
        /// <returns>List of Months</returns>
        public static IEnumerable<string> GetMonthNamesList()
        {
            var dateFormat = DateTimeFormatInfo.GetInstance(Thread.CurrentThread.CurrentUICulture);
            return dateFormat.MonthGenitiveNames.AsEnumerable();
        }
        
        /// <summary>
        /// Get the list of Days in the current culture thread language
        /// </summary>
        /// <returns>List of Days</returns>
        public static IEnumerable<string> GetDayNamesList()
        {
            var dateFormat = DateTimeFormatInfo.GetInstance(Thread.CurrentThread.CurrentUICulture);
            return dateFormat.DayNames.AsEnumerable();
        }

        /// <summary>
        /// Get the List of Abbreviate Months in the current culture thread language
        /// </summary>
        /// <returns>List of Months</returns>
        public static IEnumerable<string> GetAbbreviateMonthNamesList()
        {
            var dateFormat = DateTimeFormatInfo.GetInstance(Thread.CurrentThread.CurrentUICulture);
            return dateFormat.AbbreviatedMonthNames.AsEnumerable();
        }
        
        /// <summary>
        /// Get the list of Abbreviate Days in the current culture thread language
        /// </summary>
        /// <returns>List of Abbreviate Days</returns>
        public static IEnumerable<string> GetAbbreviateDayNamesList()
        {
            var dateFormat = DateTimeFormatInfo.GetInstance(Thread.CurrentThread.CurrentUICulture);
            return dateFormat.AbbreviatedDayNames.AsEnumerable();
        }
        
        #endregion
        
        /// <summary>
        /// Get the Last Day of the given year, month
        /// </summary>
        /// <param name="year">Year</param>
        /// <param name="month">Month [1-12]</param>
        /// <param name="useSeconds">Flag to set the time to 23:59:59 instead of 23:59:00</param>
        /// <returns>DateTime object [Minute precision]</returns>
        public static DateTime GetLastDayOfMonth(int year, int month, bool useSeconds)
        {
            return new DateTime(year, month, 1).GetLastDayOfMonth(useSeconds);
        }

        /// <summary>
        /// Get the Last Day of the given year, month
        /// </summary>
        /// <param name="year">Year</param>
        /// <param name="month">Month [1-12]</param>
        /// <returns>DateTime object [Minute precision]</returns>
        public static DateTime GetLastDayOfMonth(int year, int month)
        {
            return GetLastDayOfMonth(year, month, false);
        }

        /// <summary>
        /// Format the given DateTime object to a SQL DateTime string
        /// </summary>
        /// <param name="d">DateTime to format</param>
        /// <returns>String</returns>
        public static string FormatForSql(DateTime d)
        {
            return String.Format("{0:yyyy-MM-dd HH:mm:ss}", d);
        }
        
        /// <summary>
        /// Get the First and Last Week of the Month
        /// </summary>
        /// <param name="year">Year</param>
        /// <param name="month">Month</param>
        /// <param name="firstWeek">First Week</param>
        /// <param name="lastWeek">Last Week</param>
        public static void GetWeeksRangeFilter(int year, int month, out int firstWeek, out int lastWeek)
        {
            DateTime firstWeekDate = new DateTime(year, month, 1);
            DateTime lastWeekDate = new DateTime(year, month, DateTime.DaysInMonth(year, month));
            
            firstWeek = firstWeekDate.WeekNumber();
            lastWeek = lastWeekDate.WeekNumber();
        }
        
        public static void GetWeeksRangeFilter(int year, int month, out string firstWeekFilter, out string lastWeekFilter)
        {
            int firstWeek;
            int lastWeek;
            GetWeeksRangeFilter(year, month, out firstWeek, out lastWeek);
            firstWeekFilter = String.Format("{0}/{1}", year, firstWeek.ToString().PadLeft(2, '0'));
            lastWeekFilter = String.Format("{0}/{1}", year, lastWeek.ToString().PadLeft(2, '0'));
        }

        /// <summary>
        /// Get the List of Weeks from the given Year and Month in the format '08/2010', used to filter in SQL queries
        /// </summary>
        /// <param name="year">Year</param>
        /// <param name="month">Month</param>
        /// <returns>List of Weeks in quoted strings ready to filter a SQL column</returns>
        public static string GetWeeksRangeFilter(int year, int month)
        {
            StringBuilder weekList = new StringBuilder();
            string splitter = String.Empty;
            
            int firstWeek;
            int lastWeek;
            GetWeeksRangeFilter(year, month, out firstWeek, out lastWeek);
            
            if (firstWeek > lastWeek)
            {
                // the month's first days lie in the last week of the year before, or its last days in week 1 of the next year //
                if (month == 12)
                    lastWeek = WeeksInYear(year);
                else
                    firstWeek = 1;
            }
                
            for (int week = firstWeek; week <= lastWeek; week++)
            {
                string weekFilter = String.Format("'{0}/{1}'", week.ToString().PadLeft(2, '0'), year);
                weekList.Append(splitter).Append(weekFilter);
                splitter = ",";
            }
            
            return weekList.ToString();
        }
        
        /// <summary>
        /// Get the Max Week number to use ISO 8601 rules of the given year
        /// </summary>
        /// <param name="year">Year</param>
        /// <returns>Int</returns>
        public static int WeeksInYear(int year)
        {
            GregorianCalendar cal = new GregorianCalendar(GregorianCalendarTypes.Localized);
            return cal.GetWeekOfYear(new DateTime(year, 12, 28), CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
        }

        /// <summary>
        /// Return the First and Last day of the Month, filling time of the first day to 0 and last to 23:59:59
        /// </summary>
        public static void CalculateStartEndDate(int year, int month, out DateTime start, out DateTime end)
        {
            start = new DateTime(year, month, 1, 0, 0, 0);
            end = GetLastDayOfMonth(year, month, true);
        }

        /// <summary>
        /// Check whether the given Start and End Dates fall in the normal range of a Month, e.g start=01/01/2010 00:00 and end=31/01/2010 23:59 --> returns true
        /// </summary>
        public static bool IsFullMonth(DateTime StartDate, DateTime EndDate)
        {
            if (StartDate.Day == 1 && EndDate.Date == StartDate.GetLastDayOfMonth().Date)
                return true;
            return false;
        }

        /// <summary>
        /// Set the Time to 00:00:00 to the given date
        /// </summary>
        public static DateTime PrepareStartDate(DateTime date)
        {
            return date.Date;
        }

        /// <summary>
        /// Set the Time to 23:59:00 to the given date. If the given date is MaxValue return MaxValue
        /// </summary>
        public static DateTime PrepareEndDate(DateTime date)
        {
            if (date == DateTime.MaxValue)
                return date;
                
            return PrepareStartDate(date).AddDays(1).AddMinutes(-1);

        }
    }
}
