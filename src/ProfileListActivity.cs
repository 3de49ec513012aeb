using Android.App;
using AndroidX.Fragment.App;

namespace EventApp
{
    /// <summary>The user's profile list, from which the account is removed.</summary>
    [Activity(Label = "", Exported = false)]
    public class ProfileListActivity : FragmentActivity
    {
        /// <summary>
        /// Called back, on any thread, once the user's data was deleted: tells the user that the account
        /// is gone.
        /// </summary>
        public void RemoveUser()
        {
            RunOnUiThread(() => new AccountDeletedPopupFragment().Show(SupportFragmentManager, "AccountDeletedPopupFragment"));
        }
    }
}
