/*
 * Draws one cell per linked participant from a list of view models. Each cell shows the trimmed
 * full name in bold and shows the company-and-title line only when it is non-empty. It then shows
 * either a circular picture loaded through Glide or, when there is no icon URL, the upper-cased
 * initials instead.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using Bumptech.Glide;
using EventApp.Models;
using Refractored.Controls;

namespace EventApp.Adapter
{
    /// <summary>
    /// The participants linked to an information item: picture (initials without one), name, and
    /// title and company.
    /// </summary>
    public class ParticipantGridViewAdapter : BaseAdapter
    {
        private readonly Context context;
        private readonly List<LinkedParticipantViewModel> participants;

        public ParticipantGridViewAdapter(Context context, List<LinkedParticipantViewModel> participants)
        {
            this.context = context;
            this.participants = participants;
        }

        public override int Count => participants.Count;

        public override long GetItemId(int position)
        {
            // Unlike the other adapters, the item id is the participant's id rather than the
            // position.
            return participants[position].ParticipantId;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var participant = participants[position];
            var view = convertView ?? LayoutInflater.From(context).Inflate(Resource.Layout.linked_participant_item, parent, false);
            var name = view.FindViewById<TextView>(Resource.Id.txtParticipantName);
            // Joining and then trimming means a missing first or last name leaves no stray space;
            // with both missing the name is blank.
            name.Text = (participant.FirstName + " " + participant.LastName).Trim();
            name.SetTypeface(FontFactory.GetFontBold(context), Android.Graphics.TypefaceStyle.Normal);
            var companyAndTitle = view.FindViewById<TextView>(Resource.Id.txtParticipantCompany);
            companyAndTitle.Text = participant.CompanyAndTitle;
            companyAndTitle.Visibility = string.IsNullOrEmpty(participant.CompanyAndTitle) ? ViewStates.Gone : ViewStates.Visible;

            var picture = view.FindViewById<CircleImageView>(Resource.Id.imgParticipant);
            var initials = view.FindViewById<TextView>(Resource.Id.txtParticipantInitials);
            if (string.IsNullOrEmpty(participant.IconUrl))
            {
                picture.Visibility = ViewStates.Gone;
                initials.Visibility = ViewStates.Visible;
                // Example: FirstName "ada" with an empty LastName gives "A"; both empty gives an
                // empty initials text.
                initials.Text = Initial(participant.FirstName) + Initial(participant.LastName);
            }
            else
            {
                initials.Visibility = ViewStates.Gone;
                picture.Visibility = ViewStates.Visible;
                Glide.With(context).Load(participant.IconUrl).Placeholder(Resource.Drawable.user_image).Into(picture);
            }
            return view;
        }

        private static string Initial(string name)
        {
            // Null or empty names add nothing; otherwise only the first character is kept,
            // upper-cased in the current culture.
            return string.IsNullOrEmpty(name) ? string.Empty : name.Substring(0, 1).ToUpper();
        }
    }
}
