/*
 * A media entry of an information item, tied to it by customCategoryItemId and eventId, carrying
 * its own URL and a thumbnail URL.
 */
namespace EventApp.Models
{
    public class CustomCategoryMedias
    {
        public int customCategoryItemId { get; set; }
        public int eventId { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// "360image" marks a 360-degree image.
        /// </summary>
        public string Type { get; set; }
        public string Url { get; set; }
        public string ThumbUrl { get; set; }
        public bool IsImage { get; set; }
        public bool IsVideo { get; set; }
    }
}
