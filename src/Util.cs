using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace EventApp
{
    /// <summary>View and theme helpers shared by the screens.</summary>
    public static class Util
    {
        public static float FontScaleFactor = 1.3f;
        public static float TabFontScaleFactor = 1.15f;
        public static float TabThresholdScaleFactor = 1.3f;
        public static float MobileThresholdScaleFactor = 1.3f;
        public static bool IsShowOkDialogOnScannerClose;

        public static int DipToPixels(Context context, float dip)
        {
            return (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, dip, context.Resources.DisplayMetrics);
        }

        public static Color GetColorEx(Context context, int colorId)
        {
            return context.Resources.GetColor(colorId, context.Theme);
        }

        /// <summary>Paints the status bar in the event's top navigation colour.</summary>
        public static void StatusBarColor(Activity activity)
        {
            activity.Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
            activity.Window.SetStatusBarColor(Color.ParseColor(Utils.topNavBackgroundColor));
        }

        /// <summary>True when the colour's perceived brightness is below the middle.</summary>
        public static bool IsColorDark(this Color color)
        {
            double darkness = 1 - (0.299 * color.R + 0.587 * color.G + 0.114 * color.B) / 255;
            return darkness >= 0.5;
        }

        public static bool IsTablet(Context context, DisplayMetrics metrics)
        {
            float widthInches = metrics.WidthPixels / metrics.Xdpi;
            float heightInches = metrics.HeightPixels / metrics.Ydpi;
            return System.Math.Sqrt(widthInches * widthInches + heightInches * heightInches) >= 7;
        }
    }
}
