/*
 * Holds one information row's title text view, glyph text view and round image. It looks them up
 * by the same three ids that InformationItemViewHolder uses.
 */
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using EventApp.Core.HelperClasses.APICalls;
using Refractored.Controls;

namespace EventApp
{
    class InformationSpeakerItemViewHolder : RecyclerView.ViewHolder
    {
        public TextView InformationTitle { get; set; }
        public TextView txtInformationImage { get; set; }
        public CircleImageView InformationImage { get; set; }



        /// <summary>
        /// Views are found once when the row is inflated. An id absent from the inflated layout
        /// leaves its property null.
        /// </summary>
        public InformationSpeakerItemViewHolder(View itemView) : base(itemView)
        {
            InformationTitle = itemView.FindViewById<TextView>(Resource.Id.textView_information_title);
            InformationImage = itemView.FindViewById<CircleImageView>(Resource.Id.imageView_information);
            txtInformationImage = itemView.FindViewById<TextView>(Resource.Id.txt_information);
        }
    }
}
