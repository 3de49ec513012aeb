namespace EventApp
{
    /// <summary>
    /// One answer to post: the question's Id and either the typed text or the chosen choice id.
    /// </summary>
    public class SegmentResponse
    {
        public int Id { get; set; }
        public object Value { get; set; }
    }
}
