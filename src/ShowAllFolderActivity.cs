/*
 * Lists the information folders that aren't pinned, as a grid. OnCreate awaits the stored app id,
 * auth token and event id, then wires up the views and builds the folder list from local SQL data.
 * It then binds the list to a RecyclerView. Cached folder images for updated items are deleted and
 * invalidated before the list is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using Java.Net;
using Plugin.CurrentActivity;
using EventApp.HelperClasses;
using EventApp.Models;

namespace EventApp
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/Theme.MyAppTheme", Exported = false)]
    class ShowAllFolderActivity : AppCompatActivity
    {
        RecyclerView informationFolderRecyclerView;
        InformationFolderAdapter informationFolderAdapter;
        List<InformationFolderClass> tableFolderItems;
        /// <summary>
        /// Filled by GetValuesFromPrefs before any other setup step runs.
        /// </summary>
        int appId, GlobleEventId;
        TextView txtBackIcon, txtHeading;
        RelativeLayout RelativeTopNav;
        string AuthToken;
        /// <summary>
        /// Folders pinned to the menu; their items are removed from this listing.
        /// </summary>
        List<PinnedFolder> pinnedFolders;

        /// <summary>
        /// The steps after the awaited read run in order: views must be found before they are
        /// coloured and wired, and tableFolderItems must be built before setAdapter uses it.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The activity uses the row_information_folder layout, which holds the top bar and the
            // RecyclerView found in InitAllViews.
            SetContentView(Resource.Layout.row_information_folder);

            Util.StatusBarColor(this);
            await GetValuesFromPrefs();
            InitAllViews();
            SetColorsForViews();
            SetTextForViews();
            SetHeading();
            SetTypefaceForViews();
            SetClicksForViews();
            GetFolderItemsData();
            setAdapter();
        }

        void SetHeading()
        {
            // Capitalises the heading text that comes from the layout, so it has to run after
            // InitAllViews and SetTextForViews.
            this.txtHeading.Text = Utils.CapitalFirstLetter(this.txtHeading.Text);
        }

        void SetTypefaceForViews()
        {
            this.txtBackIcon.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
            this.txtHeading.SetTypeface(FontFactory.GetFontBold(this), TypefaceStyle.Normal);
        }

        void SetClicksForViews()
        {
            this.txtBackIcon.Click += TxtBackIcon_Click;
        }

        void TxtBackIcon_Click(object sender, System.EventArgs e)
        {
            OnBackPressed();
        }
         
        /// <summary>
        /// Awaited by OnCreate, so appId, AuthToken and GlobleEventId are set before
        /// GetFolderItemsData reads them.
        /// </summary>
        async Task GetValuesFromPrefs()
        {
            appId = await AndroidSecureStorage.GetInstance().GetCurrentAppId();
            AuthToken = await AndroidSecureStorage.GetInstance().GetString(AndroidSecureStorage.GetFormattedAppString(appId, "AuthToken"));

            string eventId = await AndroidSecureStorage.GetInstance().GetString(AndroidSecureStorage.GetFormattedAppString(appId, "GlobalEventId"));
            GlobleEventId = Convert.ToInt32(eventId);
        }

        /// <summary>
        /// Collapses the participant's category items into one grid entry per folder. Items A and B
        /// in folder 5 and C in folder 7 give two entries: folder 5 with the icons of A and B, and
        /// folder 7 with C's icon. Any exception is swallowed, which leaves the folders added so
        /// far, possibly none.
        /// </summary>
        void GetFolderItemsData()
        {
            try
            {
                tableFolderItems = new List<InformationFolderClass>();
                pinnedFolders = SQLClient.getInstance().GetAllPinnedFolders();
                var participantInfo = SQLClient.getInstance().GetParticipantInformation();
                var listItems = SQLClient.getInstance().GetCustomCategoryListWithParticipantGroups(GlobleEventId, participantInfo.ParticipantGroups);
                List<int> listFolder = new List<int>();
                tableFolderItems.Clear();
                int serialNumber = 1;

                // Items in any pinned folder are dropped before grouping.
                listItems.RemoveAll(y => pinnedFolders.Exists(z => z.Id == y.folderId));

                // The cached .Webp file of each updated item is deleted and evicted from Picasso
                // so the grid reloads it; the id list is then cleared so this runs once per
                // update.
                if (Utils.updatedInformationItemIDs.Count > 0)
                {
                    for (int i = 0; i < Utils.updatedInformationItemIDs.Count; i++)
                    {
                        var file = new Java.IO.File(this.CacheDir, Utils.updatedInformationItemIDs[i].ToString() + ".Webp");
                        file.Delete();
                        MyApp.picassoWithCache.Invalidate(file);
                    }
                    Utils.updatedInformationItemIDs.Clear();
                }

                for (int i = 0; i < listItems.Count; i++)
                {
                    // Only items that aren't pinned and belong to a folder (folderId > 0) produce
                    // entries.
                    if (listItems[i].PinnedToMenu == false && listItems[i].folderId > 0)
                    {
                        // listFolder records the folder ids already added, so the first item seen
                        // for a folder supplies its title, image and content fields.
                        bool isFolderContain = listFolder.Contains(listItems[i].folderId);
                        if (isFolderContain == false)
                        {
                            tableFolderItems.Add(new InformationFolderClass()
                            {
                                srNo = serialNumber,
                                Id = listItems[i].folderId,
                                InformationFolderTitle = listItems[i].folderName,
                                InformationFolderImage = listItems[i].folderIconUrlOriginal,
                                ListInformationItems = listItems.Where(x => x.folderId == listItems[i].folderId && x.eventId == GlobleEventId).Select(x => x.IconUrl).ToList(),
                                IsFolder = true,
                                ContentType = listItems[i].ContentType,
                                ContentUrl = listItems[i].ContentUrl
                            });
                            listFolder.Add(listItems[i].folderId);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        void setAdapter()
        {
            informationFolderAdapter = new InformationFolderAdapter(this, tableFolderItems);
            // The number of columns comes from InformationListingActivity.FOLDER_COUNT, so both
            // screens lay out folders in the same way.
            GridLayoutManager layoutManager = new GridLayoutManager(this, InformationListingActivity.FOLDER_COUNT);
            informationFolderRecyclerView.SetAdapter(informationFolderAdapter);
            informationFolderRecyclerView.SetLayoutManager(layoutManager);
        }

        void InitAllViews()
        {
            txtBackIcon = FindViewById<TextView>(Resource.Id.txtSliderIcon);
            txtHeading = FindViewById<TextView>(Resource.Id.txtHeading);

            RelativeTopNav = FindViewById<RelativeLayout>(Resource.Id.RelativeTopNav);
            informationFolderRecyclerView = FindViewById<RecyclerView>(Resource.Id.InformationFolderRecyclerView);
        }
        void SetColorsForViews()
        {
            RelativeTopNav.SetBackgroundColor(Color.ParseColor(Utils.topNavBackgroundColor));

            txtHeading.SetTextColor(Color.ParseColor(Utils.topNavForegroundColor));
            txtBackIcon.SetTextColor(Color.ParseColor(Utils.topNavForegroundColor));
        }

        void SetTextForViews()
        {
            txtBackIcon.Text = FontAwesomeIcons.fa_angle_left.ToString();
        }
    }
}
