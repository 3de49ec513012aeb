using Android.App;

namespace EventApp
{
    /// <summary>
    /// Shows a place on the map: Latitude, Longitude, Address and Title come as extras.
    /// </summary>
    [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/Theme.MyAppTheme", Exported = false)]
    public class MapActivity : Activity
    {
    }
}
