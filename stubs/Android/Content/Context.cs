// Stand-in for Android.Content.Context and its wrappers: data dirs, services, resources, preferences,
// starting activities and broadcasts.
using System;
using System.IO;
using Android.Content.Res;

namespace Android.Content
{
    public enum FileCreationMode { Private = 0 }

    public partial class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";
        public const string AlarmService = "alarm";
        public const string InputMethodService = "input_method";
        public const string AppOpsService = "appops";

        public virtual Java.IO.File FilesDir => new Java.IO.File(Path.Combine(AndroidHost.Host.DataFolder, "files"));
        public virtual Java.IO.File CacheDir => new Java.IO.File(Path.Combine(AndroidHost.Host.DataFolder, "cache"));
        public virtual Context ApplicationContext => Android.App.Application.Context;
        public virtual Resources Resources => Resources.Instance;
        public virtual AssetManager Assets => AssetManager.Instance;
        public virtual string PackageName => "com.eventapp.client";
        public virtual Android.Content.PM.PackageManager PackageManager { get; } = new Android.Content.PM.PackageManager();
        /// <summary>
        /// Always null in this stub, while Android's Context gives its theme.
        /// </summary>
        public virtual Resources.Theme Theme => null;

        public virtual object GetSystemService(string name) => AndroidHost.Host.GetService(name, this);
        public virtual string GetString(int resId) => Resources.GetString(resId);

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => AndroidHost.SharedPreferences.Open(name);

        public virtual void StartActivity(Intent intent) => AndroidHost.Host.Launch(intent, AndroidHost.Host.Current, -1);
        public virtual void StartActivity(Type type) => StartActivity(new Intent(this, type));
        public virtual void SendBroadcast(Intent intent) => AndroidHost.Host.SendBroadcast(intent);
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) { AndroidHost.Host.Receivers.Add((receiver, filter, this)); return null; }
        /// <summary>
        /// Unregistering a receiver that is not registered does nothing here, while Android throws.
        /// </summary>
        public virtual void UnregisterReceiver(BroadcastReceiver receiver) => AndroidHost.Host.Receivers.RemoveAll(r => r.Item1 == receiver);
    }

    public partial class ContextWrapper : Context { }
}

namespace Android.Views
{
    public partial class ContextThemeWrapper : Android.Content.ContextWrapper
    {
        public ContextThemeWrapper() { }
    }
}
