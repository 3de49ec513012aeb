/*
 * Checks that the date-time helper formats with its own overriding patterns for a culture in its
 * table and with the culture's standard patterns otherwise. Each check runs on a fresh helper
 * built under the chosen culture, and the culture is restored afterwards.
 */
using System;
using System.Globalization;
using EventApp.Core.HelperClasses;
using Xunit;

namespace EventApp.Tests
{
    public class DateTimeStandardFormatsHelperTests
    {
        /// <summary>
        /// End falls on a later day but at an earlier clock time than Start, so the end-time output
        /// lists 14:30 before 09:00.
        /// </summary>
        static readonly DateTime Start = new DateTime(2024, 3, 5, 14, 30, 0);
        static readonly DateTime End = new DateTime(2024, 3, 7, 9, 0, 0);

        /// <summary>
        /// Runs check under culture with a freshly built helper (Instance keeps the first culture
        /// it saw). The patterns are static, so they are rebuilt for the original culture after.
        /// </summary>
        static void WithCulture(string name, Action<DateTimeStandardFormatsHelper> check)
        {
            var original = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo(name);
                // Passing true lets Activator call the helper's non-public constructor, so each
                // check gets a new instance built under the chosen culture.
                check((DateTimeStandardFormatsHelper)Activator.CreateInstance(typeof(DateTimeStandardFormatsHelper), true));
            }
            finally
            {
                CultureInfo.CurrentCulture = original;
                // The finally block runs after the culture is restored. The new instance is thrown
                // away; only the static patterns it rebuilds matter.
                Activator.CreateInstance(typeof(DateTimeStandardFormatsHelper), true);
            }
        }

        [Fact]
        public void CultureInTable_UsesTheOverriddenPatterns()
        {
            WithCulture("sv-SE", h =>
            {
                Assert.Equal("tisdag 5 mars 2024", h.GetProgramDetailStartDateTime(Start));
                Assert.Equal("5 mars - 7 mars 2024", h.GetEventListDateTime(Start, End));
                // With false, the start and end times are joined by " - "; with true, only the
                // start time comes back.
                Assert.Equal("14:30 - 09:00", h.GetProgramDetailEndDateTime(Start, End, false));
                Assert.Equal("14:30", h.GetProgramDetailEndDateTime(Start, End, true));
            });
        }

        [Fact]
        public void CultureOutsideTable_KeepsItsOwnPatterns()
        {
            WithCulture("de-DE", h =>
            {
                var f = CultureInfo.CurrentCulture.DateTimeFormat;
                // German is not overridden, so the output must match the culture's long date, and
                // its short date and short time joined by one space.
                Assert.Equal(Start.ToString(f.LongDatePattern), h.GetProgramDetailStartDateTime(Start));
                Assert.Equal(Start.ToString(f.ShortDatePattern) + " " + Start.ToString(f.ShortTimePattern), h.GetChatMainItemDateTime(Start));
            });
        }
    }
}
