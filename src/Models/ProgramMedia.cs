/*
 * One media item attached to a session, keyed in SQLite by ProgramMediaId. It holds links to the
 * item and its thumbnail, and flags that tell an image from a video.
 */
using SQLite;

namespace EventApp.Models
{
    public class ProgramMedia
    {
        [PrimaryKey]
        public int ProgramMediaId { get; set; }
        public int ProgramId { get; set; }
        /// <summary>
        /// The event id; the column is spelled evenId.
        /// </summary>
        public int evenId { get; set; }
        public string Title { get; set; }
        public string Type { get; set; }
        public string Url { get; set; }
        public string ThumbUrl { get; set; }
        public bool IsImage { get; set; }
        public bool IsVideo { get; set; }
    }
}
