using Android.App;

namespace EventApp
{
    /// <summary>
    /// Pages through participants' details, opened at ParticipantId.
    /// </summary>
    [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/Theme.MyAppTheme", Exported = false)]
    public class ParticipantDetailsSlideActivity : Activity
    {
    }
}
