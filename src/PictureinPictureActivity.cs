/*
 * Plays a live stream or a virtual-meeting link full screen in a VideoView, and moves into Android
 * picture-in-picture when the user leaves, presses back, swipes down or taps the pip control.
 * OnCreate reads the current event id and code from secure storage, loads the event's
 * live-streaming record and picks the video source from the launching intent. OnNewIntent makes
 * the same choice again for a relaunch, unless playback is running. Once the player is prepared,
 * setAspectRatio fits the VideoView to the screen, and orientation and PiP-mode changes toggle the
 * controls and system bars. The cast control either opens the web-access scanner page or first
 * asks for camera permission.
 */
using RenleDex.Forms.PageModels;
using RenleDex.Forms.Pages;
using Android.App;
using System;

using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using Android.Util;
using System.Collections.Generic;
using EventApp.Models;
using EventApp.HelperClasses;
using AndroidX.AppCompat.App;
using AndroidX.Core.App;
using Android.Media;
using AndroidX.ConstraintLayout.Widget;
using Android.Views;

namespace EventApp
{
    /// <summary>
    /// SingleTask launch mode sends a second launch to OnNewIntent on this instance instead of
    /// creating another one. The listed ConfigurationChanges deliver rotation and resizing to
    /// OnConfigurationChanged instead of recreating the activity, so the running VideoView and
    /// player survive.
    /// </summary>
    [Activity(
        Label = "PictureinPictureActivity",
        Theme = "@style/Theme.MyAppTheme",
        SupportsPictureInPicture = true,
        TaskAffinity = "com.renledexevent.picureinpicture",
        LaunchMode = LaunchMode.SingleTask,
        ResizeableActivity = true,
        ExcludeFromRecents = true,
        AutoRemoveFromRecents = true,
        AllowTaskReparenting = true,
        ParentActivity = typeof(BrandActivity),
        ConfigurationChanges = (global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenLayout | global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.SmallestScreenSize),
        Exported = false
        )]
    public class PictureinPictureActivity : AndroidX.AppCompat.App.AppCompatActivity, View.IOnClickListener, MediaPlayer.IOnPreparedListener, MediaPlayer.IOnVideoSizeChangedListener, ICustomTouchListener, MediaPlayer.IOnCompletionListener
    {
        private VideoView vv;
        private TextView pip;
        private TextView txtVideoClose;
        private TextView play_pauseControl;
        /// <summary>
        /// Holds the last parsed source; when a new link or stream URL is empty it is not
        /// overwritten, so SetVideoURI reuses the previous value, which is null on first creation.
        /// </summary>
        private Android.Net.Uri videoUri;
        private ProgressBar progressBar;
       
        ConstraintLayout rootConstraintLayout;
        private TextView mTxtChromeCast;
        LiveStreaming mLiveDto;
        /// <summary>
        /// Assigned only in OnPrepared, so it stays null until the first stream is prepared;
        /// setAspectRatio does nothing while it is null.
        /// </summary>
        MediaPlayer mp;
        /// <summary>
        /// One builder instance is shared with the swipe listener, so the aspect ratio set in
        /// pictureInPictureMode is also on the builder that listener holds.
        /// </summary>
        Android.App.PictureInPictureParams.Builder
                pictureInPictureParamsBuilder = new Android.App.PictureInPictureParams.Builder();
        /// <summary>
        /// True when the source is a virtual-meeting link; it keeps the cast control hidden both
        /// initially and on return from PiP.
        /// </summary>
        bool hidechromecast = false;
        /// <summary>
        /// Request code passed to RequestPermissions and matched in OnRequestPermissionsResult to
        /// pick out the camera request.
        /// </summary>
        const int SCANNER_REQUEST = 7;
        /// <summary>
        /// Created once in OnCreate, then registered in every OnStart and unregistered in every
        /// OnStop, so the two calls stay paired.
        /// </summary>
        PIPKillReciever reciever;
        private int Event_id;
        private string privateEventCode;
        private string programItemId;
        /// <summary>
        /// Raised from OnStop with programItemId. Being static, its subscribers stay attached
        /// across activity instances.
        /// </summary>
        public static event Action<string> VideoPlayingStatus;

        /// <summary>
        /// The secure-storage reads block, so mLiveDto, the receiver and the chosen video source are
        /// set before OnStart registers the receiver.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.picture_in_picture_layout);
            InitializeViews();
            HandleClickOnViews();
            SetTypeFaceforViews();
            SetTextColorforViews();
            SetFontAwesomeforViews();
            vv.SetZOrderOnTop(false);
            vv.SetOnCompletionListener(this);
            vv.SetOnPreparedListener(this);
             
           programItemId = this.Intent.GetStringExtra("ProgramItemId");
            var appId = AndroidSecureStorage.GetInstance().GetCurrentAppId().Result;
            var eventIdvalue = AndroidSecureStorage.GetInstance().GetString(AndroidSecureStorage.GetFormattedAppString(appId, "GlobalEventId")).Result;
            // Convert.ToInt32 turns a null stored value into 0 and throws on non-numeric text.
            Event_id = Convert.ToInt32(eventIdvalue);
            privateEventCode = AndroidSecureStorage.GetInstance().GetString(AndroidSecureStorage.GetFormattedAppString(appId, "GlobalEventCode")).Result;

            // May be null when no streaming record exists for the event; setVideoView and the
            // cast-visibility checks test for that.
            mLiveDto = SQLClient.getInstance().GetLiveStreamingInfoForEvent(Event_id);

            // The pip control starts hidden in landscape, the same rule OnConfigurationChanged
            // applies after a rotation.
            if (Resources.Configuration.Orientation == Android.Content.Res.Orientation.Landscape)
            {
                pip.Visibility=ViewStates.Gone;
            }
            else
            {
                pip.Visibility = ViewStates.Visible;
            }
            reciever = new PIPKillReciever();
            // The presence of the "virtualmeetinglink" extra alone decides the source; the
            // live-streaming record is then ignored for playback but still used for cast
            // visibility.
            if (this.Intent.HasExtra("virtualmeetinglink"))
            {
                SetVirtualMeetingView(this.Intent);
                hidechromecast = true;
            }
            else
            {
                hidechromecast = false;
                setVideoView(this.Intent);
            }

                // Must run after hidechromecast is set in either branch, because it reads that
                // flag.
                HandleChromecastVisiblity();
            
        }

        private void SetVirtualMeetingView(Intent intent)
        {
            var link = intent.GetStringExtra("virtualmeetinglink");
            // An empty or missing link leaves videoUri unchanged, so the previous source, or null,
            // is passed on.
            if (!string.IsNullOrEmpty(link))
            {
                videoUri = Android.Net.Uri.Parse(link);
            }
            vv.SetVideoURI(videoUri);
        }

        private void HandleChromecastVisiblity()
        {
            // The cast control is hidden when a record exists and disallows web access, or when a
            // meeting link is playing. With no record and no meeting link it is shown.
            if ((mLiveDto != null && !mLiveDto.EnableWebAccessToStream) || hidechromecast)
            {
                mTxtChromeCast.Visibility = ViewStates.Invisible;
            }
            else
            {
                mTxtChromeCast.Visibility = ViewStates.Visible;
            }
        }
        private void InitializeViews()
        {
            vv = FindViewById<VideoView>(Resource.Id.videoView);
            rootConstraintLayout = FindViewById<AndroidX.ConstraintLayout.Widget.ConstraintLayout>(Resource.Id.rootConstraintLayout);
            pip = FindViewById<TextView>(Resource.Id.pip);
            txtVideoClose = FindViewById<TextView>(Resource.Id.txtVideoClose);
            progressBar = FindViewById<ProgressBar>(Resource.Id.progress_horizontal_smart_speed);
            mTxtChromeCast = FindViewById<TextView>(Resource.Id.mTxtChromeCast);
            play_pauseControl = FindViewById<TextView>(Resource.Id.play_pauseControl);
        }
        private void SetFontAwesomeforViews()
        {
            txtVideoClose.Text = FontAwesomeCodeHelper.CROSSICON;
            // The initial glyph matches the one OnClick sets after Start, because OnPrepared
            // starts playback automatically.
            play_pauseControl.Text = "\uF04C";
            pip.Text = "\uF078";
            mTxtChromeCast.Text = "\uF108";
        }
        private void SetTextColorforViews()
        {
            txtVideoClose.SetTextColor(Color.White);
            play_pauseControl.SetTextColor(Color.White);
            pip.SetTextColor(Color.White);
            mTxtChromeCast.SetTextColor(Color.White);
        }
        private void SetTypeFaceforViews()
        {
            pip.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
            txtVideoClose.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
            play_pauseControl.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
            mTxtChromeCast.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
        }
        private void HandleClickOnViews()
        {
            pip.SetOnClickListener(this);
            txtVideoClose.SetOnClickListener(this);
            mTxtChromeCast.SetOnClickListener(this);
            play_pauseControl.SetOnClickListener(this);


            // Touches on the root layout go to the swipe listener along with the shared PiP
            // builder and the play/pause control; onSwipeDown below also enters
            // picture-in-picture.
            rootConstraintLayout.SetOnTouchListener(new HlsSwipeListener(this, this.pictureInPictureParamsBuilder, play_pauseControl, this));

        }

        protected override void OnStart()
        {
            base.OnStart();
            // Only broadcasts with this action reach the receiver; it is registered here and
            // unregistered in OnStop.
            IntentFilter filter = new IntentFilter("com.renledexevent.killpip");
            RegisterReceiver(reciever, filter);
        }

        private void setVideoView(Intent i)
        {
            // With no streaming record the URL is empty, and videoUri keeps its earlier value.
            string url = mLiveDto != null ? mLiveDto.LiveStreamData.Trim() : string.Empty;
            if (!string.IsNullOrEmpty(url))
            {
                videoUri = Android.Net.Uri.Parse(url);
            }
  
            vv.SetVideoURI(videoUri);
        }
      
        protected override void OnUserLeaveHint()
        {
            base.OnUserLeaveHint();

            // Guards against requesting picture-in-picture again when the activity is already in
            // that mode as the user leaves.
            if (!this.IsInPictureInPictureMode)
            {
                pictureInPictureMode();
            }
        }

        public override void OnPictureInPictureModeChanged(bool isInPictureInPictureMode, Configuration newConfig)
        {
            
            base.OnPictureInPictureModeChanged(isInPictureInPictureMode,newConfig);
            // In PiP the small window shows only video, so the pip, close and cast controls are
            // hidden. Utils.isinpicturemode exposes the current mode to other code.
            if (this.IsInPictureInPictureMode)
            {
                pip.Visibility = ViewStates.Gone;
                txtVideoClose.Visibility = ViewStates.Invisible;
                mTxtChromeCast.Visibility = ViewStates.Invisible;
                Utils.isinpicturemode = true;
              
            }
            else
            {
                pip.Visibility = ViewStates.Visible;
                txtVideoClose.Visibility = ViewStates.Visible;
                // On return to full screen, the button follows the same rule as
                // HandleChromecastVisiblity.
                if ((mLiveDto != null && !mLiveDto.EnableWebAccessToStream) || hidechromecast)
                {
                    mTxtChromeCast.Visibility = ViewStates.Invisible;

                }
                else
                {
                    mTxtChromeCast.Visibility = ViewStates.Visible;
                }
                Utils.isinpicturemode = false;

            }
        }

        protected override void OnNewIntent(Intent intent)
        {

            // A relaunch while the stream is playing is ignored, so the running video is not
            // replaced by the new intent's source.
            if (vv != null)
            {
                if (vv.IsPlaying)
                {
                    return;
                }
            }
            // The progress bar stays visible until OnPrepared hides it for the new source.
            progressBar.Visibility = ViewStates.Visible;
            if (intent.HasExtra("virtualmeetinglink"))
            {
                SetVirtualMeetingView(intent);
            }
            else
            {
                setVideoView(intent);
            }
        }

        protected override void OnStop()
        {
            if (vv.IsPlaying)
            {
                vv.StopPlayback();
            }

            // Raising is skipped when nothing has subscribed.
            if (VideoPlayingStatus != null)
            {

                VideoPlayingStatus(programItemId);
            }
            Utils.isinpicturemode = false;


            // Paired with RegisterReceiver in OnStart; each stop undoes exactly one start.
            UnregisterReceiver(reciever);
            base.OnStop();
        }

        void pictureInPictureMode()
        {
            if (CheckPIPPermissions())
            {
                mTxtChromeCast.Visibility = ViewStates.Invisible;
                // 200 by 110 gives a window about 1.82 times as wide as it is tall.
                Rational ratio = new Rational(200, 110);
                pictureInPictureParamsBuilder.SetAspectRatio(ratio).Build();
                EnterPictureInPictureMode(pictureInPictureParamsBuilder.Build());


            }
            else
            {
                // When the picture-in-picture app-op is not allowed, the user is told to enable it
                // and the activity finishes. Back, user-leave and swipe-down therefore close the
                // player instead.
                Toast.MakeText(this, "Please enable Picture mode from app settings", ToastLength.Long).Show();
                Finish();
            }

        }


        private bool CheckPIPPermissions()
        {
        
            AppOpsManager appOpsManager = (AppOpsManager)GetSystemService(Context.AppOpsService);
            // Queries the picture-in-picture app-op for this process's uid and package; only the
            // Allowed mode counts, so Ignored, Errored or Default all lead to the toast path.
            return appOpsManager.CheckOpNoThrow("android:picture_in_picture", Android.OS.Process.MyUid(), this.ApplicationContext.PackageName) == AppOpsManagerMode.Allowed;

        }
        public void OnClick(View v)
        {

            switch (v.Id)
            {
                case Resource.Id.play_pauseControl:
                    // The glyph is swapped to reflect the new state after each tap: pausing shows
                    // one icon and starting restores the playing icon.
                    if (vv.IsPlaying)
                    {
                        play_pauseControl.Text = "\uF144";
                        vv.Pause();
                    }
                    else
                    {
                        vv.Start();
                        play_pauseControl.Text = "\uF04C";

                    }
                    break;


                case Resource.Id.txtVideoClose:
                    // Close stops playback and ends the activity.
                    vv.StopPlayback();
                    Finish();
                    break;
                case Resource.Id.pip:

                    pictureInPictureMode();
                    break;
                case Resource.Id.mTxtChromeCast:

                    // With camera access already granted, the player closes and the scanner page
                    // opens. The event code is empty when no private event code is stored.
                    if (this.CheckCallingOrSelfPermission(Android.Manifest.Permission.Camera) == global::Android.Content.PM.Permission.Granted)
                    {
                        Finish();
                        if (string.IsNullOrEmpty(privateEventCode))
                        {
                            Util.NavigateAndroid<WebAccessScannerPage>(this, new WebAccessPageModel
                            {
                                EntityId = 0,
                                EventId = Event_id,
                                EventCode = "",
                                WebAccessModule = "EventWatchLive",
                                Title = Resources.GetString(Resource.String.BTNWebAccessScanner),
                                OverrideBackButton = true,
                                OverrideRightButton = -1
                            });
                        }
                        else
                        {
                            Util.NavigateAndroid<WebAccessScannerPage>(this, new WebAccessPageModel
                            {
                                EntityId = 0,
                                EventId = Event_id,
                                EventCode = privateEventCode,
                                WebAccessModule = "EventWatchLive",
                                Title = Resources.GetString(Resource.String.BTNWebAccessScanner),
                                OverrideBackButton = true,
                                OverrideRightButton = -1
                            });
                        }

                        return;
                    }
                    // A true rationale means the user has denied before, so the app sends them to
                    // settings instead of asking again.
                    if (ActivityCompat.ShouldShowRequestPermissionRationale(this, Android.Manifest.Permission.Camera))
                    {
                        SettingHelper.GotoSetting(this, Resources.GetString(Resource.String.allwebaccessscanner));
                        return;
                    }

                    // By this point camera access is known to be missing, so the list always holds
                    // just the camera permission.
                    List<string> permissionsCamera = new List<string>();

                    if (this.CheckCallingOrSelfPermission(Android.Manifest.Permission.Camera) != global::Android.Content.PM.Permission.Granted)
                    {
                        permissionsCamera.Add(Android.Manifest.Permission.Camera);

                    }
                    // The answer arrives in OnRequestPermissionsResult tagged with
                    // SCANNER_REQUEST.
                    ActivityCompat.RequestPermissions(this, permissionsCamera.ToArray(), SCANNER_REQUEST);

                    break;
            }
        }
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            if (requestCode == SCANNER_REQUEST)
            {

                // Any Denied entry clears the flag; an empty grantResults array leaves it true.
                bool isGranted = true;
                foreach (var result in grantResults)
                {
                    if (result == Permission.Denied)
                    {
                        isGranted = false;
                    }
                }
                if (isGranted)
                {
                        // After a grant, the event code depends on whether a private event code
                        // is stored; the module is "EventWatchLive", as in OnClick.
                        Finish();
                        if (string.IsNullOrEmpty(privateEventCode))
                        {
                            Util.NavigateAndroid<WebAccessScannerPage>(this, new WebAccessPageModel
                            {
                                EntityId = 0,
                                EventId = Event_id,
                                EventCode = "",
                                WebAccessModule = "EventWatchLive",
                                Title = Resources.GetString(Resource.String.BTNWebAccessScanner),
                                OverrideBackButton = true,
                                OverrideRightButton = -1
                            });
                        }
                        else
                        {
                            Util.NavigateAndroid<WebAccessScannerPage>(this, new WebAccessPageModel
                            {
                                EntityId = 0,
                                EventId = Event_id,
                                EventCode = privateEventCode,
                                WebAccessModule = "EventWatchLive",
                                Title = Resources.GetString(Resource.String.BTNWebAccessScanner),
                                OverrideBackButton = true,
                                OverrideRightButton = -1
                            });
                        }
                        return;

                }
                else
                {
                    // On denial the user is sent to settings with the web-access scanner message.
                    SettingHelper.GotoSetting(this, Resources.GetString(Resource.String.allwebaccessscanner));
                }

                return;
            }
            // Other request codes fall through to the base handling.
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

        }
        protected override void OnResume()
        {
            base.OnResume();
        }
        protected override void OnPause()
        {
            base.OnPause();
        }

     
        /// <summary>
        /// The prepared player is kept so OnConfigurationChanged can resize the view later;
        /// playback starts here, not from the caller.
        /// </summary>
        public void OnPrepared(MediaPlayer mp)
        {
            this.mp = mp;

            mp.Start();
            progressBar.Visibility = ViewStates.Gone;

            setAspectRatio(mp);

        }

        public void OnVideoSizeChanged(MediaPlayer mp, int width, int height)
        {
        }

        /// <summary>
        /// Back enters picture-in-picture instead of the default finish; when PiP is not allowed,
        /// pictureInPictureMode finishes the activity.
        /// </summary>
        public override void OnBackPressed()
        {
            pictureInPictureMode();
        }

        public override void OnWindowFocusChanged(bool hasFocus)
        {
            base.OnWindowFocusChanged(hasFocus);


            if (hasFocus)
            {
                // When focus returns, landscape hides the system bars and portrait shows them,
                // matching OnConfigurationChanged.
                if (this.Resources.Configuration.Orientation == Android.Content.Res.Orientation.Landscape)
                {
                    hideSystemUI();
                }
                else if (this.Resources.Configuration.Orientation == Android.Content.Res.Orientation.Portrait)
                {
                    showSystemUI();
                }
            }
        }


        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            // Rotation is handled here because of ConfigurationChanges. The pip control is hidden
            // in landscape, and the view is refitted to the new screen size.
            if (newConfig.Orientation == Android.Content.Res.Orientation.Landscape)
            {
                pip.Visibility = ViewStates.Gone;
                setAspectRatio(mp);
                hideSystemUI();
            
            }

            else if (newConfig.Orientation == Android.Content.Res.Orientation.Portrait)
            {
                pip.Visibility = ViewStates.Visible;
                setAspectRatio(mp);
                showSystemUI();
                
            }
        }

        /// <summary>
        /// Fits the VideoView inside the screen while keeping the video's proportion. A 1920x1080
        /// video (1.778) on a 1080x2340 portrait screen (0.4615) is wider, so width becomes 1080
        /// and height 1080/1.778 ≈ 607. On a 2340x1080 landscape screen (2.167), height becomes
        /// 1080 and width 1.778*1080 ≈ 1920.
        /// </summary>
        void setAspectRatio(MediaPlayer mp)
        {
            try
            {
                if (mp != null)
                {
                    var videoWidth = mp.VideoWidth;
                    var videoHieght = mp.VideoHeight;
                    float videoProportion = (float)videoWidth / (float)videoHieght;

                    DisplayMetrics displaymetrics = new DisplayMetrics();
                    WindowManager.DefaultDisplay.GetMetrics(displaymetrics);
                    var screenHeight = displaymetrics.HeightPixels;
                    var screenWidth = displaymetrics.WidthPixels;
                    float screenProportion = (float)screenWidth / (float)screenHeight;
                    Android.Views.ViewGroup.LayoutParams lp = vv.LayoutParameters;
                    if (videoProportion > screenProportion)
                    {
                        lp.Width = screenWidth;
                        lp.Height = (int)((float)screenWidth / videoProportion);
                    }
                    else
                    {
                        lp.Width = (int)(videoProportion * (float)screenHeight);
                        lp.Height = screenHeight;
                    }
                    vv.LayoutParameters = lp;
                }
                }
            catch (Exception)
            {
                
            }
        }
        /// <summary>
        /// Immersive sticky lets a swipe reveal the bars briefly; they hide again without clearing
        /// these flags.
        /// </summary>
        private void hideSystemUI()
        {

            // Set the IMMERSIVE flag.
            // Set the content to appear under the system bars so that the content
            // doesn't resize when the system bars hide and show.
            Window.DecorView.SystemUiVisibility = (StatusBarVisibility)(
                    SystemUiFlags.LayoutStable |
                    SystemUiFlags.LayoutFullscreen |
                    SystemUiFlags.HideNavigation |
                    SystemUiFlags.Fullscreen |
                    SystemUiFlags.ImmersiveSticky);
        }

        private void showSystemUI() {

            // Leaving only LayoutStable clears the hide and fullscreen flags, so the status and
            // navigation bars return.
            Window.DecorView.SystemUiVisibility = (StatusBarVisibility)(SystemUiFlags.LayoutStable );
        }

        public void onSwipeDown()
        {
            pictureInPictureMode();


        }

        public void OnCompletion(MediaPlayer mp)
        {
            vv.CanPause();
        }
    }
}
