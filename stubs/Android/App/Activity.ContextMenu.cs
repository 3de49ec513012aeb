// Stand-in for an Activity's context-menu registration, the window background of a dialog and the
// length of a spannable string.
using Android.Views;

namespace Android.App
{
    public partial class Activity
    {
        public void RegisterForContextMenu(View view) { }
    }
}

namespace Android.Views
{
    public partial class Window
    {
        public void SetBackgroundDrawableResource(int resId) { }
    }
}

namespace Android.Text
{
    public partial class SpannableString
    {
        public int Length() => ToString().Length;
    }
}
