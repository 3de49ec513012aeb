namespace RenleDex.Forms.Models
{
    /// <summary>The provider of a virtual meeting, as the server names it.</summary>
    public enum VirtualMeetingType
    {
        MicrosoftTeams,
        Zoom,
        GoToMeeting,
        GoToWebinar,
        Others
    }
}
