/*
 * Shows one participant's details. Once the view is built, the fragment reads the current app and
 * event ids from secure storage and looks the participant up in the local database. If the
 * participant is missing, it fetches the event's participants from the server and looks again. The
 * views are filled only when the participant is found and the fragment is still attached. Each
 * text field is hidden when its text is blank.
 */
using System;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using EventApp.Core.HelperClasses.APICalls;
using EventApp.HelperClasses;
using EventApp.Models;
using Square.Picasso;

namespace EventApp
{
    /// <summary>
    /// One participant's page: picture, name, title and company, phone, e-mail and note. The event's
    /// participants are fetched first when the participant is not stored.
    /// </summary>
    public class ParticipantFragment : Fragment
    {
        /// <summary>
        /// Kept as a string and converted with Convert.ToInt32 at each lookup, so a non-numeric id
        /// throws there.
        /// </summary>
        readonly string participantId;
        ImageView imgParticipant;
        TextView txtParticipantName, txtParticipantTitle, txtParticipantPhone, txtParticipantEmail, txtParticipantNote;

        public ParticipantFragment(string participantId)
        {
            this.participantId = participantId;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.participant_fragment, container, false);
            imgParticipant = view.FindViewById<ImageView>(Resource.Id.imgParticipant);
            txtParticipantName = view.FindViewById<TextView>(Resource.Id.txtParticipantName);
            txtParticipantTitle = view.FindViewById<TextView>(Resource.Id.txtParticipantTitle);
            txtParticipantPhone = view.FindViewById<TextView>(Resource.Id.txtParticipantPhone);
            txtParticipantEmail = view.FindViewById<TextView>(Resource.Id.txtParticipantEmail);
            txtParticipantNote = view.FindViewById<TextView>(Resource.Id.txtParticipantNote);
            txtParticipantName.SetTypeface(FontFactory.GetFontBold(Activity), TypefaceStyle.Normal);
            txtParticipantTitle.SetTypeface(FontFactory.GetFontMedium(Activity), TypefaceStyle.Normal);
            // Runs without being awaited: the view is returned at once and filled in when the
            // lookup finishes.
            LoadParticipant();
            return view;
        }

        async void LoadParticipant()
        {
            var storage = AndroidSecureStorage.GetInstance();
            int appId = await storage.GetCurrentAppId();
            // The event id is stored as a string under the app-scoped key GlobalEventId, and is
            // parsed here.
            int eventId = Convert.ToInt32(await storage.GetString(AndroidSecureStorage.GetFormattedAppString(appId, "GlobalEventId")));
            var participant = SQLClient.getInstance().GetItemFromParticipantList(Convert.ToInt32(participantId), eventId);
            if (participant == null)
            {
                var authToken = await storage.GetString(AndroidSecureStorage.GetFormattedAppString(appId, "AuthToken"));
                // Refreshes the event's whole participant list, so the second lookup can read from
                // it.
                await APIClient.getInstance().GetParticipants(authToken, eventId);
                participant = SQLClient.getInstance().GetItemFromParticipantList(Convert.ToInt32(participantId), eventId);
            }
            // Activity is null if the fragment was detached during the awaits. In that case
            // nothing is drawn, and the same happens when the participant is still unknown.
            if (participant == null || Activity == null)
            {
                return;
            }
            Picasso.With(Activity).Load(participant.IconUrl).Placeholder(Resource.Drawable.placeholder).Into(imgParticipant);
            txtParticipantName.Text = participant.FirstName + " " + participant.LastName;
            // Example: Title "Director" with Company "North Office" gives "Director, North
            // Office". A blank company leaves just "Director".
            ShowField(txtParticipantTitle, string.IsNullOrWhiteSpace(participant.Company) ? participant.Title : participant.Title + ", " + participant.Company);
            ShowField(txtParticipantPhone, participant.Phone);
            ShowField(txtParticipantEmail, participant.Email);
            // Note wins when it has text; otherwise Notes is used. The row is hidden if both are
            // blank.
            ShowField(txtParticipantNote, string.IsNullOrWhiteSpace(participant.Note) ? participant.Notes : participant.Note);
        }

        /// <summary>
        /// Sets visibility both ways: Gone for null, empty or whitespace text, and Visible
        /// otherwise.
        /// </summary>
        static void ShowField(TextView view, string text)
        {
            view.Text = text;
            view.Visibility = string.IsNullOrWhiteSpace(text) ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}
