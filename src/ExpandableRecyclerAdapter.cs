/*
 * Binds a flat list of program view models to a RecyclerView as three row kinds: date headers,
 * program items and collapsible tracks. It also answers the sticky-header decoration's lookups
 * against the same list. GetItemViewType picks each row's kind from its programType,
 * OnCreateViewHolder inflates the row and wires its click handlers once, and OnBindViewHolder
 * fills it for each position. Expanding a track splices its sub-items into the list right after
 * it, and collapsing removes them again, so positions shift and handlers reread AdapterPosition.
 * Favourite taps write to the local SQL store, schedule or cancel reminders and, when online, push
 * user state to the server.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using EventApp.Core.HelperClasses;
using EventApp.Core.HelperClasses.UserStateAPI;
using EventApp.HelperClasses;
using EventApp.Models;
using RecyclerWithExpandableView.CustomView;
using RecyclerWithExpandableView.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using UserStateManagement.Standard.Helpers;
using UserStateManagement.Standard.Interfaces;
using UserStateManagement.Standard.Model;
using static RecyclerWithExpandableView.Model.ProgramItemVM;

namespace EventApp
{
    /// <summary>
    /// The sticky-header contract is met by getHeaderPositionForItem, getHeaderLayout,
    /// bindHeaderData and isHeader below, all indexing the same programItems list as the adapter.
    /// </summary>
    public class ExpandableRecyclerAdapter : RecyclerView.Adapter, HeaderItemDecoration.StickyHeaderInterface
    {
        /// <summary>
        /// View-type codes returned by GetItemViewType; OnCreateViewHolder treats any code other
        /// than HEADER_VIEW and PROGRAM_VIEW as a track row.
        /// </summary>
        public static int HEADER_VIEW = 0;
        public static int PROGRAM_VIEW = 1;
        public static int TRACK_VIEW = 2;

        /// <summary>
        /// The rows on screen; track expansion inserts into and removes from this list in place, so
        /// the list handed to the constructor or SetData is changed by the adapter itself.
        /// </summary>
        List<ProgramItemVM> programItems;
        private int GlobalEventId;
        Context context;
        /// <summary>
        /// A non-empty value marks the list as tag-filtered, which changes the ActivityType sent to
        /// the details screen from ProgramMain to ProgramFiltered.
        /// </summary>
        string selectedTags = string.Empty;
        string authToken = string.Empty;

        private ProgramFragmentType programFragmentType;
        RecyclerView recyclerView;

        public ExpandableRecyclerAdapter(Context context, List<ProgramItemVM> items, int GlobalEventId, string selectedTags, string authToken, ProgramFragmentType programFragmentType)
        {
            this.context = context;
            programItems = items;
            this.GlobalEventId = GlobalEventId;
            this.selectedTags = selectedTags;
            this.programFragmentType = programFragmentType;
            this.authToken = authToken;
        }

        /// <summary>
        /// For Resetting the current list on filter
        /// </summary>
        /// <param name="items"></param>
        public void SetData(List<ProgramItemVM> items)
        {
            // Only the reference is swapped and no change notification is raised, so the caller
            // has to notify the adapter before the RecyclerView shows the new items.
            programItems = items;
        }

        public override int ItemCount
        {
            get
            {
                // Counts every row currently in the list, headers and the sub-items of expanded
                // tracks included.
                return programItems.Count;
            }
        }


        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (holder.ItemViewType == HEADER_VIEW)
            {
                ProgramHeaderViewHolder programHeaderViewHolder = (ProgramHeaderViewHolder)holder;
                programHeaderViewHolder.headertxtView.Text = programItems[position].title.ToString();
            }

            if (holder.ItemViewType == PROGRAM_VIEW)
            {
                var programViewHolder = (ProgramItemViewHolder)holder;
                programViewHolder.programItemtxtView.Text = programItems[position].title.ToString();
                programViewHolder.prgItemFavView.SetTypeface(FontFactory.GetFontAwesome(context), TypefaceStyle.Normal);

                programViewHolder.prgDateTimeView.Text = programItems[position].programDate;

                // The heart glyph is chosen from IsFavourite on every bind, because a recycled
                // holder may still show the glyph of a different program.
                programViewHolder.prgItemFavView.Text = programItems[position].IsFavourite
                                                    ? FontAwesomeCodeHelper.FAVOURITEFILLTAG
                                                    : FontAwesomeCodeHelper.FAVOURITEHOLOTAG;
                SetProgramItemTypeFace(programItems, position, programViewHolder);
                SetImageToProgramItem(programItems, position, programViewHolder);
                SetViewMarginsForItems(programItems, position, programViewHolder);
                SetProgramTags(programItems, position, programViewHolder);
                SetTextColorForViews(programItems, position, programViewHolder);
                // Sub-items of a track get their vertical line tinted with TrackColor, which
                // Color.ParseColor expects as a colour string such as #RRGGBB.
                if (programItems[position].IsTrackSubItem)
                    programViewHolder.viewTrackVerticalLine.SetBackgroundColor(Color.ParseColor(programItems[position].TrackColor));
            }

            else if (holder.ItemViewType == TRACK_VIEW)
            {
                var trackViewHolder = (TrackViewHolder)holder;
                trackViewHolder.trackTxtToggleArrow.SetTypeface(FontFactory.GetFontAwesome(context), TypefaceStyle.Normal);
                trackViewHolder.programTracktxtView.Text = programItems[position].title.ToString();


                //Added this as null pointer was being thrown up on drill down into tracks

                if (programItems[position].subProgramItems?.Any() ?? false)
                {
                    // The track row shows the start time of whichever sub-item is listed first.
                    trackViewHolder.prgTrackDateTimeTxtView.Text = DateTimeStandardFormatsHelper.Instance.GetProgramListTime(programItems[position].subProgramItems[0].startDate);
                }

                SetTrackItemTypeFace(programItems, position, trackViewHolder);
                SetImageToTrackItem(programItems, position, trackViewHolder);
                // The show-all or show-less label is rebuilt from IsExpanded on each bind, so a
                // recycled track row reflects this track's state rather than the previous one's.
                ToggleShowMore(programItems, position, trackViewHolder);
            }
        }

        private void SetProgramItemTypeFace(List<ProgramItemVM> programItems, int position, ProgramItemViewHolder viewHolder)
        {
            viewHolder.programItemtxtView.SetTypeface(FontFactory.GetFontBold(context), TypefaceStyle.Normal);
        }

        private void SetTrackItemTypeFace(List<ProgramItemVM> programItems, int position, TrackViewHolder viewHolder)
        {
            viewHolder.programTracktxtView.SetTypeface(FontFactory.GetFontBold(context), TypefaceStyle.Normal);
        }

        private void ToggleShowMore(List<ProgramItemVM> programItems, int position, TrackViewHolder viewHolder)
        {
            // A collapsed track with four sub-items shows the show_all text followed by " (4)" and
            // an up arrow; an expanded one shows the show_less text and a down arrow. A null item
            // leaves the row's text as it was.
            if (programItems[position] != null && !programItems[position].IsExpanded)
            {
                string txtShow = context.GetString(Resource.String.show_all);
                viewHolder.trackTxtShowMore.Text = txtShow + " (" + programItems[position].subProgramItems.Count.ToString() + ")";
                viewHolder.trackTxtToggleArrow.Text = FontAwesomeCodeHelper.ARROWUP;
            }
            else if (programItems[position] != null && programItems[position].IsExpanded)
            {
                viewHolder.trackTxtShowMore.Text = context.GetString(Resource.String.show_less);
                viewHolder.trackTxtToggleArrow.Text = FontAwesomeCodeHelper.ARROWDOWN;
            }
        }

        private void SetImageToTrackItem(List<ProgramItemVM> programItems, int position, TrackViewHolder viewHolder)
        {
            // With an image URL, the picture is loaded through the cached Picasso instance with
            // the placeholder shown until it arrives, and the glyph view is hidden; otherwise a
            // calendar glyph on a coloured disc takes its place.
            if (programItems[position] != null && !string.IsNullOrEmpty(programItems[position].ImageUrl))
            {
                viewHolder.trackImageView.Visibility = ViewStates.Visible;
                viewHolder.trackTxtImageView.Visibility = ViewStates.Invisible;

                MyApp.picassoWithCache.Load(programItems[position].ImageUrl)
                    .Placeholder(Resource.Drawable.placeholder)
                    .Into(viewHolder.trackImageView);
            }
            else
            {
                viewHolder.trackImageView.Visibility = ViewStates.Invisible;
                viewHolder.trackTxtImageView.SetTypeface(FontFactory.GetFontAwesome((Android.App.Activity)context),
                    TypefaceStyle.Normal);

                viewHolder.trackTxtImageView.Text = FontAwesomeCodeHelper.CALENDAR;

                // The glyph colour contrasts with the track colour: white on a dark TrackColor,
                // black on a light one.
                var color = Color.ParseColor(programItems[position].TrackColor);
                viewHolder.trackTxtImageView.SetTextColor(color.IsColorDark() ? Color.White : Color.Black);

                // Filling and outlining the oval in the same colour gives a solid disc behind the
                // glyph.
                GradientDrawable gd = new GradientDrawable();
                gd.SetShape(ShapeType.Oval);
                gd.SetCornerRadius(100);
                gd.SetColor((int)color);
                gd.SetStroke(1, color);
                viewHolder.trackTxtImageView.Background = gd;
                viewHolder.trackTxtImageView.Visibility = ViewStates.Visible;
            }
        }

        private void SetProgramTags(List<ProgramItemVM> programItems, int position, ProgramItemViewHolder viewHolder)
        {
            // At most two tag names are shown; a third or later tag turns the third view into a
            // counter of the remaining ones, so five tags display the first two names and "  + 3".
            int shownTagCount = 2;
            // Tag names are fetched from the local database on every bind of a program row.
            var myProgramTags = GetTagsList(programItems[position].programId);

            int tagsCount = myProgramTags.Length;
            if (tagsCount > 0)
            {
                viewHolder.tagsWrapper.Visibility = ViewStates.Visible;
                for (int i = 0; i < tagsCount; i++)
                {
                    if (i == 0)
                    {
                        viewHolder.tagOneTxtView.Text = myProgramTags[i];

                        // Names longer than 17 characters are cut to their first 14 plus "...", so
                        // a 20-character tag shows as 17 characters, while names of 17 or fewer
                        // are kept whole.
                        viewHolder.tagOneTxtView.Text = viewHolder.tagOneTxtView.Text.Length > 17 ?
                                                            viewHolder.tagOneTxtView.Text.Substring(0, 14) + "..." :
                                                            viewHolder.tagOneTxtView.Text;

                        viewHolder.tagOneTxtView.Ellipsize = global::Android.Text.TextUtils.TruncateAt.End;

                        viewHolder.tagOneTxtView.Visibility = ViewStates.Visible;
                        // Visibility is reset on each pass, so the last index reached decides the
                        // final state: one tag shows only the first view, two show both names, and
                        // three or more add the counter.
                        viewHolder.tagTwoTxtView.Visibility = ViewStates.Gone;
                        viewHolder.tagThreeTxtView.Visibility = ViewStates.Gone;
                    }
                    else if (i == 1)
                    {
                        viewHolder.tagTwoTxtView.Text = myProgramTags[i];

                        viewHolder.tagTwoTxtView.Text = viewHolder.tagTwoTxtView.Text.Length > 17 ?
                                                            viewHolder.tagTwoTxtView.Text.Substring(0, 14) + "..." :
                                                            viewHolder.tagTwoTxtView.Text;

                        viewHolder.tagTwoTxtView.Ellipsize = global::Android.Text.TextUtils.TruncateAt.End;

                        viewHolder.tagOneTxtView.Visibility = ViewStates.Visible;
                        viewHolder.tagTwoTxtView.Visibility = ViewStates.Visible;
                        viewHolder.tagThreeTxtView.Visibility = ViewStates.Gone;
                    }
                    else if (i == 2)
                    {
                        viewHolder.tagThreeTxtView.Text = string.Format("  + {0}", (tagsCount - shownTagCount));
                        viewHolder.tagOneTxtView.Visibility = ViewStates.Visible;
                        viewHolder.tagTwoTxtView.Visibility = ViewStates.Visible;
                        viewHolder.tagThreeTxtView.Visibility = ViewStates.Visible;
                    }
                }
            }
            else
            {
                // With no tags the whole wrapper is hidden, which also clears tags a recycled row
                // was showing.
                viewHolder.tagsWrapper.Visibility = ViewStates.Gone;
            }
        }

        private string[] GetTagsList(int programId)
        {
            // Reads the program's tag links and every tag of the event, then keeps the event tags
            // whose Id appears among the program's tagId values.
            List<ProgramTags> myProgramTags = SQLClient.getInstance().GetMyProgramTagsList(programId);
            List<ApplicationInstanceTags> tagList = SQLClient.getInstance().GetAllTagsForEvent(GlobalEventId);

            string[] tagsDescList = new string[0];
            if (myProgramTags != null && tagList != null)
            {
                // Names come back in the order of the event's tag list, and duplicate links do not
                // repeat a name. A null result from either query yields an empty array, so callers
                // need no null check.
                tagsDescList = (from a in tagList
                                where myProgramTags.Any(b => a.Id == b.tagId)
                                select (a.TagName)).ToArray();
            }
            return tagsDescList;
        }

        private void SetTextColorForViews(List<ProgramItemVM> programItems, int position, ProgramItemViewHolder viewHolder)
        {
            // Filled hearts take the light accent colour and hollow ones the white colour; both
            // lookups cast context to Activity, so the adapter must be created with an Activity.
            if (programItems[position] != null && programItems[position].IsFavourite)
            {
                viewHolder.prgItemFavView.SetTextColor(Util.GetColorEx((Android.App.Activity)context, Resource.Color.SplashBgLoaderAnimColorLight));
            }
            else
            {
                viewHolder.prgItemFavView.SetTextColor(Util.GetColorEx((Android.App.Activity)context, Resource.Color.EnabeledWhiteColor));
            }
        }

        /// <summary>
        /// Set margins of the program items
        /// </summary>
        /// <param name="programItems"></param>
        /// <param name="position"></param>
        /// <param name="viewHolder"></param>
        private void SetViewMarginsForItems(List<ProgramItemVM> programItems, int position, ProgramItemViewHolder viewHolder)
        {
            // Track sub-items are drawn as flat, square-cornered cards indented 10dp left and 8dp
            // right beside the track line, while standalone programs get raised, rounded cards
            // with no margin. Both branches reset every property they touch because recycled
            // holders move between the two kinds.
            if (programItems[position] != null && programItems[position].IsTrackSubItem)
            {
                viewHolder.viewTrackVerticalLine.Visibility = ViewStates.Visible;

                viewHolder.prgItemCardView.UseCompatPadding = false;
                viewHolder.prgItemCardView.CardElevation = 0;
                viewHolder.prgItemCardView.Elevation = 0;
                viewHolder.prgItemCardView.Radius = 0;
                viewHolder.prgItemCardView.StrokeWidth = 1;
                viewHolder.prgItemCardView.SetContentPadding(5, 0, 5, 0);
                viewHolder.prgItemCardView.PreventCornerOverlap = true;

                var layout = (ViewGroup.MarginLayoutParams)viewHolder.prgItemCardView.LayoutParameters;
                int marginLeft = Util.DipToPixels(context, 10);
                int marginRight = Util.DipToPixels(context, 8);
                // Changing the existing layout params only takes effect on the next layout pass,
                // hence the RequestLayout right after.
                layout.SetMargins(marginLeft, 0, marginRight, 0);
                viewHolder.prgItemCardView.RequestLayout();
                viewHolder.prgItemCardView.Invalidate();

            }
            else if (programItems[position] != null && !programItems[position].IsTrackSubItem)
            {
                // Radius 8dp, card elevation 5dp and view elevation 3dp are converted to pixels
                // for the current screen density.
                viewHolder.prgItemCardView.UseCompatPadding = true;
                viewHolder.prgItemCardView.Radius = Util.DipToPixels(context, 8);
                viewHolder.prgItemCardView.CardElevation = Util.DipToPixels(context, 5);
                viewHolder.prgItemCardView.Elevation = Util.DipToPixels(context, 3);
                viewHolder.prgItemCardView.SetPadding(0, 0, 0, 0);
                viewHolder.prgItemCardView.PreventCornerOverlap = false;

                viewHolder.prgItemCardView.Invalidate();

                viewHolder.viewTrackVerticalLine.Visibility = ViewStates.Gone;
                var layout = (ViewGroup.MarginLayoutParams)viewHolder.prgItemCardView.LayoutParameters;
                layout.SetMargins(0, 0, 0, 0);
                viewHolder.prgItemCardView.RequestLayout();
            }
        }

        /// <summary>
        /// Set image logo that appears on top
        /// </summary>
        /// <param name="programItems"></param>
        /// <param name="position"></param>
        /// <param name="viewHolder"></param>
        private void SetImageToProgramItem(List<ProgramItemVM> programItems, int position, ProgramItemViewHolder viewHolder)
        {
            // Without an image URL, a clock glyph is drawn on an oval in the top navigation
            // colours instead of the picture.
            if (programItems[position] != null && !string.IsNullOrEmpty(programItems[position].ImageUrl))
            {
                viewHolder.prgImageView.Visibility = ViewStates.Visible;
                viewHolder.prgImageText.Visibility = ViewStates.Invisible;

                MyApp.picassoWithCache.Load(programItems[position].ImageUrl)
                    .Placeholder(Resource.Drawable.placeholder)
                    .Into(viewHolder.prgImageView);
            }
            else
            {
                viewHolder.prgImageText.Visibility = ViewStates.Visible;

                viewHolder.prgImageText.SetTextColor(Util.GetColorEx((Android.App.Activity)context, Resource.Color.SplashScreenBG));
                viewHolder.prgImageText.SetTypeface(FontFactory.GetFontAwesome((Android.App.Activity)context),
                            TypefaceStyle.Normal);
                viewHolder.prgImageText.Text = FontAwesomeCodeHelper.CLOCK;
                // This background colour is replaced by the oval drawable assigned further down,
                // so the drawable is what stays visible.
                viewHolder.prgImageText.SetBackgroundColor(Color.ParseColor(Utils.topNavBackgroundColor));
                viewHolder.prgImageText.SetTextColor(Color.ParseColor(Utils.topNavForegroundColor));

                GradientDrawable gd = new GradientDrawable();
                gd.SetShape(ShapeType.Oval);
                gd.SetCornerRadius(100);
                gd.SetColor((int)Color.ParseColor(Utils.topNavBackgroundColor));
                gd.SetStroke(1, Color.ParseColor(Utils.topNavBackgroundColor));
                // On a light navigation background the colours swap: the oval takes the foreground
                // colour and the glyph the background colour, keeping the glyph readable against
                // the disc.
                if (!Color.ParseColor(Utils.topNavBackgroundColor).IsColorDark())
                {
                    gd.SetColor((int)Color.ParseColor(Utils.topNavForegroundColor));
                    gd.SetStroke(1, Color.ParseColor(Utils.topNavForegroundColor));
                    viewHolder.prgImageText.SetTextColor(Color.ParseColor(Utils.topNavBackgroundColor));
                }
                viewHolder.prgImageText.Background = gd;
                viewHolder.prgImageView.Visibility = ViewStates.Invisible;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView;
            if (viewType == HEADER_VIEW)
            {
                // The header typeface is set once at creation, since header rows never change
                // style between binds.
                itemView = LayoutInflater.From(context).Inflate(Resource.Layout.programheaderview, parent, false);
                var viewHolder = new ProgramHeaderViewHolder(itemView);
                viewHolder.headertxtView.SetTypeface(FontFactory.GetFontBold(context), TypefaceStyle.Normal);
                return viewHolder;
            }
            else if (viewType == PROGRAM_VIEW)
            {
                itemView = LayoutInflater.From(context).Inflate(Resource.Layout.programitemview, parent, false);
                var itemViewHolder = new ProgramItemViewHolder(itemView);

                // With the My Program feature off, the heart is made invisible rather than gone,
                // so it still keeps its space in the row.
                if (!Utils.EnableMyProgram)
                {
                    itemViewHolder.prgItemFavView.Visibility = ViewStates.Invisible;
                }

                //----Program item view on click
                itemViewHolder.prgParentItemLayout.Click += (sender, e) =>
                {
                    // The value becomes "F" only when tags are selected, and it is compared below
                    // to choose ProgramFiltered over ProgramMain.
                    string findTagsCheckFinalValue = "A";
                    if (!string.IsNullOrEmpty(selectedTags))
                    {
                        findTagsCheckFinalValue = "F";
                    }

                    // The position is read at click time, not captured at creation, because
                    // holders are reused and track expansion shifts rows; a negative value means
                    // the row has no adapter position.
                    int position = itemViewHolder.AdapterPosition;
                    if (position < 0)
                        return;
                    var item = programItems[position];

                    if (item != null)
                    {
                        // Only program rows open the details screen, but the slide transition
                        // after this block is applied in every case.
                        if (item.programType == ProgramType.ProgramItem)
                        {
                            Intent intent = new Intent(context, typeof(ProgramDetailsSlideActivity));
                            // Ids and the start date are passed as strings, so the receiving
                            // activity has to read them back as strings.
                            intent.PutExtra("ProgramId", item.programId.ToString());
                            intent.PutExtra("StartDate", item.startDate.ToString());
                            //For this index id is handy, get the list item from here similar to recent filter logic
                            intent.PutExtra("IndexId", item.Id.ToString());

                            // A sub-item under a track sends the track name with ProgramTrack.
                            // Otherwise the fragment type decides between the program title with
                            // ProgramMain or ProgramFiltered, and MyProgram. Any other fragment
                            // type sends no title or type.
                            if (item.IsTrackSubItem)
                            {
                                intent.PutExtra("ActivityType", "ProgramTrack");
                                intent.PutExtra("Title", item.Track);
                            }
                            else if (programFragmentType == ProgramFragmentType.ProgramMain)
                            {
                                intent.PutExtra("Title", item.title);
                                if (findTagsCheckFinalValue == "F")
                                {
                                    intent.PutExtra("ActivityType", "ProgramFiltered");
                                }
                                else
                                {
                                    intent.PutExtra("ActivityType", "ProgramMain");
                                }
                            }
                            else if (programFragmentType == ProgramFragmentType.MyProgram)
                            {
                                intent.PutExtra("Title", item.title);
                                intent.PutExtra("ActivityType", "MyProgram");
                            }

                            ((Android.App.Activity)context).StartActivityForResult(intent, ProgramListingActivity.PROGRAMREQUESTCODE);
                        }

                    }
                    ((Android.App.Activity)context).OverridePendingTransition(Resource.Animation.slide_in_left, Resource.Animation.slide_out_left);
                };

                //----Program fav view onclick listener
                itemViewHolder.prgItemFavView.Click += (sender, e) =>
                {
                    // A row being removed, e.g. while its track collapses, has no position.
                    if (itemViewHolder.AdapterPosition < 0)
                        return;
                    var item = programItems[itemViewHolder.AdapterPosition];

                    // Saving stores 1 for the program, schedules a reminder at its start date and
                    // announces the change for screen readers; unsaving cancels the reminder first
                    // and stores 0. Either way the host's My Program count is refreshed, which
                    // needs context to be a ProgramListingActivity.
                    if (!item.IsFavourite)
                    {
                        programItems[itemViewHolder.AdapterPosition].IsFavourite = !item.IsFavourite;

                        SQLClient.getInstance().SetMyProgram(item.programId, 1, GlobalEventId);
                        itemViewHolder.prgItemFavView.SetTextColor(Util.GetColorEx((Android.App.Activity)context, Resource.Color.SplashBgLoaderAnimColorLight));
                        itemViewHolder.prgItemFavView.Text = FontAwesomeCodeHelper.FAVOURITEFILLTAG;

                        RemindersHelperClass.AddReminder(context, item.programId, item.startDate, item.title, item.programId, "MyProgramReminder");

                        Util.AnnounceTheEvent(context, context.Resources.GetString(Resource.String.str_screanReaderSaveFavorite));
                    }
                    else
                    {
                        // delete
                        RemindersHelperClass.CancelReminder(context, item.programId);

                        programItems[itemViewHolder.AdapterPosition].IsFavourite = !item.IsFavourite;

                        SQLClient.getInstance().SetMyProgram(item.programId, 0, GlobalEventId);
                        itemViewHolder.prgItemFavView.SetTextColor(Util.GetColorEx((Android.App.Activity)context, Resource.Color.EnabeledWhiteColor));
                        itemViewHolder.prgItemFavView.Text = FontAwesomeCodeHelper.FAVOURITEHOLOTAG;

                        Util.AnnounceTheEvent(context, context.Resources.GetString(Resource.String.str_screanReaderUnSaveFavorite));
                    }

                    ((ProgramListingActivity)context).UpdateMyProgramCount();
                    // The user state is posted to the server only when a connected network is
                    // reported; offline, only the local write above is made.
                    ConnectivityManager ConnectivityManager = (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);

                    Android.Net.NetworkInfo networkInfo = ConnectivityManager.ActiveNetworkInfo;

                    if (networkInfo != null && networkInfo.IsConnected)
                    {
                        // A new state manager is built for each tap and posts this event's user
                        // state with the stored auth token.
                        IUserStateManagement stateManager = new StateManager(new StateManagerParams(

                                                                     new UserStateLocalDB(),
                                                                     EventApp.Core.HelperClasses.APICalls.APIClient.UserStateUrl,
                                                                     "YOUR_USER_STATE_ACCESS_KEY"));

                        stateManager.PostStateEntityToServer(authToken, GlobalEventId);
                    }
                };
                return itemViewHolder;
            }
            else
            {
                itemView = LayoutInflater.From(context).Inflate(Resource.Layout.programtrackview, parent, false);
                var trackViewHolder = new TrackViewHolder(itemView);


                //----Program track view on click listener
                trackViewHolder.programtrackcardView.Click += (sender, e) =>
                {
                    // The current position is read so that the range arithmetic in AddChildItems
                    // and RemoveChildItems uses where the track sits now.
                    int position = trackViewHolder.AdapterPosition;

                    var item = programItems[position];

                    if (!item.IsExpanded)
                    {
                        //Additions for the scroll on tracks if it happens to be the last item!
                        var getLastTitle = programItems.Where(x => x.programType == ProgramType.ProgramTrack).ToList().Last().title;
                        // True only when the list ends with this track, compared by title, meaning
                        // nothing follows the last track. The view then scrolls so the newly
                        // inserted sub-items come into view, with the track 80 pixels from the
                        // top.
                        bool isLastTrack = (programItems.Last().title.Equals(getLastTitle) && programItems.Last().title.Equals(programItems[position].title));

                        // IsExpanded is flipped only after the list changes, so the flag describes
                        // the list shape after the click. Example: a track at position 3 with 4
                        // sub-items fills positions 4 to 7.
                        AddChildItems(item, trackViewHolder.AdapterPosition);

                        trackViewHolder.trackTxtShowMore.Text = context.GetString(Resource.String.show_less);
                        trackViewHolder.trackTxtToggleArrow.Text = FontAwesomeCodeHelper.ARROWDOWN;

                        //for scrolling to the end in this case!
                        if (isLastTrack)
                        {
                            ((LinearLayoutManager)recyclerView.GetLayoutManager())
                                                    .ScrollToPositionWithOffset(trackViewHolder.AdapterPosition, 80);
                        }
                    }
                    else
                    {
                        string strShowAll = context.GetString(Resource.String.show_all);
                        // Exactly subProgramItems.Count rows after the track are removed, so the
                        // expanded sub-items must still sit directly below it and their count must
                        // not have changed since expansion.
                        RemoveChildItems(item, trackViewHolder.AdapterPosition);

                        trackViewHolder.trackTxtShowMore.Text = strShowAll + " (" + item.subProgramItems.Count.ToString() + ")";
                        trackViewHolder.trackTxtToggleArrow.Text = FontAwesomeCodeHelper.ARROWUP;
                    }

                    item.IsExpanded = !item.IsExpanded;

                };
                return trackViewHolder;
            }
        }

        public override void OnAttachedToRecyclerView(RecyclerView recyclerView)
        {
            base.OnAttachedToRecyclerView(recyclerView);

            // Kept for the last-track scroll in the track click handler, which casts its layout
            // manager to LinearLayoutManager, so the list needs one.
            this.recyclerView = recyclerView;

        }

        private void RemoveChildItems(ProgramItemVM curItem, int position)
        {
            // Removal and notification use the same start and count, so RecyclerView animates
            // exactly the rows that left.
            programItems.RemoveRange(position + 1, curItem.subProgramItems.Count);
            NotifyItemRangeRemoved(position + 1, curItem.subProgramItems.Count);
        }

        private void AddChildItems(ProgramItemVM curItem, int position)
        {
            programItems.InsertRange(position + 1, curItem.subProgramItems);
            NotifyItemRangeInserted(position + 1, curItem.subProgramItems.Count);
        }

        private void ProgramTracktxtView_Click(object sender, EventArgs e)
        {
            Toast.MakeText(context, "Track is clicked", ToastLength.Long).Show();
        }

        public override int GetItemViewType(int position)
        {
            // Anything that is neither a header nor a program item, meaning a track, falls through
            // to TRACK_VIEW.
            if (programItems[position].programType == ProgramType.ProgramHeader)
            {
                return HEADER_VIEW;
            }
            else if (programItems[position].programType == ProgramType.ProgramItem)
            {
                return PROGRAM_VIEW;
            }
            else
            {
                return TRACK_VIEW;
            }
        }

        public int getHeaderPositionForItem(int itemPosition)
        {
            // Walks backwards to the nearest header at or above the row. With a header at 0 and
            // programs at 1 and 2, asking for 2 checks 2, 1 and 0 and returns 0; if no header is
            // found, the result is also 0.
            int headerPosition = 0;
            do
            {
                if (this.isHeader(itemPosition))
                {
                    headerPosition = itemPosition;
                    break;
                }
                itemPosition -= 1;
            } while (itemPosition >= 0);

            return headerPosition;
        }

        public int getHeaderLayout(int headerPosition)
        {
            // Any non-header position gets -1 instead of a layout id.
            if (programItems[headerPosition].programType == ProgramType.ProgramHeader)
            {
                return Resource.Layout.programheaderview;
            }
            else
                return -1;
        }

        public void bindHeaderData(View header, int headerPosition)
        {
            // The decoration's header view is cast to a TextView, so the programheaderview layout
            // returned by getHeaderLayout must have a TextView as its root.
            TextView headtxt = (TextView)header;
            headtxt.SetTypeface(FontFactory.GetFontBold(context), TypefaceStyle.Normal);
            headtxt.Text = programItems[headerPosition].title.ToString();
        }

        public bool isHeader(int itemPosition)
        {
            if (programItems[itemPosition].programType == ProgramType.ProgramHeader)
            {
                return true;
            }
            else
                return false;
        }
    }
}
