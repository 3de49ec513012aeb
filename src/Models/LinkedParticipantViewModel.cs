namespace EventApp.Models
{
    /// <summary>
    /// A participant linked to an information item, as its grid shows them.
    /// </summary>
    public class LinkedParticipantViewModel
    {
        public int ParticipantId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CompanyAndTitle { get; set; }
        public string IconUrl { get; set; }
    }
}
