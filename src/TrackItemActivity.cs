namespace EventApp
{
    public static class TrackItemActivity
    {
        /// <summary>Set when the session details were shown, for the track's screen to know it is returned to.</summary>
        public static bool isBack;
    }
}
