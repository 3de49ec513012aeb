namespace EventApp.Models
{
    public class ProgramTags
    {
        /// <summary>
        /// Programs.Id of the tagged session.
        /// </summary>
        public int programId { get; set; }
        /// <summary>
        /// ApplicationInstanceTags.Id of the tag.
        /// </summary>
        public int tagId { get; set; }
        public int eventId { get; set; }
    }
}
