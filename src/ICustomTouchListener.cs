namespace EventApp
{
    /// <summary>Receives the gestures HlsSwipeListener recognises on the player.</summary>
    public interface ICustomTouchListener
    {
        void onSwipeDown();
    }
}
