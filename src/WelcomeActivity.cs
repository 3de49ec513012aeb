using Android.App;

namespace EventApp
{
    /// <summary>The launcher's welcome screen, where an event app is added or chosen.</summary>
    [Activity(Label = "", Exported = false)]
    public class WelcomeActivity : Activity
    {
    }
}
