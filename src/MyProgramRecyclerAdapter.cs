/*
 * Shows a flat list of program entries in which some entries are section headers and the rest are
 * program rows, and pins the current header to the top while scrolling. Each entry's programType
 * sets its view type, and the view type picks the layout and view holder used to bind the entry's
 * title. The sticky-header methods walk back from any position to its nearest preceding header and
 * then give the header's layout and title to the header decoration. Tapping a program title only
 * shows a toast with that title. View holder classes cache the child views of the program, track
 * and header layouts.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using EventApp.Core.HelperClasses;
using EventApp.Core.HelperClasses.APICalls;
using EventApp.Core.Model;

namespace EventApp
{
    public class MyProgramRecyclerAdapter : RecyclerView.Adapter, RecyclerWithExpandableView.CustomView.HeaderItemDecoration.StickyHeaderInterface
    {
        List<RecyclerWithExpandableView.Model.ProgramItemVM> programItems;
        Context context;


        /// <summary>
        /// These values are what GetItemViewType returns and what OnCreateViewHolder and
        /// OnBindViewHolder compare against, so all three must stay in agreement.
        /// </summary>
        public static int HEADER_VIEW = 0;
        public static int PROGRAM_VIEW = 1;

        public MyProgramRecyclerAdapter(Context context, List<RecyclerWithExpandableView.Model.ProgramItemVM> items)
        {
            this.context = context;
            programItems = items;
        }

        public override int ItemCount
        {
            get { return programItems.Count; }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // ItemViewType holds the value GetItemViewType returned for this position, so the cast
            // below matches the holder that OnCreateViewHolder built for that type.
            if (holder.ItemViewType == HEADER_VIEW)
            {
                ((ProgramHeaderViewHolder)holder).headertxtView.Text = (programItems[position].title).ToString();
            }
            else if (holder.ItemViewType == PROGRAM_VIEW)
            {
                ((ProgramItemViewHolder)holder).programItemtxtView.Text = (programItems[position].title).ToString();
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View view;

            // Any view type other than HEADER_VIEW falls to the program-card layout.
            if (viewType == HEADER_VIEW)
            {
                view = LayoutInflater.From(context).Inflate(Resource.Layout.HeaderView, parent, false);
                return new ProgramHeaderViewHolder(view);
            }
            else
            {
                view = LayoutInflater.From(context).Inflate(Resource.Layout.ProgramCardFavLayout, parent, false);
                ProgramItemViewHolder itemViewHolder = new ProgramItemViewHolder(view);
                // Only the title text view gets the click handler, so taps elsewhere on the card
                // do nothing; AdapterPosition is read at click time because the holder is reused
                // across positions.
                itemViewHolder.programItemtxtView.Click += (sender, e) =>
                {
                    var selectedItem = programItems[itemViewHolder.AdapterPosition];
                    Toast.MakeText(context, "The Item is Clicked " + selectedItem.title, ToastLength.Long).Show();
                };
                return itemViewHolder;
            }
        }

        /// <summary>
        /// Only entries of type ProgramHeader become headers; every other program type is shown as
        /// a program card.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            if (programItems[position].programType == RecyclerWithExpandableView.Model.ProgramItemVM.ProgramType.ProgramHeader)
            {
                return HEADER_VIEW;
            }
            return PROGRAM_VIEW;
        }

        /// <summary>
        /// Walks backwards from the given position until it finds a header. For example, with
        /// [Header0, Prog1, Prog2, Header3, Prog4], position 4 gives 3, position 2 gives 0, and
        /// position 3 gives itself. If no header precedes the position, it returns 0 even when
        /// entry 0 is a program.
        /// </summary>
        public int getHeaderPositionForItem(int itemPosition)
        {
            int headerPostion = 0;
            do
            {
                if (isHeader(itemPosition))
                {
                    headerPostion = itemPosition;
                    break;
                }
                itemPosition -= 1;
            } while (itemPosition >= 0);
            return headerPostion;
        }

        /// <summary>
        /// Returns -1 for a position that is not a header, so a caller must check for it before
        /// inflating.
        /// </summary>
        public int getHeaderLayout(int headerPosition)
        {

            if (programItems[headerPosition].programType == RecyclerWithExpandableView.Model.ProgramItemVM.ProgramType.ProgramHeader)
            {
                return Resource.Layout.HeaderView;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// The view passed in is cast directly to TextView, so the root of the header layout given
        /// to the decoration must itself be a TextView.
        /// </summary>
        public void bindHeaderData(View header, int headerPosition)
        {
            ((TextView)header).Text = (programItems[headerPosition].title).ToString();

        }

        public bool isHeader(int itemPosition)
        {

            if (programItems[itemPosition].programType == RecyclerWithExpandableView.Model.ProgramItemVM.ProgramType.ProgramHeader)
                return true;
            else
                return false;

        }
    }

    /// <summary>
    /// Looks up every child view of the program card once, when the holder is created, so binding
    /// does not repeat the searches; an id missing from the inflated layout leaves its member null.
    /// </summary>
    class ProgramItemViewHolder : RecyclerView.ViewHolder
    {
        public TextView programItemtxtView { get; set; }
        public TextView prgImageText { get; set; }
        public ImageView prgImageView { get; set; }
        public TextView prgItemFavView { get; set; }
        public TextView prgDateTimeView { get; set; }
        public global::Android.Widget.ViewAnimator viewTrackVerticalLine { get; set; }
        public TextView tagOneTxtView { get; set; }
        public TextView tagTwoTxtView { get; set; }
        public TextView tagThreeTxtView { get; set; }
        /// <summary>
        /// Unlike its siblings this is a public field, not a property; it holds the container that
        /// wraps the three tag text views.
        /// </summary>
        public global::Com.Google.Android.Flexbox.FlexboxLayout tagsWrapper;

        public global::Google.Android.Material.Card.MaterialCardView prgItemCardView { get; set; }

        public AndroidX.ConstraintLayout.Widget.ConstraintLayout prgParentItemLayout { get; set; }

        public ProgramItemViewHolder(View view) : base(view)
        {
            programItemtxtView =  view.FindViewById<TextView>(Resource.Id.programItemtxtView);
            prgDateTimeView = view.FindViewById<TextView>(Resource.Id.progDateTimetxtView);
            prgImageText = view.FindViewById<TextView>(Resource.Id.prgImageText);
            prgImageView = view.FindViewById<ImageView>(Resource.Id.prgImageView);
            prgItemFavView = view.FindViewById<TextView>(Resource.Id.prgItemFavView);
            prgItemCardView = view.FindViewById<Google.Android.Material.Card.MaterialCardView>(Resource.Id.programItemcardView);
            viewTrackVerticalLine = view.FindViewById<ViewAnimator>(Resource.Id.viewTrackVerticalLine);
            tagsWrapper = view.FindViewById<Com.Google.Android.Flexbox.FlexboxLayout>(Resource.Id.prgtagsWrapper);
            tagOneTxtView = view.FindViewById<TextView>(Resource.Id.tagOneTxtView);
            tagTwoTxtView = view.FindViewById<TextView>(Resource.Id.tagTwoTxtView);
            tagThreeTxtView = view.FindViewById<TextView>(Resource.Id.tagThreeTxtView);
            prgParentItemLayout = view.FindViewById<AndroidX.ConstraintLayout.Widget.ConstraintLayout>(Resource.Id.prgParentItemLayout);
        }
    }


    /// <summary>
    /// Caches the title, date-time, image, show-more and toggle-arrow views of a track card, found
    /// by id in the view it is built with.
    /// </summary>
    class TrackViewHolder : RecyclerView.ViewHolder
    {
        public TextView programTracktxtView { get; set; }
        public TextView prgTrackDateTimeTxtView { get; set; }
        public ImageView trackImageView { get; set; }
        public TextView trackTxtImageView { get; set; }
        public TextView trackTxtShowMore { get; set; }
        public TextView trackTxtToggleArrow { get; set; }

        public global::Google.Android.Material.Card.MaterialCardView programtrackcardView { get; set; }


        public TrackViewHolder(View view) : base(view)
        {
            programTracktxtView = view.FindViewById<TextView>(Resource.Id.programTracktxtView);
            prgTrackDateTimeTxtView = view.FindViewById<TextView>(Resource.Id.prgtrackDateTimetxt);
            trackImageView = view.FindViewById<ImageView>(Resource.Id.trackImageView);
            trackTxtImageView = view.FindViewById<TextView>(Resource.Id.trackTxtImageView);
            trackTxtShowMore = view.FindViewById<TextView>(Resource.Id.trackTxtShowMore);
            trackTxtToggleArrow = view.FindViewById<TextView>(Resource.Id.trackTxtToggleArrow);
            programtrackcardView = view.FindViewById<Google.Android.Material.Card.MaterialCardView>(Resource.Id.prgTrackItemLayout);
        }

    }
    /// <summary>
    /// Keeps the single title view of a section header, which OnBindViewHolder fills with the
    /// entry's title.
    /// </summary>
    class ProgramHeaderViewHolder : RecyclerView.ViewHolder
    {
        public TextView headertxtView;
        public ProgramHeaderViewHolder(View view) : base(view)
        {
            headertxtView = view.FindViewById<TextView>(Resource.Id.headerItemTxtView);
        }
    }

}
