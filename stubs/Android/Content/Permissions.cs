// Stand-in for Android permissions: Manifest.Permission names, ActivityCompat, and the
// device setting that grants or denies requests (console: grant / deny).
using Android.Content.PM;

namespace Android
{
    public static partial class Manifest
    {
        public static partial class Permission
        {
            public const string Camera = "android.permission.CAMERA";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
        }
    }
}

namespace Android.Content
{
    public partial class Context
    {
        public virtual Permission CheckCallingOrSelfPermission(string permission) => AndroidHost.Host.Permitted.Contains(permission) ? Permission.Granted : Permission.Denied;
    }
}

namespace AndroidX.Core.App
{
    public static partial class ActivityCompat
    {
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);
        /// <summary>True once a request for the permission has been denied.</summary>
        public static bool ShouldShowRequestPermissionRationale(Android.App.Activity activity, string permission) => AndroidHost.Host.Denied.Contains(permission);
    }
}
