using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using AndroidHost;
using EventApp.Models;
using RenleDex.Forms.PageModels;
using Xunit;

namespace EventApp.Tests
{
    public class VideoScreensTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this runs once per test; its Seed supplies
        /// the event id, event code and auth token that StoreStream uses.
        /// </summary>
        readonly EventServer.EventServerApp server = ServerFixture.Start();
        const string Stream = "https://media.example.com/summit/live/main.m3u8";
        /// <summary>
        /// ProgramItemId values from PictureinPictureActivity.VideoPlayingStatus, in the order they
        /// were raised.
        /// </summary>
        readonly List<string> stopped = new List<string>();

        public VideoScreensTests()
        {
            // The event is static, so Dispose removes this handler; otherwise a finished test's
            // list would keep collecting ids from later tests.
            PictureinPictureActivity.VideoPlayingStatus += stopped.Add;
        }

        /// <summary>
        /// Puts back the host defaults that some tests change (permissions, picture-in-picture,
        /// video size, orientation), so every test starts alike.
        /// </summary>
        public void Dispose()
        {
            PictureinPictureActivity.VideoPlayingStatus -= stopped.Add;
            Host.Reset();
            Host.PictureInPictureAllowed = true;
            Host.VideoSize = (1920, 1080);
            Host.Rotate(Android.Content.Res.Orientation.Portrait);
        }

        /// <summary>
        /// Returns null when no visible view matches, which the tests use to mean "not shown";
        /// throws if more than one does.
        /// </summary>
        static T Find<T>(string id) where T : View => Host.FindVisible(id).OfType<T>().SingleOrDefault();
        static string Video => Find<VideoView>("videoView")?.Describe();
        static string Run(string command) => Host.Execute(command);
        static IReadOnlyList<Xamarin.Forms.Page> Pages => Xamarin.Forms.Application.Current.MainPage.Navigation.ModalStack;
        /// <summary>
        /// Casts the topmost modal page's binding context, so it throws if that page is not a
        /// scanner.
        /// </summary>
        static WebAccessPageModel Scanner => (WebAccessPageModel)Pages.Last().BindingContext;

        /// <summary>Taps the view and returns the video as the tap leaves it, before anything it posted runs.</summary>
        static string TapAndLook(string id)
        {
            string video = null;
            // Click and read run in one UI callback, so work the click posts cannot change the
            // video before it is read.
            Host.OnUi(() => { Find<TextView>(id).PerformClick(); video = Video; });
            return video;
        }

        void StoreStream(bool webAccess)
        {
            // Removing the seeded event first keeps a stream stored by an earlier test from being
            // played.
            SQLClient.getInstance().deleteEvent(server.Seed.EventId);
            if (webAccess)
                SQLClient.getInstance().SaveLiveStreaming(new List<LiveStreaming> { new LiveStreaming { LiveStreamData = Stream, EnableWebAccessToStream = true } }, server.Seed.EventId);
            else
                Assert.Equal("success", EventApp.Core.HelperClasses.APICalls.APIClient.getInstance().GetCurrentInstanceInformation(server.Seed.AuthToken, server.Seed.EventCode, null).Result);
        }

        [Fact]
        public void VideoPlayerPlaysPausesTogglesTheControlAndCloses()
        {
            Host.Start("NonPictureinPictureActivity", new Dictionary<string, string> { ["videoUrl"] = "https://media.example.com/talks/keynote.mp4" });
            // Portrait width 1080 at the 1920x1080 ratio gives 1080·1080/1920 = 607.5, shown as
            // 607; the progress bar is gone once prepared.
            Assert.Equal("https://media.example.com/talks/keynote.mp4 playing size=1080x607", Video);
            Assert.Null(Find<ProgressBar>("progressBar"));
            Assert.NotNull(Find<TextView>("chromeCast"));

            // The control's text switches between two glyphs for the paused and playing states.
            Run("tap play_pauseControl");
            Assert.Equal("\uF144", Find<TextView>("play_pauseControl").Text);
            Assert.StartsWith("https://media.example.com/talks/keynote.mp4 paused", Video);
            // Play goes on from the pause at once; the video is not prepared anew from its start.
            Assert.StartsWith("https://media.example.com/talks/keynote.mp4 playing", TapAndLook("play_pauseControl"));
            Assert.Equal("\uF04C", Find<TextView>("play_pauseControl").Text);
            Assert.StartsWith("https://media.example.com/talks/keynote.mp4 playing", Video);

            // Tapping the root hides the controls and a second tap shows them again.
            Run("tap rootConstraintLayout");
            Assert.Null(Find<TextView>("play_pauseControl"));
            Run("tap rootConstraintLayout");
            Assert.NotNull(Find<TextView>("play_pauseControl"));

            // The activity is kept here because Host.Current becomes null once it closes.
            var player = Host.Current;
            Run("tap videoClose");
            Assert.True(player.IsDestroyed);
            Assert.Null(Host.Current);

            // A meeting link plays like a video URL but offers no cast icon.
            Host.Start("NonPictureinPictureActivity", new Dictionary<string, string> { ["virtualmeetinglink"] = "https://meet.example.com/live/42" });
            Assert.StartsWith("https://meet.example.com/live/42 playing", Video);
            Assert.Null(Find<TextView>("chromeCast"));
        }

        [Fact]
        public void CastIconOpensTheScannerWithTheEventCodeOrAsksForTheCamera()
        {
            var extras = new Dictionary<string, string> { ["videoUrl"] = "https://media.example.com/talks/keynote.mp4" };
            // With permissions refused, the first cast tap explains why the camera is needed, and
            // after dismissing it the next tap asks again and gets a denial.
            Host.GrantPermissions = false;
            Host.Start("NonPictureinPictureActivity", extras);
            Run("tap chromeCast");
            Assert.Equal("The camera is needed to scan the code shown on the other screen. Allow it in Settings.", ((Android.App.AlertDialog)Host.TopDialog).Message);
            Run("button negative");
            Run("tap chromeCast");
            Assert.Contains(Android.Manifest.Permission.Camera, Host.Denied);
            Assert.NotNull(Host.TopDialog);

            Host.Reset();
            // The modal stack belongs to the Forms application and lasts across tests, so the
            // count is taken before and compared after.
            var pages = Pages.Count;
            Host.Start("NonPictureinPictureActivity", extras);
            Run("tap chromeCast");
            // Opening the scanner closes the player.
            Assert.Null(Host.Current);
            Assert.Equal(pages + 1, Pages.Count);
            Assert.Equal(("WebAccessScannerPage", "Watch on another screen"), (Pages.Last().GetType().Name, Pages.Last().Title));
            // Expects the scanner to be bound to event 501 and code NORDIC30, with the watch-live
            // module, back button overridden and right button -1.
            Assert.Equal((501, "NORDIC30", "EventWatchLive", true, -1), (Scanner.EventId, Scanner.EventCode, Scanner.WebAccessModule, Scanner.OverrideBackButton, Scanner.OverrideRightButton));

            Host.Start("NonPictureinPictureActivity", extras);
            Run("tap chromeCast");
            // A second cast pushes another scanner on top of the first instead of reusing it.
            Assert.Equal(pages + 2, Pages.Count);
        }

        [Fact]
        public void VideoFitsTheScreenOnPrepareAndOnRotation()
        {
            Host.Start("NonPictureinPictureActivity", new Dictionary<string, string> { ["videoUrl"] = "https://media.example.com/a.mp4" });
            Run("rotate landscape");
            Assert.EndsWith("size=1920x1080", Video);
            Run("rotate portrait");
            Assert.EndsWith("size=1080x607", Video);

            // Set before Start so the new video is prepared with this size; the expected 807x2154
            // is taller than wide, in the 600x1600 shape.
            Host.VideoSize = (600, 1600);
            Host.Start("NonPictureinPictureActivity", new Dictionary<string, string> { ["videoUrl"] = "https://media.example.com/b.mp4" });
            Assert.EndsWith("size=807x2154", Video);
        }

        [Fact]
        public void LiveStreamPlaysTheStoredStreamShrinksOnSwipeAndClosesOnTheKillBroadcast()
        {
            StoreStream(webAccess: false);
            Host.Start("PictureinPictureActivity", new Dictionary<string, string> { ["ProgramItemId"] = "101" });
            Assert.Equal(Stream + " playing size=1080x607", Video);
            Assert.Null(Find<TextView>("mTxtChromeCast"));

            // A touch on the root hides the play control before the swipe.
            Run("touch rootConstraintLayout");
            Assert.Null(Find<TextView>("play_pauseControl"));
            // Swiping down enters picture-in-picture, hides the pip and close controls, and does
            // not yet report the stream as stopped.
            Run("swipe rootConstraintLayout down");
            Assert.True(Host.Current.IsInPictureInPictureMode);
            Assert.True(Utils.isinpicturemode);
            Assert.Null(Find<TextView>("pip"));
            Assert.Null(Find<TextView>("txtVideoClose"));
            Assert.Empty(stopped);
            // Expanding brings back the pip control, but the cast icon stays hidden because this
            // stream was stored without web access.
            Run("pip expand");
            Assert.NotNull(Find<TextView>("pip"));
            Assert.Null(Find<TextView>("mTxtChromeCast"));

            // The kill broadcast closes the activity, clears the picture flag and reports the
            // program item once.
            Run("broadcast com.renledexevent.killpip");
            Assert.Null(Host.Current);
            Assert.False(Utils.isinpicturemode);
            Assert.Equal(new[] { "101" }, stopped);
        }

        [Fact]
        public void PausedLiveStreamPlaysOnOrTakesTheMeetingLinkOfANewRequest()
        {
            StoreStream(webAccess: false);
            Host.Start("PictureinPictureActivity", new Dictionary<string, string> { ["ProgramItemId"] = "101" });
            // Pause, then play resumes the stored stream at once.
            Run("tap play_pauseControl");
            Assert.StartsWith(Stream + " playing", TapAndLook("play_pauseControl"));

            Run("tap play_pauseControl");
            // A SingleTop request reaches the running paused activity, which switches to the
            // meeting link and plays it.
            var request = new Android.Content.Intent(Host.Current, typeof(PictureinPictureActivity)).PutExtra("virtualmeetinglink", "https://meet.example.com/live/42").SetFlags(Android.Content.ActivityFlags.SingleTop);
            Host.OnUi(() => Host.Current.StartActivity(request));
            Assert.StartsWith("https://meet.example.com/live/42 playing", Video);
        }

        [Fact]
        public void LiveStreamLeavesToPictureInPictureOnlyWhenTheDeviceAllowsIt()
        {
            // With web access stored, the cast icon is shown, hidden only while in
            // picture-in-picture.
            StoreStream(webAccess: true);
            Host.Start("PictureinPictureActivity", new Dictionary<string, string> { ["ProgramItemId"] = "102" });
            Assert.NotNull(Find<TextView>("mTxtChromeCast"));
            Run("home");
            Assert.True(Host.Current.IsInPictureInPictureMode);
            Assert.Null(Find<TextView>("mTxtChromeCast"));
            Run("pip expand");
            Assert.NotNull(Find<TextView>("mTxtChromeCast"));
            Assert.False(Utils.isinpicturemode);

            // Casting opens the scanner titled for web watching and reports item 102 as stopped.
            Run("tap mTxtChromeCast");
            Assert.Equal(("EventWatchLive", "NORDIC30", "Watch on the web"), (Scanner.WebAccessModule, Scanner.EventCode, Scanner.Title));
            Assert.Equal(new[] { "102" }, stopped);

            // With picture-in-picture refused, Back shows a toast, closes the activity and reports
            // item 103.
            Run("pip deny");
            Host.Start("PictureinPictureActivity", new Dictionary<string, string> { ["ProgramItemId"] = "103" });
            Assert.Contains("toast: \"Please enable Picture mode from app settings\"", Run("back"));
            Assert.Null(Host.Current);
            Assert.Equal(new[] { "102", "103" }, stopped);
        }

        [Fact]
        public void MeetingHelperShowsTheOverlayAndHandsTheMeetingToItsApp()
        {
            Host.Start("VirtualMeetingHelperActivity", new Dictionary<string, string> { ["MeetingUrl"] = "https://zoom.example.com/j/123", ["MeetingType"] = "Zoom", ["MeetingCode"] = "123 456" });
            Assert.Equal("Zoom", Find<TextView>("meetingTypeText").Text);
            Assert.Equal("Meeting code: 123 456", Find<TextView>("meetingCodeText").Text);
            Assert.Null(Find<Button>("hostMeetingButton"));
            // Joining hands a VIEW intent for the meeting URL to another app and closes the helper
            // without a dialog.
            Run("tap joinMeetingButton");
            Assert.Equal("android.intent.action.VIEW data=https://zoom.example.com/j/123", Host.HandedIntents.Single().ToString());
            Assert.Null(Host.Current);
            Assert.Null(Host.TopDialog);

            // With no meeting URL, start still shows no dialog.
            Host.Start("VirtualMeetingHelperActivity", new Dictionary<string, string> { ["MeetingType"] = "zoom" });
            Assert.Null(Host.TopDialog);
        }

        /// <summary>
        /// The expected names show mixed-case and lower-case type names both matching, and an
        /// unknown type falling back to "Virtual meeting".
        /// </summary>
        [Theory]
        [InlineData("MicrosoftTeams", "Microsoft Teams")]
        [InlineData("GOTOMEETING", "GoToMeeting")]
        [InlineData("gotowebinar", "GoToWebinar")]
        [InlineData("webex", "Virtual meeting")]
        public void MeetingTypeNamesMapToTheirKindAndUnknownToOthers(string type, string shown)
        {
            Host.Start("VirtualMeetingHelperActivity", new Dictionary<string, string> { ["MeetingUrl"] = "https://meet.example.com/1", ["MeetingType"] = type });
            Assert.Equal(shown, Find<TextView>("meetingTypeText").Text);
        }

        [Fact]
        public void MeetingScannerOpensAfterTheCameraIsGrantedElseToasts()
        {
            var extras = new Dictionary<string, string> { ["MeetingUrl"] = "https://meet.example.com/1", ["MeetingType"] = "zoom", ["GlobleEventId"] = "501", ["GlobleEventcode"] = "NORDIC30" };
            Host.GrantPermissions = false;
            Host.Start("VirtualMeetingHelperActivity", extras);
            // Without the camera, scanning only toasts and the helper stays open.
            Assert.Contains("toast: \"Permission is required to use this feature\"", Run("tap scanMeetingButton"));
            Assert.NotNull(Host.Current);

            Host.Reset();
            Host.Start("VirtualMeetingHelperActivity", extras);
            // Once granted, the helper closes and a scanner titled "Scan code" opens with the
            // event id and code taken from the extras.
            Run("tap scanMeetingButton");
            Assert.Null(Host.Current);
            Assert.Null(Host.TopDialog);
            Assert.Equal((501, "NORDIC30", "EventWatchLive", "Scan code"), (Scanner.EventId, Scanner.EventCode, Scanner.WebAccessModule, Pages.Last().Title));
        }
    }
}
