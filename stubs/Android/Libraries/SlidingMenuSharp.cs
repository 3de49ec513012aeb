// Stand-in for the SlidingMenuSharp library: the sliding side menu of an activity (open or closed).

namespace SlidingMenuSharp
{
    public enum MenuMode { Left = 0, Right = 1, LeftRight = 2 }
    public enum TouchMode { Margin = 0, Fullscreen = 1, None = 2 }

    public partial class SlidingMenu : Java.Lang.Object
    {
        public MenuMode Mode { get; set; }
        public TouchMode TouchModeAbove { get; set; }
        public bool IsMenuShowing { get; private set; }
        public void Toggle() => IsMenuShowing = !IsMenuShowing;
    }
}

namespace SlidingMenuSharp.App
{
    public partial class SlidingFragmentActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        public SlidingMenu SlidingMenu { get; } = new SlidingMenu();
        public void Toggle() => SlidingMenu.Toggle();
    }
}
