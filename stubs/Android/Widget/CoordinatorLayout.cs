// Stand-in for AndroidX CoordinatorLayout: a plain view group here.
using Android.Content;
using Android.Util;
using Android.Views;

namespace AndroidX.CoordinatorLayout.Widget
{
    public partial class CoordinatorLayout : ViewGroup
    {
        public CoordinatorLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}
