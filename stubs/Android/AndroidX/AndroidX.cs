// Stand-in for AndroidX: ComponentActivity, AppCompatActivity and SwipeRefreshLayout.
using System;
using Android.Content;
using Android.Util;
using Android.Views;

namespace AndroidX.Core.App
{
    public partial class ComponentActivity : Android.App.Activity { }
}

namespace AndroidX.Activity
{
    public partial class ComponentActivity : AndroidX.Core.App.ComponentActivity { }
}

namespace AndroidX.AppCompat.App
{
    public partial class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity { }
}

namespace AndroidX.SwipeRefreshLayout.Widget
{
    public partial class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context) { }
        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public event EventHandler Refresh;
        public bool Refreshing { get; set; }
        /// <summary>
        /// Ignores the colours in this stub, unlike AndroidX, which applies them to the refresh
        /// spinner.
        /// </summary>
        public void SetColorSchemeResources(params int[] colors) { }

        /// <summary>The user pulls the list down.</summary>
        public void Pull()
        {
            Refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
        }
        public override string Describe() => Refreshing ? "refreshing" : null;
    }
}
