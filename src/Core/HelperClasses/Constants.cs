/*
 * Formats DateTime values as display strings for program, event, chat and notes screens, using
 * patterns read once from the current culture. A lazily created singleton reads the culture's date
 * patterns in its private constructor. For a few culture names it then replaces the full, long and
 * month-day patterns with fixed strings, while the short date and short time patterns always come
 * from the culture. Each Get method formats with one of the stored patterns, often after trimming
 * it with string Replace calls, so every caller sees the same culture snapshot.
 */
using System;
using System.Collections.Generic;


using System.Globalization;


namespace EventApp.Core.HelperClasses
{
    /// <summary>
    /// Holds a token type and an access token as plain settable strings; nothing here checks or
    /// fills them.
    /// </summary>
    public class GoogleOAuthToken
    {
        // [String] (Required) Set this to "Basic": Open ID Connect
        // specification defines more Token Types, but Google only handles
        // bearer tokens.
        public string TokenType { get; set; }

        // [String] (Required) Access token:
        public string AccessToken { get; set; }
    }

    public class DateTimeStandardFormatsHelper
    {
        /// <summary>
        /// The culture captured when the singleton is built; later changes to
        /// CultureInfo.CurrentCulture are not seen by this instance.
        /// </summary>
        private CultureInfo currCult;

        /// <summary>
        /// These are static but written only by the private constructor, which runs once through
        /// Instance, so the patterns stay fixed for the rest of the process.
        /// </summary>
        private static String fullDateTimePattern;
        private static String longDatePattern;
        private static String monthDayPattern;
        private static String shortTimePattern;
        private static String shortDatePattern;

        private static DateTimeStandardFormatsHelper instance;
        public static DateTimeStandardFormatsHelper Instance
        {
            get
            {
                // The instance is created on first access, so the culture in effect at that moment
                // is the one every later call formats with.
                if (instance == null)
                {
                    instance = new DateTimeStandardFormatsHelper();
                }
                return instance;
            }
        }

        private DateTimeStandardFormatsHelper()
        {
            currCult = CultureInfo.CurrentCulture;

            // The formatting changes between .net Core 2 and 3 and I haven't found a setting that does it correctly - so hard coding
            // All formats with 12 hour format replace : with . for 24 hour formats
            // Cultures can be found here: https://support.microsoft.com/en-gb/office/language-country-region-codes-a7d192a9-0acc-4ef3-af66-0f5ee669f08a
            var netCore3DatePatternOverride = new Dictionary<String, NetCore3DatePatternOverride>();
            // Keys are lower-case culture names because the lookup below lowercases currCult.Name,
            // so a key with capitals would never match. Each entry replaces only the full, long
            // and month-day patterns.
            netCore3DatePatternOverride.Add("sv-se", new NetCore3DatePatternOverride { FullDateTimePattern = "dddd d MMMM yyyy HH:mm:ss", LongDatePattern = "dddd d MMMM yyyy", MonthDayPattern = "d MMMM" });
            netCore3DatePatternOverride.Add("da-dk", new NetCore3DatePatternOverride { FullDateTimePattern = "dddd d MMMM yyyy HH.mm.ss", LongDatePattern = "dddd d MMMM yyyy", MonthDayPattern = "d MMMM" });

            netCore3DatePatternOverride.Add("en-ca", new NetCore3DatePatternOverride { FullDateTimePattern = "dddd, MMMM d, yyyy h:mm:ss tt", LongDatePattern = "dddd, MMMM d, yyyy", MonthDayPattern = "MMMM d" });
            netCore3DatePatternOverride.Add("fr-ca", new NetCore3DatePatternOverride { FullDateTimePattern = "dddd d MMMM yyyy HH:mm:ss", LongDatePattern = "dddd d MMMM yyyy", MonthDayPattern = "d MMMM" });

            // Indian formats for Netcore 3 differs slightly from 2. en-in uses Indian number system and hi-in uses English Calendar.
            // It's the same in 2 but have to put the missing ',' after day of week for 3. Meaning the outcome should be identical in all devices
            netCore3DatePatternOverride.Add("en-in", new NetCore3DatePatternOverride { FullDateTimePattern = "dddd, d MMMM, yyyy h:mm:ss tt", LongDatePattern = "dddd, d MMMM, yyyy", MonthDayPattern = "d MMMM" });
            netCore3DatePatternOverride.Add("hi-in", new NetCore3DatePatternOverride { FullDateTimePattern = "dddd, d MMMM, yyyy h:mm:ss tt", LongDatePattern = "dddd, d MMMM, yyyy", MonthDayPattern = "d MMMM" });

            netCore3DatePatternOverride.Add("en-uk", new NetCore3DatePatternOverride { FullDateTimePattern = "dddd, MMMM d, yyyy HH:mm:ss", LongDatePattern = "dddd, MMMM d, yyyy", MonthDayPattern = "d MMMM" });
            netCore3DatePatternOverride.Add("en-gb", new NetCore3DatePatternOverride { FullDateTimePattern = "dddd, MMMM d, yyyy HH:mm:ss", LongDatePattern = "dddd, MMMM d, yyyy", MonthDayPattern = "d MMMM" });

            // Culture defaults are read first. Any culture without an override entry, and the
            // short time and short date patterns of every culture, therefore keep their culture
            // values.
            fullDateTimePattern = currCult.DateTimeFormat.FullDateTimePattern;
            longDatePattern = currCult.DateTimeFormat.LongDatePattern;
            monthDayPattern = currCult.DateTimeFormat.MonthDayPattern;
            shortTimePattern = currCult.DateTimeFormat.ShortTimePattern;
            shortDatePattern = currCult.DateTimeFormat.ShortDatePattern;

            // Example: culture "en-GB" lowercases to "en-gb", which matches, so longDatePattern
            // becomes "dddd, MMMM d, yyyy" and monthDayPattern becomes "d MMMM". With "de-DE"
            // nothing matches and all five culture patterns stay.
            if (netCore3DatePatternOverride.ContainsKey(currCult.Name.ToLower()))
            {
                fullDateTimePattern = netCore3DatePatternOverride[currCult.Name.ToLower()].FullDateTimePattern;
                longDatePattern = netCore3DatePatternOverride[currCult.Name.ToLower()].LongDatePattern;
                monthDayPattern = netCore3DatePatternOverride[currCult.Name.ToLower()].MonthDayPattern;
            }
        }

        public String GetProgramDetailStartDateTime(DateTime startTime)
        {
            return startTime.ToString(longDatePattern);
        }

        /// <summary>
        /// Despite the parameter names, the result starts with the start time. With pattern
        /// "HH:mm", 9:00 and 10:30 give "09:00 - 10:30", or just "09:00" when
        /// hideProgramEndTimeDuration is true.
        /// </summary>
        public String GetProgramDetailEndDateTime(DateTime startTime, DateTime endTime, bool hideProgramEndTimeDuration)
        {
            return startTime.ToString(shortTimePattern) + (!hideProgramEndTimeDuration ? " - " + endTime.ToString(shortTimePattern) : string.Empty);
        }

        public String GetProgramListDateHeader(DateTime startTime)
        {
            // Swapping "MMMM" for "MMM" turns the full month name into its abbreviation. With
            // pattern "dddd, MMMM d, yyyy", 5 March 2024 becomes "Tuesday, Mar 5, 2024".
            return startTime.ToString(longDatePattern.Replace("MMMM", "MMM"));
        }

        public String GetProgramListTime(DateTime startTime)
        {
            return startTime.ToString(shortTimePattern);
        }

        public String GetEventListDateTime(DateTime startTime, DateTime endTime)
        {
            // The end date uses the long pattern without the weekday. "dddd," is removed before
            // "dddd" so its comma goes with it, and Trim drops the leftover leading space. For
            // en-gb, 3 to 5 March 2024: start "d MMM" gives "3 Mar", end " MMM d, yyyy" gives "Mar
            // 5, 2024", so the result is "3 Mar - Mar 5, 2024".
            return (startTime.ToString(monthDayPattern.Replace("MMMM", "MMM")) + " - " + endTime.ToString(longDatePattern.Replace("dddd,", "").Replace("dddd", "").Replace("MMMM", "MMM")).Trim());
        }

        public String GetEventDetailDateTime(DateTime startTime, DateTime endTime)
        {
            // The start pattern is trimmed before formatting and the end string after formatting.
            // Both remove the space left where the weekday was, so the two halves have the same
            // shape.
            return (startTime.ToString(longDatePattern.Replace("dddd,", "").Replace("dddd", "").Replace("MMMM", "MMM").Trim()) +
                " - " + endTime.ToString(longDatePattern.Replace("dddd,", "").Replace("dddd", "").Replace("MMMM", "MMM")).Trim());
        }

        public String GetEventMenuMultiDayeDateTime(DateTime startTime, DateTime endTime)
        {
            // Builds the same string as GetEventListDateTime for the same inputs.
            return (startTime.ToString(monthDayPattern.Replace("MMMM", "MMM")) + " - " + endTime.ToString(longDatePattern.Replace("dddd,", "").Replace("dddd", "").Replace("MMMM", "MMM")).Trim());
        }

        public String GetEventMenuSameDayDateTime(DateTime startTime)
        {
            // Uses the weekday-free, abbreviated-month form that the multi-day methods use for
            // their end date, here for a single day.
            return startTime.ToString(longDatePattern.Replace("dddd,", "").Replace("dddd", "").Replace("MMMM", "MMM")).Trim();
        }

        public String GetChatDateHeader(DateTime startTime)
        {
            return startTime.ToString(longDatePattern.Replace("MMMM", "MMM"));
        }

        public String GetChatBubbleTime(DateTime startTime)
        {
            return startTime.ToString(shortTimePattern);
        }

        public String GetChatMainItemDateTime(DateTime startTime)
        {
            // Joins short date and short time with one space, so the order and separators within
            // each part follow the culture.
            return startTime.ToString(shortDatePattern) + " " + startTime.ToString(shortTimePattern);
        }

        public String GetNotesListDate(DateTime startTime)
        {
            return startTime.ToString(shortDatePattern);
        }

        public String GetNotesListTime(DateTime startTime)
        {
            return startTime.ToString(shortTimePattern);
        }

        public String GetNotesDetailDateTime(DateTime startTime)
        {
            // Unlike the list and header methods, this keeps the full long pattern, with weekday
            // and full month name, and then adds the short time.
            return startTime.ToString(longDatePattern) + " " + startTime.ToString(shortTimePattern);
        }

        /// <summary>
        /// Holds the per-culture replacements for the three patterns the constructor overrides. It
        /// has no short date or short time fields, so those cannot be overridden through this type.
        /// </summary>
        public class NetCore3DatePatternOverride
        {
            public string FullDateTimePattern { get; set; }
            public string LongDatePattern { get; set; }
            public string MonthDayPattern { get; set; }
        }
    }
}
