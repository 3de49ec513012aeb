// Stand-in for the Android device: the data folder, device settings, the activity stack and what the
// screen shows besides the activity (dialogs, toasts, alarms, intents handed to other apps).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;

namespace AndroidHost
{
    public static partial class Host
    {
        public static string DataFolder { get; private set; }
        public static bool Online { get; set; } = true;
        /// <summary>Device setting: whether permission requests are granted.</summary>
        public static bool GrantPermissions { get; set; } = true;
        public static readonly List<Activity> BackStack = new List<Activity>();
        public static readonly List<Dialog> Dialogs = new List<Dialog>();
        public static readonly List<string> Toasts = new List<string>();
        public static readonly List<Intent> HandedIntents = new List<Intent>();
        public static readonly List<Intent> Broadcasts = new List<Intent>();
        public static readonly List<string> Crashes = new List<string>();
        public static Activity Current => BackStack.Count > 0 ? BackStack[BackStack.Count - 1] : null;
        public static Dialog TopDialog => Dialogs.LastOrDefault(d => d.IsShowing);

        /// <summary>Prepares the device: files and cache dirs under dataFolder, the application context.</summary>
        public static void Init(string dataFolder)
        {
            DataFolder = Path.GetFullPath(dataFolder);
            Directory.CreateDirectory(Path.Combine(DataFolder, "files"));
            Directory.CreateDirectory(Path.Combine(DataFolder, "cache"));
            var app = CreateApplication();
            Application.Context = app;
            app.OnCreate();
        }

        static Application CreateApplication()
        {
            var appType = AppAssembly?.GetTypes().FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && t.GetCustomAttributes().Any(a => a.GetType().Name == "ApplicationAttribute"));
            return appType != null ? (Application)Activator.CreateInstance(appType) : new Application();
        }

        static Assembly appAssembly;
        public static Assembly AppAssembly
        {
            get
            {
                if (appAssembly == null)
                {
                    try { appAssembly = Assembly.Load("EventApp"); } catch (FileNotFoundException) { }
                }
                return appAssembly;
            }
        }

        public static Type FindAppType(string name) =>
            AppAssembly?.GetTypes().FirstOrDefault(t => t.Name == name || t.FullName == name);

        internal static void Crash(Exception e)
        {
            Crashes.Add(e.GetType().Name + ": " + e.Message);
            Console.Error.WriteLine("crash: " + e);
        }

        /// <summary>Runs an action on the UI thread and waits until the app has settled.</summary>
        public static void OnUi(Action action, int quietMs = 300) => UiThread.Instance.Run(action, quietMs);

        /// <summary>Starts an activity as the launcher would, with string extras.</summary>
        public static Activity Start(string activity, IDictionary<string, string> extras = null)
        {
            var type = FindAppType(activity) ?? throw new ArgumentException("no activity " + activity);
            var intent = new Intent(Application.Context, type);
            if (extras != null) foreach (var kv in extras) intent.PutExtra(kv.Key, kv.Value);
            OnUi(() => Launch(intent, null, -1), 1000);
            return Current;
        }

        /// <summary>Pumps the UI thread until the condition holds (work the app left on other threads), at most timeoutMs.</summary>
        public static bool WaitFor(Func<bool> condition, int timeoutMs = 10000)
        {
            UiThread.Instance.Run(null, 0, timeoutMs, condition);
            return condition();
        }

        internal static void Launch(Intent intent, Activity caller, int requestCode)
        {
            var type = intent.ComponentType;
            if (type == null)
            {
                HandedIntents.Add(intent);
                return;
            }
            if ((intent.Flags & ActivityFlags.ClearTask) != 0)
            {
                foreach (var a in BackStack.ToList()) a.Destroy();
                BackStack.Clear();
            }
            else if ((intent.Flags & (ActivityFlags.ClearTop | ActivityFlags.SingleTop)) != 0 && Current != null && Current.GetType() == type)
            {
                // As on Android, Intent stays the one the activity was started with.
                Current.NewIntent(intent);
                return;
            }
            var previous = Current;
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            activity.Caller = caller;
            activity.RequestCode = requestCode;
            previous?.Pause();
            BackStack.Add(activity);
            activity.Create();
            // A picture-in-picture window stays visible (paused, not stopped) over the next screen.
            if (previous?.IsInPictureInPictureMode != true) previous?.Stop();
        }

        internal static void Finished(Activity activity)
        {
            var wasTop = Current == activity;
            BackStack.Remove(activity);
            activity.Destroy();
            if (wasTop && Current != null)
            {
                if (activity.RequestCode >= 0 && activity.Caller == Current)
                    Current.ActivityResult(activity.RequestCode, activity.ResultCode, null);
                Current.Restart();
            }
        }

        /// <summary>Clears what a finished test or run left behind.</summary>
        public static void Reset()
        {
            OnUi(() => { foreach (var a in BackStack.ToList()) a.Destroy(); });
            BackStack.Clear(); Dialogs.Clear(); Toasts.Clear(); HandedIntents.Clear(); Broadcasts.Clear(); Crashes.Clear();
            Online = true; GrantPermissions = true; Permitted.Clear(); Denied.Clear();
        }
    }
}
