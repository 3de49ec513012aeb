// Stand-in for Android.Content.Intent, IntentFilter and BroadcastReceiver.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags { NewTask = 0x10000000, ClearTop = 0x4000000, ClearTask = 0x8000, SingleTop = 0x20000000 }

    public partial class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionInsert = "android.intent.action.INSERT";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";
        public const string ExtraInitialIntents = "android.intent.extra.INITIAL_INTENTS";

        public Type ComponentType { get; private set; }
        public string Action { get; private set; }
        public Android.Net.Uri Data { get; private set; }
        public string Type { get; private set; }
        public ActivityFlags Flags { get; private set; }
        readonly Bundle extras = new Bundle();

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        /// <summary>
        /// The context is ignored and only the type is kept, which ResolveActivity then takes as an
        /// explicit target.
        /// </summary>
        public Intent(Context context, Type type) { ComponentType = type; }

        public Bundle Extras => extras.Size() == 0 ? null : extras;
        public Intent PutExtra(string key, string value) { extras.PutString(key, value); return this; }
        public Intent PutExtra(string key, int value) { extras.Put(key, value); return this; }
        public Intent PutExtra(string key, long value) { extras.Put(key, value); return this; }
        public Intent PutExtra(string key, bool value) { extras.Put(key, value); return this; }
        public Intent PutExtra(string key, Java.Lang.Object value) { extras.Put(key, value); return this; }
        public Intent PutExtra(string key, IParcelable[] value) { extras.Put(key, value); return this; }
        public Intent PutExtras(Bundle bundle) { if (bundle != null) extras.PutAll(bundle); return this; }
        /// <summary>
        /// Any stored value comes back through ToString, so an int extra yields its digits, where
        /// Android's getStringExtra gives null for a value that is not a string.
        /// </summary>
        public string GetStringExtra(string key) => extras.Get(key)?.ToString();
        /// <summary>
        /// A string extra such as "5" is parsed to 5 here, whereas Android returns the default when
        /// the stored value is not an int.
        /// </summary>
        public int GetIntExtra(string key, int defaultValue) => extras.Get(key) is int i ? i : int.TryParse(extras.Get(key)?.ToString(), out var p) ? p : defaultValue;
        /// <summary>
        /// As with GetIntExtra, a string "true" is parsed here, where Android would return the
        /// default for a non-boolean extra.
        /// </summary>
        public bool GetBooleanExtra(string key, bool defaultValue) => extras.Get(key) is bool b ? b : bool.TryParse(extras.Get(key)?.ToString(), out var p) ? p : defaultValue;
        public bool HasExtra(string key) => extras.ContainsKey(key);
        public object GetExtra(string key) => extras.Get(key);

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }

        /// <summary>A handler exists for http(s) data only.</summary>
        public ComponentName ResolveActivity(Android.Content.PM.PackageManager pm) =>
            ComponentType != null || (Data != null && (Data.Scheme == "http" || Data.Scheme == "https")) ? new ComponentName("browser") : null;

        public static Intent CreateChooser(Intent target, string title) => new Intent(ActionChooser).PutExtra(ExtraIntent, target).PutExtra(ExtraTitle, title);

        /// <summary>
        /// Joins the action (or the component type's name), data, type and each extra as key=value
        /// with spaces, e.g. "android.intent.action.VIEW data=..."; Android's text has the form
        /// "Intent { act=... }" and does not list extra values.
        /// </summary>
        public override string ToString()
        {
            var parts = new List<string> { Action ?? ComponentType?.Name };
            if (Data != null) parts.Add("data=" + Data);
            if (Type != null) parts.Add("type=" + Type);
            parts.AddRange(extras.Keys.Select(k => k + "=" + Bundle.Show(extras.Get(k))));
            return string.Join(" ", parts);
        }
    }

    public partial class ComponentName : Java.Lang.Object
    {
        /// <summary>
        /// The name is discarded.
        /// </summary>
        public ComponentName(string name) { }
    }

    public partial class IntentFilter : Java.Lang.Object
    {
        public readonly List<string> Actions = new List<string>();
        public IntentFilter(string action) { Actions.Add(action); }
    }

    public abstract partial class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }
}

namespace Android.OS
{
    public interface IParcelable { }

    public partial class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public Bundle() { }
        public IEnumerable<string> Keys => values.Keys;
        public int Size() => values.Count;
        public bool ContainsKey(string key) => values.ContainsKey(key);
        public void Put(string key, object value) => values[key] = value;
        public object Get(string key) => values.TryGetValue(key, out var v) ? v : null;
        public void PutAll(Bundle other) { foreach (var kv in other.values) values[kv.Key] = kv.Value; }
        public void PutString(string key, string value) => values[key] = value;
        public string GetString(string key) => Get(key)?.ToString();
        public bool GetBoolean(string key) => Get(key) is bool b && b;
        internal static string Show(object v) => v is string[] a ? "[" + string.Join(", ", a) + "]" : v is Array arr ? "[" + string.Join(", ", arr.Cast<object>()) + "]" : v?.ToString();
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
    }
}
