/*
 * One choice of a choice question: its id and name.
 */
namespace EventApp
{
    public class SegmentChoice
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
