/*
 * Plays a video or a virtual meeting stream full width in a VideoView, sized to keep the video's
 * aspect ratio on rotation. OnCreate reads the event id and event code from AndroidSecureStorage,
 * binds the views, and picks the source from the intent: a "virtualmeetinglink" extra hides the
 * cast button, otherwise the "videoUrl" extra is played and the button is shown. Playback starts
 * in OnPrepared, which also keeps the MediaPlayer so later rotations can resize the view. The cast
 * button needs the camera permission; once it is granted, the activity finishes and opens the web
 * access scanner page. If the permission was refused before, the user is sent to settings;
 * otherwise it is requested here.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Media;
using Android.OS;
using Uri = Android.Net.Uri;
using Android.Graphics;
using Android.Util;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Square.Picasso;
using System;
using EventApp.Core.HelperClasses;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Core.Content;
using Android.Content.Res;
using EventApp.HelperClasses;
using RenleDex.Forms.Pages;
using RenleDex.Forms.PageModels;
using AndroidX.ViewPager.Widget;
using AndroidX.AppCompat.App;
using static Xamarin.Essentials.Platform;
using AndroidX.Core.App;
using System.Collections.Generic;

namespace EventApp
{
    /// <summary>
    /// The activity handles orientation and screen size changes itself, so rotating does not
    /// recreate it and call SetVideoURI again.
    /// </summary>
    [Activity(Label = "NonPictureinPictureActivity", Theme = "@style/Theme.MyAppTheme", Exported=false, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class NonPictureinPictureActivity : AppCompatActivity, MediaPlayer.IOnPreparedListener, View.IOnClickListener
    {
        VideoView vv;
        TextView pip;
        TextView txtVideoClose;
        TextView mTxtChromeCast;
        TextView play_pauseControl;
        Uri videoUri;
        ProgressBar progressBar;
        ConstraintLayout rootConstraintLayout;
        /// <summary>
        /// Set in OnPrepared; it stays null until the video is prepared, so setAspectRatio does
        /// nothing before then.
        /// </summary>
        MediaPlayer mp;
        /// <summary>
        /// Request code passed to RequestPermissions and matched in OnRequestPermissionsResult.
        /// </summary>
        const int SCANNER_REQUEST = 7;
        int Event_id;
        /// <summary>
        /// An empty value selects the public module on the scanner page, and a non-empty value is
        /// passed on as the private event code.
        /// </summary>
        string privateEventCode;

        /// <summary>
        /// Called by the VideoView once the source is ready: it starts playback, hides the spinner
        /// and fits the view to the video's size.
        /// </summary>
        public  void OnPrepared(MediaPlayer mp)
        {
            this.mp = mp;
            mp.Start(); //Start video play when the player is prepared

            //set progressBar gone
            progressBar.Visibility = ViewStates.Gone;
            setAspectRatio(mp);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_video_player_portrait);

            var appId = AndroidSecureStorage.GetInstance().GetCurrentAppId().Result;
            string EventId = AndroidSecureStorage.GetInstance().GetString(AndroidSecureStorage.GetFormattedAppString(appId, "GlobalEventId")).Result;
            Event_id = Convert.ToInt32(EventId);

            privateEventCode = AndroidSecureStorage.GetInstance().GetString(AndroidSecureStorage.GetFormattedAppString(appId, "GlobalEventCode")).Result;

            InitializeViews();
            HandleClickOnViews();
            SetTypeFaceforViews();
            SetTextColorforViews();
            SetFontAwesomeforViews();

            vv.SetOnPreparedListener(this);
            pip.Visibility = ViewStates.Gone;
            // A meeting link takes priority over a video URL, and in that case the cast button is
            // hidden but still takes up its space.
            if (Intent.HasExtra("virtualmeetinglink"))
            {
                mTxtChromeCast.Visibility = ViewStates.Invisible; 
                SetVirtualMeetingView(Intent);
            }
                
            else
            {
                mTxtChromeCast.Visibility = ViewStates.Visible;
                setVideoView(Intent);

            }
                
        }

        /// <summary>
        /// Reads the activity's own Intent, which is the one OnCreate passes in. If the extra is
        /// empty, videoUri keeps its earlier value.
        /// </summary>
        void SetVirtualMeetingView(Intent intent)
        {
            string url = this.Intent.GetStringExtra("virtualmeetinglink");

            if (!string.IsNullOrEmpty(url))
            {
                videoUri = Uri.Parse(url);
            }

            vv.SetVideoURI(videoUri); //Set videoURI
        }

        private void SetFontAwesomeforViews()
        {

            mTxtChromeCast.Text = "\uF108";
            txtVideoClose.Text = FontAwesomeCodeHelper.CROSSICON;
            // Icon-font glyphs drawn with the FontAwesome typeface that SetTypeFaceforViews
            // applies; OnClick swaps the play/pause glyph as playback toggles.
            pip.Text = "\uF078";
            play_pauseControl.Text = "\uF04C";

        }

        private void SetTextColorforViews()
        {
            mTxtChromeCast.SetTextColor(Color.White);
            txtVideoClose.SetTextColor(Color.White);
            pip.SetTextColor(Color.White);
            play_pauseControl.SetTextColor(Color.White);
        }

        private void SetTypeFaceforViews()
        {
            mTxtChromeCast.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
            pip.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
            txtVideoClose.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
            play_pauseControl.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
        }

        private void HandleClickOnViews()
        {
            // All four views share this activity as their listener, and OnClick tells them apart
            // by view id.
            txtVideoClose.SetOnClickListener(this);
            rootConstraintLayout.SetOnClickListener(this);
            play_pauseControl.SetOnClickListener(this);
            mTxtChromeCast.SetOnClickListener(this);
        }

        private void InitializeViews()
        {
            vv = FindViewById<VideoView>(Resource.Id.videoView);
            rootConstraintLayout =FindViewById<ConstraintLayout>(Resource.Id.rootConstraintLayout);
            mTxtChromeCast =FindViewById<TextView>(Resource.Id.chromeCast);
            pip =FindViewById<TextView>(Resource.Id.pip);
            txtVideoClose =FindViewById<TextView>(Resource.Id.videoClose);
            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
            play_pauseControl = FindViewById<TextView>(Resource.Id.play_pauseControl);
        }

        /// <summary>
        /// The URI is only set here; playback begins later in OnPrepared.
        /// </summary>
        private  void setVideoView(Intent i)
        {
            string url = i.GetStringExtra("videoUrl");

            if (!string.IsNullOrEmpty(url))
            {
                videoUri = Uri.Parse(url);
            }


            vv.SetVideoURI(videoUri); //Set videoURI
        }

        /// <summary>
        /// Fits the VideoView inside the screen while keeping the video's width-to-height ratio. If
        /// the video is wider than the screen, the width is filled; otherwise the height is filled.
        /// Any exception is swallowed and the size is left unchanged.
        /// </summary>
        private void setAspectRatio(MediaPlayer mp)
        {
            try
            {
                if (mp != null)
                {
                    // Get the dimensions of the video
                    int videoWidth = mp.VideoWidth;
                    int videoHeight = mp.VideoHeight;
                    float videoProportion = (float)videoWidth / (float)videoHeight;

                    // Get the width of the screen
                    DisplayMetrics dm = new DisplayMetrics();
                    WindowManager.DefaultDisplay.GetMetrics(dm);
                    int screenWidth = dm.WidthPixels;
                    int screenHeight = dm.HeightPixels;
                    float screenProportion = (float)screenWidth / (float)screenHeight;

                    // Get the SurfaceView layout parameters
                    ViewGroup.LayoutParams lp = vv.LayoutParameters;
                    // Example: a 1920x1080 video (1.78) on a 1080x2340 portrait screen (0.46)
                    // takes this branch, giving 1080 wide and 1080/1.78 ≈ 607 high. On a 2340x1080
                    // landscape screen (2.17), the else branch gives 1.78 × 1080 = 1920 wide and
                    // 1080 high.
                    if (videoProportion > screenProportion)
                    {
                        lp.Width = screenWidth;
                        lp.Height = (int)(screenWidth / videoProportion);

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
        /// Only playback that is running is stopped; a paused video is left as it is.
        /// </summary>
        protected override void OnStop()
        {
            if (vv.IsPlaying)
            {
                vv.StopPlayback();
            }



            base.OnStop();
        }
        /// <summary>
        /// Re-applies the bar state each time the window regains focus, matching the current
        /// orientation, so the bars follow rotation even after focus changes.
        /// </summary>
        public override void OnWindowFocusChanged(bool hasFocus)
        {
            base.OnWindowFocusChanged(hasFocus);
            if (hasFocus && Resources.Configuration.Orientation == Android.Content.Res.Orientation.Landscape)
            {
                hideSystemUI();
            }
            else if (hasFocus && Resources.Configuration.Orientation == Android.Content.Res.Orientation.Portrait)
            {
                showSystemUI();
            }
        }

        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            // ConfigChanges keeps the activity alive on rotation, so the video size and the system
            // bars must be set here.
            setAspectRatio(mp);
            if (newConfig.Orientation == Android.Content.Res.Orientation.Landscape)
                hideSystemUI();
            else if (newConfig.Orientation == Android.Content.Res.Orientation.Portrait)
                showSystemUI();
        }

        /// <summary>
        /// Landscape full screen: the navigation and status bars are hidden.
        /// </summary>
        private void hideSystemUI()
        {
            // Set the IMMERSIVE flag.
            // Set the content to appear under the system bars so that the content
            // doesn't resize when the system bars hide and show.
            Window.DecorView.SystemUiVisibility = (StatusBarVisibility)(
                                SystemUiFlags.LayoutStable
                                | SystemUiFlags.LayoutFullscreen
                                | SystemUiFlags.HideNavigation
                                | SystemUiFlags.Fullscreen
                                | SystemUiFlags.Immersive);

        }
        /// <summary>
        /// Clears the hide flags set by hideSystemUI and keeps only LayoutStable, so the bars
        /// return in portrait.
        /// </summary>
        private void showSystemUI()
        {
            Window.DecorView.SystemUiVisibility = (StatusBarVisibility)(
                                SystemUiFlags.LayoutStable );
        }

        /// <summary>
        /// Dispatches by view id. Play/pause swaps the glyph and toggles playback, close stops and
        /// finishes, a tap on the root shows or hides the play/pause control, and the cast button
        /// goes through the camera permission flow.
        /// </summary>
        public void OnClick(View v)
        {
            switch (v.Id)
            {
                case Resource.Id.play_pauseControl:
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
                case Resource.Id.videoClose:
                    vv.StopPlayback();
                    this.Finish();
                    break;
                case Resource.Id.rootConstraintLayout:
                    if (play_pauseControl.Visibility == ViewStates.Gone)
                    {
                        play_pauseControl.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        play_pauseControl.Visibility = ViewStates.Gone;
                    }
                    break;
                case Resource.Id.chromeCast:
                    // The scanner page needs the camera, so navigation happens only once the
                    // permission is granted.
                    if (CheckCallingOrSelfPermission(Manifest.Permission.Camera) == Permission.Granted)
                    {
                        // Finish only schedules the close, so this activity can still serve as the
                        // context for the navigation below.
                        this.Finish();

                        if (string.IsNullOrEmpty(privateEventCode))
                        {
                          
                            Util.NavigateAndroid<WebAccessScannerPage>(this, new WebAccessPageModel
                            {
                                EntityId = 0,
                                EventId = Event_id,
                                EventCode = "", /* Module will be Public */
                                WebAccessModule = "EventWatchLive",
                                Title = Resources.GetString(Resource.String.chromecast),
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
                                EventCode = privateEventCode, /* Module will be Private */
                                WebAccessModule = "EventWatchLive",
                                Title = Resources.GetString(Resource.String.chromecast),
                                OverrideBackButton = true,
                                OverrideRightButton = -1
                            });
                        }
                    }
                    else if (ActivityCompat.ShouldShowRequestPermissionRationale(this, Manifest.Permission.Camera))
                    {
                        SettingHelper.GotoSetting(this, Resources.GetString(Resource.String.cameraPermission));
                        return;
                    }
                    else
                    {
                        List<string> permissionRequestNeeded = new List<string>();

                        // Always true here, since the first branch found the camera permission not
                        // granted, so the list holds Camera.
                        if (CheckCallingOrSelfPermission(Manifest.Permission.Camera) != Permission.Granted)
                            permissionRequestNeeded.Add(Manifest.Permission.Camera);

                        ActivityCompat.RequestPermissions(this, permissionRequestNeeded.ToArray(), SCANNER_REQUEST);
                    }

                    break;
            }
        }

        /// <summary>
        /// Handles only SCANNER_REQUEST and passes other request codes to the base class. If any
        /// result is Denied the user is sent to settings; otherwise the activity finishes and opens
        /// the scanner page like the granted branch of OnClick.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            if (requestCode == SCANNER_REQUEST)
            {
                var permissionRequestToConfirm = 0;

                // If request is cancelled, the result arrays are empty.
                foreach (var res in grantResults)
                {
                    if (res == Permission.Denied)
                    {
                        permissionRequestToConfirm = 1;
                    }
                }

                // An empty grantResults array leaves the flag at 0, so it also takes this
                // navigation branch.
                if (permissionRequestToConfirm == 0)
                {


                    this.Finish();

                    if (string.IsNullOrEmpty(privateEventCode))
                    {
                        Util.NavigateAndroid<WebAccessScannerPage>(this, new WebAccessPageModel
                        {
                            EntityId = 0,
                            EventId = Event_id,
                            EventCode = "", /* Module will be Public */
                            WebAccessModule = "EventWatchLive",
                            Title = Resources.GetString(Resource.String.chromecast),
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
                            EventCode = privateEventCode, /* Module will be Private */
                            WebAccessModule = "EventWatchLive",
                            Title = Resources.GetString(Resource.String.chromecast),
                            OverrideBackButton = true,
                            OverrideRightButton = -1
                        });
                    }
                }
                else
                {
                    SettingHelper.GotoSetting(this, Resources.GetString(Resource.String.cameraPermission));
                }
            }
            else
                base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
