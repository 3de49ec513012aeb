// Stand-in for AndroidX ConstraintLayout: a plain view group; constraints are not laid out.
using Android.Content;
using Android.Util;
using Android.Views;

namespace AndroidX.ConstraintLayout.Widget
{
    public partial class ConstraintLayout : ViewGroup
    {
        public ConstraintLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}
