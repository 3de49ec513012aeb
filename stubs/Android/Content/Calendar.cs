// Stand-in for Android.Provider.CalendarContract: the names of the calendar's insert intent.
namespace Android.Provider
{
    public static partial class CalendarContract
    {
        public const string ExtraEventBeginTime = "beginTime";
        public const string ExtraEventEndTime = "endTime";

        public static partial class Events
        {
            public static Android.Net.Uri ContentUri => Android.Net.Uri.Parse("content://com.android.calendar/events");
        }

        public static partial class EventsColumns
        {
            public const string Title = "title";
            public const string Description = "description";
            public const string EventLocation = "eventLocation";
        }
    }
}
