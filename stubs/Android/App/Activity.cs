// Stand-in for Android.App.Activity and its lifecycle as the host drives it.
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Content.PM;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    public partial class Activity : Android.Views.ContextThemeWrapper
    {
        public Intent Intent { get; set; }
        internal Activity Caller;
        internal int RequestCode = -1;
        internal Result ResultCode = Result.Canceled;
        public View ContentView { get; private set; }
        public bool IsFinishing { get; private set; }
        public bool IsDestroyed { get; private set; }
        public bool Resumed { get; private set; }
        public Window Window { get; }
        public string Title { get; set; }

        public Activity() { Window = new Window(this); }

        public virtual LayoutInflater LayoutInflater => LayoutInflater.From(this);
        public override Context ApplicationContext => Application.Context;

        protected virtual void AttachBaseContext(Context @base) { }
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
        public virtual void OnBackPressed() => Finish();

        internal void Create()
        {
            AttachBaseContext(Application.Context);
            // savedInstanceState is always null in this stub, while Android passes the saved
            // bundle when it recreates the activity.
            OnCreate(null);
            if (IsFinishing) return;
            OnStart();
            Resume();
        }
        internal void Resume() { Resumed = true; OnResume(); }
        internal void Pause() { if (Resumed) { Resumed = false; OnPause(); } }
        internal void Stop() => OnStop();
        internal void Restart() { OnRestart(); OnStart(); Resume(); }
        internal void Destroy()
        {
            if (IsDestroyed) return;
            Pause();
            OnStop();
            IsDestroyed = true;
            OnDestroy();
        }
        internal void NewIntent(Intent intent) => OnNewIntent(intent);
        internal void ActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
        internal void PermissionsResult(int requestCode, string[] permissions, Permission[] results) => OnRequestPermissionsResult(requestCode, permissions, results);

        public virtual void SetContentView(int layoutResID) => SetContentView(LayoutInflater.Inflate(layoutResID, null));
        public virtual void SetContentView(View view) { ContentView = view; }
        public virtual T FindViewById<T>(int id) where T : View => ContentView?.FindViewById<T>(id);
        public virtual View FindViewById(int id) => ContentView?.FindViewById<View>(id);

        public virtual void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            AndroidHost.UiThread.Instance.Post(_ => AndroidHost.Host.Finished(this), null);
        }
        public void SetResult(Result resultCode) { ResultCode = resultCode; }

        public override void StartActivity(Intent intent) => AndroidHost.Host.Launch(intent, this, -1);
        public override void StartActivity(Type type) => StartActivity(new Intent(this, type));
        public virtual void StartActivityForResult(Intent intent, int requestCode) => AndroidHost.Host.Launch(intent, this, requestCode);

        public void RunOnUiThread(Action action)
        {
            if (AndroidHost.UiThread.Instance.IsCurrent) action();
            else AndroidHost.UiThread.Instance.Post(_ => action(), null);
        }

        public virtual void RequestPermissions(string[] permissions, int requestCode)
        {
            // No prompt is shown in this stub: every permission gets the same answer, taken from
            // the host's GrantPermissions setting, while Android asks the user. The callback is
            // posted to the UI thread, so it comes later, as on Android.
            var results = Array.ConvertAll(permissions, p => AndroidHost.Host.GrantPermissions ? Permission.Granted : Permission.Denied);
            foreach (var p in permissions)
            {
                if (AndroidHost.Host.GrantPermissions) { AndroidHost.Host.Permitted.Add(p); AndroidHost.Host.Denied.Remove(p); }
                else AndroidHost.Host.Denied.Add(p);
            }
            AndroidHost.UiThread.Instance.Post(_ => PermissionsResult(requestCode, permissions, results), null);
        }
    }

    public partial class Application : ContextWrapper
    {
        public static Context Context { get; set; }
        public Application() { }
        public Application(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }
        public virtual void OnCreate() { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool Exported { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public bool ResizeableActivity { get; set; }
        public bool SupportsPictureInPicture { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class ApplicationAttribute : Attribute
    {
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer, TransferLocalRef }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, Sensor = 4, FullSensor = 10 }
    [Flags] public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400, KeyboardHidden = 0x20, Keyboard = 0x10, SmallestScreenSize = 0x800, ScreenLayout = 0x100, UiMode = 0x200 }
    public enum LaunchMode { Multiple, SingleTop, SingleTask, SingleInstance }
    public enum Permission { Granted = 0, Denied = -1 }
}

namespace Android.Content.PM
{
    public partial class PackageManager : Java.Lang.Object { }
}
