using System;
using SQLite;

namespace EventApp.Models
{
    public class Programs
    {
        /// <summary>
        /// Holds the same id as programItemId; ProgramTags.ProgramId joins on it.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }
        public int programItemId { get; set; }
        public int eventId { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Track name, "" for a session outside any track.
        /// </summary>
        public string Track { get; set; }
        public DateTime dateTime { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public bool HideEndTimeDuration { get; set; }
        public string MainMediaUrl { get; set; }
        public string Location { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Comma-separated groups that see the session; "" shows it to everyone.
        /// </summary>
        public string ParticipantGroups { get; set; }
        /// <summary>
        /// 0 when the session is not one of the participant's own, otherwise 1.
        /// </summary>
        public int MyProgram { get; set; }
    }
}
