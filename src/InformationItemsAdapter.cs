/*
 * Binds a list of information entries to a RecyclerView. Each row shows a title and either a
 * picture that Glide loads or the FontAwesome information glyph on a colored oval. A tap is routed
 * by ContentType. An "ExternalUrl" whose scheme isn't http or https is handed to the system
 * through ACTION_VIEW. Other "ExternalUrl" entries, and "Normal" entries, open
 * InformationDetailsSlideActivity and report a view through AnalyticsClient using the stored auth
 * token. Any other ContentType does nothing when tapped.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using EventApp.Core.HelperClasses.APICalls;
using EventApp.HelperClasses;
using Refractored.Controls;

namespace EventApp
{

    /// <summary>
    /// Holds one row's title, glyph text view and round image, looked up once by id when the row is
    /// inflated.
    /// </summary>
    class InformationItemViewHolder : RecyclerView.ViewHolder
    {
        public TextView InformationTitle { get; set; }
        public TextView txtInformationImage { get; set; }
        public CircleImageView InformationImage { get; set; }



        public InformationItemViewHolder(View itemView) : base(itemView)
        {
            InformationTitle = itemView.FindViewById<TextView>(Resource.Id.textView_information_title);
            InformationImage = itemView.FindViewById<CircleImageView>(Resource.Id.imageView_information);
            txtInformationImage = itemView.FindViewById<TextView>(Resource.Id.txt_information);
        }
    }

    public class InformationItemsAdapter : RecyclerView.Adapter
    {
        private Context context;
        private List<EventApp.InformationBaseClass> listItems;
        /// <summary>
        /// Used only as the token argument to AnalyticsClient.TrackInfoView when an entry opens
        /// in-app.
        /// </summary>
        private string authToken;

        public InformationItemsAdapter(Context context, List<EventApp.InformationBaseClass> listItems , string authToken)
        {
            this.context = context;
            this.listItems = listItems;
            this.authToken = authToken; 
        }

        public override int ItemCount
        {
            get { return listItems.Count; }
        }

        /// <summary>
        /// Builds a new oval background on every bind, with the same color rule as the folder
        /// adapter. The oval is filled with the background color, and if Util.IsColorDark returns
        /// false for that color, the fill and text colors swap.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = (holder as InformationItemViewHolder);

            // set background for empty image
            GradientDrawable gradientDrawable = new GradientDrawable();
            gradientDrawable.SetShape(ShapeType.Oval);
            gradientDrawable.SetCornerRadius(100);
            gradientDrawable.SetColor((int)Color.ParseColor(Utils.topNavBackgroundColor));
            gradientDrawable.SetStroke(1, Color.ParseColor(Utils.topNavBackgroundColor));

            // Sets the title and glyph text, then the fonts. Both helpers skip their work if the
            // holder is not an InformationItemViewHolder.
            SetTextForViews(holder, position);
      
            SetTypeFaceForViews(holder);
           

            viewHolder.txtInformationImage.SetTextColor(EventApp.Util.GetColorEx((Activity)context, Resource.Color.gray_deep));
            viewHolder.txtInformationImage.SetBackgroundColor(Color.ParseColor(Utils.topNavBackgroundColor));
            // This replaces the gray_deep text color set on the line above, so the foreground
            // color is the one that applies unless the swap below happens.
            viewHolder.txtInformationImage.SetTextColor(Color.ParseColor(Utils.topNavForegroundColor));
            if (!EventApp.Util.IsColorDark(Color.ParseColor(Utils.topNavBackgroundColor)))
            {
                gradientDrawable.SetColor((int)Color.ParseColor(Utils.topNavForegroundColor));
                gradientDrawable.SetStroke(1, Color.ParseColor(Utils.topNavForegroundColor));
                viewHolder.txtInformationImage.SetTextColor(Color.ParseColor(Utils.topNavBackgroundColor));
            }
            viewHolder.txtInformationImage.Background = gradientDrawable;



            // check if image exists then set image else text. 
            if (string.IsNullOrEmpty(listItems[position].InformationImage))
            {
                // Invisible, rather than Gone, keeps the hidden view's layout space, so the row
                // keeps the same size whether it shows a glyph or a picture.
                viewHolder.txtInformationImage.Visibility = ViewStates.Visible;
                viewHolder.InformationImage.Visibility = ViewStates.Invisible;
            }
            else
            {
                viewHolder.txtInformationImage.Visibility = ViewStates.Invisible;
                // The placeholder drawable shows while Glide loads, and stays if the load fails.
                Bumptech.Glide.Glide.With(context).Load(listItems[position].InformationImage).Placeholder(Resource.Drawable.Default_Avatar_renleDex).Into(viewHolder.InformationImage);
                viewHolder.InformationImage.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Applies FontAwesome to the glyph view so the INFORMATION code shows as an icon, and the
        /// bold font to the title.
        /// </summary>
        public void SetTypeFaceForViews(RecyclerView.ViewHolder holder)
        {
            var viewHolder = (holder as InformationItemViewHolder);
            if (viewHolder != null)
            {
                viewHolder.txtInformationImage.SetTypeface(FontFactory.GetFontAwesome(context), TypefaceStyle.Normal);
                viewHolder.InformationTitle.SetTypeface(FontFactory.GetFontBold(context), TypefaceStyle.Normal);
            }
        }

        public void SetTextForViews(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = (holder as InformationItemViewHolder);
            if (viewHolder != null)
            {
                viewHolder.InformationTitle.Text = listItems[position].InformationTitle;
                // The glyph is always the same INFORMATION constant, whatever the entry.
                viewHolder.txtInformationImage.Text = FontAwesomeCodeHelper.INFORMATION;
            }
        }


        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(context).Inflate(Resource.Layout.InformationItemsList, parent, false);
            var holder = new InformationItemViewHolder(itemView);

            // The handler is attached once per holder and looks up the current entry through
            // AdapterPosition when the tap happens.
            holder.ItemView.Click += (sender, args) => {

                InformationBaseClass InformationItemSelected= listItems[holder.AdapterPosition];

                // ContentType is compared exactly and is case-sensitive, so "externalurl" matches
                // neither branch.
                if (InformationItemSelected.ContentType == "ExternalUrl")
                {
                    if ((!InformationItemSelected.ContentUrl.StartsWith("http://") && !InformationItemSelected.ContentUrl.StartsWith("https://")) && InformationItemSelected.ContentUrl.Contains("://"))
                    {
                        Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(InformationItemSelected.ContentUrl));
                        // ResolveActivity returns null when no installed app handles the URI. A
                        // toast is shown instead of calling StartActivity, which would throw in
                        // that case.
                        if (intent.ResolveActivity(context.PackageManager) != null)
                        {
                            context.StartActivity(intent);
                        }
                        else
                        {
                            Toast.MakeText(context, context.Resources.GetString(Resource.String.illegal_url_info),
                                ToastLength.Short).Show();
                        }

                    }
                    else
                    {
                    Intent intent = new Intent(context, typeof(InformationDetailsSlideActivity));
                    intent.PutExtra("subId", InformationItemSelected.Id.ToString());
                    intent.PutExtra("IndexId",InformationItemSelected.srNo.ToString());
                    // The ActivityType extra tells the two in-app paths apart: "MainExternalUrl"
                    // here, with the URL passed as ExternalUrl, and "MainNormal" below, with no
                    // URL.
                    intent.PutExtra("ActivityType", "MainExternalUrl");
                    intent.PutExtra("InfoTitle", InformationItemSelected.InformationTitle);
                    intent.PutExtra("ExternalUrl", InformationItemSelected.ContentUrl);
                    // track info view
                    AnalyticsClient.Instance.TrackInfoView(InformationItemSelected.Id, authToken);
                    context.StartActivity(intent);
                    }


                }
                else if(InformationItemSelected.ContentType == "Normal")
                {
                    Intent intent = new Intent(context, typeof(InformationDetailsSlideActivity));
                    intent.PutExtra("subId", InformationItemSelected.Id.ToString());
                    intent.PutExtra("IndexId", InformationItemSelected.srNo.ToString());
                    intent.PutExtra("InfoTitle", InformationItemSelected.InformationTitle);
                    intent.PutExtra("ActivityType", "MainNormal");
                    // track info view
                    AnalyticsClient.Instance.TrackInfoView(InformationItemSelected.Id, authToken);
                    // The constructor's context must be an Activity, because it is cast after this
                    // start to set the slide transition.
                    context.StartActivity(intent);
                    ((Activity)context).OverridePendingTransition(Resource.Animation.anim_slide_in_right, Resource.Animation.anim_slide_out_left);

                }

            };
            return holder;
        }
    }
}
