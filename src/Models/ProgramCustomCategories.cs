/*
 * Links one session to one custom category within an event.
 */
namespace EventApp.Models
{
    public class ProgramCustomCategories
    {
        public int programId { get; set; }
        public int CustomCategoryId { get; set; }
        public int eventId { get; set; }
    }
}
