// Stand-in for RecyclerView rows inserted or removed without rebinding the others, the adapter's attach
// callback, the layout manager's saved state and scrolling to a row.
using Android.OS;

namespace AndroidX.RecyclerView.Widget
{
    public partial class RecyclerView
    {
        /// <summary>As on Android, the rows around an inserted range keep their views.</summary>
        internal void Inserted(int start, int count)
        {
            for (int position = start; position < start + count; position++)
            {
                var holder = adapter.OnCreateViewHolder(this, adapter.GetItemViewType(position));
                holder.position = position;
                holder.ItemViewType = adapter.GetItemViewType(position);
                adapter.OnBindViewHolder(holder, position);
                AddView(holder.ItemView, position);
            }
        }

        internal void Removed(int start, int count)
        {
            for (int i = 0; i < count && start < ChildCount; i++) RemoveViewAt(start);
        }

        public abstract partial class Adapter
        {
            public virtual void OnAttachedToRecyclerView(RecyclerView recyclerView) { }
        }

        public abstract partial class LayoutManager
        {
            public virtual IParcelable OnSaveInstanceState() => null;
            public virtual void OnRestoreInstanceState(IParcelable state) { }
        }
    }

    public partial class LinearLayoutManager
    {
        public void ScrollToPositionWithOffset(int position, int offset) { }
    }
}
