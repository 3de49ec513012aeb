/*
 * Shows a dialog that explains why a permission is needed; its positive button opens this app's
 * details page in the system settings, and its negative button only closes the dialog.
 */
using Android.App;
using Android.Content;
using Android.Provider;

namespace EventApp.HelperClasses
{
    public static class SettingHelper
    {
        /// <summary>Explains why a permission is needed and offers the app's system settings.</summary>
        public static void GotoSetting(Activity activity, string message)
        {
            new AlertDialog.Builder(activity)
                .SetMessage(message)
                .SetPositiveButton(activity.Resources.GetString(Resource.String.label_settings), (sender, e) =>
                {
                    var intent = new Intent(Settings.ActionApplicationDetailsSettings);
                    // The "package:" URI with this app's package name picks whose details screen
                    // opens.
                    intent.SetData(Android.Net.Uri.Parse("package:" + activity.PackageName));
                    activity.StartActivity(intent);
                })
                .SetNegativeButton(activity.Resources.GetString(Resource.String.cancel), (sender, e) => { })
                .Show();
        }
    }
}
