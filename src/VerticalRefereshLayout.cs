/*
 * Makes pull-to-refresh give way to sideways swipes. Once a gesture has moved further horizontally
 * than the system touch slop, the layout stops intercepting for the rest of that gesture, so a
 * horizontally scrolling child keeps it. Vertical drags still reach the normal SwipeRefreshLayout
 * handling.
 */
using AndroidX;
using System;
using Android.Content;
using Android.Util;

namespace EventApp
{
    public class VerticalRefereshLayout : AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout
    {
        private int touchSlope;
        private float prevX;
        private bool declined;
        public VerticalRefereshLayout(Context context) : base(context)
        {
            touchSlope = Android.Views.ViewConfiguration.Get(context).ScaledTouchSlop;
        }

        public VerticalRefereshLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            touchSlope = Android.Views.ViewConfiguration.Get(context).ScaledTouchSlop;
        }
        public override bool OnInterceptTouchEvent(Android.Views.MotionEvent ev)
        {
            switch (ev.Action)
            {
                case Android.Views.MotionEventActions.Down:
                    prevX = Android.Views.MotionEvent.Obtain(ev).GetX();
                    declined = false;
                    break;

                case Android.Views.MotionEventActions.Move:
                    var eventX = ev.GetX();
                    var xDiff = Math.Abs(eventX - prevX);

                    // declined stays set until the next Down, so a gesture that once went sideways
                    // is not taken over later even if it turns vertical.
                    if (declined || xDiff > touchSlope)
                    {
                        declined = true;
                        return false;
                    }

                    break;

            }
            return base.OnInterceptTouchEvent(ev);
        }
    }
}
