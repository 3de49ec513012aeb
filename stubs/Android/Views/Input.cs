// Stand-in for the touch and key input the information screens override: ViewConfiguration's touch slop,
// MotionEvent.Obtain, ViewGroup.OnInterceptTouchEvent (SwipeRefreshLayout's takes a downward drag longer
// than the slop), KeyEvent and Activity.OnKeyUp. The host dispatches neither touches nor keys to them.
using Android.Content;
using Android.Views;

namespace Android.Views
{
    public partial class ViewConfiguration : Java.Lang.Object
    {
        readonly Context context;
        ViewConfiguration(Context context) { this.context = context; }
        public static ViewConfiguration Get(Context context) => new ViewConfiguration(context);
        /// <summary>Android's 8 dp, in pixels.</summary>
        public int ScaledTouchSlop => (int)(8 * (context?.Resources ?? Android.Content.Res.Resources.Instance).DisplayMetrics.Density);
    }

    public enum Keycode { Back = 4 }

    public partial class KeyEvent : Java.Lang.Object { }

    public partial class MotionEvent
    {
        public static MotionEvent Obtain(MotionEvent other) => new MotionEvent(other.Action, other.X, other.Y);
    }

    public partial class ViewGroup
    {
        /// <summary>Whether the group takes the gesture from its children.</summary>
        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;
    }
}

namespace Android.App
{
    public partial class Activity
    {
        public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e) => false;
    }
}

namespace AndroidX.SwipeRefreshLayout.Widget
{
    public partial class SwipeRefreshLayout
    {
        float downY;

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            if (ev.Action == MotionEventActions.Down) downY = ev.GetY();
            return ev.Action == MotionEventActions.Move && ev.GetY() - downY > ViewConfiguration.Get(Context).ScaledTouchSlop;
        }
    }
}
