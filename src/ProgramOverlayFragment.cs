/*
 * A dialog offering the event's time zone or the device's, with a check icon beside the one in
 * use. Tapping either choice sets the shared flag, dismisses the dialog and then calls the
 * listener. Because of that order, the listener already sees the new flag when it redraws the
 * programme.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Fragment.App;

namespace EventApp
{
    /// <summary>
    /// The time-zone picker under the programme's time-zone bar: the event's zone or the device's. The
    /// choice is kept in Utils.ShowProgramsInLocalTimeZone and told to the listener.
    /// </summary>
    public class ProgramOverlayFragment : DialogFragment
    {
        readonly Context context;
        readonly ITimeZoneSelection timeZoneSelection;
        readonly int eventId;

        public ProgramOverlayFragment()
        {
        }

        public ProgramOverlayFragment(Context context, ConstraintLayout timeZoneBar, FrameLayout container, ITimeZoneSelection timeZoneSelection, int eventId)
        {
            this.context = context;
            this.timeZoneSelection = timeZoneSelection;
            this.eventId = eventId;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.programtimezoneoverlay, container, false);
            var eventDetails = SQLClient.getInstance().GetItemFromMenuEventList(eventId);
            var txtEventTimeZone = view.FindViewById<TextView>(Resource.Id.txtEventTimeZone);
            var txtLocalTimeZone = view.FindViewById<TextView>(Resource.Id.txtLocalTimeZone);
            txtEventTimeZone.Text = Resources.GetString(Resource.String.EventTimeZone) + " " + eventDetails?.TimeZoneIanaDisplayName;
            // Underscores in the device zone id become spaces, so "America/New_York" reads
            // "America/New York".
            txtLocalTimeZone.Text = Resources.GetString(Resource.String.DeviceTimeZone) + " " + TimeZoneInfo.Local.Id.Replace('_', ' ');
            // Only the check beside the zone currently in use is made visible.
            var checkIcon = Utils.ShowProgramsInLocalTimeZone ? view.FindViewById<TextView>(Resource.Id.localTimeZoneCheck) : view.FindViewById<TextView>(Resource.Id.eventTimeZoneCheck);
            // This glyph is drawn with the FontAwesome typeface set on the next line.
            checkIcon.Text = "\uF00C";
            checkIcon.SetTypeface(FontFactory.GetFontAwesome(context), Android.Graphics.TypefaceStyle.Normal);
            checkIcon.Visibility = ViewStates.Visible;
            txtEventTimeZone.Click += (sender, e) =>
            {
                // The flag is set before the listener runs, so the listener's redraw uses the new
                // choice.
                Utils.ShowProgramsInLocalTimeZone = false;
                Dismiss();
                timeZoneSelection.onSelectedEventTimeZone();
            };
            txtLocalTimeZone.Click += (sender, e) =>
            {
                Utils.ShowProgramsInLocalTimeZone = true;
                Dismiss();
                timeZoneSelection.onSelectedLocalTimeZone();
            };
            return view;
        }
    }
}
