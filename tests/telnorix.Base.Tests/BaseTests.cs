/*
 * xUnit tests that pin down the behaviour of the telnorix.Base helpers: calendar arithmetic,
 * byte/hex conversion, sorting by property name, localized file and report names, translation
 * lookup, assembly info, the shared Unity container and the IsEmpty extension. The three
 * ILocalizableResource classes at the top are the data the translation test reads: one tied to
 * this test assembly and two marked as fallback containers. WithUICulture sets the thread's UI
 * culture for the tests that depend on it and always puts the old culture back. The Unity test
 * registers CommonStrings into the static container that UnityHelper.Container returns on every
 * access.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Practices.Unity;
using telnorix.Base.Helpers;
using telnorix.Base.Interfaces;
using Xunit;

namespace telnorix.Base.Tests
{
    // Strings of this test assembly
    public class TestStrings : ILocalizableResource
    {
        /// <summary>
        /// Answers only "HELLO", with "Hallo" when the culture's two-letter language is "de" and
        /// "Hello" otherwise, so InvariantCulture gets "Hello". It returns null for any other ID
        /// and throws for "BROKEN", which lets the test check that a throwing resource still yields
        /// a missing-translation result.
        /// </summary>
        public string GetLocalizedString(string stringID, CultureInfo culture)
        {
            if (stringID == "BROKEN")
                throw new InvalidOperationException("broken resource");
            return stringID == "HELLO" ? (culture.TwoLetterISOLanguageName == "de" ? "Hallo" : "Hello") : null;
        }
        public Assembly HostAssembly { get { return typeof(TestStrings).Assembly; } }
        /// <summary>
        /// Not a fallback container, so the translation test expects it to answer only lookups
        /// keyed to this assembly, such as typeof(BaseTests) or a Row instance.
        /// </summary>
        public bool FallbackContainer { get { return false; } }
    }

    // Two fallback containers: the first knows nothing, the second the common strings
    public class EmptyFallbackStrings : ILocalizableResource
    {
        /// <summary>
        /// Always returns null; the translation test expects the "OK" lookup to pass over it and
        /// reach CommonStrings.
        /// </summary>
        public string GetLocalizedString(string stringID, CultureInfo culture) { return null; }
        public Assembly HostAssembly { get { return typeof(CalendarHelper).Assembly; } }
        public bool FallbackContainer { get { return true; } }
    }

    /// <summary>
    /// Answers only "OK", with "OK!". The Unity test also registers this class as the
    /// ILocalizableResource implementation.
    /// </summary>
    public class CommonStrings : ILocalizableResource
    {
        public string GetLocalizedString(string stringID, CultureInfo culture) { return stringID == "OK" ? "OK!" : null; }
        public Assembly HostAssembly { get { return typeof(CalendarHelper).Assembly; } }
        public bool FallbackContainer { get { return true; } }
    }

    /// <summary>
    /// Sort target: Number is comparable, while Tag holds plain objects, strings or null to
    /// exercise sorting on mixed and null values.
    /// </summary>
    public class Row
    {
        public int Number { get; set; }
        public object Tag { get; set; }
    }

    public class BaseTests
    {
        static readonly CultureInfo German = new CultureInfo("de-DE");

        /// <summary>
        /// The finally block restores the culture even when an assertion inside the action throws,
        /// so later tests on the same thread do not run in German.
        /// </summary>
        static void WithUICulture(CultureInfo culture, Action action)
        {
            CultureInfo old = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = culture;
            try { action(); }
            finally { Thread.CurrentThread.CurrentUICulture = old; }
        }

        [Fact]
        public void CalendarNamesFollowUICulture()
        {
            WithUICulture(German, () =>
            {
                // Index 0 of the day list is Sunday, as in .NET's DayNames, so the German list
                // starts with "Sonntag".
                Assert.Equal("Januar", CalendarHelper.GetMonthNamesList().First());
                Assert.Equal("Sonntag", CalendarHelper.GetDayNamesList().First());
                Assert.StartsWith("Dez", CalendarHelper.GetAbbreviateMonthNamesList().ElementAt(11));
                Assert.Equal(7, CalendarHelper.GetAbbreviateDayNamesList().Count());
            });
        }

        [Fact]
        public void CalendarMonthBounds()
        {
            // 2012 is a leap year, so February ends on the 29th. Without the flag the time is
            // 23:59:00; passing true gives 23:59:59.
            Assert.Equal(new DateTime(2012, 2, 29, 23, 59, 0), CalendarHelper.GetLastDayOfMonth(2012, 2));
            Assert.Equal(new DateTime(2013, 2, 28, 23, 59, 59), CalendarHelper.GetLastDayOfMonth(2013, 2, true));
            CalendarHelper.CalculateStartEndDate(2010, 12, out DateTime start, out DateTime end);
            Assert.Equal(new DateTime(2010, 12, 1), start);
            Assert.Equal(new DateTime(2010, 12, 31, 23, 59, 59), end);
            Assert.True(CalendarHelper.IsFullMonth(start, end));
            // IsFullMonth must fail when either bound is moved by one day.
            Assert.False(CalendarHelper.IsFullMonth(start.AddDays(1), end));
            Assert.False(CalendarHelper.IsFullMonth(start, end.AddDays(-1)));
            // Expected format is "yyyy-MM-dd HH:mm:ss" on a 24-hour clock.
            Assert.Equal("2010-12-31 23:59:59", CalendarHelper.FormatForSql(end));
        }

        [Fact]
        public void CalendarWeeks()
        {
            // 1 Jan 2010 lies in the last week of 2009: the list starts at week 1
            Assert.Equal("'01/2010','02/2010','03/2010','04/2010'", CalendarHelper.GetWeeksRangeFilter(2010, 1));
            // The second argument is a month. March 2010 runs from Monday 1 March (ISO week 9) to
            // Wednesday 31 March (week 13), so the int overload gives 9 and 13.
            CalendarHelper.GetWeeksRangeFilter(2010, 3, out int first, out int last);
            Assert.Equal(new[] { 9, 13 }, new[] { first, last });
            // The string overload gives "year/week" with a two-digit week, the reverse of the
            // 'week/year' entries in the list filter.
            CalendarHelper.GetWeeksRangeFilter(2010, 3, out string firstFilter, out string lastFilter);
            Assert.Equal(new[] { "2010/09", "2010/13" }, new[] { firstFilter, lastFilter });
            // 2009 begins on a Thursday, so it has 53 ISO weeks; 2010 has 52.
            Assert.Equal(53, CalendarHelper.WeeksInYear(2009));
            Assert.Equal(52, CalendarHelper.WeeksInYear(2010));
            // 31 Dec 2019 lies in week 1 of 2020: the list ends at the year's last week
            Assert.Equal("'48/2019','49/2019','50/2019','51/2019','52/2019'", CalendarHelper.GetWeeksRangeFilter(2019, 12));
        }

        [Fact]
        public void CalendarPreparesFilterDates()
        {
            DateTime noon = new DateTime(2011, 5, 6, 12, 30, 0);
            // The start date is cut to midnight and the end date is set to 23:59:00 on the same
            // day. MaxValue comes back unchanged instead of being moved.
            Assert.Equal(new DateTime(2011, 5, 6), CalendarHelper.PrepareStartDate(noon));
            Assert.Equal(new DateTime(2011, 5, 6, 23, 59, 0), CalendarHelper.PrepareEndDate(noon));
            Assert.Equal(DateTime.MaxValue, CalendarHelper.PrepareEndDate(DateTime.MaxValue));
        }

        [Fact]
        public void ConvertsStringsBytesAndHex()
        {
            // "Grüße" is encoded as UTF-8: ü and ß each take two bytes, giving seven bytes and 14
            // uppercase hex digits with no separators.
            byte[] bytes = ConversionHelper.StringToByteArray("Grüße");
            string hex = ConversionHelper.ByteArrayToHexString(bytes);
            Assert.Equal("4772C3BCC39F65", hex);
            Assert.Equal("Grüße", ConversionHelper.ByteArrayToString(ConversionHelper.HexStringToByteArray(hex)));
        }

        [Fact]
        public void SortsListsAndQueryables()
        {
            var rows = new[] { new Row { Number = 2, Tag = new object() }, new Row { Number = 3 }, new Row { Number = 1 } };
            Assert.Equal(new[] { 1, 2, 3 }, rows.SortList("Number", ListSortDirection.Ascending).Select(r => r.Number));
            Assert.Equal(new[] { 3, 2, 1 }, rows.SortList("Number", ListSortDirection.Descending).Select(r => r.Number));
            // Sorting on Tag, where one value is a bare object and the rest are null, must still
            // return all three rows.
            Assert.Equal(rows.Length, rows.SortList("Tag", ListSortDirection.Ascending).Count);
            // Number holds each row's index. Ascending order puts the three null tags first, and
            // descending order puts them last.
            var tagged = new[] { "c", null, "a", null, "b", "d", null }.Select((t, i) => new Row { Number = i, Tag = t }).ToList();
            Assert.Equal(new object[] { null, null, null, "a", "b", "c", "d" }, tagged.SortList("Tag", ListSortDirection.Ascending).Select(r => r.Tag));
            Assert.Equal(new object[] { "d", "c", "b", "a", null, null, null }, tagged.SortList("Tag", ListSortDirection.Descending).Select(r => r.Tag));
            // The IQueryable OrderBy overload takes the direction first and the property name
            // second.
            Assert.Equal(new[] { 1, 2, 3 }, rows.AsQueryable().OrderBy(ListSortDirection.Ascending, "Number").Select(r => r.Number));
            Assert.Equal(new[] { 3, 2, 1 }, rows.AsQueryable().OrderBy(ListSortDirection.Descending, "Number").Select(r => r.Number));
        }

        [Fact]
        public void LocalizedFileNameUsesUILanguage()
        {
            // The directory part is dropped, and "_de" is inserted before the extension of
            // "cfg/menu.xml".
            WithUICulture(German, () => Assert.Equal("menu_de.xml", LocalizationHelper.LocalizedFileName(Path.Combine("cfg", "menu.xml"))));
        }

        [Fact]
        public void TranslatesThroughServiceLocatedResources()
        {
            Assert.Equal("Hallo", TranslationHelper.GetTranslation("HELLO", German, typeof(BaseTests)));
            // Passing an object instead of a Type looks up the instance's type, and Row is in this
            // assembly.
            Assert.Equal("Hello", TranslationHelper.GetTranslation("HELLO", CultureInfo.InvariantCulture, new Row()));
            // not in the type's assembly: the fallback containers answer, the empty one is passed over
            Assert.Equal("OK!", TranslationHelper.GetTranslation("OK", typeof(BaseTests)));
            // With no type at all, the fallback containers still answer.
            Assert.Equal("OK!", TranslationHelper.GetTranslation("OK"));

            // A missing translation is returned as a marker text holding "<id> missing" and the
            // assembly's full name. IsTranslationMissing recognises that marker.
            string missing = TranslationHelper.GetTranslation("NOPE", typeof(BaseTests));
            Assert.True(TranslationHelper.IsTranslationMissing(missing));
            Assert.Contains("NOPE missing", missing);
            Assert.Contains(typeof(BaseTests).Assembly.FullName, missing);
            Assert.True(TranslationHelper.IsTranslationMissing(TranslationHelper.GetTranslation("BROKEN", typeof(BaseTests))));
            Assert.False(TranslationHelper.IsTranslationMissing("Hallo"));
        }

        [Fact]
        public void LocalizedReportNameFallsBackToEnglishThenRoot()
        {
            // A fresh GUID-named folder keeps test runs from seeing each other's report files.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "report_de.rpt"), "");
            Assert.Equal("report_de", TranslationHelper.GetLocalizedReportName("report.rpt", dir, "de"));
            // With no French file and no English file, the root name is returned without its
            // extension.
            Assert.Equal("report", TranslationHelper.GetLocalizedReportName("report.rpt", dir, "fr"));
            File.WriteAllText(Path.Combine(dir, "report_en.rpt"), "");
            // Once report_en.rpt exists, a request for French falls back to English before the
            // root name.
            Assert.Equal("report_en", TranslationHelper.GetLocalizedReportName("report.rpt", dir, "fr"));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void AssemblyHelperNamesAndVersions()
        {
            // AssemblyName gives the simple assembly name, and AssemblyVersion gives
            // Version.ToString().
            Assert.Equal("telnorix.Base", AssemblyHelper.AssemblyName(typeof(CalendarHelper)));
            Assert.Equal(typeof(CalendarHelper).Assembly.GetName().Version.ToString(), AssemblyHelper.AssemblyVersion(typeof(CalendarHelper)));
        }

        [Fact]
        public void UnityHelperKeepsOneContainer()
        {
            UnityContainer container = UnityHelper.Container;
            Assert.Same(container, UnityHelper.Container);
            // The container resolves IUnityContainer to itself, and types registered through this
            // reference are seen through UnityHelper.Container.
            Assert.Same(container, container.Resolve<IUnityContainer>());
            container.RegisterType<ILocalizableResource, CommonStrings>();
            Assert.IsType<CommonStrings>(UnityHelper.Container.Resolve<ILocalizableResource>());
        }

        [Fact]
        public void IsEmptyChecksNullAndEmpty()
        {
            Assert.True(((string)null).IsEmpty());
            Assert.True("".IsEmpty());
            // A single space does not count as empty; only null and "" do.
            Assert.False(" ".IsEmpty());
        }
    }
}
