namespace EventApp.HelperClasses
{
    /// <summary>The MessagingCenter message that starts (or, sent as "ChatStopMessage", stops) the chat module.</summary>
    public class ChatStartMessage
    {
    }
}
