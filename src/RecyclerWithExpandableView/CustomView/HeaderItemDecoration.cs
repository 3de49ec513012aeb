using Android.Graphics;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace RecyclerWithExpandableView.CustomView
{
    /// <summary>Draws the header of the top row's section over the top of the list.</summary>
    public class HeaderItemDecoration : RecyclerView.ItemDecoration
    {
        public interface StickyHeaderInterface
        {
            /// <summary>The position of the header row of the section the item is in.</summary>
            int getHeaderPositionForItem(int itemPosition);
            /// <summary>The header's layout, -1 when that row is no header.</summary>
            int getHeaderLayout(int headerPosition);
            void bindHeaderData(View header, int headerPosition);
        }

        readonly StickyHeaderInterface mListener;

        public HeaderItemDecoration(StickyHeaderInterface listener)
        {
            mListener = listener;
        }

        public override void OnDrawOver(Canvas c, RecyclerView parent, RecyclerView.State state)
        {
            base.OnDrawOver(c, parent, state);
            var topChild = parent.GetChildAt(0);
            if (topChild == null)
                return;
            int topChildPosition = parent.GetChildAdapterPosition(topChild);
            if (topChildPosition < 0)
                return;
            int headerPosition = mListener.getHeaderPositionForItem(topChildPosition);
            int layoutResId = mListener.getHeaderLayout(headerPosition);
            if (layoutResId == -1)
                return;
            var header = LayoutInflater.From(parent.Context).Inflate(layoutResId, parent, false);
            mListener.bindHeaderData(header, headerPosition);
            header.Draw(c);
        }
    }
}
