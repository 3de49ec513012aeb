// Stand-in for the sign-in result of the event backend: who the seed participant is.
namespace EventServer
{
    /// <summary>The seed participant of data/event.json (its first account) and the event it is signed in to.</summary>
    public sealed class SeedInfo
    {
        public string AppId { get; set; }
        public string AuthToken { get; set; }
        public int EventId { get; set; }
        public string EventCode { get; set; }
        public int ParticipantId { get; set; }
    }
}
