/*
 * A plain record of one event's live stream and whether the web may open it.
 */
namespace EventApp.Models
{
    public class LiveStreaming
    {
        public int eventId { get; set; }
        /// <summary>
        /// The stream URL.
        /// </summary>
        public string LiveStreamData { get; set; }
        public bool EnableWebAccessToStream { get; set; }
    }
}
