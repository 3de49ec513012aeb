using System;

namespace EventApp.HelperClasses
{
    /// <summary>The event's time zone (an IANA name) against the device's.</summary>
    public static class TimeZoneHelper
    {
        /// <summary>True when the event keeps the device's time, or names no zone.</summary>
        public static bool IsEqualsToLocalTimeZone(int eventId)
        {
            var ianaName = SQLClient.getInstance().GetItemFromMenuEventList(eventId)?.TimeZoneIanaName;
            return string.IsNullOrEmpty(ianaName) || TimeZoneInfo.FindSystemTimeZoneById(ianaName).HasSameRules(TimeZoneInfo.Local);
        }

        public static bool HasTimeZoneAssigned(int eventId)
        {
            return !string.IsNullOrEmpty(SQLClient.getInstance().GetItemFromMenuEventList(eventId)?.TimeZoneIanaName);
        }

        /// <summary>The device's time at the moment the event's zone shows eventTime.</summary>
        public static DateTime GetLocalDateTime(DateTime eventTime, string ianaName)
        {
            if (string.IsNullOrEmpty(ianaName))
                return eventTime;
            return TimeZoneInfo.ConvertTime(DateTime.SpecifyKind(eventTime, DateTimeKind.Unspecified), TimeZoneInfo.FindSystemTimeZoneById(ianaName), TimeZoneInfo.Local);
        }
    }
}
