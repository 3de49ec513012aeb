using Android.OS;
using SlidingMenuSharp;
using SlidingMenuSharp.App;

namespace EventApp
{
    /// <summary>Activity with the app's sliding side menu; the slider icon calls Toggle.</summary>
    public class BaseActivity : SlidingFragmentActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SlidingMenu.Mode = MenuMode.Left;
            SlidingMenu.TouchModeAbove = TouchMode.Margin;
        }
    }
}
