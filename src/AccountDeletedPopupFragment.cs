/*
 * Shows a full-screen, frameless dialog that confirms an account was deleted and can only be left
 * through its OK button. Tapping OK restarts the app's entry flow with a cleared task stack: the
 * welcome screen when the app runs as a launcher app, otherwise the splash screen.
 */
using System;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using EventApp.Core.HelperClasses;

namespace EventApp
{
    class AccountDeletedPopupFragment : AppCompatDialogFragment
    {
        TextView txtaccountdelHeader, txtaccountdelSubheader, deleteOkBtn;
        ImageView checkIcon;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // No-frame style combined with the full-screen theme makes the dialog cover the whole
            // screen, not just a floating box.
            SetStyle(AppCompatDialogFragment.StyleNoFrame, Resource.Style.FullScreenDialog);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.accountdeletedpopup, container, false);
            deleteOkBtn = view.FindViewById<TextView>(Resource.Id.deleteOkBtn);
            txtaccountdelHeader = view.FindViewById<TextView>(Resource.Id.txtaccountdelHeader);
            txtaccountdelSubheader = view.FindViewById<TextView>(Resource.Id.txtaccountdelSubheader);

            checkIcon = view.FindViewById<ImageView>(Resource.Id.checkIcon);

            SetTypeFaceForViews();
            SetTextForViews();
            SetTextColorForViews();

            deleteOkBtn.Click += DeleteOkBtn_Click;
            // Back presses and outside taps are ignored, so the OK button is the only way to
            // dismiss the dialog.
            Cancelable = false;

            return view;
        }

        private void SetTextColorForViews()
        {
        }

        private void SetTextForViews()
        {
        }

        private void SetTypeFaceForViews()
        {
            txtaccountdelHeader.SetTypeface(FontFactory.GetFontBold(this.Activity), TypefaceStyle.Normal);
            txtaccountdelSubheader.SetTypeface(FontFactory.GetFontRegular(this.Activity), TypefaceStyle.Normal);
        }

        private void DeleteOkBtn_Click(object sender, EventArgs e)
        {
            if (Utils.IsLauncherApp())
            {
                Intent welcomeActivityAppIntent = new Intent(this.Activity, typeof(WelcomeActivity));
                // NewTask together with ClearTask empties the existing back stack, so Back cannot
                // return to screens that belonged to the deleted account.
                welcomeActivityAppIntent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask | ActivityFlags.ClearTask);
                this.StartActivity(welcomeActivityAppIntent);
                // The host activity is finished after the new screen starts, with a slide-left
                // transition replacing the default animation.
                Activity.OverridePendingTransition(Resource.Animation.slide_in_left, Resource.Animation.slide_out_left);
                Activity.Finish();
            }
            else
            {
                Intent splashActivityIntent = new Intent(this.Activity, typeof(SplashActivity));
                splashActivityIntent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask | ActivityFlags.ClearTask);
                this.StartActivity(splashActivityIntent);
            }
        }
    }
}
