/*
 * Shows a dialog built entirely from values given to the constructor, and ends the host activity
 * whenever the dialog ends. The join and host buttons start the meeting and then run Close, the
 * close button runs Close directly, and a cancel finishes the activity through OnCancel. Scanning
 * opens the Forms scanner page only when the camera permission is already granted. Otherwise it
 * only requests the permission and leaves the dialog open. Intents, permission checks, page
 * navigation and finishing all go through the activity passed to the constructor.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.App;
using AndroidX.Fragment.App;
using RenleDex.Forms.Models;
using RenleDex.Forms.PageModels;
using RenleDex.Forms.Pages;

namespace EventApp
{
    /// <summary>
    /// The meeting dialog of VirtualMeetingHelperActivity: the meeting kind and code, a join button that
    /// hands the meeting URL to the meeting app (and a host button for the admin URL), and the web
    /// access scanner; a camera permission request goes to the activity under SCANNER_REQUEST.
    /// </summary>
    public class VirtualMeetingOverlayFragment : DialogFragment
    {
        /// <summary>
        /// Request code of the camera permission request. ActivityCompat delivers the result to the
        /// activity's OnRequestPermissionsResult with this code.
        /// </summary>
        const int SCANNER_REQUEST = 7;
        readonly int eventId;
        /// <summary>
        /// Used only as the inflate root for layout parameters. Because attachToRoot is false, the
        /// view is not added to it.
        /// </summary>
        readonly FrameLayout container;
        readonly string meetingUrl;
        readonly VirtualMeetingType meetingType;
        readonly string meetingCode;
        readonly string adminUrl;
        readonly Activity activity;
        readonly string eventCode;

        /// <summary>
        /// meetingCode and adminUrl may be null or empty. Each then hides its own row or button
        /// instead of failing.
        /// </summary>
        public VirtualMeetingOverlayFragment(int eventId, FrameLayout container, string meetingUrl, VirtualMeetingType meetingType, string meetingCode, string adminUrl, Activity activity, string eventCode)
        {
            this.eventId = eventId;
            this.container = container;
            this.meetingUrl = meetingUrl;
            this.meetingType = meetingType;
            this.meetingCode = meetingCode;
            this.adminUrl = adminUrl;
            this.activity = activity;
            this.eventCode = eventCode;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup parent, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.virtual_meeting_overlay, container, false);
            // GetMeetingTypeName gives a string resource id, which GetString turns into text. For
            // example, Zoom gives the text of meeting_overlay_zoom.
            view.FindViewById<TextView>(Resource.Id.meetingTypeText).Text = GetString(GetMeetingTypeName(meetingType));

            TextView codeText = view.FindViewById<TextView>(Resource.Id.meetingCodeText);
            // A null or empty code hides the code line. Otherwise the code is formatted into the
            // meeting_overlay_code string.
            if (string.IsNullOrEmpty(meetingCode))
                codeText.Visibility = ViewStates.Gone;
            else
                codeText.Text = Resources.GetString(Resource.String.meeting_overlay_code, meetingCode);

            view.FindViewById<Button>(Resource.Id.joinMeetingButton).Click += (s, e) => OpenMeeting(meetingUrl);
            Button hostButton = view.FindViewById<Button>(Resource.Id.hostMeetingButton);
            // The host button is shown and wired only when an admin URL is set. Without one, it
            // keeps whatever visibility the layout gives it.
            if (!string.IsNullOrEmpty(adminUrl))
            {
                hostButton.Visibility = ViewStates.Visible;
                hostButton.Click += (s, e) => OpenMeeting(adminUrl);
            }
            view.FindViewById<Button>(Resource.Id.scanMeetingButton).Click += (s, e) => OpenScanner();
            view.FindViewById<Button>(Resource.Id.closeMeetingOverlay).Click += (s, e) => Close();
            return view;
        }

        /// <summary>
        /// Cancelling by back press or by tapping outside skips Close, so the activity is finished
        /// here as well. Ending the dialog either way therefore ends the activity too.
        /// </summary>
        public override void OnCancel(IDialogInterface dialog)
        {
            base.OnCancel(dialog);
            activity.Finish();
        }

        /// <summary>
        /// Any meeting type not listed falls back to meeting_overlay_others.
        /// </summary>
        static int GetMeetingTypeName(VirtualMeetingType type)
        {
            switch (type)
            {
                case VirtualMeetingType.MicrosoftTeams: return Resource.String.meeting_overlay_teams;
                case VirtualMeetingType.Zoom: return Resource.String.meeting_overlay_zoom;
                case VirtualMeetingType.GoToMeeting: return Resource.String.meeting_overlay_gotomeeting;
                case VirtualMeetingType.GoToWebinar: return Resource.String.meeting_overlay_gotowebinar;
                default: return Resource.String.meeting_overlay_others;
            }
        }

        /// <summary>The meeting opens in the provider's app or the browser.</summary>
        void OpenMeeting(string url)
        {
            // ActionView lets Android choose the app or browser that handles the URL. If no app
            // can handle it, StartActivity throws before Close runs.
            activity.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(url)));
            // Closing after the hand-off ends both the overlay and its activity once the meeting
            // app has been started.
            Close();
        }

        void OpenScanner()
        {
            // Without the camera permission, only the request is made and this call returns. The
            // scanner does not open and the dialog stays up.
            if (activity.CheckCallingOrSelfPermission(Manifest.Permission.Camera) != Permission.Granted)
            {
                ActivityCompat.RequestPermissions(activity, new[] { Manifest.Permission.Camera }, SCANNER_REQUEST);
                return;
            }
            // The dialog and activity are closed before the scanner page is pushed. That page is
            // pushed modally through the current Xamarin.Forms application, not through this
            // fragment's views.
            Close();
            // A null eventCode is passed as an empty string. The page title reuses the venue-map
            // scan button text.
            Util.NavigateAndroid<WebAccessScannerPage>(activity, new WebAccessPageModel { EntityId = 0, EventId = eventId, EventCode = eventCode ?? "", WebAccessModule = "EventWatchLive", Title = GetString(Resource.String.venue_maps_scan_btn), OverrideBackButton = true, OverrideRightButton = -1 });
        }

        void Close()
        {
            // Dismiss closes the dialog and removes the fragment, and finishing the activity
            // afterwards ends the screen this dialog was shown over.
            Dismiss();
            activity.Finish();
        }
    }
}
