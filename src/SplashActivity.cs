using Android.App;

namespace EventApp
{
    /// <summary>The app's first screen, from which the participant signs in.</summary>
    [Activity(Label = "", Exported = false)]
    public class SplashActivity : Activity
    {
    }
}
