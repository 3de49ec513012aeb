/*
 * Reads the subId, IndexId and ActivityType extras and the stored app and event ids, then loads
 * two lists from SQLClient: the page ids for the adapter and the CustomCategories rows for the
 * header. The pager opens at IndexId - 1. Each page change calls OnPageSelected, which reads the
 * row at the same position to set the header. The share handler reads the URL that UpdateHeader
 * stored in txtUrl, so a list position must name the same item in both lists.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using EventApp.HelperClasses;
using EventApp.Models;

namespace EventApp
{
    /// <summary>
    /// Pages through information items, opened at the tapped one: the top-level items not pinned to
    /// the menu for MainNormal and MainExternalUrl, the items of folder subId for FolderNormal and
    /// FolderExternalUrl. IndexId is the row's srNo, counted from 1. The header shows the title of a
    /// link item and, for a PDF link, the share icon.
    /// </summary>
    [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/Theme.MyAppTheme", Exported = false)]
    public class InformationDetailsSlideActivity : AndroidX.AppCompat.App.AppCompatActivity, ViewPager.IOnPageChangeListener
    {
        ViewPager pager;
        RelativeLayout RelativeTopNav;
        TextView txtBackIcon, ProgramImgTitle, txtShareIcon;
        /// <summary>
        /// Rows indexed by page position, one for each page id.
        /// </summary>
        List<CustomCategories> pageItems;
        /// <summary>
        /// The current page's link, or null; UpdateHeader sets it and the share handler reads it.
        /// </summary>
        string txtUrl;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.InformationDetailsSlide);
            Util.StatusBarColor(this);

            string subId = Intent.GetStringExtra("subId");
            // IndexId "3" opens the third page at position 2; a missing extra converts to 0.
            int indexId = Convert.ToInt32(Intent.GetStringExtra("IndexId"));
            string activityType = Intent.GetStringExtra("ActivityType");

            var storage = AndroidSecureStorage.GetInstance();
            int appId = storage.GetCurrentAppId().Result;
            // The key is scoped by app id, for example "3_GlobalEventId" for app 3.
            int eventId = Convert.ToInt32(storage.GetString(AndroidSecureStorage.GetFormattedAppString(appId, "GlobalEventId")).Result);
            // The participant's groups limit both lists to the items shown to them.
            string participantGroups = SQLClient.getInstance().GetParticipantInformation().ParticipantGroups;

            List<string> pageIds;
            // Any other ActivityType, including MainNormal and MainExternalUrl, takes the
            // top-level branch.
            if (activityType == "FolderNormal" || activityType == "FolderExternalUrl")
            {
                pageIds = SQLClient.getInstance().GetInformationListForFolderWithParticipantGroups(Convert.ToInt32(subId), eventId, participantGroups);
                pageItems = SQLClient.getInstance().GetInformationListTitleForFolderWithParticipantGroups(Convert.ToInt32(subId), eventId, participantGroups);
            }
            else
            {
                pageIds = SQLClient.getInstance().GetInformationListWithoutFolderWithParticipantGroups(eventId, participantGroups);
                pageItems = SQLClient.getInstance().GetInformationListTitleWithParticipantGroups(eventId, participantGroups);
                // Items pinned to the menu are left out of the list, so they get no page either.
                pageIds.RemoveAll(id => pageItems.Exists(x => x.PinnedToMenu && x.customCategoryItemId.ToString() == id));
                // This runs after the id filter, which needs the pinned rows still present to find
                // their ids.
                pageItems.RemoveAll(x => x.PinnedToMenu);
            }

            RelativeTopNav = FindViewById<RelativeLayout>(Resource.Id.programheader);
            txtBackIcon = FindViewById<TextView>(Resource.Id.txtBackIcon);
            ProgramImgTitle = FindViewById<TextView>(Resource.Id.ProgramImgTitle);
            txtShareIcon = FindViewById<TextView>(Resource.Id.txtShareIcon);
            pager = FindViewById<ViewPager>(Resource.Id.pager);

            RelativeTopNav.SetBackgroundColor(Color.ParseColor(Utils.topNavBackgroundColor));
            txtBackIcon.SetTextColor(Color.ParseColor(Utils.topNavForegroundColor));
            ProgramImgTitle.SetTextColor(Color.ParseColor(Utils.topNavForegroundColor));
            txtBackIcon.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
            txtShareIcon.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
            ProgramImgTitle.SetTypeface(FontFactory.GetFontMedium(this), TypefaceStyle.Bold);
            txtBackIcon.Text = FontAwesomeIcons.fa_angle_left.ToString();
            txtShareIcon.Text = "\uf045";
            // The back icon goes through OnBackPressed, so it gets the same closing animation.
            txtBackIcon.Click += (sender, e) => OnBackPressed();
            txtShareIcon.Click += TxtShareIcon_Click;

            pager.Adapter = new InformationFragmentAdapter(SupportFragmentManager, pageIds);
            pager.AddOnPageChangeListener(this);
            // The jump is made without animation, so the tapped item shows at once.
            pager.SetCurrentItem(indexId - 1, false);
            // With no rows, pageItems[position] would throw, so the header is left unset.
            if (pageItems.Count > 0)
            {
                // Moving to position 0 while already there reports no page change, so the first
                // header is set here; for other pages it is just set twice from the same row.
                OnPageSelected(pager.CurrentItem);
            }

            // The folder's list shows the stored rows when it is returned to.
            InformationSpeakerActivity.isBack = true;
        }

        /// <summary>
        /// A link item shows its title, and a PDF link the share icon; other items show neither.
        /// </summary>
        void UpdateHeader(string title, string url)
        {
            txtUrl = url;
            // A link item titled "Venue map" shows that title; an item without a link shows an
            // empty title.
            ProgramImgTitle.Text = string.IsNullOrEmpty(url) ? string.Empty : title;
            // The check ignores case and matches anywhere in the URL, so ".../File.PDF?x=1" shows
            // the icon.
            txtShareIcon.Visibility = !string.IsNullOrEmpty(url) && url.ToLower().Contains(".pdf") ? ViewStates.Visible : ViewStates.Invisible;
        }

        public void OnPageSelected(int position)
        {
            var item = pageItems[position];
            // Only ContentType "ExternalUrl" passes its URL; every other type passes null, which
            // clears txtUrl.
            UpdateHeader(item.Name, item.ContentType == "ExternalUrl" ? item.ContentUrl : null);
        }

        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
        }

        public void OnPageScrollStateChanged(int state)
        {
        }

        /// <summary>
        /// Offers Share, Open in Browser or Cancel for the page's link; a link that wraps its target
        /// in a "url" query parameter gives the target.
        /// </summary>
        private void TxtShareIcon_Click(object sender, EventArgs e)
        {
            string[] options = { "Share", "Open in Browser", "Cancel" };
            AlertDialog.Builder builder = new AlertDialog.Builder(this, AlertDialog.ThemeHoloLight);
            builder.SetTitle("Select action");
            builder.SetItems(options, (innersender, innerargs) =>
            {
                // Which is the index in options: 0 is Share, 1 is Open in Browser, 2 is Cancel.
                if (innerargs.Which == 2)
                {
                    return;
                }
                string url = txtUrl;
                if (System.Uri.TryCreate(url, UriKind.Absolute, out var uri) && (uri.Scheme == System.Uri.UriSchemeHttp || uri.Scheme == System.Uri.UriSchemeHttps))
                {
                    url = System.Web.HttpUtility.ParseQueryString(uri.Query)["url"] ?? url;
                }
                Intent intent = new Intent();
                if (innerargs.Which == 0)
                {
                    intent.SetAction(Intent.ActionSend);
                    intent.PutExtra(Intent.ExtraText, url);
                    intent.SetType("text/plain");
                }
                else
                {
                    intent.SetAction(Intent.ActionView);
                    intent.SetData(Android.Net.Uri.Parse(url));
                }
                // Both actions go through a chooser titled "Share".
                StartActivity(Intent.CreateChooser(intent, "Share"));
            });
            builder.Show();
        }

        public override void OnBackPressed()
        {
            Finish();
            // Called after Finish, this sets the animations for the closing transition.
            OverridePendingTransition(Resource.Animation.animation_enter, Resource.Animation.animation_leave);
        }
    }
}
