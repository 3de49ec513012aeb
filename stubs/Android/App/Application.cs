// Stand-in for Android.App.Application: the application context of the device stand-in.
using Android.Content;

namespace Android.App
{
    public class Application : Context
    {
        public static Context Context { get; set; }
    }
}
