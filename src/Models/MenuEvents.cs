/*
 * Per-event menu settings: whether the programme is on, and the event's IANA time zone.
 */
namespace EventApp.Models
{
    public class MenuEvents
    {
        public int eventId { get; set; }
        public bool EnableProgram { get; set; }
        public string TimeZoneIanaName { get; set; }
        public string TimeZoneIanaDisplayName { get; set; }
    }
}
