/*
 * Binds a list of information folders to a RecyclerView. Each row shows the folder's title, a
 * folder icon and up to four preview circles for the items the folder holds. On bind, the title is
 * set first. The folder icon and the preview slots are then filled. Each slot shows either a
 * picture that Glide loads from a URL, or a text glyph drawn on an oval whose colors come from
 * Utils.topNavBackgroundColor and Utils.topNavForegroundColor. When a folder holds more than four
 * items, the fourth slot shows a "+N" count instead of a picture. Tapping a row opens
 * InformationSpeakerActivity for that folder.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using EventApp.HelperClasses;
using Refractored.Controls;

namespace EventApp
{
    /// <summary>
    /// Keeps references to one row's views, looked up once when the row is inflated so that binding
    /// doesn't search the view tree again. Each preview slot is a FrameLayout that holds a
    /// CircleImageView and a TextView. The FrameLayout controls whether the slot shows at all,
    /// while its two inner views take turns being visible.
    /// </summary>
    class InformationFolderItemViewHolder : RecyclerView.ViewHolder
    {
        public TextView FolderTitle { get; set; }
        public CircleImageView imageViewOne { get; set; }
        public CircleImageView imageViewTwo { get; set; }
        public CircleImageView imageViewThree { get; set; }
        public CircleImageView imageViewFour { get; set; }
        public TextView imageTxtOne { get; set; }
        public TextView imageTxtTwo { get; set; }
        public TextView imageTxtThree { get; set; }
        public FrameLayout parentImageOne { get; set; }
        public FrameLayout parentImageTwo { get; set; }
        public FrameLayout parentImageThree { get; set; }
        public FrameLayout parentImageFour { get; set; }
        public CircleImageView FolderImage { get; set; }
        public TextView imagetxtViewFour { get; set; }
        public TextView FolderImageText { get; set; }



        /// <summary>
        /// Looks up every view by id in the inflated InformationFolderList layout. If an id is
        /// absent from that layout, FindViewById returns null for it, and the next bind that
        /// touches that property throws.
        /// </summary>
        public InformationFolderItemViewHolder(View itemView) : base(itemView)
        {
            FolderTitle = itemView.FindViewById<TextView>(Resource.Id.textView_information_folder_title);
            imageViewOne = itemView.FindViewById<CircleImageView>(Resource.Id.imageViewOne);
            imageViewTwo = itemView.FindViewById<CircleImageView>(Resource.Id.imageViewTwo);
            imageViewThree = itemView.FindViewById<CircleImageView>(Resource.Id.imageViewThree);
            imageViewFour = itemView.FindViewById<CircleImageView>(Resource.Id.imageViewFour);
            imagetxtViewFour = itemView.FindViewById<TextView>(Resource.Id.textViewFourItems);
            imageTxtOne = itemView.FindViewById<TextView>(Resource.Id.txtImgOne);
            imageTxtTwo = itemView.FindViewById<TextView>(Resource.Id.txtImgTwo);
            imageTxtThree = itemView.FindViewById<TextView>(Resource.Id.txtImgThree);
            parentImageOne = itemView.FindViewById<FrameLayout>(Resource.Id.parentImageOne);
            parentImageTwo = itemView.FindViewById<FrameLayout>(Resource.Id.parentImageTwo);
            parentImageThree = itemView.FindViewById<FrameLayout>(Resource.Id.parentImageThree);
            parentImageFour = itemView.FindViewById<FrameLayout>(Resource.Id.parentImageFour);
            FolderImage = itemView.FindViewById<CircleImageView>(Resource.Id.folderImage);
            FolderImageText = itemView.FindViewById<TextView>(Resource.Id.imgTxtFolderImage);
        }
    }

    public class InformationFolderAdapter : RecyclerView.Adapter
    {
        private Context context;
        /// <summary>
        /// Keeps the caller's list by reference, without copying it. ItemCount and every bind and
        /// click read it directly, so later changes the caller makes to the list are seen by the
        /// next read.
        /// </summary>
        private List<InformationFolderClass> listItems;

        public InformationFolderAdapter(Context context, List<InformationFolderClass> listItems)
        {
            this.context = context;
            this.listItems = listItems;
        }

        /// <summary>
        /// The row count equals the list length, so an empty list shows no rows.
        /// </summary>
        public override int ItemCount
        {
            get { return listItems.Count; }
        }

        /// <summary>
        /// OnCreateViewHolder returns only InformationFolderItemViewHolder, so the `as` cast here
        /// yields that type. The bold title font is applied again on every bind.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = (holder as InformationFolderItemViewHolder);
            viewHolder.FolderTitle.Text = listItems[position].InformationFolderTitle;
            viewHolder.FolderTitle.SetTypeface(FontFactory.GetFontBold(context), TypefaceStyle.Normal);

            // Set data for first 4 info items
            SetFolderImages(holder, position);
            SetFolderInsideItemsImages(holder, position);

        }

        // Set First images to display in Info Folder.
        private void SetFolderImages(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = (holder as InformationFolderItemViewHolder);

            // check if link exists to show image
            string folderImageUrl = listItems[position].InformationFolderImage;
            // A null or empty URL falls back to a glyph. This call passes its own glyph string in
            // place of the FontAwesomeCodeHelper.INFORMATION default that the item slots use.
            if (!string.IsNullOrEmpty(folderImageUrl))
            {
                SetImageViewIconInsideFolders(viewHolder.FolderImage, viewHolder.FolderImageText, folderImageUrl);
            }
            else
            {
                SetImageViewTextInsideFolders(viewHolder.FolderImageText, viewHolder.FolderImage, "\uF07C");
            }
           
        }

        /// <summary>
        /// Fills the preview slots from ListInformationItems, where each entry is an image URL or
        /// null/empty. For 1 to 4 entries, that many slots are filled in order. For more than four,
        /// the first three are filled and slot four shows a count of the rest. For example, 7
        /// entries give three previews plus "+4". Each branch ends by showing only the slots it
        /// filled.
        /// </summary>
        public void SetFolderInsideItemsImages(RecyclerView.ViewHolder holder, int position)
        {

            var viewHolder = (holder as InformationFolderItemViewHolder);
            // check number of items inside list

            int itemCount = listItems[position].ListInformationItems.Count;
            // All slots are hidden first, so a recycled holder keeps none of the previous folder's
            // previews; with zero items they stay hidden.
            SetVisiblityForImageItems(viewHolder, false, false, false, false);
            // A folder with no items skips every branch, so all four slots stay hidden.
            if (itemCount > 0)
            {
                // In every branch, the same per-slot rule applies: a non-empty entry is loaded as
                // a picture, and a null or empty entry shows the default information glyph in that
                // slot.
                if (itemCount == 1)
                {
                    string titleImage = listItems[position].ListInformationItems[0];
                    if (!string.IsNullOrEmpty(titleImage))
                    {
                        SetImageViewIconInsideFolders(viewHolder.imageViewOne, viewHolder.imageTxtOne, titleImage);
                    }
                    else
                    {
                        SetImageViewTextInsideFolders(viewHolder.imageTxtOne, viewHolder.imageViewOne);
                    }
                    // Only slot one is shown. The other three stay Gone and take no space.
                    SetVisiblityForImageItems(viewHolder, true, false, false, false);

                }
                else if (itemCount == 2)
                {
                    string titleImage = listItems[position].ListInformationItems[0];
                    string titleImage2 = listItems[position].ListInformationItems[1];
                    if (!string.IsNullOrEmpty(titleImage))
                    {
                        SetImageViewIconInsideFolders(viewHolder.imageViewOne, viewHolder.imageTxtOne, titleImage);
                    }
                    else
                    {
                        SetImageViewTextInsideFolders(viewHolder.imageTxtOne, viewHolder.imageViewOne);
                    }
                    if (!string.IsNullOrEmpty(titleImage2))
                    {
                        SetImageViewIconInsideFolders(viewHolder.imageViewTwo, viewHolder.imageTxtTwo, titleImage2);
                    }
                    else
                    {
                        SetImageViewTextInsideFolders(viewHolder.imageTxtTwo, viewHolder.imageViewTwo);
                    }
                    // Shows slots one and two. Slots three and four stay Gone.
                    SetVisiblityForImageItems(viewHolder, true, true, false, false);
                }
                else if (itemCount == 3)
                {
                    string titleImage = listItems[position].ListInformationItems[0];
                    string titleImage2 = listItems[position].ListInformationItems[1];
                    string titleImage3 = listItems[position].ListInformationItems[2];
                    if (!string.IsNullOrEmpty(titleImage))
                    {
                        SetImageViewIconInsideFolders(viewHolder.imageViewOne, viewHolder.imageTxtOne, titleImage);
                    }
                    else
                    {
                        SetImageViewTextInsideFolders(viewHolder.imageTxtOne, viewHolder.imageViewOne);
                    }
                    if (!string.IsNullOrEmpty(titleImage2))
                    {
                        SetImageViewIconInsideFolders(viewHolder.imageViewTwo, viewHolder.imageTxtTwo, titleImage2);
                    }
                    else
                    {
                        SetImageViewTextInsideFolders(viewHolder.imageTxtTwo, viewHolder.imageViewTwo);
                    }
                    if (!string.IsNullOrEmpty(titleImage3))
                    {
                        SetImageViewIconInsideFolders(viewHolder.imageViewThree, viewHolder.imageTxtThree, titleImage3);
                    }
                    else
                    {
                        SetImageViewTextInsideFolders(viewHolder.imageTxtThree, viewHolder.imageViewThree);
                    }
                    // Shows slots one to three. Slot four stays Gone.
                    SetVisiblityForImageItems(viewHolder, true, true, true, false);

                }
                else if (itemCount == 4)
                {
                    string titleImage = listItems[position].ListInformationItems[0];
                    string titleImage2 = listItems[position].ListInformationItems[1];
                    string titleImage3 = listItems[position].ListInformationItems[2];
                    string titleImage4 = listItems[position].ListInformationItems[3];
                    if (!string.IsNullOrEmpty(titleImage))
                    {
                        SetImageViewIconInsideFolders(viewHolder.imageViewOne, viewHolder.imageTxtOne, titleImage);
                    }
                    else
                    {
                        SetImageViewTextInsideFolders(viewHolder.imageTxtOne, viewHolder.imageViewOne);
                    }
                    if (!string.IsNullOrEmpty(titleImage2))
                    {
                        SetImageViewIconInsideFolders(viewHolder.imageViewTwo, viewHolder.imageTxtTwo, titleImage2);
                    }
                    else
                    {
                        SetImageViewTextInsideFolders(viewHolder.imageTxtTwo, viewHolder.imageViewTwo);
                    }
                    if (!string.IsNullOrEmpty(titleImage3))
                    {
                        SetImageViewIconInsideFolders(viewHolder.imageViewThree, viewHolder.imageTxtThree, titleImage3);
                    }
                    else
                    {
                        SetImageViewTextInsideFolders(viewHolder.imageTxtThree, viewHolder.imageViewThree);
                    }
                    if (!string.IsNullOrEmpty(titleImage4))
                    {
                        SetImageViewIconInsideFolders(viewHolder.imageViewFour, viewHolder.imagetxtViewFour, titleImage4);
                    }
                    else
                    {
                        SetImageViewTextInsideFolders(viewHolder.imagetxtViewFour, viewHolder.imageViewFour);
                    }
                    // All four slots show a preview, one per entry.
                    SetVisiblityForImageItems(viewHolder, true, true, true, true);

                }
                else if (itemCount > 4)
                {
                    // With more than four entries, only the first three are previewed. Every entry
                    // from the fourth onward is folded into the count shown in slot four.
                    string titleImage = listItems[position].ListInformationItems[0];
                    string titleImage2 = listItems[position].ListInformationItems[1];
                    string titleImage3 = listItems[position].ListInformationItems[2];
                    // The count is the total minus the three previewed entries. Because this
                    // branch needs more than four entries, the count is at least 2; for example,
                    // 10 entries give 7, shown as "+7".
                    int count = listItems[position].ListInformationItems.Count - 3;
                    if (!string.IsNullOrEmpty(titleImage))
                    {
                        SetImageViewIconInsideFolders(viewHolder.imageViewOne, viewHolder.imageTxtOne, titleImage);
                    }
                    else
                    {
                        SetImageViewTextInsideFolders(viewHolder.imageTxtOne, viewHolder.imageViewOne);
                    }
                    if (!string.IsNullOrEmpty(titleImage2))
                    {
                        SetImageViewIconInsideFolders(viewHolder.imageViewTwo, viewHolder.imageTxtTwo, titleImage2);
                    }
                    else
                    {
                        SetImageViewTextInsideFolders(viewHolder.imageTxtTwo, viewHolder.imageViewTwo);
                    }
                    if (!string.IsNullOrEmpty(titleImage3))
                    {
                        SetImageViewIconInsideFolders(viewHolder.imageViewThree, viewHolder.imageTxtThree, titleImage3);
                    }
                    else
                    {
                        SetImageViewTextInsideFolders(viewHolder.imageTxtThree, viewHolder.imageViewThree);
                    }
                    viewHolder.imagetxtViewFour.SetTypeface(FontFactory.GetFontBold(context), TypefaceStyle.Normal);
                    var countText = "+" + count.ToString();
                    Typeface typeface = FontFactory.GetFontBold(context);
                    // The image view of slot four is hidden and its text view shown explicitly.
                    // This stops a picture that a recycled holder loaded into slot four from
                    // showing over the count.
                    viewHolder.imageViewFour.Visibility = ViewStates.Gone;
                    viewHolder.imagetxtViewFour.Visibility = ViewStates.Visible;
                    // Draws the count on the same colored oval as the glyphs, but in the bold font
                    // rather than FontAwesome.
                    SetTextViewGradient(viewHolder.imagetxtViewFour, countText , typeface);
                    SetVisiblityForImageItems(viewHolder, true, true, true, true);

                }
            }

        }
        /// <summary>
        /// Maps each flag, in order for slots one to four, to Visible or Gone on that slot's
        /// FrameLayout. Gone takes no layout space, while Visible shows whichever inner view the
        /// slot has made visible.
        /// </summary>
        private void SetVisiblityForImageItems(InformationFolderItemViewHolder folderViewHolder, bool v1, bool v2, bool v3, bool v4)
        {
            folderViewHolder.parentImageOne.Visibility = v1 ? ViewStates.Visible : ViewStates.Gone;
            folderViewHolder.parentImageTwo.Visibility = v2 ? ViewStates.Visible : ViewStates.Gone;
            folderViewHolder.parentImageThree.Visibility = v3 ? ViewStates.Visible : ViewStates.Gone;
            folderViewHolder.parentImageFour.Visibility = v4 ? ViewStates.Visible : ViewStates.Gone;
        }
        /// <summary>
        /// Glide loads the URL into imageView asynchronously. The visibility switch below happens
        /// right away, so the image view is visible before the picture arrives.
        /// </summary>
        private void SetImageViewIconInsideFolders(ImageView imageView, TextView imageTxt, string url)
        {
            Bumptech.Glide.Glide.With(context).Load(url)
                    .Into(imageView);

            imageView.Visibility = ViewStates.Visible;
            imageTxt.Visibility = ViewStates.Gone;

        }

        /// <summary>
        /// Shows a glyph instead of a picture. When the caller passes no text, the glyph is
        /// FontAwesomeCodeHelper.INFORMATION, drawn in the FontAwesome typeface. The image view is
        /// set to Gone.
        /// </summary>
        private void SetImageViewTextInsideFolders(TextView imageTextView, ImageView imageView, string text = FontAwesomeCodeHelper.INFORMATION)
        {
            Typeface typeface = FontFactory.GetFontAwesome(context);
            SetTextViewGradient(imageTextView, text, typeface);
            imageTextView.Visibility = ViewStates.Visible;
            imageView.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Gives imageTextView a new oval background and sets its text and typeface. By default,
        /// the oval is filled and stroked with the background color and the text uses the
        /// foreground color. Color.ParseColor throws if either stored color string can't be parsed.
        /// </summary>
        private void SetTextViewGradient(TextView imageTextView, string text , Typeface typeface)
        {
            GradientDrawable gradientDrawable = new GradientDrawable();
            gradientDrawable.SetShape(ShapeType.Oval);
            gradientDrawable.SetCornerRadius(100);
            gradientDrawable.SetColor((int)Color.ParseColor(Utils.topNavBackgroundColor));
            gradientDrawable.SetStroke(1, Color.ParseColor(Utils.topNavBackgroundColor));
            imageTextView.Text = text;
            imageTextView.SetBackgroundColor(Color.ParseColor(Utils.topNavBackgroundColor));
            imageTextView.SetTextColor(Color.ParseColor(Utils.topNavForegroundColor));
            imageTextView.SetTypeface(typeface, TypefaceStyle.Normal);
            // If Util.IsColorDark returns false for the background color, the colors swap: the
            // oval takes the foreground color and the text takes the background color.
            if (!Util.IsColorDark(Color.ParseColor(Utils.topNavBackgroundColor)))
            {
                gradientDrawable.SetColor((int)Color.ParseColor(Utils.topNavForegroundColor));
                gradientDrawable.SetStroke(1, Color.ParseColor(Utils.topNavForegroundColor));
                imageTextView.SetTextColor(Color.ParseColor(Utils.topNavBackgroundColor));
            }
            // Assigning the drawable replaces the plain background color set above, so the oval is
            // what shows.
            imageTextView.Background = gradientDrawable;
        }

        /// <summary>
        /// Inflates a row with attachToRoot false, because RecyclerView attaches rows itself. The
        /// click handler is attached once per holder rather than once per bind. It reads
        /// holder.AdapterPosition when the tap happens, so it finds whichever item the holder
        /// currently shows.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(context).Inflate(Resource.Layout.InformationFolderList, parent, false);
            var holder = new InformationFolderItemViewHolder(itemView);
            holder.ItemView.Click += (sender, args) =>
            {
                var folderInfo = listItems[holder.AdapterPosition];

                Intent intent = new Intent(context, typeof(InformationSpeakerActivity));
                // The folder id is passed as a string extra, together with the folder title.
                // FromLeftMenu is passed as false.
                intent.PutExtra("subId", folderInfo.Id.ToString());
                intent.PutExtra("FolderName", folderInfo.InformationFolderTitle);
                intent.PutExtra("FromLeftMenu", false);
                // The constructor's context must be an Activity. After the start, it is cast to
                // Activity to set the slide-in and slide-out animations, and that cast throws for
                // any other kind of context.
                context.StartActivity(intent);
                ((Activity)context).OverridePendingTransition(Resource.Animation.anim_slide_in_right, Resource.Animation.anim_slide_out_left);
            };
            return holder;
        }
    }
}
