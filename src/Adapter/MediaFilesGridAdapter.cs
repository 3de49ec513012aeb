/*
 * Adapts two parallel lists, titles and thumbnail URLs, into grid cells. A cell is inflated only
 * when the grid passes no recycled one to reuse, and each thumbnail loads through Glide with a
 * placeholder shown until it arrives.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using Bumptech.Glide;

namespace EventApp.Adapter
{
    /// <summary>
    /// The media grid of an information item: each cell shows a thumbnail and its title.
    /// </summary>
    public class MediaFilesGridAdapter : BaseAdapter
    {
        private readonly Context context;
        private readonly List<string> titles;
        private readonly List<string> thumbUrls;

        public MediaFilesGridAdapter(Context context, List<string> titles, List<string> thumbUrls)
        {
            this.context = context;
            this.titles = titles;
            this.thumbUrls = thumbUrls;
        }

        /// <summary>
        /// The cell count follows the thumbnail list, so titles must hold at least as many entries,
        /// or GetView indexes past its end.
        /// </summary>
        public override int Count => thumbUrls.Count;

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A recycled cell is reused as is; its title and image are both set again below, so
            // nothing from its previous position stays.
            var view = convertView ?? LayoutInflater.From(context).Inflate(Resource.Layout.media_grid_item, parent, false);
            var title = view.FindViewById<TextView>(Resource.Id.txtMediaTitle);
            title.Text = titles[position];
            title.SetTypeface(FontFactory.GetFontRegular(context), Android.Graphics.TypefaceStyle.Normal);
            Glide.With(context).Load(thumbUrls[position]).Placeholder(Resource.Drawable.placeholder).Into(view.FindViewById<ImageView>(Resource.Id.imgMedia));
            return view;
        }
    }
}
