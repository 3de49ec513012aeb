// Stand-in for Android's SharedPreferences: one JSON file per name under the data folder.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Android.Content
{
    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        bool GetBoolean(string key, bool defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        bool Commit();
    }
}

namespace AndroidHost
{
    public sealed partial class SharedPreferences : Android.Content.ISharedPreferences, Android.Content.ISharedPreferencesEditor
    {
        static readonly object gate = new object();
        static readonly Dictionary<string, SharedPreferences> open = new Dictionary<string, SharedPreferences>();
        readonly string file;
        Dictionary<string, string> values;

        SharedPreferences(string file)
        {
            this.file = file;
            values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
        }

        public static SharedPreferences Open(string name)
        {
            var dir = Path.Combine(Host.DataFolder, "shared_prefs");
            Directory.CreateDirectory(dir);
            var file = Path.Combine(dir, name + ".json");
            lock (gate)
            {
                if (!open.TryGetValue(file, out var prefs)) open[file] = prefs = new SharedPreferences(file);
                return prefs;
            }
        }

        public string GetString(string key, string defValue) => values.TryGetValue(key, out var v) ? v : defValue;
        public bool GetBoolean(string key, bool defValue) => values.TryGetValue(key, out var v) && bool.TryParse(v, out var b) ? b : defValue;
        /// <summary>
        /// The editor is the preferences object itself, so a Put is visible to reads at once,
        /// before Commit, unlike Android, where edits stay pending until commit or apply.
        /// </summary>
        public Android.Content.ISharedPreferencesEditor Edit() => this;
        public Android.Content.ISharedPreferencesEditor PutString(string key, string value) { if (value == null) values.Remove(key); else values[key] = value; return this; }
        public Android.Content.ISharedPreferencesEditor PutBoolean(string key, bool value) { values[key] = value.ToString(); return this; }
        public bool Commit()
        {
            lock (gate)
            {
                File.WriteAllText(file, JsonSerializer.Serialize(values));
            }
            return true;
        }
    }
}
