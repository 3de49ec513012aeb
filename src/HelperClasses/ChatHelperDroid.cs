namespace EventApp.HelperClasses
{
    /// <summary>State of the chat module, which starts on the ChatStartMessage.</summary>
    public static class ChatHelperDroid
    {
        public static bool isAppStarted;
        public static bool isInitApproved;
        public static bool IsChatInitialized;
        public static bool IsChatInitializing;
    }
}
