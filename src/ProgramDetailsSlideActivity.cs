/*
 * Shows program details as swipeable pages in a ViewPager whose pages are treated as
 * ProgramFragment instances, with back, favourite and add-to-calendar icons in a top bar. OnCreate
 * reads the app id, event code, auth token and event id from secure storage, then the intent
 * extras, saves some of them back to storage, sets up the icons and the pager adapter, and finally
 * calls UpdateActivityUI. UpdateActivityUI jumps to the starting page, sends a view event and,
 * when the screen was opened from a reminder, checks whether the event still exists.
 * OnPageScrolled keeps the favourite icon in step with the visible page. Permission results start
 * either the virtual meeting scanner or the calendar insert, and AttachBaseContext caps the font
 * scale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using DK.Ostebaronen.Droid.ViewPagerIndicator;
using EventApp.Core.HelperClasses.APICalls;
using EventApp.CustomAndHud;
using EventApp.HelperClasses;
using EventApp.Models;
using RenleDex.Forms.PageModels;
using RenleDex.Forms.Pages;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;


namespace EventApp
{
    /// <summary>
    /// Portrait only and not exported, so only this app can start it, through an intent carrying
    /// the string extras read in OnCreate.
    /// </summary>
    [Activity(Label = "ProgramDetails", Theme = "@style/Theme.MyAppTheme", ScreenOrientation = ScreenOrientation.Portrait, Exported = false)]
    public class ProgramDetailsSlideActivity : FragmentActivity, ViewPager.IOnPageChangeListener
    {
        public ProgramFragmentAdapter _fragmentAdapter;
        public IPageIndicator _pageIndicator;
        public ViewPager _viewPager;
        /// <summary>
        /// These are intent extras kept as strings. ProgramId is later parsed with int.Parse, which
        /// throws on null or non-numeric text, while Convert.ToInt32 on a null IndexId yields 0.
        /// </summary>
        string ProgramId;
        string IndexId;
        string ActivityType;
        string StartDate;
        private RelativeLayout RelativeTopNav;
        private TextView txtBackIcon;
        private TextView txt_program_favicon;
        /// <summary>
        /// Request code for the camera permission that guards the virtual meeting scanner. It must
        /// not collide with CALENDAR_REQUEST.
        /// </summary>
        private const int SCANNER_REQUEST = 7;
        private string AuthToken;
        /// <summary>
        /// Holds the literal "true" when opened from a reminder. It is set to "false" once the
        /// event is found removed.
        /// </summary>
        private string comefromReminder;
        string privateEventCode;
        private TextView txt_program_addcalendaricon;
        private const int CALENDAR_REQUEST = 22;
        /// <summary>
        /// Set by the calendar click handler before its dialog opens. The CALENDAR_REQUEST branch
        /// reads it again after the permission prompt, so it must be set before that request
        /// returns.
        /// </summary>
        private Programs ProgramListItem;
        private int GlobleEventId;
        private int AppId;
        /// <summary>
        /// Static, so it holds the task id of the most recently created instance.
        /// </summary>
        public static int MyTaskId;
        int prevFragmentPosition;
        /// <summary>
        /// Only defers to the base class, so a new intent delivered to a running instance does not
        /// reload the extras or move the pager.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
        /// <summary>
        /// Called from OnCreate after the adapter is attached. It subscribes the calendar click
        /// handler, so each call adds another handler.
        /// </summary>
        public void UpdateActivityUI(bool reDraw = false)
        {
            // Scrolls with animation to the starting page. The scroll raises OnPageScrolled, which
            // also sets the favourite icon for that page.
            _viewPager.SetCurrentItem(System.Convert.ToInt32(IndexId), true);
            
            var programId = int.Parse(ProgramId);
            // Sends the analytics call on a pool thread without awaiting it, so it does not hold
            // up the UI.
            Task.Run(() =>
            {
                EventApp.Core.HelperClasses.APICalls.AnalyticsClient.Instance.TrackProgramView(programId,AuthToken);
            });
            if (!string.IsNullOrEmpty(comefromReminder) && comefromReminder == "true")
            {
                Task.Run(async () =>
                {
                    // The continuation runs off the UI thread, so the result is handled inside
                    // RunOnUiThread. Only the exact string "removed" triggers the reset; any other
                    // value leaves the screen unchanged.
                    await APIClient.getInstance().GetCurrentInstanceInformation(AuthToken, privateEventCode, string.Empty).ContinueWith((CurrentInstance) =>
                    {

                        RunOnUiThread(() =>
                        {
                            if (CurrentInstance.Result == "removed")
                            {
                                // Clears the stored reminder marker for this app and event, and
                                // stops further checks for this instance. The dialog's answer then
                                // goes to HandleEveClicked.
                                AndroidSecureStorage.GetInstance().SetString(AndroidSecureStorage.GetFormattedEventString(AppId, Convert.ToString(GlobleEventId), "MyProgramReminders"), "0");
                                comefromReminder = "false";
                                DialogHelper.ShowSuccessMsg(this, this.Resources.GetString(Resource.String.lbl_ok), Resources.GetString(Resource.String.lbl_thanks), HandleEveClicked);
                            }
                        });
                    });

                });
            }

            txt_program_addcalendaricon.Click += (sender, e) =>
            {
                // The default list holds only programs with an empty Track, taken from the
                // participant's groups for the current event.
                List<Programs> programList = SQLClient.getInstance().GetProgramListWithParticipantGroups(GlobleEventId, SQLClient.getInstance().GetParticipantInformation().ParticipantGroups).Where(x => x.Track == "").ToList();


                // For a track view, the list holds programs whose Track equals the activity Title,
                // set from the "Title" extra, on the same calendar day as StartDate. A StartDate
                // of "2024-05-03 14:00" matches every program starting on 3 May.
                if (ActivityType == "ProgramTrack")
                {
                    DateTime startDate = Convert.ToDateTime(StartDate).Date;
                    programList = SQLClient.getInstance().GetProgramListWithParticipantGroups(GlobleEventId, SQLClient.getInstance().GetParticipantInformation().ParticipantGroups).Where(x => x.Track == Title).Where(x => x.StartDate.Date == startDate).ToList();
                }
                else if (ActivityType == "MyProgram" || ActivityType == "ProgramFiltered")
                {
                    // Filtered and personal views reuse the adapter's own list, so the index below
                    // lines up with the pages shown.
                    programList = _fragmentAdapter.programList;
                }

                // Assumes the chosen list is in the same order as the pager pages. A shorter list
                // makes the index go out of range.
                ProgramListItem = SQLClient.getInstance().GetItemFromProgramList(programList[_viewPager.CurrentItem].programItemId);
                Android.App.AlertDialog alertDialog = new Android.App.AlertDialog.Builder(this).Create();
                alertDialog.SetTitle("");
                alertDialog.SetMessage("Add program to calendar");
                alertDialog.SetButton3(GetString(Resource.String.lbl_cancel), (a, b) =>
                {
                    alertDialog.Dismiss();
                });
                alertDialog.SetButton(this.Resources.GetString(Resource.String.lbl_ok), (a, b) =>
                {
                    try
                    {
                        // Any exception from the calendar insert is caught and discarded, so the
                        // dialog just closes.
                        AddtoCalendar.AddEventoCalendar(this, ProgramListItem);

                    }
                    catch (Exception)
                    {

                    }

                });
                alertDialog.Show();
            };
        }

        /// <summary>
        /// Declared async void. Once an await does not complete at once, OnCreate returns to the
        /// framework, and the rest of the setup finishes later. OnResume and other callbacks may
        /// therefore run before the pager and icons exist.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RequestWindowFeature(WindowFeatures.NoTitle);

            SetContentView(Resource.Layout.ProgramSlideLayout);
            Util.StatusBarColor(this);

            try
            {
                // Blocks the UI thread on .Result until the app id is read, because every storage
                // key below is built from it.
                AppId = AndroidSecureStorage.GetInstance().GetCurrentAppId().Result;
                privateEventCode = await AndroidSecureStorage.GetInstance().GetString(AndroidSecureStorage.GetFormattedAppString(AppId, "GlobalEventCode"));
                AuthToken = await AndroidSecureStorage.GetInstance().GetString(AndroidSecureStorage.GetFormattedAppString(AppId, "AuthToken"));
                string eventId = await AndroidSecureStorage.GetInstance().GetString(AndroidSecureStorage.GetFormattedAppString(AppId, "GlobalEventId"));
                // A missing stored event id gives null, which Convert.ToInt32 turns into 0.
                GlobleEventId = Convert.ToInt32(eventId);
                MyTaskId = TaskId;
                ProgramId = Intent.GetStringExtra("ProgramId");
                IndexId = Intent.GetStringExtra("IndexId");
                ActivityType = Intent.GetStringExtra("ActivityType");
                // Assigns the activity's own Title property. The calendar handler later uses it as
                // the track name filter.
                Title = Intent.GetStringExtra("Title");
                StartDate = Intent.GetStringExtra("StartDate");
                comefromReminder = Intent.GetStringExtra("CameFromReminder");
                prevFragmentPosition = Convert.ToInt32(IndexId);
                // Saves the view type, date and track title under app-scoped keys so other screens
                // can read them.
                AndroidSecureStorage.GetInstance().SetString(AndroidSecureStorage.GetFormattedAppString(AppId, "ActivityType"), ActivityType);
                AndroidSecureStorage.GetInstance().SetString(AndroidSecureStorage.GetFormattedAppString(AppId, "StartDate"), StartDate);
                AndroidSecureStorage.GetInstance().SetString(AndroidSecureStorage.GetFormattedAppString(AppId, "ProgramTrackTitle"), Title);

                txtBackIcon = this.FindViewById<TextView>(Resource.Id.txt_back);
                txt_program_favicon = this.FindViewById<TextView>(Resource.Id.txt_program_favicon);
                RelativeTopNav = FindViewById<RelativeLayout>(Resource.Id.relativeTopNav);
                txtBackIcon.Text = FontAwesomeIcons.fa_angle_left.ToString();
                RelativeTopNav.SetBackgroundColor(Android.Graphics.Color.ParseColor(Utils.topNavBackgroundColor));
                txtBackIcon.SetTypeface(FontFactory.GetFontAwesome(this), Android.Graphics.TypefaceStyle.Normal);
                txtBackIcon.SetTextColor(Android.Graphics.Color.ParseColor(Utils.topNavForegroundColor));
                txt_program_favicon.SetTypeface(FontFactory.GetFontAwesome(this), Android.Graphics.TypefaceStyle.Normal);
                txt_program_favicon.SetTextColor(Android.Graphics.Color.ParseColor(Utils.topNavForegroundColor));
                txt_program_favicon.Click += Txt_program_favicon_Click;
                txtBackIcon.Click += (sender, e) =>
                {
                    OnBackPressed();
                };

                txt_program_addcalendaricon = this.FindViewById<TextView>(Resource.Id.btnSessions);
                txt_program_addcalendaricon.Text = FontAwesomeIcons.fa_calendar_plus_o.ToString();
                txt_program_addcalendaricon.SetTypeface(FontFactory.GetFontAwesome(this), Android.Graphics.TypefaceStyle.Normal);
                txt_program_addcalendaricon.SetTextColor(Android.Graphics.Color.ParseColor(Utils.topNavForegroundColor));

                // Visibility is first made visible, then overridden by the feature flag in the
                // following branch.
                txt_program_addcalendaricon.Visibility = ViewStates.Visible;
               
                if (Utils.EnableAddProgramToCalendar)
                {
                    txt_program_addcalendaricon.Visibility = ViewStates.Visible;
                }
                else
                {
                    txt_program_addcalendaricon.Visibility = ViewStates.Gone;
                }



                if (!Utils.EnableMyProgram)
                {
                    txt_program_favicon.Visibility = ViewStates.Gone;
                }

                // The adapter and listener must be attached before UpdateActivityUI, which moves
                // the pager and reads its current item.
                _fragmentAdapter = new ProgramFragmentAdapter(SupportFragmentManager);
                _viewPager = FindViewById<ViewPager>(Resource.Id.pager);
                _viewPager.Adapter = _fragmentAdapter;
                _viewPager.AddOnPageChangeListener(this);

                UpdateActivityUI(false);
                // Static flags that tell the program and track list screens the user came back
                // from details.
                ProgramActivity.isBackFromProgram = true;
                TrackItemActivity.isBack = true;


            }
            catch (Exception e)
            {

                // Any failure during setup, such as a bad extra or a missing view, is only logged.
                // The activity stays open in whatever state it reached.
                Console.WriteLine("error message" + e.Message);
            }

        }

        /// <summary>
        /// The icon is set from the state before the toggle. A program that is a favourite shows
        /// the hollow icon, then ChangeMyProgram receives true, the same state that was read here.
        /// </summary>
        private void Txt_program_favicon_Click(object sender, EventArgs e)
        {
            var programFragment = (ProgramFragment)_fragmentAdapter.GetItem(_viewPager.CurrentItem);
            if (programFragment.IsProgramFavourite())
            {
                txt_program_favicon.Text = FontAwesomeCodeHelper.FAVOURITEHOLOTAG;
            }
            else
            {
                txt_program_favicon.Text = FontAwesomeCodeHelper.FAVOURITEFILLTAG;
            }
            programFragment.ChangeMyProgram(programFragment.IsProgramFavourite(), this);

        }

        /// <summary>
        /// When confirmed, the user goes to AddEventActivity. The local event is deleted, and the
        /// stored event id and code are reset to "0" and empty, so the app no longer points at the
        /// removed event.
        /// </summary>
        public void HandleEveClicked(bool isClick)
        {
            if (isClick)
            {
                StartActivity(typeof(AddEventActivity));
                OverridePendingTransition(Resource.Animation.hold, Resource.Animation.slidedown);
                SQLClient.getInstance().deleteEvent(GlobleEventId);

                AndroidSecureStorage.GetInstance().SetString(AndroidSecureStorage.GetFormattedAppString(AppId, "GlobalEventId"), "0");
                AndroidSecureStorage.GetInstance().SetString(AndroidSecureStorage.GetFormattedAppString(AppId, "GlobalEventCode"), string.Empty);
            }
        }
        /// <summary>
        /// Returns Result.Ok to the caller and slides the screen down instead of using the default
        /// back behaviour.
        /// </summary>
        public override void OnBackPressed()
        {
            SetResult(Result.Ok);
            Finish();
            OverridePendingTransition(Resource.Animation.abc_slide_in_bottom, Resource.Animation.slidedown);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // A one-shot flag. The scanner-closed message shows once on the next resume, and then
            // the flag is cleared.
            if (Util.IsShowOkDialogOnScannerClose)
            {
                ShowOkDialog(Resources.GetString(Resource.String.message_scannerOff));
                Util.IsShowOkDialogOnScannerClose = false;
            }
        }
        private void ShowOkDialog(string message)
        {
            AlertDialog adDialog = null;
            // The dialog is built on the activity that CrossCurrentActivity reports as current,
            // not necessarily this one. It cannot be cancelled, so it closes only through OK,
            // which also dismisses the shared HUD.
            adDialog = new AlertDialog.Builder(Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity).Create();
            adDialog.SetTitle("");
            adDialog.SetMessage(message);
            adDialog.SetCancelable(false);
            adDialog.SetButton(this.Resources.GetString(Resource.String.lbl_ok), (s, args) =>
            {
                this.RunOnUiThread(() =>
                {
                    adDialog.Hide();
                    adDialog.Cancel();
                    CustomAndHudDialog.Shared.Dismiss();
                });
            });
            adDialog.Show();

        }
        protected override void AttachBaseContext(Context @base)
        {
            // Every resource lookup in this activity goes through the context returned by
            // useCustomConfig, so the font scale cap applies to the whole screen.
            base.AttachBaseContext(useCustomConfig(@base));
        }

        /// <summary>
        /// Caps the system font scale: tablets at Util.TabFontScaleFactor, other devices at
        /// Util.MobileThresholdScaleFactor. A scale at or below the cap passes through unchanged
        /// through a context built from the current configuration.
        /// </summary>
        private Context useCustomConfig(Context context)
        {
            DisplayMetrics displayMetrics = context.Resources.DisplayMetrics;
            if (Util.IsTablet(context, displayMetrics))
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
        /// <summary>
        /// Routes permission results by request code. Unknown codes, and a denied calendar request,
        /// go to the base class.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            switch (requestCode)
            {
                case SCANNER_REQUEST:
                    // Starts as allowed and turns false on any denial. Results [Granted, Denied]
                    // give false, and an empty result array stays true.
                    bool isAllowed = true;
                    foreach (var item in grantResults)
                    {
                        if (item == Permission.Denied)
                        {
                            isAllowed = false;
                        }
                    }
                    if (isAllowed)
                    {
                        // Both branches build the same scanner model and differ only in EventCode,
                        // which is empty when no private event code is stored.
                        if (string.IsNullOrEmpty(privateEventCode))
                        {
                            var webAccessPageModel = new WebAccessPageModel();
                            webAccessPageModel.EntityId = Convert.ToInt32(ProgramId);
                            webAccessPageModel.EventId = GlobleEventId;
                            webAccessPageModel.EventCode = "";
                            webAccessPageModel.WebAccessModule = "ProgramVirtualMeeting";
                            webAccessPageModel.Title = Resources.GetString(Resource.String.vmeet_scanner);
                            webAccessPageModel.OverrideBackButton = true;
                            webAccessPageModel.OverrideRightButton = -1;

                            Util.NavigateAndroid<WebAccessScannerPage>(this, webAccessPageModel);
                        }
                        else
                        {
                            var webAccessPageModel = new WebAccessPageModel();
                            webAccessPageModel.EntityId = Convert.ToInt32(ProgramId);
                            webAccessPageModel.EventId = GlobleEventId;
                            webAccessPageModel.EventCode = privateEventCode;
                            webAccessPageModel.WebAccessModule = "ProgramVirtualMeeting";
                            webAccessPageModel.Title = Resources.GetString(Resource.String.vmeet_scanner);
                            webAccessPageModel.OverrideBackButton = true;
                            webAccessPageModel.OverrideRightButton = -1;

                            Util.NavigateAndroid<WebAccessScannerPage>(this, webAccessPageModel);
                        }
                    }
                    else
                    {
                        // A denied camera permission sends the user toward the system settings
                        // instead of asking again.
                        SettingHelper.GotoSetting(this, this.Resources.GetString(Resource.String.label_gotoSettings));
                    }
                    break;
                case CALENDAR_REQUEST:

                    // Only the first result is checked. An empty array counts as not granted.
                    if (grantResults.Length > 0 && grantResults[0] == Permission.Granted)
                    {
                        AddtoCalendar.AddEventoCalendar(this, ProgramListItem);
                    }
                    else
                    {
                        base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
                    }
                    break;
                default:
                    base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
                    break;
            }
        }
        /// <summary>
        /// Required by the page change interface. Icon updates happen in OnPageScrolled.
        /// </summary>
        public void OnPageScrollStateChanged(int state)
        {

        }

        /// <summary>
        /// Runs repeatedly during a swipe. Position is the leftmost visible page, so going from
        /// page 1 to page 2 reports 1 until the pager settles on 2. InstantiateItem returns the
        /// fragment for that position, and the icon is filled only when that program is a
        /// favourite.
        /// </summary>
        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
            var currentFragment = (ProgramFragment)_fragmentAdapter.InstantiateItem(_viewPager, position);
            if (!currentFragment.IsProgramFavourite())
            {
                txt_program_favicon.Text = FontAwesomeCodeHelper.FAVOURITEHOLOTAG;
            }
            else
            {
                txt_program_favicon.Text = FontAwesomeCodeHelper.FAVOURITEFILLTAG;
            }

        }

        /// <summary>
        /// Required by the page change interface. The icon is already refreshed in OnPageScrolled,
        /// including after the pager settles.
        /// </summary>
        public void OnPageSelected(int position)
        {

        }
    }
}
