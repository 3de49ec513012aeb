/*
 * Opens the device calendar's insert screen, prefilled with a session's title, description,
 * location and times. The stored times are read as wall-clock times in the event's zone and
 * converted to epoch milliseconds.
 */
using System;
using Android.App;
using Android.Content;
using Android.Provider;
using EventApp.Models;

namespace EventApp.HelperClasses
{
    public static class AddtoCalendar
    {
        /// <summary>Hands the session to the device's calendar app as a new event, at its time in the event's zone.</summary>
        public static void AddEventoCalendar(Activity activity, Programs program)
        {
            var ianaName = SQLClient.getInstance().GetItemFromMenuEventList(program.eventId)?.TimeZoneIanaName;
            // With no stored event or no zone name, the device's zone is used; a zone id the
            // system does not know makes FindSystemTimeZoneById throw.
            var zone = string.IsNullOrEmpty(ianaName) ? TimeZoneInfo.Local : TimeZoneInfo.FindSystemTimeZoneById(ianaName);
            var intent = new Intent(Intent.ActionInsert);
            intent.SetData(CalendarContract.Events.ContentUri);
            intent.PutExtra(CalendarContract.EventsColumns.Title, program.Title);
            intent.PutExtra(CalendarContract.EventsColumns.Description, program.Description);
            intent.PutExtra(CalendarContract.EventsColumns.EventLocation, program.Location);
            intent.PutExtra(CalendarContract.ExtraEventBeginTime, ToMillis(program.StartDate, zone));
            intent.PutExtra(CalendarContract.ExtraEventEndTime, ToMillis(program.EndDate, zone));
            activity.StartActivity(intent);
        }

        static long ToMillis(DateTime time, TimeZoneInfo zone)
        {
            // Clearing the kind stops DateTimeOffset from rejecting a Local or Utc time whose
            // offset differs, and makes GetUtcOffset read it as a time in the zone itself;
            // example: 10:00 in a zone at +02:00 gives 08:00 UTC in milliseconds.
            time = DateTime.SpecifyKind(time, DateTimeKind.Unspecified);
            return new DateTimeOffset(time, zone.GetUtcOffset(time)).ToUnixTimeMilliseconds();
        }
    }
}
