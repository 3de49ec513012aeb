using Android.Content;
using Android.Util;
using Android.Widget;

namespace EventApp.HelperClasses
{
    /// <summary>
    /// A grid that shows all its cells inside a scrolling page instead of scrolling itself.
    /// </summary>
    public class GridViewNoScroll : GridView
    {
        public GridViewNoScroll(Context context) : base(context)
        {
        }

        public GridViewNoScroll(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
