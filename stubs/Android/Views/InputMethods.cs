// Stand-in for Android.Views.InputMethods: the soft keyboard service (registered as "input_method") and
// the window token a view hands it. There is no keyboard, so hiding it does nothing.
using Android.Content;

namespace Android.OS
{
    public interface IBinder { }
}

namespace Android.Views
{
    public partial class View
    {
        sealed class WindowBinder : Java.Lang.Object, Android.OS.IBinder { }
        static readonly Android.OS.IBinder windowToken = new WindowBinder();
        public Android.OS.IBinder WindowToken => windowToken;
    }
}

namespace Android.Views.InputMethods
{
    public partial class InputMethodManager : Java.Lang.Object
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Register() => AndroidHost.Host.SystemServices[Context.InputMethodService] = c => new InputMethodManager();

        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, int flags) => false;
    }
}
