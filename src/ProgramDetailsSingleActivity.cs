/*
 * Shows one program's details. OnCreate loads the program row for the "ProgramId" extra, styles a
 * top bar of back, favourite and add-to-calendar icons with the Utils colours, and hosts a
 * ProgramFragment under the tag "ProgramSingleFragment". The favourite icon finds that fragment by
 * tag, flips the icon and hands the change to the fragment. OnResume shows a one-time OK dialog
 * when Util.IsShowOkDialogOnScannerClose is set.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using EventApp.Models;
using EventApp.HelperClasses;
using EventApp.CustomAndHud;
using AndroidX.AppCompat.App;
using Plugin.CurrentActivity;
using Xamarin.Essentials;

namespace EventApp
{
    /// <summary>
    /// The screen is locked to portrait.
    /// </summary>
    [Activity(Label = "ProgramDetails", Theme = "@style/Theme.MyAppTheme", ScreenOrientation = ScreenOrientation.Portrait,Exported = false)]
    public class ProgramDetailsSingleActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        private FrameLayout mFrmRootLayout;

        private RelativeLayout RelativeTopNav;
        private TextView txtBackIcon;
        private TextView txt_program_favicon;

        private TextView txt_program_addcalendaricon;
        private Programs ProgramListItem;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ProgramDetailsSingleLayout);
            Util.StatusBarColor(this);
            // Convert.ToInt32 turns a missing (null) extra into 0 and throws on non-numeric text.
            string ProgramId = Intent.GetStringExtra("ProgramId");
            var appId = AndroidSecureStorage.GetInstance().GetCurrentAppId().Result;
            ProgramListItem = SQLClient.getInstance().GetItemFromProgramList(Convert.ToInt32(ProgramId));
            // InitAllViews must run before the styling and click methods, because they use the
            // view fields it assigns.
            InitAllViews();
            SetTypeFaceForViews();
            SetColorForViews();
            SetTextForViews();
            SetClicksForViews();
            // Looks the calendar icon up again, styles it, and shows it only when
            // Utils.EnableAddProgramToCalendar is set.
            SetViewForCalendarIcon();
            // The favourite control is removed from layout when the my-program feature is off.
            if (!Utils.EnableMyProgram)
            {
                txt_program_favicon.Visibility = ViewStates.Gone;
            }
            try
            {
                // Records this activity type under an app-scoped key before the fragment is
                // attached under the tag that Txt_program_favicon_Click looks up.
                AndroidSecureStorage.GetInstance().SetString(AndroidSecureStorage.GetFormattedAppString(appId, "ActivityType"),
                                                                                           "ProgramDetailsSingleActivity");
                SupportFragmentManager.BeginTransaction().
              Replace(mFrmRootLayout.Id, new ProgramFragment(ProgramId), "ProgramSingleFragment").Commit();
            }
            catch (Exception err)
            {
                // A failure in storage or the fragment transaction is shown as a short toast
                // instead of propagating.
                Toast.MakeText(this, err.Message, ToastLength.Short).Show();
            }
        }

        private void SetViewForCalendarIcon()
        {
            txt_program_addcalendaricon = FindViewById<TextView>(Resource.Id.txt_program_addcalendaricon);
            txt_program_addcalendaricon.Text = FontAwesomeIcons.fa_calendar_plus_o.ToString();
            txt_program_addcalendaricon.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
            txt_program_addcalendaricon.SetTextColor(Color.ParseColor(Utils.topNavForegroundColor));


            txt_program_addcalendaricon.Visibility = ViewStates.Visible;
            txt_program_addcalendaricon.Visibility = ViewStates.Visible;
            if (Utils.EnableAddProgramToCalendar)
            {
                txt_program_addcalendaricon.Visibility = ViewStates.Visible;
            }
            else
            {
                txt_program_addcalendaricon.Visibility = ViewStates.Gone;
            }
        }

        private void SetClicksForViews()
        {
            txtBackIcon.Click += TxtBackIcon_Click;
            txt_program_favicon.Click += Txt_program_favicon_Click;
        }

        private void TxtBackIcon_Click(object sender, EventArgs e)
        {
            OnBackPressed();
        }

        private void SetTextForViews()
        {
            txtBackIcon.Text = FontAwesomeIcons.fa_angle_left.ToString();
            // A MyProgram value of 0 shows the hollow favourite icon; any other value shows the
            // filled one.
            if (ProgramListItem.MyProgram==0)
            {
                txt_program_favicon.Text = FontAwesomeCodeHelper.FAVOURITEHOLOTAG;
            }
            else
            {
                txt_program_favicon.Text = FontAwesomeCodeHelper.FAVOURITEFILLTAG;
            }
            txt_program_addcalendaricon.Text = FontAwesomeIcons.fa_calendar_plus_o.ToString();
        }

        private void SetColorForViews()
        {
            RelativeTopNav.SetBackgroundColor(Color.ParseColor(Utils.topNavBackgroundColor));
            txtBackIcon.SetTextColor(Color.ParseColor(Utils.topNavForegroundColor));
            txt_program_favicon.SetTextColor(Color.ParseColor(Utils.topNavForegroundColor));
            txt_program_addcalendaricon.SetTextColor(Color.ParseColor(Utils.topNavForegroundColor));
        }

        private void SetTypeFaceForViews()
        {
            txtBackIcon.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
            txt_program_favicon.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
            txt_program_addcalendaricon.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
        }

        private void InitAllViews()
        {
            mFrmRootLayout = FindViewById<FrameLayout>(Resource.Id.mFrmRootLayout);

            RelativeTopNav = FindViewById<RelativeLayout>(Resource.Id.RelativeTopNav);
            txtBackIcon = FindViewById<TextView>(Resource.Id.txtBackIcon);
            txt_program_favicon = FindViewById<TextView>(Resource.Id.txt_program_favicon);
            txt_program_addcalendaricon = FindViewById<TextView>(Resource.Id.txt_program_addcalendaricon);
        }

        private void Txt_program_favicon_Click(object sender, EventArgs e)
        {
           // Relies on the fragment attached in OnCreate under the same tag.
           var fragment = (ProgramFragment)SupportFragmentManager
                .FindFragmentByTag("ProgramSingleFragment");
           
            // The icon is set from the state before the change: a favourite gets the hollow icon,
            // a non-favourite the filled one. Then the fragment receives the current favourite
            // state to change it.
            if (fragment.IsProgramFavourite())
            {
                txt_program_favicon.Text = FontAwesomeCodeHelper.FAVOURITEHOLOTAG;
            }
            else
            {
                txt_program_favicon.Text = FontAwesomeCodeHelper.FAVOURITEFILLTAG;
            }

            fragment.ChangeMyProgram(fragment.IsProgramFavourite(), this);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // The flag is cleared after the dialog is shown, so the message appears only once per
            // setting.
            if (Util.IsShowOkDialogOnScannerClose)
            {
                ShowOkDialog(Resources.GetString(Resource.String.denywebaccess));
                Util.IsShowOkDialogOnScannerClose = false;
            }
        }
        private void ShowOkDialog(string message)
        {
            Android.App.AlertDialog adDialog = null;
            // The dialog is built on whatever activity CrossCurrentActivity reports as current,
            // not necessarily this one.
            adDialog = new Android.App.AlertDialog.Builder(Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity).Create();
            adDialog.SetTitle("");
            adDialog.SetMessage(message);
            adDialog.SetCancelable(false);
            adDialog.SetButton(Resources.GetString(Resource.String.welcome_webinar_dialog_ok),
                    (s, args) =>
                    {
                        // The OK handler runs on the UI thread, hiding and cancelling the dialog
                        // and dismissing the shared HUD dialog.
                        RunOnUiThread(() =>
                        {
                            adDialog.Hide();
                            adDialog.Cancel();

                            CustomAndHudDialog.Shared.Dismiss();

                        });



                    });

            adDialog.Show();
        }

    
    

      
    }
}
