// Stand-in for an Activity's context-menu registration, the window background of a dialog and the
// length of a spannable string.
using System.Collections.Generic;
using Android.Views;

namespace Android.App
{
    public partial class Activity
    {
        /// <summary>Views whose long press opens this activity's context menu.</summary>
        public readonly List<View> ContextMenuViews = new List<View>();
        public void RegisterForContextMenu(View view)
        {
            if (!ContextMenuViews.Contains(view)) ContextMenuViews.Add(view);
        }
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
