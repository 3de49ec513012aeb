namespace EventApp.Models
{
    /// <summary>
    /// A session linked to an information item; ProgramId is the session's programItemId.
    /// </summary>
    public class LinkedPrograms
    {
        public int customCategoryItemId { get; set; }
        public int eventId { get; set; }
        public int ProgramId { get; set; }
        public string Title { get; set; }
    }
}
