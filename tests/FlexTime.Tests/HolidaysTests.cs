/*
 * Checks the generator of Swedish eves and holidays for whole years, and that the example program
 * prints one year's days.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using FlexTime.Holidays;
using Xunit;

namespace FlexTime.Tests
{
    public class HolidaysTests
    {
        /// <summary>
        /// Each row gives a year's Good Friday, Midsummer Day, All Saints' Day and Ascension Day.
        /// The two years put these movable days on different dates.
        /// </summary>
        [Theory]
        [InlineData(2024, "2024-03-29", "2024-06-22", "2024-11-02", "2024-05-09")]
        [InlineData(2026, "2026-04-03", "2026-06-20", "2026-10-31", "2026-05-14")]
        public void EvesAndHolidaysOfAYear(int year, string goodFriday, string midsummerDay, string allSaints, string ascension)
        {
            List<SpcDay> days = new List<SpcDay>();
            // days is filled in place for the given year, and must end with exactly 24 entries.
            AHGen.GetEveAndHoliday(ref days, year);

            Assert.Equal(24, days.Count);
            Func<string, SpcDay> at = d => days.Single(x => x.Day == DateTime.Parse(d));
            Assert.Equal(DayType.HELGDAG, at(goodFriday).Type);
            Assert.Equal(DayType.HELGDAG, at(midsummerDay).Type);
            // Midsummer Eve is the day before Midsummer Day and counts as an eve, not a holiday.
            Assert.Equal(DayType.AFTON, at(DateTime.Parse(midsummerDay).AddDays(-1).ToString("yyyy-MM-dd")).Type);
            Assert.Equal(DayType.HELGDAG, at(allSaints).Type);
            Assert.Equal(DayType.HELGDAG, at(ascension).Type);
            Assert.Equal(DayType.AFTON, at(year + "-12-24").Type);
            Assert.Equal(DayType.HELGDAG, at(year + "-01-01").Type);
        }

        [Fact]
        public void ExamplePrintsTheYearsDays()
        {
            // The path walks five folders up from the test's output folder to the
            // FlexTime.Holidays example build. The exe runs under mono with the year as its only
            // argument.
            string exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../FlexTime.Holidays/example/bin/Debug/net48/Example.exe"));
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\" 2026") { RedirectStandardOutput = true, UseShellExecute = false };
            using (Process process = Process.Start(info))
            {
                // Output is read to the end before WaitForExit, so a full pipe cannot stall the
                // child. Empty lines are dropped, leaving one line per day.
                string[] lines = process.StandardOutput.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                process.WaitForExit();
                Assert.Equal(24, lines.Length);
                // 2026-04-05 is Easter Day and must print as HELGDAG.
                Assert.Contains("HELGDAG", lines.Single(l => l.StartsWith("2026-04-05")));
            }
        }
    }
}
