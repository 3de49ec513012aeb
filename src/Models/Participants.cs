/*
 * One participant of an event, with contact details. ParticipantFragment shows Note, and falls
 * back to Notes when Note is blank.
 */
namespace EventApp.Models
{
    public class Participants
    {
        public int ParticipantId { get; set; }
        public int eventId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Title { get; set; }
        public string Company { get; set; }
        public string IconUrl { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string Note { get; set; }
        public string Notes { get; set; }
    }
}
