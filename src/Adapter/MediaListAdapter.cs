/*
 * Turns parallel per-session lists into rows of the linked-session list. Count follows titles, and
 * every other list is read at the same position, so each must be at least that long. For each row,
 * GetView sets the bold title and, when sessions show in local time, converts start and end
 * through TimeZoneHelper with the stored event's IANA zone name. It then formats day and time
 * through the shared format helper and shows the image only when its URL is non-empty.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using Bumptech.Glide;
using EventApp.Core.HelperClasses;
using EventApp.HelperClasses;

namespace EventApp.Adapter
{
    /// <summary>
    /// Sessions listed under an information item: image, title, day and time as the programme list
    /// shows them (the end left out where HideEndTimeDuration is set), in the device's time zone when
    /// the programme is shown so.
    /// </summary>
    public class MediaListAdapter : BaseAdapter
    {
        private readonly Context context;
        private readonly List<string> titles;
        private readonly List<string> imageUrls;
        private readonly List<DateTime> startDates;
        private readonly List<DateTime> endDates;
        private readonly string eventId;
        private readonly List<bool> hideEndTimeDuration;
        /// <summary>
        /// When false, the day and time lines are hidden on every row, though their text is still
        /// set.
        /// </summary>
        private readonly bool showTimes;

        public MediaListAdapter(Context context, List<string> titles, List<string> imageUrls, List<DateTime> startDates, List<DateTime> endDates, string eventId, List<bool> hideEndTimeDuration, bool showTimes)
        {
            this.context = context;
            this.titles = titles;
            this.imageUrls = imageUrls;
            this.startDates = startDates;
            this.endDates = endDates;
            this.eventId = eventId;
            this.hideEndTimeDuration = hideEndTimeDuration;
            this.showTimes = showTimes;
        }

        public override int Count => titles.Count;

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? LayoutInflater.From(context).Inflate(Resource.Layout.linked_program_row, parent, false);
            var title = view.FindViewById<TextView>(Resource.Id.txtLinkedProgramTitle);
            var date = view.FindViewById<TextView>(Resource.Id.txtLinkedProgramDate);
            var time = view.FindViewById<TextView>(Resource.Id.txtLinkedProgramTime);
            var image = view.FindViewById<ImageView>(Resource.Id.imgLinkedProgram);
            title.Text = titles[position];
            title.SetTypeface(FontFactory.GetFontBold(context), Android.Graphics.TypefaceStyle.Normal);

            DateTime start = startDates[position], end = endDates[position];
            if (Utils.ShowProgramsInLocalTimeZone)
            {
                // The stored event row is looked up again for every row drawn; a null eventId
                // converts to 0, and with no matching row ianaName is null and is passed on as is.
                var ianaName = SQLClient.getInstance().GetItemFromMenuEventList(Convert.ToInt32(eventId))?.TimeZoneIanaName;
                start = TimeZoneHelper.GetLocalDateTime(start, ianaName);
                end = TimeZoneHelper.GetLocalDateTime(end, ianaName);
            }
            var formats = DateTimeStandardFormatsHelper.Instance;
            date.Text = formats.GetProgramListDateHeader(start);
            // Example: with the flag false the line reads start, " - ", end, each in the list's
            // time format; with it true only the start shows.
            time.Text = formats.GetProgramListTime(start) + (hideEndTimeDuration[position] ? string.Empty : " - " + formats.GetProgramListTime(end));
            date.Visibility = showTimes ? ViewStates.Visible : ViewStates.Gone;
            time.Visibility = showTimes ? ViewStates.Visible : ViewStates.Gone;

            // Rows without an image URL collapse the image view, and the other branch sets it back
            // to visible, since a recycled row may have had it collapsed.
            if (string.IsNullOrEmpty(imageUrls[position]))
            {
                image.Visibility = ViewStates.Gone;
            }
            else
            {
                image.Visibility = ViewStates.Visible;
                Glide.With(context).Load(imageUrls[position]).Placeholder(Resource.Drawable.placeholder).Into(image);
            }
            return view;
        }
    }
}
