/*
 * Shows VirtualMeetingOverlayFragment as a dialog for one meeting. OnCreate reads the meeting URL,
 * type, admin URL, code, event id and event code from Intent extras. It maps the lowercased type
 * string to VirtualMeetingType, and shows the dialog only when a URL was given. The activity also
 * receives the permission result for its scanner request code. When every permission is granted,
 * it finishes and opens WebAccessScannerPage for the event; otherwise it shows a toast.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.Fragment.App;
using EventApp.Models;
using RenleDex.Forms.Models;
using RenleDex.Forms.PageModels;
using RenleDex.Forms.Pages;
using System;

namespace EventApp
{
    /// <summary>
    /// Exported = false keeps other apps from starting this activity. It is fixed to portrait and
    /// has an empty label.
    /// </summary>
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/dialogFragmentStyle", Exported = false)]


    public class VirtualMeetingHelperActivity : FragmentActivity

    {
        #region Fields
        FrameLayout virtualMeetingfragment;
        VirtualMeetingType virtualMeetingType;
        /// <summary>
        /// Must equal the request code used when the permissions are requested. A result with any
        /// other code falls through to the base handler.
        /// </summary>
        private const int SCANNER_REQUEST = 7;
        int GlobleEventId;
        string privateEventCode;

         #endregion

        #region Overrides
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.VirtualMeetingHelperActivity);
            virtualMeetingfragment = FindViewById<FrameLayout>(Resource.Id.virtual_meeting_fragment);
            string MeetingUrl = Intent.GetStringExtra("MeetingUrl");
            string MeetingType = Intent.GetStringExtra("MeetingType");
            string MeetingUrlAdmin = Intent.GetStringExtra("MeetingUrlAdmin");
            string MeetingCode = Intent.GetStringExtra("MeetingCode");
            // Becomes -1 when the Intent has no GlobleEventId extra.
            GlobleEventId = Intent.GetIntExtra("GlobleEventId", -1);
            privateEventCode = Intent.GetStringExtra("GlobleEventcode");
            // Lowercasing makes the match below ignore case, so "Zoom" and "ZOOM" both map to
            // VirtualMeetingType.Zoom. Any string not listed maps to Others.
            MeetingType = MeetingType.ToLower();
            // check for meeting type from web response. Change the enum type on basis of string coming from web response
            switch (MeetingType)
            {
                case "microsoftteams":
                    virtualMeetingType = VirtualMeetingType.MicrosoftTeams;
                    break;
                case "zoom":
                    virtualMeetingType = VirtualMeetingType.Zoom;
                    break;
                case "gotomeeting":
                    virtualMeetingType = VirtualMeetingType.GoToMeeting;
                    break;
                case "gotowebinar":
                    virtualMeetingType = VirtualMeetingType.GoToWebinar;
                    break;
                default:
                    virtualMeetingType = VirtualMeetingType.Others;
                    break;
            }

            // With a null or empty URL, no dialog is shown and only the activity's layout appears.
            if (!string.IsNullOrEmpty(MeetingUrl))
            {
                // The fragment receives this activity, the host FrameLayout, the event id and the
                // event code, along with the meeting data.
                DialogFragment dialog = new VirtualMeetingOverlayFragment(GlobleEventId, virtualMeetingfragment, MeetingUrl, virtualMeetingType, MeetingCode, MeetingUrlAdmin, this, privateEventCode);
                dialog.SetStyle((int)DialogFragmentStyle.Normal, Resource.Style.DialogFragmentStyle);
                dialog.Show(SupportFragmentManager, "mydialog");

                
            }
        }

        #endregion

       

        // handle requested permissions
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            if (requestCode == SCANNER_REQUEST)
            {
                bool isGranted = true;
                // Any single denied permission sets isGranted to false.
                foreach (Permission perm in grantResults)
                {

                    if (perm == Permission.Denied)
                    {
                        isGranted = false;
                    }

                }
                if (isGranted)
                {
                    // Finish only schedules the activity to close, so the navigation below still
                    // runs.
                    Finish();

                    // Open scanner for scannig QR Code
                    if (string.IsNullOrEmpty(privateEventCode))
                    {
                        Util.NavigateAndroid<WebAccessScannerPage>(this, new WebAccessPageModel { EntityId = 0, EventId = GlobleEventId, EventCode = "", WebAccessModule = "EventWatchLive", Title = Resources.GetString(Resource.String.venue_maps_scan_btn), OverrideBackButton = true, OverrideRightButton = -1 });
                    }
                    else
                    {
                        Util.NavigateAndroid<WebAccessScannerPage>(this, new WebAccessPageModel { EntityId = 0, EventId = GlobleEventId, EventCode = privateEventCode, WebAccessModule = "EventWatchLive", Title = Resources.GetString(Resource.String.venue_maps_scan_btn), OverrideBackButton = true, OverrideRightButton = -1 });
                    }

                }
                else
                {
                    Toast.MakeText(this, Resources.GetString(Resource.String.app_permission_toast_message), ToastLength.Short).Show();
                }
                // Returning here keeps the base handler from also receiving the scanner request's
                // result.
                return;
            }

            // Results for any other request code go to the base implementation.
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
