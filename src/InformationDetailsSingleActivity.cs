/*
 * Shows one information item full screen. It takes the item id, title and external URL from the
 * launching intent, styles a top bar, and puts an InformationFragment for that id into the root
 * frame. It also writes "InformationSingleActivity" as the activity type in secure storage, keyed
 * by the current app id. The share glyph appears only for URLs that contain ".pdf". Tapping it
 * lets the user share that URL or open it in a browser. If the URL is an http or https link with a
 * "url" query parameter, that inner value is used instead.
 */
using System;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using EventApp.HelperClasses;
using Refractored.Controls;
using AndroidX.SwipeRefreshLayout.Widget;
using EventApp.Core.HelperClasses.APICalls;
using EventApp.CustomAndHud;
using System.Web;
using Android.Net;
using EventApp.Models;
using EventApp.Core.HelperClasses;

namespace EventApp
{
    [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/Theme.MyAppTheme", Exported = false)]
    class InformationDetailsSingleActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        FrameLayout mFrmRootLayout;
        RelativeLayout RelativeTopNav;
        TextView txtBackIcon, ProgramImgTitle, txtShareIcon;
        /// <summary>
        /// txtUrl starts as the "ExternalUrl" extra. The share handler may overwrite it with the
        /// unwrapped "url" query value, and later taps then work on that value.
        /// </summary>
        string InformationId, IndexId, ActivityType, InfoTitle, AuthToken, txtUrl;
        bool fromLeftMenu;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // InitAllViews looks up its views in this layout, so the layout must be set before
            // that call.
            SetContentView(Resource.Layout.InformationDetails);
            Util.StatusBarColor(this);

            // The extras are read before SetTextForViews runs, because that method uses txtUrl and
            // InfoTitle.
            InformationId = Intent.GetStringExtra("subId");
            InfoTitle = Intent.GetStringExtra("InfoTitle");
            fromLeftMenu = Intent.GetBooleanExtra("FromLeftMenu", false);
            txtUrl = Intent.GetStringExtra("ExternalUrl");

            // InitAllViews fills the view fields. The three Set... methods that follow dereference
            // those fields, so it must come first.
            InitAllViews();
            SetTextForViews();
            SetTypeFaceForViews();
            SetColorForViews();

            txtShareIcon.Click += TxtShareIcon_Click;

            txtBackIcon.Click += (sender, e) =>
            {
                OnBackPressed();
            };

            // Reading .Result blocks the UI thread until the app id task completes.
            int appId = AndroidSecureStorage.GetInstance().GetCurrentAppId().Result;

            AndroidSecureStorage.GetInstance().SetString(AndroidSecureStorage.GetFormattedAppString(appId, "ActivityType"), "InformationSingleActivity");

            // The check lowercases the URL and looks for a substring. A URL ending in "Guide.PDF"
            // shows the glyph, and so does one with ".pdf" anywhere in its path or query.
            // Invisible keeps the glyph's space in the bar, unlike Gone.
            if (!string.IsNullOrEmpty(txtUrl) && txtUrl.ToLower().Contains(".pdf"))
            {
                txtShareIcon.Visibility = ViewStates.Visible;
            }
            else
            {
                txtShareIcon.Visibility = ViewStates.Invisible;
            }

            try
            {
                // Any exception from building or committing the fragment is shown as a short toast
                // rather than ending the activity.
                SupportFragmentManager.BeginTransaction().Replace(mFrmRootLayout.Id, new InformationFragment(InformationId), "InformationSingleActivity").Commit();
            }
            catch (Exception exx)
            {
                Toast.MakeText(this, exx.Message, ToastLength.Short).Show();
            }
        }





        void SetColorForViews()
        {
            // Color.ParseColor throws on a malformed color string, so both Utils colors must be
            // valid color strings.
            RelativeTopNav.SetBackgroundColor(Color.ParseColor(Utils.topNavBackgroundColor));

            txtBackIcon.SetTextColor(Color.ParseColor(Utils.topNavForegroundColor));
            ProgramImgTitle.SetTextColor(Color.ParseColor(Utils.topNavForegroundColor));
        }

        void SetTypeFaceForViews()
        {
            txtShareIcon.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
            txtBackIcon.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
            ProgramImgTitle.SetTypeface(FontFactory.GetFontMedium(this), TypefaceStyle.Normal);
            // The second SetTypeface call takes effect, so the title ends up in the medium font
            // with Bold style.
            ProgramImgTitle.SetTypeface(FontFactory.GetFontMedium(this), TypefaceStyle.Bold);
        }

        void SetTextForViews()
        {
            txtBackIcon.Text = FontAwesomeIcons.fa_angle_left.ToString();
            txtShareIcon.Text = "\uf045";
            // The title shows InfoTitle only when an external URL was passed. Otherwise it is
            // cleared.
            if (!string.IsNullOrEmpty(txtUrl))
            {
                ProgramImgTitle.Text = InfoTitle;
            }
            else
            {
                ProgramImgTitle.Text = string.Empty;
            }
        }

        void InitAllViews()
        {
            RelativeTopNav = FindViewById<RelativeLayout>(Resource.Id.programheader);
            mFrmRootLayout = FindViewById<FrameLayout>(Resource.Id.FrmRootLayout);
            txtBackIcon = FindViewById<TextView>(Resource.Id.txtBackIcon);
            ProgramImgTitle = FindViewById<TextView>(Resource.Id.ProgramImgTitle);
            txtShareIcon = FindViewById<TextView>(Resource.Id.txtShareIcon);
        }

        private void TxtShareIcon_Click(object sender, EventArgs e)
        {
            // The click handler uses the indices of this array: 0 shares, 1 opens the URL, 2
            // cancels.
            string[] options = { "Share", "Open in Browser", "Cancel" };

            AlertDialog.Builder builder = new AlertDialog.Builder(this, AlertDialog.ThemeHoloLight);
            builder.SetTitle("Select action");

            builder.SetItems(options, (innersender, innerargs) =>
            {
                // Index 2 (Cancel) returns before any intent is built. The list dialog closes
                // itself on any item tap.
                if (innerargs.Which == 2)
                {
                    return;
                }
                System.Uri uri;
                // The URL must be absolute with an http or https scheme. Relative or other-scheme
                // URLs skip the unwrapping and are used as they are.
                var isWebUrl = System.Uri.TryCreate(txtUrl, UriKind.Absolute, out uri)
                                   && (uri.Scheme == System.Uri.UriSchemeHttp || uri.Scheme == System.Uri.UriSchemeHttps);

                if (isWebUrl)
                {
                    // ParseQueryString decodes the values. A link whose query holds url= followed
                    // by an encoded address yields the decoded address, which replaces txtUrl.
                    var query = HttpUtility.ParseQueryString(uri.Query);
                    if (query["url"] != null)
                    {
                        txtUrl = query["url"];
                    }
                }

                Intent intent = new Intent();
                // Share sends the URL as plain text. Open passes it as the intent's data, so a
                // browser or viewer can handle it.
                if (innerargs.Which == 0)
                {
                    intent.SetAction(Intent.ActionSend);
                    intent.PutExtra(Intent.ExtraText, txtUrl);
                    intent.SetType("text/plain");
                }
                if (innerargs.Which == 1)
                {
                    intent.SetAction(Intent.ActionView);
                    intent.SetData(Android.Net.Uri.Parse(txtUrl));
                }


                // Both choices go through a chooser titled "Share", so the user always picks the
                // target app.
                StartActivity(Intent.CreateChooser(intent, "Share"));
            });

            builder.Show();
        }

        public override void OnBackPressed()
        {
            // The transition is set after Finish so the custom enter and leave animations apply to
            // this exit.
            Finish();
            OverridePendingTransition(Resource.Animation.animation_enter, Resource.Animation.animation_leave);
        }
    }
}
