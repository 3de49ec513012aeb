namespace EventApp.Models
{
    public class PinnedFolder
    {
        /// <summary>
        /// The folderId of the pinned folder.
        /// </summary>
        public int Id { get; set; }
        public int eventId { get; set; }
    }
}
