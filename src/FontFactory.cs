/*
 * Loads the app's four typefaces, an icon font and three Roboto weights, each from its file in the
 * context's assets. Every call creates a new Typeface because nothing here is cached, so an
 * adapter that calls these per row loads the file again for each row.
 */
using Android.Content;
using Android.Graphics;

namespace EventApp
{
    /// <summary>The app's typefaces from its assets.</summary>
    public static class FontFactory
    {
        public static Typeface GetFontAwesome(Context context)
        {
            return Typeface.CreateFromAsset(context.Assets, "fontawesome-webfont.ttf");
        }

        public static Typeface GetFontRegular(Context context)
        {
            return Typeface.CreateFromAsset(context.Assets, "Roboto-Regular.ttf");
        }

        public static Typeface GetFontMedium(Context context)
        {
            return Typeface.CreateFromAsset(context.Assets, "Roboto-Medium.ttf");
        }

        public static Typeface GetFontBold(Context context)
        {
            return Typeface.CreateFromAsset(context.Assets, "Roboto-Bold.ttf");
        }
    }
}
