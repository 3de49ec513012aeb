/*
 * Notes where a touch went down and decides when the finger lifts. A long, mostly downward move
 * calls the listener's onSwipeDown, and a near-still touch shows or hides the play/pause control.
 * The picture-in-picture builder passed to the constructor is not kept.
 */
using System;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace EventApp
{
    /// <summary>
    /// Touch listener of the live-stream player: a downward swipe is reported through
    /// ICustomTouchListener.onSwipeDown, and a tap shows or hides the play/pause control.
    /// </summary>
    public class HlsSwipeListener : Java.Lang.Object, View.IOnTouchListener
    {
        /// <summary>
        /// Thresholds are in dp and are turned into pixels by Util.DipToPixels at each release.
        /// </summary>
        const int SwipeDistanceDp = 100;
        const int TapSlopDp = 8;
        readonly Context context;
        readonly TextView playPauseControl;
        readonly ICustomTouchListener listener;
        /// <summary>
        /// Raw screen coordinates, so the distances don't shift if the view itself moves.
        /// </summary>
        float downX, downY;

        public HlsSwipeListener(Context context, PictureInPictureParams.Builder pictureInPictureParamsBuilder, TextView playPauseControl, ICustomTouchListener listener)
        {
            this.context = context;
            this.playPauseControl = playPauseControl;
            this.listener = listener;
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    downX = e.RawX;
                    downY = e.RawY;
                    // Returning true on Down is what makes the view send this listener the later
                    // Up.
                    return true;
                case MotionEventActions.Up:
                    float dx = e.RawX - downX;
                    float dy = e.RawY - downY;
                    // If 100 dp comes to 200 px, then a release 250 px lower and 30 px to the side
                    // counts as a swipe; an upward or mainly sideways move does not.
                    if (dy > Util.DipToPixels(context, SwipeDistanceDp) && Math.Abs(dy) > Math.Abs(dx))
                    {
                        listener.onSwipeDown();
                    }
                    else if (Math.Abs(dx) < Util.DipToPixels(context, TapSlopDp) && Math.Abs(dy) < Util.DipToPixels(context, TapSlopDp))
                    {
                        // This applies only when the touch moved less than 8 dp on both axes;
                        // moves between that and the swipe threshold do nothing.
                        playPauseControl.Visibility = playPauseControl.Visibility == ViewStates.Gone ? ViewStates.Visible : ViewStates.Gone;
                    }
                    return true;
            }
            // All other actions, Move included, are consumed as well.
            return true;
        }
    }
}
