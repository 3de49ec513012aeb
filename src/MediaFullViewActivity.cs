using Android.App;

namespace EventApp
{
    /// <summary>
    /// Shows one image full screen: imageurl and imageTitle come as extras.
    /// </summary>
    [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/Theme.MyAppTheme", Exported = false)]
    public class MediaFullViewActivity : Activity
    {
    }
}
