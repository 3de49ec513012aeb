/*
 * Shows one folder of custom-category items as a list, with swipe-to-refresh and a server sync.
 * OnCreate reads the auth token and event id from secure storage, loads the folder's rows from the
 * local SQL store into tableItems and binds them to an InformationSpeakerItemsAdapter. OnResume
 * then chooses, by the age of the last sync, between a local reload and a server fetch. setValues,
 * AddValuesToDatabase and SetValuesFromDatabase form that path: a fetch calls the API off the UI
 * thread, then re-reads the database on the UI thread and refills the same list the adapter holds.
 * The row model, a view holder and a list adapter that sizes rows by the system font scale follow
 * the activity.
 */
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.RecyclerView.Widget;
using System;
using Android.Widget;
using Android.Content.PM;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using Android.Views;
using System.Net.Http;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Net;
using Android.Util;
using Java.IO;
using EventApp.Models;
using EventApp.HelperClasses;
using EventApp.Core.HelperClasses.APICalls;
using AndroidX.SwipeRefreshLayout.Widget;

namespace EventApp
{
    /// <summary>
    /// Portrait-only and not exported, so it can be started only from inside this app; it reads the
    /// subId, FolderName and FromLeftMenu intent extras.
    /// </summary>
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, Exported = false)]
    public class InformationSpeakerActivity : BaseActivity
    {
        LinearLayout pageLayout;
        private TextView txtBackIcon;
        private TextView txtHeading;
        private TextView txtSliderIcon;
        private RecyclerView informationRecyclerView;
        private RelativeLayout RelativeTopNav;

        /// <summary>
        /// Holds a reference to tableItems, so the list must be changed in place and followed by
        /// NotifyDataSetChanged rather than replaced.
        /// </summary>
        InformationSpeakerItemsAdapter informationItemsAdapter;
        /// <summary>
        /// Kept as the raw intent string and converted with Convert.ToInt32 on every query; a null
        /// extra converts to 0, and a non-numeric one throws.
        /// </summary>
        string categorySubId;
        string FolderName;
        private int GlobleEventId;

        /// <summary>
        /// One model per database row, renumbered from 1 on every reload; this is the list instance
        /// the adapter displays.
        /// </summary>
        private List<informationSpeakerBaseClass> tableItems = new List<informationSpeakerBaseClass>();

        List<CustomCategories> listItems;

        /// <summary>
        /// Guards the swipe spinner so a fetch started while one is running does not set Refreshing
        /// again; every completion path of AddValuesToDatabase clears it.
        /// </summary>
        bool refreshInProgress;
        bool fromLeftMenu;
        SwipeRefreshLayout refresher;
        String AuthToken;
        /// <summary>
        /// Static, so it is shared by every instance; while true, the next OnResume skips its
        /// refresh check, and both OnCreate and OnResume reset it to false.
        /// </summary>
        public static bool isBack;
        LinearLayoutManager linearLayoutManager;


        /// <summary>
        /// Its ParticipantGroups filter every folder query, so each reload shows only items for the
        /// participant's groups.
        /// </summary>
        ParticipantInfo participantInfo;

        /// <summary>
        /// The secure-storage reads block on .Result, so the event id and token are set before
        /// OnResume refreshes.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {

            // The layout must be set before any FindViewById call below, or those lookups return
            // null.
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.InformationSpeakerLayout);

            try
            {
                // Blocking on .Result keeps the UI thread waiting for secure storage, but
                // guarantees the token and event id exist before the first query and before
                // OnResume runs.
                var appId = AndroidSecureStorage.GetInstance().GetCurrentAppId().Result;

                AuthToken = AndroidSecureStorage.GetInstance().GetString(AndroidSecureStorage.GetFormattedAppString(appId, "AuthToken")).Result;
                categorySubId = Intent.GetStringExtra("subId");
                FolderName = Intent.GetStringExtra("FolderName");
                fromLeftMenu = Intent.GetBooleanExtra("FromLeftMenu", false);

                string EventId = EventApp.HelperClasses.AndroidSecureStorage.GetInstance().GetString(EventApp.HelperClasses.AndroidSecureStorage.GetFormattedAppString(appId, "GlobalEventId")).Result;

                // A missing or non-numeric stored id throws here; the outer catch then shows the
                // message as a toast and the rest of the screen setup is skipped.
                GlobleEventId = Convert.ToInt32(EventId);


                participantInfo = SQLClient.getInstance().GetParticipantInformation();
                // The first database read; if it returns no rows, the list is still bound below so
                // a later fetch can fill it.
                listItems = SQLClient.getInstance().GetFolderItemFromCustomCategoriesWithParticipantGroups(Convert.ToInt32(categorySubId), GlobleEventId, participantInfo.ParticipantGroups);

                // The same header view serves two roles: when opened from the side menu it toggles
                // the menu, otherwise it acts as a back button.
                if (fromLeftMenu)
                {
                    txtSliderIcon = FindViewById<TextView>(Resource.Id.txtBackIcon);
                    // The escape is a glyph drawn with the FontAwesome typeface set on the next
                    // line, not readable text.
                    txtSliderIcon.Text = "\uf0c9";
                    txtSliderIcon.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
                    txtSliderIcon.SetTextColor(Color.ParseColor(Utils.topNavForegroundColor));
                    txtSliderIcon.Click += delegate
                    {
                        base.Toggle();
                    };
                    txtSliderIcon.Focusable = true;
                    txtSliderIcon.ContentDescription = Resources.GetString(Resource.String.MenuButtonContentDesc);
                }
                else
                {
                    txtBackIcon = FindViewById<TextView>(Resource.Id.txtBackIcon);
                    txtBackIcon.Text = FontAwesomeIcons.fa_angle_left.ToString();
                    txtBackIcon.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
                    txtBackIcon.SetTextColor(Color.ParseColor(Utils.topNavForegroundColor));
                    txtBackIcon.Click += delegate
                    {
                        OnBackPressed();
                    };
                    txtBackIcon.Focusable = true;
                    txtBackIcon.ContentDescription = Resources.GetString(Resource.String.BackButtonContentDesc);
                }

                txtHeading = FindViewById<TextView>(Resource.Id.txtHeading);

                informationRecyclerView = FindViewById<RecyclerView>(Resource.Id.egoPrivilageRecyclerView);
                RelativeTopNav = FindViewById<RelativeLayout>(Resource.Id.relativeTopNav);

                pageLayout = FindViewById<LinearLayout>(Resource.Id.pageMainLayout);

                txtHeading.Text = FolderName;
                txtHeading.SetTypeface(FontFactory.GetFontBold(this), TypefaceStyle.Normal);
                RelativeTopNav.SetBackgroundColor(Color.ParseColor(Utils.topNavBackgroundColor));

                // An inner try so a failure while building the list still lets the nav-bar padding
                // and the swipe refresher below be wired up.
                try
                {
                    // The list is bound even when the folder has no cached items, so a later fetch
                    // fills it; an empty folder also shows a toast.
                    if (listItems.Count > 0)
                    {

                        // srNo is a 1-based position: the first row gets 1, the second 2, and so
                        // on.
                        int i = 1;

                        for (int x = 0; x < listItems.Count; x++)
                        {
                            tableItems.Add(new informationSpeakerBaseClass()
                            {
                                srNo = i,
                                Id = listItems[x].customCategoryItemId,
                                InformationTitle = listItems[x].Name,
                                InformationImage = listItems[x].IconUrl,
                                ContentType = listItems[x].ContentType,
                                ContentUrl = listItems[x].ContentUrl
                            });
                            i++;
                        }
                    }
                    else
                    {
                        Toast.MakeText(this, Resources.GetString(Resource.String.no_records),
                        ToastLength.Short).Show();
                    }

                    // The adapter receives tableItems itself, so SetValuesFromDatabase can refill
                    // it later and the adapter sees the new rows.
                    informationItemsAdapter = new InformationSpeakerItemsAdapter(this, tableItems, AuthToken, categorySubId);
                    linearLayoutManager = new LinearLayoutManager(this, LinearLayoutManager.Vertical, false);

                    informationRecyclerView.SetAdapter(informationItemsAdapter);

                    informationRecyclerView.SetLayoutManager(linearLayoutManager);
                }
                catch (Exception ex)
                {
                    Toast.MakeText(this, ex.Message, ToastLength.Short).Show();
                }


                var navBarSize = Util.GetNavigationBarSize(Android.App.Application.Context);
                // Bottom padding equal to the Y size returned by Util.GetNavigationBarSize keeps
                // the last rows clear of the system navigation bar.
                pageLayout.SetPadding(0, 0, 0, navBarSize.Y);

                refresher = FindViewById<SwipeRefreshLayout>(Resource.Id.EgoPrivilageSwipeContainer);

                refresher.SetColorSchemeResources(Resource.Color.swipeRefreshColor, Resource.Color.colorPrimaryDark, Resource.Color.colorPrimary, Resource.Color.colorAccent);

                // A pull-down always forces a server fetch through setValues(2), whatever the age
                // of the last sync.
                refresher.Refresh += HandleRefresh;

                // Sets a static flag owned by InformationActivity; this screen only writes it and
                // never reads it.
                InformationActivity.isBackFromDetails = true;


            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Short).Show();
            }
            // Cleared so the OnResume that follows creation runs the refresh check.
            isBack = false;
        }


        public override void OnBackPressed()
        {
            // Finish comes first; OverridePendingTransition must follow it directly for the slide
            // animation to apply to this exit.
            Finish();
            OverridePendingTransition(Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
        }

        /// <summary>
        /// The back key is treated as navigation: it toggles the side menu when opened from the
        /// left menu and closes the screen otherwise. Returning false leaves the event unconsumed.
        /// </summary>
        public override bool OnKeyUp(Android.Views.Keycode keyCode, Android.Views.KeyEvent e)
        {
            // Only the back key is handled here; every other key keeps its default handling.
            if (keyCode != Android.Views.Keycode.Back)
            {
                return base.OnKeyUp(keyCode, e);
            }
            if (fromLeftMenu)
            {
                // Switch sliding menu on if the activity is opening from the left side menu.
                Toggle();
            }
            else
            {
                OnBackPressed();
            }

            return false;
        }

        /// <summary>
        /// Re-queries the local store and rebuilds tableItems in place, then tells the adapter to
        /// redraw. It is called after every fetch outcome and on the no-network path. Any exception
        /// is swallowed, so a failed reload leaves the list as it was, or empty if the failure came
        /// after Clear.
        /// </summary>
        public void SetValuesFromDatabase()
        {
            try
            {
                listItems = SQLClient.getInstance().GetFolderItemFromCustomCategoriesWithParticipantGroups(Convert.ToInt32(categorySubId), GlobleEventId, participantInfo.ParticipantGroups);

                // Cleared rather than replaced because the adapter holds this exact list.
                tableItems.Clear();

                txtHeading.Text = FolderName;

                var i = 1;

                // Remove Updated Items from cache.
                if (Utils.updatedInformationItemIDs.Count > 0)
                {
                    for (int j = 0; j < Utils.updatedInformationItemIDs.Count; j++)
                    {
                        var file = new Java.IO.File(CacheDir, Utils.updatedInformationItemIDs[j] + ".Webp");
                        file.Delete();
                        MyApp.picassoWithCache.Invalidate(file);

                    }
                    // Emptied after the pass so the same ids are not purged again on the next
                    // reload.
                    Utils.updatedInformationItemIDs.Clear();
                }

                for (int x = 0; x < listItems.Count; x++)
                {
                    tableItems.Add(new informationSpeakerBaseClass()
                    {
                        srNo = i,
                        Id = listItems[x].customCategoryItemId,
                        InformationTitle = listItems[x].Name,
                        InformationImage = listItems[x].IconUrl,
                        ContentType = listItems[x].ContentType,
                        ContentUrl = listItems[x].ContentUrl
                    });
                    i++;
                }

                // Needed because the list was changed in place; without it the RecyclerView keeps
                // drawing the old rows.
                informationItemsAdapter.NotifyDataSetChanged();
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Shows the cached rows at once, then starts a server fetch if a network is up. The API
        /// call runs on the thread pool, and its continuation moves to the UI thread before
        /// touching views. Every exit path turns the spinner off and clears refreshInProgress.
        /// </summary>
        public void AddValuesToDatabase()
        {
            // Local data is shown first, so the screen is not empty while the request is running.
            SetValuesFromDatabase();
            if (!refreshInProgress)
            {
                refreshInProgress = true;
                refresher.Refreshing = true;
            }
            try
            {

                // With no active network ActiveNetworkInfo is null, which takes the offline
                // branch.
                var networkInfo = ((ConnectivityManager)GetSystemService(ConnectivityService)).ActiveNetworkInfo;
                if (networkInfo != null && networkInfo.IsConnected)
                {
                    Task.Run(async () =>
                        await APIClient.getInstance().GetCustomCategories(AuthToken, GlobleEventId).ContinueWith((t) =>
                        {
                            RunOnUiThread(() =>
                            {
                                try
                                {
                                    // Reading t.Result on a faulted task throws; the inner catch
                                    // then resets the spinner and falls back to the local data.
                                    if (t.Result == "success")
                                    {

                                        // "success" is taken to mean fresh data is in the
                                        // database, so it is re-read rather than taken from the
                                        // response.
                                        SetValuesFromDatabase();
                                    }
                                    else if (t.Result == "failed" || t.Result == "retry")
                                    {
                                        // Both "failed" and "retry" lead to the same dialog;
                                        // HandleService is the callback, and its bool argument
                                        // decides between another fetch and a local reload.
                                        DialogHelper.RetryOrCancel(this, "Retry", "Cancel", "Something went wrong", HandleService, false);
                                    }
                                    else
                                    {
                                        // Any other result string, including null, gets the
                                        // generic dialog with the same callback.
                                        DialogHelper.RetryOrCancel(this, "Retry", "Cancel", "Unknown Error...", HandleService, false);
                                    }

                                    refreshInProgress = false;
                                    refresher.Refreshing = false;

                                }
                                catch (Exception ex)
                                {
                                    refreshInProgress = false;
                                    refresher.Refreshing = false;
                                    SetValuesFromDatabase();
                                    System.Console.WriteLine(ex.Message);
                                }
                            });

                        }));
                }
                else
                {
                    Toast.MakeText(this, Resources.GetString(Resource.String.NoInternetConnection),
                    ToastLength.Short).Show();
                    // Offline, the cached rows are shown again and the spinner stops at once.
                    SetValuesFromDatabase();
                    refreshInProgress = false;
                    refresher.Refreshing = false;
                }

            }
            catch (Exception ex)
            {
                // Reached if the connectivity check or starting the task throws; errors thrown
                // inside the task are handled in the continuation instead.
                refreshInProgress = false;
                refresher.Refreshing = false;
                Toast.MakeText(this, ex.Message, ToastLength.Short).Show();
            }
        }

        void HandleRefresh(object sender, EventArgs e)
        {
            setValues(2);
        }

        /// <summary>
        /// Callback for the retry dialog: true runs a full fetch again, false only reloads what is
        /// already stored.
        /// </summary>
        public void HandleService(bool isClick)
        {
            if (isClick)
            {
                AddValuesToDatabase();
            }
            else
            {
                SetValuesFromDatabase();
            }
        }

        /// <summary>
        /// state 1 prefers local data and fetches only when the folder has no stored rows; state 2
        /// always fetches. Any other value just re-queries and does nothing with the result. For
        /// example, OnResume with a recent sync and 3 stored rows calls setValues(1), which goes to
        /// SetValuesFromDatabase.
        /// </summary>
        public void setValues(int state)
        {
            try
            {

                // Queried here only to decide between the branches; both target methods query
                // again themselves.
                listItems = SQLClient.getInstance().GetFolderItemFromCustomCategoriesWithParticipantGroups(Convert.ToInt32(categorySubId), GlobleEventId, participantInfo.ParticipantGroups);

                if (state == 1)
                {
                    if (listItems.Count > 0)
                    {
                        SetValuesFromDatabase();
                    }
                    else
                    {
                        AddValuesToDatabase();
                    }
                }
                else if (state == 2)
                {
                    AddValuesToDatabase();
                }
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Short).Show();
            }
        }

        protected override void OnResume()
        {

            base.OnResume();

            // The refresh check runs only when isBack is not set, and the flag is reset right
            // after so that only one resume is skipped.
            if (!isBack)
            {
                RefreshIfGreaterThan15();
            }
            isBack = false;

        }

        /// <summary>
        /// Compares the stored last-sync time of the custom categories with the current UTC time,
        /// in minutes, against Utils.refreshTime, and chooses a server fetch or a local reload. Any
        /// exception is swallowed, so no refresh happens at all.
        /// </summary>
        private void RefreshIfGreaterThan15()
        {

            try
            {

                var SqlTime = SQLClient.getInstance().GetUtility(GlobleEventId);
                DateTime SqlDateTime;

                if (SqlTime.Count > 0)
                {
                    SqlDateTime = SqlTime[0].customCategoryDatetime;
                }
                else
                {
                    // With no stored row the time is set five years back, which always exceeds the
                    // threshold and forces a server fetch.
                    SqlDateTime = DateTime.Now.AddYears(-5);
                }

                System.Console.Error.WriteLine("DateTime.Now : " + DateTime.Now.ToUniversalTime().ToString());
                System.Console.Error.WriteLine("SqlLastTime : " + SqlDateTime.ToString());

                // For example, a stored time 20 minutes old against a refreshTime of 15 gives 20 >
                // 15 and a fetch; a 10-minute-old time gives a local reload.
                if ((DateTime.Now.ToUniversalTime() - SqlDateTime).TotalMinutes > Utils.refreshTime)
                {
                    // Reload from the server if it has been more than Utils.refreshTime since last refresh.
                    setValues(2);
                }
                else
                {
                    setValues(1);
                    System.Console.WriteLine("Less than 15");
                }


            }
            catch (Exception)
            {

            }


        }
    }

    /// <summary>
    /// Derives from Java.Lang.Object so it can be stored in View.Tag, which only holds Java
    /// objects.
    /// </summary>
    public class InformationSpeakerItemHolder : Java.Lang.Object
    {
        public LinearLayout LinListItemLayout { get; set; }
        public LinearLayout LinTitleLayout { get; set; }

        public ImageView imgInformation { get; set; }
        public TextView lblInformationTitle { get; set; }
        public TextView txtDetailArrow { get; set; }
        public TextView lblInformationIcon { get; set; }


    }

    /// <summary>
    /// Plain row model built from a CustomCategories row; srNo is the 1-based position, and
    /// InformationImage is the icon URL, which may be empty.
    /// </summary>
    public class informationSpeakerBaseClass
    {
        public int Id { get; set; }
        public int srNo { get; set; }
        public string InformationImage { get; set; }
        public string InformationTitle { get; set; }
        public string ContentType { get; set; }
        public string ContentUrl { get; set; }
    }

    /// <summary>
    /// A list adapter over a caller-owned list; it reads the list by reference, so changes to it
    /// show on the next redraw.
    /// </summary>
    public class informationSpeakerListAdapter : BaseAdapter<informationSpeakerBaseClass>
    {
        private readonly List<informationSpeakerBaseClass> items;
        private readonly Activity context;

        public informationSpeakerListAdapter(Activity context, List<informationSpeakerBaseClass> items)
            : base()
        {
            this.context = context;
            this.items = items;
        }
        /// <summary>
        /// The position is used as the id, so ids are not stable when rows are inserted or removed.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }
        public override informationSpeakerBaseClass this[int index]
        {
            get { return items[index]; }
        }
        public override int Count
        {
            get { return items.Count; }
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            InformationSpeakerItemHolder InformationSpeakerItemHolder = null;

            var view = convertView; // re-use an existing view, if one is available

            try
            {

                // A recycled view is reused when its Tag carries a holder; otherwise a new row is
                // inflated.
                if (view != null)
                {
                    InformationSpeakerItemHolder = view.Tag as InformationSpeakerItemHolder;
                }

                // The row is inflated and all its views found, styled and filled only inside this
                // branch.
                if (InformationSpeakerItemHolder == null)
                {
                    InformationSpeakerItemHolder = new InformationSpeakerItemHolder();


                    view = context.LayoutInflater.Inflate(Resource.Layout.CustomRecyclerEgoPrivilageItemsRow, null);

                    var item = items[position];

                    double fontScale = context.Resources.Configuration.FontScale;

                    InformationSpeakerItemHolder.LinListItemLayout = view.FindViewById<LinearLayout>(Resource.Id.linList);
                    InformationSpeakerItemHolder.LinTitleLayout = view.FindViewById<LinearLayout>(Resource.Id.linTitle);
                    InformationSpeakerItemHolder.txtDetailArrow = view.FindViewById<TextView>(Resource.Id.txtDetailArrow);
                    InformationSpeakerItemHolder.txtDetailArrow.Text = "\uf105";
                    InformationSpeakerItemHolder.txtDetailArrow.SetTypeface(FontFactory.GetFontAwesome(context), TypefaceStyle.Normal);
                    InformationSpeakerItemHolder.txtDetailArrow.SetTextColor(Util.GetColorEx(context, Resource.Color.orangeMyEvent));

                    InformationSpeakerItemHolder.lblInformationTitle = view.FindViewById<TextView>(Resource.Id.txtInformationTitle);
                    InformationSpeakerItemHolder.lblInformationTitle.SetTypeface(FontFactory.GetFontMedium(context), TypefaceStyle.Normal);
                    InformationSpeakerItemHolder.lblInformationTitle.Text = item.InformationTitle;

                    InformationSpeakerItemHolder.imgInformation = view.FindViewById<ImageView>(Resource.Id.imgInformation);

                    InformationSpeakerItemHolder.lblInformationIcon = view.FindViewById<TextView>(Resource.Id.txtInformationIcon);
                    InformationSpeakerItemHolder.lblInformationIcon.SetTextColor(Util.GetColorEx(context, Resource.Color.white));
                    InformationSpeakerItemHolder.lblInformationIcon.SetTypeface(FontFactory.GetFontAwesome(context), TypefaceStyle.Normal);
                    InformationSpeakerItemHolder.lblInformationIcon.Text = FontAwesomeCodeHelper.INFORMATION;
                    InformationSpeakerItemHolder.lblInformationIcon.SetBackgroundColor(Color.ParseColor(Utils.topNavBackgroundColor));
                    InformationSpeakerItemHolder.lblInformationIcon.SetTextColor(Color.ParseColor(Utils.topNavForegroundColor));
                    // A round-cornered pill in the top-nav background colour sits behind the icon
                    // glyph; the radius of 100 makes its short ends fully round.
                    var shape = new GradientDrawable();
                    shape.SetShape(ShapeType.Rectangle);
                    shape.SetCornerRadius(100f);
                    shape.SetColor((int)Color.ParseColor(Utils.topNavBackgroundColor));
                    shape.SetStroke(1, Color.ParseColor(Utils.topNavBackgroundColor));
                    // On a light nav background the colours are swapped: the pill takes the
                    // foreground colour and the glyph the background colour, so the icon keeps its
                    // contrast.
                    if (!Util.IsColorDark(Android.Graphics.Color.ParseColor(Utils.topNavBackgroundColor)))
                    {
                        shape.SetColor((int)Color.ParseColor(Utils.topNavForegroundColor));
                        shape.SetStroke(1, Color.ParseColor(Utils.topNavForegroundColor));
                        InformationSpeakerItemHolder.lblInformationIcon.SetTextColor(Color.ParseColor(Utils.topNavBackgroundColor));

                    }
                    // Replaces the plain background colour set earlier with the shaped drawable.
                    InformationSpeakerItemHolder.lblInformationIcon.SetBackgroundDrawable(shape);

                    DisplayMetrics metricsM = context.Resources.DisplayMetrics;
                    // Above Util.FontScaleFactor the row grows with the text. For example, a scale
                    // of 1.3 gives an 85 dp icon box with a 90 dp title margin on a phone.
                    if (fontScale > Util.FontScaleFactor)
                    {
                        var calculatedHeight = CalculateInformationHeight(fontScale);

                        var pxHeight = Util.DipToPixels(context, calculatedHeight);
                        var pxMarginLeft = Util.DipToPixels(context, calculatedHeight + 5);
                        // Tablets ignore the computed height and use fixed sizes: 95 dp high with
                        // a 100 dp margin above Util.TabThresholdScaleFactor, otherwise 60 dp with
                        // 65.
                        if (Util.IsTablet(context, metricsM))
                        {
                            if (fontScale > Util.TabThresholdScaleFactor)
                            {
                                pxHeight = Util.DipToPixels(context, 95);
                                pxMarginLeft = Util.DipToPixels(context, 100);
                            }
                            else
                            {
                                pxHeight = Util.DipToPixels(context, 60);
                                pxMarginLeft = Util.DipToPixels(context, 65);
                            }
                        }
                        var pxMarginRight = Util.DipToPixels(context, 30);

                        // The icon container is kept square: its width and height are both
                        // pxHeight.
                        InformationSpeakerItemHolder.LinListItemLayout.LayoutParameters.Height = pxHeight;
                        InformationSpeakerItemHolder.LinListItemLayout.LayoutParameters.Width = pxHeight;

                        RelativeLayout.LayoutParams titleLayoutParams = new RelativeLayout.LayoutParams
                        (RelativeLayout.LayoutParams.MatchParent, pxHeight);
                        // The left margin is 5 dp wider than the icon box, so the title starts
                        // just past the icon; the right margin leaves 30 dp for the detail arrow.
                        titleLayoutParams.SetMargins(pxMarginLeft, 0, pxMarginRight, 0);

                        InformationSpeakerItemHolder.LinTitleLayout.LayoutParameters = titleLayoutParams;

                        InformationSpeakerItemHolder.lblInformationTitle.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, pxHeight);
                    }
                    else
                    {
                        // At normal font scale rows use a fixed 60 dp square icon and a title of
                        // the same height.
                        var IconViewHeight = Util.DipToPixels(context, 60);
                        InformationSpeakerItemHolder.LinListItemLayout.LayoutParameters.Height = IconViewHeight;
                        InformationSpeakerItemHolder.LinListItemLayout.LayoutParameters.Width = IconViewHeight;
                        InformationSpeakerItemHolder.lblInformationTitle.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, IconViewHeight);

                    }

                    // With no image URL the placeholder drawable is shown, with the glyph badge on
                    // top of it.
                    if (string.IsNullOrEmpty(item.InformationImage))
                    {
                        InformationSpeakerItemHolder.imgInformation.SetImageResource(Resource.Drawable.Dummy);
                        InformationSpeakerItemHolder.lblInformationIcon.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        // Invisible rather than Gone, so the badge still keeps its space in the
                        // layout while Picasso loads the image over the placeholder.
                        InformationSpeakerItemHolder.lblInformationIcon.Visibility = ViewStates.Invisible;
                        MyApp.picassoWithCache.Load(item.InformationImage).Placeholder(Resource.Drawable.Dummy).Into(InformationSpeakerItemHolder.imgInformation);
                    }


                }
            }
            catch (Exception)
            {
            }

            return view;
        }

        /// <summary>
        /// Two fixed heights in dp: a scale above 1.19 gives 85, anything else gives 75; for
        /// example, 1.15 returns 75 and 1.3 returns 85.
        /// </summary>
        private int CalculateInformationHeight(double scale)
        {
            if (scale > 1.19f)
            {
                return 85;
            }
            else
            {
                return 75;
            }
        }
    }
}
