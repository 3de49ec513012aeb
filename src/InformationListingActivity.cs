/*
 * Lists the current event's information content as top-level items in a vertical list and folders
 * in a two-column grid. On create it reads the app id, auth token and event id from secure storage
 * and fills both lists from the local SQL store. It calls the API first only when the store yields
 * no categories, then binds the adapters. It fetches again if the last stored sync is older than
 * Utils.refreshTime minutes. AddValuesToDatabase is the one network path, and pull-to-refresh and
 * the retry dialog both reuse it. On success it reloads the lists from the store on the UI thread
 * and updates the views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.CoordinatorLayout.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using EventApp.Core.HelperClasses.APICalls;
using EventApp.CustomAndHud;
using EventApp.HelperClasses;
using EventApp.Models;
using Java.IO;
using Newtonsoft.Json;
using static Android.Graphics.Paint;

namespace EventApp
{
    [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/Theme.MyMaterialAppTheme", Exported = false)]

    public class InformationListingActivity : BaseActivity
    {
        RecyclerView informationRecyclerView, informationFolderRecyclerView;
        /// <summary>
        /// tableItems holds rows without a folder. tableFolderItems holds one entry per distinct
        /// folder id. listItems holds the raw rows read from the store.
        /// </summary>
        List<InformationBaseClass> tableItems;
        List<InformationFolderClass> tableFolderItems;
        List<CustomCategories> listItems;

        InformationItemsAdapter informationItemsAdapter;
        InformationFolderAdapter informationFolderAdapter;

        int appId;
        /// <summary>
        /// GlobleEventId is parsed from secure storage. It filters the stored rows and is passed to
        /// the API and the advertisement call.
        /// </summary>
        int GlobleEventId;
        string AuthToken;
        /// <summary>
        /// pinnedFolders lists folders whose rows are dropped from listItems before the two lists
        /// are built.
        /// </summary>
        List<PinnedFolder> pinnedFolders;
        SwipeRefreshLayout swipeRefreshLayout;

        RelativeLayout RelativeTopNav;

        TextView txtSliderIcon, txtHeading, txtInformationPlaceholder;

        LinearLayout listingMainLayout, rootTopLevelInfo, rootFolderMainLayout, linearLayoutbottom;
        CoordinatorLayout rootInformationLisingView;
        /// <summary>
        /// SqlLastTime keeps the default DateTime when the store has no utility row, so the
        /// staleness check then returns true.
        /// </summary>
        DateTime SqlLastTime;

        TextView InformationFolderHeaderTitle, InformationTopLevelTitle;
        TextView txtShowAll;
        TextView txtShowingFolders;
        ImageView imgAdvertise;
        ImageView transimg;
        ConstraintLayout constraintFolderLayout;

        /// <summary>
        /// FOLDER_THRESHOLD applies when there are more than this many folders and at least one
        /// top-level item. Only this many folders are bound, with a "Show all" link and a count.
        /// FOLDER_COUNT is the number of grid columns.
        /// </summary>
        const int FOLDER_THRESHOLD = 4;
        public const int FOLDER_COUNT = 2;
        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.InformationListing);
            InitAllViews();
            // The lists must exist before anything clears or reads them.
            InitAllInformationDataItems();
            // The prefs must load first, because the load and fetch need GlobleEventId and
            // AuthToken.
            await GetValuesFromPrefs();
            SetColorsForViews();
            SetTextForViews();
            SetTypeFaceforViews();
            SetClicksForViews();
            await GetInformationItems();
            HandleVisibilityForViews();
            SetInformationItemsAdapter();
            Util.GenerateAdvertisement(this, null, GlobleEventId, imgAdvertise, linearLayoutbottom, AuthToken);
            // The refresh handler is attached only after the adapters exist, so a pull refresh
            // updates bound views.
            swipeRefreshLayout.Refresh += SwipeRefreshLayout_Refresh;

            if (CheckTimeIsGreaterThanThreshold())
            {
                await AddValuesToDatabase();
            }
            TrackInformationView();
        }

        private void SetClicksForViews()
        {
            txtSliderIcon.Click += (sender, args) =>
            {
                Toggle();
            };

            txtShowAll.Click += TxtShowAll_Click;
        }

        private void TxtShowAll_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(ShowAllFolderActivity));
            StartActivity(intent);
        }

        private void TrackInformationView()
        {
            // This runs on a pool thread, so the blocking .Result does not hold the UI thread.
            // Convert.ToInt32 returns 0 for a null string.
            Task.Run(() =>
            {
                string eventId = AndroidSecureStorage.GetInstance().GetString(AndroidSecureStorage.GetFormattedAppString(appId, "GlobalEventId")).Result;
                AnalyticsClient.Instance.TrackViewAppear("Information", Convert.ToInt32(eventId), AuthToken);
            });
        }

        void InitAllViews()
        {
            informationRecyclerView = FindViewById<RecyclerView>(Resource.Id.InformationRecyclerView);
            informationFolderRecyclerView = FindViewById<RecyclerView>(Resource.Id.InformationFolderRecyclerView);
            swipeRefreshLayout = FindViewById<SwipeRefreshLayout>(Resource.Id.SwipeRefreshLayout);
            RelativeTopNav = FindViewById<RelativeLayout>(Resource.Id.programheader);
            txtSliderIcon = FindViewById<TextView>(Resource.Id.txtSliderIcon);
            txtHeading = FindViewById<TextView>(Resource.Id.txtHeading);
            txtInformationPlaceholder = FindViewById<TextView>(Resource.Id.txtInformationPlaceholder);
            listingMainLayout = FindViewById<LinearLayout>(Resource.Id.listingMainLayout);
            rootTopLevelInfo = FindViewById<LinearLayout>(Resource.Id.rootTopLevelInfo);
            rootFolderMainLayout = FindViewById<LinearLayout>(Resource.Id.rootFolderMainLayout);
            InformationFolderHeaderTitle = FindViewById<TextView>(Resource.Id.InformationFolderHeaderTitle);
            InformationTopLevelTitle = FindViewById<TextView>(Resource.Id.InformationTopLevelTitle);
            imgAdvertise = FindViewById<ImageView>(Resource.Id.imgAdvertise);
            linearLayoutbottom = FindViewById<LinearLayout>(Resource.Id.linearLayoutbottom);
            rootInformationLisingView = FindViewById<CoordinatorLayout>(Resource.Id.rootInformationLisingView);
            txtShowAll = FindViewById<TextView>(Resource.Id.txtShowAll);
            txtShowingFolders = FindViewById<TextView>(Resource.Id.txtShowingFolders);
            constraintFolderLayout = FindViewById<ConstraintLayout>(Resource.Id.constraintFolderLayout);
        }

        void SetTypeFaceforViews()
        {
            txtHeading.SetTypeface(FontFactory.GetFontBold(this), TypefaceStyle.Normal);
            txtShowAll.SetTypeface(FontFactory.GetFontBold(this), TypefaceStyle.Normal);
            txtInformationPlaceholder.SetTypeface(FontFactory.GetFontMedium(this), TypefaceStyle.Normal);
            txtShowingFolders.SetTypeface(FontFactory.GetFontMedium(this), TypefaceStyle.Normal);
            txtSliderIcon.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);

            InformationFolderHeaderTitle.SetTypeface(FontFactory.GetFontBold(this), TypefaceStyle.Normal);
            InformationTopLevelTitle.SetTypeface(FontFactory.GetFontBold(this), TypefaceStyle.Normal);
        }


        void SetTextForViews()
        {
            txtSliderIcon.Text = "\uf0c9";
        }

        /// <summary>
        /// For example, SetShowingFoldersText(4, 7) produces the folders string followed by "(4",
        /// the showing string, and "7)".
        /// </summary>
        private void SetShowingFoldersText(int itemsShowed, int totalItems)
        {
            var folderText = GetString(Resource.String.folders);
            var showingText = GetString(Resource.String.showing);

            string text = String.Format("{0} ({1} {2} {3})", folderText, itemsShowed, showingText, totalItems);
            txtShowingFolders.Text = text;
        }

        void SetColorsForViews()
        {
            RelativeTopNav.SetBackgroundColor(Color.ParseColor(Utils.topNavBackgroundColor));
            txtHeading.SetTextColor(Color.ParseColor(Utils.topNavForegroundColor));
            txtSliderIcon.SetTextColor(Color.ParseColor(Utils.topNavForegroundColor));

            txtShowAll.SetTextColor(Color.Black);
        }

        async void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            await AddValuesToDatabase();
        }

        /// <summary>
        /// The items adapter is rebuilt on the current lists. With 7 folders and 3 top-level items,
        /// the text reads 4 of 7 and GetRange gives the grid a new list holding the first 4. With 7
        /// folders and 0 top-level items, all 7 are bound and the count stays hidden.
        /// </summary>
        private void SetInformationItemsAdapter()
        {
            informationItemsAdapter = new InformationItemsAdapter(this, tableItems, AuthToken);
            var informationItemsLayoutManager = new LinearLayoutManager(this, LinearLayoutManager.Vertical, false);
            informationRecyclerView.SetAdapter(informationItemsAdapter);
            informationRecyclerView.SetLayoutManager(informationItemsLayoutManager);

            if (tableFolderItems.Count > FOLDER_THRESHOLD && tableItems.Count > 0)
            {
                txtShowAll.Visibility = ViewStates.Visible;
                txtShowingFolders.Visibility = ViewStates.Visible;
                SetShowingFoldersText(FOLDER_THRESHOLD, tableFolderItems.Count);
                // The count is written from the full list before it is cut. tableFolderItems then
                // points at the shorter list, which is the one SetValuesFromDatabase will clear
                // and refill.
                tableFolderItems = tableFolderItems.GetRange(0, FOLDER_THRESHOLD);
            }
            else
            {
                txtShowAll.Visibility = ViewStates.Gone;
                txtShowingFolders.Visibility = ViewStates.Gone;
            }
            informationFolderAdapter = new InformationFolderAdapter(this, tableFolderItems);
            GridLayoutManager informationFolderItemsLayoutManager = new GridLayoutManager(this, FOLDER_COUNT);
            informationFolderRecyclerView.SetAdapter(informationFolderAdapter);

            informationFolderRecyclerView.SetLayoutManager(informationFolderItemsLayoutManager);
        }

        void InitAllInformationDataItems()
        {
            tableItems = new List<InformationBaseClass>();
            tableFolderItems = new List<InformationFolderClass>();
            listItems = new List<CustomCategories>();          
        }

        async Task GetInformationItems()
        {
            // Pinned folders are read first, because SetValuesFromDatabase removes rows that
            // belong to them.
            pinnedFolders = SQLClient.getInstance().GetAllPinnedFolders();
            SetValuesFromDatabase();
            // If SetValuesFromDatabase throws before listItems is reassigned, listItems stays the
            // empty list from InitAllInformationDataItems, and this branch fetches from the API.
            if (listItems == null || listItems.Count == 0)
            {
                await AddValuesToDatabase();
                // The fetch's screen update has trimmed the folders; binding needs the whole lists.
                SetValuesFromDatabase();
            }
        }
        /// <summary>
        /// Rebuilds both lists from the store for the participant's groups and the current event.
        /// It clears and refills the same list objects rather than creating new ones. Any exception
        /// is swallowed, and the lists may then be only partly filled.
        /// </summary>
        public void SetValuesFromDatabase()
        {
            try
            {
                ParticipantInfo particpantInfo = SQLClient.getInstance().GetParticipantInformation();
                listItems = SQLClient.getInstance().GetCustomCategoryListWithParticipantGroups(GlobleEventId, particpantInfo.ParticipantGroups);

                List<int> folderIDCountList = new List<int>();

                tableItems.Clear();
                tableFolderItems.Clear();

                int count = 1;

               // Rows whose folderId matches any pinned folder id are removed before grouping.
               listItems.RemoveAll(x => pinnedFolders.Exists(y => y.Id == x.folderId));


                // For each updated item id, the cached "<id>.Webp" file is deleted and Picasso's
                // cache entry for it is invalidated, so the next load fetches a fresh image.
                // Clearing the ids stops this from repeating on later reloads.
                if (Utils.updatedInformationItemIDs.Count > 0)
                {
                    for (int i = 0; i < Utils.updatedInformationItemIDs.Count; i++)
                    {
                        File file = new File(CacheDir, Utils.updatedInformationItemIDs[i].ToString() + ".Webp");
                        file.Delete();
                        MyApp.picassoWithCache.Invalidate(file);
                    }
                    Utils.updatedInformationItemIDs.Clear();
                }

                // Rows pinned to the menu are skipped. For example, rows A (no folder), B (folder
                // 5), C (folder 5), D (no folder) give items A with srNo 1 and D with srNo 2. They
                // also give one folder 5 with srNo 2, whose icons come from B and C.
                for (int i = 0; i < listItems.Count; i++)
                {
                    if (!listItems[i].PinnedToMenu)
                    {
                        if (listItems[i].folderId > 0)
                        {
                            //if item has folderID and not yet filtered
                            if (!folderIDCountList.Contains(listItems[i].folderId))
                            {
                                // The first row seen for a folder supplies its title, image and
                                // content fields. The icon list collects IconUrl from every row
                                // with that folder id and the current event id.
                                tableFolderItems.Add(new InformationFolderClass
                                {
                                    srNo = count,
                                    Id = listItems[i].folderId,
                                    InformationFolderTitle = listItems[i].folderName,
                                    InformationFolderImage = listItems[i].folderIconUrlOriginal,
                                    ListInformationItems = listItems.Where(x => x.folderId == listItems[i].folderId && x.eventId == GlobleEventId).Select(x => x.IconUrl).ToList(),
                                    IsFolder = true,
                                    ContentType = listItems[i].ContentType,
                                    ContentUrl = listItems[i].ContentUrl
                                });

                                folderIDCountList.Add(listItems[i].folderId);
                            }
                        }
                        else
                        {
                            tableItems.Add(new InformationBaseClass
                            {
                                srNo = count,
                                Id = listItems[i].customCategoryItemId,
                                InformationTitle = listItems[i].Name,
                                InformationImage = listItems[i].IconUrl,
                                IsFolder = false,
                                ContentType = listItems[i].ContentType,
                                ContentUrl = listItems[i].ContentUrl
                            });
                            // count advances only for top-level items, so a folder takes the srNo
                            // the next item will get.
                            count++;
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Turns on the refresh spinner. Only an active network with cellular or Wi-Fi transport
        /// counts as online, so an Ethernet-only connection goes to the offline branch. That branch
        /// shows a toast and reloads from the store.
        /// </summary>
        public async Task AddValuesToDatabase()
        {
            swipeRefreshLayout.Refreshing = true;
            try
            {
                ConnectivityManager cm = (ConnectivityManager)GetSystemService(Context.ConnectivityService);
                var netCapability = cm.GetNetworkCapabilities(cm.ActiveNetwork);
                if (netCapability != null && (netCapability.HasTransport(Android.Net.TransportType.Cellular) || netCapability.HasTransport(Android.Net.TransportType.Wifi)))
                {
                    await Task.Run(async () =>
                    {

                        // The continuation posts its work to the UI thread and returns. The
                        // awaited task can therefore finish, and Refreshing be set false, before
                        // the posted reload runs.
                        await APIClient.getInstance().GetCustomCategories(AuthToken, GlobleEventId).ContinueWith((t) =>
                        {
                            RunOnUiThread(() =>
                            {
                                try
                                {
                                    // Reading t.Result on a faulted task throws, and the inner
                                    // catch handles that by reloading from the store. "success"
                                    // reloads and updates the views. "failed" or "retry" offers a
                                    // retry, and any other result offers the same dialog with
                                    // "Unknown Error...".
                                    if (t.Result == "success")
                                    {
                                        pinnedFolders = SQLClient.getInstance().GetAllPinnedFolders();
                                        SetValuesFromDatabase();
                                        UpdateUIAfterApiCall();
                                    }
                                    else if (t.Result == "failed" || t.Result == "retry")
                                    {
                                        CustomAndHudDialog.Shared.Dismiss();
                                        // HandleService receives the dialog's choice: true fetches
                                        // again, false reloads from the store.
                                        DialogHelper.RetryOrCancel(this, "Retry", "Cancel", "Something went wrong", HandleService);

                                    }
                                    else
                                    {
                                        CustomAndHudDialog.Shared.Dismiss();
                                        DialogHelper.RetryOrCancel(this, "Retry", "Cancel", "Unknown Error...", HandleService);
                                    }
                                    CustomAndHudDialog.Shared.Dismiss();
                                }
                                catch (Exception ex)
                                {
                                    SetValuesFromDatabase();
                                    CustomAndHudDialog.Shared.Dismiss();
                                    System.Console.WriteLine(ex.Message);
                                }
                            });
                        });

                    });
                }
                else
                {
                    Toast.MakeText(this, Resources.GetString(Resource.String.check_network), ToastLength.Short).Show();
                    SetValuesFromDatabase();
                    CustomAndHudDialog.Shared.Dismiss();
                }
            }
            catch (Exception ex)
            {
                CustomAndHudDialog.Shared.Dismiss();
                Toast.MakeText(this, ex.Message, ToastLength.Short).Show();
            }
            // The spinner is cleared on every path, including after an exception is shown as a
            // toast.
            swipeRefreshLayout.Refreshing = false;
        }

        void UpdateUIAfterApiCall()
        {
            HandleVisibilityForViews();

            // With more than 4 folders and any top-level item, the adapters are rebuilt, and that
            // rebuild cuts the folder list again. Otherwise the link and count are hidden. Either
            // way both adapters are then notified.
            if (tableFolderItems.Count > FOLDER_THRESHOLD && tableItems.Count > 0)
            {
                txtShowAll.Visibility = ViewStates.Visible;
                txtShowingFolders.Visibility = ViewStates.Visible;
                SetInformationItemsAdapter();
            }
            else
            {
                txtShowAll.Visibility = ViewStates.Gone;
                txtShowingFolders.Visibility = ViewStates.Gone;
            }
            informationFolderAdapter?.NotifyDataSetChanged();
            informationItemsAdapter?.NotifyDataSetChanged();
        }

        /// <summary>
        /// Covers four cases. With no rows, only the placeholder shows. With folders only, the
        /// top-level block is hidden. With items only, the folder block is hidden. With both, both
        /// blocks show and the placeholder is hidden.
        /// </summary>
        void HandleVisibilityForViews()
        {
            if (tableFolderItems.Count == 0 && tableItems.Count == 0)
            {
                informationRecyclerView.Visibility = ViewStates.Gone;
                InformationTopLevelTitle.Visibility = ViewStates.Gone;
                rootFolderMainLayout.Visibility = ViewStates.Gone;
                txtInformationPlaceholder.Visibility = ViewStates.Visible;
            }
            else if (tableFolderItems.Count > 0 && tableItems.Count == 0)
            {
                informationRecyclerView.Visibility = ViewStates.Gone;
                rootTopLevelInfo.Visibility = ViewStates.Gone;
                rootFolderMainLayout.Visibility = ViewStates.Visible;
                txtInformationPlaceholder.Visibility = ViewStates.Gone;
            }
            else if (tableFolderItems.Count == 0 && tableItems.Count > 0)
            {
                informationRecyclerView.Visibility = ViewStates.Visible;
                rootFolderMainLayout.Visibility = ViewStates.Gone;
                txtInformationPlaceholder.Visibility = ViewStates.Gone;
                InformationTopLevelTitle.Visibility = ViewStates.Visible;
                rootTopLevelInfo.Visibility = ViewStates.Visible;
            }
            else
            {
                informationRecyclerView.Visibility = ViewStates.Visible;
                rootFolderMainLayout.Visibility = ViewStates.Visible;
                txtInformationPlaceholder.Visibility = ViewStates.Gone;
                InformationTopLevelTitle.Visibility = ViewStates.Visible;
                rootTopLevelInfo.Visibility = ViewStates.Visible;
            }
        }

        async Task GetValuesFromPrefs()
        {
            appId = await AndroidSecureStorage.GetInstance().GetCurrentAppId();
            AuthToken = await AndroidSecureStorage.GetInstance().GetString(AndroidSecureStorage.GetFormattedAppString(appId, "AuthToken"));
            string eventId = await AndroidSecureStorage.GetInstance().GetString(AndroidSecureStorage.GetFormattedAppString(appId, "GlobalEventId"));
            // Convert.ToInt32 turns a missing event id into 0, and throws FormatException on a
            // non-numeric one.
            GlobleEventId = Convert.ToInt32(eventId);
        }

        public async void HandleService(bool isClick)
        {
            try
            {
                if (isClick == true)
                {
                    await AddValuesToDatabase();
                }
                else
                {
                    SetValuesFromDatabase();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Returns true when more than Utils.refreshTime minutes have passed between the stored
        /// time and now in UTC. With refreshTime 30 and a stored time 45 minutes ago, it returns
        /// true.
        /// </summary>
        private bool CheckTimeIsGreaterThanThreshold()
        {
            List<Utility> _item = SQLClient.getInstance().GetUtility(GlobleEventId);
            if(_item.Count > 0)
            {
                SqlLastTime = _item[0].customCategoryDatetime;

            }
            if ((DateTime.Now.ToUniversalTime() - SqlLastTime).TotalMinutes > Utils.refreshTime)
                return true;
            return false;
        }

        public override void OnBackPressed()
        {
            // Back calls Toggle instead of finishing the activity, the same as the slider icon.
            Toggle();
        }
    }
}
