/*
 * Keeps key/value strings in one private shared-preferences file named "SecureStorage", behind a
 * single instance that GetInstance creates on first use. Keys are scoped by app id (and event id)
 * through the format helpers: app 3 with key "AuthToken" gives "3_AuthToken", and with event "E7"
 * gives "3_E7_AuthToken". GetCurrentAppId reads the unscoped CurrentAppIdKey entry, which scopes
 * everything else.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;

namespace EventApp.HelperClasses
{
    /// <summary>
    /// Key/value store for the signed-in app's secrets, kept in private preferences. Its tasks complete
    /// at once, so callers may block on .Result.
    /// </summary>
    public class AndroidSecureStorage
    {
        public const string CurrentAppIdKey = "CurrentAppId";
        static AndroidSecureStorage instance;
        readonly ISharedPreferences preferences;

        AndroidSecureStorage()
        {
            preferences = Application.Context.GetSharedPreferences("SecureStorage", FileCreationMode.Private);
        }

        public static AndroidSecureStorage GetInstance()
        {
            if (instance == null)
                instance = new AndroidSecureStorage();
            return instance;
        }

        public static string GetFormattedAppString(int appId, string key)
        {
            return string.Format("{0}_{1}", appId, key);
        }

        public static string GetFormattedEventString(int appId, string eventId, string key)
        {
            return string.Format("{0}_{1}_{2}", appId, eventId, key);
        }

        public Task<string> GetString(string key)
        {
            // A key that was never stored reads as null.
            return Task.FromResult(preferences.GetString(key, null));
        }

        public Task SetString(string key, string value)
        {
            // Commit writes before the task is returned, so a GetString right after sees the new
            // value.
            preferences.Edit().PutString(key, value).Commit();
            return Task.CompletedTask;
        }

        public Task<int> GetCurrentAppId()
        {
            // When the entry is missing or not a number, TryParse leaves appId at 0.
            int.TryParse(preferences.GetString(CurrentAppIdKey, null), out var appId);
            return Task.FromResult(appId);
        }
    }
}
