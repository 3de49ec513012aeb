using System.Collections.Generic;

namespace EventApp
{
    /// <summary>
    /// The event's segment questions for the participant, as the server sends them, with the saved answers
    /// filled in.
    /// </summary>
    public class ParticipantSegment
    {
        public string Title { get; set; }
        public string Introduction { get; set; }
        public List<SegmentQuestion> Segments { get; set; } = new List<SegmentQuestion>();
    }
}
