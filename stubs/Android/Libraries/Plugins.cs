// Stand-in for the Plugin.CurrentActivity and Xamarin.Essentials libraries: the current activity and
// platform initialisation.
using Android.App;
using Android.OS;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity { Activity Activity { get; } }

    public static partial class CrossCurrentActivity
    {
        sealed class CurrentActivity : ICurrentActivity { public Activity Activity => AndroidHost.Host.Current; }
        public static ICurrentActivity Current { get; } = new CurrentActivity();
    }
}

namespace Xamarin.Essentials
{
    public static partial class Platform
    {
        public static void Init(Activity activity, Bundle bundle) { }
    }
}
