/*
 * Shows one participant by putting a ParticipantFragment for the passed id into the Agenda
 * layout's root frame, under a styled top bar with back and add glyphs. The add glyph looks up the
 * participant in the local store by id and current event. It then opens the system insert-contact
 * screen prefilled with name, phone, email and notes. AttachBaseContext caps the font scale before
 * any resource is loaded, with one cap for tablets and another for phones.
 */
using System;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using EventApp.HelperClasses;
using EventApp.Models;

namespace EventApp
{
    [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Exported = false)]
    public class LeaderBoardParticipantActivity : FragmentActivity
    {
        FrameLayout mFrmRoot;
        RelativeLayout RelativeTopNav;
        TextView txtBackIcon, ProgramImgTitle, txtAddContact;

        /// <summary>
        /// GlobleEventId is read from secure storage and used only by the add-contact lookup.
        /// </summary>
        int GlobleEventId;

        /// <summary>
        /// After each await the method continues on the UI thread. The header setup and fragment
        /// commit therefore happen only after both storage reads finish.
        /// </summary>
        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // This call must come before SetContentView, as Android requires.
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.Agenda);
            Util.StatusBarColor(this);

            int appId = await AndroidSecureStorage.GetInstance().GetCurrentAppId();
            txtBackIcon = FindViewById<TextView>(Resource.Id.txtBackIcon);
            txtAddContact = FindViewById<TextView>(Resource.Id.txtAdd);
            ProgramImgTitle = FindViewById<TextView>(Resource.Id.ProgramImgTitle);
            RelativeTopNav = FindViewById<RelativeLayout>(Resource.Id.programheader);
            mFrmRoot = FindViewById<FrameLayout>(Resource.Id.FrmRootLayout);

            // A missing or empty extra becomes "0", so the later Convert.ToInt32 gets a number. A
            // non-numeric extra would throw FormatException there.
            string ParticipantId = string.IsNullOrEmpty(Intent.GetStringExtra("ParticipantId")) ? "0" : Intent.GetStringExtra("ParticipantId");
            string eventId = await AndroidSecureStorage.GetInstance().GetString(AndroidSecureStorage.GetFormattedAppString(appId, "GlobalEventId"));
            GlobleEventId = Convert.ToInt32(eventId);

            txtBackIcon.Text = FontAwesomeIcons.fa_angle_left.ToString();
            txtAddContact.Text = "\uf067";

            RelativeTopNav.SetBackgroundColor(Color.ParseColor(Utils.topNavBackgroundColor));

            txtBackIcon.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
            txtBackIcon.SetTextColor(Color.ParseColor(Utils.topNavForegroundColor));
            txtAddContact.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
            txtAddContact.SetTextColor(Color.ParseColor(Utils.topNavForegroundColor));

            ProgramImgTitle.SetTextColor(Color.ParseColor(Utils.topNavForegroundColor));
            ProgramImgTitle.SetTypeface(FontFactory.GetFontMedium(this), TypefaceStyle.Normal);
            // The second SetTypeface call takes effect, so the title ends up in the medium font
            // with Bold style.
            ProgramImgTitle.SetTypeface(FontFactory.GetFontMedium(this), TypefaceStyle.Bold);

            txtBackIcon.Click += (sender, e) =>
              {
                  OnBackPressed();
              };

            txtAddContact.Click += (sender, e) =>
              {
                  // The participant is looked up again at tap time, so the contact uses the
                  // current stored values.
                  Participants _participant = SQLClient.getInstance().GetItemFromParticipantList(Convert.ToInt32(ParticipantId), GlobleEventId);
                  var intent = new Intent(Intent.ActionInsert, Android.Provider.ContactsContract.Contacts.ContentUri);
                  // SetType clears the data URI passed to the constructor. The intent goes out
                  // with the insert action and the contact directory type.
                  intent.SetType("vnd.android.cursor.dir/contact");
                  intent.PutExtra("name", _participant.FirstName + " " + _participant.LastName);
                  intent.PutExtra("phone", _participant.Phone);
                  intent.PutExtra("email", _participant.Email);
                  // A non-blank Note is preferred. Otherwise the Notes value is passed, even when
                  // it is empty.
                  if (!string.IsNullOrWhiteSpace(_participant.Note))
                  {
                      intent.PutExtra("notes", _participant.Note);
                  }
                  else
                  {
                      intent.PutExtra("notes", _participant.Notes);
                  }

                  // The request code is not checked.
                  StartActivityForResult(intent, 1);
              };

            ParticipantFragment _pFragment = new ParticipantFragment(ParticipantId);
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.FrmRootLayout, _pFragment, "Participant").Commit();
        }

        public override void OnBackPressed()
        {
            Finish();
            OverridePendingTransition(Resource.Animation.animation_enter, Resource.Animation.animation_leave);
        }

        protected override void AttachBaseContext(Context @base)
        {
            // This runs before OnCreate, so every resource and layout in the activity uses the
            // capped configuration.
            base.AttachBaseContext(useCustomConfig(@base));
        }

        /// <summary>
        /// Caps the font scale by device type. If the system scale exceeds the cap, a fresh
        /// Configuration with only FontScale set is applied, and the other settings come from the
        /// base context. At or below the cap, the context is rebuilt with its own unchanged
        /// configuration.
        /// </summary>
        private Context useCustomConfig(Context context)
        {
            DisplayMetrics metrics = context.Resources.DisplayMetrics;
            if (Util.IsTablet(context, metrics))
            {
                if (context.Resources.Configuration.FontScale > Util.TabFontScaleFactor)
                {
                    Android.Content.Res.Configuration config = new Android.Content.Res.Configuration();
                    config.FontScale = Util.TabFontScaleFactor;
                    return context.CreateConfigurationContext(config);
                }
            }
            else
            {
                if (context.Resources.Configuration.FontScale > Util.MobileThresholdScaleFactor)
                {
                    Android.Content.Res.Configuration config = new Android.Content.Res.Configuration();
                    config.FontScale = Util.MobileThresholdScaleFactor;
                    return context.CreateConfigurationContext(config);
                }
            }

            return context.CreateConfigurationContext(context.Resources.Configuration);
        }
    }
}
