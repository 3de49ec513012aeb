// Stand-in for the CircleImageView library (Refractored.Controls): an ImageView drawn as a circle.
using Android.Content;
using Android.Util;

namespace Refractored.Controls
{
    public partial class CircleImageView : Android.Widget.ImageView
    {
        public CircleImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}
