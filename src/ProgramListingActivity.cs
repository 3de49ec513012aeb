/*
 * Shows an event's programs in two tabs, all programs (optionally narrowed by tags) and the
 * participant's own programs, by replacing the fragment in frameLayout with a ProgramAllFragment
 * or MyProgramFragment built from fresh view models. OnCreate reads the app id, auth token and
 * event id from secure storage, wires views and theme colors, and loads programs from the local
 * SQL database. It calls the program API when the database has no programs or its last sync is
 * older than Utils.refreshTime minutes. SetValuesFromDatabase refills the shared fields
 * programList, eventDetails, allTracks and listTags, and each load path rebuilds programItemVMs
 * from them before swapping the fragment. filterOrAll and the "SelectedTags" entry in secure
 * storage record whether the first tab is filtered, and tab switches, pull-to-refresh, time zone
 * changes and results from the details screen branch on them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Fragment.App;
using AndroidX.SwipeRefreshLayout.Widget;
using EventApp.CustomAndHud;
using EventApp.HelperClasses;
using EventApp.Models;
using Google.Android.Material.Tabs;
using RecyclerWithExpandableView.Model;
using static Google.Android.Material.Tabs.TabLayout;
using EventApp.Core.HelperClasses;
using EventApp.Core.HelperClasses.APICalls;
using EventApp.Core.HelperClasses.UserStateAPI;
using RenleDex.Forms.Models;
using UserStateManagement.Standard.Enums;

  
namespace EventApp
{
    /// <summary>
    /// Portrait-only screen. Exported = false keeps other apps from starting it, so it is reached
    /// only through intents from inside the app.
    /// </summary>
    [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/Theme.MyMaterialAppTheme", Exported = false)]
    public class ProgramListingActivity : BaseActivity, TabLayout.IOnTabSelectedListener, ITimeZoneSelection
    {
        /// <summary>
        /// Kept for OnResume, which passes it to Xamarin.Forms.Forms.Init when the screen opened
        /// from a reminder and Forms is not yet initialized.
        /// </summary>
        private Bundle _savedInstanceState;
        /// <summary>
        /// Static so other screens can show or hide the time zone bar; the handler is added in
        /// OnCreate and removed in OnDestroy.
        /// </summary>
        public static Action<bool> TimeZoneBarVisibility;

        /// <summary>
        /// Holds whichever list was queried last: all programs, tag-filtered programs or My
        /// Programs. Its contents depend on the path that last ran, and SetValuesFromDatabase
        /// resets it to all programs for the participant's groups.
        /// </summary>
        private List<Programs> programList = new List<Programs>();
        /// <summary>
        /// The view models last handed to a fragment. OnResume looks up the reminder's program in
        /// it, and HandleTimeZoneVisibilityforFilteredList hides the time zone bar when it is
        /// empty.
        /// </summary>
        private List<ProgramItemVM> programItemVMs = new List<ProgramItemVM>();
        /// <summary>
        /// Tracks of the event, used only by the all-programs view model.
        /// </summary>
        private List<ProgramTrack> allTracks = new List<ProgramTrack>();
        /// <summary>
        /// Current app id from secure storage. It prefixes the keys of the stored auth token, event
        /// id and tag selection.
        /// </summary>
        private int appId;
        /// <summary>
        /// Event id parsed from the stored string in GetValuesFromPrefs. The database, API, time
        /// zone and analytics calls here are scoped by it.
        /// </summary>
        private int GlobleEventId;
        private string AuthToken;
        /// <summary>
        /// OnActivityResult reloads the lists only for a result with this request code and
        /// Result.Ok.
        /// </summary>
        public const int PROGRAMREQUESTCODE = 555;
        /// <summary>
        /// "A" while the first tab shows all programs and "F" while it shows a tag filter. Refresh,
        /// tab switch and time zone change use it to choose which list to rebuild.
        /// </summary>
        private string filterOrAll = "A";
        private RelativeLayout RelativeTopNav;
        private TabLayout tabLayout;
        private TabItem AllProgramTab, MyProgramTab;
        private Android.Widget.Toolbar toolbar;
        private TextView txtSliderIcon, txtHeading, txtFilterIcon, txtFilterCount, txtFilterIconRed,clearAllFilterLink,clearAllFilterText,txtselecttimezone,txtglobetimezoneicon,txttimezoneupicon;
        /// <summary>
        /// The fragment last passed to LoadFragment. OnActivityResult casts it to the type that
        /// matches the selected tab, and OnResume treats null as a sign that OnCreate has not yet
        /// built the list.
        /// </summary>
        private AndroidX.Fragment.App.Fragment selectedFragment;
        private AndroidX.Fragment.App.FragmentTransaction fragmentTransaction;
        /// <summary>
        /// Prefix from the SelectTags string, set in OnCreate and placed before the tag names in
        /// the filter summary.
        /// </summary>
        private string displayingItems = "";
        /// <summary>
        /// All tags of the event, refilled by SetValuesFromDatabase. Its order fixes the meaning of
        /// each index in filterTags and of each checkbox tag in the filter dialog.
        /// </summary>
        private List<ApplicationInstanceTags> listTags;
        /// <summary>
        /// Parallel to listTags: "1" at an index whose tag is selected, "0" otherwise. The filter
        /// dialog uses it to pre-check boxes only when its length equals listTags.Count.
        /// </summary>
        private List<string> filterTags = new List<string>();
        private AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout swipeRefreshLayout;
        /// <summary>
        /// A single builder reused for every view model list this screen shows.
        /// </summary>
        private ProgramItemVM programsViewModel = new ProgramItemVM();
        /// <summary>
        /// The event's menu entry. Its TimeZoneIanaName is the source zone when program times are
        /// shown in the device's zone.
        /// </summary>
        MenuEvents eventDetails;
        private LinearLayout rltFilterView, linearLayoutbottom;
        private ConstraintLayout relativetimezoneselect;
        /// <summary>
        /// From the "EnableProgram" intent extra. When false, the tab layout is hidden and the
        /// first tab is not bolded at startup.
        /// </summary>
        bool EnableProgram;
        /// <summary>
        /// Last program sync time, read from the utility table. It stays DateTime.MinValue when the
        /// table has no row for the event, which makes the threshold check pass.
        /// </summary>
        DateTime SqlLastTime;
        private FrameLayout programTimezonefragment;
        private ImageView imgAdvertise;

        /// <summary>
        /// Runs as async void, so the platform carries on once the first await yields, and the rest
        /// of the setup resumes later on the UI thread. The steps below depend on each other's
        /// order.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);            
            SetContentView(Resource.Layout.activitylistingprogram);
            _savedInstanceState = savedInstanceState;
            displayingItems = Resources.GetString(Resource.String.SelectTags);
            SlidingMenu.Mode = SlidingMenuSharp.MenuMode.Left;
            SlidingMenu.TouchModeAbove = SlidingMenuSharp.TouchMode.Margin;
            Util.StatusBarColor(this);
            // Initializes Xamarin.Essentials with this activity before any of its APIs are used.
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            // Adds this instance's handler to a static delegate that outlives the activity;
            // OnDestroy removes it.
            TimeZoneBarVisibility += HandleTimeZoneBarVisibility;
            // Sets EnableProgram before HandleVisibilityForTabLayout and SetTypeFaceForTextIcon
            // read it, and flags a reminder launch for OnResume.
            CheckIfLandFromNotification();
            // Awaited, so appId, AuthToken and GlobleEventId are set before the steps below use them.
            await GetValuesFromPrefs();
            // Everything below reads views found here, including the time zone bar that the static
            // handler may touch.
            InitAllViews();
            HandleVisibilityForTabLayout();
            SetThemeBackGroundColors();
            SetThemeTextColors();
            SetFontAweSomeText();
            SetTypeFaceForTextIcon();
            // Reads the event's menu entry from the database to build the zone label shown in the
            // time zone bar.
            SetTextForTimeZoneViews();
            HandleTimeZoneVisibility();
            HandleClicksForView();
            SetActionBar(toolbar);
            // Fills programList, eventDetails, allTracks and listTags, calling the API first only
            // when the database holds no programs. The next line builds the view models from those
            // fields.
            await GetProgramItems();
            programItemVMs = programsViewModel.SetViewModelForAllProgramItems(this, programList, allTracks, eventDetails);
            // Registered after the first view models exist, since OnTabSelected reads listTags and
            // rebuilds the lists.
            tabLayout.AddOnTabSelectedListener(this);
            // Shows all programs first. SetTagIconView replaces this fragment when a tag filter
            // was saved earlier.
            InitFragemnt();
            SetTagIconView();
            UpdateMyProgramCount();
            Util.GenerateAdvertisement(this, null, GlobleEventId, imgAdvertise, linearLayoutbottom, AuthToken);
            // Syncs again when the stored sync time is older than Utils.refreshTime minutes.
            if (CheckTimeIsGreaterThanThreshold())
            {
                await AddValuesToDataBase();
            }
        }

        /// <summary>
        /// Target of the static TimeZoneBarVisibility delegate. The null check covers calls that
        /// arrive before InitAllViews has found the bar, since the handler is added before the
        /// first await in OnCreate.
        /// </summary>
        private void HandleTimeZoneBarVisibility(bool ShouldVisible)
        {
            if(relativetimezoneselect !=null)
                relativetimezoneselect.Visibility= ShouldVisible ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// The drop-down icon is shown only when the event's zone differs from the device zone.
        /// This matches Relativetimezoneselect_Click, which opens nothing when the two are equal.
        /// </summary>
        private void HandleTimeZoneVisibility()
        {
            if (TimeZoneHelper.IsEqualsToLocalTimeZone(GlobleEventId))
            {
                txttimezoneupicon.Visibility = ViewStates.Gone;
            }
            else
            {
                txttimezoneupicon.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// No code in this class shows the tab layout again once it is hidden here.
        /// </summary>
        private void HandleVisibilityForTabLayout()
        {
            if (!EnableProgram)
            {
                tabLayout.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Both extras are plain strings. Convert.ToBoolean maps a missing value to false and
        /// throws FormatException for text other than true or false in any letter case.
        /// </summary>
        private void CheckIfLandFromNotification()
        {
            string EnableProgramInstance = Intent.GetStringExtra("EnableProgram");
            EnableProgram = Convert.ToBoolean(EnableProgramInstance);
            // String Equals is case-sensitive, so only the exact text "true" marks a reminder
            // launch. ProgramId must then parse as an int, or Convert.ToInt32 throws.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("ProgramId")) && !string.IsNullOrEmpty(Intent.GetStringExtra("CameFromReminder")) && Intent.GetStringExtra("CameFromReminder").Equals("true"))
            {
                Utils.EnableMyProgram = EnableProgram;
                RemindersHelperClass.SetCameFromReminder(Convert.ToInt32(Intent.GetStringExtra("ProgramId")), true);                
            }
        }

        /// <summary>
        /// Restores the saved tag filter and wires the clear link and the filter dialog. When a
        /// filter is saved, it replaces the all-programs fragment loaded in OnCreate with the
        /// filtered list. It relies on listTags having been filled by SetValuesFromDatabase. The
        /// local selectedTags is captured by the clear-link and Apply handlers, and both overwrite
        /// it.
        /// </summary>
        private async void SetTagIconView()
        {
            // The filter icon appears only when the event has tags.
            if (listTags.Count == 0)
            {
                txtFilterIcon.Visibility = ViewStates.Gone;
            }
            else
            {
                txtFilterIcon.Visibility = ViewStates.Visible;

            }
            // The saved value is the comma-separated list of quoted tag ids written by the Apply
            // handler, for example "'3','7'". An empty or missing value means no filter.
            var selectedTags = await AndroidSecureStorage.GetInstance().GetString(AndroidSecureStorage.GetFormattedAppString(appId, "SelectedTags"));

            if (!string.IsNullOrEmpty(selectedTags))
            {
                string[] tagsArray = selectedTags.Split(',');
                int findTagsCount = 0;
                filterTags.Clear();
                // Marks each tag of listTags that appears in the saved list. With tag ids 3, 5 and
                // 7 and the saved value "'3','7'", filterTags becomes "1","0","1" and
                // findTagsCount becomes 2. An id that no tag has marks nothing.
                for (int i = 0; i < listTags.Count; i++)
                {
                    string tags = "0";
                    for (int j = 0; j < tagsArray.Length; j++)
                    {
                        var getTags = tagsArray[j].Replace("'", "").Trim();
                        var tagId = listTags[i].Id;
                        if (tagId.ToString() == getTags)
                        {
                            tags = "1";
                            findTagsCount = findTagsCount + 1;
                        }
                    }
                    filterTags.Add(tags);
                }
                
                // Shows the filter bar, the selected count and the red icon together.
                rltFilterView.Visibility = ViewStates.Visible;
                txtFilterCount.Visibility = ViewStates.Visible;
                txtFilterIconRed.Visibility = ViewStates.Visible;
                txtFilterCount.Text = findTagsCount.ToString();
                // The first tab's label switches to the Filtered text while a filter is active.
                tabLayout.GetTabAt(0).SetText(Resources.GetString(Resource.String.strFiltered));
                StringBuilder stringBuilder = new StringBuilder("");
                string tagIdsForFilter = selectedTags.Replace("'", "");
                string[] tagIds = tagIdsForFilter.Split(',');
                for (int i = 0; i < tagIds.Length; i++)
                {
                    // Ids are matched to tags by their text form. An id with no matching tag adds
                    // only the separator.
                    stringBuilder.Append(listTags.FirstOrDefault(x => x.Id.ToString() == tagIds[i]) != null ? listTags.FirstOrDefault(x => x.Id.ToString() == tagIds[i]).TagName : String.Empty);
                    stringBuilder.Append(" , ");
                }
                if (stringBuilder.ToString().EndsWith(" , "))
                {
                    // The trailing separator is three characters; a list "A , B , " ends up as
                    // "A , B".
                    stringBuilder.Remove(stringBuilder.Length - 3, 3);
                }
                clearAllFilterText.Text = displayingItems + " " + stringBuilder.ToString();
                // The summary wraps to at most two lines and ends in an ellipsis when it is
                // longer.
                clearAllFilterText.Ellipsize=(TextUtils.TruncateAt.End);
                clearAllFilterText.SetSingleLine(false);
                clearAllFilterText.SetMaxLines(2);
                
            }
            else
            {
                rltFilterView.Visibility = ViewStates.Gone;
            }

            string clearAllText = Resources.GetString(Resource.String.strclearalltags);
            clearAllFilterLink = FindViewById<TextView>(Resource.Id.textfilterall);
            var contents = new SpannableString(clearAllText);
            clearAllFilterLink.TextFormatted = (contents);
            var colorhighlight = Color.ParseColor(Utils.topNavBackgroundColor);
            if (!Util.IsColorDark(colorhighlight))
            {
                colorhighlight = Color.ParseColor(Utils.topNavForegroundColor);
            }
            var click = new CustomClickableSpan(colorhighlight);
            // The underline covers the whole link text. ExcludeCharacters keeps text inserted at
            // either end outside the span.
            contents.SetSpan(new UnderlineSpan(), 0, clearAllText.Length, SpanTypes.ExcludeCharacters);
            clearAllFilterLink.SetTypeface(null, TypefaceStyle.BoldItalic);
            clearAllFilterLink.TextFormatted = contents;
            clearAllFilterLink.Visibility=ViewStates.Visible;
            // The clear link drops the filter. It hides the filter bar and counters, resets the
            // first tab's label, reloads all programs and stores an empty selection, so later
            // restores and refreshes see no filter.
            clearAllFilterLink.Click += (sender, e) =>
          {
              rltFilterView.Visibility = ViewStates.Gone;
              tabLayout.GetTabAt(0).SetText(Resources.GetString(Resource.String.strallprogram));
              txtFilterCount.Visibility = ViewStates.Gone;
              txtFilterIconRed.Visibility = ViewStates.Gone;
              // Appends zeros instead of resetting, so filterTags grows past listTags.Count. The
              // filter dialog's length check then rebuilds it as all zeros.
              for (int i = 0; i < listTags.Count; i++)
              {
                  filterTags.Add("0");
              }
              LoadAllPrograms();

              TimeZoneHelper.HasTimeZoneAssigned(GlobleEventId);
              filterOrAll = "A";
              // Clears the variable shared with the Apply handler below.
              selectedTags = "";
              int appId = AndroidSecureStorage.GetInstance().GetCurrentAppId().Result;
              AndroidSecureStorage.GetInstance().SetString(AndroidSecureStorage.GetFormattedAppString(appId, "SelectedTags"), selectedTags);
          };
            // Opens a dialog with one checkbox per tag inside a scroll area 600 pixels high, plus
            // Apply, Cancel and Clear all buttons.
            txtFilterIcon.Click += (object sender, EventArgs e) =>
           {
               TextView titleView = new TextView(this);
               titleView.Text = Resources.GetString(Resource.String.strFilter);
               titleView.Gravity = GravityFlags.Center;
               titleView.TextSize = 20;
               titleView.SetPadding(10, 40, 10, 10);
               titleView.SetTextColor(Android.Graphics.Color.Black);
               titleView.SetTypeface(FontFactory.GetFontBold(this), TypefaceStyle.Normal);
               string clearTagsText = Resources.GetString(Resource.String.strclearalltags);
               Android.App.AlertDialog alertDialog;
               AlertDialog.Builder alert = new AlertDialog.Builder(this, Resource.Style.DialogTheme);
               LinearLayout layout = new LinearLayout(this);
               alert.SetCustomTitle(titleView);
               // The empty handlers only make the builder create the buttons. GetButton returns
               // them only after Show, so their working Click handlers are attached there. Those
               // handlers leave the dialog open until Dismiss is called, which lets Clear all
               // uncheck boxes without closing it.
               alert.SetPositiveButton(Resources.GetString(Resource.String.stick), (senderAlert, args) =>
               {
               });
               alert.SetNegativeButton(Resources.GetString(Resource.String.strCancel), (senderAlert, args) =>
               {
               });
               alert.SetNeutralButton(clearTagsText, (senderAlert, args) =>
               {
               });
               layout.Orientation = Orientation.Vertical;
               var layoutScrollView = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, 600);
               layoutScrollView.SetMargins(40, 10, 40, 10);
               alertDialog = alert.Create();
               var layoutTag = new LinearLayout(this);
               layoutTag.Id = 2000;
               layoutTag.Orientation = Orientation.Vertical;
               ScrollView scrollView = new ScrollView(this);
               scrollView.LayoutParameters = layoutScrollView;
               alert.SetCancelable(false);
               // Rebuilds the selection as all zeros whenever its length no longer matches
               // listTags, for example after the clear link appended extra entries or a sync
               // changed the tag list.
               if (filterTags == null || filterTags.Count != listTags.Count)
               {
                   filterTags.Clear();
                   for (int i = 0; i < listTags.Count; i++)
                   {
                       filterTags.Add("0");
                   }
               }
               for (int i = 0; i < listTags.Count; i++)
               {
                   var checkBox = new CheckBox(this);
                   checkBox.ButtonTintList = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Black);
                   checkBox.Text = listTags[i].TagName;
                   checkBox.SetTextColor(Android.Graphics.Color.Black);
                   // The boxed index lets Apply and Clear all find each box with FindViewWithTag
                   // and map it back to the same position in listTags.
                   checkBox.Tag = i;
                   checkBox.SetTextSize(Android.Util.ComplexUnitType.Sp, 16);
                   checkBox.SetTypeface(FontFactory.GetFontRegular(this), TypefaceStyle.Normal);
                   checkBox.SetPadding(15, 20, 6, 20);
                   layoutTag.AddView(checkBox);
                   if (filterTags != null && filterTags.Count == listTags.Count)
                   {
                       if (filterTags[i] == "1")
                       {
                           checkBox.Checked = true;
                       }
                       else
                       {
                           checkBox.Checked = false;
                       }
                   }
               }
               scrollView.AddView(layoutTag);
               layout.AddView(scrollView);
               alertDialog.SetView(layout);
               alertDialog.Show();
               alertDialog.Window.SetGravity(GravityFlags.Center);
               var apply = alertDialog.GetButton((int)DialogButtonType.Positive);
               var cancel = alertDialog.GetButton((int)DialogButtonType.Negative);
               var clearAll = alertDialog.GetButton((int)DialogButtonType.Neutral);
               // Apply rebuilds filterTags and the quoted id list from the checked boxes and
               // stores the list in secure storage. It then shows the filtered programs, or falls
               // back to all programs when nothing is checked.
               apply.Click += async (sndr, evnt) =>
               {
                   filterOrAll = "F";
                   rltFilterView.Visibility = ViewStates.Visible;
                   tabLayout.GetTabAt(0).SetText(Resources.GetString(Resource.String.strFiltered));
                   SetTabTypeface(tabLayout.GetTabAt(0), FontFactory.GetFontBold(this));
                   txtFilterCount.Visibility = ViewStates.Visible;
                   txtFilterIconRed.Visibility = ViewStates.Visible;
                   int findTagsCount = 0;
                   selectedTags = string.Empty;
                   for (int i = 0; i < listTags.Count; i++)
                   {
                       filterTags[i] = "0";
                       CheckBox checkBox = (CheckBox)layoutTag.FindViewWithTag(i);
                       checkBox.SetPadding(20, 5, 5, 5);
                       checkBox.SetTypeface(FontFactory.GetFontRegular(this), TypefaceStyle.Normal);
                       if (checkBox != null)
                       {
                           if (checkBox.Checked)
                           {
                               // Each checked tag adds its quoted id and a comma. For example, ids
                               // 3 and 7 give "'3','7',", which the trim below turns into
                               // "'3','7'" with findTagsCount 2.
                               selectedTags = selectedTags + "'" + listTags.ElementAt(i).Id + "',";
                               findTagsCount = findTagsCount + 1;
                               filterTags[i] = "1";
                           }
                       }
                   }
                   txtFilterCount.Text = findTagsCount.ToString();
                   if (selectedTags.EndsWith(","))
                   {
                       selectedTags = selectedTags.Remove((selectedTags.Length - 1));
                   }
                   // With nothing checked, selectedTags is empty and the filtered query is
                   // skipped. The zero-count branch below loads all programs instead.
                   if (!string.IsNullOrWhiteSpace(selectedTags))
                   {
                       SetFilterViewPrograms(selectedTags);
                       HandleTimeZoneVisibilityforFilteredList();
                   }

                   StringBuilder stringBuilder = new StringBuilder("");
                   // With an empty selection, this yields one empty id that adds only " , ", and
                   // the trim leaves an empty summary.
                   string tagIdsForFilter = selectedTags.Replace("'", "");
                   string[] tagIds = tagIdsForFilter.Split(',');
                   for (int i = 0; i < tagIds.Length; i++)
                   {
                       stringBuilder.Append(listTags.FirstOrDefault(x => x.Id.ToString() == tagIds[i]) != null ? listTags.FirstOrDefault(x => x.Id.ToString() == tagIds[i]).TagName : String.Empty);
                       stringBuilder.Append(" , ");
                   }
                   if (stringBuilder.ToString().EndsWith(" , "))
                   {
                       // Same trim as when the saved filter is restored: the three trailing
                       // separator characters go.
                       stringBuilder.Remove(stringBuilder.Length - 3, 3);
                   }
                   clearAllFilterText.Text = displayingItems +" "+ stringBuilder.ToString();
                   clearAllFilterText.Ellipsize = (TextUtils.TruncateAt.End);
                   clearAllFilterText.SetSingleLine(false);
                   clearAllFilterText.SetMaxLines(2);
                   // Stored per app, so SetTagIconView, tab switches, refreshes and
                   // OnActivityResult all read the same selection.
                   int appId = AndroidSecureStorage.GetInstance().GetCurrentAppId().Result;
                   AndroidSecureStorage.GetInstance().SetString(AndroidSecureStorage.GetFormattedAppString(appId, "SelectedTags"), selectedTags);
                   // No tag checked: the filter UI is reset, a sync runs and the first tab shows
                   // all programs in "A" mode.
                   if (findTagsCount == 0)
                   {
                       rltFilterView.Visibility = ViewStates.Gone;
                       tabLayout.GetTabAt(0).SetText(Resources.GetString(Resource.String.strallprogram));
                       txtFilterCount.Visibility = ViewStates.Gone;
                       txtFilterIconRed.Visibility = ViewStates.Gone;
                       for (int i = 0; i < listTags.Count; i++)
                       {
                           filterTags.Add("0");
                       }
                       await AddValuesToDataBase();
                       programItemVMs = programsViewModel.SetViewModelForAllProgramItems(this, programList, allTracks, eventDetails);
                       selectedFragment = new ProgramAllFragment(this, programItemVMs, GlobleEventId);
                       LoadFragment(selectedFragment);
                       filterOrAll = "A";
                   }
                   Util.AnnounceTheEvent(this, Resources.GetString(Resource.String.strAppliedFilter));
                   alertDialog.Dismiss();
               };
               cancel.Click += (sndr, evnt) =>
               {
                   alertDialog.Dismiss();
               };
               // Clear all unchecks every box and zeroes filterTags at once but stores nothing.
               // After Cancel, the saved filter is unchanged, yet the next dialog opens with no
               // box checked.
               clearAll.Click += (sndr, evnt) =>
               {
                   for (int i = 0; i < listTags.Count; i++)
                   {
                       filterTags[i] = "0";
                       CheckBox checkBox = (CheckBox)layoutTag.FindViewWithTag(i);
                       checkBox.Checked = false;
                   }
               };
           };

            // A filter saved in an earlier session replaces the fragment loaded in OnCreate with
            // the filtered list and marks the first tab as filtered.
            if (!string.IsNullOrEmpty(selectedTags))
            {
                var participantInfo = SQLClient.getInstance().GetParticipantInformation();
                programList = SQLClient.getInstance().GetMyProgramByTagsListWithParticipantGroups(GlobleEventId, selectedTags, participantInfo.ParticipantGroups);
                programItemVMs = programsViewModel.SetViewModelForFilterProgramItems(this, programList, eventDetails);
                selectedFragment = new ProgramAllFragment(this, programItemVMs, GlobleEventId);
                LoadFragment(selectedFragment);
                filterOrAll = "F";
                if (EnableProgram)
                {
                    SetTabTypeface(tabLayout.GetTabAt(0), FontFactory.GetFontBold(this));
                }
            }
            // Reported on a pool thread and not awaited, so the screen does not wait for it.
            Task.Run(() => AnalyticsClient.Instance.TrackViewAppear("Program", GlobleEventId, AuthToken));
        }

        

        /// <summary>
        /// Queries programs for the quoted tag id list and the participant's groups, builds the
        /// filter view models and swaps in a new ProgramAllFragment. It expects participant info to
        /// be stored already.
        /// </summary>
        private void SetFilterViewPrograms(String selectedTags)
        {
            var participantInfo = SQLClient.getInstance().GetParticipantInformation();
            programList = SQLClient.getInstance().GetMyProgramByTagsListWithParticipantGroups(GlobleEventId, selectedTags, participantInfo.ParticipantGroups);
            programItemVMs = programsViewModel.SetViewModelForFilterProgramItems(this, programList, eventDetails);
            selectedFragment = new ProgramAllFragment(this, programItemVMs, GlobleEventId);
            LoadFragment(selectedFragment);
        }

        /// <summary>
        /// Refills the database fields and shows all programs.
        /// </summary>
        private void LoadAllPrograms()
        {            
            SetValuesFromDatabase();
            programItemVMs = programsViewModel.SetViewModelForAllProgramItems(this, programList, allTracks, eventDetails);
            selectedFragment = new ProgramAllFragment(this, programItemVMs, GlobleEventId);
            LoadFragment(selectedFragment);
        }

        /// <summary>
        /// First fragment shown in OnCreate, built from the view models made there.
        /// </summary>
        private void InitFragemnt()
        {
            selectedFragment = new ProgramAllFragment(this, programItemVMs, GlobleEventId);
            LoadFragment(selectedFragment);

        }

        /// <summary>
        /// Skipped once the activity is destroyed, for example when an API callback arrives after
        /// the screen closed, because no fragment transaction can be committed for it then. Replace
        /// drops whatever fragment frameLayout held.
        /// </summary>
        private void LoadFragment(AndroidX.Fragment.App.Fragment selectedFragment)
        {
            if (!IsDestroyed)
            {
                var manager = SupportFragmentManager;
                fragmentTransaction = manager.BeginTransaction();
                fragmentTransaction.Replace(Resource.Id.frameLayout, selectedFragment);
                fragmentTransaction.SetTransition(AndroidX.Fragment.App.FragmentTransaction.TransitFragmentFade);
                fragmentTransaction.Commit();
            }
        }

        /// <summary>
        /// The menu icon toggles the sliding menu set up in OnCreate. The time zone bar opens the
        /// zone overlay, and pull-to-refresh starts a sync.
        /// </summary>
        private void HandleClicksForView()
        {
            txtSliderIcon.Click += (object sender, EventArgs e) =>
            {
                Toggle();
            };
            relativetimezoneselect.Click += Relativetimezoneselect_Click;
            swipeRefreshLayout.Refresh += HandleRefreshAll;
        }

        /// <summary>
        /// The sync runs only while the spinner is showing. The catch keeps an exception from
        /// leaving this async void handler, where it would be rethrown on the UI thread.
        /// </summary>
        private async void HandleRefreshAll(object sender, EventArgs e)
        {
            try
            {
                if (swipeRefreshLayout.Refreshing)
                {
                    await AddValuesToDataBase();
                }
            }
            catch (System.Exception ex)
            {
            }
        }

        /// <summary>
        /// The first tab is bolded only when the tab layout is shown.
        /// </summary>
        private void SetTypeFaceForTextIcon()
        {
            txtSliderIcon.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
            txtHeading.SetTypeface(FontFactory.GetFontBold(this), TypefaceStyle.Normal);
            txtFilterIcon.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
            SetTypefaceforTimezoneViews();
            if (EnableProgram)
            {
                SetTabTypeface(tabLayout.GetTabAt(0), FontFactory.GetFontBold(this));
            }
        }

        /// <summary>
        /// Both glyphs render as icons through the FontFactory.GetFontAwesome typeface set in
        /// SetTypeFaceForTextIcon.
        /// </summary>
        private void SetFontAweSomeText()
        {
            txtSliderIcon.Text = "\uF0C9";
            txtFilterIcon.Text = "\uF0B0";
        }

        private void SetThemeTextColors()
        {
            // Selected and unselected tab text use the same nav foreground color, so text color
            // does not change with selection. The indicator and the bold typeface mark the
            // selected tab.
            Color tabLayoutTextColor = Color.ParseColor(Utils.topNavForegroundColor);
            Color textForegroundColor = Color.ParseColor(Utils.topNavForegroundColor);
            tabLayout.SetSelectedTabIndicatorColor((int)textForegroundColor);
            tabLayout.SetTabTextColors((int)tabLayoutTextColor, (int)textForegroundColor);
            txtSliderIcon.SetTextColor(Color.ParseColor(Utils.topNavForegroundColor));
            txtHeading.SetTextColor(Color.ParseColor(Utils.topNavForegroundColor));
            txtFilterIcon.SetTextColor(Color.ParseColor(Utils.topNavForegroundColor));
            swipeRefreshLayout.SetColorSchemeResources(Resource.Color.accent_orange,
                Resource.Color.accent_dark_cyan, Resource.Color.accent_gold, Resource.Color.accent_yellow);
        }

        private void SetThemeBackGroundColors()
        {
            // Toolbar and tabs share the nav background color parsed from Utils.
            toolbar.SetBackgroundColor(Color.ParseColor(Utils.topNavBackgroundColor));
            tabLayout.SetBackgroundColor(Color.ParseColor(Utils.topNavBackgroundColor));
        }

        /// <summary>
        /// Must run before any step that touches a view. The time zone views are found in
        /// InitTimeZoneViews.
        /// </summary>
        private void InitAllViews()
        {
            toolbar = FindViewById<Android.Widget.Toolbar>(Resource.Id.toolBarTop);
            RelativeTopNav = FindViewById<RelativeLayout>(Resource.Id.RelativeTop);
            tabLayout = FindViewById<Google.Android.Material.Tabs.TabLayout>(Resource.Id.tabLayout);
            AllProgramTab = FindViewById<Google.Android.Material.Tabs.TabItem>(Resource.Id.allprgtab);
            MyProgramTab = FindViewById<Google.Android.Material.Tabs.TabItem>(Resource.Id.myprogramtab);
            txtSliderIcon = FindViewById<TextView>(Resource.Id.txtSlider);
            txtHeading = FindViewById<TextView>(Resource.Id.txtHeading);
            txtFilterIcon = FindViewById<TextView>(Resource.Id.textFilterIcon);
            txtFilterCount = FindViewById<TextView>(Resource.Id.textFilterCount);
            txtFilterIconRed = FindViewById<TextView>(Resource.Id.textFilterIconRed);
            rltFilterView = FindViewById<LinearLayout>(Resource.Id.linearFilter);
            clearAllFilterText = FindViewById<TextView>(Resource.Id.textfilters);
            programTimezonefragment = FindViewById<FrameLayout>(Resource.Id.selecttimezonefragment);
            InitTimeZoneViews();
            swipeRefreshLayout = FindViewById<AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
            imgAdvertise = FindViewById<ImageView>(Resource.Id.bottomBannerAd);
            linearLayoutbottom = FindViewById<LinearLayout>(Resource.Id.bottomImageLay);
        }

        /// <summary>
        /// Keys are prefixed per app through GetFormattedAppString. The event id is stored as text:
        /// Convert.ToInt32 turns a missing value into 0 and throws on text that is not a number.
        /// </summary>
        private async Task GetValuesFromPrefs()
        {
            appId = await AndroidSecureStorage.GetInstance().GetCurrentAppId();
            AuthToken = await AndroidSecureStorage.GetInstance().GetString(AndroidSecureStorage.GetFormattedAppString(appId, "AuthToken"));
            var eventId = await AndroidSecureStorage.GetInstance().GetString(AndroidSecureStorage.GetFormattedAppString(appId, "GlobalEventId"));
            GlobleEventId = Convert.ToInt32(eventId);
        }

        /// <summary>
        /// Only an empty local program list triggers a sync here. Staleness is checked later by
        /// CheckTimeIsGreaterThanThreshold.
        /// </summary>
        private async Task GetProgramItems()
        {
            SetValuesFromDatabase();   // Get values from local Database
            if (programList == null || programList.Count == 0)      // Check if its the first time
            {
                await AddValuesToDataBase();      // Call API and save to DataBase
            }
        }

        /// <summary>
        /// Compares the stored sync time with the current UTC time. For example, a sync at 10:00, a
        /// current time of 10:45 and Utils.refreshTime 30 give 45 minutes, which is more than 30,
        /// so the result is true. With no utility row, the comparison is against DateTime.MinValue
        /// and is also true.
        /// </summary>
        private bool CheckTimeIsGreaterThanThreshold()
        {
            var utility = SQLClient.getInstance().GetUtility(GlobleEventId);
            if (utility.Count > 0)
            {
                SqlLastTime = utility[0].ProgramDatetime;
            }
            if ((DateTime.Now.ToUniversalTime() - SqlLastTime).TotalMinutes > Utils.refreshTime)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shows the spinner, then calls the program API on a pool thread when a network is
        /// connected. The result is handled in a continuation that queues its work with
        /// RunOnUiThread, so callers that await this method resume once that work is queued, not
        /// after it has run. Offline, it stops the spinner, closes the progress dialog and refills
        /// the fields from the local database.
        /// </summary>
        private async Task AddValuesToDataBase()
        {
            try
            {
                swipeRefreshLayout.Refreshing = true;
                // ActiveNetworkInfo is null when no network is active, which takes the offline
                // branch.
                ConnectivityManager connectivityMgr = (ConnectivityManager)GetSystemService(ConnectivityService);
                NetworkInfo activeConnection = connectivityMgr.ActiveNetworkInfo;
                if (activeConnection != null && activeConnection.IsConnected)
                {
                    await Task.Run(async () =>
                    {
                        await APIClient.getInstance().GetPrograms(AuthToken, GlobleEventId, "AllProgram").ContinueWith(t =>
                        {
                            RunOnUiThread(async () =>
                            {
                                try
                                {
                                    // Only "success" refreshes the user state, reloads the
                                    // database data, schedules reminders and redraws the lists;
                                    // every other result closes the progress dialog and stops
                                    // the spinner.
                                    if (t.Result == "success")
                                    {
                                        CustomAndHudDialog.Shared.Dismiss();
                                        await new UserStateManagement.Standard.Helpers.StateManager(new UserStateManagement.Standard.Model.StateManagerParams(new UserStateLocalDB(), APIClient.UserStateUrl, "YOUR_STATE_API_KEY")).GetStateEntityFromServer(AuthToken, GlobleEventId);
                                        // The reload comes first so that UpdateUIAfterAPICall sees
                                        // the synced listTags and programs. UpdateUIAfterAPICall
                                        // also stops the spinner.
                                        SetValuesFromDatabase();
                                        AddReminderToMyProgram();
                                        UpdateMyProgramCount();
                                        UpdateUIAfterAPICall();
                                    }
                                    else if (t.Result == "failed" || t.Result == "retry")
                                    {
                                        swipeRefreshLayout.Refreshing = false;
                                        CustomAndHudDialog.Shared.Dismiss();
                                    }
                                    else
                                    {
                                        swipeRefreshLayout.Refreshing = false;
                                        CustomAndHudDialog.Shared.Dismiss();
                                    }
                                }
                                catch (Exception e)
                                {
                                    // If an exception is thrown on the success path, the screen
                                    // keeps whatever the local database holds.
                                    SetValuesFromDatabase();
                                    swipeRefreshLayout.Refreshing = false;
                                    CustomAndHudDialog.Shared.Dismiss();
                                    Console.WriteLine(e.Message);
                                }
                            });
                        });
                    });
                }
                else
                {
                    // The fields are refilled from the database, but the fragment on screen is
                    // left as it is.
                    swipeRefreshLayout.Refreshing = false;
                    CustomAndHudDialog.Shared.Dismiss();
                    Android.Widget.Toast netConnection = Android.Widget.Toast.MakeText(this, Resources.GetString(Resource.String.NetworkConnection), ToastLength.Short);
                    netConnection.Show();
                    SetValuesFromDatabase();
                }
            }
            catch (Exception ex)
            {
                swipeRefreshLayout.Refreshing = false;
                CustomAndHudDialog.Shared.Dismiss();
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Redraws the selected tab from the refreshed data. On the first tab it reloads all
        /// programs or the saved filter, depending on filterOrAll; on the second it reloads My
        /// Programs. It ends by stopping the spinner.
        /// </summary>
        private void UpdateUIAfterAPICall()
        {
            if (tabLayout.SelectedTabPosition == 0)
            {
                SetTabTypeface(tabLayout.GetTabAt(0), FontFactory.GetFontBold(this));
                if (listTags.Count == 0)
                {
                    txtFilterIcon.Visibility = ViewStates.Gone;
                }
                else
                {
                    txtFilterIcon.Visibility = ViewStates.Visible;
                }
                if (filterOrAll == "A")
                {
                    rltFilterView.Visibility = ViewStates.Gone;
                    SetAllProgramItems();
                }
                else
                {
                    rltFilterView.Visibility = ViewStates.Visible;
                    string selectedTags = AndroidSecureStorage.GetInstance().GetString(AndroidSecureStorage.GetFormattedAppString(appId, "SelectedTags")).Result;
                    SetFilterViewPrograms(selectedTags);
                }
            }
            else
            {
                SetTabTypeface(tabLayout.GetTabAt(1), FontFactory.GetFontBold(this));
                SetMyProgramItems();

            }
            swipeRefreshLayout.Refreshing = false;
        }
        /// <summary>
        /// Builds the all-programs view models from the current fields and swaps in a new fragment.
        /// </summary>
        private void SetAllProgramItems()
        {
            programItemVMs = programsViewModel.SetViewModelForAllProgramItems(this, programList, allTracks, eventDetails);
            selectedFragment = new ProgramAllFragment(this, programItemVMs, GlobleEventId);
            LoadFragment(selectedFragment);
        }

        /// <summary>
        /// Refills programList, eventDetails, allTracks and listTags for the event. It is async
        /// void; when participant info is already stored, no await runs and every field is set
        /// before the call returns.
        /// </summary>
        private async void SetValuesFromDatabase()
        {
            var participantInfo = SQLClient.getInstance().GetParticipantInformation();
            // When no participant is stored, participant info is requested from the server and
            // read again for the query below.
            if (participantInfo == null || participantInfo.participantId == 0)
            {
                await APIClient.getInstance().GetParticipantInfo(AuthToken, GlobleEventId);
                participantInfo = SQLClient.getInstance().GetParticipantInformation();
            }
            programList = SQLClient.getInstance().GetProgramListWithParticipantGroups(GlobleEventId, participantInfo.ParticipantGroups);
            eventDetails= SQLClient.getInstance().GetItemFromMenuEventList(GlobleEventId);         
            // Converts program times in place from the event's zone to the device zone. The list
            // is read again from the database just above before each conversion.
            if(Utils.ShowProgramsInLocalTimeZone)
            {
                if (programList?.Any() == true)
                {
                    foreach (var program in programList)
                    {
                      
                          program.StartDate= TimeZoneHelper.GetLocalDateTime(program.StartDate,eventDetails.TimeZoneIanaName);
                        program.EndDate= TimeZoneHelper.GetLocalDateTime(program.EndDate, eventDetails.TimeZoneIanaName);
                }
                }
            }              
            allTracks = SQLClient.getInstance().GetProgramTracksForEvent(GlobleEventId);
            listTags = SQLClient.getInstance().GetAllTagsForEvent(GlobleEventId);
        }

        /// <summary>
        /// Labels the second tab with the My Programs text and the count in parentheses; for
        /// example, four programs append " (4)". It also resets that tab's font to regular, and any
        /// exception leaves the label as it was. After a sync it runs before UpdateUIAfterAPICall,
        /// which bolds the selected tab again.
        /// </summary>
        public void UpdateMyProgramCount()
        {
            try
            {
                var participantInfo = SQLClient.getInstance().GetParticipantInformation();
                var myProgramList = SQLClient.getInstance().GetMyProgramListbyParticipantGroup(GlobleEventId, participantInfo.ParticipantGroups);
                tabLayout.GetTabAt(1).SetText(Resources.GetString(Resource.String.MyPrograms) + " (" + myProgramList.Count.ToString() + ")");
                SetTabTypeface(tabLayout.GetTabAt(1), FontFactory.GetFontRegular(this));
            }
            catch (Exception ex)
            {
            }
        }

        public void OnTabReselected(TabLayout.Tab tab)
        {
        }

        /// <summary>
        /// The first tab reloads the database and shows all programs in "A" mode or the saved
        /// filter in "F" mode. The second tab shows My Programs and hides every filter control,
        /// since filters apply only to the first tab.
        /// </summary>
        public void OnTabSelected(TabLayout.Tab tab)
        {
            if (tab.Position == 0)
            {
                if (filterOrAll == "A")
                {
                    if (listTags.Count == 0)
                    {
                        txtFilterIcon.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        txtFilterIcon.Visibility = ViewStates.Visible;
                    }
                    SetValuesFromDatabase();
                    programItemVMs = programsViewModel.SetViewModelForAllProgramItems(this, programList, allTracks, eventDetails);
                    selectedFragment = new ProgramAllFragment(this, programItemVMs, GlobleEventId);
                    LoadFragment(selectedFragment);
                }
                else
                {
                    SetValuesFromDatabase();
                    // In filter mode, the saved selection is read back from secure storage.
                    string selectedTags = AndroidSecureStorage.GetInstance().GetString(AndroidSecureStorage.GetFormattedAppString(appId, "SelectedTags")).Result;
                    rltFilterView.Visibility = ViewStates.Visible;
                    txtFilterIcon.Visibility = ViewStates.Visible;
                    txtFilterIconRed.Visibility = ViewStates.Visible;
                    txtFilterCount.Visibility = ViewStates.Visible;
                    SetFilterViewPrograms(selectedTags);
                }
                SetTabTypeface(tab, FontFactory.GetFontBold(this));
            }
            else if (tab.Position ==1)
            {
                SetTabTypeface(tab, FontFactory.GetFontBold(this));
                SetValuesFromDatabase();
                SetMyProgramItems();
                txtFilterIcon.Visibility = ViewStates.Gone;
                txtFilterIconRed.Visibility = ViewStates.Gone;
                txtFilterCount.Visibility = ViewStates.Gone;
                rltFilterView.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// The second tab uses MyProgramFragment, and OnActivityResult relies on this when it casts
        /// selectedFragment for that tab.
        /// </summary>
        private void SetMyProgramItems()
        {
            ParticipantInfo participantInfo = SQLClient.getInstance().GetParticipantInformation();
            programList = SQLClient.getInstance().GetMyProgramListbyParticipantGroup(GlobleEventId, participantInfo.ParticipantGroups);
            programItemVMs = programsViewModel.SetViewModelForMyProgramItems(this, programList, eventDetails);
            selectedFragment = new MyProgramFragment(this, programItemVMs, GlobleEventId);
            LoadFragment(selectedFragment);
        }

        /// <summary>
        /// Both tabs return to the regular font when they lose selection.
        /// </summary>
        public void OnTabUnselected(TabLayout.Tab tab)
        {
            if (tab.Position == 0)
            {
                SetTabTypeface(tab, FontFactory.GetFontRegular(this));
            }
            else
            {
                SetTabTypeface(tab, FontFactory.GetFontRegular(this));
            }
        }
        /// <summary>
        /// The time zone bar stays hidden when the event has no zone assigned or the filter matched
        /// no programs.
        /// </summary>
        private void HandleTimeZoneVisibilityforFilteredList()

        {
            if ( !TimeZoneHelper.HasTimeZoneAssigned(GlobleEventId))
            {
                relativetimezoneselect.Visibility = ViewStates.Gone;
                return;
            }
            if(programItemVMs.Count==0)
            {
                relativetimezoneselect.Visibility = ViewStates.Gone;
                return;
            }
            relativetimezoneselect.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Nothing opens when the event's zone equals the device zone. The overlay receives this
        /// activity both as its context and as the ITimeZoneSelection whose two methods below
        /// refresh the list.
        /// </summary>
        private void Relativetimezoneselect_Click(object sender, EventArgs e)
        {
            if (TimeZoneHelper.IsEqualsToLocalTimeZone(GlobleEventId))
                return;
            ProgramOverlayFragment overlayFragment = new ProgramOverlayFragment(this, relativetimezoneselect, programTimezonefragment, this, GlobleEventId);
            overlayFragment.SetStyle((int)DialogFragmentStyle.Normal, Resource.Style.MyAlertsDialogWindowNoTitle);
            overlayFragment.Show(SupportFragmentManager.BeginTransaction(), "mydialog");
        }

        /// <summary>
        /// Refreshes the zone label and the selected tab. SetValuesFromDatabase re-reads the
        /// programs so their times follow the current Utils.ShowProgramsInLocalTimeZone setting.
        /// </summary>
        private void RefreshtheListToTimeZone()
        {
            SetTextForTimeZoneViews();
            if (tabLayout.SelectedTabPosition == 0)
            {
                if (filterOrAll == "A")
                {
                    SetValuesFromDatabase();
                    SetAllProgramItems();
                }
                else
                {
                    SetValuesFromDatabase();
                    string selectedTags = AndroidSecureStorage.GetInstance().GetString(AndroidSecureStorage.GetFormattedAppString(appId, "SelectedTags")).Result;
                    SetFilterViewPrograms(selectedTags);
                }
            }
            else
            {
                SetValuesFromDatabase();
                SetMyProgramItems();
            }

        }

        /// <summary>
        /// The label names the device zone when programs are shown in local time, otherwise the
        /// event zone's display name. The device zone id has underscores replaced by spaces, so
        /// "America/New_York" becomes "America/New York".
        /// </summary>
        private void SetTextForTimeZoneViews()
        {
            txtselecttimezone = FindViewById<TextView>(Resource.Id.txttimezone);
            var programitem = SQLClient.getInstance().GetItemFromMenuEventList(GlobleEventId);
            var tztext = Resources.GetString(Resource.String.DisplayingInTimeZone) + " " + programitem.TimeZoneIanaDisplayName + " " + Resources.GetString(Resource.String.TimeZone);
            var localtextZone = TimeZoneInfo.Local.Id.Replace('_', ' ');
            var localtext = Resources.GetString(Resource.String.DisplayingInTimeZone) + " " + localtextZone + " " + Resources.GetString(Resource.String.TimeZone);
            if(Utils.ShowProgramsInLocalTimeZone)
                txtselecttimezone.Text = localtext;
            else
                txtselecttimezone.Text = tztext;
            txtglobetimezoneicon.Text= "\uF0AC";
            txttimezoneupicon.Text="\uF078";
        }

        /// <summary>
        /// Event and local choices refresh the same way; the mode itself is read from
        /// Utils.ShowProgramsInLocalTimeZone.
        /// </summary>
        public void onSelectedEventTimeZone()
        {
            RefreshtheListToTimeZone();
        }

        public void onSelectedLocalTimeZone()
        {
            RefreshtheListToTimeZone();
        }

        /// <summary>
        /// The label uses the medium font, and both icons use the icon font.
        /// </summary>
        private void SetTypefaceforTimezoneViews()
        {
            txtselecttimezone.SetTypeface(FontFactory.GetFontMedium(this), TypefaceStyle.Normal);
            txtglobetimezoneicon.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
            txttimezoneupicon.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
        }

        /// <summary>
        /// Finds the time zone bar, its label and its icons; called from InitAllViews.
        /// </summary>
        private void InitTimeZoneViews()
        {
            relativetimezoneselect = FindViewById<ConstraintLayout>(Resource.Id.RelativeTimeZone);
            programTimezonefragment = FindViewById<FrameLayout>(Resource.Id.selecttimezonefragment);
            txtselecttimezone = FindViewById<TextView>(Resource.Id.txttimezone);
            txtglobetimezoneicon = FindViewById<TextView>(Resource.Id.globeIcon);
            txttimezoneupicon = FindViewById<TextView>(Resource.Id.timezoneupicon);
        }

        /// <summary>
        /// Schedules a reminder for each My Programs entry whose dateTime is later than the
        /// device's local time. The index passed is the program's position in the full list, past
        /// programs included: with past A followed by upcoming B and C, B gets 1 and C gets 2. Any
        /// exception ends the loop and is ignored.
        /// </summary>
        public void AddReminderToMyProgram()
        {
            try
            {
                var myProgramList = SQLClient.getInstance().GetMyProgramList(GlobleEventId);
                var upcomingMyPrograms = myProgramList.Where(x => x.dateTime > DateTime.Now).ToList();
                foreach (var program in upcomingMyPrograms)
                {
                    RemindersHelperClass.AddReminder( this, myProgramList.FindIndex(
                     x => x.programItemId == program.programItemId), program.dateTime, program.Title,
                     program.programItemId, "MyProgramReminder");
                }

            }
            catch (Exception ex)
            {

            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Set by CheckIfLandFromNotification: when the screen opened from a reminder, the
            // second tab is selected and that program's details open once. selectedFragment is
            // set once OnCreate has built the view models; until then the flag is kept for a
            // later resume.
            if (selectedFragment != null && RemindersHelperClass.GetCameFromReminder(Convert.ToInt32(Intent.GetStringExtra("ProgramId"))) && !string.IsNullOrEmpty(Intent.GetStringExtra("CameFromReminder")) && Intent.GetStringExtra("CameFromReminder").Equals("true"))
            {
                // Selecting the second tab runs OnTabSelected, which rebuilds programItemVMs for
                // My Programs before the lookup below. If that tab is already selected,
                // OnTabReselected runs instead and does nothing.
                tabLayout.GetTabAt(1).Select();
                int alarmItemId = Convert.ToInt32(Intent.GetStringExtra("ProgramId"));
                ParticipantInfo participantInfo = SQLClient.getInstance().GetParticipantInformation();  // Get Participant Info
                var reminderList = SQLClient.getInstance().GetMyProgramListbyParticipantGroup(GlobleEventId, participantInfo.ParticipantGroups)
                                  .OrderBy(x => x.dateTime).ThenBy(x => x.Title).ToList();                         // Get ReminderList
                // A program that is no longer in the participant's view models, e.g. taken out of
                // My Programs since the reminder was set, opens no details.
                var programDetail = programItemVMs.FirstOrDefault(x => x.programId == alarmItemId);      // Get Program Details
                if (programDetail != null)
                {
                    // The view model's Id becomes the index the details screen receives.
                    int alarmIndex = programItemVMs.Find( x => x.programId == alarmItemId).Id;        // If found got the particular ID
                    Intent intent = new Intent(this, typeof(ProgramDetailsSlideActivity));                     // Launch Activity
                    intent.PutExtra("IndexId", alarmIndex.ToString());
                    intent.PutExtra("ProgramId", alarmItemId.ToString());
                    intent.PutExtra("ActivityType", "MyProgram");
                    intent.PutExtra("Title", programDetail.title);
                    intent.PutExtra("StartDate", programDetail.startDate.ToString());
                    intent.PutExtra("CameFromReminder", "true");
                    StartActivity(intent);                 // Launch Intent
                }
                // Cleared whether or not the details opened, so each reminder launch is handled
                // once.
                RemindersHelperClass.SetCameFromReminder(alarmItemId, false);
                // Forms is initialized only if needed. Then isAppStarted is set and a
                // ChatStartMessage is published through MessagingCenter.
                if (!Xamarin.Forms.Forms.IsInitialized)
                {
                    Xamarin.Forms.Forms.Init(this, _savedInstanceState);
                }
                ChatHelperDroid.isAppStarted = true;
                Xamarin.Forms.MessagingCenter.Send<ChatStartMessage>(new ChatStartMessage(), "ChatStartMessage");
            }

        }

        /// <summary>
        /// Sets the typeface on each direct TextView child of the tab's view. Other children, and
        /// tabs without such a child, stay unchanged.
        /// </summary>
        private void SetTabTypeface(TabLayout.Tab tab, Typeface typeface)
        {
            for (int i = 0; i < (tab.View as ViewGroup).ChildCount; i++)
            {
                View tabSubView = (tab.View as ViewGroup).GetChildAt(i);
                if (tabSubView is TextView)
                {
                    ((TextView)tabSubView).SetTypeface(typeface, TypefaceStyle.Normal);
                }
            }
        }
        protected override async void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // The lists are reloaded only when the details screen reports a change.
            if (requestCode == PROGRAMREQUESTCODE && resultCode == Result.Ok)
            {
                // The database fields are refilled first. The selected tab then decides which list
                // is rebuilt, and the current fragment is reloaded in place rather than replaced.
                SetValuesFromDatabase();
                int appId = await AndroidSecureStorage.GetInstance().GetCurrentAppId();
                var selectedTags = await AndroidSecureStorage.GetInstance().GetString(AndroidSecureStorage.GetFormattedAppString(appId, "SelectedTags"));
                if (tabLayout.SelectedTabPosition == 0)
                {

                    // A saved selection means the first tab is showing the filtered list, so that
                    // list is rebuilt.
                    if (!string.IsNullOrEmpty(selectedTags))
                    {
                        var participantInfo = SQLClient.getInstance().GetParticipantInformation();
                        programList = SQLClient.getInstance().GetMyProgramByTagsListWithParticipantGroups(GlobleEventId, selectedTags, participantInfo.ParticipantGroups);
                        programItemVMs = programsViewModel.SetViewModelForFilterProgramItems(this, programList, eventDetails);
                        (selectedFragment as ProgramAllFragment).ReloadAllFilterProgramData(programItemVMs);
                    }
                    else
                    {
                        programItemVMs = programsViewModel.SetViewModelForAllProgramItems(this, programList, allTracks, eventDetails);
                        (selectedFragment as ProgramAllFragment).ReloadAllProgramData(programItemVMs);
                    }
                }
                else if (tabLayout.SelectedTabPosition == 1)
                {
                    // The second tab rebuilds My Programs and updates the count in its label.
                    var participantInfo = SQLClient.getInstance().GetParticipantInformation();
                    programList = SQLClient.getInstance().GetMyProgramListbyParticipantGroup(GlobleEventId, participantInfo.ParticipantGroups);
                    programItemVMs = programsViewModel.SetViewModelForMyProgramItems(this, programList, eventDetails);
                    UpdateMyProgramCount();
                    (selectedFragment as MyProgramFragment).ReloadData(programItemVMs);
                }
                UpdateMyProgramCount();
            }
        }
        /// <summary>
        /// Removing the handler keeps the static delegate from holding this destroyed activity and
        /// calling into its views.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            TimeZoneBarVisibility -= HandleTimeZoneBarVisibility;
        }
        /// <summary>
        /// SetDecorFitsSystemWindows exists from API level 30; older versions keep the default
        /// window fitting.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            if ((int)Build.VERSION.SdkInt >= 30)
            {
                //// to extend Layout below statusbar and above navigation
                this.Window.SetDecorFitsSystemWindows(false);
            }
        }
    }
}
