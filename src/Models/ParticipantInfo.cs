namespace EventApp.Models
{
    /// <summary>
    /// The signed-in participant.
    /// </summary>
    public class ParticipantInfo
    {
        public int participantId { get; set; }
        /// <summary>
        /// Comma-separated groups, e.g. "A,B".
        /// </summary>
        public string ParticipantGroups { get; set; }
    }
}
