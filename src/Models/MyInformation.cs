/*
 * One key and its value from a participant's information within one event.
 */
namespace EventApp.Models
{
    public class MyInformation
    {
        public int Id { get; set; }
        public int participantId { get; set; }
        public int eventId { get; set; }
        public string KeyInformation { get; set; }
        public string KeyValue { get; set; }
    }
}
