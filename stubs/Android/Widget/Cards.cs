// Stand-in for the card, flexbox and toolbar views the programme rows use: Google Material's
// MaterialCardView, Flexbox's FlexboxLayout, Android.Widget's Toolbar and ViewAnimator. Nothing is laid out.
using Android.Content;
using Android.Util;
using Android.Views;

namespace Google.Android.Material.Card
{
    public partial class MaterialCardView : global::Android.Widget.FrameLayout
    {
        /// <summary>Its layout params are margin params, as the layouts it sits in give.</summary>
        public MaterialCardView(Context context) : base(context) { LayoutParameters = new ViewGroup.MarginLayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent); }
        public MaterialCardView(Context context, IAttributeSet attrs) : this(context) { }
        public bool UseCompatPadding { get; set; }
        public float CardElevation { get; set; }
        public float Radius { get; set; }
        public int StrokeWidth { get; set; }
        public bool PreventCornerOverlap { get; set; }
        public void SetContentPadding(int left, int top, int right, int bottom) { }
    }
}

namespace Com.Google.Android.Flexbox
{
    public partial class FlexboxLayout : ViewGroup
    {
        public FlexboxLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace Android.Widget
{
    public partial class Toolbar : ViewGroup
    {
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public partial class ViewAnimator : FrameLayout
    {
        public ViewAnimator(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}
