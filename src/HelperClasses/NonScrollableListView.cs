using Android.Content;
using Android.Util;
using Android.Widget;

namespace EventApp.HelperClasses
{
    /// <summary>
    /// A list that shows all its rows inside a scrolling page instead of scrolling itself.
    /// </summary>
    public class NonScrollableListView : ListView
    {
        public NonScrollableListView(Context context) : base(context)
        {
        }

        public NonScrollableListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
