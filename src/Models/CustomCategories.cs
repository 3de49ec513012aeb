namespace EventApp.Models
{
    /// <summary>
    /// An information item. Items with folderId 0 are top-level; the others sit in the folder
    /// named by folderName.
    /// </summary>
    public class CustomCategories
    {
        public int customCategoryItemId { get; set; }
        public int eventId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int SortOrder { get; set; }
        public string IconUrl { get; set; }
        /// <summary>
        /// "ExternalUrl" for a web or PDF link held in ContentUrl.
        /// </summary>
        public string ContentType { get; set; }
        public string ContentUrl { get; set; }
        public int folderId { get; set; }
        public string folderName { get; set; }
        public string folderIconUrlOriginal { get; set; }
        public bool PinnedToMenu { get; set; }
        public string ParticipantGroups { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        /// <summary>
        /// Comma-separated participant ids.
        /// </summary>
        public string LinkedParticipantsIds { get; set; }
    }
}
