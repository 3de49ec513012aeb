using Android.App;

namespace EventApp
{
    /// <summary>The screen that adds an event to the app; the programme opens it when its event was removed.</summary>
    [Activity(Label = "", Exported = false)]
    public class AddEventActivity : Activity
    {
    }
}
