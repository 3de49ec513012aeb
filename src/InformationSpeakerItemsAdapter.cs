/*
 * Binds a list of information entries to RecyclerView cards and opens the chosen entry when a card
 * is tapped. Each bound card shows the entry's title and either a loaded image or a rounded
 * font-icon badge whose colours come from the top navigation colours in Utils. Tapping a card
 * branches on the entry's ContentType and ContentUrl. It either starts
 * InformationDetailsSlideActivity with the sub-category id, index and title as extras, or hands a
 * custom-scheme link to whatever app resolves it. The two detail-screen paths also send a
 * view-tracking call with the stored auth token on a background task.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Bumptech.Glide;
using EventApp.Core.HelperClasses.APICalls;
using EventApp.HelperClasses;

namespace EventApp
{
    public class InformationSpeakerItemsAdapter : RecyclerView.Adapter
    {
        #region Properties

        private Context context;
        private List<informationSpeakerBaseClass> listItems;
        /// <summary>
        /// Sent with every TrackInfoView call made from the click handler.
        /// </summary>
        private string authToken;
        /// <summary>
        /// Forwarded unchanged as the "subId" extra to every detail screen this adapter opens.
        /// </summary>
        private string categorysubId;

        #endregion


        #region Constructors

        public InformationSpeakerItemsAdapter(Context context, List<informationSpeakerBaseClass> listItems, string authToken, string categorysubId)
        {
            this.context = context;
            this.listItems = listItems;
            this.authToken = authToken;
            this.categorysubId = categorysubId;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// The count comes from the list passed to the constructor, which is stored by reference,
        /// so items the caller adds or removes show up once the adapter is notified.
        /// </summary>
        public override int ItemCount { get { return listItems.Count; } }

        #endregion

        #region Public Methods

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            InformationSpeakerItemViewHolder speakerHolder = holder as InformationSpeakerItemViewHolder;
            // A corner radius of 100 on a small view makes the rectangle a pill or circle behind
            // the icon glyph.
            var corType = new GradientDrawable();
            corType.SetShape(ShapeType.Rectangle);
            corType.SetCornerRadius(100);
            corType.SetColor(Color.ParseColor(Utils.topNavBackgroundColor));
            corType.SetStroke(1, Color.ParseColor(Utils.topNavBackgroundColor));
            SetTextForViews(holder, position);
            SetTypeFaceForViews(holder);

            // The white text colour set here is replaced two lines below by the navigation
            // foreground colour, and the badge's text and fill may be swapped again further down.
            speakerHolder.txtInformationImage.SetTextColor(Util.GetColorEx((Activity)context, Resource.Color.white));
            speakerHolder.txtInformationImage.SetBackgroundColor(Color.ParseColor(Utils.topNavBackgroundColor));

            speakerHolder.txtInformationImage.SetTextColor(Color.ParseColor(Utils.topNavForegroundColor));

            // When the navigation background is light, fill and text colours are swapped so the
            // glyph still contrasts: the badge takes the foreground colour and the glyph takes the
            // background colour.
            if (!Util.IsColorDark(Color.ParseColor(Utils.topNavBackgroundColor)))
            {
                corType.SetColor(Color.ParseColor(Utils.topNavForegroundColor));
                corType.SetStroke(1, Color.ParseColor(Utils.topNavForegroundColor));
                speakerHolder.txtInformationImage.SetTextColor(Color.ParseColor(Utils.topNavBackgroundColor));
            }
            // Assigning the rounded drawable replaces the plain background colour set above, so
            // the badge ends up with the drawable's fill and stroke.
            speakerHolder.txtInformationImage.Background = corType;


            // With no image URL the glyph badge is shown, and the image view is made Invisible
            // rather than Gone, so it keeps its space in the layout.
            if (string.IsNullOrEmpty(listItems[position].InformationImage))
            {
                speakerHolder.txtInformationImage.Visibility = ViewStates.Visible;
                speakerHolder.InformationImage.Visibility = ViewStates.Invisible;
            }
            else
            {
                speakerHolder.txtInformationImage.Visibility = ViewStates.Invisible;
                // Glide shows the placeholder drawable until the image loads into the holder's
                // image view.
                Glide.With(this.context).Load(listItems[position].InformationImage).Placeholder(Resource.Drawable.placeholder).Into(speakerHolder.InformationImage);
                speakerHolder.InformationImage.Visibility = ViewStates.Visible;
            }
        }
        /// <summary>
        /// The holder is cast with "as", so a holder of any other type is left unchanged.
        /// </summary>
        public void SetTypeFaceForViews(RecyclerView.ViewHolder holder)
        {
            var variableHolder = holder as InformationSpeakerItemViewHolder;
            if (variableHolder != null)
            {
                // The badge text is an icon-font code, so it needs the FontAwesome typeface to
                // render as an icon.
                variableHolder.txtInformationImage.SetTypeface(FontFactory.GetFontAwesome(context), TypefaceStyle.Normal);
                variableHolder.InformationTitle.SetTypeface(FontFactory.GetFontBold(context), TypefaceStyle.Normal);

            }
        }
        public void SetTextForViews(RecyclerView.ViewHolder holder, int position)
        {
            var speakerHolder = holder as InformationSpeakerItemViewHolder;
            if (speakerHolder != null)
            {
                speakerHolder.InformationTitle.Text =listItems[position].InformationTitle; 
                speakerHolder.txtInformationImage.Text = FontAwesomeCodeHelper.INFORMATION;
            }
        }
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Passing false for attachToRoot lets the RecyclerView attach the card itself while
            // still using the parent's layout parameters.
            View itemView = LayoutInflater.From(context).Inflate(Resource.Layout.informationvariablecard, parent, false);
            InformationSpeakerItemViewHolder informationspeakerItemViewHolder = new InformationSpeakerItemViewHolder(itemView);
            // The handler is attached once per created holder and reused across rebinds, so it
            // reads AdapterPosition at click time to find the entry now shown.
            informationspeakerItemViewHolder.ItemView.Click += (sender, args) => {

                // Only the "ExternalUrl" and "Normal" content types react; a tap on any other type
                // does nothing.
                var selectedItem = listItems[informationspeakerItemViewHolder.AdapterPosition];
                if (selectedItem.ContentType == "ExternalUrl")
                {
                    if (selectedItem.ContentUrl.StartsWith("http://") || selectedItem.ContentUrl.StartsWith("https://") || !selectedItem.ContentUrl.Contains("://"))
                    {
                        Intent detailsIntent = new Intent(context, typeof(InformationDetailsSlideActivity));
                        detailsIntent.PutExtra("subId", this.categorysubId);
                        detailsIntent.PutExtra("IndexId", selectedItem.srNo.ToString());
                        detailsIntent.PutExtra("ActivityType", "FolderExternalUrl");
                        detailsIntent.PutExtra("InfoTitle", selectedItem.InformationTitle);
                        detailsIntent.PutExtra("ExternalUrl", selectedItem.ContentUrl);
                        // The id is copied into a local so the background lambda captures just the
                        // int value.
                        int informationId = selectedItem.Id;
                        // The task is not awaited, so starting the activity does not wait for the
                        // tracking call to finish.
                        Task.Run(() => AnalyticsClient.Instance.TrackInfoView(informationId, authToken));
                        context.StartActivity(detailsIntent);

                    }
                    else
                    {
                        Intent AppLinkBrowserIntent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(selectedItem.ContentUrl));
                        // ResolveActivity returns null when no installed app handles the URI;
                        // checking first avoids the exception StartActivity would throw and shows
                        // the invalid-URL toast instead.
                        if (AppLinkBrowserIntent.ResolveActivity(context.PackageManager) != null)
                        {
                            context.StartActivity(AppLinkBrowserIntent);
                        }
                        else
                        {
                            Toast.MakeText(context, context.Resources.GetString(Resource.String.error_invalid_url), ToastLength.Short).Show();
                        }
                    }

                }
                else if (selectedItem.ContentType == "Normal")
                {
                    // The normal-content path sends the same extras without ExternalUrl, marks the
                    // type "FolderNormal", and casts the context to Activity to apply a slide-up
                    // transition.
                    Intent detailsIntent = new Intent(context, typeof(InformationDetailsSlideActivity));
                    detailsIntent.PutExtra("subId", this.categorysubId);
                    detailsIntent.PutExtra("IndexId", selectedItem.srNo.ToString());
                    detailsIntent.PutExtra("InfoTitle", selectedItem.InformationTitle);
                    detailsIntent.PutExtra("ActivityType", "FolderNormal");
                    int informationId = selectedItem.Id;
                    Task.Run(() => AnalyticsClient.Instance.TrackInfoView(informationId, authToken));
                    context.StartActivity(detailsIntent);
                    ((Activity)context).OverridePendingTransition(Resource.Animation.slide_up, Resource.Animation.stand_by);
                }
            };
            return informationspeakerItemViewHolder;
        }
        #endregion
    }
}
