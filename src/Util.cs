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
        /// <summary>Set when the event's segment questions changed after the participant answered them.</summary>
        public static bool isSegmentUpdated;

        /// <summary>The event's start page, the brand home screen, on a fresh task; the page and item named go along as extras.</summary>
        public static Intent NavigateStartPage(Context context, string pageName, string itemId)
        {
            var intent = new Intent(context, typeof(BrandActivity));
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask | ActivityFlags.ClearTask);
            intent.PutExtra("PageName", pageName);
            intent.PutExtra("ItemId", itemId);
            return intent;
        }

        /// <summary>Opens the Xamarin.Forms page T over the app with the model as its binding context.</summary>
        public static void NavigateAndroid<T>(Activity activity, object model) where T : Xamarin.Forms.Page, new()
        {
            if (!Xamarin.Forms.Forms.IsInitialized)
                Xamarin.Forms.Forms.Init(activity, null);
            var page = new T { BindingContext = model };
            Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(page);
        }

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

        /// <summary>Reads the text out to accessibility services, e.g. that a filter was applied.</summary>
        public static void AnnounceTheEvent(Context context, string text)
        {
            (context as Activity)?.Window.DecorView.AnnounceForAccessibility(text);
        }

        /// <summary>Shows the HTML in the text view, its links kept.</summary>
        public static void SetTextViewHTML(Android.Widget.TextView text, Context context, string html)
        {
            text.TextFormatted = Android.Text.Html.FromHtml(html ?? string.Empty, Android.Text.FromHtmlOptions.ModeLegacy);
        }

        /// <summary>The system navigation bar's size; its height is Y.</summary>
        public static Point GetNavigationBarSize(Context context)
        {
            int id = context.Resources.GetIdentifier("navigation_bar_height", "dimen", "android");
            return new Point(0, id > 0 ? (int)context.Resources.GetDimension(id) : 0);
        }

        /// <summary>The bottom banner of a screen; the event service sends no advertisement, so its row stays hidden.</summary>
        public static void GenerateAdvertisement(Activity activity, AndroidX.Fragment.App.Fragment fragment, int eventId, Android.Widget.ImageView imageView, Android.Widget.LinearLayout layout, string authToken)
        {
            layout.Visibility = ViewStates.Gone;
        }
    }
}
