// Stand-in for the activity's window and configuration callbacks: window focus, configuration
// (orientation) changes that the activity handles itself, and the window manager's display metrics.
using Android.Content.Res;
using Android.Util;
using Android.Views;

namespace Android.App
{
    public partial class Activity
    {
        public virtual void OnWindowFocusChanged(bool hasFocus) { }
        public virtual void OnConfigurationChanged(Configuration newConfig) { }
        public IWindowManager WindowManager { get; } = new Display.Manager();
    }
}

namespace Android.Views
{
    public enum StatusBarVisibility { Visible = 0, Hidden = 1 }

    public interface IWindowManager { Display DefaultDisplay { get; } }

    public partial class Display : Java.Lang.Object
    {
        /// <summary>The screen's current size, as the device's configuration gives it.</summary>
        public void GetMetrics(DisplayMetrics outMetrics)
        {
            var m = Android.Content.Res.Resources.Instance.DisplayMetrics;
            outMetrics.WidthPixels = m.WidthPixels;
            outMetrics.HeightPixels = m.HeightPixels;
            outMetrics.Density = m.Density;
            outMetrics.DensityDpi = m.DensityDpi;
        }

        internal sealed class Manager : IWindowManager { public Display DefaultDisplay { get; } = new Display(); }
    }
}
