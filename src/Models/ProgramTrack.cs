namespace EventApp.Models
{
    public class ProgramTrack
    {
        public int eventId { get; set; }
        /// <summary>
        /// The track name, as in Programs.Track.
        /// </summary>
        public string Track { get; set; }
        public string TrackColor { get; set; }
    }
}
