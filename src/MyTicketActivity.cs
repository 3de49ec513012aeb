/*
 * Shows the user's ticket image and code for the current event. OnCreate reads the auth token and
 * event id, sets up the header and a swipe-to-refresh control. On each resume, an online device
 * fetches the ticket when the stored fetch time is older than Utils.refreshTime minutes, otherwise
 * the cached ticket is shown; an offline device shows the cached ticket or a message. Refresh
 * downloads the ticket and its image, saves both with a UTC timestamp, and updates the views on
 * the UI thread.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Content.PM;
using Android.Content;
using EventApp.HelperClasses;
using EventApp.Core.Model;
using Android.Graphics;
using static EventApp.CustomAndHud.CustomAndHudDialog;
using EventApp.CustomAndHud;
using System;
using Android.Graphics.Drawables;
using Android.Net;
using System.Threading.Tasks;
using Square.Picasso;
using System.Net.Http.Headers;
using System.Net.Http;
using AndroidX.SwipeRefreshLayout.Widget;
using System.IO;
using EventApp.Core.HelperClasses;
using EventApp.Core.HelperClasses.APICalls;
using Java.IO;
using Object = Java.Lang.Object;

namespace EventApp
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait,Exported=false)]
    public class MyTicketActivity : BaseActivity
    {
        string AuthToken;
        string EventId;
        /// <summary>
        /// The ticket last loaded from the database or the server; Refresh sets it and its UI
        /// callback reads it.
        /// </summary>
        MyTicket myTicket;
        TextView lblMainHeaderTitle;
        private TextView txtSliderIcon;
        private SwipeRefreshLayout refresher;
        ImageView myTicketImage;
        TextView myTicketCode;
        private RelativeLayout RelativeTopNav;

        /// <summary>
        /// Unlike OnResume, this method has no try block, so a failure here is not caught in this
        /// class.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {

            base.OnCreate(savedInstanceState);


            SetContentView(Resource.Layout.activity_my_ticket);

            // Read before OnCreate returns, so OnResume finds AuthToken and EventId set.
            var appId = AndroidSecureStorage.GetInstance().GetCurrentAppId().Result;
            AuthToken = AndroidSecureStorage.GetInstance().GetString(HelperClasses.AndroidSecureStorage.GetFormattedAppString(appId,"AuthToken")).Result;
            EventId = AndroidSecureStorage.GetInstance().GetString(HelperClasses.AndroidSecureStorage.GetFormattedAppString(appId, "GlobalEventId")).Result;

            ////Find the controls here..
            txtSliderIcon = FindViewById<TextView>(Resource.Id.txtSliderIcon);
            lblMainHeaderTitle = FindViewById<TextView>(Resource.Id.txt1);
            myTicketImage = FindViewById<ImageView>(Resource.Id.my_ticket_image);
            myTicketCode = FindViewById<TextView>(Resource.Id.my_ticket_code);
            RelativeTopNav = FindViewById<RelativeLayout>(Resource.Id.relativeTopNav);

            // Icon-font glyph drawn with the FontAwesome typeface set next; a tap calls Toggle to
            // open or close the sliding menu.
            txtSliderIcon.Text = "\uF0C9";
            txtSliderIcon.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
            txtSliderIcon.SetTextColor(Color.ParseColor(Utils.topNavForegroundColor));
            txtSliderIcon.Click += (sender, e) =>
            {
                Toggle();
            };

            lblMainHeaderTitle.SetTypeface(FontFactory.GetFontBold(this), TypefaceStyle.Normal);
            lblMainHeaderTitle.SetTextColor(Color.ParseColor(Utils.topNavForegroundColor));
            RelativeTopNav.SetBackgroundColor(Color.ParseColor(Utils.topNavBackgroundColor));


            refresher = FindViewById<SwipeRefreshLayout>(Resource.Id.Refresher);
            // The swipe spinner cycles through these four colors while a refresh runs.
            refresher.SetColorSchemeResources( Resource.Color.primaryFlat, Resource.Color.successFlat, Resource.Color.infoFlat, Resource.Color.warningFlat);
            refresher.Refresh += HandleRefresh;
        }

        /// <summary>
        /// async void so it can await the refresh. Any exception from the awaited refresh, or from
        /// reading the cached ticket, ends in the catch below, which closes the shared dialog and
        /// shows an error toast.
        /// </summary>
        protected override async void OnResume()
        {
            base.OnResume();
            try
            {
                
                var activitiy = ((ConnectivityManager)GetSystemService(Context.ConnectivityService)).ActiveNetworkInfo;

                if (activitiy != null && activitiy.IsConnected)
                {
                    await RefreshIfGreaterThan15();
                }
                else
                {
                    // Offline path: the cached ticket for this event is used, and the message is
                    // shown only when nothing is cached.
                    myTicket = SQLClient.getInstance().GetMyTicket(Convert.ToInt32(EventId));
                    if (myTicket == null)
                    {
                        Toast.MakeText(this, "Internet connection required", ToastLength.Long).Show();
                        return;
                    }

                    // The image is drawn only when its downloaded file still exists; the code text
                    // is set regardless.
                    Java.IO.File f = new Java.IO.File(myTicket.TicketPath);
                    if (f.Exists())
                    {
                        string path = myTicket.TicketPath;
                        Bitmap bitmap = BitmapFactory.DecodeFile(path);
                        myTicketImage.SetImageBitmap(bitmap);
                    }
                    myTicketCode.Text = myTicket.TicketCode;
                }
            }
            catch (Exception err)
            {
                CustomAndHudDialog.Shared.Dismiss();
                Toast.MakeText(this, Resources.GetString(Resource.String.service_error), ToastLength.Long).Show();
                Logger.PrintErrorMessage("Error: " + err);
            }
         }

        /// <summary>
        /// Decides between a server refresh and the cached ticket based on the MyTicketDatetime
        /// stored in the utility table.
        /// </summary>
        private async Task RefreshIfGreaterThan15()
        {

            DateTime lastDT;
            var dbUtility = SQLClient.getInstance().GetUtility(Convert.ToInt32(EventId));
            if (dbUtility.Count > 0)
                lastDT = dbUtility[0].MyTicketDatetime;
            else
                lastDT = DateTime.Now.AddYears(-5);

            // Both sides are UTC, since Refresh stores the time with ToUniversalTime. Example:
            // stored 09:00 UTC, now 09:40 UTC, and a refreshTime of 30 gives 40 > 30, so Refresh
            // runs.
            if ((DateTime.Now.ToUniversalTime() - lastDT).TotalMinutes > Utils.refreshTime)
            {
                // Runs off the UI thread and is awaited, so failures inside it reach the catch in
                // OnResume.
                await Task.Run(async () =>
                {
                    await Refresh();
                    Shared.Dismiss();
                });
            }
            else
            {
                myTicket = SQLClient.getInstance().GetMyTicket(Convert.ToInt32(EventId));
                Java.IO.File f = new Java.IO.File(myTicket.TicketPath);
                if (f.Exists())
                {
                    string path = myTicket.TicketPath;
                    Bitmap bitmap = BitmapFactory.DecodeFile(path);
                    myTicketImage.SetImageBitmap(bitmap);
                }
                myTicketCode.Text = myTicket.TicketCode;
            }
        }
        /// <summary>
        /// Swipe-to-refresh handler; it ignores the freshness window and always fetches when
        /// online. On success the spinner is stopped inside Refresh's UI callback, and on failure
        /// or when offline it is stopped here.
        /// </summary>
        public async void HandleRefresh(object sender, EventArgs e)
        {
            var activitiy = ((ConnectivityManager)GetSystemService(Context.ConnectivityService)).ActiveNetworkInfo;

            if (activitiy != null && activitiy.IsConnected)
            {
                try
                {
                    //Fresh data from server 
                    await Refresh();
                }
                catch (System.Exception)
                {
                    refresher.Refreshing = false;
                    Toast.MakeText(this, Resources.GetString(Resource.String.service_error), ToastLength.Long).Show();
                }
            }
            else
            {
                refresher.Refreshing = false;
                Toast.MakeText(this, "Internet connection required", ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Fetches the ticket, downloads its image, saves the ticket with the image path, and
        /// records the fetch time, in that order. The timestamp is written only after the save, so
        /// a failed fetch leaves the old time and the next resume tries again.
        /// </summary>
        private async Task Refresh()
        {
            myTicket = await APIClient.getInstance().GetMyTicketInformation(AuthToken);
            string imagpath = string.Empty;
            // The image file is named per event; for EventId "42" the name is "ticket42". The path
            // it was saved to comes back through the out parameter.
            Utils.GetImageFormUrl(myTicket.TicketUrl, string.Format("ticket{0}", EventId), out imagpath);
            myTicket.TicketPath = imagpath;
            SQLClient.getInstance().SaveMyTicket(myTicket, Convert.ToInt32(EventId));
            SQLClient.getInstance().UpdateMyTicketDatetime(Convert.ToInt32(EventId), DateTime.Now.ToUniversalTime());
           

            // Refresh can run on a pool thread through Task.Run, so view updates are posted to the
            // UI thread.
            RunOnUiThread(() =>
            {
                Java.IO.File f = new Java.IO.File(myTicket.TicketPath);
                if (f.Exists())
                {
                    string path = myTicket.TicketPath;
                    Bitmap bitmap = BitmapFactory.DecodeFile(path);
                    myTicketImage.SetImageBitmap(bitmap);
                }

                myTicketCode.Text = myTicket.TicketCode;
                // Stops the swipe spinner, which HandleRefresh leaves running on success.
                refresher.Refreshing = false;
            });
        }
    }
}
