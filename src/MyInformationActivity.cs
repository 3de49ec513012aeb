/*
 * Shows the current participant's information entries in a list that is filled from the local
 * database and refreshed from the server. OnCreate reads the auth token and event id from
 * AndroidSecureStorage, sets up the header and sliding menu, shows a loading dialog and fills the
 * list from the database. OnResume then starts a background thread that checks how old the last
 * fetch is and, if it is too old and the device is online, fetches again and reloads the list on
 * the UI thread. When the database has no rows, SetValuesFromDatabase starts its own fetch and
 * calls itself again once rows are stored.
 */
using Android.App;
using Android.Widget;
using Android.Views;
using Android.OS;
using Android.Content.PM;
using Android.Content;
using EventApp.HelperClasses;
using static EventApp.CustomAndHud.CustomAndHudDialog;
using EventApp.CustomAndHud;
using System;
using Android.Graphics;
using System.Collections.Generic;
using Android.Net;
using System.Threading;
using EventApp.Core.HelperClasses.APICalls;
using Newtonsoft.Json;
using EventApp.Models;

namespace EventApp
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait,Exported=false, Theme = "@style/Theme.MyMaterialAppTheme")]
    public class MyInformationActivity : BaseActivity
    {
        TextView lblMainHeaderTitle;
        private TextView txtSliderIcon;
        private TextView emptyList;
        private ListView MyInfoListView;
        private RelativeLayout RelativeTopNav;
        List<Models.MyInformation> ListViewMyInfo;
        MyInformationAdapter adapter;
        List<Models.MyInformation> myInformation;
        /// <summary>
        /// The list handed to the adapter; it is cleared and refilled on every load, so it always
        /// mirrors the latest database read.
        /// </summary>
        List<MyInformationBaseClass> tableItems = new List<MyInformationBaseClass>();
        /// <summary>
        /// Kept across resumes. It starts as DateTime.MinValue, so when no utility row exists on
        /// the first resume the elapsed time is huge and a fetch is attempted.
        /// </summary>
        DateTime SqlLastTime;
        string AuthToken;
        /// <summary>
        /// Stays empty until OnCreate reads it from storage; later steps convert it with
        /// Convert.ToInt32.
        /// </summary>
        string GlobleEventId = string.Empty;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                // The menu slides in from the left, and a touch anywhere on the content can drag
                // it open.
                SlidingMenu.Mode = SlidingMenuSharp.MenuMode.Left;
                SlidingMenu.TouchModeAbove = SlidingMenuSharp.TouchMode.Fullscreen;
                SetContentView(Resource.Layout.activity_my_information);
                Util.StatusBarColor(this);
                // Read before OnCreate returns, so OnResume finds GlobleEventId set. Any exception
                // in this block is swallowed without a message.
                var appId = AndroidSecureStorage.GetInstance().GetCurrentAppId().Result;
                AuthToken = AndroidSecureStorage.GetInstance().GetString(  HelperClasses.AndroidSecureStorage.GetFormattedAppString(appId, "AuthToken")).Result;
                GlobleEventId = AndroidSecureStorage.GetInstance().GetString(HelperClasses.AndroidSecureStorage.GetFormattedAppString(appId, "GlobalEventId")).Result;

                txtSliderIcon = FindViewById<TextView>(Resource.Id.txtHeaderIcon);
                lblMainHeaderTitle = FindViewById<TextView>(Resource.Id.txt1);
                MyInfoListView = FindViewById<ListView>(Resource.Id.listView_Fav);
                emptyList = FindViewById<TextView>(Resource.Id.emptyList);
                emptyList.SetTypeface(FontFactory.GetFontMedium(this), TypefaceStyle.Normal);
                RelativeTopNav = FindViewById<RelativeLayout>(Resource.Id.relativeTopNav);



                lblMainHeaderTitle.SetTypeface(FontFactory.GetFontBold(this), TypefaceStyle.Normal);
                txtSliderIcon.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
                txtSliderIcon.SetTextColor(Color.ParseColor(Utils.topNavForegroundColor));
                // Icon-font glyph drawn with the FontAwesome typeface set just above; tapping it
                // calls Toggle to open or close the sliding menu.
                txtSliderIcon.Text = "\uF0C9";
                RelativeTopNav.SetBackgroundColor(Color.ParseColor(Utils.topNavBackgroundColor));
                lblMainHeaderTitle.SetTextColor(Color.ParseColor(Utils.topNavForegroundColor));

                emptyList = FindViewById<TextView>(Resource.Id.emptyList);
                emptyList.SetTypeface(FontFactory.GetFontMedium(this), TypefaceStyle.Normal);

                txtSliderIcon.Click += (sender, e) =>
                {
                    Toggle();
                }
                    ;
                // The loading dialog shown here is dismissed at the end of SetValuesFromDatabase,
                // on both its success and error paths.
                CustomAndHudDialog.Shared.Show(this, Resources.GetString(Resource.String.loading));

                SetValuesFromDatabase();
            }
            catch (Exception )
            {
                
            }
            
        }
        /// <summary>
        /// Runs after OnCreate on first display and again each time the screen returns, so the
        /// freshness check repeats on every resume.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            RefereshIfGreaterThan15();
        }

        /// <summary>
        /// Reads the last fetch time of this event's information from the utility table and fetches
        /// again when it is older than Utils.menuRefreshTime minutes. The work runs on a new thread
        /// so the database read and network call stay off the UI thread.
        /// </summary>
        private void RefereshIfGreaterThan15()
        {
            Thread newThread = new Thread(async () =>
            {
                List<EventApp.Models.Utility> dbUt = SQLClient.getInstance().GetUtility(Convert.ToInt32(GlobleEventId));
                if (dbUt.Count > 0)
                {
                    SqlLastTime = dbUt[0].MyInformationDateTime;
                }
                // Uses local time on both sides. Example: stored 10:00, now 10:20, and a
                // menuRefreshTime of 15 gives 20 > 15, so a fetch runs; at 10:10 it would not.
                if ((DateTime.Now - SqlLastTime).TotalMinutes > Utils.menuRefreshTime)
                {
                    var activitiy = ((ConnectivityManager)GetSystemService(ConnectivityService)).ActiveNetworkInfo;

                    if (activitiy != null && activitiy.IsConnected)
                    {
                        // The return value is discarded; the fresh rows are picked up when
                        // SetValuesFromDatabase reads SQLClient again.
                        await APIClient.getInstance().GetMyInformation(AuthToken, Convert.ToInt32(GlobleEventId));
                        // SetValuesFromDatabase replaces the adapter and changes view visibility,
                        // so it has to run on the UI thread.
                        RunOnUiThread(SetValuesFromDatabase);
                        
                    }
                }

            });
            newThread.Start();
        }

        /// <summary>
        /// Has no await, so it runs entirely on the caller's thread. It rebuilds tableItems from
        /// the database by participant id, binds a new adapter, and switches between the list and
        /// the empty-list message. If there are no rows and the device is online, a background
        /// fetch is started and the list is first shown empty.
        /// </summary>
        public async void SetValuesFromDatabase()
        {
            try
            {
                // Cleared first so that repeated calls, including the recursive one below, do not
                // append duplicate rows.
                tableItems.Clear();
                // Rows are read by participant id, while the fetch is made by event id.
                myInformation = SQLClient.getInstance().GetMyInformation(Utils.GetMyParticipantId());
                if (myInformation != null && myInformation.Count > 0)
                {
                    foreach (var item in myInformation)
                    {
                        tableItems.Add(new MyInformationBaseClass()
                        {
                            Id = item.Id,
                            participantId = item.participantId,
                            KeyValue = item.KeyValue,
                            KeyInformation = item.KeyInformation
                        });
                    }
                }
                else
                {
                    var activitiy = ((ConnectivityManager)GetSystemService(ConnectivityService)).ActiveNetworkInfo;

                    if (activitiy != null && activitiy.IsConnected)
                    {
                        // The adapter is built before this thread has fetched, so the list is
                        // reloaded on the UI thread once rows are stored.
                        Thread th = new Thread(async () =>
                        {
                        await APIClient.getInstance().GetMyInformation(AuthToken, Convert.ToInt32(GlobleEventId));
                            // tableItems backs the adapter, so it is changed on the UI thread only.
                            RunOnUiThread(() =>
                            {
                                myInformation = SQLClient.getInstance().GetMyInformation(Utils.GetMyParticipantId());
                                if (myInformation != null && myInformation.Count > 0)
                                {
                                    foreach (var item in myInformation)
                                    {
                                        tableItems.Add(new MyInformationBaseClass()
                                        {
                                            Id = item.Id,
                                            participantId = item.participantId,
                                            KeyValue = item.KeyValue,
                                            KeyInformation = item.KeyInformation
                                        });
                                    }
                                    // The recursive call clears tableItems and rebuilds it from
                                    // the same rows, then binds a new adapter so the list shows
                                    // them. Because rows now exist it takes the first branch and
                                    // does not fetch again. If the fetch stored nothing, this call
                                    // is skipped and the empty message stays.
                                    SetValuesFromDatabase();
                                }
                            });
                        });
                        th.Start();

                    }
                    else
                    {
                        // Offline with no cached rows: the toast is shown and the code below binds
                        // an empty adapter, so the empty message appears.
                        Toast.MakeText(this, this.Resources.GetString(Resource.String.internetcheck), ToastLength.Short).Show();
                    }
                }


                // A new adapter is created on each call instead of notifying the old one, so it
                // always sees the current contents of tableItems.
                adapter = new MyInformationAdapter(this, tableItems);
                MyInfoListView.Adapter = adapter;
                if (adapter.IsEmpty)
                {
                    MyInfoListView.Visibility = ViewStates.Gone;
                    emptyList.Visibility = ViewStates.Visible;
                }
                else
                {
                    MyInfoListView.Visibility = ViewStates.Visible;
                    emptyList.Visibility = ViewStates.Gone;
                }

                // Reached even when a background fetch is still running, so the dialog closes
                // before those rows arrive.
                Shared.Dismiss();
                RegisterForContextMenu(MyInfoListView);
            }
            catch (Exception)
            {
                // Dismissed here as well so an error does not leave the loading dialog on screen.
                Shared.Dismiss();
                Toast.MakeText(this, Resources.GetString(Resource.String.service_error), ToastLength.Long).Show();
            }
        }

    }
}
