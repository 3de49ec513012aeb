namespace EventApp.Core.Model
{
    /// <summary>
    /// The server's answer to a request to delete the participant's data.
    /// </summary>
    public class ClearParticipantDataResponse
    {
        public bool Success { get; set; }
    }
}
