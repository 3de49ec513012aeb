namespace EventApp
{
    /// <summary>
    /// A session linked to an information item; Id is the session's programItemId.
    /// </summary>
    public class LinkedProgramBaseClass
    {
        public int Id { get; set; }
        public string LinkedProgramTitle { get; set; }
    }
}
