/*
 * Shows one session's details and lets its favourite state be read and toggled. OnCreateView looks
 * the session up by the id it was given and, when the device zone is chosen, converts the times
 * using the event's IANA zone. It then fills in the title, date, time, track and description.
 * IsProgramFavourite and ChangeMyProgram read the stored session again, so they do not depend on
 * the view. ChangeMyProgram first updates the local flag and the reminder, then posts the user
 * state to the server only when a network is connected.
 */
using System;
using Android.App;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;
using EventApp.Core.HelperClasses;
using EventApp.Core.HelperClasses.APICalls;
using EventApp.Core.HelperClasses.UserStateAPI;
using EventApp.HelperClasses;
using UserStateManagement.Standard.Helpers;
using UserStateManagement.Standard.Model;

namespace EventApp
{
    /// <summary>
    /// One session's details: title, date and time, track and description. Its favourite state is read from
    /// the stored session, so it can be asked and changed before the page is shown.
    /// </summary>
    public class ProgramFragment : AndroidX.Fragment.App.Fragment
    {
        readonly string programId;

        /// <summary>
        /// Leaves programId null; Convert.ToInt32(null) returns 0, so later lookups ask for id 0.
        /// </summary>
        public ProgramFragment()
        {
        }

        public ProgramFragment(string programId)
        {
            this.programId = programId;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.programdetailsfragment, container, false);
            var program = SQLClient.getInstance().GetItemFromProgramList(Convert.ToInt32(programId));
            // An unknown id leaves the inflated layout empty rather than failing.
            if (program == null)
                return view;
            DateTime startDate = program.StartDate, endDate = program.EndDate;
            // Applies when the time-zone picker chose the device's zone. A missing menu event
            // passes null as the zone name.
            if (Utils.ShowProgramsInLocalTimeZone)
            {
                var ianaName = SQLClient.getInstance().GetItemFromMenuEventList(program.eventId)?.TimeZoneIanaName;
                startDate = TimeZoneHelper.GetLocalDateTime(startDate, ianaName);
                endDate = TimeZoneHelper.GetLocalDateTime(endDate, ianaName);
            }
            var txtTitle = view.FindViewById<TextView>(Resource.Id.txtProgramTitle);
            txtTitle.Text = program.Title;
            txtTitle.SetTypeface(FontFactory.GetFontBold(Activity), Android.Graphics.TypefaceStyle.Normal);
            view.FindViewById<TextView>(Resource.Id.txtProgramDate).Text = DateTimeStandardFormatsHelper.Instance.GetProgramDetailStartDateTime(startDate);
            // The start is passed along with the end, and HideEndTimeDuration goes to the helper
            // unchanged.
            view.FindViewById<TextView>(Resource.Id.txtProgramTime).Text = DateTimeStandardFormatsHelper.Instance.GetProgramDetailEndDateTime(startDate, endDate, program.HideEndTimeDuration);
            var txtTrack = view.FindViewById<TextView>(Resource.Id.txtProgramTrack);
            txtTrack.Text = program.Track;
            // A session with no track hides the track line.
            txtTrack.Visibility = string.IsNullOrEmpty(program.Track) ? ViewStates.Gone : ViewStates.Visible;
            view.FindViewById<TextView>(Resource.Id.txtProgramDescription).Text = program.Description;
            return view;
        }

        public bool IsProgramFavourite()
        {
            var program = SQLClient.getInstance().GetItemFromProgramList(Convert.ToInt32(programId));
            // Any non-zero MyProgram counts as a favourite; a session that is not found is not
            // one.
            return program != null && program.MyProgram != 0;
        }

        /// <summary>
        /// Toggles the favourite from the given state, as the list's star does: the stored flag, the
        /// reminder, and the user state posted to the server when online.
        /// </summary>
        public void ChangeMyProgram(bool isFavourite, Activity activity)
        {
            var program = SQLClient.getInstance().GetItemFromProgramList(Convert.ToInt32(programId));
            if (program == null)
                return;
            // isFavourite is the state before the toggle. false stores 1 and sets a reminder at
            // the session's start; true cancels the reminder and stores 0.
            if (!isFavourite)
            {
                SQLClient.getInstance().SetMyProgram(program.programItemId, 1, program.eventId);
                // The reminder is keyed by programItemId, and the cancel in the other branch uses
                // the same key.
                RemindersHelperClass.AddReminder(activity, program.programItemId, program.StartDate, program.Title, program.programItemId, "MyProgramReminder");
                Util.AnnounceTheEvent(activity, activity.Resources.GetString(Resource.String.str_screanReaderSaveFavorite));
            }
            else
            {
                RemindersHelperClass.CancelReminder(activity, program.programItemId);
                SQLClient.getInstance().SetMyProgram(program.programItemId, 0, program.eventId);
                Util.AnnounceTheEvent(activity, activity.Resources.GetString(Resource.String.str_screanReaderUnSaveFavorite));
            }
            // The local changes above happen even offline; only the server post needs a
            // connection.
            var connectivityManager = (ConnectivityManager)activity.GetSystemService(Android.Content.Context.ConnectivityService);
            if (connectivityManager.ActiveNetworkInfo != null && connectivityManager.ActiveNetworkInfo.IsConnected)
            {
                var storage = AndroidSecureStorage.GetInstance();
                // .Result blocks the calling thread until secure storage answers.
                int appId = storage.GetCurrentAppId().Result;
                var authToken = storage.GetString(AndroidSecureStorage.GetFormattedAppString(appId, "AuthToken")).Result;
                // Posts the event's user state from the local user-state database, using the
                // stored auth token.
                new StateManager(new StateManagerParams(new UserStateLocalDB(), APIClient.UserStateUrl, "YOUR_USER_STATE_ACCESS_KEY"))
                    .PostStateEntityToServer(authToken, program.eventId);
            }
        }
    }
}
