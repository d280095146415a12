using System;
using System.Globalization;

namespace telnorix.Base
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Last day of the month of the given date at 23:59:00, or 23:59:59 with useSeconds
        /// </summary>
        public static DateTime GetLastDayOfMonth(this DateTime date, bool useSeconds = false)
        {
            DateTime lastDay = new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month));
            return lastDay.AddHours(23).AddMinutes(59).AddSeconds(useSeconds ? 59 : 0);
        }

        /// <summary>
        /// ISO 8601 week of the year, by the rules of CalendarHelper.WeeksInYear (first four-day week, Monday)
        /// </summary>
        public static int WeekNumber(this DateTime date)
        {
            GregorianCalendar cal = new GregorianCalendar(GregorianCalendarTypes.Localized);
            // Monday to Wednesday share their ISO week with the Thursday after them
            DayOfWeek day = cal.GetDayOfWeek(date);
            if (day >= DayOfWeek.Monday && day <= DayOfWeek.Wednesday)
                date = date.AddDays(3);
            return cal.GetWeekOfYear(date, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
        }
    }
}
